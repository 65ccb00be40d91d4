/*
 * Asks for a tab name, preset when one is passed in, and returns it in NewTabName with a true
 * DialogResult only when it is non-empty and no longer than Globals.MAX_TAB_NAME_LEN.
 */
using System.Windows;
using CollectSearch.GUI.Common;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for TabNameDialog.xaml
    /// </summary>
    public partial class TabNameDialog : Window
    {
        /// <summary>
        /// Set only on a successful OK; after Cancel it keeps its earlier value, which is null for
        /// a new dialog.
        /// </summary>
        public string NewTabName;
        public TabNameDialog()
        {
            InitializeComponent();
            this.Title = LocalResources.TabNameDialogRes.TabNameWindow_Title;

            txtBoxTabName.Focus();
        }

        public TabNameDialog(string tabName)
        {
            InitializeComponent();
            this.Title = LocalResources.TabNameDialogRes.TabNameWindow_Title;

            txtBoxTabName.Text = tabName;
            txtBoxTabName.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string tabName = txtBoxTabName.Text;
            if (string.IsNullOrEmpty(tabName))
            {
                tabName = string.Empty;

                UIControls.MessageWindow.ShowMessage(LocalResources.TabNameDialogRes.TabNameWindow_Title, 
                    LocalResources.TabNameDialogRes.TabNameBlankMsg, MessageBoxButton.OK, MessageBoxImage.Warning);
                   
                return;
            }

            // The limit is inclusive, so a name of exactly MAX_TAB_NAME_LEN characters is
            // accepted; whitespace-only names pass both checks.
            if (tabName.Length > Globals.MAX_TAB_NAME_LEN)
            {
                tabName = string.Empty;

                UIControls.MessageWindow.ShowMessage(LocalResources.TabNameDialogRes.TabNameWindow_Title, 
                    LocalResources.TabNameDialogRes.TabNameLimitMsg1 + Globals.MAX_TAB_NAME_LEN + LocalResources.TabNameDialogRes.TabNameLimitMsg2,
                    MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }

            NewTabName = tabName;
            DialogResult = true;
            Close();
        }
        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
