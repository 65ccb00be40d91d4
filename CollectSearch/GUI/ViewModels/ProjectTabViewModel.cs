/*
 * Keeps the project-info tab in step with the open project. It registers on the main messenger for
 * the load steps and other notices, copies the loaded Project's fields into bindable properties,
 * and writes edits back to the entity. In load step 1 _isProjectLoading is set, so setters change
 * the entity without stamping LastModifyTime or saving; step 2 fills the properties, creates a
 * fresh project messenger and announces step 3; step 4 clears the flag. Each edit setter updates
 * the Project entity, marks Globals.ReCreateSummary, and outside loading saves and asks the
 * project messenger to regenerate the summary. The command checks read connectivity, authorization
 * and _isProjectRemoteExist, which the load and remote-status handlers keep current.
 */
using System;
using System.Linq;

using MvvmFoundation.Wpf;
using System.ComponentModel;
using System.Data.Objects;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Web.ClientServices;

using DataLayer;
using Utilities;
using UIControls;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.Views;
using CollectSearch.GUI.Managers;

using Globals = CollectSearch.GUI.Common.Globals;
using System.Windows.Controls;
using CollectSearch.GUI.Dialogs;


namespace CollectSearch.GUI.ViewModels
{
    internal class ProjectTabViewModel : ViewModelBase
    {
        #region private fields  

        /// <summary>
        /// this is for online/sync
        /// </summary>
        bool _isProjectRemoteExist = false;

        /// <summary>
        /// True from load step 1 until step 4; while it is set, setters still change the entity but
        /// skip LastModifyTime and the save.
        /// </summary>
        bool _isProjectLoading = false;
        /// <summary>
        /// Set when the tags or the category change, and cleared once load step 2 has filled the
        /// fields.
        /// </summary>
        bool _isDirty = false;

        #region Current Project properties
        Project _currentProject;
        string _currentProjectName;
        string _currentProjectDescription;
        bool _isTagsChanged = false;
        string _currentProjectTags;
        DateTime _currentProjectCreateDate;
        int _currentCategoryID;
        #endregion
        /// <summary>
        /// Category list for selection, sorted by name when loaded; see the Categories setter for
        /// when it is replaced.
        /// </summary>
        List<Category> _categories;
        #endregion


        #region Constructor

        /// <summary>
        /// The three load-step handlers are always registered. The other four are registered only
        /// if HasRegister finds no handler for that message yet, so no second handler is added for
        /// them.
        /// </summary>
        public ProjectTabViewModel()
        {

            _isProjectLoading = false;
            // Subscribe for notifications that a new project is created  
              
            Messengers.MainMessenger.Register<Project>("Nav Mgr load project step 1", StartLoadProject);
            Messengers.MainMessenger.Register<Project>("Nav Mgr load project step 2", HandleLoadProjectStep2);

            Messengers.MainMessenger.Register<Project>("Nav Mgr load project step 4", EndLoadProject);
            if (!Messengers.MainMessenger.HasRegister("A new category has been created on project view"))
            {
                Messengers.MainMessenger.Register<Category>("A new category has been created on project view", UpdateDisplayCategory);
            }
            if (!Messengers.MainMessenger.HasRegister("Clear out Project info Tab"))
            {
                Messengers.MainMessenger.Register("Clear out Project info Tab", ResetProjectInfo);
            }
            if (!Messengers.MainMessenger.HasRegister("Project ViewModel Update Tag String"))
            {
                Messengers.MainMessenger.Register("Project ViewModel Update Tag String", UpdateTagString);
            }
            if (!Messengers.MainMessenger.HasRegister("ProjectView UpdateRemoteProjectStatus2"))
            {
                Messengers.MainMessenger.Register<Project>("ProjectView UpdateRemoteProjectStatus2", UpdateOpenProjectStatus);
            }
        }

