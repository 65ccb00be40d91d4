/*
 * Pairs a tab identifier with the tab index to switch to.
 */
namespace CollectSearch.GUI.ViewModels
{
    class SwitchTabItemInfo
    {
        public int TabItemTabId;
        public int SwitchToTabIndex;
    }
}
