/*
 * Checks a remote server for scan-database or application updates, downloads the files it lists,
 * verifies each by hash and installs them. The constructor reads the current database version and
 * builds the query string. CheckForUpdate fetches a manifest, saves it as an INI file and fills
 * dUpdatesList. StartDownloadUpdates then runs StartDownload, which downloads or reuses each entry
 * and calls InstallUpdates. InstallUpdates applies delta rows to the SQLite tables and collects
 * the same keys in twelve pending collections, which RebuildDatabaseFiles merges into the
 * serialized .dat files. CheckForUpdate must run first, because StartDownload reads
 * dUpdatesList[0].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ScanEngine.Core;
using ScanEngine.Data;
using ScanEngine.Utils;
using System.Diagnostics;


namespace ScanEngine.Updator
{
    public class cXUpdator
    {
        /// <summary>
        /// Base address of the update server; CheckForUpdate appends sUpdateParams to it to form
        /// the manifest request.
        /// </summary>
        private string sUpdateUrl;
        private string sUpdateParams;
        /// <summary>
        /// Highest version id in the DBVERSION table, or 0 when that table is missing; it is
        /// re-read before each check and after each install.
        /// </summary>
        private uint nCurrentUpdateVersion;
        private string sProductName;
        private string sApplicationId;
        private string sMachineID;
        private int nDaysLeft;
        private string sUpdateParamsAdvanced;
        /// <summary>
        /// Polled before the download starts, before each file and after each buffer read; once
        /// true, the next check returns DownloadAborted. A file cut off this way stays partial on
        /// disk and fails the hash check on the next run.
        /// </summary>
        private bool bStop;
        /// <summary>
        /// While true, DownloadFile sleeps in 200 ms steps, both before opening the connection and
        /// after every buffer read, so a pause holds the transfer mid-file.
        /// </summary>
        private bool bPause;
        private string sLocalSavePath;
        private string sCurrentVersionDate;
        /// <summary>
        /// Reset to 0 at the start of each file in StartDownload, together with GTotalFileSize.
        /// </summary>
        private long GTotalDownloadedBytes;
        private long GTotalFileSize;
        /// <summary>
        /// Passed to every ExtractArchive call, both for delta archives and for the
        /// complete-database archive; the constructor sets it from a constant.
        /// </summary>
        private string sExtractPassword = string.Empty;

        public string CurrentVersionDate
        {
            get { return sCurrentVersionDate; }
            set { sCurrentVersionDate = value; }
        }
        public string LocalSavePath
        {
            get { return sLocalSavePath; }
            set { sLocalSavePath = value; }
        }
        public string UpdateUrl
        {
            get { return sUpdateUrl; }
            set { sUpdateUrl = value; }
        }
        public string UpdateParams
        {
            get { return sUpdateParams; }
            set { sUpdateParams = value; }
        }
        public uint CurrentUpdateVersion
        {
            get { return nCurrentUpdateVersion; }
            set { nCurrentUpdateVersion = value; }
        }
        public string ProductName
        {
            get { return sProductName; }
            set { sProductName = value; }
        }
        public string ApplicationId
        {
            get { return sApplicationId; }
            set { sApplicationId = value; }
        }
        public string MachineID
        {
            get { return sMachineID; }
            set { sMachineID = value; }
        }
        public int DaysLeft
        {
            get { return nDaysLeft; }
            set { nDaysLeft = value; }
        }
        public string UpdateParamsAdvanced
        {
            get { return sUpdateParamsAdvanced; }
            set { sUpdateParamsAdvanced = value; }
        }
        /// <summary>
        /// Read only by the download loops, so setting it from an event handler or from another
        /// thread ends the run at the next check.
        /// </summary>
        public bool Stop
        {
            get { return bStop; }
            set { bStop = value; }
        }
        public bool Pause
        {
            get { return bPause; }
            set { bPause = value; }
        }

        /// <summary>
        /// Helpers shared by all methods; oSqlFunc keeps the connection to the main database that
        /// the constructor opens and that GetDatabaseVersionDetails and buildIndex use.
        /// </summary>
        public CUtils oUtils;
        public cSQliteFunction oSqlFunc;
        public cSerializer oSerializer;
        public cLoadDatabase oLoadDatabase;
        public cUnrarWrapper oUnRar;

        /// <summary>
        /// One instance is reused by every progress helper, and each call overwrites its fields
        /// before raising. A handler that keeps the reference will therefore see later messages.
        /// StartDownloadUpdates also reads CustomMessage from it for the final event.
        /// </summary>
        public cProgressArgs oUpdateProgressClass;


        private System.Threading.Thread UpdateThread;
        private int iTotalNofofUpdates;
        /// <summary>
        /// Counts the files handled so far in StartDownload, starting at 1 for the first file, and
        /// feeds the "n of m downloaded" message and total progress.
        /// </summary>
        private int iThreadCounter;
        private static int iMaxThreadCounter;
        private int iCurrentUpdateIndex;
        /// <summary>
        /// 16384 bytes per read from the response stream in DownloadFile.
        /// </summary>
        const int _bufferSize = 1024 * 16;
        /// <summary>
        /// Manifest entries in manifest order. CheckForUpdate clears and refills the list,
        /// StartDownload sets DownloadedSize on each entry, and InstallUpdates uses the list,
        /// including its last element, to decide when to delete the work folder.
        /// </summary>
        private List<cUpdateDetails> dUpdatesList = new List<cUpdateDetails>();

        /// <summary>
        /// Pending keys for the serialized .dat files. The ToDelete sets are filled by
        /// AddDeltaDataUsingInQuery and the ToAdd sets by AddDeltaDataToDatabase, and only for
        /// types whose .dat file exists. RebuildDatabaseFiles merges and then recreates them. Their
        /// concrete type (HashSet or List) must match LOAD_CONFIGURATION, because
        /// MergeDatabaseCollection casts them on that basis.
        /// </summary>
        private ICollection<ulong> md5ToDelete;
        private ICollection<ulong> signaturesToDelete;
        private ICollection<ulong> filePathsToDelete;
        private ICollection<ulong> foldersToDelete;
        private ICollection<string> cookiesToDelete;
        private ICollection<string> registryToDelete;
        private ICollection<ulong> md5ToAdd;
        private ICollection<ulong> signaturesToAdd;
        private ICollection<ulong> foldersToAdd;
        private ICollection<ulong> filePathsToAdd;
        private ICollection<string> registryToAdd;
        private ICollection<string> cookiesToAdd;

        /// <summary>
        /// Hooks for the user interface. Each is raised only when it has a subscriber, and several
        /// are also gated by bRaiseEvents in CheckForUpdate.
        /// </summary>
        public event delUpdateInitalized oShowUpdateInitializedEvent;
        public event delUpdateProgress oShowUpdateProgress;
        public event delUpdateTotalInitialized oShowUpdateTotalInitializedEvent;
        public event delUpdateTotalProgress oShowUpdateTotalProgress;
        public event delUpdateFinished oShowUpdateFinishedEvent;
        public event delUpdateInstallStatus oShowUpdateInstallEvent;


        /// <summary>
        /// Builds helpers and empty pending collections, reads the installed database version and
        /// publishes it to cGlobal, then prepares the basic request parameters and the local
        /// download folder.
        /// </summary>
        public cXUpdator()
        {
            oUtils = new CUtils();
            oSqlFunc = new cSQliteFunction();
            oSerializer = new cSerializer();
            oLoadDatabase = new cLoadDatabase();
            oUnRar = new cUnrarWrapper();

            // HashSet gives fast set operations when the best-performance mode is chosen; List is
            // used otherwise. Every later creation of these collections follows the same test.
            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
            {
                this.md5ToDelete = new HashSet<ulong>();
                this.signaturesToDelete = new HashSet<ulong>();
                this.filePathsToDelete = new HashSet<ulong>();
                this.foldersToDelete = new HashSet<ulong>();
                this.cookiesToDelete = new HashSet<string>();
                this.registryToDelete = new HashSet<string>();
                this.md5ToAdd = new HashSet<ulong>();
                this.signaturesToAdd = new HashSet<ulong>();
                this.foldersToAdd = new HashSet<ulong>();
                this.filePathsToAdd = new HashSet<ulong>();
                this.registryToAdd = new HashSet<string>();
                this.cookiesToAdd = new HashSet<string>();
            }
            else
            {
                this.md5ToDelete = new List<ulong>();
                this.signaturesToDelete = new List<ulong>();
                this.filePathsToDelete = new List<ulong>();
                this.foldersToDelete = new List<ulong>();
                this.cookiesToDelete = new List<string>();
                this.registryToDelete = new List<string>();
                this.md5ToAdd = new List<ulong>();
                this.signaturesToAdd = new List<ulong>();
                this.foldersToAdd = new List<ulong>();
                this.filePathsToAdd = new List<ulong>();
                this.registryToAdd = new List<string>();
                this.cookiesToAdd = new List<string>();
            }

            // The main database connection must be open before GetDatabaseVersionDetails below,
            // which queries through oSqlFunc.
            oSqlFunc.CreateConnection(EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware), true, false);

            sApplicationId = oUtils.GetApplicationVersion();
            sProductName = oUtils.GetShortProductName();
            sUpdateUrl = oUtils.GetUpdateUrl();
            // Passing the fields as out arguments writes them in place, so nCurrentUpdateVersion
            // already holds the new maximum when the date query inside that method appends it.
            GetDatabaseVersionDetails(out nCurrentUpdateVersion, out sCurrentVersionDate);

            cGlobal.DATABASE_VERSION = nCurrentUpdateVersion;
            cGlobal.DATABASE_DATE = sCurrentVersionDate;

            // The query string carries the application id, the short product name and the
            // installed database version; CheckForUpdate rebuilds it after re-reading the version.
            sUpdateParams = oUtils.GetUpdateParamsBasic(sApplicationId, sProductName, nCurrentUpdateVersion);


            sLocalSavePath = oUtils.GetUpdatePath();
            sExtractPassword = cAlroTra.ADMIN_EMAIL;
            bPause = false;
            bStop = false;
        }

        /// <summary>
        /// Reads the highest version id with getMax and then the date of that version row. Defaults
        /// are 0 and the localized "not available" text, and they are kept when the DBVERSION table
        /// is missing, when the maximum is 0 or when the query finds no row.
        /// </summary>
        public bool GetDatabaseVersionDetails(out uint nVersion, out string sDatabasedate)
        {
            bool bRet = false;
            nVersion = 0;
            sDatabasedate = cResourceManager.LoadString("IDS_NOT_AVAILABLE");
            try
            {
                if (this.oSqlFunc.doesTableExist("DBVERSION"))
                {
                    nVersion = this.oSqlFunc.getMax(cGlobal.DB_VERSION_COLUMN_VERSION_ID, cGlobal.DB_VERSION_TABLE_NAME);

                    if(nVersion > 0)
                    {
                        // The query text ends with the field nCurrentUpdateVersion. Every call in
                        // this class passes that same field as nVersion, so it already holds the
                        // value just read by getMax.
                        DataSet DBVersionDs = this.oSqlFunc.SelectData(cGlobal.DB_VERSION_SELECT_QUERY + nCurrentUpdateVersion);
                        if (DBVersionDs.Tables.Count > 0)
                        {
                            if (DBVersionDs.Tables[0].Rows.Count > 0)
                                sDatabasedate = DBVersionDs.Tables[0].Rows[0][cGlobal.DB_VERSION_COLUMN_DATE].ToString();
                        }
                        DBVersionDs.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the out values stay at whatever was assigned before the
                // failure.
                this.oUtils.WriteToFile(string.Format("Exception:{0}\nMethod:{1}", this, ex.Message));
            }
            return bRet;
        }

        public cEnums.eUpdateStatus CheckForUpdate()
        {
            return CheckForUpdate(true);
        }
        /// <summary>
        /// Returns UptoDate, NewUpdateAvailable, NewAppUpdateAvailable or ConnectionError.
        /// bRaiseEvents set to false suppresses the initialized and finished events, but not the
        /// return value.
        /// </summary>
        public cEnums.eUpdateStatus CheckForUpdate(bool bRaiseEvents)
        {
            try
            {
                if (this.oShowUpdateInitializedEvent != null & bRaiseEvents)
                {
                    this.oShowUpdateInitializedEvent(cResourceManager.LoadString("IDS_CHECKING_FOR_UPDATES"), true);
                }
                // Cleared so that a repeated check does not stack entries from an earlier
                // manifest.
                this.dUpdatesList.Clear();

                // The version is re-read so that an install done since construction changes the
                // parameters sent to the server.
                GetDatabaseVersionDetails(out nCurrentUpdateVersion, out sCurrentVersionDate);

                sUpdateParams = oUtils.GetUpdateParamsBasic(sApplicationId, sProductName, nCurrentUpdateVersion);

                string strUpdateBuffer = string.Empty;
                // On failure DownloadWebPage puts the exception text in the buffer; here it is
                // discarded and the check ends with ConnectionError.
                if (!(DownloadWebPage(UpdateUrl + UpdateParams, out strUpdateBuffer)))
                {
                    if (oShowUpdateFinishedEvent != null & bRaiseEvents)
                        oShowUpdateFinishedEvent(cResourceManager.LoadString("IDS_UPDATE_CONNECTION_ERROR"), true, false);
                    return cEnums.eUpdateStatus.ConnectionError;
                }

                // The manifest is written lower-cased to a file in the application data folder so
                // the Win32 INI reader can parse it. Because of that, URLs, file names and hash
                // strings read back are lower-case too, which CheckDownloadedUpdate handles by
                // lower-casing both hashes.
                var szSaveFilePath = Path.Combine(oUtils.getAppDataApplicationPath(), cAlroTra.AlroTra_INI_FILE_UPDATE);

                var fSaveFile = new FileStream(szSaveFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                var swSaveFileStream = new StreamWriter(fSaveFile);
                swSaveFileStream.Write(strUpdateBuffer.ToLower());
                swSaveFileStream.Close();
                fSaveFile.Close();

                string sValue = string.Empty;

                //Get, set data for Multiple files
                if (!string.IsNullOrEmpty(ScanEngine.Core.cWin32APIs.IniReadValue(cAlroTra.CACHE_INI_FILE_COMPLETE_DB_DETAILS, "UpdateUrl", szSaveFilePath)))
                {
                    cUpdateDetails oCompleteDBDetails = new cUpdateDetails();
                    oCompleteDBDetails.UpdateUrl = ScanEngine.Core.cWin32APIs.IniReadValue(cAlroTra.CACHE_INI_FILE_COMPLETE_DB_DETAILS, "UpdateUrl", szSaveFilePath);
                    // A size that is not a number makes Convert.ToInt32 throw, and the outer catch
                    // turns that into ConnectionError.
                    oCompleteDBDetails.TotalSize = Convert.ToInt32(ScanEngine.Core.cWin32APIs.IniReadValue(cAlroTra.CACHE_INI_FILE_COMPLETE_DB_DETAILS, "TotalSize", szSaveFilePath));
                    oCompleteDBDetails.UpdateSha1 = Convert.ToString(ScanEngine.Core.cWin32APIs.IniReadValue(cAlroTra.CACHE_INI_FILE_COMPLETE_DB_DETAILS, "Sha128Key", szSaveFilePath));
                    // This entry is typed as APPLICATIONUPDATE, so the status returned below is
                    // NewAppUpdateAvailable and InstallUpdates hands it to
                    // InstallApplicationUpdate.
                    oCompleteDBDetails.UpdateType = (int)cEnums.eUpdateType.APPLICATIONUPDATE;
                    oCompleteDBDetails.Secquence = (int)cEnums.eMultiUpdateSecquence.ONE_AND_ONLY;

                    string szName = oCompleteDBDetails.UpdateUrl.Substring(oCompleteDBDetails.UpdateUrl.LastIndexOf("/") + 1);
                    if (!Directory.Exists(sLocalSavePath))
                    {
                        Directory.CreateDirectory(sLocalSavePath);
                    }
                    oCompleteDBDetails.LocalDownloadPath = Path.Combine(sLocalSavePath, szName);
                    oCompleteDBDetails.UpdateName = szName;
                    this.dUpdatesList.Add(oCompleteDBDetails);
                    oCompleteDBDetails = null;
                }
                else
                {
                    int nMultiUpdatesCount = 0;
                    // Key "0" holds the number of entries; if it cannot be parsed, TryParse leaves
                    // 0 and the check reports UptoDate.
                    Int32.TryParse(ScanEngine.Core.cWin32APIs.IniReadValue(cAlroTra.CACHE_INI_FILE_MULTIPLEUPDATE, "0", szSaveFilePath), out nMultiUpdatesCount);
                    if (nMultiUpdatesCount > 0)
                    {
                        for (int nCount = 0; nCount < nMultiUpdatesCount; nCount++)
                        {
                            // Entry keys are 1-based: the second entry, for example, reads URL key
                            // "2" and "TotalSize2", "UpdateType2" and "Sha128Key2".
                            int nUpdateCount = nCount + 1;

                            cUpdateDetails oMultiFilesDBDetails = new cUpdateDetails();

                            string cachemultiupdateurl = "TotalSize";
                            oMultiFilesDBDetails.UpdateUrl = ScanEngine.Core.cWin32APIs.IniReadValue(cAlroTra.CACHE_INI_FILE_MULTIPLEUPDATE, nUpdateCount.ToString(), szSaveFilePath);
                            oMultiFilesDBDetails.TotalSize = Convert.ToInt32(ScanEngine.Core.cWin32APIs.IniReadValue(cAlroTra.CACHE_INI_FILE_MULTIPLEUPDATE, cachemultiupdateurl + nUpdateCount, szSaveFilePath));

                            string cachemultiupdatetype = "UpdateType";
                            oMultiFilesDBDetails.UpdateType = Convert.ToInt32(ScanEngine.Core.cWin32APIs.IniReadValue(cAlroTra.CACHE_INI_FILE_MULTIPLEUPDATE, cachemultiupdatetype + nUpdateCount, szSaveFilePath));

                            string cachemultiupdatesha128key = "Sha128Key";
                            oMultiFilesDBDetails.UpdateSha1 = Convert.ToString(ScanEngine.Core.cWin32APIs.IniReadValue(cAlroTra.CACHE_INI_FILE_MULTIPLEUPDATE, cachemultiupdatesha128key + nUpdateCount, szSaveFilePath));

                            // The 1-based position is kept for the "installing n of m" message in
                            // InstallUpdates.
                            oMultiFilesDBDetails.Secquence = nUpdateCount;


                            string szName = string.Empty;
                            szName = oMultiFilesDBDetails.UpdateUrl.Substring(oMultiFilesDBDetails.UpdateUrl.LastIndexOf("/") + 1);

                            // The download folder is created on demand, so it exists before any
                            // file path in it is used.
                            if (!Directory.Exists(sLocalSavePath))
                            {
                                Directory.CreateDirectory(sLocalSavePath);
                            }
                            oMultiFilesDBDetails.LocalDownloadPath = Path.Combine(sLocalSavePath, szName);
                            oMultiFilesDBDetails.UpdateName = szName;
                            this.dUpdatesList.Add(oMultiFilesDBDetails);
                            oMultiFilesDBDetails = null;
                        }
                    }
                    else
                    {
                        if (oShowUpdateFinishedEvent != null & bRaiseEvents)
                            oShowUpdateFinishedEvent(cResourceManager.LoadString("IDS_UPDATE_UPTODATE"), true, true);
                        return cEnums.eUpdateStatus.UptoDate;

                    }
                }

                if (dUpdatesList.Count > 0)
                {
                    // Only the first entry's type decides the status, even when later entries
                    // differ.
                    if (dUpdatesList[0].UpdateType == (Int32)cEnums.eUpdateType.APPLICATIONUPDATE)
                    {
                        return cEnums.eUpdateStatus.NewAppUpdateAvailable;
                    }
                    else
                    {
                        return cEnums.eUpdateStatus.NewUpdateAvailable;
                    }
                }
            }
            catch(Exception ex)
            {
                oUtils.WriteToFile("CheckForUpdate: " + ex.Message);
                return cEnums.eUpdateStatus.ConnectionError;
            }
            return cEnums.eUpdateStatus.ConnectionError;
        }

        /// <summary>
        /// Runs the whole download and install synchronously, maps the result to a localized
        /// message and raises the finished event. Success is reported only for DownloadSucessFull.
        /// Any unmapped status keeps whatever message the last progress call left in
        /// oUpdateProgressClass.
        /// </summary>
        public void StartDownloadUpdates()
        {
            if (oUpdateProgressClass == null)
                oUpdateProgressClass = new cProgressArgs();

            bool bComplete = false;

            cEnums.eDownloadStatus eStatus = StartDownload();

            if (oUpdateProgressClass == null)
                oUpdateProgressClass = new cProgressArgs();

            switch (eStatus)
            {
                case cEnums.eDownloadStatus.DownloadSucessFull:
                    oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("IDS_UPDATE_SUCCESSFUL");
                    bComplete = true;
                    break;

                case cEnums.eDownloadStatus.DownloadError:
                    oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("IDS_UPDATE_DOWNLOAD_ERROR");
                    break;

                case cEnums.eDownloadStatus.PartialDownload:
                    oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("IDS_UPDATE_PARTIAL_DOWNLOAD");
                    break;

                case cEnums.eDownloadStatus.DownloadAborted:
                    oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("IDS_UPDATE_ABORTED");
                    break;

                case cEnums.eDownloadStatus.InstallError:
                    oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("IDS_UPDATE_INSTALL_ERROR");
                    break;

                case cEnums.eDownloadStatus.DownloadFailed_LowDiskSpace:
                    oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("IDS_UPDATE_LOW_DISK_SPACE");
                    break;
                default:
                    break;
            }

            oUpdateProgressClass.PrintOnNewLine = true;

            if (oShowUpdateFinishedEvent != null)
                oShowUpdateFinishedEvent(oUpdateProgressClass.CustomMessage, oUpdateProgressClass.PrintOnNewLine, bComplete);
        }

        /// <summary>
        /// Downloads each listed file unless a matching copy already exists, verifies it by hash,
        /// and then installs everything. It returns DownloadAborted, DownloadFailed_LowDiskSpace,
        /// DownloadError, PartialDownload, InstallError or DownloadSucessFull.
        /// </summary>
        private cEnums.eDownloadStatus StartDownload()
        {
            cEnums.eDownloadStatus eStatus = cEnums.eDownloadStatus.DownloadSucessFull;

            try
            {
                // An abort here raises the finished event with success true, and
                // StartDownloadUpdates then raises it again with the aborted message.
                if (bStop)
                {
                    if (oShowUpdateFinishedEvent != null )
                        oShowUpdateFinishedEvent(oUpdateProgressClass.CustomMessage, true, true);
                    return cEnums.eDownloadStatus.DownloadAborted;
                }

                // Free space is checked on the root of the drive that holds the application data
                // folder.
                if (!ScanEngine.Core.cWin32APIs.IsMinDiskAvalaible(Directory.GetDirectoryRoot(oUtils.getAppDataApplicationPath())))
                {
                    return cEnums.eDownloadStatus.DownloadFailed_LowDiskSpace;
                }

                // Indexing element 0 requires a non-empty list; with an empty list the index
                // throws, and the catch returns DownloadError.
                OnUpdateInit(string.Format(cResourceManager.LoadString("IDS_UPDATE_DOWNLOADING"), 1, dUpdatesList.Count), dUpdatesList[0].UpdateName, 100, 2, true);
                iThreadCounter = 0;

                for (int i = 0; i < dUpdatesList.Count; i++)
                {
                    if (bStop)
                    {
                        if (oShowUpdateFinishedEvent != null)
                            oShowUpdateFinishedEvent(oUpdateProgressClass.CustomMessage, true, true);
                        return cEnums.eDownloadStatus.DownloadAborted;
                    }

                    iThreadCounter++;
                    GTotalDownloadedBytes = 0;
                    GTotalFileSize = 0;

                    cEnums.eDownloadStatus eFileDownloadStatus = cEnums.eDownloadStatus.DownloadError;

                    string sUpdateUrl = dUpdatesList[i].UpdateUrl;
                    int nFileSize = 0;

                    //Need to verify if the file is already Downloaded
                    if (!(CheckDownloadedUpdate(dUpdatesList[i])))
                    {
                        eFileDownloadStatus = DownloadFile(sUpdateUrl, dUpdatesList[i].LocalDownloadPath, ref nFileSize, dUpdatesList[i].UpdateName, dUpdatesList[i]);
                    }
                    else
                    {
                        // With no bytes counted for a reused file, the manifest size stands in as
                        // the downloaded size so the install size check passes.
                        nFileSize = dUpdatesList[i].TotalSize;
                        eFileDownloadStatus = cEnums.eDownloadStatus.DownloadSucessFull;
                    }

                    OnUpdateTotalInitialized(string.Format(cResourceManager.LoadString("IDS_UPDATE_DOWNLOADED"), iThreadCounter, dUpdatesList.Count), dUpdatesList[i].UpdateName, dUpdatesList.Count, iThreadCounter, true);

                    if (eFileDownloadStatus.Equals(cEnums.eDownloadStatus.DownloadSucessFull))
                    {
                        // The file is hashed again after the transfer. A mismatch marks
                        // PartialDownload and leaves the loop, but the install below still runs.
                        // Its size check compares TotalSize with DownloadedSize, which this path
                        // does not set for the failed entry.
                        if (CheckDownloadedUpdate(dUpdatesList[i]))
                        {
                            // This byte count is what InstallUpdates compares with the manifest
                            // TotalSize. For example, a 52428-byte read against TotalSize 52428
                            // lets that entry install.
                            dUpdatesList[i].DownloadedSize = nFileSize;
                        }
                        else
                        {
                            eStatus = cEnums.eDownloadStatus.PartialDownload;
                            break;
                        }
                    }
                    else
                    {
                        // Any other per-file failure ends the run before installation.
                        return eFileDownloadStatus;
                    }
                }

                // On install success eStatus is returned unchanged, so it stays PartialDownload if
                // the loop broke early.
                if (!(InstallUpdates()))
                {
                    return cEnums.eDownloadStatus.InstallError;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("StartDownload: " + ex.Message);
                return cEnums.eDownloadStatus.DownloadError;
            }
            return eStatus;
        }

        /// <summary>
        /// True only when the file exists and its hash equals the manifest value, compared
        /// case-insensitively. A missing file, a different hash or an exception while hashing gives
        /// false.
        /// </summary>
        public bool CheckDownloadedUpdate(cUpdateDetails oCurrentUpdateFile)
        {
            bool bRetStatus = false;
            try
            {
                if (File.Exists(oCurrentUpdateFile.LocalDownloadPath))
                {
                    if (this.oUtils.getSha128(oCurrentUpdateFile.LocalDownloadPath).ToLower() == oCurrentUpdateFile.UpdateSha1.ToLower())
                    {
                        bRetStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("CheckDownloadedUpdate: " + ex.Message);
            }
            return bRetStatus;
        }

        /// <summary>
        /// Streams the URL into sLocalPath in 16 KB chunks and adds every chunk to
        /// nDownloadedBytes, which the caller starts at 0. Progress events are raised along the
        /// way, and the method waits while paused and stops when Stop is set.
        /// </summary>
        private cEnums.eDownloadStatus DownloadFile(string sUrl, string sLocalPath, ref Int32 nDownloadedBytes, string sUpdateName, cUpdateDetails oUpdateDetails)
        {
            while (Pause)
            {
                Thread.Sleep(200);
            }

            if (bStop)
            {
                return cEnums.eDownloadStatus.DownloadAborted;
            }

            Stream sResponseStream = null, sFileStream = null;
            HttpWebResponse oResponse = null;

            using (WebClient oWebClient = new WebClient())
            {
                try
                {
                    // The first request is used only to read Content-Length for the progress
                    // figures; the body is then read through a second request opened by WebClient.
                    // Both go through the configured proxy.
                    HttpWebRequest oRequest = (HttpWebRequest)WebRequest.Create(sUrl);
                    oRequest.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                    oResponse = (HttpWebResponse)oRequest.GetResponse();
                    long nContentLength = oResponse.ContentLength;
                    oWebClient.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                    sResponseStream = oWebClient.OpenRead(sUrl);
                    // FileMode.Create truncates any earlier partial copy, so every download
                    // restarts from byte 0.
                    sFileStream = new FileStream(sLocalPath, FileMode.Create, FileAccess.Write, FileShare.None);
                    int nRead;
                    double dDownloadedData = 0, dBytes = 0;
                    byte[] bBuffer = new byte[_bufferSize];
                    while ((nRead = sResponseStream.Read(bBuffer, 0, bBuffer.Length)) > 0)
                    {
                        while (Pause)
                        {
                            Thread.Sleep(200);
                        }

                        if (bStop)
                        {
                            return cEnums.eDownloadStatus.DownloadAborted;
                        }

                        // From the second chunk on, the percentage is the bytes written so far
                        // over Content-Length. For example, 32768 of 65536 gives 50.0. Progress is
                        // raised before the current chunk is written, so it trails by one buffer.
                        if (dDownloadedData > 0)
                            dBytes = Math.Round(nDownloadedBytes * (100.0 / nContentLength), 1);

                        // The message key depends on whether this is an application or a database
                        // update. Sizes are shown in KB with one decimal, and rounded whole KB
                        // values are passed as the total and current counts.
                        if (oShowUpdateProgress != null)
                            OnOnlineUpdateStatus(string.Format(cResourceManager.LoadString(oUpdateDetails.UpdateType == (Int32)cEnums.eUpdateType.APPLICATIONUPDATE ? "IDS_APP_UPDATE_DOWNLOAD_PROGRESS" : "IDS_DB_UPDATE_DOWNLOAD_PROGRESS"), Math.Round(dDownloadedData / 1024, 1), Math.Round(nContentLength / 1024.0, 1), dBytes), sUrl, Convert.ToInt32(Math.Round(nContentLength / 1024.0, 1)), Convert.ToInt32(Math.Round(dDownloadedData / 1024.0, 1)), false);

                        sFileStream.Write(bBuffer, 0, nRead);
                        dDownloadedData += nRead;
                        nDownloadedBytes = nDownloadedBytes + nRead;
                    }

                    // A final event reports the completed totals once the stream returns 0 bytes.
                    if (oShowUpdateProgress != null)
                    {
                        dBytes = Math.Round(nDownloadedBytes * (100.0 / nContentLength), 1);
                        OnOnlineUpdateStatus(string.Format(cResourceManager.LoadString("IDS_UPDATE_DOWNLOAD_COMPLETE"), Math.Round(dDownloadedData / 1024.0, 1), Math.Round(nContentLength / 1024.0, 1), dBytes), sUrl, Convert.ToInt32(Math.Round(nContentLength / 1024.0, 1)), Convert.ToInt32(Math.Round(dDownloadedData / 1024.0, 1)), false);
                    }
                }
                catch (Exception ex)
                {
                    // Any network or file error gives DownloadError; the finally block still
                    // closes the response and both streams.
                    oUtils.WriteToFile(string.Format("Exception:{0}\nMethod:{1}", this, ex.Message));
                    return cEnums.eDownloadStatus.DownloadError;
                }
                finally
                {
                    if (oResponse != null)
                    {
                        oResponse.Close();
                    }
                    if (sResponseStream != null)
                    {
                        sResponseStream.Close();
                    }
                    if (sFileStream != null)
                    {
                        sFileStream.Close();
                    }
                }
            }
            return cEnums.eDownloadStatus.DownloadSucessFull;
        }
        
        /// <summary>
        /// Fetches the whole response body as text through the configured proxy. On failure it
        /// returns false and PageContent holds the exception message instead of page text.
        /// </summary>
        public bool DownloadWebPage(string Url, out string PageContent)
        {
            PageContent = string.Empty;
            try
            {
                HttpWebRequest webReq = (HttpWebRequest)HttpWebRequest.Create(Url);
                webReq.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                WebResponse incomingPage = webReq.GetResponse();
                Stream incomingPageStream = incomingPage.GetResponseStream();

                StreamReader streamReader = new StreamReader(incomingPageStream);
                PageContent = streamReader.ReadToEnd();

                streamReader.Close();
                incomingPageStream.Close();
                incomingPage.Close();
                return true;
            }
            catch (Exception ex)
            {
                PageContent = ex.Message;
                oUtils.WriteToFile("DownloadWebPage: " + Url + " - " + PageContent);
                return false;
            }
        }

        /// <summary>
        /// Installs every downloaded entry in list order and then rebuilds the indexes. When at
        /// least one database entry was applied, it refreshes the version and returns the result of
        /// merging the pending keys into the .dat files.
        /// </summary>
        internal bool InstallUpdates()
        {
            try
            {
                bool bRetValue = false;

                foreach (cUpdateDetails oUpdateDetails in dUpdatesList)
                {
                    // The first entry whose downloaded size differs from the manifest size stops
                    // the loop. Entries already applied keep their effect, and the index and
                    // rebuild steps below still run.
                    if (oUpdateDetails.TotalSize != oUpdateDetails.DownloadedSize)
                    {
                        oUtils.WriteToFile("InstallUpdates: incomplete download " + oUpdateDetails.UpdateName);
                        break;
                    }

                    if (oShowUpdateInstallEvent != null)
                        oShowUpdateInstallEvent(string.Format(cResourceManager.LoadString(oUpdateDetails.UpdateType == (Int32)cEnums.eUpdateType.APPLICATIONUPDATE ? "IDS_APP_UPDATE_INSTALLING" : "IDS_DB_UPDATE_INSTALLING"), oUpdateDetails.Secquence, dUpdatesList.Count), true);

                    if (oUpdateDetails.UpdateType == (Int32)cEnums.eUpdateType.APPLICATIONUPDATE)
                    {
                        // The installer runs on its own thread and Application.Exit asks the
                        // message loops to close. The foreach still continues afterwards, and
                        // bRetValue is not changed on this branch.
                        Thread ThreadUpdate = new Thread(InstallApplicationUpdate);
                        ThreadUpdate.Start(oUpdateDetails);
                        Application.Exit();
                    }
                    else if (oUpdateDetails.UpdateType == (Int32)cEnums.eUpdateType.COMPLETEDATABASE)
                    {
                        // A complete database replaces the files in the database folder; see
                        // InstallCompleteDatabase.
                        bRetValue = InstallCompleteDatabase(oUpdateDetails);
                    }
                    else
                    {
                        // The archive is extracted next to itself, and the database inside is
                        // expected to share the archive's base name: "upd_5.rar" in the download
                        // folder gives "upd_5.db" there.
                        string szReadDirectory = oUpdateDetails.LocalDownloadPath.Substring(0, oUpdateDetails.LocalDownloadPath.LastIndexOf(Path.DirectorySeparatorChar));
                        string szDatabaseName = Path.GetFileNameWithoutExtension(oUpdateDetails.UpdateName) + ".db";


                        // A leftover database from an earlier run is removed first so that
                        // extraction yields the new copy.
                        if (File.Exists(Path.Combine(szReadDirectory, szDatabaseName)))
                        {
                            File.Delete(Path.Combine(szReadDirectory, szDatabaseName));
                        }

                        // A failed extraction returns false at once and skips indexing and the
                        // .dat rebuild. Keys collected from earlier entries stay in the pending
                        // collections.
                        if (!oUnRar.ExtractArchive(oUpdateDetails.LocalDownloadPath, szReadDirectory, sExtractPassword))
                        {
                            bRetValue = false;
                            return false;
                        }

                        cSQliteFunction oNUpdateSQlite = new cSQliteFunction();
                        oNUpdateSQlite.CreateConnection(szReadDirectory, szDatabaseName, false, false);


                        // UPDATEDETAILS decides how the delta is applied. Type 0 adds rows with
                        // STATUS 0. Type 1 first removes rows listed with STATUS 2 and then adds
                        // rows with STATUS 1, so a key that is both removed and re-added ends up
                        // present in the tables and, after the merge's delete-then-add, in the
                        // .dat sets.
                        if (oNUpdateSQlite.getCount("UPDATEDETAILS", "UPDATETYPE", "0") > 0)
                        {
                            AddDeltaCookiesToDatabase("select COOKIENAME from COOKIES where STATUS = 0", "D_COOKIES", cGlobal.DB_DATABASE_FILE_SPYWARE, szReadDirectory, szDatabaseName);
                            AddDeltaDataToDatabase<string>("select * from COOKIES where STATUS=0", cEnums.eDbType.Cookies, szReadDirectory, szDatabaseName, ref cookiesToAdd);
                            AddDeltaDataToDatabase<ulong>("select * from FILEPATH where STATUS=0", cEnums.eDbType.FilePaths, szReadDirectory, szDatabaseName, ref filePathsToAdd);
                            AddDeltaDataToDatabase<ulong>("select * from MD5 where STATUS=0", cEnums.eDbType.Md5, szReadDirectory, szDatabaseName, ref md5ToAdd);
                            AddDeltaDataToDatabase<string>("select * from REGISTRY where STATUS=0", cEnums.eDbType.Registry, szReadDirectory, szDatabaseName, ref registryToAdd);
                            AddDeltaDataToDatabase<ulong>("select * from FILESIGNATURE WHERE STATUS=0", cEnums.eDbType.FileSignature, szReadDirectory, szDatabaseName, ref signaturesToAdd);
                            AddDeltaDataToDatabase<ulong>("select * from FOLDERS where STATUS=0", cEnums.eDbType.Folders, szReadDirectory, szDatabaseName, ref foldersToAdd);
                            bRetValue = true;
                        }

                        if (oNUpdateSQlite.getCount("UPDATEDETAILS", "UPDATETYPE", "1") > 0)
                        {
                            AddDeltaDataUsingInQuery<string>("select * from COOKIES where STATUS=2", cEnums.eDbType.Cookies, "COOKIENAME", szReadDirectory, szDatabaseName, ref cookiesToDelete);
                            AddDeltaDataUsingInQuery<ulong>("select * from FILEPATH where STATUS=2", cEnums.eDbType.FilePaths, "FILEPATH", szReadDirectory, szDatabaseName, ref filePathsToDelete);
                            AddDeltaDataUsingInQuery<ulong>("select * from MD5 where STATUS=2", cEnums.eDbType.Md5, "MD5", szReadDirectory, szDatabaseName, ref md5ToDelete);
                            AddDeltaDataUsingInQuery<string>("select * from REGISTRY where STATUS=2", cEnums.eDbType.Registry, "REGISTRY", szReadDirectory, szDatabaseName, ref registryToDelete);
                            AddDeltaDataUsingInQuery<ulong>("select * from FILESIGNATURE where STATUS=2", cEnums.eDbType.FileSignature, "SPYHASH", szReadDirectory, szDatabaseName, ref signaturesToDelete);
                            AddDeltaDataUsingInQuery<ulong>("select * from FOLDERS where STATUS=2", cEnums.eDbType.Folders, "FOLDER", szReadDirectory, szDatabaseName, ref foldersToDelete);

                            AddDeltaDataToDatabase<string>("select * from COOKIES where STATUS=1", cEnums.eDbType.Cookies, szReadDirectory, szDatabaseName, ref cookiesToAdd);
                            AddDeltaDataToDatabase<ulong>("select * from FILEPATH where STATUS=1", cEnums.eDbType.FilePaths, szReadDirectory, szDatabaseName, ref filePathsToAdd);
                            AddDeltaDataToDatabase<ulong>("select * from MD5 where STATUS=1", cEnums.eDbType.Md5, szReadDirectory, szDatabaseName, ref md5ToAdd);
                            AddDeltaDataToDatabase<string>("select * from REGISTRY where STATUS=1", cEnums.eDbType.Registry, szReadDirectory, szDatabaseName, ref registryToAdd);
                            AddDeltaDataToDatabase<ulong>("select * from FILESIGNATURE WHERE STATUS=1", cEnums.eDbType.FileSignature, szReadDirectory, szDatabaseName, ref signaturesToAdd);
                            AddDeltaDataToDatabase<ulong>("select * from FOLDERS where STATUS=1", cEnums.eDbType.Folders, szReadDirectory, szDatabaseName, ref foldersToAdd);
                        }

                        // The first row of this result supplies the two values spliced into the
                        // delete statement, which then runs against the main database on the same
                        // helper after its connection is switched.
                        DataSet ds = oNUpdateSQlite.SelectData(cGlobal.DB_DELETE_DATABASES_UPDATE_SELECT_QUERY);

                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            oNUpdateSQlite.CreateConnection(EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware), true, false);
                            oNUpdateSQlite.deleteData(cGlobal.DB_UPDATE_DATABASES_DELETE_DATA_PART1 + ds.Tables[0].Rows[0][0].ToString() + cGlobal.DB_UPDATE_DATABASES_DELETE_DATA_PART2 + ds.Tables[0].Rows[0][1].ToString() + cGlobal.DB_UPDATE_DATABASES_DELETE_DATA_PART3);
                        }

                        // The work folder is deleted recursively only after the last entry.
                        // Because it is the download folder itself, the downloaded archives go
                        // with it.
                        if (Directory.Exists(szReadDirectory) && oUpdateDetails == dUpdatesList[dUpdatesList.Count - 1])
                        {
                            Directory.Delete(szReadDirectory, true);
                        }
                        ds.Dispose();
                        bRetValue = true;
                    }
                }

                // Indexes are created whether or not any entry was applied.
                buildIndex();
                if (bRetValue == true)
                {
                    // The version is read again from the updated database and published to cGlobal
                    // before the .dat merge decides the return value.
                    GetDatabaseVersionDetails(out nCurrentUpdateVersion, out sCurrentVersionDate);

                    cGlobal.DATABASE_VERSION = nCurrentUpdateVersion;
                    cGlobal.DATABASE_DATE = sCurrentVersionDate;
                    return RebuildDatabaseFiles();
                }
                return bRetValue;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("InstallUpdates: " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Creates the lookup indexes on MD5, FILESIGNATURE and FILEPATH in the main database as
        /// one multi-statement command. IF NOT EXISTS makes repeat calls harmless. Errors are
        /// logged and not rethrown.
        /// </summary>
        public void buildIndex()
        {
            try
            {
                StringBuilder query = new StringBuilder();
                query.Append("CREATE INDEX IF NOT EXISTS IDX_MD5 ");
                query.Append("ON MD5 ");
                query.Append("(MD5); ");
                query.Append("CREATE INDEX IF NOT EXISTS IDX_FILESIGNATURE ");
                query.Append("ON FILESIGNATURE ");
                query.Append("(SPYHASH); ");
                query.Append("CREATE INDEX IF NOT EXISTS IDX_FILEPATH ");
                query.Append("ON FILEPATH ");
                query.Append("(FILEPATH); ");
                oSqlFunc.deleteData(query.ToString());
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("buildIndex: " + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as buildIndex for the REGISTRY, FOLDERS and COOKIES tables.
        /// </summary>
        public void CreateIndexIfNotExists()
        {
            try
            {
                StringBuilder query = new StringBuilder();
                query.Append("CREATE INDEX IF NOT EXISTS IDX_REGISTRY ");
                query.Append("ON REGISTRY ");
                query.Append("(REGISTRY); ");
                query.Append("CREATE INDEX IF NOT EXISTS IDX_FOLDERS ");
                query.Append("ON FOLDERS ");
                query.Append("(FOLDER); ");
                query.Append("CREATE INDEX IF NOT EXISTS IDX_COOKIES ");
                query.Append("ON COOKIES ");
                query.Append("(COOKIENAME); ");
                oSqlFunc.deleteData(query.ToString());
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("CreateIndexIfNotExists: " + ex.Message);
            }
        }

        
        /// <summary>
        /// Takes object so it can be a thread start; the argument must be a cUpdateDetails. It
        /// launches the downloaded file with the product switch as arguments and logs any failure.
        /// </summary>
        public void InstallApplicationUpdate(object oDetails)
        {
            try
            {
                cUpdateDetails oUpdateDetails = (cUpdateDetails)oDetails;

                bool bWaitForProcess = false;
                string szExePath = string.Empty;
                string szArguments = string.Empty;

                szExePath = oUpdateDetails.LocalDownloadPath;

                //FILL REQUIRED DETAILS
                szArguments = cAlroTra.PRODUCT_SWITCH_NAME;

                //Start the setup and wait for Process exit
                Process pAppUpdate = new Process();
                pAppUpdate.StartInfo.FileName = szExePath;
                pAppUpdate.StartInfo.Arguments = szArguments;
                // Major version 6 and above (Windows Vista onward) gets the verb from the
                // constant; earlier systems start the file with no verb.
                if (Environment.OSVersion.Version.Major > 5)
                {
                    pAppUpdate.StartInfo.Verb = cAlroTra.APP_UPDATE_RUN_AS_ADMINISTRATOR;
                }
                pAppUpdate.Start();


                // bWaitForProcess is false here, so the method returns right after Start without
                // waiting for the installer.
                if (bWaitForProcess == true)
                {
                    pAppUpdate.WaitForExit();
                    pAppUpdate.Dispose();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Exception:{0}\nMethod:{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Extracts the archive into the database folder, removes every .dat file and renames the
        /// extracted database to Spyware.db. Removing the .dat files makes RebuildDatabaseFiles
        /// take its initialization branch and re-serialize from the new database. It returns true
        /// when the archive file is absent.
        /// </summary>
        public bool InstallCompleteDatabase(cUpdateDetails oCompleteDbDetails)
        {
            try
            {
                string szFilePath = oCompleteDbDetails.LocalDownloadPath;
                string szDestinationFolder = oUtils.GetDatabasePath();

                if (File.Exists(szFilePath))
                {
                    if (oUnRar.ExtractArchive(szFilePath, szDestinationFolder, sExtractPassword))
                    {
                        //Delete already existing .dat files
                        foreach (string szFile in Directory.GetFiles(szDestinationFolder, "*.dat"))
                        {
                            File.Delete(szFile);
                        }

                        foreach (string szFile in Directory.GetFiles(szDestinationFolder, "*.db"))
                        {
                            try
                            {                                
                                // Files whose names start with "~" and Spyware.db itself are
                                // skipped. Each other .db file is moved onto Spyware.db, so with
                                // several such files the last one enumerated wins.
                                if (!(Path.GetFileNameWithoutExtension(szFile).StartsWith("~")) && !string.Equals(Path.GetFileName(szFile), "Spyware.db", StringComparison.OrdinalIgnoreCase))
                                {
                                    string szDestinationFile = Path.Combine(szDestinationFolder, "Spyware.db");
                                    if (File.Exists(szDestinationFile))
                                    {
                                        File.Delete(szDestinationFile);
                                    }
                                    File.Move(szFile, szDestinationFile);
                                }
                            }
                            catch (Exception ex)
                            {
                                oUtils.WriteToFile(string.Format("InstallCompleteDatabase: {0}", ex.Message));
                            }
                        }
                        return true;
                    }
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("InstallCompleteDatabase: {0}", ex.Message));
                return false;
            }

            return true;
        }

        private void RaiseDatabaseLoaded(cProgressArgs oProgressArgs)
        {
        }

        /// <summary>
        /// Loads the stored collection for eDatabaseType, removes the keys in itmsToDel, adds those
        /// in itmsToAdd and writes the result back. It returns true at once when both are empty,
        /// and false if the load or any step fails.
        /// </summary>
        internal bool MergeDatabaseCollection<T>(cEnums.eDbType eDatabaseType, ref ICollection<T> itmsToDel, ref ICollection<T> itmsToAdd, bool bRebuildBinary)
        {
            bool result = false;
            try
            {
                if (itmsToDel.Count > 0 || itmsToAdd.Count > 0)
                {
                    ICollection<T> dbItems = null;

                    if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                        dbItems = new HashSet<T>();
                    else
                        dbItems = new List<T>();

                    // If the stored data cannot be loaded, nothing is written and the result stays
                    // false.
                    if (oSerializer.DeserializeData(ref dbItems, eDatabaseType, false))
                    {
                        if (itmsToDel.Count > 0)
                        {
                            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                                ((HashSet<T>)dbItems).ExceptWith(itmsToDel);
                            else
                            {
                                // In list mode the stored items are sorted so BinarySearch can
                                // find each key to delete, and one occurrence is removed per key.
                                // For example, [5,3,9] becomes [3,5,9], and deleting 5 finds index
                                // 1 and leaves [3,9]. itmsToDel must be a List here, which holds
                                // because it was created in the same mode.
                                var dbItemsList = dbItems as List<T>;
                                dbItemsList.Sort();
                                var itmsToDel2 = itmsToDel as List<T>;
                                foreach(var _itmsToDel2 in itmsToDel2)
                                {
                                    var iIndex = dbItemsList.BinarySearch(_itmsToDel2);
                                    if (iIndex > -1)
                                        dbItemsList.RemoveAt(iIndex);
                                }
                            }
                        }

                        if (itmsToAdd.Count > 0)
                        {
                            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                                ((HashSet<T>)dbItems).UnionWith(itmsToAdd);
                            else
                            {
                                ((List<T>)dbItems).AddRange(itmsToAdd);
                                // Appending can create repeats, so the list is rebuilt keeping
                                // only the first occurrence of each key.
                                dbItems = RemoveDuplicates(dbItems as List<T>);
                            }
                        }

                        // write it back
                        oSerializer.SerializeData(ref dbItems, eDatabaseType);
                        // The merged collection can be large, so it is cleared and a full
                        // generation 2 collection is forced once it has been written.
                        dbItems.Clear();
                        dbItems = null;
                        GC.Collect(2, GCCollectionMode.Forced);

                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("MergeDatabaseCollection: {0}", ex.Message));
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Builds an empty collection of the kind LOAD_CONFIGURATION calls for, matching the kind
        /// MergeDatabaseCollection expects.
        /// </summary>
        private ICollection<T> CreateCollection<T>()
        {
            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                return new HashSet<T>();
            return new List<T>();
        }

        /// <summary>
        /// Keeps the first occurrence of each item in its original order, using a dictionary as a
        /// seen-set: [4,2,4,7,2] gives [4,2,7]. A null item would make the dictionary throw.
        /// </summary>
        internal List<T> RemoveDuplicates<T>(List<T> listWithDuplicates)
        {
            var uniqueItemsList = new List<T>(listWithDuplicates.Count);
            var tmpDict = new Dictionary<T, object>();

            foreach (var item in listWithDuplicates)
            {
                if (!tmpDict.ContainsKey(item))
                {
                    uniqueItemsList.Add(item);
                    tmpDict.Add(item, null);
                }
            }
            return uniqueItemsList;
        }

        /// <summary>
        /// Copies the rows that selectQuery returns from the delta database into szTableName in
        /// szMainDatabaseName inside one transaction. The target table is loaded through an
        /// adapter, new rows are appended, and Update inserts them through the generated commands.
        /// </summary>
        internal void AddDeltaCookiesToDatabase(string selectQuery, string szTableName, string szMainDatabaseName, string szReadDirectoy, string szDatabaseName)
        {
            cSQliteFunction oNUpdateFuncs = new cSQliteFunction();
            oNUpdateFuncs.CreateConnection(szReadDirectoy, szDatabaseName, false, false);

            DataSet oUpdateAdapterData = null;

            SQLiteConnection sqlconn = new SQLiteConnection(oNUpdateFuncs.CreateConnectionString(szMainDatabaseName, false, false));

            sqlconn.Open();

            using (SQLiteTransaction sqlTransaction = sqlconn.BeginTransaction())
            {
                try
                {
                    SQLiteDataAdapter oUpdateAdapter = new SQLiteDataAdapter(new SQLiteCommand(cGlobal.DB_SELECT_QUERY + szTableName + cGlobal.DB_COOKIE_COLUMN_SELECT_QUERY, sqlconn));
                    new SQLiteCommandBuilder(oUpdateAdapter);
                    oUpdateAdapterData = new DataSet();
                    oUpdateAdapter.Fill(oUpdateAdapterData);

                    DataSet oDSDbData = oNUpdateFuncs.SelectData(selectQuery);
                    for (int i = 0; i < oDSDbData.Tables[0].Rows.Count; i++)
                    {
                        try
                        {
                            DataRow drow = oUpdateAdapterData.Tables[0].NewRow();

                            // Values are copied by column position up to the target's column
                            // count, so the delta query must return at least that many columns in
                            // the same order.
                            for (int j = 0; j < oUpdateAdapterData.Tables[0].Columns.Count; j++)
                            {
                                drow[j] = oDSDbData.Tables[0].Rows[i][j];
                            }
                            oUpdateAdapterData.Tables[0].Rows.Add(drow);
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile("AddDeltaCookiesToDatabase: " + ex.Message);
                            sqlTransaction.Rollback();
                        }
                    }
                    oUpdateAdapter.Update(oUpdateAdapterData.Tables[0]);
                    sqlTransaction.Commit();

                    oDSDbData.Clear();
                    oDSDbData.Dispose();
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile("AddDeltaCookiesToDatabase: " + ex.Message);
                    sqlTransaction.Rollback();
                }
                finally
                {
                    // The connection is closed and the loaded target data is released whether the
                    // commit succeeded or not.
                    sqlconn.Close();
                    oUpdateAdapterData.Clear();
                    oUpdateAdapterData.Dispose();
                }
            }
        }

        /// <summary>
        /// A .dat file named after the enum value in the database folder marks a type kept in
        /// serialized form; only such types collect keys for the merge.
        /// </summary>
        internal bool IsEncryptedDatabase(cEnums.eDbType eDatabaseType)
        {
            return File.Exists(Path.Combine(cGlobal.DATABASE_PATH, eDatabaseType.ToString() + ".dat"));
        }

        /// <summary>
        /// Inserts the rows that selectQuery returns from the delta database into the main table
        /// named after eDatabaseType. For serialized types, it also adds each row's column 1 to
        /// HashSetName for the later .dat merge. Nothing happens when the query returns no rows.
        /// </summary>
        internal void AddDeltaDataToDatabase<T>(string selectQuery, cEnums.eDbType eDatabaseType, string szReadDirectoy, string szDatabaseName, ref ICollection<T> HashSetName)
        {
            bool bIsEncrypted = IsEncryptedDatabase(eDatabaseType);

            cSQliteFunction oNUpdateSQLiteFunctions = new cSQliteFunction();
            oNUpdateSQLiteFunctions.CreateConnection(szReadDirectoy, szDatabaseName, false, false);
            DataSet DSUpdateDelData = oNUpdateSQLiteFunctions.SelectData(selectQuery);

            if (DSUpdateDelData.Tables[0].Rows.Count > 0)
            {
                SQLiteConnection sqlconn = new SQLiteConnection(oNUpdateSQLiteFunctions.CreateConnectionString(EnumUtils.DBFileNameValueOf(eDatabaseType), false, false));
                sqlconn.Open();

                using (SQLiteTransaction sqlTransaction = sqlconn.BeginTransaction())
                {
                    try
                    {
                        DataSet oUpdateDelData = null;

                        SQLiteCommand sqlCommand = new SQLiteCommand(cGlobal.DB_SELECT_QUERY + eDatabaseType + cGlobal.DB_COOKIE_COLUMN_SELECT_QUERY, sqlconn);
                        SQLiteDataAdapter oUpdateDelAdapter = new SQLiteDataAdapter(sqlCommand);
                        SQLiteCommandBuilder oUpdateDelCmdBuilder = new SQLiteCommandBuilder(oUpdateDelAdapter);

                        oUpdateDelData = new DataSet();
                        oUpdateDelAdapter.Fill(oUpdateDelData);

                        // A null collection is created here in the kind LOAD_CONFIGURATION calls
                        // for, sized to the row count in list mode.
                        if (HashSetName == null)
                        {
                            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                                HashSetName = new HashSet<T>();
                            else
                                HashSetName = new List<T>(DSUpdateDelData.Tables[0].Rows.Count);
                        }

                        for (int i = 0; i < DSUpdateDelData.Tables[0].Rows.Count; i++)
                        {
                            try
                            {
                                DataRow oNewUpdateDr = oUpdateDelData.Tables[0].NewRow();
                                // Only the first two columns are copied into the new row.
                                oNewUpdateDr[0] = DSUpdateDelData.Tables[0].Rows[i][0];
                                oNewUpdateDr[1] = DSUpdateDelData.Tables[0].Rows[i][1];
                                oUpdateDelData.Tables[0].Rows.Add(oNewUpdateDr);

                                if (bIsEncrypted == true)
                                {
                                    if (typeof(T) != typeof(ulong))
                                    {
                                        // String keys are stored encrypted, matching the form
                                        // EncryptString gives for the serialized data. Numeric
                                        // keys go through Int64 and an unchecked cast, so -1, for
                                        // example, becomes 18446744073709551615.
                                        HashSetName.Add((T)Convert.ChangeType(oUtils.EncryptString(DSUpdateDelData.Tables[0].Rows[i][1].ToString()), typeof(T)));
                                    }
                                    else
                                    {
                                        HashSetName.Add((T)Convert.ChangeType((ulong)Convert.ToInt64(DSUpdateDelData.Tables[0].Rows[i][1]), typeof(T)));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A bad row rolls back this table's inserts and returns. Keys
                                // already added to HashSetName in this call stay there.
                                oUtils.WriteToFile("AddDeltaDataToDatabase: " + ex.Message);
                                sqlTransaction.Rollback();
                                return;
                            }
                        }
                        oUpdateDelAdapter.Update(oUpdateDelData.Tables[0]);
                        sqlTransaction.Commit();
                        oUpdateDelAdapter.Dispose();
                        sqlCommand.Dispose();
                        oUpdateDelCmdBuilder.Dispose();
                        oUpdateDelData.Clear();
                        oUpdateDelData.Dispose();
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile("AddDeltaDataToDatabase: " + ex.Message);
                        sqlTransaction.Rollback();
                    }
                    finally
                    {
                        sqlconn.Close();
                        DSUpdateDelData.Clear();
                        DSUpdateDelData.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Attaches the delta database as DELTA and deletes rows of szTableName in the main
        /// database whose szColumnName value appears in the delta table with the given status, then
        /// detaches it.
        /// </summary>
        internal void DeleteDeltaData(string szStatus, string szTableName, string szColumnName, string szMainDatabaseName, string szReadDirectoy, string szDatabaseName)
        {
            try
            {
                cSQliteFunction oNUpdateFuncs = new cSQliteFunction();
                oNUpdateFuncs.CreateConnection(szReadDirectoy, szDatabaseName, false, false);
                cSQliteFunction oDeleteFunc = new cSQliteFunction();
                oDeleteFunc.CreateConnection(szMainDatabaseName, false, false);
                oDeleteFunc.deleteData(string.Format("ATTACH DATABASE '{0}' AS DELTA; DELETE FROM {1} WHERE {2} IN (SELECT {2} FROM DELTA.{1} WHERE STATUS={3}); DETACH DATABASE DELTA;", new object[] { Path.Combine(szReadDirectoy, szDatabaseName), szTableName, szColumnName, szStatus }));
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("DeleteDeltaData: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the STATUS 2 rows through selectQuery. For serialized types, it adds column 0 of
        /// each row to DbHashSet, then deletes the matching rows from the main table by attaching
        /// the delta database. When there are no rows, only the delta connection is closed.
        /// </summary>
        internal void AddDeltaDataUsingInQuery<T>(string selectQuery, cEnums.eDbType eDatabaseType, string szColumnName, string szReadDirectoy, string szDatabaseName, ref ICollection<T> DbHashSet)
        {
            try
            {
                bool bIsEncrypted = IsEncryptedDatabase(eDatabaseType);

                cSQliteFunction oSQLiteFuncs = new cSQliteFunction();
                oSQLiteFuncs.CreateConnection(szReadDirectoy, szDatabaseName, false, false);
                SQLiteDataReader reader = oSQLiteFuncs.SelectDataReader(selectQuery);

                if (reader.HasRows)
                {
                    if (bIsEncrypted)
                    {
                        while (reader.Read())
                        {
                            if (typeof(T) != typeof(ulong))
                            {
                                DbHashSet.Add((T)Convert.ChangeType(oUtils.EncryptString(reader.GetString(0)), typeof(T)));
                            }
                            else
                            {
                                DbHashSet.Add((T)Convert.ChangeType((ulong)reader.GetInt64(0), typeof(T)));
                            }
                        }
                    }

                    // The delta connection is closed before the same file is attached to the main
                    // connection for the delete.
                    oSQLiteFuncs.DatabaseConnection.Close();
                    cSQliteFunction oDeleteFun = new cSQliteFunction();
                    oDeleteFun.CreateConnection(EnumUtils.DBFileNameValueOf(eDatabaseType), false, false);
                    // The table name comes from the enum value and the column from szColumnName,
                    // so both must exist under the same names in the delta and main databases.
                    oDeleteFun.deleteData(string.Format("ATTACH DATABASE '{0}' AS DELTA; DELETE FROM {1} WHERE {2} IN (SELECT {2} FROM DELTA.{1} WHERE STATUS=2); DETACH DATABASE DELTA;", Path.Combine(szReadDirectoy, szDatabaseName), eDatabaseType, szColumnName));
                }
                else
                {
                    oSQLiteFuncs.DatabaseConnection.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile("AddDeltaDataUsingInQuery: " + ex.Message);
            }
        }

        #region UpdateReferences


        /// <summary>
        /// Sends a plain message through the progress event with no file name and zero counts.
        /// </summary>
        internal void OnUpdateMessage(string sMessage, bool bPrintInNewLine)
        {
            OnOnlineUpdateStatus(sMessage, string.Empty, 0, 0, bPrintInNewLine);
        }

        /// <summary>
        /// The shared progress object is filled and the event raised only when the progress event
        /// has a subscriber; otherwise the call does nothing.
        /// </summary>
        internal void OnOnlineUpdateStatus(string sMessage, string szFileName, int totalCount, int currentIndex, bool bPrintInNewLine)
        {
            if (oShowUpdateProgress != null)
            {
                if (oUpdateProgressClass == null)
                    oUpdateProgressClass = new cProgressArgs();

                oUpdateProgressClass.CustomMessage = sMessage;
                oUpdateProgressClass.PrintOnNewLine = bPrintInNewLine;
                oUpdateProgressClass.MaxCount = totalCount;
                oUpdateProgressClass.Progress = currentIndex;
                oUpdateProgressClass.ScanItem = szFileName;
                oUpdateProgressClass.StartTime = DateTime.Now;
                oShowUpdateProgress(oUpdateProgressClass);

            }
        }
        /// <summary>
        /// Same fill-and-raise pattern for the initialized event, which also receives the new-line
        /// flag.
        /// </summary>
        internal void OnUpdateInit(string sMessage, string szFileName, int totalCount, int currentIndex, bool bPrintInNewLine)
        {
            if (oShowUpdateTotalInitializedEvent != null)
            {
                if (oUpdateProgressClass == null)
                    oUpdateProgressClass = new cProgressArgs();

                oUpdateProgressClass.CustomMessage = sMessage;
                oUpdateProgressClass.PrintOnNewLine = bPrintInNewLine;
                oUpdateProgressClass.MaxCount = totalCount;
                oUpdateProgressClass.Progress = currentIndex;
                oUpdateProgressClass.ScanItem = szFileName;
                oUpdateProgressClass.StartTime = DateTime.Now;
                oShowUpdateTotalInitializedEvent(oUpdateProgressClass, bPrintInNewLine);
            }

        }
        /// <summary>
        /// Same pattern for the total-progress event that StartDownload raises once per file.
        /// </summary>
        internal void OnUpdateTotalInitialized(string sMessage, string szFileName, int totalCount, int currentIndex, bool bPrintInNewLine)
        {
            if (oShowUpdateTotalProgress != null)
            {
                if (oUpdateProgressClass == null)
                    oUpdateProgressClass = new cProgressArgs();

                oUpdateProgressClass.CustomMessage = sMessage;
                oUpdateProgressClass.PrintOnNewLine = bPrintInNewLine;
                oUpdateProgressClass.MaxCount = totalCount;
                oUpdateProgressClass.Progress = currentIndex;
                oUpdateProgressClass.ScanItem = szFileName;
                oUpdateProgressClass.StartTime = DateTime.Now;
                oShowUpdateTotalProgress(oUpdateProgressClass);
            }
        }

        /// <summary>
        /// Brings the serialized .dat files in line with the database. With no .dat files, it
        /// serializes six types straight from the database. Otherwise, it merges the pending keys
        /// into each .dat file it finds. On success it empties the pending collections and replaces
        /// them with new ones. On a failed merge it returns false and keeps the pending keys.
        /// </summary>
        internal bool RebuildDatabaseFiles()
        {
            try
            {
            // A low-space result reports the localized message through the finished event and ends
            // the rebuild before any file is touched.
            if (cWin32APIs.IsMinDiskAvalaible(200) == false)
            {
                if (oShowUpdateFinishedEvent != null)
                {
                    oShowUpdateFinishedEvent(cResourceManager.LoadString("IDS_INSTALL_LOW_DISK_SPACE"), true, false);
                }
                return false;
            }
            
            DirectoryInfo dir = new DirectoryInfo(cGlobal.DATABASE_PATH);
            int nTotalDatabaseFiles = dir.GetFiles("*.dat").Length;

            int nCurrentDbFilecount = 0;
            bool bMerged = true;
            // This branch follows InstallCompleteDatabase, which deletes every .dat file, and also
            // covers a first run.
            if (nTotalDatabaseFiles == 0)
            {
                    //Initialize Database files
                    if (oShowUpdateInstallEvent != null)
                    {
                        oShowUpdateInstallEvent(string.Format(cResourceManager.LoadString("IDS_INITIALIZING_DATABASE"), new object[0]), false);
                    }

                oSerializer.SerializeDataFromDB<string>(cEnums.eDbType.Cookies);
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.FilePaths);
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.FileSignature);
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.Folders);
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.Md5);

                    if (oShowUpdateInstallEvent != null)
                    {
                        oShowUpdateInstallEvent(string.Format(cResourceManager.LoadString("IDS_DATABASE_INITIALIZED"), new object[0]), false);
                    }

                    //Registry File Loading.
                    oSerializer.SerializeDataFromDB<string>(cEnums.eDbType.Registry);

            }
            else
            {
                foreach (FileInfo file in dir.GetFiles("*.dat"))
                {
                    nCurrentDbFilecount++;
                    if (oShowUpdateInstallEvent != null)
                    {
                        oShowUpdateInstallEvent(String.Format(cResourceManager.LoadString("IDS_UPDATING_DATABASE_FILE"), nCurrentDbFilecount, nTotalDatabaseFiles), false);
                    }
                    // The table name is the file name up to its first '.', lower-cased: "Md5.dat"
                    // gives "md5". Files whose names match no enum value are skipped.
                    string tableName = (file.Name.IndexOf(".") != -1) ? file.Name.Remove(file.Name.IndexOf(".")).ToLower() : file.Name;                 

                    if (tableName.Equals(cEnums.eDbType.Md5.ToString().ToLower()))
                    {
                        // &= keeps a single failed merge in the final result while the remaining
                        // files are still processed.
                        bMerged &= MergeDatabaseCollection<ulong>(cEnums.eDbType.Md5, ref md5ToDelete, ref md5ToAdd, true);
                    }
                    else if (tableName.Equals(cEnums.eDbType.Registry.ToString().ToLower()))
                    {
                        bMerged &= MergeDatabaseCollection<string>(cEnums.eDbType.Registry, ref registryToDelete, ref registryToAdd, true);
                    }
                    else if (tableName.Equals(cEnums.eDbType.FilePaths.ToString().ToLower()))
                    {
                        bMerged &= MergeDatabaseCollection<ulong>(cEnums.eDbType.FilePaths, ref filePathsToDelete, ref filePathsToAdd, true);
                    }
                    else if (tableName.Equals(cEnums.eDbType.Folders.ToString().ToLower()))
                    {
                        bMerged &= MergeDatabaseCollection<ulong>(cEnums.eDbType.Folders, ref foldersToDelete, ref foldersToAdd, true);
                    }
                    else if (tableName.Equals(cEnums.eDbType.FileSignature.ToString().ToLower()))
                    {
                        bMerged &= MergeDatabaseCollection<ulong>(cEnums.eDbType.FileSignature, ref signaturesToDelete, ref signaturesToAdd, true);
                    }
                    else if (tableName.Equals(cEnums.eDbType.Cookies.ToString().ToLower()))
                    {
                        bMerged &= MergeDatabaseCollection<string>(cEnums.eDbType.Cookies, ref cookiesToDelete, ref cookiesToAdd, true);
                    }
                }
            }

            if (!bMerged)
                return false;

            if (cookiesToAdd != null)
                    cookiesToAdd.Clear();
            if (signaturesToAdd != null)
                    signaturesToAdd.Clear();
            if (foldersToAdd != null)
                    foldersToAdd.Clear();
            if (registryToAdd != null)
                    registryToAdd.Clear();
            //Part..2
            if (filePathsToAdd != null)
                    filePathsToAdd.Clear();
            if (md5ToAdd != null)
                    md5ToAdd.Clear();
            if (cookiesToDelete != null)
                    cookiesToDelete.Clear();
            //Part..3
            if (signaturesToDelete != null)
                    signaturesToDelete.Clear();
            if (foldersToDelete != null)
                    foldersToDelete.Clear();
            if (registryToDelete != null)
                    registryToDelete.Clear();
            //Part..4
            if (filePathsToDelete != null)
                    filePathsToDelete.Clear();
            if (md5ToDelete != null)
                    md5ToDelete.Clear();

            // New collections replace the emptied ones, so the next update starts from empty sets
            // of the configured kind.
            cookiesToAdd = CreateCollection<string>();
            signaturesToAdd = CreateCollection<ulong>();
            foldersToAdd = CreateCollection<ulong>();
            registryToAdd = CreateCollection<string>();
            //Part..2
            filePathsToAdd = CreateCollection<ulong>();
            md5ToAdd = CreateCollection<ulong>();
            cookiesToDelete = CreateCollection<string>();
            //Part..3
            signaturesToDelete = CreateCollection<ulong>();
            foldersToDelete = CreateCollection<ulong>();
            registryToDelete = CreateCollection<string>();
            //Part..4
            filePathsToDelete = CreateCollection<ulong>();
            md5ToDelete = CreateCollection<ulong>();
            GC.Collect();

            return true;
            }
            catch(Exception ex)
            {
                oUtils.WriteToFile("RebuildDatabaseFiles: " + ex.Message);
                return false;
            }
        }
        #endregion


        private delegate void delInvoke();
        /// <summary>
        /// Signatures of the events above; the bool flags tell the UI whether to print on a new
        /// line and, for the finished event, whether the run succeeded.
        /// </summary>
        public delegate void delUpdateFinished(string sMessage, bool PrintInNewLine, bool bSuccess);
        public delegate void delUpdateInitalized(string sMessage, bool PrintInNewLine);
        public delegate void delUpdateInstallStatus(string sMessage, bool PrintInNewLine);
        public delegate void delUpdateProgress(cProgressArgs oProgress);
        public delegate void delUpdateTotalInitialized(cProgressArgs oProgress, bool PrintInNewLine);
        public delegate void delUpdateTotalProgress(cProgressArgs oProgress);
        public delegate void delUpdateUI(int nNumber, cEnums.eDownloadStatus enumStatus);
        private delegate void delSetText(string text);
        private delegate void delFilesProgress(int filesRead, int totalFiles);
    }
}
