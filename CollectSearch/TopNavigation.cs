/*
 * Two mutable holders of top navigation state. CurrentTopNavigation keeps a flag saying whether
 * navigation is under way and a current index. TopNavigationEntry keeps four ints that place one
 * stop by info tab, project, content tab and reference. The parameterless constructors set the
 * flag to false and every int to -1. No property checks the value it is given.
 */
namespace CollectSearch
{
    class CurrentTopNavigation
    {
        private bool isUnderNavigation;
        private int navigationCurrentIndex;

        public CurrentTopNavigation()
        {
            isUnderNavigation = false;
            // The index starts at -1, outside any zero-based index, until one is set.
            navigationCurrentIndex = -1;
        }

        public CurrentTopNavigation(bool isNavigation, int currentIndex)
        {
            isUnderNavigation = isNavigation;
            navigationCurrentIndex = currentIndex;
        }

        public bool IsUnderNavigation
        {
            get { return isUnderNavigation; }
            set { isUnderNavigation = value; }
        }

        public int NavigationCurrentIndex
        {
            get { return navigationCurrentIndex; }
            set { navigationCurrentIndex = value; }
        }
    }

    class TopNavigationEntry
    {
        private int navProjectInfoTabIndex;
        private int navProjectId;
        private int navProjectContentTabIndex;
        private int navReferenceId;

        public TopNavigationEntry()
        {
            // Each field starts at -1, the same starting value CurrentTopNavigation gives its
            // index.
            navProjectInfoTabIndex = -1;
            navProjectId = -1;
            navProjectContentTabIndex = -1;
            navReferenceId = -1;
        }

        /// <summary>
        /// All four parameters are ints taken in this order without checks. Swapped arguments, such
        /// as a project id passed as infoTabIndex, still compile and are stored as given.
        /// </summary>
        public TopNavigationEntry(int infoTabIndex, int projectId, int projectContentTabIndex, int referenceId)
        {
            navProjectInfoTabIndex = infoTabIndex;
            navProjectId = projectId;
            navProjectContentTabIndex = projectContentTabIndex;
            navReferenceId = referenceId;
        }

        public int NavProjectInfoTabIndex
        {
            get { return navProjectInfoTabIndex; }
            set { navProjectInfoTabIndex = value; }
        }

        public int NavProjectId
        {
            get { return navProjectId; }
            set { navProjectId = value; }
        }

        public int NavProjectContentTabIndex
        {
            get { return navProjectContentTabIndex; }
            set { navProjectContentTabIndex = value; }
        }

        public int NavReferenceId
        {
            get { return navReferenceId; }
            set { navReferenceId = value; }
        }
    }
}
