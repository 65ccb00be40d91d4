/*
 * Dialog for choosing tags, seeded with nothing, a project or a record. Each constructor builds a
 * ChangeTagDialogModel from its argument, makes it the data context, and fills the grid headers,
 * button texts and title from TagDialogRes. The OK handler copies the tags the model lists as
 * added into TagList and ends the dialog with a true result, so a caller reads TagList after
 * ShowDialog returns true.
 */
using CollectSearch.GUI.ViewModels;
using DataLayer;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for ChangeTagDialog.xaml
    /// </summary>
    public partial class ChangeTagDialog : Window
    {
        public Tag NewTag;
        /// <summary>
        /// Filled only by btnOK_Click; it stays null if the dialog is closed any other way.
        /// </summary>
        public List<Tag> TagList;

        public ChangeTagDialog()
        {
            InitializeComponent();

            ChangeTagDialogModel viewModel = new ChangeTagDialogModel();

            this.DataContext = viewModel;

            // The headers are assigned by index, so the grid's XAML must define at least two
            // columns.
            TagListDataGrid.Columns[0].Header = CollectSearch.GUI.LocalResources.TagDialogRes.TagListDataGrid_Columns_0_Header;
            TagListDataGrid.Columns[1].Header = CollectSearch.GUI.LocalResources.TagDialogRes.TagListDataGrid_Columns_1_Header;
            btnCreate.Content = CollectSearch.GUI.LocalResources.TagDialogRes.btnCreate_Content;
            btnClose.Content = CollectSearch.GUI.LocalResources.TagDialogRes.btnClose_Content;
            this.Title = CollectSearch.GUI.LocalResources.TagDialogRes.TagChangeWindow_Title;
        }

        public ChangeTagDialog(Project project)
        {
            InitializeComponent();

            ChangeTagDialogModel viewModel = new ChangeTagDialogModel(project);

            this.DataContext = viewModel;

            TagListDataGrid.Columns[0].Header = CollectSearch.GUI.LocalResources.TagDialogRes.TagListDataGrid_Columns_0_Header;
            TagListDataGrid.Columns[1].Header = CollectSearch.GUI.LocalResources.TagDialogRes.TagListDataGrid_Columns_1_Header;
            btnCreate.Content = CollectSearch.GUI.LocalResources.TagDialogRes.btnCreate_Content;
            btnClose.Content = CollectSearch.GUI.LocalResources.TagDialogRes.btnClose_Content;
            this.Title = CollectSearch.GUI.LocalResources.TagDialogRes.TagChangeWindow_Title;
        }

        public ChangeTagDialog(Record record)
        {
            InitializeComponent();

            ChangeTagDialogModel viewModel = new ChangeTagDialogModel(record);

            this.DataContext = viewModel;

            TagListDataGrid.Columns[0].Header = CollectSearch.GUI.LocalResources.TagDialogRes.TagListDataGrid_Columns_0_Header;
            TagListDataGrid.Columns[1].Header = CollectSearch.GUI.LocalResources.TagDialogRes.TagListDataGrid_Columns_1_Header;
            btnCreate.Content = CollectSearch.GUI.LocalResources.TagDialogRes.btnCreate_Content;
            btnClose.Content = CollectSearch.GUI.LocalResources.TagDialogRes.btnClose_Content;
            this.Title = CollectSearch.GUI.LocalResources.TagDialogRes.TagChangeWindow_Title;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Each added entry wraps a Tag in MyTag; the list is projected to those Tag objects in
            // the model's order.
            TagList = ((ChangeTagDialogModel)this.DataContext).AddedTagList.Select(x => x.MyTag).ToList();
            // Setting DialogResult on a window shown with ShowDialog closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }
    }
}
