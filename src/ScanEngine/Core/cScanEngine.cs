using System.Collections.Generic;
using System.Security.Permissions;
using ScanEngine.Data;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    [FileIOPermission(SecurityAction.Demand, Unrestricted = true)]
    [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
    [RegistryPermission(SecurityAction.Demand, Unrestricted = true)]
    public partial class cScanEngine
    {
        #region Variables

        private cLoadDatabase m_BuildDatabase;
        private CUtils m_Utils;
        private cFileCacheManager m_FileCacheManager;
        private cXceedZip m_XceedZip;
        private cUnrarWrapper m_UnrarWrapper;
        private cSerializer m_Serializer;
        private cUI m_UI;
        private cQuarantineSpyware m_QuarantineSpyware;
        private cSQliteFunction m_SqliteFuction;
        private cReportTaskResult m_ReportResult;

        /// <summary>
        /// The signature collections for file names, paths, checksums and registry entries use
        /// ulong keys. Memory process names and Windows settings use string keys.
        /// </summary>
        private ICollection<cMalwareInfo<ulong>> m_FileNameKeys;
        private ICollection<cMalwareInfo<ulong>> m_FilePathKeys;
        private ICollection<cMalwareInfo<ulong>> m_FileChecksumKeys;
        private ICollection<cMalwareInfo<ulong>> m_RegistryHive;
        private ICollection<cMalwareInfo<string>> m_MemoryProcNames;
        private ICollection<cMalwareInfo<string>> m_MemoryProcNamesRef;
        private ICollection<cMalwareInfo<string>> m_WindowsSettingsInfo;

        private List<cFoundItems> m_CachedKeyValues;
        private List<cSpywareDetails> m_SpywareInfo;
        private List<ulong> m_MemoryHashTable;
        private List<ulong> m_FileHashTable;
        private List<string> m_ProcNames;

        /// <summary>
        /// Found items are grouped per ulong signature key for each scan area. The string-keyed
        /// dictionaries below group found items under a text key instead.
        /// </summary>
        private Dictionary<ulong, List<cFoundItems>> m_FileResultsByKey;
        private Dictionary<ulong, List<cFoundItems>> m_RegistryResultsByKey;
        private Dictionary<ulong, List<cFoundItems>> m_MemoryResultsByKey;
        private Dictionary<ulong, List<cFoundItems>> m_WinSettingResultsByKey;

        private Dictionary<string, List<cFoundItems>> m_DCookiesFoundItems;
        private Dictionary<string, List<cFoundItems>> m_DFileFoundItems;
        private Dictionary<string, List<cFoundItems>> m_DRegistryFoundItems;
        private Dictionary<string, List<cFoundItems>> m_DFinalResultList;

        private int m_NumberOfItemsScanned;
        private int m_NumberOfItemsFound;
        private int m_iProgressValue_FileScan;
        private int m_iProgressValue_RegistryScan;
        private int m_iFileInfectionCount;
        private int m_iMemoryInfectionCount;
        private int m_iRegistryInfectionCount;
        private int m_iCookiesInfectionCount;
        private int m_iWinSettingsInfectionCount;
        private string m_ScanStatus;

        private cProgressArgs m_ScanProgressArgs;
        private cProgressArgs m_QuarantineProgressArgs;

        /// <summary>
        /// This is a public field rather than a property, so any code can change the scan type at
        /// any time and nothing here checks the new value.
        /// </summary>
        public cEnums.eScanType m_ScanType;

        private bool m_bScanInProgress;
        private bool m_bScanCancelled;
        private bool m_bScanPaused;
        private bool m_bScanCompleted;
        private bool m_bScanFiles;
        private bool m_bScanRegistry;
        private bool m_bScanMemory;
        private string m_ScanPath;
        private bool m_bScanCookies;
        private bool m_bScanWinSettings;
        private string m_ScanTaskName;
        private bool m_bQuarantineOn;
        private bool m_bDeleteOn;
        private bool m_bRestoreOn;
        private bool m_bIgnoreListUpdating;
        private bool m_bShowProgress;
        private bool m_bResultsLoaded;
        private bool m_bCookiesLoaded;
        private bool m_bMemoryLoaded;
        private bool m_bRegistryLoaded;
        private bool m_bFilesLoaded;
        private bool m_bWinSettingsLoaded;
        private bool m_bAskConfirmation;
        private bool m_bCompressedDelete;
        private string m_CurrentFile;
        private string m_CurrentRegistryKey;
        private string m_CurrentProcess;
        private string m_CurrentCookie;
        private string m_CurrentWinSetting;
        private string m_CurrentCategory;
        private string m_CurrentMalwareName;
        private bool m_bUpdating;
        private bool m_bAborted;
        private bool m_bSilent;
        private string m_LastError;
        private bool m_bBusy;
        private cEnums.eCurrentAction m_CurrentAction;
        private string[] m_ScanDrives;
        private List<string> m_ScanFolders;
        private List<string> m_ExcludedFolders;
        private List<string> m_ExcludedFiles;
        private string[] m_FileExtensions;
        private string[] m_ArchiveExtensions;
        private List<string> m_IgnoredFiles;
        private List<string> m_IgnoredDirectories;
        private List<string> m_IgnoredRegistryKeys;
        private bool m_bIgnoreListLoaded;

        /// <summary>
        /// This is public and mutable, so other code can add, remove or replace entries without
        /// going through the engine.
        /// </summary>
        public Dictionary<string, cSkippedFilePath> oFoundItemsByName;

        /// <summary>
        /// There are two separate lock objects. Holding one does not block code that takes only the
        /// other.
        /// </summary>
        private object m_LockObject;
        private object m_ResultLock;

        /// <summary>
        /// This returns the engine's own dictionary, not a copy, so a caller's changes show up in
        /// the engine's cookie results. The setter swaps in a whole new dictionary.
        /// </summary>
        public Dictionary<string, List<cFoundItems>> DCookiesFoundItems
        {
            get => m_DCookiesFoundItems;
            set => m_DCookiesFoundItems = value;
        }

        /// <summary>
        /// This shares the live final result list in the same way, so callers can read, change or
        /// replace it.
        /// </summary>
        public Dictionary<string, List<cFoundItems>> DFinalResultList
        {
            get => m_DFinalResultList;
            set => m_DFinalResultList = value;
        }

        /// <summary>
        /// This is backed by m_NumberOfItemsScanned, so it holds whatever that counter holds.
        /// </summary>
        public int TotalCategoriesScanned
        {
            get => m_NumberOfItemsScanned;
            set => m_NumberOfItemsScanned = value;
        }

        public int TotalItemsFound
        {
            get => m_NumberOfItemsFound;
            set => m_NumberOfItemsFound = value;
        }

        /// <summary>
        /// This is backed by the file-scan progress value, so it reports that figure.
        /// </summary>
        public int FileScanCount
        {
            get => m_iProgressValue_FileScan;
            set => m_iProgressValue_FileScan = value;
        }

        /// <summary>
        /// This is backed by the registry-scan progress value, so it reports that figure.
        /// </summary>
        public int RegistryScanCount
        {
            get => m_iProgressValue_RegistryScan;
            set => m_iProgressValue_RegistryScan = value;
        }

        /// <summary>
        /// The per-area infection counts are separate fields. Their setters store any value without
        /// checks, and nothing here ties them to TotalItemsFound.
        /// </summary>
        public int FileInfectionCount
        {
            get => m_iFileInfectionCount;
            set => m_iFileInfectionCount = value;
        }

        public int MemoryInfectionCount
        {
            get => m_iMemoryInfectionCount;
            set => m_iMemoryInfectionCount = value;
        }

        public int RegistryInfectionCount
        {
            get => m_iRegistryInfectionCount;
            set => m_iRegistryInfectionCount = value;
        }

        public int CookiesInfectionCount
        {
            get => m_iCookiesInfectionCount;
            set => m_iCookiesInfectionCount = value;
        }

        public int WindowsSettingInfectionCount
        {
            get => m_iWinSettingsInfectionCount;
            set => m_iWinSettingsInfectionCount = value;
        }

        #endregion

        #region Events

        /// <summary>
        /// Each event stays null until a handler subscribes. Code that raises these events must
        /// check for null or use ?.Invoke.
        /// </summary>
        public event delScanResultProgress oShowScanResultProgressEvent;

        public event delScanInitializeResultLoad oInitializeScanResultEvent;

        public event delScanResultLoadComplete oScanResultLoadCompleteEvent;

        public event delScanInitialized oShowScanInitializedEvent;

        public event delScanFinished oShowScanFinishedEvent;

        public event delScaningProgress oShowScanProgressEvent;

        public event delShowQuarantineList oShowQuarantineListEvent;

        public event delUpdateProgress oShowUpdateProgress;

        public event delShowQuarantineProgress oShowQuarantineProgressEvent;

        public event delShowQuarantineProgressFinished oShowQuarantineProgressFinishedEvent;

        public event delAskForConfirmation oAskForConfirmationEvent;

        public event delShowQuarantineRestoreInit oShowQuarantineRestoreInitEvent;

        public event delShowQuarantineRestoreProgress oShowQuarantineRestoreProgressEvent;

        public event delShowQuarantineRestoreFinished oShowQuarantineRestoreFinishedEvent;

        public event delShowQuarantineDeleteInit oShowQuarantineDeleteInitEvent;

        #endregion
    }
}
