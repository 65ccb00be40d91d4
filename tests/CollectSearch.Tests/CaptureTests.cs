using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CaptureUtils;
using LorsaRio.CollectSearch.Utilities;
using mshtml;
using Xunit;

namespace CollectSearch.Tests
{
    /// <summary>The web capture's saving, against pages a local HTTP listener serves.</summary>
    public class CaptureTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own folder, listener
        /// and port.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "cs-capture-" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, string> _files = new Dictionary<string, string>();
        /// <summary>
        /// Every served body is encoded with this, so a test that sets it before its request
        /// controls which bytes arrive.
        /// </summary>
        private Encoding _served = Encoding.UTF8;
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _site;

        public CaptureTests()
        {
            Directory.CreateDirectory(_dir);
            // Port 0 lets the system pick a free port. The port is read and the socket is stopped
            // again, so that HttpListener can bind that same port under its prefix.
            TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            _site = "http://localhost:" + ((IPEndPoint)freePort.LocalEndpoint).Port + "/";
            freePort.Stop();
            _listener.Prefixes.Add(_site);
            _listener.Start();
            // The thread is a background thread, so a blocked GetContext does not keep the test
            // process alive.
            new Thread(Serve) { IsBackground = true }.Start();
            // Mono's listener fails every request it reads after AngleSharp has registered its code pages, unless it read one before.
            try { new WebClient().DownloadString(_site); } catch (WebException) { }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once Dispose closes the listener, and this return ends the
                    // serving loop.
                    return;
                }
                string body;
                // The lookup uses only the path. For example, a request for _site + "img/dot.png"
                // looks up "/img/dot.png". A path that is not in _files gets 404 and leaves body
                // null.
                context.Response.StatusCode = _files.TryGetValue(context.Request.Url.AbsolutePath, out body) ? 200 : 404;
                // A missing body is sent as zero bytes, so a 404 still gets a well-formed
                // response.
                byte[] bytes = _served.GetBytes(body ?? "");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void SavedPageKeepsItsImagesAndStyleSheetsInItsOwnFolder()
        {
            _files["/img/dot.png"] = "picture";
            _files["/style.css"] = "body { color: red; }";
            IHTMLDocument2 page = new HTMLDocumentClass();
            // style.css and img/dot.png are relative, so against page.html at the site root they
            // resolve to /style.css and /img/dot.png, the two bodies set above.
            page.write("<html><head><link rel=\"stylesheet\" href=\"style.css\"></head><body><img src=\"img/dot.png\"></body></html>");
            page.close();

            new HtmlProcessor(page, _site + "page.html", "Page")
                .saveHtmlPage((HTMLDocument)page, _dir + Path.DirectorySeparatorChar, "page.htm", _site + "page.html");

            string saved = File.ReadAllText(Path.Combine(_dir, "page.htm"));
            string[] resources = Directory.GetFiles(Path.Combine(_dir, "page"));
            // Sorting by content makes the check independent of the file names the saver picks.
            // "body { color: red; }" sorts before "picture".
            Assert.Equal(new[] { "body { color: red; }", "picture" }, resources.Select(File.ReadAllText).OrderBy(text => text));
            foreach (string resource in resources)
            {
                // Each saved resource must be referenced by the quoted relative path ./page/<its
                // file name>.
                Assert.Contains("\"./page/" + Path.GetFileName(resource) + "\"", saved);
            }
            // No absolute address of the site may remain, so every link to a fetched resource was
            // rewritten.
            Assert.DoesNotContain(_site, saved);
        }

        [Fact]
        public void RelativeLinkAndImageOfAPageInASubFolderResolveIntoThatFolder()
        {
            _files["/news/img/dot.png"] = "picture";
            IHTMLDocument2 page = new HTMLDocumentClass();
            page.write("<html><body><a href=\"other.html\">next</a><img src=\"img/dot.png\"></body></html>");
            page.close();

            new HtmlProcessor(page, _site + "news/page.html", "Page")
                .saveHtmlPage((HTMLDocument)page, _dir + Path.DirectorySeparatorChar, "page.htm", _site + "news/page.html");

            // The link is not fetched but made absolute: other.html against news/page.html becomes
            // _site + "news/other.html".
            Assert.Contains("\"" + _site + "news/other.html\"", File.ReadAllText(Path.Combine(_dir, "page.htm")));
            // img/dot.png resolves into the page's own folder, /news/img/dot.png, which is the
            // only body served here.
            Assert.Equal(new[] { "picture" }, Directory.GetFiles(Path.Combine(_dir, "page")).Select(File.ReadAllText));
        }