        void UpdateOpenProjectStatus(Project project)
        {
            _isProjectRemoteExist = ProjectManager.IsProjectRemoteExist(project);
        }
        /// <summary>
        /// Load step 1: fetches the three viewers from StaticViewHolder, then raises the loading
        /// flag that suppresses saves in the setters.
        /// </summary>
        void StartLoadProject(Project project)
        {
            var temp = StaticViewHolder.GetCitationViewer();
            var temp3 = StaticViewHolder.GetNoteViewer();
            var temp2 = StaticViewHolder.GetWebPageEditor();
            _isProjectLoading = true;
        }
        void EndLoadProject(Project project)
        {
            _isProjectLoading = false;
        }

        /// <summary>
        /// one user define a project is Online. ProjectManager notify this viewmodel 
        /// to update internal state for lock all whole project
        /// </summary>
        /// <param name="project"></param>
        void UpdateRemoteProjectStatus(Project project)
        {
            // Both project and Globals.OpenProject are dereferenced, so neither may be null. A
            // notice for any project other than the open one is ignored.
            if (project.ProjectID == Globals.OpenProject.ProjectID)
            {
                // CanUpSync needs this id to be non-null. Setting the flag turns CanUpload off and
                // lets CanUpSync turn on.
                CurrentProject.ProjectWebSiteId = project.ProjectWebSiteId;
                _isProjectRemoteExist = true; 
            }
        }

