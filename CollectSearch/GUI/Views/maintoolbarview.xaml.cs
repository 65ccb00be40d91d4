/*
 * Code-behind for the main toolbar's menus (File, Project, View, Option, Help) and its search
 * button. Most handlers open a dialog, start an external process, or broadcast a named message on
 * MainMessenger so other views can react. The handlers also read and write shared state: Globals,
 * Global.HasActivated, ConnectivityStatus.IsOffline and Application.Current.Properties. The
 * online-user-name and sign-out menu items are recomputed from the authorization and offline flags
 * in several places: at construction, when the File menu is clicked, on the "Online login status
 * changed" message, and in the sign-in, sign-out and offline handlers. User preferences are
 * persisted either in isolated storage files or in the local database's "default" workspace row.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using System.Web.ClientServices;
using System.Web.Security;
using System.Windows;
using System.Windows.Media;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.ViewModels;
using CollectSearch.Properties;
using CollectSearch.Utils;
using DataLayer;
using CDO;
using Utilities.Global;
using SoftwareLocker;
using System.Configuration;

#endregion

namespace CollectSearch.GUI.Views {
    /// <summary>
    ///     Interaction logic for MainToolbarView.xaml
    /// </summary>
    public partial class MainToolbarView : ViewBase {
        /// <summary>
        /// Created in the constructor and set as DataContext. Because it is readonly, the binding
        /// source never changes for the lifetime of this view.
        /// </summary>
        private readonly MainToolbarViewModel myVm;
        /// <summary>
        /// Remembers the last search window, so a later click can activate it instead of opening a
        /// second one. It is null until the search button is first clicked.
        /// </summary>
        private SearchDialog mySearchDialog;

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first, because the named menu items referenced below are
        /// null until the XAML is loaded.
        /// </summary>
        public MainToolbarView() {
            InitializeComponent();

            myVm = new MainToolbarViewModel();
            DataContext = myVm;

            // The if/else that follows can override this block. For example, with HasActivated
            // true and IsOffline false, this block collapses the user name, but the else branch
            // below makes it visible again, so both items end up visible.
            if ( Utilities.Global.Global.HasActivated ) {
                menuOnlineUserName.Visibility = Visibility.Collapsed;
                menuSignOut.Visibility = Visibility.Visible;
            }

            if ( Global.HasActivated && ConnectivityStatus.IsOffline ) {
                menuSignOut.Visibility = Visibility.Visible;
            }
            else {
                menuOnlineUserName.Visibility = Visibility.Visible;
            }

            // A missing key yields null, which the check below treats as false. Only a stored true
            // makes the menu item start checked.
            bool? openRecordAfterSave = ( bool? )Application.Current.Properties["OpenRecordAfterSave"];
            if ( (openRecordAfterSave != null) && ( (bool)openRecordAfterSave == true ) ) {
                OpenRecordMenu.IsChecked = true;
            }
            else {
                OpenRecordMenu.IsChecked = false;
            }
            // An instance created later skips registration when a handler is already registered
            // under this message name. This avoids adding a second UpdateLoginStatus for the same
            // message.
            if ( !MainMessenger.HasRegister( "Online login status changed" ) ) {
                MainMessenger.Register<bool>( "Online login status changed", ( UpdateLoginStatus ) );
            }
        }
        #endregion

        /// <summary>
        /// Recomputes the login-related items every time the File menu is clicked, so they reflect
        /// connectivity at that moment. There are three cases: authorized and online, authorized
        /// but flagged offline, and not authorized. In the last two cases the live internet check
        /// decides what the user-name item shows.
        /// </summary>
        private void myFileMenuItemBtn_Click( object sender, RoutedEventArgs e ) {
            bool isInternetOn = Globals.InternetGetConnectedState();

            if ( Globals.IsAuthorized && !ConnectivityStatus.IsOffline ) {
                menuOnlineUserName.Visibility = Visibility.Collapsed;
                menuSignOut.Visibility = Visibility.Visible;
            }
            else if ( Globals.IsAuthorized && ConnectivityStatus.IsOffline ) {
                if ( isInternetOn ) {
                    menuOnlineUserName.Visibility = Visibility.Visible;
                    menuOnlineUserName.Header = MainToolbarViewRes.menuOnlineUserName_Header;
                }
                else {
                    menuOnlineUserName.Visibility = Visibility.Collapsed;
                }
                menuSignOut.Visibility = Visibility.Visible;
            }
            else {
                menuOnlineUserName.Visibility = Visibility.Visible;
                if ( isInternetOn ) {
                    menuOnlineUserName.Header = MainToolbarViewRes.menuOnlineUserName_Header;
                }
                else {
                    menuOnlineUserName.Header = MainToolbarViewRes.menuLocalUserName_Header;
                }
                menuSignOut.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hover highlight: text and button turn dark blue on enter, and the matching MouseLeave
        /// turns them white again. The other menu buttons repeat this pattern.
        /// </summary>
        private void myFileMenuItemBtn_MouseEnter( object sender, System.Windows.Input.MouseEventArgs e )
        {
            this.fileTxBlk.Foreground = Brushes.DarkBlue;
            this.myFileMenuItemBtn.Foreground = Brushes.DarkBlue;
        }

        private void myFileMenuItemBtn_MouseLeave( object sender, System.Windows.Input.MouseEventArgs e )
        {
            this.fileTxBlk.Foreground = Brushes.White;
            this.myFileMenuItemBtn.Foreground = Brushes.White;            
        }

        /// <summary>
        /// A new MenuManager is created on each click, so no menu state is kept between clicks in
        /// this view.
        /// </summary>
        private void editMenuItem_Click( object sender, RoutedEventArgs e ) {
            new MenuManager().Menu_Click( sender, e );
        }

        #region File Menu

        /// <summary>
        /// The dialog is modal and its result is ignored. Any exception from building or showing it
        /// is reported to the user and logged, not rethrown.
        /// </summary>
        private void menuNewProject_Click( object sender, RoutedEventArgs e ) {
            try {
                new CreateProjectDialog
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    }.ShowDialog();
            }
            catch ( Exception ex ) {
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.NewProjectCaption, MainToolbarViewRes.FailCreatecollectionMsg, MessageBoxButton.OK, MessageBoxImage.Error );
                Global.Logger.Error( "Error logging", ex );
            }
        }

        /// <summary>
        /// ShowDialog returns bool?, so comparing with true excludes both false and null. The
        /// category tree reload is requested only when the user confirmed and the dialog actually
        /// produced a category.
        /// </summary>
        private void menuNewCategory_Click( object sender, RoutedEventArgs e ) {
            CreateCategoryDialog dlg;
            try {
                dlg = new CreateCategoryDialog
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                var result = dlg.ShowDialog();
                if ( result == true && dlg.NewCategory != null ) {
                    MainMessenger.NotifyColleagues( "Nav Mgr Reload Category Tree Node Request" );
                }
            }
            catch ( Exception ex ) {
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.NewCategoryCaption, MainToolbarViewRes.FailCreateCategoryMsg, MessageBoxButton.OK, MessageBoxImage.Error );
                Global.Logger.Error( "Error logging", ex );
            }
        }

        /// <summary>
        /// Same flow as categories: a confirmed dialog with a non-null NewTag triggers a reload of
        /// the tag tree node through the messenger.
        /// </summary>
        private void menuNewTag1_Click( object sender, RoutedEventArgs e ) {
            CreateTagDialog dlg;
            try {
                dlg = new CreateTagDialog
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                var result = dlg.ShowDialog();
                if ( result == true && dlg.NewTag != null ) {
                    MainMessenger.NotifyColleagues( "Nav Mgr Reload Tag Tree Node Request" );
                }
            }
            catch ( Exception ex ) {
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.NewTagCaption, MainToolbarViewRes.FailCreateTagMsg, MessageBoxButton.OK, MessageBoxImage.Error );
                Global.Logger.Error( "Error logging", ex );
            }
        }

        /// <summary>
        /// OpenProjectDialog serves both opening and deleting projects; the page-type argument
        /// selects the mode.
        /// </summary>
        private void menuOpenProject_Click( object sender, RoutedEventArgs e ) {
            try
            {
                new OpenProjectDialog( OpenProjectDialog.OpenPageType.OPEN_PROJECT )
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    }.ShowDialog();

            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(MainToolbarViewRes.OpenProjectCaption, MainToolbarViewRes.OpenProjectMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                Global.Logger.Error("Error logging", ex);
            }
        }

        private void menuDeleteProject_Click( object sender, RoutedEventArgs e ) {
            try
            {
                new OpenProjectDialog( OpenProjectDialog.OpenPageType.DELETE_PROJECT )
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    }.ShowDialog();

            }
            catch (Exception ex)
            {
                UIControls.MessageWindow.ShowMessage(MainToolbarViewRes.DeleteProjectCaption, MainToolbarViewRes.DeleteProjectMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                Global.Logger.Error("Error logging", ex);
            }
        }

        /// <summary>
        /// The dialog is constructed outside the try, so an exception from its constructor
        /// propagates to the caller instead of producing the error message below.
        /// </summary>
        private void menuDeleteCategory_Click( object sender, RoutedEventArgs e ) {
            var deleteCategoryDialog = new DeleteCategoryDialog();
            try {
                deleteCategoryDialog.ShowDialog();
            }
            catch ( Exception ex ) {
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.DeleteCategoryCaption, MainToolbarViewRes.DeleteCategoryMsg, MessageBoxButton.OK, MessageBoxImage.Error );
                Global.Logger.Error( "Error logging", ex );
            }
        }

        private void menuDeleteTag_Click( object sender, RoutedEventArgs e ) {
            var deleteTagDialog = new DeleteTagDialog();
            try {
                deleteTagDialog.ShowDialog();
            }
            catch ( Exception ex ) {
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.DeleteTagCaption, MainToolbarViewRes.DeleteProjectMsg, MessageBoxButton.OK, MessageBoxImage.Error );
                Global.Logger.Error( "Error logging", ex );
            }
        }
        #region File>>Save n SaveAs to ....
        
        /// <summary>
        /// Save As needs an open record that has an EntityKey. Otherwise the user is told to select
        /// a record. The save work is delegated to a helper chosen per record by GetMyHelper; a
        /// null helper ends the call silently.
        /// </summary>
        private void menuSaveAs_Click( object sender, RoutedEventArgs e ) {
            Record record = Globals.OpenRecord;

            if ( record == null || record.EntityKey == null ) {
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.SaveAsCaption, MainToolbarViewRes.SelectRecordMsg, MessageBoxButton.OK, MessageBoxImage.Information );
                return;
            }

            SubTabHelperBase helper = SubTabHelperBase.GetMyHelper( record );
            if ( helper == null ) {
                return;
            }

            helper.SaveAs( record );
        }

        /// <summary>
        /// Builds an MHTML message from the file at the open record's path using CDO's
        /// CreateMHTMLBody, then sends it with the given subject, sender and recipient. Failures
        /// are logged and rethrown, so any caller must handle them.
        /// </summary>
        protected void SendEmail(string emailFrom, string emailTo, string subject, string MHTmessage)
        {
            try 
            { 
               Message objCDOMsg = new Message(); 
               objCDOMsg.MimeFormatted = true; 
 
                 string filename  = Globals.GetRecordPath(Globals.OpenRecord);
                               
               objCDOMsg.CreateMHTMLBody(filename, 
                         CdoMHTMLFlags.cdoSuppressNone, "", "");
 
                 objCDOMsg.MimeFormatted = true; 
                 objCDOMsg.Subject = subject; 
                 objCDOMsg.Sender = emailFrom; 
                 objCDOMsg.To = emailTo; 
                 objCDOMsg.Send();
            } 
            catch ( Exception ex ) { 
                Global.Logger.Error( "Error logging", ex );
                throw;
            }       
       }

                /// <summary>
                /// Shares the open record through the MAPI mail dialog. The attachment and body are
                /// chosen by file extension or record type. The attachment is copied into the
                /// project folder under the record's name, the dialog is shown, and the copy is
                /// queued for later deletion. Nothing happens when no record is open.
                /// </summary>
                private void menuSendEmail_Click(object sender, RoutedEventArgs e)
                {
                    String attachment = null;
                    Project p = Globals.OpenProject;
                    Record r = Globals.OpenRecord;
                    if ( r == null ) {
                        return;
                    }
                    string path = Globals.GetRecordPath(r);
                    string subject = null;
                    if ( r != null ) {
                       subject = r.RecordName;
                           }  
                    else { 
                       subject = "Collection Summary";
                        }
                    // Default body. Record types not matched below keep it and get no attachment.
                    string body = "I would like to share my collected with you.";

                    // The extension test is case-sensitive, so a path ending in ".HTM" falls
                    // through to the record-type checks. The CDO message built here is discarded
                    // without sending; the attachment remains the .htm/.html file itself.
                    if (path.EndsWith(".htm") || path.EndsWith(".html"))
                    {
                        attachment = path;
                        body = "Shared the collected content '"+ r.RecordName + "' is in the attachment.";
                        Message mhtMsg = new Message();
                        mhtMsg.MimeFormatted = true;
                        mhtMsg.CreateMHTMLBody( attachment, CdoMHTMLFlags.cdoSuppressNone, "", "" );
                        mhtMsg = null;
                    }
                    else if ((r.RecordType == "Web Image") ||
                        (r.RecordType == "Picture") ||
                        (r.RecordType == "Citation") ||
                        (r.RecordType == "Email") ||
                        (r.RecordType == "Note") ||
                        (r.RecordType == "Media") ||
                        (r.RecordType == "Document"))
                    {
                        // These record types attach their stored file unchanged, with a body
                        // naming the record.
                        attachment = path;
                        body = "Shared the collected content '" + r.RecordName + "' is in the attachment.";
                    }
                    else if (r.RecordType == "HyperLink")
                    {
                        // A HyperLink record sends only its link as the body, with no attachment.
                        body = r.Link; 
                    }

                   
                    // targetPath stays null when there is no attachment, which skips both the file
                    // copy and Files.Add.
                    string targetPath = null;
                    String tmpp = Globals.GetProjectPath(p);
                    if ( attachment != null )
                    {
                        // A project summary file is renamed after the project
                        // ("<project>_ProjectSum.xaml"). Any other attachment is renamed after the
                        // record, keeping its extension. For example, record "Trip" with
                        // attachment "a.jpg" becomes "<project path>Trip.jpg". Because the names
                        // are joined by plain concatenation, the file lands inside the project
                        // folder only if the returned project path ends with a separator.
                        if ( attachment.EndsWith( "ProjectSummary.xaml" ) )
                        {
                        targetPath = tmpp + Globals.RemoveIllegalPathChars( p.ProjectName ) + "_ProjectSum.xaml";
                    }
                    else
                    {
                        targetPath = tmpp + Globals.RemoveIllegalPathChars( r.RecordName ) + Path.GetExtension( attachment );
                    }
                        // Overwrite is true, so an earlier copy with the same name is replaced.
                        File.Copy( attachment, targetPath, true );
                    }
                    MapiMailMessage email = new MapiMailMessage(subject, body);

                    if (targetPath != null)
                    {
                        email.Files.Add(targetPath);
                    }
                    // The working directory is saved and restored around the mail dialog, so
                    // whatever the dialog does to the process working directory does not affect
                    // later relative paths.
                    string orginalPath = Directory.GetCurrentDirectory();
                    email.ShowDialog();
                    Directory.SetCurrentDirectory( orginalPath );

                    // Adds the copied file to the deletion list stored in deleteFiles.xml under
                    // the root path held in application properties, so the temporary copy can be
                    // cleaned up later.
                    string xmlFilePath = ( Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string ) + "\\deleteFiles.xml";
                    Utilities.CleanFiles.GetInstance().AddToDeleteList( xmlFilePath, targetPath );
                }

                private void menuUpSync_Click( object sender, RoutedEventArgs e ) {
                }

                /// <summary>
                /// Calls the same save routine that Exit runs before shutting down.
                /// </summary>
                private void menuSave_Click( object sender, RoutedEventArgs e ) {
                    Globals.SaveToDabase();
                }
                #endregion

        /// <summary>
        /// Marking the event handled stops it from bubbling to the parent menu item. The handler
        /// switches to the online tab and shows the personal page. If the offline flag is set, the
        /// user-name item is shown again so the user can retry.
        /// </summary>
        private void menuOnlineUserName_Click( object sender, RoutedEventArgs e ) {
            e.Handled = true;
            menuOnlineUserName.Visibility = Visibility.Collapsed;
            menuSignOut.Visibility = Visibility.Visible;

            MainMessenger.NotifyColleagues( "Swtich to Online Tab" );
            MainMessenger.NotifyColleagues( "Display Online Personal Page" );
            if ( ConnectivityStatus.IsOffline ) {
                menuOnlineUserName.Visibility = Visibility.Visible;
                menuSignOut.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// With client application services, calling ValidateUser with empty strings lets the
        /// configured credentials provider supply the credentials. On a WebException the user can
        /// press OK to switch to offline mode and validate again. If validation still fails, an
        /// error is shown and the application shuts down; the method then returns false.
        /// </summary>
        private bool ValidateUsingCredentialsProvider() {
            bool isUserAccessable = false;

            try {
                isUserAccessable = Membership.ValidateUser( string.Empty, string.Empty );
            }
            catch ( System.Net.WebException ) {
                if ( MessageBoxResult.OK == UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.AuthenticationCaption, MainToolbarViewRes.AuthenticationNoAccessMsg + Environment.NewLine + MainToolbarViewRes.AuthenticationNoAccessMsg2, MessageBoxButton.OKCancel, MessageBoxImage.Warning ) ) {
                    ConnectivityStatus.IsOffline = true;

                    isUserAccessable = Membership.ValidateUser( string.Empty, string.Empty );
                }
            }

            if ( isUserAccessable == false ) {
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.NotLoggedInCaption, MainToolbarViewRes.FailAuthenticateMsg, MessageBoxButton.OK, MessageBoxImage.Error );
                Application.Current.Shutdown();
            }

            return isUserAccessable;
        }
        
        
        /// <summary>
        /// Maps isLogin, IsAuthorized and IsOffline to one of four status-bar messages and sets
        /// user-name visibility to match. Each branch posts its message. Example: isLogin true,
        /// authorized, offline gives HasLoginLocallyMsg with the user name visible. Whenever
        /// isLogin is false, the last branch runs regardless of the flags.
        /// </summary>
        private void UpdateLoginStatus( bool isLogin ) {
          
            string statusMessage = string.Empty;
            if ( isLogin && Globals.IsAuthorized && !ConnectivityStatus.IsOffline ) {
                statusMessage = MainToolbarViewRes.HasLoginMsg;
                menuOnlineUserName.Visibility = Visibility.Collapsed;
                MainMessenger.NotifyColleagues( "MainWindowView Statusbar Message Changed", statusMessage );
            }
            else if ( isLogin && !Globals.IsAuthorized && !ConnectivityStatus.IsOffline ) {
                statusMessage = MainToolbarViewRes.HasOnlineNotLoginMsg;
                menuOnlineUserName.Visibility = Visibility.Collapsed;
                MainMessenger.NotifyColleagues( "MainWindowView Statusbar Message Changed", statusMessage );
            }
            else if ( isLogin && Globals.IsAuthorized && ConnectivityStatus.IsOffline ) {
                statusMessage = MainToolbarViewRes.HasLoginLocallyMsg;
                menuOnlineUserName.Visibility = Visibility.Visible;
                MainMessenger.NotifyColleagues( "MainWindowView Statusbar Message Changed", statusMessage );
            }

            else {
                statusMessage = MainToolbarViewRes.HasNotLoginMsg;
                menuOnlineUserName.Visibility = Visibility.Visible;
                MainMessenger.NotifyColleagues( "MainWindowView Statusbar Message Changed", statusMessage );
            }
        }

        /// <summary>
        /// Overwrites the isolated-storage "RememberMeChecked" file with "false". The empty catch
        /// lets sign-out continue if storage fails. The view then sets the offline flag, clears the
        /// authorized and local-login flags, and tells the Home tab to log off. The two menu items
        /// are reset after either the normal or the WebException path.
        /// </summary>
        private void menuSignOut_Click( Object sender, RoutedEventArgs e ) {

            e.Handled = true;
            try {
                try {
                    IsolatedStorageFile isolatedStore = IsolatedStorageFile.GetUserStoreForAssembly();
                    using (var isolatedStream = new IsolatedStorageFileStream("RememberMeChecked", FileMode.Create, isolatedStore)) {
                        using (var writer = new StreamWriter(isolatedStream)) {
                            writer.WriteLine("false");
                        }
                    }
                }
                catch
                {
                }
                ConnectivityStatus.IsOffline = true;

                Globals.IsAuthorized = false;
                Globals.IsLoginLocal = false;
                MainMessenger.NotifyColleagues( "Home Tab Logoff from web site" );
            }
            catch ( System.Net.WebException ) {
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.LoggingOffLocallyCaption, MainToolbarViewRes.AuthenticationNoAccessMsg + Environment.NewLine + MainToolbarViewRes.AuthenticationNoAccessMsg3, MessageBoxButton.OK, MessageBoxImage.Warning );
                ConnectivityStatus.IsOffline = true;
            }

            menuOnlineUserName.Visibility = Visibility.Visible;
            menuSignOut.Visibility = Visibility.Collapsed;
        }



        /// <summary>
        /// Checked and Unchecked both mark the event handled and delegate to the matching private
        /// method.
        /// </summary>
        private void menuWorkOffline_Checked( object sender, RoutedEventArgs e ) {
            e.Handled = true;
            menuWorkOfflineChecked();

        }

        private void menuWorkOffline_Unchecked( object sender, RoutedEventArgs e ) {
            e.Handled = true;
            menuWorkOfflineUnChecked();
        }

        /// <summary>
        /// Acts only while the offline flag is set. It reloads settings, generates a new session id
        /// and writes it to an isolated-storage file named after the current thread principal's
        /// identity; FileMode.Create replaces any earlier id. IsOffline is not changed in this
        /// method, so if it is still true when UpdateLoginStatus(true) runs, the status becomes the
        /// logged-in-locally message. Only WebException is caught; other exceptions propagate.
        /// </summary>
        private void menuWorkOfflineUnChecked() {
            if ( ConnectivityStatus.IsOffline ) {
                try {
                    Settings.Default.Reload();

                    String sessionId = Globals.GenerateSessionId();

                    IsolatedStorageFile isStore = IsolatedStorageFile
                                                      .GetUserStoreForAssembly();
                    using (
                        var isStream = new IsolatedStorageFileStream( "UserSessionId-" + Thread.CurrentPrincipal.Identity.Name,
                                                                      FileMode.Create, isStore )) {
                        using (var writer = new StreamWriter( isStream )) {
                            writer.WriteLine( sessionId );
                        }
                    }
                    menuOnlineUserName.Visibility = Visibility.Collapsed;
                    menuSignOut.Visibility = Visibility.Collapsed;

                    MainMessenger.NotifyColleagues( "Display Online Personal Page" );
                    Globals.IsAuthorized = true;

                    UpdateLoginStatus( true );
                } catch ( System.Net.WebException ) {
                    UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.StayOfflineModeCaption, MainToolbarViewRes.AuthenticationNoAccessMsg + Environment.NewLine + MainToolbarViewRes.StayOfflineModeMsg, MessageBoxButton.OK, MessageBoxImage.Warning );
                }
            }
        }

        /// <summary>
        /// The Home tab is told to log off before the offline flag is set. Passing false to
        /// UpdateLoginStatus always selects the not-logged-in message and shows the user-name item.
        /// </summary>
        private void menuWorkOfflineChecked() {
            MainMessenger.NotifyColleagues( "Home Tab Logoff from web site" );
            ConnectivityStatus.IsOffline = true;

            UpdateLoginStatus(false);
        }

        /// <summary>
        /// Without activation, the store-folder dialog is never opened. The user is offered the
        /// upgrade page instead: WebSiteUrl plus "/upgrade" opens in the default browser, and any
        /// launch failure is only logged.
        /// </summary>
        private void menuStoreFolder_Click( object sender, RoutedEventArgs e ) {
            e.Handled = true;
            if ( !Global.HasActivated )
            {
                MessageBoxResult result = UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.LicenseTitle, MainToolbarViewRes.LicenseUpgradeMsg, MessageBoxButton.YesNo, MessageBoxImage.Question );
                if ( result == MessageBoxResult.Yes )
                {
                    try
                    {
                         String url = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/upgrade";
                         System.Diagnostics.Process.Start(url);
                    }
                    catch ( Exception ex )
                    {
                        Utilities.Global.Global.Logger.Error( ex.Message );
                    }
                }
                return;
            }

            StoreFolderDialog dlg = new StoreFolderDialog();
            dlg.ShowDialog();
        }

        /// <summary>
        /// Saves before shutting down, so closing through this menu keeps pending changes.
        /// </summary>
        private void menuExit_Click( object sender, RoutedEventArgs e )
        {
            Globals.SaveToDabase();
            Application.Current.Shutdown();
        }

        #endregion
      
        #region Project Menu

        private void myProjectMenuItemBtn_MouseEnter( object sender, System.Windows.Input.MouseEventArgs e ) {
            this.projectTxBlk.Foreground = Brushes.DarkBlue;
            this.myProjectMenuItemBtn.Foreground = Brushes.DarkBlue;
        }

        private void myProjectMenuItemBtn_MouseLeave( object sender, System.Windows.Input.MouseEventArgs e ) {
            this.projectTxBlk.Foreground = Brushes.White;
            this.myProjectMenuItemBtn.Foreground = Brushes.White;
        }
        /// <summary>
        /// Opens the project folder through the shell by passing the directory path to
        /// Process.Start. With no open project nothing happens; a launch failure is logged and
        /// reported.
        /// </summary>
        private void menuViewProjectFolder_Click( object sender, RoutedEventArgs e ) {
            try
            {
            Project id = Globals.OpenProject;
            if ( id == null )
                    {
                        return;
                    }
                    string path = Globals.GetProjectPath( id );
                    Process.Start( path );
                }
                catch ( Exception ex ) {
                Global.Logger.Error( "Error logging", ex );
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.OpenProjectFolderCaption, MainToolbarViewRes.OpenProjectFolderFailMsg, MessageBoxButton.OK, MessageBoxImage.Error );
            }
        }

        #endregion

        #region View Menu

        /// <summary>
        /// Unlike the other menu buttons, hover here also sets BorderBrush, and MouseLeave does not
        /// reset it.
        /// </summary>
        private void myViewMenuItemBtn_MouseEnter( object sender, System.Windows.Input.MouseEventArgs e ) {
            this.viewTxBlk.Foreground = Brushes.DarkBlue;
            this.myViewMenuItemBtn.Foreground = Brushes.DarkBlue;
            this.myViewMenuItemBtn.BorderBrush = Brushes.DarkBlue;
        }

        private void myViewMenuItemBtn_MouseLeave( object sender, System.Windows.Input.MouseEventArgs e ) {
            this.viewTxBlk.Foreground = Brushes.White;
            this.myViewMenuItemBtn.Foreground = Brushes.White;
        }

        /// <summary>
        /// Non-modal Show: each click opens a new start window, even if one is already open.
        /// </summary>
        private void menuViewStartWindow_Click( object sender, RoutedEventArgs e ) {
            new StartDialog()
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                }.Show();
        }

         /// <summary>
         /// "Picture" is appended directly to the project path, so it names a subfolder only when
         /// that path ends with a separator. The Media handler below follows the same pattern.
         /// </summary>
         private void menuViewPicture_Click(object sender, RoutedEventArgs e)
        {
             try
             {
             Project p = Globals.OpenProject;
             if ( p == null )
                    {
                        return;
                    }
                    string pPath = Globals.GetProjectPath( p );
                    string picPath = pPath + "Picture";

                    Process.Start( picPath );
                }
            catch ( Exception ex ) {
                Global.Logger.Error( "Error logging", ex );
                UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.OpenPictureFolderCaption, MainToolbarViewRes.OpenPictureFolderFailMsg, MessageBoxButton.OK, MessageBoxImage.Error );
            }
        }
         private void menuViewMedia_Click(object sender, RoutedEventArgs e)
         {
             try
             {
                 Project p = Globals.OpenProject;
                 if (p == null)
                 {
                     return;
                 }
                 string pPath = Globals.GetProjectPath(p);
                 string MediaPath = pPath + "Media";

                 Process.Start(MediaPath);
             }
             catch (Exception ex)
             {
                 Global.Logger.Error( "Error logging", ex );
                 UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.OpenMediaFolderCaption, MainToolbarViewRes.OpenMediaFolderFailMsg, MessageBoxButton.OK, MessageBoxImage.Error );
                 
             }
         }

        #endregion

        #region Option Menu

        private void myOptionMenuItemBtn_MouseEnter( object sender, System.Windows.Input.MouseEventArgs e ) { 
            this.optionTxBlk.Foreground = Brushes.DarkBlue;
            this.myOptionMenuItemBtn.Foreground = Brushes.DarkBlue;
        }

        private void myOptionMenuItemBtn_MouseLeave( object sender, System.Windows.Input.MouseEventArgs e ) { 
            this.optionTxBlk.Foreground = Brushes.White;
            this.myOptionMenuItemBtn.Foreground = Brushes.White;
        }

        /// <summary>
        /// The in-memory application property takes effect immediately. "True" is also written to
        /// the isolated-storage file myOpenRecordFile, and storage errors are swallowed so the
        /// in-memory setting still applies. Unchecked mirrors this with false and "False".
        /// </summary>
        private void OpenRecordMenu_Checked( object sender, RoutedEventArgs e ) {
            Application.Current.Properties["OpenRecordAfterSave"] = true;
            try {
                var isolatedStore = IsolatedStorageFile.GetUserStoreForAssembly();
                using (var isolatedStream = new IsolatedStorageFileStream("myOpenRecordFile", FileMode.Create, isolatedStore)) {
                    using (var writer = new StreamWriter(isolatedStream)) {
                        writer.WriteLine("True");
                    }
                }
            }
            catch { }
        }

        private void OpenRecordMenu_Unchecked( object sender, RoutedEventArgs e ) {
            Application.Current.Properties["OpenRecordAfterSave"] = false;
            try {
                var isolatedStore = IsolatedStorageFile.GetUserStoreForAssembly();
                using (var isolatedStream = new IsolatedStorageFileStream( "myOpenRecordFile", FileMode.Create, isolatedStore )) {
                    using ( var writer = new StreamWriter( isolatedStream ) ) {
                        writer.WriteLine( "False" );
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Finds the workspace whose name, trimmed and lowercased, is "default". First throws if
        /// there is none, and nothing here catches it. The application property is set only after
        /// SaveChanges succeeds, so the in-memory flag never gets ahead of the database. Unchecked
        /// clears the style to an empty string.
        /// </summary>
        private void NoteTimeStampMenu_Checked( object sender, RoutedEventArgs e ) {
            IxderaLocalDatabaseEntities context = DataRepository.GetDatabasesContext();
            Workspace existing = context.Workspaces.First( x => x.WorkspaceName.ToLower().Trim() == "default" );
            existing.NotePadStyle = "TIMESTAMP_ON_NOTE";
            context.SaveChanges();
            Application.Current.Properties["TIMESTAMP_ON_NOTE"] = true;
        }

        private void NoteTimeStampMenu_Unchecked( object sender, RoutedEventArgs e ) {
            IxderaLocalDatabaseEntities context = DataRepository.GetDatabasesContext();
            Workspace existing = context.Workspaces.First( x => x.WorkspaceName.ToLower().Trim() == "default" );
            existing.NotePadStyle = "";
            context.SaveChanges();
            Application.Current.Properties["TIMESTAMP_ON_NOTE"] = false;
        }

        /// <summary>
        /// Opening the Option menu re-syncs the three save-mode check marks with
        /// Globals.UserSetSaveMode.
        /// </summary>
        private void myOptionMenuItemBtn_Click( object sender, RoutedEventArgs e ) {
            GetUserOptionSetting();
        }

        /// <summary>
        /// Clears all three marks, then checks the one matching the current mode. Any mode other
        /// than the three listed falls back to showing Save as checked.
        /// </summary>
        private void GetUserOptionSetting() {
            menuSaveMode.IsChecked = false;
            menuSaveAsMode.IsChecked = false;
            menuSaveToFolderMode.IsChecked = false;
            if ( Globals.UserSetSaveMode == Globals.SaveMode.SAVE ) {
                menuSaveMode.IsChecked = true;
            }
            else if ( Globals.UserSetSaveMode == Globals.SaveMode.SAVE_AS ) {
                menuSaveAsMode.IsChecked = true;
            }
            else if ( Globals.UserSetSaveMode == Globals.SaveMode.SAVE_FOLDER ) {
                menuSaveToFolderMode.IsChecked = true;
            }
            else {
                menuSaveMode.IsChecked = true;
            }
        }

        /// <summary>
        /// Each save-mode handler acts only when the chosen mode differs from the current one. It
        /// then stores the mode through SetSaveMode and leaves exactly one of the three items
        /// checked.
        /// </summary>
        private void menuSaveToFolderMode_Click( object sender, RoutedEventArgs e ) {
            if ( Globals.UserSetSaveMode != Globals.SaveMode.SAVE_FOLDER ) {
                Globals.SetSaveMode( Globals.SaveMode.SAVE_FOLDER );
                menuSaveMode.IsChecked = false;
                menuSaveAsMode.IsChecked = false;
                menuSaveToFolderMode.IsChecked = true;
            }
        }

        private void menuSaveMode_Click( object sender, RoutedEventArgs e ) {
            if ( Globals.UserSetSaveMode != Globals.SaveMode.SAVE ) {
                Globals.SetSaveMode( Globals.SaveMode.SAVE );
                menuSaveMode.IsChecked = true;
                menuSaveAsMode.IsChecked = false;
                menuSaveToFolderMode.IsChecked = false;
            }
        }

        /// <summary>
        /// Save As mode requires activation. The item is unchecked again before the upgrade prompt,
        /// so an unactivated user never sees it selected, and the mode is left unchanged.
        /// </summary>
        private void menuSaveAsMode_Click( object sender, RoutedEventArgs e ) {
            if ( !Global.HasActivated ) {
                menuSaveAsMode.IsChecked = false;
                MessageBoxResult result = UIControls.MessageWindow.ShowMessage( MainToolbarViewRes.LicenseTitle, MainToolbarViewRes.LicenseUpgradeMsg, MessageBoxButton.YesNo, MessageBoxImage.Question );
                if ( result == MessageBoxResult.Yes ) {
                    try {
                        String url = ConfigurationManager.AppSettings.Get( "WebSiteUrl" ) + "/upgrade";
                        System.Diagnostics.Process.Start( url );
                    }
                    catch ( Exception ex ) {
                        Utilities.Global.Global.Logger.Error( ex.Message );
                    }
                }
                return;
            }
            if ( Globals.UserSetSaveMode != Globals.SaveMode.SAVE_AS ) {
                Globals.SetSaveMode( Globals.SaveMode.SAVE_AS );
                menuSaveMode.IsChecked = false;
                menuSaveToFolderMode.IsChecked = false;
                menuSaveAsMode.IsChecked = true;
            }
        }
        #endregion

        #region Help Menu
        /// <summary>
        /// Once activated, the buy and activation items are disabled and relabelled each time Help
        /// is clicked. Nothing in this view re-enables them.
        /// </summary>
        private void menuHelp_Click( object sender, RoutedEventArgs e ) {
            if ( Global.HasActivated ) {
                menuBuyLicense.IsEnabled = false;
                menuActivation.IsEnabled = false;
                menuBuyLicense.Header = MainToolbarViewRes.ThankUpgrade;
                menuActivation.Header = MainToolbarViewRes.ActivationMsg;
            }
        }

        private void myHelpMenuItemBtn_MouseEnter( object sender, System.Windows.Input.MouseEventArgs e ) {
            this.helpTxBlk.Foreground = Brushes.DarkBlue;
            this.myHelpMenuItemBtn.Foreground = Brushes.DarkBlue;
        }

        private void myHelpMenuItemBtn_MouseLeave( object sender, System.Windows.Input.MouseEventArgs e ) {
            this.helpTxBlk.Foreground = Brushes.White;
            this.myHelpMenuItemBtn.Foreground = Brushes.White;
        }
         
        /// <summary>
        /// Help URLs are built from the WebSiteUrl app setting plus a path. If the setting is
        /// missing, AppSettings.Get returns null and the URL is just the path. Process.Start
        /// failures are only logged.
        /// </summary>
        private void menuHelpContent_Click( object sender, RoutedEventArgs e ) {
                try
                {
                   String url = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/OnlineTutorial";
                   System.Diagnostics.Process.Start(url);
                }
                    catch(Exception er )
                     {
                        Utilities.Global.Global.Logger.Error( er.Message );
                     }
        }

        private void menuContactUs_Click( object sender, RoutedEventArgs e ) {
            try {
                String url = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/about";
                System.Diagnostics.Process.Start(url);
            }
            catch ( Exception er ) {
                Utilities.Global.Global.Logger.Error( er.Message );
            }
        }

        private void menuCollectsearchOnline_Click( object sender, RoutedEventArgs e ) {
            try {
                 String url = ConfigurationManager.AppSettings.Get("WebSiteUrl");
                 System.Diagnostics.Process.Start(url);
            }
            catch ( Exception er ) {
                Utilities.Global.Global.Logger.Error( er.Message );
            }
        }

        private void menuBuyLicense_Click(object sender, RoutedEventArgs e)
        {
               try
               {
                   String url = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/upgrade";
                   System.Diagnostics.Process.Start(url);
                }
                catch(Exception er )
                 {
                    Utilities.Global.Global.Logger.Error( er.Message );
                 }
        }

        private void menuActivation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                String path = System.Windows.Forms.Application.UserAppDataPath;
                String tmp = System.Windows.Forms.Application.ProductName;
                int len = path.LastIndexOf(tmp) + tmp.Length;

                path = path.Substring(0, len);
                String RegPath = path + "\\RegFile.reg";
                String dbfPath = path + "\\CollectSearch.dbf";
                TrialMaker tm = new TrialMaker("CollectSearch", RegPath, dbfPath, "", 90,100, "323");

                byte[] tripleDESKey = new byte[24] { 
                        0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
                        0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
                        0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00  
                    };
                tm.TripleDESKey = tripleDESKey;

                if (!tm.CheckRegister())
                {
                    int s = tm.DaysToEnd();
                    tm.MakeHideFile();
                    ActivationWindow window1 = new ActivationWindow();
                    if ( s > 0 )
                    {
                        window1.lblStandEditionMsg.Content = s.ToString() ;
                        window1.btnPurchase.Visibility = System.Windows.Visibility.Hidden;
                        window1.btnActivate.Margin = new Thickness(0.0, 0.0, 30, 10);
                    }
                    window1.ShowDialog();
                }
                else
                {
                    Utilities.Global.Global.HasActivated = true;
                }
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// Compares the running assembly version with the latest version reported by VersionHelper.
        /// A negative comparison is treated as an available update and offered for download;
        /// otherwise "no update" is shown. Exceptions are not caught here.
        /// </summary>
        private void menuCheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            VersionHelper version = new VersionHelper();
            String res = version.CheckLatestSoftwareVersion();
            String Verstr = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            int vCom = version.CompareVersionNumbers(Verstr, res);
            if( vCom < 0 )
            {
                MessageBoxResult result = UIControls.MessageWindow.ShowMessage(MainToolbarViewRes.UpdateCaption, MainToolbarViewRes.UpgradePromptMsg, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if ( result == MessageBoxResult.Yes ) {
                    version.DownloadNewVersion();
                }
            }
            else {
                UIControls.MessageWindow.ShowMessage(MainToolbarViewRes.UpdateCaption, MainToolbarViewRes.NoNewUpdateMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void menuAboutProduct_Click(object sender, RoutedEventArgs e)
        {
            // A missing AssemblyProduct attribute leaves product null, and the next line then
            // throws.
            AssemblyProductAttribute product = ( AssemblyProductAttribute ) Attribute.GetCustomAttribute( Assembly.GetExecutingAssembly(), typeof( AssemblyProductAttribute ) );

            // Attribute.TypeId returns the attribute's own type, so this is the GUID of the
            // AssemblyProductAttribute type. The "device" value passed below is the assembly
            // version string.
            String productId = ( ( Type )product.TypeId ).GUID.ToString();
            String device = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            HelpAbout about = new HelpAbout(device, productId );
            about.ShowDialog();
        }

        #endregion

        #region Search

        /// <summary>
        /// Reuses the search window while it is visible by activating it. A new one is created when
        /// none exists or the previous one is no longer visible.
        /// </summary>
        private void btnSearch_Click( object sender, RoutedEventArgs e ) {
            e.Handled = true;
            if ( mySearchDialog == null || !mySearchDialog.IsVisible ) {
                mySearchDialog = new SearchDialog
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen
                    };
                mySearchDialog.Show();
            }
            else {
                mySearchDialog.Activate();
            }
        }

        #endregion
    }
}
