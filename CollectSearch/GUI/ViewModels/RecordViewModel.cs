/*
 * Shows one captured record in an editable panel and writes each edit straight back to the record
 * and the database. Messenger broadcasts drive it: loading a project fills the section list,
 * selecting a record copies its fields into the bound properties, and a reset clears everything.
 * While a record is being copied in, _isLoadingRecord stops the property setters from saving. Tag
 * text is turned back into tag entities by UpdateTags, and moving the record to another section
 * needs the old and new section IDs that the CurrentRecordTabID setter keeps. The commands delete
 * the record, move it, ask other views to open note editors, or launch the record's link or stored
 * file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using CollectSearch.Common;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.LocalResources;

using DataLayer;

using MvvmFoundation.Wpf;

namespace CollectSearch.GUI.ViewModels
{
    class RecordViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Does the delete, update and move work on records; it is created once in the constructor
        /// and used by every command.
        /// </summary>
        private RecordManager myRecordManager;
        /// <summary>
        /// Set to true only for the span of LoadRecord, so property setters fed by the load change
        /// the entity without saving it or flagging the summary for rebuilding.
        /// </summary>
        private bool _isLoadingRecord;

        #region State

        #region Linked to Project

        /// <summary>
        /// Choices for the rating selector, each key mapped to the same value from 0 to 5; it is
        /// created on the first LoadRecord.
        /// </summary>
        private Dictionary<int, int> _ratings;
        #endregion //Linked to Project

        #region Project
        /// <summary>
        /// The entity that edits are written into; while it is null the setters only change their
        /// backing field and raise the change notification.
        /// </summary>
        private Record _currentRecord;
        /// <summary>
        /// Mirrors the record's ExportExcluded flag for binding as a nullable bool.
        /// </summary>
        private bool? _exportExcluded;
        private string _currentRecordTitle;
        private string _currentRecordSource;
        private string _currentRecordAuthors;
        private string _currentRecordCaptureDate;
        private int _currentRecordRating;
        private List<Tab> _currentProjectTabs;
        /// <summary>
        /// Becomes true when the user picks a different section, and the move command is enabled
        /// only while it is true.
        /// </summary>
        private bool _isTabChanged;
        /// <summary>
        /// Section ID the record had before the first section change since its load or the last
        /// move; it is used as the source of a move.
        /// </summary>
        private int _previousRecordTabID;
        /// <summary>
        /// Section ID now shown, held apart from the entity so the setter can tell when the
        /// selection really changes.
        /// </summary>
        private int _currentRecordTabID;
        private string _currentRecordLink;
        /// <summary>
        /// Set when tags are edited through the CurrentRecordTags setter and cleared on load or
        /// record change.
        /// </summary>
        private bool _isTagsChanged;
        // space delimited tag list
        private string _currentRecordTags;

        #endregion // Project

        #region Misc

        private bool _isSelectAsCollectionIcon;

        #endregion // Misc

        #endregion //State

        #region Commands
        private ICommand _deleteCommand;
        private ICommand _moveRecordTabCommand;
        private ICommand _addNoteCommand;
        private ICommand _addSectionNoteCommand;
        private ICommand _exOpenCommand;
        #endregion // Commands

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Subscribes to the messenger channels that feed this panel, checking first whether each
        /// name has a handler so that a second instance does not add another copy of it.
        /// </summary>
        public RecordViewModel()
            : base()
        {
            //Register for change project selection
            if (!MainMessenger.HasRegister("Project Tab Control Record TabItem to Load Record Info"))
            {
                MainMessenger.Register<Record>("Project Tab Control Record TabItem to Load Record Info", LoadRecord);
            }
            // This one channel is registered with no HasRegister check, so every new instance adds
            // one more LoadProjectTabs handler.
            MainMessenger.Register<Project>("Nav Mgr load project step 1", LoadProjectTabs);
            if (!MainMessenger.HasRegister("Record Tab Reload Project Tabs"))
            {
                MainMessenger.Register<Project>("Record Tab Reload Project Tabs", LoadProjectTabs);
            }
            if (!MainMessenger.HasRegister("Clear out Record info Tab"))
            {
                MainMessenger.Register("Clear out Record info Tab", ResetRecordInfo);
            }
            if (!MainMessenger.HasRegister("Record ViewModel Update Tag String"))
            {
                MainMessenger.Register("Record ViewModel Update Tag String", UpdateTagString);
            }

            myRecordManager = new RecordManager();
        }

        /// <summary>
        /// Rebuilds the tag text from the current record's tags when another view asks for it, and
        /// sends it through the CurrentRecordTags setter, which runs UpdateTags and saves.
        /// </summary>
        private void UpdateTagString()
        {
            var tagString = ProcessTags.GetTagString(CurrentRecord);
            CurrentRecordTags = tagString;
        }
        #endregion // Constructor

        #region Private implementations
        /// <summary>
        /// Runs when a project is opened or its sections must be reloaded; any record on display is
        /// cleared before the section list is refilled.
        /// </summary>
        void LoadProjectTabs(Project project)
        {
            // Done before the null check, so passing a null project still leaves an empty panel.
            ResetRecordInfo();
            if (project == null) return;
            try
            {
                // Only this project's sections are kept, leaving out the one with TabIndex 99, and
                // they are sorted by TabIndex to match the display order.
                var tabList = DataRepository.GetDatabasesContext().Tabs.Where(t => t.Project.ProjectID == project.ProjectID && t.TabIndex != 99).OrderBy(t => t.TabIndex).ToList();
                this.CurrentProjectTabs = tabList;
            }
            catch (Exception e)
            {
                // A failed query leaves the list null, so the section selector shows nothing
                // instead of throwing.
                Utilities.Global.Global.Logger.Error("Error loading project sections", e);
                this.CurrentProjectTabs = null;
            }
        }

        /// <summary>
        /// Puts every bound field back to empty; CurrentRecord is cleared first so the setters
        /// after it have no entity to write into and do not save.
        /// </summary>
        void ResetRecordInfo()
        {
            //Reset all stuff in record info to default value
            this.CurrentRecord = null;
            this.ExportExcluded = null;
            this.CurrentRecordTitle = null;
            this.CurrentRecordSource = null;
            this.CurrentRecordLink = null;
            this.CurrentRecordAuthors = null;
            this.CurrentRecordCaptureDate = null;
            this.CurrentRecordRating = 0;
            this.CurrentProjectTabs = null;
            this.CurrentRecordTags = null;

            // The messenger can still be null when no project is set up, so the thumbnail reset is
            // sent only when it exists.
            if (ProjectBasedMessenger != null)
            {
                ProjectBasedMessenger.NotifyColleagues("Record ViewModel Reset Thumbnail");
            }
        }

        //when a record thumbnail is clicked, the bound Current Record is set which fires this event.

        void LoadRecord(Record rec)
        {
            // Email records are not shown here; the call returns and the earlier values stay on
            // screen.
            if (rec.RecordType == "Email") return;
            // From here to the end of the method, setters change the entity but do not save.
            _isLoadingRecord = true;
            try
            {

            // Built only once and kept across later loads.
            if (Ratings == null)
            {
                Ratings = new Dictionary<int, int> { { 0, 0 }, { 1, 1 }, { 2, 2 }, { 3, 3 }, { 4, 4 }, { 5, 5 } };
            }
            // The record is set first so the setters below compare against, and write into, this
            // entity.
            this.CurrentRecord = rec;
            this.CurrentRecordTitle = rec.RecordName;
            this.CurrentRecordSource = rec.Publishers;
            this.CurrentRecordAuthors = rec.Authors;
            this.ExportExcluded = rec.ExportExcluded;
            // Shown as a short date in the current culture; this text is for display only and is
            // never written back to the record.
            this.CurrentRecordCaptureDate = rec.CaptureDate.ToShortDateString();

            // A missing rating is shown as 0, the lowest choice in Ratings.
            if (rec.Rating != null)
            {
                CurrentRecordRating = rec.Rating.Value;
            }
            else
            {
                CurrentRecordRating = 0;
            }


            // Makes sure the section reference is loaded before Tab is read, so rec.Tab is not
            // null only because it was never fetched.
            if (!rec.TabReference.IsLoaded)
                rec.TabReference.Load();
            // Retrieve the tab ID
            CurrentRecordTabID = rec.Tab.TabID;
            // Retrieve the link
            CurrentRecordLink = rec.Link;
            // retrieve the tags

            rec.Tags.Load();
            // Joins the tag names with commas, the same separator UpdateTags splits on; tags "a"
            // and "b" give "a,b", and no tags give an empty string.
            string ctags = null;
            foreach (Tag t in rec.Tags)
            {
                if (ctags == null)
                {
                    ctags = t.TagName;
                }
                else
                {
                    ctags = ctags + "," + t.TagName;
                }
            }
            if (ctags == null)
            {
                ctags = string.Empty;
            }


            // We need to make this so that it does not trigger an update
            // This is why we don't use "CurrentRecordTags = somestring;" here
            _currentRecordTags = ctags;
            RaisePropertyChanged("CurrentRecordTags");
            // Loading fills the tag text without counting as a user edit.
            _isTagsChanged = false;

            // ExOpen reads the record from Globals.OpenRecord, so this keeps the launch command
            // pointed at the record on screen.
            Globals.OpenRecord = rec;
            // Setting CurrentRecordTabID above marks the section as changed, so the flag is
            // cleared here to keep the move command disabled right after a load.
            _isTabChanged = false;
            }
            finally
            {
                _isLoadingRecord = false;
            }
        }

        #endregion // Private implementations

        #region Public Properties

        public Dictionary<int, int> Ratings
        {
            get
            {
                return _ratings;
            }
            set
            {
                _ratings = value;
                RaisePropertyChanged("Ratings");
            }
        }

        /// <summary>
        /// Every record placed here ends up with a non-null ExportExcluded, which lets the
        /// ExportExcluded setter write through later.
        /// </summary>
        public Record CurrentRecord
        {
            get
            {
                return _currentRecord;
            }
            set
            {
                _currentRecord = value;

                // A null export flag is stored as false on the entity, so a record that never had
                // the flag is treated as included.
                if (_currentRecord != null)
                {
                    if (_currentRecord.ExportExcluded == null)
                        _currentRecord.ExportExcluded = false;
                }
                // A new record starts with no pending tag edit.
                this._isTagsChanged = false;
                RaisePropertyChanged("CurrentRecord");
            }
        }

        /// <summary>
        /// Writes through only when a record is shown and its flag is already non-null, which the
        /// CurrentRecord setter ensures.
        /// </summary>
        public bool? ExportExcluded
        {
            get { return _exportExcluded; }
            set
            {
                _exportExcluded = value;
                if (CurrentRecord != null)
                {
                    if (CurrentRecord.ExportExcluded != null)
                    {
                        CurrentRecord.ExportExcluded = (bool)value;
                        // During LoadRecord the entity gets the value but nothing is saved.
                        if (!_isLoadingRecord)
                        {
                            CurrentRecord.LastModifyTime = DateTime.UtcNow;
                            Globals.SaveToDabase();
                        }
                    }
                }
                RaisePropertyChanged("ExportExcluded");
            }
        }

        /// <summary>
        /// Trims the input, for example "  Title " becomes "Title", and writes it to RecordName
        /// only when it differs, so an unchanged value causes no save.
        /// </summary>
        public string CurrentRecordTitle
        {
            get { return _currentRecordTitle; }
            set
            {
                if (value != null)
                    value = value.Trim();
                _currentRecordTitle = value;
                if (CurrentRecord != null)
                {
                    if (CurrentRecord.RecordName != value)
                    {
                        CurrentRecord.RecordName = value;
                        if (CurrentRecord != null)
                        {
                            // A user edit stamps the change time in UTC, saves, and sets
                            // ReCreateSummary so the summary is rebuilt.
                            if (!_isLoadingRecord)
                            {
                                CurrentRecord.LastModifyTime = DateTime.UtcNow;
                                Globals.SaveToDabase();
                                Globals.ReCreateSummary = true;
                            }
                        }
                    }
                }
                RaisePropertyChanged("CurrentRecordTitle");
            }
        }

        /// <summary>
        /// Follows the same trim, compare, write and save rule as the title, applied to Publishers.
        /// </summary>
        public string CurrentRecordSource
        {
            get
            {
                return _currentRecordSource;
            }
            set
            {
                if (value != null)
                    value = value.Trim();
                _currentRecordSource = value;
                if (CurrentRecord != null)
                {
                    if (CurrentRecord.Publishers != value)
                    {
                        CurrentRecord.Publishers = value;
                        if (CurrentRecord != null)
                        {
                            if (!_isLoadingRecord)
                            {
                                CurrentRecord.LastModifyTime = DateTime.UtcNow;
                                Globals.SaveToDabase();
                                Globals.ReCreateSummary = true;
                            }
                        }
                    }
                }
                RaisePropertyChanged("CurrentRecordSource");
            }
        }

        /// <summary>
        /// Follows the same trim, compare, write and save rule as the title, applied to Authors.
        /// </summary>
        public string CurrentRecordAuthors
        {
            get { return _currentRecordAuthors; }
            set
            {
                if (value != null)
                    value = value.Trim();
                _currentRecordAuthors = value;
                if (CurrentRecord != null)
                {
                    if (CurrentRecord.Authors != value)
                    {
                        CurrentRecord.Authors = value;
                        if (CurrentRecord != null)
                        {
                            if (!_isLoadingRecord)
                            {
                                CurrentRecord.LastModifyTime = DateTime.UtcNow;
                                Globals.SaveToDabase();
                                Globals.ReCreateSummary = true;
                            }
                        }
                    }
                }
                RaisePropertyChanged("CurrentRecordAuthors");
            }
        }

        /// <summary>
        /// Used for display only: the value is trimmed and shown but never stored on the record and
        /// never saved.
        /// </summary>
        public string CurrentRecordCaptureDate
        {
            get { return _currentRecordCaptureDate; }
            set
            {
                if (value != null)
                    value = value.Trim();
                _currentRecordCaptureDate = value;
                RaisePropertyChanged("CurrentRecordCaptureDate");
            }
        }

        /// <summary>
        /// A value of 0 is never written to the record, so choosing 0 only changes the displayed
        /// rating; any other value from 1 to 5 is stored as a byte and saved if it differs.
        /// </summary>
        public int CurrentRecordRating
        {
            get { return _currentRecordRating; }
            set
            {
                _currentRecordRating = value;
                if (CurrentRecord != null)
                {
                    // A rating of 3 on a record that already has 3 fails the first test and causes
                    // no save; 0 fails the second test whatever the stored rating.
                    if (CurrentRecord.Rating != (byte)value && value != 0)
                    {
                        CurrentRecord.Rating = (byte)value;
                        if (CurrentRecord != null)
                        {
                            if (!_isLoadingRecord)
                            {
                                CurrentRecord.LastModifyTime = DateTime.UtcNow;
                                Globals.SaveToDabase();
                                Globals.ReCreateSummary = true;
                            }
                        }
                    }
                }
                RaisePropertyChanged("CurrentRecordRating");
            }
        }

        /// <summary>
        /// Assigning a new list counts as a change to the shown record and saves it; the loaders
        /// clear CurrentRecord before assigning, so loading a project saves nothing.
        /// </summary>
        public List<Tab> CurrentProjectTabs
        {
            get { return _currentProjectTabs; }
            set
            {
                _currentProjectTabs = value;
                if (CurrentRecord != null)
                {
                    if (!_isLoadingRecord)
                    {
                        CurrentRecord.LastModifyTime = DateTime.UtcNow;
                        Globals.SaveToDabase();
                        Globals.ReCreateSummary = true;
                    }
                }
                RaisePropertyChanged("CurrentProjectTabs");
            }
        }

        /// <summary>
        /// A real change of section ID records the old one, points the entity at the matching
        /// section of the open project, and marks the move as pending; setting the same ID only
        /// raises the notification.
        /// </summary>
        public int CurrentRecordTabID
        {
            get { return _currentRecordTabID; }
            set
            {
                if (_currentRecordTabID != value)
                {
                    // Keeping the old ID is what lets MoveRecordTab name the source section; it
                    // is stored only while no change is pending, so a second pick before the
                    // move keeps the record's real section.
                    if (!_isTabChanged)
                        _previousRecordTabID = _currentRecordTabID;
                    _currentRecordTabID = value;
                    // The section is looked up in Globals.OpenProject.Tabs and not in
                    // CurrentProjectTabs, so a missing match leaves Tab null.
                    CurrentRecord.Tab = Globals.OpenProject.Tabs.FirstOrDefault(x => x.TabID == value);
                    _isTabChanged = true;
                }
                RaisePropertyChanged("CurrentRecordTabID");
            }
        }

        /// <summary>
        /// Follows the same trim, compare, write and save rule as the title, applied to Link, which
        /// ExOpen later launches.
        /// </summary>
        public string CurrentRecordLink
        {
            get { return _currentRecordLink; }
            set
            {
                if (value != null)
                    value = value.Trim();
                _currentRecordLink = value;
                if (CurrentRecord != null)
                {
                    if (CurrentRecord.Link != value)
                    {
                        CurrentRecord.Link = value;
                        if (CurrentRecord != null)
                        {
                            if (!_isLoadingRecord)
                            {
                                CurrentRecord.LastModifyTime = DateTime.UtcNow;
                                Globals.SaveToDabase();
                                Globals.ReCreateSummary = true;
                            }
                        }
                    }
                }
                RaisePropertyChanged("CurrentRecordLink");
            }
        }

        /// <summary>
        /// Non-empty text is trimmed, converted into tag entities by UpdateTags and marked as a tag
        /// edit; null or empty text only clears the field, so the record's tags stay as they were.
        /// </summary>
        public string CurrentRecordTags
        {
            get { return _currentRecordTags; }
            set
            {
                // trim any leading and trailing white spaced.
                if (!string.IsNullOrEmpty(value).Equals(true))
                {
                    // Any non-empty assignment flags the summary for rebuilding, even when the tag
                    // set comes out the same.
                    Globals.ReCreateSummary = true;
                    value = value.Trim();
                    _currentRecordTags = value;
                    UpdateTags(value);
                    _isTagsChanged = true;
                }
                else
                {
                    _currentRecordTags = null;
                }
                RaisePropertyChanged("CurrentRecordTags");
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Brings the record's tags in line with a comma-separated string, adding and removing
        /// entities, and then saves unless a load is in progress; the returned list is not filled
        /// here.
        /// </summary>
        private List<Tag> UpdateTags(string tagString)
        {
            List<Tag> deletedTags = null;

            List<string> cTags = null;
            if (string.IsNullOrEmpty(tagString).Equals(false))
            {
                // this is a new string. compare it to against the CurrentRecord
                // but us a try catch block since this  may produce an error
                try
                {
                    // Each piece between commas is one tag name; pieces are trimmed here and empty
                    // pieces are dropped.
                    cTags = tagString.Split(new Char[] { ',' }).Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
                    // The names in place before the edit are copied so the removal pass can loop
                    // while the collection itself changes.
                    List<Tag> originalTags = CurrentRecord.Tags.Where(x => x.TagName != null).ToList();

                    // Taken once, then raised by one for each new tag, so two new tags in one edit
                    // get consecutive IDs, for example 40 and 41.
                    int nextTagID = DataLayer.DataRepository.GetTableNextID(DataRepository.DbTableName.Tag);
                    foreach (string tag in cTags)
                    {
                        // first check to see if this tag has been added
                        if (CurrentRecord.Tags.Any(x => x.TagName == tag) == false)
                        {
                            // Check to see if the tag already exists in the DB
                            Tag tempTag = DataRepository.GetDatabasesContext().Tags
                                .Where(x => x.TagName.ToLower().Trim() == tag.ToLower().Trim()).FirstOrDefault();
                            // No tag with that name, compared without case and surrounding spaces,
                            // exists in the database, so a new entity is made with the next free
                            // ID.
                            if (tempTag == null)
                            {
                                tempTag = Tag.CreateTag(nextTagID, tag);
                                nextTagID++;
                            }
                            
                            //then we check to see if the foundTag is already in the currentRecord (but named differently)
                            if (CurrentRecord.Tags.Any(x => x.TagID == tempTag.TagID) == false)
                            {
                                // Adds the tag only when the record does not already hold that
                                // TagID; typing "work" for a record tagged "Work" finds the stored
                                // "Work" tag and adds nothing.
                                CurrentRecord.Tags.Add(tempTag);
                            }

                        }
                    }
                    // in turn, we remove tags that exist in the other array but not in this one!
                    foreach (Tag tag in originalTags)
                    {
                        // A tag that was on the record is removed when no piece matches it without
                        // case and spaces; with "Work" on the record and the text "work,home",
                        // "Work" stays and only "home" is added.
                        if (cTags.Any(x => x.ToLower().Trim() == tag.TagName.ToLower().Trim()) == false)
                        {
                            CurrentRecord.Tags.Remove(tag);
                        }
                    }
                }
                catch (Exception e)
                {
                    Utilities.Global.Global.Logger.Error("Error updating record tags", e);
                    cTags = null;
                    return deletedTags;
                }

            }
            else
            {
                // An empty string removes every named tag from the record; the collection is
                // loaded first so stored tags are removed as well, not only those already in
                // memory.
                if (CurrentRecord != null)
                {
                    if (CurrentRecord.Tags.IsLoaded == false)
                    {
                        CurrentRecord.Tags.Load();
                    }
                    List<Tag> originalTags = CurrentRecord.Tags.Where(x => x.TagName != null).ToList();
                    foreach (Tag t in originalTags)
                    {
                        CurrentRecord.Tags.Remove(t);
                    }


                }

            }

            // The save happens only once, after all tag adds and removes, and not during
            // LoadRecord.
            if (CurrentRecord != null)
            {
                if (!_isLoadingRecord)
                {
                    CurrentRecord.LastModifyTime = DateTime.UtcNow;
                    Globals.SaveToDabase();
                }
            }
            return deletedTags;
        }
        #endregion

        #region ISelectionIcon...
        /// <summary>
        /// A notifying flag for binding; nothing else in this class reads it.
        /// </summary>
        public bool IsSelectAsCollectionIcon
        {
            get { return _isSelectAsCollectionIcon; }
            set
            {
                _isSelectAsCollectionIcon = value;
                RaisePropertyChanged("IsSelectAsCollectionIcon");
            }
        }

        #endregion //ISelectionIcon...

        #region Initial Load

        void LoadData()
        {
            object arguments = null;

            //Cancel all active jobs.
            CancelAllProcesses();

            System.ComponentModel.BackgroundWorker loadDataWorker = CreateBackgroundWorker(true,
                (o, e) =>
                {
                    for (int i = 0; i < 100000; i++)
                    {

                    }
                    return;
                },
                (o, e) =>
                {
                    // Check completion status.
                    if (e.Error != null)
                    {
                        return;
                    }
                });
            loadDataWorker.RunWorkerAsync(arguments);
        }
        #endregion // Initial Load

        #region Commands

        //Delete command
        public ICommand DeleteCommand
        {
            get
            {
                // Each command object is made on first access and reused after that; its enabled
                // state comes from the matching Can method.
                if (_deleteCommand == null)
                    _deleteCommand = new RelayCommand(param => Delete(), param => CanDelete());
                return _deleteCommand;
            }
        }

        /// <summary>
        /// Delete is enabled only while a record is shown.
        /// </summary>
        bool CanDelete()
        {
            if (CurrentRecord != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks for confirmation, showing the record name in the message, and deletes only when the
        /// answer is Yes.
        /// </summary>
        void Delete()
        {
            MessageBoxResult result = UIControls.MessageWindow.ShowMessage(RecordViewRes.DeleteRecordCaption,
                   RecordViewRes.DeleteRecordConfirmMsg + this.CurrentRecord.RecordName + "'?", MessageBoxButton.YesNo,
                   MessageBoxImage.Question);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }
            // The work is handed to RecordManager, and this panel's fields are left as they are.
            myRecordManager.DeleteRecord(CurrentRecord);
        }

        //MoveRecordTab command
        public ICommand MoveRecordTabCommand
        {
            get
            {
                if (_moveRecordTabCommand == null)
                    _moveRecordTabCommand = new RelayCommand(param => MoveRecordTab(), param => CanMoveRecordTab());
                return _moveRecordTabCommand;
            }
        }

        /// <summary>
        /// Saves pending record changes first, then moves the record from the previously shown
        /// section to its current one.
        /// </summary>
        public void MoveRecordTab()
        {
            //First update current record info into db and save to db
            myRecordManager.UpdateRecord();
            // The source is the ID saved by the CurrentRecordTabID setter and the destination is
            // read from the entity's Tab, which that setter has already changed.
            Globals.RecordMoveTabs command = new Globals.RecordMoveTabs();
            command.SourceTabId = _previousRecordTabID;
            command.DestinTabId = _currentRecord.Tab.TabID;
            myRecordManager.MoveRecordTab(command);
            // Clearing the flag disables the command until the user picks another section.
            _isTabChanged = false;

        }

        /// <summary>
        /// Enabled only while a record is shown and its section has changed since the last load or
        /// move.
        /// </summary>
        bool CanMoveRecordTab()
        {
            if (CurrentRecord == null)
            {
                return false;
            }
            if (_isTabChanged)
            {
                return true;
            }
            return false;
        }

        //AddNote command
        public ICommand AddNoteCommand
        {
            get
            {
                if (_addNoteCommand == null)
                {
                    _addNoteCommand = new RelayCommand(param => AddNote(), param => CanAddNote());
                }
                return _addNoteCommand;
            }
        }

        /// <summary>
        /// Sends a message so another view opens the note editor for the record; this view does
        /// nothing else.
        /// </summary>
        void AddNote()
        {
            ProjectBasedMessenger.NotifyColleagues("TabItem Open Record Note");
        }

        bool CanAddNote()
        {
            return true;
        }

        //AddSectionNote command
        public ICommand AddSectionNoteCommand
        {
            get
            {
                if (_addSectionNoteCommand == null)
                {
                    _addSectionNoteCommand = new RelayCommand(param => AddSectionNote(), param => CanAddSectionNote());
                }
                return _addSectionNoteCommand;
            }
        }

        /// <summary>
        /// Sends a message so another view adds a note to the current section; like AddNote, it is
        /// always enabled.
        /// </summary>
        void AddSectionNote()
        {
            ProjectBasedMessenger.NotifyColleagues("TabItem Add Tab Note");
        }

        bool CanAddSectionNote()
        {
            return true;
        }

        bool CanSelectIcon()
        {
            if (CurrentRecord == null)
            {
                return false;
            }
            return true;
        }

        //ExOpen command
        public ICommand ExOpenCommand
        {
            get
            {
                if (_exOpenCommand == null)
                    _exOpenCommand = new RelayCommand(param => ExOpen(), param => CanExOpen());
                return _exOpenCommand;
            }
        }

        /// <summary>
        /// Launches the record stored in Globals.OpenRecord, which LoadRecord sets, not
        /// CurrentRecord; link records go to the web link and all others to their stored file.
        /// </summary>
        void ExOpen()
        {
            Record tempRecord = Globals.OpenRecord;
            if (tempRecord.RecordType == "HyperLink")
            {
                #region Handle links without 'http://' prefix
                string link = tempRecord.Link;
                try
                {
                    if (!link.StartsWith("http"))
                    {
                        link = "http://" + link;
                    }
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(link));
                }
                catch (Exception ex)
                {
                    // A failed launch is logged and not shown to the user.
                    Utilities.Global.Global.Logger.Error("Error logging", ex);
                }
                #endregion
            }
            else
            {
                // The file path comes from Globals.GetRecordPath for this record.
                string fPath = Globals.GetRecordPath(tempRecord);
                
                try
                {
                    var start = new System.Diagnostics.ProcessStartInfo();
                    start.FileName = fPath;
                    // Shell execution opens the file with the program the system links to its
                    // type, not as a program to run.
                    start.UseShellExecute = true;
                    try
                    {
                        System.Diagnostics.Process.Start(start);
                    }
                    catch (Exception)
                    {
                        start.FileName = fPath;
                        System.Diagnostics.Process.Start(start);
                        start.UseShellExecute = true;
                    }

                }
                catch (Exception ex)
                {
                    Utilities.Global.Global.Logger.Error("Error logging", ex);
                }
            }
        }

        bool CanExOpen()
        {
            return true;
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
