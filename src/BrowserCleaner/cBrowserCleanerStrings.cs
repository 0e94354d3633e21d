/*
 * Constant strings for the browser add-on code. They cover the process and program names that
 * identify each browser, the registry paths that lead to the program opening .htm files, and
 * method names for messages. They also hold the date and OS text formats, the XML element names of
 * the add-on report, and the tables for disabled add-ons. Several BrowserCleaner constants are
 * aliases of cLink's, so editing cLink changes them too.
 */
namespace Scanner
{
    /// <summary>
    /// Names used by cBrowsers: process names are given without ".exe", browser names are the
    /// lowercased file names of the program that opens .htm files.
    /// </summary>
    public static class cStringsBrowserCleaner
    {
        public static class _Browser
        {
            public const string IE_PROCESS_NAME = "iexplore";
            public const string FF_PROCESS_NAME = "firefox";
            public const string CHROME_PROCESS_NAME = "chrome";
            public const string OPERA_PROCESS_NAME = "opera";
            public const string SAFARI_PROCESS_NAME = "safari";

            public const string IE_NAME = "iexplore";
            public const string FF_NAME = "firefox";
            public const string CHROME_NAME = "chrome";
            /// <summary>
            /// Opera's .htm handler file name is "launcher", not "opera", so this list and the
            /// process-name list must be kept apart even where they look the same.
            /// </summary>
            public const string OPERA_NAME = "launcher";
            public const string SAFARI_NAME = "safari";

            /// <summary>
            /// The plain name is all lowercase, but the two versioned names are mixed case, so any
            /// comparison that mixes them has to allow for case.
            /// </summary>
            public const string OPERA_FLASH_PLAYER_NAME = "shockwave flash";
            public const string OPERA_FLASH_PLAYER_NAME_VERSION_10 = "Shockwave Flash 10";
            public const string OPERA_FLASH_PLAYER_NAME_VERSION_11 = "Shockwave Flash 11";

            /// <summary>
            /// Class key whose default value holds the command line that opens html files;
            /// PATTERN_AND_SPLIT takes the program path out of such a value.
            /// </summary>
            public const string FILE_HTM_PATH = @"htmlfile\shell\open\command";
            /// <summary>
            /// Per-user key whose Progid value names the handler the user chose for .htm; that
            /// ProgID is put into FILE_HTM_OF_PROGID_PATH as {0} to reach its command key.
            /// </summary>
            public const string FILE_HTM_DEFAULT_REG_PATH = @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.htm\UserChoice";
            public const string PROG_ID = "Progid";
            public const string FILE_HTM_OF_PROGID_PATH = @"{0}\shell\open\command";
            public const string FILE_EXT_HTM = ".htm";
            // Group 1 is the program path, with or without quotes around it.
            public const string PATTERN_AND_SPLIT = "^\\s*\"?([^\"]+?\\.exe)";

