/*
 * Hosts the application's content tab strip and keeps it in step with the open project and the
 * database. The constructor binds a new SectionTabControlViewModel and subscribes handlers to
 * named messenger messages. Project loading arrives at step 3, which loads the project's tabs and
 * records, publishes the project as Globals.OpenProject and passes it on to step 4; other messages
 * add a tab, reset the tabs or change the selection. Add, rename, close, delete and drag-drop
 * handlers change the Tab entities of Globals.OpenProject, save through a DataRepository context
 * where they save at all, and mirror the change in the view model's TabItemViewModels list. The
 * _cancelSwitchSummary flag is set by a mouse-up on the tab control and lets one automatic jump to
 * the summary tab be skipped.
 */
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.LocalResources;
using CollectSearch.GUI.Managers;
using CollectSearch.GUI.ViewModels;
using DataLayer;
using MvvmFoundation.Wpf;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Data.Objects;
using Utilities.Global;
using ViewBase = CollectSearch.GUI.Common.ViewBase;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for SectionTabControlView.xaml
    /// </summary>
    public partial class SectionTabControlView : ViewBase
    {
        /// <summary>
        /// View model created in the constructor; MenuItemClose_Click uses this field, while the
        /// other handlers read DataContext, which may since have been replaced.
        /// </summary>
        SectionTabControlViewModel myVm;
        /// <summary>
        /// Set by ContentTabControl_MouseUp and cleared by HandleLoadProjectStep3 or by
        /// SwitchSummaryTab, so a click on the tab control suppresses only the next automatic
        /// switch.
        /// </summary>
        private bool _cancelSwitchSummary = false;
        public SectionTabControlView()
        {
            InitializeComponent();
            myVm = new SectionTabControlViewModel();
            this.DataContext = myVm;
            // Step 3 is registered every time, while the messages below are registered only when
            // HasRegister reports no existing registration, so a second instance of this view adds
            // no second handler for them.
            MainMessenger.Register<Project>("Nav Mgr load project step 3", HandleLoadProjectStep3);
            if (!MainMessenger.HasRegister("Add New Tab"))
            {
                MainMessenger.Register("Add New Tab", AddNewTab);
            }
            if (!MainMessenger.HasRegister("Remove all the app tabs from Content Tab Control"))
            {
                MainMessenger.Register("Remove all the app tabs from Content Tab Control", ResetTabs);
            }
            if (!MainMessenger.HasRegister("Notify ContentTab to switch Summary Page"))
            {
                MainMessenger.Register("Notify ContentTab to switch Summary Page", SwitchSummaryTab);
            }
            if (!MainMessenger.HasRegister("Swtich to Online Tab"))
            {
                MainMessenger.Register("Swtich to Online Tab", NavigatePersonalHomePage);
            }
        }

        /// <summary>
        /// Moves from the first tab to the second only if no click set the flag, there are at least
        /// two items and the first is selected; in every other case it just clears the flag, so a
        /// suppressed switch is skipped once.
        /// </summary>
        private void SwitchSummaryTab()
        {
            if (!this._cancelSwitchSummary && this.ContentTabControl.Items.Count > 1 &&
                this.ContentTabControl.SelectedIndex == 0)
            {
                this.ContentTabControl.SelectedIndex = 1;
            }
            else
            {
                this._cancelSwitchSummary = false;
            }
        }

        private void NavigatePersonalHomePage()
        {
            // Index 0 is the first item of the tab control, which this handler selects for the
            // online tab message.
            this.ContentTabControl.SelectedIndex = 0;
        }
        /// <summary>
        /// Changed the data context.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The base handler runs first, then any newly assigned SectionTabControlViewModel is
            // put back on the first tab; other data context types are left alone.
            base.UserControl_DataContextChanged(sender, e);
            var oldValue = e.OldValue as SectionTabControlViewModel;
            var newValue = e.NewValue as SectionTabControlViewModel;
            if (newValue != null)
            {
                newValue.SelectedTabIndex = 0;
            }

        }

        /// <summary>
        /// Resets the tabs by reloading the tree view and loading an empty project.
        /// </summary>
        public void ResetTabs()
        {
            // Reloads the tree and sends a null project into step 1; HandleLoadProjectStep3 in
            // this view returns at once for null.
            MainMessenger.NotifyColleagues("Nav Mgr Reload treeview Request");
            Project proj = null;
            MainMessenger.NotifyColleagues("Nav Mgr load project step 1", proj);
        }
        /// <summary>
        /// Reloads the tree, re-reads projects from the store and opens the most recently accessed
        /// one, with a wait window and wait cursor shown meanwhile.
        /// </summary>
        public void LoadNextProject()
        {
            MainMessenger.NotifyColleagues("Nav Mgr Reload treeview Request");
            Project proj = null;
            //Reload the projects from the datasource
            var dbContext = DataRepository.GetDatabasesContext(true);
            // StoreWins overwrites cached Project entities with database values, so the ordering
            // below uses stored AccessedTimeStamp values and not stale ones in memory.
            dbContext.Refresh(RefreshMode.StoreWins, dbContext.Projects);
            // The query is deferred and runs at FirstOrDefault; with projects accessed at 09:00
            // and 10:00 it yields the 10:00 one.
            var projList = (from p in dbContext.Projects orderby p.AccessedTimeStamp descending select p).Take(1);
            var mw = System.Windows.Application.Current.Properties["MainViewWindow"] as MainViewWindow;
            // The wait cursor is set only when a MainViewWindow is registered in the application
            // properties.
            if (mw != null)
            {
                Mouse.OverrideCursor = Cursors.Wait;
            }
            WaitWindow waitWindow=null;
            waitWindow = new WaitWindow();
            waitWindow.Show();
            // The wait window is kept under the WaitWindow key and read back after step 1 has been
            // sent.
            System.Windows.Application.Current.Properties["WaitWindow"] = waitWindow;
            // Null when the store holds no projects, in which case step 1 receives null just as in
            // ResetTabs.
            proj = projList.FirstOrDefault();
            if (proj != null)
            {
                // Category, tabs and tags are loaded explicitly before the project enters the
                // navigation steps.
                proj.CategoryReference.Load();
                proj.Tabs.Load();
                proj.Tags.Load();
            }
            MainMessenger.NotifyColleagues("Nav Mgr load project step 1", proj);
            Console.WriteLine("Collection has been Loaded.");
            // When the WaitWindow entry still holds a wait window after step 1, ForceCursor is set
            // on this view.
            var wnd = System.Windows.Application.Current.Properties["WaitWindow"] as WaitWindow;
            if (wnd != null)
            {
                this.ForceCursor = true;
            }

        }
        /// <summary>
        /// Step 3 of the project load chain; null projects end the chain here.
        /// </summary>
        private void HandleLoadProjectStep3(Project proj)
        {
            if (proj == null) return;
            this._cancelSwitchSummary = false;
            PathManager.SetProjectPath(proj.ProjectFolder);
            // Each collection is loaded only if not yet loaded, so reopening a project does not
            // query filled collections again.
            if (!proj.Tabs.IsLoaded)
            {
                proj.Tabs.Load();
            }
            foreach (Tab t in proj.Tabs)
            {
                if (!t.Records.IsLoaded)
                {
                    t.Records.Load();
                }
            }
            // OpenProject is set before step 4 is sent, so step 4 handlers and the tab handlers
            // here work on the new project.
            Globals.OpenProject = proj;

            MainMessenger.NotifyColleagues("Nav Mgr load project step 4", proj);

        }

        private void ContentTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the routed event handled so it stops bubbling past this control.
            e.Handled = true;
            Mouse.OverrideCursor = Cursors.Wait;
            // Every index below the last item is stored as is, and the last item maps to 99; with
            // 5 items, indexes 0 to 3 are kept and 4 becomes 99. With no items, SelectedIndex -1
            // is not below -1, so 99 is stored then too.
            if (ContentTabControl.SelectedIndex < ContentTabControl.Items.Count - 1)
            {
                Globals.SelectTabIndex = ContentTabControl.SelectedIndex;
            }
            else
            {
                Globals.SelectTabIndex = 99;
            }

            var mvm = DataContext as SectionTabControlViewModel;
            // IsVisible is set only when the index also lies inside TabItemViewModels, so an item
            // without a matching view model is skipped.
            if (this.ContentTabControl.SelectedIndex > -1 && this.ContentTabControl.SelectedIndex < mvm.TabItemViewModels.Count)
            {
                mvm.TabItemViewModels[this.ContentTabControl.SelectedIndex].IsVisible = true;
            }

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Walks up from the close button through DockPanel, its templated parent, Border and Grid
        /// to the templated TabItem; the walk depends on the button sitting in exactly this nesting
        /// of the tab item template.
        /// </summary>
        private void PART_Close_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Button btn = e.Source as Button;
            DockPanel parentPnl = btn.Parent as DockPanel;
            FrameworkElement parentElmt = parentPnl.TemplatedParent as FrameworkElement;
            Border parentBd = parentElmt.Parent as Border;
            Grid parentGd = parentBd.Parent as Grid;
            TabItem parentTabItem = parentGd.TemplatedParent as TabItem;
            if (parentTabItem != null)
            {
                // Only ViewModelTabItem headers are announced; the actual closing is left to
                // handlers of the Tab item Close message.
                if (parentTabItem.Header is ViewModelTabItem)
                {
                    ViewModelTabItem vmti = parentTabItem.Header as ViewModelTabItem;
                    MainMessenger.NotifyColleagues("Tab item Close", vmti);
                }
            }
        }

        /// <summary>
        /// Creates a section tab, limited by the free tab count, named through TabNameDialog, saved
        /// to the database and inserted just before the last item of the tab control.
        /// </summary>
        private void AddNewTab()
        {
            // MAX_FREE_TAB_NUM must hold an integer, since Int32.Parse throws otherwise.
            int maxFreeTabNum = Int32.Parse(System.Configuration.ConfigurationManager.AppSettings.Get("MAX_FREE_TAB_NUM"));
            // Without activation, once the open project has as many tabs as the limit, for example
            // 3 tabs with a limit of 3, the user gets a yes/no prompt instead of a new tab.
            if (!Global.HasActivated && Globals.OpenProject.Tabs.Count >= maxFreeTabNum)
            {
                MessageBoxResult rs = UIControls.MessageWindow.ShowMessage(SectionTabControlViewRes.LicenseTitle,
                    SectionTabControlViewRes.MaxFreeTabMsg, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (rs == MessageBoxResult.Yes)
                {
                    try
                    {
                        // Yes starts a process on the configured WebSiteUrl with /upgrade
                        // appended; any failure to start it is only logged.
                        Process pr = new Process();
                        pr.StartInfo.FileName = System.Configuration.ConfigurationManager.AppSettings.Get("WebSiteUrl") + "/upgrade";
                        pr.Start();
                    }
                    catch (Exception ex)
                    {
                        Global.Logger.Error(ex.Message);
                    }
                }
            }
            else
            {
                string NewTabName = null;

                string DefaultTabName = null;
                TabNameDialog standardInputBoxWindow = null;

                DataLayer.IxderaLocalDatabaseEntities db = DataLayer.DataRepository.GetDatabasesContext();

                var mVm = DataContext as SectionTabControlViewModel;
                if (mVm != null)
                {

                    // The default name counts existing section tabs, so two
                    // SectionTabItemViewModel tabs suggest Section 3; without such a view model
                    // the dialog opens with no default.
                    DefaultTabName = "Section " +
                                     (mVm.TabItemViewModels.Where(x => x.Content is SectionTabItemViewModel).ToList().Count + 1);
                }

                if (DefaultTabName == null)
                {
                    standardInputBoxWindow = new TabNameDialog();
                }
                else
                {
                    standardInputBoxWindow = new TabNameDialog(DefaultTabName);
                }
                standardInputBoxWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                if (standardInputBoxWindow.ShowDialog() == true)
                {
                    // Cancelling or leaving the name empty creates nothing.
                    if (!string.IsNullOrEmpty(standardInputBoxWindow.NewTabName))
                    {
                        NewTabName = standardInputBoxWindow.NewTabName;
                        //write to DB
                        int newID;
                        int newTabRealIndex;
                        byte newTabIndex;
                        DataRepository.DbTableName dbTableName = DataRepository.DbTableName.Tab;
                        newID = DataRepository.GetTableNextID(dbTableName);
                        // The new item goes one place before the current count, that is ahead of
                        // the last item; with 5 items it is inserted at 4 and the old last item
                        // moves to 5.
                        newTabRealIndex = (byte)ContentTabControl.Items.Count;
                        // The stored TabIndex leaves out the last item and the first
                        // Globals.UserTabStartIndex items: 5 items with a start index of 1 give 3.
                        // Both values pass a byte cast, which keeps only the low eight bits, so
                        // 256 would become 0.
                        newTabIndex = (byte)(ContentTabControl.Items.Count - 1 -
                                             Globals.UserTabStartIndex);
                        Tab nextTab = Tab.CreateTab(newID, NewTabName, (byte)newTabIndex);
                        nextTab.LastModifyTime = DateTime.Now;
                        try
                        {
                            // If adding or saving fails, the error is logged and rethrown as
                            // ApplicationException, and no view model is built for the tab.
                            Globals.OpenProject.Tabs.Add(nextTab);
                            if (nextTab != null)
                            {
                                // LastModifyTime is replaced with UTC time just before the save,
                                // so the value stored is the UTC one.
                                nextTab.LastModifyTime = DateTime.UtcNow;
                            }
                            db.SaveChanges();
                        }
                        catch (Exception exc)
                        {
                            Global.Logger.Error("Error logging", exc);
                            throw new ApplicationException("Internal database error, operation aborted!");
                        }
                        SectionTabControlViewModel myVm = this.DataContext as SectionTabControlViewModel;
                        // The header ties the Tab entity to a SectionTabItemViewModel created from
                        // its Type through Activator.
                        ViewModelTabItem VMTabHeader = new ViewModelTabItem(myVm)
                        {
                            Header = NewTabName,
                            Type = typeof(SectionTabItemViewModel),
                            TabObject = nextTab
                        };
                        VMTabHeader.IsSectionTabItem = true;
                        VMTabHeader.Content = Activator.CreateInstance(VMTabHeader.Type);
                        (VMTabHeader.Content as SectionTabItemViewModel).MyTab = nextTab;
                        // Inserted at the same position computed for newTabRealIndex above, ahead
                        // of the last item.
                        myVm.TabItemViewModels.Insert(newTabRealIndex - 1, VMTabHeader);

                        var tabViewModel = VMTabHeader.Content as TabViewModel;
                        // The observer passes changes of the tab view model's HasErrors to the
                        // header's HasErrorsChangeHandler.
                        VMTabHeader.SelfPropertyObserver = new PropertyObserver<TabViewModel>(tabViewModel);
                        VMTabHeader.SelfPropertyObserver.RegisterHandler(tvm => tvm.HasErrors,
                                                                         VMTabHeader.HasErrorsChangeHandler);

                        tabViewModel.Initialize(this);
                        // Other views reload the project tabs, TabList is rebuilt in TabIndex
                        // order, the summary is flagged for rebuilding and the new tab is
                        // selected, which raises ContentTabControl_SelectionChanged.
                        MainMessenger.NotifyColleagues("Record Tab Reload Project Tabs", Globals.OpenProject);
                        myVm.TabList = Globals.OpenProject.Tabs.OrderBy(x => x.TabIndex).ToObservableCollection();
                        Globals.ReCreateSummary = true;
                        ContentTabControl.SelectedIndex = newTabRealIndex - 1;

                    }
                }
            }
        }

        private void AddTabClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Same path as the Add New Tab message.
            AddNewTab();

        }

        /// <summary>
        /// Renames a section tab through TabNameDialog, opened without a default name; the header
        /// text is updated only after the save succeeds.
        /// </summary>
        private void ReNameTabClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Tab tabObj = null;
            //First check data context.
            if (((ViewModelTabItem)((FrameworkElement)e.Source).DataContext) != null)
            {
                if (((ViewModelTabItem)((FrameworkElement)e.Source).DataContext).Content is SectionTabItemViewModel)
                {
                    tabObj = ((((ViewModelTabItem)((FrameworkElement)e.Source).DataContext).Content) as SectionTabItemViewModel).MyTab;
                    TabNameDialog rnTabDialog = new TabNameDialog();
                    rnTabDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    if (rnTabDialog.ShowDialog() == true)
                    {
                        if (!string.IsNullOrEmpty(rnTabDialog.NewTabName))
                        {
                            tabObj.TabName = rnTabDialog.NewTabName;
                            //write to DB
                            try
                            {
                                IxderaLocalDatabaseEntities _localDB = DataRepository.GetDatabasesContext();
                                if (tabObj != null) tabObj.LastModifyTime = DateTime.UtcNow;
                                _localDB.SaveChanges();
                            }
                            catch (Exception exc)
                            {
                                Global.Logger.Error("Error logging", exc);
                                throw new ApplicationException("Internal database error, operation aborted!");
                            }
                            ((ViewModelTabItem)((FrameworkElement)e.Source).DataContext).Header = rnTabDialog.NewTabName;


                        }
                    }
                }
            }

            // Flagged whether or not a rename took place.
            Globals.ReCreateSummary = true;
        }

        /// <summary>
        /// Removes a section tab from the open project and from TabItemViewModels; no SaveChanges
        /// is called here.
        /// </summary>
        private void CloseTabClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Tab tabObj = null;
            //First check data context.
            if ((ViewModelTabItem)((FrameworkElement)e.Source).DataContext != null)
            {
                if (((ViewModelTabItem)((FrameworkElement)e.Source).DataContext).Content is SectionTabItemViewModel)
                {
                    tabObj = (((ViewModelTabItem)((FrameworkElement)e.Source).DataContext).Content as SectionTabItemViewModel).MyTab;
                    List<ViewModelTabItem> TabList = ((SectionTabControlViewModel)this.DataContext).TabItemViewModels.ToList();
                    int selectedIndex = 0;
                    // Searches by TabID among section items; the first match wins, so a match at
                    // the third entry gives index 2. The tab must be present in the list for
                    // RemoveAt to find it.
                    for (selectedIndex = 0; selectedIndex < TabList.Count; selectedIndex++)
                    {
                        if (TabList[selectedIndex].IsSectionTabItem && TabList[selectedIndex].TabObject.TabID == tabObj.TabID)
                        {
                            break;
                        }
                    }
                    Globals.OpenProject.Tabs.Remove(tabObj);
                    SectionTabControlViewModel myVm = this.DataContext as SectionTabControlViewModel;
                    myVm.TabItemViewModels.RemoveAt(selectedIndex);
                }
            }
            Globals.ReCreateSummary = true;
        }

        /// <summary>
        /// Like CloseTabClick, but entries with no TabObject are skipped in the search, and the
        /// removal from the project is saved before the view model item is removed.
        /// </summary>
        private void DeleteTabClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Tab tabObj = null;
            //First check data context.
            if ((ViewModelTabItem)((FrameworkElement)e.Source).DataContext != null)
            {
                if (((ViewModelTabItem)((FrameworkElement)e.Source).DataContext).Content is SectionTabItemViewModel)
                {
                    tabObj =
                        (((ViewModelTabItem)((FrameworkElement)e.Source).DataContext).Content as
                        SectionTabItemViewModel).MyTab;
                    List<ViewModelTabItem> TabList =
                        ((SectionTabControlViewModel)this.DataContext).TabItemViewModels.ToList();
                    int selectedIndex;
                    for (selectedIndex = 0; selectedIndex < TabList.Count; selectedIndex++)
                    {
                        if (TabList[selectedIndex].IsSectionTabItem && TabList[selectedIndex].TabObject != null && TabList[selectedIndex].TabObject.TabID == tabObj.TabID)
                        {
                            break;
                        }
                    }

                    // On a failed save the error is logged and rethrown, so the view model list
                    // keeps the item.
                    try
                    {
                        IxderaLocalDatabaseEntities _localDB = DataRepository.GetDatabasesContext();
                        Globals.OpenProject.Tabs.Remove(tabObj);
                        _localDB.SaveChanges();
                    }
                    catch (Exception exc)
                    {
                        Global.Logger.Error("Error logging", exc);
                        throw new ApplicationException("Internal database error, operation aborted!");
                    }
                    SectionTabControlViewModel myVm = this.DataContext as SectionTabControlViewModel;
                    myVm.TabItemViewModels.RemoveAt(selectedIndex);
                }
            }
            Globals.ReCreateSummary = true;
        }

        /// <summary>
        /// A right-click on a section tab header records that tab in ClickOnTab for the move menu;
        /// clicks on other tab types leave ClickOnTab unchanged.
        /// </summary>
        private void TextBlock_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (((ViewModelTabItem)((FrameworkElement)sender).DataContext).Content is SectionTabItemViewModel)
            {
                var tab = (((ViewModelTabItem)((FrameworkElement)sender).DataContext).Content as SectionTabItemViewModel).MyTab;
                if (tab != null)
                {
                    (this.DataContext as SectionTabControlViewModel).ClickOnTab = tab;
                }
                else
                {
                    (this.DataContext as SectionTabControlViewModel).ClickOnTab = null;
                }
            }
        }

        private void SelectTabMenuClick(object sender, RoutedEventArgs e)
        {
            var tab = (this.DataContext as SectionTabControlViewModel).ClickOnTab;
            // Each menu item carries its target index as a boxed byte in CommandParameter; any
            // other type fails the unboxing cast.
            byte newIndex = (byte)((MenuItem)sender).CommandParameter;
            var tabVM = this.DataContext as SectionTabControlViewModel;
            if (tabVM == null) return;
            tabVM.MoveTab(newIndex, tab);
        }

        private void ContentTabControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Makes the next SwitchSummaryTab call skip its switch.
            this._cancelSwitchSummary = true;
        }

        private void MenuItemClose_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Closing from the menu goes through the view model's CloseTabCommand with a null
            // parameter.
            myVm.CloseTabCommand.Execute(null);
        }

        private void TabItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var tabitem = e.Source as TabItem;
            if (tabitem == null) return;
            // A drag starts only while the left button is held over the tab that is already
            // selected; the TabItem itself is the drag data, and DoDragDrop returns only when the
            // drag ends.
            if (Mouse.PrimaryDevice.LeftButton == MouseButtonState.Pressed && tabitem.IsSelected)
            {
                DragDrop.DoDragDrop(tabitem, tabitem, DragDropEffects.All);
            }
        }

        /// <summary>
        /// A TabItem dropped on another tab moves that tab to the target's TabIndex; otherwise a
        /// dragged Record dropped on a tab is moved into that tab.
        /// </summary>
        private void TabItem_Drop(object sender, DragEventArgs e)
        {
            var tabTarget = e.Source as TabItem;
            var tabSource = e.Data.GetData(typeof(TabItem)) as TabItem;
            if (tabTarget != null && tabSource != null)
            {
                // Dropping a tab on itself does nothing.
                if (!tabTarget.Equals(tabSource))
                {
                    var sourceIndex = ((ViewModelTabItem)tabSource.Header).TabObject.TabIndex;
                    var destonationIndex = ((ViewModelTabItem)tabTarget.Header).TabObject.TabIndex;
                    var moveTab = ((ViewModelTabItem)tabSource.Header).TabObject;
                    var ndx = (byte)destonationIndex;

                    var vm = this.DataContext as SectionTabControlViewModel;
                    if (vm == null) return;
                    vm.MoveTab(ndx, moveTab);
                }
            }
            else //move record into tab
            {
                // Also reached when the target is a tab but the data holds no TabItem.
                var validRecord = e.Data.GetData(typeof(Record)) as Record;
                if (tabTarget != null && validRecord != null)
                {

                    IxderaLocalDatabaseEntities db = DataRepository.GetDatabasesContext();
                    int oldTabId = validRecord.Tab.TabID;
                    int newTabId = ((ViewModelTabItem)tabTarget.Header).TabObject.TabID;
                    RecordManager recMgr = new RecordManager();
                    // The record goes to the end of the target tab: a tab with 4 stored records
                    // gives DisplayIndex 4.
                    var q = db.Records.Where(x => x.Tab.TabID == newTabId).Count();
                    validRecord.DisplayIndex = q;
                    validRecord.LastModifyTime = DateTime.UtcNow;
                    // The Tab is taken from OpenProject.Tabs; it becomes null if no tab there has
                    // the target's TabID.
                    validRecord.Tab = Globals.OpenProject.Tabs.FirstOrDefault(x => x.TabID == newTabId);

                    // The record update is saved first, then MoveRecordTab receives the source and
                    // destination tab IDs.
                    recMgr.UpdateRecord();
                    Globals.RecordMoveTabs moveRecordTab = default(Globals.RecordMoveTabs);
                    moveRecordTab.SourceTabId = oldTabId;
                    moveRecordTab.DestinTabId = newTabId;
                    recMgr.MoveRecordTab(moveRecordTab);
                    Globals.ReCreateSummary = true;
                }
            }
        }
    }
}
