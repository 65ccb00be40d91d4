/*
 * Backs the open/delete project dialog: it loads projects, categories, tags and creation years
 * from the local database into bindable node lists, tracks the selected project with its tags and
 * tabs, and runs the OK action according to DialogType. The category, tag and year lists are
 * loaded lazily: LoadTopTree fills each with a single null placeholder, and the matching Refresh
 * method queries the database only while the list has no real first item. Selecting a project
 * through CurrentProject also loads its tag string and tab list. OK either sends the project on to
 * the navigation manager or, after a confirmation prompt, deletes it.
 */
namespace CollectSearch.GUI.ViewModels
{
    using CollectSearch.Common;
    using CollectSearch.GUI.Common;
    using static CollectSearch.GUI.Common.Messengers;
    using CollectSearch.GUI.Dialogs;
    using CollectSearch.GUI.LocalResources;
    using CollectSearch.GUI.Managers;
    using CollectSearch.GUI.ViewModels;
    using DataLayer;
    using MvvmFoundation.Wpf;
    using UIControls;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using static CollectSearch.GUI.Dialogs.OpenProjectDialog;

    class OpenProjectDialogModel : ViewModelBase
    {
        /// <summary>
        /// Set by the caller to choose between the open and delete behaviour of OK.
        /// </summary>
        public OpenPageType DialogType;
        private List<ProjectDisplayData> _projectList;
        private ProjectDisplayData _currentProject;
        private string _currentProjectTagString;
        private bool _isOpenRecord;
        private List<ProjectNodeViewModel> _recentProjects;
        private List<ProjectNodeViewModel> _allProjects;
        private List<CategoryNodeViewModel2> _categories;
        private List<TagNodeViewModel2> _tags;
        private List<YearNodeViewModel2> _yearList;

        private List<Tab> _currentProjectTabs;
        private int _currentRecordTabID;

        private Visibility _displayTabSelection = Visibility.Hidden;

        public OpenProjectDialogModel()
        {
            // Registers only when no handler exists yet for this message name, so creating the
            // dialog again does not add a second reload handler.
            if (!MainMessenger.HasRegister("Nav Mgr Reload treeview Request"))
                MainMessenger.Register("Nav Mgr Reload treeview Request", LoadTopTree);
            LoadTopTree();
        }

        /// <summary>
        /// Unlike the other Refresh methods this one has no early return and queries again on every
        /// call.
        /// </summary>
        public void RefreshAllNode()
        {
            IxderaLocalDatabaseEntities ctx = DataRepository.GetDatabasesContext();
            TypeNodeViewModel rootItem = new TypeNodeViewModel("Root");
            var sortedCats = from p in ctx.Projects
                             orderby p.ProjectName ascending
                             select p;
            Project[] newCats = sortedCats.ToArray();
            List<ProjectNodeViewModel> foos = new List<ProjectNodeViewModel>();
            foreach (Project cat in newCats)
            {
                // Loads each project's category reference explicitly so the node view model can
                // read the category.
                cat.CategoryReference.Load();
                foos.Add(new ProjectNodeViewModel(cat, rootItem));
            }
            AllProjects = foos;
        }

        public void RefreshCategoryNode()
        {
            // A list whose first item is real counts as already loaded; null, empty, or the null
            // placeholder from LoadTopTree all lead to a query, and a database with no categories
            // leaves an empty list, so the next call queries again.
            if (Categories != null && Categories.Count > 0 && Categories.First() != null)
                return;
            IxderaLocalDatabaseEntities ctx = DataRepository.GetDatabasesContext();
            TypeNodeViewModel rootItem = new TypeNodeViewModel("Root");
            var sortedCats = from c in ctx.Categories
                             orderby c.CategoryName ascending
                             select c;
            Category[] newCats = sortedCats.ToArray();
            List<CategoryNodeViewModel2> foos = new List<CategoryNodeViewModel2>();
            foreach (Category cat in newCats)
            {
                foos.Add(new CategoryNodeViewModel2(cat, rootItem));
            }
            Categories = foos;
        }

        public void RefreshTagNode()
        {
            if (Tags != null && Tags.Count > 0 && Tags.First() != null)
                return;
            IxderaLocalDatabaseEntities ctx = DataRepository.GetDatabasesContext();
            TypeNodeViewModel rootItem = new TypeNodeViewModel("Root");
            var sortedTags = from t in ctx.Tags
                             orderby t.TagName ascending
                             select t;
            Tag[] newTags = sortedTags.ToArray();
            List<TagNodeViewModel2> foos = new List<TagNodeViewModel2>();
            foreach (Tag tag in newTags)
            {
                foos.Add(new TagNodeViewModel2(tag, rootItem));
            }
            Tags = foos;
        }

        public void RefreshDateNode()
        {
            // Same loaded-check as the category and tag lists.
            if (YearList != null && YearList.Count > 0 && YearList.First() != null)
                return;

            IxderaLocalDatabaseEntities ctx = DataRepository.GetDatabasesContext();
            TypeNodeViewModel rootItem = new TypeNodeViewModel("Root");
            var sortedYears = from p in ctx.Projects
                              orderby p.CreatedDate ascending
                              select p.CreatedDate;

            DateTime[] newDates = sortedYears.ToArray();
            List<string> listYears = new List<string>();
            List<YearNodeViewModel2> years = new List<YearNodeViewModel2>();

            foreach (DateTime dt in newDates)
            {
                // Years are compared as strings, and because dates come sorted ascending each node
                // is built from the earliest date of its year: two projects created in one year
                // and one in the next give two nodes.
                if (!listYears.Contains(dt.Year.ToString()))
                {
                    listYears.Add(dt.Year.ToString());
                    YearNodeViewModel2 item = new YearNodeViewModel2(dt, rootItem);
                    years.Add(item);
                }
            }

            YearList = years;
        }

