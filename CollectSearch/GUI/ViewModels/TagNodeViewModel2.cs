/*
 * Tree node for a tag that shows the tag name with its project count, and also offers the bare
 * name through RealTagName.
 */
using DataLayer;

namespace CollectSearch.GUI.ViewModels
{
    class TagNodeViewModel2 : TreeViewItemViewModel
    {
        readonly Tag _tag;
        private IxderaLocalDatabaseEntities MyEFModel = DataRepository.GetDatabasesContext();
        
        public TagNodeViewModel2(Tag tag, TypeNodeViewModel parentState)
            : base(parentState, true)
        {
            _tag = tag;
            // Loading the relation first makes the TagName count reflect stored projects.
            if (!tag.Projects.IsLoaded) tag.Projects.Load();
            // Unlike TagNodeViewModel, this removes the first child unconditionally, so Children
            // must be non-empty here.
            Children.RemoveAt(0);
        }

        public string TagName
        {
            get
            {
                if (_tag.Projects.Count > 0)
                {
                    return _tag.TagName + " (" + _tag.Projects.Count + ")";
                } 
                else
                {
                    return _tag.TagName;
                }
            }
        }
        public string RealTagName
        {
            get
            {
                return _tag.TagName;
            }
        }
    }
}