        /// <summary>
        /// destory all project related info
        /// </summary>
        void ResetProjectInfo()
        {
            try
            {
                // The Undefined category is looked up before anything is cleared, and the match
                // ignores case. If this line throws, nothing below runs; the error is logged and
                // shown instead.
                int newCatId = DataRepository.GetDatabasesContext().Categories.FirstOrDefault(x => x.CategoryName.ToLower() == "undefined").CategoryID;
                // The project is nulled first, and OpenProject next, so the setters below find no
                // entity to change, save nothing and send no summary message. They only reset the
                // bound values; a null tag string also skips UpdateTags.
                CurrentProject = null;
                Globals.OpenProject = null;
                CurrentProjectName = null;
                CurrentProjectCreateDate = DateTime.MinValue;
                CurrentProjectDescription = null;
                CurrentProjectTags = null;
                // Points the category selection at Undefined instead of leaving the previous
                // project's id.
                CurrentCategoryID = newCatId;
            }
            catch(Exception ex)
            { 
                CollectSearch.GUI.Common.Globals.WriteErrLog(ex.Message+ex.StackTrace);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The sorted list is reloaded before the id is selected, so the new category is already
        /// present. The list grows by one, so the Categories setter also sets ReCreateSummary and
        /// saves.
        /// </summary>
        void UpdateDisplayCategory(Category newCategory)
        { 
            Mouse.OverrideCursor = Cursors.Wait;
            var context = DataRepository.GetDatabasesContext();
            this.Categories = context.Categories.OrderBy(c => c.CategoryName).ToList();
            CurrentCategoryID = newCategory.CategoryID;
            Mouse.OverrideCursor = null;
        }

        void UpdateTagString()
        { 
            // Builds the text from the project's Tag collection. Assigning it goes through the
            // CurrentProjectTags setter, which passes it back through UpdateTags.
            string newTagString = CollectSearch.Common.ProcessTags.GetTagString(CurrentProject); //temp solution, later correct PropertyChanged handling
            CurrentProjectTags = newTagString; 
        }

        /// <summary>
        /// Load step 2. A null project clears the tab. Otherwise it hands deleteFiles.xml to
        /// CleanFiles.CleanSpace, restores the category, makes a new project messenger and fills
        /// the fields. Step 3 is announced in both cases.
        /// </summary>
        void HandleLoadProjectStep2(Project proj)
        {
            if (proj == null)
            { 
              ResetProjectInfo();               
            }
            else
            {
                GC.Collect();
                // Root path from the application properties plus the file name. If the property is
                // missing or not a string, the null concatenates as empty and the path is just
                // \deleteFiles.xml.
                string delteFilePath =  (Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\deleteFiles.xml";
                CleanFiles.CleanSpace(delteFilePath);

                // The category is captured before CurrentProject and Categories change. Its id
                // equals the project's own category, so the CurrentCategoryID setter below only
                // stores the selected id and saves nothing.
                Category oldCategory = proj.Category;
                CurrentProject = proj;
                List<Category> categories = DataRepository.GetDatabasesContext().Categories.OrderBy(c=>c.CategoryName).ToList();
                // The list is replaced only when none exists yet or the count differs; a list with
                // the same number of categories is kept.
                if (Categories == null || Categories.Count != categories.Count)
                {
                    Categories = categories;
                }
                CurrentCategoryID = oldCategory.CategoryID;

                // Replacing the project messenger drops every registration made on the previous
                // one. That is why UpdateRemoteProjectStatus is registered again at the end of
                // this method.
                Messengers.ProjectBasedMessenger = new Messenger();
                NavigatingManager.GetNewInstance();
                Messengers.MainMessenger.NotifyColleagues("Project is create, its messenger is ready");

                #region Current Project properties
                // _isProjectLoading is true here, so these setters update the entity where values
                // differ (e.g. a name with trailing spaces becomes trimmed) but never save.
                CurrentProjectName = CurrentProject.ProjectName;
                CurrentProjectCreateDate = CurrentProject.CreatedDate;
                CurrentProjectDescription = CurrentProject.Description;
                // Loads the project's tags from the database before the text is built from them.
                CurrentProject.Tags.Load();
                string tagString = CollectSearch.Common.ProcessTags.GetTagString(CurrentProject);
                CurrentProjectTags = tagString;
                // Cleared after the tags setter above, because that setter always marks the model
                // dirty.
                _isDirty = false;

                PathManager.SetProjectPath(CurrentProject.ProjectFolder);
                #endregion
            } 
            //tell others project is load and messages ready
            Messengers.MainMessenger.NotifyColleagues("Nav Mgr load project step 3", proj);  

            // it is like part of HandleLoadProjectStep2, but it must be called after notification sending
            _isProjectRemoteExist = ProjectManager.IsProjectRemoteExist(proj); 
            // When proj is null no new messenger was made here, and the check falls to whatever
            // messenger exists. HasRegister keeps a single handler per messenger.
            if (Messengers.ProjectBasedMessenger != null && !Messengers.ProjectBasedMessenger.HasRegister("ProjectView UpdateRemoteProjectStatus"))
            {
                Messengers.ProjectBasedMessenger.Register<Project>("ProjectView UpdateRemoteProjectStatus", UpdateRemoteProjectStatus);
            }
        }
         
        #endregion


        #region Properties

        #region Current Project properties
        public Project CurrentProject
        {
            get { return _currentProject; }
            set
            {
                _currentProject = value;
                RaisePropertyChanged("CurrentProject");
            }
        }

        /// <summary>
        /// Input is trimmed, e.g. '  Birds ' becomes 'Birds'. If the entity already holds that
        /// name, nothing is written or saved. ReCreateSummary is set even during loading. The
        /// summary message goes out on every set while a project is open, changed or not.
        /// </summary>
        public string CurrentProjectName
        {
            get { return _currentProjectName; }
            set
            {
                if (value != null)
                {
                    value = value.Trim();
                }
                _currentProjectName = value;
                if (CurrentProject != null && CurrentProject.ProjectName != value)
                {
                    CurrentProject.ProjectName = value;
                    Globals.ReCreateSummary = true;
                    if (CurrentProject != null && !_isProjectLoading)
                    {
                        CurrentProject.LastModifyTime = DateTime.UtcNow;
                        CollectSearch.GUI.Common.Globals.SaveToDabase();
                    }
                }
                RaisePropertyChanged("CurrentProjectName");
                if (Globals.OpenProject != null)
                {
                    Messengers.ProjectBasedMessenger.NotifyColleagues("Summary page re-generate and reload");
                }
            }
        }

        /// <summary>
        /// Same flow as the name, except that ReCreateSummary is set only when the change is
        /// actually saved, not during loading.
        /// </summary>
        public string CurrentProjectDescription
        {
            get { return _currentProjectDescription; }
            set
            {
                if (value != null)
                {
                    value = value.Trim();
                }
                _currentProjectDescription = value;
                if (CurrentProject != null && CurrentProject.Description != value)
                {
                    CurrentProject.Description = value;
                    if (CurrentProject != null && !_isProjectLoading)
                    {
                        CurrentProject.LastModifyTime = DateTime.UtcNow;
                        Globals.SaveToDabase();
                        Globals.ReCreateSummary = true;
                    }                    
                }
                RaisePropertyChanged("CurrentProjectDescription");
                if (Globals.OpenProject != null)
                {
                    Messengers.ProjectBasedMessenger.NotifyColleagues("Summary page re-generate and reload");
                }
            }
        }

        /// <summary>
        /// The raw text is stored before trimming, so the field keeps what was typed. UpdateTags
        /// gets it trimmed and stripped of trailing commas, e.g. ' a, b,, ' updates from 'a, b'.
        /// Any non-null set runs UpdateTags even if unchanged; null only clears the field. Either
        /// way the change is announced.
        /// </summary>
        public string CurrentProjectTags
        {
            get { return _currentProjectTags; }
            set
            {
                _currentProjectTags = value; 
                if (value != null)
                {
                    value = value.Trim(); 
                    value = value.TrimEnd(',');
                    _isTagsChanged = true;
                    _isDirty = true;
                    Globals.ReCreateSummary = true;
                    UpdateTags(value);
                }
                RaisePropertyChanged("CurrentProjectTags");
            }
        }
       
        /// <summary>
        /// Makes the project's tags match the comma-separated names, comparing case-insensitively
        /// and ignoring surrounding spaces. Names missing from the project reuse an existing Tag
        /// row or get a new Tag; named tags not listed are removed. The returned list is always
        /// null.
        /// </summary>
        private List<Tag> UpdateTags(string tagString)
        {
            List<Tag> tagRelease = null;
            List<string> tagList = null;
            if(!String.IsNullOrEmpty(tagString))
            {
                try
                {
                    // Each entry is trimmed and empty entries are dropped: 'a, b,' gives 'a' and 'b'.
                    tagList = tagString.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
                    List<Tag> oldTags = CurrentProject.Tags.Where(x => x.TagName != null).ToList();
                    // The next id is fetched once, and each new Tag created in this pass takes it
                    // and increments. Two new names therefore get consecutive ids, e.g. 40 and 41.
                    int tagNextID = DataRepository.GetTableNextID(DataRepository.DbTableName.Tag);
                    foreach (string tag in tagList)
                    {
                        // The test is against the collection as it grows, so a name repeated in the
                        // text is added once.
                        if (!CurrentProject.Tags.Any(x => x.TagName != null && x.TagName.ToLower().Trim() == tag.ToLower().Trim()))
                        {
                            //see whether tag in already exists in table
                            Tag newTag = DataRepository.GetDatabasesContext().Tags.Where(x => x.TagName != null && x.TagName.ToLower().Trim() == tag.ToLower().Trim()).FirstOrDefault();
                            // Only when no row with that name exists in the table is a fresh Tag
                            // created.
                            if (newTag == null)
                            {
                                newTag = Tag.CreateTag(tagNextID, tag);
                                tagNextID++;
                            }  
                            CurrentProject.Tags.Add(newTag);
                        }  
                    } 
                    // Removal iterates the same snapshot, so tags added above are never removed
                    // here.
                    foreach (Tag tag in oldTags)
                    {
                        if (!tagList.Any(x => x.ToLower().Trim() == tag.TagName.ToLower().Trim()))
                        {
                            CurrentProject.Tags.Remove(tag);
                        }  
                    }
                }
                catch (Exception e)
                {
                    // A failure is logged and ends the update before the save and summary notice.
                    Utilities.Global.Global.Logger.Error("Error updating project tags", e);
                    tagList = null;
                    return tagRelease;
                }
            }
            else//empty: all tags are removed
            { 
                // Only named tags are removed; a tag whose TagName is null stays on the project.
                List<Tag> oldTags = CurrentProject.Tags.Where(x => x.TagName != null).ToList();
                foreach (Tag tag in oldTags)
                {
                    CurrentProject.Tags.Remove(tag);
                }
            }
            if (CurrentProject != null && !_isProjectLoading)
            {
                CurrentProject.LastModifyTime = DateTime.UtcNow;
                CollectSearch.GUI.Common.Globals.SaveToDabase();
            }
            if (Globals.OpenProject != null)
            {
                Messengers.ProjectBasedMessenger.NotifyColleagues("Summary page re-generate and reload");
            }
            return tagRelease;
        }

        /// <summary>
        /// Same pattern as the name, without trimming or a summary message. ReCreateSummary is set
        /// even during loading.
        /// </summary>
        public DateTime CurrentProjectCreateDate
        {
            get { return _currentProjectCreateDate; }
            set
            {
                _currentProjectCreateDate = value;
                if (CurrentProject != null && CurrentProject.CreatedDate != value)
                {
                    CurrentProject.CreatedDate = value;
                    Globals.ReCreateSummary = true;
                    if (CurrentProject != null && !_isProjectLoading)
                    {
                        CurrentProject.LastModifyTime = DateTime.UtcNow;
                        Globals.SaveToDabase();
                    }
                }
                RaisePropertyChanged("CurrentProjectCreateDate");
            }
        }

        /// <summary>
        /// Nothing happens unless the id differs from the stored one. The entity changes only if
        /// the project's Category is loaded and has a different id; if Category is null, only the
        /// id is stored. UpdateCategory runs before the backing id is updated.
        /// </summary>
        public int CurrentCategoryID
        {
            get { return _currentCategoryID; }
            set
            {
                if (_currentCategoryID != value)
                {
                    if (CurrentProject != null && CurrentProject.Category != null && CurrentProject.Category.CategoryID != value)
                    {
                        UpdateCategory(value);
                        Globals.ReCreateSummary = true;
                        if (CurrentProject != null && !_isProjectLoading)
                        {
                            CurrentProject.LastModifyTime = DateTime.UtcNow;
                            CollectSearch.GUI.Common.Globals.SaveToDabase();
                        }
                        if (Globals.OpenProject != null)
                        {
                            Messengers.ProjectBasedMessenger.NotifyColleagues("Summary page re-generate and reload");
                        }
                    }
                    _currentCategoryID = value;
                }
                RaisePropertyChanged("CurrentCategoryID");
            }
        }
        /// <summary>
        /// The category is fetched with an Entity SQL predicate on it.CategoryID, and First throws
        /// if no row has that id. CategoryReference is loaded, if needed, before the ids are
        /// compared.
        /// </summary>
        private void UpdateCategory(int categoryId)
        {
            if (CurrentProject == null)
                return;
            Category newCat = DataRepository.GetDatabasesContext().Categories.Where("it.CategoryID = @catId", new ObjectParameter("catId", categoryId)).First();
            if (!CurrentProject.CategoryReference.IsLoaded)
            {
                CurrentProject.CategoryReference.Load();
            }
            if (CurrentProject.Category.CategoryID != newCat.CategoryID)
            {
                CurrentProject.Category = newCat;
                _isDirty = true;
            }
        }
        #endregion
        /// <summary>
        /// A different non-null list replaces the old one, while null leaves it in place;
        /// PropertyChanged fires on every set. Only a count change saves: 5 categories becoming 6
        /// sets ReCreateSummary and saves, 5 renamed stays 5 and does not.
        /// </summary>
        public List<Category> Categories
        {
            get { return _categories; }
            set
            {
                if (value != null && _categories != value)
                {
                    if (_categories == null || value.Count != _categories.Count)
                    {
                        // we do not want re-generating summary because category name changes, we only 
                        // regenerate when category changes and really affect help summary 
                        // which display category name
                        Globals.ReCreateSummary = true;
                        Globals.SaveToDabase();
                    }
                    _categories = value;
                }
                RaisePropertyChanged("Categories");
            }
        }
        #endregion


        #region ICommand Members
        #region SaveCommand
        ICommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                    _saveCommand = new RelayCommand(
                        (param) => this.Save(),
                        (param) => this.CanSave());

                return _saveCommand;
            }
        }

        bool CanSave()
        {
            return true;
        }

        /// <summary>
        /// Commits every pending change on the shared context, not just this project's; the command
        /// is always enabled.
        /// </summary>
        void Save()
        {
            DataRepository.GetDatabasesContext().SaveChanges();
        }
        #endregion // SaveCommand

        #region DeleteCommand

        ICommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                    _deleteCommand = new RelayCommand(
                        (param) => this.Delete(),
                        (param) => this.CanDelete());

                return _deleteCommand;
            }
        }

