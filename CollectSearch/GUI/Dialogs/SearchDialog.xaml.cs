/*
 * Lets the user search records and collections through a SearchDialogModel that is bound as the
 * data context. Column headers and the title are localized when the dialog is built.
 * Double-clicking a result sends messenger notifications: one loads the result's project and, if
 * the result holds a record, a second opens that record in a tab. OK and Cancel only close the
 * dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.ViewModels;
using CollectSearch.GUI.LocalResources;

namespace CollectSearch.GUI.Dialogs
{
    public partial class SearchDialog : Window
    {
        public SearchDialog()
        {
            InitializeComponent();
            // Headers are set by position, so the XAML must define at least five columns in this
            // order.
            this.RecordListView.Columns[0].Header = SearchDialogRes.RecordListView_SearchTypeColumnHeader;
            this.RecordListView.Columns[1].Header = SearchDialogRes.RecordListView_CollectionColumnHeader;
            this.RecordListView.Columns[2].Header = SearchDialogRes.RecordListView_RecordNameColumnHeader;
            this.RecordListView.Columns[3].Header = SearchDialogRes.RecordListView_CategoryColumnHeader;
            this.RecordListView.Columns[4].Header = SearchDialogRes.RecordListView_AccessedTimeColumnHeader;
            this.Title = SearchDialogRes.DialogTitle;
            SearchDialogModel model = new SearchDialogModel();
            DataContext = model;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void SearchListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The as-cast gives null if the data context has been replaced, and the handler then
            // does nothing.
            SearchDialogModel model = this.DataContext as SearchDialogModel;
            if (model == null)
            {
                return;
            }
            // A record result sends both notifications; a project-only result sends only the
            // project load.
            if (model.CurrentSearchResult.Record != null)
            {
                // The project load is sent before the tab switch, and receivers match these
                // message strings exactly.
                MainMessenger.NotifyColleagues(
                    "Nav Mgr load project step 1", model.CurrentSearchResult.Project);
                ProjectBasedMessenger.NotifyColleagues(
                    "Summary Navigating make Tab Switch for New Record with ID", model.CurrentSearchResult.Record.RecordID);
            }
            else
            {
                MainMessenger.NotifyColleagues(
                    "Nav Mgr load project step 1", model.CurrentSearchResult.Project);
            }
            this.Close();
        }


        private void searchPage_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtSearchString.Focus();
        }

        /// <summary>
        /// Moves keyboard focus to OK after each selection change.
        /// </summary>
        private void RecordListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnOK.Focus();
        }
    }
}
