// Stand-in for WebsitesScreenshot (a commercial component that renders a web page in a hidden browser and returns its
// image and DOM). No renderer exists here: every capture answers Failed and there is no image or document.
using System;
using System.Drawing;

namespace WebsitesScreenshot
{
    public class WebsitesScreenshot : IDisposable
    {
        public enum Result
        {
            Success = 0,
            completed = Success,
            ScreenshotSuccessful = Success,
            Failed = 1
        }

        public enum ImageFormats
        {
            PNG = 0,
            Png = PNG
        }

        public delegate void CaptureResultEventHandler(Result pResult);

        public event CaptureResultEventHandler CaptureResult;

        public WebsitesScreenshot(string licenseKey)
        {
        }

        public int BrowserWidth { get; set; }
        public int BrowserHeight { get; set; }
        public int TimeOutSeconds { get; set; }
        public bool Force { get; set; }
        public bool NoActiveX { get; set; }
        public bool NoJava { get; set; }
        public bool NoScripts { get; set; }
        public ImageFormats ImageFormat { get; set; }

        public Result CaptureWebpage(string url)
        {
            return Result.Failed;
        }

        /// <summary>Reports the result through CaptureResult before it returns.</summary>
        public void CaptureWebpageAsync(string url)
        {
            CaptureResultEventHandler handler = CaptureResult;
            if (handler != null)
            {
                handler(CaptureWebpage(url));
            }
        }

        public Bitmap GetImage()
        {
            return null;
        }

        public void SaveImage(string fileName)
        {
        }

        public object GetHtmlDocument()
        {
            return null;
        }

        public void Dispose()
        {
        }
    }
}
