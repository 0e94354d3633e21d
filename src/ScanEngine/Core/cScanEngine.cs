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

        private cLoadDatabase lICmNpGbW6;
        private CUtils nQBm5eHl2C;
        private cFileCacheManager nBTmz84iLb;
        private cXceedZip i8A2uPL0yI;
        private cUnrarWrapper x9f2vPQGky;
        private cSerializer bZQ2b84eYk;
        private cUI m_UI;
        private cQuarantineSpyware l0c26wV1y6;
        private cSQliteFunction gUq2RhqF9x;
        private cReportTaskResult m_ReportResult;

        /// <summary>
        /// The signature collections for file names, paths, checksums and registry entries use
        /// ulong keys. Memory process names and Windows settings use string keys.
        /// </summary>
        private ICollection<cMalwareInfo<ulong>> DRT24apeTB;
        private ICollection<cMalwareInfo<ulong>> CdR2sQ2q2c;
        private ICollection<cMalwareInfo<ulong>> D7R2K8q7ZC;
        private ICollection<cMalwareInfo<ulong>> GMO2FcJEpJ;
        private ICollection<cMalwareInfo<string>> PI52EMc7NT;
        private ICollection<cMalwareInfo<string>> APL28bmlqe;
        private ICollection<cMalwareInfo<string>> Ps023Vuk3i;

        private List<cFoundItems> pND2WTsaM2;
        private List<cSpywareDetails> zu22TjqxEc;
        private List<ulong> w842ee7bTn;
        private List<ulong> Dpo2qf0pnd;
        private List<string> loJ2M7ZtEP;

        /// <summary>
        /// Found items are grouped per ulong signature key for each scan area. The string-keyed
        /// dictionaries below group found items under a text key instead.
        /// </summary>
        private Dictionary<ulong, List<cFoundItems>> d4X2ZJW37q;
        private Dictionary<ulong, List<cFoundItems>> CZx2IJmGAX;
        private Dictionary<ulong, List<cFoundItems>> PBA2CbmYKB;
        private Dictionary<ulong, List<cFoundItems>> up921Tf2W6;

        private Dictionary<string, List<cFoundItems>> aYq2XPwnCe;
        private Dictionary<string, List<cFoundItems>> Xwk2xgvAVe;
        private Dictionary<string, List<cFoundItems>> CXG2wMEOAy;
        private Dictionary<string, List<cFoundItems>> gpF2oJpb7e;

        private int m_NumberOfItemsScanned;
        private int m892rX1WAh;
        private int eUj27oOeFw;
        private int daH2Q0N9cR;
        private int JqX2aAVgUo;
        private int OJ62cnZLm1;
        private int TWR2BR5ug5;
        private int m_iCookiesInfectionCount;
        private int m_iWinSettingsInfectionCount;
        private string m_ScanStatus;

        private cProgressArgs O7222gfQKw;
        private cProgressArgs m_QuarantineProgressArgs;

        /// <summary>
        /// This is a public field rather than a property, so any code can change the scan type at
        /// any time and nothing here checks the new value.
        /// </summary>
        public cEnums.eScanType m_ScanType;

        private bool m_bScanInProgress;
        private bool ka5jw5WVgU;
        private bool OptjxSMb4b;
        private bool m_bScanCompleted;
        private bool VmZjKT8gbS;
        private bool Klrj4VNkAW;
        private bool hKsjF7Pj7m;
        private string UVxjGkiUU5;
        private bool DyTjET6wag;
        private bool SuUj8w3pMO;
        private string m_ScanTaskName;
        private bool s3vjWcFmR1;
        private bool No7jZYJTRA;
        private bool d2tjqhe92u;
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
        private cEnums.eCurrentAction xKfjtDSQgl;
        private string[] uZpjPqHdM1;
        private List<string> hlijpO3IkO;
        private List<string> t0LjgU0yXs;
        private List<string> gZFjO3h7KF;
        private string[] m_FileExtensions;
        private string[] m_ArchiveExtensions;
        private List<string> e1Bj9Eau6i;
        private List<string> itNjHiTvPd;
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
            get => aYq2XPwnCe;
            set => aYq2XPwnCe = value;
        }

        /// <summary>
        /// This shares the live final result list in the same way, so callers can read, change or
        /// replace it.
        /// </summary>
        public Dictionary<string, List<cFoundItems>> DFinalResultList
        {
            get => gpF2oJpb7e;
            set => gpF2oJpb7e = value;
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
            get => m892rX1WAh;
            set => m892rX1WAh = value;
        }

        /// <summary>
        /// This is backed by the file-scan progress value, so it reports that figure.
        /// </summary>
        public int FileScanCount
        {
            get => eUj27oOeFw;
            set => eUj27oOeFw = value;
        }

        /// <summary>
        /// This is backed by the registry-scan progress value, so it reports that figure.
        /// </summary>
        public int RegistryScanCount
        {
            get => daH2Q0N9cR;
            set => daH2Q0N9cR = value;
        }

        /// <summary>
        /// The per-area infection counts are separate fields. Their setters store any value without
        /// checks, and nothing here ties them to TotalItemsFound.
        /// </summary>
        public int FileInfectionCount
        {
            get => JqX2aAVgUo;
            set => JqX2aAVgUo = value;
        }

        public int MemoryInfectionCount
        {
            get => OJ62cnZLm1;
            set => OJ62cnZLm1 = value;
        }

        public int RegistryInfectionCount
        {
            get => TWR2BR5ug5;
            set => TWR2BR5ug5 = value;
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
        private delScanResultProgress Ray2LbA9Dt;
        public event delScanResultProgress oShowScanResultProgressEvent { add { Ray2LbA9Dt += value; } remove { Ray2LbA9Dt -= value; } }

        private delScanInitializeResultLoad uMp2DEwvcI;
        public event delScanInitializeResultLoad oInitializeScanResultEvent { add { uMp2DEwvcI += value; } remove { uMp2DEwvcI -= value; } }

        private delScanResultLoadComplete yb62iMMaNe;
        public event delScanResultLoadComplete oScanResultLoadCompleteEvent { add { yb62iMMaNe += value; } remove { yb62iMMaNe -= value; } }

        private delScanInitialized hqw2U5dcB1;
        public event delScanInitialized oShowScanInitializedEvent { add { hqw2U5dcB1 += value; } remove { hqw2U5dcB1 -= value; } }

        private delScanFinished OA82mfuTcE;
        public event delScanFinished oShowScanFinishedEvent { add { OA82mfuTcE += value; } remove { OA82mfuTcE -= value; } }

        private delScaningProgress KhR2jX8dN7;
        public event delScaningProgress oShowScanProgressEvent { add { KhR2jX8dN7 += value; } remove { KhR2jX8dN7 -= value; } }

        public event delShowQuarantineList oShowQuarantineListEvent;

        private delUpdateProgress WIp2S3qe4W;
        public event delUpdateProgress oShowUpdateProgress { add { WIp2S3qe4W += value; } remove { WIp2S3qe4W -= value; } }

        private delShowQuarantineProgress Wqs29xqNam;
        public event delShowQuarantineProgress oShowQuarantineProgressEvent { add { Wqs29xqNam += value; } remove { Wqs29xqNam -= value; } }

        private delShowQuarantineProgressFinished ddR2HRj8qF;
        public event delShowQuarantineProgressFinished oShowQuarantineProgressFinishedEvent { add { ddR2HRj8qF += value; } remove { ddR2HRj8qF -= value; } }

        private delAskForConfirmation U452y0G2BM;
        public event delAskForConfirmation oAskForConfirmationEvent { add { U452y0G2BM += value; } remove { U452y0G2BM -= value; } }

        private delShowQuarantineRestoreInit OHd2Vdl0nk;
        public event delShowQuarantineRestoreInit oShowQuarantineRestoreInitEvent { add { OHd2Vdl0nk += value; } remove { OHd2Vdl0nk -= value; } }

        private delShowQuarantineRestoreProgress SJT2O3tteu;
        public event delShowQuarantineRestoreProgress oShowQuarantineRestoreProgressEvent { add { SJT2O3tteu += value; } remove { SJT2O3tteu -= value; } }

        private delShowQuarantineRestoreFinished rYj2g8hknL;
        public event delShowQuarantineRestoreFinished oShowQuarantineRestoreFinishedEvent { add { rYj2g8hknL += value; } remove { rYj2g8hknL -= value; } }

        private delShowQuarantineDeleteInit YIf2phsbZg;
        public event delShowQuarantineDeleteInit oShowQuarantineDeleteInitEvent { add { YIf2phsbZg += value; } remove { YIf2phsbZg -= value; } }

        #endregion
    }
}
