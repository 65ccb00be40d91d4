/*
 * Lists one project tab's captured records and lets the user select, reorder, annotate, rate,
 * delete and move them. All records of the tab go to the grid; the hyperlink records are also
 * wrapped in DisplayRecord objects for the link list, and both lists are sorted by DisplayIndex,
 * then CaptureDate. Selection arrives through ProjectBasedMessenger messages, each filtered by tab
 * ID, and flows into CurrentRecord, whose setter calls LoadRecord to fill the note pane and send
 * the record on to the sub view. Reorder commands renumber DisplayIndex, re-sort the grid, save
 * through Globals and set Globals.ReCreateSummary. MyTab must be assigned before Initialize or any
 * handler runs, because every tab filter reads _myTab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MvvmFoundation.Wpf;

using System.Windows.Input;
using System.Data.Objects;
using static CollectSearch.GUI.Common.Messengers;
using System.Data;
using Utilities.Global;
using System.Web;
using CollectSearch.GUI.Common;
using System.Windows.Controls;
using System.ComponentModel;
using CollectSearch.GUI.Views.SubTabItemViews;

namespace CollectSearch.GUI.ViewModels
{
    /// <summary>
    /// One instance serves one tab, but all instances register for the same message names, so each
    /// handler compares tab IDs and acts only when the message concerns this instance's MyTab.
    /// </summary>
    public class SectionTabItemViewModel : TabViewModel
    {
        /// <summary>
        /// Determine whether the Notepad Toggle Button is Open
        /// </summary>
        private bool _isNotePadOpen = true;
        /// <summary>
        /// Created once here and used by ContextDelete; MoveCollection builds its own RecordManager
        /// for each move.
        /// </summary>
        RecordManager myRecordManager;

        public SectionTabItemViewModel()
        {
            // Both selection messages go to SelectSubTabRecord, which drops records from other
            // tabs. UpdateListView sends the second message itself, so choosing a link also
            // selects that record in this tab's grid.
            ProjectBasedMessenger.Register<DataLayer.Record>("Summary Navigating make Tab item Selected New Record", SelectSubTabRecord);
            ProjectBasedMessenger.Register<DataLayer.Record>("Link Page Select Link which Request TabItem List Select", SelectSubTabRecord);
            // The reload messages carry a tab ID instead of a record, and each handler returns at
            // once unless the ID matches this tab.
            ProjectBasedMessenger.Register<int>("Tab item Reload Record List", ReloadRecordList);
            ProjectBasedMessenger.Register<int>("Tab item Refresh Link List", ReloadLinkList);
            ProjectBasedMessenger.Register<int>("Request Sub TabItem to load previous record", SelectPreviousRecord);
            ProjectBasedMessenger.Register<int>("Request Sub TabItem to load next record", SelectNextRecord);

            // Header, tooltip and button texts are copied once from the localized resources into
            // bindable properties, so views bind to these properties instead of to the resources.
            myRecordManager = new RecordManager();
            DeleteContextItemHeader = LocalResources.SectionTabItemViewRes.DeleteContextItemHeader;
            MoveTabContextItemHeader = LocalResources.SectionTabItemViewRes.MoveTabContextItemHeader;
            MoveCollectContextItemHeader = LocalResources.SectionTabItemViewRes.MoveCollectContextItemHeader;
            SaveNoteBtnContent = LocalResources.LinkViewRes.SaveNoteBtn_Content;
            NoteExpanderHeader = LocalResources.LinkViewRes.NoteExpander_Header;
            MoveDownToolTip = LocalResources.SectionTabItemViewRes.MoveDownToolTip;
            MoveUpToolTip = LocalResources.SectionTabItemViewRes.MoveUpToolTip;
        }

        /// <summary>
        /// Loads the grid records, every other tab of the same project, and the wrapped link
        /// records. It then reads the workspace time-stamp setting, builds the rating icon map and
        /// registers for link selection. The tab-list and link queries read _myTab without a null
        /// check, so a tab has to be set before this runs.
        /// </summary>
        public override void Initialize(object mainvm)
        {
            base.Initialize(mainvm);
                if(_myTab != null)
                {
                // Every load, reload and re-sort in this class uses the same key, DisplayIndex
                // then CaptureDate, so records that share a DisplayIndex always fall back to
                // capture order.
                DatagridRecordList = (from r in DataLayer.DataRepository.GetDatabasesContext().Records
                where r.Tab.TabID == _myTab.TabID
                orderby r.DisplayIndex, r.CaptureDate
                select r).ToObservableCollection<DataLayer.Record>();
                }

                // This tab is left out of the list, and only tabs of the same project are kept, in
                // TabIndex order.
                TabList = (from t in DataLayer.DataRepository.GetDatabasesContext().Tabs
                           where t.Project.ProjectID == _myTab.Project.ProjectID &&
                               t.TabID != _myTab.TabID
                           orderby t.TabIndex
                           select t).ToObservableCollection<DataLayer.Tab>();

                // RecordType is compared in lower case, so any capitalisation of "hyperlink"
                // matches.
                var list = from r in DataLayer.DataRepository.GetDatabasesContext().Records
                           where r.Tab.TabID == _myTab.TabID &&
                                r.RecordType.ToLower() == "hyperlink"
                           orderby r.DisplayIndex, r.CaptureDate
                           select r;

                // The query is materialised first, and each record is then wrapped in a
                // DisplayRecord. The field is assigned directly here, so no LinkRecordList
                // notification is raised during initialisation.
                List<DataLayer.Record> l = list.ToList();
                _linkRecordList = new ObservableCollection<DisplayRecord>();
                foreach (DataLayer.Record r in l)
                {
                    DisplayRecord dr = new DisplayRecord(r);
                    _linkRecordList.Add(dr);
                }
                


                // IsTimeStamped follows the selected workspace's IsTimeStampOnNote flag, and any
                // value other than true gives false. With no selected workspace, IsTimeStamped
                // keeps its current value, which is false for a new instance.
                var workSpace = DataLayer.DataRepository.GetDatabasesContext().SelectedWorkspace();
                if (workSpace != null)
                {
                    if (workSpace.IsTimeStampOnNote == true)
                        IsTimeStamped = true;
                    else
                        IsTimeStamped = false;
                }


            // Rating bytes 0 to 4 map to icon file paths under the Resource folder of the start
            // path stored in Application.Current.Properties, and 0 maps to the no-flag image. If
            // that path is null, string concatenation yields paths that begin with a backslash.
            String cyberkeeperStartPath = System.Windows.Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;
            _recordRatingList = new Dictionary<byte, string>();
            _recordRatingList.Add(0, cyberkeeperStartPath + "\\Resource\\noflag.gif");
            _recordRatingList.Add(1, cyberkeeperStartPath + "\\Resource\\greenflag.png");
            _recordRatingList.Add(2, cyberkeeperStartPath + "\\Resource\\blueflag.png");
            _recordRatingList.Add(3, cyberkeeperStartPath + "\\Resource\\yellowflag.png");
            _recordRatingList.Add(4, cyberkeeperStartPath + "\\Resource\\redflag.png");
            // This registration comes after _linkRecordList is built, so LoadRecordContent always
            // has a list to search when a link message arrives.
            ProjectBasedMessenger.Register<DataLayer.Record>("Tab item Selected New Link Record", LoadRecordContent);
            ProjectBasedMessenger.Register<DataLayer.Record>("Request Sub TabItem to load the record", ShowSubView);
        }

        /// <summary>
        /// Makes the viewer of the record's kind this tab's sub view, choosing it the way
        /// NavigatingManager.DisplayRecord chooses the viewer message.
        /// </summary>
        private void ShowSubView(DataLayer.Record record)
        {
            if (record.Tab.TabID != _myTab.TabID)
                return;
            string type = record.RecordType.ToLower();
            string[] webDocuments = { ".htm", ".html", ".pdf", ".txt", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx" };
            Type viewType = null;
            if (type == "note")
                viewType = typeof(NoteView);
            else if (type == "weblink" || type == "hyperlink")
                viewType = typeof(LinkPageView);
            else if (type == "webvideo" || type == "web video")
                viewType = typeof(WebVideoView);
            else if (type == "document" && !webDocuments.Contains(record.FileExtension.ToLower()))
                viewType = typeof(FilePageView);
            else if (type == "webimage" || type == "webpage" || type == "web page" || type == "email" || type == "web mail" || type == "document")
                viewType = typeof(WebPageView);
            else if (type == "picture" || type == "web image")
                viewType = typeof(PictureView);
            else if (type == "media")
                viewType = typeof(MediaView);
            else if (type == "citation")
                viewType = typeof(CitationView);
            if (viewType != null)
                CurrentSubView = Views.StaticViewHolder.GetSubView(viewType);
        }

        /// <summary>
        /// Re-queries only the tab list, using the same filter as Initialize. Assigning through the
        /// TabList property raises its notification, so bound views pick up tabs that were added or
        /// reordered.
        /// </summary>
        public void UpdateTabList()
        {
            TabList = (from t in DataLayer.DataRepository.GetDatabasesContext().Tabs
           where t.Project.ProjectID == _myTab.Project.ProjectID &&
               t.TabID != _myTab.TabID
           orderby t.TabIndex
           select t).ToObservableCollection<DataLayer.Tab>();
        }

        /// <summary>
        /// Refreshes the tab list, the link list and the grid only when the given tab is this
        /// instance's tab. MyTab is read before anything else, so both MyTab and tab must be
        /// non-null.
        /// </summary>
        public void ReloadUI(DataLayer.Tab tab)
        {
            if (MyTab.TabID != tab.TabID)
                return;

            TabList = (from t in DataLayer.DataRepository.GetDatabasesContext().Tabs
           where t.Project.ProjectID == _myTab.Project.ProjectID &&
               t.TabID != _myTab.TabID
           orderby t.TabIndex
           select t).ToObservableCollection<DataLayer.Tab>();

            var list = from r in DataLayer.DataRepository.GetDatabasesContext().Records
                       where r.Tab.TabID == _myTab.TabID &&
                            r.RecordType.ToLower() == "hyperlink"
                       orderby r.DisplayIndex, r.CaptureDate
                       select r;

            List<DataLayer.Record> l = list.ToList();
            _linkRecordList = new ObservableCollection<DisplayRecord>();
            foreach (DataLayer.Record r in l)
            {
                DisplayRecord dr = new DisplayRecord(r);
                _linkRecordList.Add(dr);
            }
            RaisePropertyChanged("LinkRecordList");

            if (_myTab != null)
            {
                DatagridRecordList = (from r in DataLayer.DataRepository.GetDatabasesContext().Records
                                      where r.Tab.TabID == _myTab.TabID
                                      orderby r.DisplayIndex, r.CaptureDate
                                      select r).ToObservableCollection<DataLayer.Record>();
            }
        }

        #region UI Dynamic Properties Update

        /// <summary>
        /// Every text property below stores the value and raises PropertyChanged with its own name.
        /// The string passed must match the property name exactly, or WPF bindings will not
        /// refresh.
        /// </summary>
        string _moveUpToolTip;
        public string MoveUpToolTip
        {
            get
            {
                return _moveUpToolTip;
            }

            set
            {
                _moveUpToolTip = value;
                RaisePropertyChanged("MoveUpToolTip");
            }
        }

        string _moveDownToolTip;
        public string MoveDownToolTip
        {
            get
            {
                return _moveDownToolTip;
            }

            set
            {
                _moveDownToolTip = value;
                RaisePropertyChanged("MoveDownToolTip");
            }
        }

        string _noteExpanderHeader;

        public string NoteExpanderHeader
        {
            get
            {
                return _noteExpanderHeader;
            }

            set
            {
                _noteExpanderHeader = value;
                RaisePropertyChanged("NoteExpanderHeader");
            }
        }

        string _saveNoteBtnContent;

        public string SaveNoteBtnContent
        {
            get
            {
                return _saveNoteBtnContent;
            }

            set
            {
                _saveNoteBtnContent = value;
                RaisePropertyChanged("SaveNoteBtnContent");
            }
        }

        string _deleteContextItemHeader;
        /// <summary>
        /// Delete menu item header
        /// </summary>
        public string DeleteContextItemHeader
        {
            get
            {
                return _deleteContextItemHeader;
            }

            set
            {
                _deleteContextItemHeader = value;
                RaisePropertyChanged("DeleteContextItemHeader");
            }
        }

        string _moveTabContextItemHeader;
        /// <summary>
        /// Move to tab menu item
        /// </summary>
        public string MoveTabContextItemHeader
        {
            get
            {
                return _moveTabContextItemHeader;
            }

            set
            {
                _moveTabContextItemHeader = value;
                RaisePropertyChanged("MoveTabContextItemHeader");
            }
        }

        string _moveCollectContextItemHeader;
        /// <summary>
        /// Move to collection menu item
        /// </summary>
        public string MoveCollectContextItemHeader
        {
            get
            {
                return _moveCollectContextItemHeader;
            }

            set
            {
                _moveCollectContextItemHeader = value;
                RaisePropertyChanged("MoveCollectContextItemHeader");
            }
        }

        string _columnHeaderRating;
        /// <summary>
        /// Rating column header
        /// </summary>
        public string ColumnHeaderRating
        {
            get
            {
                return _columnHeaderRating;
            }

            set
            {
                _columnHeaderRating = value;
                RaisePropertyChanged("ColumnHeaderRating");
            }
        }

        string _columnHeaderTitle;
        /// <summary>
        /// Title column header
        /// </summary>
        public string ColumnHeaderTitle
        {
            get
            {
                return _columnHeaderTitle;
            }

            set
            {
                _columnHeaderTitle = value;
                RaisePropertyChanged("ColumnHeaderTitle");
            }
        }

        DisplayRecord _currentLink;
        public DisplayRecord CurrentLink
        {
            get
            {
                return _currentLink;
            }
            set
            {
                // UpdateListView runs only when a different link is assigned, but the CurrentLink
                // notification is raised on every set, including a repeat of the same value.
                if (value != _currentLink)
                {
                    _currentLink = value;
                    UpdateListView();

                }
                RaisePropertyChanged("CurrentLink");
            }
        }

        /// <summary>
        /// Sends the link's underlying record under the message name that the constructor routes to
        /// SelectSubTabRecord. As a result, picking a link makes it CurrentRecord in its own tab; a
        /// null link or a link without a record sends nothing.
        /// </summary>
        public void UpdateListView()
        { 
            if (CurrentLink != null && CurrentLink.MyRecord != null)
                ProjectBasedMessenger.NotifyColleagues("Link Page Select Link which Request TabItem List Select", CurrentLink.MyRecord);
        }

        /// <summary>
        /// The current Tab to which this SectionTabItem belongs to
        /// </summary>
        DataLayer.Tab _myTab;
        public DataLayer.Tab MyTab
        {
            get
            {
                return _myTab;
            }

            set
            {
                _myTab = value;
                RaisePropertyChanged("MyTab");
            }
        }

        private void SelectTabFirstRecord(int tabIndex)
        {
            DataLayer.Record selectRecord = null;
            // Selects the first grid record only when tabIndex equals this tab's TabIndex plus
            // Globals.UserTabStartIndex and nothing is selected yet. Example: with an offset of 2
            // and TabIndex 0, a tabIndex of 2 selects the first row, while 3 does nothing.
            if (tabIndex == _myTab.TabIndex + Globals.UserTabStartIndex)
            {
                selectRecord = DatagridRecordList.FirstOrDefault();

                if (selectRecord != null && _currentRecord == null)
                {
                    CurrentRecord = selectRecord;
                }

            }
        }


        /// <summary>
        /// Drops null records, records without a tab and records from other tabs. The CurrentRecord
        /// setter then decides whether the record differs enough from the current one to reload.
        /// </summary>
        private void SelectSubTabRecord(DataLayer.Record record)
        {
            if (record == null || record.Tab == null)
                return;

            if (record.Tab.TabID != _myTab.TabID)
                return;

            if (record != null)
            {
                CurrentRecord = record;

            }
        }

        /// <summary>
        /// The media viewer's previous / next buttons: the record before or after the current one
        /// in this tab's grid becomes CurrentRecord.
        /// </summary>
        private void SelectPreviousRecord(int tabId)
        {
            if (_myTab.TabID != tabId)
                return;

            int index = DatagridRecordList.IndexOf(CurrentRecord);
            if (index > 0)
                CurrentRecord = DatagridRecordList[index - 1];
        }

        private void SelectNextRecord(int tabId)
        {
            if (_myTab.TabID != tabId)
                return;

            int index = DatagridRecordList.IndexOf(CurrentRecord);
            if (index < DatagridRecordList.Count - 1)
                CurrentRecord = DatagridRecordList[index + 1];
        }

        /// <summary>
        /// Handles link-selection messages. For a hyperlink record of this tab, it looks up the
        /// DisplayRecord wrapper with the same RecordID and makes it CurrentLink. If no wrapper
        /// matches, CurrentLink becomes null. newRecord and its Tab must be non-null, because both
        /// are read first.
        /// </summary>
        private void LoadRecordContent(DataLayer.Record newRecord)
        {
            if (newRecord.Tab.TabID != MyTab.TabID)
                return;

            // The type comparison is made in lower case on both sides, using the string value of
            // DocumentType.HYPERLINK, so records of any other type are ignored.
            if (newRecord.RecordType.ToLower() != StringEnum.stringValueOf(DocumentType.HYPERLINK).ToLower())  
                return;

            
            DisplayRecord displayRecord = _linkRecordList.FirstOrDefault(r => r.MyRecord.RecordID == newRecord.RecordID);
            CurrentLink = displayRecord;

        }

        /// <summary>
        /// Rebuilds the link list for this tab from a fresh query, with the same hyperlink filter
        /// and sort order as Initialize.
        /// </summary>
        private void ReloadLinkList(int tabId)
        {
            if (_myTab.TabID != tabId)
                return;

            var list = from r in DataLayer.DataRepository.GetDatabasesContext().Records
                       where r.Tab.TabID == tabId &&
                            r.RecordType.ToLower() == "hyperlink"
                       orderby r.DisplayIndex, r.CaptureDate
                       select r;

            
            List<DataLayer.Record> l = list.ToList();
            _linkRecordList = new ObservableCollection<DisplayRecord>();
            List<DisplayRecord> records = new List<DisplayRecord>();
            foreach (DataLayer.Record r in l)
            {
                DisplayRecord dr = new DisplayRecord(r);
                records.Add(dr);
            }

            
            // The new collection is assigned through the LinkRecordList property rather than the
            // field, so the LinkRecordList notification fires and bound lists switch to the new
            // collection.
            LinkRecordList = records.ToObservableCollection<DisplayRecord>();
        }

        /// <summary>
        /// Reloads the grid for this tab only. Moves and deletes elsewhere can change the tab's
        /// records, and this message lets those changes reach the grid.
        /// </summary>
        public void ReloadRecordList(int tabId)
        {
            if (_myTab.TabID != tabId)
                return;

            // When the collection exists but is empty, the queried records are added into the same
            // instance, so views bound to it receive Add notifications. When the collection is
            // null or already holds rows, it is replaced and the DatagridRecordList notification
            // fires instead.
            if (DatagridRecordList != null && DatagridRecordList.Count == 0)
            {
                ObservableCollection<DataLayer.Record> records = (from r in DataLayer.DataRepository.GetDatabasesContext().Records
                                                                  where r.Tab.TabID == tabId
                                                                  orderby r.DisplayIndex, r.CaptureDate
                                                                  select r).ToObservableCollection<DataLayer.Record>();
                if (DatagridRecordList == null)
                    DatagridRecordList = new ObservableCollection<DataLayer.Record>();
                foreach (DataLayer.Record r in records)
                {
                    DatagridRecordList.Add(r);
                }
            }
            else
            {
                DatagridRecordList = (from r in DataLayer.DataRepository.GetDatabasesContext().Records
                                      where r.Tab.TabID == tabId
                                      orderby r.DisplayIndex, r.CaptureDate
                                      select r).ToObservableCollection<DataLayer.Record>();
            }
        }

        ObservableCollection<DisplayRecord> _linkRecordList;
        /// <summary>
        /// All Link Records List
        /// </summary>
        public ObservableCollection<DisplayRecord> LinkRecordList
        {
            get
            {
                return _linkRecordList;
            }
            set
            {
                _linkRecordList = value;
                RaisePropertyChanged("LinkRecordList");
            }
        }

        /// <summary>
        /// Keys are rating bytes and values are icon file paths. The map is filled in Initialize,
        /// so it is null before that call.
        /// </summary>
        Dictionary<byte, string> _recordRatingList;
        public Dictionary<byte, string> RecordRatingList
        {
            get
            {
                return _recordRatingList;
            }
            set
            {
                _recordRatingList = value;
                RaisePropertyChanged("RecordRatingList");
            }
        }

        /// <summary>
        /// Reads and writes the Rating of the selected record directly. The getter needs a selected
        /// record whose Rating has a value, because reading .Value of an empty nullable throws
        /// InvalidOperationException. The setter changes only the entity, which is written to the
        /// database on the next save of the context.
        /// </summary>
        public byte CurrentRecordRating
        {
            get
            {
                return _currentRecord.Rating.Value;
            }
            set
            {
                _currentRecord.Rating = value;
                RaisePropertyChanged("CurrentRecordRating");
            }
        }

        ObservableCollection<DataLayer.Record> _datagridRecordsList;

        /// <summary>
        /// The RecordList belongs to this SectionTab
        /// </summary>
        public ObservableCollection<DataLayer.Record> DatagridRecordList
        {
            get
            {
                return _datagridRecordsList;
            }
            set
            {
                _datagridRecordsList = value;
                RaisePropertyChanged("DatagridRecordList");
            }
        }


        DataLayer.Record _currentRecord;
        /// <summary>
        /// The current selected Record in this SectionTab
        /// </summary>
        public DataLayer.Record CurrentRecord
        {
            get
            {
                return _currentRecord;
            }
            set
            {
                // A non-null record from another tab is rejected with no notification. A record
                // with the same RecordID as the current one is not reloaded, but the notification
                // still fires. Example: with record 5 current, assigning record 7 stores it and
                // calls LoadRecord; assigning record 7 again only raises PropertyChanged. Null
                // clears the selection without loading anything.
                if (value != null)
                {
                    if (value.Tab.TabID != _myTab.TabID)
                        return;

                    if ((value != null && _currentRecord != null && value.RecordID != _currentRecord.RecordID)
                        || (_currentRecord == null || value == null))
                    {
                        _currentRecord = value;

                        if (value != null)
                        {
                            LoadRecord(CurrentRecord);
                        }
                    }
                }
                else
                {
                    _currentRecord = value;
                }
                RaisePropertyChanged("CurrentRecord");

            }
        }

        UserControl _currentSubView;
        /// <summary>
        /// View for this SectionTabItem, dynmaically changed based on the current selected Record
        /// </summary>
        public UserControl CurrentSubView
        {
            get
            {
                return _currentSubView;
            }
            set
            {
                _currentSubView = value;
                RaisePropertyChanged("CurrentSubView");

            }
        }

        string _noteContent;
        /// <summary>
        /// The Note of the currnet Record
        /// </summary>
        public string NoteContent
        {
            get
            {
                return _noteContent;
            }
            // Writes straight through to CurrentRecord.Notes, so a record must be selected, and a
            // real change marks the entity as modified in the Entity Framework context, which is
            // what CanSaveNote checks. Null or empty input is stored on the entity as given, but
            // the field becomes an empty string, so the getter does not return null after a set.
            set
            {
                _noteContent = value;
                if (CurrentRecord.Notes != _noteContent)
                {
                    CurrentRecord.Notes = _noteContent;
                }
                if (string.IsNullOrEmpty(value))
                {
                    _noteContent = string.Empty;

                }

                RaisePropertyChanged("NoteContent");
            }
        }

        /// <summary>
        /// When true, SaveNote appends a line break, " --- " and the local date and time before
        /// saving.
        /// </summary>
        bool _isTimeStamped;
        /// <summary>
        /// Chech if the Note is Time stamped
        /// </summary>
        public bool IsTimeStamped
        {
            get
            {
                return _isTimeStamped;
            }

            set
            {
                _isTimeStamped = value;
                RaisePropertyChanged("IsTimeStamped");
            }
        }

        /// <summary>
        /// Get or set whether the Notepad Toggle Button is Open
        /// </summary>
        public bool IsNotePadOpen
        {
            get
            {
                return _isNotePadOpen;
            }

            set
            {
                _isNotePadOpen = value;
                RaisePropertyChanged("IsNotePadOpen");
            }
        }

        ObservableCollection<DataLayer.Tab> _tabList;
        /// <summary>
        /// List of all the tabs belonging to this section
        /// </summary>
        public ObservableCollection<DataLayer.Tab> TabList
        {
            get
            {
                return _tabList;
            }
            set
            {
                _tabList = value;
                RaisePropertyChanged("TabList");
            }
        }

        /// <summary>
        /// Load the record content
        /// </summary>
        /// <param name="record">The record to be loaded to </param>
        public void LoadRecord(DataLayer.Record record)
        {
            // Ignores records from other tabs; record must be non-null, because its Tab is read
            // first. For this tab, the record becomes Globals.OpenRecord and its notes fill
            // NoteContent. The note pad opens when the note is empty and closes when it has text.
            // Finally the record is broadcast so that the sub tab item loads it.
            if (record.Tab.TabID != _myTab.TabID)
                return;

            Globals.OpenRecord = record;
            if (record != null)
                NoteContent = record.Notes;
            if (string.IsNullOrEmpty(NoteContent))
                IsNotePadOpen = true;
            else
                IsNotePadOpen = false;

                // Hyperlink records always get an open note pad, which overrides the choice made
                // from the note text just above.
                if (record.RecordType.ToLower() == "hyperlink")
                IsNotePadOpen = true;

            ProjectBasedMessenger.NotifyColleagues("Request Sub TabItem to load the record", record);
        }

        #endregion


        #region UI Button Command


        private ICommand _moveUpCommand;
        /// <summary>
        /// Move the Current Selected Record up one row
        /// </summary>
        public ICommand MoveUpCommand
        {
            get
            {
                // Each command is created on first access and then cached, so every binding
                // receives the same RelayCommand instance.
                return _moveUpCommand ?? (_moveUpCommand = new RelayCommand(param => this.MoveUp(param), param => this.CanMoveUp()));
            }
        }

        /// <summary>
        /// Swaps DisplayIndex with the row above. Example: rows A(0), B(1), C(2) with B selected
        /// become B(0), A(1), C(2). The list is then re-sorted to B, A, C and saved. A selected
        /// record is required, because CanMoveUp always returns true, and the first row is left in
        /// place.
        /// </summary>
        private void MoveUp(object param)
        {
            if (CurrentRecord == null)
                return;
            int id = CurrentRecord.RecordID;
            // Validation runs first so that the indices are non-null and strictly increasing;
            // without it, swapping two equal indices would leave the order unchanged.
            ValidateRecordListOrder();
            DataLayer.Record r = DatagridRecordList.FirstOrDefault(x => x.RecordID == id);
            if (r == null)
                return;
            int index = DatagridRecordList.IndexOf(r);
            if (r != null &&
                index > 0 &&
                index < DatagridRecordList.Count)
            {
                int? previousId = DatagridRecordList[index - 1].DisplayIndex;
                int? currentId = DatagridRecordList[index].DisplayIndex;
                // After validation no index is null, so these position-based fallbacks only guard
                // the swap.
                if (!previousId.HasValue)
                    previousId = index - 1;
                if (!currentId.HasValue)
                    currentId = index;
                DatagridRecordList[index - 1].DisplayIndex = currentId;
                DatagridRecordList[index - 1].LastModifyTime = DateTime.UtcNow;
                DatagridRecordList[index].DisplayIndex = previousId;
                DatagridRecordList[index].LastModifyTime = DateTime.UtcNow;
                // The collection is rebuilt through the setter so that the grid receives the
                // DisplayIndex order. CaptureDate breaks ties in the same way the load queries do.
                DatagridRecordList = DatagridRecordList.OrderBy(x => x.DisplayIndex).ThenBy(x => x.CaptureDate).ToObservableCollection<DataLayer.Record>();

                Globals.SaveToDabase();
                Globals.ReCreateSummary = true;
                // r has the same RecordID as the current record, so this assignment only raises a
                // notification and does not reload the note or the sub view.
                CurrentRecord = r;
            }

        }

        private bool CanMoveUp()
        {
            return true;
        }

        private ICommand _moveDownCommand;
        /// <summary>
        /// Move the Current Selected Record down one row
        /// </summary>
        public ICommand MoveDownCommand
        {
            get
            {
                return _moveDownCommand ?? (_moveDownCommand = new RelayCommand(param => this.MoveDown(param), param => this.CanMoveDown()));
            }
        }

        /// <summary>
        /// Mirrors MoveUp using the row below. The bound of Count - 1 keeps the last row in place.
        /// Example: A(0), B(1), C(2) with B selected becomes A, C, B after the swap, re-sort and
        /// save.
        /// </summary>
        private void MoveDown(object param)
        {
            if (CurrentRecord == null)
                return;
            int id = CurrentRecord.RecordID;
            ValidateRecordListOrder();
            DataLayer.Record r = DatagridRecordList.FirstOrDefault(x => x.RecordID == id);
            if (r == null)
                return;
            int index = DatagridRecordList.IndexOf(r);
            if (r != null &&
                index >= 0 &&
                index < DatagridRecordList.Count - 1)
            {
                int? previousId = DatagridRecordList[index + 1].DisplayIndex;
                int? currentId = DatagridRecordList[index].DisplayIndex;
                if (!previousId.HasValue)
                    previousId = index + 1;
                if (!currentId.HasValue)
                    currentId = index;
                DatagridRecordList[index + 1].DisplayIndex = currentId;
                DatagridRecordList[index + 1].LastModifyTime = DateTime.UtcNow;
                DatagridRecordList[index].DisplayIndex = previousId;
                DatagridRecordList[index].LastModifyTime = DateTime.UtcNow;
                DatagridRecordList = DatagridRecordList.OrderBy(x => x.DisplayIndex).ThenBy(x => x.CaptureDate).ToObservableCollection<DataLayer.Record>();

                Globals.ReCreateSummary = true;
                Globals.SaveToDabase();
                CurrentRecord = r;
            }
        }

        private bool CanMoveDown()
        {
            return true;
        }



        /// <summary>
        /// To valiate the Record order is secure to do a move up/down/drag and drop
        /// if any of <c>DataLayer.Record.DisplayIndex</c>  does not contain a value or differs
        /// from its list position, reorder all the <c>DataLayer.Record.DisplayIndex</c>.
        /// </summary>
        public void ValidateRecordListOrder()
        {
            // If any DisplayIndex is null or differs from its list position, every row is
            // renumbered to its list position, 0 to Count - 1: 0, 3, 3 becomes 0, 1, 2, and so
            // does 0, 5, 9. An empty list is never changed.
            if (DatagridRecordList.Any(x => x.DisplayIndex == null))
            {
                for (int index = DatagridRecordList.Count - 1; index >= 0; index--)
                {
                    DatagridRecordList[index].DisplayIndex = index;
                }
            }
            else
            {
                bool needUpdate = false;
                for (int index = 0; index < DatagridRecordList.Count; index++)
                {
                    if (DatagridRecordList[index].DisplayIndex != index)
                    {
                        needUpdate = true;
                        break;
                    }
                }

                if (needUpdate)
                {
                    for (int index = DatagridRecordList.Count - 1; index >= 0; index--)
                    {
                        DatagridRecordList[index].DisplayIndex = index;
                    }
                }
            }
        }


        /// <summary>
        /// shift the positions betwwen source and the target index
        /// </summary>
        /// <param name="sourceIndex"></param>
        /// <param name="targetIndex"></param>
        public void ShiftRecordListOrder(int sourceIndex, int targetIndex)
        {
            // Both indices must be positions inside the grid; otherwise nothing changes. After
            // validation, the rows between source and target shift by one toward the gap, and the
            // source row takes targetIndex. Example: A0, B1, C2, D3 with source 3 and target 1
            // gives B2, C3, D1, so the order becomes A, D, B, C.
            if (sourceIndex < 0 || sourceIndex >= DatagridRecordList.Count
               || targetIndex < 0 || targetIndex >= DatagridRecordList.Count)
                return;

            ValidateRecordListOrder();

            if (sourceIndex > targetIndex)
            {
                for (int index = targetIndex; index < sourceIndex; index++)
                {
                    DatagridRecordList[index].DisplayIndex = DatagridRecordList[index].DisplayIndex + 1;
                    DatagridRecordList[index].LastModifyTime = DateTime.UtcNow;
                }
                DatagridRecordList[sourceIndex].DisplayIndex = targetIndex;
                DatagridRecordList[sourceIndex].LastModifyTime = DateTime.UtcNow;

            }
            else
            {
                // Moving down decrements the rows after the source up to and including the target.
                // Example: A0, B1, C2 with source 0 and target 2 gives B0, C1, A2, so the order
                // becomes B, C, A.
                for (int index = sourceIndex + 1; index < targetIndex + 1; index++)
                {
                    DatagridRecordList[index].DisplayIndex = DatagridRecordList[index].DisplayIndex - 1;
                    DatagridRecordList[index].LastModifyTime = DateTime.UtcNow;
                }
                DatagridRecordList[sourceIndex].DisplayIndex = targetIndex;
                DatagridRecordList[sourceIndex].LastModifyTime = DateTime.UtcNow;
            }

            // The collection is re-sorted and replaced through the setter before saving, so the
            // grid order matches the stored DisplayIndex values.
            DatagridRecordList = DatagridRecordList.OrderBy(r => r.DisplayIndex).ThenBy(r => r.CaptureDate).ToObservableCollection<DataLayer.Record>();

            Globals.SaveToDabase();
            Globals.ReCreateSummary = true;
            // Selects the row that now sits at targetIndex; in the first example above, that row
            // is D.
            CurrentRecord = DatagridRecordList[targetIndex];
        }


        private ICommand _selectTabCommand;
        public ICommand SelectTabCommand
        {
            get
            {
                return _selectTabCommand ?? (_selectTabCommand = new RelayCommand(param => this.SelectTab(param), param => this.CanSelectTab()));
            }
        }

        private void SelectTab(object param)
        {
        }

        private bool CanSelectTab()
        {
            return true;
        }


        private ICommand _closeTabCommand;
        public ICommand CloseTabCommand
        {
            get
            {
                return _closeTabCommand ?? (_closeTabCommand = new RelayCommand(param => this.CloseTab(param), param => this.CanCloseTab()));
            }
        }

        private void CloseTab(object param)
        {
        }

        private bool CanCloseTab()
        {
            return true;
        }


        private ICommand _deleteNoteCommand;

        public ICommand DeleteNoteCommand
        {
            get
            {
                return _deleteNoteCommand ?? (_deleteNoteCommand = new RelayCommand(param => this.DeleteNote(), param => this.CanDeleteNote()));
            }

        }

        /// <summary>
        /// The command is enabled only while the note has text, so an already empty note cannot be
        /// deleted again.
        /// </summary>
        private bool CanDeleteNote()
        {
            if (string.IsNullOrEmpty(NoteContent))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Clearing NoteContent also clears CurrentRecord.Notes through the setter, and the shared
        /// context is then saved at once. A failed save is logged, and the change stays pending in
        /// the context.
        /// </summary>
        private void DeleteNote()
        {
            NoteContent = string.Empty;

            try
            {
                DataLayer.DataRepository.GetDatabasesContext().SaveChanges();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
        }


        private ICommand _saveNoteCommand;
        public ICommand SaveNoteCommand
        {
            get
            {
                return _saveNoteCommand ?? (_saveNoteCommand = new RelayCommand(param => this.SaveNote(), param => this.CanSaveNote()));
            }
        }

        /// <summary>
        /// Time stamping writes through NoteContent twice, so the stamp also lands in
        /// CurrentRecord.Notes. LastModifyTime is then set in UTC, and SaveChanges writes every
        /// pending change in the shared context, not only the note.
        /// </summary>
        private void SaveNote()
        {
            if (IsTimeStamped)
            {
                NoteContent += "\r\n";
                NoteContent = NoteContent + " --- " + DateTime.Now.ToString("MM/dd/yyyy HH:mm");
            }

            try
            {
                CurrentRecord.LastModifyTime = DateTime.UtcNow;
                DataLayer.DataRepository.GetDatabasesContext().SaveChanges();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }

        }

        /// <summary>
        /// The command is enabled only when a record is selected and its entity is in the Modified
        /// state. Any unsaved property change, such as a new rating, therefore enables saving, not
        /// only a note edit.
        /// </summary>
        private bool CanSaveNote()
        {
            if (_currentRecord == null)
                return false;
            else if (_currentRecord.EntityState == System.Data.EntityState.Modified)
                return true;
            return false;
        }




        #region Datagrid Records Context Menu Related

        private ICommand _recordListContextDeleteCommand;
        /// <summary>
        /// context menu delete function
        /// </summary>
        public ICommand RecordListContextDeleteCommand
        {
            get
            {
                return _recordListContextDeleteCommand ?? (_recordListContextDeleteCommand = new RelayCommand(param => this.ContextDelete(param), param => this.CanContextDelete(param)));
            }
        }

        /// <summary>
        /// param is expected to be a non-empty ObservableCollection&lt;object&gt; whose first item
        /// is a Record; only that first item is used. The user confirms the deletion by record
        /// name, and any answer other than Yes cancels before RecordManager deletes the record.
        /// </summary>
        private void ContextDelete(object param)
        {
            if (param != null)
            {
                ObservableCollection<object> ls = param as ObservableCollection<object>;
                DataLayer.Record record = (DataLayer.Record)ls.First();
                    if(UIControls.MessageWindow.ShowMessage( LocalResources.RecordViewRes.DeleteRecordCaption,
                        LocalResources.SectionTabItemViewRes.DeleteRecordConfirmMsg + record.RecordName + "'?",
                        System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) !=
                        System.Windows.MessageBoxResult.Yes)
                    return;

                myRecordManager.DeleteRecord(record);
            }
        }

        private bool CanContextDelete(object param)
        {
            return true;
        }


        private ICommand _recordListContextMoveTabCommand;
        /// <summary>
        /// context menu move to function
        /// </summary>
        public ICommand RecordListContextMoveTabCommand
        {
            get
            {
                return _recordListContextMoveTabCommand ?? (_recordListContextMoveTabCommand = new RelayCommand(param => this.MoveTab(param), param => this.CanMoveTab(param)));
            }
        }

        private void MoveTab(object param)
        {

        }

        private bool CanMoveTab(object param)
        {
            return true;
        }

        private ICommand _recordListContextMoveCollectionCommand;
        /// <summary>
        /// context menu move to collection function
        /// </summary>
        public ICommand RecordListContextMoveCollectionCommand
        {
            get
            {
                return _recordListContextMoveCollectionCommand ?? (_recordListContextMoveCollectionCommand = new RelayCommand(param => this.MoveCollection(param), param => this.CantMoveCollection(param)));
            }
        }

        /// <summary>
        /// Shows the project dialog in move mode and waits for it to close. The destination tab ID
        /// is then read from the dialog's OpenProjectDialogModel, and if the dialog returned OK with a
        /// section, the record is moved through a new RecordManager. The source tab ID is read
        /// before the move, so the final reload refreshes the tab the record left.
        /// </summary>
        private void MoveCollection(object param)
        {
            if (param != null)
            {
                Mouse.OverrideCursor = Cursors.Wait;
                ObservableCollection<object> ls = param as ObservableCollection<object>;
                DataLayer.Record record = (DataLayer.Record)ls.First();

                CollectSearch.GUI.Dialogs.OpenProjectDialog openProjectDlg = new Dialogs.OpenProjectDialog(Dialogs.OpenProjectDialog.OpenPageType.MOVE_RECORD);
                openProjectDlg.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                openProjectDlg.ShowDialog();

                int tabId = record.Tab.TabID;
                int destinTabId = (openProjectDlg.DataContext as OpenProjectDialogModel).CurrentRecordTabID;
                if (openProjectDlg.DialogResult != true || destinTabId == 0)
                {
                    Mouse.OverrideCursor = null;
                    return;
                }
                RecordManager recordManager = new RecordManager();
                recordManager.MoveRecordProject(record, destinTabId);

                DataLayer.Tab tab = DataLayer.DataRepository.GetDatabasesContext().Tabs.FirstOrDefault(x => x.TabID == destinTabId);
                Mouse.OverrideCursor = null;
                if (tab == null)
                    return;

                // When IsOpenRecord is set, the destination project is loaded and a message asks
                // for the moved record to be selected by its ID. Otherwise only the source tab's
                // grid is reloaded.
                if ((openProjectDlg.DataContext as OpenProjectDialogModel).IsOpenRecord)
                {
                    MainMessenger.NotifyColleagues("Nav Mgr load project step 1", tab.Project);
                    ProjectBasedMessenger.NotifyColleagues("Summary Navigating make Tab Switch for New Record with ID",
                        record.RecordID);
                }
                else
                {
                    ReloadRecordList(tabId);
                }
            }
        }

        private bool CantMoveCollection(object param)
        {
            return true;
        }

        #endregion

        #endregion

        #region Messenger related

        static Messenger TabItemMessenger = new Messenger();

  
        #endregion

        #region INotify Interface Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion






    }
}
