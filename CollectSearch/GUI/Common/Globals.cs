/*
 * Holds the GUI's process-wide state as static members: the open workspace, project, record and
 * tab, login and navigation flags, and lazily created browser, reader and screenshot helpers that
 * every caller shares. Path helpers build on-disk locations from RootPath, a project's folder and
 * a record's type, so RootPath has to be set before any of them is used. Record types are the
 * SAVE_* strings, and each maps to one folder: pages and images share Webpage, links and videos
 * share Weblink, and desktop and web mail share Email. Save-mode choices and session ids are
 * stored in per-user isolated storage. Setting OpenProject or the save mode broadcasts a message
 * through MainMessenger. CaptureOperData is a small carrier for a document type and a file name.
 */
using System;
using System.Text;

using System.Windows;
using DataLayer;
using System.Data.Objects;
using System.Linq;
using System.IO;

using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.InteropServices;
using WebbrowserAxLib;
using System.Windows.Forms;

using System.Configuration;
using System.Net.NetworkInformation;
using System.Net;
using Utilities.Global;
using System.Security.Cryptography;
using System.Threading;
using UIControls;

namespace CollectSearch.GUI.Common
{
    /// <summary>
    /// A handy class used to pass user doc file type.
    /// </summary>
    public class CaptureOperData
    {
        public DocumentType Type;
        public string FileName;

        /// <summary>
        /// Default carrier, with no document type and no file name.
        /// </summary>
        public CaptureOperData()
        {
            Type = DocumentType.NONE;
            FileName = null;
        }

        /// <summary>
        /// Sets only the type; FileName stays null until it is assigned.
        /// </summary>
        public CaptureOperData(DocumentType type)
        {
            Type = type;
            FileName = null;
        }
    }

    /// <summary>
    /// A class that just contains const value and a global data instance.
    /// </summary>
    public class Globals
    {
        public static bool IsSecondInstance = false;
        
        private static bool _isLoginLocal = false;

        /// <summary>
        /// Null until InternetGetConnectedState first runs, then holds that answer for the rest of
        /// the process.
        /// </summary>
        private static bool? _isComputerOnline = null;

        /// <summary>
        /// Public backing field of HasActivated; writing either one has the same effect.
        /// </summary>
        public static bool _hasActivated = false;

        private static bool _byPassLoadRecord = false;

        public const int SumRecordIndex = -999;

        public static NavigateType NavigationType = NavigateType.SELECT_CANCELLED;

        /// <summary>
        /// NewTab_PAGE equals NewTabIndex's initial value of 99, while HOME_PAGE and SUMMARY_PAGE
        /// take positions 0 and 1, just below UserTabStartIndex of 2.
        /// </summary>
        public enum ContentTabs
        {
            HOME_PAGE = 0,
            SUMMARY_PAGE = 1,
            NewTab_PAGE = 99,
        }

        public static bool IsNoTabSwitchMode = false;

        public static bool IsSoftNavigating = false;

        public static bool IsSummaryNavigating = false;

        public static bool IsDatabaseChanged = false;

        public static int NewTabIndex = 99;

        /// <summary>
        /// THis number plus ones for sub-n tab. so in Tab page, the sub-n concept only exist in tab but not in br and tabhistory
        /// </summary>
        public static int UserTabStartIndex = 2;

        //We restricted caption for sum image @ 142 x 80;
        public const int SUMMARY_LARGE_WIDTH = 142;
        public const int SUMMARY_LARGE_HIGH = 80;

        // For SumImageBoxTest display
        public const int SUMMARY_DISPLAY_LARGE_WIDTH = 284;
        /// <summary>
        /// Exactly twice the caption size above (284 = 2 × 142, 160 = 2 × 80), so the aspect ratio
        /// is the same.
        /// </summary>
        public const int SUMMARY_DISPLAY_LARGE_HIGH = 160;

        /// <summary>
        /// Bit flags with distinct powers of two, so one state can combine several of them, e.g.
        /// LAN | PROXY = 0x6.
        /// </summary>
        public enum InternetConnectionState : int
        {
            INTERNET_CONNECTION_MODEM = 0x1,
            INTERNET_CONNECTION_LAN = 0x2,
            INTERNET_CONNECTION_PROXY = 0x4,
            INTERNET_RAS_INSTALLED = 0x10,
            INTERNET_CONNECTION_OFFLINE = 0x20,
            INTERNET_CONNECTION_CONFIGURED = 0x40
        }

