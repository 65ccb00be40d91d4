/*
 * Adds and removes Tab rows through the shared database context. Both methods log save failures
 * instead of throwing and announce the change with "A Tab has been updated" on the main
 * messenger only when the save succeeds.
 */
using System;
using System.Linq;
using DataLayer;
using CollectSearch.GUI.Common;
using Utilities.Global;
using static CollectSearch.GUI.Common.Messengers;

namespace CollectSearch.GUI.Managers
{
    class TabManager
    {
        public void CreateTab(Tab newTab)
        {
            int tabId;
            // The new ID is the highest existing TabID plus one, so a maximum of 7 gives 8. With
            // no tabs at all, FirstOrDefault gives 0, so the first tab gets 1.
            tabId = (from u in DataRepository.GetDatabasesContext().Tabs orderby u.TabID descending select u.TabID).FirstOrDefault();
            newTab.TabID = tabId+1;
            newTab.Project = Globals.OpenProject;

            try
            {
                DataRepository.GetDatabasesContext().AddToTabs(newTab);
                if (newTab != null) {
                    // The timestamp is set before SaveChanges so it is stored with the row.
                    newTab.LastModifyTime = System.DateTime.UtcNow;
                }
                DataRepository.GetDatabasesContext().SaveChanges();
            }
            catch (Exception ex)
            {
                // The failure is logged and the update message below is not sent.
                Global.Logger.Error("Error logging", ex);
                return;
            }
            MainMessenger.NotifyColleagues("A Tab has been updated", newTab);
        }

        public Tab DeleteTab(Tab deleteTab)
        {
            Tab prevTab=null;
            try 
	        {
                // The first other tab of the open project is read before the delete. It is null
                // when the project has no other tabs or the query fails.
                prevTab = (from u in DataRepository.GetDatabasesContext().Tabs where u.Project.ProjectID == Globals.OpenProject.ProjectID && u.TabID != deleteTab.TabID select u).First();
	        }
	        catch (Exception)
	        {
                 prevTab=null;
	        }
            DataRepository.GetDatabasesContext().DeleteObject(deleteTab);
            try
            {
                DataRepository.GetDatabasesContext().SaveChanges();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
                return deleteTab;
            }

            MainMessenger.NotifyColleagues("A Tab has been updated", deleteTab);
            return prevTab;
        }
    }
}
