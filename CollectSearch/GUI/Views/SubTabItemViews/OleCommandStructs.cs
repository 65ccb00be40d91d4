/*
 * Declares sequential-layout structs matching the native OLECMD and OLECMDTEXT layouts, so they
 * can be marshaled to and from native code.
 */
using System.Runtime.InteropServices;

namespace CollectSearch.GUI.Views.SubTabItemViews
{
    /// <summary>
    /// The structs of IOleCommandTarget.QueryStatus.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct OLECMD
    {
        public uint cmdID;
        public uint cmdf;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct OLECMDTEXT
    {
        public uint cmdtextf;
        public uint cwActual;
        public uint cwBuf;
        /// <summary>
        /// The text is marshaled as an inline buffer of 100 UTF-16 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string rgwz;
    }
}
