/*
 * Builds the data behind a navigation tree of saved projects, keeping one list per branch: the 20
 * most recently accessed projects, all projects by name, categories, tags and creation years. The
 * constructor binds five reload messages to the refresh methods, then fills only the recent branch
 * and leaves the others as single-null placeholders. Each refresh method gets a database context,
 * runs an ordered query and wraps every row in a node view model under a fresh "Root" type node.
 * It then assigns the new list to its property, so the bound tree gets one change notification.
 * LoadMyTree and the refresh command use MyTreeNodeType to pick which branch to reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;

using DataLayer;
using MvvmFoundation.Wpf;

namespace CollectSearch.GUI.ViewModels
{
    class ProjectTreeViewModel:CollectSearch.GUI.Common.ViewModelBase
    {
        public enum TreeNodeType { RECENT, ALL, CATEGORY, TAG, DATE };
        /// <summary>
        /// A plain field, so changing it raises no notification. It starts as RECENT, the enum's
        /// first value.
        /// </summary>
        public TreeNodeType MyTreeNodeType;
        private string _refreshMenuItemHeader;
        private List<ProjectNodeViewModel> _recentProjects;
        private List<ProjectNodeViewModel> _allProjects;
        private List<CategoryNodeViewModel> _categories;
        private List<TagNodeViewModel> _tags;
        private List<YearNodeViewModel> _yearList;
        private Project _clickOnProject;
        private System.Windows.Input.ICommand _refreshCommand;

        public event PropertyChangedEventHandler PropertyChanged;

        public ProjectTreeViewModel()
        {
            // Registration is skipped when HasRegister reports the name as already taken. Each
            // message is therefore served by the lambda of whichever instance registered it first.
            if (!CollectSearch.GUI.Common.Messengers.MainMessenger.HasRegister("Nav Mgr Reload treeview Request"))
            {
                CollectSearch.GUI.Common.Messengers.MainMessenger.Register("Nav Mgr Reload treeview Request", () => this.LoadMyTree());
            }
            if (!CollectSearch.GUI.Common.Messengers.MainMessenger.HasRegister("Nav Mgr Reload Tag Tree Node Request"))
            {
                CollectSearch.GUI.Common.Messengers.MainMessenger.Register("Nav Mgr Reload Tag Tree Node Request", () => this.RefreshTagNode());
            }
            if (!CollectSearch.GUI.Common.Messengers.MainMessenger.HasRegister("Nav Mgr Reload Category Tree Node Request"))
            {
                CollectSearch.GUI.Common.Messengers.MainMessenger.Register("Nav Mgr Reload Category Tree Node Request", () => this.RefreshCategoryNode());
            }
            if (!CollectSearch.GUI.Common.Messengers.MainMessenger.HasRegister("Nav Mgr Reload Date Tree Node Request"))
            {
                CollectSearch.GUI.Common.Messengers.MainMessenger.Register("Nav Mgr Reload Date Tree Node Request", () => this.RefreshDateNode());
            }
            if (!CollectSearch.GUI.Common.Messengers.MainMessenger.HasRegister("Nav Mgr Reload Recent Tree Node Request"))
            {
                CollectSearch.GUI.Common.Messengers.MainMessenger.Register("Nav Mgr Reload Recent Tree Node Request", () => this.RefreshRecentNode());
            }
            // Only the recent branch is queried here. The other branches stay as placeholders
            // until their own refresh method runs.
            this.LoadTopTree();
            this.RefreshMenuItemHeader = CollectSearch.GUI.LocalResources.ProjectTreeViewRes.MenuItemRefresh_Header;
        }

        public void LoadMyTree()
        {
            // Any other type falls to the default. That rebuilds the top tree,
            // which resets every non-recent branch back to a placeholder.
            switch(MyTreeNodeType){
                case TreeNodeType.RECENT:
                    this.RefreshRecentNode();
                    break;
                case TreeNodeType.CATEGORY:
                    this.RefreshCategoryNode();
                    break;
                case TreeNodeType.TAG:
                    this.RefreshTagNode();
                    break;
                case TreeNodeType.DATE:
                    this.RefreshDateNode();
                    break;
                case TreeNodeType.ALL:
                    this.RefreshAllNode();
                    break;
                default:
                    this.LoadTopTree();
                    break;
            }
        }

        public void LoadTopTree()
        {
            IxderaLocalDatabaseEntities database = DataRepository.GetDatabasesContext(true);

            // ClientWins reloads the stored values of the tracked projects but keeps any pending
            // local edits as the current values. Fresh access times can then drive the ordering
            // below.
            database.Refresh(System.Data.Objects.RefreshMode.ClientWins, database.Projects);

            // Include eager-loads each project's category in the same query. Take(20) with
            // descending AccessedTimeStamp keeps only the 20 latest, and fewer projects simply
            // give a shorter list.
            var queryResult = (from p in database.Projects.Include("Category")
                              orderby p.AccessedTimeStamp descending
                              select p).Take(20);
            var resultList = queryResult.ToArray();
            // Every call makes its own root, so nodes from different loads never share a parent
            // object.
            TypeNodeViewModel root = new TypeNodeViewModel("Root");
            List<ProjectNodeViewModel> recentProjectsTemp = new List<ProjectNodeViewModel>();
            foreach(var result in resultList){
                recentProjectsTemp.Add(new ProjectNodeViewModel(result, root));
            }

            RecentProjects = recentProjectsTemp;
            // Each placeholder list holds exactly one null entry rather than being empty. The
            // matching refresh method later replaces it with real nodes.
            AllProjects = new List<ProjectNodeViewModel> { null };
            Categories = new List<CategoryNodeViewModel> { null };
            Tags = new List<TagNodeViewModel> { null };
            YearList = new List<YearNodeViewModel> { null };
        }

        public void RefreshAllNode(){
            IxderaLocalDatabaseEntities database = DataRepository.GetDatabasesContext(true);
            TypeNodeViewModel root = new TypeNodeViewModel("Root");

            // All projects are ordered by name. The query has no Include, so each category is
            // loaded separately inside the loop.
            var queryResult = (from p in database.Projects
                               orderby p.ProjectName 
                               select p);
            var resultList = queryResult.ToArray();
            List<ProjectNodeViewModel> allProjectsTemp = new List<ProjectNodeViewModel>();
            foreach (var result in resultList)
            {
                // Loads the project's category with its own database round trip, so N projects
                // cost N extra queries.
                result.CategoryReference.Load();
                allProjectsTemp.Add(new ProjectNodeViewModel(result, root));
            }
            AllProjects = allProjectsTemp;
        }

        public void RefreshRecentNode()
        {
            IxderaLocalDatabaseEntities database = DataRepository.GetDatabasesContext(true);
            // This repeats the ClientWins refresh from LoadTopTree, so a reload message sees
            // access times updated elsewhere.
            database.Refresh(System.Data.Objects.RefreshMode.ClientWins, database.Projects);

            var queryResult = (from p in database.Projects
                               orderby p.AccessedTimeStamp descending
                               select p).Take(20);
            var resultList = queryResult.ToArray();
            TypeNodeViewModel root = new TypeNodeViewModel("Root");
            List<ProjectNodeViewModel> recentProjectsTemp = new List<ProjectNodeViewModel>();
            foreach (var result in resultList)
            {
                // Unlike LoadTopTree, the category is fetched per project here rather than through
                // Include. The resulting node list is the same.
                result.CategoryReference.Load();
                recentProjectsTemp.Add(new ProjectNodeViewModel(result, root));
            }
            RecentProjects = recentProjectsTemp;
        }

        public void RefreshCategoryNode()
        {
            IxderaLocalDatabaseEntities database = DataRepository.GetDatabasesContext(true);
            TypeNodeViewModel root = new TypeNodeViewModel("Root");

            // Workspace is included so that each category node can reach its workspace without
            // another query.
            var queryResult = (from c in database.Categories.Include("Workspace")
                               orderby c.CategoryName
                               select c);
            var resultList = queryResult.ToArray();
            // Categories are ordered alphabetically. An empty table yields an empty list, not the
            // single-null placeholder.
            List<CategoryNodeViewModel> criticalCategoriesTemp = new List<CategoryNodeViewModel>();
            foreach (var result in resultList)
            {
                criticalCategoriesTemp.Add(new CategoryNodeViewModel(result, root));
            }
            Categories = criticalCategoriesTemp;
        }

        public void RefreshTagNode()
        {
            IxderaLocalDatabaseEntities database = DataRepository.GetDatabasesContext(true);
            TypeNodeViewModel root = new TypeNodeViewModel("Root");

            // Tags are listed alphabetically. The whole list is rebuilt on each call, so renamed
            // or deleted tags disappear on the next refresh.
            var queryResult = (from t in database.Tags
                               orderby t.TagName
                               select t);
            var resultList = queryResult.ToArray();
            List<TagNodeViewModel> tagsTemp = new List<TagNodeViewModel>();
            foreach (var result in resultList)
            {
                tagsTemp.Add(new TagNodeViewModel(result, root));
            }
            Tags = tagsTemp;
        }

        public void RefreshDateNode(){
            IxderaLocalDatabaseEntities database = DataRepository.GetDatabasesContext(true);
            TypeNodeViewModel root = new TypeNodeViewModel("Root");

            // Only the creation dates are fetched, newest first. The projects themselves are not
            // materialised.
            var queryResults = (from p in database.Projects
                                orderby p.CreatedDate descending
                                select p.CreatedDate);
            List<string> countYear = new List<string>();
            List<YearNodeViewModel> yearListTemp = new List<YearNodeViewModel>();
            YearNodeViewModel yearNode;
            foreach (var result in queryResults)
            {

                // Duplicate years are dropped by comparing year strings. Because the dates arrive
                // newest first, each node gets the latest date in its year. For example, two
                // projects in one year and one in an earlier year give two nodes, newest year
                // first.
                if (!countYear.Contains(result.Year.ToString()))
                {
                    countYear.Add(result.Year.ToString());
                    yearNode = new YearNodeViewModel(result, root);
                    yearListTemp.Add(yearNode);
                }
            }

            YearList = yearListTemp;
        }

        public string RefreshMenuItemHeader
        {
            get { return _refreshMenuItemHeader; }
            set {
                _refreshMenuItemHeader = value;
                this.RaisePropertyChanged("RefreshMenuItemHeader");
            }
        }

        /// <summary>
        /// The bound tree updates only when a whole new list is assigned through these setters.
        /// List&lt;T&gt; itself raises no collection change notifications.
        /// </summary>
        public List<ProjectNodeViewModel> RecentProjects
        {
            get { return _recentProjects; }
            set {
                _recentProjects = value;
                this.RaisePropertyChanged("RecentProjects");
            }
        }

        public List<ProjectNodeViewModel> AllProjects
        {
            get { return _allProjects; }
            set {
                _allProjects = value;
                this.RaisePropertyChanged("AllProjects");
            }
        }

        public List<CategoryNodeViewModel> Categories
        {
            get { return _categories; }
            set {
                _categories = value;
                this.RaisePropertyChanged("Categories");
            }
        }

        public List<TagNodeViewModel> Tags
        {
            get { return _tags; }
            set {
                _tags = value;
                this.RaisePropertyChanged("Tags");
            }
        }

        public List<YearNodeViewModel> YearList
        {
            get { return _yearList; }
            set
            {
                _yearList = value;
                this.RaisePropertyChanged("YearList");
            }
        }

        public Project ClickOnProject
        {
            get { return _clickOnProject; }
            set
            {
                _clickOnProject = value;
                this.RaisePropertyChanged("ClickOnProject");
            }
        }

        public System.Windows.Input.ICommand RefreshCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding shares one
                // instance.
                if (_refreshCommand == null)
                {
                    _refreshCommand = new RelayCommand(
                        param => this.Refresh(param),
                        param => this.CanRefresh(param)
                    );
                }
                return _refreshCommand;
            }
        }

        private void Refresh(object param) 
        {
            // The reload runs synchronously between these two cursor assignments, so the wait
            // cursor covers the full query. Setting OverrideCursor to null hands the cursor back
            // to each element's own setting.
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            if(this.MyTreeNodeType == TreeNodeType.CATEGORY){
                RefreshCategoryNode();
            } else if(this.MyTreeNodeType == TreeNodeType.TAG){
                RefreshTagNode();
            } else if(this.MyTreeNodeType == TreeNodeType.DATE){
                RefreshDateNode();
            } else if(this.MyTreeNodeType == TreeNodeType.RECENT){
                RefreshRecentNode();
            } else {
                RefreshAllNode();
            }
            System.Windows.Input.Mouse.OverrideCursor = null;
        }

        private bool CanRefresh(object param)
        {
            // The command is always enabled, so a refresh can be requested at any time.
            return true;
        }
    }
}
