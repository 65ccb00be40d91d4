/*
 * Runs a movable screen-capture frame. The user drags the window over an area, then double-clicks
 * to copy the screen pixels under it into the CapturManager, or releases the right button to
 * cancel with a null image. Either way the window closes, so the caller reads CapturedMemoryImage
 * afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Drawing;
using System.Threading;
using System.Windows.Interop;
using CollectSearch.GUI.LocalResources;


namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for CaptuerScreenWindow.xaml
    /// </summary>
    public partial class CaptuerScreenWindow : Window
    {
        /// <summary>
        /// Receives the capture result. Only the second constructor sets it.
        /// </summary>
        private CapturManager _myCaptureManager;
        public CaptuerScreenWindow()
        {
            InitializeComponent();
            lblInstruct.Content = CaptureScreenFormRes.CaptureInstruct;
            lblCancel.Content = CaptureScreenFormRes.CancelInstruct;
            // A left-button press anywhere on the window drags it, which is how the capture area
            // is positioned.
            this.MouseLeftButtonDown += (o, e) => this.DragMove();
        }

        public CaptuerScreenWindow(CapturManager myCapture)
        {
            InitializeComponent();
            lblInstruct.Content = CaptureScreenFormRes.CaptureInstruct;
            lblCancel.Content = CaptureScreenFormRes.CancelInstruct;
            _myCaptureManager = myCapture;
            this.MouseLeftButtonDown += (o, e) => this.DragMove();
        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Records the window's bounds, then moves it off screen and shrinks it to zero. The
            // 500 ms pause lets it disappear from the display so it does not show up in the
            // capture. Left, Top, Width and Height are WPF units cast straight to integer pixel
            // values.
            Thread.Sleep(250);
            System.Drawing.Point sourcePoint = new System.Drawing.Point((int)Left, (int)Top);
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)Left, (int)Top, (int)Width, (int)Height);
            Left = -2000; // Hide the window off the screen
            Width = 0;
            Height = 0;
            Thread.Sleep(500);
            CaptureImage(sourcePoint, System.Drawing.Point.Empty, rect);
            this.Close();
        }
        public void CaptureImage(System.Drawing.Point SourcePoint, System.Drawing.Point DestinationPoint, System.Drawing.Rectangle SelectionRectangle)
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(SelectionRectangle.Width, SelectionRectangle.Height))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.CopyFromScreen(SourcePoint, DestinationPoint, SelectionRectangle.Size, CopyPixelOperation.SourceCopy);
                    // Stores a copy because the bitmap it was drawn into is disposed when the
                    // using block ends.
                    _myCaptureManager.CapturedMemoryImage = new System.Drawing.Bitmap(bitmap);
                }
            }
        }

        private void Window_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            _myCaptureManager.CapturedMemoryImage = null;
            this.Close();
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Hides the instruction labels when the frame is under 200 wide or 100 high. This also
            // happens when the double-click handler shrinks the window to zero.
            if (this.Width < 200 || this.Height < 100)
            {
                lblInstruct.Visibility = Visibility.Collapsed;
                lblCancel.Visibility = Visibility.Collapsed;
            }
            else
            {
                lblInstruct.Visibility = Visibility.Visible;
                lblCancel.Visibility = Visibility.Visible;
            }
        }
    }
}
