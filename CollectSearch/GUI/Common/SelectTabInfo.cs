/*
 * Carries a tab's id, its index and its document sub-type.
 */
namespace CollectSearch.GUI.Common
{
    public class SelectTabInfo
    {
        public int tabId;
        public int tabIndex;
        public DocumentType subType;
    }
}
