// Stand-in for Microsoft.Office.Interop.Outlook. Outlook can't run here: creating its Application fails as it does
// where Outlook is not installed (COMException, class not registered).
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public class Application
    {
        public Application()
        {
            throw new COMException("Class not registered: Outlook.Application", unchecked((int)0x80040154));
        }

        public NameSpace GetNamespace(string Type)
        {
            // Always throws, whereas Outlook returns the namespace that Type names, such as MAPI.
            throw new COMException("Outlook is not running", unchecked((int)0x800401E3));
        }

        public Explorer ActiveExplorer()
        {
            throw new COMException("Outlook is not running", unchecked((int)0x800401E3));
        }
    }

    public interface NameSpace
    {
        object OpenSharedItem(string Path);
    }

    public interface Explorer
    {
        Selection Selection { get; }
    }

    public interface Selection
    {
        int Count { get; }
        object this[object Index] { get; }
    }

    public interface _MailItem
    {
        Attachments Attachments { get; }
        string SenderName { get; }
        string Subject { get; }
        DateTime ReceivedTime { get; }
        string To { get; }
        void SaveAs(string Path, object Type);
    }

    public interface MailItem : _MailItem
    {
    }

    public interface Attachments : IEnumerable
    {
    }

    public interface Attachment
    {
        string DisplayName { get; }
        void SaveAsFile(string Path);
    }

    public enum OlSaveAsType
    {
        olHTML = 5,
        olMSG = 3
    }
}