            /// <summary>
            /// Class and method names kept as text so they can appear in messages; the two
            /// GetKeyFromNameAndType overloads are told apart only by the parameter types written
            /// in their strings.
            /// </summary>
            public const string CLASS_NAME = "cBrowsers";
            public const string FUNCTION_LIST_ALL_ADDONS = "ListAllAddons";
            public const string FUNCTION_LIST_IE_ADDONS = "ListInternetExplorerAddons";
            public const string FUNCTION_IE_ADDON_FOUND_PROGRESS = "oInternetExplorer_AddonFoundProgress";
            public const string FUNCTION_GET_KEY_FROM_NAME_AND_TYPE_ADDON_TYPE = "GetKeyFromNameAndType(string, enumAddonType)";
            public const string FUNCTION_GET_KEY_FROM_NAME_AND_TYPE_STR_STR = "GetKeyFromNameAndType(string, string)";
            public const string FUNCTION_LIST_FF_ADDONS = "ListFirefoxAddons";
            public const string FUNCTION_FF_ADDON_FOUND_PROGRESS = "oFirefox_AddonFoundProgress";
            public const string FUNCTION_LIST_GOOGLE_CHROME_ADDON = "ListGoogleChromeAddons";
            public const string FUNCTION_GOOGLE_CHROME_ADDON_FOUND_PROGRESS = "oChrome_AddonFoundProgress";
            public const string FUNCTION_LIST_OPERA_ADDON = "ListOperaAddons";
            public const string FUNCTION_OPERA_ADDON_FOUND_PROGRESS = "oOpera_AddonFoundProgress";
            public const string FUNCTION_LIST_SAFARI_ADDON = "ListSafariAddons";
            public const string FUNCTION_SAFARI_ADDON_FOUND_PROGRESS = "oSafari_AddonFoundProgress";
            public const string FUNCTION_GET_HOME_PAGE = "GetHomePage";
            public const string FUNCTION_GET_SEARCH_ENGINES = "GetSearchEngines";
            public const string FUNCTION_SET_HOME_PAGE = "SetHomePage";
            public const string FUNCTION_SET_SEARCH_ENGINE = "SetSearchEngine";
            public const string FUNCTION_DISABLE_ADDON = "DisableAddon";
            public const string FUNCTION_DISABLE_IE_ADDON = "DisableIEAddon";
            public const string FUNCTION_FF_ADDON_DISABLE = "DisableFFAddon";
            public const string FUNCTION_GC_ADDON_DISABLE = "DisableGCAddon";
            public const string FUNCTION_OPERA_ADDON_DISABLE = "DisableOperaAddon";
            public const string FUNCTION_SAFARI_ADDON_DISABLE = "DisableSafariAddon";
            public const string FUNCTION_GET_DEFAULT_BROWSER = "GetDefaultBrowser";
            public const string FUNCTION_GET_XML_OF_ADDONS_BY_BOOL = "GetXmlOfAddons(bool)";
            public const string FUNCTION_WRITE_ADDON_DETAIL_XML = "WriteAddonDetailXml";
        }
    }

    public static class cStringsChar
    {
        public const string UNDER_SCORE = "_";
    }

    public static class cStringsDateTime
    {
        /// <summary>
        /// Uses a 24-hour clock with uppercase MM for month and lowercase mm for minutes. Every
        /// field is zero-padded, so these strings sort in time order.
        /// </summary>
        public const string FORMAT1 = "yyyy-MM-dd HH:mm:ss";
    }

    public static class cStringsDetail
    {
        // {0} system name, {1} bitness, {2} version string.
        public const string OS_VERSION_BIT = "{0} {1} ({2})";
        /// <summary>
        /// One of these fills {1} of OS_VERSION_BIT.
        /// </summary>
        public const string BIT_64 = "64-bit";
        public const string BIT_32 = "32-bit";
    }

    /// <summary>
    /// Element names of the add-on report (cBrowsers.GetXmlOfAddons).
    /// </summary>
    public static class cXmlStrings
    {
        /// <summary>
        /// The values, not the constant names, are what appear in the report, so they must stay
        /// fixed for anything reading it; OPERATION_SYSTEM writes "OperatingSystem".
        /// </summary>
        public const string ROOT = "BrowserAddons";
        public const string HEADER = "Header";
        public const string SCAN_DATE = "ScanDate";
        public const string SYSTEM_REGISTERATION_KEY = "RegistrationKey";
        public const string PC_ACTIVATION = "PCActivation";
        public const string HARDWARE_MODEL = "HardwareModel";
        public const string OPERATION_SYSTEM = "OperatingSystem";
        public const string PRODUCT_DATABASE_VERSION = "DatabaseVersion";
        public const string LANG_ID = "LangId";
        public const string PRODUCT_NAME = "ProductName";
        public const string COMPANY_NAME = "CompanyName";
        public const string APPLICATION_VERSION = "ApplicationVersion";
        public const string ADDONS = "Addons";
        /// <summary>
        /// These element names are the enumBrowser member names, not their descriptions, such as
        /// "InternetExplorer" and not "Internet Explorer".
        /// </summary>
        public const string INTERNET_EXPLORER = "InternetExplorer";
        public const string FIRE_FOX = "Firefox";
        public const string GOOGLE_CHROME = "GoogleChrome";
        public const string OPERA = "Opera";
        public const string SAFARI = "Safari";
        public const string DETAIL_NODE = "Addon";
        public const string NAME = "Name";
        public const string PUBLISHER = "Publisher";
        public const string PATH = "Path";
        public const string TYPE = "Type";
        public const string INFECTED = "Infected";
        public const string MALWARE_NAME = "MalwareName";
        public const string HASH_VALUE = "HashValue";
    }
}

