using System.Windows;
using System.Windows.Controls;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for SyncOptionDialog.xaml
    /// </summary>
    public partial class SyncOptionDialog : Window
    {
        private CollectData.ProjectManager.SyncTypes _syncType;

        public CollectData.ProjectManager.SyncTypes SyncType
        {
            get { return _syncType; }
            set { this._syncType = value; }
        }

        public SyncOptionDialog()
        {
            InitializeComponent();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;

            if (radbtnLocalWin.IsChecked == true)
            {
                SyncType = CollectData.ProjectManager.SyncTypes.LOCAL_WIN;
            }
            else if (radbtnWebWin.IsChecked == true)
            {
                SyncType = CollectData.ProjectManager.SyncTypes.SERVER_WIN;
            }
            else if (radbtnTimeStamp.IsChecked == true)
            {
                SyncType = CollectData.ProjectManager.SyncTypes.BOTH_WIN;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
