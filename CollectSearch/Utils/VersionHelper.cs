/*
 * Checks a web API for the latest client version, compares it with the running assembly version,
 * then downloads and launches the setup executable. CompareVersionNumbers also sets MsiUrl and
 * completes MSIFilePath when the server is newer, so it must run before the download methods and
 * StartUpgrade. SilentUpdate starts a five-minute DispatcherTimer; on each tick a new
 * VersionHelper runs the check, compare and silent download, and the timer is stopped once an
 * update is found. When a download completes, the user is prompted, and Yes runs the installer
 * with "/s" and shuts the application down.
 */
#region Using References ...
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using System.Net;
using CollectSearch.GUI.Views;
using System.Diagnostics;
using System.Drawing;
using CollectSearch.GUI.Common;
using System.Windows.Threading;
#endregion

namespace CollectSearch.Utils
{
    /// <summary>
    /// Handles the upgrade checks ...
    /// </summary>
    public class VersionHelper
    {
        /// <summary>
        /// Starts as the local app data folder; CompareVersionNumbers appends the setup file name.
        /// </summary>
        string MSIFilePath = System.Windows.Forms.Application.LocalUserAppDataPath + "\\";
        /// <summary>
        /// Stays empty until CompareVersionNumbers finds a newer server version, so the download
        /// methods depend on that call having run first.
        /// </summary>
        string MsiUrl = string.Empty;

