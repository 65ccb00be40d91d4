/*
 * Code-behind for a WPF panel that shows projects in several trees (all, category, tag, date,
 * recent) bound to a ProjectTreeViewModel created in the constructor. A messenger handler shows a
 * message window for delete-confirmation requests and writes the choice back into the event args.
 * Double-clicks toggle expansion of year, month, category and tag nodes, and a project node
 * reloads its project from the database before notifying "Nav Mgr load project step 1". Expand
 * handlers refresh one branch under a wait cursor, and mouse handlers record which tree is active
 * in MyTreeNodeType.
 */
using System;
using System.Data.Objects;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.ViewModels;
using Utilities;
using MvvmFoundation.Wpf;
using DataLayer;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// ProjectTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectTreeView : CollectSearch.GUI.Common.ViewBase
    {
        /// <summary>
        /// Time of the last month-node double-click; a year-node double-click within 0.5 seconds
        /// after it is ignored, so the year is not toggled right after a month was.
        /// </summary>
        private DateTime _monthLastDoubleClickTime;

        public ProjectTreeView()
        {
            InitializeComponent();

            var vm = new ProjectTreeViewModel();
            this.DataContext = vm;

            // The HasRegister check means only the first instance's HandleMessageBox is
            // registered, so the confirmation box is not shown once per constructed view.
            if (!MainMessenger.HasRegister("ProjectNodeViewModel Delete Project Confirmation Raised"))
            {
                MainMessenger.Register<DisplayMessageBoxEventArgs>("ProjectNodeViewModel Delete Project Confirmation Raised", HandleMessageBox);
            }

            this.RunFindCollection.Text = LocalResources.ProjectTreeViewRes.RunFindCollection_Text;

        }

        private void HandleMessageBox(DisplayMessageBoxEventArgs e)
        {
            // The result is stored in the event args so the code that raised the message can read
            // the user's choice after the call returns.
            e.mbResult = UIControls.MessageWindow.ShowMessage(e.DisplayTitle, e.DisplayMessage, e.mbButton, e.mbImage, e.mbDefault);
        }

        protected override void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            base.UserControl_DataContextChanged(sender, e);
        }

        /// <summary>
        /// Selects the right-clicked item so later actions work on it, and marks the event handled
        /// so no further handlers receive it.
        /// </summary>
        private void PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = sender as TreeViewItem;
            if (null != treeViewItem)
            {
                // 選取事件來源物件表示滑鼠游標按下的 TreeViewItems。
                ((TreeViewItem)sender).IsSelected = true;
                e.Handled = true;
            }
        }

        private void OnItemSelected(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            // Example: a month toggled at 10:00:00.2 and a year double-click at 10:00:00.3 gives
            // 00.2 + 0.5 = 00.7, later than 00.3, so CompareTo is positive and the whole method
            // returns with the year unchanged.
            if (e.RoutedEvent.Name == "MouseDoubleClick" && ((HeaderedItemsControl)sender).Header is YearNodeViewModel)
            {
                if (_monthLastDoubleClickTime.AddSeconds(0.5).CompareTo(DateTime.Now) > 0)
                {
                    return;
                }
                if (!((((HeaderedItemsControl)sender).Header as YearNodeViewModel).IsExpanded))
                {
                    ((((HeaderedItemsControl)sender).Header as YearNodeViewModel).IsExpanded) = true;
                }
                else
                {
                    ((((HeaderedItemsControl)sender).Header as YearNodeViewModel).IsExpanded) = false;
                }
            }

            // Plain if, not else-if, so this chain is tested separately from the year block; year,
            // month, category and tag each just flip IsExpanded.
            if (e.RoutedEvent.Name == "MouseDoubleClick" && ((HeaderedItemsControl)sender).Header is MonthNodeViewModel)
            {
                if (!((((HeaderedItemsControl)sender).Header as MonthNodeViewModel).IsExpanded))
                {
                    ((((HeaderedItemsControl)sender).Header as MonthNodeViewModel).IsExpanded) = true;
                }
                else
                {
                    ((((HeaderedItemsControl)sender).Header as MonthNodeViewModel).IsExpanded) = false;
                }

                // Recorded after the toggle so the year check above can suppress a year
                // double-click that follows.
                _monthLastDoubleClickTime = DateTime.Now;
            }

            else if (e.RoutedEvent.Name == "MouseDoubleClick" && ((HeaderedItemsControl)sender).Header is CategoryNodeViewModel)
            {
                if (!(((((HeaderedItemsControl)sender).Header as CategoryNodeViewModel).IsExpanded)))
                {
                    ((((HeaderedItemsControl)sender).Header as CategoryNodeViewModel).IsExpanded) = true;
                }
                else
                {
                    ((((HeaderedItemsControl)sender).Header as CategoryNodeViewModel).IsExpanded) = false;
                }
            }
            else if (e.RoutedEvent.Name == "MouseDoubleClick" && ((HeaderedItemsControl)sender).Header is TagNodeViewModel)
            {
                if (!(((((HeaderedItemsControl)sender).Header as TagNodeViewModel).IsExpanded)))
                {
                    ((((HeaderedItemsControl)sender).Header as TagNodeViewModel).IsExpanded) = true;
                }
                else
                {
                    ((((HeaderedItemsControl)sender).Header as TagNodeViewModel).IsExpanded) = false;
                }
            }

            // Not limited to double-clicks: any routed event wired to this handler whose header is
            // a project node reloads that project.
            if (((HeaderedItemsControl)sender).Header is ProjectNodeViewModel)
            {
                var project = ((ProjectNodeViewModel)((HeaderedItemsControl)sender).Header).Project;
                if (project != null)
                {
                    // Refresh with StoreWins overwrites the cached Projects with database values,
                    // so changes made elsewhere are seen before the project is loaded.
                    var entities = DataRepository.GetDatabasesContext(true);
                    entities.Refresh(RefreshMode.StoreWins, entities.Projects);


                    var window = Application.Current.Properties["MainViewWindow"] as MainViewWindow;
                    if (window != null)
                    {
                        // The wait cursor is set only when the main window is registered in
                        // Application properties, and this method never clears it.
                        Mouse.OverrideCursor = Cursors.Wait;
                    }

                    // Looks the project up again by ProjectID in the refreshed context; if it is
                    // no longer found, nothing is loaded or notified.
                    project = entities.Projects.FirstOrDefault(x => x.ProjectID == project.ProjectID);


                    if (project != null)
                    {
                        // Category, tabs and tags are loaded explicitly before notifying, so the
                        // receiver gets them already populated.
                        project.CategoryReference.Load();
                        project.Tabs.Load();
                        project.Tags.Load();

                        MainMessenger.NotifyColleagues("Nav Mgr load project step 1", project);
                    }

                    // ForceCursor is set only when a WaitWindow is registered in Application
                    // properties.
                    var window2 = Application.Current.Properties["WaitWindow"] as WaitWindow;
                    if (window2 != null)
                    {
                        ForceCursor = true;
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Remembers the right-clicked project in ClickOnProject; ignored unless the panel's Tag
        /// holds a Project.
        /// </summary>
        private void StackPanel_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var stackPanl = sender as StackPanel;
            if (null != stackPanl && stackPanl.Tag is Project)
            {
                (this.DataContext as ProjectTreeViewModel).ClickOnProject = (stackPanl.Tag as Project);
                e.Handled = true;
            }
        }

        private void allProjectTreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Expansions whose source element has no Tag are skipped, so only tagged nodes trigger
            // a refresh.
            if (((FrameworkElement)e.OriginalSource).Tag == null)
            {
                return;
            }

            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            // Wait cursor shown only for the synchronous RefreshAllNode call and cleared right
            // after.
            Mouse.OverrideCursor = Cursors.Wait;
            vm.RefreshAllNode();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Same pattern as the all-projects handler, refreshing the category branch.
        /// </summary>
        private void categoryTreeView_Expanded(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)e.OriginalSource).Tag == null)
            {
                return;
            }

            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            vm.RefreshCategoryNode();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Same pattern, refreshing the tag branch.
        /// </summary>
        private void tagsTreeView_Expanded(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)e.OriginalSource).Tag == null)
            {
                return;
            }

            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            vm.RefreshTagNode();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Same pattern, refreshing the date branch.
        /// </summary>
        private void dateTreeView_Expanded(object sender, RoutedEventArgs e)
        {
            if (((FrameworkElement)e.OriginalSource).Tag == null)
            {
                return;
            }

            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            vm.RefreshDateNode();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// The all-projects tree is marked active on right-button down, while the other trees use
        /// MouseUp.
        /// </summary>
        private void allProjectTreeView_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            vm.MyTreeNodeType = ProjectTreeViewModel.TreeNodeType.ALL;
        }

        /// <summary>
        /// Marks the category tree active so the view model knows which grouping later actions
        /// refer to.
        /// </summary>
        private void categoryTreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            vm.MyTreeNodeType = ProjectTreeViewModel.TreeNodeType.CATEGORY;
        }

        private void tagsTreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            vm.MyTreeNodeType = ProjectTreeViewModel.TreeNodeType.TAG;
        }

        private void dateTreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            vm.MyTreeNodeType = ProjectTreeViewModel.TreeNodeType.DATE;
        }

        /// <summary>
        /// A double-click on a tagged element of the category tree also refreshes the category
        /// branch, just as expanding does.
        /// </summary>
        private void categoryTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (((FrameworkElement)e.OriginalSource).Tag == null)
            {
                return;
            }

            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            vm.RefreshCategoryNode();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Marks the recent tree active; unlike the other trees, this handler causes no refresh.
        /// </summary>
        private void recentlyTreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as ProjectTreeViewModel;
            if (vm == null)
            {
                return;
            }

            vm.MyTreeNodeType = ProjectTreeViewModel.TreeNodeType.RECENT;
        }
    }
}
