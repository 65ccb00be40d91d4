/*
 * Login window that also serves as the credential provider for client application services forms
 * authentication: GetCredentials shows it modally and turns an OK result into credentials. The
 * constructor shows an offline banner when the internet check or ConnectivityStatus reports
 * offline, and it focuses the user name box. The OK button saves the remember-me choice to
 * isolated storage before closing, and the links open the configured web site with the default
 * handler.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security;
using System.Web.ClientServices;
using System.Web.ClientServices.Providers;
using System.Windows;
using System.Windows.Input;
using CollectSearch.GUI.Common;

namespace CollectSearch.GUI.Dialogs
{
    public partial class UserLogin : Window, IClientFormsAuthenticationCredentialsProvider
    {
        public UserLogin()
        {
            InitializeComponent();

            //load local resource string
            RunForgetPass.Text = LocalResources.UserLoginRes.RunForgetPass_Text;
            RunSignUp.Text = LocalResources.UserLoginRes.RunSignUp_Text;

            //Check internet connectivity; foreground takes priority than ClientService; when foreground offline, we consider the app is offline and shall not process any background synchronization
            bool isConnected = Globals.InternetGetConnectedState();
            // The banner appears when either check reports offline; every branch assigns the same
            // resource text.
            if (!isConnected || ConnectivityStatus.IsOffline)
            {
                this.tbOfflineMode.Visibility = Visibility.Visible;
                //if internet is off
                if (!isConnected)
                {
                    this.tbOfflineMode.Text = LocalResources.UserLoginRes.tbOfflineMode_Text;
                }
                else if (ConnectivityStatus.IsOffline)
                {
                    tbOfflineMode.Text = LocalResources.UserLoginRes.tbOfflineMode_Text;
                }
                else
                {//if server is down                    
                    tbOfflineMode.Text = LocalResources.UserLoginRes.tbOfflineMode_Text;
                }
                
            }
            else
            {
                tbOfflineMode.Visibility = Visibility.Hidden;
            }

            System.Windows.Input.FocusManager.SetFocusedElement(this, usernameTextBox);
        }

        #region IClientFormsAuthenticationCredentialsProvider Members

        public ClientFormsAuthenticationCredentials GetCredentials()
        {
            // Blocks until a button sets DialogResult; cancelling or closing the window gives
            // false or null, and the provider then returns null credentials.
            Boolean? result = ShowDialog();
            if (result == true)
            {
                return new ClientFormsAuthenticationCredentials(usernameTextBox.Text, passwordTextBox.Password, rememberMeCheckBox.IsChecked.Value);
            }
            else
            {
                return null;
            }
        }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Writes the checkbox state as "True" or "False" to a per-user, per-assembly
                // isolated storage file, replacing it each time through FileMode.Create; any
                // storage error is swallowed so the login still proceeds.
                using (IsolatedStorageFile Storage = IsolatedStorageFile.GetUserStoreForAssembly())

                using (IsolatedStorageFileStream FS = new IsolatedStorageFileStream("RememberMeChecked", FileMode.Create, Storage))
                {
                    using (StreamWriter writer = new StreamWriter(FS))
                    {
                        writer.WriteLine(rememberMeCheckBox.IsChecked.Value);
                    }
                }
            }
            catch { }
            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // A false result makes GetCredentials return null.
            this.DialogResult = false;
        }

        private void linkSignup_Click(object sender, RoutedEventArgs e)
        {
            // The address is the WebSiteUrl app setting followed by the register path;
            // Process.Start hands it to the shell's default handler.
            string urlString = System.Configuration.ConfigurationManager.AppSettings.Get("WebSiteUrl") +
                                       "/Account/Register";
            if (urlString != null)
            {
                Process.Start(urlString);
            }
        }

        private void linkForgotPass_Click(object sender, RoutedEventArgs e)
        {
            // Builds and opens the same register address as linkSignup_Click.
            string urlString = System.Configuration.ConfigurationManager.AppSettings.Get("WebSiteUrl") +
                                       "/Account/Register";
            if (urlString != null)
            {
                Process.Start(urlString);
            }
        }
    }
}
