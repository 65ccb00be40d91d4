/*
 * View model for the floating capture toolbar: it enables or disables the toolbar as project-load
 * messages arrive and exposes four commands that each start a background save of a different
 * content kind through one shared capture manager. The constructor subscribes to two messenger
 * channels that both route to the same handler, which flips IsProjectOpened and swaps the tooltip
 * text. The commands are built lazily, and their can-execute checks read Globals.OpenProject
 * rather than IsProjectOpened, so button enabling and the toolbar's own state come from two
 * separate sources. Errors thrown while starting a save are logged and swallowed.
 */
namespace CollectSearch.GUI.ViewModels
{
    using System;
    using System.Windows.Input;
    using MvvmFoundation.Wpf;
    using UIControls;
    using CollectSearch.GUI.Common;
    using DataLayer;
    using Utilities.Global;
    using CollectSearch.GUI.Managers;
    using static CollectSearch.GUI.Common.Messengers;
    using CollectSearch.Common;
    #region Capture Engine
    #endregion

    class FloatingToolbarModel : ViewModelBase
    {
        static FloatingToolbarModel() { }

        private NavigatingManager Navigator;
        /// <summary>
        /// Static, so every toolbar instance shares one capture manager, and constructing another
        /// instance replaces it for all of them.
        /// </summary>
        private static CapturManager myCapture;
        public FloatingToolbarModel()
        {
            myCapture = CapturManager.CreateCaptureManager();
            // Both registrations call the same handler, so the toolbar reacts whether the project
            // arrives through the navigation manager's load sequence or a direct enable message.
            MainMessenger.Register<Project>("Nav Mgr load project step 3", EnableFloatingbar);
            MainMessenger.Register<Project>("Floating Bar Enable", EnableFloatingbar);
            // The toolbar starts disabled until one of the messages above delivers a non-null
            // project.
            IsProjectOpened = false;
        }

        /// <summary>
        /// A non-null project enables the toolbar and shows the drag hint, while null disables it
        /// and restores the default prompt, so sending null is how the toolbar is turned off again.
        /// </summary>
        private void EnableFloatingbar(Project project)
        {
            if (project != null)
            {
                FloatingBarToolTip = "Drag here to move toolbar";
                IsProjectOpened = true;
            }
            else
            {
                FloatingBarToolTip = "Open or create a collection before collect content";
                IsProjectOpened = false;
            }
        }

        /// <summary>
        /// Starts with the same text as the disabled branch, which keeps the tooltip consistent
        /// before any message arrives.
        /// </summary>
        private string _floatingBarToolTip = "Open or create a collection before collect content";
        public string FloatingBarToolTip
        {
            get
            {
                return _floatingBarToolTip;
            }
            set
            {
                _floatingBarToolTip = value;
                RaisePropertyChanged("FloatingBarToolTip");
            }
        }

        private bool _isProjectOpened;
        public bool IsProjectOpened
        {
            get
            {
                return _isProjectOpened;
            }
            set
            {
                _isProjectOpened = value;
                RaisePropertyChanged("IsProjectOpened");
            }
        }

        #region Save Web Link Command
        private ICommand _saveWebLinkCommand;

        public ICommand SaveWebLinkCommand
        {
            get
            {
                // Created on first access and then reused, so bindings always get the same command
                // object.
                if (_saveWebLinkCommand == null)
                    _saveWebLinkCommand = new RelayCommand(param => SaveWebLink(), param => CanSaveWebLink());
                return _saveWebLinkCommand;
            }
        }

        private void SaveWebLink()
        {
            try
            {
                // Reset runs before every save so that state left over from an earlier capture
                // does not carry into this one; the other save commands repeat this pattern.
                myCapture.Reset();
                myCapture.SaveOperationBackground(Global.SaveTypes.Url);
            }
            catch (Exception ex)
            {
                // The exception is only logged, so a failed save produces no visible error in the
                // toolbar.
                Global.Logger.Error("Error logging", ex);
            }
        }

        private bool CanSaveWebLink()
        {
            // Enabled only while a project is open in the global state.
            if (Globals.OpenProject != null)
                return true;
            return false;
        }
        #endregion

        #region Save Web Command
        private ICommand _saveWebCommand;

        public ICommand SaveWebCommand
        {
            get
            {
                if (_saveWebCommand == null)
                    _saveWebCommand = new RelayCommand(param => SaveWeb(), param => CanSaveWeb());
                return _saveWebCommand;
            }
        }

        private void SaveWeb()
        {
            try
            {
                myCapture.Reset();
                myCapture.SaveOperationBackground(Global.SaveTypes.WebSite);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
        }

        private bool CanSaveWeb()
        {
            if (Globals.OpenProject != null)
                return true;
            return false;
        }
        #endregion

        #region Save Web Page Command
        private ICommand _saveWebPageCommand;

        public ICommand SaveWebPageCommand
        {
            get
            {
                if (_saveWebPageCommand == null)
                    _saveWebPageCommand = new RelayCommand(param => SavePageWeb(), param => CanSavePageWeb());
                return _saveWebPageCommand;
            }
        }

        private void SavePageWeb()
        {
            try
            {
                myCapture.Reset();
                // This command's name says page, but it passes the WebSection save type.
                myCapture.SaveOperationBackground(Global.SaveTypes.WebSection);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
        }

        private bool CanSavePageWeb()
        {
            if (Globals.OpenProject != null)
                return true;
            return false;
        }
        #endregion

        #region Save Web Video Link Command
        private ICommand _saveWebVideoLinkCommand;

        public ICommand SaveWebVideoLinkCommand
        {
            get
            {
                if (_saveWebVideoLinkCommand == null)
                    _saveWebVideoLinkCommand = new RelayCommand(param => SaveWebVideoLink(), param => CanSaveWebVideoLink());
                return _saveWebVideoLinkCommand;
            }
        }

        private void SaveWebVideoLink()
        {
            try
            {
                myCapture.Reset();
                myCapture.SaveOperationBackground(Global.SaveTypes.VideoUrl);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
        }

        private bool CanSaveWebVideoLink()
        {
            if (Globals.OpenProject != null)
                return true;
            return false;
        }
        #endregion
    }
}
