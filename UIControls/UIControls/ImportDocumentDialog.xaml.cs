/*
 * Modal dialog that shows the source path and, when OK is pressed, turns the checked radio button
 * into a SaveType that the caller reads from CopyType. The caller passes the source and
 * destination paths to the constructor, shows the dialog, and checks DialogResult before reading
 * CopyType, OldPathName and NewPathName.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UIControls
{
    public enum SaveType
    {
        IsLink,
        IsMove,
        IsCopy,
        COPY_AND_MOVE_TO_PROJECT,
        PRESENT_WINDOW,
    }
    public partial class ImportDocumentDialog : Window
    {

        /// <summary>
        /// Defaults to IsLink, the enum's first member, so an empty source path or no checked
        /// button leaves that value unless the caller set CopyType beforehand.
        /// </summary>
        private SaveType copyType;
        public SaveType CopyType
        {
            get { return copyType; }
            set { copyType = value; }
        }
        private string oldPathName;
        public string OldPathName
        {
            get { return oldPathName; }
            set { oldPathName = value; }
        }
        private string newPathName;
        public string NewPathName
        {
            get { return newPathName; }
            set { newPathName = value; }
        }
        private bool isLink;
        public bool IsLink
        {
            get { return isLink; }
            set { isLink = value; }
        }

        public ImportDocumentDialog(string srcFile, string dstFile)
        {
            InitializeComponent();
            txtBoxLocation.Text = srcFile;

            oldPathName = srcFile;
            newPathName = dstFile;

        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal dialog, but the rest of this handler still
            // runs, so the selection below is recorded.
            this.DialogResult = true;
            if (!string.IsNullOrEmpty(oldPathName))
            {
                // IsChecked is a nullable bool, hence the comparison with true.
                if (rbtnCopy.IsChecked == true)
                {
                    copyType = SaveType.IsCopy;

                }
                else if (rbtnMove.IsChecked == true)
                {
                    copyType = SaveType.IsMove;
                }
                else if (rbtnLink.IsChecked == true)
                {
                    copyType = SaveType.IsLink;
                }

            }

        }

        private void txtBoxLocation_MouseEnter(object sender, MouseEventArgs e)
        {
            txtBoxLocation.ToolTip = txtBoxLocation.Text;

        }
    }
}
