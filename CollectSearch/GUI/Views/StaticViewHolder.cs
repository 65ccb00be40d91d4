/*
 * Keeps one shared instance each of several heavy WPF controls (HTML editors, web browsers, an
 * image viewer, a media element and a property data grid) in static fields and moves it between
 * host panels on demand. Each Get or Switch method creates its control on the first call; on later
 * calls it clears the panel it last used, records the new panel and adds the control there, since
 * a WPF element can have only one parent at a time. Sub views are cached one per type and
 * discarded whenever Messengers.ProjectBasedMessenger refers to a different instance.
 */
using System;
using CollectSearch.GUI.Common;
using CollectSearch.GUI.LocalResources;
using Microsoft.Windows.Controls;
using Microsoft.Windows.Controls.Primitives;
using Smith.WPF.HtmlEditor;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CollectSearch.GUI.Views
{
    internal class StaticViewHolder
    {
        /* THIS IS FOR web page editor */
        public static HtmlEditor webPageEditor = null;

        /* THIS IS FOR CITATION EDITOR*/
        public static HtmlEditor citationEditor = null;

        /* THIS IS FOR NOTE EDITOR */
        public static HtmlEditor noteEditor = null;

        /* THIS IS FOR WEB BROWSER */
        public static System.Windows.Controls.WebBrowser webBrowser = null;
        /// <summary>
        /// Grid that last received webBrowser; GetWebBrowser and SwitchToWebView both read and
        /// replace it, so the two stay in step.
        /// </summary>
        private static System.Windows.Controls.Grid priviousGrid = null;

        /* THIS IS FOR WEB VIDEO BROWSER*/
        public static System.Windows.Controls.WebBrowser webVideoBrowser = null;
        /// <summary>
        /// Grid that last received webVideoBrowser, cleared by the next GetWebVideoBrowser call.
        /// </summary>
        private static System.Windows.Controls.Grid priviousVideoGrid = null;

        /* THIS IS FOR IMAGE VIEWER */
        public static System.Windows.Controls.Image ImageViewer = null;
        /// <summary>
        /// Set together with ImageViewer, so it is non-null whenever the reuse path in
        /// GetImageViewer runs.
        /// </summary>
        private static System.Windows.Controls.InkCanvas priviousCanvas = null;

        /* THIS IS FOR MEDIA PLAYER */
        public static System.Windows.Controls.MediaElement MediaPlayer = null;
        private static System.Windows.Controls.Grid mediaPriviousGrid = null;

        /* THIS IS FOR FILE VIEWER */
        public static Microsoft.Windows.Controls.DataGrid FileDataGrid = null;
        private static System.Windows.Controls.Grid FileGrid = null;

        /* THIS IS FOR SUB TAB ITEM VIEWS: one of each kind while a project messenger lives */
        private static System.Collections.Generic.Dictionary<Type, UserControl> subViews = new System.Collections.Generic.Dictionary<Type, UserControl>();
        /// <summary>
        /// Messenger instance that the subViews cache belongs to; it starts null, so the first
        /// GetSubView call records the current messenger.
        /// </summary>
        private static MvvmFoundation.Wpf.Messenger subViewMessenger = null;

        /// <summary>
        /// viewType needs a public parameterless constructor and must derive from UserControl, or
        /// CreateInstance or the cast throws. Two calls with the same type under the same messenger
        /// return the same object.
        /// </summary>
        public static UserControl GetSubView(Type viewType)
        {
            // Reference comparison: once the messenger is replaced, every cached view is dropped
            // and recreated on demand.
            if (subViewMessenger != Messengers.ProjectBasedMessenger)
            {
                subViews.Clear();
                subViewMessenger = Messengers.ProjectBasedMessenger;
            }
            if (!subViews.ContainsKey(viewType))
            {
                subViews[viewType] = (UserControl)Activator.CreateInstance(viewType);
            }
            return subViews[viewType];
        }

        /// <summary>
        /// Lazily creates the editor; every later call returns that same object.
        /// </summary>
        public static HtmlEditor GetWebPageEditor()
        {
            if (webPageEditor != null)
                return webPageEditor;
            webPageEditor = new HtmlEditor(EditorType.WebPage);
            return webPageEditor;
        }

        /// <summary>
        /// Detaches the editor from its old Grid before adding it, because WPF throws when an
        /// element that already has a parent is added to another panel; the old parent is assumed
        /// to be a Grid.
        /// </summary>
        public static HtmlEditor SwitchToEditorView(Grid parentGrid)
        {
            webPageEditor = StaticViewHolder.GetWebPageEditor();
            if (webPageEditor.Parent != null)
            {
                (webPageEditor.Parent as Grid).Children.Clear();
            }
            // Removes everything in the target grid, so the editor becomes its only child, even if
            // the grid held the shared web browser.
            parentGrid.Children.Clear();
            parentGrid.Children.Add(webPageEditor);
            return webPageEditor;
        }

        public static System.Windows.Controls.WebBrowser SwitchToWebView(Grid parentGrid)
        {
            // Unlike SwitchToEditorView, this removes only the editor from its old parent and
            // leaves other children there.
            webPageEditor = StaticViewHolder.GetWebPageEditor();
            if (webPageEditor.Parent != null)
            {
                (webPageEditor.Parent as Grid).Children.Remove(webPageEditor);
            }
            // Reuse path: empties the previous grid, which removes all of its children, then adds
            // the browser to the new one; passing the same grid again works because Clear runs
            // before Add.
            if (webBrowser != null && priviousGrid != null)
            {
                priviousGrid.Children.Clear();
                priviousGrid = parentGrid;
                priviousGrid.Children.Add(webBrowser);
                return webBrowser;
            }
            webBrowser = new System.Windows.Controls.WebBrowser();
            priviousGrid = parentGrid;
            priviousGrid.Children.Add(webBrowser);
            return webBrowser;
        }

        /// <summary>
        /// Separate instance from webPageEditor, although it is built with the same
        /// EditorType.WebPage.
        /// </summary>
        public static HtmlEditor GetCitationViewer()
        {
            if (citationEditor != null)
                return citationEditor;
            citationEditor = new HtmlEditor(EditorType.WebPage);
            return citationEditor;
        }

        public static HtmlEditor GetNoteViewer()
        {
            if (noteEditor != null)
                return noteEditor;
            noteEditor = new HtmlEditor(EditorType.Note);
            return noteEditor;
        }

        /// <summary>
        /// Sends the "TabItem Add Tab Note" notification to whoever is registered on the project
        /// messenger.
        /// </summary>
        private static void newButton_Click(object sender, EventArgs e)
        {
            Common.Messengers.ProjectBasedMessenger.NotifyColleagues("TabItem Add Tab Note");
        }

        private static void deleteButton_Click(object sender, EventArgs e)
        {
            // Deletes only when a record is open and its type equals the NOTE string ignoring
            // case; otherwise does nothing.
            if (Globals.OpenRecord != null && Globals.OpenRecord.RecordType.ToLower() == StringEnum.stringValueOf(DocumentType.NOTE).ToLower())
            {
                var rm = new RecordManager();
                rm.DeleteRecord(Globals.OpenRecord);
            }
        }
 
        /// <summary>
        /// Same move-or-create logic as the tail of SwitchToWebView, but leaves the web page editor
        /// where it is.
        /// </summary>
        public static System.Windows.Controls.WebBrowser GetWebBrowser(Grid parentGrid)
        {
            if (webBrowser != null && priviousGrid != null)
            {
                priviousGrid.Children.Clear();
                priviousGrid = parentGrid;
                priviousGrid.Children.Add(webBrowser);
                return webBrowser;
            }
            webBrowser = new System.Windows.Controls.WebBrowser();
            priviousGrid = parentGrid;
            priviousGrid.Children.Add(webBrowser);
            return webBrowser;
        }

        /// <summary>
        /// Uses its own browser and host field, so a web page and a video can be shown at the same
        /// time.
        /// </summary>
        public static System.Windows.Controls.WebBrowser GetWebVideoBrowser(Grid parentGrid)
        {
            if (webVideoBrowser != null && priviousVideoGrid != null)
            {
                priviousVideoGrid.Children.Clear();
                priviousVideoGrid = parentGrid;
                priviousVideoGrid.Children.Add(webVideoBrowser);
                return webVideoBrowser;
            }
            webVideoBrowser = new System.Windows.Controls.WebBrowser();
            priviousVideoGrid = parentGrid;
            priviousVideoGrid.Children.Add(webVideoBrowser);
            return webVideoBrowser;
        }

        /// <summary>
        /// The reuse path clears every child of the old canvas, including any ink strokes' other
        /// children added there.
        /// </summary>
        public static System.Windows.Controls.Image GetImageViewer(System.Windows.Controls.InkCanvas parentCanvas)
        {
            if (ImageViewer != null)
            {
                priviousCanvas.Children.Clear();
                priviousCanvas = parentCanvas;
                priviousCanvas.Children.Add(ImageViewer);
                return ImageViewer;
            }
            ImageViewer = new System.Windows.Controls.Image();
            // Nearest-neighbour scaling keeps pixels sharp when zoomed, UniformToFill fills the
            // area and crops overflow, and the centred origin makes render transforms pivot around
            // the middle.
            RenderOptions.SetBitmapScalingMode(ImageViewer, BitmapScalingMode.NearestNeighbor);
            ImageViewer.Stretch = Stretch.UniformToFill;
            ImageViewer.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);
            priviousCanvas = parentCanvas;
            priviousCanvas.Children.Add(ImageViewer);
            return ImageViewer;
        }

        /// <summary>
        /// Each host grid is given a black background, both on creation and on every move.
        /// </summary>
        public static System.Windows.Controls.MediaElement GetMediaViewer(Grid parentGrid)
        {
            if (MediaPlayer != null)
            {
                mediaPriviousGrid.Children.Clear();
                mediaPriviousGrid = parentGrid;
                mediaPriviousGrid.Background = System.Windows.Media.Brushes.Black;
                mediaPriviousGrid.Children.Add(MediaPlayer);
                return MediaPlayer;
            }
            MediaPlayer = new System.Windows.Controls.MediaElement();
            mediaPriviousGrid = parentGrid;
            mediaPriviousGrid.Background = System.Windows.Media.Brushes.Black;
            mediaPriviousGrid.Children.Add(MediaPlayer);
            return MediaPlayer;
        }

        /// <summary>
        /// The data grid is built once; later calls only move it to the new host grid.
        /// </summary>
        public static Microsoft.Windows.Controls.DataGrid GetFileDataGrid(Grid parentGrid)
        {
            if (FileDataGrid != null)
            {
                FileGrid.Children.Clear();
                FileGrid = parentGrid;
                FileGrid.Children.Add(FileDataGrid);
                return FileDataGrid;
            }
            FileDataGrid = new Microsoft.Windows.Controls.DataGrid();
            FileDataGrid.Name = "PropertyDataGrid";
            // Places it in the host grid's first row and column.
            FileDataGrid.SetValue(System.Windows.Controls.Grid.RowProperty, 0);
            FileDataGrid.SetValue(System.Windows.Controls.Grid.ColumnProperty, 0);
            FileDataGrid.Background = System.Windows.Media.Brushes.White;
            FileDataGrid.CanUserAddRows = false;
            FileDataGrid.CanUserDeleteRows = false;
            FileDataGrid.AutoGenerateColumns = false;
            FileDataGrid.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true); // Better UI Performance than SetValue in Xaml

            Microsoft.Windows.Controls.DataGridTextColumn header = new Microsoft.Windows.Controls.DataGridTextColumn();
            header.Header = DocumentViewRes.HeaderProperty;
            header.Binding = new System.Windows.Data.Binding("Name");
            // Name takes 1 star and Value 3 stars, so at a width of 400 the columns get 100 and
            // 300.
            header.Width = new Microsoft.Windows.Controls.DataGridLength(1, Microsoft.Windows.Controls.DataGridLengthUnitType.Star);
            FileDataGrid.Columns.Add(header);
            
            Microsoft.Windows.Controls.DataGridTextColumn valueHeader = new Microsoft.Windows.Controls.DataGridTextColumn();
            valueHeader.Header = DocumentViewRes.HeaderValue;
            valueHeader.Binding = new System.Windows.Data.Binding("Value");
            valueHeader.Width = new Microsoft.Windows.Controls.DataGridLength(3, Microsoft.Windows.Controls.DataGridLengthUnitType.Star);
            FileDataGrid.Columns.Add(valueHeader);
            FileGrid = parentGrid;
            FileGrid.Children.Add(FileDataGrid);
            return FileDataGrid;
        }
    }
    
}
