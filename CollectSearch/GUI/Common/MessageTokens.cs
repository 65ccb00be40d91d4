namespace CollectSearch.GUI.Common
{
    /// <summary>
    /// Messenger keys, equal to the messages that are sent for these events.
    /// </summary>
    public static class PageMessageTokens
    {
        public const string SubTabSummaryPageReLoad = Messengers.SUB_TAB_LOAD_SUMMARY;
    }

    public static class UiDatabaseTokens
    {
        public const string DatabaseUpdated = Messengers.ALL_DATABASE_CHANGED;
    }

    public static class UiProjectTokens
    {
        public const string PorjectUpdated = Messengers.ALL_PROJECT_CHANGED;
        public const string RecordUpdated = Messengers.ALL_RECORD_CHANGED;
        public const string TabUpdated = Messengers.ALL_TAB_CHANGED;
    }
}
