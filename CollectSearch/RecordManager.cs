/*
 * Keeps a record's database row, its files on disk and the open views in step when the record is
 * deleted, moved or exported. The methods that touch files find them through
 * Globals.GetRecordPath: the record's main file, a same-named content folder beside it, every
 * entry named "<name>.*" and a "<name>.txt" file. Database work goes through the one context
 * DataRepository.GetDatabasesContext returns. Views learn of changes only through
 * ProjectBasedMessenger messages sent after the work. Files that cannot be deleted or moved are
 * queued in CleanFiles' delete list under the application root path, so a later CleanSpace run can
 * retry them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using CaptureUtils;
using System.Diagnostics;
using Ionic.Zip;
using Utilities.Global;
using System.Threading;
using System.Windows.Threading;
using DataLayer;

using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.ViewModels;
using Smith.WPF.HtmlEditor;
using mshtml;
using SHDocVw;
using System.Web;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Data;
using System.Data.SqlClient;
using System.Data.Objects;
using Microsoft.Win32;
using System.Net.NetworkInformation;

using Utilities;


namespace CollectSearch
{
    class RecordManager
    {
        public RecordManager()
        {
        }

        /// <summary>
        /// Returns true for any non-null record; nothing about the record's state is checked.
        /// </summary>
        public bool CanDelete(Record record)
        {
            if (record != null) return true;
            else return false;
        }

        /// <summary>
        /// Deletes the record from the database, removes its files, then asks views to reload the
        /// tab and show the first record still in it. A failed save is only logged, and the file
        /// cleanup still runs afterwards.
        /// </summary>
        public void DeleteRecord(Record record)
        {            
            // A record whose Tab is not loaded gets it by loading the open project's tabs into the
            // context, so that record.Tab.TabID can be read below.
            if (record.Tab == null)
            {
                Globals.OpenProject.Tabs.Load();
            }
            // Read before DeleteObject so the tab id is still at hand for the query and the
            // messages once the record is gone.
            int tabId = record.Tab.TabID;          

            DataRepository.GetDatabasesContext().DeleteObject(record);
            try
            {
                DataRepository.GetDatabasesContext().SaveChanges(true);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }

            Record existRecord = null;
            try
            {
                // Picks the record to show next: the lowest DisplayIndex left in the same tab,
                // with ties broken by the earliest CaptureDate. First throws when the tab is now
                // empty, and the catch turns that into null, so no load message is sent.
                existRecord = DataRepository.GetDatabasesContext().Records.Where(x => x.Tab.TabID == tabId).OrderBy(x => x.DisplayIndex).ThenBy(x => x.CaptureDate).First();
            }
            catch
            {
                existRecord = null;
            }
            // Marks the summary for rebuilding, as the set of records has changed.
            Globals.ReCreateSummary = true;

            string FilePath = Globals.GetRecordPath(record);           
            // For example, FilePath "C:\Proj\Tab\rec.html" gives "C:\Proj\Tab\rec", the folder
            // that holds the record's extra content.
            string directorypath = Path.GetDirectoryName(FilePath) + "\\" + Path.GetFileNameWithoutExtension(FilePath);
            try
            {
                // HyperLink records never lose this folder here, and the EndsWith check keeps the
                // recursive delete away from any path ending in CollectSearch\Projects.
                if (Directory.Exists(directorypath) && record.RecordType != "HyperLink" && (!directorypath.EndsWith("CollectSearch\\Projects")))
                {
                    Directory.Delete(directorypath, true);
                }

                DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(FilePath));
                // The pattern matches files that share the record's base name: FileName "rec.html"
                // gives "rec.*", which covers files such as rec.html and rec.txt.
                FileInfo[] fileList = dir.GetFiles(Path.GetFileNameWithoutExtension(record.FileName) + ".*");
                for (int i = 0; i < fileList.Length; i++)
                {
                    try
                    {
                        fileList[i].Delete();
                    }
                    catch (Exception ex)
                    {
                        // A file that cannot be deleted now, for example because it is in use, is
                        // written to the delete list so that CleanSpace can try again later.
                        string path = (Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\deleteFiles.xml";
                        CleanFiles.GetInstance().AddToDeleteList(path, fileList[i].FullName, CleanFiles.DeleteType.FILE);
                    }
                }
                // The same pattern applied to folders, such as "rec.files", each deleted with its
                // contents.
                DirectoryInfo[] folderList = dir.GetDirectories(Path.GetFileNameWithoutExtension(record.FileName) + ".*");
                for (int i = 0; i < folderList.Length; i++)
                {
                    try
                    {
                        folderList[i].Delete(true);
                    }
                    catch (Exception ex)
                    {
                        string path = (Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\deleteFiles.xml";
                        CleanFiles.GetInstance().AddToDeleteList(path, folderList[i].FullName, CleanFiles.DeleteType.FILE);
                    }
                }
                // Built from the record path rather than FileName, so it names the .txt beside the
                // main file; the wildcard pass above may already have removed it, hence the Exists
                // check.
                string txtFile = Path.GetDirectoryName(FilePath) + "\\" + Path.GetFileNameWithoutExtension(FilePath) + ".txt";               
                if (File.Exists(txtFile))
                {
                    try
                    {
                        File.Delete(txtFile);
                    }
                    catch
                    {
                        string path = (Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\deleteFiles.txt";
                        CleanFiles.GetInstance().AddToDeleteList(path, txtFile, CleanFiles.DeleteType.FILE);
                    }
                }
            }
            catch (Exception ex)
            {
            }

            ProjectBasedMessenger.NotifyColleagues("Tab item Reload Record List", tabId);
            // Follow-up messages are skipped when no record remains in the tab, or when the
            // current thread's state is Background. A HyperLink record refreshes the tab's link
            // list; any other record is loaded into its sub tab item.
            if (existRecord != null && Thread.CurrentThread.ThreadState != System.Threading.ThreadState.Background)
            {
                if (existRecord.RecordType == "HyperLink")
                {
                    ProjectBasedMessenger.NotifyColleagues("Tab item Refresh Link List", existRecord.Tab.TabID);
                }
                else
                {
                    ProjectBasedMessenger.NotifyColleagues("Request Sub TabItem to load the record", existRecord);
                }
            }
        }


        /// <summary>
        /// Does only the file part of DeleteRecord, with the same content folder, wildcard and .txt
        /// removal, and neither touches the database nor sends messages. Unlike DeleteRecord, it
        /// does not remove folders that match the wildcard.
        /// </summary>
        public void DeleteRecordFiles(Record record)
        {
            Globals.ReCreateSummary = true;

            string FilePath = Globals.GetRecordPath(record);
            string directorypath = Path.GetDirectoryName(FilePath) + "\\" + Path.GetFileNameWithoutExtension(FilePath);
            try
            {
                if (Directory.Exists(directorypath) && record.RecordType != "HyperLink" && (!directorypath.EndsWith("CollectSearch\\Projects")))
                {
                    Directory.Delete(directorypath, true);
                }

                DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(FilePath));
                FileInfo[] fileList = dir.GetFiles(Path.GetFileNameWithoutExtension(record.FileName) + ".*");
                for (int i = 0; i < fileList.Length; i++)
                {
                    try
                    {
                        fileList[i].Delete();
                    }
                    catch (Exception ex)
                    {
                        string path = (Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\deleteFiles.xml";
                        CleanFiles.GetInstance().AddToDeleteList(path, fileList[i].FullName, CleanFiles.DeleteType.FILE);
                    }
                }
                string txtFile = Path.GetDirectoryName(FilePath) + "\\" + Path.GetFileNameWithoutExtension(FilePath) + ".txt";              
                if (File.Exists(txtFile))
                {
                    try
                    {
                        File.Delete(txtFile);
                    }
                    catch
                    {
                        string path = (Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\deleteFiles.txt";
                        CleanFiles.GetInstance().AddToDeleteList(path, txtFile, CleanFiles.DeleteType.FILE);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Saves whatever changes are pending in the shared context, so callers change the entities
        /// first. A failed save is logged and not rethrown, so callers get no sign of it.
        /// </summary>
        public void UpdateRecord()
        {
            try
            {
                DataRepository.GetDatabasesContext().SaveChanges(true);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
        }

        /// <summary>
        /// Touches neither the database nor any files: it marks the summary for rebuilding and asks
        /// both tabs to reload their record lists, the source tab first.
        /// </summary>
        public void MoveRecordTab(Globals.RecordMoveTabs tabIds)
        {
            Globals.ReCreateSummary = true;

            int sourceTabId = tabIds.SourceTabId;
            int destinTabId = tabIds.DestinTabId;

            CollectSearch.GUI.Common.Messengers.ProjectBasedMessenger.NotifyColleagues(
                            "Tab item Reload Record List", sourceTabId);
            CollectSearch.GUI.Common.Messengers.ProjectBasedMessenger.NotifyColleagues(
                            "Tab item Reload Record List", destinTabId);
        }

        /// <summary>
        /// Moves a record into tab newTabId, which may belong to another project. It reassigns the
        /// tab, places the record last, moves its files into the destination project's folders, and
        /// then saves.
        /// </summary>
        public void MoveRecordProject(Record oldRecord, int newTabId)
        {
            Globals.ReCreateSummary = true;

            int oldRecordId = oldRecord.RecordID;           

            IxderaLocalDatabaseEntities dbContext = DataRepository.GetDatabasesContext();
            // The record is looked up again by id in the shared context, so the changes below land
            // on the entity that SaveChanges writes.
            Record curRecord = dbContext.Records.FirstOrDefault(x => x.RecordID == oldRecordId);
            int oldTabId = curRecord.Tab.TabID;

            Tab destTab = dbContext.Tabs.First(x => x.TabID == newTabId);
            
            if (destTab == null)
            {
                return;
            }

            // Counted before the record joins the tab, so the record becomes the last entry: with
            // three records already in the tab, it gets DisplayIndex 3.
            int nCount = (from r in dbContext.Records where r.Tab.TabID == newTabId select r).Count();
            
            curRecord.Tab = destTab;
            curRecord.DisplayIndex = nCount;
            curRecord.LastModifyTime = DateTime.UtcNow;            
            
            string newFileName = null, srcFileName = null;

            // Loads the destination tab's project if needed, since the moved paths are built from
            // destTab.Project.
            if (!destTab.ProjectReference.IsLoaded) destTab.ProjectReference.Load();                     

            string curPath = Globals.GetRecordPath(curRecord);
            string movedPath = Globals.GetMovedRecordPath(destTab.Project, curRecord);
            // The target base name, kept so that file and folder names can be rewritten if the
            // target is renamed below.
            srcFileName = System.IO.Path.GetFileNameWithoutExtension(movedPath);
            
            {
                string filePath = Path.GetDirectoryName(curPath) + "\\" + Path.GetFileNameWithoutExtension(curPath);
                string errorPath = (Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\deleteFiles.xml";

                try
                {
                    if (File.Exists(curPath))
                    {
                        if (File.Exists(movedPath))
                        {
                            // A name that is taken gets "2" appended until it is free: "rec.html"
                            // becomes "rec2.html", then "rec22.html". newFileName keeps the final
                            // base name.
                            while (File.Exists(movedPath))
                                movedPath = Path.GetDirectoryName(movedPath) + "\\" + Path.GetFileNameWithoutExtension(movedPath) + "2" + Path.GetExtension(movedPath);
                            newFileName = Path.GetFileNameWithoutExtension(movedPath);
                            File.Move(curPath, movedPath);
                        }
                        else
                        {
                            File.Move(curPath, movedPath);
                        }
                    }
                }
                catch
                {
                    // When the move fails, the file is copied instead and the original is queued
                    // for later deletion.
                    File.Copy(curPath, movedPath);
                    CleanFiles.GetInstance().AddToDeleteList(errorPath, curPath, CleanFiles.DeleteType.FILE);
                }

                //move the array files.                
                string movedFolderPath = Globals.GetMovedRecordFolder(destTab.Project, curRecord);
                DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(filePath));
                // Each file named "<base>.*" is moved from the old folder. Destinations join
                // movedFolderPath and the file name with no separator, so that folder path must
                // carry its own trailing separator.
                FileInfo[] fileList = dir.GetFiles(Path.GetFileNameWithoutExtension(curRecord.FileName) + ".*");
                
                for (int i = 0; i < fileList.Length; i++)
                {
                    string destFile = movedFolderPath + Path.GetFileName(fileList[i].FullName);
                    // When the main file was renamed, the same rename is applied to its
                    // companions, so "rec.txt" becomes "rec2.txt". Replace acts on the whole
                    // destination path, not only the name.
                    if (newFileName != null)
                        destFile = destFile.Replace(srcFileName, newFileName);
                    
                    try
                    {
                        File.Move(fileList[i].FullName, destFile);
                    }
                    catch
                    {
                        // The copy overwrites any existing file, and the source is then queued for
                        // CleanSpace.
                        File.Copy(fileList[i].FullName, destFile, true);
                        CleanFiles.GetInstance().AddToDeleteList(errorPath, fileList[i].FullName, CleanFiles.DeleteType.FILE);
                    }
                }
                                
                // Folders named "<base>.*" get the same rename. A failed move is copied with
                // Global.copyDirectory, and the source is queued.
                DirectoryInfo[] folderList = dir.GetDirectories(Path.GetFileNameWithoutExtension(curRecord.FileName) + ".*");
                for (int i = 0; i < folderList.Length; i++)
                {
                    string destFolder = movedFolderPath + Path.GetFileName(folderList[i].FullName);
                    if (newFileName != null)
                        destFolder = destFolder.Replace(srcFileName, newFileName);
                    
                    try
                    {
                        Directory.Move(folderList[i].FullName, destFolder);
                    }
                    catch (Exception ex)
                    {                        
                        Global.copyDirectory(folderList[i].FullName, destFolder);
                        CleanFiles.GetInstance().AddToDeleteList(errorPath, folderList[i].FullName, CleanFiles.DeleteType.FILE);
                    }
                }                
                // The record's content folder moves last and keeps its original name, because the
                // rename applied to files is not applied here.
                String destPath = Globals.GetMovedRecordFolder(destTab.Project, curRecord) + Path.GetFileName(filePath);
                try
                {
                    if (Directory.Exists(filePath) && curRecord.RecordType != "HyperLink")
                    {
                        Directory.Move(filePath, destPath);
                    }
                }
                catch
                {
                    Global.copyDirectory(filePath, destPath);
                    CleanFiles.GetInstance().AddToDeleteList(errorPath, filePath, CleanFiles.DeleteType.FOLDER);
                }
            }                     

            // The old tab reloads its list, and a HyperLink record also refreshes the old tab's
            // link list; the destination tab gets no message here.
            CollectSearch.GUI.Common.Messengers.ProjectBasedMessenger.NotifyColleagues(
                "Tab item Reload Record List", oldTabId);

            if (curRecord.RecordType == "HyperLink")
            {
                CollectSearch.GUI.Common.Messengers.ProjectBasedMessenger.NotifyColleagues(
                    "Tab item Refresh Link List", oldTabId);
            }

            // FileName takes the final moved name, including any "2" suffix. It is set on
            // oldRecord, the instance the caller passed in.
            oldRecord.FileName = Path.GetFileName(movedPath);           
            oldRecord.LastModifyTime = DateTime.UtcNow;

            try
            {
                // One save writes the new tab, display index, times and file name; errors are only
                // logged.
                dbContext.SaveChanges();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
        }


        /// <summary>
        /// Adds a record's files to an open zip archive, under a folder chosen by record type.
        /// "Picture" goes to Picture\, while "Email" and "Web Mail" both go to Email\; a type not
        /// listed leaves zipPath null.
        /// </summary>
        public void AddRecordFilesToZip(Record record, ZipFile zipFile)
        {
            string FilePath = Globals.GetRecordPath(record);

            string zipPath = null;
            if (record.RecordType == "Web Page" || record.RecordType == "Web Image")
                zipPath = "Webpage\\";
            else if (record.RecordType == "Picture")
                zipPath = "Picture\\";
            else if (record.RecordType == "Citation")
                zipPath = "Citation\\";
            else if (record.RecordType == "Document")
                zipPath = "Document\\";
            else if (record.RecordType == "Email" || record.RecordType == "Web Mail")
                zipPath = "Email\\";
            else if (record.RecordType == "HyperLink" || record.RecordType == "Web Video")
                zipPath = "WebLink\\";
            else if (record.RecordType == "Media")
                zipPath = "Media\\";
            else if (record.RecordType == "Note")
                zipPath = "Note\\";
            
            string directorypath = Path.GetDirectoryName(FilePath) + "\\" + Path.GetFileNameWithoutExtension(FilePath);

            string folderName = null;
            // The content folder is zipped under zipPath plus its own name, such as Picture\rec.
            // HyperLink records skip this step, and a failed add is ignored.
            if (Directory.Exists(directorypath) && record.RecordType != "HyperLink")
            {
                try
                {
                    folderName = Path.GetFileName(directorypath);
                    zipFile.AddDirectory(directorypath, zipPath + folderName);
                }
                catch (System.Exception e)
                {
                }
            }

            DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(FilePath));
            string filePath = Path.GetFileNameWithoutExtension(record.FileName) + ".*";
            // HyperLink and Web Video file names carry a "_smallnals" or "_thumbnals" marker. The
            // pattern becomes the text before the marker plus "*", so every size matches:
            // "abc_thumbnals.jpg" gives "abc*". "_smallnals" is checked first.
            if (record.RecordType == "HyperLink" || record.RecordType == "Web Video")
            {
                string smallStr = "_smallnals";
                string midStr = "_thumbnals";
                int smallIndex = record.FileName.IndexOf(smallStr);
                int midIndex = record.FileName.IndexOf(midStr);
                if (smallIndex != -1)
                    filePath = Path.GetFileNameWithoutExtension(record.FileName.Substring(0, smallIndex)) + "*";
                else
                    filePath = Path.GetFileNameWithoutExtension(record.FileName.Substring(0, midIndex)) + "*";
            }
             
            FileInfo[] fileList = dir.GetFiles(filePath);            

            // Each matching file goes in flat under zipPath, and any file that fails to add is
            // skipped.
            for (int i = 0; i < fileList.Length; i++)
            {
                try
                {
                    zipFile.AddFile(fileList[i].FullName, zipPath);
                }
                catch
                {
                }
            }

            string txtFile = Path.GetDirectoryName(FilePath) + "\\" + Path.GetFileNameWithoutExtension(FilePath) + ".txt";
           
            if (File.Exists(txtFile))
            {
                // UpdateFile adds the .txt, or replaces an entry of the same name if the wildcard
                // pass already added it, whereas AddFile would fail on that duplicate.
                zipFile.UpdateFile(txtFile, zipPath);
            }
        }
    }
}
