/*
 * Reduced variant of the start dialog with only open and quit choices, where OK returns true and
 * stores the choice in StartType for the caller.
 */
using System.Windows;

namespace CollectSearch.GUI.Dialogs {
    /// <summary>
    /// Interaction logic for TwoInstanceDialog.xaml
    /// </summary>
    public partial class MultiInstanceDialog2 : Window {
        #region Initialisation & Loading

        StartType _startType;
        public StartType StartType {
            get {
                return _startType;
            }

            set {
                _startType = value;
            }
        }

        public MultiInstanceDialog2() {
            InitializeComponent();

        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;

            // There is no new-instance choice here, so IsSecondInstance is never touched, and with
            // neither button checked StartType keeps its prior value.
            if (radbtnOpen2.IsChecked == true) {
                this.StartType = StartType.OPEN;
            } else if (radbtnQuit.IsChecked == true) {
                this.StartType = StartType.QUIT;
            }
        }
        #endregion

        #region Methods

        #endregion
    }
}
