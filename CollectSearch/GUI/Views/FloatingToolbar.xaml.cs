/*
 * Runs the application's startup and then acts as its small capture bar. The constructor first
 * counts other running copies and, through a multi-instance dialog, may restore one of them and
 * shut down. Otherwise it prepares the data folders and database, loads the default workspace,
 * restores the save-mode menu state and opens the main view window. Button clicks and
 * drag-and-drop handlers all feed one static capture manager: reset it, optionally set a drop
 * payload, then call a foreground or background save with a save type. A one-second timer shrinks
 * the bar to a small icon while the main window stays minimized, and enlarges it again when that
 * window returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Net;
using System.Threading;
using System.IO.IsolatedStorage;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Data.Objects;
using System.Configuration;

using System.Windows.Threading;
using System.ComponentModel;
using System.Resources;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;

using DataLayer;
using CaptureUtils;
using Utilities.Global;

using CollectSearch.GUI.Common;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.ViewModels;
using CollectSearch.Utils;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for FloatingToolbar.xaml
    /// </summary>
    public partial class FloatingToolbar : Window
    {
        /// <summary>
        /// Single capture manager shared by every save handler. StartMainWindow replaces it with a
        /// new one, and the handlers reset it before filling in drop data and saving.
        /// </summary>
        private static CapturManager myCapture = null;
        /// <summary>
        /// Looks up strings from the FloatingToolbarRes resource table in the application assembly.
        /// </summary>
        public static ResourceManager ResourceManager = new ResourceManager("CollectSearch.GUI.LocalResources.FloatingToolbarRes", typeof(App).Assembly);
        public static Thread MoveProcessThread = null;

        /// <summary>
        /// Win32 calls used by RestoreSleepApp to bring another copy's window back: IsIconic tells
        /// whether it is minimized, ShowWindow changes its show state and UpdateWindow forces a
        /// repaint.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hwnd, uint windowStyle);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        static extern bool UpdateWindow(IntPtr hWnd);

        /// <summary>
        /// Win32 show commands: 1 shows the window at its normal size and place, and 9 restores it
        /// from minimized or maximized.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        private const int SW_RESTORE = 9;

        /// <summary>
        /// Pixel widths for the full bar, for the web button in full mode, and for the shrunken bar
        /// that timer1 switches to; the shrunken width is halved under the zh-CN culture.
        /// </summary>
        private int WINDOW_WIDTH = 345;
        private int WEB_BUTTON_WIDTH = 63;
        private int MINI_WINDOW_WIDTH = 90;

        /// <summary>
        /// Started by StartMainWindow with a one-second interval; it drives the shrink-and-wake
        /// behavior in timer1_Tick.
        /// </summary>
        private DispatcherTimer timer1 = new DispatcherTimer();

        private WindowsFormsHost host = new WindowsFormsHost();
        /// <summary>
        /// Holds the value returned by the database check in InitialSetup. When it is true,
        /// SetWorkSpace opens the start dialog and StartMainWindow leaves the main window hidden.
        /// </summary>
        private bool _isFirstTime;

        /// <summary>
        /// Last non-minimized state of this window. OnStateChanged records it and a tray icon
        /// double-click restores it.
        /// </summary>
        private WindowState m_storedWindowState = WindowState.Normal;

        /// <summary>
        /// While the tray icon is null, ShowTrayIcon and OnStateChanged skip every tray action.
        /// </summary>
        private System.Windows.Forms.NotifyIcon m_notifyIcon;
        private System.Windows.Forms.ContextMenu m_menu;
        private MainViewWindow mainWindow;

        public bool IsExst = false;
        private Project saveToProject;
        private DispatcherTimer timer4 = new DispatcherTimer();

        private DispatcherTimer timer2 = new DispatcherTimer();
        private DispatcherTimer timer3 = new DispatcherTimer();
        /// <summary>
        /// Last position the user dragged the bar to. Both values at zero count as no stored
        /// position, so the wake code falls back to the default top-right spot.
        /// </summary>
        private double windowLeftPostion = 0;
        private double windowTopPostion = 0;

        private bool _isSecondInstance;
        public WaitWindow myMsgWindow = null;

        /// <summary>
        /// One-shot flags that OnStateChanged reads and clears after every state change. The first
        /// lets a minimize hide the bar to the tray; the second suppresses the balloon tip.
        /// </summary>
        private bool putInSysTray;
        private bool openStartPage;

        /// <summary>
        /// Startup runs in this order: instance check, wait window, XAML load, data and workspace
        /// setup, view model, save-mode menus, main window, then messenger hookup. Every early exit
        /// calls Shutdown and then returns, because Shutdown does not stop the constructor from
        /// running on.
        /// </summary>
        public FloatingToolbar()
        {
            // Number of other processes running under this executable's name. A count of zero also
            // creates the shared mapping that a later copy reads in RestoreSleepApp.
            int testAppOpenTimes = CheckAppDuplicate();
            // Exactly one other copy is running, so the first dialog offers restore, quit or start
            // a new copy.
            if (testAppOpenTimes > 0 && testAppOpenTimes < 2)
            {
                MultiInstanceDialog msgDialog = new MultiInstanceDialog();
                var rc = msgDialog.ShowDialog();
                if (rc == true)
                {
                    if (msgDialog.StartType == StartType.RESTORE)
                    {
                        RestoreSleepApp();
                        Application.Current.Shutdown();
                        return;
                    }
                    else if (msgDialog.StartType == StartType.QUIT)
                    {
                        Application.Current.Shutdown();
                        return;
                    }
                    else if (msgDialog.StartType == StartType.NEW)
                    {
                        // Starting an extra copy requires activation. Without it the user may open
                        // the upgrade page, and the app quits either way.
                        if (!Global.HasActivated)
                        {
                            MessageBoxResult result = UIControls.MessageWindow.ShowMessage(MainToolbarViewRes.LicenseTitle, MainToolbarViewRes.LicenseUpgradeMsg, MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (result == MessageBoxResult.Yes)
                            {
                                try
                                {
                                    Process proc = new Process();
                                    // Opens the WebSiteUrl app setting with /upgrade appended,
                                    // through the shell; failures are only logged.
                                    proc.StartInfo.FileName = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/upgrade";
                                    proc.Start();
                                }
                                catch (Exception ex)
                                {
                                    Global.Logger.Error(ex.Message);
                                }
                            }
                            Application.Current.Shutdown();
                            return;
                        }
                    }
                }
                else
                {
                    Application.Current.Shutdown();
                    return; 
                }
                // Reached only when a new copy was chosen and activation passed. The orange-red
                // border and the left-edge placement set this copy apart from the running one.
                this.BorderBrush = Brushes.OrangeRed;
                Left = 0;
            }
            else if (testAppOpenTimes >= 2)
            {
                var copyDialog = new MultiInstanceDialog2();
                var rc = copyDialog.ShowDialog();
                if (rc == true)
                {
                    if (copyDialog.StartType == StartType.RESTORE)
                    {
                        RestoreSleepApp();
                        Application.Current.Shutdown();
                        return;
                    }
                    else if (copyDialog.StartType == StartType.QUIT)
                    {
                        Application.Current.Shutdown();
                        return;
                    }
                }
                else {
                    Application.Current.Shutdown();
                    return;
                }
            }

            // The wait window is published under WaitWindow in application properties and stays up
            // until the end of the constructor.
            myMsgWindow = new WaitWindow();
            Application.Current.Properties["WaitWindow"] = myMsgWindow;
            myMsgWindow.Show();

            // Must come before the setup below, because SetupSavePathMode and GetUserOptionSetting
            // set IsChecked on menu items that exist only after the XAML has loaded.
            InitializeComponent();

            // Returns false only when the database schema upgrade fails; a missing default
            // workspace throws instead.
            if (!StartApplication())
            {
                Application.Current.Shutdown();
                return;
            }

            FloatingToolbarModel model = new FloatingToolbarModel();
            DataContext = model;

            // The save mode is read into Globals first and then mirrored onto the three menu
            // items. SetupSavePathMode can then override those checks from the per-user isolated
            // storage file.
            CollectSearch.GUI.Common.Globals.RetrieveUserSetSaveMode();
            GetUserOptionSetting();

            SetupSavePathMode();
            GetUserRole();
            StartMainWindow();

            // Registers GetUserOptionSetting once, so later option changes re-sync the menu
            // checks; the HasRegister test stops a second registration from being added.
            if (!CollectSearch.GUI.Common.Messengers.MainMessenger.HasRegister("Floating Bar User option changed"))
            {
                CollectSearch.GUI.Common.Messengers.MainMessenger.Register("Floating Bar User option changed", GetUserOptionSetting);
            }

            myMsgWindow.Close();
        }


        /// <summary>
        /// Lets the bar be dragged by a left mouse-down anywhere on the window or its icon;
        /// DragMove runs until the button is released.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Icon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }


        public Project SaveToProject
        {
            get { return saveToProject; }
            set { saveToProject = value; }
        }

        /// <summary>
        /// One-shot timer: it stops, detaches its handler so it cannot fire again, and closes the
        /// wait window.
        /// </summary>
        void timer4_Tick(object sender, EventArgs e)
        {
            timer4.Stop();
            timer4.Tick -= new EventHandler(timer4_Tick);
            myMsgWindow.Close();
        }

        /// <summary>
        /// Brings back the window of an already running copy, using the handle read from the named
        /// shared mapping that the first copy created in CheckAppDuplicate.
        /// </summary>
        private void RestoreSleepApp()
        {
            // Restore multi-instance window
            try
            {
                IntPtr processHandle = IntPtr.Zero;
                // Access to the mapping is serialized on the same type lock used when it is
                // created.
                lock (typeof(FloatingToolbar))
                {
                    processHandle = MemoryMappedFile.ReadHandle(@"Local\CollectSearchWindow");
                }

                // A zero handle means nothing usable was stored, so no window is touched.
                if (processHandle != IntPtr.Zero)
                {
                    // A minimized window is shown normally and any other window is restored;
                    // UpdateWindow then makes it repaint at once.
                    if (IsIconic(processHandle))
                        ShowWindow(processHandle, SW_SHOWNORMAL);
                    else
                        ShowWindow(processHandle, SW_RESTORE);
                    UpdateWindow(processHandle);
                }
             }
            catch (Exception e) {
                Global.Logger.Fatal(e);
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.AppRestartCaption, FloatingToolbarRes.AppRestartMsg, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Counts processes that share this executable's module name, leaving out the current
        /// process by id. For example, with the app already started twice, GetProcessesByName
        /// returns three entries and the result is 2.
        /// </summary>
        private int HasAppRunning() {
            IntPtr processHandle = IntPtr.Zero;
            Process localProcess = Process.GetCurrentProcess();
            string appname = Application.ResourceAssembly.ManifestModule.ToString();
            appname = Path.GetFileNameWithoutExtension(appname);
            // The manifest module name carries a file extension, so it is stripped to match
            // process names, which have none.
            Process[] arrayProcess = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(appname));

            int count = 0;
            foreach (Process currentProcess in arrayProcess)
            {
                if (currentProcess.Id != localProcess.Id)
                {
                    if (currentProcess.ProcessName == appname)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Check for App Duplicate - if more than one App Open - do not allow to starup new instance
        /// </summary>
        private int CheckAppDuplicate()
        {
            int appRunningCount = HasAppRunning();

            if (appRunningCount == 0)
            {
                // Set this process's window handle into memory mapped file
                lock (typeof(FloatingToolbar))
                {
                    Globals.SharedMemory = MemoryMappedFile.CreateMMF(@"Local\CollectSearchWindow",
                        MemoryMappedFile.FileAccess.ReadWrite, 8);
                }
            }

            return appRunningCount;
        }

        //------------------------------------------------------------------------------------
        private void InitialSetup(ref string rootPath, ref string dbLocationPath)
        {
            string appStartUpPath = System.Windows.Forms.Application.StartupPath;
            // Drops the last folder of the startup path; for example, C:\Apps\Tool\bin becomes
            // C:\Apps\Tool. The result is published below as CYBERKEEPER_START_PATH and used to
            // find the Resource folder.
            appStartUpPath = appStartUpPath.Remove(appStartUpPath.LastIndexOf(@"\"));

            string appDataDir = Properties.Settings.Default.AppDataLocation;
            // A setting of default (any case, trimmed) selects the per-user local app data path,
            // cut so that it ends one character after the product name.
            if (appDataDir.ToLower().Trim() == "default")
            {
                appDataDir = System.Windows.Forms.Application.LocalUserAppDataPath;

                string appName = System.Windows.Forms.Application.ProductName;
                int pos = appDataDir.LastIndexOf(appName) + appName.Length;
                appDataDir = appDataDir.Substring(0, pos + 1);
            }
            else
            {
                // A configured folder gets a trailing separator, so Data and Projects can be
                // appended directly.
                appDataDir = appDataDir + "\\";
            }

            // If the drive of the chosen folder does not exist, the code falls back to the default
            // per-user folder, computed the same way.
            if (!Directory.Exists(Path.GetPathRoot(appDataDir))) {
                appDataDir = System.Windows.Forms.Application.LocalUserAppDataPath;

                string appName = System.Windows.Forms.Application.ProductName;
                int pos = appDataDir.LastIndexOf(appName) + appName.Length;
                appDataDir = appDataDir.Substring(0, pos + 1);
      
            }

            Application.Current.Properties["CYBERKEEPER_START_PATH"] = appStartUpPath;

            // Both subfolders are created only when Data is missing; an existing Data folder
            // without Projects is left as is.
            if (!Directory.Exists(appDataDir + "Data"))
            {
                Directory.CreateDirectory(appDataDir + "Data");
                Directory.CreateDirectory(appDataDir + "Projects");
            }

            dbLocationPath = appDataDir;
            // The DB path property and the DataDirectory domain value both point at the Data
            // subfolder, so connection strings that use the DataDirectory placeholder resolve
            // there.
            Application.Current.Properties["CYBERKEEPER_DB_PATH"] = dbLocationPath + "Data";

            //set the appliction db path to that in app data
            AppDomain.CurrentDomain.SetData("DataDirectory", dbLocationPath + "Data");
            
            DatabaseHelper dHelper = new DatabaseHelper();
            string connString = "Data Source = " + dbLocationPath + "Data\\IxderaLocalDatabase.sdf; Password =''";

            // _isFirstTime takes whatever VerifyDatabaseExists returns for the local database file
            // in the Data folder.
            _isFirstTime = dHelper.VerifyDatabaseExists(connString);
        }
        //------------------------------------------------------------------------------------
        private void ProcessFirstTimeStartApp()
        {
            string rootPath = Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string;
            string deleteListPath = rootPath + @"\deleteFiles.xml";
            if (!System.IO.File.Exists(deleteListPath))
            {
                string deleteListPathSource = Application.Current.Properties["CYBERKEEPER_START_PATH"] as string + @"\Resource\deleteFiles.xml";

                // Overwrite is allowed, but this line is reached only when the target file was
                // missing.
                File.Copy(deleteListPathSource, deleteListPath, true);
            }

            Application.Current.Properties["START_WINDOW_OPEN"] = true; // why? - because splash window close is not properly defined
            StartDialog startDialog = new StartDialog();
            startDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            startDialog.Show();
        }

        //------------------------------------------------------------------
        private bool SetWorkSpace(ref string rootPath, ref string dbLocationPath)
        {
            ObjectQuery<Workspace> queryWorkspace = DataRepository.GetDatabasesContext().Workspaces;

            IQueryable<Workspace> queryWorkspaceCollection = from w in queryWorkspace
                                                             where w.WorkspaceName.ToLower() == "default"
                                                             select w;

            // FirstOrDefault yields null when no row matches, which leads to the exception at the
            // end.
            Workspace resultWorkspace = queryWorkspaceCollection.FirstOrDefault();

            if (resultWorkspace != null)
            {
                //if dbase verion is low - we need to upgrade the database
                string dbVersion = resultWorkspace.DatabaseVersion;
                bool updateSuceed = DataRepository.UpdateDatabaseSchema(dbVersion);
                //update database not suceed, app abort
                if (!updateSuceed)
                {
                    UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.UpdateFailTitle, FloatingToolbarRes.UpdateFailMsg,
                        MessageBoxButton.OK, MessageBoxImage.Error);

                    return false;
                }

                // The workspace location is set in memory to the data root; SaveChanges is called
                // only inside the branch below.
                resultWorkspace.Location = dbLocationPath;

                Version assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                Version versionAfterV210 = new Version(2, 1, 1, 1);
                if (rootPath == null || rootPath == "" || assemblyVersion < versionAfterV210 || rootPath.Contains("Visual Studio"))
                {
                    // Strips the final segment of the data root. With dbLocationPath C:\Data\P\
                    // the last backslash is the final character, so the result is C:\Data\P.
                    rootPath = dbLocationPath.Remove(dbLocationPath.LastIndexOf(@"\"));
                    if (resultWorkspace.Location == rootPath)
                    {
                        resultWorkspace.Location = rootPath;
                        DataRepository.GetDatabasesContext().SaveChanges();
                    }
                }

                // The root path is published both as an application property and in
                // Globals.RootPath, for code that reads either one.
                Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] = rootPath;
                Globals.RootPath = rootPath;  //update global variable here

                string userName = resultWorkspace.UserName;
                Application.Current.Properties["ONLINE_USER_NAME"] = userName;

                // The temp folder under the root is removed recursively if present; any error is
                // swallowed so startup goes on.
                string tempPath = rootPath + @"\temp\";
                if (Directory.Exists(tempPath))
                {
                    //this must done after workspace open - as the open registers firing process - which will hang
                    //if we delete the templib from under it
                    try
                    {
                        if (!tempPath.EndsWith("CollectSearch\\Projects"))
	                    {
                            Directory.Delete(tempPath, true);
                        }
                    }
                    catch { }
                }

                // Runs only after the root path property is set, because ProcessFirstTimeStartApp
                // reads it.
                if (_isFirstTime)
                {
                    ProcessFirstTimeStartApp();
                }
                return true;
            }
            else
            {
                throw new Exception("DALAYER BUG - Fix ME - default workspace not found");
            }
        }

        //-----------------------------------------
        private bool StartApplication()
        {
            string rootPath = null;
            string dbLocationPath = null;
            InitialSetup(ref rootPath, ref dbLocationPath);

            if (!SetWorkSpace(ref rootPath, ref dbLocationPath))
            {
                return false;
            }

            string appLocation = System.Windows.Forms.Application.UserAppDataPath;

            return true;
        }


        /// <summary>
        /// Sets the PowerUser application property to true when the current principal is in that
        /// role; this method never sets it to false. Only WebException is caught, so any other
        /// error reaches the constructor.
        /// </summary>
        private void GetUserRole()
        {
            try
            {
                if (Thread.CurrentPrincipal.IsInRole("PowerUser"))
                {
                    Application.Current.Properties["PowerUser"] = true;
                }
            }
            catch (WebException)
            {
            }
        }

        /// <summary>
        /// Registers this bar as WindowToolbar and replaces any MainViewWindow already stored in
        /// application properties with a fresh one. It then starts timer1 and creates a new capture
        /// manager. The main window is shown only when _isFirstTime is false; otherwise it stays
        /// hidden while the start dialog is up.
        /// </summary>
        public void StartMainWindow()
        {
            Application.Current.Properties["WindowToolbar"] = this;

            mainWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainWindow != null)
            {
                mainWindow.Close();
            }

            mainWindow = new MainViewWindow();

            if (!_isFirstTime)
            {
                mainWindow.Activate();
                mainWindow.Show();
                mainWindow.WindowState = WindowState.Normal;
            }

            Application.Current.Properties["MainViewWindow"] = mainWindow;

            // The count restarts from zero, so the bar waits a full 120 ticks before it can
            // shrink.
            tickCount = 0;
            timer1.Interval = new TimeSpan(0, 0, 1);
            timer1.Tick += new EventHandler(timer1_Tick);
            timer1.Start();


            //this is memeber variable - used throughout the class - diff thru each recall - on saving
            myCapture = CapturManager.CreateCaptureManager();
        }

        /// <summary>
        /// Reads two single-line settings files from per-user isolated storage. OpenOrCreate makes
        /// an empty file on first run, so ReadLine returns null and the defaults apply. Any error
        /// while reading either file is swallowed.
        /// </summary>
        private void SetupSavePathMode()
        {
            try
            {
                IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForAssembly();
                using (IsolatedStorageFileStream settingsStream = new IsolatedStorageFileStream("myMenuSetingFile", FileMode.OpenOrCreate, storageFile))
                {
                    using (StreamReader reader = new StreamReader(settingsStream))
                    {
                        string setting = reader.ReadLine();
                        try
                        {
                            // Only the exact values menuSaveMode, menuSaveAsMode and
                            // menuSaveToFolderMode change the checks; anything else, including
                            // null, keeps the state set by GetUserOptionSetting.
                            if (setting == "menuSaveMode")
                            {
                                menuSaveMode.IsChecked = true;
                                menuSaveToFolderMode.IsChecked = false;
                                menuSaveAsMode.IsChecked = false;

                                // The same three checks are also applied to whichever toolbar is
                                // registered under WindowToolbar, which OnInitialized sets to this
                                // window.
                                FloatingToolbar win = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
                                if (win != null)
                                {
                                    win.menuSaveMode.IsChecked = true;
                                    win.menuSaveToFolderMode.IsChecked = false;
                                    win.menuSaveAsMode.IsChecked = false;
                                }

                            }
                            else if (setting == "menuSaveAsMode")
                            {
                                menuSaveMode.IsChecked = false;
                                menuSaveToFolderMode.IsChecked = false;
                                menuSaveAsMode.IsChecked = true;

                                FloatingToolbar win = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
                                if (win != null)
                                {
                                    win.menuSaveMode.IsChecked = false;
                                    win.menuSaveToFolderMode.IsChecked = false;
                                    win.menuSaveAsMode.IsChecked = true;
                                }

                            }
                            else if (setting == "menuSaveToFolderMode")
                            {
                                menuSaveMode.IsChecked = false;
                                menuSaveToFolderMode.IsChecked = true;
                                menuSaveAsMode.IsChecked = false;

                                FloatingToolbar win = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
                                if (win != null)
                                {
                                    win.menuSaveMode.IsChecked = false;
                                    win.menuSaveToFolderMode.IsChecked = true;
                                    win.menuSaveAsMode.IsChecked = false;
                                }

                            }
                        }
                        catch { }
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForAssembly();
                using (IsolatedStorageFileStream settingsStream = new IsolatedStorageFileStream("myOpenRecordFile", FileMode.OpenOrCreate, storageFile))
                {
                    using (StreamReader reader = new StreamReader(settingsStream))
                    {
                        string setting = reader.ReadLine();
                        // True or False sets OpenRecordAfterSave; an empty file sets it to true,
                        // and any other text leaves the property unset.
                        if (setting != null)
                        {
                            try
                            {
                                if (setting == "True")
                                {
                                    Application.Current.Properties["OpenRecordAfterSave"] = true;
                                }
                                else if (setting == "False")
                                {
                                    Application.Current.Properties["OpenRecordAfterSave"] = false;
                                }
                            }
                            catch
                            {
                                Application.Current.Properties["OpenRecordAfterSave"] = true;
                            }
                        } else {
                            Application.Current.Properties["OpenRecordAfterSave"] = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Hides the bar on the second tick after starting: the first tick raises ticks to 1 and
        /// the second to 2, which passes the test. The timer then stops, detaches itself and resets
        /// the counter.
        /// </summary>
        void timer2_Tick(object sender, EventArgs e)
        {
            ticks++;
            if (ticks > 1)
            {
                Hide();
                timer2.Stop();
                timer2.Tick -= new EventHandler(timer2_Tick);
                ticks = 0;
            }
        }

        /// <summary>
        /// A minimize while putInSysTray is set hides both the bar and the Container main window,
        /// with a two-second balloon tip unless openStartPage is set. Any other state change is
        /// recorded for a later restore. Both flags are cleared after every call, so each affects
        /// only the next state change.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            base.OnStateChanged(e);
            if (WindowState == WindowState.Minimized && putInSysTray)
            {
                try
                {
                    Hide();
                }
                catch { }

                if (m_notifyIcon != null && !openStartPage)
                {
                    m_notifyIcon.ShowBalloonTip(2000);
                }

                MainViewWindow container = Application.Current.Properties["Container"] as MainViewWindow;
                if (container != null)
                {
                    container.Hide();
                }
            }
            else
                m_storedWindowState = WindowState;

            putInSysTray = false;
            openStartPage = false;
        }

        /// <summary>
        /// The tray icon is visible exactly when the bar is not; when no tray icon exists, nothing
        /// happens.
        /// </summary>
        void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            CheckTrayIcon();
        }

        void CheckTrayIcon()
        {
            ShowTrayIcon(!IsVisible);
        }

        void ShowTrayIcon(bool show)
        {
            if (m_notifyIcon != null)
                m_notifyIcon.Visible = show;
        }

        /// <summary>
        /// Shows the bar in its last recorded state and brings back the Container main window,
        /// activating it at normal size.
        /// </summary>
        void trayIcon_DoubleClick(object sender, EventArgs e)
        {
            Show();
            WindowState = m_storedWindowState;

            MainViewWindow container = Application.Current.Properties["Container"] as MainViewWindow;
            if (container != null)
            {
                container.Activate();
                container.Show();
                container.WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Places the bar 5 pixels from the right edge of the primary screen and 53 pixels from the
        /// top; for example, a 1920-pixel screen and a 345-pixel width give Left 1570. It also
        /// registers this window as WindowToolbar, which SetupSavePathMode reads.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            double left = SystemParameters.PrimaryScreenWidth - this.Width - 5;
            double top = 53;

            Top = top;
            Left = left;

            Application.Current.Properties["WindowToolbar"] = this;
        }

        /// <summary>
        /// Clip capture from the toolbar button: reset the manager, save in the foreground, close
        /// the guide, and copy the web-link item's background onto the button. Any save error is
        /// shown and logged, and the finally block clears any override cursor.
        /// </summary>
        private void SaveClip_Click(object sender, RoutedEventArgs e)
        {
            myCapture.ResetManager();
            try
            {
                myCapture.SaveOperationForeground(Global.SaveTypes.CLIP);

                // If a capture guide popup is registered, it is closed and
                // CaptureGuideWindowOpened is cleared, so the stored flag matches the screen; the
                // other capture handlers repeat this step.
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }

                ClipImageBarBtn.Background = this.menuSaveWebLink.Background;
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle1, FloatingToolbarRes.ErrorMsg1, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Same pattern as SaveClip_Click for a whole application window, but without the cursor
        /// reset.
        /// </summary>
        private void menuSaveAppWindow_Click(object sender, RoutedEventArgs e)
        {
            myCapture.ResetManager();
            try
            {
                myCapture.SaveOperationForeground(Global.SaveTypes.WINDOW);

                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }

                menuSaveAppWindow.Background = this.menuSaveWebLink.Background;
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle2, FloatingToolbarRes.ErrorMsg2, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }
        }

        /// <summary>
        /// Closes the guide and hands the web page save to the view model's SaveWebCommand. There
        /// is no manager reset or error handling here, so command errors propagate.
        /// </summary>
        private void SaveWebPageImage_Click(object sender, RoutedEventArgs e)
        {
            Popup guide = Application.Current.Properties["capturePopup"] as Popup;
            if (guide != null)
            {
                Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                guide.IsOpen = false;
            }
            menuSaveWebPageImage.Background = this.menuSaveWebLink.Background;
            ((FloatingToolbarModel)DataContext).SaveWebCommand.Execute(null);
        }

        /// <summary>
        /// Web image capture uses the background save path instead of the foreground one.
        /// </summary>
        private void menuSaveWebImage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                myCapture.ResetManager();
                myCapture.SaveOperationBackground(Global.SaveTypes.WEBIMAGE);

                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }
                menuSaveWebPageImage.Background = this.menuSaveWebLink.Background;
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle3, FloatingToolbarRes.ErrorMsg3, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }
        }

        /// <summary>
        /// Saves pending changes in the shared database context first. It then closes the Container
        /// window and clears its property, so no code reaches a closed window through it.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IxderaLocalDatabaseEntities context = DataRepository.GetDatabasesContext();
            context.SaveChanges();

            //remove main toolbar app - also
            Window container = Application.Current.Properties["Container"] as Window;
            if (container != null)
            {
                container.Close();
            }
            Application.Current.Properties["Container"] = null;
        }

        /// <summary>
        /// Case-insensitive test against eight image extensions, which include the leading dot that
        /// Path.GetExtension returns. For example, .JPG becomes .jpg and matches, while an empty
        /// extension returns false.
        /// </summary>
        private bool IsImageFile(string fileExten)
        {
            fileExten = fileExten.ToLower();

            if (fileExten == ".bmp")
            {
                return true;
            }

            if (fileExten == ".gif")
            {
                return true;
            }

            if (fileExten == ".jpeg")
            {
                return true;
            }

            if (fileExten == ".jpg")
            {
                return true;
            }

            if (fileExten == ".png")
            {
                return true;
            }

            if (fileExten == ".psd")
            {
                return true;
            }

            if (fileExten == ".psp")
            {
                return true;
            }

            if (fileExten == ".tif")
            {
                return true;
            }

            return false;
            
        }



        /// <summary>
        /// Exact, case-sensitive match against twelve document and archive extensions, so .PDF in
        /// capitals does not match.
        /// </summary>
        private bool IsDocumentFile(string fileExten)
        {

            if (fileExten == ".doc")
            {
                return true;
            }

            if (fileExten == ".msg")
            {
                return true;
            }

            if (fileExten == ".docx")
            {
                return true;
            }

            if (fileExten == ".rtf")
            {
                return true;
            }

            if (fileExten == ".txt")
            {
                return true;
            }

            if (fileExten == ".pps")
            {
                return true;
            }

            if (fileExten == ".ppt")
            {
                return true;
            }

            if (fileExten == ".wps")
            {
                return true;
            }

            if (fileExten == ".zip")
            {
                return true;
            }

            if (fileExten == ".pdf")
            {
                return true;
            }

            if (fileExten == ".wpd")
            {
                return true;
            }

            if (fileExten == ".eml")
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Exact, case-sensitive match against twenty-two audio and video extensions. Unlike
        /// IsImageFile it does not lower-case, so .mp3 returns true but .MP3 returns false.
        /// </summary>
        private bool IsMediaFile(string fileExten)
        {

            if (fileExten == ".aac")
            {
                return true;
            }

            if (fileExten == ".aif")
            {
                return true;
            }

            if (fileExten == ".iff")
            {
                return true;
            }

            if (fileExten == ".m3u")
            {
                return true;
            }

            if (fileExten == ".mid")
            {
                return true;
            }

            if (fileExten == ".midi")
            {
                return true;
            }

            if (fileExten == ".ra")
            {
                return true;
            }

            if (fileExten == ".ram")
            {
                return true;
            }

            if (fileExten == ".wav")
            {
                return true;
            }

            if (fileExten == ".wma")
            {
                return true;
            }

            if (fileExten == ".asf")
            {
                return true;
            }

            if (fileExten == ".asx")
            {
                return true;
            }

            if (fileExten == ".avi")
            {
                return true;
            }

            if (fileExten == ".mov")
            {
                return true;
            }

            if (fileExten == ".mp4")
            {
                return true;
            }

            if (fileExten == ".mpg")
            {
                return true;
            }

            if (fileExten == ".qt")
            {
                return true;
            }

            if (fileExten == ".rm")
            {
                return true;
            }

            if (fileExten == ".swf")
            {
                return true;
            }

            if (fileExten == ".wmv")
            {
                return true;
            }

            if (fileExten == ".mp3")
            {
                return true;
            }

            if (fileExten == ".mpa")
            {
                return true;
            }

            return false;

        }


        //---------------------------------------------
        private void LinkBarBtn_Click(object sender, RoutedEventArgs e)
        {
            myCapture.ResetManager();
            try
            {
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }
                menuSaveWebLink.Background = this.menuSaveWebPage.Background;
                ((FloatingToolbarModel)DataContext).SaveWebLinkCommand.Execute(null);
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle4, FloatingToolbarRes.ErrorMsg4, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }
        }


        /// <summary>
        /// Like LinkBarBtn_Click, but runs SaveWebVideoLinkCommand and reuses the fourth error
        /// message.
        /// </summary>
        private void menuSaveWebVideo_Click(object sender, RoutedEventArgs e)
        {
            myCapture.ResetManager();
            try
            {
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }
                menuSaveWebVideo.Background = this.menuSaveWebPage.Background;
                ((FloatingToolbarModel)DataContext).SaveWebVideoLinkCommand.Execute(null);
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle4, FloatingToolbarRes.ErrorMsg4, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }
        }

        /// <summary>
        /// Picture capture. Here the guide is closed and the background set before the manager is
        /// reset, all inside the try.
        /// </summary>
        private void PictureBarBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }

                PictureBarBtn.Background = this.menuSaveWebLink.Background;
   
                myCapture.ResetManager();
                myCapture.SaveOperationForeground(Global.SaveTypes.PICTURE);
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle5, FloatingToolbarRes.ErrorMsg5, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }

        }

        /// <summary>
        /// Text capture in the foreground, with its own error message.
        /// </summary>
        private void TextBarBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }

                PictureBarBtn.Background = this.menuSaveWebLink.Background;

                myCapture.ResetManager();
                myCapture.SaveOperationForeground(Global.SaveTypes.TEXT);
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle6, FloatingToolbarRes.ErrorMsg6, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }

        }

        /// <summary>
        /// Acts on whichever of the two mutually exclusive menu options is checked. Hide minimizes
        /// the bar, which OnStateChanged may send to the tray; close app closes the Container
        /// window. With neither option checked, nothing happens.
        /// </summary>
        private void HideBarBtn_Click(object sender, RoutedEventArgs e)
        {
            if (menuHidebar.IsChecked)
            {
                this.WindowState = WindowState.Minimized;
            }
            else
            {
                if (menuCloseApp.IsChecked)
                {
                    Window container = Application.Current.Properties["Container"] as Window;
                    if (container != null)
                    {
                        container.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Email capture through the background path; here the error is logged before it is shown.
        /// </summary>
        private void EmailBarBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    guide.IsOpen = false;
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                }
                EmailBarBtn.Background = this.menuSaveWebLink.Background;
                myCapture.ResetManager();
                myCapture.SaveOperationBackground(Global.SaveTypes.EMAIL);
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle7, FloatingToolbarRes.ErrorMsg7, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// The close-app and hide-bar items uncheck each other, so at most one is checked;
        /// exceptions, such as while controls are still loading, are ignored.
        /// </summary>
        private void menuCloseApp_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                menuHidebar.IsChecked = false;
            }
            catch { }
        }

        private void menuHidebar_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                menuCloseApp.IsChecked = false;
            }
            catch { }
        }

        /// <summary>
        /// Menu version of clip capture, with no guide handling, background change or cursor reset.
        /// </summary>
        private void menuSaveClip_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                myCapture.ResetManager();
                myCapture.SaveOperationForeground(Global.SaveTypes.CLIP);
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle8, FloatingToolbarRes.ErrorMsg8, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }
        }

        private void IconBtn_Drop(object sender, DragEventArgs e)
        {
            return;
        }

        private void ClipImageBarBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            ClipImageBarBtn.Background = this.menuSaveWebLink.Background;
        }

        /// <summary>
        /// The hide menu item always minimizes, whatever the hide and close option checks are.
        /// </summary>
        private void menuHidebar_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
            return;
        }

        /// <summary>
        /// Does not exit the app: it hides the main view window, runs a silent update check through
        /// VersionHelper, then hides the bar.
        /// </summary>
        private void menuCloseApp_Click(object sender, RoutedEventArgs e)
        {
            MainViewWindow win = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (win != null)
            {
                win.Hide();
            }

            //just in case update call failed at the WPF main start up
            VersionHelper helper = new VersionHelper();
            helper.SilentUpdate();

            Hide();
        }
        /// <summary>
        /// The web page and web link items uncheck each other and update the web button tooltip.
        /// The null checks cover Checked firing while the XAML is still loading and the other item
        /// is not yet assigned.
        /// </summary>
        private void menuSaveWebPage_Checked(object sender, RoutedEventArgs e)
        {
            if (menuSaveWebLink != null)
            {
                menuSaveWebLink.IsChecked = false;                
                WebPageBarBtn.ToolTip = "Save web page or link --- Currently set to save web page";
            }
        }

        private void menuSaveWebLink_Checked(object sender, RoutedEventArgs e)
        {
            if (menuSaveWebPage != null)
            {
                menuSaveWebPage.IsChecked = false;                
                WebPageBarBtn.ToolTip = "Save web page or link --- Currently set to save web link";
            }
        }

        /// <summary>
        /// Checking web image unchecks the window and clip items; their own Checked handlers do
        /// nothing.
        /// </summary>
        private void menuSaveWebImage_Checked(object sender, RoutedEventArgs e)
        {
            if (menuSaveAppWindow != null)
            {
                menuSaveAppWindow.IsChecked = false;
            }

            if (menuSaveClip != null)
            {
                menuSaveClip.IsChecked = false;
            }
        }

        private void menuSaveAppWindow_Checked(object sender, RoutedEventArgs e)
        {
            return;
        }

        private void menuSaveClip_Checked(object sender, RoutedEventArgs e)
        {
            return;
        }

        /// <summary>
        /// Web page save through the view model's SaveWebPageCommand; any override cursor is
        /// cleared afterwards.
        /// </summary>
        private void menuSaveWebPage_Click(object sender, RoutedEventArgs e)
        {
            myCapture.ResetManager();
            try
            {
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }
                menuSaveWebPage.Background = this.menuSaveWebLink.Background;
                ((FloatingToolbarModel)DataContext).SaveWebPageCommand.Execute(null);
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle9, FloatingToolbarRes.ErrorMsg9, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Tick counter used only by timer2_Tick.
        /// </summary>
        private int ticks;

        /// <summary>
        /// tickCount counts timer1 ticks toward the 120-tick shrink threshold. toolbarSleep is true
        /// while the bar is shrunken. isWindowMoved is set once the window has moved, and it lets a
        /// mouse-up record the new position.
        /// </summary>
        private int tickCount;
        private bool toolbarSleep;
        private bool isWindowMoved = false;

        /// <summary>
        /// Runs each second. While the main window is in normal state, a shrunken bar is restored
        /// to full size at its saved or default position, and a bar of any other width is widened
        /// back. The bar shrinks only after 120 counted ticks, when the main window is neither
        /// normal nor maximized and the icon is still visible.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (mainWindow == null)
                return;

            if (mainWindow.WindowState == WindowState.Normal)
            {
                if (toolbarSleep)
                {
                    IconBtn.Visibility = Visibility.Visible;
                    this.Width = WINDOW_WIDTH;
                    WebPageBarBtn.Width = WEB_BUTTON_WIDTH;

                    // The default spot mirrors OnInitialized: 5 pixels from the right edge and 53
                    // from the top. It is used only when no dragged position was recorded.
                    double left = SystemParameters.PrimaryScreenWidth - this.Width - 5;
                    double top = 53;
                    if (windowTopPostion == 0 && windowLeftPostion == 0)
                    {
                        this.Top = top;
                        this.Left = left;
                    } else {
                        this.Top = windowTopPostion;
                        this.Left = windowLeftPostion;
                    }

                    this.Opacity = 1.0;
                    WebPageBarBtn.Style = (Style)this.Resources["aeroNormalColorSplitButtonStyle"];
                    txtblkWeb.Text = FloatingToolbarRes.txtblkWeb_Text;

                    tickCount = 0;

                    // Loads the web capture image from the install Resource folder; OnLoad caching
                    // reads the file fully at load time.
                    BitmapImage bi = new BitmapImage();
                    bi.BeginInit();
                    string appStartUpPath = Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;
                    bi.UriSource = new Uri(appStartUpPath + @"\Resource\WebCapture.png");
                    bi.CacheOption = BitmapCacheOption.OnLoad;
                    Image_2.Source = bi;
                    bi.EndInit();

                    toolbarSleep = false;

                }

                else if (this.Width != WINDOW_WIDTH)
                {
                    IconBtn.Visibility = Visibility.Visible;
                    this.Width = WINDOW_WIDTH;
                    this.Opacity = 1.0;
                    txtblkWeb.Text = FloatingToolbarRes.txtblkWeb_Text;

                    tickCount = 0;
                }
            }

            // The first 120 ticks after a reset only count up; at one tick per second that is
            // about two minutes.
            if (tickCount < 120)
            {
                tickCount++;
                return;
            }

            // A visible main window restarts the count, so the bar shrinks only if the main window
            // stays minimized through a full count.
            if (this.mainWindow.WindowState == WindowState.Normal || this.mainWindow.WindowState == WindowState.Maximized)
            {
                tickCount = 0;
                return;
            }

            // The bar is already shrunken, so there is nothing more to do.
            if (IconBtn.Visibility == Visibility.Collapsed)
            {
                return;
            }

            IconBtn.Visibility = Visibility.Collapsed;
            txtblkWeb.Text = FloatingToolbarRes.ToolbarMinimizeText;
            WebPageBarBtn.Style = (Style)this.Resources["IxderaToolbarButtonStyle"];

            BitmapImage bi1 = new BitmapImage();
            bi1.BeginInit();
            string appStartUpPath1 = Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;
            bi1.UriSource = new Uri(appStartUpPath1 + @"\Resource\CollectSearch.ico");
            bi1.CacheOption = BitmapCacheOption.OnLoad;
            Image_2.Source = bi1;
            bi1.EndInit();

            // Under zh-CN the mini width is 90 / 2 = 45, elsewhere 90. The web button is then 20
            // pixels wider, 65 or 110.
            if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "zh-CN")
            {
                this.Width = MINI_WINDOW_WIDTH  / 2;
            }
            else
            {
                this.Width = MINI_WINDOW_WIDTH;
            }

            WebPageBarBtn.Width = this.Width + 20;
            this.Top = windowTopPostion;
            // When the bar was in the right half of the screen, its right edge is kept: with a
            // stored Left of 1500 and a width of 90, the new Left is 1500 + 345 - 90 = 1755. In
            // the left half, the left edge stays put.
            if (windowLeftPostion > SystemParameters.PrimaryScreenWidth / 2)
            {
                this.Left = windowLeftPostion + WINDOW_WIDTH - this.Width;
            }
            else
            {
                this.Left = windowLeftPostion;
            }

            toolbarSleep = true;

        }

        /// <summary>
        /// Hovering wakes a shrunken bar with the same steps timer1 uses when the main window comes
        /// back, and restarts the shrink count.
        /// </summary>
        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            if (toolbarSleep)
            {
                IconBtn.Visibility = Visibility.Visible;
                this.Width = WINDOW_WIDTH;
                WebPageBarBtn.Width = WEB_BUTTON_WIDTH;

                double left = SystemParameters.PrimaryScreenWidth - this.Width - 5;
                double top = 53;
                if (windowTopPostion == 0 && windowLeftPostion == 0)
                {
                    this.Top = top;
                    this.Left = left;
                }
                else
                {
                    this.Top = windowTopPostion;
                    this.Left = windowLeftPostion;
                }

                this.Opacity = 1.0;
                WebPageBarBtn.Style = (Style)this.Resources["aeroNormalColorSplitButtonStyle"];
                txtblkWeb.Text = FloatingToolbarRes.txtblkWeb_Text;

                tickCount = 0;

                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                string appStartUpPath = Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;
                bi.UriSource = new Uri(appStartUpPath + @"\Resource\WebCapture.png");
                bi.CacheOption = BitmapCacheOption.OnLoad;
                Image_2.Source = bi;
                bi.EndInit();
            }
        }

        /// <summary>
        /// Polls OpenProjectPageClosed, which must hold a bool, and stops and detaches itself once
        /// it is true.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            bool isClosed = (bool)Application.Current.Properties["OpenProjectPageClosed"];

            if (!isClosed)
            {
                return;
            }

            timer3.Stop();
            timer3.Tick -= new EventHandler(timer3_Tick);
        }

        public void RestartMainWindow()
        {
        }

        /// <summary>
        /// Drop target for the web button. HTML data is saved as a web page, and plain text
        /// starting with http (which covers https) as a web link. Dropped files are rejected with a
        /// message, and other text is marked handled without saving. Any error shows a generic
        /// message.
        /// </summary>
        private void WebPageBarBtn_Drop(object sender, DragEventArgs e)
        {
            myCapture.ResetManager();

            try
            {
                if (e.Data.GetDataPresent(DataFormats.Html))
                {
                    Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                    if (guide != null)
                    {
                        Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                        guide.IsOpen = false;
                    }

                    WebPageBarBtn.Background = this.menuSaveWebLink.Background;

                    e.Data.GetData(DataFormats.UnicodeText);
                    string dataHTML = e.Data.GetData(DataFormats.Html) as string;
                    myCapture.DropHtml = dataHTML;

                    myCapture.SaveOperationBackground(Global.SaveTypes.WEBPAGE);

                    e.Handled = true;
                }
                else if (e.Data.GetDataPresent(DataFormats.Text))
                {
                    string dataStr = e.Data.GetData(DataFormats.Text) as string;

                    if (dataStr.StartsWith("http"))
                    {
                        myCapture.DropLink = dataStr;
                        myCapture.SaveOperationBackground(Global.SaveTypes.WEBLINK);
                    }
                    e.Handled = true;
                }
                else if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle14,
                        FloatingToolbarRes.ErrorMsg14, MessageBoxButton.OK, MessageBoxImage.Information);

                    return;
                }
            }
            catch (Exception)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle10, FloatingToolbarRes.ErrorMsg10, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Case-insensitive substring search for any listed image extension anywhere in the text;
        /// for example, &lt;img src="a.PNG"&gt; and C:\pics\b.jpg both return true. Any occurrence
        /// counts, not just a trailing extension.
        /// </summary>
        private bool hasImageFile(string dropString)
        {
            bool HasImage = false;

            List<string> stringList = new List<string> { ".jpeg", ".jpg", ".exif", ".tiff", ".tif", ".tiff", ".raw", ".png", ".gif", ".bmp" };
            if (stringList.Any(x => dropString.IndexOf(x, StringComparison.OrdinalIgnoreCase) != -1))
            {
                HasImage = true;
            }

            return HasImage;
        }

        /// <summary>
        /// HTML drop: both the HTML and the Unicode text go onto the manager, the text as DropFile.
        /// An image extension in the text, or failing that in the HTML, triggers a background
        /// DROPIMAGE save. Otherwise the bar is activated and a message is shown.
        /// </summary>
        private void HandleDropHtml(DragEventArgs e)
        {
            var text1 = e.Data.GetData(DataFormats.UnicodeText) as string;
            var htmlString = e.Data.GetData(DataFormats.Html) as string;

            myCapture.DropHtml = htmlString;
            if (text1 != null)
            {
                myCapture.DropFile = text1;
            }

            bool ImageFound = false;
            if (text1 != null && hasImageFile(text1))
            {
                ImageFound = true;
            } else if (htmlString != null && hasImageFile(htmlString))
            {
                ImageFound = true;
            }                   

            if (ImageFound == false)
            {
                this.Activate();
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle11, FloatingToolbarRes.ErrorMsg11, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                myCapture.SaveOperationBackground(Global.SaveTypes.DROPIMAGE);
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Text drop: uses the HTML form if present, otherwise plain text. Only a document that
        /// contains an image extension is saved, as DROPIMAGE with the document in DropHtml; a
        /// missing or image-less document shows a message. Any exception shows a separate message,
        /// and the cursor is reset in every case.
        /// </summary>
        private void HandleDropText(DragEventArgs e)
        {
            bool captureImageFound = false;
            try
            {
                string document = e.Data.GetData(DataFormats.Html) as string;
                if (document == null)
                {
                    document = e.Data.GetData(DataFormats.Text) as string;
                }

                if (document == null)
                {
                    this.Activate();
                    UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle12, FloatingToolbarRes.ErrorMsg11, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                if (hasImageFile(document))
                {
                    captureImageFound = true;
                    myCapture.DropHtml = document;
                }

                if (captureImageFound == false)
                {
                    this.Activate();
                    UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle12, FloatingToolbarRes.ErrorMsg11, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    myCapture.SaveOperationBackground(Global.SaveTypes.DROPIMAGE);
                }
                e.Handled = true;
                return;
            }
            catch
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle13, FloatingToolbarRes.ErrorMsg13, MessageBoxButton.OK, MessageBoxImage.Information);
                Mouse.OverrideCursor = null;
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// File drop: only the first file is considered, and only an image extension is saved, in
        /// the foreground. Every return inside the try still passes through finally, so a null
        /// list, a non-image file or a failed save all end in the same message after the cursor
        /// reset.
        /// </summary>
        private void HandleDropFile(DragEventArgs e)
        {
            bool errorFound = false;
            string[] fileNames = null;
            try
            {
                fileNames = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (fileNames == null)
                {
                    errorFound = true;
                    return;
                }

                // An empty list throws here; the outer catch handles it, giving the same message.
                string fileName = fileNames[0];
                if (fileName == null)
                {
                    errorFound = true;
                    return;
                }
                string fileExten = System.IO.Path.GetExtension(fileName);
                if (IsImageFile(fileExten))
                {
                    try
                    {
                        myCapture.DropFile = fileName;
                        myCapture.SaveOperationForeground(Global.SaveTypes.DROPIMAGE);
                    }
                    catch (Exception)
                    {
                        errorFound = true;
                        return;
                    }
                } 
                else
                {
                    errorFound = true;
                    return;
                }
            }
            catch (Exception)
            {
                errorFound = true;
            }
            finally
            {
                Mouse.OverrideCursor = null;

                if (errorFound == true)
                {
                    this.Activate();
                    UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle14, FloatingToolbarRes.ErrorMsg14, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Routes a drop by format: HTML first, then text, then anything else as a file drop. The
        /// guide is closed and the manager reset before routing.
        /// </summary>
        private void PictureBarBtn_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;

            myCapture.ResetManager();

            Popup guide = Application.Current.Properties["capturePopup"] as Popup;
            if (guide != null)
            {
                Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                guide.IsOpen = false;
            }

            PictureBarBtn.Background = this.menuSaveWebLink.Background;

            if (e.Data.GetDataPresent(DataFormats.Html))
            {
                HandleDropHtml(e);
            }
            else if (e.Data.GetDataPresent(DataFormats.Text))
            {
                HandleDropText(e);
            }
            else
            {
                HandleDropFile(e);
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The web image button shares the picture drop handling.
        /// </summary>
        private void WebImageBarBtn_Drop(object sender, DragEventArgs e)
        {
            PictureBarBtn_Drop(sender, e);
        }

        /// <summary>
        /// Mail drop. Data carrying FileGroupDescriptorW descriptors is treated as attached message
        /// files: each content stream is saved in the background as MAIL, with the HTML and text
        /// payloads cleared. Otherwise HTML data is saved as HTMLMAIL together with its Unicode
        /// text, and anything else gets a message.
        /// </summary>
        private void EmailBarBtn_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;
            myCapture.ResetManager();

            OutlookDataObject odata = new OutlookDataObject(e.Data);
            if (odata != null)
            {
                string[] fileDescriptors = (string[])odata.GetData("FileGroupDescriptorW");
                if (fileDescriptors != null)
                {
                    MemoryStream[] fileContents = (MemoryStream[])odata.GetData("FileContents");

                    // handle each file in turn
                    for (int fileIndex = 0; fileIndex < fileDescriptors.Length; fileIndex++)
                    {
                        // fileContents must hold at least as many streams as there are
                        // descriptors, because the same index is used for both.
                        MemoryStream content = fileContents[fileIndex];

                        myCapture.DropHtml = null;
                        myCapture.DropText = null;
                        myCapture.DropStream = content;
                        myCapture.SaveOperationBackground(Global.SaveTypes.MAIL);
                    }

                    return;
                }
            }

            if (e.Data.GetDataPresent(DataFormats.Html))
            {
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }

                EmailBarBtn.Background = this.menuSaveWebLink.Background;

                string dataTxt = e.Data.GetData(DataFormats.UnicodeText) as string;
                string stg = e.Data.GetData(DataFormats.Html) as string;
                myCapture.DropHtml = stg;
                myCapture.DropText = dataTxt;

                myCapture.SaveOperationBackground(Global.SaveTypes.HTMLMAIL);
                return;
            }

            UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle14, FloatingToolbarRes.ErrorMsg14, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Document drop: text is refused, and the first dropped file is saved in the foreground as
        /// DROPIMAGE, MEDIA or DROPDOC according to its extension. Only IsImageFile lower-cases, so
        /// .JPG is saved as an image but .MP4 in capitals goes to DROPDOC.
        /// </summary>
        private void DocumentBarBtn_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;

            myCapture.ResetManager();

            Popup guide = Application.Current.Properties["capturePopup"] as Popup;
            if (guide != null)
            {
                Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                guide.IsOpen = false;
            }
            DocumentBarBtn.Background = this.menuSaveWebLink.Background;

            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                Mouse.OverrideCursor = null;
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle14, FloatingToolbarRes.ErrorMsg14, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }               

            string[] fileNames = null;
            try
            {
                fileNames = e.Data.GetData(DataFormats.FileDrop) as string[];
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle14, FloatingToolbarRes.ErrorMsg14, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // An empty or missing file list ends silently, with no message.
            if (fileNames == null || fileNames.Length == 0)
            {
                return;
            }

            string fileName = fileNames[0];
            if (fileName == null)
            {
                Mouse.OverrideCursor = null;
                return;
            }
            string fileExten = System.IO.Path.GetExtension(fileName);
            try
            {
                myCapture.DropFile = fileName;

                if (IsImageFile(fileExten))
                    myCapture.SaveOperationForeground(Global.SaveTypes.DROPIMAGE);
                else if (IsMediaFile(fileExten))
                    myCapture.SaveOperationForeground(Global.SaveTypes.MEDIA);
                else
                    myCapture.SaveOperationForeground(Global.SaveTypes.DROPDOC);
            }  
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle14, FloatingToolbarRes.ErrorMsg14, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            Mouse.OverrideCursor = null;
        }

        #region Events
        /// <summary>
        /// Any move marks the window as moved; the next left mouse-up then captures the position.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            isWindowMoved = true;
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isWindowMoved) {
                try
                { 
                    windowLeftPostion = ((Window)sender).Left;
                    windowTopPostion = ((Window)sender).Top;
                }
                catch { }
            }
        }

        /// <summary>
        /// Sets LoadHtmlPad, records the starting position as the remembered position, and gives a
        /// second instance a green two-pixel border.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["LoadHtmlPad"] = true;

            try
            {
                windowLeftPostion = ((Window)sender).Left;
                windowTopPostion = ((Window)sender).Top;
            }
            catch { }

            if (CollectSearch.GUI.Common.Globals.IsSecondInstance)
            {
                this.BorderThickness = new Thickness(2);
                this.BorderBrush = System.Windows.Media.Brushes.Green;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Shows the web email icon; errors are ignored.
        /// </summary>
        private void MouseOverHandler()
        {
            try
            {
                webEmailIcon.Visibility = Visibility.Visible;
            }
            catch { }
        }

        private void dragdropGrid_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Text drop: saves the Unicode text and the HTML form, which may be null, as DROPTEXT in
        /// the background. Non-text drops get a message and return before the cursor reset.
        /// </summary>
        private void TextBarBtn_Drop(object sender, DragEventArgs e)
        {
            e.Handled = true;

            myCapture.ResetManager();

            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                //used logic same as html dnd
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                    guide.IsOpen = false;
                }

                TextBarBtn.Background = this.menuSaveWebLink.Background;

                string rtfString = e.Data.GetData(DataFormats.UnicodeText) as string;
                string htmlString = e.Data.GetData(DataFormats.Html) as string;

                myCapture.DropHtml = htmlString;
                myCapture.DropText = rtfString;

                myCapture.SaveOperationBackground(Global.SaveTypes.DROPTEXT);
            }
            else
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle14, FloatingToolbarRes.ErrorMsg14, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Document capture through the background path, with its own error message.
        /// </summary>
        private void DocumentBarBtn_Click(object sender, RoutedEventArgs e)
        {
            myCapture.ResetManager();
            try
            {
                Popup guide = Application.Current.Properties["capturePopup"] as Popup;
                if (guide != null)
                {
                    guide.IsOpen = false;
                    Application.Current.Properties["CaptureGuideWindowOpened"] = false;
                }
                DocumentBarBtn.Background = this.menuSaveWebLink.Background;
                myCapture.SaveOperationBackground(Global.SaveTypes.DOCUMENT);
            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(FloatingToolbarRes.ErrorTitle15, FloatingToolbarRes.ErrorMsg15, MessageBoxButton.OK, MessageBoxImage.Information);
                Global.Logger.Error("Error logging", ex);
            }
        }

        /// <summary>
        /// Leaving the clip button re-applies the web-link item's background, as the MouseEnter
        /// handler does.
        /// </summary>
        private void ClipImageBarBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            ClipImageBarBtn.Background = this.menuSaveWebLink.Background;
        }

        /// <summary>
        /// Makes the current thread's principal the default for threads created later in this
        /// application domain; GetUserRole checks roles on the current principal.
        /// </summary>
        private void Window_Initialized(object sender, EventArgs e)
        {
            AppDomain.CurrentDomain.SetThreadPrincipal(Thread.CurrentPrincipal);
        }
        #endregion

        /// <summary>
        /// Clears all three save-mode checks and sets the one matching Globals.UserSetSaveMode,
        /// with plain save for any other value. It also runs as the messenger callback, so the
        /// checks follow option changes made after startup.
        /// </summary>
        private void GetUserOptionSetting()
        {
            menuSaveMode.IsChecked = false;
            menuSaveAsMode.IsChecked = false;
            menuSaveToFolderMode.IsChecked = false;

            if (Globals.UserSetSaveMode == Globals.SaveMode.SAVE)
            {
                menuSaveMode.IsChecked = true;
            }
            else if (Globals.UserSetSaveMode == Globals.SaveMode.SAVE_AS)
            {
                menuSaveAsMode.IsChecked = true;
            }
            else if (Globals.UserSetSaveMode == Globals.SaveMode.SAVE_FOLDER)
            {
                menuSaveToFolderMode.IsChecked = true;
            }
            else
            {
                menuSaveMode.IsChecked = true;
            }
        }


        /// <summary>
        /// Save-as mode requires activation. Without it, the user may open the upgrade page, and
        /// the checks are reset from the stored mode, which undoes the click. With activation, the
        /// mode is stored if it changed and the checks are re-synced.
        /// </summary>
        private void menuSaveAsMode_Click(object sender, RoutedEventArgs e)
        {
            if (!Global.HasActivated)
            {
                MessageBoxResult result = UIControls.MessageWindow.ShowMessage(MainToolbarViewRes.LicenseTitle, MainToolbarViewRes.LicenseUpgradeMsg, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    try
                    {
                        Process proc = new Process();
                        proc.StartInfo.FileName = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/upgrade";
                        proc.Start();
                    }
                    catch (Exception ex)
                    {
                        Global.Logger.Error(ex.Message);
                    }
                }

                GetUserOptionSetting();
                return;
            }


            if (Globals.UserSetSaveMode != Globals.SaveMode.SAVE_AS)
            {
                Globals.SetSaveMode(Globals.SaveMode.SAVE_AS);
                menuSaveMode.IsChecked = false;
                menuSaveToFolderMode.IsChecked = false;
                menuSaveAsMode.IsChecked = true;
            }
            GetUserOptionSetting();
        }

        /// <summary>
        /// Stores plain save mode if it changed, then re-syncs the three checks from Globals so
        /// they match the stored mode.
        /// </summary>
        private void menuSaveMode_Click(object sender, RoutedEventArgs e)
        {
            if (Globals.UserSetSaveMode != Globals.SaveMode.SAVE)
            {
                Globals.SetSaveMode(Globals.SaveMode.SAVE);
                menuSaveMode.IsChecked = true;
                menuSaveAsMode.IsChecked = false;
                menuSaveToFolderMode.IsChecked = false;
            }
            GetUserOptionSetting();
        }

        /// <summary>
        /// Same steps as menuSaveMode_Click, for saving to a folder.
        /// </summary>
        private void menuSaveToFolderMode_Click(object sender, RoutedEventArgs e)
        {
            if (Globals.UserSetSaveMode != Globals.SaveMode.SAVE_FOLDER)
            {
                Globals.SetSaveMode(Globals.SaveMode.SAVE_FOLDER);
                menuSaveMode.IsChecked = false;
                menuSaveAsMode.IsChecked = false;
                menuSaveToFolderMode.IsChecked = true;
            }
            GetUserOptionSetting();
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
        }
    }
}
