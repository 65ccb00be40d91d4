/*
 * Builds a list of every record in the open project, ordered by tab ID, for a summary page, and
 * passes the user's record selection on to navigation. The constructor registers each messenger
 * handler only when MainMessenger.HasRegister reports nothing for that token, then loads the
 * records. Database, project, record and tab update messages only set a dirty flag. Records are
 * queried again only when a page-reload message arrives while that flag is set. A property
 * observer sends CurrentRecord changes to RecordSelectChanged, which ignores the first change and
 * then publishes the selected record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CollectSearch.GUI.Common;
using MvvmFoundation.Wpf;
using DataLayer;
using static CollectSearch.GUI.Common.Messengers;

namespace CollectSearch.GUI.ViewModels.SubTabItemViewModels
{
    class SummaryViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the observer that sends each CurrentRecord change to RecordSelectChanged.
        /// </summary>
        private PropertyObserver<SummaryViewModel> _selfObserver;
        /// <summary>
        /// Dirty flag set by the four update handlers and cleared by SummaryReload, so several
        /// updates between reloads cost a single query.
        /// </summary>
        private bool _dbChanged;
        private ObservableCollection<ViewRecord> _recordList;
        private DisplayRecord _currentRecord;
        private bool _hasNote;
      

        public SummaryViewModel()
        {
            _hasNote = true;
            // Makes RecordSelectChanged drop the first CurrentRecord change after construction
            // instead of sending a navigation message for it.
            IsApplicationStartup = true;
            
            // If a handler is already registered for a token, this instance adds none, and its own
            // handler never runs for that message.
            if (!MainMessenger.HasRegister(PageMessageTokens.SubTabSummaryPageReLoad))
            {
                MainMessenger.Register(PageMessageTokens.SubTabSummaryPageReLoad, SummaryReload);
            }

            if (!MainMessenger.HasRegister(UiDatabaseTokens.DatabaseUpdated))
            {
                MainMessenger.Register(UiDatabaseTokens.DatabaseUpdated, SetDbChanged);
            }

            if (!MainMessenger.HasRegister(UiProjectTokens.PorjectUpdated))
            {
                MainMessenger.Register<Project>(UiProjectTokens.PorjectUpdated, DbProjectChanged);
            }

            if (!MainMessenger.HasRegister(UiProjectTokens.RecordUpdated))
            {
                MainMessenger.Register<Record>(UiProjectTokens.RecordUpdated, DbRecordChanged);
            }

            if (!MainMessenger.HasRegister(UiProjectTokens.TabUpdated))
            {
                MainMessenger.Register<Tab>(UiProjectTokens.TabUpdated, DbTabChanged);
            }

            _selfObserver = new PropertyObserver<SummaryViewModel>(this).RegisterHandler(self => self.CurrentRecord,
                                                                                         RecordSelectChanged);

            // With no open project, RecordList stays null until a reload finds one.
            Project myProject = Globals.OpenProject;
            if (myProject != null)
            {

                try
                {
                    // Joins records to tabs on TabID and keeps those whose tab belongs to the open
                    // project. ToList runs the query here, so database errors are caught below.
                    List<Record> records = (from r in DataRepository.GetDatabasesContext().Records
                                            join t in DataRepository.GetDatabasesContext().Tabs on r.Tab.TabID equals
                                                t.TabID
                                            where t.Project.ProjectID == myProject.ProjectID
                                            orderby t.TabID
                                            select r).ToList();

                    List<ViewRecord> vrecords = new List<ViewRecord>();
                    foreach (Record record in records)
                    {
                        // Loads the tab for each record so that ViewRecord can read
                        // record.Tab.TabName.
                        record.TabReference.Load();
                        vrecords.Add(new ViewRecord(record));
                    }


                    // Replaces the whole collection and raises RecordList, so bindings pick up the
                    // new instance.
                    RecordList = vrecords.ToObservableCollection();
                }
                catch (Exception ex)
                {
                    Utilities.Global.Global.Logger.Error("Error loading summary records", ex);
                    // A failed load clears the list rather than keeping stale rows.
                    RecordList = null;
                }
            }   
        }

        private bool IsApplicationStartup { get; set; }

        public ObservableCollection<ViewRecord> RecordList
        {
            get
            {
                return _recordList;
            }
            set
            {
                _recordList = value;
                RaisePropertyChanged("RecordList");
            }
        }

        public DisplayRecord CurrentRecord
        {
            get
            {
                return _currentRecord;
            }
            set
            {
                _currentRecord = value;
                RaisePropertyChanged("CurrentRecord");
            }
        }

        public bool HasNote
        {
            get { return _hasNote; }
            set
            {
                _hasNote = value;
                RaisePropertyChanged("HasNote");
            }
        }

        /// <summary>
        /// After the startup skip, a null selection publishes nothing. Any other selection is sent
        /// with IsSoftNavigating set only for the duration of the notify call.
        /// </summary>
        void RecordSelectChanged(SummaryViewModel vm)
        {
            if (IsApplicationStartup)
            {
                IsApplicationStartup = false;
                return;
            }
            if (CurrentRecord == null) return;
            
            Globals.IsSoftNavigating = true;

            ProjectBasedMessenger.NotifyColleagues("Nav Mgr Selected Record Changed", CurrentRecord.MyRecord);
            Globals.IsSoftNavigating = false;

        }

        /// <summary>
        /// Example: DatabaseUpdated arrives twice and then a reload message arrives, which runs one
        /// query. A second reload with no new update message does nothing.
        /// </summary>
        void SummaryReload()
        {
            if (_dbChanged)
            {
                Project myProject = Globals.OpenProject;
                if (myProject != null)
                {
                    try
                    {
                        List<Record> records = (from r in DataRepository.GetDatabasesContext().Records
                                                join t in DataRepository.GetDatabasesContext().Tabs on r.Tab.TabID equals
                                                    t.TabID
                                                where t.Project.ProjectID == myProject.ProjectID
                                                orderby t.TabID
                                                select r).ToList<Record>();

                        List<ViewRecord> vrecords = new List<ViewRecord>();
                        foreach (Record record in records)
                        {
                            record.TabReference.Load();
                            vrecords.Add(new ViewRecord(record));
                        }

                        RecordList = vrecords.ToObservableCollection();
                    }
                    catch (Exception ex)
                    {
                        Utilities.Global.Global.Logger.Error("Error reloading summary records", ex);
                        RecordList = null;
                    }
                }
            }
            // Cleared even when no project is open or the query failed, so a reload retries only
            // after another update message.
            _dbChanged = false;
        }

        void SetDbChanged()
        {
            _dbChanged = true;
        }

        /// <summary>
        /// The payload is ignored. Any project, record or tab update marks the list dirty in the
        /// same way.
        /// </summary>
        void DbProjectChanged(Project project)
        {
            _dbChanged = true;
        }

        void DbRecordChanged(Record record)
        {
            _dbChanged = true;
        }

        void DbTabChanged(Tab tab)
        {
            _dbChanged = true;
        }

    }
}
