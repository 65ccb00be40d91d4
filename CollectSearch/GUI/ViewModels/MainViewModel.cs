/*
 * Acts as the main window's view model, holding the selected project and content tab indices. The
 * constructor sets up PathManager from the current working directory. It then watches its own
 * ContentTabIndex, so every change runs ContentTabSelect_Changed. That handler resolves the index
 * to a Tab of the open project, stores it in Globals.SelectTab and CurrentTabId, and broadcasts a
 * "Nav Mgr Content Tab Switched" message. GetProjectTabs lists the open project's tabs ordered by
 * TabIndex.
 */
using CollectSearch.GUI.Common;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.Managers;
using DataLayer;
using MvvmFoundation.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using static CollectSearch.GUI.Common.Messengers;
using Utilities.Global;

namespace CollectSearch.GUI.ViewModels
{
    class MainViewModel:ViewModelBase
    {
        private PropertyObserver<MainViewModel> _selfObserver;
        public Workspace CurrentWorkspace;
        private int _projectTabIndex;
        private int _contentTabIndex;
        private int _currentTabId;

        public MainViewModel()
        {
            string myPath = System.IO.Directory.GetCurrentDirectory();

            PathManager.Initialize(myPath);

            // The observer calls ContentTabSelect_Changed whenever ContentTabIndex raises
            // PropertyChanged.
            _selfObserver = new PropertyObserver<MainViewModel>(this);
            _selfObserver.RegisterHandler(self => self.ContentTabIndex, ContentTabSelect_Changed);

            
        }


        public int ProjectTabIndex
        {
            get { return _projectTabIndex; }
            set
            {
                _projectTabIndex = value;
                RaisePropertyChanged("ProjectTabIndex");
            }
        }

        public int ContentTabIndex
        {
            get { return _contentTabIndex; }
            set
            {
                _contentTabIndex = value;
                RaisePropertyChanged("ContentTabIndex");
            }
        }

        public int CurrentTabId
        {
            get { return _currentTabId; }
            set
            {
                _currentTabId = value;
                RaisePropertyChanged("CurrentTabId");
            }
        }

        /// <summary>
        /// Index 0 (and -1, which is treated as 0) means the summary view: SelectTab is cleared and
        /// a SUMMARY message is sent. Any other index is looked up among the open project's tabs.
        /// </summary>
        public void ContentTabSelect_Changed(MainViewModel vm)
        {
            if (Globals.IsNoTabSwitchMode) return;

            var msg = new SelectTabInfo();
            // Writes the field directly, so this reset raises no PropertyChanged and does not
            // re-enter this handler.
            if (_contentTabIndex == -1) _contentTabIndex = 0;
            if (_contentTabIndex == 0)
            {
                Globals.SelectTab = null;

                msg.subType = DocumentType.SUMMARY;
                MainMessenger.NotifyColleagues("Nav Mgr Content Tab Switched", msg);
                return;
            }

            msg.tabIndex = _contentTabIndex;         
            
            try
            {
                // First throws when no tab has this index. The catch then clears SelectTab and
                // returns without sending any message.
                Globals.SelectTab = DataRepository.GetDatabasesContext().Tabs.Where(t => t.TabIndex == _contentTabIndex && t.Project.ProjectID == Globals.OpenProject.ProjectID).First();
            }
            catch (Exception)
            {
                Globals.SelectTab = null;

                return;
            }

            msg.tabId = Globals.SelectTab.TabID;

            CurrentTabId = Globals.SelectTab.TabID;

            MainMessenger.NotifyColleagues("Nav Mgr Content Tab Switched", msg);
            
        }

        /// <summary>
        /// Requires Globals.OpenProject to be set, because the filter reads its ProjectID.
        /// </summary>
        public static List<Tab>  GetProjectTabs()
        {            

            var tabs = DataRepository.GetDatabasesContext().Tabs.Where(t => t.Project.ProjectID == Globals.OpenProject.ProjectID).OrderBy(t=>t.TabIndex).ToList();

            return tabs;


        }
        

        

    }
}
