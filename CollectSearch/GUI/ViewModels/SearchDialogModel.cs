/*
 * Searches the local database for projects and records matching the user's search text and exposes
 * the results for a search dialog to bind to. Running the search command fills a project list and
 * a record list, merges them into one list, and publishes that list through a change-notifying
 * property. The OK command then sends messenger notifications to open the chosen project and, for
 * a record row, to switch to that record. ProjectDisplayData is a separate display wrapper that
 * copies a project's name, category, record count and last access time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmFoundation.Wpf;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows;
using DataLayer;
using Utilities;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.LocalResources;
using System.ComponentModel;
using System.Web;
using System.Web.Script.Serialization;
using System.Windows.Threading;
using System.Web.Util;
using System.Web.Configuration;

namespace CollectSearch.GUI.ViewModels
{
    /// <summary>
    /// View model for the search dialog; its commands are created on first access and the result
    /// lists are replaced on every search.
    /// </summary>
    class SearchDialogModel : ViewModelBase
    {
        private Project _currentProject;
        private List<SearchResultData> _searchResultList;
        /// <summary>
        /// Holds only record hits during a search; they are appended after the project hits in
        /// SearchResultList.
        /// </summary>
        private List<SearchResultData> _searchRecordResultList;
        /// <summary>
        /// The row selected in the dialog; the OK command stays disabled while it is null.
        /// </summary>
        private SearchResultData _currentSearchResult;
        /// <summary>
        /// Text typed by the user; name searches use it untrimmed with Contains, while tag lookup
        /// trims it and needs an exact match.
        /// </summary>
        private string _searchString;
        private ICommand _searchCommand;
        private ICommand _okCommand;
        public SearchDialogModel()
        {

        }
        public Project CurrentProject
        {
            get { return _currentProject; }
            set { _currentProject = value; RaisePropertyChanged("CurrentProject"); }
        }
        public List<SearchResultData> SearchResultList
        {
            get { return _searchResultList; }
            set { _searchResultList = value; RaisePropertyChanged("SearchResultList"); }
        }
        public List<SearchResultData> SearchRecordResultList
        {
            get { return _searchRecordResultList; }
            set { _searchRecordResultList = value; RaisePropertyChanged("SearchRecordResultList"); }
        }
        public SearchResultData CurrentSearchResult
        {
            get { return _currentSearchResult; }
            set { _currentSearchResult = value; RaisePropertyChanged("CurrentSearchResult"); }
        }
        public string SearchString
        {
            get { return _searchString; }
            set { _searchString = value; RaisePropertyChanged("SearchString"); }
        }
        #region "Commands"
        /// <summary>
        /// Built once and cached; the command can run only while CanSearch returns true.
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new RelayCommand(
                         (param) => this.Search(param),
                         (param) => this.CanSearch(param)
                    );
                }
                return _searchCommand;
            }
        }
        #endregion
        private void Search(object param)
        {
            GoSearch();
        }
        /// <summary>
        /// Builds results in four passes: project names, project tags, record names, then record
        /// tags. Each pass skips an item already in its list, so the first pass that finds it sets
        /// its SearchTypeName. For example, a project whose name contains the text and that also
        /// carries the matching tag is listed once, as a collection name hit.
        /// </summary>
        public void GoSearch()
        {
            // New list instances are assigned at the start so each search begins empty and does
            // not reuse the previous result lists.
            SearchResultList = new List<SearchResultData>();
            SearchRecordResultList = new List<SearchResultData>();
            IxderaLocalDatabaseEntities context = DataRepository.GetDatabasesContext();
            var collectionList = context.Projects.Where(x => x.ProjectName.Contains(SearchString)).ToList();
            if (collectionList != null || collectionList.Count > 0)
            {
                collectionList.ForEach(x =>
                {
                    if (SearchResultList.Any(y => y.Project.ProjectID == x.ProjectID) == false)
                    {
                        SearchResultData searchResultData = new SearchResultData();
                        searchResultData.ProjectName = x.ProjectName;
                        searchResultData.SearchTypeName = SearchDialogRes.SearchTypeId_CollectionName;//Collection Name;
                        // Loads the Category reference before reading Category.CategoryName if it
                        // is not loaded yet.
                        if (!x.CategoryReference.IsLoaded)
                        {
                            x.CategoryReference.Load();
                        }
                        searchResultData.CategoryName = x.Category.CategoryName;
                        // The "d" format gives the short date pattern of the current culture.
                        searchResultData.AccessedTimeStamp = x.CreatedDate.ToString("d");
                        searchResultData.Project = x;
                        SearchResultList.Add(searchResultData);
                    }
                }
                );

            }

            // Finds at most one tag whose name equals the trimmed search text. If no tag matches,
            // both tag passes are skipped.
            var tempTag = context.Tags.Where(x => x.TagName == SearchString.Trim()).FirstOrDefault();
            if (tempTag != null)
            {
                // Selects every project linked to that tag by comparing TagID.
                var collectionTagList = context.Projects.Where(p => p.Tags.Any(t => t.TagID == tempTag.TagID)).ToList();
                if (collectionTagList != null || collectionTagList.Count > 0)
                {
                    collectionTagList.ForEach(x =>
                    {
                        if (SearchResultList.Any(y => y.Project.ProjectID == x.ProjectID) == false)
                        {
                            SearchResultData searchResultData = new SearchResultData();
                            searchResultData.ProjectName = x.ProjectName;
                            searchResultData.SearchTypeName = SearchDialogRes.SearchTypeId_CollectionTag;//Collection Tag;
                            if (!x.CategoryReference.IsLoaded)
                            {
                                x.CategoryReference.Load();
                            }
                            searchResultData.CategoryName = x.Category.CategoryName;
                            searchResultData.AccessedTimeStamp = x.CreatedDate.ToString("d");
                            searchResultData.Project = x;
                            SearchResultList.Add(searchResultData);
                        }
                    }
                    );

                }

            }

            // Record name search, kept in its own list so duplicates are checked by RecordID, not
            // by ProjectID.
            var recordList = context.Records.Where(x => x.RecordName.Contains(SearchString)).ToList();
            if (recordList != null || recordList.Count > 0)
            {
                recordList.ForEach(x =>
                {
                    // The Tab is loaded before any field is read, because each record row gets its
                    // project name and category through Tab.Project.
                    if (!x.TabReference.IsLoaded)
                    {
                        x.TabReference.Load();
                    }
                    if (SearchRecordResultList.Any(y => y.Record.RecordID == x.RecordID) == false)
                    {
                        SearchResultData searchResultData = new SearchResultData();
                        searchResultData.ProjectName = x.Tab.Project.ProjectName;
                        searchResultData.SearchTypeName = SearchDialogRes.SearchTypeId_RecordTitle;//Record title;
                        if (!x.Tab.Project.CategoryReference.IsLoaded)
                        {
                            x.Tab.Project.CategoryReference.Load();
                        }
                        searchResultData.RecordName = x.RecordName;
                        searchResultData.CategoryName = x.Tab.Project.Category.CategoryName;
                        searchResultData.AccessedTimeStamp = x.CaptureDate.ToString("d");
                        searchResultData.Record = x;
                        // Both Record and Project are set for record rows, and the OK command uses
                        // Record to tell them apart from project rows.
                        searchResultData.Project = x.Tab.Project;
                        SearchRecordResultList.Add(searchResultData);


                    }
                }
                );
            }

            if (tempTag != null)
            {
                // Selects every record linked to the matched tag. Records already found by name
                // are skipped, so they keep the record title label.
                var recordTagList = context.Records.Where(r => r.Tags.Any(t => t.TagID == tempTag.TagID)).ToList();
                if (recordTagList != null || recordTagList.Count > 0)
                {
                    recordTagList.ForEach(x =>
                    {
                        if (SearchRecordResultList.Any(y => y.Record.RecordID == x.RecordID) == false)
                        {

                            if (!x.TabReference.IsLoaded)
                            {
                                x.TabReference.Load();
                            }
                            SearchResultData searchResultData = new SearchResultData();
                            searchResultData.ProjectName = x.Tab.Project.ProjectName;
                            searchResultData.SearchTypeName = SearchDialogRes.SearchTypeId_RecordTag;//Record Tag;
                            if (!x.Tab.Project.CategoryReference.IsLoaded)
                            {
                                x.Tab.Project.CategoryReference.Load();
                            }
                            searchResultData.CategoryName = x.Tab.Project.Category.CategoryName;
                            searchResultData.RecordName = x.RecordName;
                            searchResultData.AccessedTimeStamp = x.CaptureDate.ToString("d");
                            searchResultData.Record = x;
                            searchResultData.Project = x.Tab.Project;
                            SearchRecordResultList.Add(searchResultData);

                        }
                    }
                    );
                }
            }

            // Record rows are appended after all project rows, so the dialog lists collections
            // first and then records.
            SearchResultList.AddRange(SearchRecordResultList.ToList());
            // When nothing matched, a single row carrying only the no-result text is added, so the
            // list is never shown empty.
            if (SearchResultList == null || SearchResultList.Count == 0)
            {
                SearchResultData searchResultData = new SearchResultData();
                searchResultData.SearchTypeName = SearchDialogRes.NoResult;
                SearchResultList.Add(searchResultData);
            }
            // Assigning a new list instance runs the property setter and raises PropertyChanged.
            // Adding items to the existing List raises no change notification, so a binding would
            // not see the merged results.
            SearchResultList = new List<SearchResultData>(SearchResultList);


        }
        /// <summary>
        /// Returns false for a null or empty search text, which disables the search command. Text
        /// made only of spaces still passes.
        /// </summary>
        private bool CanSearch(object param)
        {

            if (string.IsNullOrEmpty(SearchString))
            {
                return false;
            }
            return true;
        }
        #region "Commands"
        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new RelayCommand(
                         (param) => this.OK(param),
                         (param) => this.CanOk(param)
                    );
                }
                return _okCommand;
            }
        }
        #endregion
        /// <summary>
        /// Always asks the main messenger to load the selected row's project. For a record row it
        /// then also sends the record's ID on the project messenger so the view can switch to that
        /// record.
        /// </summary>
        private void OK(object param)
        {
            /*If Record is not null, then it is a record*/
            if (CurrentSearchResult.Record != null)
            {
                Messengers.MainMessenger.NotifyColleagues("Nav Mgr load project step 1", CurrentSearchResult.Project);
                Messengers.ProjectBasedMessenger.NotifyColleagues("Summary Navigating make Tab Switch for New Record with ID", CurrentSearchResult.Record.RecordID);
            }
            else
            {
                Messengers.MainMessenger.NotifyColleagues("Nav Mgr load project step 1", CurrentSearchResult.Project);
            }
            
        }
        /// <summary>
        /// Enables OK only when a row is selected.
        /// </summary>
        private bool CanOk(object param)
        {
            if (CurrentSearchResult == null)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Display wrapper for a project. The constructor loads the related category, tabs and records
    /// right away, so building one causes several database loads.
    /// </summary>
    public class ProjectDisplayData
    {
        public ProjectDisplayData(Project proj)
        {
            this.MyProject = proj;
            this.ProjectName = proj.ProjectName;
            // The total is computed once here and is not updated if records are added or removed
            // later.
            this.TotalFiles = GetTotalRecordNumber(proj);
            proj.CategoryReference.Load();
            this.CategoryName = proj.Category.CategoryName;
            // Falls back to the creation date when the project has never been accessed, so
            // LastAccessTime always holds a date.
            if(proj.AccessedTimeStamp.HasValue)
            {
                this.LastAccessTime = proj.AccessedTimeStamp.Value;
            }
            else
            {
                this.LastAccessTime = proj.CreatedDate;
            }
        }

        public Project MyProject { get; set; }
        public string ProjectName { get; set; }
        public int TotalFiles { get; set; }
        public string CategoryName { get; set; }
        public DateTime LastAccessTime { get; set; }
        /// <summary>
        /// Loads the project's tabs, then each tab's records, and adds up the record counts. For
        /// example, two tabs with 3 and 4 records give 7. A project with no tabs gives 0.
        /// </summary>
        private int GetTotalRecordNumber(Project proj)
        {
            int totalRecordNumber = 0;
            proj.Tabs.Load();
            foreach (Tab t in proj.Tabs)
            {
                t.Records.Load();
                totalRecordNumber = totalRecordNumber + t.Records.Count;
            }
            return totalRecordNumber;
        }
    }
}