        /// <summary>
        /// Checks the latest software version from the server
        /// </summary>
        /// <returns>Returns the server version</returns>
        public string CheckLatestSoftwareVersion()
        {
            // Returns the raw response body of WebSiteUrl + "/api/clientversion", or null on any
            // exception.
            string sWebSiteURL = ConfigurationManager.AppSettings.Get("WebSiteUrl");
            string URL = sWebSiteURL + "/api/clientversion";
            WebRequest Request = null;
            HttpWebResponse Response = null;
            Stream ResponseStream = null;
            StreamReader ResponseStreamReader = null;
            string ClientVersion = null;
            try
            {
                Request = System.Net.HttpWebRequest.Create(URL);
                // A null proxy makes the request go directly to the server, with the current
                // Windows credentials.
                Request.Proxy = null;
                Request.Credentials = System.Net.CredentialCache.DefaultCredentials;

                Response = (System.Net.HttpWebResponse)Request.GetResponse();

                ResponseStream = Response.GetResponseStream();
                using (ResponseStreamReader = new StreamReader(ResponseStream))
                {
                    ClientVersion = ResponseStreamReader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (ResponseStreamReader != null)
                    ResponseStreamReader.Close();
                if (ResponseStream != null)
                    ResponseStream.Close();
                if (Response != null)
                    Response.Close();
            }
            return ClientVersion;
        }

        /// <summary>
        /// Compares the current version and the server version and confirms wether any update is available or not
        /// </summary>
        /// <param name="versionA">Current version ....</param>
        /// <param name="versionB">Server version ...</param>
        /// <returns>Returns 1 if the current version is newer, -1 if an update is available and 0 if both are in sync</returns>
        public int CompareVersionNumbers(string versionA, string versionB)
        {
            // Break down the version numbers into their separate parts
            var versionString1 = versionA.Split('.');
            var versionString2 = versionB.Split('.');

            // Convert version string segments into integers and make 2 new lists out of them
            var versionList1 = versionString1.Select(s => int.Parse(s)).ToList();
            // A non-numeric segment makes int.Parse throw, and it is not caught here.
            var versionList2 = versionString2.Select(s => int.Parse(s)).ToList();

            // Make sure each number list has the same amount of elements
            // so we can compare them
            while (versionList1.Count < versionList2.Count)
            {
                versionList1.Add(0);
            }

            while (versionList2.Count < versionList1.Count)
            {
                versionList2.Add(0);
            }

            // Compare both version lists and return the apprpriate result
            for (var i = 0; i < versionList1.Count; i++)
            {
                if (versionList1[i] > versionList2[i])
                {
                    // Returns with the download fields unchanged.
                    return 1;
                }
                else if (versionList2[i] > versionList1[i])
                {
                    string fileName = "CollectSearchSetup_" + versionB +".exe";
                    string Msidomainname = ConfigurationManager.AppSettings.Get("ClientDownloadUrl");
                    this.MsiUrl = Msidomainname + fileName;
                    this.MSIFilePath = MSIFilePath + fileName;
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the URL of the new version of CyberKeeper
        /// </summary>
        /// <returns></returns>
        private string GetNewVersionUrl()
        {
            // Reads the XML at VersionUrl and looks only at the first version element; its url is
            // returned when its number exceeds the integer Version setting, otherwise an empty
            // string.
            int version = Convert.ToInt32(ConfigurationManager.AppSettings["Version"]);
            string strLocalVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string versionInfo = ConfigurationManager.AppSettings["VersionUrl"].ToString();
            StringBuilder output = new StringBuilder();
            using (StringWriter writer = new StringWriter(output))
            {
                using (XmlTextReader xmlReader = new XmlTextReader(versionInfo))
                {
                    xmlReader.DtdProcessing = DtdProcessing.Prohibit;
                    XDocument xDocument = XDocument.Load(xmlReader);
                    var vList = from v in xDocument.Descendants("version")
                                select new
                                {
                                    name = v.Element("name").Value,
                                    number = Convert.ToInt32(v.Element("number").Value),
                                    url = v.Element("url").Value,
                                    date = Convert.ToDateTime(v.Element("date").Value)
                                };
                    // XML with no version element makes this index throw.
                    var value = vList.ToList()[0];
                    if (value.number > version)
                        return value.url;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Removes any earlier setup file so the asynchronous download writes a fresh one;
        /// Completed handles the result.
        /// </summary>
        public void DownloadNewVersion()
        {
            if (System.IO.File.Exists(MSIFilePath))
            {
                System.IO.File.Delete(MSIFilePath);
            }
            using (WebClient _WebClient = new WebClient())
            {
                // This client is disposed in Completed through the event sender once the
                // asynchronous download has finished.
                WebClient client = new WebClient();
                client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                client.DownloadFileAsync(new Uri(MsiUrl), MSIFilePath);
            }
        }

        /// <summary>
        /// An existing file at MSIFilePath counts as a finished download, so the prompt appears at
        /// once; otherwise the prompt waits for Completed.
        /// </summary>
        public void SilentDownloadNewVersion()
        {
            if (System.IO.File.Exists(MSIFilePath))
            {
                //Show a prompt to user if he wants to update client
                MessageBoxResult result = UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.MainToolbarViewRes.UpdateCaption, CollectSearch.GUI.LocalResources.MainToolbarViewRes.UpdatePromptMsg, MessageBoxButton.YesNo, MessageBoxImage.Question);
                // Process message box results 
                switch (result)
                {
                    case MessageBoxResult.Yes:
                        StartUpgrade();
                        ExitApplication();
                        break;
                    case MessageBoxResult.No:
                        break;
                }
            }
            else
            {
                using (WebClient _WebClient = new WebClient())
                {
                    WebClient client = new WebClient();
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                    client.DownloadFileAsync(new Uri(MsiUrl), MSIFilePath);
                }
            }
        }

        /// <summary>
        /// On error or cancellation the partial file is deleted, so a later
        /// SilentDownloadNewVersion does not treat it as a finished download.
        /// </summary>
        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            WebClient downloadClient = sender as WebClient;
            if (downloadClient != null)
                downloadClient.Dispose();
            if (e.Error != null || e.Cancelled)
            {
                if (System.IO.File.Exists(MSIFilePath))
                    System.IO.File.Delete(MSIFilePath);
                return;
            }
            //Show a prompt to user if he wants to update client
            MessageBoxResult result = UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.MainToolbarViewRes.UpdateCaption, CollectSearch.GUI.LocalResources.MainToolbarViewRes.UpdatePromptMsg, MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Process message box results 
            switch (result)
            {
                case MessageBoxResult.Yes:
                    StartUpgrade();
                    ExitApplication();
                    break;
                case MessageBoxResult.No:
                    break;
            }
        }
        /// <summary>
        /// Launches the installer and exits without asking the user.
        /// </summary>
        private void SilentCompleted(object sender, AsyncCompletedEventArgs e)
        {
            StartUpgrade();
            ExitApplication();
        }

        /// <summary>
        /// The tray icon is hidden and disposed before launch so it does not stay in the
        /// notification area after shutdown; Process.Start throws if the setup file is missing.
        /// </summary>
        public void StartUpgrade()
        {
            MainViewWindow mainViewWindow = System.Windows.Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.m_notifyIcon.Visible = false;
                mainViewWindow.m_notifyIcon.Icon = null;
                mainViewWindow.m_notifyIcon.Dispose();
            }
            string targetDir = MSIFilePath;
            Process p = new Process();
            p.StartInfo = new ProcessStartInfo(targetDir, "/s");
            p.StartInfo.CreateNoWindow = true;
            p.Start();
        }

        /// <summary>
        /// Called right after StartUpgrade so the installer can replace the running application.
        /// </summary>
        private void ExitApplication()
        {
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Static so CancelDelayUpgradeTimer can reach it without an instance; each SilentUpdate
        /// call replaces it.
        /// </summary>
        private static DispatcherTimer _delaytimer;
        public void SilentUpdate()
        {
            _delaytimer = new DispatcherTimer();
            // Ticks repeat every five minutes until the timer is cancelled.
            _delaytimer.Interval = new TimeSpan(0, 5, 0);
            _delaytimer.Tick += Delaytimer_Tick;
            _delaytimer.Start();
        }

        private void Delaytimer_Tick(object sender, EventArgs e)
        {
            // A fresh instance receives the URL and path set by CompareVersionNumbers.
            VersionHelper verObj = new VersionHelper();
            string strSoftwareVersion = verObj.CheckLatestSoftwareVersion();
            string strLocalVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            if (!string.IsNullOrEmpty(strSoftwareVersion) && !string.IsNullOrEmpty(strLocalVersion))
            {
                if (verObj.CompareVersionNumbers(strLocalVersion, strSoftwareVersion) < 0)
                {
                    // Stopped before downloading so a later tick cannot start a second download
                    // while this one or its prompt is pending.
                    CancelDelayUpgradeTimer();
                    verObj.SilentDownloadNewVersion();
                }
            }
        }

        /// <summary>
        /// Does nothing when SilentUpdate has not run or the timer is already stopped.
        /// </summary>
        public static void CancelDelayUpgradeTimer()
        {
            if (_delaytimer != null)
            {
                if (_delaytimer.IsEnabled)
                {
                    _delaytimer.Stop();
                }
            }
        }
    }
}
