/*
 * Represents one year in the project tree and creates one child month node for each distinct month
 * in which projects were created that year.
 */
using DataLayer;
using MvvmFoundation.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;


namespace CollectSearch.GUI.ViewModels
{
    class YearNodeViewModel : TreeViewItemViewModel
    {
        #region Data

        readonly DateTime _year;

        #endregion // Data

        #region Constructors

        public YearNodeViewModel(DateTime year, TypeNodeViewModel parentState)
            : base(parentState, true)
        {
            this._year = year;

        }
        #endregion // Constructors

        #region Properties

        public string YearName
        {
            get { return _year.Year.ToString();}
        }

        #endregion // Properties

        #region Basic Methods

        
        protected override void LoadChildren()
        {
           var dbContext = DataRepository.GetDatabasesContext();
             // Only CreatedDate values are fetched, newest first, so month nodes appear latest
             // month first.
             var query = (from p in dbContext.Projects
                          where p.CreatedDate.Year == _year.Year
                          orderby p.CreatedDate descending
                          select p).Select(x=>x.CreatedDate);

            var months = new List<String>();

            // Months are tracked by their number as text, which is enough because every date here
            // shares one year. For months 11, 11, 3 this adds nodes for 11 and then 3.
            foreach (var month in query)
            {
                if (!months.Contains(month.Month.ToString()))
                {
                    months.Add(month.Month.ToString());

                    // The month node gets the newest date in that month, but it only uses its Year
                    // and Month.
                    var monthNode = new MonthNodeViewModel(month, this);
                    base.Children.Add(monthNode);
                }

            }
        }
        #endregion
    }
}
