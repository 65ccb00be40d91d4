/*
 * Loads a note or citation record's stored file into the note view's editor. The record type is
 * compared case-insensitively with the NOTE and CITATION string values and selects the project's
 * Note or Citation folder; any other type leaves the editor unchanged.
 */
using System;

using DataLayer;
using CollectSearch.GUI.Common;
using System.Windows.Controls;
using System.Windows.Ink;
using CollectSearch.GUI.Views.SubTabItemViews;
using System.IO;
using CollectSearch.GUI.Views;
using System.Windows;
using CollectSearch.GUI.LocalResources;

namespace CollectSearch
{
    class SubTabNoteHelper : SubTabHelperBase
    {
        private NoteView _parentTabItem;

        public SubTabNoteHelper(NoteView parentTab)
        {
            MyTabName = "Note";
            _parentTabItem = parentTab;
        }

        public override void LoadContent(Record myRef)
        {
            string filePath = null;
            if (myRef.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.NOTE).ToLower())
            {
                filePath = Globals.RootPath + @"\Projects\" +
                 Globals.OpenProject.ProjectFolder + @"\Note\" + myRef.FileName;
            }
            else if (myRef.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.CITATION).ToLower())
            {
                filePath = Globals.RootPath + @"\Projects\" +
                 Globals.OpenProject.ProjectFolder + @"\Citation\" + myRef.FileName;
            }
            else
            {
                return;
            }

            if (filePath == null) return;

            try
            {
                // The whole file goes into the editor as HTML content; if reading fails, the
                // editor is cleared rather than keeping the previous record's text.
                string rtfContent = System.IO.File.ReadAllText(filePath);
                _parentTabItem.noteEditor.ContentHtml = rtfContent;
            }
            catch (Exception)
            {
                _parentTabItem.noteEditor.ContentHtml = "";
            }
        }
    }
}
