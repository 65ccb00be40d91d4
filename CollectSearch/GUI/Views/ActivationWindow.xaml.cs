/*
 * Runs a license activation dialog. The constructor builds the standard-edition limits message
 * from two app settings. Activate compares the entered key, without dashes, to a TrialMaker's
 * Password. On a match it writes a registration file in a per-user folder, sets
 * Global.HasActivated and closes the dialog with a true result. Trial also returns true, and Buy
 * opens the upgrade page of the configured web site.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using UIControls;
using System.Configuration;
using System.Diagnostics;
using CollectSearch.GUI.LocalResources;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for ActivationWindow.xaml
    /// </summary>
    public partial class ActivationWindow : Window
    {
        private bool isTrial;
        private string trailKey;

        #region public members
        public bool IsTrial
        {
            get { return isTrial; }
            set { isTrial = value; }
        }

        public string TrailKey
        {
            get { return trailKey; }
            set { trailKey = value; }
        }
        #endregion public members

        #region ctor

        public ActivationWindow()
        {
            InitializeComponent();

            // set standard edition limition msg
            int maxTab = int.Parse(ConfigurationManager.AppSettings.Get("MAX_FREE_TAB_NUM"));
            // A missing or non-numeric setting makes int.Parse throw, so the window cannot be
            // constructed.
            int maxRec = int.Parse(ConfigurationManager.AppSettings.Get("MAX_FREE_REC_NUM"));
            // Example: with settings of 3 and 100 the label reads Msg1, 3, Msg2, 100 and Msg3,
            // joined by single spaces.
            lblStandEditionMsg.Content = ActivationWindowRes.StandarEditionLimitMsg1 + " " + maxTab + " " + ActivationWindowRes.StandarEditionLimitMsg2 +
                                         " " + maxRec + " " + ActivationWindowRes.StandarEditionLimitMsg3;  
        }

        #endregion ctor

        #region Event handlers

        /// <summary>
        /// Only enables the button. Emptying a box afterwards does not disable it again.
        /// </summary>
        private void txtActivationKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtEmailAdress.Text.Length > 0 && txtActivationKey.Text.Length > 0)
            {
                btnActivate.IsEnabled = true;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            // Opens the URL through shell execution, using the handler registered for it. A
            // WebSiteUrl ending in a slash gives a double slash before upgrade.
            Process p = new Process();
            string WebSite = System.Configuration.ConfigurationManager.AppSettings.Get("WebSiteUrl");
            string url = WebSite + "/upgrade";
            p.StartInfo.FileName = url;
            p.Start();
        }

        private void btnActivate_Click(object sender, RoutedEventArgs e)
        {
            string WorkPath = System.Windows.Forms.Application.UserAppDataPath;
            string programName = System.Windows.Forms.Application.ProductName;
            int ende = WorkPath.LastIndexOf(programName) + programName.Length;
            WorkPath = WorkPath.Substring(0, ende);

            
            // This instance receives the entered email. The instance that writes the registration
            // file below does not.
            SoftwareLocker.TrialMaker oTrialMaker = new SoftwareLocker.TrialMaker("CollectSearch", WorkPath + "\\RegFile.reg", WorkPath + "\\CollectSearch.dbf",
               "", 90, 100, "323", txtEmailAdress.Text);
            // placeholder key
            byte[] key = new byte[24];
            oTrialMaker.TripleDESKey = key;

            string regkey = txtActivationKey.Text;
            // Turns "ABCD-EFGH" into "ABCDEFGH". The comparison below is exact and case-sensitive.
            regkey = regkey.Replace("-", "");
            
            // If CheckRegister reports the product already registered, the click does nothing.
            if (!oTrialMaker.CheckRegister())
            {
                if (oTrialMaker.Password == regkey)
                {
                    SoftwareLocker.TrialMaker oTrialMaker2 = new SoftwareLocker.TrialMaker("CollectSearch", WorkPath + "\\RegFile.reg", WorkPath + "\\CollectSearch.dbf",
                        "", 90, 100, "323");
                    oTrialMaker2.MakeRegFile();
                    Utilities.Global.Global.HasActivated = true;
                    MessageWindow.ShowMessage(UserLoginRes.LicenseActiveCaption,UserLoginRes.LicenseActiveSucessMsg,MessageBoxButton.OK,MessageBoxImage.Information);

                    // Setting DialogResult requires the window to have been shown with ShowDialog.
                    // Otherwise WPF throws InvalidOperationException.
                    this.DialogResult = true;
                    //Close the activation window
                    this.Close();
                }
                else
                {
                    // A wrong key leaves the dialog open for another attempt.
                    MessageWindow.ShowMessage(UserLoginRes.LicenseActiveCaption, UserLoginRes.LicenseActiveFailMsg, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        private void btnTrial_Click(object sender, RoutedEventArgs e)
        {
            // Returns the same true result as a successful activation, but writes no registration
            // file and leaves HasActivated unchanged.
            this.DialogResult = true;
        }
        #endregion Event handlers
    }
}
