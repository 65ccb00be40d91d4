/*
 * Displays email records as HTML in a web page view and relays save-as requests through the
 * project-wide messenger. SaveAs broadcasts the record, and each helper created with a view
 * handles the broadcast by calling the base SaveAs. Files are taken from the open project's Email
 * folder, and only an HTML rendition of the message is ever loaded into the browser.
 */
using System;
using System.IO;

using DataLayer;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.Views.SubTabItemViews;
using CollectSearch.GUI.LocalResources;
using System.Windows;

namespace CollectSearch
{
    class SubTabEmailHelper : SubTabHelperBase
    {
        private WebPageView _parentTabItem;

        public SubTabEmailHelper(WebPageView parentTab)
        {
            MyTabName = "Image";
            _parentTabItem = parentTab;
            if (parentTab != null)
            {
                GUI.Common.Messengers.ProjectBasedMessenger.Register<Record>("Request for Save email as", SaveEmailAs);
            }
        }

        private void SaveEmailAs(Record record)
        {
            base.SaveAs(record);
        }

        public override void LoadContent(Record myRef)
        {
            string filePath = Globals.RootPath + @"\Projects\" +
                 Globals.OpenProject.ProjectFolder + @"\Email\" + myRef.FileName;
            if (filePath == null) return;

            string fileName = null;
            // Chooses the HTML rendition. For .eml, every ".eml" in the path becomes ".htm", so
            // mail.eml turns into mail.htm, with no existence check. For .msg, the rendition is
            // mail.msg.htm and must exist. Any other file must exist itself.
            if (filePath.EndsWith(".eml"))
            {
                fileName = filePath.Replace(".eml", ".htm");
            }
            else if (filePath.EndsWith(".msg"))
            {
                fileName = filePath + ".htm";
                if (!File.Exists(fileName)) return;
            }
            else
            {
                fileName = filePath;
                if (!File.Exists(fileName)) return;
            }

            if (fileName != null)
            {
                try
                {
                    // Only .htm or .html targets are loaded; any other file is left undisplayed
                    // without a message.
                    if (fileName.EndsWith(".htm") || fileName.EndsWith(".html"))
                        _parentTabItem.MyBrowser.Source = new Uri(fileName, UriKind.RelativeOrAbsolute);
                }
                catch (Exception)
                {
                    UIControls.MessageWindow.ShowMessage(SubTabHelperRes.DisplayEmailCaption
                    , SubTabHelperRes.EmailNotDisplayMsg
                    , MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Saves the Email as requested by the user
        /// </summary>
        public override void SaveAs(Record record)
        {
            GUI.Common.Messengers.ProjectBasedMessenger.NotifyColleagues("Request for Save email as", record);
        }
    }
}
