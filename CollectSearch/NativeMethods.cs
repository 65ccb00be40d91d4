/*
 * Wraps user32 GetWindowRect so a window handle's screen bounds come back as a
 * System.Drawing.Rectangle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CollectSearch
{
    public static class NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool GetWindowRectNative(IntPtr hwnd, out RECT rect);

        /// <summary>
        /// The window's bounds in screen coordinates.
        /// </summary>
        public static Rectangle GetWindowRect(IntPtr hwnd)
        {
            RECT rect;
            GetWindowRectNative(hwnd, out rect);
            // FromLTRB turns edges into size: Left 10 and Right 110 give X 10 and Width 100.
            return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }
    }
}
