/*
 * Saves a web page to disk in one of two ways: as an online screenshot with a cropped thumbnail,
 * or as a local HTML copy whose images and stylesheets are downloaded beside it. SaveAppFile is
 * the entry point. For a website capture it starts an asynchronous screenshot, and the completion
 * handler writes both images. Otherwise SaveDragDrop takes the page markup from the clipboard,
 * from a dropped HTML string or from a dropped image file. SaveWebPicture and SaveCompleteWebPage
 * then re-download the page, rebuild it in an MSHTML document and hand it to HtmlProcessor. Every
 * path reports results through Application.Current.Properties keys such as SAVED_PAGE, progressBar
 * and thumbnailDone, which the desktop app reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using mshtml;
using System.Text.RegularExpressions;
using System.Windows;
using System.Drawing;
using Utilities.Global;

namespace CaptureUtils
{
    /// <summary>
    /// Extends the IE capture class for pages that come from another browser, reusing its inherited
    /// state (SavePath, SaveFile, LocationUrl, BrowserDocument1) and helpers such as resizeImage,
    /// SaveWebThumbnail and removeHtmlTag.
    /// </summary>
    public class CaptureChromeDocument : CaptureIEDocument
    {
        /// <summary>
        /// Set to true by SaveDragDrop just before SaveCompleteWebPage, so that method downloads
        /// the live page and pulls its head and title from it instead of trusting the dropped
        /// markup alone.
        /// </summary>
        private bool _isDropHtml = false;
        public bool IsDropHtml
        {
            get { return _isDropHtml; }
            set { _isDropHtml = value; }
        }

        /// <summary>
        /// One screenshot client per instance; SaveWebPageImage configures and starts it, and
        /// SaveWebPageImageCompleted disposes it after any result.
        /// </summary>
        private WebsitesScreenshot.WebsitesScreenshot __CaptureWebpageAsync =
                new WebsitesScreenshot.WebsitesScreenshot("YOUR_WEBSITESSCREENSHOT_KEY"); //Enter your WebsitesScreenshot.com Key

        /// <summary>
        /// Does nothing when no URL is set; otherwise the capture runs asynchronously and the
        /// result arrives only through the CaptureResult handler.
        /// </summary>
        public void SaveWebPageImage()
        {
            if (LocationUrl == null) { return; }
            // Fixes the virtual browser at 1024 pixels wide, which also sets the thumbnail's
            // source width before cropping.
            __CaptureWebpageAsync.BrowserWidth = 1024;   //Set Width pixels of virtual browser (0=auto-detect)  1024
            // The handler is attached on each call, so the completion logic runs once per
            // subscription made.
            __CaptureWebpageAsync.CaptureResult += new WebsitesScreenshot.WebsitesScreenshot.CaptureResultEventHandler(SaveWebPageImageCompleted);
            __CaptureWebpageAsync.CaptureWebpageAsync(LocationUrl); //Begin capture website
        }

        /// <summary>
        /// Runs when the screenshot service reports a result; only a completed result writes files,
        /// but SAVED_PAGE is set in every case.
        /// </summary>
        public void SaveWebPageImageCompleted(WebsitesScreenshot.WebsitesScreenshot.Result pResult)
        {
            // The name is the string hash of the URL joined with the current time, so repeated
            // captures of one URL get different names; the hash can be negative, giving a name
            // such as "-12345.png". Save To Folder keeps the name chosen in the file dialog.
            SaveFile = SaveMode == Global.SaveMode.SAVE_FOLDER ? SaveFile : (LocationUrl + DateTime.Now).GetHashCode().ToString() + ".png";
            if (pResult == WebsitesScreenshot.WebsitesScreenshot.Result.completed)
            {
                __CaptureWebpageAsync.ImageFormat = WebsitesScreenshot.WebsitesScreenshot.ImageFormats.Png;
                Bitmap bitmap = __CaptureWebpageAsync.GetImage();

                /// save the screenshot to file
                __CaptureWebpageAsync.SaveImage(SavePath + SaveFile);

                // Crops from the top to at most 768 pixels, keeping full width; for example a
                // 1024x3000 capture becomes 1024x768, while a 1024x500 capture stays 1024x500.
                int newHeight = 768;
                if (bitmap.Height < newHeight) { newHeight = bitmap.Height;  }
                Rectangle rect = new Rectangle(0, 0, bitmap.Width, newHeight);
                // The crop is cloned so the full bitmap can be disposed separately from the
                // thumbnail.
                var newBitmap = bitmap.Clone(rect, bitmap.PixelFormat);

                // The thumbnail target is 142x80; the file is written beside the full image with
                // "_smallnals.png" appended to its whole name, giving for example
                // "-12345.png_smallnals.png".
                var newSize = new System.Drawing.Size(142, 80);
                newBitmap = (Bitmap) resizeImage(newBitmap, newSize);
                newBitmap.Save(SavePath + SaveFile + "_smallnals.png");

                //indicates that the operation is complete 
                Application.Current.Properties["thumbnailDone"] = true;

                /// free the memory allocated
                bitmap.Dispose();
                // The clone is replaced by the resized image before this point, so the clone
                // itself is not the one disposed here.
                newBitmap.Dispose();
            }
            // Disposed after every result, completed or not, so this instance's screenshot client
            // is finished once one capture ends.
            __CaptureWebpageAsync.Dispose();
            // The property must already hold a Global.SaveMode value; the unboxing cast throws if
            // it is missing or of another type.
            Global.SaveMode saveMode = (Global.SaveMode)Application.Current.Properties["SelectSaveMode"];
            // For save_local_url the app is given only the folder; every other mode gets the full
            // image path.
            if (saveMode == Global.SaveMode.save_local_url)
                Application.Current.Properties["SAVED_PAGE"] = this.SavePath; //SavePath is "Images\"
            else
                Application.Current.Properties["SAVED_PAGE"] = this.SavePath + this.SaveFile;
        }

        /// <summary>
        /// Builds the file name from whatever LocationUrl holds at construction, keeping the URL's
        /// extension or falling back to ".htm" when it has none.
        /// </summary>
        public CaptureChromeDocument(IntPtr handle)
        {
            WinHandl = handle;
            // get extension
            string extStr = Path.GetExtension(LocationUrl);
            if (extStr == null || extStr == "") { extStr = ".htm"; }
            SaveFile = (LocationUrl + DateTime.Now).GetHashCode().ToString() + extStr;

        }

        /// <summary>
        /// Fills the page identity fields from the supplied URL and name; any failure is logged,
        /// and fields not yet assigned keep their defaults.
        /// </summary>
        public CaptureChromeDocument(IntPtr pHandl, string loUrl, string loName)
        {
            try
            {
                WinHandl = pHandl;
                // BrowserDocument1 starts null here, so later IPersistStreamInit saves on it fail
                // and fall back to the passed-in HTML.
                BrowserDocument1 = null;
                LocationName = loName;
                LocationUrl = loUrl;
                Title = LocationName;
                // Source is read from DomainName before DomainName1 is set below.
                Source = DomainName;
                Link = LocationUrl; 

                Uri url = null;
                if (!string.IsNullOrEmpty(loUrl))
                {
                    // new Uri throws for a relative or malformed URL; the catch then skips
                    // SaveFile, SaveImageFile and SaveImage.
                    url = new Uri(loUrl);
                    DomainName1 = url.Authority;
                }
                SaveFile = (LocationUrl + DateTime.Now).GetHashCode().ToString();
                // A hash string holds only digits and an optional minus sign, so ".htm" is always
                // appended here.
                if (!SaveFile.EndsWith(".htm")) { SaveFile += ".htm"; }
                // The image name is the URL hash alone, so the same URL always maps to the same
                // image name; a null URL throws here and lands in the catch.
                SaveImageFile = LocationUrl.GetHashCode().ToString();
                SaveImage = true;
            }
            catch (Exception exApp)
            {
                Global.Logger.Error("Error error logging", exApp);
            }
        }

        /// <summary>
        /// Website captures go to the screenshot service; every other capture type is handled as a
        /// text drop.
        /// </summary>
        public override void SaveAppFile()
        {
            if (CaptureType == Global.SaveTypes.save_website)
            {
                SaveWebPageImage();
            }
            else
            {
                DragdropType = "text";
                SaveDragDrop();
            }
        }

        /// <summary>
        /// Chooses by DragdropType: "text" saves markup as a picture-only or complete page, "image"
        /// copies a dropped image file, and any other value does nothing.
        /// </summary>
        public override void SaveDragDrop()
        {
            // A preset thumbnail path overrides both the folder and the file name used by
            // everything below.
            if (ThumbnailFileName != null)
            {
                SavePath = Path.GetDirectoryName(ThumbnailFileName) + "\\";
                SaveFile = Path.GetFileName(ThumbnailFileName);
            }
            try
            {
                if (DragdropType == "text")
                {
                    // Emptying the clipboard first means the HTML Format branch runs only if HTML
                    // is placed on the clipboard after this point; otherwise DropHtmlString is
                    // used.
                    if (OpenClipboard(WinHandl))
                    {
                        EmptyClipboard();
                        CloseClipboard();
                    }
                    // Registering a format name returns the same id each time, so this finds the
                    // system "HTML Format" entry.
                    uint htmlFormat = RegisterClipboardFormatA("HTML Format");
                    if (IsClipboardFormatAvailable(htmlFormat))
                    {
                        if (OpenClipboard(WinHandl))
                        {
                            IntPtr hglb = GetClipboardData(htmlFormat);
                            IntPtr pglb = GlobalLock(hglb);
                            // The whole global block is copied, which can include padding past the
                            // HTML; it is decoded as UTF-8 as the HTML clipboard format requires.
                            UInt32 size = GlobalSize(hglb);
                            byte[] buf1 = new byte[size];
                            Marshal.Copy(pglb, buf1, 0, (int)size);
                            string tempString1 = Encoding.UTF8.GetString(buf1);
                            // Drops the clipboard description header before the doctype; if there
                            // is no doctype the text is kept whole.
                            int startIndex = tempString1.IndexOf("<!DOCTYPE HTML", StringComparison.OrdinalIgnoreCase);
                            if (startIndex != -1)
                            {
                                tempString1 = tempString1.Remove(0, startIndex);
                            }
                            // The block is unlocked and the clipboard closed before saving, so the
                            // long save does not keep the clipboard open.
                            GlobalUnlock(hglb);
                            CloseClipboard();
                            SaveCompleteWebPage(tempString1, SavePath, SaveFile, SaveImage);
                        }
                    }
                    else
                    {
                        // Drops anything before the first doctype in the dropped markup; markup
                        // without a doctype is kept as is.
                        int startIndex = DropHtmlString.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
                        if (startIndex != -1)
                        {
                            DropHtmlString = DropHtmlString.Substring(startIndex);
                        }

                        if (IsSavePictureOnly) // APP Picture uses this
                            SaveWebPicture(DropHtmlString, SavePath, SaveFile, SaveImage);
                        else
                        {
                            IsDropHtml = true;
                            SaveCompleteWebPage(DropHtmlString, SavePath, SaveFile, SaveImage);  // this is OK for url:about:Document, url:theDrink.html
                        }
                    }
                }
                else if (DragdropType == "image")
                {
                    // Only .jpg, .png and .bmp files are copied; other extensions return without
                    // saving or throwing.
                    string extStr = Path.GetExtension(_dragdropFileName).ToLower();

                    if (extStr == ".jpg" || extStr == ".png" || extStr == ".bmp")
                    {
                        try
                        {
                            // The copy is named from the URL hash plus the original extension, for
                            // example "Images\987.png".
                            string filename = SavePath + SaveImageFile + extStr;
                            Image image;
                            image = Image.FromFile(_dragdropFileName);
                            image.Save(filename);
                            // After a successful copy the app is sent the same OPERATION_CANCELED
                            // status used on the failure paths.
                            Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                        }
                        catch (Exception ex)
                        {
                            Global.Logger.Error("Error error logging", ex);
                            throw new ApplicationException("Failed to save dropped file from FireFox.");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in either branch reaches the caller only as this
                // ApplicationException, without the original exception.
                throw new ApplicationException("Failed to save dropped file from FireFox.");
            }
        }

        /// <summary>
        /// Saves only the page's images. It re-downloads the page for its head and title, splices
        /// that head into the dropped markup when it lacks one, writes a thumbnail, then runs the
        /// processor over IMG src. Returns -1 when the downloaded page has no head, otherwise 0.
        /// </summary>
        private int SaveWebPicture(string htmlString, string savePath, string saveFile, bool saveImage)
        {
            //get html string
            try
            {
                WebClient client = new WebClient();
                client.UseDefaultCredentials = true;
                // Downloads with the current Windows credentials; the bytes are first read as
                // ASCII only to find the charset name.
                byte[] ret = client.DownloadData(LocationUrl);
                HtmlSource = Encoding.ASCII.GetString(ret);
                //check if charset=gb2312 in html's head
                //if yes, reconvert the html string using this charset
                int idx = HtmlSource.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                int endidx = HtmlSource.IndexOf("\"", idx, StringComparison.OrdinalIgnoreCase);
                string charset = HtmlSource.Substring(idx + "charset=".Length, endidx - idx - "charset=".Length);
                if (charset != null)
                {
                    // Any charset other than iso-8859-1 is used to decode the same bytes again; an
                    // unknown name throws and is swallowed.
                    if (charset.ToLower() != "iso-8859-1")
                    {
                        Encoding encode = Encoding.GetEncoding(charset);
                        HtmlSource = encode.GetString(ret);
                    }
                }
            }
            catch (Exception) { }
            // The head is cut out of the downloaded page only when it has a <head> tag; otherwise
            // htmlHeader keeps whatever value it already had.
            if (HtmlSource.IndexOf("<head>", StringComparison.OrdinalIgnoreCase) != -1)
            {
                startIndex = HtmlSource.IndexOf("<head>", StringComparison.OrdinalIgnoreCase);
                if (startIndex != -1)
                {
                    endIndex = HtmlSource.IndexOf("</head>", StringComparison.OrdinalIgnoreCase);
                    if (endIndex == -1)
                    {
                        endIndex = HtmlSource.IndexOf("</head>", StringComparison.OrdinalIgnoreCase) + "</head>".Length;
                    }
                    else
                        endIndex = endIndex + "</HEAD>".Length;
                    htmlHeader = HtmlSource.Substring(startIndex, endIndex - startIndex);
                    //get title string
                    string LocationNameTmp = null;
                    int val2 = -1;
                    int val = htmlHeader.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
                    if (val != -1)
                    {
                        val2 = htmlHeader.IndexOf("</title>", val, StringComparison.OrdinalIgnoreCase);
                        // The start offset equals val plus the length of "<title>". For a header
                        // "<head><title>Ab</title>": val is 6 and val2 is 15, so the start is 13
                        // and the length is 2, giving "Ab".
                        LocationNameTmp = htmlHeader.Substring(val + "</title>".Length - 1, val2 - val - "</title>".Length + 1);
                        LocationNameTmp = LocationNameTmp.Replace("\n", "");
                        char[] charsToTrim = { ' ' };
                        // Newlines are removed and only leading spaces trimmed; trailing spaces
                        // and tabs stay in the title.
                        LocationNameTmp = LocationNameTmp.TrimStart(charsToTrim);
                        LocationName = LocationNameTmp;
                    }
                }
                else
                {
                    Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                    return -1; //no header
                }
            }
            // When the dropped markup has no head, it is cut to start at <html> and the downloaded
            // head is inserted just before <body>.
            if (htmlString.IndexOf("<head>", StringComparison.OrdinalIgnoreCase) == -1)
            {
                int index = htmlString.IndexOf("<html>", StringComparison.OrdinalIgnoreCase);
                htmlString = htmlString.Substring(index);
                int index1 = htmlString.IndexOf("<body>", StringComparison.OrdinalIgnoreCase);
                htmlString = htmlString.Insert(index1, htmlHeader);
            }
            //capture thumbnail
            string saveImageFile = savePath + SaveFile + "_smallnals.png";
            // The thumbnail name uses the SaveFile property, and the page path uses the saveFile
            // argument; SaveDragDrop passes the same value for both.
            SaveWebThumbnail(savePath + saveFile, saveImageFile);

            //get current html source            
            using (new FileStream("AlviriaSaveFile.txt", FileMode.Create, FileAccess.Write, FileShare.None))
            {
                // Opening this file with FileShare.None holds it exclusively for the block, so a
                // second caller reaching this point at the same time gets an IOException.
                try
                {
                    MemoryStream mStrm = new MemoryStream(4096);
                    ComStream ucomstr = new ComStream(mStrm);
                    // Serialises the browser's live document only to read its doctype; when
                    // BrowserDocument1 is null the call fails and the catch keeps the passed-in
                    // markup.
                    IPersistStreamInit perStrmInit = (IPersistStreamInit)BrowserDocument1;
                    perStrmInit.Save(ucomstr, 0);
                    UnicodeEncoding code = new UnicodeEncoding();

                    mStrm.Seek(0, SeekOrigin.Begin);
                    //Read the first 20 bytes from the stream
                    byte[] tmpByteStrmm = new byte[mStrm.Length];
                    int readByte = 0;
                    // The first read takes up to 20 bytes in one call, and the loop copies the
                    // rest byte by byte until the stream length is reached.
                    readByte = mStrm.Read(tmpByteStrmm, 0, 20);

                    // copy the stream to the byte array
                    while (readByte < mStrm.Length)
                    {
                        tmpByteStrmm[readByte++] = Convert.ToByte(mStrm.ReadByte());
                    }

                    // The bytes are decoded with the system ANSI code page; the result is used
                    // only to find the doctype.
                    string code_page = Encoding.Default.GetString(tmpByteStrmm);
                    HtmlSource = htmlString;

                    //Get doctype tag (maybe other tag)
                    int idx1 = code_page.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
                    if (idx1 != -1)
                    {
                        int endidx1 = code_page.IndexOf(">", idx1 + 1, StringComparison.OrdinalIgnoreCase);
                        // Keeps the doctype from "<!DOCTYPE" through the next ">", inclusive.
                        DocTypeTag = code_page.Substring(idx1, endidx1 - idx1 + 1);
                    }
                }
                catch
                {
                    HtmlSource = htmlString;
                }
            }

            //create new IHTMLDocument2 doc
            IHTMLDocument2 doc = new HTMLDocumentClass();
            // Parsing the markup into a fresh MSHTML document gives the processor a DOM separate
            // from the browser's document.
            try { doc.write(HtmlSource); doc.close(); }
            catch { throw new ApplicationException("Failed to save html to file."); }

            HtmlProcessor processor = null;
            try
            {
                processor = new HtmlProcessor(doc, this.LocationUrl, this.LocationName);
            }
            catch (Exception)
            {
                Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                throw new ApplicationException("Failed to get HtmlProcessor.");
            }
            //do replace
            int TotalSaveCount = 0;
            // Counts A, LINK and IMG elements as the progress total; a page with none counts as 6.
            IHTMLElementCollection eleColl = (IHTMLElementCollection)doc.all.tags("A");
            TotalSaveCount += eleColl.length;

            eleColl = (IHTMLElementCollection)doc.all.tags("LINK");
            TotalSaveCount += eleColl.length;
            eleColl = (IHTMLElementCollection)doc.all.tags("IMG");
            TotalSaveCount += eleColl.length;
            if (TotalSaveCount == 0) TotalSaveCount = 6;
            processor.TotalSaveCount = TotalSaveCount;
            //report progress bar position
            processor.CurrentSaveNumber = Convert.ToInt32(0.06 * (6 + TotalSaveCount));
            processor.updateRelativeLink();
            //construct new directory
            string Naked_saveFile = Path.GetFileNameWithoutExtension(saveFile);
            // For saveFile "-12345.htm" and savePath "Images\", files go to "Images\-12345\" and
            // the page refers to them as "./-12345/"; here BasePath is the top folder, not that
            // subfolder.
            string LocFilePath = savePath + Naked_saveFile + "\\";
            string RealPath = "./" + Naked_saveFile + "/";
            string BasePath = savePath; // "Images\"
            Directory.CreateDirectory(LocFilePath);

            // The counter is read while holding FileDownloader.mut, and the mutex is released at
            // once, so it is not held during downloads.
            FileDownloader.mut.WaitOne();
            Int32 nvalue = FileDownloader.counter; //there is variable for other things, so avoid to destroy it
            FileDownloader.mut.ReleaseMutex();
            // Only IMG src is processed, in image-only mode; any failure is ignored so the save
            // still reports a location.
            try { processor.SaveImageOnly = true; processor.saveHtmlElem(RealPath, BasePath, ref saveFile, "IMG", "src"); }
            catch { }
            // saveHtmlElem can rewrite saveFile through ref, so the rewritten name is what the app
            // receives.
            SaveFile = saveFile;
            Application.Current.Properties["SAVED_PAGE"] = this.SavePath + this.SaveFile;
            return 0;
        }

        /// <summary>
        /// Capture Webpage as single-file or done-file width img
        /// </summary>
        /// <param name="htmlString">str html from clipboard</param>
        /// <param name="savePath">Images/</param>
        /// <param name="saveFile">Saved file name</param>
        /// <param name="saveImage"> "false"</param>
        /// <returns></returns>
        private int SaveCompleteWebPage(string htmlString, string savePath, string saveFile, bool saveImage)
        {
            // Keeps the original name for saveHTML, because the saveHtmlElem calls below can
            // rewrite saveFile through ref.
            string saveFile1 = saveFile;

            //get html string
            if (IsDropHtml)
            {
                try
                {
                    WebClient client = new WebClient();
                    client.UseDefaultCredentials = true;
                    byte[] ret = client.DownloadData(LocationUrl);
                    HtmlSource = Encoding.ASCII.GetString(ret);
                    //check if charset=gb2312 in html's head
                    //if yes, reconvert the html string using this charset
                    int idx = HtmlSource.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                    int endidx = HtmlSource.IndexOf("\"", idx, StringComparison.OrdinalIgnoreCase);
                    string charset = HtmlSource.Substring(idx + "charset=".Length, endidx - idx - "charset=".Length);
                    if (charset != null)
                    {
                        if (charset.ToLower() != "iso-8859-1")
                        {
                            Encoding encode = Encoding.GetEncoding(charset);
                            HtmlSource = encode.GetString(ret);
                        }
                    }
                }
                catch (Exception) { }

                if (HtmlSource.IndexOf("<head>", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // Case-insensitive, so this finds the same tag as the "<head>" test above.
                    startIndex = HtmlSource.IndexOf("<HEAD>", StringComparison.OrdinalIgnoreCase);
                    if (startIndex != -1)
                    {
                        endIndex = HtmlSource.IndexOf("</HEAD>", StringComparison.OrdinalIgnoreCase);
                        if (endIndex == -1)
                        {
                            endIndex = HtmlSource.IndexOf("</head>", StringComparison.OrdinalIgnoreCase) + "</head>".Length;
                        }
                        else
                            endIndex = endIndex + "</HEAD>".Length;
                        htmlHeader = HtmlSource.Substring(startIndex, endIndex - startIndex);
                        //get title string
                        string LocationNameTmp = null;
                        int val2 = -1;
                        int val = htmlHeader.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
                        if (val != -1)
                        {
                            val2 = htmlHeader.IndexOf("</title>", val, StringComparison.OrdinalIgnoreCase);
                            // Same title cut as the picture path: the start offset equals val plus
                            // the length of "<title>".
                            LocationNameTmp = htmlHeader.Substring(val + "</title>".Length - 1, val2 - val - "</title>".Length + 1);
                            LocationNameTmp = LocationNameTmp.Replace("\n", "");
                            char[] charsToTrim = { ' ' };
                            LocationNameTmp = LocationNameTmp.TrimStart(charsToTrim);
                            LocationName = LocationNameTmp;
                        }
                    }
                    else
                    {
                        Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                        return -1; //no header
                    }
                }
                // Only for dropped HTML: markup without a head is cut to start at <html> and gets
                // the downloaded head before <body>.
                if (htmlString.IndexOf("<head>", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    int index = htmlString.IndexOf("<html>", StringComparison.OrdinalIgnoreCase);
                    htmlString = htmlString.Substring(index);
                    int index1 = htmlString.IndexOf("<body>", StringComparison.OrdinalIgnoreCase);
                    htmlString = htmlString.Insert(index1, htmlHeader);
                }
            }

            //capture thumbnail
            string saveImageFile = savePath + SaveFile + "_smallnals.png";
            // The thumbnail is written before the page is rebuilt, so it exists even if a later
            // step throws.
            SaveWebThumbnail(savePath + saveFile, saveImageFile);

            //get current html source
            try
            {
                MemoryStream mStrm = new MemoryStream(4096);
                ComStream ucomstr = new ComStream(mStrm);
                // A null BrowserDocument1 makes this fail; the catch then uses the passed-in
                // markup and leaves DocTypeTag unchanged.
                IPersistStreamInit perStrmInit = (IPersistStreamInit)BrowserDocument1;
                perStrmInit.Save(ucomstr, 0);
                UnicodeEncoding code = new UnicodeEncoding();

                mStrm.Seek(0, SeekOrigin.Begin);
                //Read the first 20 bytes from the stream
                byte[] tmpByteStrmm = new byte[mStrm.Length];
                int readByte = 0;
                readByte = mStrm.Read(tmpByteStrmm,0,20);

                // copy the stream to the byte array
                while (readByte < mStrm.Length)
                {
                    tmpByteStrmm[readByte++] = Convert.ToByte(mStrm.ReadByte());
                }

                string code_page = Encoding.Default.GetString(tmpByteStrmm);
                HtmlSource = htmlString;

                //Get doctype tag (maybe other tag)
                int idx1 = code_page.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
                if (idx1 != -1)
                {
                    int endidx1 = code_page.IndexOf(">", idx1 + 1, StringComparison.OrdinalIgnoreCase);
                    DocTypeTag = code_page.Substring(idx1, endidx1 - idx1 + 1);
                }                
            }
            catch
            {
                HtmlSource = htmlString;
            }

            //Remove <script> and <base>
            removeHtmlTag("script", ref HtmlSource);
            // Script and base elements are removed from the markup before it is parsed into the
            // new document, so the saved copy is built without them.
            removeHtmlTag("base", ref HtmlSource);

            //create new IHTMLDocument2 doc
            IHTMLDocument2 doc = new HTMLDocumentClass();
            try { doc.write(HtmlSource); doc.close(); }
            catch
            {
                // A parse failure tells the app the operation was cancelled before throwing.
                Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                throw new ApplicationException("Failed to save html to file.");
            }

            HtmlProcessor processor = null;
            try
            {
                processor = new HtmlProcessor(doc, this.LocationUrl, this.LocationName);
            }
            catch (Exception)
            {
                throw new ApplicationException("Failed to get HtmlProcessor.");
            }
            //do replace
            int TotalSaveCount = 0;
            // The progress total covers every tag type handled below, plus STYLE for the
            // stylesheet step; with none found it counts as 6.
            IHTMLElementCollection eleColl = (IHTMLElementCollection)doc.all.tags("A");
            TotalSaveCount += eleColl.length;

            eleColl = (IHTMLElementCollection)doc.all.tags("LINK");
            TotalSaveCount += eleColl.length;
            eleColl = (IHTMLElementCollection)doc.all.tags("IMG");
            TotalSaveCount += eleColl.length;
            eleColl = (IHTMLElementCollection)doc.all.tags("TD");
            TotalSaveCount += eleColl.length;
            eleColl = (IHTMLElementCollection)doc.all.tags("P");
            TotalSaveCount += eleColl.length;
            eleColl = (IHTMLElementCollection)doc.all.tags("BODY");
            TotalSaveCount += eleColl.length;
            eleColl = (IHTMLElementCollection)doc.all.tags("TABLE");
            TotalSaveCount += eleColl.length;
            eleColl = (IHTMLElementCollection)doc.all.tags("INPUT");
            TotalSaveCount += eleColl.length;
            eleColl = (IHTMLElementCollection)doc.all.tags("STYLE");
            TotalSaveCount += eleColl.length;
            if (TotalSaveCount == 0) TotalSaveCount = 6;
            processor.TotalSaveCount = TotalSaveCount;
            //report progress bar position
            processor.CurrentSaveNumber = Convert.ToInt32(0.06*(6 + TotalSaveCount));
            processor.updateRelativeLink();
            //construct new directory
            string Naked_saveFile = Path.GetFileNameWithoutExtension(saveFile);
            string LocFilePath = savePath + Naked_saveFile + "\\";
            string RealPath = "./" + Naked_saveFile + "/";
            // Unlike the picture path, BasePath here is the page's own subfolder, for example
            // "Images\-12345\".
            string BasePath = savePath + Naked_saveFile + "\\";
            Directory.CreateDirectory(LocFilePath);

            FileDownloader.mut.WaitOne();
            Int32 nvalue = FileDownloader.counter; //there is variable for other things, so avoid to destroy it
            FileDownloader.mut.ReleaseMutex();
            // Each tag and attribute pair runs in its own try, so one failing resource type does
            // not stop the rest.
            try
            { processor.saveHtmlElem(RealPath, BasePath, ref saveFile, "LINK", "href"); }
            catch { }
            try
            { processor.saveHtmlElem(RealPath, BasePath, ref saveFile, "IMG", "src"); }
            catch { }
            try
            { processor.saveHtmlElem(RealPath, BasePath, ref saveFile, "TD", "background"); }
            catch { }
            try
            { processor.saveHtmlElem(RealPath, BasePath, ref saveFile, "P", "background"); }
            catch { }
            try
            { processor.saveHtmlElem(RealPath, BasePath, ref saveFile, "BODY", "background"); }
            catch { }
            try
            { processor.saveHtmlElem(RealPath, BasePath, ref saveFile, "TABLE", "background"); }
            catch { }
            try
            { processor.saveHtmlElem(RealPath, BasePath, ref saveFile, "INPUT", "src"); }
            catch { }
            // The stylesheet and final HTML saves are not wrapped, so their exceptions reach
            // SaveDragDrop, which rethrows them as ApplicationException.
            processor.saveStyleSheet(RealPath, BasePath, saveFile);
            // The page is written under the original name, with the doctype taken from the live
            // document when one was found.
            processor.saveHTML(doc, savePath, saveFile1, LocationUrl, DocTypeTag);
            return 0;
        }//end of SaveCompleteWebPage
    }
}
