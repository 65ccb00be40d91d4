/*
 * Shows the file properties of the currently open document record in a data grid, and opens that
 * record on request. The constructor takes the grid from StaticViewHolder. The first instance
 * built subscribes LoadRecordContent to the project messenger, so each newly selected document
 * record refills the grid, and it also fills the grid once from Globals.OpenRecord. The open
 * button reads Globals.OpenRecord again. It launches hyperlink records through the shell, adding
 * an http prefix when needed, and opens other records from the path that Globals.GetRecordPath
 * returns.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using CollectSearch.GUI.Common;
using DataLayer;
using Microsoft.Windows.Controls;
using static CollectSearch.GUI.Common.Messengers;
namespace CollectSearch.GUI.Views.SubTabItemViews
{
    /// <summary>
    /// Interaction logic for FilePageView.xaml
    /// </summary>
    public partial class FilePageView : CollectSearch.GUI.Common.ViewBase
    {
        #region Members

        /// <remarks>
        /// Used to set the data grid datasource 
        /// </remarks>
        public Microsoft.Windows.Controls.DataGrid PropertyDataGrid;

        #endregion 
        #region Constructor

        public FilePageView()
        {
            InitializeComponent();
            PropertyDataGrid = StaticViewHolder.GetFileDataGrid(this.FileGrid);

            btnOpen.Content = LocalResources.DocumentViewRes.btnOpen_Content;
            // Because of the HasRegister guard, only the first instance constructed subscribes and
            // does the initial load; later instances skip both steps here.
            if (!ProjectBasedMessenger.HasRegister("Tab item Selected New Document Record"))
            {
                ProjectBasedMessenger.Register<Record>("Tab item Selected New Document Record", LoadRecordContent);
                LoadRecordContent(Globals.OpenRecord);
            }
        }
        #endregion 

        #region Private Method

        private void LoadRecordContent(Record newRecord)
        {
            // Clearing first keeps each record's rows from being appended below the previous
            // record's rows.
            PropertyDataGrid.Items.Clear();

            string filename = newRecord.FileName;
            string fileExt = newRecord.FileExtension;
            string fileSource = newRecord.Link;
            // The file is looked up under the project's Document folder: RootPath C:\Data,
            // ProjectFolder P1 and file a.pdf give C:\Data\Projects\P1\Document\a.pdf. The
            // record's Link is only displayed as the source.
            string dirpath = Globals.RootPath + "\\Projects\\" + Globals.OpenProject.ProjectFolder + "\\Document\\" + filename;
            string path = dirpath;
            path = dirpath;
            FileInfo fi = new FileInfo(path);
            string size = null;
            
            if (fi.Exists)
            {
                size=fi.Length.ToString() + " (bytes)";
            }
            else
            {
                // A missing file shows as 0 bytes, but the date, attribute, read-only and folder
                // rows below still come from the FileInfo of that missing path.
                size=0 + " (bytes)";
            }

            // Eight rows are added in this order: name, type, source, size, date, attributes,
            // read-only and folder.
            PropertyDataGrid.Items.Add(new PropertyData() {Name = LocalResources.DocumentViewRes.FieldName,Value = filename});
            
            PropertyDataGrid.Items.Add(new PropertyData() { Name = LocalResources.DocumentViewRes.FieldType, Value = fileExt });
            PropertyDataGrid.Items.Add(new PropertyData() { Name = LocalResources.DocumentViewRes.FieldFrom, Value = fileSource });
            PropertyDataGrid.Items.Add(new PropertyData() { Name = LocalResources.DocumentViewRes.FieldSize, Value = size });
            PropertyDataGrid.Items.Add(new PropertyData() { Name = LocalResources.DocumentViewRes.FieldDate, Value = ((FileInfo)fi).LastWriteTime.ToString("MM/dd/yyyy HH:mm") });
            PropertyDataGrid.Items.Add(new PropertyData() { Name = LocalResources.DocumentViewRes.FieldAttributes, Value = fi.Attributes.ToString() });
            PropertyDataGrid.Items.Add(new PropertyData() { Name = LocalResources.DocumentViewRes.FieldReadOnly, Value = ((FileInfo)fi).IsReadOnly.ToString() });
            PropertyDataGrid.Items.Add(new PropertyData() { Name = LocalResources.DocumentViewRes.FieldLocation, Value = ((FileInfo)fi).Directory.FullName });
        }

        #endregion

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            Record openRecord = Globals.OpenRecord;
            if (openRecord.RecordType == "HyperLink")
            {
                string hyperlink = openRecord.Link;
                try
                {
                    if (!hyperlink.StartsWith("http"))
                        hyperlink = "http://" + hyperlink;
                    Process.Start(new ProcessStartInfo(hyperlink));
                }
                catch (Exception ex)
                {
                    Utilities.Global.Global.Logger.Error("Error logging", ex);
                }
            }
            else
            {
                string path = Globals.GetRecordPath(openRecord);
                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = path;
                    // Shell execute lets the path open in whatever program is associated with its
                    // extension.
                    startInfo.UseShellExecute = true;

                    try
                    {
                        Process.Start(startInfo);
                    }
                    catch (Exception)
                    {
                        // The launch is retried once with the same settings. An exception from
                        // this retry reaches the outer catch, which logs it instead of letting it
                        // leave the click handler.
                        startInfo.FileName = path;
                        Process.Start(startInfo);
                        startInfo.UseShellExecute = true;
                    }
                }
                catch (Exception ex)
                {
                    Utilities.Global.Global.Logger.Error("Error logging", ex);
                }
            }
        }

        /// <summary>
        /// One Name/Value row of the property grid.
        /// </summary>
        public struct PropertyData
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }
    }
}
