/*
 * A dialog that checks a typed category name and saves it as a new Category. OK rejects a blank
 * name, a name over the length limit, or a name that already exists, showing a message and leaving
 * the dialog open in each case. Otherwise it creates the category with the next table ID, links it
 * to the first workspace, saves it, and exposes it through NewCategory before closing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CollectSearch.GUI.Common;
using DataLayer;
using Utilities.Global;
using UIControls;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for CreateCategoryDialog.xaml
    /// </summary>
    public partial class CreateCategoryDialog : Window
    {
        /// <summary>
        /// Set only after a successful save. It stays null on cancel or failure, so callers should
        /// check DialogResult or null before using it.
        /// </summary>
        public Category NewCategory;
        public CreateCategoryDialog()
        {
            InitializeComponent();
            this.Title = LocalResources.CreateCategoryDialogRes.CategoryNameMsgCaption;
            txtBoxCategoryName.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var categoryName = txtBoxCategoryName.Text;
            if (string.IsNullOrEmpty(categoryName))
            {
                categoryName = string.Empty;
                MessageWindow.ShowMessage(LocalResources.CreateCategoryDialogRes.CategoryNameMsgCaption,
                    LocalResources.CreateCategoryDialogRes.CategoryNameBlankMsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            // The test is strictly greater-than, so a name exactly MAX_CATEGORY_NAME_LEN
            // characters long is accepted.
            if (categoryName.Length > Globals.MAX_CATEGORY_NAME_LEN)
            {
                categoryName = string.Empty;
                MessageWindow.ShowMessage(LocalResources.CreateCategoryDialogRes.CategoryNameMsgCaption,
                    LocalResources.CreateCategoryDialogRes.CategoryNameLimitMsg +
                    Globals.MAX_CATEGORY_NAME_LEN +
                    LocalResources.CreateCategoryDialogRes.CategoryNameLimitMsg2,
                     MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            //Check if same category name already exist!
            if (DataRepository.GetDatabasesContext().Categories.Any(x => x.CategoryName == categoryName))
            {
                categoryName = string.Empty;
                MessageWindow.ShowMessage(LocalResources.CreateCategoryDialogRes.CategoryNameMsgCaption,
                    LocalResources.CreateCategoryDialogRes.CategoryNameDuplicatedMsg, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            //Category Not Created before, OK, Create new Category data
            var dbContext = DataRepository.GetDatabasesContext();
            Category newCategory = null;
            try
            {
                newCategory = Category.CreateCategory(DataRepository.GetTableNextID(DataRepository.DbTableName.Category),
                    categoryName);
                // Uses whichever workspace the context returns first; if there are no workspaces,
                // Workspace is left null.
                newCategory.Workspace = dbContext.Workspaces.FirstOrDefault();
                dbContext.AddToCategories(newCategory);
                DataRepository.GetDatabasesContext().SaveChanges();

                NewCategory = newCategory;
                DialogResult = true;
            }
            catch (Exception ex)
            {
                NewCategory = null;
                // On failure the unsaved category is detached from the context, so a later
                // SaveChanges on that context does not insert it.
                if (newCategory != null && newCategory.EntityState != System.Data.EntityState.Detached)
                {
                    dbContext.Detach(newCategory);
                }
                Global.Logger.Error("Error error logging", ex);
                MessageWindow.ShowMessage(LocalResources.CreateCategoryDialogRes.CategoryNameMsgCaption,
                    ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Runs after both success and failure. On failure DialogResult was never set, so
            // ShowDialog returns false and NewCategory is null.
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}
