using System;
using System.Runtime.InteropServices;

namespace UIControls
{
    public static class WindowsAPI
    {
        private const int GWL_STYLE = -16;

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        /// <summary>
        /// Clears the caption style bits that flags masks out (flags holds the bits to keep; 0 keeps all).
        /// </summary>
        public static void SetWindowCaptionStyle(IntPtr hwnd, int flags)
        {
            if (flags != 0)
            {
                SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & flags);
            }
        }
    }
}
