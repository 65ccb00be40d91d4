/*
 * Displays a picture or web image record in an image element tied to an ink canvas. It supports
 * zooming, rotation, mouse panning, freehand or straight-line drawing and text placement, and
 * saves the result by rendering the canvas over the record's file. A project messenger calls
 * LoadRecordContent whenever a picture tab item is selected, and the helper it creates loads the
 * content. Zoom handlers scale the original frame size held in the fields, while the pan handlers
 * share a drag anchor that is set on mouse down and used until capture is released. Drawn lines
 * and text blocks stay as canvas children until SaveImage writes them into the file and reloads
 * the image from disk.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms.Integration;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.LocalResources;
using DataLayer;
using Utilities.Global;

namespace CollectSearch.GUI.Views.SubTabItemViews
{
    /// <summary>
    /// Interaction logic for PictureView.xaml
    /// </summary>
    public partial class PictureView : CollectSearch.GUI.Common.ViewBase
    {
        #region properties
        /// <summary>
        /// Image loaded from disk. Its Frame supplies the displayed source and the pixel size that
        /// drawing, text insertion and SaveImage rely on, so the handlers that read Frame need it
        /// set first.
        /// </summary>
        private ManuscriptImage _currentImage;
        private double _zoomFactor = 1;
        /// <summary>
        /// Natural size of the current frame, refreshed by SaveImage after a reload. Zoom
        /// multiplies it: 800 by 600 at factor 1.5 gives 1200 by 900.
        /// </summary>
        private double _originalImageHeight;
        private double _originalImageWidth;

        public double ZoomFactor
        {
            get { return _zoomFactor; }
            set { _zoomFactor = value; }
        }

        public ManuscriptImage CurrentImage
        {
            get { return _currentImage; }
            set { _currentImage = value; }
        }

        public double OriginalImageHeight
        {
            get { return _originalImageHeight; }
            set { _originalImageHeight = value; }
        }

        public double OriginalImageWidth
        {
            get { return _originalImageWidth; }
            set { _originalImageWidth = value; }
        }
        #endregion


        private SubTabPictureHelper MySubTabHelpe;
        public Image myImageViewer;
        /// <summary>
        /// Set when a slider zoom resizes the image. PicViewActualSizeBtn_Click reads it to choose
        /// between natural size and fitting, and clears it when fitting.
        /// </summary>
        public bool hasZoomIned = false;
        /// <summary>
        /// One-shot flag armed by the add-text button and consumed by the next left click on the
        /// canvas.
        /// </summary>
        private bool insertText = false;
        private bool actionSave = false;
        /// <summary>
        /// Thickness, color and the straight-line flag come from the draw dialog and are reused
        /// when a stroke is turned into a Line.
        /// </summary>
        private int thinkness = 3;
        private bool drawStraightLine = false;
        private Color mySelectColor;
        /// <summary>
        /// Scroll position captured before a save so SaveImage can restore it after reloading the
        /// image.
        /// </summary>
        private double verticalOffset;
        /// <summary>
        /// Pan anchor: the mouse position relative to the view, and the scroll offsets at the
        /// moment the drag began.
        /// </summary>
        private Point mouseDragStartPoint;
        private Point scrollStartOffset;

        public PictureView()
        {
            InitializeComponent();
            PicViewRotateLeftBtn.ToolTip = PictureViewRes.PicViewRotateLeftBtn_ToolTip;
            PicViewRotateRighttBtn.ToolTip = PictureViewRes.PicViewRotateRighttBtn_ToolTip;
            PicViewAddTxtBtn.ToolTip = PictureViewRes.PicViewAddTxtBtn_ToolTip;
            PicDrawBtn.ToolTip = PictureViewRes.PicDrawBtn_ToolTip;
            PicViewEraserBtn.ToolTip = PictureViewRes.PicViewEraserBtn_ToolTip;
            PicSaveBtn.ToolTip = PictureViewRes.PicSaveBtn_ToolTip;
            tbkSaveBtn.Text = PictureViewRes.tbkSaveBtn_Text;
            // Image element obtained through StaticViewHolder for this ink canvas; all zoom,
            // rotate and save code acts on it.
            myImageViewer = StaticViewHolder.GetImageViewer(inkCanvas1);
            // Starting with no editing mode lets clicks pan instead of drawing.
            inkCanvas1.EditingMode = InkCanvasEditingMode.None;
            // Registration happens only if no handler is registered under this message yet. In
            // that case the currently open record is loaded immediately; otherwise this instance
            // neither subscribes nor loads.
            if (ProjectBasedMessenger.HasRegister("Tab item Selected New Picture Record") == false)
            {
                ProjectBasedMessenger.Register<Record>("Tab item Selected New Picture Record", LoadRecordContent);
                LoadRecordContent(Globals.OpenRecord);
            }
        }

        #region private functions
        /// <summary>
        /// This function gets called when a tab item is selected
        /// </summary>
        /// <param name="newRecord">Record opened in the tab item</param>
        private void LoadRecordContent(Record newRecord)
        {

            // The type test is case-insensitive. Only the PICTURE document type string or "web
            // image" pass, and any other record leaves the view unchanged.
            if (newRecord.RecordType.ToLower() != StringEnum.stringValueOf(DocumentType.PICTURE).ToLower()
                && newRecord.RecordType.ToLower() != "web image")
            {
                return;
            }
            // The helper is created once per view and reused for every later record.
            if (MySubTabHelpe == null)
            {
                MySubTabHelpe = new SubTabPictureHelper(this);
            }
            MySubTabHelpe.LoadContent(newRecord);
            // Loading a record ends any drawing or text-selection mode left over from the previous
            // one.
            inkCanvas1.EditingMode = InkCanvasEditingMode.None;
        }



        /// <summary>
        /// Resizes the image using the already stored _zoomFactor. Unlike ZoomSlider_ValueChanged,
        /// it neither reads the slider nor recenters the scroll position.
        /// </summary>
        private void zoomSlider_ValueChanged(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (_currentImage != null)
            {
                myImageViewer.Stretch = Stretch.Uniform;
                myImageViewer.Width = _originalImageWidth * _zoomFactor;
                myImageViewer.Height = _originalImageHeight * _zoomFactor;
                hasZoomIned = true;
            }
        }



        /// <summary>
        /// Toggles between natural and fitted display. A fitted (Uniform), unzoomed image takes the
        /// canvas size with no stretching. Otherwise, including after any slider zoom, the image is
        /// fitted to the scroll viewer's visible area and the zoom flag is cleared. The button text
        /// names the other mode each time.
        /// </summary>
        private void PicViewActualSizeBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (myImageViewer.Source != null)
            {
                if (myImageViewer.Stretch == Stretch.Uniform && !hasZoomIned)
                {
                    myImageViewer.Width = inkCanvas1.Width;
                    myImageViewer.Height = inkCanvas1.Height;
                    myImageViewer.Stretch = Stretch.None;
                    TxtViewActualSizeBtn.Text = PictureViewRes.PicViewActualSizeBtn_ToolTip2;
                }
                else
                {
                    myImageViewer.Width = this.PicScrollViewer.ActualWidth;
                    myImageViewer.Height = this.PicScrollViewer.ActualHeight;
                    myImageViewer.Stretch = Stretch.Uniform;
                    hasZoomIned = false;
                    TxtViewActualSizeBtn.Text = PictureViewRes.PicViewActualSizeBtn_ToolTip;
                }
            }
            // The slider returns to 1 in both cases, even when no image is loaded.
            ZoomSlider.Value = 1;

        }

        /// <summary>
        /// Rotates the displayed picture 90 degrees counterclockwise; the source must be a
        /// BitmapSource or the cast throws.
        /// </summary>
        private void PicViewRotateLeftBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (myImageViewer.Source != null)
            {               
                    BitmapSource bs = (BitmapSource)myImageViewer.Source;
                    // The current source is cached with OnLoad and then wrapped, so each click
                    // wraps the previous result; four left turns bring the picture back to its
                    // starting orientation.
                    CachedBitmap cb = new CachedBitmap(bs, BitmapCreateOptions.None,BitmapCacheOption.OnLoad);
                    myImageViewer.Source = new TransformedBitmap(cb, new RotateTransform(-90));
            }
        }

        /// <summary>
        /// Same as the left rotation but with +90, a clockwise quarter turn.
        /// </summary>
        private void PicViewRotateRighttBtn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (myImageViewer.Source != null)
            {
                BitmapSource bs = (BitmapSource)myImageViewer.Source;
                CachedBitmap cb = new CachedBitmap(bs, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                myImageViewer.Source = new TransformedBitmap(cb, new RotateTransform(90));
            
            }
        }

        /// <summary>
        /// Arms one-shot text insertion. The position comes from the next left click, handled by
        /// inkCanvas1_PreviewMouseLeftButtonDown.
        /// </summary>
        private void PicViewAddTxtBtn_Click(object sender, RoutedEventArgs e)
        {
            this.insertText = true;
            inkCanvas1.EditingMode = InkCanvasEditingMode.Select;
        }


        /// <summary>
        /// Toggles ink mode. A second click while inking only switches editing off and keeps the
        /// drawing attributes.
        /// </summary>
        private void PicDrawBtn_Click(object sender, RoutedEventArgs e)
        {
            if (inkCanvas1.EditingMode != InkCanvasEditingMode.Ink)
            {
                // Settings are applied only when the dialog returns true; cancelling leaves the
                // mode unchanged.
                PictureDrawDialog fd = new PictureDrawDialog();
                bool? check = fd.ShowDialog();
                if (check == true && check != null)
                {
                    inkCanvas1.EditingMode = InkCanvasEditingMode.Ink;
                    inkCanvas1.Cursor = Cursors.Pen;
                    inkCanvas1.DefaultDrawingAttributes.IsHighlighter = (bool)fd.IsHighlighter;
                    // The rectangular tip is rotated 45 degrees, giving a slanted nib whose width
                    // and height both equal the chosen thickness.
                    inkCanvas1.DefaultDrawingAttributes.StylusTipTransform = new RotateTransform(-45).Value;
                    inkCanvas1.DefaultDrawingAttributes.Height = fd.Thickness;
                    inkCanvas1.DefaultDrawingAttributes.StylusTip = StylusTip.Rectangle;
                    inkCanvas1.DefaultDrawingAttributes.Width = fd.Thickness;
                    inkCanvas1.DefaultDrawingAttributes.IgnorePressure = false;
                    inkCanvas1.DefaultDrawingAttributes.Color = fd.SelectColor;
                    inkCanvas1.Cursor = Cursors.Pen;
                    // Color and thickness are kept for straight-line conversion in
                    // inkCanvas1_StrokeCollected.
                    this.mySelectColor = fd.SelectColor;
                    thinkness = fd.Thickness;
                    if (fd.chboxStraightLine.IsChecked == true)
                    {
                        this.drawStraightLine = true;
                    }
                    else
                    {
                        this.drawStraightLine = false;
                    }
                    
                    // The image switches to its frame's pixel size without stretching. SaveImage
                    // sizes the canvas from these width and height values, so it renders the
                    // drawing at that size.
                    myImageViewer.Width = _currentImage.Frame.Width;
                    myImageViewer.Height = _currentImage.Frame.Height;
                    myImageViewer.Stretch = Stretch.None;
                    
                    this.TxtViewActualSizeBtn.Text = PictureViewRes.TxtViewActualSizeBtn_Text2;
                  

                }
            }
            else
            {
                inkCanvas1.EditingMode = InkCanvasEditingMode.None;
            }
        }

        /// <summary>
        /// Hides every drawn Line and added TextBlock by setting its opacity to 0 rather than
        /// removing it. Ink strokes in inkCanvas1.Strokes are not touched.
        /// </summary>
        private void PicViewEraserBtn_Click(object sender, RoutedEventArgs e)
        {
            foreach (UIElement u in inkCanvas1.Children)
            {

                if (u is Line && u.Opacity !=0){

                      u.Opacity = 0;
                }else if(u is TextBlock && u.Opacity !=0){
                      u.Opacity = 0;
                }
            }
            inkCanvas1.EditingMode = InkCanvasEditingMode.None;
        }

        /// <summary>
        /// Saves the annotated picture, then hides the lines and text blocks, since SaveImage has
        /// already rendered them into the file and reloaded it.
        /// </summary>
        private void PicSaveBtn_Click(object sender, RoutedEventArgs e)
        {
            // Read before saving because SaveImage scrolls back to this offset after reloading the
            // image.
            verticalOffset = this.PicScrollViewer.VerticalOffset;
            SaveImage();
            actionSave = true;
            foreach (UIElement u in inkCanvas1.Children)
            {

                if ((u is Line && u.Opacity != 0)||(u is TextBlock && u.Opacity != 0)){
                     u.Opacity = 0;
                }
             }
         }

        /// <summary>
        /// Starts a pan unless the canvas is inking or erasing by stroke, so drawing clicks are not
        /// taken as drags.
        /// </summary>
        private void PicScrollViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (inkCanvas1.EditingMode != InkCanvasEditingMode.Ink && inkCanvas1.EditingMode != InkCanvasEditingMode.EraseByStroke)
            {
                mouseDragStartPoint = e.GetPosition(this);
                scrollStartOffset.X = PicScrollViewer.HorizontalOffset;
                scrollStartOffset.Y = PicScrollViewer.VerticalOffset;
                // The ScrollAll cursor appears only when the content is larger than the viewport
                // in either direction; otherwise a drag cannot move anything.
                PicScrollViewer.Cursor = (PicScrollViewer.ExtentWidth >
                                          PicScrollViewer.ViewportWidth) ||
                                         (PicScrollViewer.ExtentHeight >
                                          PicScrollViewer.ViewportHeight) ?
                    Cursors.ScrollAll : Cursors.Arrow;
                // Capturing the mouse keeps move and up events flowing to the scroll viewer even
                // when the pointer leaves it, until PicScrollViewer_PreviewMouseUp releases it.
                PicScrollViewer.CaptureMouse();
                base.OnPreviewMouseDown(e);
            }
        }

        private void PicScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (PicScrollViewer.IsMouseCaptured)
            {
                Point currentPosition = e.GetPosition(this);
                // Both branches reduce to start minus current, so the content follows the pointer.
                // For example, start X 100 and current X 130 give -30, and a starting offset of
                // 250 scrolls to 220.
                Point dragOffset = new Point(
                   currentPosition.X > mouseDragStartPoint.X ?
                   -(currentPosition.X - mouseDragStartPoint.X) :
                   mouseDragStartPoint.X - currentPosition.X,
                   currentPosition.Y > mouseDragStartPoint.Y ?
                   -(currentPosition.Y - mouseDragStartPoint.Y) :
                   mouseDragStartPoint.Y - currentPosition.Y);


                PicScrollViewer.ScrollToHorizontalOffset(
                   scrollStartOffset.X + dragOffset.X);
                PicScrollViewer.ScrollToVerticalOffset(
                   scrollStartOffset.Y + dragOffset.Y);

            }
            base.OnPreviewMouseMove(e);
        }

        private void PicScrollViewer_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the pan started by either preview mouse-down handler.
            if (PicScrollViewer.IsMouseCaptured)
            {
                PicScrollViewer.Cursor = Cursors.Arrow;
                PicScrollViewer.ReleaseMouseCapture();
            }
            base.OnPreviewMouseUp(e);
        }
        /// <summary>
        /// In straight-line mode, the freehand stroke just collected is replaced by a Line from its
        /// first to its last stylus point, drawn with the dialog's color and thickness.
        /// </summary>
        private void inkCanvas1_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e)
        {
            if (this.drawStraightLine)
            {
                int counts = e.Stroke.StylusPoints.Count;
                StylusPoint fp = e.Stroke.StylusPoints[0];
                StylusPoint lp = e.Stroke.StylusPoints[counts - 1];
                Line line = new Line();
                line.X1 = fp.X;
                line.X2 = lp.X;
                line.Y1 = fp.Y;
                line.Y2 = lp.Y;
                line.Stroke = new SolidColorBrush(Color.FromArgb(mySelectColor.A, mySelectColor.R, mySelectColor.G, mySelectColor.B));
                line.StrokeThickness = thinkness;
                // The stroke is found by index and removed so that only the Line remains; the loop
                // stops at the first match.
                int i = 0;
                foreach (Stroke s in inkCanvas1.Strokes)
                {
                    if (e.Stroke.Equals(s))
                    {
                        inkCanvas1.Strokes.RemoveAt(i);
                        break;
                    }
                    i++;
                }
                // As a canvas child, the Line is hidden by the eraser button and by
                // PicSaveBtn_Click rather than being erased as a stroke.
                inkCanvas1.Children.Add(line);
               }
        }

        /// <summary>
        /// Acts only when text insertion is armed. The flag is cleared at once, so each add-text
        /// click places at most one text.
        /// </summary>
        private void inkCanvas1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.insertText)
            {
                // The image is first shown at the frame's pixel size, the same switch the draw
                // button makes, and the click point is then read relative to the canvas.
                myImageViewer.Width = _currentImage.Frame.Width;
                myImageViewer.Height = _currentImage.Frame.Height;
                myImageViewer.Stretch = Stretch.None;
                this.TxtViewActualSizeBtn.Text = PictureViewRes.TxtViewActualSizeBtn_Text2;
                this.insertText = false;
                Point pt = e.GetPosition(inkCanvas1);
                AddTextDialog dialog = new AddTextDialog();
                bool? check = dialog.ShowDialog();
                if (check == true && check != null)
                {
                    if (dialog.MyText != null)
                    {
                        var myTextBlock = new TextBlock
                        {
                            Foreground = dialog.textColor.Background,
                            Background = dialog.backColor.Background,
                            Text = dialog.MyText,
                        };
                        // Fallback font when the dialog gives none: Arial, 16, bold.
                        System.Drawing.Font theFont = new System.Drawing.Font("Arial", 16, System.Drawing.FontStyle.Bold);
                        if (dialog.SelectFont != null)
                        {
                            theFont = dialog.SelectFont;
                        }
                        myTextBlock.FontFamily = new FontFamily(theFont.FontFamily.Name);
                        // Maps the System.Drawing style to WPF. Bold sets the weight, Italic sets
                        // the style, and both together set both; any other combination, such as
                        // one with underline, falls to normal style.
                        switch (theFont.Style)
                        {
                            case System.Drawing.FontStyle.Italic:
                                myTextBlock.FontStyle = FontStyles.Italic;
                                break;
                            case System.Drawing.FontStyle.Regular:
                                myTextBlock.FontStyle = FontStyles.Normal;
                                break;
                            case System.Drawing.FontStyle.Bold:
                                myTextBlock.FontWeight = FontWeights.Bold;
                                break;
                            case System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic:
                                myTextBlock.FontWeight = FontWeights.Bold;
                                myTextBlock.FontStyle = FontStyles.Italic;
                                break;
                            default:
                                myTextBlock.FontStyle = FontStyles.Normal;
                                break;
                        }
 
                        myTextBlock.FontSize = Convert.ToDouble(theFont.Size);
                        myTextBlock.Margin = new Thickness(4);

                        // The margin pins the text's top-left corner at the click point. For
                        // example, on an 800 by 600 canvas a click at (200, 150) gives margins
                        // 200, 150, 600, 450.
                        double addTextControlOffsetRight = inkCanvas1.ActualWidth - pt.X;
                        double addTextControlOffsetBottom = inkCanvas1.ActualHeight - pt.Y;
                        myTextBlock.Margin = new Thickness(pt.X, pt.Y, addTextControlOffsetRight, addTextControlOffsetBottom);
                        myTextBlock.Visibility = Visibility.Visible;
                        inkCanvas1.Children.Add(myTextBlock);
                        this.inkCanvas1.EditingMode = InkCanvasEditingMode.None;
                        this.PicScrollViewer.Cursor = Cursors.Arrow;
                    }
                }
                else
                {
                    // A cancelled dialog ends selection mode without adding anything.
                    inkCanvas1.EditingMode = InkCanvasEditingMode.None;
                    this.PicScrollViewer.Cursor = Cursors.Arrow;
                }

            }
        }

        /// <summary>
        /// Starts a pan from a click on the image itself. It uses the same anchor and capture as
        /// PicScrollViewer_PreviewMouseLeftButtonDown but skips the editing-mode check.
        /// </summary>
        private void myImageViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mouseDragStartPoint = e.GetPosition(this);
            scrollStartOffset.X = PicScrollViewer.HorizontalOffset;
            scrollStartOffset.Y = PicScrollViewer.VerticalOffset;
            PicScrollViewer.Cursor = (PicScrollViewer.ExtentWidth >
                                      PicScrollViewer.ViewportWidth) ||
                                     (PicScrollViewer.ExtentHeight >
                                      PicScrollViewer.ViewportHeight) ?
                Cursors.ScrollAll : Cursors.Arrow;
            PicScrollViewer.CaptureMouse();
            base.OnPreviewMouseDown(e);
        }





        /// <summary>
        /// Reads the slider value as the zoom factor, resizes the image from the stored original
        /// size, then centers the scroll position.
        /// </summary>
        private void ZoomSlider_ValueChanged(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            if (_currentImage != null)
            {
                _zoomFactor = ZoomSlider.Value;
                myImageViewer.Stretch = Stretch.Uniform;
                myImageViewer.Width = _originalImageWidth * _zoomFactor;
                myImageViewer.Height = _originalImageHeight * _zoomFactor;
                hasZoomIned = true;
            }

            // myImageViewer is assigned only after InitializeComponent in the constructor, so it
            // may still be null if this handler runs earlier; the scroll viewer is checked the
            // same way.
            if (PicScrollViewer != null)
            {
                // Centering example: an extent of 1200 and a viewport of 400 give a horizontal
                // offset of 400, leaving 400 hidden on each side.
                PicScrollViewer.ScrollToHorizontalOffset(
                    (PicScrollViewer.ExtentWidth / 2)
                    - (PicScrollViewer.ViewportWidth / 2));
                PicScrollViewer.ScrollToVerticalOffset(
                    (PicScrollViewer.ExtentHeight / 2)
                    - (PicScrollViewer.ViewportHeight / 2));
            }
            if (myImageViewer != null)
            {
                myImageViewer.Cursor = Cursors.Hand;
            }
        }


    

        /// <summary>
        /// Renders the canvas at the image's size, encodes it by the record's extension and
        /// overwrites the record's file, falling back to a .bak name when the file cannot be
        /// opened. It then clears ink strokes and reloads the picture so the view shows the saved
        /// result.
        /// </summary>
        private void SaveImage()
        {
            actionSave = false;
            Record Record = Globals.OpenRecord;

            // Only the exact strings "Web Image" and "Picture" pass here; this comparison is
            // case-sensitive.
            if (Record.RecordType != "Web Image" && Record.RecordType != "Picture")
            {
                return;
            }
           
            
            // BMP is the default encoder and stays in use for any extension the switch below does
            // not list, such as .jpeg or .tif.
            BitmapEncoder encoder = new BmpBitmapEncoder();

            try
            {
                // Giving the canvas an explicit size and running Measure and Arrange makes
                // ActualWidth and ActualHeight match the image before rendering. The dimensions
                // are truncated to whole pixels.
                inkCanvas1.Width = myImageViewer.Width;
                inkCanvas1.Height = myImageViewer.Height;
                inkCanvas1.Measure(new Size((int)inkCanvas1.Width, (int)inkCanvas1.Height));
                inkCanvas1.Arrange(
                    new Rect(new Size((int)inkCanvas1.Width, (int)inkCanvas1.Height)));
                // Rendering at 96 dpi maps one device-independent unit to one pixel.
                RenderTargetBitmap render =
                    new RenderTargetBitmap((int)inkCanvas1.ActualWidth, (int)inkCanvas1.ActualHeight,
                                           96d, 96d, PixelFormats.Default);

                render.Render(inkCanvas1);
                // Setting NaN returns the canvas to automatic sizing once the snapshot is taken.
                inkCanvas1.Width = double.NaN;
                inkCanvas1.Height = double.NaN;

                String extension = Record.FileExtension;
                switch (extension.ToLower())
                {
                    case ".jpg":
                        encoder = new JpegBitmapEncoder();
                        break;
                    case ".bmp":
                        encoder = new BmpBitmapEncoder();
                        break;
                    case ".gif":
                        encoder = new GifBitmapEncoder();
                        break;
                    case ".png":
                        encoder = new PngBitmapEncoder();
                        break;
                }
                encoder.Frames.Add(BitmapFrame.Create(render));
               
            }
            catch (Exception ex)
            {
                // Any failure while rendering or building the frame aborts before the file is
                // touched.
                ReportSaveFailure(ex);
                return;
            }

            var originalPath = Globals.GetRecordPath(Record);

            try
            {
                // FileMode.Create overwrites the existing file from the start.
                using (FileStream fs = File.Open(originalPath,
                                                 FileMode.Create,
                                                 FileAccess.ReadWrite))
                {
                    try
                    {
                        // An encoding failure is caught here and does not lead to the .bak
                        // fallback.
                        encoder.Save(fs);
                    }
                    catch (Exception ex)
                    {
                        ReportSaveFailure(ex);
                        return;
                    }
                }
            }
            catch (Exception)
            {
                //if the file is not available we save the modification with the ext .bak
                int ext = originalPath.LastIndexOf(System.IO.Path.GetExtension(originalPath));
                // For example, scan.png becomes scan.bak.png, because the last index of the
                // extension marks where .bak is inserted.
                originalPath = originalPath.Insert(ext, ".bak");
                try
                {
                    using (FileStream fs = File.Open(originalPath,
                                                     FileMode.Create,
                                                     FileAccess.ReadWrite))
                    {
                        try
                        {
                            encoder.Save(fs);
                        }
                        catch (Exception ex)
                        {
                            ReportSaveFailure(ex);
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ReportSaveFailure(ex);
                    return;
                }
            }
           
            // The scroll position saved by PicSaveBtn_Click is restored. Strokes are cleared
            // because they are now part of the saved bitmap.
            this.PicScrollViewer.ScrollToVerticalOffset(verticalOffset);
            inkCanvas1.EditingMode =InkCanvasEditingMode.None;
            inkCanvas1.Strokes.Clear();
            //then we create the new image from bak so that we have the new saved version
            // if clearing the ink canvas 
            //because if we do not load the image, the scroll bars disappears, and
            //a second image viewer cannot be loaded
            try
            {
                //if there is modified version of the image
                //  if the modified file is modifed after the original file
                // then load the modified file and not the original file
                int ext = originalPath.LastIndexOf(System.IO.Path.GetExtension(originalPath));
                // Removing the four characters before the extension turns scan.bak.png back into
                // scan.png. When that original exists and the .bak file's write time is earlier,
                // the original is loaded instead.
                string originalPath2 = originalPath.Remove(ext - 4, 4);
                if (File.Exists(originalPath2))
                {
                    DateTime modified1 = File.GetLastWriteTime(originalPath);
                    DateTime modified2 = File.GetLastWriteTime(originalPath2);
                    if (modified1.CompareTo(modified2) < 0)
                        originalPath = originalPath2;
                }

                // Reloading resets the zoom state and records the new frame size for later zooms.
                _currentImage = new ManuscriptImage(originalPath);
                myImageViewer.Source = _currentImage.Frame as ImageSource;
                hasZoomIned = false;
                _zoomFactor = 1;
                _originalImageHeight = _currentImage.Frame.Height;
                _originalImageWidth = _currentImage.Frame.Width;
                // An image smaller than the viewer in both directions is shown at natural size. A
                // larger one is fitted: 3000 by 2000 in a 900 by 600 viewer becomes a 900 by 600
                // element scaled uniformly.
                if (_originalImageWidth < PicScrollViewer.ActualWidth
                    && _originalImageHeight < PicScrollViewer.ActualHeight)
                {
                    myImageViewer.Width = _originalImageWidth;
                    myImageViewer.Height = _originalImageHeight;
                    myImageViewer.Stretch = Stretch.None;
                    TxtViewActualSizeBtn.Text = PictureViewRes.PicViewActualSizeBtn_ToolTip2;
                }
                else
                {
                    double sviewHeight = this.PicScrollViewer.ActualHeight;
                    double sviewWidth = this.PicScrollViewer.ActualWidth;
                    // Both actual sizes are 0 when the viewer has not been laid out yet, so the
                    // image falls back to natural size without stretching.
                    if (sviewHeight == 0 && sviewWidth == 0)
                    {
                        sviewHeight = _originalImageHeight;
                        sviewWidth = _originalImageWidth;
                        myImageViewer.Stretch = Stretch.None;
                        TxtViewActualSizeBtn.Text = PictureViewRes.PicViewActualSizeBtn_ToolTip2;
                    }
                    else
                    {
                        myImageViewer.Width = sviewWidth;
                        myImageViewer.Height = sviewHeight;
                        myImageViewer.Stretch = Stretch.Uniform;
                        TxtViewActualSizeBtn.Text = PictureViewRes.PicViewActualSizeBtn_ToolTip;
                    }
                }
                // The slider goes back to 1, matching the reset zoom factor, and the scroll bars
                // appear as needed.
                ZoomSlider.Value = 1.0;
                PicScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                PicScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
            catch (Exception)
            {
                // A failed reload only shows the open-picture failure message; the file has
                // already been written by then.
                UIControls.MessageWindow.ShowMessage(PictureViewRes.OpenPictureCaption,
                                                     PictureViewRes.OpenPictureFailMsg,
                                                     MessageBoxButton.OK,
                                                     MessageBoxImage.Hand);
            }
        }
  
        /// <summary>
        /// Logs the exception and shows its message under the open-picture caption. Each failing
        /// save step calls it and then returns.
        /// </summary>
        private void ReportSaveFailure(Exception ex)
        {
            Global.Logger.Error("Error logging", ex);
            UIControls.MessageWindow.ShowMessage(PictureViewRes.OpenPictureCaption,
                                                 ex.Message,
                                                 MessageBoxButton.OK,
                                                 MessageBoxImage.Hand);
        }
  
        #endregion

        
    }
}