        bool CanDelete()
        {
            if (CurrentProject != null)
                return true;

            return false;
        }

        /// <summary>
        /// The prompt is the resource message followed by the project name, a closing quote and a
        /// question mark. Only Yes deletes, through a new ProjectManager.
        /// </summary>
        void Delete()
        {
            MessageBoxResult result = MessageWindow.ShowMessage(ProjectViewRes.DeleteProjectCaption, ProjectViewRes.DeleteProjectConfirmMsg + CurrentProject.ProjectName + "'?",
                                                                        MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                ProjectManager projectManager = new ProjectManager();
                projectManager.DeleteProject(CurrentProject);
            }
        }
        #endregion

        #region AddNoteCommand

        ICommand _addNoteCommand;
        public ICommand AddNoteCommand
        {
            get
            {
                if (_addNoteCommand == null)
                    _addNoteCommand = new RelayCommand(
                        (param) => this.AddNote(),
                        (param) => this.CanAddNote());

                return _addNoteCommand;
            }
        }

        /// <summary>
        /// Goes out on the project messenger, so only handlers registered since the current project
        /// loaded receive it.
        /// </summary>
        void AddNote()
        {
            Messengers.ProjectBasedMessenger.NotifyColleagues("TabItem Add Tab Note");
        }

        bool CanAddNote()
        {
            return true;
        }

