/*
 * Holds one search result row: display strings for the type, project, record, category and access
 * time, plus the Project and Record objects.
 */
using DataLayer;

namespace CollectSearch.GUI.ViewModels
{
    public class SearchResultData
    {
        public string SearchTypeName { get; set; }
        public string ProjectName { get; set; }
        public string RecordName { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// The access time is kept as text, not as a date value.
        /// </summary>
        public string AccessedTimeStamp { get; set; }
        public Project Project { get; set; }
        public Record Record { get; set; }
    }
}
