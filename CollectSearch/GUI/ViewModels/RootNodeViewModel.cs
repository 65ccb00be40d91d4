/*
 * Builds the top level of the project tree, with one TypeNodeViewModel per string passed in, kept
 * in the same order.
 */
using DataLayer;
using System.Collections.ObjectModel;
using System.Linq;

namespace CollectSearch.GUI.ViewModels
{
    class RootNodeViewModel
    {
        private readonly ReadOnlyCollection<TypeNodeViewModel> _rootNodeTypes;

        public RootNodeViewModel(string[] types)
        {
            _rootNodeTypes =
                       new ReadOnlyCollection<TypeNodeViewModel>
                           (
                           (from type in types
                            select new TypeNodeViewModel(type)).ToList());
        }

        public ReadOnlyCollection<TypeNodeViewModel> RootNodeTypes
        {
            get { return _rootNodeTypes; }
        }
    }
}
