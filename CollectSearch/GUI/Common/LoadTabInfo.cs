/*
 * Pairs a tab id with the list of its sub-tab names.
 */
using System;
using System.Collections.Generic;

namespace CollectSearch.GUI.Common
{
    public class LoadTabInfo
    {
        public int tabId;
        public List<String> subTabs;
    }
}
