/*
 * Turns a URL into an MSHTML IHTMLDocument2 in one of two ways. GetHtmlDocument2 renders the page:
 * video, web page and social media captures go through the shared screenshot component, and other
 * save types try the shared ActiveX web browser first and fall back to the screenshot component.
 * GetHtmlDocument works on the raw text instead. It takes an existing temp file for the URL or
 * downloads one, decodes it using the charset declared in the content, parses it into a new
 * HTMLDocument, and then deletes the file or queues it for later deletion.
 */
using System;
using System.Text;
using mshtml;
using System.Net;
using System.IO;
using CollectSearch.GUI.Common;
using IntTempFile;
using WebsitesScreenshot;
using Utilities.Global;

namespace CollectSearch.Capture
{
    /// <summary>
    /// This class implements url to document conversion.
    /// </summary>
    public class CreateHtmlDocumentFromUrl
    {
        #region Private Variables

        #region -- Constructor --
        /// <summary>
        /// Builds the default download target under the open project's Meta folder, named from the
        /// hash code of the current time; it is used only when no temp file exists for the URL.
        /// </summary>
        public CreateHtmlDocumentFromUrl()
        {
            SavePath = CollectSearch.GUI.Common.Globals.GetProjectPath(CollectSearch.GUI.Common.Globals.OpenProject) + @"Meta\"
                + DateTime.Now.GetHashCode() + ".html";
        } 
        #endregion

        /// <summary>
        /// Shared by the download, read and delete steps of GetHtmlDocument, and replaced there by
        /// the temp file path when one is found.
        /// </summary>
        string SavePath;
        #endregion

        /// <summary>
        /// Returns null when the screenshot capture does not report Success; on the browser route
        /// the result is the DOM document of the hosted WebBrowser control.
        /// </summary>
        public IHTMLDocument2 GetHtmlDocument2(string url, Utilities.Global.Global.SaveTypes saveType)
        {
            IHTMLDocument2 doc = null;
            if (saveType == Global.SaveTypes.Video || saveType == Global.SaveTypes.WebPage || saveType == Global.SaveTypes.SocialMedia)
            {
                WebsitesScreenshot.WebsitesScreenshot.Result res = Globals.WebsitesScreenshot.CaptureWebpage(url);
                if (res == WebsitesScreenshot.WebsitesScreenshot.Result.Success)
                {
                    doc = Globals.WebsitesScreenshot.GetHtmlDocument() as IHTMLDocument2;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                // The shared browser is reset before GetAxWebbrowserDoc loads the url; a false
                // result sends control to the screenshot fallback below.
                Globals.ResetAxWebbrowser();
                if (Globals.GetAxWebbrowserDoc(url))
                {
                    doc = (IHTMLDocument2)Globals.AxWebbrowser.webBrowser.Document.DomDocument;
                }
                else
                {
                    WebsitesScreenshot.WebsitesScreenshot.Result res = Globals.WebsitesScreenshot.CaptureWebpage(url);
                    if (res == WebsitesScreenshot.WebsitesScreenshot.Result.Success)
                    {
                        doc = Globals.WebsitesScreenshot.GetHtmlDocument() as IHTMLDocument2;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return doc;
        }
        /// <summary>
        /// Method to convert the URL into an html document.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public IHTMLDocument2 GetHtmlDocument(string url)
        {
            // GetNextTempFile gives a path for this url or null; on null the page is downloaded
            // with the current Windows credentials into SavePath.
            TempFile objTempFiles = new TempFile();
            string objPath = objTempFiles.GetNextTempFile(url);
            if (objPath != null)
            {
                SavePath = objPath;
            }
            else
            {
                WebClient client = new WebClient();
                client.UseDefaultCredentials = true;
                client.DownloadFile(url, SavePath);
            }
            FileStream fs = new FileStream(SavePath, FileMode.OpenOrCreate, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            try
            {
                string response = sr.ReadToEnd();
                // An empty read, such as a zero-length temp file, triggers one fresh download into
                // SavePath; the old streams are closed first so the file can be overwritten, and
                // fs and sr are repointed so the finally block closes the new ones.
                if (string.IsNullOrEmpty(response))
                {
                    sr.Close();
                    fs.Close();
                    WebClient client = new WebClient();
                    client.UseDefaultCredentials = true;
                    client.DownloadFile(url, SavePath);
                    FileStream fileStreamNew = new FileStream(SavePath, FileMode.OpenOrCreate, FileAccess.Read);
                    StreamReader objStreamReader = new StreamReader(fileStreamNew);
                    fs = fileStreamNew;
                    sr = objStreamReader;
                    response = objStreamReader.ReadToEnd();
                }
                if (!string.IsNullOrEmpty(response))
                {
                    // The charset name runs up to the next double quote, e.g. content="text/html;
                    // charset=windows-1251" yields "windows-1251", while charset="utf-8" yields an
                    // empty name because the quote follows immediately.
                    int charsetIndex = response.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                    if (charsetIndex != -1)
                    {
                        int charsetEndIndex = response.IndexOf("\"", charsetIndex);
                        string encodingStr = charsetEndIndex == -1 ? "" : response.Substring(charsetIndex + "charset=".Length, charsetEndIndex - charsetIndex - "charset=".Length);
                        // Empty and iso-8859-1 names keep the text from the first read; an unknown
                        // name makes Encoding.GetEncoding throw, and the exception leaves the
                        // method after the finally block closes the streams.
                        if (encodingStr != null && encodingStr != "" && encodingStr.ToLower() != "iso-8859-1")
                        {
                            Encoding encodings = Encoding.GetEncoding(encodingStr);
                            // Rewinds so the whole file is decoded again with the declared
                            // encoding.
                            fs.Position = 0;
                            StreamReader tempStreamReader = new StreamReader(fs, encodings);
                            response = tempStreamReader.ReadToEnd();
                        }
                    }
                    // Closed before the file is deleted below; closing again in the finally block
                    // has no further effect.
                    sr.Close();
                    fs.Close();
                    IHTMLDocument2 doc = new HTMLDocument();
                    try
                    {
                        // Any parse failure returns null, and the downloaded file is then left in
                        // place.
                        doc.write(response);
                        doc.close();
                    }
                    catch
                    {
                        return null;
                    }
                    if (File.Exists(SavePath))
                    {
                        try
                        {
                            // If the file cannot be deleted, its path is added to deleteFiles.xml
                            // under the application root path so CleanFiles can remove it later.
                            File.Delete(SavePath);
                        }
                        catch (Exception)
                        {
                            string _deleteFilePath = (System.Windows.Application.Current.Properties["CYBERKEEPER_ROOT_PATH"] as string) + "\\deleteFiles.xml";
                            Utilities.CleanFiles.GetInstance().AddToDeleteList(_deleteFilePath, SavePath, Utilities.CleanFiles.DeleteType.Files);
                        }
                    }
                    return doc;
                }
                else
                {
                    return null;
                }
            }
            finally
            {
                sr.Close();
                fs.Close();
            }
        }
    }
}
