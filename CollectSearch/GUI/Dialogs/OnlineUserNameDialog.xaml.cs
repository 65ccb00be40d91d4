/*
 * Lets the user view and change the online user name stored on the workspace named default in the
 * local database. Each constructor prefills the text box from that row. OK checks the entry,
 * writes it back through a new context and copies it into the application properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data.Objects;
using System.Linq;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for OnlineUserNameDialog.xaml
    /// </summary>
    public partial class OnlineUserNameDialog : Window
    {
        private string userName;

        public OnlineUserNameDialog()
        {
            InitializeComponent();

            DataLayer.IxderaLocalDatabaseEntities dataModel = DataLayer.DataRepository.GetDatabasesContext();

            // FirstOrDefault returns null when no default workspace exists, and reading UserName
            // then throws, so that row must exist before the dialog is built.
            string getUserName =
                (from w in dataModel.Workspaces
                 where w.WorkspaceName == "default"
                 select w).FirstOrDefault().UserName;

            txtUserName.Text = getUserName;
        }

        public OnlineUserNameDialog(string oldFilename)
        {
            InitializeComponent();

            DataLayer.IxderaLocalDatabaseEntities dataModel = DataLayer.DataRepository.GetDatabasesContext();

            string getUserName =
                (from w in dataModel.Workspaces
                 where w.WorkspaceName == "default"
                 select w).FirstOrDefault().UserName;

            txtUserName.Text = getUserName;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            string txtName = txtUserName.Text;

            // A blank name leaves the dialog open so the user can correct it.
            if (txtName == "")
            {
                MessageBox.Show("User Name can't be blank.", "Move Folder", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Setting DialogResult closes a dialog shown with ShowDialog, but the save below still
            // runs in this handler.
            DialogResult = true;

            DataLayer.IxderaLocalDatabaseEntities dataModel2 = DataLayer.DataRepository.GetDatabasesContext();

            DataLayer.Workspace userNameToChange =
                (from w in dataModel2.Workspaces
                 where w.WorkspaceName == "default"
                 select w).FirstOrDefault();

            userNameToChange.UserName = txtName;

            dataModel2.SaveChanges();

            // Stored under ONLINE_USER_NAME so the name can be read anywhere in the application
            // without a database query.
            Application.Current.Properties["ONLINE_USER_NAME"] = txtName;
        }
    }
}
