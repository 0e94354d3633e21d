/*
 * Checks update servers for an INI file, turns its entries into a list of cUpdateDetails,
 * downloads each one with resume and hash checks, and then either installs them into the local
 * signature databases or launches an application setup. CheckForUpdate fills LsUpdates and caches
 * the INI text in LsLastUpdateCheckedStatus. StartDownloadUpdates retries DownloadUpdate, which
 * downloads each entry and calls Install. Install dispatches on UpdateType; for incremental
 * packages it passes the shared dictionaries through cUpdateInstall, and CompactDatabases then
 * serializes and discards them. Stop and Pause are polled by the download loops. Several steps
 * read back the Update.ini that the last check saved, so a check must come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Net.Cache;
using System.Management;
using System.Security.Cryptography;
using System.Configuration;
using ScanEngine.Core;
using ScanEngine.Data;
using ScanEngine.Utils;
using Microsoft.Win32;

namespace ScanEngine.Updator
{
    /// <summary>
    /// Nothing here locks. LsUpdates, the working dictionaries and oUpdateProgressClass are
    /// instance fields that every phase reads and rewrites, so one instance runs one check,
    /// download and install sequence at a time.
    /// </summary>
    public class cUpdator
    {
        /// <summary>
        /// Base URL from oUtils.GetUpdateUrl. The main CheckForUpdate overload takes its servers
        /// from GetUpdateUrlCollection instead; only CheckForUpdate_old appends m_UpdateParams to
        /// this URL.
        /// </summary>
        private string m_UpdateUrl;
        /// <summary>
        /// Query string appended to each server URL. It is rebuilt from the application id, product
        /// name and current database version at the start of every CheckForUpdate, so a value set
        /// through UpdateParams lasts only until the next check.
        /// </summary>
        private string m_UpdateParams;
        /// <summary>
        /// Highest UpdateVersion in DatabaseProperties, or 0 when the table is missing or empty. It
        /// is refreshed before each check and after a successful Install, and is mirrored into
        /// cGlobal.DATABASE_VERSION.
        /// </summary>
        private uint m_CurrentUpdateVersion;
        private string m_ProductName;
        private string m_ApplicationId;
        private string m_MachineID;
        private int m_DaysLeft;
        private string m_UpdateParamsAdvanced;

        /// <summary>
        /// Polled, not awaited. Stop makes DownloadUpdate return DownloadAborted before the first
        /// item or between items, and makes the HTTP download loops return between chunks. Pause
        /// makes those loops sleep in 200 ms steps until it is cleared.
        /// </summary>
        private bool m_stop;
        private bool m_pause;

        /// <summary>
        /// DownLoadDate of the newest DatabaseProperties row, or the NOT_DISPLAY resource text when
        /// no row can be read.
        /// </summary>
        private string m_CurrentVersionDate;
        /// <summary>
        /// Folder that holds every downloaded file. The check methods and GetDetailsFromINI create
        /// it on demand. Install and UpdateNewXML delete it after handling an incremental or XML
        /// package that is the last entry of LsUpdates.
        /// </summary>
        private string mLocalSavePath;
        private long mnDownloadSpeed;
        private long mnTotalToDownload;
        /// <summary>
        /// Set in the constructor and passed as the third argument to every oUnRar.ExtractArchive
        /// call in this class.
        /// </summary>
        private string mstr7XURarPass;
        private Thread mDownloadUpdateThread;

        private int mnDownloadFromPrimary;
        private int mnDownloadFromCurrent;
        private static int mnPartialDownloadCount;

        /// <summary>
        /// Pending work for the current cycle, in order. Each check method rebuilds it, and
        /// DownloadUpdate and Install consume it. GetOtherUpdateDetails can append to it while
        /// DownloadUpdate is iterating.
        /// </summary>
        public List<cUpdateDetails> LsUpdates;
        private int mnTasksDoneCount;


        public CUtils oUtils = null;
        public cSQliteFunction oSqlFunc = null;
        public cSerializer oSerializer = null;
        public cLoadDatabase oLoadDatabase = null;
        public cUnrarWrapper oUnRar = null;
        public cUpdateInstall oUpdateInstall = null;

        #region "Declaration for the Data in temp Database - To Avoid Database locked exception"

        /// <summary>
        /// Working sets for incremental installs. Install passes them by ref to cUpdateInstall to
        /// load, merge and commit, and CompactDatabases serializes them, then clears them and sets
        /// them to null. Only the constructor creates them in this class.
        /// </summary>
        private Dictionary<int, List<ulong>> Md5Dictionary;
        private Dictionary<int, List<ulong>> MalwareSignDictionary;
        private Dictionary<int, List<ulong>> FilePathDictionary;
        private Dictionary<int, List<ulong>> FolderDictionary;
        private Dictionary<int, List<string>> CookiesDictionary;
        private Dictionary<int, List<string>> RegistryDictionary;
        private Dictionary<int, List<ulong>> DigSignDictionary;
        private Dictionary<int, List<ulong>> SetupSignDictionary;
        private Dictionary<int, List<string>> StrSetupSignDictionary;
        private Dictionary<int, List<ulong>> SafeMd5Dictionary;
        private Dictionary<int, List<ulong>> SafeMalwareSignDictionary;
        private Dictionary<int, List<ulong>> SafeFilePathDictionary;
        private Dictionary<int, List<ulong>> SafeFolderDictionary;
        private Dictionary<int, List<string>> SafeCookiesDictionary;
        private Dictionary<int, List<string>> SafeRegistryDictionary;
        private Dictionary<int, List<ulong>> SafeDigSignDictionary;
        private Dictionary<int, List<ulong>> SafeSetupSignDictionary;
        private Dictionary<int, List<string>> SafeStrSetupSignDictionary;
        /// <summary>
        /// Cleared before each XML package, so UpdateNewXML commits only that package's rows.
        /// </summary>
        private Dictionary<int, List<string>> FilePathFIXDictionary;
        /// <summary>
        /// The constructor does not create this one, so it starts as null. UpdateNewXML passes it
        /// by ref as the second dictionary, and CompactDatabases serializes it for FilePathFIX.
        /// </summary>
        private Dictionary<int, List<string>> oVersionFIXDictionary;

        #endregion

        /// <summary>
        /// Single progress object reused by DownloadProgress, TotalInitialized and TotalTaskDone.
        /// Each call overwrites its fields before raising the event, so a listener that keeps the
        /// reference later sees newer values. StartDownloadUpdates reads CustomMessage from it for
        /// the finish event.
        /// </summary>
        public cProgressArgs oUpdateProgressClass = null;

        public event delUpdateInitalized oShowUpdateInitializedEvent = null;
        public event delUpdateProgress oShowUpdateProgress = null;
        public event delUpdateTotalInitialized oShowUpdateTotalInitializedEvent = null;
        public event delUpdateTotalProgress oShowUpdateTotalProgress = null;
        public event delUpdateFinished oShowUpdateFinishedEvent = null;
        public event delUpdateInstallStatus oShowUpdateInstallEvent = null;

        /// <summary>
        /// When false, most events are suppressed. It is set by the parameterless CheckForUpdate
        /// and by CheckForUpdateForPB. The overloads that take a bRaiseEvents argument use it for
        /// their own events without changing this field. DownloadUpdate's Stop branch and
        /// CompactDatabases raise their events without checking it.
        /// </summary>
        public bool _RaiseEvents;
        /// <summary>
        /// Cache of the last downloaded INI text, holding at most one entry. CheckForUpdate writes
        /// it, GetLastModifiedIniDetails and StartDownloadUpdates expire it, and
        /// StartDownloadUpdates uses its URL to choose the server to retry.
        /// </summary>
        public List<cUpdateAvaiableDetails> LsLastUpdateCheckedStatus;
        /// <summary>
        /// Phone data parsed from the INI during the main CheckForUpdate. UpdateTelephoneNo
        /// receives it as an argument.
        /// </summary>
        public cPhoneNoDetails PhoneDetails;


        public string CurrentVersionDate
        {
            get { return m_CurrentVersionDate; }
            set { m_CurrentVersionDate = value; }
        }

        /// <summary>
        /// The constructor fills this from oUtils.GetUpdatePath. Changing it before a check changes
        /// where GetDetailsFromINI and the check methods place downloads.
        /// </summary>
        public string LocalSavePath
        {
            get { return mLocalSavePath; }
            set { mLocalSavePath = value; }
        }

        public string UpdateUrl
        {
            get { return m_UpdateUrl; }
            set { m_UpdateUrl = value; }
        }

        public string UpdateParams
        {
            get { return m_UpdateParams; }
            set { m_UpdateParams = value; }
        }

        /// <summary>
        /// GetDatabaseVersionDetails rewrites the backing field at every check, so a value set here
        /// is replaced.
        /// </summary>
        public uint CurrentUpdateVersion
        {
            get { return m_CurrentUpdateVersion; }
            set { m_CurrentUpdateVersion = value; }
        }

        /// <summary>
        /// Combined with ApplicationId and the database version to build m_UpdateParams.
        /// </summary>
        public string ProductName
        {
            get { return m_ProductName; }
            set { m_ProductName = value; }
        }

        public string ApplicationId
        {
            get { return m_ApplicationId; }
            set { m_ApplicationId = value; }
        }

        public string MachineID
        {
            get { return m_MachineID; }
            set { m_MachineID = value; }
        }

        public int DaysLeft
        {
            get { return m_DaysLeft; }
            set { m_DaysLeft = value; }
        }

        public string UpdateParamsAdvanced
        {
            get { return m_UpdateParamsAdvanced; }
            set { m_UpdateParamsAdvanced = value; }
        }

        public bool Stop
        {
            get { return m_stop; }
            set { m_stop = value; }
        }

        public bool Pause
        {
            get { return m_pause; }
            set { m_pause = value; }
        }


        private delegate void delFilesReadProgress(int filesRead, int totalFiles);

        public delegate void delUpdateUI(int nNumber, cEnums.eDownloadStatus enumStatus);

        private delegate void delSetText(string text);

        /// <summary>
        /// Order matters here. The spyware database connection must be open before
        /// GetDatabaseVersionDetails queries it, and the version it reads feeds both the cGlobal
        /// mirrors and m_UpdateParams.
        /// </summary>
        public cUpdator()
        {
            mstr7XURarPass = string.Empty;            
            
            LsUpdates = new List<cUpdateDetails>();

            oUtils = new CUtils();
            oSqlFunc = new cSQliteFunction();
            oSerializer = new cSerializer();
            oLoadDatabase = new cLoadDatabase();
            oUnRar = new cUnrarWrapper();
            oUpdateInstall = new cUpdateInstall();

            _RaiseEvents = true;

            LsLastUpdateCheckedStatus = new List<cUpdateAvaiableDetails>();

            Md5Dictionary = new Dictionary<int, List<ulong>>();
            MalwareSignDictionary = new Dictionary<int, List<ulong>>();
            FilePathDictionary = new Dictionary<int, List<ulong>>();
            FolderDictionary = new Dictionary<int, List<ulong>>();
            CookiesDictionary = new Dictionary<int, List<string>>();
            RegistryDictionary = new Dictionary<int, List<string>>();
            DigSignDictionary = new Dictionary<int, List<ulong>>();
            SetupSignDictionary = new Dictionary<int, List<ulong>>();
            StrSetupSignDictionary = new Dictionary<int, List<string>>();
            SafeMd5Dictionary = new Dictionary<int, List<ulong>>();
            SafeMalwareSignDictionary = new Dictionary<int, List<ulong>>();
            SafeFilePathDictionary = new Dictionary<int, List<ulong>>();
            SafeFolderDictionary = new Dictionary<int, List<ulong>>();
            SafeCookiesDictionary = new Dictionary<int, List<string>>();
            SafeRegistryDictionary = new Dictionary<int, List<string>>();
            SafeDigSignDictionary = new Dictionary<int, List<ulong>>();
            SafeSetupSignDictionary = new Dictionary<int, List<ulong>>();
            SafeStrSetupSignDictionary = new Dictionary<int, List<string>>();
            FilePathFIXDictionary = new Dictionary<int, List<string>>();

            // Opens oSqlFunc on the spyware database file. The version lookups and buildIndex
            // later run through this connection.
            oSqlFunc.CreateConnection(EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware), true,false);
            m_ApplicationId = oUtils.GetApplicationVersion();
            m_ProductName = oUtils.GetShortProductName();
            m_UpdateUrl = oUtils.GetUpdateUrl();
            GetDatabaseVersionDetails(out m_CurrentUpdateVersion, out m_CurrentVersionDate);
            cGlobal.DATABASE_VERSION = m_CurrentUpdateVersion;
            cGlobal.DATABASE_DATE = m_CurrentVersionDate;
            m_UpdateParams = oUtils.GetUpdateParamsBasic(m_ApplicationId, m_ProductName, m_CurrentUpdateVersion);            
            mLocalSavePath = oUtils.GetUpdatePath();
            mstr7XURarPass = "UUU uuu TTT ttt";
            m_pause = false;
            m_stop = false;
            LsLastUpdateCheckedStatus.Clear();
        }

        /// <summary>
        /// Reads the installed database version and its download date into the out values. Any
        /// exception leaves nVersion at 0 and the date at the NOT_DISPLAY text. Callers in this
        /// class ignore the returned bool and use only the out values.
        /// </summary>
        public bool GetDatabaseVersionDetails(out uint nVersion,out string sDatabasedate)
        {
            bool bRetStatus = false;
            nVersion = 0;

            sDatabasedate = cResourceManager.LoadString("NOT_DISPLAY");            

            try
            {
                // The version rows are the ones an installed update adds (cUpdateInstall.InsertDatabaseDetail).
                if (oSqlFunc.doesTableExist("DatabaseProperties"))
                {
                    // getMax gives the largest UpdateVersion. A result of 0 is treated as no
                    // version and skips the date lookup.
                    nVersion = oSqlFunc.getMax("DatabaseProperties", "UpdateVersion");
                    if (nVersion > 0)
                    {
                        DataSet VersionDs = oSqlFunc.SelectData("Select * from DatabaseProperties where UpdateVersion = " + nVersion);
                        // Several rows can share the maximum version; only the first row's
                        // DownLoadDate is taken.
                        if (VersionDs.Tables.Count > 0 && VersionDs.Tables[0].Rows.Count > 0)
                        {
                            sDatabasedate = VersionDs.Tables[0].Rows[0]["DownLoadDate"].ToString();
                        }
                        VersionDs.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile(String.Format("{0}:GetDatabaseVersionDetails :{1}", this, e.Message));
            }

            return bRetStatus;
        }

        /// <summary>
        /// Entry point that forces _RaiseEvents on and checks every server.
        /// </summary>
        public cEnums.eUpdateStatus CheckForUpdate()
        {
            _RaiseEvents = true;
            return CheckForUpdate(_RaiseEvents);
        }

        /// <summary>
        /// The parameter shadows the _RaiseEvents field, so this overload leaves the field
        /// unchanged; it only decides whether the check's own events fire.
        /// </summary>
        public cEnums.eUpdateStatus CheckForUpdate(bool _RaiseEvents)
        {
            return CheckForUpdate(_RaiseEvents, cEnums.eCheckForUpdateType.Check_All_Servers);
        }

        /// <summary>
        /// Fetches the scan-path INI from the URL in the YaraScanIni app setting and overwrites
        /// cGlobal.YaraFilePathServer_IniPath with it. Nothing is written when the download fails
        /// or returns an empty body, so the previous file stays in place. Exceptions are only
        /// logged.
        /// </summary>
        public void downloadYaraScanPathsINI()
        {
            try
            {
                string yaraIniPath = Convert.ToString(cGlobal.AppSettings["YaraScanIni"]);
                string pageContent = string.Empty;
                
                if (DownloadWebPage(yaraIniPath, out pageContent) && !string.IsNullOrEmpty(pageContent))
                {
                    // FileMode.Create truncates an existing file, so a shorter download leaves no
                    // old tail behind.
                    FileStream oFileStream_DB = new FileStream(cGlobal.YaraFilePathServer_IniPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                    StreamWriter oStreamWrite_DB = new StreamWriter(oFileStream_DB);
                    // Written as served: the scan matches the section names Scan_Folders and
                    // Scan_Folders_Recursive by case (it lower-cases the paths itself).
                    oStreamWrite_DB.Write(pageContent);                    
                    oStreamWrite_DB.Close();
                    oFileStream_DB.Close();                    
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile(String.Format("{0}:CheckForUpdate :{1}", this, e.Message));                
            }
        }

        /// <summary>
        /// Update check for one product given by ePBProducts. It downloads the INI at the URL
        /// EnumUtils.DBGeneralValueOf returns, saves it lower-cased to Update.ini, and queues one
        /// setup from Update1Url as UpdateType 3 with an empty hash. Type 3 makes Install compare
        /// sizes instead of hashes and run the setup while waiting for it. The result is
        /// NewAppUpdateAvailable when that entry was queued and ConnectionError otherwise,
        /// including for an INI without Update1Url.
        /// </summary>
        public cEnums.eUpdateStatus CheckForUpdateForPB(bool bRaiseEvents,cEnums.ePBProducts oProduct)
        {
            try
            {
                _RaiseEvents = bRaiseEvents;
                if (oShowUpdateInitializedEvent != null && bRaiseEvents)
                {
                    oShowUpdateInitializedEvent(cResourceManager.LoadString("Status_CheckingForUpdate"), true);
                }

                LsUpdates.Clear();
                string iniUrl = EnumUtils.DBGeneralValueOf(oProduct);
                string pageContent = string.Empty;
                // On failure pageContent holds exception text, so the return value decides, not
                // the content.
                if(!DownloadWebPage(iniUrl, out pageContent))
                {
                    if (oShowUpdateFinishedEvent != null && bRaiseEvents)
                    {
                        oShowUpdateFinishedEvent(cResourceManager.LoadString("Connection_Error"), true,false);
                    }
                    return cEnums.eUpdateStatus.ConnectionError;
                }

                // Update.ini in the app-data folder is overwritten by every check.
                // GetOtherUpdateDetails reads it back later.
                string TempPathForUpdate = Path.Combine(oUtils.getAppDataApplicationPath(), "Update.ini");

                FileStream oFileStream_DB = new FileStream(TempPathForUpdate,FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                StreamWriter oStreamWrite_DB = new StreamWriter(oFileStream_DB);
                // Lower-casing happens before parsing, so every value read back, URLs and file
                // names included, comes out lower-case.
                oStreamWrite_DB.Write(pageContent.ToLower());
                oStreamWrite_DB.Close();
                oFileStream_DB.Close();

                if (string.IsNullOrEmpty(cWin32APIs.IniReadValue("Update", "Update1Url", TempPathForUpdate)) == false)
                {
                    cUpdateDetails oUpdDetails = new cUpdateDetails();
                    oUpdDetails.UpdateUrl = cWin32APIs.IniReadValue("Update", "Update1Url", TempPathForUpdate);
                    int nTotSize = 0;
                    // TryParse leaves 0 when Update1Size is missing or not a number. Install later
                    // requires DownloadedSize to equal this value, and DownloadUpdate sets
                    // DownloadedSize from TotalSize for type 3.
                    int.TryParse(cWin32APIs.IniReadValue("Update", "Update1Size", TempPathForUpdate), out nTotSize);
                    oUpdDetails.TotalSize = nTotSize;
                    oUpdDetails.UpdateSha1 = "";
                    oUpdDetails.UpdateType = 3;
                    oUpdDetails.Secquence = 1;
                    // The local file name is the text after the last '/'; for example,
                    // .../setup.exe gives setup.exe. A URL without '/' keeps the whole string,
                    // because LastIndexOf returns -1 and Substring then starts at 0.
                    string strLocalPath = oUpdDetails.UpdateUrl.Substring(oUpdDetails.UpdateUrl.LastIndexOf(@"/") + 1);
                    if (!Directory.Exists(mLocalSavePath))
                    {
                        Directory.CreateDirectory(mLocalSavePath);
                    }
                    oUpdDetails.LocalDownloadPath = Path.Combine(mLocalSavePath, strLocalPath);
                    oUpdDetails.UpdateName = strLocalPath;
                    LsUpdates.Add(oUpdDetails);
                    oUpdDetails = null;
                }
                if (LsUpdates.Count > 0)
                {
                    return cEnums.eUpdateStatus.NewAppUpdateAvailable;
                }

            }
            catch(Exception ex)
            {
                if (oShowUpdateFinishedEvent != null && bRaiseEvents)
                {
                    oShowUpdateFinishedEvent(cResourceManager.LoadString("Connection_Error"), true, false);
                }
                oUtils.WriteToFile("CheckForUpdateForPB :" + ex.Message);
                return cEnums.eUpdateStatus.ConnectionError;
            }
            return cEnums.eUpdateStatus.ConnectionError;
        }
        /// <summary>
        /// Handles INIs that set OldOrNewModelOfStructure to 1 and is reached from the main
        /// CheckForUpdate. It downloads the INI again from m_UpdateUrl plus the parameters,
        /// bypassing both the server list and the cache. It then reads either one application setup
        /// from Update1Url as type 2, or Update1Count numbered packages. A non-numeric size, type
        /// or flag throws in Convert.ToInt32 and ends as ConnectionError.
        /// </summary>
        public cEnums.eUpdateStatus CheckForUpdate_old(bool bRaiseEvents)
        {
            try
            {
                // The non-short-circuit & evaluates both bool operands and gives the same result
                // as && here.
                if (oShowUpdateInitializedEvent != null & bRaiseEvents)
                {
                    oShowUpdateInitializedEvent(cResourceManager.LoadString("Status_CheckingForUpdate"), true);
                }

                LsUpdates.Clear();
                GetDatabaseVersionDetails(out m_CurrentUpdateVersion,out m_CurrentVersionDate);
                m_UpdateParams = oUtils.GetUpdateParamsBasic(m_ApplicationId, m_ProductName, m_CurrentUpdateVersion);

                string pageContent = string.Empty;
                if (!DownloadWebPage(m_UpdateUrl + m_UpdateParams, out pageContent))
                {
                    if (oShowUpdateFinishedEvent != null & bRaiseEvents)
                    {
                        oShowUpdateFinishedEvent(cResourceManager.LoadString("Connection_Error"), true, false);
                    }
                    return cEnums.eUpdateStatus.ConnectionError;
                }
                string TempPathForUpdate = Path.Combine(oUtils.getAppDataApplicationPath(), "Update.ini");

                FileStream oFileStream_DB = new FileStream(TempPathForUpdate, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                StreamWriter oStreamWrite_DB = new StreamWriter(oFileStream_DB);
                oStreamWrite_DB.Write(pageContent.ToLower());
                oStreamWrite_DB.Close();
                oFileStream_DB.Close();

                if (string.IsNullOrEmpty(cWin32APIs.IniReadValue("Update", "Update1Url", TempPathForUpdate)) == false)
                {
                    cUpdateDetails oUpdDetails = new cUpdateDetails();
                    oUpdDetails.UpdateUrl = cWin32APIs.IniReadValue("Update", "Update1Url", TempPathForUpdate);
                    oUpdDetails.TotalSize = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "Update1Size", TempPathForUpdate));
                    oUpdDetails.UpdateSha1 = Convert.ToString(cWin32APIs.IniReadValue("Update", "Update1Sha1", TempPathForUpdate));
                    oUpdDetails.OpenInBrowser = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "Update1OpenInBrowser", TempPathForUpdate));
                    oUpdDetails.UpdateType = 2;
                    oUpdDetails.Secquence = 1;
                    string strLocalPath = oUpdDetails.UpdateUrl.Substring(oUpdDetails.UpdateUrl.LastIndexOf(@"/") + 1);
                    if (!Directory.Exists(mLocalSavePath))
                    {
                        Directory.CreateDirectory(mLocalSavePath);
                    }
                    oUpdDetails.LocalDownloadPath = Path.Combine(mLocalSavePath, strLocalPath);
                    oUpdDetails.UpdateName = strLocalPath;
                    LsUpdates.Add(oUpdDetails);
                    oUpdDetails = null;
                }
                else
                {
                    // Without Update1Url the INI is read as numbered database packages. A zero or
                    // unreadable Update1Count means the database is up to date.
                    int nNumOfDbUpdates = 0;
                    int.TryParse(cWin32APIs.IniReadValue("Update", "Update1Count", TempPathForUpdate), out nNumOfDbUpdates);
                    if (nNumOfDbUpdates > 0)
                    {
                        for (int i = 0; i < nNumOfDbUpdates; i++)
                        {
                            int nSqeuence = i + 1;
                            cUpdateDetails oUpdDetails = new cUpdateDetails();
                            // Keys are numbered from 1. For nSqeuence 2 the URL key is just "2",
                            // and the other keys are Size2, Type2 and Sha12.
                            oUpdDetails.UpdateUrl = cWin32APIs.IniReadValue("Update", nSqeuence.ToString(), TempPathForUpdate);
                            oUpdDetails.TotalSize = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "Size" + nSqeuence, TempPathForUpdate));
                            oUpdDetails.UpdateType = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "Type" + nSqeuence, TempPathForUpdate));
                            oUpdDetails.UpdateSha1 = Convert.ToString(cWin32APIs.IniReadValue("Update", "Sha1" + nSqeuence, TempPathForUpdate));
                            oUpdDetails.Secquence = nSqeuence;
                            string strLocalPath = string.Empty;
                            strLocalPath = oUpdDetails.UpdateUrl.Substring(oUpdDetails.UpdateUrl.LastIndexOf(@"/") + 1);
                            if (!Directory.Exists(mLocalSavePath))
                            {
                                Directory.CreateDirectory(mLocalSavePath);
                            }
                            oUpdDetails.LocalDownloadPath = Path.Combine(mLocalSavePath, strLocalPath);
                            oUpdDetails.UpdateName = strLocalPath;
                            LsUpdates.Add(oUpdDetails);
                            oUpdDetails = null;
                        }
                    }
                    else
                    {
                        if (oShowUpdateFinishedEvent != null & bRaiseEvents)
                        {
                            oShowUpdateFinishedEvent(cResourceManager.LoadString("No_Update_Available"), true, true);
                        }
                        return cEnums.eUpdateStatus.UptoDate;
                    }
                }
                // The first entry alone decides the status. A type 2 entry means an application
                // update, opened in the browser when OpenInBrowser is 1; any other first entry
                // means a database update.
                if (LsUpdates.Count > 0)
                {
                    if (LsUpdates[0].UpdateType == 2)
                    {
                        if (LsUpdates[0].OpenInBrowser == 1)
                        {
                            return cEnums.eUpdateStatus.NewAppUpDateOpenBrowser;
                        }
                        else
                        {
                            return cEnums.eUpdateStatus.NewAppUpdateAvailable;
                        }
                    }
                    else
                    {
                        return cEnums.eUpdateStatus.NewUpdateAvailable;
                    }
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("CheckForUpdate :" + e.Message);                
                return cEnums.eUpdateStatus.ConnectionError;
            }            
            return cEnums.eUpdateStatus.ConnectionError;
        }


        /// <summary>
        /// Returns the cached INI text while it is younger than INI_CACHE_TIME_IN_MINUTES. An
        /// expired entry is removed so the next check downloads again. For example, with a
        /// 30-minute limit, text cached 29 minutes ago is reused and text cached 31 minutes ago is
        /// dropped.
        /// </summary>
        public bool GetLastModifiedIniDetails(out string sIniDetails)
        {
            sIniDetails = string.Empty;
            bool bRetStatus = false;

            try
            {
                if (LsLastUpdateCheckedStatus.Count > 0)
                {
                    if (DateTime.Now.Subtract(LsLastUpdateCheckedStatus[0].LastCheckTime).TotalMinutes < cGlobal.INI_CACHE_TIME_IN_MINUTES)
                    {
                        sIniDetails = LsLastUpdateCheckedStatus[0].IniDetails;
                        bRetStatus = true;
                    }
                    else
                    {
                        LsLastUpdateCheckedStatus.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("IsLastModifiedCheckStatus :" + e.Message);
                
            }
            return bRetStatus;
        }
        /// <summary>
        /// Sends a request through the configured proxy with the NoCacheNoStore policy, so no
        /// cached copy is served and the response is not stored. Every check therefore sees the
        /// server's current content. A timeout of 0 or less keeps the request's default, which is
        /// 100 seconds for HttpWebRequest. The caller must close the returned response.
        /// </summary>
        public WebResponse GetResponseNoCache(Uri uri, int nTimeOutInMilliSecond)
        {
            WebRequest req = WebRequest.Create(uri);
            req.Proxy = cGlobal.oScanSettings.LoadProxySettings();
            if (nTimeOutInMilliSecond > 0)
            {
                req.Timeout = nTimeOutInMilliSecond;
            }
            HttpRequestCachePolicy policy = new
                HttpRequestCachePolicy(
                HttpRequestCacheLevel.NoCacheNoStore);
            req.CachePolicy = policy;
            WebResponse res = req.GetResponse();
            Console.WriteLine("from cache? {0}", res.IsFromCache);
            return res;
        }

        /// <summary>
        /// Main check. It refreshes the database version and query string, then takes the INI from
        /// the cache or tries the server URLs in rounds and writes the INI lower-cased to
        /// Update.ini. If the INI's component version is newer than the running application, it
        /// queues a type 2 setup. Otherwise it queues a complete database, PreScan, Yara rules and
        /// optional incremental packages as the INI asks, drops entries already installed, and may
        /// merge many incrementals into one package. Any exception, such as a non-numeric required
        /// key, ends as ConnectionError.
        /// </summary>
        public ScanEngine.Core.cEnums.eUpdateStatus CheckForUpdate(bool bRaiseEvents, cEnums.eCheckForUpdateType eCheckUpdateType)
        {
            try
            {
                if (oShowUpdateInitializedEvent != null & bRaiseEvents)
                {
                    oShowUpdateInitializedEvent(cResourceManager.LoadString("Status_CheckingForUpdate"), true);
                }

                LsUpdates.Clear();
                GetDatabaseVersionDetails(out m_CurrentUpdateVersion, out m_CurrentVersionDate);                
                m_UpdateParams = oUtils.GetUpdateParamsBasic(m_ApplicationId, m_ProductName, m_CurrentUpdateVersion);

                string pageContent = string.Empty;
                // The server list depends on eCheckUpdateType. On retries StartDownloadUpdates
                // passes in the next server chosen by GetDownloadServer.
                List<string> LsUrlCollection = oUtils.GetUpdateUrlCollection(eCheckUpdateType);
                bool boDownloadPage = GetLastModifiedIniDetails(out pageContent);

                if (boDownloadPage == false)
                {
                    // Example with 2 rounds and 3 URLs: up to 6 requests, with a
                    // TIME_INTERVAL_MAIN_RECHECK sleep after every failed round, the last one
                    // included. The first success stores the text and URL in the cache and leaves
                    // both loops.
                    for (int nRecheckCount = 0; nRecheckCount < cGlobal.MAX_RECHECKUPDATE_COUNT; nRecheckCount++)
                    {
                        foreach (string sCurUrl in LsUrlCollection)
                        {
                            if (DownloadWebPage(sCurUrl + m_UpdateParams, out pageContent))
                            {
                                LsLastUpdateCheckedStatus.Clear();
                                // The URL is kept with the text so StartDownloadUpdates can start
                                // its server rotation from the server that answered.
                                LsLastUpdateCheckedStatus.Add(new cUpdateAvaiableDetails { isIniChecked = true, IniFoundFromURL = sCurUrl, IniDetails = pageContent, LastCheckTime = DateTime.Now });
                                boDownloadPage = true;
                                break;
                            }
                        }
                        if (boDownloadPage)
                        {
                            break;
                        }
                        Thread.Sleep(cGlobal.TIME_INTERVAL_MAIN_RECHECK);                        
                    }                    
                }

                if (boDownloadPage == false)
                {
                    if (oShowUpdateFinishedEvent != null & bRaiseEvents)
                    {
                        oShowUpdateFinishedEvent(cResourceManager.LoadString("Connection_Error"), true, false);
                    }
                    return cEnums.eUpdateStatus.ConnectionError;                        
                }

                string TempPathForUpdate = Path.Combine(oUtils.getAppDataApplicationPath(), "Update.ini");

                FileStream oFileStream_DB = new FileStream(TempPathForUpdate, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                StreamWriter oStreamWrite_DB = new StreamWriter(oFileStream_DB);
                // Because the text is lower-cased before parsing, values such as hashvalue come
                // back lower-case; CheckDownloadedUpdate lowers both sides of its comparison.
                oStreamWrite_DB.Write(pageContent.ToLower());
                oStreamWrite_DB.Close();
                oFileStream_DB.Close();

                int OldOrNewStructure = 0;
                // A value of 1 hands over to CheckForUpdate_old, which downloads the INI again by
                // itself.
                if (int.TryParse(cWin32APIs.IniReadValue("Update", "OldOrNewModelOfStructure", TempPathForUpdate), out OldOrNewStructure) && OldOrNewStructure == 1)
                {
                    return CheckForUpdate_old(bRaiseEvents);
                }

                string sUpdateFlag = string.Empty;
                sUpdateFlag = cWin32APIs.IniReadValue("Update", "component", TempPathForUpdate);

                Version localVersion = new Version(cGlobal.GetApplicationVersion());
                Version checkedVersion = new Version(String.IsNullOrEmpty(sUpdateFlag) ? "1.0.00.1" : sUpdateFlag);

                // Parsed on every main check before the branch, so PhoneDetails reflects this INI
                // whether or not an update is queued.
                PhoneDetails = ReadPhoneSection(TempPathForUpdate);

                if (checkedVersion > localVersion)
                {
                    cUpdateDetails oUpdDetails = new cUpdateDetails();
                    oUpdDetails.UpdateUrl = cWin32APIs.IniReadValue("Update", "URL", TempPathForUpdate);
                    // Convert.ToInt32 throws on text that is not a number, which sends the whole
                    // check to ConnectionError.
                    oUpdDetails.TotalSize = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "FileSize", TempPathForUpdate));
                    oUpdDetails.UpdateSha1 = Convert.ToString(cWin32APIs.IniReadValue("Update", "hashvalue", TempPathForUpdate));
                    oUpdDetails.OpenInBrowser = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "OpenInBrowser", TempPathForUpdate));
                    int isMandatory = 0;
                    // isMandatory is optional; TryParse leaves 0 when the key is absent.
                    int.TryParse(cWin32APIs.IniReadValue("Update", "isMandatory", TempPathForUpdate), out isMandatory);
                    oUpdDetails.IsMandatoryUpdate = isMandatory;
                    oUpdDetails.UpdateType = 2;
                    oUpdDetails.Secquence = 1;
                    string strLocalPath = oUpdDetails.UpdateUrl.Substring(oUpdDetails.UpdateUrl.LastIndexOf(@"/") + 1);
                    if (!Directory.Exists(mLocalSavePath))
                    {
                        Directory.CreateDirectory(mLocalSavePath);
                    }
                    oUpdDetails.LocalDownloadPath = Path.Combine(mLocalSavePath, strLocalPath);
                    oUpdDetails.UpdateName = strLocalPath;
                    LsUpdates.Add(oUpdDetails);
                    oUpdDetails = null;
                }
                else
                {
                    int nNumOfDbUpdates = 0;
                    int.TryParse(cWin32APIs.IniReadValue("Update", "DBCount", TempPathForUpdate), out nNumOfDbUpdates);
                    // The complete database is queued only when DBCount is positive and DBVersion
                    // is above the installed version. It is read from section DB1 with index 0, so
                    // its keys are Version, URL, FileSize and hashvalue.
                    if (nNumOfDbUpdates > 0 && Convert.ToInt32(cWin32APIs.IniReadValue("Update", "DBVersion", TempPathForUpdate)) > cGlobal.DATABASE_VERSION)
                    {
                        cUpdateDetails oCompleteDbDetails = GetDetailsFromINI("DB1", TempPathForUpdate, cEnums.eUpdateType.CompleteDatabase, 0, 1);
                        LsUpdates.Add(oCompleteDbDetails);
                    }

                    try
                    {
                        int nIsPreUpdate = 0;
                        // The PreScan package is queued only when its file is not already on disk
                        // with a matching hash. A stale file is deleted first, so
                        // DownloadFileFromHttp1 starts from zero instead of resuming onto it.
                        int.TryParse(cWin32APIs.IniReadValue("Update", "IsPreScan", TempPathForUpdate), out nIsPreUpdate);
                        if (nIsPreUpdate > 0)
                        {
                            // PreScanBuild must be numeric. If Convert.ToInt32 throws, the catch
                            // below skips the PreScan entry, but the check continues with the Yara
                            // and optional packages.
                            int nBuld = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "PreScanBuild", TempPathForUpdate));
                            cUpdateDetails oUpdDetails = GetDetailsFromINI("PreScan", TempPathForUpdate, cEnums.eUpdateType.OptionalUpdate, 0, 1);
                            if (!CheckDownloadedUpdate(oUpdDetails))
                            {
                                try
                                {
                                    if (File.Exists(oUpdDetails.LocalDownloadPath))
                                    {
                                        File.Delete(oUpdDetails.LocalDownloadPath);

                                    }
                                }
                                catch (Exception ex)
                                {
                                    oUtils.WriteToFile("Avast PreScan: " + ex.ToString());
                                }
                                LsUpdates.Add(oUpdDetails);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile("Avast PreScan: " + ex.ToString());
                    }


                    try
                    {
                        int nWMPProtectScan = 0;
                        int.TryParse(cWin32APIs.IniReadValue("Update", "IsWMPScan", TempPathForUpdate), out nWMPProtectScan);
                        if (nWMPProtectScan > 0)
                        {

                            int nVersion = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "IsWMPScanVersionUpdated", TempPathForUpdate));

                            // Copies the registry's Yara version into cGlobal before the
                            // comparison, so the global reflects what is installed even when no
                            // Yara update is queued.
                            cGlobal.DATABASE_YARA_VERSION = cGlobal.oRegSettings.YARAVersion;

                            // Queued when the INI's version is newer than the installed one or the
                            // rules file is missing. Any earlier download is deleted first so that
                            // it is fetched whole.
                            if ((nVersion > cGlobal.oRegSettings.YARAVersion) || (!File.Exists(cGlobal.sYaraRulesFilePath)))
                            {
                                cUpdateDetails oUpdDetails = GetDetailsFromINI("WMPProtectScan", TempPathForUpdate, cEnums.eUpdateType.YaraUpdate, 0, 1);
                                try
                                {
                                    if (File.Exists(oUpdDetails.LocalDownloadPath))
                                    {
                                        File.Delete(oUpdDetails.LocalDownloadPath);

                                    }
                                }
                                catch (Exception ex)
                                {
                                    oUtils.WriteToFile("WMPProtectScan.YaraRulesFilePath: " + ex.ToString());
                                }
                                LsUpdates.Add(oUpdDetails);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(ex.ToString());
                    }
                    int nNumOfOptUpdates = 0;
                    int.TryParse(cWin32APIs.IniReadValue("Update", "OptionalCount", TempPathForUpdate), out nNumOfOptUpdates);
                    if (nNumOfOptUpdates > 0)
                    {
                        for (int i = 0; i < nNumOfOptUpdates; i++)
                        {
                            int nIndex = i + 1;
                            // Each optional package n reads Version{n}, URL{n}, FileSize{n} and
                            // hashvalue{n} from section Optional; for example, n = 3 reads URL3.
                            // Sequence numbers continue from the list's current length.
                            cUpdateDetails oUpdDetails = GetDetailsFromINI("Optional", TempPathForUpdate, cEnums.eUpdateType.Inc_Merged_Database, nIndex, LsUpdates.Count + 1);
                            LsUpdates.Add(oUpdDetails);
                            oUpdDetails = null;
                        }

                        // Drops entries at or below the installed version, except types 4 and 5,
                        // which are kept whatever their version. Example: with installed version
                        // 120, an optional package with UpdateVersion 118 is removed, but a type 5
                        // entry with version 1 stays.
                        LsUpdates.RemoveAll(x => ((x.UpdateVersion <= cGlobal.DATABASE_VERSION) && x.UpdateType != 4 && x.UpdateType != 5));

                        if (LsUpdates.Count == 0)
                        {
                            if (oShowUpdateFinishedEvent != null & bRaiseEvents)
                            {
                                oShowUpdateFinishedEvent(cResourceManager.LoadString("No_Update_Available"), true, true);
                            }
                            return cEnums.eUpdateStatus.UptoDate;
                        }
                        // When more type 0 entries remain than MIN_COMPLETE_DATABASE_SEQ, the list
                        // is shortened using section DB0 and CurrentXMLVersionNo (nVer). An entry
                        // with version nVer is replaced in place by the DB0 package; otherwise the
                        // DB0 package is appended. Then type 0 entries below nVer are removed.
                        // Example: type 0 entries 101 to 110 with nVer 108 leave the DB0 package
                        // in 108's slot, followed by 109 and 110.
                        if (LsUpdates.Count(x => x.UpdateType == 0) > cGlobal.MIN_COMPLETE_DATABASE_SEQ)
                        {
                            int nVer = 0;
                            int nCurVersionNo = 0;
                            int.TryParse(cWin32APIs.IniReadValue("Update", "CurrentXMLVersionNo", TempPathForUpdate), out nCurVersionNo);
                            if (nCurVersionNo > 0)
                            {
                                nVer = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "CurrentXMLVersionNo", TempPathForUpdate));
                                int nLatestIndex = LsUpdates.FindIndex(x => x.UpdateVersion == nVer);
                                if (nLatestIndex > -1)
                                {
                                    LsUpdates[nLatestIndex] = GetDetailsFromINI("DB0", TempPathForUpdate, cEnums.eUpdateType.Inc_Merged_Database, 0, 2);
                                    LsUpdates.RemoveAll(x => (x.UpdateVersion < nVer) && (x.UpdateType == 0));
                                }
                                else
                                {
                                    LsUpdates.RemoveAll(x => (x.UpdateVersion < nVer) && (x.UpdateType == 0));
                                    LsUpdates.Add(GetDetailsFromINI("DB0", TempPathForUpdate, cEnums.eUpdateType.Inc_Merged_Database, 0, (LsUpdates.Count + 1)));
                                }
                            }
                        }
                    }
                    else if (LsUpdates.Count == 0)
                    {
                        if (oShowUpdateFinishedEvent != null & bRaiseEvents)
                        {
                            oShowUpdateFinishedEvent(cResourceManager.LoadString("No_Update_Available"), true, true);
                        }
                        return cEnums.eUpdateStatus.UptoDate;
                    }
                }
                // The status comes from the first entry only. An application update is always
                // alone in the list because that branch adds nothing else, and its mandatory flag
                // selects the Mandatory variants.
                if (LsUpdates.Count > 0)
                {
                    if (LsUpdates[0].UpdateType == 2)
                    {
                        if (LsUpdates[0].OpenInBrowser == 1)
                        {
                            // 7 - Flag for mandatory Update Browser
                            if (LsUpdates[0].IsMandatoryUpdate == 1)
                                return cEnums.eUpdateStatus.NewAppUpdateOpenBrowserMandatory;
                            else
                                return cEnums.eUpdateStatus.NewAppUpDateOpenBrowser;



                        }
                        else
                        {
                            // 6 - Flag for mandatory Update Download
                            if (LsUpdates[0].IsMandatoryUpdate == 1)
                                return cEnums.eUpdateStatus.NewAppUpdateDownloadMandatory;
                            else
                                return cEnums.eUpdateStatus.NewAppUpdateAvailable;
                        }

                    }
                    else
                    {
                        return cEnums.eUpdateStatus.NewUpdateAvailable;
                    }
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("CheckForUpdate :" + e.Message);                
                return cEnums.eUpdateStatus.ConnectionError;
            }            
            return cEnums.eUpdateStatus.ConnectionError;
        }
                
        /// <summary>
        /// Builds cPhoneNoDetails from the phno section of the saved INI. Key 0 is the default
        /// number. Every value in the section shaped code:number becomes a dictionary entry, and
        /// the first occurrence of a code wins. Values without a colon are left out of the
        /// dictionary; A:1:2 maps A to 1. When CheckForUpdate wrote the INI the codes are
        /// lower-case. On error the partly filled object is returned.
        /// </summary>
        public cPhoneNoDetails ReadPhoneSection(string TempPathForUpdate)
        {
            cPhoneNoDetails oPhoneDetails = null;
            try
            {
                oPhoneDetails = new cPhoneNoDetails();

                cIniFile oClsIniFile = new cIniFile(TempPathForUpdate);

                oPhoneDetails.DefaultPhoneNo = Convert.ToString(oClsIniFile.IniReadValue("phno", "0"));                
                List<string> LsPhNoDetails = oClsIniFile.GetSectionValuesAsList("phno").Select(x=>x.Value).ToList();
                if(LsPhNoDetails.Count > 0)
                {
                    oPhoneDetails.PhoneListForUpdate = new Dictionary<string, string>();
                    LsPhNoDetails.ForEach(x =>
                        {
                            if(x.IndexOf(":") > -1)
                            {
                                var PhnParts = x.Split(':');
                                if(!oPhoneDetails.PhoneListForUpdate.ContainsKey(PhnParts[0]))
                                {
                                    oPhoneDetails.PhoneListForUpdate.Add(PhnParts[0],PhnParts[1]);
                                }
                            }
                        });
                }                
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("ReadPhoneSection :" + e.Message);
            }
            return oPhoneDetails;
        }
        /// <summary>
        /// Chooses the number to store, but only when the current language abbreviation is US and
        /// details were given. It starts from the default number and takes instead the entry whose
        /// code equals the CCode value in the common app-data registry, if one exists. A non-empty
        /// result that differs from the CCode value is written as SCpho to both the common and the
        /// per-user registry, and true is returned. Every other path returns false.
        /// </summary>
        public bool UpdateTelephoneNo(cPhoneNoDetails m_PhoneDetails)
        {
            bool bRetStatus = false;
            try
            {
                if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv != "US")
                {
                    return false;
                }

                if (m_PhoneDetails == null)
                {
                    return false;
                }

                string sUserSetPhoneNo = string.Empty;
                string sCurrCode = Convert.ToString(cGlobal.GetCommonAppDataRegistryValue("CCode",string.Empty));

                if (string.IsNullOrEmpty(sCurrCode))
                {
                    sUserSetPhoneNo = m_PhoneDetails.DefaultPhoneNo;
                }
                else
                {
                    sUserSetPhoneNo = m_PhoneDetails.DefaultPhoneNo;
                    if(m_PhoneDetails.PhoneListForUpdate != null && m_PhoneDetails.PhoneListForUpdate.Count > 0)
                    {
                        if(m_PhoneDetails.PhoneListForUpdate.ContainsKey(sCurrCode))
                        {
                            sUserSetPhoneNo = m_PhoneDetails.PhoneListForUpdate[sCurrCode];
                        }
                    }
                }
                if (!string.IsNullOrEmpty(sUserSetPhoneNo) && sCurrCode != sUserSetPhoneNo)
                {
                    bRetStatus = true;
                    cGlobal.SetCommonAppDataRegistryValue("SCpho", sUserSetPhoneNo, RegistryValueKind.String);
                    cGlobal.SetUserAppDataRegistryValue("SCpho", sUserSetPhoneNo, RegistryValueKind.String);
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("UpdateTelephoneNo :" + e.Message);
            }
            return bRetStatus;
        }

        /// <summary>
        /// Reads one package from an INI section. With nIndex 0 the keys are Version, URL, FileSize
        /// and hashvalue; with nIndex 4 they become Version4, URL4, FileSize4 and hashvalue4. The
        /// local path is mLocalSavePath plus the file name after the last '/'. If a conversion
        /// throws, the error is logged and the object is returned with only the fields set so far;
        /// a bad Version leaves every field at its default.
        /// </summary>
        public cUpdateDetails GetDetailsFromINI(string section, string TempPathForUpdate, cEnums.eUpdateType nUpdateType, int nIndex, int sequence)
        {
            cUpdateDetails oUpdDetails = new cUpdateDetails();
            try
            {
                oUpdDetails.UpdateVersion = Convert.ToInt32(cWin32APIs.IniReadValue(section, "Version" + (nIndex > 0 ? nIndex.ToString() : string.Empty), TempPathForUpdate));
                oUpdDetails.UpdateUrl = cWin32APIs.IniReadValue(section, "URL" + (nIndex > 0 ? nIndex.ToString() : string.Empty), TempPathForUpdate);
                oUpdDetails.TotalSize = Convert.ToInt32(cWin32APIs.IniReadValue(section, "FileSize" + (nIndex > 0 ? nIndex.ToString() : string.Empty), TempPathForUpdate));
                oUpdDetails.UpdateType = (int)nUpdateType;
                oUpdDetails.UpdateSha1 = Convert.ToString(cWin32APIs.IniReadValue(section, "hashvalue" + (nIndex > 0 ? nIndex.ToString() : string.Empty), TempPathForUpdate));
                oUpdDetails.Secquence = sequence;
                string strLocalPath = string.Empty;
                strLocalPath = oUpdDetails.UpdateUrl.Substring(oUpdDetails.UpdateUrl.LastIndexOf(@"/") + 1);
                if (!Directory.Exists(mLocalSavePath))
                {
                    Directory.CreateDirectory(mLocalSavePath);
                }
                oUpdDetails.LocalDownloadPath = Path.Combine(mLocalSavePath, strLocalPath);
                oUpdDetails.UpdateName = strLocalPath;
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("GetDetailsFromINI :" + e.Message);                
            }
            return oUpdDetails;
        }

        /// <summary>
        /// Runs the download and install cycle with retries. If the first entry has OpenInBrowser
        /// set to 1, its URL is only opened through the shell. Otherwise DownloadUpdate is called
        /// up to MAX_MAIN_DOWNLOAD_RECOUNT times against the current server, with a sleep between
        /// calls. If all calls end in a retryable state, GetDownloadServer picks the next server
        /// and CheckForUpdate rebuilds LsUpdates from it, for up to MAX_DOWNLOAD_RECOUNT rounds.
        /// The finish event carries the last message and the overall result.
        /// </summary>
        public bool StartDownloadUpdates()
        {
            bool bRetVal = false;
            try
            {              

                if (oUpdateProgressClass == null)
                {
                    oUpdateProgressClass = new cProgressArgs();
                }

                // The server that supplied the cached INI is the starting point; without a cache
                // entry the primary server is assumed.
                cEnums.eCheckForUpdateType enumDownloadServer = LsLastUpdateCheckedStatus.Count > 0 ? oUtils.GetUrlServerType(LsLastUpdateCheckedStatus[0].IniFoundFromURL) : cEnums.eCheckForUpdateType.Check_Primary_Server;

                if (LsUpdates.Count > 0)
                {
                    if (LsUpdates[0].OpenInBrowser == 1)
                    {
                        // Process.Start on a URL opens it with the shell's default handler.
                        // Nothing is downloaded, and the call counts as success.
                        Process.Start(LsUpdates[0].UpdateUrl);
                        bRetVal = true;
                    }
                    else
                    {
                        bool bContinueDownload = false;
                        for (int i = 1; i <= cGlobal.MAX_DOWNLOAD_RECOUNT; i++)
                        {
                            for (int k = 0; k < cGlobal.MAX_MAIN_DOWNLOAD_RECOUNT; k++)
                            {
                                // A retry check can leave LsUpdates empty. That ends the inner
                                // loop with a false result while bContinueDownload stays true, so
                                // the outer loop moves to another server.
                                if(LsUpdates.Count == 0)
                                {
                                    bRetVal = false;
                                    bContinueDownload = true;
                                    break;
                                }

                                cEnums.eDownloadStatus enmDownStatus = DownloadUpdate();
                                if (oUpdateProgressClass == null)
                                {
                                    oUpdateProgressClass = new cProgressArgs();
                                }
                                // Only DownloadError and PartialDownload are retried; success,
                                // abort, install errors and low disk space all stop the loop. Low
                                // disk space leaves bRetVal unchanged and shows the up-to-date
                                // text.
                                switch (enmDownStatus)
                                {
                                    case cEnums.eDownloadStatus.DownloadSucessFull:
                                        oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("Everything_is_up_to_date");
                                        bRetVal = true;
                                        bContinueDownload = false;
                                        break;
                                    case cEnums.eDownloadStatus.DownloadError:
                                        oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("Connection_Error");
                                        bContinueDownload = true;
                                        bRetVal = false;
                                        break;
                                    case cEnums.eDownloadStatus.PartialDownload:
                                        oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("Everything_is_up_to_date_check_partial");
                                        bContinueDownload = true;
                                        bRetVal = false;
                                        break;
                                    case cEnums.eDownloadStatus.DownloadAborted:
                                        oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("Update_Aborted");
                                        bContinueDownload = false;
                                        bRetVal = false;
                                        break;
                                    case cEnums.eDownloadStatus.InstallError:
                                        oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("InstallError_Description");
                                        bContinueDownload = false;
                                        bRetVal = false;
                                        break;
                                    case cEnums.eDownloadStatus.DownloadFailed_LowDiskSpace:
                                        oUpdateProgressClass.CustomMessage = cResourceManager.LoadString("Everything_is_up_to_date");
                                        bContinueDownload = false;
                                        break;
                                    default:
                                        break;
                                }
                                
                                oUpdateProgressClass.PrintOnNewLine = true;
                                if (!bContinueDownload)
                                {
                                    break;
                                }
                                oUtils.WriteToFile(@"sleeping for seconds " + k);                                
                                Thread.Sleep(cGlobal.TIME_INTERVAL_MAIN_RECHECK);
                            }
                            // Example with MAX_MAIN_DOWNLOAD_RECOUNT 3 and MAX_DOWNLOAD_RECOUNT 2:
                            // three failed attempts on the first server, one new check against the
                            // next server, three more attempts, and then no further check, because
                            // i is no longer below the maximum.
                            if ((!bContinueDownload ) || bRetVal)
                            {
                                break;
                            }
                            else
                            {
                                if (i < cGlobal.MAX_DOWNLOAD_RECOUNT)
                                {
                                    // The logged server name follows only whether i is even; the
                                    // server actually used is the one GetDownloadServer returns
                                    // below.
                                    oUtils.WriteToFile("recheking for the server :" + (i % 2 == 0 ? cEnums.eCheckForUpdateType.Check_Primary_Server.ToString() : cEnums.eCheckForUpdateType.Check_Alternate_Server_1.ToString()));
                                    try
                                    {
                                        enumDownloadServer = GetDownloadServer(enumDownloadServer);
                                        //Logic for checking cached version
                                        if (LsLastUpdateCheckedStatus.Count > 0)
                                        {
                                            // If the cached INI is still fresh, the rotation
                                            // restarts from the server that supplied it, replacing
                                            // the step just taken. Either way the cache is
                                            // cleared, so CheckForUpdate downloads from the chosen
                                            // server.
                                            if (DateTime.Now.Subtract(LsLastUpdateCheckedStatus[0].LastCheckTime).TotalMinutes < cGlobal.INI_CACHE_TIME_IN_MINUTES)
                                            {
                                                enumDownloadServer = GetDownloadServer(oUtils.GetUrlServerType(LsLastUpdateCheckedStatus[0].IniFoundFromURL));                                                
                                            }
                                            LsLastUpdateCheckedStatus.Clear();
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        oUtils.WriteToFile("StartDownloadUpdates :" + e.Message);
                                    }
                                    // Called with its events off; it rebuilds LsUpdates from the
                                    // new server before the next round of attempts and leaves the
                                    // _RaiseEvents field as it is.
                                    CheckForUpdate(false, enumDownloadServer);
                                }
                            }
                        }
                    }
                }

                if (oShowUpdateFinishedEvent != null && _RaiseEvents)
                {
                    oShowUpdateFinishedEvent(oUpdateProgressClass.CustomMessage, oUpdateProgressClass.PrintOnNewLine, bRetVal);
                }

                
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("StartDownloadUpdates :" + e.Message);                
            }
            return bRetVal;
        }

        
        /// <summary>
        /// Returns the next server in the rotation Primary, Alternate 1, Alternate 2, then Primary
        /// again. Check_All_Servers maps to Primary, and any other value maps to Check_All_Servers.
        /// Example: starting from Check_All_Servers, two successive calls give Primary and then
        /// Alternate 1.
        /// </summary>
        public cEnums.eCheckForUpdateType GetDownloadServer(cEnums.eCheckForUpdateType eCurrentServer)
        {
            cEnums.eCheckForUpdateType eRetServer = cEnums.eCheckForUpdateType.Check_Alternate_Server_2;
            try
            {
                switch (eCurrentServer)
                {
                    case cEnums.eCheckForUpdateType.Check_All_Servers:
                        eRetServer = cEnums.eCheckForUpdateType.Check_Primary_Server;
                        break;
                    case cEnums.eCheckForUpdateType.Check_Primary_Server:
                        eRetServer = cEnums.eCheckForUpdateType.Check_Alternate_Server_1;
                        break;
                    case cEnums.eCheckForUpdateType.Check_Alternate_Server_1:
                        eRetServer = cEnums.eCheckForUpdateType.Check_Alternate_Server_2;
                        break;
                    case cEnums.eCheckForUpdateType.Check_Alternate_Server_2:
                        eRetServer = cEnums.eCheckForUpdateType.Check_Primary_Server;
                        break;
                    default:
                        eRetServer = cEnums.eCheckForUpdateType.Check_All_Servers;
                        break;
                }
            }
            catch (Exception)
            {
            }
            return eRetServer;
        }

        #region Download Methods

        /// <summary>
        /// Downloads every entry of LsUpdates in order and then calls Install. Entries whose file
        /// already matches its hash are not fetched again. A file that downloads but fails its hash
        /// is deleted and fetched once more from scratch. A failed download returns its status at
        /// once without installing anything. An entry that still fails verification ends the loop
        /// with PartialDownload, but Install still runs. An Install failure turns the result into
        /// InstallError.
        /// </summary>
        private cEnums.eDownloadStatus DownloadUpdate()
        {
            cEnums.eDownloadStatus enmRetStatus = cEnums.eDownloadStatus.DownloadSucessFull;
            try
            {
                // A Stop set before the call raises the finish event even when _RaiseEvents is
                // false and reports DownloadAborted, which StartDownloadUpdates does not retry.
                if (Stop)
                {
                    if (oShowUpdateFinishedEvent != null)
                    {
                        oShowUpdateFinishedEvent(oUpdateProgressClass.CustomMessage, true, true);
                    }
                    return cEnums.eDownloadStatus.DownloadAborted;
                }
                if(LsUpdates.Count == 0)
                {
                    return cEnums.eDownloadStatus.DownloadError;
                }
				
				// Checks free space on the root of the drive that holds the app-data folder before
				// anything is written.
				if (!cWin32APIs.IsMinDiskAvalaible(Directory.GetDirectoryRoot(oUtils.getAppDataApplicationPath())))
                {
                    return cEnums.eDownloadStatus.DownloadFailed_LowDiskSpace;
                }
				
                
                // Announces the first item before the loop; each item then re-announces with its
                // own position.
                TotalInitialized(string.Format(cResourceManager.LoadString("Total_Downloaded_Component_Of"), 1, LsUpdates.Count), LsUpdates[0].UpdateName, 100, 2, true);
                mnDownloadFromCurrent = 0;
                int i = 0;
                // A while loop over the live Count instead of foreach, because
                // GetOtherUpdateDetails can append to LsUpdates during the loop; entries appended
                // this way are downloaded in the same pass.
                while(i < LsUpdates.Count)
                {
                    if (Stop)
                    {
                        if (oShowUpdateFinishedEvent != null)
                        {
                            oShowUpdateFinishedEvent(oUpdateProgressClass.CustomMessage, true, true);
                        }
                        return cEnums.eDownloadStatus.DownloadAborted;
                    }

                    mnDownloadFromCurrent++;
                    mnDownloadSpeed = mnTotalToDownload = 0;

                    cEnums.eDownloadStatus nDowloadStatus = cEnums.eDownloadStatus.DownloadError;
                    if (LsUpdates.Count > 1 && i > 0)
                    {
                        nDowloadStatus = cEnums.eDownloadStatus.PartialDownload;
                    }
                    string strSourceUrl = LsUpdates[i].UpdateUrl;
                    int nTotalDownloadSize = 0;
                    if (!CheckDownloadedUpdate(LsUpdates[i]))
                    {
                        // For type 1, leftover *.part files of other downloads in the save folder
                        // are deleted. A leftover whose name contains Spyware also makes
                        // GetOtherUpdateDetails queue the PreScan package.
                        if (LsUpdates[i].UpdateType == 1)
                        {
                            string strTempPath = Path.GetDirectoryName(LsUpdates[i].LocalDownloadPath);
                            if (!string.IsNullOrEmpty(strTempPath))
                            {
                                Directory.GetFiles(strTempPath, "*.part").ToList().ForEach(file =>
                                {
                                    // Contains is a substring test on the full path, so a part
                                    // file is kept whenever its path contains this update's name
                                    // anywhere.
                                    if (!file.Contains(LsUpdates[i].UpdateName))
                                    {
                                        if (file.Contains("Spyware"))
                                        {
                                            //Get LastMerged Database Build Details
                                            GetOtherUpdateDetails();                                           
                                        }
                                        File.Delete(file);
                                    }
                                });
                            }
                        }
                        //Total Initialized
                        TotalInitialized(string.Format(cResourceManager.LoadString("Total_Downloaded_Component_Of"), mnDownloadFromCurrent, LsUpdates.Count), LsUpdates[0].UpdateName, 100, 2, true);

                        // nTotalDownloadSize is passed by ref and not reset between attempts, so
                        // it accumulates across both attempts for this item.
                        nDowloadStatus = DownloadFileFromHttp1(strSourceUrl, LsUpdates[i].LocalDownloadPath, ref nTotalDownloadSize, LsUpdates[i].UpdateName, LsUpdates[i]);
                        if (nDowloadStatus == cEnums.eDownloadStatus.DownloadSucessFull)
                        {
                            cUpdateDetails oDownloadedUpdate = LsUpdates[i];
                            //Let Do one more attempt to download the Corrupt File...
                            if (!CheckDownloadedUpdate(oDownloadedUpdate))
                            {
                                // Deleting first makes DownloadFileFromHttp1 create a new file
                                // instead of appending a resumed range to data that failed its
                                // hash.
                                File.Delete(oDownloadedUpdate.LocalDownloadPath);
                                oUtils.WriteToFile("Second Attempt Download: " + oDownloadedUpdate.UpdateName);
                                nDowloadStatus = DownloadFileFromHttp1(strSourceUrl, LsUpdates[i].LocalDownloadPath, ref nTotalDownloadSize, LsUpdates[i].UpdateName, LsUpdates[i]);
                            }
                        }
                    }
                    else
                    {
                        // A file that already verifies counts as fully downloaded without any
                        // request.
                        nTotalDownloadSize = LsUpdates[i].TotalSize;
                        nDowloadStatus = cEnums.eDownloadStatus.DownloadSucessFull;
                    }
                
                    //Total Set Percentage
                    TotalTaskDone(string.Format(cResourceManager.LoadString("Total_Downloaded_Component_Of"), mnDownloadFromCurrent, LsUpdates.Count), LsUpdates[i].UpdateName, LsUpdates.Count, mnDownloadFromCurrent, true);

                    if (nDowloadStatus.Equals(cEnums.eDownloadStatus.DownloadSucessFull))
                    {
                        //Mark this column to identify Downloaded Update Path. so that its not downloaded again during next update.
                        
                        if (LsUpdates[i].UpdateType != 3)
                        {
                            // Re-verifies the hash. On a match, DownloadedSize records the bytes
                            // fetched during this pass.
                            if (CheckDownloadedUpdate(LsUpdates[i]))
                            {
                                LsUpdates[i].DownloadedSize = nTotalDownloadSize;
                            }
                            else
                            {
                                // break, not return: the loop ends here, but Install below still
                                // runs on what was downloaded and stops at its own first
                                // unverified entry.
                                enmRetStatus = cEnums.eDownloadStatus.PartialDownload;
                                break;
                            }
                        }
                        else
                        {
                            // Type 3 setups carry no hash, so they are not verified here;
                            // DownloadedSize is set from TotalSize, which is the value Install
                            // compares for them.
                            LsUpdates[i].DownloadedSize = LsUpdates[i].TotalSize;
                        }
                       
                    }
                    else
                    {
                        // Any download result other than success returns at once, so nothing is
                        // installed in this attempt.
                        return nDowloadStatus;
                    }

                    i++;
                }

                if(!Install())
                {
                    enmRetStatus = cEnums.eDownloadStatus.InstallError;
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("DownloadUpdate :" + e.Message);
                enmRetStatus = cEnums.eDownloadStatus.DownloadError;
            }
            return enmRetStatus;
        }

        /// <summary>
        /// True only when the file exists and the oUtils.getSha128 value of it equals UpdateSha1,
        /// with both sides lower-cased before comparing. Any exception, for example a null
        /// UpdateSha1, is logged and gives false.
        /// </summary>
        public bool CheckDownloadedUpdate(cUpdateDetails oCurrentUpdateFile)
        {
            bool bRetVal = false;
            try
            {
                if (File.Exists(oCurrentUpdateFile.LocalDownloadPath) &&
                    oUtils.getSha128(oCurrentUpdateFile.LocalDownloadPath).ToLower() == oCurrentUpdateFile.UpdateSha1.ToLower())
                {
                    bRetVal = true;
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("CheckDownloadedUpdate :" + e.Message);
            }

            return bRetVal;
        }

        /// <summary>
        /// Downloads a whole file without resume. The GetResponseNoCache request is used only to
        /// learn ContentLength and is closed in finally. The body comes from a second request
        /// through WebClient into a newly created file. A Stop during the transfer returns
        /// DownloadAborted and leaves the truncated file on disk.
        /// </summary>
        private cEnums.eDownloadStatus DownloadFileFromHttp(string sSourceURL, string sDestinationPath, ref int nTotalDownloadSize, string sUpdateName, cUpdateDetails oUpdateDetails)
        {
            while (Pause)
            {
                Thread.Sleep(200);
            }

            if (Stop)
            {
                return cEnums.eDownloadStatus.DownloadAborted;
            }

            using (WebClient client = new WebClient())
            {
                Stream httpStream = null;
                Stream fileStream = null;
                HttpWebResponse httpResponse = null;
                try
                {
                    httpResponse = (HttpWebResponse)GetResponseNoCache(new Uri(sSourceURL), 20000);
                    long totalBytes = httpResponse.ContentLength;

                    client.Proxy = cGlobal.oScanSettings.LoadProxySettings();
                    httpStream = client.OpenRead(sSourceURL);
                    // FileMode.Create truncates the file, so every call starts writing from byte
                    // zero.
                    fileStream = new FileStream(sDestinationPath, FileMode.Create, FileAccess.Write, FileShare.None);

                    int nReadBytes;
                    double dCurrentBytes = 0;
                    double _GetPercentage = 0.0;
                    byte[] buffer = new byte[16 * 1024];
                    while ((nReadBytes = httpStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Every 16 KB chunk is followed by a 200 ms sleep, which caps throughput
                        // near 80 KB per second (16 KB every 0.2 s) whatever the network speed.
                        System.Threading.Thread.Sleep(200);
                        while (Pause)
                        {
                            System.Threading.Thread.Sleep(200);
                        }
                        if (Stop)
                        {
                            // Returning from inside the using still runs the finally below, which
                            // closes the response and both streams.
                            return cEnums.eDownloadStatus.DownloadAborted;
                        }

                        if (dCurrentBytes > 0)
                        {
                            // The percentage uses nTotalDownloadSize before the current chunk is
                            // added, so it lags one chunk. Example: totalBytes 1,000,000 with
                            // 250,000 bytes already counted shows 25.0.
                            _GetPercentage = Math.Round(nTotalDownloadSize * (100.0 / totalBytes), 1);
                        }

                        if (oShowUpdateProgress != null)
                        {
                            DownloadProgress(string.Format(cResourceManager.LoadString(oUpdateDetails.UpdateType == 2 ? "File_Downloaded_of" : "Component_Downloaded_of"), Math.Round(dCurrentBytes / (1024.0), 1), Math.Round(totalBytes / (1024.0), 1), _GetPercentage), sSourceURL, Convert.ToInt32(Math.Round(totalBytes / (1024.0), 1)), Convert.ToInt32(Math.Round(dCurrentBytes / (1024.0), 1)), false);
                        }
                        fileStream.Write(buffer, 0, nReadBytes);
                        dCurrentBytes = dCurrentBytes + nReadBytes;
                        nTotalDownloadSize = nTotalDownloadSize + nReadBytes;
                    }

                    if (oShowUpdateProgress != null)
                    {
                        _GetPercentage = Math.Round(nTotalDownloadSize * (100.0 / totalBytes), 1);
                        DownloadProgress(string.Format(cResourceManager.LoadString("TotalFile_Downloaded_of"), Math.Round(dCurrentBytes / (1024.0), 1), Math.Round(totalBytes / (1024.0), 1), _GetPercentage), sSourceURL, Convert.ToInt32(Math.Round(totalBytes / (1024.0), 1)), Convert.ToInt32(Math.Round(dCurrentBytes / (1024.0), 1)), false);

                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("{0}:DownloadFileFromHttp : {1}", this, ex.ToString()));
                    return cEnums.eDownloadStatus.DownloadError;
                }
                finally
                {
                    if (httpResponse != null)
                    {
                        httpResponse.Close();
                    }
                    if (httpStream != null)
                    {
                        httpStream.Close();
                    }
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }
            return cEnums.eDownloadStatus.DownloadSucessFull;
        }
        
        
        /// <summary>
        /// Resumable download. If the destination already holds N bytes, the file is opened for
        /// append and the server is asked for the range starting at N, so only the rest is fetched.
        /// An empty or absent file is created and the whole body is requested. An HTTP error status
        /// deletes the destination, so the next attempt starts over. Other errors and a Stop keep
        /// the partial file for a later resume.
        /// </summary>
        private cEnums.eDownloadStatus DownloadFileFromHttp1(string sSourceURL, string sDestinationPath, ref int nTotalDownloadSize, string sUpdateName, cUpdateDetails oUpdateDetails)
        {
            bool deleteDestinationFileOnError = false;
            while (Pause)
            {
                Thread.Sleep(200);
            }
            if (Stop)
            {
                return cEnums.eDownloadStatus.DownloadAborted;
            }           
            
            Stream httpStream = null;
            Stream fileStream = null;
            HttpWebRequest httpRequest = null;
            HttpWebResponse httpResponse = null;

            try
            {
                long currentDownloadedSize = 0;
                if (File.Exists(sDestinationPath))
                {
                    FileInfo currentFileInfo = new FileInfo(sDestinationPath);
                    currentDownloadedSize = currentFileInfo.Length;
                }

                if (currentDownloadedSize > 0)
                {
                    fileStream = new FileStream(sDestinationPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                }
                else
                {
                    fileStream = new FileStream(sDestinationPath, FileMode.Create, FileAccess.Write, FileShare.None);
                }
                httpRequest = (HttpWebRequest)WebRequest.Create(sSourceURL);
                if (currentDownloadedSize > 0)
                {
                    // AddRange(n) sends Range: bytes=n-. A 4,000,000-byte file with 1,500,000
                    // bytes on disk therefore asks for bytes 1,500,000 onward. The cast to int
                    // limits resume offsets to 2,147,483,647.
                    httpRequest.AddRange((int)currentDownloadedSize);
                }
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                httpStream = httpResponse.GetResponseStream();
                // For a resumed request ContentLength is the length of the remaining range, so the
                // sizes and percentage shown describe this request, not the whole file.
                long totalBytes = httpResponse.ContentLength;

                int nReadBytes;
                double dCurrentBytes = 0;
                double _GetPercentage = 0.0;
                byte[] buffer = new byte[16 * 1024];

                while ((nReadBytes = httpStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // Same pacing as the non-resuming download: 200 ms after each 16 KB chunk.
                    System.Threading.Thread.Sleep(200);
                    while (Pause)
                    {
                        System.Threading.Thread.Sleep(200);
                    }
                    if (Stop)
                    {
                        return cEnums.eDownloadStatus.DownloadAborted;
                    }

                    if (dCurrentBytes > 0)
                    {
                        _GetPercentage = Math.Round(nTotalDownloadSize * (100.0 / totalBytes), 1);
                    }

                    if (oShowUpdateProgress != null)
                    {
                        DownloadProgress(string.Format(cResourceManager.LoadString(oUpdateDetails.UpdateType == 2 ? "File_Downloaded_of" : "Component_Downloaded_of"), Math.Round(dCurrentBytes / (1024.0), 1), Math.Round(totalBytes / (1024.0), 1), _GetPercentage), sSourceURL, Convert.ToInt32(Math.Round(totalBytes / (1024.0), 1)), Convert.ToInt32(Math.Round(dCurrentBytes / (1024.0), 1)), false);
                    }
                    fileStream.Write(buffer, 0, nReadBytes);
                    dCurrentBytes = dCurrentBytes + nReadBytes;
                    nTotalDownloadSize = nTotalDownloadSize + nReadBytes;
                }

                if (oShowUpdateProgress != null)
                {
                    _GetPercentage = Math.Round(nTotalDownloadSize * (100.0 / totalBytes), 1);
                    DownloadProgress(string.Format(cResourceManager.LoadString("TotalFile_Downloaded_of"), Math.Round(dCurrentBytes / (1024.0), 1), Math.Round(totalBytes / (1024.0), 1), _GetPercentage), sSourceURL, Convert.ToInt32(Math.Round(totalBytes / (1024.0), 1)), Convert.ToInt32(Math.Round(dCurrentBytes / (1024.0), 1)), false);

                }
            }
            catch(WebException _WebError)
            {
                // ProtocolError means the server answered with an error status. The flag makes
                // finally delete the file after the streams close, so the next call requests the
                // file from the start instead of the same range again.
                if (_WebError.Status == WebExceptionStatus.ProtocolError)
                {
                    deleteDestinationFileOnError = true;
                }
                oUtils.WriteToFile(String.Format("{0}:DownloadFileFromHttp : {1}", this, _WebError.ToString()));

                return cEnums.eDownloadStatus.DownloadError;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}:DownloadFileFromHttp : {1}", this, ex.ToString()));

                return cEnums.eDownloadStatus.DownloadError;
            }
            finally
            {
                if (httpResponse != null)
                {
                    httpResponse.Close();
                }
                if (httpStream != null)
                {
                    httpStream.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                // Runs after the file stream is closed, so this method's own handle does not block
                // the delete.
                if (deleteDestinationFileOnError == true)
                {
                    if (File.Exists(sDestinationPath))
                    {
                        File.Delete(sDestinationPath);
                    }
                }
            }
            return cEnums.eDownloadStatus.DownloadSucessFull;
        }
        
        
        /// <summary>
        /// Resumable download without progress events or Pause and Stop handling. It appends to an
        /// existing file and requests the range from the file's current length. Exceptions
        /// propagate to the caller.
        /// </summary>
        public void DownloadFile(string sSourceURL, string sDestinationPath)
        {
            // Read buffer of 1,024,000 bytes. Read may return fewer bytes, and only the returned
            // count is written.
            const int chunkSize = 1024 * 1000;
            long CurrentDownloadedSize = 0;
            if (File.Exists(sDestinationPath))
            {
                FileInfo currentFileInfo = new FileInfo(sDestinationPath);
                CurrentDownloadedSize = currentFileInfo.Length;
            }
            
            FileStream stream;
            if (CurrentDownloadedSize > 0)
            {
                stream = new FileStream(sDestinationPath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            }
            else
            {
                stream = new FileStream(sDestinationPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            }

            HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(sSourceURL);
            // Called even when nothing is on disk; AddRange(0) asks for bytes=0-, which is the
            // whole file.
            httpReq.AddRange((int)CurrentDownloadedSize);
            HttpWebResponse httpRes = (HttpWebResponse)httpReq.GetResponse();
            Stream resStream = httpRes.GetResponseStream();
            long lngFileSize = httpRes.ContentLength;
            int count;
            byte[] buffer = new byte[chunkSize];            
            while ((count = resStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                stream.Write(buffer, 0, count);
            }
            stream.Close();
        }

        /// <summary>
        /// Fetches a URL as text through the no-cache request, keeping the default timeout. It
        /// returns true with the body, or false with PageContent set to the logged exception text,
        /// so callers must test the return value before using the content.
        /// </summary>
        public bool DownloadWebPage(string Url, out string PageContent)
        {
            PageContent = string.Empty;
            try
            {
                WebResponse objResponse = GetResponseNoCache(new Uri(Url), 0);
                Stream objReader = objResponse.GetResponseStream();
                StreamReader objReaderStream = new StreamReader(objReader);
                PageContent = objReaderStream.ReadToEnd();

                objReaderStream.Close();
                objReader.Close();
                objResponse.Close();
                return true;
            }
            catch (Exception ex)
            {
                PageContent = ex.ToString();
                oUtils.WriteToFile("DownloadWebPage :" + Url + ":Error:" + PageContent);
                return false;
            }
        }

        #endregion

        #region Install Update Methods

        /// <summary>
        /// Installs the downloaded entries in list order. Each entry is first verified, type 3 by
        /// size and the others by hash. The first failure ends the loop: later entries stay
        /// uninstalled, but the commit and index steps still run. Types 2 and 3 launch the setup
        /// and return true at once. Types 1, 4 and 5 go to their own installers, and any other type
        /// is an incremental archive merged through cUpdateInstall. bSuccess reflects only the last
        /// entry handled.
        /// </summary>
        internal bool Install()
        {
            try
            {
                bool bIsIncBuild = false;
                bool bSuccess = false;
                foreach (cUpdateDetails oUpdateFile in LsUpdates)
                {
                    // Type 3 entries are accepted when DownloadedSize equals TotalSize, as
                    // DownloadUpdate sets it.
                    if (oUpdateFile.UpdateType == 3)
                    {
                        if (oUpdateFile.TotalSize != oUpdateFile.DownloadedSize)
                        {
                            oUtils.WriteToFile("Partial Downloaded File: " + oUpdateFile.UpdateName);
                            break;
                        }
                    }
                    else if (!CheckDownloadedUpdate(oUpdateFile))
                    {
                        oUtils.WriteToFile("Partial Downloaded File: " + oUpdateFile.UpdateName);
                        break;
                    }

                    if (oShowUpdateInstallEvent != null && _RaiseEvents)
                    {
                        oShowUpdateInstallEvent(cResourceManager.LoadString("InstallingUpdates"), true);                        
                    }

                    if (oUpdateFile.UpdateType == 2 || oUpdateFile.UpdateType == 3)
                    {
                        if (oUpdateFile.UpdateType == 2)
                        {
                            // The setup starts on a new thread without waiting, then
                            // Application.Exit closes the message loops. Threads are foreground by
                            // default, so the process stays alive until that thread has finished
                            // starting the setup.
                            Thread oAppUpdate = new Thread(InstallApplicationUpdate);
                            oAppUpdate.Start(oUpdateFile);

                            Application.Exit();
                        }
                        else
                        {
                            // Type 3 runs the setup on this thread and waits for it to exit.
                            InstallApplicationUpdate(oUpdateFile, true);
                        }
                        return true;
                    }
                    else if (oUpdateFile.UpdateType == 1)
                    {
                        bSuccess = InstallCompleteDatabase(oUpdateFile);
                    }
                    else if(oUpdateFile.UpdateType == 4)
                    {
                        bSuccess = UpdateNewXML(oUpdateFile);
                    }
                    else if (oUpdateFile.UpdateType == 5)
                    {                        
                        bSuccess = ExtractDeepScanYara(oUpdateFile);
                    }
                    else
                    {
                        // Extraction goes into the folder that holds the download, which is the
                        // part of LocalDownloadPath before the last separator.
                        string strDestinationPath = oUpdateFile.LocalDownloadPath.Substring(0, oUpdateFile.LocalDownloadPath.LastIndexOf(Path.DirectorySeparatorChar));

                        // The extracted data file is named after the package; for example,
                        // UpdateName inc.rar gives inc.txt. An old copy is deleted first, so the
                        // file InitialzeConnection opens is the one this extraction produced.
                        string sTempTextFile = Path.GetFileNameWithoutExtension(oUpdateFile.UpdateName) + ".txt";
                        if (File.Exists(Path.Combine(strDestinationPath, sTempTextFile)))
                        {
                            File.Delete(Path.Combine(strDestinationPath, sTempTextFile));
                        }

                        // A failed extraction makes Install return false at once, skipping the
                        // commit, index and compact steps for all entries.
                        if (!oUnRar.ExtractArchive(oUpdateFile.LocalDownloadPath, strDestinationPath, mstr7XURarPass))
                        {
                            bSuccess = false;
                            return false;
                        }
                        string error = string.Empty;

                        //Attach EXT Database
                        oUpdateInstall.InitialzeConnection(Path.Combine(strDestinationPath, sTempTextFile), Path.Combine(cGlobal.DATABASE_PATH, EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware)));


                        #region "Load Data in Dictionary For Performance"

                        // The Safe* dictionaries are loaded from the existing database only once
                        // per Install call, before the first incremental package; later packages
                        // merge into the same sets.
                        if (!bIsIncBuild)
                        {
                            oUpdateInstall.LoadSafeTableDataString(cEnums.eDbType.SafeCookies, ref SafeCookiesDictionary);
                            oUpdateInstall.LoadSafeTableDataString(cEnums.eDbType.SafeReg, ref SafeRegistryDictionary);
                            oUpdateInstall.LoadSafeTableDataCRC(cEnums.eDbType.SafeMd5, ref SafeMd5Dictionary);
                            oUpdateInstall.LoadSafeTableDataCRC(cEnums.eDbType.SafeSign, ref SafeMalwareSignDictionary);
                            oUpdateInstall.LoadSafeTableDataCRC(cEnums.eDbType.SafeFilePaths, ref SafeFilePathDictionary);
                            oUpdateInstall.LoadSafeTableDataCRC(cEnums.eDbType.SafeFolders, ref SafeFolderDictionary);
                            oUpdateInstall.LoadSafeTableDataCRC(cEnums.eDbType.SafeDigSign, ref SafeDigSignDictionary);
                            oUpdateInstall.LoadSafeTableDataCRC(cEnums.eDbType.SafeSetupSign, ref SafeSetupSignDictionary);
                            oUpdateInstall.LoadSafeTableDataString(cEnums.eDbType.SafeStrSetupSign, ref SafeStrSetupSignDictionary);
                            bIsIncBuild = true;
                        }
                        // Each Insert*IncUpdate call receives a table's dictionary together with
                        // its Safe counterpart. The Insert*IncUpdateSafe calls that follow handle
                        // the Safe tables with their dictionaries alone.
                        oUpdateInstall.InsertSpywareMaster(cEnums.eDbType.SpywareMaster, out error);
                        oUpdateInstall.InsertCRCIncUpdate(cEnums.eDbType.Md5, out error, ref Md5Dictionary, ref SafeMd5Dictionary);
                        oUpdateInstall.InsertCRCIncUpdate(cEnums.eDbType.FilePaths, out error, ref FilePathDictionary, ref SafeFilePathDictionary);
                        oUpdateInstall.InsertCRCIncUpdate(cEnums.eDbType.FileSignature, out error, ref MalwareSignDictionary, ref SafeMalwareSignDictionary);
                        oUpdateInstall.InsertCRCIncUpdate(cEnums.eDbType.Folders, out error, ref FolderDictionary, ref SafeFolderDictionary);
                        oUpdateInstall.InsertStringIncUpdate(cEnums.eDbType.Registry, out error, ref RegistryDictionary, ref SafeRegistryDictionary);
                        oUpdateInstall.InsertStringIncUpdate(cEnums.eDbType.Cookies, out error, ref CookiesDictionary, ref SafeCookiesDictionary);
                        oUpdateInstall.InsertCRCIncUpdate(cEnums.eDbType.DigSign, out error, ref DigSignDictionary, ref SafeDigSignDictionary);
                        oUpdateInstall.InsertCRCIncUpdate(cEnums.eDbType.SetupSign, out error, ref SetupSignDictionary, ref SafeSetupSignDictionary);
                        oUpdateInstall.InsertStringIncUpdate(cEnums.eDbType.StrSetupSign, out error, ref StrSetupSignDictionary, ref SafeStrSetupSignDictionary);
                        oUpdateInstall.InsertCRCIncUpdateSafe(cEnums.eDbType.SafeMd5, out error, ref SafeMd5Dictionary);
                        oUpdateInstall.InsertCRCIncUpdateSafe(cEnums.eDbType.SafeFilePaths, out error, ref SafeFilePathDictionary);
                        oUpdateInstall.InsertCRCIncUpdateSafe(cEnums.eDbType.SafeSign, out error, ref SafeMalwareSignDictionary);
                        oUpdateInstall.InsertCRCIncUpdateSafe(cEnums.eDbType.SafeFolders, out error, ref SafeFolderDictionary);
                        oUpdateInstall.InsertStringIncUpdateSafe(cEnums.eDbType.SafeReg, out error, ref SafeRegistryDictionary);
                        oUpdateInstall.InsertStringIncUpdateSafe(cEnums.eDbType.SafeCookies, out error, ref SafeCookiesDictionary);
                        oUpdateInstall.InsertCRCIncUpdateSafe(cEnums.eDbType.SafeDigSign, out error, ref SafeDigSignDictionary);
                        oUpdateInstall.InsertCRCIncUpdateSafe(cEnums.eDbType.SafeSetupSign, out error, ref SafeSetupSignDictionary);
                        oUpdateInstall.InsertStringIncUpdateSafe(cEnums.eDbType.SafeStrSetupSign, out error, ref SafeStrSetupSignDictionary);

                        #endregion

                        oUpdateInstall.InsertDatabaseDetail(out error);

                        // ReferenceEquals against the last list item: the shared folder, which
                        // also holds the downloaded files, is deleted only while handling the
                        // final entry. If the final entry is another type, the folder stays.
                        if (Directory.Exists(strDestinationPath) && ReferenceEquals(oUpdateFile, LsUpdates[LsUpdates.Count - 1]))
                        {
                            Directory.Delete(strDestinationPath, true);
                        }
                        bSuccess = true;
                    }
                }

                // The commit to the main database happens once, after all packages, whenever at
                // least one type 0 entry is in the list, even if the loop stopped early.
                if (LsUpdates.Count(x => x.UpdateType == 0) > 0)
                {
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.Md5, ref Md5Dictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.Folders, ref FolderDictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.FileSignature, ref MalwareSignDictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.FilePaths, ref FilePathDictionary);
                    oUpdateInstall.CommitDataInMainDbString(cEnums.eDbType.Cookies, ref CookiesDictionary);
                    oUpdateInstall.CommitDataInMainDbString(cEnums.eDbType.Registry, ref RegistryDictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.DigSign, ref DigSignDictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.SetupSign, ref SetupSignDictionary);
                    oUpdateInstall.CommitDataInMainDbString(cEnums.eDbType.StrSetupSign, ref StrSetupSignDictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.SafeMd5, ref SafeMd5Dictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.SafeFilePaths, ref SafeFilePathDictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.SafeSign, ref SafeMalwareSignDictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.SafeFolders, ref SafeFolderDictionary);
                    oUpdateInstall.CommitDataInMainDbString(cEnums.eDbType.SafeCookies, ref SafeCookiesDictionary);
                    oUpdateInstall.CommitDataInMainDbString(cEnums.eDbType.SafeReg, ref SafeRegistryDictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.SafeDigSign, ref SafeDigSignDictionary);
                    oUpdateInstall.CommitDataInMainDbCrc(cEnums.eDbType.SafeSetupSign, ref SafeSetupSignDictionary);
                    oUpdateInstall.CommitDataInMainDbString(cEnums.eDbType.SafeStrSetupSign, ref SafeStrSetupSignDictionary);
                }

                // Runs whatever the outcome, so the indexes exist even after a partial install.
                buildIndex();
                if (bSuccess)
                {
                    GetDatabaseVersionDetails(out m_CurrentUpdateVersion, out m_CurrentVersionDate);                
                    cGlobal.DATABASE_VERSION = m_CurrentUpdateVersion;
                    cGlobal.DATABASE_DATE = m_CurrentVersionDate;
                    // After a successful install the method returns the result of
                    // CompactDatabases, so low disk space at that point turns the whole install
                    // into false.
                    return CompactDatabases();
                }
                return bSuccess;
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("Install :" + e.Message);
                return false;
            }
            finally
            {
            }
        }       

        /// <summary>
        /// Creates the lookup indexes on the signature tables as one semicolon-separated batch sent
        /// through oSqlFunc.deleteData. IF NOT EXISTS makes each statement do nothing when the
        /// index is already there, so the batch can run after every install. Errors are only
        /// logged.
        /// </summary>
        public void buildIndex()
        {
            try
            {
                
                StringBuilder strQuery = new StringBuilder();      
                strQuery.Append("CREATE INDEX if not exists md5_hash_index ON Md5Table(Md5DSomethingS ASC)");
                strQuery.Append(";");
                strQuery.Append("CREATE INDEX if not exists folder_path_index ON FolderTable(FolderPath ASC)");
                strQuery.Append(";");
                strQuery.Append("CREATE INDEX if not exists mwsign_index ON SignEntities(MWSign ASC)");
                strQuery.Append(";");
                strQuery.Append("CREATE INDEX if not exists regentry_index ON RegistryTable(RegEntry ASC)");
                strQuery.Append(";");
                strQuery.Append("CREATE INDEX if not exists filepath_index ON FilePaths(FilePath ASC)");
                strQuery.Append(";");
                strQuery.Append("CREATE INDEX if not exists cookieentry_index ON Cookies(CookieEntries ASC)");
                strQuery.Append(";");
                strQuery.Append("CREATE INDEX if not exists digsign_index ON DigSign(Hash ASC)");
                strQuery.Append(";");
                strQuery.Append("CREATE INDEX if not exists strsetupsign_index ON StrSetupSign(Path ASC)");
                strQuery.Append(";");
                strQuery.Append("CREATE INDEX if not exists setupsign_index ON SetupSign(Hash ASC)");
                strQuery.Append(";");
                oSqlFunc.deleteData(strQuery.ToString());
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("buildIndex: " + e.Message);
            }
        }
        public void CreateIndexIfNotExists()
        {
            try
            {

                StringBuilder strQuery = new StringBuilder();
                strQuery.Append("select name from SQLITE_MASTER where type='index' and name='md5_hash_index'");
                strQuery.Append(";");
                strQuery.Append("select name from SQLITE_MASTER where type='index' and name='folder_path_index'");
                strQuery.Append(";");
                strQuery.Append("select name from SQLITE_MASTER where type='index' and name='mwsign_index'");
                strQuery.Append(";");
                strQuery.Append("select name from SQLITE_MASTER where type='index' and name='regentry_index'");
                strQuery.Append(";");
                strQuery.Append("select name from SQLITE_MASTER where type='index' and name='filepath_index'");
                strQuery.Append(";");
                strQuery.Append("select name from SQLITE_MASTER where type='index' and name='cookieentry_index'");
                strQuery.Append(";");
                strQuery.Append("select name from SQLITE_MASTER where type='index' and name='digsign_index'");
                strQuery.Append(";");
                strQuery.Append("select name from SQLITE_MASTER where type='index' and name='strsetupsign_index'");
                strQuery.Append(";");
                strQuery.Append("select name from SQLITE_MASTER where type='index' and name='setupsign_index'");
                strQuery.Append(";");
                oSqlFunc.deleteData(strQuery.ToString());
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("CreateIndexIfNotExists: " + e.Message);
            }
        }
        /// <summary>
        /// Runs the downloaded setup with /verysilent /suppressmsgboxes. On Windows versions with a
        /// major number above 5 (Vista and later), it uses the runas verb to request elevation.
        /// With boWaitForExit set it blocks until the setup exits. A failure to start, such as a
        /// declined elevation prompt, is logged and not passed to the caller.
        /// </summary>
        public void InstallApplicationUpdate(Object oDetails, bool boWaitForExit)
        {
            try
            {
                cUpdateDetails oUpdate = (cUpdateDetails)oDetails;
                bool bWaitUntilInsatllationCompletes = boWaitForExit;
                string strSetupPath = string.Empty;
                string strSetupCmdLineArgs = string.Empty;

                strSetupPath = oUpdate.LocalDownloadPath;
                strSetupCmdLineArgs = " /verysilent /suppressmsgboxes";
                Process oSetup = new Process();
                oSetup.StartInfo.FileName = strSetupPath;
                oSetup.StartInfo.Arguments = strSetupCmdLineArgs;
                if (Environment.OSVersion.Version.Major > 5)
                {
                    oSetup.StartInfo.Verb = "runas";
                }
                oSetup.Start();
                if (bWaitUntilInsatllationCompletes)
                {
                    oSetup.WaitForExit();
                    oSetup.Dispose();
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile(String.Format("{0}:InstallApplicationUpdate : {1}", this, e.Message));
            }
        }

        /// <summary>
        /// Single-argument form matching ParameterizedThreadStart, used for the thread Install
        /// starts. It never waits for the setup.
        /// </summary>
        public void InstallApplicationUpdate(Object oDetails)
        {
            try
            {
                cUpdateDetails oUpdate = (cUpdateDetails)oDetails;
                bool bWaitUntilInsatllationCompletes = false;
                string strSetupPath = string.Empty;
                string strSetupCmdLineArgs = string.Empty;

                strSetupPath = oUpdate.LocalDownloadPath;
                strSetupCmdLineArgs = " /verysilent /suppressmsgboxes";
                Process oSetup = new Process();
                oSetup.StartInfo.FileName = strSetupPath;
                oSetup.StartInfo.Arguments = strSetupCmdLineArgs;
                if (Environment.OSVersion.Version.Major > 5)
                {
                    oSetup.StartInfo.Verb = "runas";
                }
                oSetup.Start();
                if (bWaitUntilInsatllationCompletes)
                {
                    oSetup.WaitForExit();
                    oSetup.Dispose();
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile(String.Format("{0}:InstallApplicationUpdate : {1}", this, e.Message));                
            }
        }

        /// <summary>
        /// Extracts the complete database archive straight into the database folder and deletes
        /// every *.sa file there. Each *.ext file whose name does not start with hitman_ is moved
        /// onto the spyware database file name, replacing the old file; with several such files,
        /// the last one enumerated wins. An error on one file is logged and the rest continue. The
        /// result is true after a successful extraction and false when extraction fails; a missing
        /// archive skips all of this and reaches the final true.
        /// </summary>
        public bool InstallCompleteDatabase(cUpdateDetails oCompleteDbDetails)
        {
            try
            {
                string sLocalDownloadPath = oCompleteDbDetails.LocalDownloadPath;
                string sDatabasePath = oUtils.GetDatabasePath();
                if (File.Exists(sLocalDownloadPath))
                {
                    if (oUnRar.ExtractArchive(sLocalDownloadPath, sDatabasePath, mstr7XURarPass))
                    {
                        foreach (string fileToDelete in Directory.GetFiles(sDatabasePath, "*.sa"))
                        {
                            File.Delete(fileToDelete);
                        }
                        foreach (string fileToDelete in Directory.GetFiles(sDatabasePath, "*.ext"))
                        {
                            try
                            {
                                if (Path.GetFileNameWithoutExtension(fileToDelete).StartsWith("hitman_") == false)
                                {                                
                                    string newFileToDelete = Path.Combine(sDatabasePath, EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware));
                                    if (File.Exists(newFileToDelete))
                                    {
                                        File.Delete(newFileToDelete);
                                    }
                                    File.Move(fileToDelete, newFileToDelete);
                                }
                            }
                            catch (Exception e)
                            {
                                oUtils.WriteToFile(String.Format("{0}:InstallCompleteDatabase : {1}", this, e.Message));                                
                            }
                        }
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile(String.Format("{0}:InstallCompleteDatabase : {1}", this, e.Message));                
                return false;
            }
            return true;
        }





        #region Yara Scanner

       /// <summary>
       /// Installs Yara rules when the package version is newer than the registry's YARAVersion or
       /// the rules file is missing. The download is copied over cGlobal.sYaraRulesFilePath, then
       /// deleted, and its version is stored in the registry settings. Having nothing to do also
       /// returns true; only an exception returns false. The version is stored only after the copy
       /// succeeds, so after a failed copy the next check queues the package again.
       /// </summary>
       internal bool ExtractDeepScanYara(cUpdateDetails cYaraUDetails)
        {
            bool bRetStatus = false;
            try
            {

                if ((cYaraUDetails.UpdateVersion > cGlobal.oRegSettings.YARAVersion) || (!File.Exists(cGlobal.sYaraRulesFilePath)))
                {
                    if (File.Exists(cYaraUDetails.LocalDownloadPath))
                    {
                        // Built by concatenation without a separator, so
                        // getCommonAppDataApplicationPath must end in one for YaraRules to be a
                        // subfolder.
                        string sYaraFolder = oUtils.getCommonAppDataApplicationPath() + @"YaraRules";
                        if (!Directory.Exists(sYaraFolder))
                        {
                            Directory.CreateDirectory(sYaraFolder);
                        }
                        File.Copy(cYaraUDetails.LocalDownloadPath, cGlobal.sYaraRulesFilePath, true);
                        File.Delete(cYaraUDetails.LocalDownloadPath);                        
                        cGlobal.oRegSettings.YARAVersion = cYaraUDetails.UpdateVersion;
                    }
                }
                bRetStatus = true;
            }
            catch(Exception e)
            {                
                oUtils.WriteToFile(String.Format("{0}:ExtractDeepScanYara failed {1}", this, e.Message));
            }
            return bRetStatus;
        }

       #endregion
        /// <summary>
        /// Installs a type 4 package. It extracts the archive next to the download, attaches the
        /// extracted .txt to the main spyware database and makes sure the FilePathFIX table exists.
        /// It then merges and commits the package's rows through FilePathFIXDictionary, which is
        /// cleared first. It returns false on extraction failure or exception. As with incremental
        /// packages, the download folder is deleted when this is the last list entry.
        /// </summary>
        internal bool UpdateNewXML(cUpdateDetails cXMLUpDetails)
        {

            bool bretstatus = false;
            try
            {

                string strDestinationPath = cXMLUpDetails.LocalDownloadPath.Substring(0, cXMLUpDetails.LocalDownloadPath.LastIndexOf(Path.DirectorySeparatorChar));

                string sTempTextFile = Path.GetFileNameWithoutExtension(cXMLUpDetails.UpdateName) + ".txt";
                if (File.Exists(Path.Combine(strDestinationPath, sTempTextFile)))
                {
                    File.Delete(Path.Combine(strDestinationPath, sTempTextFile));
                }

                if (!oUnRar.ExtractArchive(cXMLUpDetails.LocalDownloadPath, strDestinationPath, mstr7XURarPass))
                {
                    return bretstatus = false;

                }
                string error = string.Empty;

                //Attach EXT Database
                oUpdateInstall.InitialzeConnection(Path.Combine(strDestinationPath, sTempTextFile), Path.Combine(cGlobal.DATABASE_PATH, EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware)));

                oUpdateInstall.CreateTableInCompDB<string>(cEnums.eDbType.FilePathFIX);
                  //Commit Data To Main Database
                if (FilePathFIXDictionary != null)
                {
                    FilePathFIXDictionary.Clear();
                }
                oUpdateInstall.InsertStringIncUpdate(cEnums.eDbType.FilePathFIX, out error, ref FilePathFIXDictionary, ref oVersionFIXDictionary);
                oUpdateInstall.CommitDataInMainDbString(cEnums.eDbType.FilePathFIX, ref FilePathFIXDictionary);




                if (Directory.Exists(strDestinationPath) && ReferenceEquals(cXMLUpDetails, LsUpdates[LsUpdates.Count - 1]))
                {
                    Directory.Delete(strDestinationPath, true);
                }
                bretstatus = true;


            }
            catch(Exception ex)
            {

                oUtils.WriteToFile(String.Format("{0}:UpdateNewXML failed {1}", this, ex.Message));
            }

            return bretstatus;
        }





       private void Process_cDll_XMLVersionStatus(cProgressArgs args)
       {
       }

        #region "Privates"
        /// <summary>
        /// Updates a serialized data set: the previous copy is deserialized, items in oUpdateDbColl
        /// are removed, items in oMainDbColl are added, and the result is serialized back. With
        /// BEST_APPLICATION_PERFORMANCE a HashSet does this with ExceptWith and UnionWith.
        /// Otherwise a sorted List drops one occurrence per item by binary search and is
        /// de-duplicated after the add. Example: backup {5,3,9}, update {3} and main {9,11} give
        /// {5,9,11}. Two empty inputs mean there is nothing to do, and the result is true.
        /// </summary>
        internal bool CopyTableDataBetweenDb<T>(cEnums.eDbType eType, ref ICollection<T> oUpdateDbColl, ref ICollection<T> oMainDbColl, bool bEncrypt)
        {
            bool bRetStatus = false;
            try
            {
                if ((oUpdateDbColl.Count > 0) || (oMainDbColl.Count > 0))
                {
                    ICollection<T> oBackupColl = null;
                    if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                    {
                        oBackupColl = new HashSet<T>();
                    }
                    else
                    {
                        oBackupColl = new List<T>();
                    }
                    // A failed deserialization returns false without writing anything.
                    if (oSerializer.DeserializeData<T>(ref oBackupColl, eType, false))
                    {
                        if (oUpdateDbColl.Count > 0)
                        {
                            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                            {
                                (oBackupColl as HashSet<T>).ExceptWith(oUpdateDbColl);
                            }
                            else
                            {
                                List<T> oBackupList = oBackupColl as List<T>;
                                oBackupList.Sort();
                                // In list mode oUpdateDbColl must be a List<T>. Otherwise the
                                // as-cast gives null, the foreach throws, and the catch returns
                                // false.
                                foreach (T oItemToBeDeleted in oUpdateDbColl as List<T>)
                                {
                                    int nIndex = oBackupList.BinarySearch(oItemToBeDeleted);
                                    if (nIndex > -1)
                                    {
                                        oBackupList.RemoveAt(nIndex);
                                    }
                                }
                            }
                        }

                        if (oMainDbColl.Count > 0)
                        {
                            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                            {
                                (oBackupColl as HashSet<T>).UnionWith(oMainDbColl);
                            }
                            else
                            {
                                (oBackupColl as List<T>).AddRange(oMainDbColl);                                
                                oBackupColl = GetUniqueList(oBackupColl as List<T>);
                            }
                        }

                        oSerializer.SerializeData<T>(ref oBackupColl, eType);
                        oBackupColl.Clear();
                        oBackupColl = null;
                        GC.Collect(2, GCCollectionMode.Forced);
                        bRetStatus = true;
                    }
                    
                }
                else
                {
                    bRetStatus = true;     
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}", ex.Message));                
                bRetStatus = false;
            }
            return bRetStatus;
        }

        /// <summary>
        /// Removes duplicates, keeping each first occurrence in the original order, with a
        /// dictionary as the seen-set; [3,1,3,2,1] becomes [3,1,2]. A null element throws, because
        /// Dictionary keys cannot be null.
        /// </summary>
        internal List<T> GetUniqueList<T>(List<T> Data)
        {
            List<T> oRetList = new List<T>(Data.Count);
            
            var RowsAdded = new Dictionary<T, object>();
            foreach (var row in Data)
            {                
                if (!RowsAdded.ContainsKey(row))
                {
                    oRetList.Add(row);
                    RowsAdded.Add(row, null);
                }
            }

            return oRetList;           
        }

        private delegate void delInvoke();
        /// <summary>
        /// Sends a message-only progress update with zero maximum and zero progress.
        /// </summary>
        internal void InitializeProcess(string strMessage, bool bPrintOnNewLine)
        {
            DownloadProgress(strMessage, string.Empty, 0, 0, bPrintOnNewLine);
        }

        /// <summary>
        /// Copies the arguments into the shared oUpdateProgressClass, stamps StartTime with the
        /// current time and raises oShowUpdateProgress. Nothing happens when there is no subscriber
        /// or _RaiseEvents is false.
        /// </summary>
        internal void DownloadProgress(string strMessage, string strItem, int nMaxCount, int nProgressValue, bool bPrintOnNewLine) 
        {            
            if (oShowUpdateProgress != null && _RaiseEvents)
            {
                if (oUpdateProgressClass == null)
                {
                    oUpdateProgressClass = new cProgressArgs();
                }
                oUpdateProgressClass.CustomMessage = strMessage;
                oUpdateProgressClass.PrintOnNewLine = bPrintOnNewLine;
                oUpdateProgressClass.MaxCount = nMaxCount;
                oUpdateProgressClass.Progress = nProgressValue;
                oUpdateProgressClass.ScanItem = strItem;
                oUpdateProgressClass.StartTime = DateTime.Now;  
                oShowUpdateProgress(oUpdateProgressClass);
            }
        }

        /// <summary>
        /// Same pattern as DownloadProgress for oShowUpdateTotalInitializedEvent, also passing
        /// bPrintOnNewLine to the handler.
        /// </summary>
        internal void TotalInitialized(string strMessage, string strItem, int nMaxCount, int nProgressValue, bool bPrintOnNewLine)
        {
            if (oShowUpdateTotalInitializedEvent != null && _RaiseEvents)
            {
                if (oUpdateProgressClass == null)
                {
                    oUpdateProgressClass = new cProgressArgs();
                }
                oUpdateProgressClass.CustomMessage = strMessage;
                oUpdateProgressClass.PrintOnNewLine = bPrintOnNewLine;
                oUpdateProgressClass.MaxCount = nMaxCount;
                oUpdateProgressClass.Progress = nProgressValue;
                oUpdateProgressClass.ScanItem = strItem;
                oUpdateProgressClass.StartTime = DateTime.Now;
                oShowUpdateTotalInitializedEvent(oUpdateProgressClass, bPrintOnNewLine);
            }
        }

        /// <summary>
        /// DownloadUpdate calls this after each item, with MaxCount set to the number of entries
        /// and Progress set to the items handled, for example 2 of 5.
        /// </summary>
        internal void TotalTaskDone(string strMessage, string strItem, int nMaxCount, int nProgressValue, bool bPrintOnNewLine)
        {
            if (oShowUpdateTotalProgress != null && _RaiseEvents)
            {
                if (oUpdateProgressClass == null)
                {
                    oUpdateProgressClass = new cProgressArgs();
                }
                oUpdateProgressClass.CustomMessage = strMessage;
                oUpdateProgressClass.PrintOnNewLine = bPrintOnNewLine;
                oUpdateProgressClass.MaxCount = nMaxCount;
                oUpdateProgressClass.Progress = nProgressValue;
                oUpdateProgressClass.ScanItem = strItem;
                oUpdateProgressClass.StartTime = DateTime.Now;
                oShowUpdateTotalProgress(oUpdateProgressClass);
            }
        }

        /// <summary>
        /// Final step of a successful Install. It requires free disk space and reports a shortage
        /// through the finish event. It deletes leftover *.swp files in the database folder,
        /// serializes the data sets through oSerializer, and then clears every working dictionary
        /// and sets it to null. Its events fire even when _RaiseEvents is false. This class
        /// recreates the dictionaries only in its constructor.
        /// </summary>
        internal bool CompactDatabases()
        {
            try
            {
                if(!cWin32APIs.IsMinDiskAvalaible(200UL))
                {
                    if (oShowUpdateFinishedEvent != null)
                    {
                        oShowUpdateFinishedEvent(cResourceManager.LoadString("Update_Aborted_DiskSpace"), true, false);
                    }
                    return false;
                }
                DirectoryInfo dbDirectory = new DirectoryInfo(cGlobal.DATABASE_PATH);
                if (dbDirectory.GetFiles("*.swp").Length > 0)
                {
                    // Each .swp file is deleted separately, so one file that cannot be deleted
                    // does not stop the others.
                    foreach (FileInfo swpFile in dbDirectory.GetFiles("*.swp"))
                    {
                        try
                        {
                            swpFile.Delete();
                        }
                        catch(Exception e)
                        {
                            oUtils.WriteToFile(String.Format("{0}:CompactDatabases :{1}", this, e.Message));                              
                        }
                    }
                }

                if (oShowUpdateInstallEvent != null)
                {
                    oShowUpdateInstallEvent(string.Format(cResourceManager.LoadString("Community_Database_Preparing")), false);
                }

                // Each call pairs a table type with one dictionary: the Safe* ones for the main
                // tables, and oVersionFIXDictionary for FilePathFIX. Passing by ref lets the
                // serializer replace the instance.
                oSerializer.SerializeDataFromDB<string>(cEnums.eDbType.Cookies,ref SafeCookiesDictionary);
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.FilePaths, ref SafeFilePathDictionary);                
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.FileSignature, ref SafeMalwareSignDictionary);
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.Folders, ref SafeFolderDictionary);
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.Md5, ref SafeMd5Dictionary);
                oSerializer.SerializeDataFromDB<string>(cEnums.eDbType.Registry, ref SafeRegistryDictionary);
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.DigSign, ref SafeDigSignDictionary);
                oSerializer.SerializeDataFromDB<ulong>(cEnums.eDbType.SetupSign, ref SafeSetupSignDictionary);
                oSerializer.SerializeDataFromDB<string>(cEnums.eDbType.StrSetupSign, ref SafeStrSetupSignDictionary);
                oSerializer.SerializeDataFromDB<string>(cEnums.eDbType.FilePathFIX, ref oVersionFIXDictionary);

                if (oShowUpdateInstallEvent != null)
                {
                    oShowUpdateInstallEvent(string.Format(cResourceManager.LoadString("Community_Database_Prepare_Complete")), false);
                }

                if (CookiesDictionary != null)
                {
                    CookiesDictionary.Clear();
                }
                if (MalwareSignDictionary != null)
                {
                    MalwareSignDictionary.Clear();
                }
                if (FolderDictionary != null)
                {
                    FolderDictionary.Clear();
                }
                if (RegistryDictionary != null)
                {
                    RegistryDictionary.Clear();
                }
                if (FilePathDictionary != null)
                {
                    FilePathDictionary.Clear();
                }
                if (Md5Dictionary != null)
                {
                    Md5Dictionary.Clear();
                }
                if (DigSignDictionary != null)
                {
                    DigSignDictionary.Clear();
                }
                if (SetupSignDictionary != null)
                {
                    SetupSignDictionary.Clear();
                }
                if (StrSetupSignDictionary != null)
                {
                    StrSetupSignDictionary.Clear();
                }
                if (SafeCookiesDictionary != null)
                {
                    SafeCookiesDictionary.Clear();
                }
                if (SafeMalwareSignDictionary != null)
                {
                    SafeMalwareSignDictionary.Clear();
                }
                if (SafeFolderDictionary != null)
                {
                    SafeFolderDictionary.Clear();
                }
                if (SafeRegistryDictionary != null)
                {
                    SafeRegistryDictionary.Clear();
                }
                if (SafeFilePathDictionary != null)
                {
                    SafeFilePathDictionary.Clear();
                }
                if (SafeMd5Dictionary != null)
                {
                    SafeMd5Dictionary.Clear();
                }
                if (SafeDigSignDictionary != null)
                {
                    SafeDigSignDictionary.Clear();
                }
                if (SafeSetupSignDictionary != null)
                {
                    SafeSetupSignDictionary.Clear();
                }
                if (SafeStrSetupSignDictionary != null)
                {
                    SafeStrSetupSignDictionary.Clear();
                }

                // Setting the fields to null after Clear drops the references, so the GC.Collect
                // below can reclaim the lists.
                CookiesDictionary = RegistryDictionary = StrSetupSignDictionary = null;
                Md5Dictionary = FolderDictionary = MalwareSignDictionary = FilePathDictionary = null;
                DigSignDictionary = SetupSignDictionary = null;
                SafeCookiesDictionary = SafeRegistryDictionary = SafeStrSetupSignDictionary = null;
                SafeMd5Dictionary = SafeMalwareSignDictionary = SafeFilePathDictionary = SafeFolderDictionary = null;
                SafeDigSignDictionary = SafeSetupSignDictionary = null;

                GC.Collect();
            }            
            catch (Exception e)
            {
                oUtils.WriteToFile("CompactDatabases :" + e.Message);
                return false;
            }
            finally
            {

            }
            return true;
        }

        /// <summary>
        /// Copies the rows returned by query oldDB, from the file opened as newAttachedDBFile and
        /// newAttachedDBName, into table newTableName of the database opened from
        /// oldAttachedDBName, in one transaction. It loads the whole target table into a DataSet,
        /// appends one row per source row copying columns by position, and lets
        /// SQLiteCommandBuilder produce the INSERTs in da.Update. The source needs at least as many
        /// columns as the target. A row error rolls back and stops.
        /// </summary>
        internal void CompactDatabase(string oldDB, string newTableName, string oldAttachedDBName, string newAttachedDBFile, string newAttachedDBName)
        {
            cSQliteFunction portDB = new cSQliteFunction();
            portDB.CreateConnection(newAttachedDBFile, newAttachedDBName, false, false);                             
            
            DataSet mainDB = null;
            SQLiteConnection oSqlConnection = new SQLiteConnection(portDB.CreateConnectionString(oldAttachedDBName, false,false));
            oSqlConnection.Open();
            using (SQLiteTransaction DBTransaction = oSqlConnection.BeginTransaction())
            {
                try
                {
                    SQLiteDataAdapter da = new SQLiteDataAdapter(new SQLiteCommand("Select * from " + newTableName, oSqlConnection));
                    SQLiteCommandBuilder builder = new SQLiteCommandBuilder(da);
                    mainDB = new DataSet();
                    da.Fill(mainDB);

                    DataSet updateDB = portDB.SelectData(oldDB);
                    for (int i = 0; i < updateDB.Tables[0].Rows.Count; i++)
                    {
                        try
                        {
                            DataRow newRow = mainDB.Tables[0].NewRow();                            
                            for (int j = 0; j < mainDB.Tables[0].Columns.Count; j++)
                            {
                                newRow[j] = updateDB.Tables[0].Rows[i][j]; 
                            }
                            mainDB.Tables[0].Rows.Add(newRow);
                        }
                        catch(Exception e)
                        {
                            oUtils.WriteToFile("CompactDatabase :" + e.Message);                        
                            // The return inside the using still runs the finally below, which
                            // closes the connection.
                            DBTransaction.Rollback();
                            return;
                        }
                    }
                    da.Update(mainDB.Tables[0]);
                    DBTransaction.Commit();                    
                    updateDB.Clear();
                    updateDB.Dispose();
                }
                catch(Exception e)
                {
                    oUtils.WriteToFile("CompactDatabase :" + e.Message);                
                    DBTransaction.Rollback();
                }
                finally
                {
                    oSqlConnection.Close();
                    mainDB.Clear();
                    mainDB.Dispose();
                }
            }
        }

        /// <summary>
        /// Looks in DATABASE_PATH for the file named by the enum name plus
        /// cUnity.EncryptedDbExtension. The CompactDatabase overloads use the result to decide
        /// whether to collect values into lsData.
        /// </summary>
        internal bool CheckForDbExistance(cEnums.eDbType eType)
        {
            return File.Exists(Path.Combine(cGlobal.DATABASE_PATH, eType.ToString() + cUnity.EncryptedDbExtension));
        }

        /// <summary>
        /// Copies the rows of sqlQuery from an attached database file into the table named after
        /// UpdateDbType, two columns per row, inside one transaction. When the CheckForDbExistance
        /// file exists, each row's second column is also added to lsData, encrypted with
        /// oUtils.EncryptString for non-ulong T or converted to ulong otherwise. A null lsData is
        /// first created as a HashSet or as a List sized to the row count, depending on
        /// LOAD_CONFIGURATION. An empty query result does nothing.
        /// </summary>
        internal void CompactDatabase<T>(string sqlQuery, cEnums.eDbType UpdateDbType, string sAttcDBPath, string sAttcDBName, ref ICollection<T> lsData)
        {
            bool bEncrypt = CheckForDbExistance(UpdateDbType);
            cSQliteFunction oAttachedDatabase = new cSQliteFunction();
            oAttachedDatabase.CreateConnection(sAttcDBPath, sAttcDBName, false, false);

            DataSet updateDB = oAttachedDatabase.SelectData(sqlQuery);
            if (updateDB.Tables[0].Rows.Count > 0)
            {
                SQLiteConnection oSqlConnection = new SQLiteConnection(oAttachedDatabase.CreateConnectionString(EnumUtils.DBFileNameValueOf(UpdateDbType), false, false));
                oSqlConnection.Open();
                using (SQLiteTransaction DBTransaction = oSqlConnection.BeginTransaction())
                {
                    try
                    {
                        DataSet mainDB = null;
                        SQLiteCommand selectCommand = new SQLiteCommand("Select * from " + UpdateDbType, oSqlConnection);
                        SQLiteDataAdapter da = new SQLiteDataAdapter(selectCommand);
                        SQLiteCommandBuilder builder = new SQLiteCommandBuilder(da);
                        mainDB = new DataSet();
                        da.Fill(mainDB);

                        if (lsData == null)
                        {
                            if (cGlobal.LOAD_CONFIGURATION.Equals(cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE))
                            {
                                lsData = new HashSet<T>();
                            }
                            else
                            {
                                lsData = new List<T>(updateDB.Tables[0].Rows.Count);
                            }
                        }

                        for (int i = 0; i < updateDB.Tables[0].Rows.Count; i++)
                        {
                            try
                            {
                                DataRow newRow = mainDB.Tables[0].NewRow();
                                // Only the first two columns are copied, so the target table needs
                                // at least two.
                                newRow[0] = updateDB.Tables[0].Rows[i][0];
                                newRow[1] = updateDB.Tables[0].Rows[i][1];
                                mainDB.Tables[0].Rows.Add(newRow);
                                if (bEncrypt)
                                {
                                    if (typeof(T) != typeof(ulong))
                                    {
                                        lsData.Add((T)Convert.ChangeType(oUtils.EncryptString(updateDB.Tables[0].Rows[i][1].ToString()), typeof(T)));
                                    }
                                    else
                                    {
                                        // Convert.ToInt64 followed by a cast to ulong means a
                                        // negative stored value wraps; for example, -1 becomes
                                        // 18446744073709551615.
                                        lsData.Add((T)Convert.ChangeType((ulong)Convert.ToInt64(updateDB.Tables[0].Rows[i][1]), typeof(T)));
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                oUtils.WriteToFile("CompactDatabase :" + e.Message);
                                DBTransaction.Rollback();
                                break;
                            }
                        }
                        da.Update(mainDB.Tables[0]);
                        DBTransaction.Commit();
                        da.Dispose();
                        selectCommand.Dispose();
                        builder.Dispose();
                        mainDB.Clear();
                        mainDB.Dispose();
                    }
                    catch (Exception e)
                    {
                        oUtils.WriteToFile("CompactDatabase :" + e.Message);
                        DBTransaction.Rollback();
                    }
                    finally
                    {
                        oSqlConnection.Close();
                        updateDB.Clear();
                        updateDB.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the target file named by newAttachedDBFile and newAttachedDBName, then, on a
        /// connection to oldAttachedDBName, runs one batch that attaches it and deletes from sTable
        /// where sCondition holds. Example: path C:\db\new.db, alias n, table n.Md5 and condition
        /// Id &gt; 5 give ATTACH DATABASE 'C:\db\new.db' as 'n';DELETE from n.Md5 where Id &gt; 5.
        /// Single quotes in the path are doubled for the SQL literal, while sCondition and the
        /// names go in as given. Errors are only logged.
        /// </summary>
        internal void deleteData(string sCondition, string sAlias, string sTable, string oldAttachedDBName, string newAttachedDBFile, string newAttachedDBName)
        {
            try
            {
                cSQliteFunction portDB = new cSQliteFunction();
                portDB.CreateConnection(newAttachedDBFile, newAttachedDBName, false, false);

                cSQliteFunction oldDBConn = new cSQliteFunction();
                oldDBConn.CreateConnection(oldAttachedDBName, false, false);

                oldDBConn.deleteData(string.Format("ATTACH DATABASE '{0}' as '{1}';DELETE from {2} where {3}", Path.Combine(newAttachedDBFile, newAttachedDBName).Replace("'", "''"), sAlias, sTable, sCondition));
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("deleteData :" + e.Message);
            }
        }
		
        /// <summary>
        /// Reads the first column of sqlQuery from the attached file into lsData, but only when the
        /// CheckForDbExistance file exists; strings are encrypted and ulongs read as in the other
        /// overload. If there were rows, it then attaches the file under the name UpdateDbType and
        /// runs DELETE from sTable.UpdateDbType. Without rows, only the connection is closed. When
        /// values are collected, lsData must not be null.
        /// </summary>
        internal void CompactDatabase<T>(string sqlQuery, cEnums.eDbType UpdateDbType, string sTable, string sAttcDBPath, string sAttcDBName, ref ICollection<T> lsData)        
        {            
            try
            {
                bool bEncrypt = CheckForDbExistance(UpdateDbType);
                cSQliteFunction oAttachedDatabase = new cSQliteFunction();
                oAttachedDatabase.CreateConnection(sAttcDBPath, sAttcDBName, false,false);

                SQLiteDataReader oReader = oAttachedDatabase.SelectDataReader(sqlQuery);
                if (oReader.HasRows)
                {
                    if (bEncrypt)
                    {
                        while (oReader.Read())
                        {
                            if (typeof(T) != typeof(ulong))
                            {
                                lsData.Add((T)Convert.ChangeType(oUtils.EncryptString(oReader.GetString(0)), typeof(T)));
                            }
                            else
                            {
                                lsData.Add((T)Convert.ChangeType((ulong)oReader.GetInt64(0), typeof(T)));
                            }
                        }         
                    }
                    oAttachedDatabase.DatabaseConnection.Close();
                    cSQliteFunction table = new cSQliteFunction();
                    table.CreateConnection(EnumUtils.DBFileNameValueOf(UpdateDbType), false,false);
                    table.deleteData(string.Format("ATTACH DATABASE '{0}' as '{1}';DELETE from {2}.{1}", Path.Combine(sAttcDBPath, sAttcDBName).Replace("'", "''"), UpdateDbType, sTable));
                }
                else
                {
                    oAttachedDatabase.DatabaseConnection.Close();
                }
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("CompactDatabase :" + e.Message);
            }
        }
		
        #endregion

        /// <summary>
        /// Reads Update.ini from the app-data folder again and, when IsPreScan is positive, appends
        /// the PreScan package to LsUpdates. Unlike CheckForUpdate it does not check whether a
        /// valid file is already on disk, and it depends on the INI saved by the last check. A
        /// non-numeric PreScanBuild throws before the entry is added and is only logged.
        /// </summary>
        public void GetOtherUpdateDetails()
        {
            try
            {
                string PathForUpdate = Path.Combine(oUtils.getAppDataApplicationPath(), "Update.ini");
                int nIsPreUpdate = 0;
                int.TryParse(cWin32APIs.IniReadValue("Update", "IsPreScan", PathForUpdate), out nIsPreUpdate);
                if (nIsPreUpdate > 0)
                {
                    int nBuld = Convert.ToInt32(cWin32APIs.IniReadValue("Update", "PreScanBuild", PathForUpdate));
                    cUpdateDetails oUpdDetails = GetDetailsFromINI("PreScan", PathForUpdate, cEnums.eUpdateType.OptionalUpdate, 0, 1);
                    LsUpdates.Add(oUpdDetails);
                }

                
            }
            catch (Exception e)
            {
                oUtils.WriteToFile("GetOtherUpdateDetails failed. " + e.Message);
            }
        }
        
        /// <summary>
        /// Cache entry for a downloaded INI: the text, the URL it came from, which
        /// StartDownloadUpdates uses to choose the retry server, and the fetch time, which is used
        /// for expiry.
        /// </summary>
        public class cUpdateAvaiableDetails
        {
            private bool m_bIsIniChecked;
            private string m_IniFoundFromURL;
            private string m_IniDetails;
            private DateTime m_LastCheckTime;

            public bool isIniChecked
            {
                get { return m_bIsIniChecked; }
                set { m_bIsIniChecked = value; }
            }

            public string IniFoundFromURL
            {
                get { return m_IniFoundFromURL; }
                set { m_IniFoundFromURL = value; }
            }
            public string IniDetails
            {
                get { return m_IniDetails; }
                set { m_IniDetails = value; }
            }

            public DateTime LastCheckTime
            {
                get { return m_LastCheckTime; }
                set { m_LastCheckTime = value; }
            }
        }

        #region Delegates
            
        /// <summary>
        /// Event signatures. PrintInNewLine and bSuccess are forwarded as given; for example, the
        /// finish event raised by StartDownloadUpdates carries its overall result in bSuccess.
        /// </summary>
        public delegate void delUpdateInitalized(string sMessage, bool PrintInNewLine);
        public delegate void delUpdateProgress(cProgressArgs oProgress);
        public delegate void delUpdateTotalInitialized(cProgressArgs oProgress, bool PrintInNewLine);
        public delegate void delUpdateTotalProgress(cProgressArgs oProgress);
        public delegate void delUpdateFinished(string sMessage, bool PrintInNewLine, bool bSuccess);
        public delegate void delUpdateInstallStatus(string sMessage, bool PrintInNewLine);       

        #endregion

        #endregion
    }
}
