using System;
using System.ComponentModel;

namespace ScanEngine.Core
{
    /// <summary>
    /// The enumerations the engine and the UI share. Where a member's general value or description
    /// is not its name, an attribute gives it; EnumUtils reads them.
    /// </summary>
    public class cEnums
    {
        public enum APPLICATION_COMMAND_LINE_PARM
        {
            SHOWAPPNOTIFICATION
        }

        // Values of the user32 AnimateWindow flags.
        [Flags]
        public enum AnimateWindowFlags
        {
            AW_HOR_POSITIVE = 0x00000001,
            AW_VER_NEGATIVE = 0x00000008,
            AW_ACTIVATE = 0x00020000,
            AW_SLIDE = 0x00040000
        }

        // Shell folder ids; each value equals the matching Environment.SpecialFolder value.
        public enum CSIDL
        {
            CSIDL_FAVORITES = 0x0006,
            CSIDL_STARTUP = 0x0007,
            CSIDL_STARTMENU = 0x000b,
            CSIDL_DESKTOPDIRECTORY = 0x0010,
            CSIDL_NETHOOD = 0x0013,
            CSIDL_COMMON_STARTMENU = 0x0016,
            CSIDL_COMMON_STARTUP = 0x0018,
            CSIDL_COMMON_DESKTOPDIRECTORY = 0x0019,
            CSIDL_APPDATA = 0x001a,
            CSIDL_COMMON_FAVORITES = 0x001f,
            CSIDL_COOKIES = 0x0021,
            CSIDL_WINDOWS = 0x0024,
            CSIDL_SYSTEM = 0x0025,
            CSIDL_PROGRAM_FILES = 0x0026,
            CSIDL_PROFILE = 0x0028,
            CSIDL_SYSTEMX86 = 0x0029,
            CSIDL_PROGRAM_FILESX86 = 0x002a,
            CSIDL_PROGRAM_FILES_COMMON = 0x002b
        }

        /// <summary>
        /// Language ids (Windows LCIDs). They are int constants because cLanguageSettings.LangIdentifier
        /// and cScanSettings.LanguagePref hold them as int.
        /// </summary>
        public static class LanguageIdentifier
        {
            public const int Lang_Chinese__Taiwan_ = 1028;
            public const int Lang_Danish = 1030;
            public const int Lang_German__Standard_ = 1031;
            public const int Lang_English = 1033;
            public const int Lang_Finnish = 1035;
            public const int Lang_French__Standard_ = 1036;
            public const int Lang_Italian__Standard_ = 1040;
            public const int Lang_Japanese = 1041;
            public const int Lang_Dutch__Standard_ = 1043;
            public const int Lang_Portuguese__Brazil_ = 1046;
            public const int Lang_Russian = 1049;
            public const int Lang_Swedish = 1053;
            public const int Lang_Norwegian__Nynorsk_ = 2068;
            public const int Lang_Spanish__Spain_ = 3082;
        }

        public enum PBInstalledState
        {
            NotInstalled,
            Installed,
            Registered,
            UnRegistered,
            Expired
        }

        public enum Platform
        {
            X86,
            X64
        }

        public enum SCHEDULE_OPTIONS
        {
            SCHEDULE_NEVER,
            SCHEDULE_RUNONCE,
            SCHEDULE_DAILY,
            SCHEDULE_WEEKLY,
            SCHEDULE_CUSTOM
        }

        public enum eActionToPerform
        {
            DeleteValue,
            AddValue,
            ChangeValue
        }

        public enum eActionType
        {
            NoActionTaken,
            Quarantine,
            Quarantine_Failed,
            Ignored,
            Skipped
        }

        public enum eCheckForUpdateType
        {
            Check_All_Servers,
            Check_Primary_Server,
            Check_Alternate_Server_1,
            Check_Alternate_Server_2
        }

        public enum eCurrentAction
        {
            Scan_In_Progress,
            Scan_Finished,
            Quarantine_In_Progress,
            Delete_In_Progress
        }

        public enum eCurrentStatus
        {
            NotScannedYet,
            InfectionFound,
            InfectionCleaned
        }

        /// <summary>
        /// Signature and safe-list kinds. The name is the table name in the signature database
        /// (one file holds every table, EnumUtils.DBFileNameValueOf) and the stem of the
        /// encrypted cache file.
        /// </summary>
        public enum eDbType
        {
            None,
            Spyware,
            SpywareMaster,
            Md5,
            FileSignature,
            FilePaths,
            FilePathFIX,
            Folders,
            Registry,
            Cookies,
            Virus,
            MD5Virus,
            DigSign,
            SetupSign,
            StrSetupSign,
            SafeMd5,
            SafeSign,
            SafeFilePaths,
            SafeFolders,
            SafeReg,
            SafeCookies,
            SafeDigSign,
            SafeSetupSign,
            SafeStrSetupSign,
            YARARuleSet,
            [Description("AddonSafelist")] AddonSafelist
        }

        public enum eDetectedRegistryType
        {
            None,
            RegistryValue,
            RegistryValueData
        }

        public enum eDownloadStatus
        {
            DownloadSucessFull,
            PartialDownload,
            DownloadAborted,
            DownloadError,
            DownloadFailed_LowDiskSpace,
            InstallError
        }

        public enum eFeedbackType
        {
            SubmitFeedback,
            ReportFalsePositive,
            SubmitSample
        }

