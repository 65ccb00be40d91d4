/*
 * Tree node view models for browsing projects: a category node shows its name with its project
 * count, and a year node builds one month child for each distinct month in which that year's
 * projects were created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer;

namespace CollectSearch.GUI.ViewModels
{
    internal class CategoryNodeViewModel2 : TreeViewItemViewModel
    {
        private readonly Category _category;

        public CategoryNodeViewModel2(Category category, TypeNodeViewModel parentState) : base(parentState, true)
        {
            _category = category;
            // Loads the project collection up front, so that the Count read by CategoryName
            // reflects the stored projects.
            if (!category.Projects.IsLoaded)
                category.Projects.Load();
            // Removes the first entry that Children holds after base construction, so the node
            // starts empty; this throws if Children is empty.
            Children.RemoveAt(0);
        }

        public string CategoryName
        {
            get
            {
                // Example: "Art" with 3 projects gives "Art (3)"; with none, just "Art".
                if (_category.Projects.Count>0)
                {
                    return _category.CategoryName + " (" + _category.Projects.Count + ")"; 
                }
                return _category.CategoryName;
            }
        }

        public string RealCategoryName
        {
            get
            {
                return _category.CategoryName;
            }
        }

        
    }

    internal class YearNodeViewModel2 : TreeViewItemViewModel
    {
        private readonly DateTime _year;

        public YearNodeViewModel2(DateTime year, TypeNodeViewModel parentState) : base(parentState, true)
        {
            _year = year;
        }

        public string YearName
        {
            get
            {
                return _year.Year.ToString();
            }
        }

        protected override void LoadChildren()
        {
            var context = DataRepository.GetDatabasesContext();
            // Only the creation dates are selected, newest first, so the month nodes are added in
            // descending order.
            var allProj =
                context.Projects.Where(p => p.CreatedDate.Year == _year.Year).OrderByDescending(p => p.CreatedDate).Select(p => p.CreatedDate);
            var months = new List<string>();
            foreach (var time in allProj)
            {
                // The first date seen for a month is that month's latest, e.g. Dec 5, Dec 1, Mar 2
                // yields December (Dec 5) and March (Mar 2).
                if (!months.Contains(time.Month.ToString()))
                {
                    months.Add(time.Month.ToString());
                    var mon = new MonthNodeViewModel2(time, this);
                    Children.Add(mon);
                }

            }
        }
    }


}
