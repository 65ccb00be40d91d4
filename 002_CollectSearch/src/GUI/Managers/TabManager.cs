/*
 * Adds and removes Tab rows through the shared database context. Both methods log save failures
 * instead of throwing and then announce the change with "A Tab has been updated" on the main
 * messenger.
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
            // no tabs at all, First throws before anything is added.
            tabId = (from u in DataRepository.GetDatabasesContext().Tabs orderby u.TabID descending select u.TabID).First();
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
                // The failure is only logged, so the update message below is still sent.
                Global.Logger.Error("Error logging", ex);
            }
            MainMessenger.NotifyColleagues("A Tab has been updated", newTab);
        }

        public Tab DeleteTab(Tab deleteTab)
        {
            Tab prevTab=null;
            try 
	        {
                // The first tab of the open project is read before the delete, so it can be
                // deleteTab itself. It is null when the project has no tabs or the query fails.
                prevTab = (from u in DataRepository.GetDatabasesContext().Tabs where u.Project.ProjectID == Globals.OpenProject.ProjectID select u).First();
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
            }

            MainMessenger.NotifyColleagues("A Tab has been updated", deleteTab);
            return prevTab;
        }
    }
}
