/*
 * Routes "save web page as" requests through the project messenger. The SaveAs override only
 * publishes the record. Every helper built with a non-null view has subscribed SaveWebAs, which
 * does the actual save through the base class, and only for records whose type is "web image". So
 * a save starts in SaveAs, goes through the messenger and ends in base.SaveAs of each subscribed
 * helper.
 */
using System;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Navigation;
using DataLayer;
using Utilities.Global;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Views.SubTabItemViews;
using CollectSearch.GUI.Managers;

namespace CollectSearch
{
    class SubTabWebHelper : SubTabHelperBase
    {
        WebPageView _parentTabItem;
     
        public SubTabWebHelper(WebPageView parentTab)
        {
            MyTabName = "Image";
            _parentTabItem = parentTab;
            if (parentTab != null)
            {
                // The subscription is made only when a view is given, so a helper built with null
                // never receives save requests.
                ProjectBasedMessenger.Register<Record>("Request for Save Web Page as", SaveWebAs);
            }
        }

        public SubTabWebHelper(WebPageView parentTab, int tabId)
        {
            MyTabName = "Image";
            _parentTabItem = parentTab;
            if (parentTab != null)
            {
                 ProjectBasedMessenger.Register<Record>("Request for Save Web Page as", SaveWebAs);
            }
        }

        void SaveWebAs(Record record)
        {
            // The comparison ignores case. base.SaveAs is called instead of SaveAs because the
            // override would publish the same message again and re-enter this handler.
            if (record.RecordType.ToLower() == "web image")
            {
                base.SaveAs(record);
            }
        }

        void MyBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            // Unhooking first makes the handler run once per subscription, so the navigation
            // started by setting Source below does not re-enter it.
            _parentTabItem.MyBrowser.LoadCompleted -= MyBrowser_LoadCompleted;
            string path = ((System.Windows.Controls.WebBrowser)sender).Source.ToString();

            if (path.EndsWith(".png"))
            {
                _parentTabItem.MyBrowser.Source = new Uri(path, UriKind.RelativeOrAbsolute);
            }
        }

        void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

        }

        public override void LoadContent(Record myRef)
        {
            string filePath = GUI.Common.Globals.GetRecordPath(myRef);
            if (filePath == null) return;
            _parentTabItem.MyBrowser.LoadCompleted += MyBrowser_LoadCompleted;
            _parentTabItem.MyBrowser.Source = new Uri(filePath, UriKind.RelativeOrAbsolute);
        }

        public override void SaveAs(Record record)
        {
            // No saving happens here. Every helper that subscribed in its constructor receives
            // this record and decides in SaveWebAs.
            ProjectBasedMessenger.NotifyColleagues("Request for Save Web Page as", record);
        }
    }
}
