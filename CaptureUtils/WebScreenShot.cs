/*
 * Renders a web page in an offscreen WebBrowser control and copies it into a Bitmap, sized as
 * given or to the whole page; it waits for loading by pumping window messages.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CaptureUtils
{
    public class WebScreenShot
    {
        public WebBrowser Browser;

        public WebScreenShot()
        {
        }

        public Bitmap GenerateScreenshot(string url)
        {
            // A size of -1 makes the capture take that side from the loaded page.
            return GenerateScreenshot(url, -1, -1);
        }

        public Bitmap GenerateScreenshot(string url, int width, int height)
        {
            Browser = new WebBrowser();
            try
            {
                Browser.ScrollBarsEnabled = false;
                Browser.ScriptErrorsSuppressed = true;
                Browser.Navigate(url);
                // DoEvents lets the control process navigation messages; without it ReadyState
                // would not reach Complete.
                while (Browser.ReadyState != WebBrowserReadyState.Complete)
                    Application.DoEvents();
                Browser.Width = width;
                Browser.Height = height;

                // The body's ScrollRectangle covers the full content, not just the visible area.
                if(width == -1)
                    Browser.Width = Browser.Document.Body.ScrollRectangle.Width;
                if(height == -1)
                    Browser.Height = Browser.Document.Body.ScrollRectangle.Height;

                Bitmap bitmap = new Bitmap(Browser.Width, Browser.Height);
                Browser.DrawToBitmap(bitmap, new Rectangle(0, 0, Browser.Width, Browser.Height));

                return bitmap;
            }
            finally
            {
                // The Browser field still refers to the disposed control afterwards.
                Browser.Dispose();
            }
        }
    }
}