        [Fact]
        public void FrameSourcesResolveAgainstThePageAndOtherSourcesStay()
        {
            IHTMLDocument2 page = new HTMLDocumentClass();
            page.write("<html><body><iframe src=\"frame.html\"></iframe><iframe src=\"../top.html\"></iframe>"
                + "<iframe src=\"//cdn.example/ad.html\"></iframe><object data=\"clip.swf\"></object><embed src=\"clip.swf\"></body></html>");
            page.close();

            new HtmlProcessor(page, _site + "news/page.html", "Page")
                .saveHtmlPage((HTMLDocument)page, _dir + Path.DirectorySeparatorChar, "page.htm", _site + "news/page.html");

            string saved = File.ReadAllText(Path.Combine(_dir, "page.htm"));
            // frame.html against news/page.html gives news/frame.html.
            Assert.Contains("src=\"" + _site + "news/frame.html\"", saved);
            // ../top.html climbs out of news to the site root.
            Assert.Contains("src=\"" + _site + "top.html\"", saved);
            // A scheme-relative source takes the page's scheme, http.
            Assert.Contains("src=\"http://cdn.example/ad.html\"", saved);
            // The embed source is not rewritten and stays relative.
            Assert.Contains("<embed src=\"clip.swf\">", saved);
        }

        [Fact]
        public void StyleBlockImportTwoFoldersUpIsSavedWithThePage()
        {
            _files["/style.css"] = "body { color: red; }";
            IHTMLDocument2 page = new HTMLDocumentClass();
            page.write("<html><head><style>@import url(\"../../style.css\");</style></head><body></body></html>");
            page.close();

            // From a/b/page.html, ../../style.css climbs two folders up to /style.css.
            new HtmlProcessor(page, _site + "a/b/page.html", "Page")
                .saveHtmlPage((HTMLDocument)page, _dir + Path.DirectorySeparatorChar, "page.htm", _site + "a/b/page.html");

            string[] resources = Directory.GetFiles(Path.Combine(_dir, "page"));
            Assert.Equal(new[] { "body { color: red; }" }, resources.Select(File.ReadAllText));
            // The @import inside the style block is rewritten to point at the saved copy in the
            // page's folder.
            Assert.Contains("url(\"./page/" + Path.GetFileName(resources[0]) + "\")", File.ReadAllText(Path.Combine(_dir, "page.htm")));
        }

        [Fact]
        public void PageInTheCharsetItsMetaTagDeclaresIsReadAsWritten()
        {
            // In iso-8859-1, é and è are one byte each. A download that decoded those bytes as
            // UTF-8 instead of the meta tag's charset would not give the text back.
            _served = Encoding.GetEncoding("iso-8859-1");
            _files["/cafe.html"] = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\"></head><body>Caf\u00e9 cr\u00e8me</body></html>";

            Assert.Contains("Caf\u00e9 cr\u00e8me", new FileDownloader().DownloadPage(_site + "cafe.html"));
        }

        [Fact]
        public void DownloaderFetchesAFile()
        {
            _files["/report.txt"] = "quarterly figures";
            string target = Path.Combine(_dir, "report.txt");

            new FileDownloader().Download(_site + "report.txt", target);

            Assert.Equal("quarterly figures", File.ReadAllText(target));
        }

        [Fact]
        public void PlainTextBecomesHtmlThatShowsItAsTyped()
        {
            // < > and & become entities, and \r\n becomes <br>. Two spaces become a space followed
            // by &nbsp;, so the run survives HTML's collapsing of white space.
            Assert.Equal("a &lt;b&gt; &amp; c<br>two &nbsp;spaces", new TextHtmlConverter().parsetext("a <b> & c\r\ntwo  spaces", true));
        }
    }
}
