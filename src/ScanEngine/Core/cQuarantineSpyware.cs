/*
 * Moves scan findings into a quarantine store and later restores or deletes them. QuarantineItem
 * walks the found items group by group. Files are copied into a per-spyware folder and then
 * removed. Registry keys and values are backed up as .reg text before their change is queued, and
 * each group's folder is then packed into an archive. Every quarantined item gets a row in an
 * in-memory table, which is written to the cache.db SQLite database at the end; dicSpywareId
 * tracks one master row per spyware name. Restore and delete read those rows back, extract or
 * remove archives, and prune rows and empty master entries.
 */
using System;
using System.Text;
using System.Data;
using System.Security;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Win32;
using System.Linq;

using ScanEngine.Utils;

using System.IO;
using System.Text.RegularExpressions;
using ScanEngine.Data;
using System.Data.SQLite;
using ScanEngine.Core;
using ScanEngine.RegistryUtils;

namespace ScanEngine.Core
{
    /// <summary>
    /// One instance carries state across calls. QuarantineRegistryItem fills the pending registry
    /// work lists and DeleteQurantineRegistryAfterBackup drains them. oDsUpdate on oSQLiteFunction
    /// collects new rows until UpdateViaDataSet runs, and every GetRandomQFolder call rewrites
    /// sQuarentineCurrentLocation. The long loops only read PauseQuarantine and AbortQuarantine, so
    /// those take effect when they are changed from another thread during a run.
    /// </summary>
    public class cQuarantineSpyware
    {
        #region [ Define Variables ]

        /// <summary>
        /// QuarantineItem reads this before each group, and restore and delete read it before each
        /// row. No method here resets it, so once it is set every later run stops at its first
        /// check until the property is set back to false.
        /// </summary>
        bool bAbortQuarantine = false;
        string sQuarantineLocation;
        /// <summary>
        /// Folder of the spyware being quarantined, overwritten by each GetRandomQFolder call. The
        /// quarantine methods read it right after that call, so the two must stay paired with no
        /// other GetRandomQFolder call in between.
        /// </summary>
        string sQuarentineCurrentLocation;
        string sQuarantineIndexFile;
        string sQuarantineCompressedFile;
        /// <summary>
        /// While this is true, the quarantine, restore and delete loops sleep in 200 ms steps
        /// before their next item. An item already in progress finishes first.
        /// </summary>
        bool bPauseQuarantine = false;
        bool bPromptForReboot = false;

        /// <summary>
        /// Per-run set of paths already handled: restore stores item destinations and delete stores
        /// archive paths. Both public runs set it up at the start and clear and null it in their
        /// finally block, so it is null between runs.
        /// </summary>
        private List<string> oQRValue;
        /// <summary>
        /// Encoded names of spyware that produced a registry backup row. QuarantineRegistryItem
        /// creates it on first use and is the only place that adds to it.
        /// </summary>
        private List<string> oQRegSpywareNames;
        cNativeDelete oNativeClean = new cNativeDelete();

        /// <summary>
        /// Registry deletions to run after backup. Key is the full key path including the hive and
        /// Value is the value name; an empty Value means the whole key tree is deleted.
        /// </summary>
        List<KeyValuePair<string, string>> oRegToDelete = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Items whose value is to be created (AddValue) or, in the list below, overwritten with
        /// Value_5. Both lists are filled during a run and emptied at the end of
        /// DeleteQurantineRegistryAfterBackup.
        /// </summary>
        List<cFoundItems> oRegFiToAdd = new List<cFoundItems>();
        List<cFoundItems> oRegFiToChange = new List<cFoundItems>();
        /// <summary>
        /// The answer recorded for each compressed archive path. True means the user agreed to
        /// quarantine the whole archive, so later items from it are marked quarantined without
        /// further work; false sends them through the normal file path. Cleared at the start of
        /// each QuarantineItem call.
        /// </summary>
        List<KeyValuePair<string, bool>> oFileItemsToDelete = new List<KeyValuePair<string, bool>>();
        private Random rndNumber = new Random(1000);

        /// <summary>
        /// A single shared args object: all three Expose methods overwrite its fields and pass the
        /// same instance. A handler that keeps the reference sees it change on the next report.
        /// </summary>
        public cProgressArgs oProgressArgsClass;

        public delegate void delShowQuarantineProgress(cProgressArgs oProgressArgs);
        public delegate void delShowQuarantineProgressFinished(bool bFinished);

        public delegate void delShowQuarantineRestoreInit(string sMessage);
        public delegate void delShowQuarantineRestoreProgress(cProgressArgs oProgressArgs);
        public delegate void delShowQuarantineRestoreFinished(string sMessage);

        public delegate void delShowQuarantineDeleteInit(string sMessage);
        public delegate void delShowQuarantineDeleteProgress(cProgressArgs oProgressArgs);
        public delegate void delShowQuarantineDeleteFinished(string sMessage);

        /// <summary>
        /// Invoked through the confirmation events. When several handlers are attached, a multicast
        /// bool delegate returns the last handler's result.
        /// </summary>
        public delegate bool delAskForConfirmation(string sQuestion);
        public delegate bool delAskForCompressedDelConfirmation(string sQuestion);


        delShowQuarantineProgress _ShowQuarantineProgress;
        delShowQuarantineProgressFinished _ShowQuarantineProgressFinished;

        delShowQuarantineRestoreInit _ShowQuarantineRestoreInit;
        delShowQuarantineRestoreProgress _ShowQuarantineRestoreProgress;
        delShowQuarantineRestoreFinished _ShowQuarantineRestoreFinished;

        delShowQuarantineDeleteInit _ShowQuarantineDeleteInit;
        delShowQuarantineDeleteProgress _ShowQuarantineDeleteProgress;
        delShowQuarantineDeleteFinished _ShowQuarantineDeleteFinished;

        /// <summary>
        /// Each event forwards to a private delegate field so the Expose methods and the run
        /// methods can invoke it directly. A null field means no subscriber, and the report is
        /// skipped.
        /// </summary>
        public event delShowQuarantineProgress oShowQuarantineProgressEvent
        {
            add { _ShowQuarantineProgress += value; }
            remove { _ShowQuarantineProgress -= value; }
        }

        public event delShowQuarantineProgressFinished oShowQuarantineProgressFinishedEvent
        {
            add { _ShowQuarantineProgressFinished += value; }
            remove { _ShowQuarantineProgressFinished -= value; }
        }

        public event delShowQuarantineRestoreInit oShowQuarantineRestoreInitEvent
        {
            add { _ShowQuarantineRestoreInit += value; }
            remove { _ShowQuarantineRestoreInit -= value; }
        }

        public event delShowQuarantineRestoreProgress oShowQuarantineRestoreProgressEvent
        {
            add { _ShowQuarantineRestoreProgress += value; }
            remove { _ShowQuarantineRestoreProgress -= value; }
        }

        public event delShowQuarantineRestoreFinished oShowQuarantineRestoreFinishedEvent
        {
            add { _ShowQuarantineRestoreFinished += value; }
            remove { _ShowQuarantineRestoreFinished -= value; }
        }

        public event delShowQuarantineDeleteInit oShowQuarantineDeleteInitEvent
        {
            add { _ShowQuarantineDeleteInit += value; }
            remove { _ShowQuarantineDeleteInit -= value; }
        }

        public event delShowQuarantineDeleteProgress oShowQuarantineDeleteProgressEvent
        {
            add { _ShowQuarantineDeleteProgress += value; }
            remove { _ShowQuarantineDeleteProgress -= value; }
        }

        public event delShowQuarantineDeleteFinished oShowQuarantineDeleteFinishedEvent
        {
            add { _ShowQuarantineDeleteFinished += value; }
            remove { _ShowQuarantineDeleteFinished -= value; }
        }

        /// <summary>
        /// When no handler is attached, restore-all and delete-all go ahead without asking, and no
        /// answer is recorded for a compressed archive, so its items take the normal file path.
        /// </summary>
        public event delAskForConfirmation oAskForConfirmationEvent;
        public event delAskForCompressedDelConfirmation oAskForCompressedDelConfirmationEvent;

        CUtils oUtilClass = new CUtils();

        cXceedZip oZip = new cXceedZip();

        cSQliteFunction oSQLiteFunction = new cSQliteFunction();
        /// <summary>
        /// Maps a spyware name to the id of its master row. LoadDicSpywareId fills it from the
        /// master table, InsertQItemInDB adds new names, and entries are removed along with deleted
        /// master rows. InsertQItemInDB fails while this is still null.
        /// </summary>
        Dictionary<string, int> dicSpywareId;
        /// <summary>
        /// Non-empty folders recorded by QuarantineFileSystemItem, which DeleteCompletedFolders
        /// removes at the end of a run. No method here clears the list, so later calls walk earlier
        /// entries again; Directory.Exists makes those repeats no-ops once a folder is gone.
        /// </summary>
        List<cFoundItems> oFolderFiToQuarantine = new List<cFoundItems>();
        #endregion [ Define Variables ]

