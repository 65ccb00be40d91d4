/*
 * Dialog that deletes one tag from the database. The combo box is filled with every tag, sorted by
 * name, from the shared DataRepository context, and one tag can be preselected. Deletion is
 * refused when no tag is selected or when the tag is still linked to projects or records. It also
 * needs a Yes confirmation. After a successful save, the dialog sends messenger notifications so
 * the open record and the navigation tree reload, then closes with a true result.
 */
using CollectSearch.GUI.LocalResources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataLayer;

namespace CollectSearch.GUI.Dialogs
{
    /// <summary>
    /// Interaction logic for DeleteTagDialog.xaml
    /// </summary>
    public partial class DeleteTagDialog : Window
    {
        
        public string NewTag;

        public DeleteTagDialog()
        {
            InitializeComponent();                      
            this.Title = TagDialogRes.DeleteTagWindow_Title;
            comBoxTag.DataContext = DataRepository.GetDatabasesContext().Tags.OrderBy(x => x.TagName).ToList<Tag>();
            comBoxTag.Focus();
        }

        public DeleteTagDialog(Tag tag)
        {
            InitializeComponent();
            this.Title = TagDialogRes.DeleteTagWindow_Title;
            comBoxTag.DataContext = DataRepository.GetDatabasesContext().Tags.OrderBy(x => x.TagName).ToList<Tag>();
            comBoxTag.Focus();
            // The passed tag is matched by TagID against the context rather than used directly as
            // the selection.
            comBoxTag.SelectedItem = DataRepository.GetDatabasesContext().Tags.FirstOrDefault(x => x.TagID == tag.TagID);
        }
        
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DataRepository.GetDatabasesContext();

            Tag selectedTag = comBoxTag.SelectedItem as Tag;

            if (selectedTag == null)
            {
                UIControls.MessageWindow.ShowMessage(CreateCategoryDialogRes.DeleteTagCaption, CreateCategoryDialogRes.TagNotExistMsg,
                                                                          System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }
            
            // A tag still referenced by any project or record is kept, and a warning is shown
            // instead of the confirmation.
            if (selectedTag.Projects.Count > 0 || selectedTag.Records.Count > 0)
            {
                UIControls.MessageWindow.ShowMessage(CreateCategoryDialogRes.DeleteTagCaption, CreateCategoryDialogRes.DeletTagProjectFirstMsg,
                                                                          System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                
                return;    
            }


            System.Windows.MessageBoxResult result = UIControls.MessageWindow.ShowMessage(CreateCategoryDialogRes.DeleteTagCaption, CreateCategoryDialogRes.DeleteTagConfirmMsg,
                                                                                        System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);

            // Any answer other than Yes leaves the tag untouched.
            if (result != System.Windows.MessageBoxResult.Yes) return;

            // DeleteObject only marks the tag for deletion in the context; nothing reaches the
            // database until SaveChanges.
            DataRepository.GetDatabasesContext().DeleteObject(selectedTag);
            try
            {
                DataRepository.GetDatabasesContext().SaveChanges();

            }
            catch (Exception ex)
            {
                Utilities.Global.Global.Logger.Error("Error error logging", ex);
                // On failure the tag is detached so its pending deletion is not sent again by a
                // later SaveChanges on the same shared context.
                DataRepository.GetDatabasesContext().Detach(selectedTag);
                UIControls.MessageWindow.ShowMessage(CreateCategoryDialogRes.DeleteTagCaption, ex.Message,
                                                                          System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }

            // The record tab is refreshed only when a record is open and has an entity key.
            if (Common.Globals.OpenRecord != null && Common.Globals.OpenRecord.EntityKey != null)
            {
                GUI.Common.Messengers.MainMessenger.NotifyColleagues("Project Tab Control Record TabItem to Load Record Info", Common.Globals.OpenRecord);
            }

            // The tree view reload is requested after every successful delete, whether or not a
            // record is open.
            Common.Messengers.MainMessenger.NotifyColleagues("Nav Mgr Reload treeview Request");
            this.DialogResult = true;
            Close();
        }
        
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

}
