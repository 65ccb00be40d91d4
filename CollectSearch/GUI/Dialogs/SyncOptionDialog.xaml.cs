/*
 * Modal WPF dialog that maps the checked radio button to a ProjectManager.SyncTypes value, which
 * the caller reads from SyncType after ShowDialog returns true.
 */
using System.Windows;
using System.Windows.Controls;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for SyncOptionDialog.xaml
    /// </summary>
    public partial class SyncOptionDialog : Window
    {
        /// <summary>
        /// Keeps the enum's default until OK or a caller sets SyncType.
        /// </summary>
        private ProjectManager.SyncTypes _syncType;

        public ProjectManager.SyncTypes SyncType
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
            // For a dialog opened with ShowDialog, this closes it, but the handler still runs the
            // checks below before returning.
            this.DialogResult = true;

            // IsChecked is bool?, hence the comparison with true; if no button is checked,
            // SyncType keeps its prior value.
            if (radbtnLocalWin.IsChecked == true)
            {
                SyncType = ProjectManager.SyncTypes.LOCAL_WIN;
            }
            else if (radbtnWebWin.IsChecked == true)
            {
                SyncType = ProjectManager.SyncTypes.SERVER_WIN;
            }
            else if (radbtnTimeStamp.IsChecked == true)
            {
                SyncType = ProjectManager.SyncTypes.BOTH_WIN;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            this.Close();
        }
    }
}
