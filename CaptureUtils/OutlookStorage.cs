using System.IO;

namespace CaptureUtils
{
    /// <summary>Outlook's .msg file, a compound file of message properties; MsgReader reads it.</summary>
    public class OutlookStorage
    {
        public class Message : MsgReader.Outlook.Storage.Message
        {
            /// <summary>Reads the message from a .msg stream and leaves the stream open for its caller.</summary>
            public Message(Stream storageStream)
                : base(storageStream, FileAccess.Read, true)
            {
            }
        }
    }
}
