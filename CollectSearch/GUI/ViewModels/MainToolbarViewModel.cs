/*
 * Backs the main toolbar. Each toolbar action is a RelayCommand that is created on first read and
 * pairs an action with a can-execute check. The checks read shared state on Globals (open project,
 * open record, selected tab) and the network state, so buttons enable and disable as that state
 * changes. Long project work goes to ProjectManager.ProcessProjectBackground, navigation goes to
 * the NavigatingManager instance, and record deletion goes to RecordManager. IsTimeStamped is
 * loaded from the workspace named default and written back to that workspace entity whenever it
 * changes.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Input;
using System.Diagnostics;
using MvvmFoundation.Wpf;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.Managers;
using System.Windows;
using DAL = DataLayer;
using LocalRes = CollectSearch.GUI.LocalResources;
using System.Windows.Forms;
using System.Configuration;
using UIControls;
using System.IO;
using Utilities.Global;

namespace CollectSearch.GUI.ViewModels
{
    /// <summary>
    /// Property change notifications go through RaisePropertyChanged, which this class inherits
    /// from ViewModelBase.
    /// </summary>
    public class MainToolbarViewModel : ViewModelBase
    {
        #region Fields

        private FlowDocument content;
        /// <summary>
        /// Mirrors IsTimeStampOnNote of the default workspace and stays false until the constructor
        /// assigns it.
        /// </summary>
        private bool _isTimeStamped;
        private FlowDocument _summaryDocument;

        /// <summary>
        /// Each command field stays null until its property is first read, and from then on it
        /// holds the one RelayCommand that is always returned.
        /// </summary>
        private ICommand _goBackCommand;
        private ICommand _goForwardCommand;
        private ICommand _deleteRecordCommad;
        private ICommand _deleteProjectCommad;
        private ICommand _sendRecordEmailCommand;
        private ICommand _uploadCommand;
        private ICommand _upSyncCommand;
        private ICommand _emailProjectCommad;
        private ICommand _exportProjectCommad;
        private ICommand _importProjectCommad;
        private ICommand _saveAsCommad;
        private ICommand _openProjectFolderCommad;
        private ICommand _openPictureFolderCommad;
        private ICommand _openMediaFolderCommad;

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Reads the workspace setting once. A missing context, a missing Workspaces set or no
        /// default workspace all leave IsTimeStamped false.
        /// </summary>
        public MainToolbarViewModel()
        {
            DAL.IxderaLocalDatabaseEntities context = DAL.DataRepository.GetDatabasesContext();
            if (context == null || context.Workspaces == null)
            {
                IsTimeStamped = false;
                return;
            }
            // The name match ignores case and surrounding spaces, so a workspace stored as "
            // Default " is found, and the first match wins.
            DAL.Workspace workspace = context.Workspaces.FirstOrDefault(x => x.WorkspaceName.ToLower().Trim() == "default");
            if (workspace != null)
            {
                // A null IsTimeStampOnNote counts as on, so only an explicit false turns stamping
                // off. Assigning true goes through the setter, which sees a change from false and
                // writes true back to the entity, turning a null column into true.
                if (!workspace.IsTimeStampOnNote.HasValue || (workspace.IsTimeStampOnNote ?? false))
                {
                    IsTimeStamped = true;
                }
                else
                {
                    // Assigning false does nothing in the setter because the field already starts
                    // false, so nothing is written back.
                    IsTimeStamped = false;
                }
            }
            else
            {
                IsTimeStamped = false;
            }
        }

        #endregion

        #region Properties

        public bool IsTimeStamped
        {
            get
            {
                return _isTimeStamped;
            }
            set
            {
                // Only a real change updates the entity and raises a notification, so assigning
                // the same value twice touches neither the context nor the bindings.
                if (_isTimeStamped != value)
                {
                    _isTimeStamped = value;
                    // Finds the default workspace again with the same case- and space-insensitive
                    // match and stores the new flag on that entity in the context from
                    // GetDatabasesContext.
                    DAL.Workspace workspace = DAL.DataRepository.GetDatabasesContext().Workspaces.FirstOrDefault(x => x.WorkspaceName.ToLower().Trim() == "default");
                    if (workspace != null)
                        workspace.IsTimeStampOnNote = _isTimeStamped;
                    RaisePropertyChanged("IsTimeStamped");
                }
            }
        }
        public FlowDocument SummaryDocument
        {
            get
            {
                return _summaryDocument;
            }
            set
            {
                // Raises a notification on every assignment, even when the same document is set
                // again.
                _summaryDocument = value;
                RaisePropertyChanged("SummaryDocument");
            }
        }

        #endregion // Properties

        #region Commands
        #region GoBackCommand
        public ICommand GoBackCommand
        {
            get
            {
                // RelayCommand calls CanGoBack each time WPF requeries, to decide whether the
                // bound control is enabled.
                if (_goBackCommand == null)
                    _goBackCommand = new RelayCommand(param => GoBack(),
                        param => this.CanGoBack());

                return _goBackCommand;
            }
        }
        private Boolean CanGoBack()
        {
            return true;
        }
        private void GoBack()
        {
            NavigatingManager navigatingManager = NavigatingManager.GetInstance();

            // If no manager instance is returned, the command does nothing.
            if (navigatingManager != null)
            {
                // IsNavigating is set just before GoBack and cleared right after it, so it reads
                // true only while that call runs.
                navigatingManager.IsNavigating = true;
                navigatingManager.GoBack();
                navigatingManager.IsNavigating = false;
            }
        }
        #endregion

        #region GoForwardCommand
        public ICommand GoForwardCommand
        {
            get
            {
                if (_goForwardCommand == null)
                    _goForwardCommand = new RelayCommand(param => GoForward(),
                        param => this.CanGoForward());

                return _goForwardCommand;
            }
        }
        private Boolean CanGoForward()
        {
            return true;
        }
        private void GoForward()
        {
            NavigatingManager navigatingManager = NavigatingManager.GetInstance();

            if (navigatingManager != null)
            {
                // Brackets the forward move with the IsNavigating flag, the same way GoBack does.
                navigatingManager.IsNavigating = true;
                navigatingManager.GoForward();
                navigatingManager.IsNavigating = false;
            }
        }
        #endregion

        #region DeleteRecordCommad
        public ICommand DeleteRecordCommad
        {
            get
            {
                if (_deleteRecordCommad == null)
                    _deleteRecordCommad = new RelayCommand(param => DeleteRecord(),
                        param => this.CanDeleteRecord());

                return _deleteRecordCommad;
            }
        }
        private Boolean CanDeleteRecord()
        {
            // Enabled only when a record is open and already has an EntityKey, so a record without
            // a key can't be deleted from the toolbar.
            if (Globals._openRecord != null && Globals._openRecord.EntityKey != null)
            {
                return true;
            }
            return false;
        }
        private void DeleteRecord()
        {
            // Repeats the null check because Execute can be called without CanExecute. In that
            // case the user gets a prompt to select a record instead of an exception.
            if (Globals._openRecord == null)
            {
                MessageWindow.ShowMessage(LocalRes.MainToolbarViewRes.DeleteRecordCaption, LocalRes.MainToolbarViewRes.SelectRecordMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // The prompt is the confirm message followed by the record name, a closing quote and a
            // question mark. Any answer other than Yes cancels the delete.
            MessageBoxResult confirmDelete = MessageWindow.ShowMessage(LocalRes.MainToolbarViewRes.DeleteRecordCaption, LocalRes.MainToolbarViewRes.DeleteEmailConfirmMsg + Globals.OpenRecord.RecordName + "'?", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (confirmDelete != MessageBoxResult.Yes)
            {
                return;
            }
            // A new RecordManager is created for each delete and receives the open record itself.
            RecordManager recordManager = new RecordManager();
            recordManager.DeleteRecord(Globals._openRecord);
        }

        #endregion

        #region DeleteProjectCommad
        public ICommand DeleteProjectCommad
        {
            get
            {
                if (_deleteProjectCommad == null)
                    _deleteProjectCommad = new RelayCommand(param => DeleteProject(),
                        param => this.CanDeleteProject());

                return _deleteProjectCommad;
            }
        }
        private Boolean CanDeleteProject()
        {
            return true;
        }
        private void DeleteProject()
        {

        }

        #endregion

        #region SendRecordEmailCommand
        public ICommand SendRecordEmailCommand
        {
            get
            {
                if (_sendRecordEmailCommand == null)
                    _sendRecordEmailCommand = new RelayCommand(param => SendRecordEmail(),
                        param => this.CanSendRecordEmail());

                return _sendRecordEmailCommand;
            }
        }

        private void SendRecordEmail()
        {

        }

        private Boolean CanSendRecordEmail()
        {
            // Disabled when no tab is selected and when SelectTabIndex is 0, 1 or 99. Any other
            // index enables it.
            if (Globals.SelectTab == null)
            {
                return false;
            }
            int tabindex = Globals.SelectTabIndex;

            if (tabindex == 0 || tabindex == 1 || tabindex == 99)
            {
                return false;
            }

            return true;
        }


        #endregion
        #region UploadCommand
        public ICommand UploadCommand
        {
            get
            {
                if (_uploadCommand == null)
                    _uploadCommand = new RelayCommand(param => Upload(),
                        param => this.CanUpload());

                return _uploadCommand;
            }
        }

        private void Upload()
        {
            // A non-null static UploadThread means an upload is still running, so a second upload
            // is refused with a wait message.
            if (ProjectManager.UploadThread != null)
            {
                MessageWindow.ShowMessage(LocalRes.ProjectManagerRes.UploadCaption, LocalRes.ProjectManagerRes.UploadWaitMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Notifies the colleagues registered under this exact message string before the upload
            // starts. The string must match the registration for the message to be delivered.
            Common.Messengers.MainMessenger.NotifyColleagues("Request Section Tab Control to Select TabItem", null);
            ProjectManager projectManager = new ProjectManager();
            string progressMsg = LocalRes.MainToolbarViewRes.UploadCollectionMsg;
            // Passes UploadProject and UploadZipFileToServer to ProcessProjectBackground with the
            // upload progress text. This manager is built without a project argument, unlike the
            // export paths.
            projectManager.ProcessProjectBackground(projectManager.UploadProject, projectManager.UploadZipFileToServer, progressMsg);
        }

        private Boolean CanUpload()
        {
            // Three checks run in order, and any one can disable the command: a project must be
            // open, InternetGetConnectedState must report a connection, and ConnectivityStatus
            // must not be offline. The connection check repeats on every requery.
            if (Globals.OpenProject == null)
            {
                return false;
            }

            bool internetavailable = Globals.InternetGetConnectedState();

            if (!internetavailable)
            {
                return false;
            }
            if (System.Web.ClientServices.ConnectivityStatus.IsOffline == true)
            {
                return false;
            }

            return true;
        }
        #endregion
        #region UpSyncCommand
        public ICommand UpSyncCommand
        {
            get
            {
                if (_upSyncCommand == null)
                    _upSyncCommand = new RelayCommand(param => UpSync(),
                        param => this.CanUpSync());

                return _upSyncCommand;
            }
        }
        private void UpSync()
        {
            // Calls SyncProject directly instead of going through ProcessProjectBackground.
            ProjectManager projectManager = new ProjectManager();
            projectManager.SyncProject();
        }
        private Boolean CanUpSync()
        {
            // Uses the same gating as CanUpload: an open project, a reported connection and not
            // offline.
            if (Globals.OpenProject == null)
            {
                return false;
            }

            bool internetavailable = Globals.InternetGetConnectedState();

            if (!internetavailable)
            {
                return false;
            }
            if (System.Web.ClientServices.ConnectivityStatus.IsOffline == true)
            {
                return false;
            }

            return true;
        }

        #endregion
        #region EmailProjectCommad
        public ICommand EmailProjectCommad
        {
            get
            {
                if (_emailProjectCommad == null)
                    _emailProjectCommad = new RelayCommand(param => EmailProject(),
                        param => this.CanEmailProject());

                return _emailProjectCommad;
            }
        }

        private Boolean CanEmailProject()
        {
            // Requires an open project with an EntityKey, which also ensures OpenProject is
            // non-null when EmailProject runs through the command.
            if (Globals.OpenProject != null && Globals.OpenProject.EntityKey != null)
            {
                return true;
            }
            return false;
        }
        private void EmailProject()
        {
            // Reads EntityKey without checking OpenProject for null, so this depends on
            // CanEmailProject having passed first.
            if (Globals.OpenProject.EntityKey == null)
            {
                MessageWindow.ShowMessage(LocalRes.MainToolbarViewRes.EmailProjectCaption, LocalRes.MainToolbarViewRes.SelectProjectMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Uses the open project and the export progress text. It differs from the plain export
            // only in passing ExportEmailCompleted instead of ExportCompleted.
            ProjectManager projectManager = new ProjectManager(Globals.OpenProject);
            string progressMsg = LocalRes.MainToolbarViewRes.ExportCollectionMsg;
            projectManager.ProcessProjectBackground(projectManager.ExportProject, projectManager.ExportEmailCompleted, progressMsg);
        }
        #endregion
        #region ExportProjectCommad
        public ICommand ExportProjectCommad
        {
            get
            {
                if (_exportProjectCommad == null)
                    _exportProjectCommad = new RelayCommand(param => ExportProject(),
                        param => this.CanExportProject());

                return _exportProjectCommad;
            }
        }

        private Boolean CanExportProject()
        {
            if (Globals.OpenProject != null && Globals.OpenProject.EntityKey != null)
            {
                return true;
            }
            return false;
        }
        private void ExportProject()
        {
            if (Globals.OpenProject.EntityKey == null)
            {
                MessageWindow.ShowMessage(LocalRes.MainToolbarViewRes.ExportProjectCaption, LocalRes.MainToolbarViewRes.SelectProjectMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            // Runs the same export work as EmailProject but pairs it with ExportCompleted.
            ProjectManager projectManager = new ProjectManager(Globals.OpenProject);
            string progressMsg = LocalRes.MainToolbarViewRes.ExportCollectionMsg;
            projectManager.ProcessProjectBackground(projectManager.ExportProject, projectManager.ExportCompleted, progressMsg);
        }
        #endregion
        #region ImportProjectCommad
        public ICommand ImportProjectCommad
        {
            get
            {
                if (_importProjectCommad == null)
                    _importProjectCommad = new RelayCommand(param => ImportProject(),
                        param => this.CanImportProject());

                return _importProjectCommad;
            }
        }

        private Boolean CanImportProject()
        {
            return true;
        }
        private void ImportProject()
        {
            // Import requires an activated license. Without one, the user is offered an upgrade
            // and the method returns whatever they answer.
            if (!Global.HasActivated)
            {
                MessageBoxResult confirmBeta = MessageWindow.ShowMessage(LocalRes.MainToolbarViewRes.LicenseTitle, LocalRes.MainToolbarViewRes.LicenseUpgradeMsg, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (confirmBeta == MessageBoxResult.Yes)
                {
                    try
                    {
                        Process process = new Process();
                        // The target is the WebSiteUrl app setting followed by /upgrade. Any
                        // failure to start it is only logged as the exception message.
                        process.StartInfo.FileName = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/upgrade";
                        process.Start();
                    }
                    catch (Exception ex)
                    {
                        Global.Logger.Error(ex.Message);
                    }
                }
                return;
            }
            // Only .zip files are listed, and RestoreDirectory puts the working directory back
            // after the dialog closes. Cancelling ends the import.
            OpenFileDialog file = new OpenFileDialog();
            file.RestoreDirectory = true;
            file.Filter = "Zip Files (*.zip)|*.zip";
            if (file.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            ProjectManager projectManager = new ProjectManager();
            projectManager.SourceFile = file.FileName;
            // The target path is the root path property, then \Projects\, then the picked file's
            // name. For example, picking C:\Downloads\Trip.zip with root D:\Data gives
            // D:\Data\Projects\Trip.zip.
            string fileName = System.IO.Path.GetFileName(file.FileName);
            string destinFolder = System.Windows.Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] + @"\Projects\";
            projectManager.ImportFile = destinFolder + fileName;
            string progressMsg = LocalRes.MainToolbarViewRes.ImportCollectionMsg;
            projectManager.ProcessProjectBackground(projectManager.ImportProject, projectManager.ImportCompleted, progressMsg);
        }
        #endregion
        #region SaveAsCommad
        public ICommand SaveAsCommad
        {
            get
            {
                if (_saveAsCommad == null)
                    _saveAsCommad = new RelayCommand(param => SaveAs(),
                        param => this.CanSaveAs());

                return _saveAsCommad;
            }
        }

        private Boolean CanSaveAs()
        {
            // Needs a selected tab, a computed index other than 0, 1 or 99, and an open record
            // with an EntityKey.
            if (Globals.SelectTab == null)
            {
                return false;
            }
            // The index is the tab's TabIndex plus two, so a TabIndex of 0 gives 2 and passes the
            // check below.
            int tabindex = Globals.SelectTab.TabIndex + 1 + 1;

            if (tabindex == 0 || tabindex == 1 || tabindex == 99)
            {
                return false;
            }
            if (Globals._openRecord != null && Globals._openRecord.EntityKey != null)
            {
                return true;
            }
            return false;
        }

        private void SaveAs()
        {
        }

        #endregion
        #region OpenProjectFolderCommad
        public ICommand OpenProjectFolderCommad
        {
            get
            {
                if (_openProjectFolderCommad == null)
                    _openProjectFolderCommad = new RelayCommand(param => OpenFolder(),
                        param => this.CanOpenFolder());

                return _openProjectFolderCommad;
            }
        }

        private Boolean CanOpenFolder()
        {
            // The project, picture and media folder commands all enable on the same single
            // condition, an open project.
            if (Globals.OpenProject == null)
            {
                return false;
            }
            return true;
        }
        private void OpenFolder()
        {

        }
        #endregion
        #region OpenPictureFolderCommad
        public ICommand OpenPictureFolderCommad
        {
            get
            {
                if (_openPictureFolderCommad == null)
                    _openPictureFolderCommad = new RelayCommand(param => OpenPictureFolder(),
                        param => this.CanOpenPictureFolder());

                return _openPictureFolderCommad;
            }
        }

        private Boolean CanOpenPictureFolder()
        {
            if (Globals.OpenProject == null)
            {
                return false;
            }
            return true;
        }
        private void OpenPictureFolder()
        {

        }
        #endregion

        #region OpenMediaFolderCommad
        public ICommand OpenMediaFolderCommad
        {
            get
            {
                if (_openMediaFolderCommad == null)
                    _openMediaFolderCommad = new RelayCommand(param => OpenMediaFolder(),
                        param => this.CanOpenMediaFolder());

                return _openMediaFolderCommad;
            }
        }

        private Boolean CanOpenMediaFolder()
        {
            if (Globals.OpenProject == null)
            {
                return false;
            }
            return true;
        }
        private void OpenMediaFolder()
        {

        }
        #endregion

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
