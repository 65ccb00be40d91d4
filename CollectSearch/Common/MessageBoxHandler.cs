/*
 * Holds a message-box identifier constant and a handler that shows a MessageWindow from event
 * arguments and writes the user's choice back into them.
 */
using System;

namespace CollectSearch.Common
{
    class MessageBoxHandler
    {
        public const String PROJECT_DELETE_MSG_BOX = "ProjectNodeViewModel Delete Project Confirmation Raised";
        public MessageBoxHandler()
        {
        }

        private void messageBoxMsg_Handler(Utilities.DisplayMessageBoxEventArgs e)
        {
            e.mbResult = UIControls.MessageWindow.ShowMessage(e.DisplayTitle, e.DisplayMessage, e.mbButton, e.mbImage, e.mbDefault);
        }
    }
}
