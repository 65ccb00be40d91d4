/*
 * Code-behind for a note sub tab that hosts one shared HTML editor taken from StaticViewHolder.
 * The editor is moved into this view's grid and its save handler pointed at SaveNote; note records
 * arriving on the project messenger are loaded through SubTabNoteHelper. SaveNote writes the
 * editor's HTML back over the existing note file, updates the open record and the database, and
 * requests a PNG thumbnail next to the note.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Controls;

using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using DataLayer;

namespace CollectSearch.GUI.Views.SubTabItemViews
{
    /// <summary>
    /// Interaction logic for NoteView.xaml
    /// </summary>
    public partial class NoteView
    {
        public Smith.WPF.HtmlEditor.HtmlEditor noteEditor = null;
        private SubTabNoteHelper MySubTabHelpe;
        private int MyTabId = -1;
        private bool isNewNote = false;

        public NoteView()
            : base()
        {
            InitializeComponent();

            // The editor instance is shared, so it is detached from its previous Grid first; a WPF
            // element can have only one parent, and Add would fail otherwise.
            noteEditor = StaticViewHolder.GetNoteViewer();
            if (noteEditor.Parent != null)
            {
                (noteEditor.Parent as Grid).Children.Remove(noteEditor);
            }
            noteEditor.SaveHandler = new Smith.WPF.HtmlEditor.SaveMethod(SaveNote);
            noteGrid.Children.Add(noteEditor);
            MySubTabHelpe = new SubTabNoteHelper(this);
             // The handler is registered only when none exists yet for this key; later NoteView
             // instances neither register nor load the open record here.
             if (!ProjectBasedMessenger.HasRegister("Tab item Selected New Note Record"))
             {
                ProjectBasedMessenger.Register<Record>("Tab item Selected New Note Record", LoadRecordContent);
                LoadRecordContent(Globals.OpenRecord);
             }
        }

        public bool IsNewNote
        {
            get { return isNewNote; }
            set { isNewNote = value; }
        }

        private void LoadRecordContent(Record newRecord)
        {
            // Record types are compared with the NOTE value ignoring case, and other records are
            // ignored.
            if (newRecord.RecordType.ToLower() != StringEnum.stringValueOf(DocumentType.NOTE).ToLower())
            {
                return;
            }
            if (MySubTabHelpe == null)
            {
                MySubTabHelpe = new SubTabNoteHelper(this);
            }
            MySubTabHelpe.LoadContent(newRecord);
        }

        /// <summary>
        /// Called by the editor's save action. Empty content and notes whose file does not already
        /// exist are skipped, so this method only overwrites a note file and never creates one.
        /// </summary>
        public void SaveNote()
        {
            if (string.IsNullOrEmpty(noteEditor.ContentHtml))
            {
                return;
            }

            string noteFullUrl = Globals.RootPath + "\\Projects\\" + Globals.OpenProject.ProjectFolder + @"\Note\" + Globals.OpenRecord.FileName;
            if (noteFullUrl == null)
            {
                return;
            }
            if (!File.Exists(noteFullUrl))
            {
                return;
            }

            StreamWriter writer = null;
            string filePath = noteFullUrl;


            try
            {
                // The file is rewritten in the encoding the editor reports for its document,
                // replacing all previous contents.
                string encodingType = noteEditor.Document.Encoding;
                writer = new StreamWriter(filePath, false, Encoding.GetEncoding(encodingType));
                writer.Write(noteEditor.ContentHtml);
                writer.Close();
                writer = null;


                Globals.OpenRecord.LastModifyTime = DateTime.UtcNow;

                Globals.SaveToDabase();

                // After a successful write, the record time, the database and the summary flag are
                // updated. A thumbnail is then requested at the note path plus "_smallnals.png",
                // the pattern ProjectView searches for when no Meta thumbnail exists.
                Globals.ReCreateSummary = true;
                //create note thumbnail
                string webpageFullPathLoaded = noteFullUrl;
                {
                    string url = webpageFullPathLoaded;
                    string destURL = webpageFullPathLoaded + "_smallnals" + ".png";
                    CapturManager captureManager = CapturManager.CreateCaptureManager();
                    captureManager.SaveWebThumbnail(destURL, url, true);

                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the capture step, is shown to the user rather
                // than rethrown.
                System.Windows.MessageBox.Show(ex.Message);
            }
            // Closes the writer if an exception was thrown before its own Close call.
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
        }
    }
}
