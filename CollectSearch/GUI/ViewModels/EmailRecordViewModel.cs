/*
 * Keeps an editable copy of one e-mail record's fields for the detail panel and writes each edit
 * straight back to the Entity Framework record. Messenger broadcasts drive it: a project load
 * fills the section list, a record selection calls LoadRecord, and a clear message empties the
 * fields. While LoadRecord copies values in, the _isLoadingRecord flag stops the property setters
 * from saving. Only later edits by the user stamp LastModifyTime, save through
 * Globals.SaveToDabase and set Globals.ReCreateSummary. A section change is held back until
 * MoveRecordTab runs, and delete, note and open actions are exposed as lazily built commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CollectSearch.Common;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.LocalResources;
using static CollectSearch.GUI.Common.Messengers;
using DataLayer;
using MvvmFoundation.Wpf;
using UIControls;
using Utilities.Global;


namespace CollectSearch.GUI.ViewModels
{
    class EmailRecordViewModel: ViewModelBase
    {
        private RecordManager myRecordManager;
        /// <summary>
        /// True only while LoadRecord runs; every saving setter checks it, so copying a record into
        /// the fields never saves or changes LastModifyTime.
        /// </summary>
        private bool _isLoadingRecord;

        /// <summary>
        /// Rating choices for the panel, filled on the first load with keys 0 to 5, each mapped to
        /// itself.
        /// </summary>
        private Dictionary<int, int> _ratings;
        private Record _currentRecord;
        private string _currentEmailSubject;
        private string _currentEmailSender;
        private string _currentEmailReceivers;
        private string _currentRecordCaptureDate;
        private int _currentRecordRating;
       

        private List<Tab> _currentProjectTabs;
        /// <summary>
        /// Set when CurrentRecordTabID changes after a load, and the only thing that enables
        /// MoveRecordTabCommand; LoadRecord and MoveRecordTab clear it.
        /// </summary>
        private bool _isTabChanged;
        /// <summary>
        /// Section id the record had before the first CurrentRecordTabID change since the load or
        /// the last move, used by MoveRecordTab as the source of the move.
        /// </summary>
        private int _previousRecordTabID;
        private int _currentRecordTabID;

        private string _currentRecordLink;

        private bool _isTagsChanged;
        private String _currentRecordTags;

        private bool _isSelectAsCollectionIcon;

        #region constructor
        public EmailRecordViewModel()
        {
            // The first two handlers are registered on every construction. The other three are
            // registered only when nothing is yet registered under their key, so a second instance
            // adds no duplicate handler for them.
            MainMessenger.Register<Record>("Project Tab Control Record TabItem to Load Record Info", LoadRecord);
            MainMessenger.Register<Project>("Nav Mgr load project step 1", LoadProjectTabs);
            if (!MainMessenger.HasRegister("Record Tab Reload Project Tabs"))
                MainMessenger.Register<Project>("Record Tab Reload Project Tabs", LoadProjectTabs);
            if (!MainMessenger.HasRegister("Clear out Record info Tab"))
                MainMessenger.Register("Clear out Record info Tab", ResetRecordInfo);
            if (!MainMessenger.HasRegister("Email ViewModel Update Tag String"))
                MainMessenger.Register("Email ViewModel Update Tag String", UpdateTagString);
            myRecordManager = new RecordManager();
            
        }

        /// <summary>
        /// Rebuilds the tag text from the record's tags and passes it through the CurrentRecordTags
        /// setter, which in turn runs UpdateTags against the same record.
        /// </summary>
        private void UpdateTagString()
        {
            var tagString = CollectSearch.Common.ProcessTags.GetTagString(CurrentRecord);
            CurrentRecordTags = tagString;
        }

        #endregion constructor


        #region record and project load functions

        /// <summary>
        /// Refills the section list for a newly loaded project. The reset runs first, so
        /// CurrentRecord is already null when CurrentProjectTabs is set, and that setter does not
        /// save.
        /// </summary>
        private void LoadProjectTabs(Project project)
        {
            ResetRecordInfo();
            if (project == null) return;
            try
            {
                // Takes the sections of this project, ordered by TabIndex, and leaves out any
                // section whose TabIndex is 99.
                var tabs = DataRepository.GetDatabasesContext().Tabs.Where(t => t.Project.ProjectID == project.ProjectID && t.TabIndex != 99).OrderBy(t=>t.TabIndex).ToList();
                CurrentProjectTabs = tabs;
            }
            catch (Exception e)
            {
                // Any failure of the query leaves the section list null instead of letting the
                // exception propagate.
                Global.Logger.Error("Error loading project sections", e);
                CurrentProjectTabs = null;
            }

        }


        /// <summary>
        /// CurrentRecord is cleared first, so the setters that follow find no record and write
        /// nothing back to it.
        /// </summary>
        private void ResetRecordInfo()
        {
            CurrentRecord = null;
            CurrentEmailSubject = null;
            CurrentEmailSender = null;
            CurrentEmailReceivers = null;
            CurrentRecordCaptureDate = null;
            CurrentRecordRating = 0;
            CurrentProjectTabs = null;
            CurrentRecordLink = null;
            _currentRecordTags = null;
            RaisePropertyChanged("CurrentRecordTags");
        }
        /// <summary>
        /// Copies a selected record into the bound fields. Records whose type is not "Email" are
        /// ignored, and the panel keeps whatever it already showed.
        /// </summary>
        private void LoadRecord(Record rec)
        {
            if (rec.RecordType != "Email") return;
            // Stops the save in every setter below. It must be cleared at the end of this method,
            // or later edits would never be saved.
            _isLoadingRecord = true;
            try
            {
            if (Ratings == null)
            {
                var temp = new Dictionary<int, int>();
                temp.Add(0, 0);
                temp.Add(1, 1);
                temp.Add(2, 2);
                temp.Add(3, 3);
                temp.Add(4, 4);
                temp.Add(5, 5);
                Ratings = temp;
            }
            CurrentRecord = rec;
            CurrentEmailSubject = rec.RecordName;
            CurrentEmailSender = rec.Authors;
            CurrentEmailReceivers = rec.Receivers;
            CurrentRecordCaptureDate = rec.PublishedDate.ToString();
            // A null rating shows as 0. The rating setter then also writes 0 into the record's
            // null Rating, but it does not save while the record is loading.
            if (rec.Rating != null)
                CurrentRecordRating = rec.Rating.Value;
            else
                CurrentRecordRating = 0;
            // Loads the section reference if it is not loaded yet, because rec.Tab must be present
            // before its TabID is read.
            if (!rec.TabReference.IsLoaded)
                rec.TabReference.Load();
            // When the id differs from the current one, the setter stores the old id as the
            // previous one, reassigns CurrentRecord.Tab from Globals.OpenProject and marks the
            // section as changed. That mark is cleared again at the end of this method.
            CurrentRecordTabID = rec.Tab.TabID;
            
            CurrentRecordLink = rec.Link;
            CurrentRecord.Tags.Load();
            String tags = null;
            
            // Joins tag names with commas and no spaces: tags A and B give "A,B", and a record
            // with no tags gives an empty string.
            foreach (Tag t in rec.Tags)
            {
                if (tags == null)
                {
                    tags = t.TagName;
                }
                else
                {
                    tags += "," + t.TagName;
                }
            }
            if (tags == null)
            {
                tags = string.Empty;
            }
            
            // Writes the field directly instead of using the setter, which would call UpdateTags
            // and rewrite the record's tags.
            _currentRecordTags = tags;
            RaisePropertyChanged("CurrentRecordTags");
            _isTagsChanged = false;

            // ExOpen opens Globals.OpenRecord, so this assignment ties the open command to the
            // record just loaded.
            Globals.OpenRecord = rec;
            _isTabChanged = false;
            }
            finally
            {
                _isLoadingRecord = false;
            }
        }

        #endregion record and project load functions

        #region Property
       
        public Dictionary<int, int> Ratings
        {
            get { return _ratings; }
            set { _ratings = value; RaisePropertyChanged("Ratings"); }
        }

        public Record CurrentRecord
        {
            get { return _currentRecord; }
            // Assigning a record fills a null ExportExcluded with false, which changes the entity
            // without saving it.
            set
            {
                _currentRecord = value;

                if (_currentRecord != null)
                {
                    if (_currentRecord.ExportExcluded == null)
                    {
                        _currentRecord.ExportExcluded = false;
                    }
                }
                _isTagsChanged = false;
                RaisePropertyChanged("CurrentRecord");
            }
        }

        public string CurrentEmailSubject
        {
            get { return _currentEmailSubject; }
            // Trims the input and copies it into RecordName only when it differs. It saves only
            // outside LoadRecord, and each save also stamps LastModifyTime in UTC and sets
            // Globals.ReCreateSummary. Sender, receivers and link follow the same pattern.
            set
            {
                if (value != null)
                    value = value.Trim();
                _currentEmailSubject = value;
                if (CurrentRecord != null && CurrentRecord.RecordName != value)
                {
                    CurrentRecord.RecordName = value;

                    if (CurrentRecord != null && !_isLoadingRecord)
                    {
                        CurrentRecord.LastModifyTime = DateTime.UtcNow;
                        Globals.SaveToDabase();
                        Globals.ReCreateSummary = true;
                    }
                }
                RaisePropertyChanged("CurrentEmailSubject");
            }
        }

        public string CurrentEmailSender
        {
            get { return _currentEmailSender; }
            set
            {
                if (value != null)
                    value = value.Trim();
                _currentEmailSender = value;
                // The record is compared with the trimmed value, so entering the same sender again
                // with extra spaces saves nothing.
                if (CurrentRecord != null && CurrentRecord.Authors != value)
                {
                    CurrentRecord.Authors = value;

                    if (CurrentRecord != null && !_isLoadingRecord)
                    {
                        CurrentRecord.LastModifyTime = DateTime.UtcNow;
                        Globals.SaveToDabase();
                        Globals.ReCreateSummary = true;
                    }
                }
                RaisePropertyChanged("CurrentEmailSender");
            }
        }



        public string CurrentEmailReceivers
        {
            get { return _currentEmailReceivers; }
            set
            {
                if (value != null)
                    value = value.Trim();
                _currentEmailReceivers = value;
                if (CurrentRecord != null && CurrentRecord.Receivers != value)
                {
                    CurrentRecord.Receivers = value;

                    if (CurrentRecord != null && !_isLoadingRecord)
                    {
                        CurrentRecord.LastModifyTime = DateTime.UtcNow;
                        Globals.SaveToDabase();
                        Globals.ReCreateSummary = true;
                    }
                }
                RaisePropertyChanged("CurrentEmailReceivers");
            }
        }

        public string CurrentRecordCaptureDate
        {
            get { return _currentRecordCaptureDate; }
            set
            {

                _currentRecordCaptureDate = value;
                DateTime capDate;
                // Text that DateTime.TryParse rejects is kept for display but written nowhere. A
                // parsed date is saved without setting ReCreateSummary.
                if (CurrentRecord != null && DateTime.TryParse(value, out capDate))
                {
                    CurrentRecord.PublishedDate = capDate;
                    if (CurrentRecord != null && !_isLoadingRecord)
                    {
                        CurrentRecord.LastModifyTime = DateTime.UtcNow;
                        Globals.SaveToDabase();
                    }
                }

                RaisePropertyChanged("CurrentRecordCaptureDate");

            }
        }

        public int CurrentRecordRating
        {
            get { return _currentRecordRating; }
            set
            {
                _currentRecordRating = value;
                if (CurrentRecord != null)
                {
                    // The rating keys 0 to 5 fit in a byte. A null Rating always counts as
                    // different, so it is filled in even when the value is 0.
                    if (CurrentRecord.Rating != (byte)value || CurrentRecord.Rating == null)
                    {
                        CurrentRecord.Rating = (byte)value;

                        if (CurrentRecord != null && !_isLoadingRecord)
                        {
                            CurrentRecord.LastModifyTime = DateTime.UtcNow;
                            Globals.SaveToDabase();
                            Globals.ReCreateSummary = true;
                        }
                    }
                }

                RaisePropertyChanged("CurrentRecordRating");
            }
        }

        public List<Tab> CurrentProjectTabs
        {
            get
            {

                return _currentProjectTabs;

            }
            // Any assignment while a record is shown, outside LoadRecord, saves that record and
            // sets ReCreateSummary.
            set
            {

                _currentProjectTabs = value;


                if (CurrentRecord != null && !_isLoadingRecord)
                {
                    CurrentRecord.LastModifyTime = DateTime.UtcNow;
                    Globals.SaveToDabase();
                    Globals.ReCreateSummary = true;
                }

                RaisePropertyChanged("CurrentProjectTabs");
            }
        }


        public int CurrentRecordTabID
        {
            get { return _currentRecordTabID; }
            set
            {
                // Only a real change counts; choosing the same section again leaves the previous
                // id and the changed flag alone.
                if (_currentRecordTabID != value)
                {
                    if (!_isTabChanged)
                        _previousRecordTabID = _currentRecordTabID;
                    _currentRecordTabID = value;
                    // Looks the section up by id in Globals.OpenProject; an id not found there
                    // leaves the record with no section. Nothing is saved here, and the move is
                    // carried out by MoveRecordTab.
                    CurrentRecord.Tab = Globals.OpenProject.Tabs.FirstOrDefault(x => x.TabID == value);

                    _isTabChanged = true;
                    Globals.ReCreateSummary = true;
                    
                }
                RaisePropertyChanged("CurrentRecordTabID");
            }
        }

       

        public string CurrentRecordLink
        {
            get { return _currentRecordLink; }
            set
            {
                if (value != null)
                    value = value.Trim();
                _currentRecordLink = value;
                if (CurrentRecord != null && CurrentRecord.Link != value)
                {
                    CurrentRecord.Link = value;

                    if (CurrentRecord != null && !_isLoadingRecord)
                    {
                        CurrentRecord.LastModifyTime = DateTime.UtcNow;
                        Globals.SaveToDabase();
                        Globals.ReCreateSummary = true;
                    }
                }

                RaisePropertyChanged("CurrentRecordLink");
            }
        }

        public String CurrentRecordTags
        {
            get { return _currentRecordTags; }
            set
            {
                
                // Null or empty text only raises the change notification, so clearing the box does
                // not remove the record's tags.
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Trim();
                    _currentRecordTags = value;
                    UpdateTags(value);
                    _isTagsChanged = true;
                    Globals.ReCreateSummary = true;
                }
                RaisePropertyChanged("CurrentRecordTags");
            }
        }

        /// <summary>
        /// Makes the record's tags match a comma-separated list, comparing names case-insensitively
        /// after trimming. Example: record tags Alpha and Old with input "alpha,New": alpha matches
        /// Alpha, which is kept; New is looked up among all tags and added; Old is not in the list
        /// and is removed.
        /// </summary>
        private List<Tag> UpdateTags(String tagString)
        {
            List<Tag> createdTags = null;
            List<String> createdTagsStringList = null;
            if (!string.IsNullOrEmpty(tagString))
            {
                try
                {
                    createdTagsStringList = tagString.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
                    // Snapshot taken before any additions, so the removal loop below looks only at
                    // tags already on the record and can remove them while iterating the copy.
                    var prevTags = CurrentRecord.Tags.Where(x => x.TagName != null).ToList();
                    // Brand-new tags get ids starting at the table's next id and rising by one for
                    // each new tag, so two new tags in one call get consecutive ids.
                    int nextTagupId = DataRepository.GetTableNextID(DataRepository.DbTableName.Tags);
                    foreach (string tag in createdTagsStringList)
                    {
                        if (!CurrentRecord.Tags.Any(x => x.TagName.ToLower().Trim() == tag.ToLower().Trim()))
                        {
                            // An existing tag with the same name in the Tags table is attached
                            // instead of creating a duplicate row.
                            Tag newTag = DataRepository.GetDatabasesContext().Tags.FirstOrDefault(x => x.TagName.ToLower().Trim() == tag.ToLower().Trim());                        
                            if(newTag == null)
                            {
                                newTag = Tag.CreateTag(nextTagupId, tag);
                                nextTagupId++;
                            }
                            CurrentRecord.Tags.Add(newTag);
                        }
                    }
                    
                    foreach (Tag tag in prevTags)
                    {
                        if (!createdTagsStringList.Any(x => x.ToLower().Trim() == tag.TagName.ToLower().Trim()))
                        {
                            CurrentRecord.Tags.Remove(tag);
                        }
                    }
                }
                catch (Exception e1)
                {
                    Global.Logger.Error("Error updating record tags", e1);
                    createdTagsStringList = null;
                    return createdTags;
                                      
                }
            }
            else if (CurrentRecord != null)
            {
                // With an empty list every named tag is removed. The collection is loaded first so
                // that none are missed.
                if (!CurrentRecord.Tags.IsLoaded)
                {
                    CurrentRecord.Tags.Load();
                }
                var prevTags = CurrentRecord.Tags.Where(x => x.TagName != null).ToList();

                foreach (Tag tag in prevTags)
                {
                    CurrentRecord.Tags.Remove(tag);
                }
 
            }
          
            // Saves once, after all additions and removals, and never during LoadRecord.
            if (CurrentRecord != null && !_isLoadingRecord)
            {
                CurrentRecord.LastModifyTime = DateTime.UtcNow;
                Globals.SaveToDabase();
            }
            return createdTags;
        }


        public bool IsSelectAsCollectionIcon
        {
            get
            {
                return _isSelectAsCollectionIcon;
            }
            set
            {
                _isSelectAsCollectionIcon = value;
                RaisePropertyChanged("IsSelectAsCollectionIcon");
            }
        }
       
      
        #endregion Property

        private void LoadData()
        {
            object workData = null;
            CancelAllProcesses();
            var bw = CreateBackgroundWorker(allowCancellation: true, doWorkEventHandler: delegate(object o, DoWorkEventArgs e)
            {
                for (int i = 0; i < 100000; i++) { }
                return;
            }, runWorkerCompletedEventHandler: delegate(object o, RunWorkerCompletedEventArgs e)
            {
                Exception error = e.Error;
            });
            bw.RunWorkerAsync(workData);
        }

        #region Delete Command
        private bool CanDelete()
        {
            if (CurrentRecord != null)
                return true;
            return false;
        }

        /// <summary>
        /// Asks for confirmation with the subject quoted in the message; any answer but Yes leaves
        /// the record untouched. RecordManager carries out the deletion.
        /// </summary>
        private void Delete()
        {
            MessageBoxResult res =
                MessageWindow.ShowMessage(EmailRecordViewRes.DeleteEmailCaption,
                                          EmailRecordViewRes.DeleteEmailConfirmMsg + CurrentRecord.RecordName + "'?",
                                          MessageBoxButton.YesNo,
                                          MessageBoxImage.Question);
            if (res != MessageBoxResult.Yes)
                return;
            myRecordManager.DeleteRecord(CurrentRecord);
        }

        ICommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                // Built on first access and then reused. RelayCommand takes the action and its
                // enabled check, and the other commands follow the same pattern.
                if (_deleteCommand == null)
                {
                    _deleteCommand = new RelayCommand(
                        param => Delete(),
                        param => CanDelete());
                }
                return _deleteCommand;
            }
        }
        #endregion DeleteCommand

        #region MoveRecordTab Command

        ICommand _moveRecordTabCommand;
        public ICommand MoveRecordTabCommand
        {
            get
            {
                if (_moveRecordTabCommand == null)
                {
                    _moveRecordTabCommand = new RelayCommand(
                        param => MoveRecordTab(),
                        param => CanMoveRecordTab());
                }
                return _moveRecordTabCommand;
            }
        }

        /// <summary>
        /// Applies a pending section change. RecordManager.UpdateRecord runs first, then the record
        /// moves from the section it had before the last change to its current one. Clearing the
        /// flag disables the command until the section changes again.
        /// </summary>
        public void MoveRecordTab()
        {
            myRecordManager.UpdateRecord();
            var data = new Globals.RecordMoveTabs();
            data.SourceTabId = _previousRecordTabID;
            data.DestinTabId = _currentRecord.Tab.TabID;
            myRecordManager.MoveRecordTab(data);
            _isTabChanged = false;
        }

        /// <summary>
        /// Enabled only when a record is loaded and its section changed after the load or the last
        /// move.
        /// </summary>
        private bool CanMoveRecordTab()
        {
            if (CurrentRecord == null)
                return false;
            if (_isTabChanged)
                return true;
            return false;
        }
        #endregion MoveRecordTab Command

        #region AddNote Command
        ICommand _addNoteCommand;
        public ICommand AddNoteCommand
        {
            get
            {
                if (_addNoteCommand == null)
                {
                    _addNoteCommand = new RelayCommand(
                        param => AddNote(),
                        param => CanAddNote());
                }
                return _addNoteCommand;
            }
        }

        /// <summary>
        /// Only broadcasts this key on ProjectBasedMessenger; no note is created in this class.
        /// </summary>
        void AddNote()
        {
            ProjectBasedMessenger.NotifyColleagues("TabItem Open Record Note");
        }

        bool CanAddNote()
        {
            return true;
        }

        #endregion AddNote Command

        #region AddSectionNote Command
        ICommand _addSectionNoteCommand;
        public ICommand AddSectionNoteCommand
        {
            get
            {
                if (_addSectionNoteCommand == null)
                {
                    _addSectionNoteCommand = new RelayCommand(
                        param => AddSectionNote(),
                        param => CanAddSectionNote());
                }
                return _addSectionNoteCommand;
            }
        }

        /// <summary>
        /// Works like AddNote but broadcasts the key for a note on the section.
        /// </summary>
        void AddSectionNote()
        {
            ProjectBasedMessenger.NotifyColleagues("TabItem Add Tab Note");
        }

        bool CanAddSectionNote()
        {
            return true;
        }

        #endregion AddSectionNote Command

        private bool CanSelectIcon()
        {
            if (CurrentRecord == null)
                return false;

            return true;
        }

        #region Ex Open Command

        private ICommand _exOpenCommand;
        public ICommand ExOpenCommand
        {
            get
            {
                if (_exOpenCommand == null)
                {
                    _exOpenCommand = new RelayCommand(
                        param => ExOpen(),
                        param => CanExOpen());
                }
                return _exOpenCommand;
            }

        }

        /// <summary>
        /// Opens Globals.OpenRecord, the record last passed to LoadRecord, not CurrentRecord.
        /// Hyperlink records open their link, and every other record opens the file path from
        /// Globals.GetRecordPath.
        /// </summary>
        private void ExOpen()
        {
            Record r = Globals.OpenRecord;

            if (r.RecordType == "HyperLink")
            {
                string fullPath = r.Link;
                try
                {
                    if (!fullPath.StartsWith("http"))
                    {
                        fullPath = "http://" + fullPath;
                    }
                    Process.Start(fullPath);
                }
                catch (Exception ex)
                {
                    // A failure to start is written to the log and is not shown to the user.
                    Global.Logger.Error("Error error logging", ex);
                }
            }
            else
            {
                string fullPath = Globals.GetRecordPath(r);
                try
                {
                    var pInfo = new ProcessStartInfo();
                    pInfo.FileName = fullPath;
                    // Shell execution lets Windows choose the program registered for the file
                    // type.
                    pInfo.UseShellExecute = true;
                    try
                    {
                        Process.Start(pInfo);
                    }
                    catch (Exception ex)
                    {
                        pInfo.FileName = fullPath;
                        Process.Start(pInfo);
                        pInfo.UseShellExecute = true;
                    }

                }
                catch (Exception ex)
                {
                    Global.Logger.Error("Error error logging", ex);
                }
            }
        }

        private bool CanExOpen()
        {
            return true;
        }
        #endregion Ex Open Command

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
