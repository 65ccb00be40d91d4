/*
 * Holds the latest status bar text for binding; each message arrives through the MainMessenger
 * registration made in the constructor and passes through the StatusMessage setter.
 */
using CollectSearch.GUI.Common;

namespace CollectSearch.GUI.ViewModels
{
    /// <summary>
    /// Data context of MyStatusBarControl: shows the text sent as "MainWindowView Statusbar Message Changed".
    /// </summary>
    public class MyStatusBarControlViewModel : ViewModelBase
    {
        private string _statusMessage;

        public MyStatusBarControlViewModel()
        {
            Messengers.MainMessenger.Register<string>("MainWindowView Statusbar Message Changed", UpdateStatusMessage);
        }

        private void UpdateStatusMessage(string message)
        {
            StatusMessage = message;
        }

        public string StatusMessage
        {
            get { return _statusMessage; }
            set
            {
                _statusMessage = value;
                // Raised on every set, even for unchanged text, so a repeated message still
                // notifies the view.
                RaisePropertyChanged("StatusMessage");
            }
        }
    }
}
