/*
 * Shows the start-up window of first-time actions: it fills its labels from localized resources,
 * closes any wait window stored in the application properties, and offers links that create a
 * first project, download a sample project, or open sign-up, tutorial and help pages whose URLs
 * come from the app settings. The first-project, sample-download and close actions bring forward
 * the main window stored under "MainViewWindow" and close this dialog. Errors are logged; the
 * tutorial and help links also show a message.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using CollectSearch.GUI.Views;
using DataLayer;
using Utilities.Global;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for StartDialog.xaml
    /// </summary>
    public partial class StartDialog : Window
    {
        Cursor myCursor;
        public StartDialog()
        {
            InitializeComponent();

            // Title and link texts come from resource classes, so they follow the current UI
            // culture.
            tbkTitle1.Text = LocalResources.MainToolbarViewRes.tbTitle1_Text;
            tbkTitle2.Text = LocalResources.MainToolbarViewRes.tbTitle2_Text;
            tbkTitle3.Text = LocalResources.MainToolbarViewRes.tbTitle3_Text;
            RunLetStart.Text = LocalResources.StartDialogRes.RunLetStart_Text;
            RunFirstProject.Text = LocalResources.StartDialogRes.RunFirstProject_Text;
            RunSignUp.Text = LocalResources.StartDialogRes.RunSignUp_Text;
            RunHomePage.Text = LocalResources.StartDialogRes.RunHomePage_Text;
            RunDownload.Text = LocalResources.StartDialogRes.RunDownload_Text;
            RunSampleProject.Text = LocalResources.StartDialogRes.RunSampleProject_Text;
            RunTutorial.Text = LocalResources.StartDialogRes.RunTutorial_Text;
            RunTip.Text = LocalResources.StartDialogRes.RunTip_Text;
            RunOnlineTutorial.Text = LocalResources.StartDialogRes.RunTutorial_Text;
            RunOnlineHelp.Text = LocalResources.StartDialogRes.RunOnlineHelp_Text;

            // The wait window is shared through Application.Current.Properties and is closed once
            // this dialog is built; a missing or differently typed entry gives null and is
            // skipped.
            var windowWaiting = Application.Current.Properties["WaitWindow"] as WaitWindow;
            if (windowWaiting != null)
            {
                windowWaiting.Close();
            }
        }

        /// <summary>
        /// Disables the first-project area and the new-project link; unlike the parameterless
        /// constructor, it neither sets the localized texts nor closes the wait window.
        /// </summary>
        public StartDialog(bool notFirstTime)
        {
            InitializeComponent();

            FirstProjectStack.IsEnabled = false;
            startNewProjectLink.IsEnabled = false;
        }

        /// <summary>
        /// Creates a starter project with a localized name and description, then raises the main
        /// window; the dialog closes in finally even when creation throws, and the exception is
        /// only logged.
        /// </summary>
        private void FirstProjectLink_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DataRepository.GetDatabasesContext();
                string name = LocalResources.StartDialogRes.FirstProjectName;

                string desc = LocalResources.StartDialogRes.FirstProjectDescription;

                var projectManager = new ProjectManager();
                // Any culture name containing "zh", such as "zh-CN" or "zh-TW", passes 61 as the
                // second argument; others, such as "en-US", pass 30.
                string clientLang = System.Threading.Thread.CurrentThread.CurrentUICulture.ToString();
                if (clientLang.IndexOf("zh") != -1)
                {
                    projectManager.CreateProject(@"default", 61, name, desc, null,false);
                }
                else
                {
                    projectManager.CreateProject(@"default", 30, name, desc, null, false);
                }

                // Activate, Show and a Normal WindowState together bring the main window forward
                // and undo a minimized state.
                var windowMain = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
                if (windowMain != null)
                {
                    windowMain.Activate();
                    windowMain.Show();
                    windowMain.WindowState = WindowState.Normal;
                }
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
            }
            finally
            {
                Close();
            }
            
        }

        /// <summary>
        /// Starts the sign-up URL from the app settings as a process, which lets the shell open it
        /// in the default program; any failure, including a missing setting, is only logged and the
        /// dialog stays open.
        /// </summary>
        private void SignUp_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var proc = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = ConfigurationManager.AppSettings.Get("WebSiteSignupUrl")
                    }
                };

                proc.Start();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
            }
        }

        private void DownloadSampleProject_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // An unset or empty SampleProjectUrl makes the click do nothing and leaves the dialog
            // open.
            string downloadPath = ConfigurationManager.AppSettings.Get("SampleProjectUrl");
            if (!string.IsNullOrEmpty(downloadPath))
            {
                try
                {
                    string webSiteUrl = ConfigurationManager.AppSettings.Get("WebSiteUrl");
                    var projectManager = new ProjectManager();

                    string downloadCollectionMsg = LocalResources.MainToolbarViewRes.DownloadCollectionMsg;

                    // Backslashes become slashes, and a path not starting with "http" is treated
                    // as site-relative: "~/samples/demo.zip" becomes WebSiteUrl +
                    // "/samples/demo.zip"; a full URL is used as is.
                    downloadPath = downloadPath.Replace("\\", "/");
                    if (!downloadPath.StartsWith("http"))
                    {
                        projectManager.downloadProjectUrl = webSiteUrl + downloadPath.TrimStart('~');
                    }
                    else
                    {
                        projectManager.downloadProjectUrl = downloadPath;
                    }


                    // The file is named after the URL's last segment and saved in the Projects
                    // folder under the root path, e.g. root + "\Projects\demo.zip".
                    projectManager.DownloadFileLocation = Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string + "\\Projects\\" + System.IO.Path.GetFileName(downloadPath);

                    // The download and its completion method go to ProcessProjectBackground with a
                    // localized message; the finally block then closes the dialog whether or not
                    // this hand-off threw.
                    projectManager.ProcessProjectBackground(projectManager.DownloadProject, projectManager.DownloadCompleted, downloadCollectionMsg);

                    var windowMain = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
                    if (windowMain != null)
                    {
                        windowMain.Activate();
                        windowMain.Show();
                        windowMain.WindowState = WindowState.Normal;
                    }
                }
                catch (Exception ex)
                {
                    Global.Logger.Error("Error error logging", ex);
                }
                finally
                {
                    Close();
                }
            }
        }

        private void OnlineTutorialLink_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string url = ConfigurationManager.AppSettings.Get("OnlineTutorialUrl");
            try
            {
                if (!url.StartsWith("http"))
                {
                    url = "http://" + url;
                }
                Process.Start(new ProcessStartInfo(url));
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);

                UIControls.MessageWindow.ShowMessage(LocalResources.StartDialogRes.OpenDemoPageCaption, LocalResources.StartDialogRes.OpenDemoPageFailMsg, MessageBoxButton.OK, MessageBoxImage.Information);

            }
        }

        /// <summary>
        /// Same launch pattern as the sign-up link, but a failure also tells the user the help page
        /// could not be opened.
        /// </summary>
        private void HelpLink_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var proc = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = ConfigurationManager.AppSettings.Get("OnlineHelpUrl")
                    }
                };

                proc.Start();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);

                UIControls.MessageWindow.ShowMessage(LocalResources.StartDialogRes.OpenHelpPageCaption, LocalResources.StartDialogRes.OpenHelpPageFailMsg, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// The main window is restored after Close, since Close does not end this handler.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
            var windowMain = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (windowMain != null)
            {
                windowMain.Activate();
                windowMain.Show();
                windowMain.WindowState = WindowState.Normal;
            }
        }
    }
}
