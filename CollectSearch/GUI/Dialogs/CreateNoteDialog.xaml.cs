/*
 * A dialog that collects a note name and returns it through NewNote with DialogResult true. A
 * blank name or one longer than the category-name limit is rejected with a message, and the dialog
 * stays open. Nothing is stored here; the caller decides what to do with the returned text.
 */
using System.Windows;
using CollectSearch.GUI.Common;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateNoteDialog.xaml
    /// </summary>
    public partial class CreateNoteDialog : Window
    {
        /// <summary>
        /// Null unless OK has passed validation.
        /// </summary>
        public string NewNote;
        public CreateNoteDialog()
        {
            InitializeComponent();
            this.Title = LocalResources.CreateNoteDialogRes.CreateNoteCaption;
            txtBoxNoteName.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var noteName = txtBoxNoteName.Text;
            if (string.IsNullOrEmpty(noteName))
            {
                noteName = string.Empty;
                UIControls.MessageWindow.ShowMessage(LocalResources.CreateNoteDialogRes.CreateNoteCaption,
                    LocalResources.CreateNoteDialogRes.NoteNameBlankMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            // Uses the same bound as category names; a name whose length equals the limit passes.
            if (noteName.Length > Globals.MAX_CATEGORY_NAME_LEN)
            {
                noteName = string.Empty;
                UIControls.MessageWindow.ShowMessage(LocalResources.CreateNoteDialogRes.CreateNoteCaption,
                    LocalResources.CreateNoteDialogRes.NoteNameLimitMsg +
                    Globals.MAX_CATEGORY_NAME_LEN +
                    LocalResources.CreateNoteDialogRes.NoteNameLimitMsg2,
                     MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            NewNote = noteName;
            DialogResult = true;

            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
