/*
 * Reads what Outlook puts on a drag. For "FileGroupDescriptorW", GetData parses the descriptor
 * bytes into file names. For "FileContents", it takes the name count from that parse and asks the
 * COM data object for each index through GetFileContents, which turns a storage or a stream into a
 * MemoryStream. Other formats pass straight through to the WPF data object. The private COM
 * interfaces keep placeholder methods so that the ones called land in their correct vtable slots.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using System.Text;
using System.Windows;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace CollectSearch
{
    /// <summary>
    /// The data of a drag from Outlook: "FileGroupDescriptorW" gives the names of the dragged messages and
    /// "FileContents" one stream per message, which WPF's data object alone gives only for the first.
    /// </summary>
    public class OutlookDataObject
    {
        /// <summary>
        /// Each descriptor record is FileDescriptorSize bytes long, and its name starts
        /// FileNameOffset bytes into the record.
        /// </summary>
        private const int FileDescriptorSize = 592;
        private const int FileNameOffset = 72;

        private System.Windows.IDataObject underlyingDataObject;
        /// <summary>
        /// Null when the data object has no COM IDataObject; it is used only by the "FileContents"
        /// path.
        /// </summary>
        private IComDataObject comUnderlyingDataObject;

        [ComImport]
        [Guid("0000000B-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IStorage
        {
            void CreateStream();
            void OpenStream();
            void CreateStorage();
            void OpenStorage();
            void CopyTo(int ciidExclude, Guid[] rgiidExclude, IntPtr snbExclude, IStorage pstgDest);
            void MoveElementTo();
            void Commit(int grfCommitFlags);
        }

        [ComImport]
        [Guid("0000000A-0000-0000-C000-000000000046")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ILockBytes
        {
            void ReadAt(long ulOffset, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb, IntPtr pcbRead);
            void WriteAt();
            void Flush();
            void SetSize();
            void LockRegion();
            void UnlockRegion();
            void Stat(out STATSTG pstatstg, int grfStatFlag);
        }

        /// <summary>
        /// PreserveSig false turns a failing HRESULT into an exception and returns the out
        /// interface as the result.
        /// </summary>
        [DllImport("ole32.dll", PreserveSig = false)]
        private static extern ILockBytes CreateILockBytesOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease);

        [DllImport("ole32.dll", PreserveSig = false)]
        private static extern IStorage StgCreateDocfileOnILockBytes(ILockBytes plkbyt, uint grfMode, uint reserved);

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM pmedium);

        public OutlookDataObject(System.Windows.IDataObject underlyingDataObject)
        {
            this.underlyingDataObject = underlyingDataObject;
            this.comUnderlyingDataObject = underlyingDataObject as IComDataObject;
        }

        /// <summary>
        /// string[] for "FileGroupDescriptorW", MemoryStream[] for "FileContents" (null when the drag has no
        /// descriptor), else what the data object gives for format.
        /// </summary>
        public object GetData(string format)
        {
            if (format == "FileGroupDescriptorW")
            {
                MemoryStream descriptor = underlyingDataObject.GetData(format) as MemoryStream;
                if (descriptor == null)
                {
                    return null;
                }
                byte[] bytes = descriptor.ToArray();
                // The first four bytes hold the item count, and the records start right after
                // them.
                string[] fileNames = new string[BitConverter.ToInt32(bytes, 0)];
                for (int i = 0; i < fileNames.Length; i++)
                {
                    // For item 1 the name starts at 4 + 592 + 72 = 668. The 520 bytes read there
                    // give 260 UTF-16 characters.
                    string name = Encoding.Unicode.GetString(bytes, 4 + i * FileDescriptorSize + FileNameOffset, 520);
                    // Keeps only the text before the first NUL terminator.
                    fileNames[i] = name.Substring(0, name.IndexOf('\0'));
                }
                return fileNames;
            }
            if (format == "FileContents")
            {
                // The descriptor is parsed again only to learn how many items to fetch; null means
                // the drag has no descriptor.
                string[] fileNames = (string[])GetData("FileGroupDescriptorW");
                if (fileNames == null)
                {
                    return null;
                }
                MemoryStream[] contents = new MemoryStream[fileNames.Length];
                for (int i = 0; i < fileNames.Length; i++)
                {
                    contents[i] = GetFileContents(i);
                }
                return contents;
            }
            return underlyingDataObject.GetData(format);
        }

        /// <summary>The index-th dragged file: Outlook gives a message as a storage and an attachment as a stream.</summary>
        private MemoryStream GetFileContents(int index)
        {
            FORMATETC format = new FORMATETC();
            format.cfFormat = (short)DataFormats.GetDataFormat("FileContents").Id;
            format.dwAspect = DVASPECT.DVASPECT_CONTENT;
            // lindex picks which dragged item this request returns.
            format.lindex = index;
            format.ptd = IntPtr.Zero;
            // Either medium is accepted, and the branch below handles whichever one arrives.
            format.tymed = TYMED.TYMED_ISTORAGE | TYMED.TYMED_ISTREAM;

            STGMEDIUM medium;
            comUnderlyingDataObject.GetData(ref format, out medium);
            try
            {
                STATSTG stat;
                byte[] data;
                if (medium.tymed == TYMED.TYMED_ISTORAGE)
                {
                    // A storage cannot be read as flat bytes, so it is copied into a new docfile
                    // held in memory.
                    IStorage storage = (IStorage)Marshal.GetObjectForIUnknown(medium.unionmember);
                    // IntPtr.Zero lets ole32 allocate the memory, and true frees it when the lock
                    // bytes are released.
                    ILockBytes lockBytes = CreateILockBytesOnHGlobal(IntPtr.Zero, true);
                    IStorage copy = StgCreateDocfileOnILockBytes(lockBytes, 0x00001012, 0);
                    // No exclusions are given, so every element is copied.
                    storage.CopyTo(0, null, IntPtr.Zero, copy);
                    // Flush and Commit come before Stat so that the size and bytes read cover the
                    // whole copy.
                    lockBytes.Flush();
                    copy.Commit(0);
                    lockBytes.Stat(out stat, 1);
                    // The array length comes from the cbSize that Stat reported.
                    data = new byte[stat.cbSize];
                    lockBytes.ReadAt(0, data, data.Length, IntPtr.Zero);
                    Marshal.ReleaseComObject(copy);
                    Marshal.ReleaseComObject(lockBytes);
                    Marshal.ReleaseComObject(storage);
                }
                else
                {
                    IStream stream = (IStream)Marshal.GetObjectForIUnknown(medium.unionmember);
                    // Rewinds first, since the stream may not be positioned at its start.
                    stream.Seek(0, 0, IntPtr.Zero);
                    stream.Stat(out stat, 1);
                    data = new byte[stat.cbSize];
                    stream.Read(data, data.Length, IntPtr.Zero);
                    Marshal.ReleaseComObject(stream);
                }
                // Both branches end with the whole item as a byte array wrapped in a MemoryStream.
                return new MemoryStream(data);
            }
            finally
            {
                // The medium is released even when reading it throws.
                ReleaseStgMedium(ref medium);
            }
        }
    }
}
