/*
 * Captures a Firefox page in one of three ways: an asynchronous full-page screenshot with a
 * cropped thumbnail, HTML taken from the clipboard or from a dropped HTML string, or a dropped
 * image file copied into the save folder. SaveAppFile picks the path from CaptureType. The HTML
 * paths end in SaveCompleteWebPage or SaveWebPicture, which download the page again to recover its
 * head section, load the markup into an MSHTML document and hand it to HtmlProcessor to fetch
 * linked resources and write files. Results are reported through Application.Current.Properties
 * keys (SAVED_PAGE, thumbnailDone, progressBar) and through inherited fields such as SaveFile,
 * SavePath and HtmlSource, which the steps read and overwrite in turn.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Runtime.InteropServices;
using System.IO;
using System.Net;
using mshtml;
using Utilities.Global;

namespace CaptureUtils
{
    /// <summary>
    /// Extends the IE capture class, reusing its clipboard and global-memory interop wrappers, COM
    /// stream types and save fields, and overrides the save entry points.
    /// </summary>
    public class CaptureFireFoxDocument : CaptureIEDocument

    {
        #region members
        /// <summary>
        /// SaveDragDrop sets this just before it passes a dropped HTML string to
        /// SaveCompleteWebPage; when true, that method downloads LocationUrl again to rebuild the
        /// head section.
        /// </summary>
        bool _isDropHtml;

        public bool IsDropHtml
        {
            get { return _isDropHtml; }
            set { _isDropHtml = value; }
        }

        /// <summary>
        /// There is one screenshot component per document, and the completion handler disposes it
        /// at the end of each capture.
        /// </summary>
        private WebsitesScreenshot.WebsitesScreenshot __CaptureWebpageAsync = new WebsitesScreenshot.WebsitesScreenshot("YOUR_WEBSITESSCREENSHOT_LICENSE_KEY");
        #endregion
      
        #region methods
        /// <summary>
        /// Starts an asynchronous capture at a browser width of 1024 pixels, and the result arrives
        /// in SaveWebPageImageCompleted; nothing happens when LocationUrl is null.
        /// </summary>
        public void SaveWebPageImage()
        {
            if (LocationUrl == null)
                return;

            __CaptureWebpageAsync.BrowserWidth = 1024;
            // The handler is attached on every call, so calling this repeatedly adds repeated
            // subscriptions.
            __CaptureWebpageAsync.CaptureResult += new WebsitesScreenshot.WebsitesScreenshot.CaptureResultEventHandler(SaveWebPageImageCompleted);
            __CaptureWebpageAsync.CaptureWebpageAsync(LocationUrl);
        }

        /// <summary>
        /// Runs when the capture finishes. Unless the save mode is SAVE_FOLDER, the file name
        /// becomes the hash of the URL joined with the current time, plus .png; a hash of 1234567
        /// gives 1234567.png, and a negative hash gives a name such as -42.png.
        /// </summary>
        public void SaveWebPageImageCompleted(WebsitesScreenshot.WebsitesScreenshot.Result pResult)
        {
            SaveFile = SaveMode == Global.SaveMode.SAVE_FOLDER ? SaveFile : (LocationUrl + DateTime.Now).GetHashCode().ToString() + ".png";

            // On success the full image and a thumbnail are written; on any other result only the
            // disposal and the SAVED_PAGE update below run.
            if (pResult == WebsitesScreenshot.WebsitesScreenshot.Result.Success)
            {
                __CaptureWebpageAsync.ImageFormat =
                       WebsitesScreenshot.WebsitesScreenshot.ImageFormats.PNG;

                System.Drawing.Bitmap tmpbitmap = __CaptureWebpageAsync.GetImage();

                __CaptureWebpageAsync.SaveImage(SavePath + SaveFile);

                // Keeps the top 768 rows, or the whole image if it is shorter, before scaling to
                // 142x80: a 1024x3000 capture yields a 1024x768 slice, and a 1024x500 capture
                // keeps all 500 rows.
                int cutImageHeight = 768;
                if (tmpbitmap.Height < cutImageHeight)
                    cutImageHeight = tmpbitmap.Height;

                System.Drawing.Rectangle cloneRect = new System.Drawing.Rectangle(0, 0, tmpbitmap.Width, cutImageHeight);
                System.Drawing.Bitmap cloneBitmap = tmpbitmap.Clone(cloneRect, tmpbitmap.PixelFormat);

                System.Drawing.Size newsz = new System.Drawing.Size(142, 80);
                cloneBitmap = (System.Drawing.Bitmap)resizeImage(cloneBitmap, newsz);

                // The thumbnail name is the full saved file name plus a suffix, so 1234567.png
                // produces 1234567.png_smallnals.png.
                cloneBitmap.Save(SavePath + SaveFile + "_smallnals.png");
                // Signals through the shared application properties that the thumbnail file now
                // exists.
                System.Windows.Application.Current.Properties["thumbnailDone"] = true;
                tmpbitmap.Dispose();
                cloneBitmap.Dispose();
            }
            __CaptureWebpageAsync.Dispose();

            // SelectSaveMode must already be stored in the application properties; the unboxing
            // cast throws if the entry is missing or holds another type.
            Global.SaveMode mode = (Global.SaveMode)System.Windows.Application.Current.Properties["SelectSaveMode"];
            // For AllSubPages the folder is reported; otherwise the full path of the saved image
            // is reported.
            if (mode == Global.SaveMode.AllSubPages)
            {
                System.Windows.Application.Current.Properties["SAVED_PAGE"] = SavePath;
            }
            else             
                System.Windows.Application.Current.Properties["SAVED_PAGE"] = SavePath + SaveFile;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="handle">Handle of the window cotaining the HTML document.</param>
        public CaptureFireFoxDocument(IntPtr handle)
        {
            WinHandl = handle;

            // LocationUrl has not been set by this constructor yet. GetExtension returns null for
            // a null path and an empty string when there is no extension, and both cases fall back
            // to .htm.
            string extname = Path.GetExtension(LocationUrl);                //get file extension
            if (extname == null || extname == "")
                extname = ".htm";
            // Joining the current time into the hashed text gives the same URL different names
            // when it is captured at different moments.
            SaveFile = (LocationUrl + DateTime.Now).GetHashCode().ToString() + extname;
        }

        /// <summary>
        /// Builds the document from a URL and a display name rather than from a live browser.
        /// BrowserDocument1 is cleared, so unless it is assigned later, the COM persistence step in
        /// the save methods fails and falls into their catch blocks.
        /// </summary>
        public CaptureFireFoxDocument(IntPtr pHandl, string loUrl, string loName)
        {
            try
            {
                this.WinHandl = pHandl;
                this.BrowserDocument1 = null;

                this.LocationName = loName;
                this.LocationUrl = loUrl;

                Title = LocationName;
                // Source is read from DomainName here, before DomainName1 is assigned from the URI
                // authority further down.
                Source = DomainName;
                Link = LocationUrl;

                Uri uri = null;

                if (!string.IsNullOrEmpty(loUrl))
                {
                    // new Uri throws for a relative or malformed string; the catch below logs the
                    // error and skips every remaining assignment.
                    uri = new Uri(loUrl);
                    // Authority is the host plus any non-default port.
                    DomainName1 = uri.Authority;
                }

                // A hash string contains only digits and an optional minus sign, so .htm is always
                // appended below.
                SaveFile = (LocationUrl + DateTime.Now).GetHashCode().ToString();

                if (!SaveFile.EndsWith(".htm"))
                    SaveFile += ".htm";

                // The image base name hashes the URL alone, so it repeats for the same URL within
                // one process.
                SaveImageFile = (LocationUrl).GetHashCode().ToString();
                SaveImage = true;
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
            }
        }

        /// <summary>
        /// save_website triggers the asynchronous screenshot; every other capture type is treated
        /// as dropped text and goes through SaveDragDrop.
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
                this.SaveDragDrop();
            }
        }

        /// <summary>
        /// When ThumbnailFileName is set, its folder and file name replace SavePath and SaveFile,
        /// so the output lands next to that file.
        /// </summary>
        public override void SaveDragDrop()
        {
            if (ThumbnailFileName != null)
            {
                SavePath = Path.GetDirectoryName(ThumbnailFileName) + "\\";

                SaveFile = Path.GetFileName(ThumbnailFileName);
            }

            try
            {
                if (DragdropType == "text")
                {
                    //use the HTML Format to save drap & drop information.
                    //step 1: clean the clip board.
                    if (CaptureIEDocument.OpenClipboard(WinHandl))
                    {
                        CaptureIEDocument.EmptyClipboard();
                        CaptureIEDocument.CloseClipboard();
                    }
                    //step 2: get the clip board info in HTML format.
                    uint hmemGlobal = CaptureIEDocument.RegisterClipboardFormatA("HTML Format");
                    // HTML Format is checked only after the clipboard has been emptied. If it is
                    // still offered, the clipboard data is used; otherwise the dropped HTML string
                    // is used.
                    if (CaptureIEDocument.IsClipboardFormatAvailable(hmemGlobal))
                    {
                        if (CaptureIEDocument.OpenClipboard(WinHandl))
                        {
                            IntPtr hglb = CaptureIEDocument.GetClipboardData(hmemGlobal);
                            IntPtr dataCopy;

                            // Locking the global handle gives a readable pointer. All GlobalSize
                            // bytes are copied and decoded as UTF-8, which is the encoding the
                            // HTML Format clipboard type uses.
                            dataCopy = CaptureIEDocument.GlobalLock(hglb);
                            uint size = CaptureIEDocument.GlobalSize(hglb);

                            byte[] copybuffer = new byte[size];
                            System.Runtime.InteropServices.Marshal.Copy(dataCopy, copybuffer, 0, (int)size);
                            string copyStr = System.Text.Encoding.UTF8.GetString(copybuffer);

                            // Cuts away the clipboard header lines in front of the doctype. When
                            // no doctype is found, IndexOf returns -1, Remove throws, and the
                            // outer catch turns that into ApplicationException.
                            int startIndex = copyStr.IndexOf("<!DOCTYPE HTML", StringComparison.OrdinalIgnoreCase);
                                copyStr = copyStr.Remove(0, startIndex);

                               // The clipboard is unlocked and closed once the bytes are copied,
                               // before the slower page save starts.
                               CaptureIEDocument.GlobalUnlock(hglb);
                               CaptureIEDocument.CloseClipboard();

                            SaveCompleteWebPage(copyStr, SavePath, this.SaveFile, this.SaveImage);
                        }
                    }
                    else
                    {
                        // The dropped string is trimmed to start at the doctype only when one is
                        // present; otherwise it is kept whole.
                        int low_startIndex = DropHtmlString.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
                        if (low_startIndex != -1) {
                            DropHtmlString = DropHtmlString.Substring(low_startIndex);
                        }
                                                
                        // With no known URL, the URL is taken as the text after SourceURL: up to
                        // the first <html> tag, including any whitespace between them, and it also
                        // becomes the display name.
                        if (LocationUrl == null)
                        {
                            int urlStartindex = DropHtmlString.IndexOf("SourceURL:", StringComparison.OrdinalIgnoreCase) + "SourceURL:".Length;
                            int urlEndindex = DropHtmlString.IndexOf("<html>", StringComparison.OrdinalIgnoreCase);
                            LocationUrl = DropHtmlString.Substring(urlStartindex, urlEndindex - urlStartindex);
                            LocationName = LocationUrl;
                        }
                        
                        // Picture-only mode saves just the page images; otherwise the complete
                        // page with its resources is saved.
                        if (IsSavePictureOnly)
                        {
                            SaveWebPicture(DropHtmlString, SavePath, this.SaveFile, this.SaveImage);
                        }
                        else
                        {
                            // Setting this flag makes SaveCompleteWebPage download the page again
                            // to recover its head and title.
                            IsDropHtml = true;
                            SaveCompleteWebPage(DropHtmlString, SavePath, this.SaveFile, this.SaveImage);
                        }
                    }
                }
                else if (DragdropType == "image")
                {
                    //save binary drag information to associated file.
                    string extname = Path.GetExtension(_dragdropFileName).ToLower();
                    // Only .jpg, .png and .bmp drops are saved, and any other extension is ignored
                    // without error; the extension is lower-cased first, so .JPG also qualifies.
                    if (extname == ".jpg" || extname == ".png" || extname == ".bmp")
                    {
                        try
                        {
                            // The copy is named after SaveImageFile (the URL hash set in the
                            // constructor) and keeps the dropped file's extension.
                            string savefile = SavePath + this.SaveImageFile + extname;
                            System.Drawing.Image tmpimg = System.Drawing.Image.FromFile(_dragdropFileName);
                            tmpimg.Save(savefile);
                            // The progress key is set to OPERATION_CANCELED here even after a
                            // successful copy.
                            System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                        }
                        catch (Exception ex)
                        {
                            Global.Logger.Error("Error error logging", ex);

                            throw new ApplicationException("Failed to save dropped file from FireFox.");
                        }
                    }
                }
                return;
            }
            catch (Exception)
            {
                // Every failure in either branch, including the inner rethrow, surfaces as the
                // same ApplicationException, without the original exception attached.
                throw new ApplicationException("Failed to save dropped file from FireFox.");
            }
        }

        /// <summary>
        /// Saves only the images of a dropped page. It downloads LocationUrl again to get the head
        /// section and title, inserts that head into htmlString when the string has none, parses
        /// the result with MSHTML and has HtmlProcessor save the IMG src files. startIndex,
        /// endIndex and htmlHeader are inherited fields that this method overwrites.
        /// </summary>
        private int SaveWebPicture(String htmlString, String savePath, String saveFile, bool saveImage)
        {
            try
            {
                WebClient myWebClient = new WebClient();
                myWebClient.UseDefaultCredentials = true;

                // The page is downloaded with the current user's credentials and first decoded as
                // ASCII, only so the charset declaration can be found.
                byte[] myBuffer = myWebClient.DownloadData(LocationUrl);
                HtmlSource = System.Text.Encoding.ASCII.GetString(myBuffer);

                // The charset is the text between charset= and the next double quote, so
                // charset=utf-8" yields utf-8, which is used to decode the bytes again. Any
                // failure here, such as a missing charset or an unknown encoding name, is
                // swallowed, and HtmlSource keeps its ASCII text or its previous value.
                int index0 = HtmlSource.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                int index1 = HtmlSource.IndexOf("\"", index0, StringComparison.OrdinalIgnoreCase);
                string charset = HtmlSource.Substring(index0 + "charset=".Length, (index1 - index0) - "charset=".Length);

                // When the charset is iso-8859-1, the ASCII decode is kept.
                if (charset != null && charset.ToLower() != "iso-8859-1")
                {
                    Encoding myEncoding = Encoding.GetEncoding(charset);
                    HtmlSource = myEncoding.GetString(myBuffer);
                }
            }
            catch (Exception)
            {
            }

            //Retrieve the <head> section in the <html> document, we save it in strings "htmlHeader". we need to insert it 
            //back to the htmlString.
            if (HtmlSource.IndexOf("<HEAD>", StringComparison.OrdinalIgnoreCase) != -1)
            {
                startIndex = HtmlSource.IndexOf("<HEAD>", StringComparison.OrdinalIgnoreCase);
                if (startIndex != -1)
                {
                    // endIndex is moved past the closing tag so the slice includes it; <HEAD> at
                    // 10 and </HEAD> at 50 give a 47-character substring starting at 10.
                    endIndex = HtmlSource.IndexOf("</HEAD>", StringComparison.OrdinalIgnoreCase);
                    if (endIndex == -1)
                        endIndex = (HtmlSource.IndexOf("</head>", StringComparison.OrdinalIgnoreCase)) + "</head>".Length;
                    else
                        endIndex = endIndex + "</HEAD>".Length;

                    htmlHeader = HtmlSource.Substring(startIndex, endIndex - startIndex);

                    #region fix bugs: begin
                    //Seems get no title infomation in FireFox.
                    string uriTitleName = null;
                    int titleEndIndex = -1;
                    // The title text between the tags has its line breaks removed and leading
                    // spaces trimmed, then becomes LocationName. With <title> at 0 and </title> at
                    // 12, the substring starts at 7 and is 5 characters long.
                    int titleStartIndex = htmlHeader.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
                    if (titleStartIndex != -1)
                    {
                        titleEndIndex = htmlHeader.IndexOf("</title>", titleStartIndex, StringComparison.OrdinalIgnoreCase);
                        uriTitleName = htmlHeader.Substring(titleStartIndex + "</title>".Length - 1, (titleEndIndex - titleStartIndex) - "</title>".Length + 1);

                        string newOne;
                        newOne = uriTitleName.Replace("\n", "");
                        char[] opts = new char[] { ' ' };
                        newOne = newOne.TrimStart(opts);

                        LocationName = newOne;
                    }
                    #endregion end
                }

                else
                {

                    System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                    return -1;
                }

            }
            // If the dropped markup has no head, it is cut to start at <html>, and the downloaded
            // head is inserted just before <body>.
            int indexes = htmlString.IndexOf("<head>", StringComparison.OrdinalIgnoreCase);

            if (indexes == -1)
            {
                int startindexes = htmlString.IndexOf("<html>", StringComparison.OrdinalIgnoreCase);
                htmlString = htmlString.Substring(startindexes);

                int html_head_index = htmlString.IndexOf("<body>", StringComparison.OrdinalIgnoreCase);
                htmlString = htmlString.Insert(html_head_index, htmlHeader);
            }
            //create thumb
            string thumbnail = savePath + SaveFile + "_smallnals.png";
            // The thumbnail name uses the SaveFile property while the page path uses the saveFile
            // parameter; the callers in this class pass this.SaveFile, so the two match.
            SaveWebThumbnail(savePath + saveFile, thumbnail);

            using (FileStream fs = new FileStream("PageSaveFile.txt", FileMode.Create, FileAccess.Write, FileShare.None))
            {
                //open internet explorer html accessor.
                try
                {
                    //retrieve HTML header.
                    int num = -1;
                    Byte[] buffer;

                    // The live browser document is persisted through IPersistStreamInit into a
                    // memory stream only to read its doctype tag; the page content still comes
                    // from htmlString.
                    MemoryStream strm = new MemoryStream(4096);
                    // ReSharper disable once RedundantCast
                    CaptureIEDocument.ComStream szout = new CaptureIEDocument.ComStream(strm);
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    CaptureIEDocument.IPersistStreamInit inter = (CaptureIEDocument.IPersistStreamInit)BrowserDocument1;
                    inter.Save(szout, 0);

                    Encoding enc = new UnicodeEncoding();
                    strm.Seek(0, SeekOrigin.Begin);

                    buffer = new Byte[strm.Length];
                    // The first read takes up to 20 bytes, and the rest are copied one byte at a
                    // time until the buffer holds the whole stream.
                    num = strm.Read(buffer, 0, 20);
                    while (num < strm.Length)
                        buffer[num++] = Convert.ToByte(strm.ReadByte());

                    string result = Encoding.Default.GetString(buffer);
                    HtmlSource = htmlString;

                    // DocTypeTag receives the full <!DOCTYPE ...> tag, up to its first closing
                    // angle bracket.
                    int s_index = result.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
                    if (s_index != -1)
                    {
                        int e_index = result.IndexOf(">", s_index + 1);
                        DocTypeTag = result.Substring(s_index, (e_index - s_index) + 1);
                    }
                }
                catch
                {
                    // If there is no browser document or persistence fails, the dropped markup is
                    // still used as the source.
                    HtmlSource = htmlString;
                }
            }

            // Writing the markup into a new MSHTML document parses it so that elements can be
            // queried by tag name.
            IHTMLDocument2 doc = new HTMLDocumentClass();
            try
            {
                doc.write(new object[] { HtmlSource });
                doc.close();
            }
            catch
            {
                throw new ApplicationException("Failed to save html to file.");
            }

            HtmlProcessor htmlProcessor = null;
            try
            {
                htmlProcessor = new HtmlProcessor(doc, LocationUrl, LocationName);
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";

                throw new ApplicationException("Failed to get HtmlProcessor.");
            }

            //Configure documents
            int saveCount = 0;
            IHTMLElementCollection elemCollection;
            // The progress total counts A, LINK and IMG elements, using 6 when there are none. The
            // starting number is 6% of (6 + total), so 44 elements give Convert.ToInt32(3.0) = 3.
            elemCollection = (IHTMLElementCollection)doc.all.tags("A"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("LINK"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("IMG"); saveCount += elemCollection.length;
            if (saveCount == 0) saveCount = 6;
            htmlProcessor.TotalSaveCount = saveCount;
            htmlProcessor.CurrentSaveNumber = System.Convert.ToInt32(0.06 * (6 + saveCount));
            //Update links
            htmlProcessor.updateRelativeLink();
            //Save resources
            string htmlResourceName = Path.GetFileNameWithoutExtension(saveFile); // image folder name
            // The resource folder is named after the file without its extension, so 1234.htm gives
            // folder 1234 and the relative prefix ./1234/.
            string htmlResourcePath = savePath + htmlResourceName + "\\";	//img folder path
            string htmlResourcePathRel = "./" + htmlResourceName + "/";
            // Here htmlPath is the save folder itself, whereas SaveCompleteWebPage uses the
            // resource folder.
            string htmlPath = savePath;                                    //file path to save
            Directory.CreateDirectory(htmlResourcePath);

            // Waits for the shared downloader mutex and releases it at once, so this step starts
            // only after any current holder has let go; the mutex is not held during the saves
            // below.
            FileDownloader.mut.WaitOne();
            FileDownloader.mut.ReleaseMutex();

            try
            {
                // Only IMG src files are saved, with SaveImageOnly set. saveHtmlElem may change
                // saveFile through ref, and its errors are ignored.
                htmlProcessor.SaveImageOnly = true;
                htmlProcessor.saveHtmlElem(htmlResourcePathRel, htmlPath, ref saveFile, "IMG", "src");
            }
            catch { }

            SaveFile = saveFile; //Since may have handled another saveFile here, so we need to record it for latter use.

            // SAVED_PAGE receives the full path built from the possibly updated SaveFile.
            System.Windows.Application.Current.Properties["SAVED_PAGE"] = SavePath + SaveFile;
                                                         
            return 0;
        }

        /// <summary>
        /// Saves a page together with its resources. For dropped HTML it first downloads the page
        /// again to recover the head and title, as SaveWebPicture does. It then removes script and
        /// base tags, parses the markup with MSHTML, rewrites relative links, downloads resources
        /// for several tag types into a folder named after the file, and writes the page through
        /// saveHTML.
        /// </summary>
        private int SaveCompleteWebPage(String htmlString, String savePath, String saveFile, bool saveImage)
        {
            // Keeps the name as it was passed in, because saveHtmlElem can change saveFile by ref
            // while saveHTML still receives this original name.
            String saveFileRel = saveFile;
            if (IsDropHtml)
            {
                try
                {
                    WebClient myWebClient = new WebClient();
                    myWebClient.UseDefaultCredentials = true;

                    byte[] myBuffer = myWebClient.DownloadData(LocationUrl);
                    HtmlSource = System.Text.Encoding.ASCII.GetString(myBuffer);

                    // The charset value is read the same way as in SaveWebPicture, and any failure
                    // likewise keeps the ASCII decode or the earlier HtmlSource.
                    int index0 = HtmlSource.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                    int index1 = HtmlSource.IndexOf("\"", index0);
                    string charset = HtmlSource.Substring(index0 + "charset=".Length, (index1 - index0) - "charset=".Length);

                    if (charset != null && charset.ToLower() != "iso-8859-1")
                    {
                        Encoding myEncoding = Encoding.GetEncoding(charset);
                        HtmlSource = myEncoding.GetString(myBuffer);
                    }
                }
                catch (Exception)
                {
                }

                //Retrieve the <head> section in the <html> document, we save it in strings "htmlHeader". we need to insert it 
                //back to the htmlString.
                if (HtmlSource.IndexOf("<head>", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    startIndex = HtmlSource.IndexOf("<HEAD>", StringComparison.OrdinalIgnoreCase);
                    if (startIndex != -1)
                    {
                        endIndex = HtmlSource.IndexOf("</HEAD>", StringComparison.OrdinalIgnoreCase);
                        if (endIndex == -1)
                            endIndex = (HtmlSource.IndexOf("</head>", StringComparison.OrdinalIgnoreCase)) + "</head>".Length;
                        else
                            endIndex = endIndex + "</HEAD>".Length;

                        htmlHeader = HtmlSource.Substring(startIndex, endIndex - startIndex);

                        #region fix bugs: begin
                        //Seems get no title infomation in FireFox.
                        string uriTitleName = null;
                        int titleEndIndex = -1;
                        int titleStartIndex = htmlHeader.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
                        if (titleStartIndex != -1)
                        {
                            titleEndIndex = htmlHeader.IndexOf("</title>", titleStartIndex, StringComparison.OrdinalIgnoreCase);
                            uriTitleName = htmlHeader.Substring(titleStartIndex + "</title>".Length - 1, (titleEndIndex - titleStartIndex) - "</title>".Length + 1);

                            string newOne;
                            newOne = uriTitleName.Replace("\n", "");
                            char[] opts = new char[] { ' ' };
                            newOne = newOne.TrimStart(opts);

                            LocationName = newOne;
                        }
                        #endregion end
                    }

                    else
                    {

                        System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                        return -1;
                    }

                }

                // Dropped markup without a head gets the downloaded head inserted just before
                // <body>, after being cut to start at <html>.
                int index = htmlString.IndexOf("<head>", StringComparison.OrdinalIgnoreCase);

                if (index == -1)
                {
                    int startindex = htmlString.IndexOf("<html>", StringComparison.OrdinalIgnoreCase);
                    htmlString = htmlString.Substring(startindex);

                    int html_head_index = htmlString.IndexOf("<body>", StringComparison.OrdinalIgnoreCase);
                    htmlString = htmlString.Insert(html_head_index, htmlHeader);
                }
            }

            //create thumb
            string thumbnail = savePath + SaveFile + "_smallnals.png";
            SaveWebThumbnail(savePath + saveFile, thumbnail);

                try
                {
                    //retrieve HTML header.
                    int num = -1;
                    Byte[] buffer;

                    MemoryStream strm = new MemoryStream(4096);
                    // ReSharper disable once RedundantCast
                    CaptureIEDocument.ComStream szout = new CaptureIEDocument.ComStream(strm);
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    CaptureIEDocument.IPersistStreamInit inter = (CaptureIEDocument.IPersistStreamInit)BrowserDocument1;
                    // This persistence step exists only to capture DocTypeTag, which saveHTML
                    // receives at the end.
                    inter.Save(szout, 0);

                    Encoding enc = new UnicodeEncoding();
                    strm.Seek(0, SeekOrigin.Begin);

                    buffer = new Byte[strm.Length];
                    num = strm.Read(buffer, 0, 20);
                    while (num < strm.Length)
                        buffer[num++] = Convert.ToByte(strm.ReadByte());

                    string result = Encoding.Default.GetString(buffer);
                    HtmlSource = htmlString;

                    int s_index = result.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
                    if (s_index != -1)
                    {
                        int e_index = result.IndexOf(">", s_index + 1);
                        DocTypeTag = result.Substring(s_index, (e_index - s_index) + 1);
                    }
                }
                catch
                {
                    HtmlSource = htmlString;
                }

            // Removes script and base tags from HtmlSource before parsing; a base tag would
            // otherwise change how relative links resolve.
            removeHtmlTag("script", ref HtmlSource);
            removeHtmlTag("base", ref HtmlSource);

            IHTMLDocument2 doc = new HTMLDocumentClass();
            try
            {
                doc.write(new object[] { HtmlSource });
                doc.close();
            }
            catch
            {
                System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                throw new ApplicationException("Failed to save html to file.");
            }

            HtmlProcessor htmlProcessor = null;
            try
            {
                htmlProcessor = new HtmlProcessor(doc, LocationUrl, LocationName);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed to get HtmlProcessor.");
            }

            //Configure documents
            int saveCount = 0;
            IHTMLElementCollection elemCollection;
            // The progress total here also counts TD, P, BODY, TABLE, INPUT and STYLE elements,
            // the same tag kinds whose resources are saved below.
            elemCollection = (IHTMLElementCollection)doc.all.tags("A"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("LINK"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("IMG"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("TD"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("P"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("BODY"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("TABLE"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("INPUT"); saveCount += elemCollection.length;
            elemCollection = (IHTMLElementCollection)doc.all.tags("STYLE"); saveCount += elemCollection.length;
            if (saveCount == 0) saveCount = 6;
            htmlProcessor.TotalSaveCount = saveCount;
            htmlProcessor.CurrentSaveNumber = System.Convert.ToInt32(0.06 * (6 + saveCount));
            //Update links
            htmlProcessor.updateRelativeLink();
            //Save resources
            string htmlResourceName = Path.GetFileNameWithoutExtension(saveFile); // image folder name
            string htmlResourcePath = savePath + htmlResourceName + "\\";	//img folder path
            string htmlResourcePathRel = "./" + htmlResourceName + "/";
            // Unlike SaveWebPicture, resources are written into the resource folder rather than
            // beside the page.
            string htmlPath = savePath + htmlResourceName + "\\";        //file path to save
            Directory.CreateDirectory(htmlResourcePath);

            FileDownloader.mut.WaitOne();
            FileDownloader.mut.ReleaseMutex();

            // Each tag and attribute pair is saved in its own try, so a failure for one kind does
            // not stop the others.
            try
            {
                htmlProcessor.saveHtmlElem(htmlResourcePathRel, htmlPath, ref saveFile, "LINK", "href");
            }
            catch { }
            try
            {
                htmlProcessor.saveHtmlElem(htmlResourcePathRel, htmlPath, ref saveFile, "IMG", "src");
            }
            catch { }
            try
            {
                htmlProcessor.saveHtmlElem(htmlResourcePathRel, htmlPath, ref saveFile, "TD", "background");
            }
            catch { }
            try
            {
                htmlProcessor.saveHtmlElem(htmlResourcePathRel, htmlPath, ref saveFile, "P", "background");
            }
            catch { }
            try
            {
                htmlProcessor.saveHtmlElem(htmlResourcePathRel, htmlPath, ref saveFile, "BODY", "background");
            }
            catch { }
            try
            {
                htmlProcessor.saveHtmlElem(htmlResourcePathRel, htmlPath, ref saveFile, "TABLE", "background");
            }
            catch { }
            try
            {
                htmlProcessor.saveHtmlElem(htmlResourcePathRel, htmlPath, ref saveFile, "INPUT", "src");
            }
            catch { }
            // Stylesheets are saved after the element resources. The page is then written under
            // saveFileRel with the captured doctype.
            htmlProcessor.saveStyleSheet(htmlResourcePathRel, htmlPath, saveFile);
            htmlProcessor.saveHTML(doc, savePath, saveFileRel, LocationUrl, DocTypeTag);

            return 0;
        }
            #endregion
    }
}
