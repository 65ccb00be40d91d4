/*
 * Adds a new named tab to a project's Tabs collection, refusing null arguments or a name already
 * used by one of its tabs (exact, case-sensitive match). The new tab takes the next Tab table ID,
 * and this method never calls SaveChanges.
 */
using DataLayer;
using System.Linq;
using CollectSearch.GUI.Common;

namespace CollectSearch.Common
{
    class ProcessTabs
    {
        public static bool AddTab(Project project, string tabName)
        {
            if (project == null || tabName == null)
            {
                return false;
            }

            if (project.Tabs.Any(x => x.TabName == tabName))
            {
                return false;
            }
            int tabId = DataRepository.GetTableNextID(DataRepository.DbTableName.Tab);
            Tab newTab = Tab.CreateTab( tabId, tabName, (byte)0);
            newTab.LastModifyTime = System.DateTime.Now;
            project.Tabs.Add(newTab);

            // Leave the notifycation of the database operation to the caller

            return true;
        }
    }
}
