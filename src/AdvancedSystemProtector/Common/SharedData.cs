namespace AdvancedSystemProtector.SharedData
{
    /// <summary>
    /// Shared constants of the main program: log line breaks, the element names of the start-up
    /// manager's XML log, grid column names and the default language code.
    /// </summary>
    public static class Generic
    {
        public const string NEWLINE = "\r\n";
        public const string LANGCODE_ENGLISH = "en";
        public const string TABLE_DATA_COLUMN_FONT_NAME = "Segoe UI";

        // Grid column (and data property) names.
        public const string QUARANTINE_LOG_THREAT = "Threat";
        public const string QUARANTINE_LOG_PATH = "Path";
        public const string SYSTEM_INFO_LIST_INFO = "Info";
        public const string SYSTEM_INFO_LIST_PATH = "ItemPath";

        // Start-up manager log: one SI_XML_RECORD element per item under SI_XML_ROOT.
        public const string SI_XML_ROOT = "StartupItems";
        public const string SI_XML_RECORD = "StartupItem";
        public const string SI_XML_ITEM_NAME = "Name";
        public const string SI_XML_ITEM_STATUS = "Status";
        public const string SI_XML_ITEM_PUBLISHER = "Publisher";
        public const string SI_XML_ITEM_PATH = "Path";
        public const string SI_XML_ITEM_LOCATION_TYPE = "LocationType";
        public const string SI_XML_SCHEDULER_PATH = "SchedulerPath";
        public const string SI_XML_RESTORED_PATH = "RestoredPath";
        public const string SI_XML_WOW6432NODE = "Wow6432Node";
        public const string SI_XML_INVALIDPATH = "InvalidPath";
        public const string SI_XML_INFECTED = "Infected";
        public const string SI_XML_INFACTION = "Infection";
        public const string SI_XML_HASH = "Hash";
    }
}
