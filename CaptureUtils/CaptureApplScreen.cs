using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using Utilities.Global;

namespace CaptureUtils
{
    /// <summary>
    /// A capture that doesn't need the program behind the window: the window's picture, a dropped file, or what
    /// the clipboard holds.
    /// </summary>
    public class CaptureApplScreen : CaptureDocument
    {
        [DllImport("user32.dll")]
        private static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

        public CaptureApplScreen(IntPtr handle)
        {
            ApplicationHandle = handle;
            _windowHandle = (int)handle;
            _title = ShellAppsMonitor.GetWindowTitle(handle);
        }

        /// <summary>Saves by capture type; the text captures as every document does. Returns the saved file's name.</summary>
        public override String SaveDocument()
        {
            switch (_captureType)
            {
                case Global.SaveTypes.CAPTURE_WINDOW:
                    SaveAppFile();
                    break;
                case Global.SaveTypes.SAVE_DRAGDROP_PICTURE:
                case Global.SaveTypes.SAVE_DRAGDROP_DOCUMENT:
                case Global.SaveTypes.CAPTURE_VIDEO:
                    SaveDragDrop();
                    break;
                default:
                    return base.SaveDocument();
            }
            return SaveFile;
        }

        /// <summary>The window's picture, drawn by the window itself (PrintWindow), as a PNG.</summary>
        public override void SaveAppFile()
        {
            Rectangle bounds = CollectSearch.NativeMethods.GetWindowRect(ApplicationHandle);
            using (Bitmap window = new Bitmap(bounds.Width, bounds.Height))
            {
                using (Graphics g = Graphics.FromImage(window))
                {
                    IntPtr hdc = g.GetHdc();
                    PrintWindow(ApplicationHandle, hdc, 0);
                    g.ReleaseHdc(hdc);
                }
                SaveFile = GetSaveFileName(".png");
                window.Save(SavePath + SaveFile, ImageFormat.Png);
            }
            // Marks a window picture, which the picture view shows at its actual size.
            _link = ToString();
        }

        /// <summary>A copy of the dropped file.</summary>
        public override void SaveDragDrop()
        {
            SaveFile = GetSaveFileName(Path.GetExtension(DropFileString));
            File.Copy(DropFileString, SavePath + SaveFile, true);
            _title = Path.GetFileName(DropFileString);
            _link = DropFileString;
        }

        /// <summary>The name chosen for Save To Folder, else a new name with extension.</summary>
        private string GetSaveFileName(string extension)
        {
            return SaveMode == Global.SaveMode.SAVE_FOLDER ? SaveFile : DateTime.Now.GetHashCode() + extension;
        }

        /// <summary>The picture on the clipboard (CopiedImage) as a PNG; without one, the copied picture file.</summary>
        public override String SaveClipboardPicture()
        {
            if (CopiedImage == null)
            {
                return base.SaveClipboardPicture();
            }
            SaveFile = GetSaveFileName(".png");
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(CopiedImage));
            using (FileStream stream = File.Create(SavePath + SaveFile))
            {
                encoder.Save(stream);
            }
            _title = "Copied Picture";
            _link = "From clipboard";
            _source = "Desktop Application";
            return SaveFile;
        }
    }
}
