/*
 * Hands a composed mail to the default mail program through Simple MAPI. ShowDialog runs SendMail
 * on a new single-threaded apartment thread and blocks until it ends. SendMail fills a MapiMessage
 * from the subject, body and the recipient collection's interop form, and builds a native array of
 * file descriptors with AllocFiles. It then calls MAPISendMail, frees that array with FreeFiles
 * and logs error codes above a user abort. Recipient turns each addressee into the MapiRecipDesc
 * layout the native call reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace CollectSearch
{
    /// <summary>
    /// A mail handed through Simple MAPI to the default mail program, which shows it to the user to finish and send.
    /// </summary>
    public class MapiMailMessage
    {
        /// <summary>
        /// The numbers are written unchanged into MapiRecipDesc.RecipientClass, so they must stay
        /// the Simple MAPI values for To, Cc and Bcc.
        /// </summary>
        public enum RecipientType : int
        {
            To = 1,
            CC = 2,
            BCC = 3
        }

        private string _subject;
        private string _body;
        private RecipientCollection _recipientCollection = new RecipientCollection();
        private List<string> _files = new List<string>();

        public MapiMailMessage(string subject, string body)
        {
            _subject = subject;
            _body = body;
        }

        public RecipientCollection Recipients
        {
            get { return _recipientCollection; }
        }

        public List<string> Files
        {
            get { return _files; }
        }

        /// <summary>Shows the mail in the mail program and returns when the user has closed it.</summary>
        public void ShowDialog()
        {
            // Simple MAPI wants a single-threaded apartment of its own.
            Thread mailThread = new Thread(SendMail);
            // A background thread does not keep the process alive, but Join still holds the caller
            // until the mail program returns.
            mailThread.IsBackground = true;
            // The apartment state can only be set before Start.
            mailThread.SetApartmentState(ApartmentState.STA);
            mailThread.Start();
            mailThread.Join();
        }

        private void SendMail()
        {
            MAPIHelperInterop.MapiMessage message = new MAPIHelperInterop.MapiMessage();
            // message.Recipients points into this native block, so it is disposed only after
            // MAPISendMail has returned.
            using (RecipientCollection.InteropRecipientCollection recipients = _recipientCollection.GetInteropRepresentation())
            {
                message.Subject = _subject;
                message.NoteText = _body;
                message.Recipients = recipients.Handle;
                // The count must match the number of entries behind recipients.Handle.
                message.RecipientCount = _recipientCollection.Count;
                // FileCount is filled through the out parameter, and Files stays IntPtr.Zero when
                // no file is attached.
                message.Files = AllocFiles(out message.FileCount);

                // There is no session and no parent window. MAPI_LOGON_UI allows a logon prompt,
                // and MAPI_DIALOG shows the message so the user can edit it.
                int error = MAPIHelperInterop.MAPISendMail(IntPtr.Zero, IntPtr.Zero, message,
                    MAPIHelperInterop.MAPI_LOGON_UI | MAPIHelperInterop.MAPI_DIALOG, 0);
                // The file array is freed whatever the result, before the error is checked.
                FreeFiles(message.Files, message.FileCount);
                // 0 means success and a user abort is not logged; only higher codes are logged,
                // and no exception is thrown.
                if (error > MAPIHelperInterop.MAPI_USER_ABORT)
                {
                    Utilities.Global.Global.Logger.Error("MAPISendMail failed with error " + error);
                }
            }
        }

        /// <summary>
        /// Lays the descriptors out back to back: with two files of size S, entry 0 sits at files
        /// and entry 1 at files + S. The native strings this creates stay allocated until FreeFiles
        /// runs.
        /// </summary>
        private IntPtr AllocFiles(out int fileCount)
        {
            fileCount = _files.Count;
            if (fileCount == 0)
            {
                return IntPtr.Zero;
            }
            int size = Marshal.SizeOf(typeof(MAPIHelperInterop.MapiFileDesc));
            IntPtr files = Marshal.AllocHGlobal(fileCount * size);
            for (int i = 0; i < fileCount; i++)
            {
                MAPIHelperInterop.MapiFileDesc file = new MAPIHelperInterop.MapiFileDesc();
                // -1 leaves the attachment's place in the body text unspecified.
                file.Position = -1;
                file.Path = _files[i];
                file.Name = Path.GetFileName(_files[i]);
                // fDeleteOld is false because the block comes straight from AllocHGlobal and holds
                // nothing to free yet.
                Marshal.StructureToPtr(file, IntPtr.Add(files, i * size), false);
            }
            return files;
        }

        /// <summary>
        /// fileCount must be the count used in AllocFiles. DestroyStructure frees each entry's
        /// marshaled strings before the block itself is freed.
        /// </summary>
        private static void FreeFiles(IntPtr files, int fileCount)
        {
            if (files == IntPtr.Zero)
            {
                return;
            }
            int size = Marshal.SizeOf(typeof(MAPIHelperInterop.MapiFileDesc));
            for (int i = 0; i < fileCount; i++)
            {
                Marshal.DestroyStructure(IntPtr.Add(files, i * size), typeof(MAPIHelperInterop.MapiFileDesc));
            }
            Marshal.FreeHGlobal(files);
        }

        internal class MAPIHelperInterop
        {
            public const int MAPI_LOGON_UI = 0x1;
            public const int MAPI_DIALOG = 0x8;
            public const int MAPI_USER_ABORT = 1;

            [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
            public static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flg, int rsv);

            /// <summary>
            /// As a class, MapiMessage is passed to MAPISendMail as a pointer to its fields.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public class MapiMessage
            {
                public int Reserved;
                public string Subject;
                public string NoteText;
                public string MessageType;
                public string DateReceived;
                public string ConversationID;
                public int Flags;
                public IntPtr Originator;
                public int RecipientCount;
                public IntPtr Recipients;
                public int FileCount;
                public IntPtr Files;
            }

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct MapiRecipDesc
            {
                public int Reserved;
                public int RecipientClass;
                public string Name;
                public string Address;
                public int EntryIdSize;
                public IntPtr EntryId;
            }

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
            public struct MapiFileDesc
            {
                public int Reserved;
                public int Flags;
                public int Position;
                public string Path;
                public string Name;
                public IntPtr Type;
            }
        }
    }

    /// <summary>One addressee of a MapiMailMessage.</summary>
    public class Recipient
    {
        public string Address;
        public string DisplayName;
        public MapiMailMessage.RecipientType RecipientType = MapiMailMessage.RecipientType.To;

        public Recipient(string address)
        {
            Address = address;
        }

        public Recipient(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        public Recipient(string address, MapiMailMessage.RecipientType recipientType)
        {
            Address = address;
            RecipientType = recipientType;
        }

        public Recipient(string address, string displayName, MapiMailMessage.RecipientType recipientType)
        {
            Address = address;
            DisplayName = displayName;
            RecipientType = recipientType;
        }

        internal MapiMailMessage.MAPIHelperInterop.MapiRecipDesc GetInteropRepresentation()
        {
            MapiMailMessage.MAPIHelperInterop.MapiRecipDesc interop = new MapiMailMessage.MAPIHelperInterop.MapiRecipDesc();
            // With a display name, Name gets that name and Address gets the address. Without one,
            // Recipient("x") yields Name "x" and a null Address.
            interop.Name = DisplayName ?? Address;
            interop.Address = DisplayName == null ? null : Address;
            interop.RecipientClass = (int)RecipientType;
            return interop;
        }
    }
}
