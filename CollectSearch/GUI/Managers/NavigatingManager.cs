/*
 * Keeps a back/forward history of viewed records and sends each opened record to the viewer for
 * its type. A single shared instance subscribes SelectRecordFromTabList to the project messenger.
 * That handler first points the record info tab at the record, then stores its ID in the history
 * keyed by time of day (unless IsNavigating is set), and then picks the sub-tab message. GoBack
 * and GoForward locate Globals.OpenRecord in the history, step to a neighbouring entry, remember
 * its position in CurrentIndex and broadcast only the record ID, leaving the loading to listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static CollectSearch.GUI.Common.Messengers;
using DataLayer;
using CollectSearch.GUI.Common;
using Utilities;
using System.Diagnostics;
using Utilities.Global;
using CollectSearch.GUI.ViewModels;

namespace CollectSearch.GUI.Managers
{
    class NavigatingManager
    {
        /// <summary>
        /// Shared instance handed out by GetInstance and replaced by GetNewInstance.
        /// </summary>
        static NavigatingManager Instance = null;

        MainViewModel myMainModel = null;
        /// <summary>
        /// While true, loaded records are not added to the history, so replaying history does not
        /// add new entries.
        /// </summary>
        public bool IsNavigating = false;

        /// <summary>
        /// Position in NavigationHistory of the entry last reached by GoBack or GoForward; only
        /// those two methods move it.
        /// </summary>
        int CurrentIndex = 0;

        public static NavigatingManager GetInstance()
        {
            // Returns null until a project messenger exists. An emptied messenger registry means
            // this handler's subscription is gone, so it is restored and the history starts over
            // from index 0.
            if (ProjectBasedMessenger == null)
            {
                return null;
            }
            else
            {
                if (Instance == null)
                {
                    return (Instance = new NavigatingManager());
                }
                else
                {
                    if (ProjectBasedMessenger.RegistryCount() == 0)
                    {
                        Instance.RegisterMessage();
                        Instance.NavigationHistory.Clear();
                        Instance.CurrentIndex = 0;
                    }
                    return Instance;
                }
            }
        }

        public static NavigatingManager GetNewInstance()
        {
            // Always replaces the shared instance with one that has an empty history and its own
            // subscription.
            return (Instance = new NavigatingManager());
        }

        /// <summary>
        /// The TimeSpan Key is the time of day at which the record was opened.
        /// The value is the RecordID.
        /// </summary>
        public SortedList<TimeSpan, int> NavigationHistory = new SortedList<TimeSpan, int>(50);

        public NavigatingManager()
        {
            //First Time Setup
            RegisterMessage();
        }

        void RegisterMessage()
        {
            ProjectBasedMessenger.Register<Record>("Request Sub TabItem to load the record", this.SelectRecordFromTabList);
        }

        private void UpdateRecordTab(Record record)
        {
            // The info tab is selected before its content is sent.
            MainMessenger.NotifyColleagues("Request Project Tab Control to Select TabItem", PROJ_TAB_INDX.REC_INFO);
            MainMessenger.NotifyColleagues("Project Tab Control Record TabItem to Load Record Info", record);
        }

        //NOTE: the recordtype value also maps to sub-tabs
        private void DisplayRecord(Record record)
        {
            // The order of branches decides the viewer. A DOCUMENT record with one of the listed
            // extensions (.htm, .html, .pdf, .txt, .doc, .docx, .xls, .xlsx, .ppt, .pptx) fails
            // the document test and reaches the web branch. The web branch comes before the
            // picture branch, so a type equal to the WEBIMAGE string goes to the web viewer. A
            // type that matches no branch sends no message.
            if (record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.NOTE).ToLower())
            {
                ProjectBasedMessenger.NotifyColleagues("Tab item Selected New Note Record", record);
            }
            else if (record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.WEBLINK).ToLower() || record.RecordType.ToLower() == "hyperlink")
            {
                ProjectBasedMessenger.NotifyColleagues("Tab item Selected New Link Record", record);
            }
            else if ((record.RecordType.ToLower()) == StringEnum.stringValueOf(DocumentType.WEBVIDEO).ToLower() || record.RecordType.ToLower() == "web video")
            {
                ProjectBasedMessenger.NotifyColleagues("Tab item Selected New Video Link Record", record);
            }
            else if ((record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.DOCUMENT).ToLower())
                     && ((record.FileExtension.ToLower() != ".htm") && (record.FileExtension.ToLower() != ".html") && (record.FileExtension.ToLower() != ".pdf")
                         && (record.FileExtension.ToLower() != ".txt") && (record.FileExtension.ToLower() != ".doc") && (record.FileExtension.ToLower() != ".docx")
                         && (record.FileExtension.ToLower() != ".xls") && (record.FileExtension.ToLower() != ".xlsx") && (record.FileExtension.ToLower() != ".ppt") && (record.FileExtension.ToLower() != ".pptx")
                        )
                    )
            {
                ProjectBasedMessenger.NotifyColleagues("Tab item Selected New Document Record", record);
            }
            else if ((record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.WEBIMAGE).ToLower())
                     || (record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.WEBPAGE).ToLower()) 
                     || (record.RecordType.ToLower() == "web page")
                     || (record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.EMAIL).ToLower()) 
                     || (record.RecordType.ToLower() == "web mail")
                     || (record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.DOCUMENT).ToLower())
                    )
            {
                ProjectBasedMessenger.NotifyColleagues("Tab item Selected New Web Record", record);
            }
            else if (record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.PICTURE).ToLower() || record.RecordType.ToLower() == "web image")
            {
                ProjectBasedMessenger.NotifyColleagues("Tab item Selected New Picture Record", record);
            }
            else if ((record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.MEDIA).ToLower())) 
            {
                ProjectBasedMessenger.NotifyColleagues("Tab item Selected New Media Record", record);
            }
            else if ((record.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.CITATION).ToLower()))
            {
                ProjectBasedMessenger.NotifyColleagues("Tab item Selected New Text Record", record);
            }
        }

        private void SelectRecordFromTabList(Record record)
        {
            // Null records are ignored; for others the info tab, the history and the viewer are
            // updated in that order.
            if (record == null)
                return;
            UpdateRecordTab(record);
            if (!IsNavigating)
            {
                try
                {
                    // SortedList.Add throws on a duplicate key, and two selections within the same
                    // clock tick produce one. The retry waits 50 ms and reads the time again; a
                    // second collision propagates.
                    NavigationHistory.Add(DateTime.Now.TimeOfDay, record.RecordID);
                }
                catch
                {
                    System.Threading.Thread.Sleep(50);
                    NavigationHistory.Add(DateTime.Now.TimeOfDay, record.RecordID);
                }
            }
            DisplayRecord(record);
        }

        private int GetPrevRecordFromHistory()
        {
            // Returns -1 when there is nothing to go back to; otherwise it returns the record ID
            // and moves CurrentIndex to that entry.
            int PrevRecord = -1;
            int KeyIndex = -1;

            if (Globals.OpenRecord == null)
                return -1;

            List<TimeSpan> tempList;
            // These are all the times at which the open record was viewed; with none there is
            // nothing to go back from.
            tempList = NavigationHistory.Where(x => (x.Value == Globals.OpenRecord.RecordID)).Select(x => x.Key).ToList();
            if (tempList.Count == 0)
                return -1;
            TimeSpan ToBeRemoved; 
            // Example with the record seen once: for the history A, B, C with C open, the search
            // finds the last key before C's key, which is B's key. The result is B at index 1.
            if (tempList.Count > 1)
            {
                // With repeated views, the position is trusted only if the entry at CurrentIndex
                // holds the open record. Otherwise the step goes back from the record's latest
                // view. Stepping back from CurrentIndex requires it to be above 0.
                if (NavigationHistory.Values[CurrentIndex] != Globals.OpenRecord.RecordID)
                    ToBeRemoved = NavigationHistory.LastOrDefault((x => (x.Key < tempList.Last()))).Key;
                else
                {
                    if (CurrentIndex > 0)
                        ToBeRemoved = NavigationHistory.Keys[CurrentIndex - 1];
                    else
                        return -1;
                }
            }
            else
                ToBeRemoved = NavigationHistory.LastOrDefault((x => (x.Key < tempList.First()))).Key; ;

                // When no earlier entry exists, LastOrDefault gives a default pair whose key is
                // TimeSpan.Zero. That key is normally absent, so the index is -1 and nothing
                // happens.
                KeyIndex = NavigationHistory.IndexOfKey(ToBeRemoved);
                if (KeyIndex == -1)
                    return -1;
                else
                {
                    PrevRecord = NavigationHistory.Values[KeyIndex];
                    CurrentIndex = KeyIndex;
                    return PrevRecord;
                }
        }

        private int GetNextRecordFromHistory()
        {
            // Mirror of GetPrevRecordFromHistory, and -1 again means there is no step.
            int NextRecord = -1;
            int KeyIndex = -1;

            if (Globals.OpenRecord == null)
                return -1;

            List<TimeSpan> tempList;
            tempList = NavigationHistory.Where(x => (x.Value == Globals.OpenRecord.RecordID)).Select(x => x.Key).ToList();
            if (tempList.Count == 0)
                return -1;
            TimeSpan ToBeRemoved;
            // Example with the record seen once: in A, B, C with B open, FirstOrDefault finds C's
            // key at index 2. With repeated views, the step goes forward only from CurrentIndex,
            // and only when that entry is the open record and is not the last one.
            if (tempList.Count > 1)
            {
                if (NavigationHistory.Values[CurrentIndex] != Globals.OpenRecord.RecordID)
                    return -1;
                else
                {
                    if (CurrentIndex < NavigationHistory.Count - 1)
                        ToBeRemoved = NavigationHistory.Keys[CurrentIndex + 1];
                    else
                        return -1;
                }
            }
            else
                ToBeRemoved = NavigationHistory.FirstOrDefault((x => (x.Key > tempList.First()))).Key; ;

            // If nothing follows, the default key TimeSpan.Zero normally gives index -1.
            KeyIndex = NavigationHistory.IndexOfKey(ToBeRemoved);
            if (KeyIndex == -1)
                return -1;
            else
            {
                NextRecord = NavigationHistory.Values[KeyIndex];
                CurrentIndex = KeyIndex;
                return NextRecord;
            }
        }

        /// <summary>
        /// This happens when Navigating the Summary Tab History
        /// </summary>
        public void GoBack()
        {
            // This only broadcasts the ID and does not touch IsNavigating itself.
            int PrevRecord = this.GetPrevRecordFromHistory();
            if (PrevRecord != -1)
            {
                ProjectBasedMessenger.NotifyColleagues("Summary Navigating make Tab Switch for New Record with ID", PrevRecord);
            }
        }

        public void GoForward()
        {
            int NextRecord = this.GetNextRecordFromHistory();
            if (NextRecord != -1)
            {
                ProjectBasedMessenger.NotifyColleagues("Summary Navigating make Tab Switch for New Record with ID", NextRecord);
            }
        }

        private void HandleProjectTabSwith(int tabIndex)
        {
            myMainModel.ProjectTabIndex = tabIndex;
        }

        private void AddNewTab(Tab newTab)
        {
            // TabManager holds no state, so a new instance per call is enough.
            TabManager mgr = new TabManager();
            mgr.CreateTab(newTab);
        }

        private void DeleteTab(Tab deleteTab)
        {
            TabManager mgr = new TabManager();
            mgr.DeleteTab(deleteTab);
        }

        private void DeleteRecord(Record myRecord)
        {
            if (myRecord == null)
                return;

            // A record with RecordID 0 and no FileName is ignored.
            if (myRecord.RecordID == 0 && myRecord.FileName == null)
            {
                return;
            }

            // The tab is saved and set back after deletion so that the follow-up message still
            // tells listeners which tab the record came from, even if deletion detaches the record
            // from it.
            Tab saveTab = myRecord.Tab;
            RecordManager myMgr = RecordManager.GetInstance(myRecord);
            myMgr.DeleteRecord(myRecord);
            myRecord.Tab = saveTab;
            MainMessenger.NotifyColleagues("Cont Tab Selected New Record after delete", myRecord);
        }

        private void SelectNewRecord(Record myRecord)
        {
            if (myRecord == null)
                return;

            // Same guard as DeleteRecord: a record with RecordID 0 and no FileName is ignored.
            if (myRecord.RecordID == 0 && myRecord.FileName == null)
            {
                return;
            }

            MainMessenger.NotifyColleagues("Cont Tab Selected New Record", myRecord);
        }

        private void UpdateRecord(Record myRecord)
        {
            if (myRecord == null)
                return;

            if (myRecord.RecordID == 0 && myRecord.FileName == null)
            {
                return;
            }

            // Same guard as above; the change is handed to RecordManager.ChangeRecord.
            RecordManager myMgr = new RecordManager();
            myMgr.ChangeRecord(myRecord);
        }
    }
}