        #endregion 

        #region SignOnlineCommand

        ICommand _signOnlineCommand;
        public ICommand SignOnlineCommand
        {
            get
            {
                if (_signOnlineCommand == null)
                    _signOnlineCommand = new RelayCommand(
                        (param) => this.SignOnline(),
                        (param) => this.CanSignOnline());

                return _signOnlineCommand;
            }
        }

        /// <summary>
        /// After the two tab notices, the open project is marked remote and its ProjectWebSiteId is
        /// copied, which switches the command checks from upload towards sync.
        /// </summary>
        void SignOnline()
        {

            //notify home tab view to switch to online view
            Messengers.MainMessenger.NotifyColleagues("Swtich to Online Tab");

            //online use level message "Create an online member" 
            Messengers.MainMessenger.NotifyColleagues("Display Online Personal Page");

            UpdateRemoteProjectStatus(Globals.OpenProject);
        }

        /// <summary>
        /// Enabled only when a project is open, a connection exists, ConnectivityStatus reports
        /// offline, and the user is not signed in online, meaning either not authorized or logged
        /// in as offline. Its offline check is the reverse of CanUpload's and CanUpSync's.
        /// </summary>
        bool CanSignOnline()
        {
            if (CurrentProject == null)
            {
                return false;
            }
            bool isWebAvailableExceptOfflineMode = Globals.InternetGetConnectedState();
            if (!isWebAvailableExceptOfflineMode)
            {
                return false;
            }
            if (!ConnectivityStatus.IsOffline)
            {
                return false;
            }
            if ( (Globals.IsAuthorized && !Globals.IsLoginAsOffline) )
            {
                return false;
            }
            return true;
        }


