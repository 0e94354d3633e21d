/*
 * Exposes the scan engine's settings and controls as properties, and its notifications as events.
 * Most properties just read and write a private field of the same class, so a caller sets lists,
 * paths and Allow flags on this object before other members of the class read them. AbortScan,
 * AbortQuarantine, AbortDelete and PauseScan instead pass a flag on to helper objects that must
 * already exist. LoadConfigurationType reads and writes a static value on cGlobal rather than a
 * field. Each event keeps its subscribers in a private delegate field through explicit add and
 * remove accessors.
 */
using System;
using System.Collections.Generic;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        #region Public properties
        /// <summary>
        /// The getter hands back the stored list itself, not a copy, so adding to or clearing the
        /// returned list changes what this engine holds. The setter likewise keeps the caller's
        /// reference, and a null value is stored as given.
        /// </summary>
        public List<string> IgnoreFileListfromDB
        {
            get { return m_IgnoredFiles; }
            set { m_IgnoredFiles = value; }
        }
        public List<string> IgnoreDirectoryListfromDB
        {
            get { return m_IgnoredDirectories; }
            set { m_IgnoredDirectories = value; }
        }
        /// <summary>
        /// The same sharing rule as the ignore lists applies here: the list assigned is the one
        /// kept, so later edits by the caller are seen by this engine.
        /// </summary>
        public List<string> QuickScanDirectoryList
        {
            get { return m_QuickScanFolders; }
            set { m_QuickScanFolders = value; }
        }
        /// <summary>
        /// The array is kept by reference too, so a caller can still change its elements after
        /// assigning it, though not its length.
        /// </summary>
        public string[] CustomFilePathList
        {
            get { return m_CustomFilePathList; }
            set { m_CustomFilePathList = value; }
        }
        public cEnums.eScanType ScanType
        {
            get { return m_ScanType; }
            set { m_ScanType = value; }
        }
        /// <summary>
        /// The Allow flags are plain fields. Setting one has no immediate effect on any helper
        /// object, unlike AbortScan and PauseScan below.
        /// </summary>
        public bool AllowScanFileSystem
        {
            get { return m_bScanFiles; }
            set { m_bScanFiles = value; }
        }
        public bool AllowScanRegistry
        {
            get { return m_bScanRegistry; }
            set { m_bScanRegistry = value; }
        }
        public bool AllowScanMemory
        {
            get { return m_bScanMemory; }
            set { m_bScanMemory = value; }
        }
        public bool AllowScanCookies
        {
            get { return m_bScanCookies; }
            set { m_bScanCookies = value; }
        }
        public bool AllowScanWindowsSettings
        {
            get { return m_bScanWinSettings; }
            set { m_bScanWinSettings = value; }
        }
        public bool AllowScanFileFix
        {
            get { return m_bScanFileFix; }
            set { m_bScanFileFix = value; }
        }
        /// <summary>
        /// AllowQuarantine and AllowDelete are independent fields, and nothing here stops both from
        /// being true or both false.
        /// </summary>
        public bool AllowQuarantine
        {
            get { return m_bQuarantineOn; }
            set { m_bQuarantineOn = value; }
        }
        public bool AllowDelete
        {
            get { return m_bDeleteOn; }
            set { m_bDeleteOn = value; }
        }
        /// <summary>
        /// Setting a log flag does not check or fill in any log path. The path properties below
        /// store whatever they are given, null included.
        /// </summary>
        public bool AllowStoreLogInFile
        {
            get { return m_bStoreLogInFile; }
            set { m_bStoreLogInFile = value; }
        }
        public bool AllowStoreLogInFileXML
        {
            get { return m_bStoreLogInFileXML; }
            set { m_bStoreLogInFileXML = value; }
        }
        public bool AllowStoreALLInLogInFile
        {
            get { return m_bStoreAllInLogInFile; }
            set { m_bStoreAllInLogInFile = value; }
        }
        /// <summary>
        /// The path is stored as given, with no check that it exists or is well formed.
        /// </summary>
        public string CustomScanFilePath
        {
            get { return m_ScanPath; }
            set { m_ScanPath = value; }
        }
        public string CustomLogFilePath
        {
            get { return m_CustomLogFilePath; }
            set { m_CustomLogFilePath = value; }
        }
        public string CustomLogFilePathXML
        {
            get { return m_CustomLogFilePathXML; }
            set { m_CustomLogFilePathXML = value; }
        }
        public bool AbortScan
        {
            get { return m_bScanCancelled; }
            set
            {
                // Forwards the flag to m_SpyDatabaseManager, m_XceedZip and m_UnrarWrapper before keeping it
                // locally. Each of these must already be assigned; if one is null the setter
                // throws, and any assignments made before it stay in place.
                m_SpyDatabaseManager.AbortQuarantine = value;
                // The getter returns only m_bScanCancelled, so it reports the last value written here,
                // not whether any of the other objects has since changed its own flag.
                m_XceedZip.Abort = m_UnrarWrapper.Abort = m_bScanCancelled = value;
            }
        }
        /// <summary>
        /// Reads and writes m_QuarantineSpyware directly. AbortScan never sets this object, so aborting a
        /// scan leaves this flag as it was.
        /// </summary>
        public bool AbortQuarantine
        {
            // Both accessors dereference m_QuarantineSpyware, so even reading this property throws
            // if that object is null.
            get { return m_QuarantineSpyware.AbortQuarantine; }
            set { m_QuarantineSpyware.AbortQuarantine = value; }
        }
        /// <summary>
        /// AbortScan never touches m_DeleteEngine, so this is the only way to set its abort flag here.
        /// PauseScan does reach it.
        /// </summary>
        public bool AbortDelete { get { return m_DeleteEngine.AbortDelete; } set { m_DeleteEngine.AbortDelete = value; } }
        public bool DatabaseNew
        {
            get { return m_bDatabaseNew; }
            set { m_bDatabaseNew = value; }
        }
        public string QuarantineFolderName
        {
            get
            {
                // IsNullOrEmpty treats null and "" alike but not whitespace. After
                // QuarantineFolderName = "", the next read returns cGlobal.QUARANTINE_FOLDERNAME,
                // while a value of " " is returned unchanged.
                if (string.IsNullOrEmpty(m_QuarantineFolderName))
                {
                    // The default is written back into the field, so the first read after an empty
                    // value changes state, and later reads return the stored default directly.
                    m_QuarantineFolderName = cGlobal.QUARANTINE_FOLDERNAME;
                }
                return m_QuarantineFolderName;
            }
            // A null or empty value is accepted here and is only replaced on the next read, so
            // until then the field holds it as set.
            set { m_QuarantineFolderName = value; }
        }
        public bool QuarantineList
        {
            get { return m_bQuarantineList; }
            set { m_bQuarantineList = value; }
        }
        /// <summary>
        /// The restore flag and QuarantineRestoreItemName are separate fields. Setting the flag
        /// does not check that a name has been set.
        /// </summary>
        public bool QuarantineRestore
        {
            get { return m_bRestoreOn; }
            set { m_bRestoreOn = value; }
        }
        public string QuarantineRestoreItemName
        {
            get { return m_QuarantineRestoreItemName; }
            set { m_QuarantineRestoreItemName = value; }
        }
        public string ExtentionExcluded
        {
            get { return m_ExtentionExcluded; }
            set { m_ExtentionExcluded = value; }
        }
        public string ExtentionIncluded
        {
            get { return m_ExtentionIncluded; }
            set { m_ExtentionIncluded = value; }
        }
        public bool AllowScanCompressedFiles
        {
            get { return m_bScanCompressedFiles; }
            set { m_bScanCompressedFiles = value; }
        }
        public bool UpdateDefinitions
        {
            get { return m_bUpdateDefinitions; }
            set { m_bUpdateDefinitions = value; }
        }
        /// <summary>
        /// As with restore, the delete flag and QuarantineDeleteItemName are set independently, and
        /// neither setter validates the other.
        /// </summary>
        public bool QuarantineDelete
        {
            get { return m_bQuarantineDelete; }
            set { m_bQuarantineDelete = value; }
        }
        public string QuarantineDeleteItemName
        {
            get { return m_QuarantineDeleteItemName; }
            set { m_QuarantineDeleteItemName = value; }
        }
        public cEnums.eCurrentAction CurrentAction { get { return m_CurrentAction; } set { m_CurrentAction = value; } }
        public bool PauseScan
        {
            get { return m_bScanPaused; }
            // Unlike AbortScan, pausing reaches m_SpyDatabaseManager, m_QuarantineSpyware and m_DeleteEngine but not
            // m_XceedZip or m_UnrarWrapper. If an object is null the setter throws, and any
            // assignments made before it are kept.
            set
            {
                m_SpyDatabaseManager.PauseQuarantine = value;
                // m_bScanPaused is written in the same chained assignment as m_QuarantineSpyware's flag, so
                // the getter reflects the value sent to the pause targets.
                m_QuarantineSpyware.PauseQuarantine = m_bScanPaused = value;
                // Because this runs last, a null m_DeleteEngine leaves the getter reporting the
                // new value even though the delete engine never received it.
                m_DeleteEngine.PauseDelete = value;
            }
        }
        /// <summary>
        /// No field of this instance is involved. cGlobal.LOAD_CONFIGURATION is reached through the
        /// type name, so setting it on one engine changes what every other engine, and any other
        /// code reading cGlobal, sees.
        /// </summary>
        public cEnums.eLoadConfiguration LoadConfigurationType
        {
            get { return cGlobal.LOAD_CONFIGURATION; }
            set { cGlobal.LOAD_CONFIGURATION = value; }
        }
        /// <summary>
        /// This and the next three flags are plain booleans, and setting them does not alter the
        /// ignore lists above.
        /// </summary>
        public bool AddIgnoreFileList
        {
            get { return m_bAddIgnoreFileList; }
            set { m_bAddIgnoreFileList = value; }
        }
        public bool AddIgnoreFolderList
        {
            get { return m_bAddIgnoreFolderList; }
            set { m_bAddIgnoreFolderList = value; }
        }
        public bool ShowFileIgnoreList
        {
            get { return m_bShowFileIgnoreList; }
            set { m_bShowFileIgnoreList = value; }
        }
        public bool ShowDirectoryIgnoreList
        {
            get { return m_bShowDirectoryIgnoreList; }
            set { m_bShowDirectoryIgnoreList = value; }
        }
        #endregion
        #region Public events
        /// <summary>
        /// The explicit accessors keep handlers in m_ShowQuarantineDeleteProgressEvent.
        /// Delegate.Combine with a null field returns the new handler alone, so the first
        /// subscription needs no special case.
        /// </summary>
        public event delShowQuarantineDeleteProgress oShowQuarantineDeleteProgressEvent
        {
            add { m_ShowQuarantineDeleteProgressEvent = (delShowQuarantineDeleteProgress)Delegate.Combine(m_ShowQuarantineDeleteProgressEvent, value); }
            // Delegate.Remove takes off only the last matching occurrence, so a handler added
            // twice must be removed twice. Removing the final handler leaves the field null, which
            // any code raising it must allow for.
            remove { m_ShowQuarantineDeleteProgressEvent = (delShowQuarantineDeleteProgress)Delegate.Remove(m_ShowQuarantineDeleteProgressEvent, value); }
        }

        /// <summary>
        /// This follows the same Combine and Remove pattern. The cast back to the delegate type is
        /// needed because both methods return plain Delegate.
        /// </summary>
        public event delShowQuarantineDeleteFinished oShowQuarantineDeleteFinishedEvent
        {
            add { m_ShowQuarantineDeleteFinishedEvent = (delShowQuarantineDeleteFinished)Delegate.Combine(m_ShowQuarantineDeleteFinishedEvent, value); }
            remove { m_ShowQuarantineDeleteFinishedEvent = (delShowQuarantineDeleteFinished)Delegate.Remove(m_ShowQuarantineDeleteFinishedEvent, value); }
        }

        public event delShowDeleteProgress oShowDeleteProgressEvent
        {
            add { m_ShowDeleteProgressEvent = (delShowDeleteProgress)Delegate.Combine(m_ShowDeleteProgressEvent, value); }
            remove { m_ShowDeleteProgressEvent = (delShowDeleteProgress)Delegate.Remove(m_ShowDeleteProgressEvent, value); }
        }

        public event delShowDeleteProgressFinished oShowDeleteProgressFinishedEvent
        {
            add { m_ShowDeleteProgressFinishedEvent = (delShowDeleteProgressFinished)Delegate.Combine(m_ShowDeleteProgressFinishedEvent, value); }
            remove { m_ShowDeleteProgressFinishedEvent = (delShowDeleteProgressFinished)Delegate.Remove(m_ShowDeleteProgressFinishedEvent, value); }
        }

        /// <summary>
        /// Because handlers are combined, a call through this field with several subscribers runs
        /// each of them in order. If the delegate type returns a value, the caller gets only the
        /// last handler's result.
        /// </summary>
        public event delDeleteAskForConfirmation oDeleteAskForConfirmationEvent
        {
            add { m_DeleteAskForConfirmationEvent = (delDeleteAskForConfirmation)Delegate.Combine(m_DeleteAskForConfirmationEvent, value); }
            remove { m_DeleteAskForConfirmationEvent = (delDeleteAskForConfirmation)Delegate.Remove(m_DeleteAskForConfirmationEvent, value); }
        }

        public event delAskForCompressedDelConfirmation oAskForCompressedDelConfirmationEvent
        {
            add { m_AskForCompressedDelConfirmationEvent = (delAskForCompressedDelConfirmation)Delegate.Combine(m_AskForCompressedDelConfirmationEvent, value); }
            remove { m_AskForCompressedDelConfirmationEvent = (delAskForCompressedDelConfirmation)Delegate.Remove(m_AskForCompressedDelConfirmationEvent, value); }
        }

        /// <summary>
        /// Unsubscribing a handler that was never added leaves the field unchanged, since
        /// Delegate.Remove returns its source when nothing matches.
        /// </summary>
        public event delCookieInfectionFound oCookieFoundEventArgs
        {
            add { m_CookieFoundEvent = (delCookieInfectionFound)Delegate.Combine(m_CookieFoundEvent, value); }
            remove { m_CookieFoundEvent = (delCookieInfectionFound)Delegate.Remove(m_CookieFoundEvent, value); }
        }

        public event delFileInfectionFound oFileFoundEventArgs
        {
            add { m_FileFoundEvent = (delFileInfectionFound)Delegate.Combine(m_FileFoundEvent, value); }
            remove { m_FileFoundEvent = (delFileInfectionFound)Delegate.Remove(m_FileFoundEvent, value); }
        }

        public event delRegistryInfectionFound oRegistryFoundEventArgs
        {
            add { m_RegistryFoundEvent = (delRegistryInfectionFound)Delegate.Combine(m_RegistryFoundEvent, value); }
            remove { m_RegistryFoundEvent = (delRegistryInfectionFound)Delegate.Remove(m_RegistryFoundEvent, value); }
        }

        public event delMemoryInfectionFound oMemoryFoundEventArgs
        {
            add { m_MemoryFoundEvent = (delMemoryInfectionFound)Delegate.Combine(m_MemoryFoundEvent, value); }
            remove { m_MemoryFoundEvent = (delMemoryInfectionFound)Delegate.Remove(m_MemoryFoundEvent, value); }
        }

        public event delWinSettingInfectionFound oWinSettingsFoundEventArgs
        {
            add { m_WinSettingsFoundEvent = (delWinSettingInfectionFound)Delegate.Combine(m_WinSettingsFoundEvent, value); }
            remove { m_WinSettingsFoundEvent = (delWinSettingInfectionFound)Delegate.Remove(m_WinSettingsFoundEvent, value); }
        }

        /// <summary>
        /// The same accessor pattern continues here, with the remove accessor and closing brace
        /// written on one line.
        /// </summary>
        public event delAddtoIgnoreList_Updating oAddtoIgnoreList_UpdatingEvent
        {
            add { m_AddtoIgnoreList_UpdatingEvent = (delAddtoIgnoreList_Updating)Delegate.Combine(m_AddtoIgnoreList_UpdatingEvent, value); }
            remove { m_AddtoIgnoreList_UpdatingEvent = (delAddtoIgnoreList_Updating)Delegate.Remove(m_AddtoIgnoreList_UpdatingEvent, value); }        }

        public event delRemoveFromIgnoreList_Updating oRemoveFromIgnoreList_UpdatingEvent
        {
            add { m_RemoveFromIgnoreList_UpdatingEvent = (delRemoveFromIgnoreList_Updating)Delegate.Combine(m_RemoveFromIgnoreList_UpdatingEvent, value); }
            remove { m_RemoveFromIgnoreList_UpdatingEvent = (delRemoveFromIgnoreList_Updating)Delegate.Remove(m_RemoveFromIgnoreList_UpdatingEvent, value); }
        }

        public event delShowFileIgnoreList oShowFileIgnoreListEvent
        {
            add { m_ShowFileIgnoreListEvent = (delShowFileIgnoreList)Delegate.Combine(m_ShowFileIgnoreListEvent, value); }
            remove { m_ShowFileIgnoreListEvent = (delShowFileIgnoreList)Delegate.Remove(m_ShowFileIgnoreListEvent, value); }
        }

        public event delShowDirectoryIgnoreList oShowDirectoryIgnoreListEvent
        {
            add { m_ShowDirectoryIgnoreListEvent = (delShowDirectoryIgnoreList)Delegate.Combine(m_ShowDirectoryIgnoreListEvent, value); }
            remove { m_ShowDirectoryIgnoreListEvent = (delShowDirectoryIgnoreList)Delegate.Remove(m_ShowDirectoryIgnoreListEvent, value); }
        }
        /// <summary>
        /// This is a plain flag placed among the events, with no accessor logic of its own.
        /// </summary>
        public bool VerifyDigitalSignature
        {
            get { return m_bVerifyDigitalSignature; }
            set { m_bVerifyDigitalSignature = value; }
        }

        /// <summary>
        /// Subscribing the same handler again adds a second copy rather than replacing the first,
        /// so it would run twice per call.
        /// </summary>
        public event delFixFilePathInfectionFound oFixFilePathFoundEventArgs
        {
            add { m_FixFilePathFoundEvent = (delFixFilePathInfectionFound)Delegate.Combine(m_FixFilePathFoundEvent, value); }
            remove { m_FixFilePathFoundEvent = (delFixFilePathInfectionFound)Delegate.Remove(m_FixFilePathFoundEvent, value); }
        }

        /// <summary>
        /// This is stored like the other flags, and nothing here ties it to AllowQuarantine or
        /// QuarantineList.
        /// </summary>
        public bool ShowQuarantineOptions
        {
            get { return m_bShowQuarantineOptions; }
            set { m_bShowQuarantineOptions = value; }
        }
        #endregion
    }
}
