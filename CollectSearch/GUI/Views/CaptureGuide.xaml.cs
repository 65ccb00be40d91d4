/*
 * Shows a capture guide whose buttons each start one kind of capture. Each handler opens a
 * floating instruction popup at the mouse pointer and fills it with step-by-step text. Most
 * handlers also paint the matching toolbar element orange. Each then closes this window and
 * minimizes the main window. All coordination with the rest of the program goes through
 * Application.Current.Properties, where the popup, the pending capture kind, the highlighted
 * element, the toolbar and the main window are exchanged under string keys. Clicking inside the
 * popup ends the guided capture: it clears those entries, hides the popup and restores the
 * highlighted element's background.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using System.Windows.Automation;


using DataLayer;


using CollectSearch.GUI.ViewModels;


namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for CaptureGuide.xaml
    /// </summary>
    public partial class CaptureGuide : Window
    {
        /// <summary>
        /// Created on the first SetupPopup call and reused afterwards. Its event handlers are
        /// methods of this instance, so this object stays reachable through them after Close, and
        /// those handlers can still use capturePopup and ToolbarSubmenuBackground.
        /// </summary>
        Popup capturePopup;
        /// <summary>
        /// The only child of capturePopup; each capture handler overwrites its Text right after
        /// SetupPopup returns.
        /// </summary>
        TextBlock popupText;

        /// <summary>
        /// Holds the background a handler saved before painting an element orange. It is read back
        /// only in the MenuItem branch of capturePopup_PreviewMouseDown, which then sets it to
        /// null; buttons are restored from the JinaToolBarBackgroundBrush resource instead.
        /// </summary>
        Brush ToolbarSubmenuBackground;
        public CaptureGuide()
        {
            InitializeComponent();
        }

 
        /// <summary>
        /// Every capture handler calls this first, and it must run before popupText.Text is
        /// assigned because popupText is null until the first call. Styling and placement are
        /// reapplied on each call. The popup opens here with MousePoint placement, so it appears
        /// where the pointer was when the guide button was clicked.
        /// </summary>
        void SetupPopup()
        {
            if (capturePopup == null)
            {
                capturePopup = new Popup();
                popupText = new TextBlock();
            }

            popupText.TextWrapping = System.Windows.TextWrapping.Wrap;
            popupText.FontSize = 16;
            popupText.Padding = new Thickness(2);
            popupText.Margin = new Thickness(1);

            // A missing resource key yields null and leaves the text without a background; a value
            // that is not a Brush makes the cast throw.
            popupText.Background = (Brush)Application.Current.Resources["MyBrightBlueSolidBrush2"];
            popupText.Foreground = (Brush)Brushes.OrangeRed;

            capturePopup.Child = popupText;
            capturePopup.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            capturePopup.IsOpen = true;

            // Preview tunnels down from the popup before the TextBlock sees the press, so a press
            // anywhere inside the popup ends the capture.
            capturePopup.PreviewMouseDown += new MouseButtonEventHandler(capturePopup_PreviewMouseDown);

            //捕捉提示窗口的MouseLeave事件是在拖拽操作开始时 抛出的。
            capturePopup.MouseLeave += new MouseEventHandler(capturePopup_MouseLeave);

            // Publishes the popup so code outside this window can reach it;
            // capturePopup_PreviewMouseDown sets this entry back to null.
            Application.Current.Properties["capturePopup"] = capturePopup;
        }

        /// <summary>
        /// Web page capture: sets only CapturePending and highlights nothing, so
        /// ColorChangedElement keeps whatever an earlier handler stored.
        /// </summary>
        private void btnSaveWebPage_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SelectWbrowserGuide
                             + Environment.NewLine + LocalResources.CaptureGuideRes.ClickWebPageGuide
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;



            // The consumer of CapturePending compares this exact string, so the spelling must
            // match there; it is reset to null when the popup is clicked.
            Application.Current.Properties["CapturePending"] = "Web Page";

            // CaptureGuideWindowOpened is not reset on this path; it becomes false later, when the
            // popup is clicked.
            Close();
            // When nothing is stored under "MainViewWindow", the as-cast gives null and minimizing
            // is skipped.
            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;

            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Ends a guided capture by clearing the published popup and pending kind, hiding the popup
        /// and marking the guide as closed, then restores the element stored under
        /// ColorChangedElement. For example, after btnSaveAppWindow_Click saved background B from
        /// menuSaveAppWindow and painted it orange, a click here finds that element; if it is a
        /// MenuItem, B is put back and the field nulled. A Button gets the
        /// JinaToolBarBackgroundBrush resource, and any other type stays orange.
        /// </summary>
        void capturePopup_PreviewMouseDown(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["capturePopup"] = null;
            Application.Current.Properties["CapturePending"] = null;

            capturePopup.IsOpen = false;

            Application.Current.Properties["CaptureGuideWindowOpened"] = false;

            Control control = Application.Current.Properties["ColorChangedElement"] as Control;
            if (control != null)
            {
                if (control is System.Windows.Controls.Button)
                {
                    control.Background = (Brush)Application.Current.Resources["JinaToolBarBackgroundBrush"];
                }
                else if (control is MenuItem)
                {
                    control.Background = ToolbarSubmenuBackground;
                    ToolbarSubmenuBackground = null;
                }
            }

        }

        /// <summary>
        /// Paints the web page toolbar button orange, then closes and minimizes like the capture
        /// handlers. It finds the main window under "Container" rather than "MainViewWindow", and
        /// it requires a FloatingToolbar under "WindowToolbar".
        /// </summary>
        void capturePopup_MouseLeaveForWebPage(object sender, RoutedEventArgs e)
        {
            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            floatToolbar.WebPageBarBtn.Background = (Brush)Brushes.Orange;

            Close();
            MainViewWindow mainView = Application.Current.Properties["Container"] as MainViewWindow;
            if (mainView != null)
            {
                mainView.WindowState = WindowState.Minimized;
            }
        }


        /// <summary>
        /// Partial web page capture: builds a multi-step instruction text and highlights
        /// WebPageBarBtn. The background kept in ToolbarSubmenuBackground is taken from
        /// ClipImageBarBtn, and CapturePending is left unchanged.
        /// </summary>
        private void btnSavePartWeb_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SelectPartWebGuide
                            + Environment.NewLine+ LocalResources.CaptureGuideRes.SelectStartPointGuide
                            + Environment.NewLine+ LocalResources.CaptureGuideRes.SelectEndPointGuide
                            + Environment.NewLine+ LocalResources.CaptureGuideRes.DragDropGuide 
                            + Environment.NewLine
                            + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;



            // Requires a FloatingToolbar stored under "WindowToolbar": the cast result is
            // dereferenced without a null check, so a missing or differently typed entry throws
            // here. The same holds in every handler below that highlights a toolbar element.
            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            ToolbarSubmenuBackground = floatToolbar.ClipImageBarBtn.Background;

            floatToolbar.WebPageBarBtn.Background = (Brush)Brushes.Orange;

            // Recorded so capturePopup_PreviewMouseDown knows which element to restore.
            Application.Current.Properties["ColorChangedElement"] = floatToolbar.WebPageBarBtn;

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Hyperlink capture: same flow as the web page handler, with CapturePending set to
        /// "HyperLink" and no toolbar highlight.
        /// </summary>
        private void btnSaveWebLink_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SelectWbrowserGuide
                             + Environment.NewLine + LocalResources.CaptureGuideRes.ClickWebLinkGuide 
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;


           Application.Current.Properties["CapturePending"] = "HyperLink";

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;

            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Web image capture: sets CapturePending to "Web Image"; no toolbar element is
        /// highlighted.
        /// </summary>
        private void btnSaveWebImage_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SelectWbrowserGuide
                             + Environment.NewLine + LocalResources.CaptureGuideRes.ClickWebImageGuide
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;


            Application.Current.Properties["CapturePending"] = "Web Image";

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;

            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Screen clip: saves ClipImageBarBtn's background, then paints it orange and records it
        /// for restoring; CapturePending is not set. The instruction has two blank lines before the
        /// cancel hint.
        /// </summary>
        private void btnSavePartScreen_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SaveClipGuide
                             + Environment.NewLine
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;

            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            ToolbarSubmenuBackground = floatToolbar.ClipImageBarBtn.Background;

            floatToolbar.ClipImageBarBtn.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.ClipImageBarBtn;

            Close();
            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;

            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Application window capture: the highlight targets menuSaveAppWindow inside
        /// ClipImageBarBtn's context menu, so that menu is opened first, anchored to the button
        /// through PlacementTarget, to make the orange item visible.
        /// </summary>
        private void btnSaveAppWindow_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SelectAppGuide + Environment.NewLine + LocalResources.CaptureGuideRes.SelectTopWindowGuide 
                            + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;

            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            ToolbarSubmenuBackground = floatToolbar.menuSaveAppWindow.Background;

            floatToolbar.ClipImageBarBtn.ContextMenu.PlacementTarget = floatToolbar.ClipImageBarBtn;
            floatToolbar.ClipImageBarBtn.ContextMenu.IsOpen = true;
            floatToolbar.menuSaveAppWindow.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.menuSaveAppWindow;

            // This is the only handler that sets both a highlight and a pending kind.
            Application.Current.Properties["CapturePending"] = "Picture";

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }



        /// <summary>
        /// Picture copy: saves PictureBarBtn's background before painting it orange.
        /// </summary>
        private void btnSavePicture_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.CopyPictureGuide + Environment.NewLine + LocalResources.CaptureGuideRes.ClickPictureGuide
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;

            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            ToolbarSubmenuBackground = floatToolbar.PictureBarBtn.Background;
            floatToolbar.PictureBarBtn.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.PictureBarBtn;

            
            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Switches the open popup from MousePoint to Top placement once the pointer leaves it; the
        /// next SetupPopup call sets MousePoint again.
        /// </summary>
        void capturePopup_MouseLeave(object sender, RoutedEventArgs e)
        {
            capturePopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
        }

        /// <summary>
        /// Same highlight as btnSavePicture_Click, but the previous background is not saved, so
        /// ToolbarSubmenuBackground keeps whatever value it already held.
        /// </summary>
        private void btnSaveDragPicture_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.DragPictrueGuide + Environment.NewLine
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;

            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;

            floatToolbar.PictureBarBtn.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.PictureBarBtn;

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Email drag: highlights EmailBarBtn without saving its background; how it is restored
        /// depends on its type in capturePopup_PreviewMouseDown.
        /// </summary>
        private void btnSaveEmail_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SelectEmailGuide + Environment.NewLine+ LocalResources.CaptureGuideRes.DropEmailGuide
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;

            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;

            floatToolbar.EmailBarBtn.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.EmailBarBtn;

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Uses a literal English instruction with "\r\n" breaks instead of the localized
        /// resources, so this text does not follow the UI language.
        /// </summary>
        private void btnSaveWindowEmail_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = "1. Use mouse to drag an email item from Window Live Mail or OutLook Express list view window. "
                             + "\r\n" + "2. Drag and drop on 'Email' button of CollectSearch Toolbar. "
                             + "\r\n\r\n(Click inside here to cancel)";


            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;

            floatToolbar.EmailBarBtn.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.EmailBarBtn;


            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Text capture: highlights TextBarBtn without saving its background.
        /// </summary>
        private void btnSaveCitation_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SelectTextGuide + Environment.NewLine+ LocalResources.CaptureGuideRes.DropTextGuide
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;


            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            floatToolbar.TextBarBtn.Background = (Brush)Brushes.Orange;
            Application.Current.Properties["ColorChangedElement"] = floatToolbar.TextBarBtn;


            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// File drag: highlights DocumentBarBtn, the same element used by btnSaveFile_Copy_Click
        /// and btnSaveOfficeDoc_Click.
        /// </summary>
        private void btnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.DragFileGuide + Environment.NewLine+ LocalResources.CaptureGuideRes.DropFileGuide
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;

            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            floatToolbar.DocumentBarBtn.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.DocumentBarBtn;

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Dismissing the guide without choosing a capture resets the opened flag here, since no
        /// popup will be clicked to reset it.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["CaptureGuideWindowOpened"] = false;
            this.Close();
        }


        /// <summary>
        /// Media drag: same toolbar element as file capture, DocumentBarBtn, with media-specific
        /// instructions.
        /// </summary>
        private void btnSaveFile_Copy_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.DragMediaGuide + Environment.NewLine+ LocalResources.CaptureGuideRes.DropMediaGuide
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;

            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            floatToolbar.DocumentBarBtn.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.DocumentBarBtn;

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Raises the flag that btnClose_Click and capturePopup_PreviewMouseDown later reset to
        /// false.
        /// </summary>
        private void CaptureGuideWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["CaptureGuideWindowOpened"] = true;
        }

        private void CaptureGuideWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Office document capture: highlights DocumentBarBtn without saving its background.
        /// </summary>
        private void btnSaveOfficeDoc_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SelectOfficeDocGuide + Environment.NewLine+ LocalResources.CaptureGuideRes.ClickSaveOfficeGuide
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;

            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            floatToolbar.DocumentBarBtn.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.DocumentBarBtn;

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Outlook email capture: highlights EmailBarBtn, the same element as the two other email
        /// handlers.
        /// </summary>
        private void btnSaveOutlookEmail_Click(object sender, RoutedEventArgs e)
        {
            SetupPopup();
            popupText.Text = LocalResources.CaptureGuideRes.SelectOutlookGuide + Environment.NewLine+ LocalResources.CaptureGuideRes.ClickSaveOutlookGuide
                             + Environment.NewLine + Environment.NewLine + LocalResources.CaptureGuideRes.CancelGuide;

            FloatingToolbar floatToolbar = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;

            floatToolbar.EmailBarBtn.Background = (Brush)Brushes.Orange;

            Application.Current.Properties["ColorChangedElement"] = floatToolbar.EmailBarBtn;

            Close();

            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainViewWindow != null)
            {
                mainViewWindow.WindowState = WindowState.Minimized;
            }
        }


    }
}
