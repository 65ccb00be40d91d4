/*
 * Backs one project entry in the project tree, exposing localized menu headers and three commands
 * that act on the Project passed as the command parameter rather than on the node's own project.
 * Opening, and renaming the project that is currently open, both refresh the Projects set from the
 * database, pick the project by ProjectID, load its category, tabs and tags, and send it through
 * the main messenger under the "Nav Mgr load project step 1" key. Delete asks for confirmation,
 * reloads the project the same way and passes it to ProjectManager. Rename shows a name dialog,
 * assigns the new name and saves the context.
 */
using System;
using System.ComponentModel;
using System.Data.Objects;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.Views;
using DataLayer;
using MvvmFoundation.Wpf;
using UIControls;
using Utilities;

namespace CollectSearch.GUI.ViewModels
{
    internal class ProjectNodeViewModel : TreeViewItemViewModel
    {
        /// <summary>
        /// Set once by whichever constructor runs and exposed read-only through Project.
        /// </summary>
        readonly Project _project;
        private string _openMenuItemHeader;
        private string _deleteMenuItemHeader;
        private string _renameMenuItemHeader;
               

        #region Constructors

        /// <summary>
        /// The four constructors differ only in the parent node type; each stores the project and
        /// fills the three menu headers from the ProjectTreeViewRes resources.
        /// </summary>
        public ProjectNodeViewModel(Project project,CategoryNodeViewModel parentState)
            : base(parentState, false)
        {
            _project = project;
            OpenMenuItemHeader = ProjectTreeViewRes.MenuItemOpen_Header;
            DeleteMenuItemHeader = ProjectTreeViewRes.MenuItemDelete_Header;
            RenameMenuItemHeader = ProjectTreeViewRes.MenuItemRename_Header;
        }
        public ProjectNodeViewModel(Project project, TagNodeViewModel parentState)
            : base(parentState, false)
        {
            _project = project;
            OpenMenuItemHeader = ProjectTreeViewRes.MenuItemOpen_Header;
            DeleteMenuItemHeader = ProjectTreeViewRes.MenuItemDelete_Header;
            RenameMenuItemHeader = ProjectTreeViewRes.MenuItemRename_Header;
        }
        public ProjectNodeViewModel(Project project, TypeNodeViewModel parentState)
            : base(parentState, false)
        {
            _project = project;
            OpenMenuItemHeader = ProjectTreeViewRes.MenuItemOpen_Header;
            DeleteMenuItemHeader = ProjectTreeViewRes.MenuItemDelete_Header;
            RenameMenuItemHeader = ProjectTreeViewRes.MenuItemRename_Header;
        }
        public ProjectNodeViewModel(Project project, MonthNodeViewModel parentState)
            : base(parentState, false)
        {
            _project = project;
            OpenMenuItemHeader = ProjectTreeViewRes.MenuItemOpen_Header;
            DeleteMenuItemHeader = ProjectTreeViewRes.MenuItemDelete_Header;
            RenameMenuItemHeader = ProjectTreeViewRes.MenuItemRename_Header;
        }
        #endregion
               
        #region Public Properties
       
        public Project Project
        {
            get { return _project; }
        }
        /// <summary>
        /// The header setters raise OnPropertyChanged so that bound menu item text updates when a
        /// header is reassigned.
        /// </summary>
        public String OpenMenuItemHeader
        {
            get { return _openMenuItemHeader; }
            set
            {
                _openMenuItemHeader = value;
                OnPropertyChanged("OpenMenuItemHeader");
            }
        }
        public String DeleteMenuItemHeader
        {
            get { return _deleteMenuItemHeader; }
            set
            {
                _deleteMenuItemHeader = value;
                OnPropertyChanged("DeleteMenuItemHeader");
            }
        }
        public String RenameMenuItemHeader
        {
            get { return _renameMenuItemHeader; }
            set
            {
                _renameMenuItemHeader = value;
                OnPropertyChanged("RenameMenuItemHeader");
            }
        }
        #endregion

        #region Commands

        private ICommand _openProjectCommand;

        /// <summary>
        /// Built on first access and cached, so every binding shares one RelayCommand instance.
        /// </summary>
        public ICommand OpenProjectCommand
        {
            get
            {
                if (_openProjectCommand == null)
                {
                    _openProjectCommand = new RelayCommand(param => OpenProject(param), param => CanOpenProject(param));
                }
                return _openProjectCommand;
            }
        }

        /// <summary>
        /// Anything other than a non-null Project parameter is ignored without showing the wait
        /// window.
        /// </summary>
        private void OpenProject(object param)
        {
            if (param != null && param is Project)
            {
                WaitWindow loadingWindow = null;
                loadingWindow = new WaitWindow();
                loadingWindow.Show();
                Mouse.OverrideCursor = Cursors.Wait;
                Project myProject = param as Project;
                IxderaLocalDatabaseEntities tempContext = DataRepository.GetDatabasesContext(true);

                // StoreWins overwrites the context's cached Project values with the database
                // values, so the project picked below reflects its saved state and not stale
                // in-memory edits.
                tempContext.Refresh(RefreshMode.StoreWins, tempContext.Projects);
                var sourceProjects =
                                   (tempContext.Projects).ToList();
                // The project is matched by ProjectID, so the object sent on is the refreshed
                // instance from this context rather than the one passed in.
                myProject =
                    sourceProjects.FirstOrDefault(
                        (x) => x.ProjectID == myProject.ProjectID);
                // The category, tabs and tags are loaded explicitly before the project is handed
                // over, so whatever receives it gets these related objects already filled in.
                myProject.CategoryReference.Load();
                myProject.Tabs.Load();
                myProject.Tags.Load();

                // Colleagues registered on the main messenger under this key receive the refreshed
                // project to load it.
                Common.Messengers.MainMessenger.NotifyColleagues("Nav Mgr load project step 1",myProject);
            }


        }
        /// <summary>
        /// Always returns true, so the command is always enabled.
        /// </summary>
        private bool CanOpenProject(object param)
        {
            return true;
        }

