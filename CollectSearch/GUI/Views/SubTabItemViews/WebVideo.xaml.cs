/*
 * Hosts a WebBrowser that plays web video records and keeps it from showing script error dialogs.
 * The constructor takes the browser from StaticViewHolder and creates a SubTabWebVideoHelper bound
 * to this view. It hooks Navigating so that HideScriptErrors runs before every navigation. On the
 * first instance only, it subscribes LoadRecordContent to the project messenger and loads
 * Globals.OpenRecord. LoadRecordContent hands "Web Video" records to the helper and ignores all
 * other types.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Utilities;
using DataLayer;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
namespace CollectSearch.GUI.Views.SubTabItemViews
{
    /// <summary>
    /// Interaction logic for webvideo.xaml
    /// </summary>
    public partial class WebVideoView : CollectSearch.GUI.Common.ViewBase
    {        
        public WebBrowser MyBrowser;
        SubTabHelperBase MyWebSubTabHelpe;
        public bool IsCursorChanged=false;
        string originalCursor;
        public WebVideoView()
        {
            InitializeComponent();

            MyBrowser = StaticViewHolder.GetWebVideoBrowser(webVideoGrid);
            MyWebSubTabHelpe = new SubTabWebVideoHelper(this);

            if (MyBrowser != null)
            {
                MyBrowser.Navigating += new System.Windows.Navigation.NavigatingCancelEventHandler(MyBrowser_Navigating);
            }
            if (!ProjectBasedMessenger.HasRegister("Tab item Selected New Video Link Record"))
            {
                ProjectBasedMessenger.Register<Record>("Tab item Selected New Video Link Record", LoadRecordContent);
                LoadRecordContent(Globals.OpenRecord);
            }            
        }
        
        
        public void HideScriptErrors(WebBrowser wb, bool Hide)
        {
            // Reflection reaches the WebBrowser's non-public ActiveX field in order to set its
            // Silent property. If the field is absent or still null, the method returns without
            // changing anything.
            FieldInfo fi = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fi == null)
            {
                return;
            }
            Object webBrowser = fi.GetValue(wb);
            if (webBrowser == null)
            {
                return;
            }
            webBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, webBrowser, new Object[] { Hide });
        }

        void MyBrowser_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            HideScriptErrors(MyBrowser, true);
        }

        void LoadRecordContent(Record newRecord)
        {
            string type = newRecord.RecordType;
            if (type == "Web Video")
            {
                // The helper is created again if it is null, so the load below never calls through
                // a null reference.
                if (MyWebSubTabHelpe == null)
                {
                    MyWebSubTabHelpe = new SubTabWebVideoHelper(this);
                }
                MyWebSubTabHelpe.LoadContent(newRecord);              
            }
        }
        /// <summary>
        /// Removes every block running from "&lt;tag" through the next "&lt;/tag&gt;", matched
        /// case-insensitively, and edits html in place. For the tag script and the text
        /// a&lt;script&gt;x&lt;/script&gt;b, the start is at 1 and the end tag at 10 is 9
        /// characters long, so 18 characters are cut, leaving ab.
        /// </summary>
        public void removeHtmlTag(string tagName, ref string html)
        {
            if (html == null)
                return;
            int startTagIndex = 0;
            int endTagIndex = 0;
            string startTag = "<" + tagName;
            string endTag = "</" + tagName + ">";
            int endTagLen = endTag.Length;
            startTagIndex = html.IndexOf(startTag, StringComparison.OrdinalIgnoreCase);
            if (startTagIndex == -1)
                return;
            // The end tag is searched for only after the start tag; if none follows, the opening
            // tag is left in place and the method stops.
            endTagIndex = html.IndexOf(endTag, startTagIndex, StringComparison.OrdinalIgnoreCase);
            while (startTagIndex != -1 && endTagIndex != -1)
            {

                html = html.Remove(startTagIndex, endTagIndex - startTagIndex + endTagLen);
                // After each removal the search restarts at index 0, because the string has
                // shifted.
                startTagIndex = html.IndexOf(startTag, StringComparison.OrdinalIgnoreCase);
                if (startTagIndex == -1)
                    return;
                endTagIndex = html.IndexOf(endTag, startTagIndex, StringComparison.OrdinalIgnoreCase);
            }
        }

    }
}
