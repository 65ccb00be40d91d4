/*
 * A top-level tree node labelled by a type string. Only the "Recent" node starts expanded.
 */
using System;

namespace CollectSearch.GUI.ViewModels
{
    class TypeNodeViewModel : TreeViewItemViewModel
    {
        private readonly String _type;

        public TypeNodeViewModel(String type)
            : base(null, true)
        {

            this._type = type;

            if (type == "Recent")
                this.IsExpanded = true;
        }

        public String TypeName
        {
            get { return _type; }
        }

        /// <summary>
        /// Adds no children itself.
        /// </summary>
        protected override void LoadChildren()
        {
        }
    }
}