        private ICommand _deleteProjectCommand;

        public ICommand DeleteProjectCommand
        {
            get
            {
                if (_deleteProjectCommand == null)
                {
                    _deleteProjectCommand = new RelayCommand(param => DeleteProject(param), param => CanDeleteProject(param));
                }
                return _deleteProjectCommand;
            }
        }

        /// <summary>
        /// Only a non-null Project parameter is acted on; the deletion goes ahead only after the
        /// user answers Yes.
        /// </summary>
        private void DeleteProject(object param)
        {
            if (param != null && param is Project)
            {
                Project myTempProject = param as Project;
                // The confirmation text is the resource prefix followed by the project name and a
                // closing "'?".
                MessageBoxResult myResult =
                    MessageWindow.ShowMessage(ProjectViewRes.DeleteProjectCaption,
                        ProjectViewRes.DeleteProjectConfirmMsg + myTempProject.ProjectName + "'?",
                        MessageBoxButton.YesNo, MessageBoxImage.Question);
                // No, or closing the dialog, leaves the database untouched and the cursor
                // unchanged.
                if (myResult != MessageBoxResult.Yes) return;

                Mouse.OverrideCursor = Cursors.Wait;
                ProjectManager myProjModel = new ProjectManager();
                IxderaLocalDatabaseEntities tempContext = DataRepository.GetDatabasesContext();

                // Refreshes with StoreWins so the project found by ID carries its saved values
                // before it is deleted.
                tempContext.Refresh(RefreshMode.StoreWins, tempContext.Projects);

                Project tempProject = tempContext.Projects.FirstOrDefault(x => x.ProjectID == myTempProject.ProjectID);
                // Each related part is loaded only if it is not loaded yet, so the project reaches
                // ProjectManager with its category, tabs and tags filled in.
                if (!tempProject.CategoryReference.IsLoaded)
                    tempProject.CategoryReference.Load();
                if (!tempProject.Tabs.IsLoaded)
                    tempProject.Tabs.Load();
                if (!tempProject.Tags.IsLoaded)
                    tempProject.Tags.Load();

                // The actual removal is carried out by ProjectManager; this method only prepares
                // the entity and restores the cursor afterwards.
                myProjModel.DeleteProject(tempProject);
                
                Mouse.OverrideCursor = null;

            }
        }
        /// <summary>
        /// Always returns true, so deletion is always offered.
        /// </summary>
        private bool CanDeleteProject(object param)
        {
            return true;
        }
        private ICommand _renameProjectCommand;

        public ICommand RenameProjectCommand
        {
            get
            {
                if (_renameProjectCommand == null)
                {
                    _renameProjectCommand = new RelayCommand(param => RenameProject(param), param => CanRenameProject(param));
                }
                return _renameProjectCommand;
            }
        }

        /// <summary>
        /// Renames the Project passed as the parameter; a cancelled dialog or an empty name leaves
        /// everything unchanged.
        /// </summary>
        private void RenameProject(object param)
        {
            if (param != null && param is Project)
            {
                Project myProject = param as Project;
                // The context is fetched before the dialog opens, and it is this context that is
                // saved and refreshed afterwards.
                var source = DataRepository.GetDatabasesContext();

                CollectSearch.GUI.Dialogs.ProjectNameDialog dialog = new CollectSearch.GUI.Dialogs.ProjectNameDialog();
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (dialog.ShowDialog() == true)
                    if (!string.IsNullOrEmpty(dialog.NewCollectionName))
                    {
                        string sNewName = dialog.NewCollectionName;
                        // The new name is written to the parameter object itself, so anything that
                        // is bound to that instance sees the change at once.
                        myProject.ProjectName = sNewName;
                        try
                        {
                            source.SaveChanges();
                        }
                        catch (Exception ex)
                        {
                            // The original exception is only written to the log; callers receive a
                            // generic ApplicationException with a fixed message.
                            Utilities.Global.Global.Logger.Error("Error logging", ex);
                            throw new ApplicationException("Internal database error, operation aborted!");
                        }

                        // The open project is reloaded only when the renamed project's ProjectID
                        // matches Globals.OpenProject; renaming any other project just saves.
                        if (Globals.OpenProject != null)
                            if (myProject.ProjectID == Globals.OpenProject.ProjectID)
                            {
                                // Same refresh, lookup and load sequence as OpenProject, so the
                                // open view is reloaded with the project as it is now stored, new
                                // name included.
                                source.Refresh(RefreshMode.StoreWins, source.Projects);
                                var sourceProjects = (source.Projects).ToList();
                                myProject = sourceProjects.FirstOrDefault((x) => x.ProjectID == myProject.ProjectID);
                                myProject.CategoryReference.Load();
                                myProject.Tabs.Load();
                                myProject.Tags.Load();
                                Common.Messengers.MainMessenger.NotifyColleagues("Nav Mgr load project step 1", myProject);
                            }
                    }

                
            }
        }
        /// <summary>
        /// Always returns true, so renaming is always offered.
        /// </summary>
        private bool CanRenameProject(object param)
        {
            return true;
        }
        #endregion

        #region Property Changed Handler

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