        /// <summary>
        /// Calls NetworkInterface.GetIsNetworkAvailable only on the first call and returns the
        /// cached result afterwards, so a later connect or disconnect is not seen while the process
        /// runs.
        /// </summary>
        public static bool InternetGetConnectedState()
        {
            //the result should be stored in a global var; instead of chekc network each time.
            if (!_isComputerOnline.HasValue)
        {
                _isComputerOnline = NetworkInterface.GetIsNetworkAvailable();
            }
            return (_isComputerOnline != null && _isComputerOnline.Value);
        }

        #region call websitsscreenshot
        /// <summary>
        /// Public field behind WebsitesScreenshot; it stays null until ResetWebsitesScreenshot
        /// runs, because the property getter never creates it.
        /// </summary>
        public static WebsitesScreenshot.WebsitesScreenshot _websitesScreenshot;

        public static WebsitesScreenshot.WebsitesScreenshot WebsitesScreenshot
        {
            get
            {
                return _websitesScreenshot;
            }
        }

        /// <summary>
        /// Disposes any existing screenshot engine before creating a new one, so this class holds
        /// at most one live instance; it must run before WebsitesScreenshot returns anything other
        /// than null.
        /// </summary>
        public static void ResetWebsitesScreenshot()
        {
            if (_websitesScreenshot != null)
            {
                _websitesScreenshot.Dispose();
                _websitesScreenshot = null;
            }

            _websitesScreenshot = new global::WebsitesScreenshot.WebsitesScreenshot("YOUR_LICENSE_KEY");
            // Captures render in a 1024×768 browser as PNG, give up after 30 seconds, and run with
            // ActiveX, Java and scripts turned off and Force set.
            _websitesScreenshot.TimeOutSeconds = 30;
            _websitesScreenshot.ImageFormat = global::WebsitesScreenshot.WebsitesScreenshot.ImageFormats.PNG;
            _websitesScreenshot.Force = true;
            _websitesScreenshot.BrowserHeight = 768;
            _websitesScreenshot.BrowserWidth = 1024;
            _websitesScreenshot.NoActiveX = true;
            _websitesScreenshot.NoJava = true;
            _websitesScreenshot.NoScripts = true;

        }

        #endregion

        public static FlowDocumentReader _sumFlowDocumentReader;
        /// <summary>
        /// Created on the first read in scrolling view mode and reused after that, so every caller
        /// gets the same reader instance.
        /// </summary>
        public static FlowDocumentReader SumFlowDocumentReader
        {
            get
            {
                if (_sumFlowDocumentReader == null)
                {
                    _sumFlowDocumentReader = new FlowDocumentReader();
                    _sumFlowDocumentReader.ViewingMode = FlowDocumentReaderViewingMode.Scroll;
                }
                return _sumFlowDocumentReader;
            }
        }

        //主页的浏览器
        public static WebbrowserAxControl _axHomebrowser;
        /// <summary>
        /// Creates the home-page browser on the first read; IsHomeBrowserExist tests for it without
        /// creating one.
        /// </summary>
        public static WebbrowserAxControl AxHomebrowser
        {
            get
            {
                if (_axHomebrowser == null)
                {
                    _axHomebrowser = new WebbrowserAxControl();
                }
                return _axHomebrowser;
            }
        }
        /// <summary>
        /// 判断主页浏览器是否存在
        /// </summary>
        public static Boolean IsHomeBrowserExist()
        {
            if (_axHomebrowser == null)
            {
                return false;
            }
            return true;
        }

        //保存网页的浏览器
        public static WebbrowserAxControl _axWebbrowser;
        /// <summary>
        /// Creates the page-saving browser on the first read; ResetAxWebbrowser disposes it and
        /// clears the field, so the next read makes a new one.
        /// </summary>
        public static WebbrowserAxControl AxWebbrowser
        {
            get
            {
                if (_axWebbrowser == null)
                {
                    _axWebbrowser = new WebbrowserAxControl();
                }
                return _axWebbrowser;
            }
        }

