/*
 * Holds the state of one tab in a tab control: its title, tooltip, content, project and stored tab
 * record, and its closed, deleted, visible and error flags. Setters for Header, IsClosed,
 * IsDeleted, IsVisible and HasErrors raise PropertyChanged so bound views refresh.
 * HasErrorsChangeHandler copies the error flag from a TabViewModel into this item.
 */
using System;
using System.Windows;
using System.ComponentModel;
using MvvmFoundation.Wpf;

namespace CollectSearch.GUI.ViewModels
{
    /// <summary>
    /// TabItem der TabUserControlen
    /// </summary>
    public class ViewModelTabItem : INotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// Public field that this class never assigns; any observer stored here is set from
        /// outside.
        /// </summary>
        public PropertyObserver<TabViewModel> SelfPropertyObserver;
        #endregion Members

        #region Properties

        /// <summary>
        /// Set only by the constructor, so it stays null when the parameterless constructor is
        /// used.
        /// </summary>
        public SectionTabControlViewModel ContentTabViewModel { get; private set; }
        private string _header;
        private bool _isClosed;
        private bool _isDeleted;
        private bool _isVisible;

        public string Header
        {
            get { return _header; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set { _header = value; NotifyPropertyChanged("Header"); }
        }

        public bool IsClosed
        {
            get { return _isClosed; }
            set { _isClosed = value; NotifyPropertyChanged("IsClosed"); }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; NotifyPropertyChanged("IsDeleted"); }
        }

        /// <summary>
        /// Manchmal wird ein Tab auch verborgen anstelle von löschen
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            // Raises PropertyChanged only on a real change; it starts false, so a new item is
            // hidden until set to true.
            set { if (value != _isVisible) { _isVisible = value; NotifyPropertyChanged("IsVisible"); } }
        }

        /// <summary>
        /// Das Projekt-Objekt aus der Datenbank
        /// </summary>
        public DataLayer.Project ProjectObject { get; set; }

        /// <summary>
        /// Der Tab aus der Datenbank
        /// </summary>
        public DataLayer.Tab TabObject { get; set; }
        /// <summary>
        /// ToolTip, Content and the flags below raise no PropertyChanged, so bound views miss later
        /// changes to them.
        /// </summary>
        public string ToolTip { get; set; }

        public object Content { get; set; }

        public bool IsSectionTabItem { get; set; }

        /// <summary>
        /// Der NeuerTab-Tab ist ein normaler Tabitem, aber hier wird er gekennzeichnet
        /// um ihn von den eigentlichen Content-Tabs zu unterscheiden.
        /// </summary>
        public bool IsNewTabItem { get; set; }
        public Type Type { get; set; }
        private bool hasErrors;
        public bool HasErrors
        {
            get { return hasErrors; }
            set { hasErrors = value; NotifyPropertyChanged("HasErrors"); }
        }
        #endregion Properties

        #region lifecycle

        public ViewModelTabItem(SectionTabControlViewModel parent)
        {
            this.ContentTabViewModel = parent;

        }

        public ViewModelTabItem()
            : this(null)
        {
        }

        /// <summary>
        /// Copies the flag through the HasErrors setter so the view is notified; a null tvm throws.
        /// </summary>
        public void HasErrorsChangeHandler(TabViewModel tvm)
        {
            this.HasErrors = tvm.HasErrors;
        }

        #endregion lifecycle

        #region INotifyPropertyChange

        protected void NotifyPropertyChanged(string p)
        {
            // Without subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion INotifyPropertyChange
    }
}
