using System;
using System.Windows;

namespace Utilities
{
    /// <summary>
    /// A message box request from a view-model; the view shows it and puts the answer in mbResult.
    /// </summary>
    public class DisplayMessageBoxEventArgs : EventArgs
    {
        public string DisplayTitle;
        public string DisplayMessage;
        public MessageBoxButton mbButton;
        public MessageBoxImage mbImage;
        public MessageBoxResult mbDefault;
        public MessageBoxResult mbResult;
    }
}
