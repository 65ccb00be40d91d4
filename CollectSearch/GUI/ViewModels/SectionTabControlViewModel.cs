/*
 * Drives a WPF tab control for an open project. Position 0 holds the home tab, position 1 the
 * summary tab, then one item per section Tab entity in TabIndex order, and the last position holds
 * the item for adding a tab. Messenger messages first build a project's items and later pick the
 * starting tab. Changing SelectedTabIndex detaches the old tab's view model, saving section edits,
 * and creates or re-attaches the new one. The move, hide and delete commands act on the Tab last
 * put in ClickOnTab, renumber TabIndex values where needed, save through the context from
 * DataRepository and set Globals.ReCreateSummary.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Common;
using DataLayer;
using MvvmFoundation.Wpf;
using CollectSearch.GUI.Managers;  // for NavigatingManager
using CollectSearch.GUI.Views;    // for MainViewWindow
using CollectSearch.GUI.LocalResources; //for TabControl Name string;
using Utilities.Global; //for Logger
using System.Windows.Input; // for Cursor

namespace CollectSearch.GUI.ViewModels
{
    /// <summary>
    /// Move and delete rely on the section Tab entities having TabIndex values 0..N-1 with no gaps,
    /// matching their order in the collection. LoadProjectTabs restores that on load, and both
    /// commands keep it when they renumber.
    /// </summary>
    public class SectionTabControlViewModel: ViewModelBase
    {
        #region Member Variable
        //member variable for property
        private ObservableCollection<ViewModelTabItem> _tabItemViewModels;
        /// <summary>
        /// Holds the section Tab entities in tab order. The TabItemViewModels setter,
        /// LoadProjectTabs and DeleteTab replace it as a whole rather than editing it in place.
        /// </summary>
        private ObservableCollection<DataLayer.Tab> _tabList;
        #endregion

        #region UI Property
        /// <summary>
        /// -1 stands for no selection. HandleTabAttachment ignores any index outside the
        /// collection, so the first real selection has nothing to detach.
        /// </summary>
        private int _selectedTabIndex = -1;
        private ViewModelTabItem  _mySelectedTabItem;
        private DataLayer.Tab  _clickOnTab;
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region Public Property
        /// <summary>
        /// Tab Item View Model list, so the tabcontrol can use this source to generate tabs
        /// Sequeze will be Home Tab, Summary Tab and Project Section Tab
        /// </summary>
        public ObservableCollection<ViewModelTabItem> TabItemViewModels
        {
            get
            {
                return _tabItemViewModels;
            }
            set
            {
                _tabItemViewModels = value;
                /// new list from tabitemviewmodels
                TabList = (from x in _tabItemViewModels where !(x.TabObject == null) select x.TabObject).ToObservableCollection();
                // Warn any binding clients that the model has changed
                this.RaisePropertyChanged("TabItemViewModels");
            }
        }
        /// <summary>
        /// This is for data editing purpose, including load/save/delete tabs
        /// The data is from tabitemviewmodel list save the list for tab items directly
        /// </summary>
        public ObservableCollection<DataLayer.Tab> TabList
        {
            get
            {
                return _tabList;
            }
            set
            {

                _tabList = value;
                // Warn any binding clients that the model has changed
                this.RaisePropertyChanged("TabList");
            }
        }
        //the tabcontrol slection index should bind to this property
        //so base on this property's changed, we can do the switching tab actions
        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                // Setting the current index again does nothing, so no detach, attach or messenger
                // message is repeated for the same tab.
                if (value != _selectedTabIndex)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    // Runs before the field is updated because it needs both positions: the old
                    // one to save and detach that tab, and the new one to create or attach its
                    // view model.
                    HandleTabAttachment(_selectedTabIndex, value);
                    _selectedTabIndex = value;
                    
                    // Positions 0 and 1 are the home and summary tabs, which are not section tabs,
                    // so the project view is told to switch to its project view.
                    if ((_selectedTabIndex == 0 || _selectedTabIndex == 1) && Globals.OpenProject != null)
                    {                       
                        MainMessenger.NotifyColleagues("ProjectView Control Switch to ProjectView");
                    }

                    // Warn any binding clients that the model has changed
                    this.RaisePropertyChanged("SelectedTabIndex");
                    Mouse.OverrideCursor = null;                
                }
            }
        }
        private void ReloadSummary()
        {
            ProjectBasedMessenger.NotifyColleagues("Nav Mgr reload the summary after update", Globals.OpenProject);
        }
        public ViewModelTabItem MySelectedTabItem
        {
            get
            {
                return _mySelectedTabItem;
            }
            set
            {
                if (value != _mySelectedTabItem)
                {
                    _mySelectedTabItem = value;
                    // Warn any binding clients that the model has changed
                    this.RaisePropertyChanged("MySelectedTabItem");
                }
            }
        }
        public DataLayer.Tab ClickOnTab
        {
            get
            {
                return _clickOnTab;
            }
            set
            {
                // Raised on every set, even for the same tab. The Can... methods of the commands
                // read the field, not the property.
                _clickOnTab = value;
                // Warn any binding clients that the model has changed
                this.RaisePropertyChanged("ClickOnTab");
            }
        }
        private void LoadData()
        {
            object arguments = null;
            CancelAllProcesses();
            BackgroundWorker worker = CreateBackgroundWorker(true,
                (o, e) =>
                {
                    for (int i = 0; i < 100000; i++)
                    {
                        //cost a little time
                    }

                },
                (o, e) =>
                {
                });
            worker.RunWorkerAsync(arguments);
        }
        #endregion

        #region RelayCommand
        private ICommand _moveTabRightCommand;
        /// <summary>
        /// Returns a command that moves the tab right one step
        /// </summary>
        public ICommand MoveTabRightCommand
        {
            get
            {
                // The RelayCommand is built once on first access and then reused; its CanExecute
                // delegate re-reads ClickOnTab each time it is queried.
                if (_moveTabRightCommand == null)
                {
                    _moveTabRightCommand = new RelayCommand(
                        param => this.MoveTabRight(),
                        param => this.CanMoveTabRight()
                        );
                }

                return _moveTabRightCommand;
            }
        }
        /// <summary>
        /// The right-hand limit is Count less Globals.UserTabStartIndex less 2. With home, summary,
        /// N section tabs and the new-tab item, Count is N + 3, and the last section tab has
        /// TabIndex N - 1.
        /// </summary>
        private bool CanMoveTabRight()
        {
            DataLayer.Tab clickObject = _clickOnTab;
            if (clickObject == null)
            {
                return false;
            }

            //if tab isn't last, it can move
            //here we have two extra tab for new item and summary tab
            if (clickObject.TabIndex < (_tabItemViewModels.Count - Globals.UserTabStartIndex - 2))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private void MoveTabRight()
        {
            DataLayer.Tab clickObject = _clickOnTab;
            if (clickObject == null)
            {
                return;
            }

            // Only the target index is chosen here; MoveTab shifts the neighbouring tabs and
            // saves.
            MoveTab(clickObject.TabIndex + 1, clickObject);
        }
        private ICommand _moveTabLeftCommand;
        /// <summary>
        /// Returns a command that moves the tab left one step
        /// </summary>
        public ICommand MoveTabLeftCommand
        {
            get
            {
                if (_moveTabLeftCommand == null)
                {
                    _moveTabLeftCommand = new RelayCommand(
                        param => this.MoveTabLeft(),
                        param => this.CanMoveTabLeft()
                        );
                }

                return _moveTabLeftCommand;
            }
        }
        private bool CanMoveTabLeft()
        {
            DataLayer.Tab clickObject = _clickOnTab;
            if (clickObject == null)
            {
                return false;
            }

            // TabIndex 0 is the first section tab. Home and summary carry no Tab entity, so a
            // section tab can never be moved in front of them.
            if (clickObject.TabIndex > 0)   //if the tab isn't first tab, it can move
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private void MoveTabLeft()
        {
            DataLayer.Tab clickObject = _clickOnTab;
            if (clickObject == null)
            {
                return;
            }

            MoveTab(clickObject.TabIndex - 1, clickObject);
        }
        /// <summary>
        /// Moves a section tab to TabIndex posIndex by shifting every tab in between by one, saves
        /// the indexes, rebuilds the collection around the home, summary and new-tab items, then
        /// selects the moved tab. The list below is indexed by TabIndex, which only works while the
        /// values run 0..N-1 with no gaps.
        /// </summary>
        public void MoveTab(int posIndex, DataLayer.Tab tab)
        {
            byte tabIndex = tab.TabIndex;
            
            //update the tablist too
            List<ViewModelTabItem> tabList = null;
            // After sorting, list position i holds the tab whose TabIndex is i; the loops below
            // use TabIndex values directly as list positions.
            tabList = _tabItemViewModels.Where(x => !(x.TabObject == null)).ToList().OrderBy(x => x.TabObject.TabIndex).ToList();
            if (tab != null)
            {
                int targetTabIndex = posIndex;
                int currentTabIndex = tab.TabIndex;
                // Moving left, for example current 3 and target 1: the tabs at 1 and 2 become 2
                // and 3, then the moved tab becomes 1.
                if (currentTabIndex > targetTabIndex)
                {
                    //we need to change every tab's index between target to current tab index, 
                    for (int tempTabIndex = targetTabIndex; tempTabIndex < currentTabIndex; tempTabIndex++)
                    {
                        tabList[tempTabIndex].TabObject.TabIndex++;
                        tabList[tempTabIndex].TabObject.LastModifyTime = DateTime.UtcNow;
                    }
                    // tabList is not re-sorted while the indexes change, so
                    // tabList[currentTabIndex] is still the moved tab here.
                    tabList[currentTabIndex].TabObject.TabIndex = (byte)targetTabIndex;
                    tabList[currentTabIndex].TabObject.LastModifyTime = DateTime.UtcNow;
                }
                else
                {
                    //we need to change every tab's index between current to target tab index, 
                    for (int tempTabIndex = currentTabIndex + 1; tempTabIndex < targetTabIndex + 1; tempTabIndex++)
                    {
                        // Moving right, for example current 1 and target 3: the tabs at 2 and 3
                        // become 1 and 2, then the moved tab at list position 1 becomes 3.
                        tabList[tempTabIndex].TabObject.TabIndex--;
                        tabList[tempTabIndex].TabObject.LastModifyTime = DateTime.UtcNow;
                    }
                    tabList[currentTabIndex].TabObject.TabIndex = (byte)targetTabIndex;
                    tabList[currentTabIndex].TabObject.LastModifyTime = DateTime.UtcNow;
                }
                //save all changes to database
                try
                {
                    IxderaLocalDatabaseEntities jinaContext = DataRepository.GetDatabasesContext();
                    // Persists the changed TabIndex and LastModifyTime values of the edited Tab
                    // entities. On failure the error is logged and a generic ApplicationException
                    // is thrown, so the rebuild and selection below do not run.
                    jinaContext.SaveChanges();
                }
                catch (Exception ex)
                {
                    Global.Logger.Error("Error logging", ex);
                    throw new ApplicationException("Internal database error, operation aborted!");
                }

                // Re-sorting by the new TabIndex values puts the list in the new display order.
                tabList = tabList.OrderBy(x => x.TabObject.TabIndex).ToList();
                //need to update the tab item view model too: we only need to chagne ones in db.tabitemviewmodels
                //donot forget the home and summary tab
                tabList.Insert(0, _tabItemViewModels[1]);  //summary
                // Home is inserted at 0 after summary, which pushes summary to 1 and restores the
                // home, summary layout the rest of the class indexes into.
                tabList.Insert(0, _tabItemViewModels[0]);  //home
                // The new-tab item is read from the old collection's last position before that
                // collection is replaced.
                tabList.Add(_tabItemViewModels[_tabItemViewModels.Count - 1]);  //new tab
                // Assigning through the property also rebuilds TabList from the new order and
                // raises the change for the bound tab control.
                TabItemViewModels = _tabItemViewModels = tabList.ToObservableCollection();

                if (tab.TabIndex > posIndex)
                {
                    this.SelectedTabIndex = 2 + posIndex + 1;
                }
                else
                {
                    // Home and summary take positions 0 and 1, so the section with TabIndex
                    // posIndex sits at collection position 2 + posIndex. The setter then runs
                    // HandleTabAttachment for that position.
                    this.SelectedTabIndex = 2 + posIndex;
                }
            }

            //only after redisplay the summary une need to reset summary reload to false
            //so the next chnage need to has it to true again
            Globals.ReCreateSummary = true;
        }

        private ICommand _closeTabCommand;
        /// <summary>
        /// Returns a command that closes the tab
        /// </summary>
        public ICommand CloseTabCommand
        {
            get
            {
                if (_closeTabCommand == null)
                {
                    _closeTabCommand = new RelayCommand(
                        param => this.CloseTab(),
                        param => this.CanCloseTab()
                        );
                }

                return _closeTabCommand;
            }
        }
        private bool CanCloseTab()
        {
            DataLayer.Tab clickObject = _clickOnTab;
            if (clickObject == null)
            {
                return false;
            }

            return true;
        }
        private void CloseTab()
        {
            DataLayer.Tab clickObject = _clickOnTab;
            if (clickObject == null)
            {
                return;
            }


            //Here we don't delete tab, we just hide the tab
            //so the summary and and search can skip it, and will not 
            //refresh the contents. we don't need to care the tab index, 
            //because the add new tab will open the hidden tab, and use
            //the tab index to choose which hidden tab
            //save all changes to database
            List<ViewModelTabItem> viewModelItems = TabItemViewModels.ToList(); ;
            //get the tab view model
            int index = 0;
            // Skips items that are not section tabs, such as home, whose TabObject is null. The
            // loop stops at the first item whose TabID matches the clicked tab, leaving index at
            // that item's position in the collection.
            for (index = 0; index < viewModelItems.Count; index++)
            {
                if (viewModelItems[index].IsSectionTabItem)  //special handle for home tab, the tab name is null for it
                {
                    if (viewModelItems[index].TabObject.TabID == clickObject.TabID)
                    {
                        break;
                    }
                }
            }
            
            // Only the view model is hidden. The item stays in the collection and no TabIndex
            // changes, so the other tabs keep their positions and indexes.
            TabItemViewModels[index].IsVisible = false;

            //only after redisplay the summary une need to reset summary reload to false
            //so the next chnage need to has it to true again
            Globals.ReCreateSummary = true;
        }

        private ICommand _deleteTabCommand;

        /// <summary>
        /// Returns a command that deletes the tab
        /// </summary>
        public ICommand DeleteTabCommand
        {
            get
            {
                if (_deleteTabCommand == null)
                {
                    _deleteTabCommand = new RelayCommand(
                        param => this.DeleteTab(),
                        param => this.CanDeleteTab()
                        );
                }

                return _deleteTabCommand;
            }
        }
        private bool CanDeleteTab()
        {
            DataLayer.Tab clickObject = _clickOnTab;
            if (clickObject == null)
            {
                return false;
            }

            return true;
        }
        private void DeleteTab()
        {
            DataLayer.Tab clickObject = _clickOnTab;
            if (clickObject == null)
            {
                return;
            }

            int index = 0;
            // Read before the delete call; it is used both to find the view model to remove and to
            // decide which later tabs shift down.
            int tabIndex = clickObject.TabIndex;

            //here add delete confirm msg
            MessageBoxResult msg = UIControls.MessageWindow.ShowMessage(TabNameDialogRes.DeleteTabCaption, TabNameDialogRes.DeleteTabConfirmMsg + clickObject.TabName + "'?",
                MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Any result other than Yes returns without deleting anything.
            if (msg != MessageBoxResult.Yes)
            {
                return;
            }

            //delete the tab
            ProjectManager projectMgr = new ProjectManager();
            projectMgr.DeleteTab(clickObject, true);

            // A section tab's collection position is its TabIndex plus Globals.UserTabStartIndex,
            // the same offset SwitchSectionTabItem uses.
            TabItemViewModels.RemoveAt(tabIndex + Globals.UserTabStartIndex);

            //update the tablist too
            List<ViewModelTabItem> tabList = null; ;
            
            tabList = _tabItemViewModels.Where(x => !(x.TabObject == null)).ToList().OrderBy(x => x.TabObject.TabIndex).ToList();
            //get the tab view model
            index = 0;
            // Closes the gap left by the deleted tab. For example, deleting TabIndex 1 of 0..3
            // turns 2 and 3 into 1 and 2; the removed item is no longer in the collection, so it
            // is not shifted.
            for (index = 0; index < tabList.Count; index++)
            {
                if (tabList[index].TabObject.TabIndex > tabIndex)
                {
                    tabList[index].TabObject.TabIndex -= 1;
                }
            }
            //save all changes to database
            try
            {
                IxderaLocalDatabaseEntities jinaContext = DataRepository.GetDatabasesContext();
                jinaContext.SaveChanges();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
                throw new ApplicationException("Internal database error, operation aborted!");
            }

            // Rebuilt from the open project's Tabs sorted by TabIndex rather than from the view
            // models.
            this.TabList = Globals.OpenProject.Tabs.OrderBy(x => x.TabIndex).ToObservableCollection();

            //only after redisplay the summary une need to reset summary reload to false
            //so the next chnage need to has it to true again
            Globals.ReCreateSummary = true;
        }
        #endregion

        #region override functions and helper functions
        /// <summary>
        /// Registers the handlers for project loading and tab switching, then starts with a single
        /// home item whose Content is left null. HandleTabAttachment creates that content the first
        /// time position 0 is selected.
        /// </summary>
        public SectionTabControlViewModel()
        {
            //register for loading of project, the project selection menu win window will call the navigation manager to loading of the project
            //and send the message to show the project...
            MainMessenger.Register<Project>("Nav Mgr load project step 3", this.LoadProjectTabs);
            // Step 3 builds the item list and step 4 selects a position in it, so the list from
            // step 3 must be in place for the step 4 selection to land on a tab.
            MainMessenger.Register<Project>("Nav Mgr load project step 4", this.HandleLoadProjectStep4);
            // this handler is also registered by project view model, so there are 
            // two handler registered with the same messenger for disabled button usage
            if (!MainMessenger.HasRegister("Request Section Tab Control to Select TabItem"))
            {
                MainMessenger.Register<Record>("Request Section Tab Control to Select TabItem", this.SwitchSectionTabItem);
            }
            //register new project creation for messenger registration
            MainMessenger.Register("Project is create, its messenger is ready", this.RegisterProjectMessenger);
            //define for select Home tab messenger...
            if (!MainMessenger.HasRegister("Switch to Home Tab"))
            {
                MainMessenger.Register("Switch to Home Tab", this.SwitchHomeTab);
            }

            //the tab control data source define
            this._tabItemViewModels = new ObservableCollection<ViewModelTabItem>();            
            OnlineHomeTabItemViewModel onelineHomeTabItem = new OnlineHomeTabItemViewModel();
            //register home tab...
            ViewModelTabItem homeTabControl = new ViewModelTabItem(this) { Header = SectionTabControlViewRes.HomeTabItem_Header, Type = typeof(OnlineHomeTabItemViewModel), IsVisible = true };
            this._tabItemViewModels.Add(homeTabControl);

        }
        /// <summary>
        /// A null project means the project was closed: the list returns to a single home item and
        /// the view switches to the tree view. Otherwise the full list is built as home, summary,
        /// one section item per Tab, then the new-tab item. Either way, the wait window is closed
        /// and the main window is brought forward.
        /// </summary>
        private void LoadProjectTabs(Project openProject)
        {
            if (openProject == null)
            {
                //means close project load logic, need to clear the list other than the default home tab and summary tab
                this._tabItemViewModels = new ObservableCollection<ViewModelTabItem>();
                ViewModelTabItem homeTabControl = new ViewModelTabItem(this) { Header = SectionTabControlViewRes.HomeTabItem_Header, Type = typeof(OnlineHomeTabItemViewModel), IsVisible = true };
                // Unlike in the constructor, the home content is created right away here.
                homeTabControl.Content = Activator.CreateInstance(typeof(OnlineHomeTabItemViewModel));
                this._tabItemViewModels.Add(homeTabControl);

                // The field is replaced and the change is raised by name, so the TabItemViewModels
                // setter does not run and TabList is not rebuilt here.
                RaisePropertyChanged("TabItemViewModels");

                //and let the control to swicth to treeview
                MainMessenger.NotifyColleagues("ProjectView Control Switch to Treeview");
            }
            else
            {
                //now we need to create the tab itemviewmodel list here...
                this._tabItemViewModels = new ObservableCollection<ViewModelTabItem>();

                #region 1. Home Tab
                ViewModelTabItem homeTabControl = new ViewModelTabItem(this) { Header = SectionTabControlViewRes.HomeTabItem_Header, Type = typeof(OnlineHomeTabItemViewModel), IsVisible = true };
                homeTabControl.Content = Activator.CreateInstance(typeof(OnlineHomeTabItemViewModel));
                this._tabItemViewModels.Add(homeTabControl);
                #endregion

                #region 2. Summary Tab
                //next add the summary tab TabItemViewModel
                ViewModelTabItem summaryTabControl = new ViewModelTabItem(this) { Header = SectionTabControlViewRes.SummaryTabItem_Header, Type = typeof(SummaryTabViewModel), ProjectObject = openProject, IsVisible = true };
                // Marked as not a section tab, so CloseTab's search passes over it.
                summaryTabControl.IsSectionTabItem = false;
                summaryTabControl.Content = Activator.CreateInstance(typeof(SummaryTabViewModel));
                ((SummaryTabViewModel)summaryTabControl.Content).MyProject = openProject;
                this._tabItemViewModels.Add(summaryTabControl);
                //register the muatable has error member in this TabviewModel instance
                TabViewModel summaryTab = summaryTabControl.Content as TabViewModel;
                // The PropertyObserver calls the item's HasErrorsChangeHandler whenever the
                // summary view model raises a change for HasErrors.
                summaryTabControl.SelfPropertyObserver = new PropertyObserver<TabViewModel>(summaryTab);
                //how to define the expression point to a function""expressions.call(this.showx)"
                summaryTabControl.SelfPropertyObserver.RegisterHandler(tvm => tvm.HasErrors, summaryTabControl.HasErrorsChangeHandler);
                summaryTab.Initialize(this);
                #endregion

                #region 3. tab sections
                //before we go over the tab list, we need to check the tab index make it right:
                //this should happen during impot a project from other database
                TabList = openProject.Tabs.OrderBy(x => x.TabIndex).ToObservableCollection();

                int tabNum = 0;
                //we need to save the changes too
                bool tabIndexChanged = false;
                // Renumbers in sorted order. For example, stored TabIndex values 0, 2, 5 become 0,
                // 1, 2, giving the gapless order that MoveTab and DeleteTab index by.
                foreach (DataLayer.Tab tab in _tabList)
                {
                    if (tab.TabIndex != tabNum)
                    {
                        tab.TabIndex = (byte)tabNum;
                        tabIndexChanged = true;
                    }
                    tabNum++;

                    // Each section item's content is created now rather than lazily, so
                    // HandleTabAttachment takes its attach branch when these tabs are selected.
                    ViewModelTabItem sectionTabControl = new ViewModelTabItem(this) { Header = tab.TabName, Type = typeof(SectionTabItemViewModel), TabObject = tab, IsVisible = true };
                    sectionTabControl.IsSectionTabItem = true;
                    sectionTabControl.Content = Activator.CreateInstance(typeof(SectionTabItemViewModel));
                    ((SectionTabItemViewModel)sectionTabControl.Content).MyTab = tab;
                    this._tabItemViewModels.Add(sectionTabControl);
                    //register the muatable has error member in this TabviewModel instance
                    TabViewModel tvm = sectionTabControl.Content as TabViewModel;
                    sectionTabControl.SelfPropertyObserver = new PropertyObserver<TabViewModel>(tvm);
                    //how to define the expression point to a funciton""expressions.call(this.showx)"
                    sectionTabControl.SelfPropertyObserver.RegisterHandler(_ => _.HasErrors, sectionTabControl.HasErrorsChangeHandler);
                    tvm.Initialize(this);
                }

               
                // Saves only when renumbering changed something, so a project that is already in
                // order causes no write.
                if (tabIndexChanged)
                {
                    DataRepository.GetDatabasesContext().SaveChanges();
                }
                #endregion
                #region 4. new tab define
                ViewModelTabItem newTabControl = new ViewModelTabItem(this) { Header = SectionTabControlViewRes.NewTabItem_Header, Type = typeof(NewTabViewModel), ProjectObject = openProject, IsVisible = true };
                newTabControl.IsNewTabItem = true;
                newTabControl.Content = Activator.CreateInstance(typeof(NewTabViewModel));
                // The new-tab item must stay last; MoveTab takes it from the last position when it
                // rebuilds the list.
                this._tabItemViewModels.Add(newTabControl);

                // TabList was already assigned through its property above, so raising this change
                // by name is enough here.
                RaisePropertyChanged("TabItemViewModels");

                #endregion
            }

            //loading finished, close the wait window...
            WaitWindow ww = Application.Current.Properties["WaitWindow"] as WaitWindow;
            // The wait window is looked up in the application's shared Properties bag and is
            // closed only if one was stored there.
            if (ww != null)
            {
                ww.Close();
            }
            MainViewWindow mainWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            if (mainWindow != null)
            {
                // Clears the wait cursor before activating and restoring the main window.
                Mouse.OverrideCursor = null;
                mainWindow.Activate();
                mainWindow.WindowState = WindowState.Normal;
            }
        }
        /// <summary>
        /// Called from the SelectedTabIndex setter before the new index is stored. Either index may
        /// be -1 or out of range, in which case that half is skipped.
        /// </summary>
        private void HandleTabAttachment(int oldTabIndex, int newTabIndex)
        {
            //we need to init some stuff before we create the tab viewmodel instance
            NavigatingManager navigationMgr = NavigatingManager.GetInstance();

            //clear the old index first if it's belong to the sectiontabitem
            if (oldTabIndex > -1 && oldTabIndex < TabItemViewModels.Count)
            {
                ViewModelTabItem tabControlContent = TabItemViewModels[oldTabIndex] as ViewModelTabItem;
                if (tabControlContent != null)
                {
                    TabViewModel tab = tabControlContent.Content as TabViewModel;
                    if (tab != null)
                    {
                        // For a section tab, pending changes in the context are saved before
                        // Detach, so edits made while on that tab are written when the user leaves
                        // it.
                        if (tab is SectionTabItemViewModel)
                        {
                            //save the changes when detach for data 
                            IxderaLocalDatabaseEntities jinaContext = DataRepository.GetDatabasesContext();
                            jinaContext.SaveChanges();
                        }
                        // Detach runs for every tab view model being left, not only section tabs.
                        tab.Detach();
                    }
                }
            }

            //at later we move the instance creation when we need to, this will give us a quick loading speed
            if (newTabIndex > -1 && newTabIndex < TabItemViewModels.Count)
            {
                ViewModelTabItem tabControlContent = TabItemViewModels[newTabIndex];
                if (tabControlContent != null)
                {
                    // A null Content means the item was never built, as for the home item made in
                    // the constructor. It is created from the item's Type and given its Tab or
                    // Project before Initialize.
                    TabViewModel tab = tabControlContent.Content as TabViewModel;
                    //delay loading of Section tab item view model...
                    if (tab == null)
                    {
                        //first time loading, we need to create instance and init...
                        tabControlContent.Content = Activator.CreateInstance(tabControlContent.Type);
                        if (tabControlContent.Content is SectionTabItemViewModel)
                        {
                            if (tabControlContent.TabObject != null)
                            {
                                ((SectionTabItemViewModel)tabControlContent.Content).MyTab = tabControlContent.TabObject;
                            }
                        }
                        else if (tabControlContent.Content is SummaryTabViewModel)
                        {
                            if (tabControlContent.ProjectObject != null)
                            {
                                ((SummaryTabViewModel)tabControlContent.Content).MyProject = tabControlContent.ProjectObject;
                            }

                        }
                        tab = tabControlContent.Content as TabViewModel;
                        //register the muatable has error member in this TabviewModel instance
                        tabControlContent.SelfPropertyObserver = new PropertyObserver<TabViewModel>(tab);
                        //define for expression callback handling
                        tabControlContent.SelfPropertyObserver.RegisterHandler(tvm => tvm.HasErrors, tabControlContent.HasErrorsChangeHandler);
                        // Initialize receives this view model, the same as the contents created
                        // eagerly in LoadProjectTabs.
                        tab.Initialize(this);
                    }
                    else    //handle summarynavigation
                    {
                        // Content already exists here. A section tab is re-attached by passing its
                        // own view model to Attach, and a summary tab adds a history entry keyed
                        // by the current time of day with Globals.SummaryTabHistoryFakedRecordId.
                        if (_tabItemViewModels[newTabIndex].Content is SectionTabItemViewModel)
                        {
                            TabViewModel currentContentViewModel = _tabItemViewModels[newTabIndex].Content as SectionTabItemViewModel;
                            tab.Attach(currentContentViewModel);
                        }
                        else if (_tabItemViewModels[newTabIndex].Content is SummaryTabViewModel)
                        {
                            navigationMgr.NavigationHistory.Add(DateTime.Now.TimeOfDay, Globals.SummaryTabHistoryFakedRecordId);
                        }
                    }

                    //notify the tab is changed, for multiple tab linkage...
                    if (tab is SectionTabItemViewModel)
                    {
                        // Globals.SelectTab follows the selected section's Tab and is cleared for
                        // any other position.
                        Globals.SelectTab = ((SectionTabItemViewModel)tabControlContent.Content).MyTab;
                        ProjectBasedMessenger.NotifyColleagues("Notify Selected TabItem of Tab Control Swtich", Globals.SelectTab);
                    }
                    else
                    {
                        Globals.SelectTab = null;
                    }
                }
            }
        }

        private void RegisterProjectMessenger()
        {
            ProjectBasedMessenger.Register<Record>("Nav Mgr Selected Record Changed", this.SwitchSectionTabItem);
        }

        private void SwitchHomeTab()
        {
            this.SelectedTabIndex = 0;
        }

        private void SwitchSectionTabItem(Record openRecord)
        {
            if (openRecord == null)
            {
                // A null record selects the home tab. Otherwise the record's Tab must be loaded,
                // and its TabIndex plus Globals.UserTabStartIndex gives the collection position.
                this.SelectedTabIndex = 0;
                return;
            }

            this.SelectedTabIndex = openRecord.Tab.TabIndex + Globals.UserTabStartIndex;
        }
        //here top tab summary switch...
        //used as chaging view in radgridview from remote view model
        private void SummarySwitchTabItem(int openRecordId)
        {
            // Ids equal to Globals.HomeTabHistoryFakedRecordId or
            // Globals.SummaryTabHistoryFakedRecordId select position 0 or 1 and set
            // Globals.OpenRecord to a new Record carrying only that id, with no database lookup.
            Record openRecord = null;
            //so we need to check the Faked RecordID to see what the view is switchin to...
            if (openRecordId == Globals.HomeTabHistoryFakedRecordId)
            {
                this.SelectedTabIndex = 0;
                Globals.OpenRecord = new Record() { RecordID = openRecordId };
                return;
            }
            else if (openRecordId == Globals.SummaryTabHistoryFakedRecordId)
            {
                this.SelectedTabIndex = 1;
                Globals.OpenRecord = new Record() { RecordID = openRecordId };
                return;
            }
            // its a real record id...
            openRecord = DataRepository.GetDatabasesContext().Records.FirstOrDefault(x => x.RecordID == openRecordId);
            // An id with no matching record returns without changing the selection.
            if (openRecord == null)
            {
                return;
            }
            // Loading the Tab reference explicitly makes openRecord.Tab available for the position
            // computed below; the Tags collection is loaded alongside it.
            openRecord.TabReference.Load(); //need this 
            openRecord.Tags.Load();         //for save to tag

            this.SelectedTabIndex = openRecord.Tab.TabIndex + Globals.UserTabStartIndex;
            // Sent after the selection change, so HandleTabAttachment has already run for the
            // record's tab when colleagues receive the record.
            ProjectBasedMessenger.NotifyColleagues("Summary Navigating make Tab item Selected New Record", openRecord);
        }
        #endregion

        /// <summary>
        /// This method will be called when the project is loaded and project window is created.
        /// </summary>
        /// <param name="proj"></param>
        private void HandleLoadProjectStep4(Project proj)
        {
            //register the messenger for tab...   we didn't unregister it, it can be delay...
            ProjectBasedMessenger.Register<int>("Summary Navigating make Tab Switch for New Record with ID", this.SummarySwitchTabItem);
            //try to update the project lastaccess time....
            proj.AccessedTimeStamp = DateTime.Now;
            //just try to ignore the access error
            try
            {
                // A failed save of the access time is only logged here, whereas MoveTab and
                // DeleteTab rethrow as ApplicationException.
                IxderaLocalDatabaseEntities jinaContext = DataRepository.GetDatabasesContext();
                jinaContext.SaveChanges();
            }
            catch (Exception ex)
            {
                Global.Logger.Error("Error logging", ex);
            }

            //update the main window title...
            MainViewWindow mainWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            // The main window is found through Application.Current.Properties. The selection below
            // happens whether or not it is found and lands on the position just before the first
            // section tab.
            if (mainWindow != null)
            {
                mainWindow.Title = proj.ProjectName;
            }
            //default logic is click home tab, but here we use summary tab
            this.SelectedTabIndex = Globals.UserTabStartIndex - 1;
        }

    }
}
