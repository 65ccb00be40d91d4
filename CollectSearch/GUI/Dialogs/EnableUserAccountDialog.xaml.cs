/*
 * Signs the current user out of client application services when OK is pressed. It turns off the
 * saved keep-logged-in preference and then logs out through the membership provider. If the server
 * can't be reached, it warns the user and repeats the logout in offline mode. Cancel returns
 * false. The two links open pages of the configured web site.
 */
using System;
using System.Configuration;
using System.Web.ClientServices;
using System.Windows;
using System.Windows.Controls;
using Gui = CollectSearch.GUI;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Windows.Controls;
using System.Web.Security;
using CollectSearch.GUI.LocalResources;
using MessageBox = UIControls.MessageWindow;
using CollectSearch.GUI.ViewModels;
using CollectSearch.Properties;
using System.Web.ClientServices.Providers;

namespace CollectSearch.GUI.Dialogs
{
    public partial class EnableUserAccountDialog : Window
    {
        public EnableUserAccountDialog()
        {
            InitializeComponent();

            // These texts come from the resource class after InitializeComponent, so the named
            // runs already exist.
            this.RunForgetPass.Text = EnableUserAccountDialogRes.RunForgetPass_Text;
            this.RunSignUp.Text = EnableUserAccountDialogRes.RunSignUp_Text;
        }

        private void btnSignOn_Click(object sender, RoutedEventArgs e)
        {
            // The result is set before the logout attempt, so the caller gets true whichever
            // branch below runs.
            this.DialogResult = true;

            // The cast throws InvalidCastException unless the configured membership provider is
            // the client forms-authentication provider.
            ClientFormsAuthenticationMembershipProvider provider = (ClientFormsAuthenticationMembershipProvider)Membership.Provider;
            try
            {
                // The preference is cleared and saved before contacting the server, so it stays
                // off even when Logout throws.
                Settings.Default.KeepLocalLoginIn = false;
                Settings.Default.Save();
                provider.Logout();
            }
            catch (WebException)
            {
                MessageBox.ShowMessage(MainToolbarViewRes.LoggingOffLocallyCaption,
                    MainToolbarViewRes.AuthenticationNoAccessMsg + Environment.NewLine +
                    MainToolbarViewRes.AuthenticationNoAccessMsg3, MessageBoxButton.OK, MessageBoxImage.Warning);
                // Client services work from local data while IsOffline is true, so this Logout
                // needs no server; the flag is reset right after so later calls go online again.
                ConnectivityStatus.IsOffline = true;
                provider.Logout();
                ConnectivityStatus.IsOffline = false;
            }

            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void linkSignup_Click(object sender, RoutedEventArgs e)
        {
            string url = null;
            // The path is appended to the WebSiteUrl setting, and Process.Start hands the result
            // to the system's default handler, normally the browser.
            url = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/Account/Register";

            if (url != null)
                Process.Start(url);
        }

        private void linkForgotPass_Click(object sender, RoutedEventArgs e)
        {
            string url = null;
            url = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/Account/Register";

            if (url != null)
                Process.Start(url);
        }
    }
}
