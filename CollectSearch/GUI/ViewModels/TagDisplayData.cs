/*
 * View model wrapping a data-layer tag, with an editable name copy and a deletion flag that starts
 * false for each new instance.
 */
using DataLayer;

namespace CollectSearch.GUI.ViewModels
{
    /// <summary>
    /// The view model class for tags
    /// </summary>
    public class TagDisplayData
    {
        public TagDisplayData(Tag tag)
        {
            MyTag = tag;
            TagName = tag.TagName;
            IsDeleted = false;
        }

        public Tag MyTag { get; set; }

        public string TagName { get; set; }

        public bool IsDeleted { get; set; }

    }
}
