/*
 * Modal choice window: the OK handler closes it with a true result and copies the checked radio
 * button into StartType, which the caller reads once ShowDialog returns.
 */
using System.Windows;

namespace CollectSearch.GUI.Dialogs {
    /// <summary>
    /// Interaction logic for MultiInstanceDialog.xaml
    /// </summary>
    public partial class MultiInstanceDialog : Window {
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

        public MultiInstanceDialog() {
            InitializeComponent();
        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            // The handler keeps running after this assignment, so StartType is set before the
            // caller regains control.
            DialogResult = true;

            if (radbtnOpen.IsChecked == true) {
                this.StartType = StartType.OPEN;
            } else if (radbtnNew.IsChecked == true) {
                this.StartType = StartType.NEW;
                // Only the NEW choice also raises the shared IsSecondInstance flag.
                Common.Globals.IsSecondInstance = true;
            } else if (radbtnQuit.IsChecked == true) {
                this.StartType = StartType.QUIT;
            }
        }
        #endregion

        #region Methods

        #endregion
    }
}
