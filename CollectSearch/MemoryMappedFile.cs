using System;
using System.IO.MemoryMappedFiles;

namespace CollectSearch
{
    /// <summary>
    /// A named shared memory block that passes the main window handle from the running instance to a new one.
    /// </summary>
    public class MemoryMappedFile
    {
        public enum FileAccess
        {
            ReadWrite,
            WRITE
        }

        private System.IO.MemoryMappedFiles.MemoryMappedFile _file;

        private MemoryMappedFile(System.IO.MemoryMappedFiles.MemoryMappedFile file)
        {
            _file = file;
        }

        /// <summary>
        /// Creates the block, or opens it when another instance made it; it lives as long as the returned object.
        /// </summary>
        public static MemoryMappedFile CreateMMF(string name, FileAccess access, int size)
        {
            return new MemoryMappedFile(System.IO.MemoryMappedFiles.MemoryMappedFile.CreateOrOpen(name, size, MemoryMappedFileAccess.ReadWrite));
        }

        /// <summary>
        /// Reads the handle stored in an existing block; IntPtr.Zero until the main window has written it.
        /// </summary>
        public static IntPtr ReadHandle(string name)
        {
            using (System.IO.MemoryMappedFiles.MemoryMappedFile file = System.IO.MemoryMappedFiles.MemoryMappedFile.OpenExisting(name, MemoryMappedFileRights.Read))
            using (MemoryMappedViewAccessor view = file.CreateViewAccessor(0, 8, MemoryMappedFileAccess.Read))
            {
                return new IntPtr(view.ReadInt64(0));
            }
        }

        public void WriteHandle(IntPtr handle)
        {
            using (MemoryMappedViewAccessor view = _file.CreateViewAccessor(0, 8, MemoryMappedFileAccess.Write))
            {
                view.Write(0, handle.ToInt64());
            }
        }
    }
}
