using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace CaptureUtils
{
    public delegate void DownloadProgressHandler(object sender, DownloadEventArgs e);
    public delegate void SaveCompletedHandler(int type);

    /// <summary>
    /// Downloads a resource of a page into a file. counter counts the finished downloads; it is read and
    /// changed under mut.
    /// </summary>
    public class FileDownloader
    {
        public static Mutex mut = new Mutex();
        public static int counter = 0;

        public event DownloadProgressHandler ProgressChanged;

        /// <summary>Writes the resource at url to savePath; a failed request throws and writes nothing.</summary>
        public void Download(string url, string savePath)
        {
            WebRequest request = WebRequest.Create(url);
            request.UseDefaultCredentials = true;
            using (WebResponse response = request.GetResponse())
            using (Stream input = response.GetResponseStream())
            using (FileStream output = new FileStream(savePath, FileMode.Create))
            {
                byte[] buffer = new byte[8192];
                long total = response.ContentLength;
                long done = 0;
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    done += read;
                    if (ProgressChanged != null && total > 0)
                    {
                        ProgressChanged(this, new DownloadEventArgs((int)(done * 100 / total)));
                    }
                }
            }

            mut.WaitOne();
            counter++;
            mut.ReleaseMutex();
        }

        /// <summary>
        /// The page at url as text, decoded by the charset its response or its meta tag declares (UTF-8 when it
        /// declares none that is known); a byte order mark goes before both.
        /// </summary>
        public string DownloadPage(string url)
        {
            WebClient client = new WebClient();
            client.UseDefaultCredentials = true;
            byte[] page = client.DownloadData(url);
            Match charset = Regex.Match(client.ResponseHeaders[HttpResponseHeader.ContentType] + Encoding.ASCII.GetString(page), "charset\\s*=\\s*[\"']?([\\w-]+)", RegexOptions.IgnoreCase);
            Encoding encoding = Encoding.UTF8;
            try
            {
                encoding = Encoding.GetEncoding(charset.Groups[1].Value);
            }
            catch (ArgumentException)
            {
            }
            return new StreamReader(new MemoryStream(page), encoding, true).ReadToEnd();
        }
    }

    public class DownloadEventArgs : EventArgs
    {
        private int _percentDone;

        public DownloadEventArgs(int percentDone)
        {
            _percentDone = percentDone;
        }

        public int PercentDone
        {
            get { return _percentDone; }
        }
    }
}
