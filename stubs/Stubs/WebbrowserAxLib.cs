// Stand-in for WebbrowserAxLib, a WinForms control that hosts Internet Explorer: here it hosts the WinForms WebBrowser.
using System.Windows.Forms;

namespace WebbrowserAxLib
{
    public class WebbrowserAxControl : UserControl
    {
        public WebBrowser webBrowser;

        public WebbrowserAxControl()
        {
            webBrowser = new WebBrowser();
            webBrowser.Dock = DockStyle.Fill;
            Controls.Add(webBrowser);
        }
    }
}
