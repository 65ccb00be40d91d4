/*
 * Pairs a numeric search type id with its name; the constructor sets both, and both stay writable
 * afterwards.
 */
namespace CollectSearch.GUI.ViewModels
{
    public class SearchTypeDef
    {
        public SearchTypeDef(int id, string type)
        {
            SearchTypeId = id;
            SearchTypeName = type;
        }

        public int SearchTypeId { get; set; }
        public string SearchTypeName { get; set; }
    }
}
