/*
 * Represents one month under a year node in a tree. Its label is the localized month name plus,
 * when any exist, the number of projects created in that month. The count comes from a database
 * query each time MonthName is read.
 */
using System;
using System.Linq;
using DataLayer;
using System.Globalization;

namespace CollectSearch.GUI.ViewModels
{
    class MonthNodeViewModel2 : TreeViewItemViewModel
    {
        readonly DateTime _year;

        public MonthNodeViewModel2(DateTime year, YearNodeViewModel2 parentState)
            : base(parentState, true)
        {
            _year = year;
            // Drops the first entry of Children so the month node shows no child entry. The base
            // constructor must leave at least one entry here, or RemoveAt throws.
            this.Children.RemoveAt(0);
        }

        public string MonthName
        {
            get
            {
                IxderaLocalDatabaseEntities t_MyEFModel = DataRepository.GetDatabasesContext(true);
                // Only the year and month of _year are compared, and the day is ignored. For
                // example, month 3 with four matching projects gives "March (4)" under an English
                // culture, and with none just "March".
                int count = t_MyEFModel.Projects.Where(x => x.CreatedDate.Year == _year.Year && x.CreatedDate.Month == _year.Month).Count();
                if (count > 0)
                {
                    return string.Format("{0} ({1})", CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(_year.Month), count);
                }
                else
                {
                    return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(_year.Month);
                }
            }
        }

        public string RealMonthName
        {
            get
            {
                return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(_year.Month);
            }
        }

        public int MonthNumber
        {
            get
            {
                return _year.Month;
            }
        }
        public int YearNumber
        {
            get
            {
                return _year.Year;
            }
        }
    }
}
