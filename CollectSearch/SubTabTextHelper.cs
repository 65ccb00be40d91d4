/*
 * Loads a citation record's file into the citation view's editor, using the path
 * Globals.GetRecordPath resolves for the record.
 */
using System;

using DataLayer;
using System.IO;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.Views.SubTabItemViews;
using CollectSearch.GUI.LocalResources;
using System.Windows;

namespace CollectSearch
{
    class SubTabTextHelper : SubTabHelperBase
    {
        private CollectSearch.GUI.Views.SubTabItemViews.CitationView _parentTabItem;

        public SubTabTextHelper(CollectSearch.GUI.Views.SubTabItemViews.CitationView parentTab)
        {
            MyTabName = "Text";
            _parentTabItem = parentTab;
        }

        public override void LoadContent(Record myRef)
        {
            string filePath = Globals.GetRecordPath(myRef);
            // With no resolvable path nothing is loaded, and the editor keeps its current content.
            if (filePath == null) return;

            try
            {
                // The file's full text is assigned as the editor's HTML content; a read failure is
                // logged and reported, and the editor is left as it was.
                string rtfContent = System.IO.File.ReadAllText(filePath);
                _parentTabItem.citationEditor.ContentHtml = rtfContent;
            }
            catch (Exception e)
            {
                Utilities.Global.Global.Logger.Error("Error error logging", e);
                UIControls.MessageWindow.ShowMessage(SubTabHelperRes.DisplayCitationCaption
                    , SubTabHelperRes.CitationNotDisplayMsg
                    , MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
