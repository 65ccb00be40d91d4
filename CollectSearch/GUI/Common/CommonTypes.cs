/*
 * Shared enums and delegates for the GUI, dialogs and view models, grouped into several
 * namespaces. Most members carry explicit numbers, so their values stay fixed if members are
 * reordered. A few members are aliases that reuse another member's value. MainThreadMode is
 * declared in two namespaces, which makes two separate types that need a cast to convert between
 * them.
 */
using System.Linq;
using System.Web;
using System.Windows;
using System.Web.Util;
using Utilities.Global;
using System.Windows.Threading;
using Utilities;

namespace CollectSearch.GUI.Common
{
    /// <summary>
    /// The same kind of item has different numbers in RecordSubTabIndex and SubTabItemType. For
    /// example, NOTE is 11 here but Note is 0 there, so casting an int from one enum into another
    /// picks the wrong member.
    /// </summary>
    public enum DocumentType
    {
        NONE = 0,
        SUMMARY = 1,
        HYPERLINK = 2,
        WEBLINK = 3,
        WEBPAGE = 4,
        WEBIMAGE = 5,
        PICTURE = 6,
        MEDIA = 7,
        DOCUMENT = 8,
        CITATION = 9,
        EMAIL = 10,
        NOTE = 11,
	    WEBVIDEO = 12
    }

    public enum PROJ_TAB_INDX
    {
        PROJ_TREE = 0,
        PROJ_INFO = 1,
        REC_INFO = 2
    }

    public enum RecordSubTabIndex
    {
        Note = 0,
        HyperLink = 1,
        WebPage = 2,
        Picture = 3,
        Media = 4,
        Document = 5,
        Citation = 6,
        Email = 7,
    }

    public enum NavigateType
    {
        SELECT_FROM_SUMMARY = 0,           // Select record from summary page
        SELECT_FROM_LIST = 1,                  // Select record from record list
        SELECT_FROM_TAB_SWITCH = 2,         // Select record when tab switch.
        SELECT_FROM_SUB_TAB_SWITCH = 3, // Select record when sub-tab switch.
        SELECT_CANCELLED = 4
    }

    public enum SubTabItemType
    {
        PROJECT_SUM = 0,
        WEB = 1,
        IMAGE = 2,
        DOC = 3,
        NOTE = 4,
        MAIL = 5,
        MEDIA = 6,
        CITATION = 7
    }
    
    public enum MainThreadMode { Application, UnitTest };
    
    /// <summary>
    /// HomeTabIndex is 0 and SumTabIndex is 1 because both are computed from
    /// PROJ_TAB_INDX.PROJ_TREE, so changing that member shifts both.
    /// </summary>
    public enum MainTabIndex {
        HomeTabIndex = (int)PROJ_TAB_INDX.PROJ_TREE,
        SumTabIndex = (int)PROJ_TAB_INDX.PROJ_TREE + 1,
        NewTabIndex = 99
    }

    public enum ProjectTabType
    {
        PROJECT_TREE = 0,
        PROJECT_INFO = 1,
        RECORD_INFO = 2,
        /// <summary>
        /// Project and Record share the values 1 and 2 with PROJECT_INFO and RECORD_INFO, so they
        /// compare equal and ToString may return either name.
        /// </summary>
        Project = PROJECT_INFO,
        Record = RECORD_INFO,
        EmailFile = 3
    }

    public enum FileExtension 
    {
        /// <summary>
        /// There are no explicit values, so lnk is 0 through eml at 5, and ToString gives the
        /// lowercase text as written.
        /// </summary>
        lnk, html, png, gif, doc, eml
    }
}

namespace CollectSearch
{
    public delegate void ZipCompletedHandler(int type);

    public delegate void CreateCompletedHandler();

    public enum MainThreadMode { Application, UnitTest };
}

namespace CollectSearch.GUI.Dialogs
{
    public enum StartType
    {
        OPEN = 0,
        NEW = 1,
        QUIT = 2,
        RESTORE = OPEN
    }
}

namespace CollectSearch.GUI.ViewModels
{
    enum SearchTypeId
    {
        CollectionName = 0,
        CollectionTag = 1,
        RecordTitle = 2,
        RecordTag = 3
    }
}
