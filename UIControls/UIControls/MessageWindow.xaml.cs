/*
 * Shows a modal, self-bound replacement for MessageBox. Every static ShowMessage overload funnels
 * into the seven-argument one. That overload builds a window through the private constructor,
 * blocks on ShowDialog, then returns MessageResult, or defaultValue when no choice was recorded.
 * The constructor sets DataContext to the window itself, so the public computed properties (image,
 * button texts, visibilities) are available to bindings and follow from MessageButtons and
 * MessageImage. Clicks and key presses all route to the *KeyPressed methods. Each one acts only if
 * the current button set contains that choice; it then records MessageResult, sets DialogResult
 * and closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace UIControls
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : CustomWindow
    {
        #region MessageBox substitute

        /// <summary>
        /// The two nulls resolve to the header/detail string overload, because null cannot convert
        /// to the enum parameters. The dialog therefore shows an OK button and no image.
        /// </summary>
        public static MessageBoxResult ShowMessage(string caption, string message)
        {
            return ShowMessage(caption, message, null, null);
        }

        public static MessageBoxResult ShowMessage(string caption, string message, MessageBoxButton buttons, MessageBoxImage image)
        {
            return UIControls.MessageWindow.ShowMessage(caption, message, null, null, buttons, image, MessageBoxResult.None);
        }

        public static MessageBoxResult ShowMessage(string caption, string message, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultValue)
        {
            return UIControls.MessageWindow.ShowMessage(caption, message, null, null, buttons, image, defaultValue);
        }

        public static MessageBoxResult ShowMessage(string caption, string message, string header, string detail)
        {
             return UIControls.MessageWindow.ShowMessage(caption, message, header, detail, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }
         
        public static MessageBoxResult ShowMessage(string caption, string message, string header, string detail, MessageBoxButton buttons, MessageBoxImage image)
        {
            return UIControls.MessageWindow.ShowMessage(caption, message, header, detail, buttons, image, MessageBoxResult.None);
        }
        
        /// <summary>
        /// This is the only place a MessageWindow is created, since the constructor is private. The
        /// *KeyPressed methods set DialogResult, which WPF only allows on a window opened with
        /// ShowDialog, so every instance must be opened modally.
        /// </summary>
        public static MessageBoxResult ShowMessage(string caption, string message, string header, string detail, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultValue)
        {
            UIControls.MessageWindow window = new UIControls.MessageWindow(caption, message, header, detail, buttons, image, defaultValue);
            window.ShowDialog();

            // MessageResult stays None when the user presses Escape or closes the window any other
            // way. For example, a YesNo dialog with defaultValue No returns No after Escape.
            MessageBoxResult result = window.MessageResult;
            if (result != MessageBoxResult.None)
                return result;
            return defaultValue;
        }

        #endregion

        #region Public Properties

        public string Caption { get; set; }

        public string MessageHeader { get; set; }

        public string Message { get; set; }

        public string MessageDetail { get; set; }
        
        public MessageBoxButton MessageButtons { get; set; }

        public MessageBoxImage MessageImage { get; set; }

        public MessageBoxResult DefaultButton { get; set; }

        public MessageBoxResult MessageResult { get; set; }

        public MessageBoxOptions MessageOptions { get; set; }
        #endregion // Public Properties

        #region Private Properties

        /// <summary>
        /// MessageBoxImage aliases share values (Error and Stop equal Hand, Warning equals
        /// Exclamation, Information equals Asterisk), so these four cases cover every named image.
        /// None and any other value give null.
        /// </summary>
        public BitmapImage DisplayImage {
            get {
                switch (MessageImage) {
                    case MessageBoxImage.Hand:
                        return Utilities.ImageProvider.GetBitmapImage("DialogStop.png");

                    case MessageBoxImage.Exclamation:
                        return Utilities.ImageProvider.GetBitmapImage("DialogWarning.png");

                    case MessageBoxImage.Asterisk:
                        return Utilities.ImageProvider.GetBitmapImage("DialogInfo.png");

                    case MessageBoxImage.Question:
                        return Utilities.ImageProvider.GetBitmapImage("DialogQuestion.png");

                    case MessageBoxImage.None:
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// The image area collapses only for MessageBoxImage.None. An undefined enum value would be
        /// Visible with a null DisplayImage.
        /// </summary>
        public Visibility DisplayImageVisibilty
		{
			get 
            {
                if (MessageImage == MessageBoxImage.None) {
                    return Visibility.Collapsed;
                }
				return Visibility.Visible;
            }
		}
        
        /// <summary>
        /// This gives the number of visible buttons for the current set, used by the Button2 and
        /// Button3 visibility properties. Unknown values count as one button, matching OK.
        /// </summary>
        private int ButtonCount {
            get {
                switch (MessageButtons)
                {
                    case MessageBoxButton.OKCancel:
                    case MessageBoxButton.YesNo:
                        return 2;
                    case MessageBoxButton.YesNoCancel:
                        return 3;
                    case MessageBoxButton.OK:
                    default:
                        return 1;
                }
            }
        }

        public string Button1Text
        {
            get 
            {
                switch (MessageButtons)
                {
                    case MessageBoxButton.YesNoCancel:
                    case MessageBoxButton.YesNo:                        
                        return CollectSearch.GUI.LocalResources.MessageWindowRes.YesCaption;
                    case MessageBoxButton.OK: 
                    case MessageBoxButton.OKCancel:                        
                    default:
                        return CollectSearch.GUI.LocalResources.MessageWindowRes.OkCaption;
                }
            }
        }

        /// <summary>
        /// The empty string for OK is never seen, because Button2Visibility collapses the button
        /// when ButtonCount is below 2.
        /// </summary>
        public string Button2Text
        {
            get 
            {
                switch (MessageButtons)
                {
                    case MessageBoxButton.YesNoCancel:
                    case MessageBoxButton.YesNo:
                        return CollectSearch.GUI.LocalResources.MessageWindowRes.NoCaption;
                    case MessageBoxButton.OKCancel:
                        return CollectSearch.GUI.LocalResources.MessageWindowRes.CancelCaption;
                    case MessageBoxButton.OK:
                    default:
                        return "";
                }
            }
        }

		public Visibility Button2Visibility
		{
			get 
            {
                if (ButtonCount < 2)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
		}

        /// <summary>
        /// Only YesNoCancel has a third button, and its label is Cancel.
        /// </summary>
        public string Button3Text
        {
            get 
            { 
                switch (MessageButtons)
                {
                    case MessageBoxButton.YesNoCancel:
                        return CollectSearch.GUI.LocalResources.MessageWindowRes.CancelCaption;
                    case MessageBoxButton.OK:
                    case MessageBoxButton.OKCancel:
                    case MessageBoxButton.YesNo:
                    default:
                        return "";
                }
            }
        }

        public Visibility Button3Visibility
        {
            get 
            {
                if (ButtonCount < 3)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        
        #endregion // Private Properties

        #region Constructors

        /// <summary>
        /// Caption, header, message and detail may be null. Caption is applied to Title only if it
        /// is non-empty.
        /// </summary>
        private MessageWindow(string caption, string message, string header, string detail, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultButton)
        {            
            InitializeComponent();

            this.Caption = caption;
            this.MessageHeader = header;
            this.Message = message;
            this.MessageDetail = detail;
            this.MessageButtons = buttons;
            this.MessageImage = image;
            this.DefaultButton = defaultButton;
            
            // The owner comes from an application-wide property. If the key is missing or its
            // value is not a Window, the as-cast gives null and the dialog has no owner.
            Window main = Application.Current.Properties["MainViewWindow"] as Window;
            this.Owner = main;
            // With the system menu off, CustomWindow's flag calculation ignores the minimize and
            // maximize settings, so only the system-menu bit is applied on load.
            this.HasSystemMenu = false;

            // Setting DataContext to the window itself is what exposes the properties above to
            // bindings.
            this.DataContext = this;
        }

        #endregion // Constructors

        #region UI EventHandlers

        private void DialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(Caption))
            {
                this.Title = Caption;
            }
            // This runs a layout pass before SetButtonFocus moves focus to a button.
            this.UpdateLayout();
            SetButtonFocus();
        }

        /// <summary>
        /// Picks the button that matches DefaultButton. For example, Cancel focuses button2 in
        /// OKCancel and button3 in YesNoCancel, and No focuses button2 in YesNo. Every other
        /// pairing keeps button1. Both logical focus in the window's focus scope and keyboard focus
        /// are set.
        /// </summary>
        private void SetButtonFocus()
        {
            UIElement focusButton = button1;
            switch (DefaultButton)
            {
                case MessageBoxResult.OK:
                    break;
                case MessageBoxResult.Cancel:
                    if (MessageButtons == MessageBoxButton.OKCancel)
                    {
                        focusButton = button2;
                    }
                    else if (MessageButtons == MessageBoxButton.YesNoCancel)
                    {
                        focusButton = button3;
                    }
                    break;
                case MessageBoxResult.Yes:
                    break;
                case MessageBoxResult.No:
                    if (MessageButtons == MessageBoxButton.YesNo)
                    {
                        focusButton = button2;
                    }
                    break;
                default:
                    break;
            } 
            FocusManager.SetFocusedElement(this, focusButton);
            Keyboard.Focus(focusButton);
        }

        private void textBlockCaption_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Move the window
            this.DragMove();
        }

        /// <summary>
        /// Button 1 means Yes for the Yes/No sets and OK otherwise, mirroring Button1Text.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            switch (MessageButtons)
            {
                case MessageBoxButton.YesNoCancel:
                case MessageBoxButton.YesNo:                        
                    YesKeyPressed();
                    break;
                case MessageBoxButton.OK: 
                case MessageBoxButton.OKCancel:                        
                default:
                    OkKeyPressed();
                    break;                 
            }
        }

        /// <summary>
        /// The OK set has no case here because button2 is collapsed in that set.
        /// </summary>
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            switch (MessageButtons)
            {
                case MessageBoxButton.YesNoCancel:
                case MessageBoxButton.YesNo:                                             
                    NoKeyPressed();
                    break;
                case MessageBoxButton.OKCancel:
                    CancelKeyPressed();
                    break;
            }
        }

        /// <summary>
        /// The guard makes a click ignored unless the set is YesNoCancel, the only set in which
        /// button3 is visible.
        /// </summary>
        private void Button3_Click(object sender, RoutedEventArgs e)
        {
			if (MessageButtons != MessageBoxButton.YesNoCancel) return;

			CancelKeyPressed();            
        }


        /// <summary>
        /// Letter keys map straight to choices, and each handler filters by button set. For
        /// example, Y in an OKCancel dialog does nothing, while C closes it as Cancel. Escape
        /// closes in every set.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape :
                    EscapeKeyPressed();
                    break;
                case Key.O : 
                    OkKeyPressed();
                    break;
                case Key.Y :
                    YesKeyPressed();
                    break;
                case Key.N :
                    NoKeyPressed();
                    break;
                case Key.C :
                    CancelKeyPressed();
                    break;
                default :
                    break;

            }
        }

        #endregion // EvenHandlers

        #region Handle Keys

        /// <summary>
        /// This records no choice, so ShowMessage falls back to its defaultValue.
        /// </summary>
        void EscapeKeyPressed()
        {
            this.MessageResult = MessageBoxResult.None;
            this.DialogResult = false;
            Close();
        }

        /// <summary>
        /// This acts only for sets that include OK. Pressing O in a Yes/No dialog is ignored.
        /// </summary>
        void OkKeyPressed()
        {
            switch (MessageButtons)
            {
                case MessageBoxButton.OK:
                case MessageBoxButton.OKCancel:                        
                    this.MessageResult = MessageBoxResult.OK;
                    this.DialogResult = true;
                    Close();
                    break;                 
            }
        }

        /// <summary>
        /// Cancel exists only in OKCancel and YesNoCancel. In other sets the key or click is
        /// ignored.
        /// </summary>
        void CancelKeyPressed()
        {
            switch (MessageButtons)
            {
                case MessageBoxButton.YesNoCancel:
                case MessageBoxButton.OKCancel:             
                    this.MessageResult = MessageBoxResult.Cancel;
                    this.DialogResult = false;
                    Close();
                    break;
            }
        }

        void YesKeyPressed()
        {
            switch (MessageButtons)
            {
                case MessageBoxButton.YesNoCancel:
                case MessageBoxButton.YesNo:                        
                    this.MessageResult = MessageBoxResult.Yes;
                    this.DialogResult = true;
                    Close();
                    break;
            }
        }

        /// <summary>
        /// ShowMessage reports the choice from MessageResult, not from DialogResult.
        /// </summary>
        void NoKeyPressed()
        {
            switch (MessageButtons)
            {
                case MessageBoxButton.YesNoCancel:
                case MessageBoxButton.YesNo:                        
                    this.MessageResult = MessageBoxResult.No;
                    this.DialogResult = true;
                    Close();
                    break;
            }
        }

        #endregion // Handle Keys
    }
}
