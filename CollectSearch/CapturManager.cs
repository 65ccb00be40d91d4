/*
 * Captures content into the open project from the active application, a selected screen region,
 * dragged-in data or the clipboard, and writes a record for each capture. One shared instance
 * keeps the dropped link, HTML, text, file and image state that the UI sets before a capture
 * starts. SaveOperationForeground and SaveOperationBackground begin the same way: check the free
 * record limit, read the save mode from the toolbar, get a capture document from the shell
 * monitor, match it to the capture type, then resolve a destination tab or file in SetTargetPath.
 * The foreground path saves on the calling thread and goes straight to thumbnail creation and
 * PostSyncCaptureProcess. The background path saves on a worker and finishes in CaptureCompleted,
 * which makes the thumbnail for its document type before the same record step. Static fields hold
 * a two-minute timeout timer and a progress window that every capture shares.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using System.ComponentModel;
using System.Configuration;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Input;
using System.Diagnostics;
using CaptureUtils;
using Utilities.Global;
using CollectSearch.GUI;
using DataLayer;
using Utilities;
using UIControls;
using System.Drawing.Drawing2D;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.ViewModels;
using CollectSearch.GUI.Views;
using CollectSearch.Common;
using CapturManagerRes = CollectSearch.GUI.LocalResources.CaptureManagerRes;
using CaptureTypes = Utilities.Global.Global.SaveTypes;
using WebsitesScreenshot;


namespace CollectSearch
{
    /// <summary>
    /// Singleton that holds the state of one capture at a time in instance fields. Starting a new
    /// capture overwrites the document, type, mode and file of the previous one.
    /// </summary>
    public class CapturManager
    {
        /// <summary>
        /// Document for the capture in progress. GetActiveDocument sets it in both save operations,
        /// and the thumbnail, completion and record steps read it afterwards.
        /// </summary>
        private CaptureDocument _captureDoc;
        private int MAX_USER_WAIT_SAVE_PAGE_TIME = 120;
        /// <summary>
        /// Static two-minute timeout timer. A null value means no timeout is armed, and the
        /// parameterless StartCaptureTimer uses this to ignore repeated starts.
        /// </summary>
        private static DispatcherTimer _captureTimer = null;
        public static Thread SaveDocumentThread = null;

        /// <summary>
        /// Copied from the application property "SelectSaveMode" by SetGlobalSaveMode. It decides
        /// whether SetTargetPath shows the project dialog, uses the selected tab, or asks for an
        /// external file, and whether a record is written at all.
        /// </summary>
        private Global.SaveMode _saveMode;
        /// <summary>
        /// While this is non-null, both StartCaptureTimer overloads show a wait message instead of
        /// opening the progress window.
        /// </summary>
        public static Thread CaptureThread = null;
        private static DispatcherTimer CaptureTimeOut = new DispatcherTimer();

        /// <summary>
        /// Set by HandleSaveCompletEvent and cleared again by UpdateMyUI after the UI has been
        /// refreshed for a new record.
        /// </summary>
        private bool _downloadDone;
        private int _tickCount;
        /// <summary>
        /// Holds the last type value passed to HandleSaveCompletEvent.
        /// </summary>
        private int _webCaptureType = 1;
        /// <summary>
        /// Shared shell monitor. The constructor's timer polls it for the active window, and
        /// GetActiveDocument asks it for the capture document.
        /// </summary>
        private ShellAppsMonitor _myShellAppsMonitor;
        private DispatcherTimer _shellMonitorTimer = new DispatcherTimer();
        /// <summary>
        /// Capture type of the current operation. GetDocTypeString and GetActiveDocument read this
        /// field, not their own parameters, so it must be set before either is called.
        /// </summary>
        private CaptureTypes _captureType;
        /// <summary>
        /// Result of the document's save method. SaveThumbnals treats it as a name relative to
        /// _captureDoc.SavePath. A null value makes CaptureCompleted show the failure message and
        /// makes SaveDocumentForeground skip the thumbnail and record steps.
        /// </summary>
        private string _saveFile;
        private string _projectPath;
        private string _linkPageFile;
        private int _newInterval = 1;
        private string _dropLink;
        private string _dropHtml;
        private MemoryStream _dropStream;
        private BitmapSource _copiedImage;
        private Bitmap _capturedMemoryImage;

        private string _dropText;
        private string _dropFile;

        /// <summary>
        /// Read from the save-as dialog. PostSaveCapture uses it to decide whether to load the
        /// destination project and switch to the new record.
        /// </summary>
        private bool _isOpenAfterSave;
        /// <summary>
        /// Tab that receives the new record. SetTargetPath sets it from the dialog's choice in
        /// save-as mode, or from Globals.SelectTab in save mode. PostSaveCapture also uses it to
        /// compute the record's display index.
        /// </summary>
        private Tab _destinTab;

        private string _targetTabName;
        /// <summary>
        /// Path chosen in SaveExternal for folder mode. SetTargetPath passes it to the document's
        /// SetSaveToProject overload.
        /// </summary>
        private string _targetFileName;

        /// <summary>
        /// Handle of the floating toolbar window, captured in SetGlobalSaveMode and passed to the
        /// shell monitor when the active document is looked up.
        /// </summary>
        IntPtr _mainWindowPtr;
        /// <summary>
        /// Page capturer used only by the two-argument SaveWebThumbnail. That method sets its
        /// browser size before each capture and disposes it at the end.
        /// </summary>
        private WebsitesScreenshot.WebsitesScreenshot __CaptureWebpageAsync = new WebsitesScreenshot.WebsitesScreenshot("YOUR-WEBSITESSCREENSHOT-LICENSE-KEY");

        private static CapturManager Instance = null;
        /// <summary>
        /// Worker for the current background save. The timeout handlers cancel its processes, and
        /// the progress window is bound to it.
        /// </summary>
        private static MyBackgroundWorker _worker;
        /// <summary>
        /// Progress window shown while a timed capture runs. Its presence decides how the private
        /// StartCaptureTimer overload treats a new worker.
        /// </summary>
        private static Progressbar _winProgbar;

        public string SaveFile
        {
            get { return _saveFile; }
            set { _saveFile = value; }
        }

        public string DropLink
        {
            get
            {
                return _dropLink;
            }
            set
            {
                _dropLink = value;
            }
        }

        /// <summary>
        /// Assigning non-null HTML also runs ExtractLink. That can replace the stored HTML with the
        /// part that starts at the document marker, and can fill or clear DropLink from a SourceURL
        /// header line.
        /// </summary>
        public string DropHtml
        {
            get
            {
                return _dropHtml;
            }
            set
            {
                _dropHtml = value; 
                if (value != null)
                {
                    ExtractLink(value);
                }
            }
        }

        public MemoryStream DropStream
        {
            get
            {
                return _dropStream;
            }
            set
            {
                _dropStream = value;
            }
        }

        public BitmapSource CopiedImage
        {
            get
            {
                return _copiedImage;
            }
            set
            {
                _copiedImage = value;
            }
        }

        public Bitmap CapturedMemoryImage
        {
            get
            {
                return _capturedMemoryImage;
            }
            set
            {
                _capturedMemoryImage = value;
            }
        }

        /// <summary>
        /// Clears the drop strings, the saved file name and both images. Setting DropHtml to null
        /// does not run ExtractLink.
        /// </summary>
        public void ResetManager()
        {
            this.DropHtml = null;
            this.DropLink = null;
            this.DropText = null;
            this.DropFile = null;
            this.SaveFile = null;
            this.CopiedImage = null;
            this.CapturedMemoryImage = null;

        }

        /// <summary>
        /// Works on clipboard-style HTML that has header lines before the markup. It returns false
        /// and leaves the HTML unchanged when no doctype or html tag is found, ignoring case. It
        /// also returns false, after clearing DropLink, when the text after "SourceURL:" does not
        /// start with "http" in any letter case.
        /// </summary>
        private bool ExtractLink(string html)
        {
            int htmlFoundStof = html.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
            if (htmlFoundStof == -1)
            {
                htmlFoundStof = html.IndexOf("<!doctype", StringComparison.OrdinalIgnoreCase);
                if (htmlFoundStof == -1)
                {
                    htmlFoundStof = html.IndexOf("<html>", StringComparison.OrdinalIgnoreCase);
                    if (htmlFoundStof == -1)
                    {

                        htmlFoundStof = html.IndexOf("<HTML>", StringComparison.OrdinalIgnoreCase);
                        if (htmlFoundStof == -1)
                        {
                            return false;
                        }
                    }
                }
            }

            // Writes the field directly so that the DropHtml setter does not run ExtractLink a
            // second time on the trimmed markup.
            _dropHtml = html.Substring(htmlFoundStof);
            // The header part stops one character before the marker, which removes the line feed
            // of a CRLF pair. For a header ending "SourceURL:" followed by an http address, CR, LF
            // and then "<html>", this leaves the address with a trailing CR, which is removed
            // below.
            string sourceUrl = html.Substring(0, htmlFoundStof - 1);
            int urlStartPos = sourceUrl.IndexOf("SourceURL:", StringComparison.OrdinalIgnoreCase) + "SourceURL:".Length;
            if (urlStartPos != -1)
            {
                // Takes everything from just after "SourceURL:" to the end of the header part, so
                // the link is correct only when SourceURL is the last header line.
                this.DropLink = sourceUrl.Substring(urlStartPos);
                // Comparing in lower case accepts both http and https addresses, in any letter
                // case.
                if (!DropLink.ToLower().StartsWith("http"))
                {
                    this.DropLink = null;
                    return false;
                }

                if (this.DropLink.EndsWith("\r"))
                {
                    this.DropLink = this.DropLink.Substring(0, this.DropLink.Length - 1);
                }
               
            }

            return true;
        }

        public string DropText
        {
            get { return _dropText; }
            set { _dropText = value; }
        }

        public string DropFile
        {
            get { return _dropFile; }
            set { _dropFile = value; }
        }

        public string ProjectPath
        {
            get { return _projectPath; }
            set { _projectPath = value; }
        }

        /// <summary>
        /// Returns the one shared instance. The first call creates it, which also starts the shell
        /// polling timer.
        /// </summary>
        public static CapturManager CreateCaptureManager()
        {
            if (Instance == null)
            {
                Instance = new CapturManager();

                return Instance;
            }
            else
            {
                return Instance;
            }
        }

        public class CapturException : ApplicationException
        {
            public CapturException(string message)
                : base(message)
            {
            }
        }
        /// <summary>
        /// Starts polling the shell monitor every 500 ms through GetActiveWindow. Nothing in this
        /// class stops the timer, so polling runs for the life of the instance.
        /// </summary>
        private CapturManager()
        {
            _myShellAppsMonitor = ShellAppsMonitor.getInstance();
            _shellMonitorTimer.Interval = TimeSpan.FromMilliseconds(500);
            _shellMonitorTimer.Tick += new EventHandler(ShellMonitorTimer_Tick);
            _shellMonitorTimer.Start();
        }

        /// <summary>
        /// Clears only the four drop strings. The saved file name, images and DropStream keep their
        /// values.
        /// </summary>
        public void Reset()
        {
            _dropLink = null;
            _dropHtml = null;
            _dropText = null;
            _dropFile = null;
        }

        /// <summary>
        /// Stores the path that Globals.GetProjectPath gives for the given project.
        /// SetCurrentProjectPath does the same for Globals.OpenProject.
        /// </summary>
        public void SetCurrentProject(Project project)
        {
            _projectPath = Globals.GetProjectPath(project);
        }

        public void SetCurrentProjectPath()
        {
            ProjectPath = Globals.GetProjectPath(Globals.OpenProject);
        }

        /// <summary>
        /// Records that a save finished and which kind it was. UpdateMyUI clears the flag again.
        /// </summary>
        private void HandleSaveCompletEvent(int type)
        {
            _downloadDone = true;
            _webCaptureType = type;
        }

        private void ShellMonitorTimer_Tick(object sender, EventArgs e)
        {
            _myShellAppsMonitor.GetActiveWindow();
            
        }

        /// <summary>
        /// Saves a selected screen region as a PNG in the document's save path, then makes its
        /// thumbnail and record. A null image does nothing. In folder mode the document's chosen
        /// file name is used; otherwise the name is the current time's hash code plus ".png", for
        /// example "-1234567890.png".
        /// </summary>
        public void SaveClipScreen(Bitmap memoryImage)
        {
            if (memoryImage == null)
                return;
            SaveFile = _captureDoc.SavePath + (_saveMode == Global.SaveMode.SAVE_FOLDER ? _captureDoc.SaveFile : DateTime.Now.GetHashCode() + ".png");
            memoryImage.Save(SaveFile, System.Drawing.Imaging.ImageFormat.Png);
            // The bitmap is disposed here, so CapturedMemoryImage must not be used again after
            // this call.
            memoryImage.Dispose();

            // SaveFile changes here from the full path to the bare file name, because
            // SaveThumbnals joins _captureDoc.SavePath with _saveFile and would otherwise repeat
            // the folder.
            _captureDoc.SaveFile = System.IO.Path.GetFileName(SaveFile);
            _captureDoc.Title = CapturManagerRes.ScreenCaptureTitle;
            _captureDoc.Source = CapturManagerRes.ScreenCaptureSource;
            SaveFile = _captureDoc.SaveFile;

            //Save thumbnal
            SaveThumbnals();

            PostSyncCaptureProcess();
        }

        /// <summary>
        /// Writes the image to the given path and makes its thumbnail, but does not dispose the
        /// bitmap or write a record. It throws ApplicationException when either argument is null.
        /// _captureDoc must already be set, because SaveThumbnals builds its path from
        /// _captureDoc.SavePath.
        /// </summary>
        public void SaveClipScreen(string saveFile, Bitmap memoryImage)
        {
            if ((saveFile == null) || (memoryImage == null))
            {
                throw new ApplicationException("Operation Failed, please try it again!");
            }
            memoryImage.Save(saveFile, System.Drawing.Imaging.ImageFormat.Png);
            _saveFile = saveFile;
            SaveThumbnals();
        }

        /// <summary>
        /// Loads SavePath + _saveFile and writes a small PNG named after it with "_smallnals.png"
        /// appended, in the same folder. If the file cannot be loaded as an image (missing, or not
        /// a picture), it returns without any thumbnail or error.
        /// </summary>
        private void SaveThumbnals()
        {
            Image orgImage = null;
            Image thumbnail = null;

            try
            {
                orgImage = Image.FromFile(_captureDoc.SavePath + _saveFile);
            }
            catch (Exception)
            {
                return;
            }

            double imgH = orgImage.Height;
            double imgW = orgImage.Width;
            // Wide images get width 142: 1920x1080 gives a ratio of 0.5625 and a 142x79 thumbnail.
            // Others get height 80: 600x800 gives a ratio of 1.333 and a 60x80 thumbnail. A square
            // image takes the else branch and becomes 80x80.
            double ratio = imgH / imgW;

            int h = 0, w = 0;
            if (ratio < 1)
            {
                w = 142;
                h = (int)(142 * ratio);
            }
            else
            {
                w = (int)(80 / ratio);
                h = 80;
            }
            try
            {
                // GetThumbnailImage requires an abort callback and a zero pointer. Passing null
                // and a zero IntPtr satisfies that.
                thumbnail = orgImage.GetThumbnailImage(w, h, null, new System.IntPtr());

                thumbnail.Save(_captureDoc.SavePath + this._saveFile + "_smallnals.png");
            }
            finally
            {
                // Image.FromFile keeps the source file locked until the image is disposed, so
                // disposing it here releases the saved capture for later use.
                orgImage.Dispose();
                if (thumbnail != null)
                {
                    thumbnail.Dispose();
                }
            }
        }

        /// <summary>
        /// Refreshes views after a record is added. It flags the summary for rebuilding, asks the
        /// record's tab to reload its list (and its link list for "HyperLink" records), and asks
        /// the summary to switch to the new record. When the "OpenRecordAfterSave" property is
        /// true, it also restores and activates the main window; a missing property reads as null
        /// and leaves the window alone.
        /// </summary>
        public void UpdateMyUI(Record myRefInfo)
        {
            Globals.ReCreateSummary = true;
            if (myRefInfo.RecordType == "HyperLink")
            {
                ProjectBasedMessenger.NotifyColleagues("Tab item Refresh Link List", myRefInfo.Tab.TabID);
            }

            ProjectBasedMessenger.NotifyColleagues("Tab item Reload Record List", myRefInfo.Tab.TabID);

            ProjectBasedMessenger.NotifyColleagues("Summary Navigating make Tab Switch for New Record with ID", myRefInfo.RecordID);

            bool? openRecordAfterSave = (bool?)Application.Current.Properties["OpenRecordAfterSave"];
            if (openRecordAfterSave.HasValue)
            {
                if (openRecordAfterSave == true)
                {
                    MainViewWindow mainWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
                    if (mainWindow != null)
                    {
                        mainWindow.Activate();
                        mainWindow.WindowState = WindowState.Normal;
                    }
                }
            }

            _downloadDone = false;
        }

        /// <summary>
        /// Replaces the whole content of the rich text box with the file. Files ending in .xaml or
        /// .rtf, in any letter case, load in that format; any other extension loads as plain text.
        /// It throws ArgumentNullException for a null or empty name and FileNotFoundException for a
        /// missing file.
        /// </summary>
        private static void LoadFile(String filename, System.Windows.Controls.RichTextBox richTextBox)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException();
            }

            if (!System.IO.File.Exists(filename))
            {
                throw new System.IO.FileNotFoundException();
            }

            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(filename))
            {
                TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                string dataFormat = DataFormats.Text;
                string ext = System.IO.Path.GetExtension(filename);
                if (String.Compare(ext, ".xaml", true) == 0)
                    dataFormat = DataFormats.Xaml;
                else if (String.Compare(ext, ".rtf", true) == 0)
                    dataFormat = DataFormats.Rtf;

                range.Load(fileStream, dataFormat);
            }
        }

        #region DLLImport
        /// <summary>
        /// Win32 call that draws a window into a device context. SaveWindowThumbnail passes flags
        /// 0, which renders the whole window.
        /// </summary>
        [DllImport("user32.dll")]
        protected static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, UInt32 nFlags);
        #endregion


        /// <summary>
        /// Searches the installed GDI+ encoders in order for an exact MIME type match. It returns
        /// null when none matches.
        /// </summary>
        private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            System.Drawing.Imaging.ImageCodecInfo[] encoders;
            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// Makes a 142x80 PNG of a window even when it is covered. PrintWindow renders the window
        /// into a 32-bit bitmap the size of its rectangle. The image is copied 4 px left and 3 px
        /// up into a 16-bit bitmap, which trims the frame edges, and then scaled into 142x80
        /// without keeping the aspect ratio. Any exception is swallowed and no file is written.
        /// </summary>
        public void SaveWindowThumbnail(IntPtr handle, string fileName)
        {
            IntPtr hwnd = handle;
            int squeezeY = 0;
            int squeezeX = 0;

            int cutHeight = 3;
            int cutWidth = 4;
            squeezeY -= cutHeight;
            squeezeX -= cutWidth;
            Graphics screenGraphics = null;
            try
            {

                Rectangle screenSize = NativeMethods.GetWindowRect(handle);

                int wndWidth = screenSize.Width;
                int wndHeight = screenSize.Height;

                int fullWidth = screenSize.Size.Width;
                int fullHeight = screenSize.Size.Height;

                Bitmap printscreen = new Bitmap(wndWidth, wndHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                // For an 800x600 window this bitmap is 796x594: 4 px narrower, and 3 px shorter
                // twice over.
                Bitmap compressedImage = new Bitmap(fullWidth + squeezeX, fullHeight + squeezeY - cutHeight, System.Drawing.Imaging.PixelFormat.Format16bppRgb555);

                Graphics compressedGraphics = Graphics.FromImage(compressedImage);

                screenGraphics = Graphics.FromImage(printscreen);


                IntPtr dc1 = screenGraphics.GetHdc();
                PrintWindow(hwnd, dc1, 0);
                screenGraphics.ReleaseHdc(dc1);
                screenGraphics.Flush();


                Image tempImage = Image.FromHbitmap(printscreen.GetHbitmap());


                int offsetX = 0;
                int offsetY = 0;

                compressedGraphics.DrawImage(tempImage, offsetX + squeezeX, offsetY + squeezeY);


                double resizeRatio = 1;
                // resizeRatio is 1, so the source rectangle for the 800x600 example is 796x597,
                // which is drawn into 142x80.
                int scaledWidth = (int)((fullWidth + squeezeX) * resizeRatio);
                int scaledHeigh = (int)((fullHeight + squeezeY) * resizeRatio);

                Bitmap bitmap = new Bitmap(142, 80, System.Drawing.Imaging.PixelFormat.Format16bppRgb555);

                Graphics gh = Graphics.FromImage(bitmap);
                gh.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gh.DrawImage(compressedImage, new System.Drawing.Rectangle(0, 0, 142, 80), new System.Drawing.Rectangle(0, 0, scaledWidth, scaledHeigh), GraphicsUnit.Pixel);

                // Create an Encoder object
                System.Drawing.Imaging.EncoderParameters _encoderParameters =
                   new System.Drawing.Imaging.EncoderParameters(1);

                long http_Png_Quality = 100L;

                _encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter
                    (System.Drawing.Imaging.Encoder.Quality, http_Png_Quality);

                // The PNG encoder is looked up by MIME type so that Save can take the quality
                // parameter set above.
                System.Drawing.Imaging.ImageCodecInfo imageEncoder = GetEncoderInfo("image/png");

                bitmap.Save(fileName, imageEncoder, _encoderParameters);

                screenGraphics.Dispose();

                compressedGraphics.Dispose();
                gh.Dispose();
                printscreen.Dispose();
                compressedImage.Dispose();
                bitmap.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Scales by the smaller of the two ratios, so the result fits inside the given size and
        /// keeps its aspect ratio. For example, 1024x768 into 142x80 gives ratios of 0.139 and
        /// 0.104, so 0.104 is used and the result is 106x80. The caller owns the returned bitmap,
        /// and the source image is not disposed.
        /// </summary>
        public static Image resizeImage(Image imgToResize, System.Drawing.Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;

            float percent = 0;
            float percentW = 0;
            float percentH = 0;

            percentW = ((float)size.Width / (float)sourceWidth);
            percentH = ((float)size.Height / (float)sourceHeight);

            if (percentH < percentW)
            {
                percent = percentH;
            }
            else
            {
                percent = percentW;
            }

            int destWidth = (int)(sourceWidth * percent);
            int destHeight = (int)(sourceHeight * percent);

            Bitmap resized = new Bitmap(destWidth, destHeight);
            Graphics g = Graphics.FromImage(resized);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();

            return resized;
        }

        /// <summary>
        /// Writes a thumbnail (at most 142x80) for a web capture and returns the capturer that
        /// produced it, or null when a new capture fails. For whole-page, page-URL and web-image
        /// captures, it first tries the shared Globals capturer if that capturer already holds a
        /// document. Otherwise it renders the URL in a new capturer. The thumbnail file is written
        /// only when saveImage is true.
        /// </summary>
        public WebsitesScreenshot.WebsitesScreenshot SaveWebThumbnail(string fileName, string webbrowserUrl, bool saveImage)
        {
            string physicalName = fileName;


            WebsitesScreenshot.WebsitesScreenshot webthumbnailer = null;

            if ((this._captureType == CaptureTypes.WEB_PAGE_COMPLETE_SAVE)
                || (this._captureType == CaptureTypes.WEBPAGE_URL_CAPTURE)
                || (this._captureType == CaptureTypes.WEB_IMAGE_CAPTURE)
                )
            {//web browser preview not available. use other open source

                // Reuses the page already held by the shared capturer, which avoids downloading it
                // again. The shared object itself is returned, so the caller must not dispose it.
                if ((Globals.WebsitesScreenshot != null) && (Globals.WebsitesScreenshot.GetHtmlDocument() != null))
                {
                    Bitmap memoryImage = Globals.WebsitesScreenshot.GetImage();
                    System.Drawing.Size thumbnailSize = new System.Drawing.Size(142, 80);
                    memoryImage = (Bitmap)resizeImage(memoryImage, thumbnailSize);
                    memoryImage.Save(physicalName);
                    memoryImage.Dispose();
                    webthumbnailer = Globals.WebsitesScreenshot;
                }
                else
                    webthumbnailer = null;
            }

            if (webthumbnailer == null)
            {
                // A fresh capture at 1024x768 with a 30-second limit, with scripts, ActiveX and
                // Java turned off.
                webthumbnailer = new WebsitesScreenshot.WebsitesScreenshot("YOUR-WEBSITESSCREENSHOT-LICENSE-KEY");
                webthumbnailer.TimeOutSeconds = 30;
                webthumbnailer.Force = true;
                webthumbnailer.BrowserHeight = 768;
                webthumbnailer.BrowserWidth = 1024;
                webthumbnailer.NoActiveX = true;
                webthumbnailer.NoJava = true;
                webthumbnailer.NoScripts = true;

                WebsitesScreenshot.WebsitesScreenshot.Result result = webthumbnailer.CaptureWebpage(webbrowserUrl);

                if (result == WebsitesScreenshot.WebsitesScreenshot.Result.Success)
                {
                    if (saveImage)
                    {
                        //save this page as thumbnail first
                        Bitmap memoryImage = null;
                        try
                        {
                            webthumbnailer.ImageFormat = WebsitesScreenshot.WebsitesScreenshot.ImageFormats.PNG;
                            memoryImage = webthumbnailer.GetImage();
                            string dirName = Path.GetDirectoryName(physicalName);
                            if (!Directory.Exists(dirName))
                            {
                                Directory.CreateDirectory(dirName);
                            }
                            System.Drawing.Size thumbnailSize = new System.Drawing.Size(142, 80);
                            memoryImage = (Bitmap)resizeImage(memoryImage, thumbnailSize);
                            // Errors while creating the folder or saving are swallowed, so a
                            // failed thumbnail still returns the capturer.
                            memoryImage.Save(physicalName);
                        }
                        catch (Exception)
                        {

                        }
                        finally
                        {
                            if (memoryImage != null)
                            {
                                memoryImage.Dispose();
                            }
                        }
                    }
                }
                else
                {
                    return null;
                }


                // Waits up to 500 ms (5 checks, 100 ms apart) for the file to appear before
                // returning.
                for (int i = 0; i < 5; i++)
                {
                    if (File.Exists(physicalName))
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }

            return webthumbnailer;
        }

        /// <summary>
        /// Renders the given address at 1365x768 and writes a thumbnail (at most 142x80) named
        /// fileName + "_smallnals.png", which is also stored on the document.
        /// SaveDocumentForeground passes the saved .htm path as both arguments, so the page is
        /// rendered from the local file. If the capture fails, no thumbnail is written, but
        /// ThumbnailFileName is still set.
        /// </summary>
        public void SaveWebThumbnail(string fileName, string url)
        {
            Application.Current.Properties["thumbnailDone"] = false;
            _captureDoc.ThumbnailFileName = fileName + "_smallnals.png";
            __CaptureWebpageAsync.BrowserHeight = 768;
            __CaptureWebpageAsync.BrowserWidth = 1365;
            WebsitesScreenshot.WebsitesScreenshot.Result result = __CaptureWebpageAsync.CaptureWebpage(url);

            if (result == WebsitesScreenshot.WebsitesScreenshot.Result.Success)
            {
                //save this page as thumbnail first
                __CaptureWebpageAsync.ImageFormat = WebsitesScreenshot.WebsitesScreenshot.ImageFormats.PNG;
                Bitmap memoryImage = __CaptureWebpageAsync.GetImage();
                System.Drawing.Size thumbnailSize = new System.Drawing.Size(142, 80);
                memoryImage = (Bitmap)resizeImage(memoryImage, thumbnailSize);

                string physicalName = _captureDoc.ThumbnailFileName;
                    
                memoryImage.Save(physicalName);
                // Waits up to one second (10 checks, 100 ms apart) for the thumbnail file before
                // releasing the image.
                for (int i = 0; i < 10; i++)
                {
                    if (File.Exists(physicalName))
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                memoryImage.Dispose();
            }
            
            __CaptureWebpageAsync.Dispose();
        }

        /// <summary>
        /// Takes the save mode from the toolbar's menu checks, with save-as first, then save, then
        /// save-to-folder. It also keeps the toolbar's window handle for the shell monitor. When
        /// there is no toolbar or no item is checked, the earlier property value is used, and the
        /// cast throws if that property was never set.
        /// </summary>
        private void SetGlobalSaveMode()
        {
            FloatingToolbar toolbox = Application.Current.Properties["WindowToolbar"] as FloatingToolbar;
            if (toolbox != null)
            {
                this._mainWindowPtr = new WindowInteropHelper(toolbox).Handle;

                if (toolbox.menuSaveAsMode.IsChecked)
                {
                    Application.Current.Properties["SelectSaveMode"] = Globals.SaveMode.SAVE_AS;
                }
                else if (toolbox.menuSaveMode.IsChecked)
                {
                    Application.Current.Properties["SelectSaveMode"] = Globals.SaveMode.SAVE;
                }
                else if (toolbox.menuSaveToFolderMode.IsChecked)
                {
                    Application.Current.Properties["SelectSaveMode"] = Globals.SaveMode.SAVE_FOLDER;
                }
            }

            _saveMode = (Global.SaveMode)Application.Current.Properties["SelectSaveMode"];
        }

        /// <summary>
        /// Shows a message for a capture type whose source could not be used. Types without a case
        /// here, such as NOTE or CLIP_FULLSCREEN, get the generic English text. WEB_PAGE_URL_SAVE
        /// shares the web-mail texts, and WEBPAGE_URL_CAPTURE shares the web-link texts.
        /// </summary>
        private void HandleErrorMsg(CaptureTypes captureType)
        {
            String myErrorMsg = "Failed to obtain source content. Please click on source application window to select it, then try it again.";
            String myErrorCaption = "Get Source Content Failed";
            switch (captureType)
            {
                case CaptureTypes.OUTLOOK_EMAIL_SAVE:
                    myErrorMsg = CapturManagerRes.ErrorMsgOutLook;
                    myErrorCaption = CapturManagerRes.ErrorTitleOutLook;
                    break;
                case CaptureTypes.WEB_EMAIL_CAPTURE:
                    myErrorMsg = CapturManagerRes.ErrorMsgWebEmail;
                    myErrorCaption = CapturManagerRes.ErrorTitleWebEmail;
                    break;
                case CaptureTypes.APP_SCREEN_CAPTURE:
                    myErrorMsg = CapturManagerRes.ErrorMsgAppScreenShot;
                    myErrorCaption = CapturManagerRes.ErrorTitleAppScreenShot;
                    break;
                case CaptureTypes.WEB_PAGE_COMPLETE_SAVE:
                    myErrorMsg = CapturManagerRes.ErrorMsgWebHtml;
                    myErrorCaption = CapturManagerRes.ErrorTitleWebHtml;
                    break;
                case CaptureTypes.OFFICEDOC_CAPTURE:
                    myErrorMsg = CapturManagerRes.ErrorMsgOfficeDoc;
                    myErrorCaption = CapturManagerRes.ErrorTitleOfficeDoc;
                    break;
                case CaptureTypes.WEB_IMAGE_CAPTURE:
                    myErrorMsg = CapturManagerRes.ErrorMsgWebImage;
                    myErrorCaption = CapturManagerRes.ErrorTitleWebImage;
                    break;
                case CaptureTypes.HYPERLINK_CAPTURE:
                    myErrorMsg = CapturManagerRes.ErrorMsgWebLink;
                    myErrorCaption = CapturManagerRes.ErrorTitleWebLink;
                    break;
                case CaptureTypes.WEB_PAGE_URL_SAVE:
                    myErrorMsg = CapturManagerRes.ErrorMsgWebEmail;
                    myErrorCaption = CapturManagerRes.ErrorTitleWebEmail;
                    break;
                case CaptureTypes.CLIP_AREA:
                    myErrorMsg = CapturManagerRes.ErrorMsgPicture;
                    myErrorCaption = CapturManagerRes.ErrorTitlePicture;
                    break;
                case CaptureTypes.WEB_TEXT_CAPTURE:
                    myErrorMsg = CapturManagerRes.ErrorMsgWebText;
                    myErrorCaption = CapturManagerRes.ErrorTitleWebText;
                    break;
                case CaptureTypes.DROP_PICTURE:
                    myErrorMsg = CapturManagerRes.ErrorMsgDragPicture;
                    myErrorCaption = CapturManagerRes.ErrorTitleDragPicture;
                    break;
                case CaptureTypes.DROP_LINK:
                    myErrorMsg = CapturManagerRes.ErrorMsgDragWebLink;
                    myErrorCaption = CapturManagerRes.ErrorTitleDragWebLink;
                    break;
                case CaptureTypes.DROP_HTML:
                    myErrorMsg = CapturManagerRes.ErrorMsgDragHtml;
                    myErrorCaption = CapturManagerRes.ErrorTitleDragHtml;
                    break;
                case CaptureTypes.CLIPBOARD_PICTURE:
                    myErrorMsg = CapturManagerRes.ErrorMsgClipBoardImage;
                    myErrorCaption = CapturManagerRes.ErrorTitleClipBoardImage;
                    break;
                case CaptureTypes.DROP_CITATION:
                    myErrorMsg = CapturManagerRes.ErrorMsgDragCitation;
                    myErrorCaption = CapturManagerRes.ErrorTitleDragCitation;
                    break;
                case CaptureTypes.WEBPAGE_URL_CAPTURE:
                    myErrorMsg = CapturManagerRes.ErrorMsgWebLink;
                    myErrorCaption = CapturManagerRes.ErrorTitleWebLink;
                    break;
                case CaptureTypes.DROP_MEDIA:
                    myErrorMsg = CapturManagerRes.ErrorMsgDropMedia;
                    myErrorCaption = CapturManagerRes.ErrorTitleDropMedia;
                    break;
                case CaptureTypes.CLIPBOARD_CITATION:
                    myErrorMsg = CapturManagerRes.ErrorMsgClipBoardCitation;
                    myErrorCaption = CapturManagerRes.ErrorTitleClipBoardCitation;
                    break;
                case CaptureTypes.DROP_FILE:
                    myErrorMsg = CapturManagerRes.ErrorMsgDropFile;
                    myErrorCaption = CapturManagerRes.ErrorTitleDropFile;
                    break;

                default:
                    break;
            }
            MessageWindow.ShowMessage(myErrorCaption, myErrorMsg, MessageBoxButton.OK, MessageBoxImage.Asterisk);
       
        }

        /// <summary>
        /// Runs a capture on the calling thread. The order is: license check, save mode, project
        /// path, active document, type check, copy of the drop strings, screen-region selection
        /// when needed, destination, and then the save itself. Any failed step returns early,
        /// either with an error message or silently when the user cancels a dialog.
        /// </summary>
        public void SaveOperationForeground(CaptureTypes arg)
        {
            if (CheckLicense() == false)
                return;

            _captureType = arg;
            Globals.ResetWebsitesScreenshot();

            SetGlobalSaveMode();
            SetCurrentProjectPath();

            _captureDoc = GetActiveDocument(_captureType);

            if ((_captureDoc == null) || (!ValidateSaveType(_captureType, _captureDoc)))
            {
                HandleErrorMsg(_captureType);
                return;
            }

            _captureDoc.CaptureType = _captureType;
            _captureDoc.SaveMode = this._saveMode;

            // Only non-empty drop strings are copied, so a document built by the shell monitor
            // keeps its own values when nothing was dropped.
            if (!string.IsNullOrEmpty(this.DropHtml))
            {
                _captureDoc.DropHtmlString = this.DropHtml;
            }

            if (!string.IsNullOrEmpty(this.DropText))
            {
                _captureDoc.DropTextString = this.DropText;
            }

            if (!string.IsNullOrEmpty(this.DropFile))
            {
                _captureDoc.DropFileString = this.DropFile;
            }

            // For a full-screen capture, the main window is minimized and the region window is
            // shown modally with this manager. This happens before SetTargetPath, so in save-as
            // mode the project dialog comes after the region has been chosen.
            if (_captureDoc is CaptureScreen)
            {
                MainViewWindow mainWin = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
                if (mainWin != null)
                {
                    mainWin.WindowState = WindowState.Minimized;
                }

                CaptuerScreenWindow captureWindow = new CaptuerScreenWindow(this);

                captureWindow.ShowDialog();
            }

            if (!SetTargetPath(_captureDoc, _captureType, _saveMode))
            {
                return;
            }


            SaveDocumentForeground();


        }

        /// <summary>
        /// Checks that the shell monitor returned the document subclass that the capture type
        /// needs. Some types accept any document, and any type not listed returns false.
        /// </summary>
        private bool ValidateSaveType(CaptureTypes captureType, CaptureDocument document)
        {
            bool ret = false;
            switch (captureType)
            {
                case CaptureTypes.OUTLOOK_EMAIL_SAVE:
                    if (document is CaptureOutLookDocument)

                        ret = true;
                    break;
                case CaptureTypes.WEB_EMAIL_CAPTURE:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.APP_SCREEN_CAPTURE:
                    if (document is CaptureApplScreen)
                        ret = true;
                    break;
                case CaptureTypes.CLIP_FULLSCREEN:
                    ret = true;
                    break;
                case CaptureTypes.NOTE:
                    ret = true;
                    break;
                case CaptureTypes.WEB_PAGE_COMPLETE_SAVE:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.OFFICEDOC_CAPTURE:
                    if (document is CaptureMSOfficeDocument)
                        ret = true;
                    break;
                case CaptureTypes.WEB_IMAGE_CAPTURE:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.HYPERLINK_CAPTURE:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.WEB_PAGE_URL_SAVE:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.CLIP_AREA:
                    ret = true;
                    break;
                case CaptureTypes.WEB_TEXT_CAPTURE:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.DROP_PICTURE:
                    ret = true;
                    break;
                case CaptureTypes.DROP_LINK:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.DROP_HTML:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.CLIPBOARD_PICTURE:
                    // Side effect: for clipboard pictures, the clipboard bitmap is read into
                    // _captureDoc. The check fails when the clipboard holds no bitmap. The callers
                    // pass _captureDoc as the document, so this is the same object.
                    _captureDoc.CopiedImage = System.Windows.Clipboard.GetDataObject().GetData(System.Windows.DataFormats.Bitmap) as System.Windows.Media.Imaging.BitmapSource;
                    if (_captureDoc.CopiedImage == null)
                        return false;
                    ret = true;
                    break;
                case CaptureTypes.DROP_CITATION:
                    ret = true;
                    break;
                case CaptureTypes.WEBPAGE_URL_CAPTURE:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.WEB_VIDEO_CATPURE:
                    if (document is CaptureBrowserDocument)
                        ret = true;
                    break;
                case CaptureTypes.DROP_PICTURE_MEMORY:
                    ret = true;
                    break;
                case CaptureTypes.DROP_MEMORY_FIRST:
                    ret = true;
                    break;
                case CaptureTypes.AUDIO_CLIP:
                    if (document is CaptureApplScreen)
                        ret = true;
                    break;
                case CaptureTypes.DROP_MEDIA:
                    if (document is CaptureApplScreen)
                        ret = true;
                    break;
                case CaptureTypes.CLIPBOARD_CITATION:
                    ret = true;
                    break;
                case CaptureTypes.DROP_FILE:
                    if (document is CaptureApplScreen)
                        ret = true;
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Blocks a new capture when the product is not activated and the selected tab already
        /// holds at least MAX_FREE_REC_NUM records from the app settings. For example, with a limit
        /// of 50, the 51st capture into a tab of 50 is refused. Answering Yes opens the upgrade
        /// page from WebSiteUrl in the shell; either answer returns false.
        /// </summary>
        private bool CheckLicense()
        {
            // Falls back to the open project's first tab. With no open project and no selected
            // tab, the Records access below throws.
            if (Globals.SelectTab == null && Globals.OpenProject != null)
            {
                Globals.SelectTab = Globals.OpenProject.Tabs.FirstOrDefault();
            }
            if (Globals.SelectTab.Records.IsLoaded == false)
            {
                Globals.SelectTab.Records.Load();
            }
            // int.Parse throws when the setting is missing or not a number.
            int MAX_FREE_REC_NUM = int.Parse(ConfigurationManager.AppSettings.Get("MAX_FREE_REC_NUM"));

            if (!Global.HasActivated && Globals.SelectTab.Records.Count >= MAX_FREE_REC_NUM)
            {
                MessageBoxResult result = MessageWindow.ShowMessage(
                CollectSearch.GUI.LocalResources.ProjectManagerRes.LicenseTitle,
                CollectSearch.GUI.LocalResources.ProjectManagerRes.MaxFreeRecordMsg,
                MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    String url = ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/upgrade";
                    Process browerProcess = new System.Diagnostics.Process()
                    {
                        StartInfo = new System.Diagnostics.ProcessStartInfo()
                        {
                            FileName = url,
                        }
                    };
                    try
                    {
                        browerProcess.Start();
                    }
                    catch (Exception ex)
                    {
                        Global.Logger.Error(ex.Message);
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// If the progress window is already open, this only attaches the worker when none is set
        /// and otherwise does nothing. If not, it arms the two-minute timeout and, unless
        /// CaptureThread is running, opens the progress window with a maximum of 100 when animated
        /// or 1 when not.
        /// </summary>
        private void StartCaptureTimer(bool animation, String message, MyBackgroundWorker worker)
        {
            if (_winProgbar != null && _worker != null)
            {
                return;
            }
            if (_winProgbar != null && _worker == null)
            {
                _worker = worker;
                return;
            }

            _captureTimer = new DispatcherTimer();
            int timeout = 2;
            _captureTimer.Interval = new TimeSpan(0, timeout, 0);
            _captureTimer.Tick += new EventHandler(CaptureTimer_Tick);
            _captureTimer.Start();
            if (null == CaptureThread)
            {
                _winProgbar = new Progressbar(worker);
                _winProgbar.InitializeComponent();
                _winProgbar.Title = message;
                _winProgbar.StartAnimation = animation;
                if (animation)
                {
                    _winProgbar.SetMax(100);
                }
                else
                {
                    _winProgbar.SetMax(1);
                }
                _winProgbar.Show();
            }
            else
            {
                UIControls.MessageWindow.ShowMessage(
                    CollectSearch.GUI.LocalResources.ProjectManagerRes.UploadCaption,
                    CollectSearch.GUI.LocalResources.ProjectManagerRes.UploadWaitMsg,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Binds the worker to both the static field and any open progress window, so that a
        /// timeout cancels the worker that is actually running.
        /// </summary>
        public static void SetCaptureTimerWorker(MyBackgroundWorker worker)
        {
            _worker = worker;
            if (_winProgbar != null)
            {
                _winProgbar.Worker = worker;
            }
        }

        /// <summary>
        /// Arms the two-minute timeout and opens the animated progress window, or shows a wait
        /// message while CaptureThread runs. An armed timer makes this a no-op, so only one timeout
        /// exists per capture. The window is built with the current _worker, which
        /// SetCaptureTimerWorker replaces later.
        /// </summary>
        public static void StartCaptureTimer()
        {
            if (_captureTimer != null)
            {
                return;
            }

            _captureTimer = new DispatcherTimer();
            int timeout = 2;
            _captureTimer.Interval = new TimeSpan(0, timeout, 0);
            _captureTimer.Tick += new EventHandler(CaptureTimer_Tick);
            _captureTimer.Start();
            if (null == CaptureThread)
            {
                _winProgbar = new Progressbar(_worker);
                _winProgbar.InitializeComponent();
                _winProgbar.Title = CapturManagerRes.WindowProgressbar_Title;
                _winProgbar.StartAnimation = true;
                _winProgbar.SetMax(100);
                _winProgbar.Show();
            }
            else
            {
                UIControls.MessageWindow.ShowMessage(CollectSearch.GUI.LocalResources.ProjectManagerRes.UploadCaption,
                CollectSearch.GUI.LocalResources.ProjectManagerRes.UploadWaitMsg,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Runs when a capture takes longer than two minutes. It clears the timer reference,
        /// cancels the worker's processes, closes the progress window and reports the failure.
        /// </summary>
        private static void CaptureTimer_Tick(object sender, EventArgs e)
        {
            _captureTimer = null;
            if (_worker != null)
            {
                _worker.CancelAllProcesses();
            }
            if (_winProgbar != null)
            {
                _winProgbar.Close();
            }
            _winProgbar = null;

            UIControls.MessageWindow.ShowMessage(
                CollectSearch.GUI.LocalResources.ProjectManagerRes.UploadCaption,
                CollectSearch.GUI.LocalResources.ProjectManagerRes.UploadFailMsg,
                MessageBoxButton.OK, 
                MessageBoxImage.Hand);
        }

        /// <summary>
        /// Stops and unhooks the timeout and closes the progress window. With nothing armed, it
        /// only clears the window field.
        /// </summary>
        public static void StopCaptureTimer()
        {
            if (_captureTimer != null)
            {
                _captureTimer.Stop();
                _captureTimer.Tick -= new EventHandler(CaptureTimer_Tick);
                _captureTimer = null;
            }
            if (_winProgbar != null)
            {
                _winProgbar.Close();
            }
            _winProgbar = null;
        }

        /// <summary>
        /// Runs a capture with the save itself on a background worker. It uses the same early steps
        /// as the foreground path. In save mode and folder mode the timeout starts before
        /// SetTargetPath; in save-as mode it starts only after the project dialog closes, so time
        /// spent in the dialog does not count toward the two minutes. A failed SetTargetPath stops
        /// the timer.
        /// </summary>
        public void SaveOperationBackground(CaptureTypes arg)
        {
            if (CheckLicense() == false)
                return;
            Globals.ResetWebsitesScreenshot();
            _captureType = arg;

            SetGlobalSaveMode();
            SetCurrentProjectPath();

            _captureDoc = GetActiveDocument(_captureType);

            if ((_captureDoc == null) || (!ValidateSaveType(_captureType, _captureDoc)))
            {
                HandleErrorMsg(_captureType);
                return;
            }

            if (_saveMode != Global.SaveMode.SAVE_AS)
            {
                StartCaptureTimer();
            }

            if (arg == CaptureTypes.DROP_PICTURE)
            {
                if (this.DropFile != null)
                {
                    _captureDoc.DropFileString = this.DropFile;
                }
            }

            if (arg == CaptureTypes.DROP_CITATION)
            {
                if (this.DropLink != null)
                {
                    _captureDoc.DropTextString = this.DropText;
                }
            }


            _captureDoc.CaptureType = _captureType;
            _captureDoc.SaveMode = this._saveMode;

            // Unlike the foreground path, these checks only test for null, so an empty string
            // still overwrites the document's value.
            if (this.DropHtml != null)
            {
                _captureDoc.DropHtmlString = this.DropHtml;
            }

            if (this.DropText != null)
            {
                _captureDoc.DropTextString = this.DropText;
            }

            if (this.DropStream != null)
            {
                _captureDoc.DropStream = this.DropStream;
            }

            if (!SetTargetPath(_captureDoc, _captureType, _saveMode))
            {
                StopCaptureTimer();
                return;
            }

            if (_saveMode == Global.SaveMode.SAVE_AS)
            {
                StartCaptureTimer();
            }


            //ready for the following step
            _worker = new MyBackgroundWorker();
            // A new worker is created for each background save and handed to the timer and
            // progress window before it starts.
            _worker.CancelAllProcesses();
            SetCaptureTimerWorker(_worker);

            MyCaptureData myData = new MyCaptureData();
            myData.document = _captureDoc;
            myData.saveMode = _saveMode;

            _worker.CreateBackgroundWorker(true,
                delegate(object o, DoWorkEventArgs e)
                {
                    // SaveDocumentBackground reads the shared _captureDoc rather than this
                    // argument, so _captureDoc must not change until the worker finishes.
                    o = myData;
                    SaveDocumentBackground(o, e);
                },
                delegate(object o, RunWorkerCompletedEventArgs e)
                {
                    // A worker exception shows the general failure message and writes no record.
                    // Otherwise CaptureCompleted runs before the timer is stopped.
                    if (e.Error != null)
                    {
                        StopCaptureTimer();
                        UIControls.MessageWindow.ShowMessage(
                            CapturManagerRes.GeneralCaptureFailTitle, 
                            CapturManagerRes.GeneralCaptureFailMsg,
                            MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                    }
                    else
                    {
                        CaptureCompleted(e);
                        StopCaptureTimer();
                    }
                }).RunWorkerAsync(arg);
        }

        /// <summary>
        /// Pairs the document with its save mode for the worker's argument.
        /// </summary>
        class MyCaptureData
        {
            public CaptureDocument document;
            public Utilities.Global.Global.SaveMode saveMode;
        }

        /// <summary>
        /// Runs on the worker thread. The result goes into _saveFile for CaptureCompleted, and an
        /// exception reaches the completion handler as e.Error.
        /// </summary>
        private void SaveDocumentBackground(object o, DoWorkEventArgs e)
        {
            _saveFile = _captureDoc.SaveDocument();
        }

        /// <summary>
        /// Saves on the calling thread, then makes the thumbnail and record. A screen capture
        /// continues only if the region window produced an image, so cancelling the region saves
        /// nothing. A null result from the document's save method skips all later steps without a
        /// message.
        /// </summary>
        private void SaveDocumentForeground()
        {
            if (_captureDoc is CaptureScreen)
            {
                if (CapturedMemoryImage != null)
                {
                    SaveClipScreen(CapturedMemoryImage);
                }
                return;
            }
            else
            {
                if (_captureDoc is CaptureMSOfficeDocument)
                {
                    // Office documents that are not Outlook mail and not citations are saved from
                    // the window as it currently appears.
                    if ((!(_captureDoc is CaptureOutLookDocument))
                    && (_captureType != CaptureTypes.DROP_CITATION)
                        && (_captureType != CaptureTypes.CLIPBOARD_CITATION))
                    {
                        ((CaptureMSOfficeDocument)_captureDoc).CopyType = UIControls.SaveType.PRESENT_WINDOW;
                    }	
                }

                // Clipboard pictures and citations use their own save methods unless the document
                // is a browser document, which takes the general SaveDocument path.
                if (_captureType == CaptureTypes.CLIPBOARD_PICTURE
                    && !(_captureDoc is CaptureBrowserDocument))
                {
                    _saveFile = _captureDoc.SaveClipboardPicture();
                }
                else if (_captureType == CaptureTypes.CLIPBOARD_CITATION
                    && !(_captureDoc is CaptureBrowserDocument))
                {
                    _saveFile = _captureDoc.SaveClipboardCiation();
                }
                else
                {
                    _saveFile = _captureDoc.SaveDocument();
                }

                
                

                if (_saveFile != null)
                {
                    // The comparison is case-sensitive, so only a lower-case ".htm" result gets a
                    // rendered page thumbnail; other files get an image thumbnail from
                    // SaveThumbnals.
                    if (System.IO.Path.GetExtension(_saveFile) == ".htm")
                    {
                        SaveWebThumbnail(_saveFile, _saveFile);
                    }
                    else
                    {
                        SaveThumbnals();
                    }

                    PostSyncCaptureProcess();
                }



            }
        }

        /// <summary>
        /// Finishes a background save on completion. A cancelled run does nothing, and a null
        /// _saveFile shows the general failure message. Otherwise it makes the thumbnail that fits
        /// the document and capture type, then writes the record.
        /// </summary>
        private void CaptureCompleted(RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                return;
            }
            if (_saveFile == null)
            {
                UIControls.MessageWindow.ShowMessage(
                    CapturManagerRes.GeneralCaptureFailTitle,
                    CapturManagerRes.GeneralCaptureFailMsg,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return;
            }
            if (_captureDoc is CaptureIEDocument)
            {
                // Dropped pictures are images already, so the plain image thumbnail is enough.
                if (_captureType == CaptureTypes.DROP_PICTURE)
                {
                    SaveThumbnals();
                }
                else if ((_captureType == CaptureTypes.WEB_PAGE_COMPLETE_SAVE)
                    || (_captureType == CaptureTypes.DROP_HTML)
                    || (_captureType == CaptureTypes.WEB_EMAIL_CAPTURE)
                    || (_captureType == CaptureTypes.WEB_PAGE_URL_SAVE)
                    ||
                        (_captureType == CaptureTypes.OUTLOOK_EMAIL_SAVE && _captureDoc is CaptureIEDocument)
                    ||
                        (_captureType == CaptureTypes.DROP_CITATION && _captureDoc is CaptureIEDocument))
                {

                    // Saved pages and mails are rendered from the saved local file into a
                    // thumbnail beside it.
                    string physicalName = _captureDoc.SavePath + _captureDoc.SaveFile;
                    string filePath = physicalName;
                    string thumbnailFile = physicalName + "_smallnals.png";
                
                    SaveWebThumbnail(thumbnailFile, filePath, true);
                    
                }
                else if ((_captureType == CaptureTypes.WEBPAGE_URL_CAPTURE)
                    || (_captureType == CaptureTypes.WEB_VIDEO_CATPURE))
                {
                    //save this page as thumbnail first
                    if (_captureDoc.ThumbnailFileName == null)
                    {
                        // When the document has no thumbnail yet, the live page at the document's
                        // link is rendered. The record's file is then switched to the thumbnail
                        // image.
                        string physicalName = this._captureDoc.SavePath + _captureDoc.SaveFile;
                        string filePath = this._captureDoc.Link;
                        String thumbnailFile = physicalName + "_smallnals.png";
                        SaveWebThumbnail(thumbnailFile, filePath, true);
                
                        _captureDoc.SaveFile = System.IO.Path.GetFileName(thumbnailFile);
                    }
                    else
                    {
                        // A thumbnail made earlier by the document is reused as the record's file.
                        _captureDoc.SaveFile = System.IO.Path.GetFileName(_captureDoc.ThumbnailFileName);
                    }
                }
                else if ((_captureType == CaptureTypes.WEBPAGE_URL_CAPTURE)
                    || (_captureType == CaptureTypes.DROP_LINK))
                {
                    // WEBPAGE_URL_CAPTURE is already taken by the branch above, so DROP_LINK is
                    // the type that reaches here.
                    string filePath = _captureDoc.Link;
                    // Builds a unique thumbnail name from the hash code of the link joined with
                    // the current time, for example SavePath + "link_-52118734_smallnals.png". The
                    // full path is stored, and PostSaveCapture keeps only the file name for the
                    // record.
                    SaveFile = _captureDoc.SavePath + "link_" + (filePath + DateTime.Now).GetHashCode() + "_smallnals.png";
                    _captureDoc.SaveFile = SaveFile;
                    SaveWebThumbnail(SaveFile, filePath, true);
                }
            }
            else if (_captureDoc is CaptureMSOfficeDocument)
            {
                string fileName = _captureDoc.SavePath + _captureDoc.SaveFile;
                string thumbnailFile = fileName + "_smallnals.png";
                string filePath = _captureDoc.SavePath + System.IO.Path.GetFileName(this._saveFile) + ".htm";
                // Office thumbnails are taken from the application's window handle, not from the
                // saved file.
                SaveWindowThumbnail(this._captureDoc.ApplicationHandle, _captureDoc.SavePath + _captureDoc.SaveFile + "_smallnals.png");
                
            }

            PostAsyncCaptureProcess(true);
        }

        /// <summary>
        /// Cancels the running worker and shows the timeout message.
        /// </summary>
        private static void CaptureTimeOut_Tick(object sender, EventArgs e)
        {
            if (_worker != null)
            {
                _worker.CancelAllProcesses();
            }
            MessageWindow.ShowMessage(
                 CapturManagerRes.ErrorTimeoutTitle,
                 CapturManagerRes.ErrorTimeoutText,
                MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// A full-screen capture always gets a new CaptureScreen. Every other type asks the shell
        /// monitor, with the toolbar handle, the current type and the dropped link and HTML. Any
        /// exception or a null result gives null, which the callers report through HandleErrorMsg.
        /// </summary>
        private CaptureDocument GetActiveDocument(CaptureTypes mySaveType)
        {
            CaptureDocument myDocument = null;
            if (mySaveType == CaptureTypes.CLIP_FULLSCREEN)
            {// for capture full screen, create a new capture screen object
                myDocument = new CaptureScreen();
            }
            else
            {
                try
                {
                    myDocument = _myShellAppsMonitor.GetActiveApplication(_mainWindowPtr,true, _captureType, true, DropLink, DropHtml);
                }
                catch (Exception)
                {
                    return null;
                }
                if (myDocument == null)
                {
                    return null;
                }
            }



            return myDocument;
        }

        /// <summary>
        /// Reads the mode stored by SetGlobalSaveMode or SetSaveMode. The cast throws when the
        /// property was never set.
        /// </summary>
        private Globals.SaveMode GetSaveMode()
        {
            Globals.SaveMode mySaveMode = Globals.SaveMode.SAVE;
            mySaveMode = (Globals.SaveMode)Application.Current.Properties["SelectSaveMode"];

            return mySaveMode;
        }

        /// <summary>
        /// Decides where the capture goes and tells the document. Returns false when the user
        /// cancels a dialog, when no tab is chosen, or when SetSaveToProject throws. If save mode
        /// finds no selected tab and no open project, the tab's Project access throws, and that is
        /// caught and returned as false.
        /// </summary>
        private bool SetTargetPath(CaptureDocument myActiveDoc, CaptureTypes mySaveType, Global.SaveMode saveMode)
        {
            int destinTabId = 0;
            if (saveMode == Global.SaveMode.SAVE_AS)
            {
                OpenProjectDialog openDlg = new OpenProjectDialog(OpenProjectDialog.OpenPageType.SAVE_AS);
                openDlg.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                openDlg.Topmost = true;

                if (openDlg.ShowDialog() == false)
                {
                    return false;
                }
                // A tab ID of zero or less means no tab was picked, and the dialog is closed. On
                // success the dialog is only collapsed, not closed.
                destinTabId = (openDlg.DataContext as OpenProjectDialogModel).CurrentRecordTabID;
                if (destinTabId > 0)
                {
                    _isOpenAfterSave = (openDlg.DataContext as OpenProjectDialogModel).IsOpenRecord;
                    openDlg.Visibility = Visibility.Collapsed;

                    _destinTab = DataRepository.GetDatabasesContext().Tabs.FirstOrDefault(x => x.TabID == destinTabId);
                }
                else
                {
                    openDlg.Close();
                    return false;
                }

                if (myActiveDoc is CaptureApplScreen)
                {
                    // For application screen captures, waits 500 ms after the dialog is hidden
                    // before continuing.
                    System.Threading.Thread.Sleep(500);
                }
            }
            else if (saveMode == Global.SaveMode.SAVE_FOLDER)
            {
                if (!SaveExternal(myActiveDoc, mySaveType))
                {
                    return false;
                }
            }
            else
            {
                if ((Globals.SelectTab == null) && (Globals.OpenProject != null))
                {
                    Globals.SelectTab = Globals.OpenProject.Tabs.FirstOrDefault();
                }
                _destinTab = Globals.SelectTab;
            }
            try
            {
                if (saveMode == Global.SaveMode.SAVE || saveMode == Global.SaveMode.SAVE_AS)
                {
                    // Save modes record into the destination tab's project, while folder mode
                    // writes to the file picked in SaveExternal.
                    myActiveDoc.SetSaveToProject(mySaveType, _destinTab.Project);
                }
                else if (saveMode == Global.SaveMode.SAVE_FOLDER)
                {
                    myActiveDoc.SetSaveToProject(_targetFileName);
                }
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Asks for an external file for folder mode and stores it in _targetFileName. Cancelling
        /// returns false. The filter depends on the capture type: .url for page links, .png for web
        /// images, .htm for complete pages and the dropped file's own extension for dropped
        /// pictures.
        /// </summary>
        private bool SaveExternal(CaptureDocument myActiveDoc, CaptureTypes mySaveType)
        {
            if (mySaveType == CaptureTypes.WEBPAGE_URL_CAPTURE)
            {
                System.Windows.Forms.SaveFileDialog sFileDlg = new System.Windows.Forms.SaveFileDialog();
                sFileDlg.RestoreDirectory = true;
                sFileDlg.Filter = "Link Files (*.url)|*.url";

                try
                {
                    if (sFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _targetFileName = sFileDlg.FileName;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // In the link branch, a dialog error is reported and logged but does not
                    // return false.
                    MessageWindow.ShowMessage(
                        CapturManagerRes.ErrorSave2FolderTitle,
                        CapturManagerRes.ErrorSave2FolderText,
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    Global.Logger.Error("Error error logging", ex);
                }
            }
            else
            {
                System.Windows.Forms.SaveFileDialog sFileDlg = new System.Windows.Forms.SaveFileDialog();
                sFileDlg.RestoreDirectory = true;
                if (mySaveType == CaptureTypes.WEB_IMAGE_CAPTURE)
                {
                    sFileDlg.Filter = "Image Files (*.png)|*.png";
                }
                else if (mySaveType == CaptureTypes.WEB_PAGE_COMPLETE_SAVE)
                {
                    sFileDlg.Filter = "Webpage, complete (*.htm)|*.htm";
                }
                else if (mySaveType == CaptureTypes.DROP_PICTURE)
                {
                    Uri picture;
                    // Takes the file name from the dropped item's absolute URI: a drop ending in
                    // photo.jpg gives the filter "Picture (*.jpg)|*.jpg" and suggests photo.jpg. A
                    // value that is not an absolute URI gives no name and the filter "Picture
                    // (*)|*".
                    string fileName = Uri.TryCreate(this.DropFile, UriKind.Absolute, out picture) ? System.IO.Path.GetFileName(picture.LocalPath) : null;
                    string fileExt = System.IO.Path.GetExtension(fileName);
                    sFileDlg.Filter = "Picture (*" + fileExt + ")|*" + fileExt;
                    sFileDlg.FileName = fileName;

                }

                try
                {
                    if (sFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        _targetFileName = sFileDlg.FileName;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    MessageWindow.ShowMessage(
                        CapturManagerRes.ErrorSave2FolderTitle,
                        CapturManagerRes.ErrorSave2FolderText, 
                        MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    Global.Logger.Error("Error error logging", ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the current _captureType (not the parameter) to the record type string stored on
        /// the record. Types with no match, such as NOTE, HYPERLINK_CAPTURE or AUDIO_CLIP, give
        /// null. "HyperLink" is the value that makes UpdateMyUI refresh a tab's link list.
        /// </summary>
        private string GetDocTypeString(CaptureTypes captureType)
        {
            string docType = null;
            if (_captureType == CaptureTypes.WEB_IMAGE_CAPTURE)
            {
                docType = "Web Image";
            }
            else if (_captureType == CaptureTypes.WEB_VIDEO_CATPURE)
            {
                docType = "Web Video";
            }
            else if ((_captureType == CaptureTypes.WEB_PAGE_COMPLETE_SAVE) || (_captureType == CaptureTypes.DROP_HTML))
            {
                docType = "Web Page";
            }
            else if ((_captureType == CaptureTypes.OFFICEDOC_CAPTURE) || (_captureType == CaptureTypes.DROP_FILE))
            {
                docType = "Document";
            }
            else if ((_captureType == CaptureTypes.OUTLOOK_EMAIL_SAVE) ||
                (_captureType == CaptureTypes.DROP_MEMORY_FIRST) ||
                (_captureType == CaptureTypes.WEB_PAGE_URL_SAVE)
                )
            {
                docType = "Email";
            }
            else if (_captureType == CaptureTypes.WEB_EMAIL_CAPTURE)
            {
                docType = "Web Mail";
            }
            else if ((_captureType == CaptureTypes.CLIP_AREA) ||
                (_captureType == CaptureTypes.CLIP_FULLSCREEN) ||
                (_captureType == CaptureTypes.APP_SCREEN_CAPTURE) ||
                (_captureType == CaptureTypes.DROP_PICTURE) ||
                (_captureType == CaptureTypes.CLIPBOARD_PICTURE)
                )
            {
                docType = "Picture";
            }
            else if (_captureType == CaptureTypes.DROP_LINK
                || _captureType == CaptureTypes.WEBPAGE_URL_CAPTURE)
            {
                docType = "HyperLink";
            }
            else if (_captureType == CaptureTypes.DROP_CITATION
                || _captureType == CaptureTypes.CLIPBOARD_CITATION)
            {
                docType = "Citation";
            }
            else if (_captureType == CaptureTypes.DROP_MEDIA)
            {
                docType = "Media";
            }

            return docType;
        }

        /// <summary>
        /// Writes the property that SetGlobalSaveMode and GetSaveMode read.
        /// </summary>
        private void SetSaveMode(Globals.SaveMode saveMode)
        {
            Application.Current.Properties["SelectSaveMode"] = saveMode;
        }

        /// <summary>
        /// Adds a record for the saved capture to the destination tab and updates the UI. Database
        /// or tag errors end the method silently after the insert attempt, and earlier errors are
        /// logged. Either way, the mouse cursor override is cleared at the end.
        /// </summary>
        private void PostSaveCapture(CaptureDocument doc, string type, Global.SaveMode mode)
        {
            IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
            DateTime now = DateTime.Now;
            string fileName = System.IO.Path.GetFileName(doc.SaveFile);
            string fileExt = System.IO.Path.GetExtension(doc.SaveFile);
            try
            {

                if (Globals.SelectTab == null)
                {
                    // Falls back to the open project's tab with index 0. The record itself goes to
                    // _destinTab.
                    Globals.SelectTab = db.Tabs.FirstOrDefault(x => x.Project.ProjectID == Globals.OpenProject.ProjectID && x.TabIndex == 0);
                }

                int myRecordId = DataRepository.GetTableNextID(DataRepository.DbTableName.IxderaRecords);
                string myRecordTitle = null;
                // Without a document title, the default is built from the capture type plus the
                // local time, for example "Saved Image at " followed by the current date and time.
                if (string.IsNullOrEmpty(_captureDoc.Title))
                {
                    switch (_captureDoc.CaptureType)
                    {
                        case CaptureTypes.HYPERLINK_CAPTURE:
                            myRecordTitle = "Saved Link";
                            break;
                        case CaptureTypes.APP_SCREEN_CAPTURE:
                            myRecordTitle = "Saved Screen";
                            break;
                        case CaptureTypes.NOTE:
                            myRecordTitle = "Saved Note";
                            break;
                        case CaptureTypes.CLIPBOARD_CITATION:
                        case CaptureTypes.DROP_CITATION:
                            myRecordTitle = "Saved Text";
                            break;
                        case CaptureTypes.CLIPBOARD_PICTURE:
                        case CaptureTypes.DROP_PICTURE:
                            myRecordTitle = "Saved Image";
                            break;
                        case CaptureTypes.OFFICEDOC_CAPTURE:
                        case CaptureTypes.AUDIO_CLIP:
                            myRecordTitle = "Saved Document";
                            break;

                        case CaptureTypes.DROP_HTML:
                            myRecordTitle = "Saved Web Page";
                            break;
                        case CaptureTypes.WEB_PAGE_COMPLETE_SAVE:
                        case CaptureTypes.WEB_IMAGE_CAPTURE:
                            myRecordTitle = "Saved Web Page";
                            break;

                        case CaptureTypes.WEB_PAGE_URL_SAVE:
                        case CaptureTypes.DROP_PICTURE_MEMORY:
                        case CaptureTypes.DROP_MEMORY_FIRST:
                            myRecordTitle = "Saved Email";
                            break;
                        default:
                            myRecordTitle = "Saved File";
                            break;

                    }

                    myRecordTitle = myRecordTitle + " at " + DateTime.Now.ToString();
                }
                else
                {
                    myRecordTitle = _captureDoc.Title;
                }

                // The count is taken before the insert, so the new record goes last with a
                // zero-based index. A tab with 3 records gives index 3.
                int displayIndex = db.Records.Where(x => x.Tab.TabID == _destinTab.TabID).Count();

                //prepare the record info
                Record myRecord = Record.CreateRecord(myRecordId, myRecordTitle, type, fileName, fileExt, now);
                myRecord.Tab = _destinTab;
                myRecord.Publishers = _captureDoc.Source;
                myRecord.Authors = _captureDoc.Author;
                myRecord.Link = _captureDoc.Link;
                myRecord.Notes = doc.NoteString;
                myRecord.Misc = doc.Misc;
                
                myRecord.DisplayIndex = displayIndex;
                myRecord.LastModifyTime = DateTime.UtcNow;

                // Author, receivers and date from the document replace the earlier values only
                // when they are non-empty.
                if (!String.IsNullOrEmpty(doc.Author))
                    myRecord.Authors = doc.Author;
                if (!String.IsNullOrEmpty(doc.Receivers))
                    myRecord.Receivers = doc.Receivers;
                // DateTime.Parse uses the current culture. A date it cannot read throws into the
                // outer catch, so the error is logged and no record is added.
                if (!String.IsNullOrEmpty(doc.CreateDate))
                    myRecord.PublishedDate = DateTime.Parse(doc.CreateDate);


                try
                {
                    db.AddToRecords(myRecord);

                    //add the tag for this record.

                    if (!String.IsNullOrEmpty(_captureDoc.TagString))
                    {
                        // Keeps at most the first five comma-separated tags and trims each one.
                        // For example, "a, b,,c" becomes "a", "b", "" and "c".
                        List<String> newTags = _captureDoc.TagString.Split(',').Take(5).ToList<string>();
                        List<String> trimedTags = new List<string>();

                        foreach (string tag in newTags)
                        {
                            trimedTags.Add(tag.Trim().Trim(','));
                        }

                        ProcessTags.SetRecordTag(
                                trimedTags,
                                null,
                                myRecord, true);
                    }

                    if (myRecord != null)
                    {
                        myRecord.LastModifyTime = DateTime.UtcNow;
                    }
                    db.SaveChanges();
                }
                catch (Exception)
                {
                    return;
                }

                // In save mode the new record becomes the open record and the views refresh. In
                // save-as mode with open-after-save, the destination project is loaded and the
                // summary switches to the new record.
                if (mode == Global.SaveMode.SAVE)
                {
                    Globals.OpenRecord = myRecord;
                    UpdateMyUI(myRecord);
                }
                else
                {
                    if (_saveMode == Global.SaveMode.SAVE_AS && this._isOpenAfterSave == true)
                    {
                        // The tab and project references are loaded explicitly so that the
                        // messenger receives a fully loaded project.
                        if (!myRecord.TabReference.IsLoaded)
                        {
                            myRecord.TabReference.Load();
                        }
                        if (!myRecord.Tab.ProjectReference.IsLoaded)
                        {
                            myRecord.Tab.ProjectReference.Load();
                        }
                        MainMessenger.NotifyColleagues("Nav Mgr load project step 1", myRecord.Tab.Project);
                        
                        ProjectBasedMessenger.NotifyColleagues("Summary Navigating make Tab Switch for New Record with ID", myRecord.RecordID);
                    }
                }
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }            
        }
        
        /// <summary>
        /// Writes the record after a foreground save. Folder mode writes no record, because the
        /// capture went to an external file.
        /// </summary>
        private void PostSyncCaptureProcess()
        {
            string docType = GetDocTypeString(_captureType);
            string fileExt = System.IO.Path.GetExtension(SaveFile);
            DateTime now = DateTime.Now;
            if (this._saveMode == Global.SaveMode.SAVE_FOLDER)
            {
                return;
            }
            if (_saveMode == Global.SaveMode.SAVE || _saveMode == Global.SaveMode.SAVE_AS)
            {
                PostSaveCapture(_captureDoc, docType, _saveMode);
            }
        }

        /// <summary>
        /// Finishes a background save with the same record step as the foreground path.
        /// </summary>
        private void PostAsyncCaptureProcess(bool stopTimer)
        {
            PostSyncCaptureProcess();
        }
    }
}