        #endregion // SignOnlineCommand

        #region UploadCommand

        ICommand _uploadCommand;
        public ICommand UploadCommand
        {
            get
            {
                if (_uploadCommand == null)
                    _uploadCommand = new RelayCommand(
                        (param) => this.Upload(),
                        (param) => this.CanUpload());

                return _uploadCommand;
            }
        }

        /// <summary>
        /// One upload at a time: a non-null UploadThread shows a wait message and returns.
        /// Otherwise UploadProject is the work and UploadCompleted the completion handler, both
        /// passed to ProcessProjectBackground with the resource text.
        /// </summary>
        void Upload()
        {
            if (ProjectManager.UploadThread != null )
            {
                MessageWindow.ShowMessage(ProjectManagerRes.UploadCaption, ProjectManagerRes.UploadWaitMsg,
                                                                          MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            
            ProjectManager projectManager = new ProjectManager();
            string processText = CollectSearch.GUI.LocalResources.MainToolbarViewRes.UploadCollectionMsg; 
            projectManager.ProcessProjectBackground(new ProjectManager.ProcessDownloadHandler(projectManager.UploadProject), new ProjectManager.ProcessCompleteHandler(projectManager.UploadCompleted),
                                                    processText); 

        }

        /// <summary>
        /// Needs a project, a connection and online status. It is off for an unauthorized user
        /// logged in as offline, and off once the project exists remotely, which is when sync can
        /// take over.
        /// </summary>
        bool CanUpload()
        {
            if (CurrentProject == null)
            {
                return false;
            }
            bool isWebAvailableExceptOfflineMode = Globals.InternetGetConnectedState();
            if (!isWebAvailableExceptOfflineMode)
            {
                return false;
            }
            if (ConnectivityStatus.IsOffline)
            {
                return false;
            }
            if ( (!Globals.IsAuthorized && Globals.IsLoginAsOffline) )
            {
                return false;
            }
            if (_isProjectRemoteExist)
            {
                return false;
            }
            return true;
        }

        #endregion // UploadCommand

        #region SyncCommand

        ICommand _upSyncCommand;
        public ICommand UpSyncCommand
        {
            get
            {
                if (_upSyncCommand == null)
                    _upSyncCommand = new RelayCommand(
                        (param) => this.UpSync(),
                        (param) => this.CanUpSync());

                return _upSyncCommand;
            }
        }

        /// <summary>
        /// Only an explicit false from the dialog cancels the sync; both true and null go ahead.
        /// The chosen SyncType is copied to the manager before the work starts.
        /// </summary>
        void UpSync()
        {
            SyncOptionDialog messageBox = new SyncOptionDialog();
            messageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            messageBox.Topmost = true;
            bool? result = messageBox.ShowDialog();
            if(!result.GetValueOrDefault()&&result.HasValue)
            {
                return;
            }


            ProjectManager projectManager = new ProjectManager();
            projectManager.SyncType = messageBox.SyncType;
            string processText = CollectSearch.GUI.LocalResources.MainToolbarViewRes.UpSyncCollectionMsg; 
            projectManager.ProcessProjectBackground(new ProjectManager.ProcessDownloadHandler(projectManager.SyncProject), new ProjectManager.ProcessCompleteHandler(projectManager.SyncProjectCompleted),
                                                            processText); 
        }

        /// <summary>
        /// Mirrors CanUpload, but also needs a ProjectWebSiteId and requires the project to exist
        /// remotely rather than not.
        /// </summary>
        bool CanUpSync()
        {

            if (CurrentProject == null || (CurrentProject.ProjectWebSiteId == null))
            {
                return false;
            }
            bool isWebAvailableExceptOfflineMode = Globals.InternetGetConnectedState();
            if (!isWebAvailableExceptOfflineMode)
            {
                return false;
            }
            if (ConnectivityStatus.IsOffline)
            {
                return false;
            }
            if ( (!Globals.IsAuthorized && Globals.IsLoginAsOffline) )
            {
                return false;
            }
            if(!_isProjectRemoteExist)
            {
                return false;
            }
            return true;

        }

        #endregion // UpSyncCommand
        #endregion // ICommand Members

        #region Events

        public event EventHandler<DisplayMessageBoxEventArgs> DisplayMessageBox;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion // Events


    }

}
