/*
 * Holds the state and notification plumbing of the scan engine: per-category signature key
 * collections, per-key lists of found items, counters, flags and the current scan settings, with
 * public pass-through properties for the result dictionaries and counters. Each event except
 * oShowQuarantineListEvent keeps its handlers in a private delegate field through explicit add and
 * remove accessors, so code raising one of them must invoke that field. The class-level attributes
 * are Code Access Security demands: every caller on the stack needs unrestricted file and registry
 * permission, and the immediate caller needs full trust. Only the .NET Framework enforces these
 * checks.
 */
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

        /// <summary>
        /// Helper objects for database loading, archives, serialisation, UI and quarantine. Each is
        /// a reference field with no initializer, so it is null until something assigns it.
        /// </summary>
        private cLoadDatabase m_BuildDatabase;
        private CUtils m_Utils;
        private cFileCacheManager m_FileCacheManager;
        private cXceedZip m_XceedZip;
        private cUnrarWrapper m_UnrarWrapper;
        private cSerializer m_Serializer;
        private cUI m_UI;
        private cQuarantineSpyware m_QuarantineSpyware;
        private cSQliteFunction m_SqliteFunction;
        private cReportTaskResult m_ReportResult;

        /// <summary>
        /// Signature sets per category. File signatures, paths, MD5 values and folders use ulong
        /// keys, while cookies, registry and fix paths use string keys. Typing them as ICollection
        /// lets any collection implementation be stored.
        /// </summary>
        private ICollection<cMalwareInfo<ulong>> m_FileSignatureKeys;
        private ICollection<cMalwareInfo<ulong>> m_FilePathKeys;
        private ICollection<cMalwareInfo<ulong>> m_Md5Keys;
        private ICollection<cMalwareInfo<ulong>> m_FolderKeys;
        private ICollection<cMalwareInfo<string>> m_CookieKeys;
        private ICollection<cMalwareInfo<string>> m_RegistryKeys;
        private ICollection<cMalwareInfo<string>> m_FixFilePathKeys;

        private List<cFoundItems> m_CachedKeyValues;
        private List<cSpywareDetails> m_SpywareInfo;
        private List<ulong> m_DigSignKeys;
        private List<ulong> m_SetupSignatures;
        private List<string> m_SetupStrings;

        /// <summary>
        /// Found items grouped by key, with the key type matching the ulong collections above.
        /// Keeping a list per key lets one key gather several found items.
        /// </summary>
        private Dictionary<ulong, List<cFoundItems>> m_DMd5FoundItems;
        private Dictionary<ulong, List<cFoundItems>> m_DFilePathsFoundItems;
        private Dictionary<ulong, List<cFoundItems>> m_DFileSignatureFoundItems;
        private Dictionary<ulong, List<cFoundItems>> m_DFoldersFoundItems;

        /// <summary>
        /// String-keyed counterparts for cookies, fix paths and registry, plus m_DFinalResultList,
        /// which the DFinalResultList property exposes.
        /// </summary>
        private Dictionary<string, List<cFoundItems>> m_DCookiesFoundItems;
        private Dictionary<string, List<cFoundItems>> m_DFixFilePathFoundItems;
        private Dictionary<string, List<cFoundItems>> m_DRegistryFoundItems;
        private Dictionary<string, List<cFoundItems>> m_DFinalResultList;

        /// <summary>
        /// Plain counters that start at 0 as fields. The properties below read and write them
        /// without locking or range checks.
        /// </summary>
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

        /// <summary>
        /// Two separate progress argument objects, so scan progress and quarantine progress each
        /// carry their own values.
        /// </summary>
        private cProgressArgs m_ScanProgressArgs;
        private cProgressArgs m_QuarantineProgressArgs;

        /// <summary>
        /// Public field, unlike the rest of the state, so callers can change the scan type directly
        /// without going through a property.
        /// </summary>
        public cEnums.eScanType m_ScanType;

        /// <summary>
        /// Scan state and option flags, all false until assigned.
        /// </summary>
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
        /// <summary>
        /// Path and extension lists. The arrays have a fixed length, so changing their contents in
        /// size means assigning a new array.
        /// </summary>
        private string[] m_CustomFilePathList;
        private List<string> m_QuickScanFolders;
        private List<string> m_ExcludedFolders;
        private List<string> m_ExcludedFiles;
        private string[] m_FileExtensions;
        private string[] m_ArchiveExtensions;
        private List<string> m_IgnoredFiles;
        private List<string> m_IgnoredDirectories;
        private List<string> m_IgnoredRegistryKeys;
        private bool m_bIgnoreListLoaded;

        /// <summary>
        /// Public dictionary from a string name to cSkippedFilePath, exposed as a field so callers
        /// can read and change it directly.
        /// </summary>
        public Dictionary<string, cSkippedFilePath> oFoundItemsByName;

        /// <summary>
        /// Objects used only as monitor targets. Both are declared with no initializer, and lock on
        /// a null reference throws ArgumentNullException, so each must be assigned before any lock
        /// on it.
        /// </summary>
        private object m_LockObject;
        private object m_ResultLock;

        public Dictionary<string, List<cFoundItems>> DCookiesFoundItems
        {
            // Returns the stored dictionary itself rather than a copy, so changes made through the
            // result affect the engine's state. The setter swaps the reference and accepts null.
            get => m_DCookiesFoundItems;
            set => m_DCookiesFoundItems = value;
        }

        public Dictionary<string, List<cFoundItems>> DFinalResultList
        {
            // Same pass-through as DCookiesFoundItems, over the final result dictionary.
            get => m_DFinalResultList;
            set => m_DFinalResultList = value;
        }

        public int TotalCategoriesScanned
        {
            // Reads and writes m_NumberOfItemsScanned directly. The property name differs from the
            // field name, so searching for one name finds only one side.
            get => m_NumberOfItemsScanned;
            set => m_NumberOfItemsScanned = value;
        }

        public int TotalItemsFound
        {
            get => m_NumberOfItemsFound;
            set => m_NumberOfItemsFound = value;
        }

        public int FileScanCount
        {
            // Backed by the file scan progress field m_iProgressValue_FileScan, not by an
            // infection count.
            get => m_iProgressValue_FileScan;
            set => m_iProgressValue_FileScan = value;
        }

        public int RegistryScanCount
        {
            // Backed by the registry scan progress field m_iProgressValue_RegistryScan.
            get => m_iProgressValue_RegistryScan;
            set => m_iProgressValue_RegistryScan = value;
        }

        public int FileInfectionCount
        {
            // Each infection count property is a direct get and set of its own field. Nothing here
            // keeps these counts in step with TotalItemsFound.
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
        /// The private field holds the combined handlers. Each += or -= in the accessors builds a
        /// new multicast delegate, and the field becomes null once every handler is removed, so
        /// raising code must check for null. Removing a handler that was never added leaves the
        /// field unchanged.
        /// </summary>
        private delScanResultProgress m_ShowScanResultProgressEvent;
        public event delScanResultProgress oShowScanResultProgressEvent { add { m_ShowScanResultProgressEvent += value; } remove { m_ShowScanResultProgressEvent -= value; } }

        private delScanInitializeResultLoad m_InitializeScanResultEvent;
        public event delScanInitializeResultLoad oInitializeScanResultEvent { add { m_InitializeScanResultEvent += value; } remove { m_InitializeScanResultEvent -= value; } }

        private delScanResultLoadComplete m_ScanResultLoadCompleteEvent;
        public event delScanResultLoadComplete oScanResultLoadCompleteEvent { add { m_ScanResultLoadCompleteEvent += value; } remove { m_ScanResultLoadCompleteEvent -= value; } }

        private delScanInitialized m_ShowScanInitializedEvent;
        public event delScanInitialized oShowScanInitializedEvent { add { m_ShowScanInitializedEvent += value; } remove { m_ShowScanInitializedEvent -= value; } }

        private delScanFinished m_ShowScanFinishedEvent;
        public event delScanFinished oShowScanFinishedEvent { add { m_ShowScanFinishedEvent += value; } remove { m_ShowScanFinishedEvent -= value; } }

        private delScaningProgress m_ShowScanProgressEvent;
        public event delScaningProgress oShowScanProgressEvent { add { m_ShowScanProgressEvent += value; } remove { m_ShowScanProgressEvent -= value; } }

        /// <summary>
        /// Field-like event. C# supplies its accessors and backing field, and inside the class the
        /// event name itself is the delegate to invoke.
        /// </summary>
        public event delShowQuarantineList oShowQuarantineListEvent;

        private delUpdateProgress m_ShowUpdateProgressEvent;
        public event delUpdateProgress oShowUpdateProgress { add { m_ShowUpdateProgressEvent += value; } remove { m_ShowUpdateProgressEvent -= value; } }

        private delShowQuarantineProgress m_ShowQuarantineProgressEvent;
        public event delShowQuarantineProgress oShowQuarantineProgressEvent { add { m_ShowQuarantineProgressEvent += value; } remove { m_ShowQuarantineProgressEvent -= value; } }

        private delShowQuarantineProgressFinished m_ShowQuarantineProgressFinishedEvent;
        public event delShowQuarantineProgressFinished oShowQuarantineProgressFinishedEvent { add { m_ShowQuarantineProgressFinishedEvent += value; } remove { m_ShowQuarantineProgressFinishedEvent -= value; } }

        private delAskForConfirmation m_AskForConfirmationEvent;
        public event delAskForConfirmation oAskForConfirmationEvent { add { m_AskForConfirmationEvent += value; } remove { m_AskForConfirmationEvent -= value; } }

        private delShowQuarantineRestoreInit m_ShowQuarantineRestoreInitEvent;
        public event delShowQuarantineRestoreInit oShowQuarantineRestoreInitEvent { add { m_ShowQuarantineRestoreInitEvent += value; } remove { m_ShowQuarantineRestoreInitEvent -= value; } }

        private delShowQuarantineRestoreProgress m_ShowQuarantineRestoreProgressEvent;
        public event delShowQuarantineRestoreProgress oShowQuarantineRestoreProgressEvent { add { m_ShowQuarantineRestoreProgressEvent += value; } remove { m_ShowQuarantineRestoreProgressEvent -= value; } }

        private delShowQuarantineRestoreFinished m_ShowQuarantineRestoreFinishedEvent;
        public event delShowQuarantineRestoreFinished oShowQuarantineRestoreFinishedEvent { add { m_ShowQuarantineRestoreFinishedEvent += value; } remove { m_ShowQuarantineRestoreFinishedEvent -= value; } }

        /// <summary>
        /// Last of the explicit-accessor events. A new event following this pattern needs both a
        /// private delegate field and a matching add and remove pair.
        /// </summary>
        private delShowQuarantineDeleteInit m_ShowQuarantineDeleteInitEvent;
        public event delShowQuarantineDeleteInit oShowQuarantineDeleteInitEvent { add { m_ShowQuarantineDeleteInitEvent += value; } remove { m_ShowQuarantineDeleteInitEvent -= value; } }

        #endregion
    }
}
