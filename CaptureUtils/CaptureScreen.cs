using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace CaptureUtils
{
    /// <summary>
    /// A capture of the screen. For the Clip button CapturManager lets the user frame a part of it
    /// (CaptuerScreenWindow) and saves that part itself (SaveClipScreen); SaveAppFile saves the whole screen.
    /// </summary>
    public class CaptureScreen : CaptureDocument
    {
        public override void SaveAppFile()
        {
            Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            using (Bitmap screen = new Bitmap(bounds.Width, bounds.Height))
            {
                using (Graphics g = Graphics.FromImage(screen))
                {
                    g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size, CopyPixelOperation.SourceCopy);
                }
                SaveFile = SaveMode == Utilities.Global.Global.SaveMode.SAVE_FOLDER ? SaveFile : DateTime.Now.GetHashCode() + ".png";
                screen.Save(SavePath + SaveFile, ImageFormat.Png);
            }
        }

        public override void SaveDragDrop()
        {
            SaveAppFile();
        }
    }
}
