/*
 * Finds the local file that the WinINet URL cache holds for a given URL. GetIECacheEntryFile walks
 * the normal cache entries through the wininet.dll functions declared here. It copies each entry
 * into INTERNET_CACHE_ENTRY_INFOW and compares its source URL with the link. The first exact match
 * gives the local file name, and null means no entry matched; the enumeration handle and buffer
 * are released on both paths.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CaptureUtils
{
    class GetIECacheEntry
    {
        /// <summary>
        /// With no CharSet given, string arguments are marshalled as ANSI. GetIECacheEntryFile
        /// passes null for the three void* parameters and for the search pattern.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "FindFirstUrlCacheEntryEx")]
        public static extern unsafe IntPtr FindFirstUrlCacheEntryEx(
            string lpszUrlSearchPattern,
            uint dwFlags,
            uint dwFilter,
            Int64 GroupId,
            IntPtr lpFirstCacheEntryInfo,
            ref UInt32 lpdwFirstCacheEntryInfoBufferSize,
            void* lpGroupAttributes,
            void* pcbGroupAttributes,
            void* lpReserved);

        [DllImport("wininet.dll", EntryPoint = "FindCloseUrlCache")]
        public static extern bool FindCloseUrlCache(
            IntPtr hEnumHandle);

        // Wininet.dll wrapper for FindNextURLCacheEntryEx function.
        [DllImport("wininet.dll", EntryPoint = "FindNextUrlCacheEntryEx")]
        public static extern unsafe bool FindNextUrlCacheEntryEx(
            IntPtr hEnumHandle,
            IntPtr lpFirstCacheEntryInfo,
            ref UInt32 lpdwFirstCacheEntryInfoBufferSize,
            void* lpGroupAttributes,
            void* pcbGroupAttributes,
            void* lpReserved);

        /// <summary>
        /// Passed as the filter argument, so enumeration covers only normal cache entries.
        /// </summary>
        public uint NORMAL_CACHE_ENTRY = 0x00000001;

        /// <summary>
        /// Sequential layout lets Marshal.PtrToStructure fill this class field by field from the
        /// buffer that the enumeration functions write.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class INTERNET_CACHE_ENTRY_INFOW
        {
            public uint dwStructSize;
            public string lpszSourceUrlName;
            public string lpszLocalFileName;
            public uint CacheEntryType;
            public uint dwUseCount;
            public uint dwHitRate;
            public uint dwSizeLow;
            public uint dwSizeHigh;
            public System.Runtime.InteropServices.FILETIME LastModifiedTime;
            public System.Runtime.InteropServices.FILETIME ExpireTime;
            public System.Runtime.InteropServices.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.FILETIME LastSyncTime;
            public IntPtr lpHeaderInfo;
            public uint dwHeaderInfoSize;
            public string lpszFileExtension;
            public uint dwReserved;
        }

        unsafe public string GetIECacheEntryFile(string link)
        {
            IntPtr HEntry;
            INTERNET_CACHE_ENTRY_INFOW stEntry = new INTERNET_CACHE_ENTRY_INFOW();

            uint FirstCacheEntryInfoBufferSize = 0;
            // The first call passes no buffer and a zero size, which is the usual way to ask for
            // the needed size. Neither its handle nor the size it reports is used afterwards.
            FindFirstUrlCacheEntryEx(null, 0, NORMAL_CACHE_ENTRY, 0, IntPtr.Zero, ref FirstCacheEntryInfoBufferSize, null, null, null);

            // A fixed buffer of 20 * 1024 = 20480 bytes is used for every entry. The size is reset
            // before each next call because the functions write the used size back through the ref
            // parameter.
            IntPtr p = Marshal.AllocHGlobal(20 * 1024);
            FirstCacheEntryInfoBufferSize = 20 * 1024;
            HEntry = FindFirstUrlCacheEntryEx(null, 0, NORMAL_CACHE_ENTRY, 0, p, ref FirstCacheEntryInfoBufferSize, null, null, null);
            do
            {
                Marshal.PtrToStructure(p, stEntry);
                // The comparison is exact, case-sensitive string equality, so the link must match
                // the cached source URL character for character.
                if (stEntry.lpszSourceUrlName == link)
                {
                    FindCloseUrlCache(HEntry);
                    Marshal.FreeHGlobal(p);
                    return stEntry.lpszLocalFileName;
                }
                FirstCacheEntryInfoBufferSize = 20 * 1024;
            } while (FindNextUrlCacheEntryEx(HEntry, p, ref FirstCacheEntryInfoBufferSize, null, null, null));
            FindCloseUrlCache(HEntry);
            Marshal.FreeHGlobal(p);
            return null;
        }
    }
}
