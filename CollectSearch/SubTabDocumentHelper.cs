/*
 * Displays document records in a web page view and relays save-as requests through a project-wide
 * messenger. Public SaveAs broadcasts the record under a fixed message name. Each helper built
 * with a non-null view registered for that name in its constructor and handles the broadcast by
 * calling the base class SaveAs. LoadContent resolves the record's file, prefers an .htm rendition
 * beside it, and shows only PDF, text and HTML files in the view's browser.
 */
using System;
using System.IO;
using System.Windows;
using System.Data.SqlClient;
using System.Data.Entity;
using DataLayer;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.Views.SubTabItemViews;

namespace CollectSearch
{
    class SubTabDocumentHelper : SubTabHelperBase
    {
        private WebPageView _parentTabItem;

        /// <summary>
        /// A null view skips registration, so that instance never handles broadcast save requests.
        /// </summary>
        public SubTabDocumentHelper(WebPageView parentTab)
        {
            MyTabName = "File";
            _parentTabItem = parentTab;
            if (parentTab != null)
            {
                GUI.Common.Messengers.ProjectBasedMessenger.Register<Record>("Request for Save document or file as", SaveDocumentAs);
            }
        }

        private void SaveDocumentAs(Record record)
        {
            base.SaveAs(record);
        }

        public override void LoadContent(Record myRef)
        {
            string filePath = null;

            // Relative file names resolve under the open project's Document folder; rooted names
            // are used as they are.
            if (!Path.IsPathRooted(myRef.FileName))
            {
                string fileNampeme = GUI.Common.Globals.RootPath + @"\Projects\" +
                 GUI.Common.Globals.OpenProject.ProjectFolder + @"\Document\" + myRef.FileName;
                filePath = fileNampeme;
                filePath = fileNampeme;
            }
            else
            {
                filePath = myRef.FileName;
                // A missing rooted file whose FileName equals its Link triggers a not-located
                // message, but loading still continues with that path.
                if ((!File.Exists(filePath))
                    && myRef.FileName == myRef.Link)
                {
                    UIControls.MessageWindow.ShowMessage(SubTabHelperRes.DisplayDocumentCaption
                        , SubTabHelperRes.DocumentNotLocatedMsg + myRef.FileName + SubTabHelperRes.DocumentNotLocatedMsg2
                        , MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }

            if (filePath == null) return;

            string extentionPart = Path.GetExtension(filePath).ToLowerInvariant();
            string htmPath = filePath + ".htm";
            // An existing sibling such as report.pdf.htm replaces the original file and is treated
            // as HTML.
            if (File.Exists(htmPath))
            {
                filePath = htmPath;
                extentionPart = ".htm";
            }
            if (extentionPart == ".pdf" || extentionPart == ".txt" ||
                extentionPart == ".htm" || extentionPart == ".html")
            {
                try
                {
                    // Polls up to 40 times at 100 ms, about four seconds, for the file to appear;
                    // after that the browser source is set whether or not the file was found.
                    for (int i = 0; i < 40; ++i)
                    {
                        if (File.Exists(filePath))
                            break;
                        System.Threading.Thread.Sleep(100);
                    }
                    _parentTabItem.MyBrowser.Source = new Uri(filePath, UriKind.RelativeOrAbsolute);                    
                }
                catch (Exception ex)
                {
                    UIControls.MessageWindow.ShowMessage(SubTabHelperRes.DisplayDocumentCaption
                        , ex.Message
                        , MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Saves the Document as requested by the user
        /// </summary>
        public override void SaveAs(Record record)
        {
            GUI.Common.Messengers.ProjectBasedMessenger.NotifyColleagues("Request for Save document or file as", record);
        }
    }
}
