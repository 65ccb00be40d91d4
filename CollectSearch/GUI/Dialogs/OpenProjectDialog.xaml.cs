/*
 * A modal project picker that sets its title, button text and layout from the chosen mode: open,
 * delete, move a record, or save as. Choosing a node in the left tree runs a query on the local
 * database and replaces the view model's ProjectList with ProjectDisplayData rows. Expanding a
 * node asks the view model to rebuild that node's children. About a second after loading, the
 * recent node is selected, which fills the list the first time. In save-as mode every query leaves
 * out Globals.OpenProject, and only open mode reacts to a double click by sending a load message
 * and closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Utilities;
using DataLayer;

using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.ViewModels;
using CollectSearch.GUI.Views;
using CollectSearch.GUI.LocalResources;

// THIS IS THE VIEW-CONTROLLER
namespace CollectSearch.GUI.Dialogs
{
    public partial class OpenProjectDialog : Window
    {
        /// <summary>
        /// Mode passed in by the caller; it drives the title, button captions and layout in the
        /// constructor, and the project filtering in the query handlers.
        /// </summary>
        public enum OpenPageType
        {
            OPEN_PROJECT = 0,
            DELETE_PROJECT = 1,
            MOVE_RECORD = 2,
            SAVE_AS = 3
        }

        /// <summary>
        /// Set once in the constructor and also copied to the view model; SAVE_AS makes every query
        /// skip the open project, and only OPEN_PROJECT enables double-click loading.
        /// </summary>
        OpenPageType DialogType;

        /// <summary>
        /// Static, so it is shared by every instance of the dialog; a recent query that returns
        /// rows replaces it with a new list.
        /// </summary>
        private static List<ProjectDisplayData> _recentList;

        /// <summary>
        /// Used as a one-shot delay: the Loaded handler starts it and the first tick stops it.
        /// </summary>
        private DispatcherTimer timer1 = new DispatcherTimer();

        public OpenProjectDialog( OpenPageType pageType )
        {
            this.InitializeComponent();

            DialogType = pageType;

            RunFindCollection.Text = ProjectTreeViewRes.RunFindCollection_Text;

            // Move mode puts the grid in column 1 and the info box in column 2, both starting at
            // row 0 and spanning two rows, then shows the tab selector and the save-as panel.
            if (pageType == OpenPageType.MOVE_RECORD)
            {
                this.Title = OpenProjectDialogRes.DialogMoveTitle;
                this.btnOK.Content = OpenProjectDialogRes.btnOK_Move_Content;
                this.btnCancel.Content = OpenProjectDialogRes.btnCancel_Content;

                //change the xaml
                RecordListDataGrid.SetValue(Grid.RowProperty, 0);
                RecordListDataGrid.SetValue(Grid.RowSpanProperty, 2);
                RecordListDataGrid.SetValue(Grid.ColumnProperty, 1);
                RecordListDataGrid.SetValue(Grid.ColumnSpanProperty, 1);
                RecordListDataGrid.Margin = new Thickness(2, 20, 5, 0);

                projInfoGroupBox.SetValue(Grid.RowProperty, 0);
                projInfoGroupBox.SetValue(Grid.RowSpanProperty, 2);
                projInfoGroupBox.SetValue(Grid.ColumnProperty, 2);
                projInfoGroupBox.SetValue(Grid.ColumnSpanProperty, 1);
                projInfoGroupBox.Margin = new Thickness(0, 16, 5, 0);

                tbTabName.Visibility = System.Windows.Visibility.Visible;
                comBoxTab.Visibility = System.Windows.Visibility.Visible;
                StkPanlSaveAs.Visibility = System.Windows.Visibility.Visible;
            }
            else if (pageType == OpenPageType.DELETE_PROJECT)
            {
                this.Title = OpenProjectDialogRes.DialogDeleteTitle;
                this.btnOK.Content = OpenProjectDialogRes.btnOK_Delete_Content;
                this.btnCancel.Content = OpenProjectDialogRes.btnCancel_Content;

                // Delete and open modes do not need the save-as panel, so it is collapsed.
                StkPanlSaveAs.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (pageType == OpenPageType.OPEN_PROJECT)
            {
                this.Title = OpenProjectDialogRes.DialogOpenTitle;
                this.btnOK.Content = OpenProjectDialogRes.btnOK_Open_Content;
                this.btnCancel.Content = OpenProjectDialogRes.btnCancel_Content;

                StkPanlSaveAs.Visibility = System.Windows.Visibility.Collapsed;

            }else if (pageType == OpenPageType.SAVE_AS)
            {
                this.Title           = OpenProjectDialogRes.DialogSaveAsTitle;
                this.btnOK.Content   = OpenProjectDialogRes.btnOK_SaveAs_Content;
                this.btnCancel.Content = OpenProjectDialogRes.btnCancel_Content;

                // Save as keeps the default grid placement but shows the same tab selector and
                // panel as move mode.
                tbTabName.Visibility = System.Windows.Visibility.Visible;
                comBoxTab.Visibility = System.Windows.Visibility.Visible;
                StkPanlSaveAs.Visibility = System.Windows.Visibility.Visible;
            }

            // Headers are set by index, so the grid must define at least four columns in this
            // order; reordering the columns in XAML mislabels them.
            RecordListDataGrid.Columns[0].Header = OpenProjectDialogRes.ProjectNameColumnHeader;
            RecordListDataGrid.Columns[1].Header = OpenProjectDialogRes.TotalFilesColumnHeader;
            RecordListDataGrid.Columns[2].Header = OpenProjectDialogRes.CategoryColumnHeader;            
            RecordListDataGrid.Columns[3].Header = OpenProjectDialogRes.LastAccessedColumnHeader;

            // The view model is created after the layout is set and is given the same mode; all
            // handlers below get it back from DataContext.
            OpenProjectDialogModel vm = new OpenProjectDialogModel();
            vm.DialogType = DialogType;

            this.DataContext = vm;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private int MoveRecord(DataLayer.Record myOldRef, DataLayer.Record myNewRef, int srcProjId, int tarProjId)
        {
            return 0;
        }

      
        /// <summary>
        /// Setting DialogResult to true makes the caller's ShowDialog return true; Cancel only
        /// closes, so the caller gets false instead.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void IxderaProjectListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Retrieve the main view model
            OpenProjectDialogModel vm = this.DataContext as OpenProjectDialogModel;

            // Only open mode loads on a double click; the other modes are confirmed with the OK
            // button.
            if (vm == null || DialogType != OpenPageType.OPEN_PROJECT)
                return;

            // The wait cursor is still set when the dialog closes, and this handler never clears
            // it.
            Mouse.OverrideCursor = Cursors.Wait;

            // The project to load comes from the view model's CurrentProject, not from the clicked
            // row directly.
            Project myProject = vm.CurrentProject.MyProject;


            MainViewWindow mainViewWindow = Application.Current.Properties["MainViewWindow"] as MainViewWindow;

            if (mainViewWindow != null)
            {
                // The main window's cursor is saved in the application properties under
                // "MainViewWindowCursor" before the wait cursor is applied, so it can be restored
                // later.
                Application.Current.Properties["MainViewWindowCursor"] = mainViewWindow.Cursor;
                Mouse.OverrideCursor = Cursors.Wait;
            }

            // Notify other view models that we are about to load a project
            MainMessenger.NotifyColleagues("Nav Mgr load project step 1", (object)myProject);

            this.Close();
        }

        /// <summary>
        /// Fills the list with at most 15 projects, most recently accessed first; in save-as mode
        /// the open project is excluded first, so up to 15 other projects remain.
        /// </summary>
        private void recentlyTreeView_Selected_1(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Retrieve the main view model
            OpenProjectDialogModel vm = this.DataContext as OpenProjectDialogModel;

            if (vm == null)
                return;

            // Retrieve the data from DB and update UI
            // Obtain the Database entities context
            IxderaLocalDatabaseEntities dbContext = DataLayer.DataRepository.GetDatabasesContext(true);

            List<Project> myQuery = null;

            // Globals.OpenProject has to be set whenever the dialog runs in save-as mode, because
            // the filter reads its ProjectID.
            if (DialogType == OpenPageType.SAVE_AS)
            {
                myQuery = (from record in dbContext.Projects
                           where (record.ProjectID != Globals.OpenProject.ProjectID)
                           orderby record.AccessedTimeStamp descending
                           select record).Take(15).ToList();
            }
            else
            {
                myQuery = (from record in dbContext.Projects
                           orderby record.AccessedTimeStamp descending
                           select record).Take(15).ToList();
            }

            // On an empty result only the cursor is reset, and the view model keeps whatever list
            // it showed before.
            if (myQuery == null || myQuery.Count == 0)
            {
                Mouse.OverrideCursor = null;
                return;
            }

            _recentList = new List<ProjectDisplayData>();

            foreach (Project p in myQuery)
            {
                _recentList.Add(new ProjectDisplayData(p));
            }
            
            // Assigning a new list, rather than changing the old one, hands the view model a fresh
            // collection each time.
            vm.ProjectList = _recentList;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Same ordering as the recent query but with no Take limit, so every project (except the
        /// open one in save-as mode) is listed.
        /// </summary>
        private void allProjectTreeView_Selected_1(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            // Retrieve the main view model
            OpenProjectDialogModel vm = this.DataContext as OpenProjectDialogModel;

            // Retrieve the data from DB and update UI
            // Obtain the Database entities context
            IxderaLocalDatabaseEntities dbContext = DataLayer.DataRepository.GetDatabasesContext(true);

            List<Project> myQuery = null;

            
            if (DialogType == OpenPageType.SAVE_AS)
            {
                myQuery = (from record in dbContext.Projects
                           where (record.ProjectID != Globals.OpenProject.ProjectID)
                           orderby record.AccessedTimeStamp descending
                           select record).ToList();
            }
            else
            {
                myQuery = (from record in dbContext.Projects
                           orderby record.AccessedTimeStamp descending
                           select record).ToList();
            }
              
            List<ProjectDisplayData> myProjects = new List<ProjectDisplayData>();

            foreach( Project p in myQuery )
            {
                myProjects.Add( new ProjectDisplayData(p) );
            }

            vm.ProjectList = myProjects;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Handles selection of child nodes under the month, tag and category branches. Marking the
        /// event handled stops the bubbling Selected event from reaching parent TreeViewItems,
        /// which would otherwise run their own Selected handlers and overwrite the list.
        /// </summary>
        void OnItemSelected(object sender, RoutedEventArgs e)
        {
            e.Handled = true;

            List<Project> myQuery = null;

            // Retrieve the main view model
            OpenProjectDialogModel vm = this.DataContext as OpenProjectDialogModel;

            // Retrieve the data from DB and update UI
            // Obtain the Database entities context
            IxderaLocalDatabaseEntities dbContext = DataLayer.DataRepository.GetDatabasesContext(true);

            // Year nodes only group months, so selecting one leaves the list unchanged, and it
            // returns before the wait cursor is set.
            if( (sender as TreeViewItem).Header is YearNodeViewModel2)
            {
                return;
                
            }
            Mouse.OverrideCursor = Cursors.Wait;

            if ((sender as TreeViewItem).Header is MonthNodeViewModel2)
            {
                MonthNodeViewModel2 monthModel = (sender as TreeViewItem).Header as MonthNodeViewModel2;

                if (monthModel != null)
                {
                    if (DialogType == OpenPageType.SAVE_AS)
                    {
                        // Matches both the month and the year of CreatedDate, so MonthNumber 3
                        // only lists projects created in March of that node's YearNumber; the
                        // newest come first.
                        myQuery = (from record in dbContext.Projects
                                   where (record.CreatedDate.Month == monthModel.MonthNumber && record.CreatedDate.Year == monthModel.YearNumber 
                                   && record.ProjectID != Globals.OpenProject.ProjectID)
                                   orderby record.CreatedDate descending
                                   select record).ToList();
                    }
                    else
                    {
                        myQuery = (from record in dbContext.Projects
                                   where (record.CreatedDate.Month == monthModel.MonthNumber && record.CreatedDate.Year == monthModel.YearNumber)
                                   orderby record.CreatedDate descending
                                   select record).ToList();
                    }
                }
            }
            else if ((sender as TreeViewItem).Header is TagNodeViewModel2)
            {
                TagNodeViewModel2 tagModel = (sender as TreeViewItem).Header as TagNodeViewModel2;

                if (tagModel != null)
                {
                    // The node's tag name is trimmed and lowercased before the comparison, so "
                    // Urgent " is looked up as "urgent" against the stored TagName.
                    string tagName = tagModel.RealTagName.Trim().ToLower();

                    // This empty list is replaced by the query result in either branch below.
                    myQuery = new List<Project>();

                    if (DialogType == OpenPageType.SAVE_AS)
                    {
                        myQuery = (from record in dbContext.Projects
                                   where (record.Tags.Any(t => t.TagName == tagName) && record.ProjectID != Globals.OpenProject.ProjectID)
                                   select record).ToList();
                    }
                    else
                    {
                        myQuery = (from record in dbContext.Projects
                                   where (record.Tags.Any(t => t.TagName == tagName ))
                                   select record).ToList();
                    }
                }
                
            }
            else if ((sender as TreeViewItem).Header is CategoryNodeViewModel2)
            {
                CategoryNodeViewModel2 catModel = (sender as TreeViewItem).Header as CategoryNodeViewModel2;
                if (catModel != null)
                {
                    if (DialogType == OpenPageType.SAVE_AS)
                    {
                        // The category name gets the same trim and lowercase step as tags; the tag
                        // and category queries have no orderby, so their row order is not fixed.
                        myQuery = (from record in dbContext.Projects
                                   where (record.Category.CategoryName == catModel.RealCategoryName.Trim().ToLower()
                                   && record.ProjectID != Globals.OpenProject.ProjectID)
                                   select record).ToList();
                    }
                    else
                    {
                        myQuery = (from record in dbContext.Projects
                                   where (record.Category.CategoryName == catModel.RealCategoryName.Trim().ToLower())
                                   select record).ToList();
                    }
                }
            }

            // Every matching Project is wrapped in a ProjectDisplayData, and the new list replaces
            // the view model's ProjectList in one assignment.
            List<ProjectDisplayData> myProjects = new List<ProjectDisplayData>();

            foreach (Project p in myQuery)
            {
                myProjects.Add(new ProjectDisplayData(p));
            }

            vm.ProjectList = myProjects;
            Mouse.OverrideCursor = null;
        }

          
        /// <summary>
        /// The initial selection of the recent node is delayed one second after Loaded rather than
        /// done right away.
        /// </summary>
        private void OpenProjectWindow_Loaded(object sender, RoutedEventArgs e)
        {
            timer1.Interval = new TimeSpan(0, 0, 1);
            timer1.Tick += new EventHandler(timer1_Tick);
            timer1.Start();
            
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping on the first tick makes the timer fire once. Setting IsSelected raises
            // Selected on the recent node, which runs recentlyTreeView_Selected_1 to fill the
            // list.
            timer1.Stop();

            recentlyTreeView.IsSelected = true;
        }

        /// <summary>
        /// Each time the node expands, the view model rebuilds its children; the wait cursor covers
        /// the database work and is cleared afterwards.
        /// </summary>
        private void allProjectTreeView_Expanded_1(object sender, RoutedEventArgs e)
        {
            // Retrieve the main view model
            OpenProjectDialogModel vm = this.DataContext as OpenProjectDialogModel;

            Mouse.OverrideCursor = Cursors.Wait;

            vm.RefreshAllNode();

            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Category branch: the view model rebuilds the category children on every expansion.
        /// </summary>
        private void categoryTreeView_Expanded_1(object sender, RoutedEventArgs e)
        {
            // Retrieve the main view model
            OpenProjectDialogModel vm = this.DataContext as OpenProjectDialogModel;

            Mouse.OverrideCursor = Cursors.Wait;
            vm.RefreshCategoryNode();
            Mouse.OverrideCursor = null;

        }

        /// <summary>
        /// Tag branch: the tag children are rebuilt on every expansion, in the same way.
        /// </summary>
        private void tagsTreeView_Expanded_1(object sender, RoutedEventArgs e)
        {
            // Retrieve the main view model
            OpenProjectDialogModel vm = this.DataContext as OpenProjectDialogModel;

            Mouse.OverrideCursor = Cursors.Wait;

            vm.RefreshTagNode();

            Mouse.OverrideCursor = null;

        }

        /// <summary>
        /// Date branch: the view model rebuilds the year and month nodes that OnItemSelected later
        /// reads.
        /// </summary>
        private void dateTreeView_Expanded(object sender, RoutedEventArgs e)
        {
            // Retrieve the main view model
            OpenProjectDialogModel vm = this.DataContext as OpenProjectDialogModel;

            Mouse.OverrideCursor = Cursors.Wait;

            vm.RefreshDateNode();

            Mouse.OverrideCursor = null;

        }

        
    }
}
