/*
 * Base class for tab view models. Initialize stores the owning section tab control view model.
 * Attach restores the record state of a section tab item: it reloads the item's UI, then reloads
 * its current record or selects the first one. When the item has no records, it tells other
 * listeners to clear the record info tab.
 */
using CollectSearch.GUI.Common;
using MvvmFoundation.Wpf;
using System.Windows;
using System.Windows.Controls;
using static CollectSearch.GUI.Common.Messengers;
using DataLayer;

namespace CollectSearch.GUI.ViewModels
{
    public abstract class TabViewModel : ViewModelBase
    {
        protected TabViewModel()
        {
        }

        /// <summary>
        /// This is the parent view model - this object's parent
        /// </summary>
        public SectionTabControlViewModel ContentTabControlViewModel
        {
            get;
            set;
        }

        protected PropertyObserver<SectionTabControlViewModel> MainViewModelObserver
        {
            get;
            set;
        }

        public virtual void Initialize(object mainvm)
        {
            // The as cast leaves ContentTabControlViewModel null when mainvm is not a
            // SectionTabControlViewModel.
            SectionTabControlViewModel vm = mainvm as SectionTabControlViewModel;

            this.ContentTabControlViewModel = vm;
        }

        /// <summary>
        /// Works on the tabViewModel argument rather than on this instance, and does nothing for
        /// arguments that are not SectionTabItemViewModel.
        /// </summary>
        public virtual void Attach(TabViewModel tabViewModel)
        {
            if (tabViewModel is SectionTabItemViewModel)
            {
                SectionTabItemViewModel sectionTabItemViewModel = tabViewModel as SectionTabItemViewModel;
                sectionTabItemViewModel.ReloadUI(((SectionTabItemViewModel)tabViewModel).MyTab);
                if (sectionTabItemViewModel.DatagridRecordList.Count > 0)
                {
                    if (sectionTabItemViewModel.CurrentRecord != null)
                        sectionTabItemViewModel.LoadRecord(sectionTabItemViewModel.CurrentRecord);
                    else
                    {
                        // While the summary navigation flag is set, the first record is not
                        // auto-selected. The flag is cleared only in this non-empty branch, so an
                        // empty record list leaves it set.
                        if (!Globals.IsSummaryNavigating)
                        {
                            sectionTabItemViewModel.CurrentRecord = sectionTabItemViewModel.DatagridRecordList[0];
                        }
                    }
                    Globals.IsSummaryNavigating = false;
                    return;
                }
                else
                {
                    MainMessenger.NotifyColleagues("Clear out Record info Tab");
                }
            }
        }

        public virtual void Detach()
        {
            
        }
    }
}