        /// <summary>
        /// 获取 WebbrowserAxLib 浏览器的 document 信息
        /// </summary>
        /// <param name="url">访问的url</param>
        /// <returns>已经加载文档为true，否则为false</returns>
        public static Boolean GetAxWebbrowserDoc(String url)
        {
            Boolean result = false;
            if (_axWebbrowser == null)
            {
                _axWebbrowser = new WebbrowserAxControl();
            }
            // These settings are applied before Navigate, and suppressing script errors keeps
            // error dialogs from interrupting the pumped wait below.
            _axWebbrowser.webBrowser.ScrollBarsEnabled = false;
            _axWebbrowser.webBrowser.ScriptErrorsSuppressed = true;
            _axWebbrowser.webBrowser.Navigate(url);
            // Blocks the caller and pumps the Windows Forms message queue with DoEvents, which
            // lets the browser make progress and other UI events run, until the ready state
            // reaches Interactive or later.
            while (_axWebbrowser.webBrowser.ReadyState < System.Windows.Forms.WebBrowserReadyState.Interactive)
            {
                System.Windows.Forms.Application.DoEvents();
            }
            // When the loop ends, the state is Interactive or Complete, the only two values at or
            // above Interactive, so this sets result to true.
            if (_axWebbrowser.webBrowser.ReadyState == WebBrowserReadyState.Interactive || _axWebbrowser.webBrowser.ReadyState == WebBrowserReadyState.Complete)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 在 AxWebbrowser 使用完成时需要用此方法释放
        /// </summary>
        public static void ResetAxWebbrowser()
        {
            if (_axWebbrowser != null)
            {
                _axWebbrowser.Dispose();
                _axWebbrowser = null;
            }
        }

        /// <summary>
        /// Sizes the browser control, draws it into a bitmap and writes a PNG to filename; it
        /// returns false when no browser exists or when drawing or saving throws. A width or height
        /// of -1 uses the page body's full scroll size in that direction, e.g. (800, -1) keeps a
        /// width of 800 and takes the full page height. The control is disposed after it is drawn
        /// and before the file is written.
        /// </summary>
        public static Boolean AxWebbrowserSaveImage(String filename, int width, int height)
        {
            if (_axWebbrowser != null)
            {
                _axWebbrowser.Width = width;
                _axWebbrowser.Height = height;
    
                // Reading Document.Body needs a loaded page, which GetAxWebbrowserDoc supplies;
                // this read is outside the try, so a missing document throws to the caller instead
                // of returning false.
                if (width == -1)
                {
                    _axWebbrowser.Width = _axWebbrowser.webBrowser.Document.Body.ScrollRectangle.Width;
                }
                if (height == -1)
                {
                    _axWebbrowser.Height = _axWebbrowser.webBrowser.Document.Body.ScrollRectangle.Height;
                }
                try
                {
                    // Get image from Axwebbrowser
                    System.Drawing.Bitmap bp = new System.Drawing.Bitmap((int)_axWebbrowser.Width, (int)_axWebbrowser.Height);
                    _axWebbrowser.DrawToBitmap(bp, new System.Drawing.Rectangle(0, 0, _axWebbrowser.Width, _axWebbrowser.Height));

                    _axWebbrowser.Dispose();
                    // Save image as png format
                    bp.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
                }
                catch
                {
                    // Any failure while drawing, disposing or saving reports false instead of
                    // throwing.
                    return false;
                }

                return true;
            }

            return false;
        }

        public static MemoryMappedFile SharedMemory;

        public static Boolean IsLoginLocal
        {
            get
            {
                return Globals._isLoginLocal;
            }
            set
            {
                Globals._isLoginLocal = value;
            }
        }
        
        public static string _statusBarMessage;
        public static String StatusBarMessage
        {
            get
            {
                return Globals._statusBarMessage;
            }
            set
            {
                Globals._statusBarMessage = value;
            }
        }
        /// <summary>
        /// Root folder that holds Projects\&lt;ProjectFolder&gt;\, and every path helper below
        /// starts with it; a null value concatenates as an empty string.
        /// </summary>
        public static string _rootPath;
        public static String RootPath
        {
            get
            {
                return Globals._rootPath;
            }
            set
            {
                Globals._rootPath = value;
            }
        }

        private static DataLayer.Workspace _openWorkspace;
        public static DataLayer.Workspace OpenWorkspace
        {
            get
            {
                return Globals._openWorkspace;
            }
            set
            {
                Globals._openWorkspace = value;
            }
        }

        private static DataLayer.Project _openProject;
        /// <summary>
        /// Each set broadcasts "Floating Bar Enable" with the new value, even when that value is
        /// null or unchanged.
        /// </summary>
        public static DataLayer.Project OpenProject
        {
            get
            {
                return Globals._openProject;
            }
            set
            {
                Globals._openProject = value;
                Messengers.MainMessenger.NotifyColleagues("Floating Bar Enable", _openProject);
            }
        }

        private static ProjectSumInfo _openProjectSumInfo;
        public static ProjectSumInfo OpenProjectSumInfo
        {
            get
            {
                return Globals._openProjectSumInfo;
            }
            set
            {
                Globals._openProjectSumInfo = value;
            }
        }

        public static DataLayer.Record _openRecord;
        public static DataLayer.Record OpenRecord
        {
            get
            {
                return Globals._openRecord;
            }
            set
            {
                Globals._openRecord = value;
            }
        }

        public static DataLayer.Tab _selectTab;
        public static DataLayer.Tab SelectTab
        {
            get
            {
                return Globals._selectTab;
            }
            set
            {
                Globals._selectTab = value;
            }
        }

        public static int _selectTabIndex;
        public static int SelectTabIndex
        {
            get
            {
                return Globals._selectTabIndex;
            }
            set
            {
                Globals._selectTabIndex = value;
            }
        }

        public static Boolean HasActivated
        {
            get
            {
                return Globals._hasActivated;
            }
            set
            {
                Globals._hasActivated = value;
            }
        }

        public static Boolean ByPassLoadRecord
        {
            get
            {
                return Globals._byPassLoadRecord;
            }
            set
            {
                Globals._byPassLoadRecord = value;
            }
        }

        private static Boolean _reCreateSummary = false;
        /// <summary>
        /// The flag is stored first; only a true value with a project open goes on to delete the
        /// project's ProjectSummary.xaml, and false or no open project leaves the files untouched.
        /// </summary>
        public static Boolean ReCreateSummary
        {
            get
            {
                return Globals._reCreateSummary;
            }
            set
            {
                Globals._reCreateSummary = value;
                if (OpenProject == null)
                {
                    return;
                }

                if (value)
                {
                    // Refresh project sum imformation
                    if (OpenProject != null)
                    {
                        string fName = GetProjectPath(OpenProject);
                        string file = "";

                        file = fName + @"ProjectSummary.xaml";
                        // A project with a Meta subfolder keeps its summary there, e.g.
                        // <root>\Projects\P1\Meta\ProjectSummary.xaml; otherwise the summary sits
                        // directly in the project folder.
                        if (System.IO.Directory.Exists(fName + @"Meta"))
                        {
                            file = fName + @"Meta\ProjectSummary.xaml";
                        }

                        // File.Delete does not throw for a missing file, so the catch runs only
                        // when an existing file cannot be removed, for example when it is in use.
                        // The path is then passed to CleanFiles.AddToDeleteList along with a
                        // deleteFiles.xml path built from the application's CYBERKEEPER_ROOT_PATH
                        // property.
                        try
                        {
                            File.Delete(file);
                        }
                        catch (Exception ex)
                        {
                            string delPath = (System.Windows.Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\deleteFiles.xml";
                            Utilities.CleanFiles.GetInstance().AddToDeleteList(delPath, file, Utilities.CleanFiles.DeleteType.Temp);
                        }
                    }
                }
            }
        }

        public static int SelectTabId;

        public static int HomeTabHistoryFakedRecordId = -5;
        public static int SummaryTabHistoryFakedRecordId = -6;

        public static int MAX_CATEGORY_NAME_LEN = 50;
        public static int MAX_PROJECT_NAME_LEN = 50;
        public static int MAX_PROJECT_DESCRIPTION_LEN = 800;
        public static int MAX_TAG_NAME_LEN = 50;
        public static int MAX_TAB_NAME_LEN = 20;

        /// <summary>
        /// Values stored in Record.RecordType; the path helpers below compare against them with
        /// exact, case-sensitive string equality.
        /// </summary>
        public const String SAVE_WEBPAGE = "Web Page";
        public const String SAVE_WEBIMAGE = "Web Image";
        public const String SAVE_WEBVIDEO = "Web Video";
        public const String SAVE_PICTURE = "Picture";
        public const String SAVE_DOCUMENT = "Document";
        public const String SAVE_CITATION = "Citation";
        public const String SAVE_LINK = "HyperLink";
        public const String SAVE_EMAIL = "Email";
        public const String SAVE_WEBMAIL = "Web Mail";
        public const String SAVE_MEDIA = "Media";
        public const String SAVE_NOTE = "Note";

        public const String SUM_TAB_NAME = "Summary";
        public const String OPEN_TAB_NAME = "New";
        public const String HOME_TAB_NAME = "Home";
        public const String EDIT_TAB_NAME = "Edit Pad";

        public const String FOLDER_WEB = "Webpage";
        public const String FOLDER_PICTURE = "Picture";
        public const String FOLDER_DOCUMENT = "Document";
        public const String FOLDER_CITATION = "Citation";
        public const String FOLDER_LINK = "WebLink";
        public const String FOLDER_EMAIL = "Email";
        public const String FOLDER_MEDIA = "Media";
        public const String FOLDER_NOTE = "Note";

        public void SetDbConnectionString(string conn)
        {
            Configuration currentConfiguration = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
        }

        /// <summary>
        /// The result always ends with a backslash, e.g. RootPath C:\Data and folder P1 give
        /// C:\Data\Projects\P1\; a null project throws.
        /// </summary>
        public static String GetProjectPath(DataLayer.Project project)
        {
            return RootPath + @"\Projects\" + project.ProjectFolder + @"\";
        }

        /// <summary>
        /// Resolves against OpenProject, so a project must be open, and like GetMovedRecordPath it
        /// returns null for an unknown record type.
        /// </summary>
        public static String GetRecordPath(DataLayer.Record record)
        {
            return GetMovedRecordPath(OpenProject, record);
        }
        /// <summary>
        /// Builds a forward-slash path relative to the project folder, e.g. a Picture record named
        /// a.png gives ./Picture/a.png; an unrecognized type yields just ./ rather than null.
        /// </summary>
        public static String GetRecordRelativePath(DataLayer.Record record)
        {
            String fullPath = @"./";

            if (record.RecordType == SAVE_WEBPAGE || record.RecordType == SAVE_WEBIMAGE)
            {
                fullPath += @"Webpage/" + record.FileName;
            }
            else if (record.RecordType == SAVE_PICTURE)
            {
                fullPath += @"Picture/" + record.FileName;
            }
            else if (record.RecordType == SAVE_CITATION)
            {
                fullPath += @"Citation/" + record.FileName;
            }
            else if (record.RecordType == SAVE_DOCUMENT)
            {
                fullPath += @"Document/" + record.FileName;
            }
            else if (record.RecordType == SAVE_EMAIL || record.RecordType == SAVE_WEBMAIL)
            {
                fullPath += @"Email/" + record.FileName;
            }
            else if (record.RecordType == SAVE_LINK || record.RecordType == SAVE_WEBVIDEO)
            {
                fullPath += @"Weblink/" + record.FileName;
            }
            else if (record.RecordType == SAVE_MEDIA)
            {
                fullPath += @"Media/" + record.FileName;
            }
            else if (record.RecordType == SAVE_NOTE)
            {
                fullPath += @"Note/" + record.FileName;
            }
            return fullPath;
        }

        /// <summary>
        /// Full path of a record's file in any given project, which need not be the open one; the
        /// type-to-folder mapping matches GetRecordRelativePath but uses backslashes and the full
        /// RootPath prefix.
        /// </summary>
        public static String GetMovedRecordPath(DataLayer.Project project, DataLayer.Record record)
        {
            String fullPath = RootPath + @"\Projects\" + project.ProjectFolder + @"\";
            if (fullPath == null)
            {
                return null;
            }
            if (record.RecordType == SAVE_WEBPAGE || record.RecordType == SAVE_WEBIMAGE)
            {
                fullPath += @"Webpage\" + record.FileName;
            }
            else if (record.RecordType == SAVE_PICTURE)
            {
                fullPath += @"Picture\" + record.FileName;
            }
            else if (record.RecordType == SAVE_CITATION)
            {
                fullPath += @"Citation\" + record.FileName;
            }
            else if (record.RecordType == SAVE_DOCUMENT)
            {
                fullPath += @"Document\" + record.FileName;
            }
            else if (record.RecordType == SAVE_EMAIL || record.RecordType == SAVE_WEBMAIL)
            {
                fullPath += @"Email\" + record.FileName;
            }
            else if (record.RecordType == SAVE_LINK || record.RecordType == SAVE_WEBVIDEO)
            {
                fullPath += @"Weblink\" + record.FileName;
            }
            else if (record.RecordType == SAVE_MEDIA)
            {
                fullPath += @"Media\" + record.FileName;
            }
            else if (record.RecordType == SAVE_NOTE)
            {
                fullPath += @"Note\" + record.FileName;
            }
            else
            {
                // An unknown record type gives null here, unlike GetRecordRelativePath and
                // GetMovedRecordFolder, so callers have to check the result.
                return null;
            }
            return fullPath;
        }

        /// <summary>
        /// Uses the same mapping as GetMovedRecordPath but stops at the type folder with a trailing
        /// backslash; an unknown type returns the bare project folder instead of null.
        /// </summary>
        public static String GetMovedRecordFolder(DataLayer.Project project, DataLayer.Record record)
        {

            String fullPath = RootPath + @"\Projects\" + project.ProjectFolder + @"\";
            if (fullPath == null)
            {
                return null;
            }
            if (record.RecordType == SAVE_WEBPAGE || record.RecordType == SAVE_WEBIMAGE)
            {
                fullPath += @"Webpage\";
            }
            else if (record.RecordType == SAVE_PICTURE)
            {
                fullPath += @"Picture\";
            }
            else if (record.RecordType == SAVE_CITATION)
            {
                fullPath += @"Citation\";
            }
            else if (record.RecordType == SAVE_DOCUMENT)
            {
                fullPath += @"Document\";
            }
            else if (record.RecordType == SAVE_EMAIL || record.RecordType == SAVE_WEBMAIL)
            {
                fullPath += @"Email\";
            }
            else if (record.RecordType == SAVE_LINK || record.RecordType == SAVE_WEBVIDEO)
            {
                fullPath += @"Weblink\";
            }
            else if (record.RecordType == SAVE_MEDIA)
            {
                fullPath += @"Media\";
            }
            else if (record.RecordType == SAVE_NOTE)
            {
                fullPath += @"Note\";
            }
            return fullPath;
        }

        /// <summary>
        /// Returns the first IPv4 address of the local host, matched by the lowercased
        /// AddressFamily name InterNetwork.
        /// </summary>
        private static string GetIpAddress()
        {
            string ipAddress = null;
            IPHostEntry hostEntry = null; ;
            // The host lookup is outside the try, so a DNS failure propagates to the caller.
            hostEntry = Dns.GetHostEntry(Dns.GetHostName());
            try
            {
                // With no IPv4 address, FirstOrDefault yields null and ToString throws; the empty
                // catch turns that into a null result.
                ipAddress = hostEntry.AddressList.FirstOrDefault(x => x.AddressFamily.ToString().ToLower().Trim() == "internetwork").ToString();
            }
            catch
            {
            }

            return ipAddress;
        }

        /// <summary>
        /// Returns 32 lowercase hex characters made from 16 cryptographically random bytes, two
        /// characters per byte, e.g. bytes 0x0A 0xFF give 0aff.
        /// </summary>
        public static string GenerateSessionId()
        {
            string sessionId = null;
            byte[] data = new byte[16];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(data);
            }
            StringBuilder sb = new StringBuilder();

            foreach (byte dataByte in data)
            {
                sb.Append(dataByte.ToString("x2").ToLower());
            }

            sessionId = sb.ToString();

            return sessionId;
        }

         public static Boolean IsAuthorized
         {
             get; set;
         }

        public static Boolean IsLoginAsOffline
        {
            get; set;
        }

        public static string LoginUserName
        {
            get;
            set;
        }

        public static void WriteErrLog(string message)
        {
            Utilities.Global.Global.Logger.Error(message);
        }

        /// <summary>
        /// Commits whatever changes the shared context from DataRepository currently tracks, so
        /// edits made through any code using that context are saved together.
        /// </summary>
        public static void SaveToDabase()
        {
            IxderaLocalDatabaseEntities DatabasesContext = DataRepository.GetDatabasesContext();
            DatabasesContext.SaveChanges();
        }

        public enum SaveMode
        {
            SAVE = 0,
            SAVE_AS,
            SAVE_FOLDER
        };
        
        /// <summary>
        /// Starts as SAVE and is replaced by RetrieveUserSetSaveMode when the stored value is
        /// loaded, and by SetSaveMode on each change.
        /// </summary>
        public static SaveMode UserSetSaveMode = SaveMode.SAVE; //No, save mode remeber the last operation instread of user setting.
        /// <summary>
        /// Updates the in-memory mode first, then writes its enum name as one line to
        /// myMenuSetingFile in the per-user, per-assembly isolated store, overwriting the earlier
        /// content. A storage failure is ignored, so the mode still applies for this run, and the
        /// broadcast is sent either way.
        /// </summary>
        public static void SetSaveMode(SaveMode mode)
        {
            UserSetSaveMode = mode;
            try
            {
                System.IO.IsolatedStorage.IsolatedStorageFile isolatedStorageFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForAssembly();
                using (System.IO.IsolatedStorage.IsolatedStorageFileStream isfs = new System.IO.IsolatedStorage.IsolatedStorageFileStream("myMenuSetingFile",
                    System.IO.FileMode.Create, isolatedStorageFile))
                {
                    using (System.IO.StreamWriter sw = new StreamWriter(isfs))
                    {
                        sw.WriteLine(mode.ToString());
                    }
                }
            }
            catch (Exception exc)
            {
            }
            Messengers.MainMessenger.NotifyColleagues("Floating Bar User option changed");
        }

        /// <summary>
        /// Writes a new session id to an isolated-storage file named after the current thread
        /// principal's identity, replacing the earlier one; unlike SetSaveMode, storage errors
        /// propagate to the caller.
        /// </summary>
        public static void UpdateWebSiteUserSessionId()
        {
            String sessionId = GenerateSessionId();

            System.IO.IsolatedStorage.IsolatedStorageFile isolatedStorageFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForAssembly();
            using (System.IO.IsolatedStorage.IsolatedStorageFileStream isfs = new System.IO.IsolatedStorage.IsolatedStorageFileStream("UserSessionId-" + Thread.CurrentPrincipal.Identity.Name,
                System.IO.FileMode.Create, isolatedStorageFile))
            {
                using (System.IO.StreamWriter sw = new StreamWriter(isfs))
                {
                    sw.WriteLine(sessionId);
                }
            }
        }

        /// <summary>
        /// Reads the first line SetSaveMode wrote and maps it back by exact enum name. A missing
        /// file is created empty through OpenOrCreate, which gives a null line and the SAVE
        /// default, and any other unmatched text also falls back to SAVE. A storage exception
        /// leaves the current mode unchanged.
        /// </summary>
        public static void RetrieveUserSetSaveMode()
        {
            try
            {
                System.IO.IsolatedStorage.IsolatedStorageFile isolatedStorageFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForAssembly();
                using (System.IO.IsolatedStorage.IsolatedStorageFileStream isfs = new System.IO.IsolatedStorage.IsolatedStorageFileStream("myMenuSetingFile",
                    System.IO.FileMode.OpenOrCreate, isolatedStorageFile))
                {

                    using (StreamReader sr = new StreamReader(isfs))
                    {
                        string s = sr.ReadLine();
                        if (s == SaveMode.SAVE.ToString())
                        {
                            UserSetSaveMode = SaveMode.SAVE;
                        }
                        else if (s == SaveMode.SAVE_AS.ToString())
                        {
                            UserSetSaveMode = SaveMode.SAVE_AS;
                        }
                        else if (s == SaveMode.SAVE_FOLDER.ToString())
                        {
                            UserSetSaveMode = SaveMode.SAVE_FOLDER;
                        }
                        else
                        {
                            UserSetSaveMode = SaveMode.SAVE;
                        }
                    }
                }
            }
            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Numbered from 0 in declaration order, so inserting a member shifts the integer value of
        /// every member after it.
        /// </summary>
        public enum SaveTypes
        {
            SAVE_OFFICE_EMAIL = 0,
            SAVE_EMAIL_AS_HTML,
            SAVE_APP_SCREEN_AS_IMAGE,
            SAVE_SCREEN_AS_IMAGE,
            SAVE_AS_NOTE,
            SAVE_WEBPAGE_AS_HTML,
            SAVE_OFFICE_DOCUMENT,
            SAVE_WEBPAGE_AS_IMAGE,
            SAVE_AS_LINK,
            SAVE_WEB_EMAIL,
            SAVE_PICTURE,
            SAVE_WEBPAGE_AS_TEXT,
            SAVE_DROP_AS_IMAGE,
            SAVE_WEBPAGE_DROP_LINK,
            SAVE_DROP_AS_HTML,
            SAVE_CLIPBOARD_AS_IMAGE,
            SAVE_DROP_AS_CITATION,
            SAVE_WEBPAGE_AS_LINK,
            SAVE_DROP_AS_DESK_MAIL,
            SAVE_DROP_AS_DOCUMENT,
            SAVE_DROP_AS_MEDIA,
            SAVE_CLIPBOARD_AS_CITATION,
            SAVE_DROP_AS_FILE
        };


        /// <summary>
        /// Pairs a source tab id with a destination tab id.
        /// </summary>
        public struct RecordMoveTabs
        {
            public int SourceTabId;
            public int DestinTabId;
        };

        /// <summary>
        /// remove illegal path chars in the path string 
        /// </summary>
        /// <param name="pathString">the original path string</param>
        /// <returns>the path string after replace, replace " ", "'" and other illegal path chars with "_", and collapse repeated "_"</returns>
        public static string RemoveIllegalPathChars(string pathString)
        {
            // Every invalid file-name or path character, plus space and ? & # : * " < > | and the
            // single quote, becomes an underscore. Runs of underscores are then collapsed by
            // repeating Replace until no "__" remains, because one pass turns four underscores
            // into two. Example: "a b??c" becomes a_b__c and then a_b_c. A null input throws.
            char[] c = { ' ', '?', '&', '#', ':', '*', '"', '<', '>', '|' };
            string regexSearch = new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()) + new string(c);
            foreach (char element in regexSearch)
            {
                pathString = pathString.Replace(element.ToString(), "_");
            }
            // '符号单独处理

            pathString = pathString.Replace("'", "_");

            // "__"替换为"_"

            for (; pathString.IndexOf("__") != -1; pathString = pathString.Replace("__", "_")) ;

            return pathString;
        }

        /// <summary>
        /// Scales OriginalFile to NewWidth with the aspect ratio kept, then, if the height would
        /// exceed MaxHeight, recomputes the width from MaxHeight, and saves the result to NewFile.
        /// With OnlyResizeIfWider, an image already no wider than NewWidth keeps its own width and
        /// is never enlarged. Example: 1000×500 to width 200 with max height 80 gives height 100,
        /// which exceeds 80, so the width becomes 1000·80/500 = 160 and the height 80; integer
        /// division truncates.
        /// </summary>
        public static void ResizeImage(string OriginalFile, string NewFile, int NewWidth, int MaxHeight, bool OnlyResizeIfWider)
        {
            System.Drawing.Image FullsizeImage = System.Drawing.Image.FromFile(OriginalFile);
            FullsizeImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
            FullsizeImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);

            if (OnlyResizeIfWider)
            {
                if (FullsizeImage.Width <= NewWidth)
                {
                    NewWidth = FullsizeImage.Width;
                }
            }

            int newHeight = FullsizeImage.Height * NewWidth / FullsizeImage.Width;
            if (newHeight > MaxHeight)
            {
                // Resize with height instead
                NewWidth = FullsizeImage.Width * MaxHeight / FullsizeImage.Height;
                newHeight = MaxHeight;
            }

            System.Drawing.Image NewImage = FullsizeImage.GetThumbnailImage(NewWidth, newHeight, null, System.IntPtr.Zero);

            // Clear handle to original file so that we can overwrite it if necessary
            FullsizeImage.Dispose();

            // Save resized picture
            NewImage.Save(NewFile);
        }

