/*
 * Link view helper with the tab name "Link"; its LoadContent reads the application-wide
 * BY_PASS_LOAD_LINK flag and returns early when that flag is true.
 */
using DataLayer;
using CollectSearch.GUI.Views.SubTabItemViews;
using System.Windows;


namespace CollectSearch
{
    class SubTabLinkHelper : SubTabHelperBase
    {
        private LinkPageView _parentTabItem;

        public SubTabLinkHelper(LinkPageView parentTab)
        {
            MyTabName = "Link";
            _parentTabItem = parentTab;
        }

        public override void LoadContent(Record myRef)
        {
            // A null or false value lets the method run to its end.
            bool? bLoadLink = (bool?)Application.Current.Properties["BY_PASS_LOAD_LINK"];

            if (bLoadLink != null)
            {
                if (bLoadLink == (bool?)true)
                {
                    return;
                }
            }
        }
    }
}
