/*
 * Saves what an Internet Explorer page offers: its markup, a full-length picture of it, a dropped
 * picture or a link. The constructor sets the page's address, title, source and hash-based file
 * names, and SaveDocument then picks a path by _captureType, downloading the markup first when a
 * page save has none. A dropped picture is first made a local file, either the dropped file itself
 * or a download of the img source named in the dropped markup, and is then copied under
 * SaveImageFile. Page pictures come from the WebsitesScreenshot library at 1024 pixels wide, and
 * resizeImage makes their 142x80 thumbnails.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;
using System.Text;
using System.Text.RegularExpressions;
using Utilities.Global;

namespace CaptureUtils
{
    /// <summary>
    /// Captures a page shown in Internet Explorer: the page with its resources, its picture, a picture dropped
    /// from it or its link. The Chrome, Firefox and Opera captures build on it.
    /// </summary>
    public class CaptureIEDocument : CaptureBrowserDocument
    {
        protected int startIndex;
        protected int endIndex;
        protected string htmlHeader;

        #region DLLImport
        /// <summary>
        /// Win32 clipboard calls, plus the global-memory calls that read a clipboard handle:
        /// GlobalLock gives a pointer to its bytes, GlobalSize gives their count, and GlobalUnlock
        /// releases them.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        public static extern bool EmptyClipboard();

        [DllImport("user32.dll")]
        public static extern bool CloseClipboard();

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern uint RegisterClipboardFormatA(string lpszFormat);

        [DllImport("user32.dll")]
        public static extern bool IsClipboardFormatAvailable(uint format);

        [DllImport("user32.dll")]
        public static extern IntPtr GetClipboardData(uint uFormat);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        public static extern uint GlobalSize(IntPtr hMem);

        [DllImport("kernel32.dll")]
        public static extern bool GlobalUnlock(IntPtr hMem);
        #endregion

        public CaptureIEDocument()
        {
        }

        public CaptureIEDocument(IntPtr pHandl, string loUrl, string loName)
        {
            WinHandl = pHandl;
            LocationUrl = loUrl;
            LocationName = loName;
            Title = loName;
            Link = loUrl;
            if (!string.IsNullOrEmpty(loUrl))
            {
                // Authority is the host plus any non-default port. new Uri throws when loUrl isn't
                // an absolute address.
                DomainName1 = new Uri(loUrl).Authority;
                Source = DomainName1;
            }
            // Both names hash the address together with the current time, so capturing the same
            // page again gives a new name. SaveImageFile has no extension; the picture paths add
            // one.
            SaveFile = (loUrl + DateTime.Now).GetHashCode() + ".htm";
            SaveImageFile = (loUrl + DateTime.Now).GetHashCode().ToString();
            SaveImage = true;
        }

        /// <summary>
        /// Saves by capture type: the page or its picture through SaveAppFile, dropped markup through SaveDragDrop,
        /// a dropped picture as a file of its own, a link through SaveWebPageLink; the rest as every document does.
        /// Returns the saved file's name.
        /// </summary>
        public override String SaveDocument()
        {
            switch (_captureType)
            {
                case Global.SaveTypes.SAVE_WEBPAGE_AS_HTML:
                case Global.SaveTypes.SAVE_WEBPAGE_AS_IMAGE:
                    // A page save needs markup. It is downloaded only when nothing was dropped and
                    // the address is known; otherwise the dropped markup is used as it is.
                    if (DropHtmlString == null && LocationUrl != null)
                    {
                        DropHtmlString = new FileDownloader().DownloadPage(LocationUrl);
                    }
                    SaveAppFile();
                    break;
                case Global.SaveTypes.SAVE_EMAIL_AS_HTML:
                case Global.SaveTypes.SAVE_DRAGDROP_EMAIL:
                    // Mail content goes down SaveDragDrop's markup path rather than the picture
                    // copy.
                    DragdropType = "text";
                    SaveDragDrop();
                    break;
                case Global.SaveTypes.SAVE_DRAGDROP_PICTURE:
                    // With Save To Folder, the chosen name is kept without its extension;
                    // otherwise a hash of the drop and the time names the picture. It must be set
                    // before SaveDragDrop, which builds its target name from it.
                    SaveImageFile = SaveMode == Global.SaveMode.SAVE_FOLDER ? Path.GetFileNameWithoutExtension(SaveFile) : (DropFileString + DropHtmlString + DateTime.Now).GetHashCode().ToString();
                    DragdropType = "image";
                    SetDragDropFile(GetDropPicture());
                    SaveDragDrop();
                    // The returned name matches the file SaveDragDrop wrote: for example,
                    // SaveImageFile 12345 and a dropped photo.JPG give 12345.jpg.
                    SaveFile = SaveImageFile + Path.GetExtension(_dragdropFileName).ToLower();
                    break;
                case Global.SaveTypes.SAVE_WEBPAGE_LINK:
                case Global.SaveTypes.SAVE_DRAGDROP_LINK:
                case Global.SaveTypes.SAVE_TEXT_LINK:
                    SaveWebPageLink();
                    break;
                default:
                    return base.SaveDocument();
            }
            return SaveFile;
        }

        public override void SaveAppFile()
        {
            if (CaptureType == Global.SaveTypes.SAVE_WEBPAGE_AS_IMAGE)
            {
                SaveWebPageImage();
            }
            else
            {
                base.SaveAppFile();
            }
        }

        /// <summary>
        /// "image" copies the dropped picture file beside the other pictures; otherwise the dropped markup is saved as a page.
        /// </summary>
        public override void SaveDragDrop()
        {
            if (DragdropType == "image")
            {
                // Overwrites any file of that name in SavePath and lowercases the dropped file's
                // extension.
                File.Copy(_dragdropFileName, SavePath + SaveImageFile + Path.GetExtension(_dragdropFileName).ToLower(), true);
            }
            else
            {
                base.SaveDragDrop();
            }
        }

        /// <summary>
        /// A local file of the dropped picture: the dropped file, else a download of the picture the dropped markup
        /// or text names.
        /// </summary>
        private string GetDropPicture()
        {
            string picture = DropFileString;
            // A dropped file that exists is used where it is, with no download.
            if (picture != null && File.Exists(picture))
            {
                return picture;
            }
            // Takes the src of the first img tag, quoted or not. The ?? keeps Regex.Match from
            // receiving null markup.
            Match image = Regex.Match(DropHtmlString ?? "", "<img[^>]+src\\s*=\\s*[\"']?([^\"' >]+)", RegexOptions.IgnoreCase);
            // When there is no img, the dropped link is taken as the picture's address, or failing
            // that the dropped text. HtmlDecode turns entities such as &amp; back into characters.
            picture = WebUtility.HtmlDecode(image.Success ? image.Groups[1].Value : (picture ?? DropHtmlString).Trim());
            if (LocationUrl != null)
            {
                // A relative source is resolved against the page: src img/p.jpg on a page in
                // folder a becomes a/img/p.jpg on the page's host. An absolute src is left
                // unchanged.
                picture = new Uri(new Uri(LocationUrl), picture).AbsoluteUri;
            }
            // The temp file keeps the extension of the address's path, and SaveDocument passes
            // that extension on to the saved name.
            string tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + Path.GetExtension(new Uri(picture).AbsolutePath));
            new FileDownloader().Download(picture, tempFile);
            return tempFile;
        }

        /// <summary>The page's picture as a PNG, with a thumbnail of its top.</summary>
        private void SaveWebPageImage()
        {
            // Whatever extension SaveFile had (.htm from the constructor) becomes .png.
            SaveFile = Path.GetFileNameWithoutExtension(SaveFile) + ".png";
            WebsitesScreenshot.WebsitesScreenshot screenshot = new WebsitesScreenshot.WebsitesScreenshot("YOUR-WEBSITESSCREENSHOT-LICENSE-KEY");
            try
            {
                screenshot.BrowserWidth = 1024;
                // A failed capture throws, so neither the picture nor the thumbnail is written;
                // finally still disposes the capturer.
                if (screenshot.CaptureWebpage(LocationUrl) != WebsitesScreenshot.WebsitesScreenshot.Result.Success)
                {
                    throw new ApplicationException("Failed to capture the web page image.");
                }
                screenshot.ImageFormat = WebsitesScreenshot.WebsitesScreenshot.ImageFormats.PNG;
                screenshot.SaveImage(SavePath + SaveFile);
                // The thumbnail shows only the top of the page, at most 768 pixels high at full
                // width, scaled to fit 142x80. Its name appends _smallnals.png to the whole file
                // name, giving 123.png_smallnals.png.
                using (Bitmap page = screenshot.GetImage())
                using (Bitmap top = page.Clone(new Rectangle(0, 0, page.Width, Math.Min(page.Height, 768)), page.PixelFormat))
                using (Image thumbnail = resizeImage(top, new Size(142, 80)))
                {
                    thumbnail.Save(SavePath + SaveFile + "_smallnals.png");
                }
            }
            finally
            {
                screenshot.Dispose();
            }
        }

        /// <summary>A 142x80 picture of the page (the live page when its address is known) into thumbnailFile.</summary>
        public void SaveWebThumbnail(string pagePath, string thumbnailFile)
        {
            WebsitesScreenshot.WebsitesScreenshot screenshot = new WebsitesScreenshot.WebsitesScreenshot("YOUR-WEBSITESSCREENSHOT-LICENSE-KEY");
            try
            {
                screenshot.BrowserWidth = 1024;
                screenshot.BrowserHeight = 768;
                // The live address is used ahead of pagePath. A failed capture writes no file, and
                // exceptions are logged rather than thrown.
                if (screenshot.CaptureWebpage(LocationUrl ?? pagePath) == WebsitesScreenshot.WebsitesScreenshot.Result.Success)
                {
                    using (Image thumbnail = resizeImage(screenshot.GetImage(), new Size(142, 80)))
                    {
                        thumbnail.Save(thumbnailFile, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
            }
            finally
            {
                screenshot.Dispose();
            }
        }

        public static Image resizeImage(Image imgToResize, Size size)
        {
            // Both sides use one scale, which keeps the aspect ratio, and the smaller ratio makes
            // the result fit inside size. For example, 1024x768 scales by 80/768 to about 106x80;
            // the int casts truncate.
            float percent = Math.Min((float)size.Width / imgToResize.Width, (float)size.Height / imgToResize.Height);
            int destWidth = (int)(imgToResize.Width * percent);
            int destHeight = (int)(imgToResize.Height * percent);

            // The caller owns the returned bitmap; the source image is left unchanged.
            Bitmap resized = new Bitmap(destWidth, destHeight);
            using (Graphics g = Graphics.FromImage(resized))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            }
            return resized;
        }

        /// <summary>Removes every tagName element, from its start tag through its end tag.</summary>
        public void removeHtmlTag(string tagName, ref string html)
        {
            if (html == null)
            {
                return;
            }
            string startTag = "<" + tagName;
            string endTag = "</" + tagName + ">";
            // Matching ignores case, so <SCRIPT and <script both count.
            int startTagIndex = html.IndexOf(startTag, StringComparison.OrdinalIgnoreCase);
            while (startTagIndex != -1)
            {
                // An element ends at the first end tag after its start, so a nested element of the
                // same name ends the removal early.
                int endTagIndex = html.IndexOf(endTag, startTagIndex, StringComparison.OrdinalIgnoreCase);
                if (endTagIndex == -1)
                {
                    // A start tag with no end tag after it ends the loop, leaving that tag and
                    // everything after it unchanged.
                    return;
                }
                html = html.Remove(startTagIndex, endTagIndex - startTagIndex + endTag.Length);
                // The search restarts from the beginning because each removal shifts all later
                // indexes.
                startTagIndex = html.IndexOf(startTag, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>IE's document serialiser (IPersistStreamInit), through which a live page gives its markup.</summary>
        [ComImport]
        [Guid("7FD52380-4E07-101B-AE2D-08002B2EB0B8")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IPersistStreamInit
        {
            /// <summary>
            /// Members must keep the interface's vtable order, which a COM import requires.
            /// </summary>
            void GetClassID(out Guid pClassID);
            /// <summary>
            /// PreserveSig makes the int the HRESULT itself, so S_OK (0, changed) and S_FALSE (1,
            /// unchanged) can be told apart.
            /// </summary>
            [PreserveSig]
            int IsDirty();
            void Load(IStream pstm);
            void Save(IStream pstm, int fClearDirty);
            void GetSizeMax(out long pcbSize);
            void InitNew();
        }

        /// <summary>A COM IStream over a .NET stream, for IPersistStreamInit.Save.</summary>
        public class ComStream : IStream
        {
            /// <summary>
            /// ComStream wraps this stream but never disposes it.
            /// </summary>
            private Stream _stream;

            public ComStream(Stream stream)
            {
                _stream = stream;
            }

            public void Read(byte[] pv, int cb, IntPtr pcbRead)
            {
                // A read may return fewer than cb bytes; the actual count goes back through
                // pcbRead when a pointer was passed.
                int read = _stream.Read(pv, 0, cb);
                if (pcbRead != IntPtr.Zero)
                {
                    Marshal.WriteInt32(pcbRead, read);
                }
            }

            public void Write(byte[] pv, int cb, IntPtr pcbWritten)
            {
                _stream.Write(pv, 0, cb);
                if (pcbWritten != IntPtr.Zero)
                {
                    Marshal.WriteInt32(pcbWritten, cb);
                }
            }

            public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
            {
                // STREAM_SEEK_SET, CUR and END are 0, 1 and 2, the same values as SeekOrigin's
                // Begin, Current and End, so the cast maps them directly.
                long position = _stream.Seek(dlibMove, (SeekOrigin)dwOrigin);
                if (plibNewPosition != IntPtr.Zero)
                {
                    Marshal.WriteInt64(plibNewPosition, position);
                }
            }

            public void SetSize(long libNewSize)
            {
                _stream.SetLength(libNewSize);
            }

            public void Stat(out STATSTG pstatstg, int grfStatFlag)
            {
                pstatstg = new STATSTG();
                // 2 is STGTY_STREAM. Only the size is filled in, and grfStatFlag is ignored.
                pstatstg.type = 2;
                pstatstg.cbSize = _stream.Length;
            }

            public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten)
            {
                // These unsupported members throw, and COM interop hands the caller a failing
                // HRESULT.
                throw new NotSupportedException();
            }

            public void Commit(int grfCommitFlags)
            {
                _stream.Flush();
            }

            public void Revert()
            {
                throw new NotSupportedException();
            }

            public void LockRegion(long libOffset, long cb, int dwLockType)
            {
                throw new NotSupportedException();
            }

            public void UnlockRegion(long libOffset, long cb, int dwLockType)
            {
                throw new NotSupportedException();
            }

            public void Clone(out IStream ppstm)
            {
                throw new NotSupportedException();
            }
        }
    }
}
