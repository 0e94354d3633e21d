using System;
using System.Collections.Generic;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        #region Public properties
        /// <summary>
        /// The list and array getters return the stored reference itself, so items a caller adds or
        /// removes change what the engine holds. A null value is stored as given.
        /// </summary>
        public List<string> IgnoreFileListfromDB
        {
            get { return e1Bj9Eau6i; }
            set { e1Bj9Eau6i = value; }
        }
        public List<string> IgnoreDirectoryListfromDB
        {
            get { return itNjHiTvPd; }
            set { itNjHiTvPd = value; }
        }
        public List<string> QuickScanDirectoryList
        {
            get { return hlijpO3IkO; }
            set { hlijpO3IkO = value; }
        }
        /// <summary>
        /// The same array instance is kept, so later writes to its elements by the caller are seen
        /// here.
        /// </summary>
        public string[] CustomFilePathList
        {
            get { return uZpjPqHdM1; }
            set { uZpjPqHdM1 = value; }
        }
        public cEnums.eScanType ScanType
        {
            get { return m_ScanType; }
            set { m_ScanType = value; }
        }
        public bool AllowScanFileSystem
        {
            get { return VmZjKT8gbS; }
            set { VmZjKT8gbS = value; }
        }
        public bool AllowScanRegistry
        {
            get { return Klrj4VNkAW; }
            set { Klrj4VNkAW = value; }
        }
        public bool AllowScanMemory
        {
            get { return hKsjF7Pj7m; }
            set { hKsjF7Pj7m = value; }
        }
        public bool AllowScanCookies
        {
            get { return DyTjET6wag; }
            set { DyTjET6wag = value; }
        }
        public bool AllowScanWindowsSettings
        {
            get { return SuUj8w3pMO; }
            set { SuUj8w3pMO = value; }
        }
        public bool AllowScanFileFix
        {
            get { return ehpj3LrYh7; }
            set { ehpj3LrYh7 = value; }
        }
        public bool AllowQuarantine
        {
            get { return s3vjWcFmR1; }
            set { s3vjWcFmR1 = value; }
        }
        public bool AllowDelete
        {
            get { return No7jZYJTRA; }
            set { No7jZYJTRA = value; }
        }
        public bool AllowStoreLogInFile
        {
            get { return zEnjISiJWl; }
            set { zEnjISiJWl = value; }
        }
        public bool AllowStoreLogInFileXML
        {
            get { return MohjCTEupO; }
            set { MohjCTEupO = value; }
        }
        public bool AllowStoreALLInLogInFile
        {
            get { return MOMj1gebAe; }
            set { MOMj1gebAe = value; }
        }
        public string CustomScanFilePath
        {
            get { return UVxjGkiUU5; }
            set { UVxjGkiUU5 = value; }
        }
        public string CustomLogFilePath
        {
            get { return qRSjYJjUFb; }
            set { qRSjYJjUFb = value; }
        }
        public string CustomLogFilePathXML
        {
            get { return QNxj0peiXY; }
            set { QNxj0peiXY = value; }
        }
        public bool AbortScan
        {
            get { return ka5jw5WVgU; }
            set
            {
                // Forwards the flag to QUl2ADrDBH, i8A2uPL0yI and x9f2vPQGky before keeping it
                // locally. Each of these must already be assigned; if one is null the setter
                // throws, and any assignments made before it stay in place.
                QUl2ADrDBH.AbortQuarantine = value;
                // The getter returns only ka5jw5WVgU, so it reports the last value written here,
                // not whether any of the other objects has since changed its own flag.
                i8A2uPL0yI.Abort = x9f2vPQGky.Abort = ka5jw5WVgU = value;
            }
        }
        /// <summary>
        /// Reads and writes l0c26wV1y6 directly. AbortScan never sets this object, so aborting a
        /// scan leaves this flag as it was.
        /// </summary>
        public bool AbortQuarantine
        {
            get { return l0c26wV1y6.AbortQuarantine; }
            set { l0c26wV1y6.AbortQuarantine = value; }
        }
        /// <summary>
        /// AbortScan never touches Jp92J4IRjc, so this is the only way to set its abort flag here.
        /// PauseScan does reach it.
        /// </summary>
        public bool AbortDelete { get { return Jp92J4IRjc.AbortDelete; } set { Jp92J4IRjc.AbortDelete = value; } }
        public bool DatabaseNew
        {
            get { return tMljXNpAiS; }
            set { tMljXNpAiS = value; }
        }
        public string QuarantineFolderName
        {
            get
            {
                // A null or empty name falls back to cGlobal.QUARANTINE_FOLDERNAME and stores it,
                // so reading this property can write the field. Setting null or "" gives the
                // default on the next read rather than the empty value.
                if (string.IsNullOrEmpty(GyGjT88FlJ))
                {
                    GyGjT88FlJ = cGlobal.QUARANTINE_FOLDERNAME;
                }
                return GyGjT88FlJ;
            }
            set { GyGjT88FlJ = value; }
        }
        public bool QuarantineList
        {
            get { return y8OjeXappo; }
            set { y8OjeXappo = value; }
        }
        public bool QuarantineRestore
        {
            get { return d2tjqhe92u; }
            set { d2tjqhe92u = value; }
        }
        public string QuarantineRestoreItemName
        {
            get { return d7UjMqQn4m; }
            set { d7UjMqQn4m = value; }
        }
        public string ExtentionExcluded
        {
            get { return lu8jDF0V8W; }
            set { lu8jDF0V8W = value; }
        }
        public string ExtentionIncluded
        {
            get { return oMsjLQpay2; }
            set { oMsjLQpay2 = value; }
        }
        public bool AllowScanCompressedFiles
        {
            get { return FZAji8bKd3; }
            set { FZAji8bKd3 = value; }
        }
        public bool UpdateDefinitions
        {
            get { return F4OjUipiUh; }
            set { F4OjUipiUh = value; }
        }
        public bool QuarantineDelete
        {
            get { return apCjm7Jo3M; }
            set { apCjm7Jo3M = value; }
        }
        public string QuarantineDeleteItemName
        {
            get { return iEmj2dqr6R; }
            set { iEmj2dqr6R = value; }
        }
        public cEnums.eCurrentAction CurrentAction { get { return xKfjtDSQgl; } set { xKfjtDSQgl = value; } }
        public bool PauseScan
        {
            get { return OptjxSMb4b; }
            // Unlike AbortScan, pausing reaches QUl2ADrDBH, l0c26wV1y6 and Jp92J4IRjc but not
            // i8A2uPL0yI or x9f2vPQGky. If an object is null the setter throws, and any
            // assignments made before it are kept.
            set
            {
                QUl2ADrDBH.PauseQuarantine = value;
                // OptjxSMb4b is written in the same chained assignment as l0c26wV1y6's flag, so
                // the getter reflects the value sent to the pause targets.
                l0c26wV1y6.PauseQuarantine = OptjxSMb4b = value;
                Jp92J4IRjc.PauseDelete = value;
            }
        }
        public cEnums.eLoadConfiguration LoadConfigurationType
        {
            // Backed by the static cGlobal.LOAD_CONFIGURATION, so the value is shared by every
            // cScanEngine instance and by any other code reading cGlobal.
            get { return cGlobal.LOAD_CONFIGURATION; }
            set { cGlobal.LOAD_CONFIGURATION = value; }
        }
        public bool AddIgnoreFileList
        {
            get { return qDwjodr5Th; }
            set { qDwjodr5Th = value; }
        }
        public bool AddIgnoreFolderList
        {
            get { return no0jnyUv8l; }
            set { no0jnyUv8l = value; }
        }
        public bool ShowFileIgnoreList
        {
            get { return TuMjQRH0eH; }
            set { TuMjQRH0eH = value; }
        }
        public bool ShowDirectoryIgnoreList
        {
            get { return o2CjaDDjGk; }
            set { o2CjaDDjGk = value; }
        }
        #endregion
        #region Public events
        /// <summary>
        /// Each event keeps its handlers in a plain delegate field through Delegate.Combine and
        /// Delegate.Remove. The field is null until a handler is added and becomes null again when
        /// the last one is removed, so code raising the event must check for null. Removing a
        /// handler that was never added leaves the field unchanged.
        /// </summary>
        public event delShowQuarantineDeleteProgress oShowQuarantineDeleteProgressEvent
        {
            add { uuF2fYJBnR = (delShowQuarantineDeleteProgress)Delegate.Combine(uuF2fYJBnR, value); }
            remove { uuF2fYJBnR = (delShowQuarantineDeleteProgress)Delegate.Remove(uuF2fYJBnR, value); }
        }

        public event delShowQuarantineDeleteFinished oShowQuarantineDeleteFinishedEvent
        {
            add { u6l2hcMLND = (delShowQuarantineDeleteFinished)Delegate.Combine(u6l2hcMLND, value); }
            remove { u6l2hcMLND = (delShowQuarantineDeleteFinished)Delegate.Remove(u6l2hcMLND, value); }
        }

        public event delShowDeleteProgress oShowDeleteProgressEvent
        {
            add { lk32dlc2m6 = (delShowDeleteProgress)Delegate.Combine(lk32dlc2m6, value); }
            remove { lk32dlc2m6 = (delShowDeleteProgress)Delegate.Remove(lk32dlc2m6, value); }
        }

        public event delShowDeleteProgressFinished oShowDeleteProgressFinishedEvent
        {
            add { vUp2ks8UZF = (delShowDeleteProgressFinished)Delegate.Combine(vUp2ks8UZF, value); }
            remove { vUp2ks8UZF = (delShowDeleteProgressFinished)Delegate.Remove(vUp2ks8UZF, value); }
        }

        public event delDeleteAskForConfirmation oDeleteAskForConfirmationEvent
        {
            add { Yh02lOlt28 = (delDeleteAskForConfirmation)Delegate.Combine(Yh02lOlt28, value); }
            remove { Yh02lOlt28 = (delDeleteAskForConfirmation)Delegate.Remove(Yh02lOlt28, value); }
        }

        public event delAskForCompressedDelConfirmation oAskForCompressedDelConfirmationEvent
        {
            add { o1H2NFxuy1 = (delAskForCompressedDelConfirmation)Delegate.Combine(o1H2NFxuy1, value); }
            remove { o1H2NFxuy1 = (delAskForCompressedDelConfirmation)Delegate.Remove(o1H2NFxuy1, value); }
        }

        public event delCookieInfectionFound oCookieFoundEventArgs
        {
            add { DUn258Ym4i = (delCookieInfectionFound)Delegate.Combine(DUn258Ym4i, value); }
            remove { DUn258Ym4i = (delCookieInfectionFound)Delegate.Remove(DUn258Ym4i, value); }
        }

        public event delFileInfectionFound oFileFoundEventArgs
        {
            add { YQD2zKyswi = (delFileInfectionFound)Delegate.Combine(YQD2zKyswi, value); }
            remove { YQD2zKyswi = (delFileInfectionFound)Delegate.Remove(YQD2zKyswi, value); }
        }

        public event delRegistryInfectionFound oRegistryFoundEventArgs
        {
            add { FhOjuQt7XX = (delRegistryInfectionFound)Delegate.Combine(FhOjuQt7XX, value); }
            remove { FhOjuQt7XX = (delRegistryInfectionFound)Delegate.Remove(FhOjuQt7XX, value); }
        }

        public event delMemoryInfectionFound oMemoryFoundEventArgs
        {
            add { C5RjvkBtyv = (delMemoryInfectionFound)Delegate.Combine(C5RjvkBtyv, value); }
            remove { C5RjvkBtyv = (delMemoryInfectionFound)Delegate.Remove(C5RjvkBtyv, value); }
        }

        public event delWinSettingInfectionFound oWinSettingsFoundEventArgs
        {
            add { Oi9jbfSwQs = (delWinSettingInfectionFound)Delegate.Combine(Oi9jbfSwQs, value); }
            remove { Oi9jbfSwQs = (delWinSettingInfectionFound)Delegate.Remove(Oi9jbfSwQs, value); }
        }

        public event delAddtoIgnoreList_Updating oAddtoIgnoreList_UpdatingEvent
        {
            add { YvTjJdOgZH = (delAddtoIgnoreList_Updating)Delegate.Combine(YvTjJdOgZH, value); }
            remove { YvTjJdOgZH = (delAddtoIgnoreList_Updating)Delegate.Remove(YvTjJdOgZH, value); }        }

        public event delRemoveFromIgnoreList_Updating oRemoveFromIgnoreList_UpdatingEvent
        {
            add { acBj6WFMUU = (delRemoveFromIgnoreList_Updating)Delegate.Combine(acBj6WFMUU, value); }
            remove { acBj6WFMUU = (delRemoveFromIgnoreList_Updating)Delegate.Remove(acBj6WFMUU, value); }
        }

        public event delShowFileIgnoreList oShowFileIgnoreListEvent
        {
            add { DA0jRnOMQ4 = (delShowFileIgnoreList)Delegate.Combine(DA0jRnOMQ4, value); }
            remove { DA0jRnOMQ4 = (delShowFileIgnoreList)Delegate.Remove(DA0jRnOMQ4, value); }
        }

        public event delShowDirectoryIgnoreList oShowDirectoryIgnoreListEvent
        {
            add { QxAjAFWhjP = (delShowDirectoryIgnoreList)Delegate.Combine(QxAjAFWhjP, value); }
            remove { QxAjAFWhjP = (delShowDirectoryIgnoreList)Delegate.Remove(QxAjAFWhjP, value); }
        }
        public bool VerifyDigitalSignature
        {
            get { return d4CjjJmc5o; }
            set { d4CjjJmc5o = value; }
        }

        public event delFixFilePathInfectionFound oFixFilePathFoundEventArgs
        {
            add { CJIjsrH7Y2 = (delFixFilePathInfectionFound)Delegate.Combine(CJIjsrH7Y2, value); }
            remove { CJIjsrH7Y2 = (delFixFilePathInfectionFound)Delegate.Remove(CJIjsrH7Y2, value); }
        }

        public bool ShowQuarantineOptions
        {
            get { return I25jfPj7Q1; }
            set { I25jfPj7Q1 = value; }
        }
        #endregion
    }
}
