/*
 * Picks a display helper for a record from its type string and gives helpers a shared way to save
 * a record's file elsewhere. GetMyHelper is the factory: it returns a subclass instance built
 * without a view. The LoadContent overloads are empty defaults for subclasses to override. SaveAs
 * resolves the record's file path, asks the user for a target through a save dialog, and copies
 * the file there, showing a message and logging if it fails.
 */
using System;
using VwRecord=DataLayer.Record;
using vcg = CollectSearch.GUI.Common.Globals;
using vv = CollectSearch.GUI.Views.SubTabItemViews;
using vcl=CollectSearch.GUI.LocalResources.SubTabHelperRes;
using dl=DataLayer;

namespace CollectSearch
{
    /// <summary>
    /// Base class for the tab helper.
    /// </summary>
    class SubTabHelperBase
    {
        protected string MyTabName;

        /// <summary>
        /// Gets the specific helper for the specified type of record.
        /// </summary>
        /// <param name="record">the record for which to generate the helper.</param>
        /// <returns></returns>
        public static SubTabHelperBase GetMyHelper(VwRecord record)
        {
            // Matching is exact and case-sensitive, with two type names per helper; for example
            // "Web Page" and "Web Image" both give the web helper. Any other string, including
            // "web page", returns null, so callers must check.
            switch (record.RecordType)
            {
                case "Web Image":
                case "Web Page":
                    return new SubTabWebHelper((vv.WebPageView)null, record.Tab.TabID);
                case "Image":
                case "Picture":
                    return new SubTabPictureHelper((vv.PictureView)null, record.Tab.TabID);
                case "File":
                case "Document":
                    return new SubTabDocumentHelper(null);
                case "Text":
                case "Citation":
                    return new SubTabTextHelper(null);
                case "Link":
                case "HyperLink":
                    return new SubTabLinkHelper(null);
                case "Email":
                    return new SubTabEmailHelper(null);
                case "Note":
                    return new SubTabNoteHelper(null);
                default:
                    return null;
            }
        }

        public virtual void LoadContent()
        {
        }
        public virtual void LoadContent(VwRecord myRef)
        {
        }
        /// <summary>
        /// Does nothing when no path is found for the record, so the user sees no dialog in that
        /// case.
        /// </summary>
        public virtual void SaveAs(VwRecord record)
        {
            string recordPath = vcg.GetRecordPath(record);

            if (String.IsNullOrEmpty(recordPath)) return;

            string recordExtension = System.IO.Path.GetExtension(recordPath);

            System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.RestoreDirectory = true;
            // The filter allows only the source file's extension; a path ending ".pdf" gives
            // "Record Files (*.pdf)|*.pdf".
            sfd.Filter = "Record Files (*" + recordExtension + ")|*" + recordExtension;
            sfd.FileName = record.RecordName;

            try
            {
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        // Passing true overwrites an existing file at the chosen target.
                        System.IO.File.Copy(recordPath, sfd.FileName, true);
                    }
                    catch (Exception ex1)
                    {
                        UIControls.MessageWindow.ShowMessage(vcl.SaveFileCaption, vcl.SaveFileFailedMsg,
                               System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                        Utilities.Global.Global.Logger.Error("Error error logging", ex1);
                    }

                }
            }
            catch (Exception ex)
            {

                // Failures while showing the dialog land here; copy failures are handled by the
                // inner catch with the same message.
                UIControls.MessageWindow.ShowMessage(vcl.SaveFileCaption, vcl.SaveFileFailedMsg,
                       System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                Utilities.Global.Global.Logger.Error("Error error logging", ex);
            }
        }
    }
}
