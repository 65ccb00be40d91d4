using Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using System.ComponentModel;
using UIControls;
namespace CollectSearch.GUI.Common
{
    /// <remarks>
    /// This is the base class for all Views for MVVM
    /// </remarks>
    public class ViewBase : UserControl
    {
        #region Constructor

        public ViewBase()
        {
            Loaded += (s, e) => UserControl_Loaded(s, e); 
            Unloaded += (s, e) => UserControl_Unloaded(s, e);
            DataContextChanged += new DependencyPropertyChangedEventHandler(UserControl_DataContextChanged);

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                MaxWidth = 1000;
            }
        }

        #endregion

        #region Binding Update Source/Target with Util

        /// <remarks>
        /// Update Binding Source
        /// </remarks>
        /// <param name="frameworkElement">UI Element</param> 
        /// <param name="dp">Dependency Property</param> 
        protected void BindingUpdateSource(FrameworkElement frameworkElement, DependencyProperty dp)
        {
        }

        /// <remarks>
        /// Update Binding Target
        /// </remarks>
        /// <param name="frameworkElement">UI Element</param> 
        /// <param name="dp">Dependency Property</param> 
        protected void BindingUpdateTarget(FrameworkElement frameworkElement, DependencyProperty dp)
        {
        }

        #endregion

        #region DataContextChanged

        /// <remarks>
        /// Triggered when the view's Model is changed
        /// </remarks>
        /// <param name="sender">The object that triggered the data context change</param> 
        /// <param name="e">The event arguments</param>
        protected virtual void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ViewModelBase oldVM = e.OldValue as ViewModelBase;
            ViewModelBase newVM = e.NewValue as ViewModelBase;

            if (newVM != null)
            {   
                //Register the messenger for the View's Model new Value
                newVM.Messenger.Register<DisplayMessageBoxEventArgs>("ViewModel MessageBox Raised", messageBoxMsg_Handler);
            }

            if (oldVM != null)
            {
                //UnRegister the messenger for the View's Model old Value
                oldVM.Messenger.UnRegister<DisplayMessageBoxEventArgs>("ViewModel MessageBox Raised", messageBoxMsg_Handler);
            }
        }

        #endregion

        #region UserControl_Closed

        /// <remarks>
        /// Triggered when the view is closed
        /// </remarks>
        /// <param name="sender">The object that triggerd the view close</param> 
        /// <param name="e">The event arguments</param>
        protected virtual void UserControl_Closed(object sender, EventArgs e)
        {
            //Call the DataContextChanged event to automatically detach message box messengers
            UserControl_DataContextChanged(this, new DependencyPropertyChangedEventArgs(FrameworkElement.DataContextProperty, DataContext, null));
        }
        #endregion

        #region Set Focused Control

        /// <remarks>
        /// The FocuseInControl is the control you would like focused when you view loads.
        /// </remarks>
        protected FrameworkElement FocusedControl { get; set; }

        /// <remarks>
        /// Get the control you would like focused when the view loads
        /// This needs to be overridden by the child view
        /// </remarks>
        /// <returns>The default focused control</returns>
        protected virtual FrameworkElement GetDefaultFocusableControl()
        {
            return null;
        }

        /// <remarks>
        /// Focused the control passed in the FocusedControl property (or default control if the property is null)
        /// </remarks>
        public void SetFocusedControl()
        {
            FrameworkElement ele = FocusedControl ?? GetDefaultFocusableControl();  // Use the default ("??" means if Left variable is null, use right one instead

            if ((ele == null) || (ele.Focusable == false))
            {
                return;
            }
                    
            // Use the dispatcher to focue to make sure this runs in the UI thread
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action)(()=>ele.Focus()));
        }
        #endregion

        #region Virtual Loaded Event Functions

        protected virtual void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AddHandler(UserControl.PreviewMouseLeftButtonDownEvent, (MouseButtonEventHandler)SelectivelyIgnoreMouseButton, true);
            this.AddHandler(Control.MouseDoubleClickEvent, (RoutedEventHandler)Control_MouseDoubleClick);
        }

        protected virtual void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveHandler(UserControl.PreviewMouseLeftButtonDownEvent, (MouseButtonEventHandler)SelectivelyIgnoreMouseButton);
            this.RemoveHandler(Control.MouseDoubleClickEvent, (RoutedEventHandler)Control_MouseDoubleClick);
        }

        protected void Control_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
        }    
        #endregion

        #region SelectivelyIgnoreMouseButton

        protected void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion 
        private void messageBoxMsg_Handler(DisplayMessageBoxEventArgs e)
        {
            e.mbResult = MessageWindow.ShowMessage(e.DisplayTitle, e.DisplayMessage, e.mbButton, e.mbImage, e.mbDefault);
        }

        private void OnFileDialogMessage(FileDialogEventArgs e)
        {
            FileDialog dlg = null;

            if (e.IsSaveDialog)
            {
                dlg = new SaveFileDialog();
            }
            else
            {
                dlg = new OpenFileDialog();
                (dlg as OpenFileDialog).Multiselect = e.Multiselect;
            }

            FileDialogEventArgs.SetFileDialogValues(dlg, e);

            if (string.IsNullOrEmpty(e.InitialDirectory))
            {
                e.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            if ((e.DialogResult = dlg.ShowDialog(Window.GetWindow(this))) == true)
            {
                e.FileName = dlg.FileName;
                e.FileNames = dlg.FileNames;
            }
        }
    }
}
