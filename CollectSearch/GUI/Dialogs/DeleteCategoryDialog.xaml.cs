/*
 * A dialog that deletes a category chosen from a combo box listing all categories sorted by name,
 * optionally preselected from a passed category. Delete refuses when nothing is selected or when
 * any project still belongs to the category. It then asks for confirmation, removes the category
 * and saves. After a successful delete it tells other GUI parts, through the main messenger, to
 * reload the open record and the navigation tree, then closes with DialogResult true.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CollectSearch.GUI.Common;
using Utilities.Global;
using DataLayer;


namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for DeleteCategoryDialog.xaml
    /// </summary>
    public partial class DeleteCategoryDialog : Window
    {
        public string NewCategory;
       
        public DeleteCategoryDialog()
        {
            InitializeComponent();
            this.Title = LocalResources.CreateCategoryDialogRes.DeleteCategoryCaption;
            comBoxCategory.DataContext = 
                DataRepository.GetDatabasesContext().Categories.OrderBy(x => x.CategoryName).ToList();
            comBoxCategory.Focus();
        }

        public DeleteCategoryDialog(Category category)
        {
            InitializeComponent();
            this.Title = LocalResources.CreateCategoryDialogRes.DeleteCategoryCaption;
            comBoxCategory.DataContext = 
                DataRepository.GetDatabasesContext().Categories.OrderBy(x => x.CategoryName).ToList();
            comBoxCategory.Focus();
            // Looks the category up again by CategoryID. If no category has that ID, nothing is
            // selected and Delete later reports that the category does not exist.
            comBoxCategory.SelectedItem = DataRepository.GetDatabasesContext().Categories.FirstOrDefault(x => x.CategoryID == category.CategoryID);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var selectCategory = comBoxCategory.SelectedItem as Category;

            if (selectCategory == null)
            {
                UIControls.MessageWindow.ShowMessage(LocalResources.CreateCategoryDialogRes.DeleteCategoryCaption,
                    LocalResources.CreateCategoryDialogRes.CategoryNotExistMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            //Check if Project already exist for this category
            if (DataRepository.GetDatabasesContext().Projects.Any(x => x.Category.CategoryID == selectCategory.CategoryID))
            {
                UIControls.MessageWindow.ShowMessage(LocalResources.CreateCategoryDialogRes.DeleteCategoryCaption,
                    LocalResources.CreateCategoryDialogRes.DeletProjectFirstMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            var res = UIControls.MessageWindow.ShowMessage(LocalResources.CreateCategoryDialogRes.DeleteCategoryCaption,
                LocalResources.CreateCategoryDialogRes.DeleteCategoryConfirmMsg, MessageBoxButton.YesNo, MessageBoxImage.Question);

            // Any answer other than Yes leaves the category untouched and keeps the dialog open.
            if (res != MessageBoxResult.Yes)
                return;

            DataRepository.GetDatabasesContext().DeleteObject(selectCategory);
            try
            {
                DataRepository.GetDatabasesContext().SaveChanges();

            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
                // Detaching removes the pending delete from the context's tracking, so a later
                // save does not retry it. The dialog stays open after the error message.
                DataRepository.GetDatabasesContext().Detach(selectCategory);
                UIControls.MessageWindow.ShowMessage(LocalResources.CreateCategoryDialogRes.DeleteCategoryCaption,
                    ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            //Keep selected project list and info display
            if (Globals.OpenRecord != null && Globals.OpenRecord.EntityKey != null)
            {
                Common.Messengers.MainMessenger.NotifyColleagues("Project Tab Control Record TabItem to Load Record Info", Globals.OpenRecord);
            }

            // Ask Navigation Manager to refresh selected category treenode (and its project table list)
            Common.Messengers.MainMessenger.NotifyColleagues("Nav Mgr Reload treeview Request");
            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