        /// <summary>
        /// Resetting to a one-null list marks all three lists as not loaded, so the next Refresh
        /// call for each reloads from the database.
        /// </summary>
        public void LoadTopTree()
        {
            Categories = new List<CategoryNodeViewModel2> { null };
            Tags = new List<TagNodeViewModel2> { null };
            YearList = new List<YearNodeViewModel2> { null };
        }

        public List<ProjectDisplayData> ProjectList
        {
            get
            {
                return _projectList;
            }
            set
            {
                _projectList = value;
                RaisePropertyChanged("ProjectList");
            }
        }

        public ProjectDisplayData CurrentProject
        {
            get
            {
                return _currentProject;
            }
            set
            {
                _currentProject = value;
                // When set to null, the previous tag string and tab list stay in place; only a
                // non-null project reloads them.
                if (_currentProject != null)
                {
                    CurrentProjectTagString = CollectSearch.Common.ProcessTags.GetTagString(_currentProject.MyProject);
                    LoadProjectTabs(_currentProject.MyProject);
                }
                RaisePropertyChanged("CurrentProject");
            }
        }

        public string CurrentProjectTagString
        {
            get
            {
                return _currentProjectTagString;
            }
            set
            {
                _currentProjectTagString = value;
                RaisePropertyChanged("CurrentProjectTagString");
            }
        }

        public bool IsOpenRecord
        {
            get
            {
                return _isOpenRecord;
            }
            set
            {
                _isOpenRecord = value;
                RaisePropertyChanged("IsOpenRecord");
            }
        }

        public List<ProjectNodeViewModel> RecentProjects
        {
            get { return _recentProjects; }
            set
            {
                _recentProjects = value;
                RaisePropertyChanged("RecentProjects");
            }
        }

        public List<ProjectNodeViewModel> AllProjects
        {
            get { return _allProjects; }
            set
            {
                _allProjects = value;
                RaisePropertyChanged("AllProjects");
            }
        }

        public List<CategoryNodeViewModel2> Categories
        {
            get { return _categories; }
            set
            {
                _categories = value;
                RaisePropertyChanged("Categories");
            }
        }

        public List<TagNodeViewModel2> Tags
        {
            get { return _tags; }
            set
            {
                _tags = value;
                RaisePropertyChanged("Tags");
            }
        }

        public List<YearNodeViewModel2> YearList
        {
            get { return _yearList; }
            set
            {
                _yearList = value;
                RaisePropertyChanged("YearList");
            }
        }

        public List<Tab> CurrentProjectTabs
        {
            get
            {
                return _currentProjectTabs;
            }
            set
            {
                _currentProjectTabs = value;
                RaisePropertyChanged("CurrentProjectTabs");
            }
        }

        public int CurrentRecordTabID
        {
            get
            {
                return _currentRecordTabID;
            }
            set
            {
                // Change notification is raised even when the value is unchanged.
                if (_currentRecordTabID != value)
                {
                    _currentRecordTabID = value;
                }
                RaisePropertyChanged("CurrentRecordTabID");
            }
        }

        private void LoadProjectTabs(Project project)
        {
            try
            {
                IxderaLocalDatabaseEntities ctx = DataRepository.GetDatabasesContext();
                // Keeps the selected project's tabs except those with TabIndex 99, ordered by
                // TabIndex.
                List<Tab> tabs = ctx.Tabs.Where(t => t.Project.ProjectID == project.ProjectID && t.TabIndex != 99).OrderBy(t => t.TabIndex).ToList();
                CurrentProjectTabs = tabs;
            }
            catch (Exception)
            {
                // Any failure leaves the tab list null rather than empty.
                CurrentProjectTabs = null;
            }
        }

        public Visibility DisplayTabSelection
        {
            get
            {
                return _displayTabSelection;
            }
            set
            {
                // As with CurrentRecordTabID, notification fires whether or not the value changed.
                if (_displayTabSelection != value)
                {
                    _displayTabSelection = value;
                }
                RaisePropertyChanged("DisplayTabSelection");
            }
        }

        private ICommand _okCommand;
        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new RelayCommand(param => this.OK(param), param => this.CanOk(param));
                }
                return _okCommand;
            }
        }

        private void OK(object param)
        {
            // The parameter is cast directly, so a non-string argument throws, while a null one
            // makes OK do nothing.
            string paramString = (string)param;
            if (paramString == null)
                return;
            if (DialogType == OpenPageType.OPEN_PROJECT)
            {
                // This branch uses CurrentProject without its own null check and relies on CanOk
                // having kept the command disabled until a project is selected.
                MainMessenger.NotifyColleagues("Nav Mgr load project step 1", CurrentProject.MyProject);
            }
            else if (DialogType == OpenPageType.DELETE_PROJECT && CurrentProject != null)
            {
                MessageBoxResult result = MessageWindow.ShowMessage(ProjectViewRes.OpenProjectCaption, ProjectViewRes.DeleteProjectConfirmMsg + CurrentProject.ProjectName + "'?",
                                            MessageBoxButton.YesNo, MessageBoxImage.Question);
                // Anything other than Yes cancels the deletion.
                if (result != MessageBoxResult.Yes)
                    return;
                ProjectManager projManager = new ProjectManager();
                projManager.DeleteProject(CurrentProject.MyProject);
            }
        }

        private bool CanOk(object param)
        {
            // The OK button stays disabled until a project is selected, whatever the parameter is.
            if (CurrentProject == null)
            {
                return false;
            }
            return true;
        }
    }
}
