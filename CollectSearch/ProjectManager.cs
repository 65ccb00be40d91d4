/*
 * Creates and deletes collections (rows and folders) and moves them in and out as archives:
 * export, e-mail, import, download from the web site, upload and sync. Long jobs go through
 * ProcessProjectBackground: the work runs on a background worker behind the progress window and
 * its completion runs on the UI thread, which writes the rows and shows the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.ClientServices;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using Ionic.Zip;
using DataLayer;
using Utilities;
using Utilities.Global;
using UIControls;
using CollectSearch.Common;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.LocalResources;

namespace CollectSearch
{
    /// <summary>
    /// Every long job here is split into a work method that runs off the UI thread and a completion
    /// method that runs on it, and the caller pairs them through ProcessProjectBackground, for
    /// example ExportProject with ExportCompleted. The pair talks only through instance fields: the
    /// work sets _zipFile, _info, _extractFolder, _serverWins or _webSiteId, and the completion
    /// reads them, so both must run on the same instance and in that order. Import and download
    /// unpack into a temporary folder, then CreateProject adds the row, the folder is moved into
    /// place and ImportRows adds the sections and records. Upload first packs, then sends on
    /// UploadThread, and then UploadCompleted runs a second time. SyncProject calls itself again as
    /// its own background work.
    /// </summary>
    public class ProjectManager
    {
        /// <summary>
        /// Chooses the direction of SyncProject: LOCAL_WIN posts the local copy, SERVER_WIN
        /// replaces it with the web site's copy, and BOTH_WIN compares modification times to pick
        /// one of the two.
        /// </summary>
        public enum SyncTypes
        {
            LOCAL_WIN,
            SERVER_WIN,
            BOTH_WIN
        }

        /// <summary>
        /// The work delegate runs on the background worker and must not touch the UI; the
        /// completion delegate gets the exception the work threw, or null.
        /// </summary>
        public delegate void ProcessDownloadHandler();
        public delegate void ProcessCompleteHandler(Exception error);

        /// <summary>
        /// Set while an upload is being sent to the web site.
        /// </summary>
        public static Thread UploadThread;

        /// <summary>
        /// The collection that export, upload and sync act on; CreateProject replaces it with the
        /// new row, so the import steps after it use the new collection.
        /// </summary>
        private Project _project;
        /// <summary>
        /// The collection description returned by CollectionArchive.Unpack; while it is null,
        /// ShowImportError treats the file as invalid.
        /// </summary>
        private XElement _info;
        /// <summary>
        /// A temporary folder under RootPath\temp with a fresh GUID name; it is either moved into
        /// place as the collection folder or deleted when the import stops.
        /// </summary>
        private string _extractFolder;
        /// <summary>
        /// Set by the export, upload and sync work and read later by the completions, which attach
        /// it to the e-mail, show its path or report its size.
        /// </summary>
        private string _zipFile;
        /// <summary>
        /// Tells UploadCompleted whether it follows the packing or the sending; only the upload
        /// thread sets it.
        /// </summary>
        private bool _uploadSent;
        /// <summary>
        /// Written by the background run of SyncProject and read by SyncProjectCompleted to choose
        /// between the download handling and the upload handling.
        /// </summary>
        private bool _serverWins;
        /// <summary>
        /// The id parsed from the web site's reply on the background side; SetWebSiteId stores it
        /// in the row on the UI thread.
        /// </summary>
        private int _webSiteId;

        /// <summary>
        /// Input for DownloadProject: the archive URL and the local file it is saved to.
        /// </summary>
        public string downloadProjectUrl { get; set; }
        public string DownloadFileLocation { get; set; }
        /// <summary>
        /// Input for ImportProject: the chosen archive and the path it is copied to before
        /// unpacking.
        /// </summary>
        public string SourceFile { get; set; }
        public string ImportFile { get; set; }
        public SyncTypes SyncType { get; set; }

        public ProjectManager()
            : this(Globals.OpenProject)
        {
        }

        public ProjectManager(Project project)
        {
            _project = project;
        }

        #region Create / delete

        /// <summary>
        /// With isImport set it skips the default section, the folders and the opening, because
        /// AddImportedProject adds those from the archive after moving the unpacked folder into
        /// place.
        /// </summary>
        public void CreateProject(string type, int categoryId, string name, string description, List<string> tags, bool isImport)
        {
            IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
            // The id comes from the table's next id, and the folder name is made unique before the
            // row exists.
            Project project = Project.CreateProject(DataRepository.GetTableNextID(DataRepository.DbTableName.Project), name,
                GetNewProjectFolder(db, name), DateTime.Now);
            project.Description = description;
            project.AccessedTimeStamp = DateTime.Now;
            // Kept in UTC because SyncProject compares it with the web site's time, which is also
            // converted to universal time.
            project.LastModifyTime = DateTime.UtcNow;
            db.AddToProjects(project);
            // FirstOrDefault leaves Category null when no category has this id.
            project.Category = db.Categories.FirstOrDefault(x => x.CategoryID == categoryId);
            if (!isImport)
            {
                ProcessTabs.AddTab(project, "Section 1");
                CreateProjectFolders(project);
            }
            ProcessTags.SetProjectTag(tags, null, project, true);
            // One save commits the row, its section and its tags together.
            db.SaveChanges();
            // AddImportedProject reads the new row from _project to find the folder to move the
            // unpacked files into.
            _project = project;
            if (!isImport)
            {
                OpenProject(project);
            }
        }

        public void DeleteProject(Project project)
        {
            IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
            // The id and path are read before DeleteObject so they are still at hand after the row
            // is removed.
            int projectId = project.ProjectID;
            string projectPath = Globals.GetProjectPath(project);
            db.DeleteObject(project);
            db.SaveChanges();
            DeleteFolder(projectPath);
            // Deleting the open collection clears the main tabs; deleting any other collection
            // only reloads the tree.
            if (Globals.OpenProject != null && Globals.OpenProject.ProjectID == projectId)
            {
                Messengers.MainMessenger.NotifyColleagues(Messengers.CLEAR_MAIN_TABS);
            }
            else
            {
                Messengers.MainMessenger.NotifyColleagues("Nav Mgr Reload treeview Request");
            }
        }

        /// <summary>
        /// Deletes the section; withRecords also deletes its records and their files first.
        /// </summary>
        public void DeleteTab(Tab tab, bool withRecords)
        {
            if (withRecords)
            {
                if (!tab.Records.IsLoaded)
                {
                    tab.Records.Load();
                }
                RecordManager recordManager = new RecordManager();
                // The loop walks a copied list, so records removed from tab.Records during
                // deletion do not disturb the enumeration; each record is deleted through
                // RecordManager.
                foreach (Record record in tab.Records.ToList())
                {
                    recordManager.DeleteRecord(record);
                }
            }
            IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
            db.DeleteObject(tab);
            db.SaveChanges();
        }

        private string GetNewProjectFolder(IxderaLocalDatabaseEntities db, string name)
        {
            // The candidate is always rebuilt from the base name. Example: for "Trips", where a
            // Trips folder exists and a row uses Trips_2, the loop tries "Trips", then "Trips_2",
            // and returns "Trips_3".
            string folder = Globals.RemoveIllegalPathChars(name);
            string candidate = folder;
            for (int i = 2; Directory.Exists(Globals.RootPath + @"\Projects\" + candidate) || db.Projects.Any(x => x.ProjectFolder == candidate); i++)
            {
                candidate = folder + "_" + i;
            }
            return candidate;
        }

        private void CreateProjectFolders(Project project)
        {
            string projectPath = Globals.GetProjectPath(project);
            // Creates one subfolder per record kind plus Meta; Directory.CreateDirectory does
            // nothing for folders that already exist, so ImportRows can call this over an unpacked
            // folder.
            foreach (string folder in new string[] { Globals.FOLDER_WEB, Globals.FOLDER_PICTURE, Globals.FOLDER_DOCUMENT, Globals.FOLDER_CITATION,
                Globals.FOLDER_LINK, Globals.FOLDER_EMAIL, Globals.FOLDER_MEDIA, Globals.FOLDER_NOTE, "Meta" })
            {
                Directory.CreateDirectory(projectPath + folder);
            }
        }

        private void DeleteFolder(string folder)
        {
            try
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
                CleanFiles.GetInstance().AddToDeleteList(Globals.RootPath + "\\deleteFiles.xml", folder, CleanFiles.DeleteType.FOLDER);
            }
        }

        private void OpenProject(Project project)
        {
            // Category, sections and tags are loaded before navigation is told to reload the tree
            // and then to load the collection.
            if (!project.CategoryReference.IsLoaded)
            {
                project.CategoryReference.Load();
            }
            project.Tabs.Load();
            project.Tags.Load();
            Messengers.MainMessenger.NotifyColleagues("Nav Mgr Reload treeview Request");
            Messengers.MainMessenger.NotifyColleagues("Nav Mgr load project step 1", project);
        }

        #endregion

        /// <summary>
        /// Runs work on a background worker while the progress window shows message, then calls
        /// completed on the UI thread with the work's exception (null when it succeeded).
        /// </summary>
        public void ProcessProjectBackground(ProcessDownloadHandler work, ProcessCompleteHandler completed, string message)
        {
            MyBackgroundWorker worker = new MyBackgroundWorker();
            Progressbar progressBar = new Progressbar(worker);
            progressBar.Title = message;
            progressBar.Show();
            worker.CreateBackgroundWorker(true,
                delegate(object o, DoWorkEventArgs e)
                {
                    work();
                },
                delegate(object o, RunWorkerCompletedEventArgs e)
                {
                    // A cancelled progress window is already closed, so only an open one is closed
                    // here; completed still runs after a cancel.
                    if (!progressBar.Canceled)
                    {
                        progressBar.Close();
                    }
                    if (e.Error != null)
                    {
                        Global.Logger.Error("Error logging", e.Error);
                    }
                    completed(e.Error);
                }).RunWorkerAsync();
        }

        #region Export

        public void ExportProject()
        {
            // The export archive is written next to the collection folders, named after the
            // collection's folder.
            _zipFile = Globals.RootPath + @"\Projects\" + _project.ProjectFolder + ".zip";
            WriteArchive(_zipFile);
        }

        public void ExportCompleted(Exception error)
        {
            if (error != null)
            {
                MessageWindow.ShowMessage(ProjectManagerRes.ExportCaption, ProjectManagerRes.ExportFailMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            MessageWindow.ShowMessage(ProjectManagerRes.ExportCaption, string.Format(ProjectManagerRes.ExportSuccessMsg, _zipFile), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public void ExportEmailCompleted(Exception error)
        {
            try
            {
                // On success it opens the mail dialog with the archive attached and returns; a
                // failed export, or a mail dialog that throws, falls through to the failure
                // message.
                if (error == null)
                {
                    MapiMailMessage email = new MapiMailMessage(_project.ProjectName, string.Empty);
                    email.Files.Add(_zipFile);
                    email.ShowDialog();
                    return;
                }
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }
            MessageWindow.ShowMessage(ProjectManagerRes.EmailCollectionCaption, ProjectManagerRes.EmailCollectionFailMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Zips the records not excluded from export, the collection's Meta files and its HTML summary
        /// (written now), with Collection.xml.
        /// </summary>
        private void WriteArchive(string zipFile)
        {
            Project project = _project;
            // Category, tags, sections, records and record tags are all loaded so
            // CollectionArchive.ToXml can describe the whole collection.
            if (!project.CategoryReference.IsLoaded)
            {
                project.CategoryReference.Load();
            }
            project.Tags.Load();
            project.Tabs.Load();
            foreach (Tab tab in project.Tabs)
            {
                tab.Records.Load();
                foreach (Record record in tab.Records)
                {
                    record.Tags.Load();
                }
            }
            // The HTML summary is written into the collection folder before zipping, so the loop
            // over root files below picks it up.
            new CreateHtmlSummary().GenerateHtmlSummaryFile(project);

            string projectPath = Globals.GetProjectPath(project);
            // The target folder may not exist yet, for example the temp folder used by upload and
            // sync.
            Directory.CreateDirectory(Path.GetDirectoryName(zipFile));
            RecordManager recordManager = new RecordManager();
            using (ZipFile zip = new ZipFile(Encoding.UTF8))
            {
                foreach (Tab tab in project.Tabs)
                {
                    // Using "!= true" keeps records whose flag is false or null, and leaves out
                    // only those explicitly excluded.
                    foreach (Record record in tab.Records.Where(x => x.ExportExcluded != true))
                    {
                        recordManager.AddRecordFilesToZip(record, zip);
                    }
                }
                if (Directory.Exists(projectPath + "Meta"))
                {
                    zip.AddDirectory(projectPath + "Meta", "Meta");
                }
                // These files are added at the archive root when they are present and skipped when
                // they are absent.
                foreach (string file in new string[] { "OpenCollectionIndex.html", "EditPanel.png", "File.png", "CollectionSmallnals.png" })
                {
                    if (File.Exists(projectPath + file))
                    {
                        zip.AddFile(projectPath + file, string.Empty);
                    }
                }
                // The saved in-app summary is dropped from the archive because it stores absolute
                // file paths in its links and pictures; the receiving side rebuilds it when the
                // file is missing.
                foreach (string summary in new string[] { "Meta/ProjectSummary.xaml", "ProjectSummary.xaml" })
                {
                    if (zip.ContainsEntry(summary))
                    {
                        zip.RemoveEntry(summary);
                    }
                }
                CollectionArchive.Pack(zip, CollectionArchive.ToXml(project), zipFile);
            }
        }

        #endregion

        #region Import / download

        public void ImportProject()
        {
            // Paths are compared case-insensitively; when the chosen file is already at ImportFile
            // it is unpacked in place, and otherwise it is copied there, overwriting any file
            // already present.
            if (!string.Equals(SourceFile, ImportFile, StringComparison.OrdinalIgnoreCase))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ImportFile));
                File.Copy(SourceFile, ImportFile, true);
            }
            Unpack(ImportFile);
        }

        /// <summary>
        /// Adds the unpacked collection; a name already taken is reported and a new one asked for.
        /// </summary>
        public void ImportCompleted(Exception error)
        {
            // Stops on a work error or when no description was read; ShowImportError has already
            // reported it and removed the temporary folder.
            if (ShowImportError(error, ProjectManagerRes.ImportCollectionCaption))
            {
                return;
            }
            IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
            string name = (string)_info.Attribute("Name");
            // On a name clash the dialog opens with the archive's category, name and description.
            // Cancelling deletes the unpacked files; accepting rewrites the description and calls
            // this method again. A name that still clashes brings the dialog back, so the loop
            // ends only on a free name or a cancel.
            if (db.Projects.Any(x => x.ProjectName == name))
            {
                MessageWindow.ShowMessage(ProjectManagerRes.ImportCollectionCaption, ProjectManagerRes.ImportFailMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                GUI.Dialogs.CreateProjectDialog dialog = new GUI.Dialogs.CreateProjectDialog(GetImportCategory(db), name, (string)_info.Attribute("Description"));
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (dialog.ShowDialog() != true)
                {
                    DeleteFolder(_extractFolder);
                    return;
                }
                _info.SetAttributeValue("Name", dialog.ProjectName);
                _info.SetAttributeValue("Description", dialog.ProjectDescription);
                // Setting an attribute to null removes it, so GetImportCategory then falls back to
                // the "undefined" category.
                _info.SetAttributeValue("Category", dialog.ProjectCategory == null ? null : dialog.ProjectCategory.CategoryName);
                ImportCompleted(null);
                return;
            }
            AddImportedProject(ProjectManagerRes.ImportCollectionCaption);
        }

        public void DownloadProject()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DownloadFileLocation));
            using (WebClient client = new WebClient())
            {
                // WebClient.DownloadFile throws WebException on a network or HTTP failure;
                // DownloadCompleted gives that case its own message.
                client.DownloadFile(downloadProjectUrl, DownloadFileLocation);
            }
            Unpack(DownloadFileLocation);
        }

        /// <summary>
        /// Adds the downloaded collection; one whose name is taken stays as the downloaded archive, for Import.
        /// </summary>
        public void DownloadCompleted(Exception error)
        {
            if (error is WebException)
            {
                MessageWindow.ShowMessage(ProjectManagerRes.DownloadCollectionCaption, ProjectManagerRes.DownloadFailMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (ShowImportError(error, ProjectManagerRes.DownloadCollectionCaption))
            {
                return;
            }
            string name = (string)_info.Attribute("Name");
            // Unlike import, a clash offers no rename: the unpacked copy is removed and the user
            // is told.
            if (DataRepository.GetDatabasesContext().Projects.Any(x => x.ProjectName == name))
            {
                DeleteFolder(_extractFolder);
                MessageWindow.ShowMessage(ProjectManagerRes.DownloadCollectionCaption, ProjectManagerRes.ImportExactFailMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            AddImportedProject(ProjectManagerRes.DownloadCollectionCaption);
        }

        public void DownloadProjectCompleted(Exception error)
        {
            DownloadCompleted(error);
        }

        private void Unpack(string zipFile)
        {
            // Each unpack gets its own folder; the "N" format writes the GUID as 32 hex digits
            // without hyphens.
            _extractFolder = Globals.RootPath + @"\temp\" + Guid.NewGuid().ToString("N");
            _info = CollectionArchive.Unpack(zipFile, _extractFolder);
        }

        private bool ShowImportError(Exception error, string caption)
        {
            // Returns false only when the work succeeded and a description was read. No error with
            // no description, or a ZipException, is reported as an invalid file; any other error
            // is reported as a failed import.
            if (error == null && _info != null)
            {
                return false;
            }
            string message = (error == null || error is ZipException) ? ProjectManagerRes.ImportInvalidFileMsg : ProjectManagerRes.ImportCollectionFailMsg;
            MessageWindow.ShowMessage(caption, message, MessageBoxButton.OK, MessageBoxImage.Hand);
            if (_extractFolder != null)
            {
                DeleteFolder(_extractFolder);
            }
            return true;
        }

        private Category GetImportCategory(IxderaLocalDatabaseEntities db)
        {
            // An exact name match is taken first, then a category named "undefined" in any letter
            // case; if neither exists the result is null.
            string categoryName = (string)_info.Attribute("Category");
            Category category = db.Categories.FirstOrDefault(x => x.CategoryName == categoryName);
            return category ?? db.Categories.FirstOrDefault(x => x.CategoryName.ToLower() == "undefined");
        }

        private void AddImportedProject(string caption)
        {
            try
            {
                IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
                // CreateProject runs first so the collection gets its unique folder name before
                // the unpacked files are moved there.
                CreateProject("default", GetImportCategory(db).CategoryID, (string)_info.Attribute("Name"), (string)_info.Attribute("Description"),
                    CollectionArchive.TagNames(_info), true);
                // GetProjectPath ends with a backslash, which is trimmed to give Directory.Move a
                // plain folder path.
                Directory.Move(_extractFolder, Globals.GetProjectPath(_project).TrimEnd('\\'));
                ImportRows();
                OpenProject(_project);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
                MessageWindow.ShowMessage(caption, ProjectManagerRes.ImportCollectionFailMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void ImportRows()
        {
            IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
            // New sections and records take ids from each table's next id; ReadInto returns each
            // record with its tag names, and the tags are set once the rows are saved.
            Dictionary<Record, List<string>> recordTags = CollectionArchive.ReadInto(_info, _project,
                DataRepository.GetTableNextID(DataRepository.DbTableName.Tab), DataRepository.GetTableNextID(DataRepository.DbTableName.RECORD));
            db.SaveChanges();
            foreach (KeyValuePair<Record, List<string>> item in recordTags)
            {
                ProcessTags.SetRecordTag(item.Value, null, item.Key, true);
            }
            // Adds any record-kind folders that the archive did not contain.
            CreateProjectFolders(_project);
            // Asks for the in-app summary to be rebuilt for the new rows.
            Globals.ReCreateSummary = true;
        }

        #endregion

        #region Upload / sync

        public static bool IsProjectRemoteExist(Project project)
        {
            // Without a web site id, or while offline, no request is made.
            if (project == null || project.ProjectWebSiteId == null || ConnectivityStatus.IsOffline)
            {
                return false;
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GetCollectionUrl(project.ProjectWebSiteId.Value) + "/info");
                // Waits five seconds at most and bypasses any proxy; GetResponse throws for a
                // non-success status, so a missing collection also ends in the catch and returns
                // false.
                request.Timeout = 5000;
                request.Proxy = null;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    return response.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Packs the open collection for the upload.
        /// </summary>
        public void UploadProject()
        {
            // Upload packs into the temp folder, leaving any exported archive in the Projects
            // folder alone.
            _zipFile = Globals.RootPath + @"\temp\" + _project.ProjectFolder + ".zip";
            WriteArchive(_zipFile);
        }

        /// <summary>
        /// Sends the packed collection on UploadThread; UploadCompleted follows on the UI thread.
        /// </summary>
        public void UploadZipFileToServer(Exception error)
        {
            if (error != null)
            {
                ShowUploadError(error);
                return;
            }
            // The dispatcher is captured here, on the UI thread, so the thread can post
            // UploadCompleted back to it.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            UploadThread = new Thread(delegate()
            {
                Exception uploadError = null;
                try
                {
                    PostArchive();
                }
                catch (Exception ex)
                {
                    Global.Logger.Error("Error logging", ex);
                    uploadError = ex;
                }
                // Set whether or not the post worked: with an error UploadCompleted reports it,
                // and without one it goes on to store the id instead of sending again.
                _uploadSent = true;
                // A null UploadThread marks that no upload is running.
                UploadThread = null;
                dispatcher.BeginInvoke(new ProcessCompleteHandler(UploadCompleted), uploadError);
            });
            // A background thread does not keep the application alive at exit.
            UploadThread.IsBackground = true;
            UploadThread.Start();
        }

        /// <summary>
        /// After UploadProject alone it sends the archive first; after the sending it records the
        /// collection's web site id and shows the collection's page.
        /// </summary>
        public void UploadCompleted(Exception error)
        {
            // The first call comes after UploadProject has packed and starts the sending; the
            // second comes from the upload thread with _uploadSent set and finishes.
            if (error == null && !_uploadSent)
            {
                UploadZipFileToServer(null);
                return;
            }
            if (error != null)
            {
                ShowUploadError(error);
                return;
            }
            SetWebSiteId();
            Messengers.ProjectBasedMessenger.NotifyColleagues("Display and Edit Upload Create Collection View", _project);
        }

        /// <summary>
        /// On the UI thread it asks first and then runs itself in the background. There it sends the
        /// collection (LOCAL_WIN), fetches the web site's copy (SERVER_WIN), or does whichever of the
        /// two the later change asks for (BOTH_WIN).
        /// </summary>
        public void SyncProject()
        {
            // On the UI thread it confirms and queues itself as the work; the background call
            // fails CheckAccess and goes on to the sync itself.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                if (MessageWindow.ShowMessage(ProjectManagerRes.UploadCaption, ProjectManagerRes.SyncNoConfirmation, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    ProcessProjectBackground(SyncProject, SyncProjectCompleted, MainToolbarViewRes.UpSyncCollectionMsg);
                }
                return;
            }
            _zipFile = Globals.RootPath + @"\temp\" + _project.ProjectFolder + ".zip";
            // For LOCAL_WIN and SERVER_WIN this decides the direction; BOTH_WIN replaces it below.
            _serverWins = SyncType == SyncTypes.SERVER_WIN;
            if (SyncType == SyncTypes.BOTH_WIN)
            {
                using (WebClient client = new WebClient())
                {
                    // The /info body is read as a date in the invariant culture and converted to
                    // UTC to compare with LastModifyTime.
                    DateTime serverTime = DateTime.Parse(client.DownloadString(GetCollectionUrl(_project.ProjectWebSiteId.Value) + "/info").Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    // Takes the latest of the collection's, sections' and records' times; Max
                    // skips nulls and is null only when all are null. Example: local latest 10:00
                    // UTC and server 10:05 gives server wins; equal times keep the local copy,
                    // since the test is strictly less than.
                    DateTime? localTime = new DateTime?[] { _project.LastModifyTime }
                        .Concat(_project.Tabs.Select(x => x.LastModifyTime))
                        .Concat(_project.Tabs.SelectMany(x => x.Records).Select(x => x.LastModifyTime)).Max();
                    _serverWins = localTime == null || localTime.Value < serverTime;
                }
            }
            if (_serverWins)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_zipFile));
                using (WebClient client = new WebClient())
                {
                    // The web site's copy is saved to the same temp path that an upload would
                    // write, then unpacked for ReplaceFromImport.
                    client.DownloadFile(GetCollectionUrl(_project.ProjectWebSiteId.Value), _zipFile);
                }
                Unpack(_zipFile);
            }
            else
            {
                WriteArchive(_zipFile);
                PostArchive();
            }
        }

        public void SyncProjectCompleted(Exception error)
        {
            // After the upload branch, only the error or the new id is handled; the download
            // branch goes through the same checks as an import.
            if (!_serverWins)
            {
                if (error != null)
                {
                    ShowUploadError(error);
                    return;
                }
                SetWebSiteId();
                return;
            }
            if (error is WebException)
            {
                MessageWindow.ShowMessage(ProjectManagerRes.DownloadCollectionCaption, ProjectManagerRes.DownloadFailMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (ShowImportError(error, ProjectManagerRes.ImportCollectionCaption))
            {
                return;
            }
            try
            {
                // Replacing runs on the UI thread; any failure in it is logged and reported
                // instead of propagating.
                ReplaceFromImport();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
                MessageWindow.ShowMessage(ProjectManagerRes.ImportCollectionCaption, ProjectManagerRes.ImportFailMsg1, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Exact import: the collection keeps its row and takes the web site copy's sections, records and
        /// files, in a new folder; the old folder is deleted.
        /// </summary>
        private void ReplaceFromImport()
        {
            IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
            // The old path is read before ProjectFolder changes so that folder can be deleted once
            // the new one is filled.
            string oldPath = Globals.GetProjectPath(_project);
            foreach (Tab tab in _project.Tabs.ToList())
            {
                db.DeleteObject(tab);
            }
            _project.Description = (string)_info.Attribute("Description");
            // The old folder and row still hold the current name, so GetNewProjectFolder returns a
            // new one. Example: "Trips" becomes "Trips_2" when that is free, the files move there,
            // and Trips is deleted afterwards.
            _project.ProjectFolder = GetNewProjectFolder(db, _project.ProjectName);
            _project.LastModifyTime = DateTime.UtcNow;
            db.SaveChanges();
            Directory.Move(_extractFolder, Globals.GetProjectPath(_project).TrimEnd('\\'));
            ImportRows();
            DeleteFolder(oldPath);
            OpenProject(_project);
        }

        private static string GetCollectionUrl(int webSiteId)
        {
            // Example: id 42 gives the WebSiteUrl setting followed by "/api/collection/42"; the
            // plain URL downloads the archive, and "/info" reports status and time.
            return ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/api/collection/" + webSiteId;
        }

        /// <summary>
        /// Posts the archive to the web site (as a new collection, or over the one it came from) and keeps the id it answers.
        /// </summary>
        private void PostArchive()
        {
            // The user name comes from UserName, then ONLINE_USER_NAME, and otherwise is empty.
            string userName = (Application.Current.Properties["UserName"] as string) ?? (Application.Current.Properties["ONLINE_USER_NAME"] as string) ?? string.Empty;
            string url = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/api/collection?user=" + Uri.EscapeDataString(userName)
                + "&name=" + Uri.EscapeDataString(_project.ProjectName)
                + "&category=" + Uri.EscapeDataString(_project.Category == null ? string.Empty : _project.Category.CategoryName)
                + "&folder=" + Uri.EscapeDataString(_project.ProjectFolder);
            // A collection that already has a web site id is posted over its existing entry
            // instead of as a new one.
            if (_project.ProjectWebSiteId != null)
            {
                url += "&id=" + _project.ProjectWebSiteId.Value;
            }
            using (WebClient client = new WebClient())
            {
                // The whole archive is read into memory and posted; the reply body is expected to
                // be just the id, and any other text throws, which becomes the upload error.
                byte[] reply = client.UploadData(url, "POST", File.ReadAllBytes(_zipFile));
                _webSiteId = int.Parse(Encoding.UTF8.GetString(reply).Trim(), CultureInfo.InvariantCulture);
            }
        }

        private void SetWebSiteId()
        {
            // Stores the id from the last post, saves the row and refreshes the collection's
            // remote status.
            _project.ProjectWebSiteId = _webSiteId;
            DataRepository.GetDatabasesContext().SaveChanges();
            Messengers.ProjectBasedMessenger.NotifyColleagues("ProjectView UpdateRemoteProjectStatus", _project);
        }

        private void ShowUploadError(Exception error)
        {
            string message = ProjectManagerRes.UploadFailMsg;
            WebException webError = error as WebException;
            if (webError != null)
            {
                HttpWebResponse response = webError.Response as HttpWebResponse;
                // A WebException with no HTTP response points to the connection, not the server.
                if (response == null)
                {
                    message = ProjectManagerRes.UploadCheckConnectMsg;
                }
                else if (response.StatusCode == HttpStatusCode.RequestEntityTooLarge)
                {
                    string maxSize;
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        // For a too-large reply, the response body is read as the server's size
                        // limit.
                        maxSize = reader.ReadToEnd().Trim();
                    }
                    // The archive size is shown in whole megabytes by integer division: 5,767,168
                    // bytes / 1,048,576 = 5.
                    message = string.Format(ProjectManagerRes.UploadTooBigMsg, new FileInfo(_zipFile).Length / (1024 * 1024), maxSize)
                        + Environment.NewLine + ProjectManagerRes.UploadTooBigMsg2;
                }
                else
                {
                    message = ProjectManagerRes.UploadFailMsg2;
                }
            }
            MessageWindow.ShowMessage(ProjectManagerRes.UploadCaption, message, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        #endregion
    }
}
