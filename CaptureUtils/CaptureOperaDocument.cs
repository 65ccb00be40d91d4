/*
 * Captures a page shown in a browser window, either as a PNG screenshot with a small thumbnail or
 * as saved HTML with its resources. SaveAppFile picks the path from CaptureType. The screenshot
 * path starts an asynchronous capture, and its completion handler writes the image files. The
 * other path goes through SaveDragDrop, which takes HTML from the clipboard's HTML format or from
 * DropHtmlString and hands it to SaveCompleteWebPage or SaveWebPicture. Both HTML savers may
 * download the page again to recover its head and title, load the markup into an MSHTML document,
 * and let HtmlProcessor rewrite links and save resources under a folder named after the save file.
 * Results are reported through application-wide properties such as SAVED_PAGE and progressBar.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Net;


using DataLayer;
using Utilities.Global;

namespace CaptureUtils
{
    public class CaptureOperaDocument : CaptureIEDocument
    {
        // For operaweb and opera
        private bool _isDropHtml;
        /// <summary>
        /// SaveDragDrop sets this just before calling SaveCompleteWebPage with DropHtmlString.
        /// While it is true, SaveCompleteWebPage downloads the page again from LocationUrl to
        /// recover its head section and title.
        /// </summary>
        public bool IsDropHtml
        {
            get { return _isDropHtml; }
            set { _isDropHtml = value; }
        }

        /// <summary>
        /// 从Url地址生成网页快照
        /// </summary>
        public void SaveWebPageImage()
        {
            // Without a URL there is nothing to capture, so no handler is attached and no capture
            // starts.
            if (this.LocationUrl == null)
            {
                return;
            }

            // The page is rendered 1024 pixels wide, and the handler later crops the thumbnail
            // source to at most 768 rows.
            __CaptureWebpageAsync.BrowserWidth = 1024;
            // The completion handler is attached on each call, and the capture object is disposed
            // inside that handler, so the result of this asynchronous capture arrives in
            // SaveWebPageImageCompleted.
            __CaptureWebpageAsync.CaptureResult += new WebsitesScreenshot.WebsitesScreenshot.CaptureResultEventHandler(SaveWebPageImageCompleted);
            __CaptureWebpageAsync.CaptureWebpageAsync(this.LocationUrl);
        }

        /// <summary>
        /// 调用WebsitesScreenshot.dll，实现网页快照的生成
        /// </summary>
        public void SaveWebPageImageCompleted(WebsitesScreenshot.WebsitesScreenshot.Result pResult)
        {
            // Outside folder mode, the file name is the hash of the URL joined with the current
            // time, plus .png, so repeated captures of one URL normally get different names. In
            // folder mode the name already set by the caller is kept.
            SaveFile = SaveMode == Global.SaveMode.SAVE_FOLDER ? SaveFile : (this.LocationUrl + System.DateTime.Now).GetHashCode().ToString() + ".png";
            // Files are written only on a successful result. On any other result the capture
            // object is still disposed and SAVED_PAGE is still set below.
            if (pResult == WebsitesScreenshot.WebsitesScreenshot.Result.ScreenshotSuccessful)
            {
                __CaptureWebpageAsync.ImageFormat = WebsitesScreenshot.WebsitesScreenshot.ImageFormats.Png;

                System.Drawing.Bitmap bmp = __CaptureWebpageAsync.GetImage();
                // The full-size screenshot is written to SavePath + SaveFile, and the thumbnail is
                // built from the Bitmap fetched just before.
                __CaptureWebpageAsync.SaveImage(SavePath + SaveFile);

                // The thumbnail source is the top strip of the page, capped at 768 rows. A
                // 1024x3000 capture gives a 1024x768 crop, while a 1024x500 capture keeps all 500
                // rows.
                int height = 768;
                if (bmp.Height < height)
                {
                    height = bmp.Height;
                }
                System.Drawing.Rectangle icoRect = new System.Drawing.Rectangle(0, 0,
                    bmp.Width, height);
                System.Drawing.Bitmap icoBmp = bmp.Clone(icoRect, bmp.PixelFormat);

                System.Drawing.Size size = new System.Drawing.Size(142, 80);
                // The crop is scaled to 142x80 by the base class helper and stored next to the
                // main image with _smallnals.png appended to the full file name, for example
                // 12345.png_smallnals.png.
                icoBmp = (System.Drawing.Bitmap)CaptureUtils.CaptureIEDocument.resizeImage(icoBmp, size);
                icoBmp.Save(SavePath + SaveFile + "_smallnals" + ".png");
                // thumbnailDone is set only after the preview file has been written.
                System.Windows.Application.Current.Properties["thumbnailDone"] = true;

                bmp.Dispose();
                icoBmp.Dispose();
            }
            __CaptureWebpageAsync.Dispose();
            // The reported path depends on the application-wide SelectSaveMode. In IE mode only
            // the folder is stored; otherwise the full file path is stored.
            Global.SaveMode saveMode = (Global.SaveMode)System.Windows.Application.Current.Properties["SelectSaveMode"];
            if (saveMode == Global.SaveMode.IE)
            {
                System.Windows.Application.Current.Properties["SAVED_PAGE"] = SavePath;
            }
            else
            {
                System.Windows.Application.Current.Properties["SAVED_PAGE"] = SavePath + SaveFile;
            }
        }

        /// <summary>
        /// 定义调用WebsitesScreenshot.dll的对象
        /// </summary>
        private WebsitesScreenshot.WebsitesScreenshot __CaptureWebpageAsync = new WebsitesScreenshot.WebsitesScreenshot("YOUR_LICENSE_KEY");

        /// <summary>
        /// 构造函数
        /// </summary>
        public CaptureOperaDocument(IntPtr handle)
        {
            // Only the window handle is set here, so LocationUrl is whatever the instance holds at
            // this point. Its extension, or .htm when it has none or is null, ends the hash-based
            // SaveFile.
            WinHandl = handle;

            string ext = Path.GetExtension(LocationUrl);
            if (ext == null || ext == "")
                ext = ".htm";

            // GetHashCode can be negative, so a name such as -123456.htm is possible.
            SaveFile = (LocationUrl + System.DateTime.Now).GetHashCode().ToString() + ext;
        }//end of constructor
        /// <summary>
        /// Fills the capture metadata from the URL and display name. Any exception, such as a
        /// malformed URL rejected by the Uri constructor, is logged, and the fields after the
        /// failing step keep their earlier values.
        /// </summary>
        public CaptureOperaDocument(IntPtr pHandl, string loUrl, string loName)
        {
            try
            {
                WinHandl = pHandl;
                BrowserDocument1 = null;
                LocationName = loName;
                LocationUrl = loUrl;
                Title = LocationName;
                // Source is read from DomainName before DomainName1 is computed below, so it takes
                // whatever DomainName holds at this point.
                Source = DomainName;
                Link = LocationUrl;
                Uri uri = null;
                if (!string.IsNullOrEmpty(loUrl))
                {
                    uri = new Uri(loUrl);
                    DomainName1 = uri.Authority;
                }
                // A decimal hash never ends in .htm, so the check below always appends it; a hash
                // of 123456 yields 123456.htm.
                SaveFile = (LocationUrl + DateTime.Now).GetHashCode().ToString();
                if (!SaveFile.EndsWith(".htm"))
                {
                    SaveFile += ".htm";
                }

                // The image name hashes the URL alone, without the time, so the same URL maps to
                // the same image name. A null URL throws here and lands in the catch.
                SaveImageFile = LocationUrl.GetHashCode().ToString();
                SaveImage = true;
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error error logging", ex);
            }
        }//end of constructor

        /// <summary>
        /// 先调用首先调用SaveAppFile()方法
        /// </summary>
        public override void SaveAppFile()
        {
            // WebpagePic takes a screenshot. Every other capture type is treated as dropped text
            // and goes through the text branch of SaveDragDrop.
            if (CaptureType == Global.SaveTypes.WebpagePic)
            {

                SaveWebPageImage();

            }
            else
            {
                DragdropType = "text";
                SaveDragDrop();
            }

        }



        //calling SaveCompleteWebPage()
        //DragDrop text/image from OperaWeb IE
        public override void SaveDragDrop()
        {
            string htmlString;

            // A set ThumbnailFileName overrides both the save folder, given a trailing backslash,
            // and the file name.
            if (ThumbnailFileName != null)
            {
                SavePath = Path.GetDirectoryName(ThumbnailFileName) + @"\";
                SaveFile = Path.GetFileName(ThumbnailFileName);
            }

            try
            {
                //if text stuff
                if (DragdropType == "text")
                {
                    // The clipboard is opened against the capture's window handle and emptied
                    // before the HTML format is looked up. Each successful OpenClipboard here is
                    // paired with CloseClipboard so the clipboard is released for other programs.
                    if (OpenClipboard(WinHandl))
                    {
                        EmptyClipboard();
                        CloseClipboard();
                    }

                    //Get the clipboard format code for HTML data.
                    uint CF_HTML = RegisterClipboardFormatA("HTML Format");

                    // RegisterClipboardFormatA returns the same id for the same name, so this
                    // checks for the standard HTML Format data placed by another program.
                    if (IsClipboardFormatAvailable(CF_HTML))
                    {
                        if (OpenClipboard(WinHandl))
                        {

                            // The data is copied out while the global memory is locked. GlobalSize
                            // can report more bytes than the text uses, so the decoded string may
                            // end with NUL characters.
                            IntPtr cbDataHandle = GetClipboardData(CF_HTML);
                            IntPtr cbDataA = GlobalLock(cbDataHandle);
                            uint size = GlobalSize(cbDataHandle);
                            byte[] rawString = new byte[size];
                            Marshal.Copy(cbDataA, rawString, 0, (int)size);
                            // HTML Format data is UTF-8 and begins with a header of offsets.
                            // Cutting everything before <!DOCTYPE HTML drops that header; without
                            // such a doctype the header stays in the string.
                            htmlString = System.Text.Encoding.UTF8.GetString(rawString);
                            //get the position of html content, filter out stuff before "<!DOCTYPE HTML"
                            int begIndex = htmlString.IndexOf("<!DOCTYPE HTML", StringComparison.OrdinalIgnoreCase);
                            if (begIndex != -1)
                            {
                                htmlString = htmlString.Remove(0, begIndex);
                            }

                            GlobalUnlock(cbDataHandle);
                            CloseClipboard();

                            SaveCompleteWebPage(htmlString, SavePath, SaveFile, SaveImage);
                        }
                    }//end of IsClipboardFormatAvailable(CF_HTML)
                    else
                    {
                        //make sure it starts with <!DOCTYPE
                        int begIndex = DropHtmlString.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
                        // Without clipboard HTML, the text dropped onto the window is used
                        // instead. Anything before <!DOCTYPE is cut, and a string without a
                        // doctype is used as it is.
                        if (begIndex != -1)
                        {
                            DropHtmlString = DropHtmlString.Substring(begIndex);
                        }
                        // IsSavePictureOnly selects the fragment path, which saves only IMG
                        // resources. Otherwise IsDropHtml is set so the full-page path downloads
                        // the page again for its head.
                        if (IsSavePictureOnly)
                        {
                            SaveWebPicture(DropHtmlString, SavePath, SaveFile, SaveImage);
                        }
                        else
                        {
                            IsDropHtml = true;
                            SaveCompleteWebPage(DropHtmlString, SavePath, SaveFile, SaveImage);
                        }
                    }
                }

                //if image stuff
                else if (DragdropType == "image")
                {
                    // Only .jpg, .png and .bmp files are copied, compared in lower case. Any other
                    // dropped file is left alone without an error.
                    string fileExt = Path.GetExtension(_dragdropFileName).ToLower();
                    if (fileExt == ".jpg" || fileExt == ".png" || fileExt == ".bmp")
                    {
                        try
                        {
                            // The copy goes to SavePath + SaveImageFile + the original extension,
                            // for example 98765.png, where SaveImageFile is the URL hash set by
                            // the three-argument constructor.
                            string dest = this.SavePath + this.SaveImageFile + fileExt;
                            System.Drawing.Image img = System.Drawing.Image.FromFile(_dragdropFileName);
                            img.Save(dest);
                            System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                        }
                        catch (Exception ex)
                        {
                            Global.Logger.Error("Error error logging", ex);
                            throw new ApplicationException("Failed to save dropped file from FireFox.");
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // A failure in either branch, including the rethrow from the image copy, surfaces
                // as one ApplicationException without the original exception attached.
                throw new ApplicationException("Failed to save dropped file from FireFox.");
            }
        }//end of SaveDragDrop()

        /// <summary>
        /// 保存网页片段
        /// </summary>
        private int SaveWebPicture(string htmlString, string savePath, string saveFile, bool saveImage)
        {
            // Downloads the live page to recover its head. The bytes are first read as ASCII to
            // locate charset=, then decoded again with that encoding unless it is iso-8859-1.
            try
            {
                WebClient wc = new WebClient();
                wc.UseDefaultCredentials = true;
                byte[] buffer = wc.DownloadData(this.LocationUrl);
                this.HtmlSource = System.Text.Encoding.ASCII.GetString(buffer);
                // For content="text/html; charset=gb2312", begin points at charset=, end points at
                // the closing quote, and charSet becomes gb2312. If a page has no charset=, the
                // quote search starts at -1 and throws; that error, like a failed download, is
                // swallowed, and HtmlSource keeps its last value.
                int begin = this.HtmlSource.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                int end = this.HtmlSource.IndexOf("\"", begin);
                string charSet = this.HtmlSource.Substring(begin + "charset=".Length, end - begin - "charset=".Length);
                if (charSet != null && charSet.ToLower() != "iso-8859-1")
                {
                    System.Text.Encoding e_scs = System.Text.Encoding.GetEncoding(charSet);
                    this.HtmlSource = e_scs.GetString(buffer);
                }
            }
            catch (Exception ex)
            {
            }

            // When the downloaded page has a head, htmlHeader and LocationName are taken from it.
            // Otherwise htmlHeader keeps whatever value it held before.
            if (this.HtmlSource.IndexOf("<head>", StringComparison.OrdinalIgnoreCase) != -1)
            {

                startIndex = this.HtmlSource.IndexOf("<HEAD>", StringComparison.OrdinalIgnoreCase);
                if (startIndex != -1)
                {
                    endIndex = this.HtmlSource.IndexOf("</HEAD>", StringComparison.OrdinalIgnoreCase);
                    if (endIndex == -1)
                    {
                        endIndex = this.HtmlSource.IndexOf("</head>", StringComparison.OrdinalIgnoreCase) +
                        "</head>".Length;
                    }
                    else
                    {
                        endIndex += "</HEAD>".Length;
                    }
                    // If <head> starts at 10 and </HEAD> at 60, endIndex becomes 60 + 7 = 67, and
                    // the substring covers both tags.
                    this.htmlHeader = this.HtmlSource.Substring(startIndex, endIndex - startIndex);
                    string title = null;
                    int endTitle = -1;
                    int titleSPos = htmlHeader.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
                    if (titleSPos != -1)
                    {
                        endTitle = htmlHeader.IndexOf("</title>", titleSPos, StringComparison.OrdinalIgnoreCase);
                        // The title text starts 7 characters after <title>, because
                        // "</title>".Length - 1 equals "<title>".Length. For <title>News</title>,
                        // the end tag is at 11, so the length is 11 - 0 - 8 + 1 = 4, giving News.
                        title = htmlHeader.Substring((titleSPos + "</title>".Length - 1),
                            endTitle - titleSPos - "</title>".Length + 1);
                        // Newlines are removed and leading spaces trimmed. The result becomes
                        // LocationName, which is later passed to HtmlProcessor.
                        title = title.Replace("\n", "");
                        char[] charArry = " ".ToCharArray();
                        title = title.TrimStart(charArry);
                        this.LocationName = title;
                    }
                }
                else
                {
                    System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                    return -1;
                }
            }

            // A fragment with no head has everything before <html> dropped and the downloaded head
            // inserted just before <body>. This step needs both tags to be present in the
            // fragment.
            if (htmlString.IndexOf("<head>", StringComparison.OrdinalIgnoreCase) == -1)
            {
                int htmlStartIndex = htmlString.IndexOf("<html>", StringComparison.OrdinalIgnoreCase);
                htmlString = htmlString.Substring(htmlStartIndex);
                int bodyStartIndex = htmlString.IndexOf("<body>", StringComparison.OrdinalIgnoreCase);
                htmlString = htmlString.Insert(bodyStartIndex, htmlHeader);
            }

            //save web thumbnail
            string savePicture = savePath + SaveFile + "_" + "smallnals" + ".png";
            // The thumbnail name uses the SaveFile property while the page path uses the saveFile
            // parameter. With the arguments passed from SaveDragDrop, the two are the same.
            SaveWebThumbnail(savePath + saveFile, savePicture);


            //#CATPURE
            //Load and parse HTML with IHTMLDocument2.
            using (FileStream fs = new FileStream("TempSaveFile.txt", FileMode.Create, FileAccess.Write, FileShare.None))
            {

                /*Convert MSHTML to a stream and get the DOCTYPE tag to be inserted at the top of the saved html file */
                try
                {
                    // BrowserDocument1 is saved through IPersistStreamInit into memory only to
                    // find its doctype tag. If that fails, for example when BrowserDocument1 is
                    // null, the catch just copies htmlString into HtmlSource.
                    MemoryStream ms = new MemoryStream(4096);
                    CaptureIEDocument.ComStream cs = new CaptureIEDocument.ComStream(ms);
                    CaptureIEDocument.IPersistStreamInit psi = (CaptureIEDocument.IPersistStreamInit)(BrowserDocument1);
                    psi.Save(cs, 0);
                    new System.Text.UnicodeEncoding();
                    ms.Seek(0, SeekOrigin.Begin);
                    byte[] parsedHtml = new byte[ms.Length];
                    // The first read asks for up to 20 bytes, and the loop reads the rest one byte
                    // at a time, so parsedHtml ends up holding the whole stream.
                    int count = ms.Read(parsedHtml, 0, 20);
                    while (count < ms.Length)
                        parsedHtml[count++] = Convert.ToByte(ms.ReadByte());
                    //Convert to Unicode
                    System.Text.Encoding enc = System.Text.Encoding.Default;
                    // The bytes are decoded with the system default code page.
                    string parsedHtmlString = enc.GetString(parsedHtml);
                    HtmlSource = htmlString;
                    //Look for the doctype tag in the source html
                    //If you do not find it, it may be that you are spicing together two sources, one with and one without a doctype tag
                    int docTypeStart = parsedHtmlString.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
                    if (docTypeStart != -1)
                    {
                        // DocTypeTag runs from <!DOCTYPE through the next >, for example <!DOCTYPE
                        // html>. If no doctype is found, DocTypeTag keeps its earlier value.
                        int docTypeEnd = parsedHtmlString.IndexOf(">", docTypeStart + 1);
                        DocTypeTag = parsedHtmlString.Substring(docTypeStart, docTypeEnd - docTypeStart + 1);
                    }
                }
                //catch if for some reason hmtlContent is empty
                catch
                {
                    HtmlSource = htmlString;
                }



            }



            // HtmlSource is written into a new MSHTML document so its element collections can be
            // counted and handed to HtmlProcessor. A write failure becomes an
            // ApplicationException.
            mshtml.IHTMLDocument2 htmlDoc = new mshtml.HTMLDocument();
            try
            {
                htmlDoc.write(new object[] { HtmlSource });
                htmlDoc.close();
            }
            catch
            {
                throw new ApplicationException("Failed to save html to file.");
            }

            //Get HtmlProcessor.
            HtmlProcessor hp = null;
            try
            {
                hp = new HtmlProcessor(htmlDoc, LocationUrl, LocationName);
            }
            catch (Exception ex)
            {
                System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                throw new ApplicationException("Failed to get HtmlProcessor.");
            }

            //Set TotalSaveCount.
            int total = 0;
            // The progress total counts A, LINK and IMG elements, and zero is replaced by 6. The
            // starting value is (6 + total) * 0.06 rounded: 50 elements give 56 * 0.06 = 3.36,
            // which becomes 3, and an empty page gives 12 * 0.06 = 0.72, which becomes 1.
            mshtml.IHTMLElementCollection htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("A"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("LINK"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("IMG"));
            total += htmlElemCollection.length;
            if (total == 0) total = 6;
            hp.TotalSaveCount = total;
            hp.CurrentSaveNumber = Convert.ToInt32((6 + total) * 0.06);

            //Update relative link.
            hp.updateRelativeLink();

            // Resources are referenced from the HTML as ./name/, where name is the save file
            // without its extension; for 123.htm that is ./123/ with folder 123\ created. Here the
            // resource save path is savePath itself, not that subfolder.
            string localFolder = System.IO.Path.GetFileNameWithoutExtension(saveFile);
            string htmlFolder = savePath + localFolder + @"\";
            string resLocalPath = @"./" + localFolder + @"/";
            string resSavePath = savePath;
            Directory.CreateDirectory(htmlFolder);

            //Save sources in IMG tag ONLY to local file.
            FileDownloader.mut.WaitOne();
            // Waiting on FileDownloader.mut and then releasing it blocks until no other thread
            // holds the mutex, without keeping it during the save below.
            FileDownloader.mut.ReleaseMutex();
            try
            {
                // Only IMG src values are processed, with SaveImageOnly set. Errors are swallowed
                // so the page is still recorded.
                hp.SaveImageOnly = true;
                hp.saveHtmlElem(resLocalPath, resSavePath, ref saveFile, "IMG", "src");
            }
            catch
            {
            }

            // saveHtmlElem can change saveFile through ref, and that final name is stored and
            // reported as SAVED_PAGE.
            SaveFile = saveFile;
            System.Windows.Application.Current.Properties["SAVED_PAGE"] = SavePath + SaveFile;
            return 0;
        }


        //save whole web page
        private int SaveCompleteWebPage(string htmlString, string savePath, string saveFile, bool saveImage)
        {
            // The incoming name is kept for the final saveHTML call, because saveHtmlElem receives
            // saveFile by ref and can change it.
            string tempSaveFile = saveFile;
            string htmlSource = null;
            // Only HTML taken from DropHtmlString triggers the download and head recovery. The
            // steps match SaveWebPicture, including swallowing download and charset errors and
            // returning -1 with progressBar set to OPERATION_CANCELED.
            if (IsDropHtml == true)
            {
                try
                {
                    WebClient wc = new WebClient();
                    wc.UseDefaultCredentials = true;
                    byte[] buffer = wc.DownloadData(this.LocationUrl);
                    this.HtmlSource = System.Text.Encoding.ASCII.GetString(buffer);
                    int begin = this.HtmlSource.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                    int end = this.HtmlSource.IndexOf("\"", begin);
                    string charSet = this.HtmlSource.Substring(begin + "charset=".Length, end - begin - "charset=".Length);
                    if (charSet != null && charSet.ToLower() != "iso-8859-1")
                    {
                        System.Text.Encoding e_scs = System.Text.Encoding.GetEncoding(charSet);
                        this.HtmlSource = e_scs.GetString(buffer);
                    }
                }
                catch (Exception ex)
                {
                }

                if (this.HtmlSource.IndexOf("<head>", StringComparison.OrdinalIgnoreCase) != -1)
                {

                    startIndex = this.HtmlSource.IndexOf("<HEAD>", StringComparison.OrdinalIgnoreCase);
                    if (startIndex != -1)
                    {
                        endIndex = this.HtmlSource.IndexOf("</HEAD>", StringComparison.OrdinalIgnoreCase);
                        if (endIndex == -1)
                        {
                            endIndex = this.HtmlSource.IndexOf("</head>", StringComparison.OrdinalIgnoreCase) +
                            "</head>".Length;
                        }
                        else
                        {
                            endIndex += "</HEAD>".Length;
                        }
                        this.htmlHeader = this.HtmlSource.Substring(startIndex, endIndex - startIndex);
                        string title = null;
                        int endTitle = -1;
                        int titleSPos = htmlHeader.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
                        if (titleSPos != -1)
                        {
                            endTitle = htmlHeader.IndexOf("</title>", titleSPos, StringComparison.OrdinalIgnoreCase);
                            if (endTitle == -1)
                            {
                                endTitle = htmlHeader.IndexOf("</TITLE>", titleSPos, StringComparison.OrdinalIgnoreCase);
                            }

                            // The same offset arithmetic as in SaveWebPicture applies: the title
                            // starts 7 characters after <title>.
                            title = htmlHeader.Substring((titleSPos + "</title>".Length - 1),
                                endTitle - titleSPos - "</title>".Length + 1);
                            title = title.Replace("\n", "");
                            char[] charArry = " ".ToCharArray();
                            title = title.TrimStart(charArry);
                            this.LocationName = title;
                        }
                    }
                    else
                    {
                        System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                        return -1;
                    }
                }

                if (htmlString.IndexOf("<head>", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    int htmlStartIndex = htmlString.IndexOf("<html>", StringComparison.OrdinalIgnoreCase);
                    htmlString = htmlString.Substring(htmlStartIndex);
                    int bodyStartIndex = htmlString.IndexOf("<body>", StringComparison.OrdinalIgnoreCase);
                    htmlString = htmlString.Insert(bodyStartIndex, htmlHeader);
                }
            }//end of is droptype

            //save web thumbnail
            string savePicture = savePath + SaveFile + "_" + "smallnals" + ".png";
            // The thumbnail is named from the SaveFile property, and the page path from the
            // saveFile parameter.
            SaveWebThumbnail(savePath + saveFile, savePicture);

            //#CATPURE
            //Load and parse HTML with IHTMLDocument2.
            try
            {
                /*Convert MSHTML to a stream and get the DOCTYPE tag to be inserted at the top of the saved html file */
                MemoryStream ms = new MemoryStream(4096);
                CaptureIEDocument.ComStream cs = new CaptureIEDocument.ComStream(ms);
                CaptureIEDocument.IPersistStreamInit psi = (CaptureIEDocument.IPersistStreamInit)(BrowserDocument1);
                // As in SaveWebPicture, this round trip only serves to find DocTypeTag. On failure
                // the catch falls back to htmlString.
                psi.Save(cs, 0);
                new System.Text.UnicodeEncoding();
                ms.Seek(0, SeekOrigin.Begin);
                byte[] parsedHtml = new byte[ms.Length];
                int count = ms.Read(parsedHtml, 0, 20);
                while (count < ms.Length)
                    parsedHtml[count++] = Convert.ToByte(ms.ReadByte());
                //Convert to Unicode
                System.Text.Encoding enc = System.Text.Encoding.Default;
                string parsedHtmlString = enc.GetString(parsedHtml);
                HtmlSource = htmlString;
                //Look for the doctype tag in the source html
                //If you do not find it, it may be that you are spicing together two sources, one with and one without a doctype tag
                int docTypeStart = parsedHtmlString.IndexOf("<!DOCTYPE", StringComparison.OrdinalIgnoreCase);
                if (docTypeStart != -1)
                {
                    int docTypeEnd = parsedHtmlString.IndexOf(">", docTypeStart + 1);
                    DocTypeTag = parsedHtmlString.Substring(docTypeStart, docTypeEnd - docTypeStart + 1);
                }
            }
            //catch if for some reason hmtlContent is empty
            catch
            {
                HtmlSource = htmlString;
            }
            // removeHtmlTag is called for script and then for base, changing HtmlSource in place
            // through ref before it is parsed.
            removeHtmlTag("script", ref HtmlSource);
            removeHtmlTag("base", ref HtmlSource);

            mshtml.IHTMLDocument2 htmlDoc = new mshtml.HTMLDocument();
            try
            {
                htmlDoc.write(new object[] { HtmlSource });
                htmlDoc.close();
            }
            catch
            {
                System.Windows.Application.Current.Properties["progressBar"] = "OPERATION_CANCELED";
                throw new ApplicationException("Failed to save html to file.");
            }

            //Get HtmlProcessor.
            HtmlProcessor hp = null;
            try
            {
                hp = new HtmlProcessor(htmlDoc, LocationUrl, LocationName);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Failed to get HtmlProcessor.");
            }

            //Set TotalSaveCount.
            int total = 0;
            // Here the total also counts TD, P, BODY, TABLE, INPUT and STYLE elements. The zero
            // fallback and starting value follow the same formula as in SaveWebPicture.
            mshtml.IHTMLElementCollection htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("A"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("LINK"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("IMG"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("TD"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("P"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("BODY"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("TABLE"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("INPUT"));
            total += htmlElemCollection.length;
            htmlElemCollection = (mshtml.IHTMLElementCollection)(htmlDoc.all.tags("STYLE"));
            total += htmlElemCollection.length;
            if (total == 0) total = 6;
            hp.TotalSaveCount = total;
            hp.CurrentSaveNumber = Convert.ToInt32((6 + total) * 0.06);

            //Update relative link.
            hp.updateRelativeLink();

            string localFolder = System.IO.Path.GetFileNameWithoutExtension(saveFile);
            string htmlFolder = savePath + localFolder + @"\";
            string resLocalPath = @"./" + localFolder + @"/";
            // Unlike SaveWebPicture, resources are written into the page's own subfolder: 123.htm
            // gets its files in savePath\123\, referenced as ./123/.
            string resSavePath = savePath + localFolder + @"\";
            Directory.CreateDirectory(htmlFolder);

            //Save all sources to file.
            FileDownloader.mut.WaitOne();
            FileDownloader.mut.ReleaseMutex();
            try
            {
                // Each tag and attribute pair runs in its own try, so one failing kind of resource
                // does not stop the others. The order is LINK href, IMG src, the background of TD,
                // P, BODY and TABLE, then INPUT src.
                hp.saveHtmlElem(resLocalPath, resSavePath, ref saveFile, "LINK", "href");
            }
            catch
            {
            }

            try
            {
                hp.saveHtmlElem(resLocalPath, resSavePath, ref saveFile, "IMG", "src");
            }
            catch
            {
            }

            try
            {
                hp.saveHtmlElem(resLocalPath, resSavePath, ref saveFile, "TD", "background");
            }
            catch
            {
            }

            try
            {
                hp.saveHtmlElem(resLocalPath, resSavePath, ref saveFile, "P", "background");
            }
            catch
            {
            }

            try
            {
                hp.saveHtmlElem(resLocalPath, resSavePath, ref saveFile, "BODY", "background");
            }
            catch
            {
            }

            try
            {
                hp.saveHtmlElem(resLocalPath, resSavePath, ref saveFile, "TABLE", "background");
            }
            catch
            {
            }

            try
            {
                hp.saveHtmlElem(resLocalPath, resSavePath, ref saveFile, "INPUT", "src");
            }
            catch
            {
            }

            // Style sheets are saved after all the element passes. saveHTML then writes the
            // document under the original name, with the DocTypeTag found earlier.
            hp.saveStyleSheet(resLocalPath, resSavePath, saveFile);

            hp.saveHTML(htmlDoc, savePath, tempSaveFile, this.LocationUrl, DocTypeTag);

            // A return of 0 means the page went through saving; -1 is returned only when the head
            // could not be located.
            return 0;
        }//end of SaveCompleteWebPage
    }//end of class

}//the end of namespace CaptureUtils
