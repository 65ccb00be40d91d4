/*
 * Code-behind for one section tab: it shows the tab's records in a data grid beside a collapsible
 * note pad column and a record list row that can shrink, all driven by project-messenger messages
 * registered in the constructor. When the data context becomes a tab view model, the tab and its
 * record list are loaded; when an old view model is replaced, the pending grid edit is committed
 * and saved. Notes are created as a new record plus an empty .htm file. Records are reordered by
 * drag and drop within the grid or moved to another tab from a context menu. An edit flag held
 * between BeginningEdit and CellEditEnding blocks dragging during cell edits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Windows.Controls;
using System.IO;
using System.Linq;
using Utilities;
using CollectSearch.GUI.Common;
using DataLayer;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Dialogs;
using CollectSearch.GUI.ViewModels;
using Application = System.Windows.Application;
using ListViewItem = Microsoft.Windows.Controls.DataGridRow;
using ListView = Microsoft.Windows.Controls.DataGrid;
using CollectSearch.GUI.LocalResources;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for SectionTabItemView.xaml
    /// </summary>
    public partial class SectionTabItemView : CollectSearch.GUI.Common.ViewBase
    {
        /// <summary>
        /// Taken from each new view model; HandleSelected uses its TabID to ignore messages for
        /// other tabs and its TabName to treat the Edit Pad tab differently.
        /// </summary>
        Tab MyTab;
        Record displayRecord;

        /// <summary>
        /// Note pad column width saved on collapse; it starts as default(GridLength), which reports
        /// IsAuto, so expanding before any collapse falls back to a share of the grid width.
        /// </summary>
        public GridLength gridLength;

        public SectionTabItemView()
        {
            this.InitializeComponent();

            // The Tab-typed message carries the newly selected tab, so every registered view can
            // check whether it is the one now shown.
            ProjectBasedMessenger.Register("TabItem Note Pad Expand", this.ExpandNotePad);
            ProjectBasedMessenger.Register<Tab>("Notify Selected TabItem of Tab Control Swtich", HandleSelected);
            ProjectBasedMessenger.Register("TabItem Add Tab Note", this.AddTabNote);
            ProjectBasedMessenger.Register("TabItem Open Record Note", OpenRecordNote);
            ProjectBasedMessenger.Register("TabItem ListView Panel Expand", this.ExpandListView);
            ProjectBasedMessenger.Register("TabItem ListView Panel Collapse", this.CloseListView);

            // Column print
            string str_ColumnType = SectionTabItemViewRes.RecordTypeColumnHeader;
            string str_ColumnName = SectionTabItemViewRes.RecordTitleColumnHeader;
            string str_ColumnDate = SectionTabItemViewRes.RecordDateColumnHeader;
            string str_ColumnSource = SectionTabItemViewRes.RecordSourceColumnHeader;

            // Headers are set by position, so the XAML column order must be type, an unheaded
            // column, title, source, date.
            RecordListDataGrid.Columns[0].Header = str_ColumnType;
            RecordListDataGrid.Columns[1].Header = "";
            RecordListDataGrid.Columns[2].Header = str_ColumnName;
            RecordListDataGrid.Columns[3].Header = str_ColumnSource;
            RecordListDataGrid.Columns[4].Header = str_ColumnDate;

            this.Focus();
        }

        protected override void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            base.UserControl_Loaded(sender, e);
        }

        protected override void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            base.UserControl_DataContextChanged(sender, e);

            // The as-casts yield null for anything that is not a SectionTabItemViewModel, so each
            // branch runs only for a real view model.
            SectionTabItemViewModel preViewModel = e.OldValue as SectionTabItemViewModel;
            SectionTabItemViewModel curViewModel = e.NewValue as SectionTabItemViewModel;
            if (curViewModel != null)
            {
                MyTab = curViewModel.MyTab;
                // The list is reloaded on every rebinding, because the same view can be handed a
                // different tab's view model.
                curViewModel.ReloadRecordList(curViewModel.MyTab.TabID);
            }

            //If Go Back from Edit Pad Switch, save Data ASAP
            if (preViewModel != null)
            {
                // Committing first puts any pending cell edit into the bound record before the
                // save writes it out.
                this.RecordListDataGrid.CommitEdit();
                Globals.SaveToDabase();
            }
        }

        private void OpenRecordNote()
        {
            SectionTabItemViewModel tabItemViewModel = this.DataContext as SectionTabItemViewModel;
            // Without a tab view model as data context there is nothing to open, so the message is
            // ignored.
            if (tabItemViewModel == null)
            {
                return;
            }
            tabItemViewModel.IsNotePadOpen = false;
            NoteContent.Focus();

        }

        /// <summary>
        /// Height remembered by CloseListView; it starts at 0 pixels, so expanding before any
        /// collapse sets the row to height 0.
        /// </summary>
        private GridLength m_beforeCollapseHeight = new GridLength(0);

        private void ExpandListView()
        {
            RecordListRow.Height = m_beforeCollapseHeight;
        }

        private void CloseListView()
        {
            // The current height is kept so ExpandListView can restore it, and the row then
            // shrinks to a fixed 40 pixels with the selected record scrolled into sight.
            m_beforeCollapseHeight = RecordListRow.Height;
            RecordListRow.Height = new GridLength(40);
            if(this.RecordListDataGrid != null)
            {
                if(this.RecordListDataGrid.SelectedItem != null)
                {
                    this.RecordListDataGrid.ScrollIntoView(this.RecordListDataGrid.SelectedItem);
                }
            }
        }

        private void AddTabNote()
        {
            if (!(this.DataContext is SectionTabItemViewModel))
            {
                return;
            }
            CreateNoteDialog noteDlg = new CreateNoteDialog();
            // Only a confirmed dialog with non-empty text creates a note; the text becomes the
            // record title and the note body stays empty.
            if (noteDlg.ShowDialog() == true
                && !string.IsNullOrEmpty(noteDlg.NewNote))
            {
                string strTitle = noteDlg.NewNote;
                string strNote = "";
                string strType = "Note";
                // The ID is fetched from the repository before the insert, so the record is built
                // with its final key.
                int recID = DataRepository.GetTableNextID(DataRepository.DbTableName.RECORD);
                Record objRecord = Record.CreateRecord(recID,
                    strTitle,
                    strType,
                    strNote,
                    ".htm",
                    DateTime.Now);
                objRecord.Publishers = "Myself";
                // The name is the hash code of the title joined to the current time text, plus
                // .htm; a hash code can be negative, giving names such as "-123456.htm".
                objRecord.FileName = (strTitle + DateTime.Now).GetHashCode() + ".htm";
                objRecord.Link = "Local";
                objRecord.Tab = Globals.SelectTab;
                objRecord.LastModifyTime = DateTime.UtcNow;

                var jitnaDataContext = DataRepository.GetDatabasesContext();
                try
                {
                    // The record is saved before the file is written, so a failed SaveChanges
                    // leaves no file behind.
                    jitnaDataContext.AddToRecords(objRecord);

                    if (objRecord != null)
                    {
                        objRecord.LastModifyTime = DateTime.UtcNow;
                    }

                    jitnaDataContext.SaveChanges();

                    //create an empty file
                    string filepath = Globals.GetProjectPath(Globals.OpenProject) + "Note\\" + objRecord.FileName;
                    File.WriteAllText(filepath, String.Empty);
                }
                catch (Exception ex)
                {
                    Utilities.Global.Global.Logger.Error("Error error logging", ex);
                    UIControls.MessageWindow.ShowMessage(CreateNoteDialogRes.CreateNoteCaption, ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
                    // Only a record still in Added state, meaning the save itself failed, is
                    // detached before returning; if the save succeeded and only the file write
                    // failed, execution continues and the record is still added to the list.
                    if (objRecord.EntityState == System.Data.EntityState.Added)
                    {
                        jitnaDataContext.Detach(objRecord);
                        return;
                    }
                }

                var tabItemViewModel = this.DataContext as SectionTabItemViewModel;
                // Selecting the last row shows the new note; the selection change then scrolls it
                // into view through RecordListDataGrid_SelectionChanged.
                tabItemViewModel.DatagridRecordList.Add(objRecord);
                this.RecordListDataGrid.SelectedIndex = this.RecordListDataGrid.Items.Count - 1;



                // Flags the summary for rebuilding, as the cell-edit and tab-move handlers also do
                // after changing records.
                Globals.ReCreateSummary = true;
            }
        }

        private void HandleSelected(Tab tab)
        {

            // Every tab view receives this message; only the view whose tab matches goes on.
            if (tab.TabID != MyTab.TabID)
            {
                return;
            }

            if (this.RecordListDataGrid == null)
            {
                return;
            }

            if (this.RecordListDataGrid.SelectedItem == null)
            {
                // With nothing selected, every tab except the one named "Edit Pad" selects its
                // first row.
                if (MyTab.TabName != "Edit Pad")
                {
                    this.RecordListDataGrid.SelectedIndex = 0;
                }
                return;
            }

            else
            {
                int index = this.RecordListDataGrid.SelectedIndex;

                // A null container with a valid index means the row has no generated container
                // yet, so the item is scrolled into view to create it.
                var item = (ListViewItem)RecordListDataGrid.ItemContainerGenerator.ContainerFromIndex(index);
                if (item == null && index != -1)
                {
                    this.RecordListDataGrid.ScrollIntoView(this.RecordListDataGrid.Items[index]);
                }
            }
        }

        private void ExpandNotePad()
        {
            // Unchecking the toggle runs myNoteGridToggleButton_Unchecked, which restores the pad.
            myNoteGridToggleButton.IsChecked = false;
        }

        private void RecordListDataGrid_RowEditEnding(object sender, Microsoft.Windows.Controls.DataGridRowEditEndingEventArgs e)
        {
        }


        private void myNoteGridToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // The width is saved only when the column is wider than its minimum, so collapsing an
            // already narrow column keeps the width saved earlier.
            if (contentNoteColumn.ActualWidth > contentNoteColumn.MinWidth)
            {
                gridLength = contentNoteColumn.Width;
            }
            contentNoteColumn.Width = new GridLength(myNotePadSplitter.MinWidth);

            myNotePadPanel.Visibility = Visibility.Hidden;
            myNoteSidebarControl.Visibility = Visibility.Visible;

        }


        private void myNoteGridToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Restores the saved width, or, when none was saved (IsAuto), 14% of the grid's
            // current width: a 1000 px grid gives 140 px.
            contentNoteColumn.Width = !gridLength.IsAuto ? gridLength : new GridLength(RecordListDataGrid.ActualWidth * 0.14);

            myNotePadPanel.Visibility = Visibility.Visible;
            myNoteSidebarControl.Visibility = Visibility.Hidden;

        }

        private void TimestampsCheck_Loaded(object sender, RoutedEventArgs e)
        {
            // When present, the application property must hold a bool; when absent, the checkbox
            // keeps its XAML state.
            if (Application.Current.Properties["TIMESTAMP_ON_NOTE"] == null)
            {
                return;
            }
            else
            {
                this.TimestampsCheck.IsChecked = (bool)Application.Current.Properties["TIMESTAMP_ON_NOTE"];
            }
        }

        private void RecordListDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(this.RecordListDataGrid.SelectedItem != null)
            {
                try
                {
                    // The layout is updated first so row containers exist before scrolling; if
                    // scrolling throws, the first row is selected instead, which raises this
                    // handler again.
                    this.RecordListDataGrid.UpdateLayout();

                    this.RecordListDataGrid.ScrollIntoView(this.RecordListDataGrid.SelectedItem);
                }
                catch //Item not yet in View Plane
                {
                    this.RecordListDataGrid.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Record Tab Switch MenuClick
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">routed event args</param>
        private void SelectTabMenuClick(object sender, RoutedEventArgs e)
        {
            var dataContext = DataRepository.GetDatabasesContext();
            // The original tab is read before the record is reassigned, and the count runs before
            // the move, so the record gets a DisplayIndex after the destination's existing
            // records: with 5 there, it gets 5.
            int OriginalTabId = (this.DataContext as SectionTabItemViewModel).CurrentRecord.Tab.TabID;
            // The menu item's CommandParameter must be a boxed int tab ID, as supplied by the
            // TabList the submenu binds to.
            int newTabId = (int)((MenuItem)sender).CommandParameter;

            RecordManager recordManager = new RecordManager();
            var recordQuery = (from rr in dataContext.Records
                               where rr.Tab.TabID == newTabId
                               select rr).Count();
             (this.DataContext as SectionTabItemViewModel).CurrentRecord.DisplayIndex = recordQuery;
             (this.DataContext as SectionTabItemViewModel).CurrentRecord.LastModifyTime = DateTime.UtcNow;
             (this.DataContext as SectionTabItemViewModel).CurrentRecord.Tab =
                Globals.OpenProject.Tabs.Where(x => x.TabID == newTabId).FirstOrDefault();


            recordManager.UpdateRecord();

            // Filled field by field without new, which the compiler allows only for a struct;
            // UpdateRecord runs before the move.
            Globals.RecordMoveTabs moveTabs;
            moveTabs.SourceTabId = OriginalTabId;
            moveTabs.DestinTabId = newTabId;
            recordManager.MoveRecordTab(moveTabs);

            Globals.ReCreateSummary = true;
        }

        #region RIGHT CLICK to open Move
        private void RecordListDataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            SectionTabItemViewModel tabItemViewModel = this.DataContext as SectionTabItemViewModel;
            // The row under the pointer is selected first so the Move menu acts on it, and the tab
            // list it binds to is refreshed.
            ListViewItem clickedRow = FindVisualParent<ListViewItem>(e.OriginalSource as UIElement);
            if (clickedRow != null)
            {
                clickedRow.IsSelected = true;
            }

            if (tabItemViewModel != null)
            {
                tabItemViewModel.UpdateTabList();

                this.menuItemMoveTab.ItemsSource = tabItemViewModel.TabList;
            }
        }
        #endregion

        #region Drag and Drop on the datagrid

        private void RecordListDataGrid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            SectionTabItemViewModel tabItemViewModel = this.DataContext as SectionTabItemViewModel;

            if(tabItemViewModel == null)
            {
                return;
            }

            // No drag starts during a cell edit, so selecting text with the mouse inside the
            // editor does not turn into a drag.
            if(this._datagridIsUnderEdit)
            {
                return;
            }

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)  // Indicates the left mouse button is pressed while moving
            {
                //Get mouse position on the datagrid
                System.Windows.Point position = e.GetPosition(RecordListDataGrid);

                //Gets the datagrid with the SelectedItem value
                object o = RecordListDataGrid.SelectedItem;

                //Check if any row is selected
                if (o != null)
                {
                    //Find the DataGridRow
                    ListViewItem draggedItem = (ListViewItem)RecordListDataGrid.ItemContainerGenerator.ContainerFromItem(o);

                    if (draggedItem != null)
                    {
                        //if the mouse moving with pressing of left bottoun, perform Drag and Drop
                        DragDropEffects finalDropEffect = DragDrop.DoDragDrop(
                                draggedItem, o, DragDropEffects.Move
                        );

                        //Check if the drop operation has a target to drop
                        if (finalDropEffect == DragDropEffects.Move
                            && this._targetItem != null)
                        {
                            // The order is validated before the shift, which uses the records'
                            // DisplayIndex values: dragging the record at 2 onto the one at 5
                            // calls ShiftRecordListOrder(2, 5).
                            tabItemViewModel.ValidateRecordListOrder();

                            Record fromRecord = (Record)o;
                            Record toRecord = (Record)this._targetItem;

                            int fromIndex = (int) fromRecord.DisplayIndex;
                            int toIndex = (int) toRecord.DisplayIndex;

                            tabItemViewModel.ShiftRecordListOrder(fromIndex, toIndex);

                            // Cleared so a later drag that ends off any row cannot reuse this
                            // target.
                            _targetItem = null;
                        }
                    }
                }
            }
        }

        private void RecordListDataGrid_CheckDropTarget(object sender, System.Windows.DragEventArgs e)
        {
            // Runs as a drag-over check: when no row is under the pointer or an edit is in
            // progress, the drop is refused; otherwise the effect offered by the source stays.
            if (FindVisualParent<ListViewItem>(e.OriginalSource as UIElement) == null || _datagridIsUnderEdit)
            {
                //Set Drag and Drop effect as NONE if there is no row found on the drop position
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }

        private void RecordListDataGrid_Drop(object sender, System.Windows.DragEventArgs e)
        {

            // Set the drag-and-drop effects to none, in case we are unable to drop.
            e.Effects = DragDropEffects.None;

            // Mark the event as handled, so TextBox's native drop handler is not called.     
            e.Handled = true;

            // The row's DataContext is the Record under the drop point; it is stored for the drag
            // source, and Move becomes DoDragDrop's result.
            ListViewItem _DataGridRow = FindVisualParent<ListViewItem>(e.OriginalSource as UIElement);

            if (_DataGridRow != null)
            {
                _targetItem = _DataGridRow.DataContext;
                e.Effects = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Walks up the visual tree starting at element itself and returns the first element of
        /// type T, or null at the root, on null input, or at a parent that is not a UIElement.
        /// </summary>
        public static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;

            while (parent != null)
            {
                T correctlyTyped = parent as T;

                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            // We've reached the end of the tree
            return null;
        }

        /// <summary>
        /// Depth-first search over visual descendants, not counting parent itself, returning the
        /// first match in child order, or null when none exists.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            // Confirm parent is valid.
            if (parent == null)
                return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);


            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);


                // If the child is not of the request child type child

                T childType = child as T;

                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else
                {
                    // child element found.
                    foundChild = child as T;
                    break;
                }
            }
            return foundChild;
        }

        /// <summary>
        /// Set when a cell edit begins and cleared when it ends, whether committed or cancelled;
        /// MouseMove and the drag-over check read it to block drag and drop.
        /// </summary>
        bool _datagridIsUnderEdit;
        /// <summary>
        /// Item under the last drop, written by the Drop handler and read once DoDragDrop returns.
        /// </summary>
        object _targetItem;

        private void RecordListDataGrid_BeginningEdit(object sender, Microsoft.Windows.Controls.DataGridBeginningEditEventArgs e)
        {
            _datagridIsUnderEdit = true;
        }

        private void RecordListDataGrid_CellEditEnding(object sender, Microsoft.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            // A committed TextBox value is pushed to its source explicitly so the record holds the
            // new text before the queued save.
            if (e.EditAction == DataGridEditAction.Commit && e.EditingElement is TextBox)
            {
                ((TextBox)e.EditingElement).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            Globals.ReCreateSummary = true;

            Record row = (Record)e.Row.Item;
            row.LastModifyTime = DateTime.UtcNow;
            // The save is queued through BeginInvoke so it runs after the grid finishes ending the
            // edit.
            Dispatcher.BeginInvoke(new Action(() => Globals.SaveToDabase()));

            _datagridIsUnderEdit = false;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }   
    }

        #endregion
}
