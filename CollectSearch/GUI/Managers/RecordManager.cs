/*
 * Creates, deletes and saves Record entities through the shared context from DataRepository, then
 * announces each change on MainMessenger. GetInstance returns a WebRecordManager for records of
 * type "Web Image" or "Web Page" and a plain RecordManager for any other type, and DeleteRecord is
 * virtual. CreateRecord and DeleteRecord log a failed save and then rethrow it. UpdateRecord,
 * ChangeRecord and SaveUpdate only log the failure and still send their messages. CreateRecord and
 * DeleteRecord read Globals.SelectTab, so it must be set before either is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CollectSearch.GUI.Common;
using DataLayer;
using Utilities.Global;
using static CollectSearch.GUI.Common.Messengers;
using System.IO;

namespace CollectSearch.GUI.Managers
{
    class RecordManager
    {


        public static RecordManager GetInstance(Record record)
        {
            if (record.RecordType == "Web Image" || record.RecordType == "Web Page")
            {
                return new WebRecordManager();
            }
            return new RecordManager();
        }

        public void CreateRecord(Record newRecord)
        {
            // The new id is one more than the highest RecordID. With no records, FirstOrDefault
            // gives 0, so the first record gets 1.
            int maxRecordID = DataRepository.GetDatabasesContext().Records.OrderByDescending(r => r.RecordID).Select(r => r.RecordID).FirstOrDefault();
            newRecord.RecordID = maxRecordID + 1;

            Tab tab = null;
            // The record is linked to the Tab entity from this context whose TabID matches
            // Globals.SelectTab. If there is no match, it throws before anything is added.
            List<Tab> temp = DataRepository.GetDatabasesContext().Tabs.Where(t => t.TabID == Globals.SelectTab.TabID).ToList();
            if (temp == null || temp.Count == 0)
            {
                throw new Exception("Current selected tab is invalide");
            }
                
            tab = temp.First();
            newRecord.Tab = tab;

            try
            {

                DataRepository.GetDatabasesContext().AddToRecords(newRecord);
                // Set after AddToRecords but before SaveChanges, so the time is written together
                // with the insert.
                newRecord.LastModifyTime = DateTime.UtcNow;
                DataRepository.GetDatabasesContext().SaveChanges();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
                throw;
            }
            MainMessenger.NotifyColleagues("A Record has been updated", newRecord);
        }


        public virtual Record DeleteRecord(Record deleteRecord)
        {
            Record currentOpenRecord = null;
            try
            {
                // Picks another record of the selected tab to return as the one to show after the
                // delete. First throws when there is none, which is caught and gives null.
                currentOpenRecord = DataRepository.GetDatabasesContext()
                .Records.Where(r => r.Tab.TabID == Globals.SelectTab.TabID && r.RecordID != deleteRecord.RecordID).First();
            }
            catch (Exception)
            {
                currentOpenRecord = null;
            }
            DataRepository.GetDatabasesContext().DeleteObject(deleteRecord);
            try
            {
                DataRepository.GetDatabasesContext().SaveChanges(true);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
                throw;
            }
            MainMessenger.NotifyColleagues("A Record has been updated", deleteRecord);
            //delete all the related files
            string recordPath = Globals.GetRecordPath(deleteRecord);
            // The record's path without its extension, for example "...\Projects\a.html" gives
            // "...\Projects\a".
            string folderpath = Path.GetDirectoryName(recordPath) + "\\" + Path.GetFileNameWithoutExtension(recordPath);
            //delete the record's folder with its contents.
            if (Directory.Exists(folderpath) && deleteRecord.RecordType!="HyperLink" && !folderpath.EndsWith("CollectSearch\\Projects"))
            {
                Directory.Delete(folderpath, true);
            }

            //clear all other files which has SAME NAME (Not extension).
            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(recordPath));
            // Matches every file in the record's directory with the same base name as FileName,
            // whatever its extension.
            FileInfo[] sameNameFiles = dir.GetFiles(Path.GetFileNameWithoutExtension(deleteRecord.FileName) + ".*");
            foreach (FileInfo file in sameNameFiles)
            {
                try
                {
                    file.Delete();
                }
                catch
                {
                    // A file that cannot be deleted is added through CleanFiles to deleteFiles.xml
                    // under the root path stored in the application Properties.
                    string delFilePath = (Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + @"\deleteFiles.xml";
                    Utilities.CleanFiles.GetInstance().AddToDeleteList(delFilePath, file.FullName, Utilities.CleanFiles.DeleteType.Xml);
                }
            }

            return currentOpenRecord;
        }




        public void DeleteRecord2(Record record)
        {
            DeleteRecord(record);
        }

        public void UpdateRecord(Record myRecord)
        {
            // Globals.OpenRecord is set before saving. A failed save is only logged, and the
            // record message is still sent.
            Globals.OpenRecord = myRecord;
            try
            {
                DataRepository.GetDatabasesContext().SaveChanges(true);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
            MainMessenger.NotifyColleagues("A Record has been updated", myRecord);
        }

        /// <summary>
        /// Unlike UpdateRecord, this sends a general database message and a summary reload request
        /// instead of a message carrying the record.
        /// </summary>
        public void ChangeRecord(Record myRecord)
        {
            Globals.OpenRecord = myRecord;
            try
            {
                DataRepository.GetDatabasesContext().SaveChanges(true);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
            MainMessenger.NotifyColleagues("Database has been updated");

            MainMessenger.NotifyColleagues("Sub Tab Summary Page ReLoad Request");
        }

        public void SaveUpdate()
        {
            try
            {
                DataRepository.GetDatabasesContext().SaveChanges(true);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
            MainMessenger.NotifyColleagues("Database has been updated");
        }
    }
}