namespace BrowserCleaner
{
    /// <summary>
    /// The two tables of BrowserCleaner.safe that keep disabled add-ons: one row per disabled
    /// add-on, and its backup (data, backup file, path). The select joins them in the columns
    /// the restore lookups read (OriginalName, AddonType, Browser, ConfigurationFiles).
    /// </summary>
    public static class cLink
    {
        /// <summary>
        /// Parent table: AddonType and Browser store the enumAddonType and enumBrowser numbers,
        /// such as 3 and 2 for a Firefox extension.
        /// </summary>
        public const string ReadOnlyTableName = "tblDisabledAddons";
        public const string ReadOnlyTableCreateQuery = "CREATE TABLE tblDisabledAddons (ID INTEGER PRIMARY KEY AUTOINCREMENT, OriginalName TEXT, AddonType INTEGER, Browser INTEGER, Publisher TEXT)";
        public const string AutoResetTableName = "tblDisabledAddonsBackup";
        /// <summary>
        /// DisabledId holds the ID of the tblDisabledAddons row that a backup belongs to; that link
        /// is made only by the select's join.
        /// </summary>
        public const string AutoResetTableCreateQuery = "CREATE TABLE tblDisabledAddonsBackup (ID INTEGER PRIMARY KEY AUTOINCREMENT, DisabledId INTEGER, BackupData BLOB, ConfigurationFiles TEXT, AddonPath TEXT, ExtraInfo TEXT)";
        /// <summary>
        /// With the LEFT JOIN, a disabled add-on that has no backup row still comes back, with null
        /// BackupData, ConfigurationFiles, AddonPath and ExtraInfo. One with two backup rows comes
        /// back twice.
        /// </summary>
        public const string AutoResetSelectQuery = "SELECT d.ID, d.OriginalName, d.AddonType, d.Browser, d.Publisher, b.BackupData, b.ConfigurationFiles, b.AddonPath, b.ExtraInfo FROM tblDisabledAddons d LEFT JOIN tblDisabledAddonsBackup b ON b.DisabledId = d.ID";
    }

    public static class TableNames
    {
        /// <summary>
        /// An alias of cLink's name, so code using it stays on the same table when cLink changes.
        /// </summary>
        public const string BROWSER_CLEANER_DISABLED_ITEMS_TABLE = cLink.ReadOnlyTableName;
    }

    public static class CQuerys
    {
        /// <summary>
        /// An alias of cLink's select, so the loaded list has the columns and join defined there.
        /// </summary>
        public const string LOAD_DISABLED_ITEMS_LIST = cLink.AutoResetSelectQuery;
    }

    public static class CConstants
    {
        public const string ACTION_BROWSER_CLEANER_ADDONS = "BrowserCleanerAddons";
    }

    public static class CBReportMessages
    {
        public const string EXCEP_GEN_THROWN_BY = "Exception thrown by";
        // A resource key: the progress text while the add-ons are listed.
        public const string RPT_PBAR_IEADDON = "RPT_PBAR_IEADDON";
    }
}

namespace MBAE.Virus.Common
{
    /// <summary>
    /// The IE9 fix run after saving (frmAddonsNewUI.Save): a command started without arguments
    /// and the process name killed afterwards.
    /// </summary>
    public static class cBrowsercleaner
    {
        /// <summary>
        /// Given as a bare file name, so it is found through the normal program search path.
        /// </summary>
        public const string FIX_IE9_WEB_FORM_SERVICE_COMMAND = "ie4uinit.exe";
        /// <summary>
        /// The same program without ".exe", following the convention that process names leave out
        /// the extension.
        /// </summary>
        public const string FIX_IE9_WEB_FORM_APP_SERVICE_NAME = "ie4uinit";
    }
}