        public enum eFileType
        {
            PE,
            PE_BY_EXT,
            NONPE
        }

        /// <summary>Tab numbers that frmMain.ShowScreen(int, int) takes.</summary>
        public static class eFormScreen
        {
            public const int Settings = 5;
        }

        public enum eIgnoreListType
        {
            Any,
            Spyware,
            Files,
            Folder,
            All
        }

        public enum eLoadConfiguration
        {
            BEST_SYSTEM_PERFORMANCE,
            BEST_APPLICATION_PERFORMANCE
        }

        public enum eMultiUpdateSecquence
        {
            ONE_AND_ONLY
        }

        public enum eOpenHelpMenuItem
        {
            UpdateDialog,
            RegistrationDialog
        }

        /// <summary>
        /// Companion products. The general value is the app-setting key of the URL of the
        /// product's update INI.
        /// </summary>
        public enum ePBProducts
        {
            [DBGeneral("PB_INI_URL_PRODUCT1")] Product1,
            [DBGeneral("PB_INI_URL_RCP")] RegCleanPro,
            [DBGeneral("PB_INI_URL_ADU")] DriverUpdater,
            [DBGeneral("PB_INI_URL_AVPLUS")] AVPlus,
            [DBGeneral("PB_INI_URL_SYSPROTECTION")] SysProtection,
            [DBGeneral("PB_INI_URL_TOTALPRODUCT")] TotalProduct
        }

        public enum ePackedType
        {
            NotPacked,
            Packed,
            Setup,
            CompressedZip
        }

        /// <summary>Screen ids that frmMain.ShowScreen(int, int) takes.</summary>
        public static class ePanelType
        {
            public const int Settings = 5;
        }

        public enum eRestartType
        {
            None,
            LogOff,
            Restart
        }

        public enum eScanArea
        {
            None,
            Memory,
            Registry,
            RegistryValueData,
            FileSystem,
            Cookies,
            WindowsSettings
        }

        public enum eScanState
        {
            eScanFinishedNoProblemFound,
            eScanFinishedProblemsFound
        }

        public enum eScanType
        {
            None,
            QuickScan,
            DeepScan,
            CustomScan,
            MemoryScan,
            SingleFileScan,
            StarupFolderScan,
            NA
        }

        public enum eShieldType
        {
            HostFileMonitor,
            IEHomePageMonitor
        }

        /// <summary>
        /// Threat levels as the Spyware table stores them: a lower number is a higher risk, 0 is
        /// not classified and 5 is minimal risk. The name is the resource key of the label.
        /// </summary>
        public enum eThreatLevel
        {
            NotClassified = 0,
            Critical = 1,
            High = 2,
            Medium = 3,
            Low = 4,
            MinimalRisk = 5
        }

        public enum eUpdateStatus
        {
            None,
            UptoDate,
            Updated,
            NewUpdateAvailable,
            NewAppUpdateAvailable,
            NewAppUpdateAvailableMandatory,
            // cUpdator reports a mandatory program update under these two names, the main window
            // handles it under the two before them: one value each.
            NewAppUpdateDownloadMandatory = NewAppUpdateAvailableMandatory,
            NewAppUpDateOpenBrowser,
            NewAppUpDateOpenBrowserMandatory,
            NewAppUpdateOpenBrowserMandatory = NewAppUpDateOpenBrowserMandatory,
            ConnectionError,
            UpdateError,
            UnKnownError
        }

        // The numbers are what cUpdateDetails.UpdateType holds (0 incremental, 1 complete
        // database, 2 application, 3 bundle product, 4 optional, 5 YARA).
        public enum eUpdateType
        {
            Inc_Merged_Database = 0,
            CompleteDatabase = 1,
            COMPLETEDATABASE = CompleteDatabase,
            APPLICATIONUPDATE = 2,
            OptionalUpdate = 4,
            YaraUpdate = 5
        }

        /// <summary>
        /// Windows-setting checks. With no attributes, EnumUtils gives the name as the resource-key
        /// stem of the title, the name plus "_Desc" as that of the text, and the help URL from the
        /// app setting "URL_" plus the name.
        /// </summary>
        public enum eWindowsSettingSection
        {
            Hidden_File_Check,
            Hidden_File_Folder_Missing,
            Show_All_Files_Check,
            System_Files_Check,
            File_Extensions_Check,
            Registry_Tools,
            Task_Manager,
            CMD_Prompt,
            Run_Command,
            Control_Pannel,
            Folder_Option,
            Settings_Folder,
            Show_Desktop_Icon,
            No_Display,
            No_Search,
            Hidden_Drives,
            Restricted_Drives,
            Task_Bar_Contex_Menu,
            Add_Remove_Program,
            Shut_Down_Command,
            Loggoff_Command,
            Start_Menu_Loggof,
            No_Internet_Explorer,
            IE_Address_Bar,
            IE_Closing,
            IE_Internet_Option,
            Internet_Connection_Sharing,
            No_Windows_Update,
            Window_Update,
            Window_Security_Center
        }

        /// <summary>General value of an enum value (EnumUtils.DBGeneralValueOf).</summary>
        [AttributeUsage(AttributeTargets.Field)]
        public class DBGeneralAttribute : Attribute
        {
            public string Value { get; private set; }
            public DBGeneralAttribute(string sValue) { Value = sValue; }
        }
    }
}
