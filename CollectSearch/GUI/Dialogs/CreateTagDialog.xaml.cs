/*
 * Shows a dialog that asks for a tag name and hands the chosen Tag back through NewTag, with
 * DialogResult set to true. The OK handler rejects a blank or overlong name with a message and
 * leaves the dialog open. A name that already exists returns that stored tag. Any other name is
 * created, added and saved through the database context. A failed save detaches the new entity,
 * logs the error, shows a message and closes without setting DialogResult.
 */
using System.Windows;
using System.Windows.Controls;

namespace CollectSearch.GUI.Dialogs
{
    using System;
    using System.Linq;

    using CollectSearch.GUI.Common;

    using DataLayer;

    using Utilities.Global;

    /// <summary>
    /// Interaction logic for CreateTagDialog.xaml
    /// </summary>
    public partial class CreateTagDialog
    {
        #region Constants and Fields

        /// <summary>
        ///   The dialog result tag.
        /// </summary>
        public Tag NewTag = null;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateTagDialog"/> class.
        /// </summary>
        public CreateTagDialog()
        {
            // InitializeComponent has to run before the text blocks and the text box below are
            // used, because it creates them.
            this.InitializeComponent();
            this.tbTagName.Text = LocalResources.TagDialogRes.tbTagName_Text;
            this.Title = LocalResources.TagDialogRes.TagCreateWindow_Title;

            this.txtBoxTagName.Focus();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The button cancel_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult leaves NewTag null.
            this.Close();
        }

        /// <summary>
        /// The button create_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string tagName = this.txtBoxTagName.Text;

            // Only null or empty text is rejected here, so a name made only of spaces passes.
            // Returning keeps the dialog open so the user can correct it.
            if (string.IsNullOrEmpty(tagName))
            {
                tagName = string.Empty;

                UIControls.MessageWindow.ShowMessage(
                    LocalResources.CreateCategoryDialogRes.CreateTagCaption,
                    LocalResources.CreateCategoryDialogRes.TagNameBlankMsg,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);

                return;
            }

            // The message is built by joining two resource strings around the numeric limit.
            if (tagName.Length > Globals.MAX_TAG_NAME_LEN)
            {
                tagName = string.Empty;

                UIControls.MessageWindow.ShowMessage(
                    LocalResources.CreateCategoryDialogRes.CreateTagCaption,
                    LocalResources.CreateCategoryDialogRes.TagNameLimitMsg
                    + Globals.MAX_TAG_NAME_LEN
                    + LocalResources.CreateCategoryDialogRes.TagNameLimitMsg2,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return;
            }

            // The existence check and the save both use this one context.
            IxderaLocalDatabaseEntities entities = DataRepository.GetDatabasesContext();

            // Check whether the tag already exist
            if (entities.Tags.Any(x => x.TagName == tagName))
            {
                // An existing tag is returned instead of inserting a duplicate, and DialogResult
                // is still true.
                this.NewTag = entities.Tags.FirstOrDefault(x => x.TagName == tagName);

                this.DialogResult = true;

                this.Close();

                return;
            }

            // Save new tag into database
            Tag newTag = null;
            try
            {
                // The new ID comes from GetTableNextID before the row is saved.
                newTag = DataLayer.Tag.CreateTag(
                    DataRepository.GetTableNextID(DataRepository.DbTableName.Tag), tagName);

                entities.AddToTags(newTag);

                entities.SaveChanges();

                this.NewTag = newTag;

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                this.NewTag = null;

                // Detaching keeps the failed tag out of the context, so a later SaveChanges on it
                // does not try to save the tag again.
                if (newTag != null && newTag.EntityState != System.Data.EntityState.Detached)
                {
                    entities.Detach(newTag);
                }

                Global.Logger.Error("Error error logging", ex);

                UIControls.MessageWindow.ShowMessage(
                    LocalResources.CreateCategoryDialogRes.CreateTagCaption,
                    LocalResources.TagDialogRes.CreateTagFailMsg,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }

            // Reached after both success and failure; after a failure DialogResult stays unset.
            this.Close();
        }

        #endregion
    }
}