        /// <summary>
        /// according to origin image with MaxHeight and MaxWidth to get New Height and Width
        /// </summary>
        /// <param name="OriginalFile">fileName</param>
        /// <param name="NewWidth"> the result</param>
        /// <param name="NewHeight">the result</param>
        /// <param name="MaxHeight">max height</param>
        /// <param name="MaxWidth">max width</param>
        public static void ResizeImageDisplay(string OriginalFile, out int NewWidth, out int NewHeight, int MaxHeight, int MaxWidth)
        {
            // The image is disposed right after its size is read, so Image.FromFile does not keep
            // the file locked.
            System.Drawing.Image origianlImg = System.Drawing.Image.FromFile(OriginalFile);
            int orgWidth = origianlImg.Width;
            int orgHeight = origianlImg.Height;
            origianlImg.Dispose();
            float orgImageScale = ((float)orgHeight) / ((float)orgWidth);
            float dstImageScale = ((float)MaxHeight)/((float)MaxWidth);
            // Fits the image inside the MaxWidth×MaxHeight box, pinning the height when the image
            // is relatively taller than the box and the width otherwise, and it scales small
            // images up as well. Example with a 284×160 box: a 400×400 image has scale 1.0 >
            // 0.563, so it becomes 160×160; an 800×200 image has scale 0.25, so it becomes 284×71.
            if (orgImageScale > dstImageScale)
            {
                NewHeight = MaxHeight;
                NewWidth = (int)(NewHeight / orgImageScale);
            }
            else
            {
                NewWidth = MaxWidth;
                NewHeight = (int)(NewWidth * orgImageScale);
            }
        }

    }
}
