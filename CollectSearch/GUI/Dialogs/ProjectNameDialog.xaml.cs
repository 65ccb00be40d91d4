/*
 * Asks for the name of a new collection and checks it on OK. A blank name or one longer than the
 * global limit shows a warning and leaves the dialog open. A valid name sets the dialog result and
 * is stored in a public field for the caller to read after the dialog closes.
 */
using System.Windows;
using Gui = CollectSearch.GUI;
using CollectSearch.GUI.LocalResources;
using MessageBox = UIControls.MessageWindow;

namespace CollectSearch.GUI.Dialogs
{
    public partial class ProjectNameDialog : Window
    {
        /// <summary>
        /// Stays null unless OK passes both checks; Cancel leaves it unset.
        /// </summary>
        public string NewCollectionName;

        public ProjectNameDialog()
        {
            InitializeComponent();
            this.Title = CreateProjectDialogRes.ProjectInfoCaption;
            this.txtBoxCollectionName.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string txtValue = this.txtBoxCollectionName.Text;

            if (string.IsNullOrEmpty(txtValue))
            {
                txtValue = string.Empty;
                MessageBox.ShowMessage(
                   CreateProjectDialogRes.ProjectInfoCaption,
                   CreateProjectDialogRes.CollectionNameBlankMsg,
                   MessageBoxButton.OK,
                   MessageBoxImage.Warning);
                return;
            }

            // A name exactly MAX_PROJECT_NAME_LEN characters long passes, and one character more
            // is rejected; the message puts the limit between its two resource parts.
            if (txtValue.Length > Gui.Common.Globals.MAX_PROJECT_NAME_LEN)
            {
                txtValue = string.Empty;
                MessageBox.ShowMessage(
                    CreateProjectDialogRes.ProjectInfoCaption,
                    CreateProjectDialogRes.CollectionNameLimitMsg +
                        Gui.Common.Globals.MAX_PROJECT_NAME_LEN +
                        CreateProjectDialogRes.CollectionNameLimitMsg2,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            // The name is stored only after both checks pass, so a caller that sees true can rely
            // on it.
            this.DialogResult = true;
            NewCollectionName = txtValue;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // No result is set, so ShowDialog returns false.
            this.Close();
        }
    }
}
