/*
 * View model for a project tab control: it holds the selected tab index, the enabled flags of the
 * Project and Record tabs, and the visibility of the Record and Email tabs, all set in response to
 * messenger messages. Loading a project selects the Project tab, enables it only for a non-null
 * project, then forwards that project as step 2 of the load chain. Loading a record picks the
 * Record or Email tab by record type and shows exactly one of the two.
 */
using System;
using CollectSearch.GUI.Common;
using static CollectSearch.GUI.Common.Messengers;
using System.Windows;
using DataLayer;

namespace CollectSearch.GUI.ViewModels
{
    class ProjectTabControlViewModel : ViewModelBase
    {
        int _selectTabIndex;bool _isProjectTabEnabled; bool _isRecordTabEnabled;
        Visibility _recordTabVisibility;
        /// <summary>
        /// The record tab field is left at the default enum value, Visible, so the Record tab
        /// starts shown and the Email tab hidden.
        /// </summary>
        Visibility _emailrecordTabVisibility = Visibility.Collapsed;

        public ProjectTabControlViewModel()
        {
            // Registers the tab-switch handler only when none exists under this message, so a
            // second instance adds no second handler.
            if (!MainMessenger.HasRegister("Request Project Tab Control to Select TabItem"))
            {
                MainMessenger.Register("Request Project Tab Control to Select TabItem",
                    (Action<int>)SwtichProjectTab);
            }

            MainMessenger.Register<Project>("Nav Mgr load project step 1", HandleLoadProject);
            MainMessenger.Register<Record>("Project Tab Control Record TabItem to Load Record Info", LoadRecord); 
        }

        /// <summary>
        /// Selecting the Record tab also enables it; nothing in this class disables it again.
        /// </summary>
        void SwtichProjectTab(int tabIndex)
        {
            SelectTabIndex = tabIndex;
            if (tabIndex == (int)ProjectTabType.Record)
            {
                IsRecordTabEnabled = true;
            }
        }

        void HandleLoadProject(Project proj)
        {
            Globals.ReCreateSummary = false;
            SwtichProjectTab((int)ProjectTabType.Project);
            if (proj != null)
            {
                IsProjectTabEnabled = true;
            }
            else
            {
                IsProjectTabEnabled = false;
            }

            // Forwarded only after the tab and enabled flag are set, so step-2 handlers run with
            // the Project tab already selected.
            MainMessenger.NotifyColleagues("Nav Mgr load project step 2", proj);
        }

        void LoadRecord(Record rec)
        {
            // Exact, case-sensitive match: any other type string takes the Record tab branch.
            if (rec.RecordType != "Email")
            {
                SelectTabIndex = (int)ProjectTabType.Record;
                RecordTabVisibility = Visibility.Visible;
                EmailRecordTabVisibility = Visibility.Collapsed;
            }
            else
            {
                SelectTabIndex = (int)ProjectTabType.EmailFile;
                RecordTabVisibility = Visibility.Collapsed;
                EmailRecordTabVisibility = Visibility.Visible;
            }
        }

        public int SelectTabIndex
        {
            get { return _selectTabIndex; }
            set
            {
                // Raises the change notification on every set, even when the value is unchanged.
                _selectTabIndex = value;

                RaisePropertyChanged("SelectTabIndex");
            }
        }

        public bool IsProjectTabEnabled
        {
            get { return  _isProjectTabEnabled; }
            set
            {
                _isProjectTabEnabled = value;

                RaisePropertyChanged("IsProjectTabEnabled");
            }
        }

        public bool IsRecordTabEnabled
        {
            get { return _isRecordTabEnabled; }
            set
            {
                _isRecordTabEnabled = value;

                RaisePropertyChanged("IsRecordTabEnabled");
            }
        }

        public Visibility RecordTabVisibility
        {
            get { return _recordTabVisibility; }
            set
            {
                _recordTabVisibility = value;

                RaisePropertyChanged("RecordTabVisibility");
            }
        }

        public Visibility EmailRecordTabVisibility
        {
            get { return _emailrecordTabVisibility; }
            set
            {
                _emailrecordTabVisibility = value;

                RaisePropertyChanged("EmailRecordTabVisibility");
            }
        }
    }
}
