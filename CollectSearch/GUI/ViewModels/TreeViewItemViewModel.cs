/*
 * A tree node view model that loads its children lazily through a shared placeholder child.
 * Expanding a node removes the placeholder and calls LoadChildren, which subclasses override, and
 * it also expands every ancestor.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace CollectSearch.GUI.ViewModels
{
    class TreeViewItemViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Lazy nodes start with the shared DummyChild, so the tree can show an expander before any
        /// real children exist.
        /// </summary>
        protected TreeViewItemViewModel(TreeViewItemViewModel parent, bool lazyLoadChildren)
        {
            _parent = parent;
            _children = new ObservableCollection<TreeViewItemViewModel>();

            if (lazyLoadChildren)
                _children.Add(DummyChild);
        }
        /// <summary>
        /// Used only to build DummyChild, and it leaves _children and _parent null.
        /// </summary>
        private TreeViewItemViewModel()
        {
        }
        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get{ return _children; }
        }
        public bool HasDummyChild
        {
            // Compares by reference against the one shared dummy, so a node holding the dummy plus
            // other children doesn't count.
            get { return Children.Count == 1 && Children[0] == DummyChild; }
        }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
                // Runs even when the value is unchanged, so expanding a node sets IsExpanded on
                // every ancestor up to the root.
                if (_isExpanded && _parent != null)
                    _parent.IsExpanded = true;
                // Also runs on collapse. The dummy is removed before LoadChildren, so overrides
                // fill an empty collection, and this happens only once.
                if (HasDummyChild)
                {
                    this.Children.Remove(DummyChild);
                    this.LoadChildren();
                }
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        protected virtual void LoadChildren()
        {
        }
        public TreeViewItemViewModel Parent
        {
            get { return _parent; }
        }
        #region Private Members
        static readonly TreeViewItemViewModel DummyChild = new TreeViewItemViewModel();
        private readonly ObservableCollection<TreeViewItemViewModel> _children;
        private readonly TreeViewItemViewModel _parent;
        private bool _isExpanded;
        private bool _isSelected;
        #endregion // Private Members

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion // INotifyPropertyChanged Members
    }
}
