/*
 * Shows a note sidebar with two localized button labels and turns each button click into a string
 * notification sent through ProjectBasedMessenger to whatever colleagues listen for that text.
 */
using System.Windows;
using System.Windows.Controls;
using static CollectSearch.GUI.Common.Messengers;

namespace CollectSearch
{
    public partial class MyNoteSidebarControl : UserControl
    {
        public MyNoteSidebarControl()
        {
            // Must run before the Content assignments below, since it creates the named buttons
            // they set.
            InitializeComponent();
            myNoteExpandButton.Content = GUI.LocalResources.LinkViewRes.NoteExpander_Header;
            btnAddNote.Content = GUI.LocalResources.ProjectViewRes.btnAddNote_Content;
        }

        void myNoteExpandButton_Click(object sender, RoutedEventArgs e)
        {
            ProjectBasedMessenger.NotifyColleagues("TabItem Note Pad Expand");
        }

        private void btnAddNote_Click(object sender, RoutedEventArgs e)
        {
            ProjectBasedMessenger.NotifyColleagues("TabItem Add Tab Note");
        }
    }
}
