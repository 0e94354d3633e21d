/*
 * Holds the program-wide state as static members: constants for names, intervals, switches and SQL
 * text, plus mutable flags and lists that any code may set. Five shared objects are each created
 * by their property on first read and kept for the run. Registry access goes through four helpers
 * that join the HKCU or HKLM hive name with a key built from the application's company and product
 * names. The licence, build id and tracking values are read through these helpers on every access,
 * except the licence key, which is cached. Web addresses are resolved against a base taken from
 * the app-settings snapshot, optionally followed by escaped tracking parameters. Most SQL
 * constants are fragments that callers complete by concatenation or string.Format, so their
 * trailing spaces, quotes and placeholder order matter.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace ScanEngine
{
    /// <summary>
    /// The values and objects the whole program shares: folder, file, registry and schedule
    /// names, the SQL of the settings and quarantine databases, intervals, run-time flags, and
    /// the settings, registry, scan-parameter and utility objects. Server addresses come from the
    /// program's app settings.
    /// </summary>
    public static class cGlobal
    {
        /// <summary>
        /// The program's app settings, read when this class is first used. Under Mono the first
        /// use of System.Web (HttpUtility) swaps the configuration system for the web one, after
        /// which ConfigurationManager.AppSettings no longer holds the program's settings.
        /// </summary>
        public static readonly System.Collections.Specialized.NameValueCollection AppSettings = new System.Collections.Specialized.NameValueCollection(ConfigurationManager.AppSettings);

        #region Shared objects
        /// <summary>
        /// Each field is null until the matching property below first reads it. Nothing in this
        /// class resets them, so each object, once made, serves the rest of the run.
        /// </summary>
        private static cScanSettings m_oScanSettings;
        private static cRegistrySettings m_oRegSettings;
        private static cScanParams m_oScanParams;
        private static CUtils m_oUtils;
        private static cRegistrationDetails m_cRegDetails;

        // Each object is made on first use, so reading a plain value of this class does not open
        // the settings database or touch the registry.
        public static cScanSettings oScanSettings
        {
            // The ?? returns the stored object, or makes one, stores it in the field and returns
            // it, all in one expression. Later reads return that same instance.
            get { return m_oScanSettings ?? (m_oScanSettings = new cScanSettings()); }
        }
        public static cRegistrySettings oRegSettings
        {
            get { return m_oRegSettings ?? (m_oRegSettings = new cRegistrySettings()); }
        }
        public static cScanParams oScanParams
        {
            get { return m_oScanParams ?? (m_oScanParams = new cScanParams()); }
        }
        public static CUtils oUtils
        {
            get { return m_oUtils ?? (m_oUtils = new CUtils()); }
        }
        public static cRegistrationDetails cRegDetails
        {
            get { return m_cRegDetails ?? (m_cRegDetails = new cRegistrationDetails()); }
        }
        /// <summary>
        /// Made when the class is first used, unlike the lazy objects above. ListingName stays null
        /// until some code sets it.
        /// </summary>
        public static cUpgradeInfo g_oUpgradeInfo = new cUpgradeInfo();

        /// <summary>
        /// The licence state as the registry holds it (the values cRegistrySettings.SaveSettings
        /// writes). Only the key can be set here; registration, expiry and the trial values are
        /// read and never set by the program.
        /// </summary>
        public class cRegistrationDetails
        {
            /// <summary>
            /// Holds the key after its first read; a value given to the setter also lands here.
            /// </summary>
            private string m_sKey;
            public string Key
            {
                // The first read takes REGSTR_KEY from the HKLM program key (empty string when
                // absent) and keeps it, so later reads return the cached text even if the registry
                // changes. Setting Key changes only this cache, not the registry. Setting null
                // makes the next read go back to the registry.
                get { return m_sKey ?? (m_sKey = Convert.ToString(GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_KEY, string.Empty))); }
                set { m_sKey = value; }
            }
            public bool IsRegistered
            {
                // Read from the registry on each access. Only a stored 1 counts, so a missing
                // value (default 0) or a 2 gives false. A value Convert.ToInt32 cannot parse
                // throws FormatException to the caller.
                get { return Convert.ToInt32(GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_REGVER, 0)) == 1; }
            }
            public bool IsExpired
            {
                // Same rule as IsRegistered, applied to the expiry flag.
                get { return Convert.ToInt32(GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_EXPIRED, 0)) == 1; }
            }
            public int TrialCleanItemCount
            {
                // 0 when the value is missing; read fresh on each access.
                get { return Convert.ToInt32(GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_MAXFIXLIMIT, 0)); }
            }
            public int DaysLeft
            {
                // Unlike its neighbours, the value name here is a literal rather than a
                // cRegistrySettings constant.
                get { return Convert.ToInt32(GetCommonAppDataRegistryValue("DaysLeft", 0)); }
            }
        }

        public class cUpgradeInfo
        {
            public string ListingName { get; set; }
        }

        public static class cDatabaseVersions
        {
            public const int YARA = 0;
        }
        #endregion

        #region Run-time state
        /// <summary>
        /// Zero until loading code sets it, so GetDatabaseVersion gives "0" before then.
        /// DATABASE_DATE starts empty rather than null.
        /// </summary>
        public static uint DATABASE_VERSION;
        public static string DATABASE_DATE = string.Empty;
        public static int DATABASE_YARA_VERSION;
        public static cEnums.eLoadConfiguration LOAD_CONFIGURATION = cEnums.eLoadConfiguration.BEST_SYSTEM_PERFORMANCE;
        public static uint MainWindowHandle;

        /// <summary>
        /// Plain static flags, all false at start. isAppBusy combines the first two.
        /// </summary>
        public static bool b_SCAN_STARTED;
        public static bool b_UPDATER_RUNNING;
        public static bool b_CONTROLS_DISABLED;
        public static bool b_AFTER_INSTALL_PAGE;
        public static bool ALLOW_APPLICATION_TO_CLOSE;
        public static bool m_bSilentApp;
        public static bool m_bSilentPowerBundle;
        public static bool m_bRunningForPowerBundle;
        public static bool m_AskMessageForOpenURLUpdate;
        public static bool m_IsMessageDisplayed;
        public static bool bPromptNoramlReboot;
        public static bool bPromptLogOff;
        public static bool bRebootRequired;
        public static bool StrictScanPolicy;
        public static bool bShutdownAfterScan;
        public static bool tuMQFm2JDV;
        public static bool bCleanOptionalItems;
        public static bool bIsSubmitSnapShotCompleted;
        public static bool bIsBHOSnapShotCompleted;
        public static bool bIsSetUpInstalled;
        public static bool bIsYARADLLLoaded;
        public static bool bIsAggressiveModeOn;
        /// <summary>
        /// Worked out once, when the class is first used. Any platform other than Win32NT counts as
        /// true. On NT the OS version is compared with 6.1.7601: 6.1.7600 gives false, and
        /// 6.1.7601.0 gives true because a defined revision 0 ranks above the unset revision of the
        /// constructed Version. 6.2.9200 gives true.
        /// </summary>
        public static bool bIsWindows7SP1OrAbove = Environment.OSVersion.Platform != PlatformID.Win32NT || Environment.OSVersion.Version >= new Version(6, 1, 7601);

        // The command-line arguments of this run; the other names read the same list.
        public static List<string> StartupArgs = new List<string>();
        /// <summary>
        /// All three return the StartupArgs instance itself, so a change made through any one name
        /// shows under the others and under StartupArgs.
        /// </summary>
        public static List<string> StartupArguments { get { return StartupArgs; } }
        public static List<string> ActiveArguments { get { return StartupArgs; } }
        public static List<string> m_sCompleteArguments { get { return StartupArgs; } }
        /// <summary>
        /// A separate list: changes to StartupArgs do not appear here.
        /// </summary>
        public static List<string> CMD_LINE_ARGS_LIST = new List<string>();
        public static List<string> Scanning_Drives = new List<string>();
        /// <summary>
        /// Shared mutable lists. List&lt;T&gt; does not guard concurrent writes, so threads that
        /// change these at the same time need their own lock.
        /// </summary>
        public static List<string> m_ThreatNames = new List<string>();
        public static List<string> g_arrLstFoldersOrDirsToBeExcluded = new List<string>();
        public static List<string> sLstYaraScanPaths = new List<string>();
        public static List<string> sLstYaraScanPaths_Recursive = new List<string>();
        public static Dictionary<string, string> dResStrings = new Dictionary<string, string>();
        public static Dictionary<string, KeyValuePair<string, string>> dCategoryStrings = new Dictionary<string, KeyValuePair<string, string>>();
        public static string PARTNER_CUSTOM_STRING = string.Empty;

        /// <summary>
        /// True while either a scan or the updater is flagged as running. It reads the two flags at
        /// call time and takes no lock.
        /// </summary>
        public static bool isAppBusy()
        {
            return b_SCAN_STARTED || b_UPDATER_RUNNING;
        }
        #endregion

        #region Switches
        /// <summary>
        /// const values are copied into calling code when it compiles, so a change here reaches
        /// another assembly only after that assembly is rebuilt.
        /// </summary>
        public const bool MAKE_SILENT = true;
        public const bool SYNC_ASOSP_WITH_ASP = false;
        public const bool POWER_BUNDLE_ENABLED = false;
        public const bool IS_RPC_ENABLED = false;
        public const bool SCAN_FOLDER_PATHS = true;
        public const bool AllowFileFix = true;
        public const bool FileHelperEnabled = false;
        /// <summary>
        /// A static field, not a const, so it can change at run time and each use reads the current
        /// value.
        /// </summary>
        public static bool LiveSupportEnabled = true;
        public static bool Y0I7lyxrCw;
        public const bool bShowStartupManagerSettings = true;
        public const bool bShowBrowserCleanerSettings = true;
        public const bool IsODP = false;
        public const bool UseQSLang = false;
        public const bool IsTppsInstalled = false;
        public const bool g_pbQuavotor = false;
        // Every web control of the program hides script errors; the other names set the same
        // property from the same switch.
        public const bool SuppressScriptErrors = true;
        /// <summary>
        /// Each alias takes the compile-time value of SuppressScriptErrors, which is true; changing
        /// that one constant changes all six.
        /// </summary>
        public const bool bDEBUGGING = SuppressScriptErrors;
        public const bool IsDev = SuppressScriptErrors;
        public const bool SUPPRESS_SCRIPT_ERRORS = SuppressScriptErrors;
        public const bool SUPRESS_WEBSCRIPT_ERRORS = SuppressScriptErrors;
        public const bool bScriptErrorsSuppressed = SuppressScriptErrors;
        public const bool ENABLE_SCRIPT_DEBUGGING = SuppressScriptErrors;
        #endregion

        #region Intervals and limits
        /// <summary>
        /// Timer intervals in milliseconds. 4*60*60*1000 = 14,400,000, which is four hours and well
        /// inside int's range of about 2.1 billion.
        /// </summary>
        public const int UPDATE_TIMER_INTERVAL = 4 * 60 * 60 * 1000;
        /// <summary>
        /// 86,400,000 ms, one day.
        /// </summary>
        public const int ACTIVATION_TIMER_INTERVAL = 24 * 60 * 60 * 1000;
        /// <summary>
        /// 5,000 ms, five seconds.
        /// </summary>
        public const int PBSILENT_TIMER_INTERVAL = 5 * 1000;
        /// <summary>
        /// 3,600,000 ms, one hour.
        /// </summary>
        public const int RESULT_TOASTER_INTERVAL = 60 * 60 * 1000;
        public const int FIRST_INSTALL_INTERVAL = 5 * 1000;
        public const int AUTOLAUNCH_BOOT_SLEEP = 60 * 1000;
        public const int TIME_INTERVAL_MAIN_RECHECK = 5 * 1000;
        /// <summary>
        /// In minutes, not milliseconds like the values above.
        /// </summary>
        public const int INI_CACHE_TIME_IN_MINUTES = 60;
        /// <summary>
        /// These three are counts of attempts, not times.
        /// </summary>
        public const int MAX_RECHECKUPDATE_COUNT = 3;
        public const int MAX_DOWNLOAD_RECOUNT = 3;
        public const int MAX_MAIN_DOWNLOAD_RECOUNT = 3;
        public const int MIN_COMPLETE_DATABASE_SEQ = 5;
        /// <summary>
        /// 60,000 ms, one minute.
        /// </summary>
        public const int WEB_SERVICE_TIMEOUT = 60 * 1000;
        public const ulong MIN_DISK_REQUIREMENT = 100;
        /// <summary>
        /// 50 * 1024 * 1024 = 52,428,800 bytes. It is computed in int and widened to long, and it
        /// fits.
        /// </summary>
        public const long nMaxFileSize = 50 * 1024 * 1024;
        public const int ERROR_REGISTERING_ENTRY = -1;
        #endregion

        #region Names of folders, files and text pieces
        // The program compares and stores many paths in lower case, so its own folder and file
        // names are lower case and such paths still exist on a case-sensitive file system.
        public const string ASO_APPDIRNAME = "aso";
        public const string DATABASE_DIR_APP_NAME = "advancedsystemprotector";
        public const string DATABASE_FOLDERNAME = "database";
        public const string UPDATE_FOLDERNAME = "updates";
        public const string LOG_FOLDERNAME = "logs";
        public const string TEMP_FOLDERNAME = "temp";
        public const string TEMP_EXT_DIRNAME = "advancedsystemprotectorext";
        public const string QUARANTINE_FOLDERNAME = "quarantine";
        /// <summary>
        /// Carries its leading dot, so it is appended directly to a bare file name.
        /// </summary>
        public const string QUARANTINE_FILE_EXT = ".qzip";
        public const string DATABASE_FILENAME = "Database.rar";
        public const string SCAN_SETTING_DB_NAME = "settings.db";
        public const string REGISTRY_PARTNER_STRING = "partner.txt";
        /// <summary>
        /// A regular expression, not a plain extension. It matches names ending in .zip or .rar,
        /// such as "a.zip", but not "a.zip.bak". Without RegexOptions.IgnoreCase, "A.ZIP" does not
        /// match.
        /// </summary>
        public const string COMPRESSED_FILE_EXT = @"\.(zip|rar)$";
        /// <summary>
        /// LOG_FILEEXTENSION has no dot, while LOG_FILE_EXTENTION below has one. LOGDATEFORMAT
        /// gives fifteen characters: eight date digits, an underscore and six time digits on a
        /// 24-hour clock.
        /// </summary>
        public const string LOG_FILENAME = "scanlog_";
        public const string LOG_FILEEXTENSION = "log";
        public const string LOGDATEFORMAT = "yyyyMMdd_HHmmss";
        /// <summary>
        /// The same text as LOG_FOLDERNAME, a relative folder name.
        /// </summary>
        public const string LOG_FILE_PATH = LOG_FOLDERNAME;
        public const string LOG_FILE_EXTENTION = ".xml";
        /// <summary>
        /// Names of environment variables: the Windows folder's variable and the home folder's
        /// variable on Unix-like systems.
        /// </summary>
        public const string WINDIR_KEY = "windir";
        public const string UNIX_KEY = "HOME";
        public const string STRING_BACKSLASH = @"\";
        public const string STRING_BRACESCLOSE = "]";
        public const string STRING_COOKIESEPERATOR = "[";
        public const string UNKNOWN_MALWARE_NAME = "Unknown Malware";
        public const string cGaldaDex = "Suspicious";
        public const string POWER_BUNDLE_EXE = "PowerBundle";
        public const string ADU_ALL_EXE_NAME = "DriverUpdater.exe";
        public const string RCP_ALL_EXE_NAME = "RegCleanPro.exe";
        public const string ASP_EXE_NAME = "AdvancedSystemProtector.exe";
        public const string ASP_REG_TARGET_KEYVAL_STR = @"AdvancedSystemProtector\AdvancedSystemProtector.exe";
        /// <summary>
        /// Fixed English texts, not taken from the language files.
        /// </summary>
        public const string MSG_Checking = "Checking for updates...";
        public const string MSG_Updated = "Your database is up to date.";
        public const string ENCRYPT_KEY = "aSp2Key8";
        public const string sYaraDecryptionKey = "aSpYaRaRuLeSkEy!";

        /// <summary>
        /// Both read the assembly description on every access; GetProductNameFromDesc supplies the
        /// fallback.
        /// </summary>
        public static string cTitle { get { return GetProductNameFromDesc(); } }
        public static string MessageBoxCaption { get { return GetProductNameFromDesc(); } }

        /// <summary>
        /// The path properties are computed on each read through oUtils, so the first one read also
        /// creates the shared CUtils.
        /// </summary>
        public static string DATABASE_PATH { get { return oUtils.GetDatabasePath(); } }
        /// <summary>
        /// A file named DATABASE_DIR_APP_NAME plus ".log" in the user's log folder. FILE_PATH_YARA
        /// sits in the same folder.
        /// </summary>
        public static string FILE_PATH { get { return Path.Combine(oUtils.getUserAppDataLogPath(), DATABASE_DIR_APP_NAME + ".log"); } }
        public static string FILE_PATH_YARA { get { return Path.Combine(oUtils.getUserAppDataLogPath(), "yara.log"); } }
        public static string CMD_FILE_PATH { get { return Path.Combine(oUtils.getAppDataApplicationPath(), "projectrunning.cmd"); } }
        /// <summary>
        /// sYaraRulesFilePath lives in the database folder, while YaraScanPaths lives in the common
        /// application data folder.
        /// </summary>
        public static string sYaraRulesFilePath { get { return Path.Combine(oUtils.GetDatabasePath(), "yararules.dat"); } }
        public static string YaraScanPaths { get { return Path.Combine(oUtils.getCommonAppDataApplicationPath(), "yarascanpaths.ini"); } }
        // The downloaded scan-path list is written where the scan reads it.
        public static string YaraFilePathServer_IniPath { get { return YaraScanPaths; } }
        /// <summary>
        /// The spyware database file name, as EnumUtils maps it for that database type.
        /// </summary>
        public static string DB_DATABASE_FILE_SPYWARE { get { return EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware); } }
        #endregion

        #region Registry
        /// <summary>
        /// Full hive names in lower case. An ordinal comparison matches them only against text that
        /// is already lowered.
        /// </summary>
        public const string MP_HKEY_CLASSES_ROOT = "hkey_classes_root";
        public const string MP_HKEY_CURRENT_USER = "hkey_current_user";
        public const string MP_HKEY_LOCAL_MACHINE = "hkey_local_machine";
        public const string MP_HKEY_CURRENT_CONFIG = "hkey_current_config";
        public const string MP_HKEY_USERS = "hkey_users";

        public const string HKCU_ASO_ROOTKEY = @"Software\ASO";
        /// <summary>
        /// The Status subkey of HKCU_ASO_ROOTKEY. Both keys are relative, so the caller chooses the
        /// hive.
        /// </summary>
        public const string HKCU_ASO_PATH = HKCU_ASO_ROOTKEY + @"\Status";
        public const string HKCR_ROOT_KEY_IEMONITOR_PATH = @"Software\Microsoft\Internet Explorer";
        public const string ASP_REGPATH = @"Software\AdvancedSystemProtector";
        /// <summary>
        /// The same path as ASP_REGPATH.
        /// </summary>
        public const string ASP_REG_TARGET_KEY = ASP_REGPATH;
        public const string ASP_REG_TARGET_KEYVAL_INSTALLDIR = "InstallDir";
        public const string ADU_ALL_REG_TARGET_KEY = @"Software\DriverUpdater";
        public const string ADU_ALL_REG_TARGET_KEYVAL1 = "InstallDir";
        public const string ADU_ALL_REG_TARGET_KEYVAL2 = "Version";
        public const string ADU_ALL_REG_TARGET_KEYVAL3 = "Registered";
        public const string RCP_ALL_REG_TARGET_KEY1 = @"Software\RegCleanPro";
        public const string RCP_ALL_REG_TARGET_KEY2 = "rcp";
        public const string RCP_ALL_REG_TARGET_KEYVAL1 = "InstallDir";
        public const string RCP_ALL_REG_TARGET_KEYVAL3 = "Status";
        public const string RCP_ALL_REG_TARGET_KEYVAL4 = "RegSuccess";
        /// <summary>
        /// The Run key whose values Windows starts at sign-in. It is relative, so it applies under
        /// whichever hive the caller opens.
        /// </summary>
        public const string PRODUCT_ASOSP_RUN_REG_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Relative to the classes root, this key holds shell verbs that apply to files of every
        /// type, which is where an Explorer menu entry for all files goes.
        /// </summary>
        public const string PRODUCT_ASOSP_LEGACY_REG_KEY = @"*\shell";
        /// <summary>
        /// Command-line switches. The first is upper case and the other two lower case, so a
        /// case-sensitive comparison must use them exactly as written.
        /// </summary>
        public const string PRODUCT_ASOSP_SILENT_SCAN = "-INIT";
        public const string PRODUCT_ASOSP_SILENT_QUARANTIEN = "-quarantine";
        public const string PRODUCT_ASOSP_SILENT_CLEAN = "-deepscan";
        public const string PRODUCT_COMMANDLINE_ARGS = "CommandLineArgs";
        /// <summary>
        /// Key suffixes that start with a backslash and are appended to a parent path; the first
        /// two are the same text.
        /// </summary>
        public const string PRODUCT_REG_KEY1 = @"\Language";
        public const string PRODUCT_REG_KEY2 = @"\Language";
        public const string PRODUCT_REG_KEY3 = @"\Settings";
        public const string PRODUCT_REG_KEY_NAME5 = "LangCode";
        public const string PRODUCT_REG_KEY_NAME6 = "LangID";
        public const string PARTNER_SETUP_IDENTITY_KEY_NAME = "PartnerString";
        public const string REG_APPUSERDATA_ARGS = "RestartArgs";
        public const string REG_APPUSERDATA_PB = "RestartPB";
        public const string REGVALUE_MYPCPROTECT_LOGYARARULESMATCHED = "LogYaraRulesMatched";
        // The ASO value names are the ones cRegistrySettings declares.
        public const string REGSTR_ASO_LAST_SCAN_RESULTS = cRegistrySettings.REGSTR_ASO_LAST_SCAN_RESULTS;
        public const string REGSTR_ASO_ICON_STATUS = cRegistrySettings.REGSTR_ASO_ICON_STATUS;
        public const string REGSTR_ASO_CUR_MSG = cRegistrySettings.REGSTR_ASO_CUR_MSG;
        public const string REGSTR_ASO_CUR_MSG_HOME = cRegistrySettings.REGSTR_ASO_CUR_MSG_HOME;
        public const string REGSTR_ASO_LASTSCANTIME = cRegistrySettings.REGSTR_ASO_LASTSCANTIME;
        public const string REGSTR_SP_DBVERSION = cRegistrySettings.REGSTR_SP_DBVERSION;
        /// <summary>
        /// Value names with no cRegistrySettings counterpart, declared here directly.
        /// </summary>
        public const string REGSTR_ASO_REGKEY = "RegKey";
        public const string REGSTR_ASO_REGKEY_ANYUSER = "RegKeyAnyUser";
        public const string REGSTR_ASO_INS_VER = "InsVer";
        public const string REGSTR_ASO_INS_DATE = "InsDate";
        public const string REGSTR_ASO_REGVERFOUND = "REGVERFOUND";

        /// <summary>
        /// The program's key without the hive and the version, e.g.
        /// "Software\Company\Product"; the user values live under HKCU and the common values
        /// under HKLM at this path.
        /// </summary>
        public static string VersionIndependentCommonRegKeyNoHive
        {
            // Rebuilt on every call from the WinForms Application.CompanyName and ProductName.
            get { return string.Format(@"Software\{0}\{1}", Application.CompanyName, Application.ProductName); }
        }

        public static object GetUserAppDataRegistryValue(string name, object defaultValue = null)
        {
            // Registry.GetValue takes a full key name such as HKEY_CURRENT_USER\Software\C\P. It
            // returns defaultValue when the value name is missing but null when the key itself is
            // missing. The ?? turns that null into defaultValue too, so callers see one answer for
            // both cases.
            return Registry.GetValue(Registry.CurrentUser.Name + @"\" + VersionIndependentCommonRegKeyNoHive, name, defaultValue) ?? defaultValue;
        }

        public static object GetCommonAppDataRegistryValue(string name, object defaultValue = null)
        {
            // The same lookup under HKEY_LOCAL_MACHINE. Every licence, build and tracking value
            // this class reads goes through it.
            return Registry.GetValue(Registry.LocalMachine.Name + @"\" + VersionIndependentCommonRegKeyNoHive, name, defaultValue) ?? defaultValue;
        }

        public static void SetUserAppDataRegistryValue(string name, object value, RegistryValueKind kind = RegistryValueKind.Unknown)
        {
            // Registry.SetValue creates the key when it is missing. With the default kind Unknown,
            // the value passes through RegistryValueOf unchanged and its .NET type picks the
            // registry type: a string becomes REG_SZ and an int becomes a DWORD.
            Registry.SetValue(Registry.CurrentUser.Name + @"\" + VersionIndependentCommonRegKeyNoHive, name, RegistryValueOf(value, kind), kind);
        }

        public static void SetCommonAppDataRegistryValue(string name, object value, RegistryValueKind kind)
        {
            // Writes under HKLM usually need administrator rights. Any exception from SetValue is
            // not caught here and reaches the caller.
            Registry.SetValue(Registry.LocalMachine.Name + @"\" + VersionIndependentCommonRegKeyNoHive, name, RegistryValueOf(value, kind), kind);
        }

        // Callers pass numbers and flags for string values and the reverse; the value is given
        // the type its kind stores.
        private static object RegistryValueOf(object value, RegistryValueKind kind)
        {
            // Worked cases: "1" with DWord becomes the int 1, and true with String becomes "True".
            // "abc" with DWord throws FormatException from Convert.ToInt32. Binary, MultiString
            // and Unknown return the value untouched.
            if (kind == RegistryValueKind.String || kind == RegistryValueKind.ExpandString)
                return Convert.ToString(value);
            if (kind == RegistryValueKind.DWord)
                return Convert.ToInt32(value);
            if (kind == RegistryValueKind.QWord)
                return Convert.ToInt64(value);
            return value;
        }

        /// <summary>
        /// Writes the restart flag (REG_APPUSERDATA_ARGS, set to 1 before a restart) and hands back
        /// the value written: bSet true writes "1", false clears it to "0".
        /// </summary>
        public static void RegWrite(bool bSet, ref string sValue)
        {
            // sValue is set before the write, so the caller holds the new text even if the
            // registry write throws. The string "1" or "0" is stored as DWORD 1 or 0 through
            // RegistryValueOf.
            sValue = bSet ? "1" : "0";
            SetUserAppDataRegistryValue(REG_APPUSERDATA_ARGS, sValue, RegistryValueKind.DWord);
        }
        #endregion

        #region Schedules
        public static string BUILDID
        {
            // Read from HKLM on each access. When the value or the key is missing, the fallback is
            // DATABASE_DIR_APP_NAME.
            get { return Convert.ToString(GetCommonAppDataRegistryValue(cRegistrySettings.BuildID, DATABASE_DIR_APP_NAME)); }
        }
        public const string ASP_STARTUP_SCHEDULE_NAME = "AdvancedSystemProtector_Startup";
        public const string ASO_STARTUP_SCHEDULE_NAME = "ASO_Startup";
        public const string ASO_SP_STARTUP_SCHEDULE_NAME = "ASO_SP_Startup";
        public const string MP_Depay_SCHEDULE_NAME = "AdvancedSystemProtector_DelayedStart";
        public const string MP_IPM_SCHEDULE_NAME = "AdvancedSystemProtector_IPMScheduler";
        /// <summary>
        /// BUILDID followed by "_IPMScheduler". With no build id stored, this is
        /// DATABASE_DIR_APP_NAME followed by "_IPMScheduler". It reads the registry on each access.
        /// </summary>
        public static string MP_IPM_SCHEDULE_NAME_NEW { get { return BUILDID + "_IPMScheduler"; } }

        public static string GetSchedulerName()
        {
            // The scan task bears the product's name: DisplayPresentSchedules finds it by that name.
            return GetProductNameFromDesc();
        }
        #endregion

        #region Program details
        public static string GetProductName()
        {
            // GetExecutingAssembly is the assembly that holds this class, which need not be the
            // started executable. The result is its simple name, without extension or version.
            return Assembly.GetExecutingAssembly().GetName().Name;
        }

        public static string GetProductNameFromDesc()
        {
            // Only a missing attribute falls back to GetProductName. A description that is present
            // but empty is returned as the empty string.
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), true);
            return attributes.Length > 0 ? ((AssemblyDescriptionAttribute)attributes[0]).Description : GetProductName();
        }

        public static string GetCompanyName()
        {
            return oUtils.GetCompanyName();
        }

        public static string GetApplicationVersion()
        {
            return oUtils.GetApplicationVersion();
        }

        public static string GetCopyrightDetails()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
            return attributes.Length > 0 ? ((AssemblyCopyrightAttribute)attributes[0]).Copyright : string.Empty;
        }

        public static string GetAppExePath()
        {
            // The full path of the executable that started the process, file name included. The
            // two methods below return the same.
            return Application.ExecutablePath;
        }
        public static string GetExecutablePath() { return GetAppExePath(); }
        public static string GetApplicationExecutable() { return GetAppExePath(); }

        public static string GetDatabaseVersion()
        {
            // The decimal text of DATABASE_VERSION, which is "0" until a database version is set.
            return DATABASE_VERSION.ToString();
        }
        public static uint GetVirusDBVersion()
        {
            return DATABASE_VERSION;
        }
        /// <summary>
        /// Returns the YARA version field, while GetVirusDBVersion above returns the main version
        /// as a number.
        /// </summary>
        public static int GetMalDocDBVersion()
        {
            return DATABASE_YARA_VERSION;
        }

        public static string GetLangValue(string sKey)
        {
            return cResourceManager.LoadString(sKey);
        }

        /// <summary>
        /// A value of the current language file, HTML-encoded for the page that shows it.
        /// </summary>
        public static string HttpEncode(string sSection, string sKey)
        {
            // Reads the key from the ini file named by the current language settings, in the
            // program's start-up folder. It then HTML-encodes the text, so "A & B" becomes "A
            // &amp; B". The encoding is HTML, not URL.
            return WebUtility.HtmlEncode(cWin32APIs.IniReadValue(sSection, sKey, Path.Combine(Application.StartupPath, oScanSettings.CurrentLangSettings.IniName)));
        }

        public static List<string> GetStopArguments()
        {
            // A new list on each call, so a caller can change it without affecting others. Both
            // the dash and slash forms are included.
            return new List<string> { "-stop", "/stop" };
        }

        public static List<string> GetSystemDrives()
        {
            // Always one entry: the root of the system folder, so C:\Windows\system32 gives C:\.
            // When the system folder has an empty path, the entry is the directory separator
            // alone, such as "/".
            string sSystem = Environment.GetFolderPath(Environment.SpecialFolder.System);
            return new List<string> { string.IsNullOrEmpty(sSystem) ? Path.DirectorySeparatorChar.ToString() : Path.GetPathRoot(sSystem) };
        }
        #endregion

        #region Web pages
        // The base address of the program's pages; app.config points it at this machine.
        private static string WEB_URL
        {
            // Taken from the app-settings snapshot made at class load, so later changes to the
            // configuration are not seen. A missing key gives the local address.
            get { return AppSettings["WEB_URL"] ?? "http://localhost/"; }
        }
        /// <summary>
        /// Tracking values read from HKLM on each access, empty when missing. GetUrl escapes each
        /// one before adding it.
        /// </summary>
        public static string UTM_SOURCE { get { return Convert.ToString(GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_APP_UTM_SRC, string.Empty)); } }
        public static string UTM_CAMPAIGN { get { return Convert.ToString(GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_APP_UTM_CAMPAIGN, string.Empty)); } }
        public static string UTM_MEDIUM { get { return Convert.ToString(GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_APP_UTM_MEDIUM, string.Empty)); } }
        public static string UTM_AFFILIATE { get { return Convert.ToString(GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_APP_UTM_AFFILIATEID, string.Empty)); } }
        public static string X_AT { get { return Convert.ToString(GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_APP_X_AT, string.Empty)); } }

        public const string AFTER_INSTALL_URL = "afterinstall";
        public static string RCP_PB_BUYNOW_URL { get { return GetUrl("buynow/rcp", true); } }
        public static string ADU_PB_BUYNOW_URL { get { return GetUrl("buynow/adu", true); } }

        /// <summary>
        /// The address of a page of the program's site, e.g. GetUrl("buynow", true) gives
        /// "http://localhost/buynow?utm_source=..&amp;utm_campaign=..". With bAddParams the
        /// install's tracking values and the product version are added.
        /// </summary>
        public static string GetUrl(string sPage, bool bAddParams)
        {
            string sUrl = new Uri(new Uri(WEB_URL), sPage).ToString();
            // The separator is "?" unless the page already carries a query, in which case it is
            // "&". EscapeDataString turns a space into %20 and & into %26, so no tracking value
            // can split the query.
            if (bAddParams)
                sUrl += string.Format("{0}utm_source={1}&utm_campaign={2}&utm_medium={3}&affiliateid={4}&x-at={5}&version={6}", sUrl.Contains("?") ? "&" : "?",
                    Uri.EscapeDataString(UTM_SOURCE), Uri.EscapeDataString(UTM_CAMPAIGN), Uri.EscapeDataString(UTM_MEDIUM), Uri.EscapeDataString(UTM_AFFILIATE), Uri.EscapeDataString(X_AT), Uri.EscapeDataString(GetApplicationVersion()));
            return sUrl;
        }
        public static string GetWebHelpUrl(string sPage, bool bAddParams) { return GetUrl(sPage, bAddParams); }

        /// <summary>
        /// A page in the folder of the current language, e.g. "en/kb".
        /// </summary>
        public static string GetLanguageSpecUUrl(string sPage, bool bAddParams)
        {
            return GetUrl(oScanSettings.LanguageCode + "/" + sPage, bAddParams);
        }
        public static string getLocalizedKBPath(string sPage, bool bAddParams) { return GetLanguageSpecUUrl(sPage, bAddParams); }

        /// <summary>
        /// These return bare page names, not full addresses.
        /// </summary>
        public static string GetHelpTopic() { return "help"; }
        public static string getKBPath() { return "kb"; }
        public static string GetWhatsThisURL() { return "whatsthis"; }
        // The script of the main page that reloads its update links.
        public static string GetHomeUpdateLink() { return "UpdateAllStatus"; }

        /// <summary>
        /// Each method hands an address with the tracking parameters to Process.Start, with no
        /// error handling. A failure to open the address throws to the caller.
        /// </summary>
        public static void BuyNow() { Process.Start(GetUrl("buynow", true)); }
        public static void RebateLink() { Process.Start(GetUrl("rebate", true)); }
        public static void PowerBundleBuyNow() { Process.Start(GetUrl("buynow/pb", true)); }
        public static void PowerBundleRCPBuyNow() { Process.Start(RCP_PB_BUYNOW_URL); }
        public static void PowerBundleRCPRenewNow() { Process.Start(GetUrl("renewnow/rcp", true)); }
        public static void PowerBundleADUBuyNow() { Process.Start(ADU_PB_BUYNOW_URL); }
        public static void PowerBundleADURenewNow() { Process.Start(GetUrl("renewnow/adu", true)); }
        public static void PowerBundleASPBuyNow() { Process.Start(GetUrl("buynow/asp", true)); }
        public static void PowerBundleASPRenewNow() { Process.Start(GetUrl("renewnow/asp", true)); }
        #endregion

        #region Report element names
        // Element names of the XML scan report; each is also the key of its caption.
        public const string cLProductTypeDesc = "ProductType";
        public const string cLProductVersionDesc = "ProductVersion";
        public const string cLProductDescriptionDesc = "ProductDescription";
        public const string cLDatabaseVersionDesc = "DatabaseVersion";
        public const string cLLastScanDateDesc = "LastScanDate";
        public const string cLRegisteredtoDesc = "RegisteredTo";
        public const string cLKeyNoDesc = "KeyNo";
        public const string cLCompanyDesc = "Company";
        public const string cLEmailUsDesc = "EmailUs";
        public const string cLSetUpDateDesc = "SetUpDate";
        public const string cLRegisteredLicencesDesc = "RegisteredLicences";
        public const string cLRegisteredMonthsDesc = "RegisteredMonths";
        public const string cLLicencesUsedDesc = "LicencesUsed";
        public const string cLActiveFromDesc = "ActiveFrom";
        public const string cLActiveToDesc = "ActiveTo";
        public const string cLEmailAddressDesc = "EmailAddress";
        public const string cLVistLinkDesc = "VisitLink";
        #endregion

        #region Settings database
        /// <summary>
        /// SQLite matches table names without regard to case, so these capitalised names and the
        /// queries below reach the lower-case tables created beneath.
        /// </summary>
        public const string DB_TABLE_LOGDETAILS = "HistoryDetails";
        public const string DB_TABLE_CUSTOM_SETTINGS = "CustomScan";
        public const string DB_TABLE_CS_ITEMS = "CustomScanItems";
        public const string DB_TABLE_INTERNETSETTINGS = "InternetSettings";
        public const string DB_TABLE_GENERAL_SETTINGS = "GeneralSettings";
        public const string DB_TABLE_SHIELD_SETTINGS = "ShieldSettings";
        public const string DB_TABLE_SHIELD_EVENTS = "ShieldEvents";

        // The tables are made with lower-case names, the form doesTableExist looks them up in.
        public const string DB_SQL_CREATE_LOGDETAILS = "CREATE TABLE IF NOT EXISTS historydetails (ScanID INTEGER PRIMARY KEY AUTOINCREMENT, LastScanDate TEXT, NumProblem INTEGER, NumItemsFixed INTEGER, LogFilePath TEXT, DBVersion INTEGER, TheatLevel INTEGER, ObjectsScanned INTEGER, ElapsedTime TEXT)";
        public const string DB_SQL_CREATE_CUSTOM_SETTINGS = "CREATE TABLE IF NOT EXISTS customscan (ScanID INTEGER PRIMARY KEY AUTOINCREMENT, ScanType INTEGER, ScanFileSystem INTEGER, ScanRegistry INTEGER, ScanCookies INTEGER, ScanMemory INTEGER, ScanWindowsSettings INTEGER)";
        public const string DB_SQL_CREATE_CS_ITEMS = "CREATE TABLE IF NOT EXISTS customscanitems (ScanPath TEXT, ScanType INTEGER)";
        public const string DB_SQL_CREATE_INTERNETSETTINGS = "CREATE TABLE IF NOT EXISTS internetsettings (settingID INTEGER PRIMARY KEY AUTOINCREMENT, UseProxy INTEGER, AutoDetectSettings INTEGER, IPAddress TEXT, Port TEXT, UseAuthentication INTEGER, UserName TEXT, Password TEXT)";
        // The default language id goes between these two parts.
        public const string DB_SQL_CREATE_GENERAL_SETTINGS = "CREATE TABLE IF NOT EXISTS generalsettings (AutoScan INTEGER, AutoUpdate INTEGER, AutoLaunch INTEGER, ScanCompressedFile INTEGER, ExitOnClose INTEGER, Language INTEGER DEFAULT ";
        public const string DB_SQL_CREATE_GENERAL_SETTINGS_END = ", AutoSendLogs INTEGER, ProductMessages INTEGER)";
        /// <summary>
        /// SQLite rejects ADD COLUMN for a column that already exists, so this must run only on a
        /// table that lacks ProductMessages.
        /// </summary>
        public const string DB_SQL_ADD_PRODUCT_MESSAGES = "ALTER TABLE GeneralSettings ADD COLUMN ProductMessages INTEGER";
        public const string DB_SQL_CREATE_SHIELD_SETTINGS = "CREATE TABLE IF NOT EXISTS shieldsettings (RTPType INTEGER, ShieldType TEXT, Status INTEGER)";
        public const string DB_SQL_CREATE_SHIELD_EVENTS = "CREATE TABLE IF NOT EXISTS shieldevents (id INTEGER PRIMARY KEY AUTOINCREMENT, ShieldType INTEGER, Allowed INTEGER, Path TEXT)";
        /// <summary>
        /// The same columns as shieldevents, in a separate table.
        /// </summary>
        public const string DB_SQL_CREATE_RTP_EVENTS = "CREATE TABLE IF NOT EXISTS rtpevents (id INTEGER PRIMARY KEY AUTOINCREMENT, ShieldType INTEGER, Allowed INTEGER, Path TEXT)";

        // The language code used when none is stored.
        public const string DB_SQL_DEFAULT = "en";
        /// <summary>
        /// {0} sits inside single quotes, so any quote in the path must be doubled before
        /// formatting for the statement to parse.
        /// </summary>
        public const string DB_SQL_CHECK_LOGPATH_EXIST = "SELECT ScanID FROM HistoryDetails WHERE LogFilePath = '{0}'";
        /// <summary>
        /// Placeholders are numbered out of order: {2} is the ScanID in the WHERE clause and {3} to
        /// {7} follow. Arguments are therefore passed as count, date, id, fixed count, database
        /// version, threat level, objects scanned and elapsed time.
        /// </summary>
        public const string DB_SQL_CHECK_LOG_UPDATE = "UPDATE HistoryDetails SET NumProblem = {0}, LastScanDate = '{1}', NumItemsFixed = {3}, DBVersion = {4}, TheatLevel = {5}, ObjectsScanned = {6}, ElapsedTime = '{7}' WHERE ScanID = {2}";
        // Appended to "Select ROWID, * from HistoryDetails ": the newest entry.
        public const string DB_SQL_LOGDETAILS = "ORDER BY ScanID DESC LIMIT 1";
        // Every entry, newest first, under the column names of the log list.
        public const string DB_SQL_ALL_LOGDETAILS = "SELECT *, LogFilePath AS LOGPATH, LastScanDate AS DATE, NumProblem AS TOTAL_FOUND, NumItemsFixed AS TOTAL_CLEANED, DBVersion AS DBVERSION FROM HistoryDetails ORDER BY ScanID DESC";
        /// <summary>
        /// Completed with a count and then DB_SQL_LOG_DET_SELECT_LOG. A count of 5 selects the five
        /// lowest ScanIDs, which are the oldest entries because AUTOINCREMENT only counts up.
        /// </summary>
        public const string DB_SQL_LOG_DET_SELECT_LOGS = "SELECT ScanID, LogFilePath FROM HistoryDetails WHERE ScanID IN (SELECT ScanID FROM HistoryDetails ORDER BY ScanID LIMIT ";
        public const string DB_SQL_LOG_DET_SELECT_LOG = ")";
        /// <summary>
        /// Needs a comma-separated id list and a closing parenthesis after it.
        /// </summary>
        public const string DB_SQL_LOG_DET_DELETELOG_SELECT = "DELETE FROM HistoryDetails WHERE ScanID IN (";
        public const string DB_SQL_LOGPATH_DEL_CONDITION = "DELETE FROM HistoryDetails WHERE LogFilePath = '{0}'";
        /// <summary>
        /// SUM returns NULL, not 0, when there are no rows, so the reader must handle a null
        /// result.
        /// </summary>
        public const string DB_SQL_GET_CLEAN_ITEMS_COUNT = "SELECT SUM(NumItemsFixed) FROM HistoryDetails";
        public const string DB_SQL_CUSTOM_SCAN_SETTINGS = "SELECT * FROM CustomScan ORDER BY ScanID DESC LIMIT 1";
        // The custom and the deep scan share one path list (the settings page has one list box);
        // a row's ScanType holds its check state. The scan type id (2 or 3) appended to the select
        // therefore keeps every row. Columns 1 and 2 are read by position: path, then state.
        public const string DB_SQL_CUSTOM_SCAN_ITEMS_FOR_SCANTYPE = "SELECT ROWID, ScanPath, ScanType FROM CustomScanItems WHERE 0 < ";
        public const string DB_SQL_CUSTOM_SCAN_ITEMS_DELETE = "DELETE FROM CustomScanItems";
        public const string DB_SQL_DEEP_ITEMS_DELETE = DB_SQL_CUSTOM_SCAN_ITEMS_DELETE;
        /// <summary>
        /// The first row by ROWID.
        /// </summary>
        public const string DB_SQL_GENERAL_SETTINGS = "SELECT * FROM GeneralSettings ORDER BY ROWID LIMIT 1";
        /// <summary>
        /// An UPDATE despite its name. It changes only the row whose ROWID is {8}, so if no such
        /// row exists nothing is saved.
        /// </summary>
        public const string DB_SQL_GENERAL_SETT_INSERT = "UPDATE GeneralSettings SET AutoScan = {0}, AutoUpdate = {1}, AutoLaunch = {2}, ScanCompressedFile = {3}, ExitOnClose = {4}, Language = {5}, AutoSendLogs = {6}, ProductMessages = {7} WHERE ROWID = {8}";
        public const string DB_SQL_UPDATE_SETT_INSERT = "UPDATE GeneralSettings SET AutoUpdate = {0} WHERE ROWID = {1}";
        public const string DB_SQL_INTERNETSETTINGS_SELECT = "SELECT * FROM InternetSettings ORDER BY settingID LIMIT 1";
        /// <summary>
        /// {2}, {5} and {6} are quoted text. {3}, the port, goes in unquoted, so it must be a
        /// number or the statement fails.
        /// </summary>
        public const string DB_SQL_INTERNETSETTINGS_UPDATE = "UPDATE InternetSettings SET UseProxy = {0}, AutoDetectSettings = {1}, IPAddress = '{2}', Port = {3}, UseAuthentication = {4}, UserName = '{5}', Password = '{6}' WHERE ROWID = {7}";
        public const string DB_SQL_SHIELD_SETTINGS_SELECT = "SELECT * FROM ShieldSettings";
        /// <summary>
        /// Sets the status of the row whose ROWID is {1}.
        /// </summary>
        public const string DB_SQL_SHIELD_SETTINGS_UPDATE = "UPDATE ShieldSettings SET Status = {0} WHERE ROWID = {1}";
        public const string DB_SQL_SHIELDEVENTS_SELECT = "SELECT * FROM ShieldEvents";
        /// <summary>
        /// {0} is quoted text and {1} is a number.
        /// </summary>
        public const string DB_SQL_SHILDEVENT_DELETE = "DELETE FROM ShieldEvents WHERE Path = '{0}' AND ShieldType = {1}";
        /// <summary>
        /// Ends inside a quoted literal. The caller adds the path, the closing quote and any
        /// further condition.
        /// </summary>
        public const string DB_SQL_LOG_DET_SELECT_LOG_TYPE_CONDITION = "SELECT * FROM ShieldEvents WHERE Path = '";

        /// <summary>
        /// Messages of the settings class's log; {0} is the object, {1} the error.
        /// </summary>
        public static class EXE_MSGS
        {
            /// <summary>
            /// Each message is used with string.Format, and the arguments must cover every
            /// placeholder. EXC_MSG_SHOW_DELETE_LOGITEM needs three, and EXC_MSG_SAVE_LOG_DEL_LOG
            /// needs none.
            /// </summary>
            public const string EXC_MSG_SAVE_LOG_DET = "{0}: SaveLastScanLogDetails failed: {1}";
            public const string EXC_MSG_SAVE_LOG_DEL_LOG = "<<DELETE OLD SCAN LOGS>>";
            public const string EXC_MSG_SAVE_LOG_DEL_LOG_EXC = "{0}: DeleteScanLogs failed: {1}";
            public const string EXC_MSG_SHOW_LASTLOG_CLEAN_ARM = "{0}: no cleaned-item count";
            public const string EXC_MSG_SHOW_LASTLOG_CLEAN_ARM_TITLE = "{0}: GetTotalCleanItemsCountARM failed: {1}";
            public const string EXC_MSG_SHOW_LASTLOG_CLEAN_EXC = "{0}: GetTotalCleanItemsCount failed: {1}";
            public const string EXC_MSG_SHOWSCANLOG_DET = "{0}: ShowScanLogDetails failed: {1}";
            public const string EXC_MSG_SHOW_LASTLOG_DET = "{0}: ShowAllLogDetails failed: {1}";
            public const string EXC_MSG_SHOW_DELETE_LOGITEM = "{0}: DeleteLog failed: {1} ({2})";
            public const string EXC_MSG_SHOW_GET_CUSTSETTINGS = "{0}: reading the custom scan settings failed: {1}";
            public const string EXC_MSG_SHOW_GET_GENSETTINGS = "{0}: reading the general settings failed: {1}";
            public const string EXC_MSG_SHOW_SET_GENSETTINGS = "{0}: saving the general settings failed: {1}";
            public const string EXC_MSG_SHOW_WIND_CONT_SET = "{0}: adding the Explorer menu entry failed: {1}";
            public const string EXC_MSG_SHOW_WIND_CONT_DEL = "{0}: removing the Explorer menu entry failed: {1}";
            public const string EXC_MSG_SCHE_TASK_TEST = "{0}: the task scheduler check failed: {1}";
            public const string EXC_MSG_INSTALL_STARTUP_CHECK = "{0}: the start-up entry check failed: {1}";
            public const string EXC_MSG_INSTALL_STARTUP_DEL = "{0}: removing the start-up entry failed: {1}";
            public const string EXC_MSG_INSTALL_STARTUP_SETTINGS = "{0}: adding the start-up entry failed: {1}";
            public const string EXC_MSG_LANGUAGE_SET = "{0}: setting the language failed: {1}";
            public const string EXC_MSG_LANGUAGE_SET_REG = "{0}: writing the language to the registry failed: {1}";
            public const string EXC_MSG_INTERNETSETTINGS_GET = "{0}: reading the proxy settings failed: {1}";
            public const string EXC_MSG_INTERNETSETTINGS_SAVE = "{0}: saving the proxy settings failed: {1}";
            public const string EXC_MSG_LOAD_PROXYSETTINGS = "{0}: LoadProxySettings failed: {1}";
            public const string EXC_MSG_GET_SHIELDSETTINGS = "{0}: reading the shield settings failed: {1}";
            public const string EXC_MSG_SET_SHIELDSETTINGS = "{0}: saving the shield settings failed: {1}";
            public const string EXC_MSG_GET_SHIELDEVENTS = "{0}: reading the shield events failed: {1}";
            public const string EXC_MSG_LOAD_SHIELDEVENTLIST = "{0}: LoadShieldEventList failed: {1}";
            public const string EXC_MSG_ADD_SHIELDEVENT = "{0}: AddShieldEvent failed: {1}";
            public const string EXC_MSG_DELETE_SHIELDEVENT = "{0}: deleting a shield event failed: {1}";
        }
        #endregion

        #region Quarantine database
        // QUARANTINE_MASTER (l_id, l_spyname, l_qdate, l_itemcount) holds one row per threat;
        // QUARANTINE holds one row per quarantined item, l_spyparentid pointing at its threat.
        public const string QUARANTINE_MASTER_CREATE = "CREATE TABLE IF NOT EXISTS QUARANTINE_MASTER (l_id INTEGER PRIMARY KEY AUTOINCREMENT, l_spyname TEXT, l_qdate TEXT, l_itemcount INTEGER)";
        /// <summary>
        /// l_spyqid numbers the items, and l_spyparentid holds the QUARANTINE_MASTER l_id of the
        /// item's threat.
        /// </summary>
        public const string QUARANTINE_CREATE = "CREATE TABLE IF NOT EXISTS QUARANTINE (l_spyqid INTEGER PRIMARY KEY AUTOINCREMENT, l_spyparentid INTEGER, l_quarantinepath TEXT, l_qitemlocation TEXT, l_valuename TEXT, l_quantinetype TEXT, l_valuedata TEXT)";
        public const string QUARANTINE = "SELECT * FROM QUARANTINE";
        /// <summary>
        /// QUARANTINE has no trailing space, so the caller must put one before
        /// QUARANTINE_PARENTID_WHERE. QUARANTINE + " " + that text + 4 gives the items of threat 4.
        /// </summary>
        public const string QUARANTINE_PARENTID = "l_spyparentid";
        public const string QUARANTINE_PARENTID_WHERE = "WHERE l_spyparentid = ";
        public const string QUARANTINE_MASTER_SELECT_ALL = "SELECT l_id, l_spyname FROM QUARANTINE_MASTER";
        /// <summary>
        /// The caller closes the name's quote and supplies the date and item count, ending with
        /// ")". The last_insert_rowid query below then yields the new l_id.
        /// </summary>
        public const string QUARANTINE_MASTER_INSERT = "INSERT INTO QUARANTINE_MASTER (l_spyname, l_qdate, l_itemcount) VALUES ('";
        // The id of the row just inserted on this connection (max(l_id) could be another program's row).
        public const string QUARANTINE_MASTER_SELECT = "SELECT last_insert_rowid();";
        /// <summary>
        /// Joined as UPDATE1 + n + UPDATE2 + id. With n = 3 and id = 7 this gives "... SET
        /// l_itemcount = l_itemcount + 3 WHERE l_id = 7". A negative n lowers the count.
        /// </summary>
        public const string QUARANTINE_MASTER_UPDATE1 = "UPDATE QUARANTINE_MASTER SET l_itemcount = l_itemcount + ";
        public const string QUARANTINE_MASTER_UPDATE2 = " WHERE l_id = ";
        public const string QUARANTINE_MASTER_DELETE = "DELETE FROM QUARANTINE_MASTER WHERE l_id = ";
        public const string QUARANTINE_DELETE_BY_QID = "DELETE FROM QUARANTINE WHERE l_spyqid = ";
        /// <summary>
        /// l_valuename is TEXT, so the appended value must carry its own quotes.
        /// </summary>
        public const string QUARANTINE_DELETE_BY_VALUENAME = "DELETE FROM QUARANTINE WHERE l_valuename = ";
        // Drops the threats no item points at; the condition the caller appends is a comment.
        public const string QUARANTINE_DELETE = "DELETE FROM QUARANTINE_MASTER WHERE l_id NOT IN (SELECT l_spyparentid FROM QUARANTINE) --";
        // Followed by " AND l_spyname = '...'" conditions.
        public const string QUARANTINE_TABLE_SELECT_FILENAMES = "SELECT Q.*, M.l_spyname FROM QUARANTINE Q INNER JOIN QUARANTINE_MASTER M ON Q.l_spyparentid = M.l_id WHERE 1 = 1";
        // Followed by the stored type to list and "';".
        public const string QUARANTINE_TABLE_SELECT_TYPE = "SELECT Q.*, M.l_spyname FROM QUARANTINE Q INNER JOIN QUARANTINE_MASTER M ON Q.l_spyparentid = M.l_id WHERE Q.l_quantinetype = '";
        // Followed by the stored type to leave out and "';".
        public const string QUARANTINE_TABLE = "SELECT Q.*, M.l_spyname FROM QUARANTINE Q INNER JOIN QUARANTINE_MASTER M ON Q.l_spyparentid = M.l_id WHERE Q.l_quantinetype <> '";
        // Columns in the order of the quarantine list: name, item count, date.
        public const string QUARANTINE_GROUP = "SELECT M.l_spyname, COUNT(Q.l_spyqid) AS l_count, M.l_qdate FROM QUARANTINE_MASTER M INNER JOIN QUARANTINE Q ON Q.l_spyparentid = M.l_id GROUP BY M.l_id, M.l_spyname, M.l_qdate";
        #endregion

        #region Update database
        public const string DB_VERSION_TABLE_NAME = "DBVERSION";
        public const string DB_VERSION_COLUMN_VERSION_ID = "VERSION_ID";
        public const string DB_VERSION_COLUMN_DATE = "VERSION_DATE";
        /// <summary>
        /// Followed by a numeric version id.
        /// </summary>
        public const string DB_VERSION_SELECT_QUERY = "SELECT * FROM DBVERSION WHERE VERSION_ID = ";
        /// <summary>
        /// Followed by a table name. DB_COOKIE_COLUMN_SELECT_QUERY supplies only the closing
        /// semicolon.
        /// </summary>
        public const string DB_SELECT_QUERY = "SELECT * FROM ";
        public const string DB_COOKIE_COLUMN_SELECT_QUERY = ";";
        public const string DB_DELETE_DATABASES_UPDATE_SELECT_QUERY = "SELECT TABLENAME, KEYVALUE FROM DELETEDETAILS";
        /// <summary>
        /// Joined as PART1 + table + PART2 + key + PART3: table T and key k give "DELETE FROM T
        /// WHERE key = 'k'".
        /// </summary>
        public const string DB_UPDATE_DATABASES_DELETE_DATA_PART1 = "DELETE FROM ";
        public const string DB_UPDATE_DATABASES_DELETE_DATA_PART2 = " WHERE key = '";
        public const string DB_UPDATE_DATABASES_DELETE_DATA_PART3 = "'";
        #endregion
    }
}
