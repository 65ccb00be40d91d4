/*
 * Hosts the shared citation HTML editor in this view, loads citation records into it through a
 * text helper, and writes edited HTML back to the record's file. The editor comes from
 * StaticViewHolder and is moved out of whatever Grid held it before. It is then wired so that its
 * save action calls SaveCitation. A save stamps the record, persists the database, flags the
 * summary for rebuilding and redraws the thumbnail.
 */
namespace CollectSearch.GUI.Views.SubTabItemViews
{
    //
    // CitationView.xaml.cs - Contains code to support CitationView.xaml 
    // Provides methods and event handlers to support logic for CitationView.xaml 
    //

    using System;
    using System.IO;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using CollectSearch.GUI.Common;
    using static CollectSearch.GUI.Common.Messengers;
    using DataLayer;
    using Smith.WPF.HtmlEditor;
    using UIControls;
    using Utilities.Global;
    using Global = CollectSearch.GUI.Common.Globals;
    using ViewBase = CollectSearch.GUI.Common.ViewBase;

    /// <summary>
    ///     Code for CitationView.xaml
    /// </summary>
    public partial class CitationView : ViewBase
    {
        //
        //  Public members
        //
        public HtmlEditor citationEditor;
#pragma warning disable 618

        //
        //  Private members and methods 
        //
        private SubTabTextHelper MySubTabHelpe = null;

        public CitationView()
        {
            InitializeComponent();
            citationEditor = StaticViewHolder.GetCitationViewer();
            // A WPF element can have only one parent, so the shared editor is detached from its
            // previous Grid before being added here. The cast assumes that parent is a Grid.
            if (citationEditor.Parent != null)
            {
                ((Grid) citationEditor.Parent).Children.Remove(citationEditor);
            }
            citationEditor.SaveHandler = SaveCitation;
            citationGrid.Children.Add(citationEditor);
            MySubTabHelpe = new SubTabTextHelper(this);

            // Only a view that finds this message unregistered subscribes and loads the open
            // record at once. Later instances neither subscribe nor load.
            if (!ProjectBasedMessenger.HasRegister("Tab item Selected New Text Record"))
            {
                ProjectBasedMessenger.Register<Record>("Tab item Selected New Text Record",
                    LoadRecordContent);
                LoadRecordContent(Global.OpenRecord);
            }
        }

        public void SaveCitation()
        {
            if (string.IsNullOrEmpty(citationEditor.ContentHtml)) return;

            // For example, root C:\App, project folder P1 and file c1.html give
            // C:\App\Projects\P1\Citation\c1.html. A missing file aborts the save instead of
            // creating one.
            string filename = Global.RootPath + @"\Projects\" +
                              Global.OpenProject.ProjectFolder + @"\" +
                              "Citation" + @"\" + Global.OpenRecord.FileName;

            if (filename == null || !File.Exists(filename)) return;
            StreamWriter sw = null;
            var fi = filename;
            try
            {
                string encoding = citationEditor.Document.Encoding;

                // The file is overwritten using the editor document's encoding name. An unknown
                // name makes GetEncoding throw, which ends in the message box below.
                sw = new StreamWriter(fi, false, Encoding.GetEncoding(encoding));
                sw.Write(citationEditor.ContentHtml);
                sw.Close();
                sw = null;
                Global.OpenRecord.LastModifyTime = DateTime.UtcNow;
                Global.SaveToDabase();

                // To draw an update thumbnail
                Global.ReCreateSummary = true;
                string path = filename;
                string htmlfile = path;
                // The thumbnail sits beside the HTML file, so c1.html gets c1.html_smallnals.png.
                string pngfile = path + "_smallnals.png";
                CapturManager cap = CapturManager.CreateCaptureManager();
                cap.SaveWebThumbnail(pngfile, htmlfile, true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            if (sw != null)
            {
                sw.Close();
                sw = null;
            }
        }

        private void LoadRecordContent(Record newRecord)
        {
            // Case-insensitive match against the citation type name; records of any other type are
            // ignored.
            if (newRecord.RecordType.ToLower() !=
                StringEnum.stringValueOf(DocumentType.CITATION).ToLower())
                return;
            if (MySubTabHelpe == null)
                MySubTabHelpe = new SubTabTextHelper(this);
            MySubTabHelpe.LoadContent(newRecord);
        }

        /// <summary>
        /// Only builds the XAML: no editor is attached, no message is registered, and tabId is not
        /// used.
        /// </summary>
        public CitationView(int tabId)
        {
            InitializeComponent();
        }
    }
}