        /// <summary>
        /// Makes sure cache.db exists in the application data folder and holds both quarantine
        /// tables. It then closes the connection and gives oSQLiteFunction a fresh, unopened
        /// SQLiteConnection on the same connection string. Any failure is only logged, so the
        /// object is still built and later database calls meet the problem instead.
        /// </summary>
        public cQuarantineSpyware()
        {
            try
            {
                string sDbConnectorPath = Path.Combine(oUtilClass.getAppDataApplicationPath(), "cache.db");
                if (!File.Exists(sDbConnectorPath))
                {
                    SQLiteConnection.CreateFile(sDbConnectorPath);
                }
                oSQLiteFunction.CreateConnection(sDbConnectorPath);

                // GetSchema needs an open connection, so the connection is opened here if
                // CreateConnection left it closed.
                if (oSQLiteFunction.DatabaseConnection.State == ConnectionState.Closed)
                {
                    oSQLiteFunction.DatabaseConnection.Open();
                }

                // When the table is missing, the drop is a no-op and the create makes it.
                if (oSQLiteFunction.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='QUARANTINE_MASTER'").Length == 0)
                {
                    oSQLiteFunction.deleteData("DROP TABLE IF EXISTS 'QUARANTINE_MASTER'");
                    oSQLiteFunction.deleteData(cGlobal.QUARANTINE_MASTER_CREATE);
                }

                // Checked again before the second GetSchema call, which also needs an open
                // connection.
                if (oSQLiteFunction.DatabaseConnection.State == ConnectionState.Closed)
                {
                    oSQLiteFunction.DatabaseConnection.Open();
                }

                if (oSQLiteFunction.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='QUARANTINE'").Length == 0)
                {
                    oSQLiteFunction.deleteData("DROP TABLE IF EXISTS 'QUARANTINE'");
                    oSQLiteFunction.deleteData(cGlobal.QUARANTINE_CREATE);
                }

                if (oSQLiteFunction.DatabaseConnection.State == System.Data.ConnectionState.Open)
                {
                    oSQLiteFunction.DatabaseConnection.Close();
                }

                // The schema work used the connection closed above. Later queries go through this
                // new connection built from the same string.
                oSQLiteFunction.oConnection = new System.Data.SQLite.SQLiteConnection(oSQLiteFunction.DatabaseConnectionString);
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantineSpyware : cQuarantineSpyware() :: " + ex.Message);
            }
        }

        #region [ Settings Local Varaibles & properties ]

        public bool PromptForReboot { get => bPromptForReboot; set => bPromptForReboot = value; }
        public bool PauseQuarantine { get => bPauseQuarantine; set => bPauseQuarantine = value; }

        /// <summary>
        /// Falls back to cGlobal.QUARANTINE_FOLDERNAME when the value is unset or empty, and stores
        /// the fallback in the field. CompressQuarantineSpyware reads the field directly, so it
        /// depends on this getter having run first, as it does inside GetRandomQFolder.
        /// </summary>
        public string QuarantineLocation
        {
            get
            {
                if (string.IsNullOrEmpty(sQuarantineLocation))
                {
                    sQuarantineLocation = cGlobal.QUARANTINE_FOLDERNAME;
                }
                return sQuarantineLocation;
            }
            set
            {
                sQuarantineLocation = value;
            }
        }

        public string QuarantineCurrentLocation
        {
            get { return sQuarentineCurrentLocation; }
            set { sQuarentineCurrentLocation = value; }
        }
        public string QuarantineIndexFile { get => sQuarantineIndexFile; set => sQuarantineIndexFile = value; }
        public string QuarantineCompressedFile { get => sQuarantineCompressedFile; set => sQuarantineCompressedFile = value; }
        public bool AbortQuarantine { get => bAbortQuarantine; set => bAbortQuarantine = value; }
        #endregion [ Settings Local Varaibles & properties ]

        /// <summary>
        /// Reports quarantine progress. As QuarantineItem passes them, Progress is the 1-based
        /// number of the item reached and MaxCount is the total number of infections found. The
        /// args object is created even when no handler is attached.
        /// </summary>
        public void ExposeDelegateProperties(string CustomMessage, bool PrintOnNewLine, string sFileName, int Progress, int MaxCount)
        {
            if (oProgressArgsClass == null)
            {
                oProgressArgsClass = new cProgressArgs();
            }

            if (_ShowQuarantineProgress != null)
            {
                oProgressArgsClass.CustomMessage = CustomMessage;
                oProgressArgsClass.PrintOnNewLine = PrintOnNewLine;
                oProgressArgsClass.ScanItem = sFileName;
                oProgressArgsClass.MaxCount = MaxCount;
                oProgressArgsClass.Progress = Progress;
                _ShowQuarantineProgress(oProgressArgsClass);
            }
        }

        /// <summary>
        /// Same filling pattern as ExposeDelegateProperties, but raised on the restore progress
        /// event. Restore passes index + 1 and the row count.
        /// </summary>
        public void ExposeQRDelegateProperties(string CustomMessage, bool PrintOnNewLine, string sFileName, int Progress, int MaxCount)
        {
            if (oProgressArgsClass == null)
            {
                oProgressArgsClass = new cProgressArgs();
            }

            if (_ShowQuarantineRestoreProgress != null)
            {
                oProgressArgsClass.CustomMessage = CustomMessage;
                oProgressArgsClass.PrintOnNewLine = PrintOnNewLine;
                oProgressArgsClass.ScanItem = sFileName;
                oProgressArgsClass.MaxCount = MaxCount;
                oProgressArgsClass.Progress = Progress;
                _ShowQuarantineRestoreProgress(oProgressArgsClass);
            }
        }

        /// <summary>
        /// Same filling pattern, raised on the delete progress event.
        /// </summary>
        public void ExposeQDDelegateProperties(string CustomMessage, bool PrintOnNewLine, string sFileName, int Progress, int MaxCount)
        {
            if (oProgressArgsClass == null)
            {
                oProgressArgsClass = new cProgressArgs();
            }

            if (_ShowQuarantineDeleteProgress != null)
            {
                oProgressArgsClass.CustomMessage = CustomMessage;
                oProgressArgsClass.PrintOnNewLine = PrintOnNewLine;
                oProgressArgsClass.ScanItem = sFileName;
                oProgressArgsClass.MaxCount = MaxCount;
                oProgressArgsClass.Progress = Progress;
                _ShowQuarantineDeleteProgress(oProgressArgsClass);
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal; for example, it's
        /// becomes it''s. Null is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        #region [ Quarantine ]

        /// <summary>
        /// Quarantines every item in oDictInfectedItems that was not skipped, one dictionary entry
        /// (group) at a time. When nTotalInfectionsFound is zero or less it only raises the
        /// finished event. Order matters: the id dictionary and the blank table must be loaded
        /// before any InsertQItemInDB call, and each group's folder is archived after its items.
        /// Queued registry changes, folder deletions and the database write happen only after all
        /// groups.
        /// </summary>
        public void QuarantineItem<T>(ref Dictionary<T, List<cFoundItems>> oDictInfectedItems, int nTotalInfectionsFound, bool checkForRegisteredVersion = true)
        {
            try
            {
                // The per-run queues are reset so nothing left from an earlier call is applied
                // again.
                oFileItemsToDelete.Clear();

                if (oRegToDelete == null)
                {
                    oRegToDelete = new List<KeyValuePair<string, string>>();
                }
                else
                {
                    oRegToDelete.Clear();
                }

                if (oRegFiToChange == null)
                {
                    oRegFiToChange = new List<cFoundItems>();
                }
                else
                {
                    oRegFiToChange.Clear();
                }

                if (oRegFiToAdd == null)
                {
                    oRegFiToAdd = new List<cFoundItems>();
                }
                else
                {
                    oRegFiToAdd.Clear();
                }

                int nTotalInfectionsCured = 0;

                if (nTotalInfectionsFound > 0)   //means scan Found Spyware.
                {
                    cLastScanLogDetails oLastScanLogDetails = new cLastScanLogDetails();
                    int nTotalFoundQuarantinedItems = 0;
                    // The global reboot flag is reset here. The file and registry steps set it
                    // when they fall back to work that is done at reboot.
                    cGlobal.bPromptNoramlReboot = false;

                    bool bCancelQuarantine = false;

                    LoadDicSpywareId();

                    // Prepares oDsUpdate for the QUARANTINE table. InsertQItemInDB appends rows to
                    // its first table, and UpdateViaDataSet at the end writes them out.
                    oSQLiteFunction.FillBlankDataSet(cGlobal.QUARANTINE);

                    foreach (KeyValuePair<T, List<cFoundItems>> item in oDictInfectedItems)
                    {
                        // Pause is polled before each group, and abort is checked after the pause
                        // ends. Breaking out still lets the queued registry work, folder deletion
                        // and database write below run for the items handled so far.
                        while (bPauseQuarantine)
                        {
                            Thread.Sleep(200);
                        }
                        if (bAbortQuarantine || bCancelQuarantine)
                        {
                            break;
                        }

                        // A whole group is skipped when its first item was skipped or ignored,
                        // unless that item is a Windows setting. Windows settings are filtered
                        // item by item in the inner loop instead. For every other area, the first
                        // item decides for the whole group.
                        if (item.Value[0].FoundArea != cEnums.eScanArea.WindowsSettings && (item.Value[0].ActionPerformed == cEnums.eActionType.Skipped || (item.Value[0].ActionPerformed == cEnums.eActionType.Ignored)))
                        {
                            continue;
                        }

                        foreach (cFoundItems oItem in item.Value)
                        {
                            if (oItem.FoundArea == cEnums.eScanArea.WindowsSettings && (oItem.ActionPerformed == cEnums.eActionType.Skipped || (oItem.ActionPerformed == cEnums.eActionType.Ignored)))
                            {
                                continue;
                            }
                            // Counts every item that reaches a branch. It is the running number
                            // shown in progress messages against nTotalInfectionsFound.
                            nTotalFoundQuarantinedItems++;

                            if (oItem.FoundArea.Equals(cEnums.eScanArea.Cookies) || oItem.FoundArea.Equals(cEnums.eScanArea.FileSystem))
                            {
                                // For an item inside an archive, Value_1 is the archive path, and
                                // the question is asked once per path. Say two findings share
                                // C:\x.zip: on a yes, the first records true and is marked
                                // quarantined without touching the disk, and the second finds true
                                // and is marked too. On a no, false is recorded and both fall
                                // through to the kill and QuarantineFileSystemItem below. With no
                                // handler attached, nothing is recorded and every item falls
                                // through.
                                if (oItem.PackedType == cEnums.ePackedType.CompressedZip)
                                {
                                    if (oFileItemsToDelete.Count(x => x.Key == oItem.Value_1) == 0)
                                    {
                                        if (oAskForCompressedDelConfirmationEvent != null)
                                        {
                                            if (oAskForCompressedDelConfirmationEvent(string.Format(cResourceManager.LoadString("DO_U_WANT_TO_QUARANTINE_THIS_COMPRESSED_FILE"), oItem.Value_1)))
                                            {
                                                oFileItemsToDelete.Add(new KeyValuePair<string, bool>(oItem.Value_1, true));
                                                oItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                                continue;
                                            }
                                            else
                                            {
                                                oFileItemsToDelete.Add(new KeyValuePair<string, bool>(oItem.Value_1, false));
                                            }
                                        }
                                    }
                                    else if (oFileItemsToDelete.Where(x => x.Key == oItem.Value_1).First().Value == true)
                                    {
                                        nTotalInfectionsCured++;
                                        oItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                        continue;
                                    }
                                }

                                oUtilClass.KillProcessSystemItem(oItem);

                                // Only a true result counts as cured. False marks the item
                                // Quarantine_Failed and reports the failure message instead.
                                if (QuarantineFileSystemItem(oItem))
                                {
                                    nTotalInfectionsCured++;
                                    oItem.ActionPerformed = cEnums.eActionType.Quarantine;

                                    ExposeDelegateProperties(string.Format(cResourceManager.LoadString("QUARANTINE_FILE_PROGRESS"), oItem.Value_1, nTotalFoundQuarantinedItems, nTotalInfectionsFound), false, oItem.Value_1, nTotalFoundQuarantinedItems, nTotalInfectionsFound);
                                }
                                else
                                {
                                    oItem.ActionPerformed = cEnums.eActionType.Quarantine_Failed;
                                    ExposeDelegateProperties(string.Format(cResourceManager.LoadString("QUARANTINE_FILE_FAILED_PROGRESS"), oItem.Value_1, nTotalFoundQuarantinedItems, nTotalInfectionsFound), false, oItem.Value_1, nTotalFoundQuarantinedItems, nTotalInfectionsFound);
                                }
                                continue;
                            }

                            // Memory findings kill the process and then quarantine its file. This
                            // branch marks the item Quarantine without looking at the return value
                            // of QuarantineFileSystemItem.
                            if (oItem.FoundArea == cEnums.eScanArea.Memory)
                            {
                                ExposeDelegateProperties(string.Format(cResourceManager.LoadString("KILL_PROCESS_PROGRESS"), oItem.Value_1 + oItem.Value_2, nTotalFoundQuarantinedItems, nTotalInfectionsFound), false, oItem.Value_1, nTotalFoundQuarantinedItems, nTotalInfectionsFound);

                                oUtilClass.KillProcessSystemItem(oItem);

                                QuarantineFileSystemItem(oItem);
                                nTotalInfectionsCured++;
                                oItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                continue;
                            }

                            // Registry findings are only backed up and queued here. The deletion
                            // or change itself happens in DeleteQurantineRegistryAfterBackup after
                            // the loop, and it also runs when the loop is left by an abort, so
                            // items queued before the abort are still applied.
                            if (oItem.FoundArea.Equals(cEnums.eScanArea.Registry) || oItem.FoundArea.Equals(cEnums.eScanArea.RegistryValueData))
                            {
                                ExposeDelegateProperties(string.Format(cResourceManager.LoadString("QUARANTINE_REGISTRY_PROGRESS"), oItem.Value_1 + oItem.Value_2, nTotalFoundQuarantinedItems, nTotalInfectionsFound), false, oItem.Value_2, nTotalFoundQuarantinedItems, nTotalInfectionsFound);

                                QuarantineRegistryItem(oItem);
                                nTotalInfectionsCured++;
                                oItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                continue;
                            }

                            if (oItem.FoundArea.Equals(cEnums.eScanArea.WindowsSettings))
                            {
                                ExposeDelegateProperties(string.Format(cResourceManager.LoadString("WINDOWS_SETTING_PROGRESS"), oItem.Value_1 + oItem.Value_2, nTotalFoundQuarantinedItems, nTotalInfectionsFound), false, oItem.Value_2, nTotalFoundQuarantinedItems, nTotalInfectionsFound);

                                QuarantineRegistryItem(oItem);
                                nTotalInfectionsCured++;
                                oItem.ActionPerformed = cEnums.eActionType.Quarantine;
                                continue;
                            }
                        }

                        // Packs this group's quarantine folder into its archive. The folder is
                        // found by encoding item.Key.ToString(), so it matches only when that
                        // string equals the SpywareName the group's items were filed under.
                        CompressQuarantineSpyware(item.Key.ToString());
                    }
                    // Runs only after all backups exist. It deletes and changes the queued
                    // registry entries, then removes the recorded folders, then writes the new
                    // rows to the database in one batch.
                    DeleteQurantineRegistryAfterBackup();
                    DeleteCompletedFolders();
                    oSQLiteFunction.UpdateViaDataSet();
                }

                // Raised with true whether or not anything was found. An exception anywhere above
                // skips it and is only logged.
                if (_ShowQuarantineProgressFinished != null)
                {
                    _ShowQuarantineProgressFinished(true);
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantineSpyware : QuarantineSpyware() :: " + ex);
            }
        }

        /// <summary>
        /// Works out the quarantine folder from the name: QuarantineLocation joined with the
        /// encoded spyware name, created if missing. The encoded name is written back through the
        /// ref parameter, and callers then use it as their dictionary and database key. The folder
        /// path goes into sQuarentineCurrentLocation. Returns false only when encoding or creating
        /// the folder throws.
        /// </summary>
        private bool GetRandomQFolder(ref string sSpywareName)
        {
            try
            {
                sSpywareName = oUtilClass.EncodeSpywareName(sSpywareName);
                sQuarentineCurrentLocation = Path.Combine(QuarantineLocation, sSpywareName);
                if (!Directory.Exists(sQuarentineCurrentLocation))
                {
                    Directory.CreateDirectory(sQuarentineCurrentLocation);
                }

                return true;
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantineSpyware : GetRandomQFolder() :: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes each recorded folder with all its contents. A failure on one folder is logged
        /// and the remaining folders are still tried.
        /// </summary>
        internal void DeleteCompletedFolders()
        {
            try
            {
                foreach (cFoundItems oItem in oFolderFiToQuarantine)
                {
                    try
                    {
                        if (Directory.Exists(oItem.Value_1))
                        {
                            Directory.Delete(oItem.Value_1, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtilClass.WriteToFile("cQuarantineSpyware : DeleteCompletedFolders : " + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantineSpyware : DeleteCompletedFolders : " + ex.Message);
            }
        }

        /// <summary>
        /// Case-insensitive substring test. For example, C:\Windows\System32\drivers\x.sys returns
        /// true and C:\Temp\x.sys returns false. A null Value_1 throws inside the try, is logged,
        /// and gives false.
        /// </summary>
        public bool CheckIfFsRedirectionIsRequired(cFoundItems oItem)
        {
            try
            {
                if (oItem.Value_1.ToLower().IndexOf(@"\windows\system32\drivers") > -1)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantineSpyware : CheckIfFsRedirectionIsRequired : " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Puts one file or folder finding into the spyware's quarantine folder and appends its row
        /// to oDsUpdate. The archive itself is built later by CompressQuarantineSpyware. Returns
        /// false when the folder cannot be made, when neither the copy nor the native fallback
        /// works, or when the row cannot be added.
        /// </summary>
        private bool QuarantineFileSystemItem(cFoundItems oItem)
        {
            bool bSuccess = false;
            try
            {
                string sSpywareName = oItem.SpywareName;
                bSuccess = GetRandomQFolder(ref sSpywareName);

                if (!bSuccess)
                {
                    return false;
                }

                // Name in the quarantine folder: the item's Value_2, then the current time in
                // dd-MM-yyyy-HH-MM form, then a random non-negative int, then the quarantine
                // extension. The random part keeps repeated findings with the same Value_2 in one
                // run from usually sharing a name.
                string sQuarantineItemFilename = string.Format("{0}{1}{2}{3}",
                                                  oItem.Value_2,
                                                  DateTime.Now.ToString("dd-MM-yyyy-HH-MM"),
                                                  rndNumber.Next(),
                                                  cGlobal.QUARANTINE_FILE_EXT);

                string sQuarantinedItemPath = Path.Combine(sQuarentineCurrentLocation, sQuarantineItemFilename);

                // Archive path for this spyware: the folder path plus the extension, the same path
                // CompressQuarantineSpyware creates for it. The row stores this path because the
                // loose file is later packed into that archive.
                string sQuarantineZipFile = sQuarentineCurrentLocation + cGlobal.QUARANTINE_FILE_EXT;

                // Folder findings are not copied. An empty folder is deleted at once and a
                // non-empty one is kept for DeleteCompletedFolders. In both cases a row with an
                // empty item name records the folder path, which lets restore recreate the folder.
                if (oItem.FoundType == cEnums.eDbType.Folders)
                {
                    if (Directory.GetFiles(oItem.Value_1).Length == 0 && Directory.GetDirectories(oItem.Value_1).Length == 0)
                    {
                        Directory.Delete(oItem.Value_1, true);
                    }
                    else
                    {
                        oFolderFiToQuarantine.Add(oItem);
                    }
                    bSuccess = InsertQItemInDB(sSpywareName, sQuarantineZipFile, string.Empty, oItem.Value_1, oItem.FoundType);

                    sQuarantineZipFile = null;
                    sQuarantinedItemPath = null;
                    sQuarantineItemFilename = null;
                }
                else
                {
                    bool bFsRedirectionDiabled = false;
                    try
                    {
                        // WOW64 redirection is turned off only when the path is not found under
                        // the current view and lies in system32\drivers. The finally block turns
                        // it back on, so it stays off for no longer than this item.
                        if (File.Exists(oItem.Value_1) == false && CheckIfFsRedirectionIsRequired(oItem))
                        {
                            //FS redirection check
                            cWin32APIs.DisableWin64FsRedirection();
                            bFsRedirectionDiabled = true;
                            oUtilClass.WriteToFile("Disabling fs redirection for " + oItem.Value_1);
                        }

                        if (File.Exists(oItem.Value_1))
                        {
                            FileInfo fi = new FileInfo(oItem.Value_1);

                            try
                            {
                                // The copy is made before the original is deleted, so if either
                                // step throws the file still exists in at least one place.
                                // Attributes are set to Normal on both files in between; a failure
                                // there is only logged.
                                fi.CopyTo(sQuarantinedItemPath);
                                try
                                {
                                    File.SetAttributes(sQuarantinedItemPath, FileAttributes.Normal);
                                    File.SetAttributes(oItem.Value_1, FileAttributes.Normal);
                                }
                                catch (Exception ex)
                                {
                                    oUtilClass.WriteToFile(string.Format(" cQuarantineSpyware: QuarantineFileSystemItem: Setting attribute thread issue: {0}, Error:{1} ", this, oItem.Value_1, ex.Message));
                                }
                                fi.Delete();
                                fi = null;
                                bSuccess = true;
                            }
                            catch (Exception ex)
                            {
                                // When the copy or the delete throws, the file is registered with
                                // cNativeDelete and MoveFileExForRebootClean is called as well.
                                // The result of the native registration is what this item reports,
                                // and a successful registration also turns on the global reboot
                                // prompt.
                                bSuccess = oNativeClean.AddFileToNativeDelete(oItem.SpywareName, oItem.Value_1, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FILE, cNativeDelete.eNativeDeleteAction.NATIVE_ACTION_DELETE);
                                cWin32APIs.MoveFileExForRebootClean(oItem.Value_1);
                                if (!bSuccess)
                                {
                                    oUtilClass.WriteToFile(string.Format("    cQuarantineSpyware: QuarantineFileSystemItem @ FileInfo.CopyTo (OR) FileInfo.Delete {0} :: Msg {1}", this, oItem.Value_1, ex.Message));
                                }

                                if (!cGlobal.bPromptNoramlReboot)
                                {
                                    if (bSuccess)
                                    {
                                        cGlobal.bPromptNoramlReboot = bSuccess;
                                    }
                                }
                            }
                            finally
                            {
                                if (fi != null)
                                {
                                    fi = null;
                                }
                            }
                            // A row is added only when the file was moved into the folder or
                            // scheduled. Its archive path is the spyware archive and its item name
                            // is the generated file name.
                            if (bSuccess)
                            {
                                bSuccess = InsertQItemInDB(sSpywareName, sQuarantineZipFile, sQuarantineItemFilename, oItem.Value_1, oItem.FoundType);
                            }

                            sQuarantineZipFile = null;
                            sQuarantinedItemPath = null;
                            sQuarantineItemFilename = null;
                        }
                        else
                        {
                            // A file inside an archive has no path on disk, so its details come
                            // from a row already in oDsUpdate whose l_valuename matches the
                            // lower-cased path after EncryptString. That row's l_valuedata, passed
                            // through EncryptString again, becomes the archive path of the new
                            // row. With no match the item is only logged, and bSuccess keeps the
                            // true it got from GetRandomQFolder.
                            if (oItem.PackedType == cEnums.ePackedType.CompressedZip)
                            {
                                DataRow[] drItem = this.oSQLiteFunction.oDsUpdate.Tables[0].Select(string.Format("l_valuename = '{0}'", oUtilClass.EncryptString(oItem.Value_1.ToLower())));
                                if (drItem.Length == 0)
                                {
                                    oUtilClass.WriteToFile("cQuarantineSpyware: QuarantineFileSystemItem: Value not found in Registry " + oItem.Value_1);
                                }
                                else
                                {
                                    string sValueData = oUtilClass.EncryptString(Convert.ToString(drItem[0]["l_valuedata"]));
                                    bSuccess = InsertQItemInDB(sSpywareName, sValueData, sQuarantineItemFilename, oItem.Value_1, oItem.FoundType);

                                    sQuarantineZipFile = null;
                                    sQuarantinedItemPath = null;
                                    sQuarantineItemFilename = null;
                                }
                                drItem = null;
                            }
                            else
                            {
                                // A plain file that is already gone counts as quarantined, and no
                                // row is written for it.
                                bSuccess = true;
                                oUtilClass.WriteToFile("    cQuarantineSpyware: QuarantineFileSystemItem: Value not found " + oItem.Value_1);
                            }
                        }
                    }
                    finally
                    {
                        if (bFsRedirectionDiabled)
                        {
                            oUtilClass.WriteToFile("Enabling fs redirection again for " + oItem.Value_1);
                            cWin32APIs.EnableWin64FsRedirection();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantineSpyware : MoveFileSystemItemToQuarantine() :: " + ex.Message);
                bSuccess = false;
            }

            return bSuccess;
        }
        /// <summary>
        /// A variant of QuarantineFileSystemItem that moves the file instead of copying and
        /// deleting it. It has no redirection handling, no native-delete fallback and no result,
        /// and folders are only queued with no row written. The archive-member lookup compares
        /// l_valuename with the lower-cased path and uses l_valuedata as read, without passing
        /// either through EncryptString.
        /// </summary>
        internal void MoveFileSystemItemToQuarantine(cFoundItems oItem)
        {
            try
            {
                string sSpywareName = oItem.SpywareName;
                GetRandomQFolder(ref sSpywareName);

                string sQuarantineItemFilename = string.Format("{0}{1}{2}{3}",
                                                  oItem.Value_2,
                                                  DateTime.Now.ToString("dd-MM-yyyy-HH-MM"),
                                                  rndNumber.Next(),
                                                  cGlobal.QUARANTINE_FILE_EXT);

                string sQuarantinedItemPath = Path.Combine(sQuarentineCurrentLocation, sQuarantineItemFilename);

                string sQuarantineZipFile = sQuarentineCurrentLocation + cGlobal.QUARANTINE_FILE_EXT;

                if (oItem.FoundType == cEnums.eDbType.Folders)
                {
                    oFolderFiToQuarantine.Add(oItem);
                }
                else if (File.Exists(oItem.Value_1))
                {
                    // Attributes are reset to Normal before the move. If the move throws, the
                    // catch logs it and no row is written.
                    new FileInfo(oItem.Value_1) { Attributes = FileAttributes.Normal }.MoveTo(sQuarantinedItemPath);

                    InsertQItemInDB(sSpywareName, sQuarantineZipFile, sQuarantineItemFilename, oItem.Value_1, oItem.FoundType);

                    sQuarantineZipFile = null;
                    sQuarantinedItemPath = null;
                    sQuarantineItemFilename = null;
                }
                else if (oItem.PackedType == cEnums.ePackedType.CompressedZip)
                {
                    DataRow[] drItem = this.oSQLiteFunction.oDsUpdate.Tables[0].Select(string.Format("l_valuename = '{0}'", oItem.Value_1.ToLower()));
                    if (drItem.Length == 0)
                    {
                        oUtilClass.WriteToFile("cQuarantineSpyware: QuarantineFileSystemItem: Value not found in Registry " + oItem.Value_1);
                    }
                    else
                    {
                        string sValueData = Convert.ToString(drItem[0]["l_valuedata"]);
                        InsertQItemInDB(sSpywareName, sValueData, sQuarantineItemFilename, oItem.Value_1, oItem.FoundType);

                        sQuarantineZipFile = null;
                        sQuarantinedItemPath = null;
                        sQuarantineItemFilename = null;
                    }
                    drItem = null;
                }
                else
                {
                    oUtilClass.WriteToFile("    cQuarantineSpyware: QuarantineFileSystemItem: Value not found " + oItem.Value_1);
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantineSpyware : MoveFileSystemItemToQuarantine() :: " + ex.Message);
            }
        }
        /// <summary>
        /// Rebuilds dicSpywareId from every master row, keyed by l_spyname passed through
        /// EncryptString and valued by l_id. The dictionary is replaced before the query, so after
        /// a failure it is empty or holds only the rows read so far. A repeated name makes Add
        /// throw, which stops loading at that row.
        /// </summary>
        internal void LoadDicSpywareId()
        {
            try
            {
                dicSpywareId = new Dictionary<string, int>();
                DataSet ds = oSQLiteFunction.SelectData(cGlobal.QUARANTINE_MASTER_SELECT_ALL);
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    dicSpywareId.Add(oUtilClass.EncryptString(ds.Tables[0].Rows[i]["l_spyname"].ToString()), Convert.ToInt32(ds.Tables[0].Rows[i]["l_id"])); //there should not be a case where both keys are same
                }
                ds.Dispose();
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantineSpyware: LoadDicSpywareId: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds one quarantine row to oDsUpdate, creating or reusing the spyware's master row
        /// first. A known name reuses its cached id and calls UpdateQItemSpywareForCount with 1. An
        /// unknown name runs the master insert followed by the master select in one getScalar call
        /// and caches the id that comes back. The row reaches the database only when
        /// UpdateViaDataSet runs. Returns false on any exception, including one caused by
        /// dicSpywareId still being null.
        /// </summary>
        public bool InsertQItemInDB(string m_Spywarename, string m_quarantineZipPath, string m_QItemNewName, string m_QRestorePath, cEnums.eDbType m_FoundType)
        {
            bool bSucess = false;
            try
            {
                int nSpywareMasterId = 0;

                if (this.dicSpywareId.ContainsKey(m_Spywarename))
                {
                    nSpywareMasterId = this.dicSpywareId[m_Spywarename];
                    UpdateQItemSpywareForCount(m_Spywarename, 1);
                }
                else
                {
                    // The statement is spliced as the insert constant, the escaped name, a quote,
                    // comma and quote, the current time, then ',0);' and the select constant.
                    // QUARANTINE_MASTER_INSERT must therefore end inside an open quoted value, and
                    // the select's scalar is taken as the new id.
                    nSpywareMasterId = Convert.ToInt32(this.oSQLiteFunction.getScalar(cGlobal.QUARANTINE_MASTER_INSERT + EscapeSqlValue(oUtilClass.EncryptString(m_Spywarename)) + "','" + System.DateTime.Now.ToString() + "',0);" + cGlobal.QUARANTINE_MASTER_SELECT));
                    this.dicSpywareId.Add(m_Spywarename, nSpywareMasterId);
                }

                // Registry backups of one spyware share a fixed file name in its folder. A second
                // Registry-type item with the same restore path finds the first row and returns
                // true without adding another, so restore imports that file only once.
                if (m_FoundType == cEnums.eDbType.Registry)
                {
                    DataRow[] drItem = this.oSQLiteFunction.oDsUpdate.Tables[0].Select(string.Format("l_valuename = '{0}'", oUtilClass.EncryptString(m_QRestorePath)));
                    if (drItem.Count() > 0)
                    {
                        return true;
                    }
                }

                // Every text column goes through EncryptString. The readers in this class apply
                // the same call to the values they read back.
                DataRow drNewQItem = oSQLiteFunction.oDsUpdate.Tables[0].NewRow();
                drNewQItem["l_spyparentid"] = nSpywareMasterId;
                drNewQItem["l_quarantinepath"] = oUtilClass.EncryptString(m_quarantineZipPath); //Quarantine zip file path
                drNewQItem["l_qitemlocation"] = oUtilClass.EncryptString(m_QItemNewName); //fileName
                drNewQItem["l_valuename"] = oUtilClass.EncryptString(m_QRestorePath); //File FullPAth
                drNewQItem["l_quantinetype"] = oUtilClass.EncryptString(m_FoundType.ToString());

                oSQLiteFunction.oDsUpdate.Tables[0].Rows.Add(drNewQItem);
                bSucess = true;
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantine Spyware->Insert:SQL execute failed!: " + ex.Message);

                bSucess = false;
            }
            return bSucess;
        }

        /// <summary>
        /// Builds an UPDATE from the two constant halves, with UpdateCount between them and the
        /// master id at the end, and runs it through deleteData, which this class uses as its
        /// general statement runner. Names that are not in dicSpywareId are ignored.
        /// </summary>
        public void UpdateQItemSpywareForCount(string m_Spywarename, int UpdateCount)
        {
            try
            {
                if (dicSpywareId.ContainsKey(m_Spywarename))
                {
                    int nSpywareMasterId = dicSpywareId[m_Spywarename];
                    oSQLiteFunction.deleteData(cGlobal.QUARANTINE_MASTER_UPDATE1 + UpdateCount + cGlobal.QUARANTINE_MASTER_UPDATE2 + nSpywareMasterId);
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile("cQuarantine Spyware->UpdateCountAndDateByName:SQL execute failed!: " + ex.Message);
            }
        }

        /// <summary>
        /// Backs up one registry finding into the spyware's quarantine folder, records it, and
        /// queues the change for DeleteQurantineRegistryAfterBackup. Items without IsParentId are
        /// ignored. If the backup fails nothing is queued, so no key or value is queued for change
        /// without a backup having succeeded.
        /// </summary>
        private void QuarantineRegistryItem(cFoundItems oItem)
        {
            try
            {
                if (oItem.IsParentId)
                {
                    if (oQRegSpywareNames == null)
                    {
                        oQRegSpywareNames = new List<string>();
                    }

                    string sSpywareName = oItem.SpywareName;
                    GetRandomQFolder(ref sSpywareName);

                    // A leading backslash is stripped so the joined key has no doubled separator:
                    // HKEY_CURRENT_USER and \Software\Foo give HKEY_CURRENT_USER\Software\Foo. The
                    // stripped form is written back to the item, and the later change and add
                    // passes read it from there.
                    if (oItem.Value_2.StartsWith(@"\"))
                    {
                        oItem.Value_2 = oItem.Value_2.Substring(1);
                    }

                    string sRegKey = string.Format(@"{0}\{1}", oItem.Value_1, oItem.Value_2);

                    string sRegVal = Convert.ToString(oItem.Value_3);

                    // An empty Value_3 means the whole key, which reg.exe exports to Registry.reg.
                    // A value name means a single value, whose data is written as text to
                    // Registry.Tmp.
                    string sQItemNewName = (string.IsNullOrEmpty(sRegVal) ? "Registry.reg" : "Registry.Tmp");

                    // A setting that adds a value is backed up as its whole key, not as a single
                    // value.
                    if (oItem.ActionToPerform == cEnums.eActionToPerform.AddValue && oItem.FoundArea == cEnums.eScanArea.WindowsSettings)
                    {
                        sRegVal = string.Empty;
                        sQItemNewName = "Registry.reg";
                    }

                    string sQItemPath = Path.Combine(sQuarentineCurrentLocation, sQItemNewName);

                    if (!Backup_Restore_Registry(sQItemPath, true, sRegKey, sRegVal))
                    {
                        return;
                    }

                    // A value backup writes no file when the key cannot be opened. In that case no
                    // row is added, although the change below is still queued.
                    if (File.Exists(sQItemPath))
                    {
                        InsertQItemInDB(sSpywareName, sQuarentineCurrentLocation + cGlobal.QUARANTINE_FILE_EXT, sQItemNewName, sQItemPath, oItem.FoundType);
                        if (!oQRegSpywareNames.Contains(sSpywareName))
                            oQRegSpywareNames.Add(sSpywareName);
                    }

                    // Plain registry findings are deleted. Windows settings follow their action:
                    // changed, deleted or added. An action outside those three queues nothing.
                    if (oItem.FoundArea == cEnums.eScanArea.Registry)
                    {
                        oRegToDelete.Add(new KeyValuePair<string, string>(sRegKey, sRegVal));
                    }
                    else if (oItem.FoundArea == cEnums.eScanArea.WindowsSettings)
                    {
                        switch (oItem.ActionToPerform)
                        {
                            case cEnums.eActionToPerform.ChangeValue:
                                oRegFiToChange.Add(oItem);
                                break;
                            case cEnums.eActionToPerform.DeleteValue:
                                oRegToDelete.Add(new KeyValuePair<string, string>(sRegKey, sRegVal));
                                break;
                            case cEnums.eActionToPerform.AddValue:
                                oRegFiToAdd.Add(oItem);
                                break;
                        }
                    }
                    else
                    {
                        // Any other area, such as RegistryValueData, has its value overwritten
                        // with Value_5 instead of deleted.
                        oRegFiToChange.Add(oItem);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile(string.Format("cQuarantineSpyware : QuarantineRegistryItem() : Actual Key : {0} :: Msg : {1}", oItem.Value_2, ex.Message));
            }
        }

        /// <summary>
        /// Applies the queued registry work in three passes: deletions, then changes, then
        /// additions. Each list is emptied after its pass. Every entry has its own try, so a
        /// failure is logged or handed to native clean and the remaining entries still run.
        /// </summary>
        public void DeleteQurantineRegistryAfterBackup()
        {
            try
            {
                foreach (KeyValuePair<string, string> FileKeyValue in oRegToDelete)
                {
                    string sRegHive = string.Empty;
                    string sRegKeyPath = string.Empty;
                    string sRegValueName = string.Empty;

                    try
                    {
                        // The first backslash separates hive from path:
                        // HKEY_CURRENT_USER\Software\Foo\Bar gives hive HKEY_CURRENT_USER and path
                        // Software\Foo\Bar. A key with no backslash makes Substring throw and goes
                        // to the catch.
                        sRegHive = FileKeyValue.Key.Substring(0, FileKeyValue.Key.IndexOf(@"\"));
                        sRegKeyPath = FileKeyValue.Key.Substring(FileKeyValue.Key.IndexOf(@"\") + 1);
                        sRegValueName = Convert.ToString(FileKeyValue.Value);

                        RegistryKey rKey = oUtilClass.GetRegistryHive(sRegHive);

                        if (string.IsNullOrEmpty(sRegValueName))
                        {
                            string sSubKeyPath = sRegKeyPath; string sSubKeyToDel = string.Empty;
                            // For a nested path, the parent Software\Foo is opened writable and
                            // Bar is deleted with its whole tree. A single-segment path is deleted
                            // straight from the hive after a check that it exists.
                            if (sSubKeyPath.LastIndexOf(@"\") > -1)
                            {
                                sSubKeyPath = sRegKeyPath.Substring(0, sRegKeyPath.LastIndexOf(@"\"));
                                sSubKeyToDel = sRegKeyPath.Substring(sRegKeyPath.LastIndexOf(@"\") + 1);
                                RegistryKey rParent = rKey.OpenSubKey(sSubKeyPath, true);
                                if (rParent != null)
                                {
                                    rParent.DeleteSubKeyTree(sSubKeyToDel);
                                    rParent.Close();
                                }
                            }
                            else if (rKey != null)
                            {
                                if (rKey.OpenSubKey(sRegKeyPath) != null)
                                {
                                    rKey.DeleteSubKeyTree(sRegKeyPath);
                                    rKey.Close();
                                }
                            }
                        }
                        else
                        {
                            // A named value is deleted only if the key opens writable and the
                            // value is present. A missing key or value is treated as already done.
                            rKey = oUtilClass.GetRegistryHive(sRegHive).OpenSubKey(sRegKeyPath, true);
                            if (rKey != null)
                            {
                                if (rKey.GetValue(sRegValueName) != null)
                                {
                                    rKey.DeleteValue(sRegValueName);
                                    rKey.Close();
                                }
                            }
                        }
                    }
                    catch (SecurityException se)
                    {
                        // Access denied falls back to native clean with hive\path\value. For a
                        // whole key the value part is empty, giving a trailing backslash, as in
                        // HKEY_CURRENT_USER\Software\Foo\Bar\. A successful fallback turns on the
                        // reboot prompt.
                        if (!oNativeClean.AddRegistryToNativeClean(string.Format(@"{0}\{1}\{2}", sRegHive, sRegKeyPath, sRegValueName)))
                        {
                            oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: DeleteQurantineRegistryAfterBackup: Unable to delete Node: {0}, Exception: {1}", FileKeyValue.Key, se.Message));
                        }
                        else
                        {
                            if (!cGlobal.bPromptNoramlReboot)
                            {
                                cGlobal.bPromptNoramlReboot = true;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Other failures are logged and take the same native-clean fallback.
                        oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: DeleteQurantineRegistryAfterBackup: Unable to delete Node: {0}, Exception: {1}", FileKeyValue.Key, ex.Message));
                        if (!oNativeClean.AddRegistryToNativeClean(string.Format(@"{0}\{1}\{2}", sRegHive, sRegKeyPath, sRegValueName)))
                        {
                            oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: DeleteQurantineRegistryAfterBackup: Unable to delete Node: {0}, Exception: {1}", FileKeyValue.Key, ex.Message));
                        }
                        else
                        {
                            if (!cGlobal.bPromptNoramlReboot)
                            {
                                cGlobal.bPromptNoramlReboot = true;
                            }
                        }
                    }
                }

                oRegToDelete.Clear();

                foreach (cFoundItems oItem in oRegFiToChange)
                {
                    try
                    {
                        if (oItem.FoundArea == cEnums.eScanArea.WindowsSettings)
                        {
                            // A Value_5 that parses as an int, such as 1, is written as DWORD;
                            // anything else, such as abc, is written as a string.
                            Microsoft.Win32.RegistryValueKind regDwordKind = RegistryValueKind.DWord;
                            int nValueData = 0;
                            if (!int.TryParse(oItem.Value_5, out nValueData))
                            {
                                regDwordKind = RegistryValueKind.String;
                            }

                            // On 64-bit Windows with ScanIn64View, the key is opened in the 64-bit
                            // view and the value is set only if a value with that name already
                            // exists, compared without case. Otherwise Registry.SetValue writes
                            // it, creating the key when it is missing.
                            if (oItem.ScanIn64View && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                            {
                                RegistryKey oSetRegKey = RegistryOperation._openSubKey(oUtilClass.GetRegistryHive(oItem.Value_1), oItem.Value_2, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);

                                if (oSetRegKey != null)
                                {
                                    if (oSetRegKey.GetValueNames().FirstOrDefault(x => x.ToLower() == oItem.Value_3.ToLower()) != null)
                                    {
                                        oSetRegKey.SetValue(oItem.Value_3, oItem.Value_5, regDwordKind);
                                    }

                                    oSetRegKey.Close();
                                }
                            }
                            else
                            {
                                Registry.SetValue(string.Format(@"{0}\{1}", oItem.Value_1, oItem.Value_2), oItem.Value_3, oItem.Value_5, regDwordKind);
                            }
                            // The same value is then written to the other hive: HKEY_CURRENT_USER
                            // when Value_1 names HKEY_LOCAL_MACHINE, and HKEY_LOCAL_MACHINE
                            // otherwise. This happens only where the key opens writable and the
                            // value name already exists. The test compares against
                            // Registry.LocalMachine.Name, so Value_1 must hold the full hive name
                            // for the first case to match.
                            RegistryKey oSetKLMRegKey = null;

                            if (oItem.Value_1.ToLower() == Registry.LocalMachine.Name.ToLower())
                            {
                                oSetKLMRegKey = Registry.CurrentUser;
                            }
                            else
                            {
                                oSetKLMRegKey = Registry.LocalMachine;
                            }
                            if (oSetKLMRegKey != null)
                            {
                                if (oItem.ScanIn64View && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                                {
                                    oSetKLMRegKey = RegistryOperation._openSubKey(oSetKLMRegKey, oItem.Value_2, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                                }
                                else
                                {
                                    oSetKLMRegKey = oSetKLMRegKey.OpenSubKey(oItem.Value_2, true);
                                }

                                if (oSetKLMRegKey != null)
                                {
                                    if (oSetKLMRegKey.GetValueNames().FirstOrDefault(x => x.ToLower() == oItem.Value_3.ToLower()) != null)
                                    {
                                        oSetKLMRegKey.SetValue(oItem.Value_3, oItem.Value_5, regDwordKind);
                                    }

                                    oSetKLMRegKey.Close();
                                }
                            }

                            // The desktop icon setting is also pushed through cShowDeskTopIcons.
                            if (oItem.WindowsSettingSection == cEnums.eWindowsSettingSection.Show_Desktop_Icon)
                            {
                                cShowDeskTopIcons oDesktopClass = new cShowDeskTopIcons();
                                oDesktopClass.ShowHideIcons(false);
                            }

                            // A restart request wins over log off. The log off flag is set only
                            // while neither flag is set yet, and neither flag is touched once a
                            // normal reboot is already pending.
                            if (!cGlobal.bPromptNoramlReboot)
                            {
                                if (oItem.RebootType == cEnums.eRestartType.Restart)
                                    cGlobal.bPromptNoramlReboot = true;
                                if (!cGlobal.bPromptLogOff && !cGlobal.bPromptNoramlReboot)
                                {
                                    if (oItem.RebootType == cEnums.eRestartType.LogOff)
                                        cGlobal.bPromptLogOff = true;
                                }
                            }
                        }
                        else
                        {
                            // Outside Windows settings the data is always written as a string.
                            Registry.SetValue(string.Format(@"{0}\{1}", oItem.Value_1, oItem.Value_2), oItem.Value_3, oItem.Value_5, RegistryValueKind.String);
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: DeleteQurantineRegistryAfterBackup: Unable to change data of reg valuename : {0}, Exception: {1}", oItem.Value_2, ex.Message));
                    }
                }
                oRegFiToChange.Clear();

                // Items in this list were queued as AddValue, so on 64-bit Windows the key is
                // opened in the 64-bit view. A missing key is created through the hive's
                // CreateSubKey. With an empty Value_3 the pass only makes sure the key exists.
                foreach (cFoundItems oItem in oRegFiToAdd)
                {
                    try
                    {
                        RegistryKey oSetRegKey = oUtilClass.GetRegistryHive(oItem.Value_1);

                        if (oItem.ActionToPerform == cEnums.eActionToPerform.AddValue && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                        {
                            oSetRegKey = RegistryOperation._openSubKey(oSetRegKey, oItem.Value_2, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                        }
                        else
                        {
                            oSetRegKey = oSetRegKey.OpenSubKey(oItem.Value_2, true);
                        }
                        if (oSetRegKey == null)
                        {
                            oSetRegKey = oUtilClass.GetRegistryHive(oItem.Value_1).CreateSubKey(oItem.Value_2);
                        }

                        if (!string.IsNullOrEmpty(oItem.Value_3))
                        {
                            oSetRegKey.SetValue(oItem.Value_3, oItem.Value_5, RegistryValueKind.String);
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: DeleteQurantineRegistryAfterBackup: Unable to change data of reg valuename : {0}, Exception: {1}", oItem.Value_2, ex.Message));
                    }
                }
                oRegFiToAdd.Clear();
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: {0}: {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// When Backup is true, backs up a key or a value to RegistryFilePath; when false, imports
        /// RegistryFilePath. A whole key (empty RegVal) goes through cmd.exe running reg export or
        /// reg import. A single value is read through the registry API and written as text, with no
        /// process started. After a successful restore the imported file is deleted.
        /// </summary>
        public bool Backup_Restore_Registry(string RegistryFilePath, bool Backup, string RegKey, string RegVal)
        {
            bool bRetVal = false;
            string sBackUpFile = string.Empty;
            string sExportedFile = string.Empty;

            try
            {
                // Used only as the temp file name: file for a whole key, path for a value.
                string sToken = string.IsNullOrEmpty(RegVal) ? "file" : "path";
                string sSysPath = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM);
                // On x64, cmd.exe is taken from the path for CSIDL_SYSTEMX86, otherwise from
                // CSIDL_SYSTEM.
                if (cWin32APIs.GetPlatform().Equals(cEnums.Platform.X64))
                {
                    sSysPath = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEMX86);
                }

                string sCmdArgs = string.Empty;
                if (Backup)
                {
                    if (string.IsNullOrEmpty(RegVal))
                    {
                        #region [ Entire Path ]
                        sCmdArgs = string.Format("/C reg export \"{0}\" \"{1}\" /Y ", RegKey, RegistryFilePath);

                        // When the target file already exists, the export goes to a temp file so
                        // that /Y does not overwrite the earlier content. The temp file's bytes
                        // are later handed to WriteToRegFile for RegistryFilePath.
                        if (File.Exists(RegistryFilePath))
                        {
                            sExportedFile = Path.Combine(oUtilClass.GetTempExtPathWithRandID(true), sToken);
                            sCmdArgs = string.Format("/C reg export \"{0}\" \"{1}\" /Y ", RegKey, sExportedFile);
                        }
                        #endregion [ Entire Path ]
                    }
                }
                else
                {
                    //for restore we will use .reg import command
                    sCmdArgs = string.Format("/c reg import \"{0}\" ", RegistryFilePath);
                }

                // A double quote in the file path or key would end the quoted argument early on
                // the cmd line, so such input is refused before anything runs.
                if (string.IsNullOrEmpty(RegVal))
                {
                    if ((RegistryFilePath ?? string.Empty).Contains("\"") || (RegKey ?? string.Empty).Contains("\""))
                    {
                        oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: Backup_Restore_Registry: invalid character in argument :: Registry : {0}", RegKey));
                        return false;
                    }

                    // A non-zero exit code from cmd.exe is treated as failure, and the method then
                    // returns false.
                    if (oUtilClass.ExecuteProcess(Path.Combine(sSysPath, @"cmd.exe"), sCmdArgs, false, true, true) != 0)
                    {
                        #region [ Suppose to be Process Failed ]
                        if (Backup)
                        {
                            Console.WriteLine("REG.EXE FAILED: PRESS ENTER IF U WANT TO RESTORE IT MANUALLY");
                            string sKey = Console.ReadLine();
                            if (!sKey.ToLower().Contains(@"enter"))
                            {
                                bRetVal = false;
                            }
                        }
                        #endregion [ Suppose to be Process Failed ]
                    }
                    else
                    {
                        if (Backup)
                        {
                            #region [ Extracting Value from exported file ]

                            // The new export is read, deleted, and its bytes are written by
                            // WriteToRegFile to RegistryFilePath. bIsTemp is passed on to both
                            // helpers.
                            string sFullPathToRead = RegistryFilePath;

                            bool bIsTemp = false;
                            if (!string.IsNullOrEmpty(sExportedFile))
                            {
                                sFullPathToRead = sExportedFile;
                                bIsTemp = true;
                            }

                            if (File.Exists(sFullPathToRead))
                            {
                                //Read the Exported .REG file
                                byte[] ofileBin = oUtilClass.ReadFromFileAsBinary(sFullPathToRead, bIsTemp);
                                File.Delete(sFullPathToRead);

                                //writing to .reg file
                                oUtilClass.WriteToRegFile(ofileBin, RegistryFilePath, bIsTemp);

                                // The folder made by GetTempExtPathWithRandID is removed once it
                                // holds no files.
                                if (!string.IsNullOrEmpty(sExportedFile))
                                {
                                    if (Directory.GetFiles(Path.GetDirectoryName(sFullPathToRead)).Length == 0)
                                    {
                                        Directory.Delete(Path.GetDirectoryName(sFullPathToRead), bIsTemp);
                                    }
                                }
                            }
                            else
                            {
                                Directory.Exists(sFullPathToRead.Substring(0, sFullPathToRead.LastIndexOf(@"\")));
                            }
                            #endregion [ Extracting Value from exported file ]
                        }
                        else
                        {
                            // After a successful import the .reg file is removed, so its folder
                            // can later be found empty.
                            if (File.Exists(RegistryFilePath))
                            {
                                File.Delete(RegistryFilePath);
                            }
                        }

                        bRetVal = true;
                    }
                }
                else
                {
                    #region [ CurrentValue and valueKind for exact restore ]
                    // RegKey is split at its first backslash into hive and subkey, opened
                    // read-only, and the current data and kind are saved. The text starts with a
                    // {New=No} marker when the backup file already exists and {New=Yes} when it
                    // does not, followed by the bracketed key and the value line. If the key does
                    // not open, nothing is written and true is still returned; a missing value
                    // makes GetValueKind throw, which gives false.
                    string sKey = RegKey.Substring(0, RegKey.IndexOf(@"\"));
                    string sSubKeyName = RegKey.Substring(RegKey.IndexOf(@"\") + 1);

                    RegistryKey rKey = oUtilClass.GetRegistryHive(sKey).OpenSubKey(sSubKeyName);
                    if (rKey != null)
                    {
                        object oOldValue = rKey.GetValue(RegVal);
                        RegistryValueKind oOldkind = rKey.GetValueKind(RegVal);

                        string sCabKey = string.Empty;
                        if (File.Exists(RegistryFilePath))
                        {
                            sCabKey = "{{()}}{New=No}[" + RegKey + "]";
                        }
                        else
                        {
                            sCabKey = "{{()}}{New=Yes}[" + RegKey + "]";
                        }
                        sCabKey = sCabKey + GetRegistryValueString(RegVal, oOldValue, oOldkind);
                        byte[] ofileBin = Encoding.UTF8.GetBytes(sCabKey);
                        oUtilClass.WriteToRegFile(ofileBin, RegistryFilePath, false);

                        rKey.Close();
                        rKey = null;
                    }
                    #endregion [ CurrentValue and valueKind for exact restore ]
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: {0}: {1} :: Registry : {2} ", RegistryFilePath, RegKey, ex.Message));
            }

            return bRetVal;
        }

        /// <summary>
        /// Formats one value as text ending with a blank line. A DWORD named Start holding 2 gives
        /// Start dword:2. A binary value Data holding bytes 01 and AB gives Data hex: 01,AB. A
        /// string value Path holding C:\x gives Path="C:\\x", with the backslash doubled. Kinds not
        /// listed, such as QWord, yield an empty string.
        /// </summary>
        public string GetRegistryValueString(string RegValueName, object RegValue, RegistryValueKind oRegValueKind)
        {
            string sVal = string.Empty;

            try
            {
                //Return the value as .reg file compatible string.
                switch (oRegValueKind)
                {
                    case RegistryValueKind.Binary:
                        sVal = string.Format("{0} {1}\r\n{2}\r\n\r\n", RegValueName, "hex:", BitConverter.ToString((byte[])RegValue).Replace('-', ','));
                        break;
                    case RegistryValueKind.DWord:
                        sVal = string.Format("{0} {1}{2}\r\n\r\n", RegValueName, "dword:", RegValue);
                        break;
                    case RegistryValueKind.ExpandString:
                        sVal = string.Format("{0}=\"{1}\"\r\n\r\n", RegValueName, RegValue);
                        break;
                    case RegistryValueKind.MultiString:
                        sVal = string.Format("{0}=\"{1}\"\r\n\r\n", RegValueName, RegValue);
                        break;
                    case RegistryValueKind.String:
                        sVal = string.Format("{0}=\"{1}\"\r\n\r\n", RegValueName, RegValue.ToString().Replace("\\", @"\\"));
                        break;
                    case RegistryValueKind.Unknown:
                        sVal = string.Format("{0}{1}\r\n\r\n", RegValueName, RegValue);
                        break;
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: {0}: {1} :: Registry Value : {2}", this, ex.Message, RegValueName));
            }
            return sVal;
        }
        #endregion [ Quarantine ]

        #region [ Result Functions ]

        /// <summary>
        /// Archives every subfolder of the quarantine location into a sibling file with the
        /// quarantine extension. It reads the field directly, so QuarantineLocation must have been
        /// read or set first. Returns true unless an exception propagates.
        /// </summary>
        public bool CompressQuarantineSpyware()
        {
            foreach (string sDir in Directory.GetDirectories(sQuarantineLocation))
            {
                oZip.CreateArchive(sDir + cGlobal.QUARANTINE_FILE_EXT, sDir);
            }

            return true;
        }

        /// <summary>
        /// Encodes the name the same way GetRandomQFolder does, so the archive lands next to the
        /// folder the items were copied into. It uses the lowest compression level.
        /// </summary>
        public bool CompressQuarantineSpyware(string sSpywareName)
        {
            sSpywareName = oUtilClass.EncodeSpywareName(sSpywareName);
            string sQuarantineSpwName = Path.Combine(sQuarantineLocation, sSpywareName);
            oZip.Compressionlevel = Xceed.Compression.CompressionLevel.Lowest;
            return oZip.CreateArchive(sQuarantineSpwName + cGlobal.QUARANTINE_FILE_EXT, sQuarantineSpwName, true);
        }

        /// <summary>
        /// Builds a display list from two queries. Rows from QUARANTINE_TABLE show their stored
        /// path. For rows from QUARANTINE_TABLE_SELECT_TYPE, the item is extracted from its archive
        /// into a fresh temp folder and the file's text is shown instead; that folder is deleted
        /// after each row. Both queries end with the EncryptString form of the Registry type name,
        /// closed by the quote and semicolon added here. An exception stops the scan and returns
        /// the items gathered so far.
        /// </summary>
        public List<cFoundItems> GetQuarantineList()
        {
            List<cFoundItems> oQItemLst = new List<cFoundItems>();
            try
            {
                DataSet dsQRForThisSpyware = oSQLiteFunction.SelectData(cGlobal.QUARANTINE_TABLE + oUtilClass.EncryptString(cEnums.eDbType.Registry.ToString()) + "';");

                for (int i = 0; i < dsQRForThisSpyware.Tables[0].Rows.Count; i++)
                {
                    cFoundItems oThisSpyInfo = new cFoundItems();
                    oThisSpyInfo.FoundType = (cEnums.eDbType)Enum.Parse(typeof(cEnums.eDbType), oUtilClass.EncryptString(dsQRForThisSpyware.Tables[0].Rows[i]["l_quantinetype"].ToString()));
                    oThisSpyInfo.DisplayValue = oUtilClass.EncryptString(dsQRForThisSpyware.Tables[0].Rows[i]["l_valuename"].ToString());
                    oThisSpyInfo.SpywareName = oUtilClass.EncryptString(dsQRForThisSpyware.Tables[0].Rows[i]["l_spyname"].ToString());
                    oQItemLst.Add(oThisSpyInfo);
                }
                dsQRForThisSpyware.Dispose();

                DataSet dsQRForThisSpywareIndex = oSQLiteFunction.SelectData(cGlobal.QUARANTINE_TABLE_SELECT_TYPE + oUtilClass.EncryptString(cEnums.eDbType.Registry.ToString()) + "';");

                for (int i = 0; i < dsQRForThisSpywareIndex.Tables[0].Rows.Count; i++)
                {
                    string ZipFile = oUtilClass.EncryptString(dsQRForThisSpywareIndex.Tables[0].Rows[i]["l_quarantinepath"].ToString());
                    string ZipFileName = oUtilClass.EncryptString(dsQRForThisSpywareIndex.Tables[0].Rows[i]["l_qitemlocation"].ToString());
                    string sQRFetchFolder = oUtilClass.GetTempExtPathWithRandID(true);

                    string MainFilePath = Path.Combine(sQRFetchFolder, ZipFileName);

                    oZip.ExtractArchiveFiles(ZipFile, sQRFetchFolder, ZipFileName, ZipFileName, string.Empty, false, false);

                    if (File.Exists(MainFilePath))
                    {
                        string sValue = oUtilClass.ReadFromFile(MainFilePath);

                        // Bare line feeds are dropped and CRLF pairs are kept: a\nb\r\nc becomes
                        // ab\r\nc.
                        sValue = Regex.Replace(sValue, @"(?<!\r)\n", string.Empty);
                        sValue.TrimEnd(new char[] { });

                        cFoundItems oThisQRDetails = new cFoundItems();
                        oThisQRDetails.FoundType = (cEnums.eDbType)Enum.Parse(typeof(cEnums.eDbType), oUtilClass.EncryptString(dsQRForThisSpywareIndex.Tables[0].Rows[i]["l_quantinetype"].ToString()));
                        oThisQRDetails.DisplayValue = sValue;
                        oThisQRDetails.SpywareName = oUtilClass.EncryptString(dsQRForThisSpywareIndex.Tables[0].Rows[i]["l_spyname"].ToString());
                        oQItemLst.Add(oThisQRDetails);
                    }
                    Directory.Delete(sQRFetchFolder, true);
                }
                dsQRForThisSpywareIndex.Dispose();
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile(this + ": GetQuarantineList() " + ex.Message);
            }

            return oQItemLst;
        }

        /// <summary>
        /// Runs the grouped query and maps each l_spyname through EncryptString for display. This
        /// method has no try, so database errors reach the caller.
        /// </summary>
        public DataSet GetGroupedQuarantineList()
        {
            DataSet dsQRForThisSpyware = oSQLiteFunction.SelectData(cGlobal.QUARANTINE_GROUP);
            if (dsQRForThisSpyware.Tables.Count > 0)
            {
                for (int i = 0; i < dsQRForThisSpyware.Tables[0].Rows.Count; i++)
                {
                    dsQRForThisSpyware.Tables[0].Rows[i]["l_spyname"] = oUtilClass.EncryptString(dsQRForThisSpyware.Tables[0].Rows[i]["l_spyname"].ToString());
                }
            }
            return dsQRForThisSpyware;
        }

        #endregion [ Result Functions ]

        #region [ Restore & Delete Functions ]

        /// <summary>
        /// Restores quarantined items for one name, several names separated by semicolons, or every
        /// item when the name is empty. An empty name asks for confirmation when a handler is
        /// attached; without a handler, everything is restored. Each row goes to
        /// QuarantineRestoreItemsBySpywareName, which needs the oQRValue set up here, and the
        /// result is true only if every row succeeds.
        /// </summary>
        public bool QuarantineRestoreItems(string sNameFromUser)
        {
            bool bRetVal = true;
            try
            {
                if (_ShowQuarantineRestoreInit != null)
                {
                    _ShowQuarantineRestoreInit(cResourceManager.LoadString("PREPARING_ITEMS_TO_RESTORE"));
                }

                if (oQRValue == null)
                {
                    oQRValue = new List<string>();
                }

                string sCondn = string.Empty;
                if (!string.IsNullOrEmpty(sNameFromUser))
                {
                    if (sNameFromUser.Contains(";"))
                    {
                        StringBuilder sSpyNames = new StringBuilder();
                        // Every name is prefixed with " OR "; the first one is dropped, so the
                        // condition reads "(l_spyname = ... OR l_spyname = ...)".
                        sNameFromUser.Split(';').All(x => { sSpyNames.Append(" OR l_spyname = '" + EscapeSqlValue(oUtilClass.EncryptString(x)) + "'"); return true; });
                        sSpyNames.Remove(0, 4);

                        sCondn = " AND (" + sSpyNames.ToString() + ") ";
                    }
                    else
                    {
                        sCondn = " AND l_spyname = '" + EscapeSqlValue(oUtilClass.EncryptString(sNameFromUser)) + "' ";
                    }
                }
                else if (oAskForConfirmationEvent != null)
                {
                    if (!oAskForConfirmationEvent(cResourceManager.LoadString("DO_U_WANT_TO_RESTORE_ALL_ITEMS")))
                    {
                        ExposeQRDelegateProperties(cResourceManager.LoadString("RESTORE_CANCELLED_BY_USER"), true, string.Empty, 0, 0);
                        return false;
                    }
                }

                // QUARANTINE_TABLE_SELECT_FILENAMES must end where an AND condition can follow.
                // With the empty condition, every row is selected.
                DataSet dsQRToThisSpyware = oSQLiteFunction.SelectData(cGlobal.QUARANTINE_TABLE_SELECT_FILENAMES + sCondn);
                if (dsQRToThisSpyware.Tables[0].Rows.Count > 0)
                {
                    bRetVal = true;
                    for (int currCount = 0; currCount < dsQRToThisSpyware.Tables[0].Rows.Count; currCount++)
                    {
                        while (bPauseQuarantine)
                        {
                            Thread.Sleep(200);
                        }
                        // Abort returns false at once, without the finished event.
                        if (bAbortQuarantine)
                        {
                            return false;
                        }

                        // The name is read through EncryptString and encoded the same way
                        // GetRandomQFolder encodes names. It is used in progress messages and
                        // passed to DeleteSpywareFromQMasterIfBlank.
                        string sSpywareName = oUtilClass.EncodeSpywareName(oUtilClass.EncryptString(dsQRToThisSpyware.Tables[0].Rows[currCount]["l_spyname"].ToString()));

                        if (!QuarantineRestoreItemsBySpywareName(dsQRToThisSpyware.Tables[0].Rows[currCount], sSpywareName, currCount, dsQRToThisSpyware.Tables[0].Rows.Count))
                        {
                            bRetVal = false;
                        }
                    }
                    if (bRetVal)
                    {
                        if (_ShowQuarantineRestoreFinished != null)
                        {
                            _ShowQuarantineRestoreFinished(cResourceManager.LoadString("RESTORE_TASK_COMPLETED"));
                        }
                    }
                    else
                    {
                        if (_ShowQuarantineRestoreFinished != null)
                        {
                            _ShowQuarantineRestoreFinished(cResourceManager.LoadString("RESTORE_FAILED"));
                        }
                    }
                }
                else
                {
                    // With no matching rows, the QUARANTINE_DELETE statement is run and the given
                    // names are dropped from dicSpywareId before reporting that nothing was found.
                    oSQLiteFunction.deleteData(cGlobal.QUARANTINE_DELETE + sCondn.Replace("l_spyname", string.Empty));

                    if ((dicSpywareId != null))
                    {
                        List<string> lstSpynames = sNameFromUser.Split(';').ToList();
                        dicSpywareId = dicSpywareId.Where(x => !lstSpynames.Contains(x.Key)).ToDictionary(k => k.Key, v => v.Value);
                    }
                    if (_ShowQuarantineRestoreFinished != null)
                    {
                        _ShowQuarantineRestoreFinished(cResourceManager.LoadString("NO_QUARANTINED_ITEM_FOUND"));
                    }
                }

                dsQRToThisSpyware.Dispose();
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: QuarantineRestoreItems: Spynames: {0} :: Ex {1}", sNameFromUser, ex.Message));
            }
            finally
            {
                // oQRValue is discarded so the next run does not treat this run's paths as
                // duplicates.
                if (oQRValue != null)
                {
                    oQRValue.Clear();
                    oQRValue = null;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Restores one row. It checks free space on the target drive, skips duplicates of an
        /// earlier row in the same run, then recreates a folder or extracts the item from its
        /// archive. Registry backups are imported. The row is removed on success, and the master
        /// row is dropped if it has no items left. Returns false on low space, a failed import, a
        /// failed extraction or an exception.
        /// </summary>
        internal bool QuarantineRestoreItemsBySpywareName(DataRow dr, string sSpywareName, int index, int count)
        {
            bool bret = true;

            try
            {
                int spymasterid = Convert.ToInt32(dr["l_spyparentid"]);


                // Built from the spyware name passed in and lower-cased, but the extraction below
                // reads the archive path stored in the row instead, so changing this name alone
                // changes nothing restored.
                string QFileName = Path.Combine(QuarantineLocation, sSpywareName + cGlobal.QUARANTINE_FILE_EXT).ToLower();

                // The row as InsertQItemInDB writes it: l_valuename is the place the item is put
                // back to, l_quarantinepath the archive and l_qitemlocation the item's name in it.
                string sItemSpywarePath = oUtilClass.EncryptString(dr["l_valuename"].ToString());
                string QItemLocation = oUtilClass.EncryptString(dr["l_quarantinepath"].ToString().ToLower());
                string sValueName = oUtilClass.EncryptString(dr["l_qitemlocation"].ToString());
                cEnums.eDbType QItemType = (cEnums.eDbType)Enum.Parse(typeof(cEnums.eDbType), oUtilClass.EncryptString(dr["l_quantinetype"].ToString()));

                // The place must contain a path separator; without one, LastIndexOf returns -1,
                // Substring throws, and the catch below reports this row as failed.
                string RootDir = sItemSpywarePath.Substring(0, sItemSpywarePath.LastIndexOf(Path.DirectorySeparatorChar));
                string ExZipFileName = sItemSpywarePath.Substring(sItemSpywarePath.LastIndexOf(Path.DirectorySeparatorChar) + 1);

                // With too little free space on the target's drive, the row is left in place, the
                // message is reported, and the row counts as failed.
                if (!cWin32APIs.IsMinDiskAvalaible(Path.GetPathRoot(sItemSpywarePath)))
                {
                    oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: QuarantineRestoreItemsBySpywareName: not enough space in drive: {0} :: {1}", sSpywareName, cResourceManager.LoadString("MSG_CANCEL_QRITEM_RESTORE_NOT_ENOUGH_DISK_SPACE")));
                    ExposeQRDelegateProperties(cResourceManager.LoadString("MSG_CANCEL_QRITEM_RESTORE_NOT_ENOUGH_DISK_SPACE"), true, sSpywareName, index + 1, count);
                    Thread.Sleep(100);
                    return false;
                }

                // oQRValue spans the whole restore run, so a second row with the same place to
                // restore to is treated as already restored: its row is deleted and it counts as
                // success without any extraction.
                if (!oQRValue.Contains(sItemSpywarePath))
                {
                    oQRValue.Add(sItemSpywarePath);
                }
                else
                {
                    oSQLiteFunction.deleteData(cGlobal.QUARANTINE_DELETE_BY_VALUENAME + "'" + EscapeSqlValue(dr["l_valuename"].ToString()) + "'");
                    ExposeQRDelegateProperties(string.Format(cResourceManager.LoadString("MSG_RESTORE_ITEM_DELETED_DUE_TO_SAME_FILE"), sSpywareName), true, sSpywareName, index + 1, count);
                    DeleteSpywareFromQMasterIfBlank(spymasterid, sSpywareName);
                    return true;
                }

                // A folder is recreated only when it is missing, and only then is its row removed.
                // An existing folder leaves its row in the database.
                if (QItemType.Equals(cEnums.eDbType.Folders))
                {
                    if (!Directory.Exists(sItemSpywarePath))
                    {
                        Directory.CreateDirectory(sItemSpywarePath);
                        oSQLiteFunction.deleteData(cGlobal.QUARANTINE_DELETE_BY_VALUENAME + "'" + EscapeSqlValue(dr["l_valuename"].ToString()) + "'");
                        ExposeQRDelegateProperties(string.Format(cResourceManager.LoadString("MSG_RESTORE_DIR_NOT_FOUND"), sSpywareName), true, sSpywareName, index + 1, count);
                    }
                }
                else
                {
                    // The archive member named by l_qitemlocation is extracted into the directory
                    // part of the destination under the destination's file name. For example, a
                    // destination of C:\Tools\a.exe extracts to C:\Tools as a.exe.
                    if (oZip.ExtractArchiveFiles(QItemLocation, RootDir, ExZipFileName, sValueName, string.Empty, true, true))
                    {
                        if (QItemType.Equals(cEnums.eDbType.Registry))
                        {
                            // For registry rows the destination is the backup file in the spyware
                            // folder. After it is imported, that folder is removed once it has no
                            // files left.
                            if (Backup_Restore_Registry(sItemSpywarePath, false, string.Empty, string.Empty))
                            {
                                if (Directory.Exists(RootDir))
                                {
                                    if (Directory.GetFiles(RootDir).Length == 0)
                                        Directory.Delete(RootDir, true);
                                }
                                oSQLiteFunction.deleteData(cGlobal.QUARANTINE_DELETE_BY_VALUENAME + "'" + EscapeSqlValue(dr["l_valuename"].ToString()) + "'");
                                ExposeQRDelegateProperties(string.Format(cResourceManager.LoadString("MSG_RESTORE_REG_SUCC"), sSpywareName), true, sSpywareName, index + 1, count);
                            }
                            else
                            {
                                ExposeQRDelegateProperties(string.Format(cResourceManager.LoadString("MSG_RESTORE_FAILED_COULD_BE_ALREADY_EXIST"), sSpywareName), true, sSpywareName, index + 1, count);
                                bret = false;
                            }
                        }
                        else
                        {
                            oSQLiteFunction.deleteData(cGlobal.QUARANTINE_DELETE_BY_VALUENAME + "'" + EscapeSqlValue(dr["l_valuename"].ToString()) + "'");
                            ExposeQRDelegateProperties(string.Format(cResourceManager.LoadString("MSG_RESTORE_ITEM_SUCCESSFUL"), sSpywareName), true, sSpywareName, index + 1, count);
                        }
                    }
                    else
                    {
                        // A failed extraction still removes the row, so it is not offered for
                        // restore again, and the row counts as failed.
                        oSQLiteFunction.deleteData(cGlobal.QUARANTINE_DELETE_BY_VALUENAME + "'" + EscapeSqlValue(dr["l_valuename"].ToString()) + "'");
                        ExposeQRDelegateProperties(string.Format(cResourceManager.LoadString("MSG_RESTORE_FAILED_ZIP_NOT_FOUND"), QItemType.ToString(), sSpywareName), true, sSpywareName, index + 1, count);
                        bret = false;
                    }
                }
                // Reached on every path through the method that does not return early.
                DeleteSpywareFromQMasterIfBlank(spymasterid, sSpywareName);
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: QuarantineRestoreItemsBySpywareName: Spywarename: {0}: ex.Message {1}", sSpywareName, ex.Message));
                bret = false;
            }
            return bret;
        }

        /// <summary>
        /// Counts the QUARANTINE rows that still point at the master id. At zero, the master row is
        /// deleted and the name is dropped from dicSpywareId, so a later quarantine of the same
        /// name creates a new master row.
        /// </summary>
        public void DeleteSpywareFromQMasterIfBlank(int sSpywareMasterId, string sSpywareName)
        {
            try
            {
                if (unchecked(oSQLiteFunction.getCount("(" + cGlobal.QUARANTINE + ")", cGlobal.QUARANTINE_PARENTID, cGlobal.QUARANTINE_PARENTID_WHERE + sSpywareMasterId)) == 0)
                {
                    oSQLiteFunction.deleteData(cGlobal.QUARANTINE_MASTER_DELETE + sSpywareMasterId);
                    if (dicSpywareId != null)
                    {
                        dicSpywareId.Remove(sSpywareName);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: DeleteSpywareFromQMasterIfBlank: Parent Id: {0}: ex.Message {1}", sSpywareName, ex.Message));
            }
        }

        /// <summary>
        /// Deletes quarantined archives and their rows for the given names, or for all names when
        /// the argument is empty, after confirmation if a handler is attached. Rows that share an
        /// archive path delete the file once; the later rows only have their own rows removed. A
        /// row is removed whether or not its file delete worked, and any failed delete turns the
        /// final message into DELETE_FAILED.
        /// </summary>
        public void QuarantineDeleteItems(string sNameFromUser)
        {
            try
            {
                if (_ShowQuarantineDeleteInit != null)
                {
                    _ShowQuarantineDeleteInit(cResourceManager.LoadString("PREPARING_ITEMS_TO_DELETE"));
                }

                if (oQRValue == null)
                {
                    oQRValue = new List<string>();
                }
                else
                {
                    oQRValue.Clear();
                }

                string sCondn = string.Empty;
                if (!string.IsNullOrEmpty(sNameFromUser))
                {
                    if (sNameFromUser.Contains(";"))
                    {
                        StringBuilder sSpyNames = new StringBuilder();
                        // Same " OR "-prefixed construction as the restore path, the first " OR "
                        // dropped.
                        sNameFromUser.Split(';').All(x => { sSpyNames.Append(" OR l_spyname = '" + EscapeSqlValue(oUtilClass.EncryptString(x)) + "'"); return true; });
                        sSpyNames.Remove(0, 4);

                        sCondn = " AND (" + sSpyNames.ToString() + ") ";
                    }
                    else
                    {
                        sCondn = " AND l_spyname = '" + EscapeSqlValue(oUtilClass.EncryptString(sNameFromUser)) + "' ";
                    }
                }
                else if (oAskForConfirmationEvent != null)
                {
                    if (!oAskForConfirmationEvent(cResourceManager.LoadString("SURE_YOU_WANT_TO_DELETE_QITEMS")))
                    {
                        if (_ShowQuarantineDeleteFinished != null)
                        {
                            _ShowQuarantineDeleteFinished(cResourceManager.LoadString("MSG_CANCEL_QDELETE_BY_USER"));
                        }
                        return;
                    }
                }

                DataSet dssFilestobeRemoved = oSQLiteFunction.SelectData(cGlobal.QUARANTINE_TABLE_SELECT_FILENAMES + sCondn);
                if (dssFilestobeRemoved.Tables[0].Rows.Count > 0)
                {
                    bool bPreviousDeleteSuccess = true;
                    for (int currCount = 0; currCount < dssFilestobeRemoved.Tables[0].Rows.Count; currCount++)
                    {
                        while (bPauseQuarantine)
                        {
                            Thread.Sleep(200);
                        }
                        // Abort leaves the remaining rows untouched and returns without the
                        // finished event.
                        if (bAbortQuarantine)
                        {
                            return;
                        }

                        string sSpyName = oUtilClass.EncodeSpywareName(oUtilClass.EncryptString(dssFilestobeRemoved.Tables[0].Rows[currCount]["l_spyname"].ToString()));
                        string sSPath = oUtilClass.EncryptString(dssFilestobeRemoved.Tables[0].Rows[currCount]["l_quarantinepath"].ToString());

                        // Here oQRValue holds archive paths, not the destinations it holds during
                        // restore.
                        if (oQRValue.Contains(sSPath))
                        {
                            //clear row if same for multiple entries
                            oSQLiteFunction.deleteData(cGlobal.QUARANTINE_DELETE_BY_QID + dssFilestobeRemoved.Tables[0].Rows[currCount]["l_spyqid"]);
                            // Progress receives the 0-based index, while the message shows the
                            // 1-based one.
                            ExposeQDDelegateProperties(string.Format(cResourceManager.LoadString("DELETE_DUPLICATE_QITEM"), sSpyName, currCount + 1, dssFilestobeRemoved.Tables[0].Rows.Count), false, sSpyName, currCount, dssFilestobeRemoved.Tables[0].Rows.Count);
                            continue;
                        }
                        else
                        {
                            oQRValue.Add(sSPath);
                        }

                        if (oUtilClass.DeleteFileSystemItem(sSPath))
                        {
                            ExposeQDDelegateProperties(string.Format(cResourceManager.LoadString("DELETE_QITEM"), sSpyName, currCount + 1, dssFilestobeRemoved.Tables[0].Rows.Count), false, sSpyName, currCount, dssFilestobeRemoved.Tables[0].Rows.Count);
                        }
                        else
                        {
                            bPreviousDeleteSuccess = false;
                            ExposeQDDelegateProperties(string.Format(cResourceManager.LoadString("DELETE_DUPLICATE_QITEM_FAILED"), sSpyName, currCount + 1, dssFilestobeRemoved.Tables[0].Rows.Count), false, sSpyName, currCount, dssFilestobeRemoved.Tables[0].Rows.Count);
                        }
                        oSQLiteFunction.deleteData(cGlobal.QUARANTINE_DELETE_BY_QID + dssFilestobeRemoved.Tables[0].Rows[currCount]["l_spyqid"]);
                        // The master row is removed once its last item row is gone.
                        DeleteSpywareFromQMasterIfBlank(Convert.ToInt32(dssFilestobeRemoved.Tables[0].Rows[currCount]["l_spyparentid"]), sSpyName);
                    }

                    if (bPreviousDeleteSuccess)
                    {
                        if (_ShowQuarantineDeleteFinished != null)
                        {
                            _ShowQuarantineDeleteFinished(cResourceManager.LoadString("QUARANTINED_SELECTED_ITEM_DELETED"));
                        }
                    }
                    else
                    {
                        if (_ShowQuarantineDeleteFinished != null)
                        {
                            _ShowQuarantineDeleteFinished(cResourceManager.LoadString("DELETE_FAILED"));
                        }
                    }
                }
                else
                {
                    // Same handling as the restore path when no rows match: the delete statement
                    // runs, the names are dropped from dicSpywareId, and NO_QUARANTINE_FOUND is
                    // reported.
                    oSQLiteFunction.deleteData(cGlobal.QUARANTINE_DELETE + sCondn.Replace("l_spyname", string.Empty));

                    if ((dicSpywareId != null))
                    {
                        List<string> lstSSpywareName = sNameFromUser.Split(';').ToList();
                        dicSpywareId = dicSpywareId.Where(x => !lstSSpywareName.Contains(x.Key)).ToDictionary(k => k.Key, v => v.Value);
                    }

                    if (_ShowQuarantineDeleteFinished != null)
                    {
                        _ShowQuarantineDeleteFinished(cResourceManager.LoadString("NO_QUARANTINE_FOUND"));
                    }
                }
                dssFilestobeRemoved.Dispose();
                dssFilestobeRemoved = null;
            }
            catch (Exception ex)
            {
                oUtilClass.WriteToFile(string.Format("cQuarantineSpyware: QuarantineDeleteItems: {0} : Ex :{1}", sNameFromUser, ex.Message));
            }
            finally
            {
                if (oQRValue != null)
                {
                    oQRValue.Clear();
                    oQRValue = null;
                }
            }
            return;
        }

        #endregion [ Restore & Delete Functions ]
    }
}
