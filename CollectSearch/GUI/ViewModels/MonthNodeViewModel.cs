/*
 * Represents one calendar month under a year node. Its label and its children both come from
 * projects whose CreatedDate falls in that year and month.
 */
using DataLayer;
using MvvmFoundation.Wpf;
using System;
using System.Globalization;
using System.Linq;



namespace CollectSearch.GUI.ViewModels
{
    class MonthNodeViewModel : TreeViewItemViewModel
    {
        #region Data

        /// <summary>
        /// Despite the name, this holds a full date, and both its Year and Month parts are used.
        /// </summary>
        readonly DateTime _year;

        #endregion // Data

        #region Constructors

        public MonthNodeViewModel(DateTime year, YearNodeViewModel parentState)
            : base(parentState, true)
        {
            this._year = year;

        }
        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Runs a count query every time it is read. It uses the current culture's month name, so
        /// month 3 with 5 projects reads "March (5)" in English.
        /// </summary>
        public string MonthName
        {
            get
            {

                var context = DataRepository.GetDatabasesContext(true);

                int count = context.Projects.Where(x => x.CreatedDate.Year == _year.Year && x.CreatedDate.Month == _year.Month).Count();

                if (count > 0) return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(_year.Month) + " (" + count + ")" ;

                return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(_year.Month);

            }
        }

        #endregion // Properties

        #region Basic Methods


        /// <summary>
        /// Adds one ProjectNodeViewModel per matching project. The query sets no order.
        /// </summary>
        protected override void LoadChildren()
        {
            var dbContext = DataRepository.GetDatabasesContext(true);
            var query = from p in dbContext.Projects
                        where p.CreatedDate.Year == _year.Year && p.CreatedDate.Month == _year.Month
                        select p;

            var projects = query.ToArray();


            foreach (var project in projects)
            {
                base.Children.Add(new ProjectNodeViewModel(project, this));
            }
        }
        #endregion
    }
}
