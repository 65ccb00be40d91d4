/*
 * Hosts a shared Windows Forms browser control inside a WPF tab and drives it from the app's
 * messengers, the toolbar buttons and the pages it loads. The constructor registers messenger
 * callbacks, places the browser from Globals into homeGrid and picks a start page based on the
 * current user name. After each page load, webBrowser_DocumentCompleted looks for marker strings
 * in the page body to update the static HasLogin flag, the Globals authorization flags and the
 * offline status. It then posts a status bar message and reacts to logon, edit and download pages
 * by auto-filling the logon form, switching tabs or starting a project download. The static
 * _lastUrl and HasLogin are shared by every instance of this view.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Configuration;
using System.Windows;
using System.IO.IsolatedStorage;
using System.IO;
using System.Web.ClientServices;
using System.Threading;
using System.Security.Principal;
using System.Windows.Forms;
using System.ComponentModel;

using CollectSearch.GUI.ViewModels;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.LocalResources;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for OnlineHomeTabItemView.xaml
    /// </summary>
    public partial class OnlineHomeTabItemView : UserControl
    {
        /// <summary>
        /// Its Tick handler skips the first tick and acts on the second. Both Document_Click and
        /// the handler itself stop the timer and unhook the handler, so it fires its action at most
        /// once per hookup.
        /// </summary>
        DispatcherTimer timer1 = new DispatcherTimer();
        OnlineHomeTabItemViewModel myVm;
        /// <summary>
        /// Set by a click in the page so that the pending timer tick skips the switch to the
        /// summary page. timer1_Tick clears it again when it consumes it.
        /// </summary>
        bool _cancelSwitchSummary = false;
        /// <summary>
        /// Taken from Globals.AxHomebrowser, so every view that reads it drives the same browser
        /// instance.
        /// </summary>
        public WebbrowserAxLib.WebbrowserAxControl axHomebrowser;
        public OnlineHomeTabItemView()
        {
            InitializeComponent();

            // Registered without a HasRegister check, unlike the three messages below. Those are
            // guarded so that creating more than one view does not register their handlers twice.
            MainMessenger.Register("Project is create, its messenger is ready", RegisterProjectMessenger);
            if (!MainMessenger.HasRegister("Display Online Home Page"))
            {
                MainMessenger.Register("Display Online Home Page", NavigateSiteHomePage);
            }

            if (!MainMessenger.HasRegister("Display Online Personal Page"))
            {
                MainMessenger.Register("Display Online Personal Page", NavigatePersonalHomePage);
            }

            if (!MainMessenger.HasRegister("Home Tab Logoff from web site"))
            {
                MainMessenger.Register("Home Tab Logoff from web site", LogoffOnline);
            }

            // The browser host is only built while the grid is still empty.
            if (homeGrid.Children.Count == 0)
            {
                WindowsFormsHost homeHost = new WindowsFormsHost();
                // Read before Globals.AxHomebrowser, so it reports whether the shared browser
                // already existed. When it did, a signed-in user's page is not reloaded below.
                bool existed = Globals.IsHomeBrowserExist();
                axHomebrowser = Globals.AxHomebrowser;
                axHomebrowser.webBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
                homeHost.Child = axHomebrowser;
                homeGrid.Children.Add(homeHost);

                try
                {
                    string userName = Application.Current.Properties["UserName"] as string;
                    string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
                    if (string.IsNullOrEmpty(userName))
                    {
                        // Falls back to the user name stored in the workspace named "default". If
                        // there is no such workspace, FirstOrDefault returns null and the
                        // resulting exception lands in the outer catch, which shows its message in
                        // the status bar.
                        userName = DataLayer.DataRepository.GetDatabasesContext().Workspaces.FirstOrDefault(x => x.WorkspaceName == "default").UserName;
                    }

                    // Only an empty string takes the anonymous path; a null name goes to the
                    // personal page branch.
                    if (userName == "") //current user is anonymous
                    {
                        try
                        {
                        axHomebrowser.webBrowser.Navigate(new Uri(webUrl));
                        }
                        catch (Exception ex)
                        {
                            // If the configured site URL cannot be parsed or navigated, a fixed
                            // search page is shown instead.
                            axHomebrowser.webBrowser.Navigate(new Uri("http://www.google.com/"));
                        }
                    }
                    else
                    {
                        if (!existed)
                        {
                            axHomebrowser.webBrowser.Navigate(webUrl + "/user/" + userName);
                        }
                    }
                }
                catch (Exception err)
                {
                    MainMessenger.NotifyColleagues("MainWindowView Statusbar Message Changed", err.Message);
                }
            }
        }

        #region Navigation
        private void RegisterProjectMessenger()
        {
            if (!ProjectBasedMessenger.HasRegister("Display and Edit Upload Create Collection View"))
            {
                // Once the project messenger exists, uploaded projects can be shown on their
                // collection page on the site.
                ProjectBasedMessenger.Register<DataLayer.Project>("Display and Edit Upload Create Collection View", EditUploadOnlineCollect);
            } 
        }

        private void NavigatePersonalHomePage()
        {
            string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
            _currentUserName = Application.Current.Properties["UserName"] as string;

            axHomebrowser.webBrowser.DocumentCompleted += webBrowser_DocumentCompleted;
            // Loading the logon page lets webBrowser_DocumentCompleted either detect an existing
            // session or fill in and submit the form from stored values.
            axHomebrowser.webBrowser.Navigate(new Uri(webUrl + "/Account/LogOn"));
        }
        private void NavigateSiteHomePage()
        {
            string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
            axHomebrowser.webBrowser.Navigate(new Uri(webUrl));// shared project home page
        }
        private void NavigateWebToUrl(string url)
        {
            string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
            axHomebrowser.webBrowser.Navigate(new Uri(webUrl + "/" + url));
        }

        private void EditUploadOnlineCollect(DataLayer.Project uploadedProject)
        {
            string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
            string userName = Application.Current.Properties["UserName"] as string;
            // Example: user bob, category Books, folder P1 and site id 7 give
            // collect/bob/Books/P1/7.
            string url = "collect/" + userName + "/" + uploadedProject.Category.CategoryName
                + "/" + uploadedProject.ProjectFolder + "/" + uploadedProject.ProjectWebSiteId.ToString();
            axHomebrowser.webBrowser.Navigate(new Uri(webUrl + "/" + url, UriKind.RelativeOrAbsolute));
        }
        #endregion
        #region Main Toolbar
        private void HomeViewBackBtn_Click(object sender, RoutedEventArgs e)
        {
            // Marks the routed event handled so it does not bubble to parent elements. Exceptions
            // from the browser are ignored.
            e.Handled = true;
            try
            {
                // The CanGoBack check leaves the page unchanged when there is no earlier page in
                // the history.
                if (axHomebrowser.webBrowser.CanGoBack)
                {
                    axHomebrowser.webBrowser.GoBack();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void HomeViewForwardBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            try
            {
                if (axHomebrowser.webBrowser.CanGoForward)
                {
                    axHomebrowser.webBrowser.GoForward();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void HomeViewRefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            try
            {
                axHomebrowser.webBrowser.Refresh();
            }
            catch (Exception ex)
            {

            }
        }

        private void HomeViewStopBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            try
            {
                axHomebrowser.webBrowser.Stop();
            }
            catch (Exception ex)
            {

            }
        }

        private void HomeViewHomeBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
            try
            {
                // A null name yields a URL ending in /user/.
                string userName = (Application.Current.Properties["UserName"] as string);
                axHomebrowser.webBrowser.Navigate(new Uri(webUrl + "/user/" + userName));
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region Web Site Navigation and Responding
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The first tick only counts, so the real work happens on the second tick.
            if (tickCount < 1)
            {
                tickCount++;
                return;
            }

            timer1.Stop();
            timer1.Tick -= timer1_Tick;
            timer1.IsEnabled = false;
            if (!_cancelSwitchSummary)
            {
                // If there has been no click in the page since the timer started, the content tab
                // is told to show the summary page.
                MainMessenger.NotifyColleagues("Notify ContentTab to switch Summary Page");
            }
            else
            {
                _cancelSwitchSummary = false;
            }
        }

        private void Document_Click(object sender, HtmlElementEventArgs e)
        {
            _cancelSwitchSummary = true;
            // Unhooks itself and stops the timer, so a single click cancels the pending switch.
            axHomebrowser.webBrowser.Document.Click -= Document_Click;
            timer1.Stop();
            timer1.Tick -= timer1_Tick;
            timer1.IsEnabled = false;
        }

        private void LogoffOnline()
        {
            string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
            HtmlDocument doc = axHomebrowser.webBrowser.Document;
            // The logoff page is only requested when a document has been loaded. The local flags
            // below are cleared in either case.
            if (doc != null)
            {
                axHomebrowser.webBrowser.Navigate(new Uri(webUrl + "/Account/LogOff"));
            }
            
            HasLogin = false;
            Globals.IsAuthorized = false;
            ConnectivityStatus.IsOffline = true; // avoid communication with server website.
            string updateMessage = MainToolbarViewRes.HasNotLoginMsg;
            MainMessenger.NotifyColleagues("MainWindowView Statusbar Message Changed", updateMessage);
        }
        #endregion
        /// <summary>
        /// Lower-cased path of the last handled page, shared across instances. A repeated load of
        /// the same path skips the marker handling below.
        /// </summary>
        private static string _lastUrl = null;
        private static bool _hasLogin = false;
        public static bool HasLogin
        {
            set 
            {
                // Notifications go out only on an actual change, so setting the same value twice
                // sends nothing. A change to true also asks the project view to refresh the remote
                // status of Globals.OpenProject.
                if (_hasLogin != value)
                {
                    _hasLogin = value;
                    MainMessenger.NotifyColleagues("Online login status changed", _hasLogin);
                    if (_hasLogin)
                    {
                        MainMessenger.NotifyColleagues("ProjectView UpdateRemoteProjectStatus2", Globals.OpenProject);
                    }
                }
            }
            get
            {
                return _hasLogin;
            }
        }

        private string _currentUserName;
        private int tickCount = 0;
        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            #region
            string identity = null;
            if (axHomebrowser.webBrowser != null && axHomebrowser.webBrowser.Document != null 
                && axHomebrowser.webBrowser.Document.Url != null)
            {
                // Only the path is kept, lower-cased, so the query string and host do not affect
                // the later comparisons.
                identity = axHomebrowser.webBrowser.Document.Url.AbsolutePath.ToString().ToLower();
            }
            else
            {
                return;
            }
            string currentUserName = Application.Current.Properties["UserName"] as string;
            if (string.IsNullOrEmpty(currentUserName))
            {
                currentUserName = DataLayer.DataRepository.GetDatabasesContext().Workspaces.FirstOrDefault(x => x.WorkspaceName == "default").UserName;

                // The principal is only replaced when the application property is empty. Its name
                // selects the isolated storage session file read on the logon page.
                GenericIdentity ident = new GenericIdentity(currentUserName);
                GenericPrincipal currentPrincipal = new GenericPrincipal(ident, null);
                Thread.CurrentPrincipal = currentPrincipal;
            }

            HtmlDocument doc = axHomebrowser.webBrowser.Document;
            String updateMessage = null;

            // this is home page, check whether it returns back from log off
            if (HasLogin && doc.Body.OuterHtml.IndexOf("$$$UserLogoff$$$") != -1)
            {
                // This check runs before the _lastUrl test, so a logoff is caught even when the
                // same path loads again. The user keeps UI access but works offline.
                HasLogin = false;
                Globals.IsAuthorized = true;
                ConnectivityStatus.IsOffline = true;
                updateMessage = MainToolbarViewRes.HasLoginLocallyMsg;
            }

            // Repeated completions for the same path stop here.
            if (_lastUrl == identity)
            {
                return;
            }
            _lastUrl = identity;

            if (doc.Body.OuterHtml.IndexOf("$$$UserLogin$$$") != -1)
            {
                // this is home page, check whether it login     
                #region Check Login
                HasLogin = true;
                Globals.IsAuthorized = true;
                Globals.IsLoginAsOffline = false;
                int startPos = doc.Body.OuterHtml.IndexOf("$$$UserNameStart$$$");
                if (startPos != -1)
                {
                    int endPos = doc.Body.OuterHtml.IndexOf("$$$UserNameEnd$$$", startPos);
                    if (endPos != -1)
                    {
                        // The +1 and -1 skip one separator character on each side. With
                        // "$$$UserNameStart$$$ bob $$$UserNameEnd$$$" at position 0, startPos
                        // becomes 0+19+1=20 and endPos is 24, so the length 24-20-1=3 gives "bob".
                        startPos = startPos + ("$$$UserNameStart$$$").Length + 1;
                        string userName = doc.Body.OuterHtml.Substring(startPos, endPos - startPos - 1);

                        // The name read from the page replaces the application's user name for
                        // later navigation and page loads.
                        Application.Current.Properties["UserName"] = userName;
                        ConnectivityStatus.IsOffline = false;
                        updateMessage = MainToolbarViewRes.HasLoginMsg;
                    }
                }
                #endregion
            }
            else if (doc.Body.OuterHtml.IndexOf("$$$UserLogoff$$$") != -1)
            {
                // A user who was authorized or signed in locally keeps UI access but works
                // offline; anyone else is marked as not signed in.
                if (Globals.IsAuthorized || Globals.IsLoginLocal)
                {
                    HasLogin = false;
                    Globals.IsAuthorized = true; // Allow user to have UI operation
                    ConnectivityStatus.IsOffline = true;
                    updateMessage = MainToolbarViewRes.HasLoginLocallyMsg;
                }
                else if (Globals.IsAuthorized == false)
                {
                    HasLogin = false;
                    Globals.IsAuthorized = false;
                    ConnectivityStatus.IsOffline = true;
                    updateMessage = MainToolbarViewRes.HasNotLoginMsg;
                }                
            }

            if (updateMessage != null)
            {
                MainMessenger.NotifyColleagues("MainWindowView Statusbar Message Changed", updateMessage);
            }

            // The remaining branches act on the page type, which is taken from the lower-cased
            // path.
            if (identity.IndexOf("account/logon", StringComparison.OrdinalIgnoreCase) != -1)
            {
                // Pages from any host other than the configured site are left alone.
                if (!IsWebSiteUrl(doc.Url))
                {
                    return;
                }
                // A LogOff link on the logon page means the site already has a session, so the
                // personal page is opened instead of filling in the form.
                if (doc.Body.OuterHtml.IndexOf("/Account/LogOff", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    HasLogin = true;
                    Globals.IsAuthorized = true;
                    Globals.IsLoginAsOffline = false;
                    string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");

                    #region open personal page
                    axHomebrowser.webBrowser.Navigate(new Uri(webUrl + "/user/" + currentUserName));

                    #endregion
                    return;
                }
                string _userId = null;

                using (IsolatedStorageFile foruser = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                // Without a stored session file for the current principal there is nothing to
                // submit, so the form is left for the user.
                if (!foruser.FileExists("UserSessionId-" + Thread.CurrentPrincipal.Identity.Name))
                {
                    return;
                }

                using (IsolatedStorageFileStream rawStream = new IsolatedStorageFileStream
                    ("UserSessionId-" + Thread.CurrentPrincipal.Identity.Name, System.IO.FileMode.Open, foruser))
                using (StreamReader reader = new StreamReader(rawStream))
                {

                    _userId = reader.ReadLine(); // retrieve session ID 
                    // An empty file gives null and stops here.
                    if (_userId == null)
                    {
                        return;
                    }
                }

                if (string.IsNullOrEmpty(currentUserName))
                {
                    currentUserName = DataLayer.DataRepository.GetDatabasesContext().Workspaces.FirstOrDefault(x => x.WorkspaceName == "default").UserName;
                }

                bool rememberMe = false;

                // OpenOrCreate makes an empty file when none exists. Its null first line fails
                // TryParse, so remember-me defaults to false.
                using (IsolatedStorageFileStream rawStream = new IsolatedStorageFileStream
                   ("RememberMeChecked", System.IO.FileMode.OpenOrCreate, foruser))
                using (StreamReader reader = new StreamReader(rawStream))
                {
                    string rememberMeChecked = reader.ReadLine();
                    if (!Boolean.TryParse(rememberMeChecked, out rememberMe))
                    {
                        rememberMe = false;
                    }
                }

                // Fill webpage values and click submit.
                doc.All["UserName"].SetAttribute("Value", currentUserName);
                // The stored session ID goes into the UserInfo field. Clicking the Submit element
                // then posts the form, and the resulting page load comes back through this
                // handler.
                doc.All["UserInfo"].SetAttribute("Value", _userId);
                doc.All["RememberMe"].SetAttribute("Value", rememberMe.ToString());
                doc.All["Submit"].InvokeMember("Click");
                }
            }
            else if (identity.IndexOf("/edit/", StringComparison.OrdinalIgnoreCase) != -1) // edit a version
            {
                // Edit pages bring the home tab to the front.
                MainMessenger.NotifyColleagues("Switch to Home Tab");
            }
            // for download a version
            else if (identity.IndexOf("/download/", StringComparison.OrdinalIgnoreCase) != -1) // download a version
            {
                #region download 
                if (!IsWebSiteUrl(doc.Url))
                {
                    return;
                }
                // The page carries the file path in a downloadCollectionFile element. An empty
                // value skips the download, but the browser still goes back.
                string reportFileName = doc.All["downloadCollectionFile"].GetAttribute("Value");
                if (!string.IsNullOrEmpty(reportFileName))
                {

                    string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
                    ProjectManager qbPM = new ProjectManager();
                    String language = MainToolbarViewRes.DownloadCollectionMsg;
                    reportFileName = reportFileName.Replace("\\", "/");
                    if (!reportFileName.StartsWith("http"))
                    {
                        // A relative path such as "~\files\a.zip" becomes "~/files/a.zip", loses
                        // its leading tilde and is appended to the site URL, giving webUrl +
                        // "/files/a.zip".
                        qbPM.downloadProjectUrl = webUrl + reportFileName.TrimStart('~');
                    }
                    else
                    {
                        qbPM.downloadProjectUrl = reportFileName;
                    }

                    // The file is saved under the Projects folder of the root path, named after
                    // the last path segment, e.g. "a.zip".
                    qbPM.DownloadFileLocation = ((Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\Projects\\"
                        + Path.GetFileName(reportFileName));
                    // The download runs in the background through ProjectManager, with
                    // DownloadProjectCompleted as its completion callback.
                    qbPM.ProcessProjectBackground(qbPM.DownloadProject, qbPM.DownloadProjectCompleted, language);
                }
                // Going back returns the browser to the page that led to the download.
                axHomebrowser.webBrowser.GoBack();
                #endregion
            }
            #endregion
        }

        private static bool IsWebSiteUrl(Uri url)
        {
            string webUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
            Uri siteUri;
            // True only for a non-null URL whose host matches the configured site's host, ignoring
            // case. An unparsable setting gives false. Scheme, port and path are not compared.
            return url != null && Uri.TryCreate(webUrl, UriKind.Absolute, out siteUri)
                && string.Equals(url.Host, siteUri.Host, StringComparison.OrdinalIgnoreCase);
        }

        void webBrowser_DocumentCompleted2(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Unhooks itself so it reacts to a single page load only.
            axHomebrowser.webBrowser.DocumentCompleted -= webBrowser_DocumentCompleted2;
            MainMessenger.NotifyColleagues("Switch to Home Tab");
        }

        private void OpenBrowserBtn_Click(object sender, RoutedEventArgs e)
        {
            string currentUrl = null;
            if (axHomebrowser != null && axHomebrowser.webBrowser != null && axHomebrowser.webBrowser.Url != null)
            {
                currentUrl = axHomebrowser.webBrowser.Url.AbsoluteUri;
            }
            else
            {
                return;
            }
            try
            {
                if (!currentUrl.StartsWith("http"))
                {
                    currentUrl = "http://" + currentUrl;
                }
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(currentUrl));
            }
            catch (Exception err)
            {
            }            
        }
    }
}
