/*
 * Stores the scan engine's settings in a local SQLite file and in the Windows registry, and
 * manages the program's startup entries and its Explorer context-menu verb. The constructor
 * creates the database file and any missing tables, then loads proxy, shield and shield-event
 * state. General settings and custom-scan settings are loaded only when ShowGeneralSettings or
 * GetCustomScanSettings is called. Custom-scan values pass through cGlobal.oScanParams, which the
 * rest of the program shares, and the language code and ID are kept in step between this object
 * and several registry keys. Most public methods catch their own exceptions, log them through
 * oUtils, and return a default or false instead of throwing.
 */
using System.Collections.Generic;
using ScanEngine.Data;
using ScanEngine.Utils;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace ScanEngine.Core
{
    /// <summary>
    /// Holds settings as plain properties over private fields. The database and registry are
    /// touched only by the load and save methods, so a property change is not stored until the
    /// matching save method runs. Each instance owns its own cSQliteFunction, CUtils and
    /// cTaskScheduler, all created in the constructor.
    /// </summary>
    public class cScanSettings
    {
        /// <summary>
        /// Backs UseProxy, despite its name. LoadProxySettings builds an explicit proxy only when
        /// this is true and oUseIEDefaultSettings is false.
        /// </summary>
        private bool oUseIECustomSettings;
        private bool oUseAuthenticationSetting;
        /// <summary>
        /// Backs AutoDetectIESettings. GetInternetSettings resets it to true before each read, so a
        /// missing or unmatched row falls back to the default proxy.
        /// </summary>
        private bool oUseIEDefaultSettings;
        private string oIPAddress;
        private int oIEPort;
        private string oUserName;
        /// <summary>
        /// Backs Passoword. It is read from and written to the InternetSettings table as given, and
        /// LoadProxySettings passes it to NetworkCredential when authentication is on.
        /// </summary>
        private string oPassoword;
        private bool oHostShieldEnabled;
        private bool oIEHomeScanEnabled;
        /// <summary>
        /// In-memory copy of the ShieldEvents rows. LoadShieldEventList fills it, and
        /// AddShieldEvent and the two delete methods keep it in step. The delete methods replace
        /// the list with a filtered copy, so a reference taken earlier still holds the old entries.
        /// </summary>
        private List<cShieldEventItem> oShieldEventList;
        /// <summary>
        /// Shared helper for the settings database. The constructor opens it for schema work,
        /// closes it, and then swaps in a new, unopened connection built from the same connection
        /// string.
        /// </summary>
        private cSQliteFunction oDbconnection;
        private CUtils oUtils;
        /// <summary>
        /// Used to test whether the Task Scheduler service is available and to finish the task
        /// definitions built in the two schedule methods.
        /// </summary>
        private cTaskScheduler oTaskScheduler;
        /// <summary>
        /// Registry path of the Run key used as the fallback startup entry when no scheduled task
        /// is created. It is written under HKLM and cleared under both HKLM and HKCU.
        /// </summary>
        private string sAsaSPRunKeyName;
        /// <summary>
        /// Path under HKEY_CLASSES_ROOT that receives the scan verb subkey.
        /// </summary>
        private string sContextMenuKeyName;
        /// <summary>
        /// Used both as the task name and as the Run key value name. This lets one name find and
        /// remove either kind of startup entry.
        /// </summary>
        private string sAsaSPStartupScheduleName;
        private bool oAutoScan;
        private bool oAutoUpdate;
        private int nLanguagePref;
        private bool oExitOnClose;
        private bool bScanCompressedFile;
        /// <summary>
        /// Created empty in the constructor. It is filled only through the LanguageDetails setter
        /// or the list that property returns.
        /// </summary>
        private List<cLanguageSettings> oLanguageList;
        private cLanguageSettings oLangSettings;
        public bool UseProxy
        {
            get { return oUseIECustomSettings; }
            set { oUseIECustomSettings = value; }
        }
        public bool UseAuthenication
        {
            get { return oUseAuthenticationSetting; }
            set { oUseAuthenticationSetting = value; }
        }
        public bool AutoDetectIESettings
        {
            get { return oUseIEDefaultSettings; }
            set { oUseIEDefaultSettings = value; }
        }
        public string IPAddress
        {
            get { return oIPAddress; }
            set { oIPAddress = value; }
        }
        public int Port
        {
            get { return oIEPort; }
            set { oIEPort = value; }
        }
        public string UserName
        {
            get { return oUserName; }
            set { oUserName = value; }
        }
        public string Passoword
        {
            get { return oPassoword;}
            set { oPassoword = value; }
        }
        public bool HostShieldEnabled
        {
            get { return oHostShieldEnabled; }
            set { oHostShieldEnabled = value; }
        }
        public bool IEHomeScanEnabled
        {
            get { return oIEHomeScanEnabled; }
            set { oIEHomeScanEnabled = value; }
        }
        public List<cShieldEventItem> ShieldEventList
        {
            get { return oShieldEventList; }
            set { oShieldEventList = value; }
        }
        public cLanguageSettings CurrentLangSettings
        {
            get { return oLangSettings; }
            set { oLangSettings = value; }
        }
        public bool AutoScan
        {
            get { return oAutoScan; }
            set { oAutoScan = value; }
        }
        private bool bAutoLaunch;
        public bool AutoLaunch
        {
            get { return bAutoLaunch; }
            set { bAutoLaunch = value; }
        }
        private bool bProductMessages;

        public bool ProductMessages
        {
            get { return bProductMessages; }
            set { bProductMessages = value; }
        }
        public bool AutoUpdate
        {
            get { return oAutoUpdate; }
            set { oAutoUpdate = value; }
        }
        /// <summary>
        /// Stored in the Language column of GeneralSettings. It is separate from LanguageID and
        /// LanguageCode, which live in the registry.
        /// </summary>
        public int LanguagePref
        {
            get { return nLanguagePref; }
            set { nLanguagePref = value; }
        }
        public bool ExitOnClose
        {
            get { return oExitOnClose; }
            // Setting this also updates cGlobal.ALLOW_APPLICATION_TO_CLOSE, so loading general
            // settings changes global close behaviour. The getter reads only the local field.
            set { cGlobal.ALLOW_APPLICATION_TO_CLOSE = oExitOnClose = value; } }
        public bool ScanCompressedFile
        {
            get { return bScanCompressedFile; }
            set { bScanCompressedFile = value; }
        }
        public List<cLanguageSettings> LanguageDetails
        {
            get { return oLanguageList; }
            set { oLanguageList = value; }
        }
        private bool bAutoSendLogs;
        public bool AutoSendLogs
        {
            get { return bAutoSendLogs; }
            set { bAutoSendLogs = value; }
        }

        /// <summary>
        /// The language code and numeric ID are exchanged with the registry by GetLanguageFromPB,
        /// GetLanguageFromRegistry and SetLanguageInRegistry. An empty code is replaced with
        /// cGlobal.DB_SQL_DEFAULT before writing.
        /// </summary>
        private string sLangCode;
        public string LanguageCode
        {
            get { return sLangCode; }
            set { sLangCode = value; }
        }
        private int nLanguage;
        public int LanguageID
        {
            get { return nLanguage; }
            set { nLanguage = value; }
        }
        /// <summary>
        /// Prepares the settings database, then loads internet settings, shield settings and shield
        /// events, in that order. Exceptions here are not caught, so a failure creating or opening
        /// the file reaches the caller. General settings are not read here: AutoScan, AutoUpdate,
        /// AutoLaunch and LanguagePref keep the defaults below until ShowGeneralSettings runs.
        /// </summary>
        public cScanSettings()
        {
            oShieldEventList = new List<cShieldEventItem>();
            oDbconnection = new cSQliteFunction();
            oUtils = new CUtils();
            oTaskScheduler = new cTaskScheduler();
            sAsaSPRunKeyName = cGlobal.PRODUCT_ASOSP_RUN_REG_KEY;
            sContextMenuKeyName = cGlobal.PRODUCT_ASOSP_LEGACY_REG_KEY;
            sAsaSPStartupScheduleName = cGlobal.ASP_STARTUP_SCHEDULE_NAME;
            oLanguageList = new List<cLanguageSettings>();
            // The file lives under the application-data path from CUtils. On first run, SQLite's
            // CreateFile makes an empty file so that CreateConnection has something to open.
            var sDatabasefile = Path.Combine(oUtils.getAppDataApplicationPath(), cGlobal.SCAN_SETTING_DB_NAME);
            if (!File.Exists(sDatabasefile))
                System.Data.SQLite.SQLiteConnection.CreateFile(sDatabasefile);
            oDbconnection.CreateConnection(sDatabasefile);
            // GetSchema needs an open connection, so the state is checked again before each table
            // test, whatever the previous statement did to the connection.
            if (oDbconnection.DatabaseConnection.State == ConnectionState.Closed)
                oDbconnection.DatabaseConnection.Open();
            // Each block looks the table up by name in the schema's Tables collection. When the
            // table is absent, it runs the matching cGlobal statement through deleteData, which
            // serves here as a general statement runner. Existing tables are left untouched.
            if (oDbconnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='HistoryDetails'").Length == 0)
                oDbconnection.deleteData(cGlobal.DB_SQL_CREATE_LOGDETAILS);
            if (oDbconnection.DatabaseConnection.State == ConnectionState.Closed)
                oDbconnection.DatabaseConnection.Open();
            if (oDbconnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='CustomScan'").Length == 0)
                oDbconnection.deleteData(cGlobal.DB_SQL_CREATE_CUSTOM_SETTINGS);
            if (oDbconnection.DatabaseConnection.State == ConnectionState.Closed)
                oDbconnection.DatabaseConnection.Open();
            if (oDbconnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='InternetSettings'").Length == 0)
                oDbconnection.deleteData(cGlobal.DB_SQL_CREATE_INTERNETSETTINGS);
            if (oDbconnection.DatabaseConnection.State == ConnectionState.Closed)
                oDbconnection.DatabaseConnection.Open();
            if (oDbconnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='ShieldEvents'").Length == 0)
                oDbconnection.deleteData(cGlobal.DB_SQL_CREATE_SHIELD_EVENTS);
            if (oDbconnection.DatabaseConnection.State == ConnectionState.Closed)
                oDbconnection.DatabaseConnection.Open();
            // The GeneralSettings statement is built from two parts with 33 between them, the same
            // value later given to LanguagePref. An existing table that lacks the ProductMessages
            // column gets that column added instead. ShowGeneralSettings still guards the read of
            // that column on its own.
            if (oDbconnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='GeneralSettings'").Length == 0)
                oDbconnection.deleteData(string.Concat(cGlobal.DB_SQL_CREATE_GENERAL_SETTINGS, 33, cGlobal.DB_SQL_CREATE_GENERAL_SETTINGS_END));
            else if (!oDbconnection.IsFieldExists(cGlobal.DB_TABLE_GENERAL_SETTINGS, "ProductMessages"))
                oDbconnection.deleteData(cGlobal.DB_SQL_ADD_PRODUCT_MESSAGES);
            if (oDbconnection.DatabaseConnection.State == ConnectionState.Closed)
                oDbconnection.DatabaseConnection.Open();
            if (oDbconnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='ShieldSettings'").Length == 0)
                oDbconnection.deleteData(cGlobal.DB_SQL_CREATE_SHIELD_SETTINGS);
            if (oDbconnection.DatabaseConnection.State == ConnectionState.Closed)
                oDbconnection.DatabaseConnection.Open();
            if (oDbconnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='CustomScanItems'").Length == 0)
                oDbconnection.deleteData(cGlobal.DB_SQL_CREATE_CS_ITEMS);
            if (oDbconnection.DatabaseConnection.State == ConnectionState.Closed)
                oDbconnection.DatabaseConnection.Open();
            if (oDbconnection.DatabaseConnection.GetSchema("Tables").Select("TABLE_NAME='RTPEvents'").Length == 0)
                oDbconnection.deleteData(cGlobal.DB_SQL_CREATE_RTP_EVENTS);
            // After the schema pass, the connection is closed and oConnection is replaced with a
            // fresh, unopened connection on the same connection string. All later queries on
            // oDbconnection go through this new object.
            if (oDbconnection.DatabaseConnection.State == ConnectionState.Open)
                oDbconnection.DatabaseConnection.Close();
            oDbconnection.oConnection = new System.Data.SQLite.SQLiteConnection(oDbconnection.DatabaseConnectionString);
            // These defaults apply until ShowGeneralSettings loads the stored values.
            AutoScan = false;
            AutoUpdate = true;
            AutoLaunch = false;
            LanguagePref = 33;
            // These reads depend on the tables created above. GetShieldSettings also reads
            // cGlobal.cRegDetails, which must already be set when this object is built.
            GetInternetSettings();
            GetShieldSettings();
            LoadShieldEventList();
        }
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal built with
        /// string.Format, and passes null through unchanged. Example: it's becomes it''s.
        /// </summary>
        private static string EscapeSqlValue(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }
        /// <summary>
        /// Records one scan in the log-details table, keyed by the lowercased log path, then trims
        /// old entries through DeleteScanLogs using the same helper. A path that is already present
        /// updates its row instead of adding a new one. Errors are logged, not thrown.
        /// </summary>
        public void SaveLastScanLogDetails(string LogPath, int TotalProblemFound, int TotalFixedCount, bool bResetFixedCount, int nThreatLevel, int uObjectsScanned, string sTimeElapsed)
        {
            cSQliteFunction sqlFunc = null;
            try
            {
                // Uses a separate helper on the same connection string rather than oDbconnection;
                // DeleteScanLogs reuses this helper.
                sqlFunc = new cSQliteFunction(oDbconnection.DatabaseConnectionString);
                string sLogItem = LogPath;
                // A name that does not contain the log folder marker is placed under the user's
                // log folder, and a name without an extension gets cGlobal.LOG_FILE_EXTENTION.
                // Example: scan1 becomes the user log folder joined with scan1, followed by that
                // extension.
                if (!sLogItem.Contains(cGlobal.LOG_FILE_PATH))
                    sLogItem = Path.Combine(oUtils.getUserAppDataLogPath(), sLogItem);
                if (string.IsNullOrEmpty(Path.GetExtension(sLogItem)))
                    sLogItem += cGlobal.LOG_FILE_EXTENTION;
                // The path is lowercased both for this lookup and for storage, so any other lookup
                // by path must lowercase as well. A result of zero means no row exists yet.
                uint nCount = sqlFunc.getScalar(string.Format(cGlobal.DB_SQL_CHECK_LOGPATH_EXIST, EscapeSqlValue(sLogItem.ToLower())));
                if (nCount == 0)
                    sqlFunc.insertData(cGlobal.DB_TABLE_LOGDETAILS, new string[] { "LastScanDate", "NumProblem", "NumItemsFixed", "LogFilePath", "DBVersion", "TheatLevel", "ObjectsScanned", "ElapsedTime" },
                        new byte[] { 1, 2, 2, 1, 2, 2, 2, 1 },
                        new string[] { DateTime.Now.ToString(), TotalProblemFound.ToString(), TotalFixedCount.ToString(), sLogItem.ToLower(), cGlobal.DATABASE_VERSION.ToString(), nThreatLevel.ToString(), uObjectsScanned.ToString(), sTimeElapsed });
                else
                {
                    oUtils.WriteToFile("Delete Log details!");
                    // Update case. The lookup result fills the third format slot. With
                    // bResetFixedCount, the fixed count is overwritten; otherwise the SQL adds to
                    // the stored value. Example: stored 3 and TotalFixedCount 2 produce
                    // (NumItemsFixed + 2), which the database evaluates to 5.
                    sqlFunc.deleteData(string.Format(cGlobal.DB_SQL_CHECK_LOG_UPDATE, TotalProblemFound, DateTime.Now.ToString(), nCount, bResetFixedCount ? TotalFixedCount.ToString() : "(NumItemsFixed + " + TotalFixedCount + ")", cGlobal.DATABASE_VERSION, nThreatLevel, uObjectsScanned, sTimeElapsed));
                }
                oUtils.WriteToFile("<<SAVE LOG DETAILS UPDATED>>");
                Convert.ToInt32(GetTotalCleanItemsCountARM());
                // Trimming runs after every successful insert or update, so the table returns to
                // at most twenty rows after each saved scan.
                DeleteScanLogs(sqlFunc);
                oUtils.WriteToFile("<<SAVE LOG DETAILS COMPLETED>>");
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SAVE_LOG_DET, this, ex.Message));
            }
            finally
            {
                sqlFunc = null;
            }
        }
        /// <summary>
        /// Keeps the log-details table at no more than twenty rows. The surplus count is spliced
        /// into a select, each returned row's log file is deleted from disk if present, and the
        /// collected ScanIDs are removed with one statement.
        /// </summary>
        private void DeleteScanLogs(cSQliteFunction sqlFunc)
        {
            try
            {
                oUtils.WriteToFile(cGlobal.EXE_MSGS.EXC_MSG_SAVE_LOG_DEL_LOG);
                uint nCount = sqlFunc.getCount(cGlobal.DB_TABLE_LOGDETAILS, cGlobal.DB_TABLE_LOGDETAILS + ".rowid");
                // The subtraction runs only when the count exceeds 20, so the unsigned value
                // cannot wrap. Example: 27 rows give nItems 7, which is placed between the two
                // halves of the select text.
                if (nCount > 20)
                {
                    uint nItems = nCount - 20;
                    var ScanIDToDelete = new List<int>();
                    var dsLogs = sqlFunc.SelectData(cGlobal.DB_SQL_LOG_DET_SELECT_LOGS + nItems + cGlobal.DB_SQL_LOG_DET_SELECT_LOG);
                    for (var i = 0; i < dsLogs.Tables[0].Rows.Count; i++)
                    {
                        var LogPath = dsLogs.Tables[0].Rows[i]["LogFilePath"].ToString();
                        ScanIDToDelete.Add(Convert.ToInt32(dsLogs.Tables[0].Rows[i]["ScanID"]));

                        // Files are deleted inside the loop, before any row is removed. A file
                        // error jumps to the catch, so no rows are deleted for that pass even
                        // though earlier files are already gone.
                        if (File.Exists(LogPath))
                            File.Delete(LogPath);
                    }
                    // The IDs are joined with commas and a closing parenthesis is appended, giving
                    // for example 4,5,6) after the prefix constant.
                    if (ScanIDToDelete.Count > 0)
                        sqlFunc.deleteData(cGlobal.DB_SQL_LOG_DET_DELETELOG_SELECT + string.Join(",", ScanIDToDelete.Select(x => x.ToString()).ToArray()) + ")");
                    ScanIDToDelete.Clear();
                    ScanIDToDelete = null;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SAVE_LOG_DEL_LOG_EXC, this, ex.Message));
            }
        }
        public uint GetTotalCleanItemsCountARM()
        {
            var nCount = 0u;
            try
            {
                if (!uint.TryParse(String.Empty, out nCount))
                    oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_LASTLOG_CLEAN_ARM, this));
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_LASTLOG_CLEAN_ARM_TITLE, this, ex.Message));
            }
            return nCount;
        }
        /// <summary>
        /// Runs the clean-items count query on the shared connection and returns 0 if the query
        /// throws.
        /// </summary>
        public uint GetTotalCleanItemsCount()
        {
            var nCount = 0u;
            try
            {
                nCount = oDbconnection.getScalar(cGlobal.DB_SQL_GET_CLEAN_ITEMS_COUNT);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_LASTLOG_CLEAN_EXC, this, ex.Message));
            }
            return nCount;
        }
        /// <summary>
        /// Passes an empty path, so the default log-details query is used instead of a path filter.
        /// </summary>
        public cLastScanLogDetails ShowLastScanLogDetails()
        {
            return ShowScanLogDetails(string.Empty);
        }
        /// <summary>
        /// Builds a details object with defaults, using a resource string in place of the date.
        /// When the table has rows, it overwrites the defaults from the first row the query
        /// returns. With no matching row the defaults come back; if a later step throws, the object
        /// is returned partly filled.
        /// </summary>
        public cLastScanLogDetails ShowScanLogDetails(string sLogPath)
        {
            cLastScanLogDetails lsDetails = null;
            try
            {
                lsDetails = new cLastScanLogDetails();
                lsDetails.FoundItem = lsDetails.LastScanState = 0;
                lsDetails.LastScanDate = cResourceManager.LoadString(string.Concat("oMessageTitle24"));
                lsDetails.TotalFixedCount = 0;
                lsDetails.CurrentFixedCount = 0;
                lsDetails.LogPath = string.Empty;
                lsDetails.DbVersion = 0;
                lsDetails.MaxDamageLevel = 0;
                lsDetails.ObjectScanned = 0;
                lsDetails.TimeElapsed = string.Empty;
                var sQueryStr = cGlobal.DB_SQL_LOGDETAILS;
                if (!string.IsNullOrEmpty(sLogPath))
                    sQueryStr = "WHERE LogFilePath='" + EscapeSqlValue(sLogPath.ToLower()) + "' ORDER BY ScanID DESC LIMIT 1";
                // Checking the row count first skips the select on an empty table and keeps the
                // defaults.
                if (oDbconnection.getCount(cGlobal.DB_TABLE_LOGDETAILS, cGlobal.DB_TABLE_LOGDETAILS + ".rowid") > 0)
                {
                    var lstLogDetails = oDbconnection.SelectData("Select ROWID, * from " + cGlobal.DB_TABLE_LOGDETAILS + " " + sQueryStr);
                    if (lstLogDetails.Tables.Count > 0 && lstLogDetails.Tables[0].Rows.Count > 0)
                    {
                        lsDetails.FoundItem = Convert.ToInt32(lstLogDetails.Tables[0].Rows[0]["NumProblem"]);
                        // Parses text that was stored from DateTime.Now under the current culture.
                        // If it does not parse, the outer catch is reached, and the fields set
                        // after this line keep their defaults.
                        lsDetails.LastScanDate = DateTime.Parse(lstLogDetails.Tables[0].Rows[0]["LastScanDate"].ToString()).ToLongDateString();
                        try
                        {
                            lsDetails.TotalFixedCount = Convert.ToInt32(GetTotalCleanItemsCountARM());
                        }
                        catch (Exception ex)
                        {
                            oUtils.WriteToFile("<<SHOW TOTAL DELETED ITEM EXCEPTION>>" + ex.Message);
                        }
                        lsDetails.CurrentFixedCount = Convert.ToInt32(lstLogDetails.Tables[0].Rows[0]["NumItemsFixed"]);
                        lsDetails.LogPath = Convert.ToString(lstLogDetails.Tables[0].Rows[0]["LogFilePath"]);
                        lsDetails.DbVersion = Convert.ToInt32(lstLogDetails.Tables[0].Rows[0]["DBVersion"]);
                        lsDetails.MaxDamageLevel = Convert.ToInt32(lstLogDetails.Tables[0].Rows[0]["TheatLevel"]);
                        lsDetails.ObjectScanned = Convert.ToInt32(lstLogDetails.Tables[0].Rows[0]["ObjectsScanned"]);
                        lsDetails.TimeElapsed = Convert.ToString(lstLogDetails.Tables[0].Rows[0]["ElapsedTime"]);

                        // Any problems found give the problems-found state; zero found gives the
                        // no-problem state.
                        if (lsDetails.FoundItem > 0)
                            lsDetails.LastScanState = (lsDetails.FoundItem > lsDetails.CurrentFixedCount) ? (int)cEnums.eScanState.eScanFinishedProblemsFound : (int)cEnums.eScanState.eScanFinishedProblemsFound;
                        else
                            lsDetails.LastScanState = (int)cEnums.eScanState.eScanFinishedNoProblemFound;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOWSCANLOG_DET, this, ex.Message));
            }
            return lsDetails;
        }
        /// <summary>
        /// Returns every log-details row from the fixed query. On error, the empty DataSet created
        /// first is returned rather than null.
        /// </summary>
        public DataSet ShowAllLogDetails()
        {
            var lstLogDetails = new DataSet();
            try
            {
                lstLogDetails = oDbconnection.SelectData(cGlobal.DB_SQL_ALL_LOGDETAILS);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_LASTLOG_DET, this, ex.Message));
            }
            return lstLogDetails;
        }
        /// <summary>
        /// Removes the row by lowercased path, then deletes the file at the path as given. It
        /// returns false on any exception, including a null path; in that case the file may remain.
        /// </summary>
        public bool DeleteLog(string sLogPath)
        {
            var bSuccess = false;
            try
            {
                oDbconnection.deleteData(string.Format(cGlobal.DB_SQL_LOGPATH_DEL_CONDITION, EscapeSqlValue(sLogPath.ToLower())));
                if (File.Exists(sLogPath))
                    File.Delete(sLogPath);
                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_DELETE_LOGITEM, this, ex.Message, sLogPath));
            }
            return bSuccess;
        }
        /// <summary>
        /// Replaces cGlobal.oScanParams.CustomScanItems with the saved paths for the given scan
        /// type; any type other than CustomScan is read as DeepScan. Columns are read by position:
        /// index 1 is the path and index 2 its type value. If the query returns no table, the old
        /// list is kept.
        /// </summary>
        public void GetScanPathList(cEnums.eScanType oScanType)
        {
            try
            {
                var nScanTypeId = (oScanType == cEnums.eScanType.CustomScan) ? (int)cEnums.eScanType.CustomScan : (int)cEnums.eScanType.DeepScan;
                var dsScanItems = oDbconnection.SelectData(cGlobal.DB_SQL_CUSTOM_SCAN_ITEMS_FOR_SCANTYPE + nScanTypeId);
                if (dsScanItems.Tables.Count > 0)
                {
                    cGlobal.oScanParams.CustomScanItems = new List<KeyValuePair<string, int>>();
                    for (var i = 0; i < dsScanItems.Tables[0].Rows.Count; i++)
                    {
                        cGlobal.oScanParams.CustomScanItems.Add(new KeyValuePair<string, int>(dsScanItems.Tables[0].Rows[i][1].ToString(), Convert.ToInt32(dsScanItems.Tables[0].Rows[i][2])));
                    }
                }
                dsScanItems.Dispose();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_GET_CUSTSETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Copies the stored custom-scan flags and scan type into cGlobal.oScanParams, then loads
        /// the path list for custom or deep scans. Nothing changes when the table is missing or
        /// empty; a missing result table throws into the catch.
        /// </summary>
        public void GetCustomScanSettings()
        {
            try
            {
                if (oDbconnection.doesTableExist(cGlobal.DB_TABLE_CUSTOM_SETTINGS))
                {
                    var dsCustomScan = oDbconnection.SelectData(cGlobal.DB_SQL_CUSTOM_SCAN_SETTINGS);
                    if (dsCustomScan.Tables[0].Rows.Count > 0)
                    {
                        cGlobal.oScanParams.ScanCookies = Convert.ToBoolean(dsCustomScan.Tables[0].Rows[0]["ScanCookies"]);
                        cGlobal.oScanParams.ScanFileSystem = Convert.ToBoolean(dsCustomScan.Tables[0].Rows[0]["ScanFileSystem"]);
                        cGlobal.oScanParams.ScanMemory = Convert.ToBoolean(dsCustomScan.Tables[0].Rows[0]["ScanMemory"]);
                        cGlobal.oScanParams.ScanRegistry = Convert.ToBoolean(dsCustomScan.Tables[0].Rows[0]["ScanRegistry"]);
                        cGlobal.oScanParams.ScanWindowsSettings = Convert.ToBoolean(dsCustomScan.Tables[0].Rows[0]["ScanWindowsSettings"]);
                        // ScanType is saved as integer text, and Enum.Parse accepts numeric
                        // strings, so the stored number maps back to the enum member with that
                        // value.
                        cGlobal.oScanParams.ScanType = (cEnums.eScanType)Enum.Parse(typeof(cEnums.eScanType), dsCustomScan.Tables[0].Rows[0]["ScanType"].ToString());
                        if ((cGlobal.oScanParams.ScanType == cEnums.eScanType.CustomScan) ||
                            (cGlobal.oScanParams.ScanType == cEnums.eScanType.DeepScan))
                            GetScanPathList(cGlobal.oScanParams.ScanType);
                    }
                    dsCustomScan.Dispose();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_GET_CUSTSETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Saves the scan settings and also rewrites the stored item list.
        /// </summary>
        public bool SaveCustomScanSettings()
        {
            return SaveCustomScanSettings(true);
        }
        /// <summary>
        /// Writes cGlobal.oScanParams to the custom-settings table. When any row exists, it updates
        /// the row with the highest ScanID; otherwise it inserts one. Flags are stored as the True
        /// or False text from bool.ToString.
        /// </summary>
        public bool SaveCustomScanSettings(bool bUpdateScanItemList)
        {
            var bSuccess = false;
            try
            {
                if (oDbconnection.getCount(cGlobal.DB_TABLE_CUSTOM_SETTINGS, cGlobal.DB_TABLE_CUSTOM_SETTINGS + ".rowid") > 0)
                {
                    var nScanID = oDbconnection.getMax(cGlobal.DB_TABLE_CUSTOM_SETTINGS, cGlobal.DB_TABLE_CUSTOM_SETTINGS + ".ScanID");
                    oDbconnection.updateData(cGlobal.DB_TABLE_CUSTOM_SETTINGS,
                        new string[] { "ScanType", "ScanFileSystem", "ScanRegistry", "ScanCookies", "ScanMemory", "ScanWindowsSettings" },
                        new byte[] { 2, 2, 2, 2, 2, 2 },
                        new string[] { ((int)cGlobal.oScanParams.ScanType).ToString(), cGlobal.oScanParams.ScanFileSystem.ToString(), cGlobal.oScanParams.ScanRegistry.ToString(), cGlobal.oScanParams.ScanCookies.ToString(), cGlobal.oScanParams.ScanMemory.ToString(), cGlobal.oScanParams.ScanWindowsSettings.ToString() }, "WHERE ScanID = @ScanID", new string[] { "ScanID" }, new byte[] { 2 }, new string[] { nScanID.ToString() });
                }
                else
                    oDbconnection.insertData(cGlobal.DB_TABLE_CUSTOM_SETTINGS, new string[] { "ScanType", "ScanFileSystem", "ScanRegistry", "ScanCookies", "ScanMemory", "ScanWindowsSettings" },
                        new byte[] { 2, 2, 2, 2, 2, 2 },
                        new string[] { ((int)cGlobal.oScanParams.ScanType).ToString(), cGlobal.oScanParams.ScanFileSystem.ToString(), cGlobal.oScanParams.ScanRegistry.ToString(), cGlobal.oScanParams.ScanCookies.ToString(), cGlobal.oScanParams.ScanMemory.ToString(), cGlobal.oScanParams.ScanWindowsSettings.ToString() });

                // The settings row is already written at this point. If CustomScanItems is null
                // the loop throws, and the method returns false while the saved settings stay.
                if (bUpdateScanItemList)
                {
                    // Each scan type has its own delete statement, so only that type's items are
                    // replaced; the other type's rows stay.
                    if (cGlobal.oScanParams.ScanType == cEnums.eScanType.CustomScan)
                    {
                        oDbconnection.deleteData(cGlobal.DB_SQL_CUSTOM_SCAN_ITEMS_DELETE);
                        foreach (var oItem in cGlobal.oScanParams.CustomScanItems)
                        {
                            oDbconnection.insertData(cGlobal.DB_TABLE_CS_ITEMS, new string[] { "ScanPath", "ScanType" }, new byte[] { 1, 2 }, new string[] { oItem.Key, oItem.Value.ToString() });
                        }
                    }
                    if (cGlobal.oScanParams.ScanType == cEnums.eScanType.DeepScan)
                    {
                        oDbconnection.deleteData(cGlobal.DB_SQL_DEEP_ITEMS_DELETE);
                        foreach (var oItem in cGlobal.oScanParams.CustomScanItems)
                        {
                            oDbconnection.insertData(cGlobal.DB_TABLE_CS_ITEMS, new string[] { "ScanPath", "ScanType" }, new byte[] { 1, 2 }, new string[] { oItem.Key, oItem.Value.ToString() });
                        }
                    }
                }
                bSuccess = true;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                oUtils.WriteToFile(string.Format("<<SAVE CUSTOM SCAN SETTINGS EXCEPTION>> {0} {1}", this, ex.Message));
            }
            return bSuccess;
        }
        /// <summary>
        /// Returns the raw general-settings query result, or null when the table is missing or the
        /// query throws.
        /// </summary>
        public DataSet ShowGeneralSettingsAsDataSet()
        {
            DataSet dsGeneralSettings = null;
            try
            {
                if (oDbconnection.doesTableExist(cGlobal.DB_TABLE_GENERAL_SETTINGS))
                {
                    dsGeneralSettings = oDbconnection.SelectData(cGlobal.DB_SQL_GENERAL_SETTINGS);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_GET_GENSETTINGS, this, ex.Message));
            }
            return dsGeneralSettings;
        }
        /// <summary>
        /// Looks for the language code value under the machine key, then under the user key. The
        /// user key is read second, so it wins when both have the value. A key counts only if it
        /// lists a value whose name matches the code value name, ignoring case. On success, the
        /// values are removed from both places through cGlobal.oRegSettings and copied into
        /// LanguageID and LanguageCode. Returns whether either key had them.
        /// </summary>
        public bool GetLanguageFromPB()
        {
            var bSuccess = false;
            var sLangcode = cGlobal.DB_SQL_DEFAULT;
            var nLangID = 0;
            try
            {
                try
                {
                    var regKey = Registry.LocalMachine.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY1);
                    if (regKey != null && !string.IsNullOrEmpty(regKey.GetValueNames().FirstOrDefault(x => x.ToLower() == cGlobal.PRODUCT_REG_KEY_NAME5.ToLower())))
                    {
                        sLangcode = Convert.ToString(regKey.GetValue(cGlobal.PRODUCT_REG_KEY_NAME5, String.Empty));
                        nLangID = Convert.ToInt32(regKey.GetValue(cGlobal.PRODUCT_REG_KEY_NAME6, 0));
                        bSuccess = true;
                    }
                }
                catch (Exception) { }
                var regKey1 = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY2);
                if (regKey1 != null && !string.IsNullOrEmpty(regKey1.GetValueNames().FirstOrDefault(x => x.ToLower() == cGlobal.PRODUCT_REG_KEY_NAME5.ToLower())))
                {
                    sLangcode = Convert.ToString(regKey1.GetValue(cGlobal.PRODUCT_REG_KEY_NAME5, string.Empty));
                    nLangID = Convert.ToInt32(regKey1.GetValue(cGlobal.PRODUCT_REG_KEY_NAME6, 0));
                    bSuccess = true;
                }
                // Deletion waits until both reads are done, so a value found in either key is read
                // before it is removed.
                if (bSuccess)
                {
                    cGlobal.oRegSettings.DeleteUserAppdataRegistryValue(cGlobal.PRODUCT_REG_KEY_NAME5, cGlobal.PRODUCT_REG_KEY2);
                    cGlobal.oRegSettings.DeleteUserAppdataRegistryValue(cGlobal.PRODUCT_REG_KEY_NAME6, cGlobal.PRODUCT_REG_KEY2);
                    cGlobal.oRegSettings.DeleteCommonAppdataRegistryValue(cGlobal.PRODUCT_REG_KEY_NAME5, cGlobal.PRODUCT_REG_KEY1);
                    cGlobal.oRegSettings.DeleteCommonAppdataRegistryValue(cGlobal.PRODUCT_REG_KEY_NAME6, cGlobal.PRODUCT_REG_KEY1);
                    LanguageID = nLangID;
                    LanguageCode = sLangcode;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("<<GET LANGUAGE FROM PB EXCEPTION>>", this, ex.Message));
            }
            return bSuccess;
        }
        /// <summary>
        /// When GetLanguageFromPB finds nothing, reads the code and ID from the machine key and
        /// then the user key and assigns them. When it succeeds, writes the values it just took
        /// back through SetLanguageInRegistry.
        /// </summary>
        public void GetLanguageFromRegistry()
        {
            var sLangcode = cGlobal.DB_SQL_DEFAULT;
            var nLangID = 0;
            try
            {
                if (!GetLanguageFromPB())
                {
                    try
                    {
                        var regKey = Registry.LocalMachine.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY1);
                        // Unlike the user-key branch, the machine key is read whenever it exists.
                        // Without the code value, the code becomes an empty string and the ID
                        // becomes 0, not the default.
                        if (regKey != null)
                        {
                            sLangcode = Convert.ToString(regKey.GetValue(cGlobal.PRODUCT_REG_KEY_NAME5, string.Empty));
                            nLangID = Convert.ToInt32(regKey.GetValue(cGlobal.PRODUCT_REG_KEY_NAME6, 0));
                        }
                    }
                    catch (Exception) { }
                    var regKey1 = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY2);
                    if (regKey1 != null)
                    {
                        if (!string.IsNullOrEmpty(regKey1.GetValueNames().FirstOrDefault(x => x.ToLower() == cGlobal.PRODUCT_REG_KEY_NAME5.ToLower())))
                        {
                            sLangcode = Convert.ToString(regKey1.GetValue(cGlobal.PRODUCT_REG_KEY_NAME5, string.Empty));
                            nLangID = Convert.ToInt32(regKey1.GetValue(cGlobal.PRODUCT_REG_KEY_NAME6, 0));
                        }
                    }
                    // These are assigned even when neither key had values. The result is the
                    // default code and ID 0, unless the machine key existed as described above.
                    LanguageID = nLangID;
                    LanguageCode = sLangcode;
                }
                else
                {
                    SetLanguageInRegistry();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("<<GET LANGUAGE FROM REG EXCEPTION>>", this, ex.Message));
            }
        }
        /// <summary>
        /// Writes LanguageCode as a string and LanguageID as a DWORD to the user key and to the
        /// machine key, creating either key when missing. It then refreshes a third user key, but
        /// only if that key already holds the code value. The two blocks have separate catches, so
        /// a failure writing the machine key still lets the third key be updated.
        /// </summary>
        public void SetLanguageInRegistry()
        {
            try
            {
                try
                {
                    // An empty code is replaced by the default before writing, and this also
                    // changes the property itself.
                    if (string.IsNullOrEmpty(LanguageCode))
                        LanguageCode = cGlobal.DB_SQL_DEFAULT;
                    var regKeyCurrentUser = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY2, true);
                    if (regKeyCurrentUser == null)
                        regKeyCurrentUser = Registry.CurrentUser.CreateSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY2);
                    if (regKeyCurrentUser != null)
                    {
                        regKeyCurrentUser.SetValue(cGlobal.PRODUCT_REG_KEY_NAME5, LanguageCode, RegistryValueKind.String);
                        regKeyCurrentUser.SetValue(cGlobal.PRODUCT_REG_KEY_NAME6, LanguageID, RegistryValueKind.DWord);
                    }
                    var regKeyLocalMachine = Registry.LocalMachine.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY1, true);
                    if (regKeyLocalMachine == null)
                        regKeyLocalMachine = Registry.LocalMachine.CreateSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY1);
                    if (regKeyLocalMachine != null)
                    {
                        regKeyLocalMachine.SetValue(cGlobal.PRODUCT_REG_KEY_NAME5, LanguageCode, RegistryValueKind.String);
                        regKeyLocalMachine.SetValue(cGlobal.PRODUCT_REG_KEY_NAME6, LanguageID, RegistryValueKind.DWord);
                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_LANGUAGE_SET_REG, this, ex.Message));
                }
                try
                {
                    var regKey = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY3, true);
                    if (regKey != null)
                    {
                        // First throws when no value name matches, so a third key without the code
                        // value ends in this block's catch and is left as it is.
                        if (!string.IsNullOrEmpty(regKey.GetValueNames().First(x => x.ToLower() == cGlobal.PRODUCT_REG_KEY_NAME5.ToLower())))
                        {
                            regKey.SetValue(cGlobal.PRODUCT_REG_KEY_NAME5, LanguageCode, RegistryValueKind.String);
                            regKey.SetValue(cGlobal.PRODUCT_REG_KEY_NAME6, LanguageID, RegistryValueKind.DWord);
                        }
                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_LANGUAGE_SET_REG, this, ex.Message));
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_GET_GENSETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Loads the first general-settings row into the properties; the ExitOnClose assignment
        /// also sets the global close flag. Nothing changes if the table is missing or empty.
        /// </summary>
        public void ShowGeneralSettings()
        {
            try
            {
                if (oDbconnection.doesTableExist(cGlobal.DB_TABLE_GENERAL_SETTINGS))
                {
                    var dsGeneralSettings = oDbconnection.SelectData(cGlobal.DB_SQL_GENERAL_SETTINGS);
                    if (dsGeneralSettings.Tables[0].Rows.Count > 0)
                    {
                        AutoScan = Convert.ToBoolean(dsGeneralSettings.Tables[0].Rows[0]["AutoScan"]);
                        AutoUpdate = Convert.ToBoolean(dsGeneralSettings.Tables[0].Rows[0]["AutoUpdate"]);
                        AutoLaunch = Convert.ToBoolean(dsGeneralSettings.Tables[0].Rows[0]["AutoLaunch"]);
                        ScanCompressedFile = Convert.ToBoolean(dsGeneralSettings.Tables[0].Rows[0]["ScanCompressedFile"]);
                        ExitOnClose = Convert.ToBoolean(dsGeneralSettings.Tables[0].Rows[0]["ExitOnClose"]);
                        LanguagePref = Convert.ToInt32(dsGeneralSettings.Tables[0].Rows[0]["Language"]);
                        AutoSendLogs = Convert.ToBoolean(dsGeneralSettings.Tables[0].Rows[0]["AutoSendLogs"]);
                        // ProductMessages is read on its own so that a missing column or bad value
                        // still lets the rest load, with product messages turned on.
                        try
                        {
                            ProductMessages = Convert.ToBoolean(dsGeneralSettings.Tables[0].Rows[0]["ProductMessages"]);
                        }
                        catch (Exception ex)
                        {
                            ProductMessages = true;
                            oUtils.WriteToFile(string.Format("<<GET GENERAL SETTINGS EXCEPTION>>", this, ex.Message));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_GET_GENSETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Saves the current property values.
        /// </summary>
        public bool SaveGeneralSettings()
        {
            return SaveGeneralSettings(AutoScan, AutoUpdate, AutoLaunch, ScanCompressedFile, ExitOnClose, LanguagePref, ProductMessages);
        }
        /// <summary>
        /// Updates the row with the highest rowid, or inserts a row when none exists, then writes
        /// the language values to the registry. AutoSendLogs comes from the property, not from a
        /// parameter. Returns true only when the table exists, but the registry write runs either
        /// way.
        /// </summary>
        public bool SaveGeneralSettings(bool oAutoScan, bool oAutoUpdate, bool oAutoLaunch, bool oScanCompressed, bool oExitOnClose, int olanguagePref, bool oProductMessages)
        {
            var bSuccess = false;
            try
            {
                if (oDbconnection.doesTableExist(cGlobal.DB_TABLE_GENERAL_SETTINGS))
                {
                    var nGeneralSetting = oDbconnection.getMax(cGlobal.DB_TABLE_GENERAL_SETTINGS, cGlobal.DB_TABLE_GENERAL_SETTINGS + ".rowid");
                    if (nGeneralSetting > 0)
                    {
                        // The update branch formats each flag as 0 or 1 into the statement, with
                        // the rowid last. The insert branch passes bool text instead.
                        oDbconnection.deleteData(string.Format(cGlobal.DB_SQL_GENERAL_SETT_INSERT, Convert.ToInt32(oAutoScan), Convert.ToInt32(oAutoUpdate), Convert.ToInt32(oAutoLaunch), Convert.ToInt32(oScanCompressed), Convert.ToInt32(oExitOnClose), olanguagePref, Convert.ToInt32(AutoSendLogs), Convert.ToInt32(oProductMessages), nGeneralSetting));
                    }
                    else
                    {
                        oDbconnection.insertData(cGlobal.DB_TABLE_GENERAL_SETTINGS, new string[] { "AutoScan", "AutoUpdate", "AutoLaunch", "ScanCompressedFile", "ExitOnClose", "Language", "AutoSendLogs", "ProductMessages" },
                            new byte[] { 2, 2, 2, 2, 2, 2, 2, 2 },
                            new string[] { oAutoScan.ToString(), oAutoUpdate.ToString(), oAutoLaunch.ToString(), oScanCompressed.ToString(), oExitOnClose.ToString(), olanguagePref.ToString(), AutoSendLogs.ToString(), oProductMessages.ToString() });
                    }
                    bSuccess = true;
                }
                SetLanguageInRegistry();
            }
            catch (Exception ex)
            {
                bSuccess = false;
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_SET_GENSETTINGS, this, ex.Message));
            }
            return bSuccess;
        }
        /// <summary>
        /// Writes only the AutoUpdate column. The integer parameter shadows the AutoUpdate
        /// property, and the property itself is not changed. Returns false when the table is
        /// missing.
        /// </summary>
        public bool SaveUpdateSettings(int AutoUpdate)
        {
            var bSuccess = false;
            try
            {
                if (oDbconnection.doesTableExist(cGlobal.DB_TABLE_GENERAL_SETTINGS))
                {
                    var nGeneralSetting = oDbconnection.getMax(cGlobal.DB_TABLE_GENERAL_SETTINGS, cGlobal.DB_TABLE_GENERAL_SETTINGS + ".rowid");
                    if (nGeneralSetting > 0)
                    {
                        oDbconnection.deleteData(string.Format(cGlobal.DB_SQL_UPDATE_SETT_INSERT, AutoUpdate, nGeneralSetting));
                    }
                    else
                    {
                        oDbconnection.insertData(cGlobal.DB_TABLE_GENERAL_SETTINGS, new string[] { "AutoUpdate" },
                            new byte[] { 2 }, new string[] { AutoUpdate.ToString() });
                    }
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                bSuccess = false;
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_SET_GENSETTINGS, this, ex.Message));
            }
            return bSuccess;
        }
        /// <summary>
        /// Works out whether another program is installed, and its licence state, from HKLM and the
        /// file system. If an exception occurs, InstalledState keeps whatever value it had reached
        /// by then.
        /// </summary>
        public void GetRCPDetails(out cEnums.PBInstalledState InstalledState, out int ErrorFound)
        {
            InstalledState = cEnums.PBInstalledState.NotInstalled;
            ErrorFound = 0;
            var nRegSuccess = 0;
            var nStatus = 0;
            var sInstallDir = string.Empty;
            try
            {
                var sExeFile = cGlobal.RCP_ALL_EXE_NAME;
                var sFullExeFile = string.Empty;
                // On 64-bit Windows, the fallback path uses the 32-bit Program Files folder. The
                // executable name is joined under a fixed subfolder.
                if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                    sFullExeFile = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILESX86) + @"\Prevx", sExeFile);
                else
                    sFullExeFile = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES) + @"\Prevx", sExeFile);
                var key_Prevx = cGlobal.RCP_ALL_REG_TARGET_KEY1;
                if (Registry.LocalMachine.OpenSubKey(key_Prevx) != null)
                {
                    // Takes the first subkey whose lowercased name starts with the cGlobal prefix.
                    // First throws when none match, which ends in the catch with NotInstalled.
                    var key_prodid = Registry.LocalMachine.OpenSubKey(key_Prevx).GetSubKeyNames().Where(name => name.ToLower().StartsWith(cGlobal.RCP_ALL_REG_TARGET_KEY2)).First();
                    if (!string.IsNullOrEmpty(key_prodid))
                    {
                        key_Prevx = Path.Combine(key_Prevx, key_prodid);
                        if (Registry.LocalMachine.OpenSubKey(key_Prevx) != null)
                        {
                            sInstallDir = Convert.ToString(Registry.LocalMachine.OpenSubKey(key_Prevx).GetValue(cGlobal.RCP_ALL_REG_TARGET_KEYVAL1, string.Empty));
                            // The program counts as installed if the executable exists in the
                            // registered install folder or, failing that, at the fallback path.
                            if (!string.IsNullOrEmpty(sInstallDir))
                                InstalledState = (File.Exists(Path.Combine(sInstallDir, sExeFile))) ? cEnums.PBInstalledState.Installed : (File.Exists(sFullExeFile)) ? cEnums.PBInstalledState.Installed : cEnums.PBInstalledState.NotInstalled;
                            else
                                InstalledState = (File.Exists(sFullExeFile)) ? cEnums.PBInstalledState.Installed : cEnums.PBInstalledState.NotInstalled;
                            nStatus = Convert.ToInt32(Registry.LocalMachine.OpenSubKey(key_Prevx).GetValue(cGlobal.RCP_ALL_REG_TARGET_KEYVAL3, -1));
                            nRegSuccess = Convert.ToInt32(Registry.LocalMachine.OpenSubKey(key_Prevx).GetValue(cGlobal.RCP_ALL_REG_TARGET_KEYVAL4, -1));
                            // Once both registry values exist (each defaults to -1 when absent),
                            // they override the file result. Status 1 with registration value 0
                            // gives Registered, status 1 with any other value gives Expired, and
                            // any other status gives UnRegistered. Example: status 1 and value 2
                            // give Expired even if no executable was found.
                            if (nStatus != -1 && nRegSuccess != -1)
                            {
                                if (nStatus == 1)
                                {
                                    InstalledState = (nRegSuccess == 0) ? cEnums.PBInstalledState.Registered : cEnums.PBInstalledState.Expired;
                                }
                                else
                                    InstalledState = cEnums.PBInstalledState.UnRegistered;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_SET_GENSETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Same approach for another program under one fixed key. The key's presence alone first
        /// gives Installed, the install-folder check may then change that to NotInstalled, and the
        /// version value decides the final state.
        /// </summary>
        public void GetADUDetails(out cEnums.PBInstalledState InstalledState, out int ErrorFound)
        {
            InstalledState = cEnums.PBInstalledState.NotInstalled;
            ErrorFound = 0;
            try
            {
                var sExeFile = cGlobal.ADU_ALL_EXE_NAME;
                var sFullExeFile = string.Empty;
                if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                    sFullExeFile = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILESX86) + @"\Prevx", sExeFile);
                else
                    sFullExeFile = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES) + @"\Prevx", sExeFile);
                var key = cGlobal.ADU_ALL_REG_TARGET_KEY;
                var nStatus = 0;
                var sInstallDir = string.Empty;
                var sVersion = string.Empty;
                if (Registry.LocalMachine.OpenSubKey(key) != null)
                {
                    InstalledState = cEnums.PBInstalledState.Installed;
                    if (Registry.LocalMachine.OpenSubKey(key) != null)
                    {
                        sInstallDir = Convert.ToString(Registry.LocalMachine.OpenSubKey(key).GetValue(cGlobal.ADU_ALL_REG_TARGET_KEYVAL1, string.Empty));
                        if (!string.IsNullOrEmpty(sInstallDir))
                            InstalledState = (File.Exists(Path.Combine(sInstallDir, sExeFile))) ? cEnums.PBInstalledState.Installed : (File.Exists(sFullExeFile)) ? cEnums.PBInstalledState.Installed : cEnums.PBInstalledState.NotInstalled;

                        sVersion = Convert.ToString(Registry.LocalMachine.OpenSubKey(key).GetValue(cGlobal.ADU_ALL_REG_TARGET_KEYVAL2, string.Empty));
                        nStatus = Convert.ToInt32(Registry.LocalMachine.OpenSubKey(key).GetValue(cGlobal.ADU_ALL_REG_TARGET_KEYVAL3, 0));
                        // A non-empty version gives Registered when the status value (default 0)
                        // is 0, and Expired otherwise; an empty version gives UnRegistered. This
                        // overrides the file check, so a missing executable can still report a
                        // licence state.
                        if (!string.IsNullOrEmpty(sVersion))
                        {
                            InstalledState = (nStatus == 0) ? cEnums.PBInstalledState.Registered : cEnums.PBInstalledState.Expired;
                        }
                        else
                            InstalledState = cEnums.PBInstalledState.UnRegistered;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_SET_GENSETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Returns true when the executable exists in the install folder named in the registry, or
        /// when the fallback file under Program Files exists. The fallback joins Program Files
        /// directly with cGlobal.ASP_REG_TARGET_KEYVAL_STR, so that constant must hold the relative
        /// path to the executable itself.
        /// </summary>
        internal bool CanLaunchExe()
        {
            var bSuccess = false;
            try
            {
                var sExeFile = cGlobal.ASP_EXE_NAME;
                var sFullExeFile = string.Empty;
                if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                    sFullExeFile = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILESX86), cGlobal.ASP_REG_TARGET_KEYVAL_STR);
                else
                    sFullExeFile = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), cGlobal.ASP_REG_TARGET_KEYVAL_STR);
                if (Registry.LocalMachine.OpenSubKey(cGlobal.ASP_REG_TARGET_KEY) != null)
                {
                    if (Registry.LocalMachine.OpenSubKey(cGlobal.ASP_REG_TARGET_KEY) != null)
                    {
                        // A missing install-folder value reads as an empty string. Path.Combine
                        // then gives the bare executable name, which File.Exists resolves against
                        // the current directory.
                        if (File.Exists(Path.Combine(Convert.ToString(Registry.LocalMachine.OpenSubKey(cGlobal.ASP_REG_TARGET_KEY).GetValue(cGlobal.ASP_REG_TARGET_KEYVAL_INSTALLDIR, string.Empty)), sExeFile)))
                            bSuccess = true;
                    }
                }
                if (!bSuccess)
                    bSuccess = (File.Exists(sFullExeFile)) ? true : false;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_GET_GENSETTINGS, this, ex.Message));
            }
            return bSuccess;
        }
        /// <summary>
        /// Adds a "Scan with" product-name verb under the HKEY_CLASSES_ROOT key. The verb's default
        /// value and its command subkey each hold a quoted executable path followed by a quoted %1,
        /// which Explorer replaces with the selected item's path.
        /// </summary>
        public void AddInWindowsContextMenu()
        {
            try
            {
                var ContextKey = Registry.ClassesRoot.OpenSubKey(sContextMenuKeyName, true);
                if (ContextKey != null)
                {
                    // This step runs only when the parent key can be opened for writing. It points
                    // at the product-named executable in the startup folder.
                    var bKey = ContextKey.CreateSubKey("Scan with " + cGlobal.GetProductNameFromDesc());
                    bKey.SetValue(string.Empty, "\"" + Path.Combine(Application.StartupPath, cGlobal.GetProductName() + ".exe") + "\" \"%1\"");
                    bKey.Close();
                    ContextKey.Close();
                }
                // CreateSubKey creates every missing key along the path, so the command entry is
                // written even when the parent key did not exist. It points at the running
                // executable.
                var key = Registry.ClassesRoot.CreateSubKey(sContextMenuKeyName + @"\Scan with " + cGlobal.GetProductNameFromDesc() + @"\command");
                if (key != null)
                {
                    key.SetValue(string.Empty, "\"" + Application.ExecutablePath + "\" \"%1\"");
                    key.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_WIND_CONT_SET, this, ex.Message));
            }
        }
        /// <summary>
        /// Deletes the verb key and everything under it. DeleteSubKeyTree throws when the verb key
        /// is absent, and that error is logged.
        /// </summary>
        public void RemoveFromWindowsContextMenu()
        {
            try
            {
                var ContextKey = Registry.ClassesRoot.OpenSubKey(sContextMenuKeyName, true);
                if (ContextKey != null)
                {
                    ContextKey.DeleteSubKeyTree("Scan with " + cGlobal.GetProductNameFromDesc());
                    ContextKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SHOW_WIND_CONT_DEL, this, ex.Message));
            }
        }
        /// <summary>
        /// Replaces any task with the startup name by a new one. The new task runs the executable
        /// with sParams at each logon for the built-in Users group, with no battery limits, and at
        /// highest privileges on Windows Vista and later. The return value comes from
        /// cTaskScheduler.CreateSchedule. The task is registered after that call whatever it
        /// returned, and any exception gives false.
        /// </summary>
        private bool CreateScheduleForStartup(string sParams)
        {
            var bSuccess = false;
            try
            {
                var oScheduler = new Microsoft.Win32.TaskScheduler.TaskService();
                // Task names are compared ignoring case, and DeleteTask runs only when a match
                // exists.
                if (oScheduler.RootFolder.Tasks.Count(task => task.Name.ToLower() == sAsaSPStartupScheduleName.ToLower()) > 0)
                    oScheduler.RootFolder.DeleteTask(sAsaSPStartupScheduleName);
                var oTask = oScheduler.NewTask();
                oTask.Settings.Priority = ProcessPriorityClass.Normal;
                oTask.Settings.DisallowStartIfOnBatteries = false;
                oTask.Settings.StopIfGoingOnBatteries = false;
                // The Group logon type with the Users group lets the task fire for any user in
                // that group rather than for one account.
                oTask.Principal.GroupId = GetUserGroups();
                oTask.Principal.LogonType = Microsoft.Win32.TaskScheduler.TaskLogonType.Group;
                if (Environment.OSVersion.Version.Major > 5)
                    oTask.Principal.RunLevel = Microsoft.Win32.TaskScheduler.TaskRunLevel.Highest;
                // CreateSchedule receives the empty trigger settings and the task by reference and
                // may change the task before it is registered below.
                var oTrigger = new cTaskScheduler.TriggerSettings();
                oTask.Triggers.Add(Microsoft.Win32.TaskScheduler.Trigger.CreateTrigger(Microsoft.Win32.TaskScheduler.TaskTriggerType.Logon));
                oTask.Actions.Add(new Microsoft.Win32.TaskScheduler.ExecAction(Application.ExecutablePath, sParams, null));
                bSuccess = oTaskScheduler.CreateSchedule(ref oTrigger, ref oTask, false);
                oScheduler.RootFolder.RegisterTaskDefinition(sAsaSPStartupScheduleName, oTask);
                oScheduler.Dispose();
            }
            catch (Exception ex)
            {
                bSuccess = false;
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SCHE_TASK_TEST, this, ex.ToString()));
            }
            return bSuccess;
        }
        /// <summary>
        /// Built the same way as CreateScheduleForStartup, under the cGlobal.MP_Depay_SCHEDULE_NAME
        /// task name, but with a single time trigger instead of a logon trigger.
        /// </summary>
        private bool FXCreateScheduleForDelayedStartup(string sParams, int nDelaySeconds)
        {
            var bSuccess = false;
            try
            {
                var oScheduler = new Microsoft.Win32.TaskScheduler.TaskService();
                if (oScheduler.RootFolder.Tasks.Count(task => task.Name.ToLower() == cGlobal.MP_Depay_SCHEDULE_NAME.ToLower()) > 0)
                    oScheduler.RootFolder.DeleteTask(cGlobal.MP_Depay_SCHEDULE_NAME);
                var oTask = oScheduler.NewTask();
                oTask.Settings.Priority = ProcessPriorityClass.Normal;
                oTask.Settings.DisallowStartIfOnBatteries = false;
                oTask.Settings.StopIfGoingOnBatteries = false;
                oTask.Principal.GroupId = GetUserGroups();
                oTask.Principal.LogonType = Microsoft.Win32.TaskScheduler.TaskLogonType.Group;
                if (Environment.OSVersion.Version.Major > 5)
                    oTask.Principal.RunLevel = Microsoft.Win32.TaskScheduler.TaskRunLevel.Highest;
                var oTrigger = new cTaskScheduler.TriggerSettings();
                oTask.Triggers.Add(Microsoft.Win32.TaskScheduler.Trigger.CreateTrigger(Microsoft.Win32.TaskScheduler.TaskTriggerType.Time));
                // The start time is local time at the call plus the delay. Example: a delay of 120
                // seconds at 10:00:00 starts the task at 10:02:00.
                oTask.Triggers[0].StartBoundary = System.DateTime.Now.AddSeconds(nDelaySeconds);
                oTask.Actions.Add(new Microsoft.Win32.TaskScheduler.ExecAction(Application.ExecutablePath, sParams, null));
                bSuccess = oTaskScheduler.CreateSchedule(ref oTrigger, ref oTask, false);
                oScheduler.RootFolder.RegisterTaskDefinition(cGlobal.MP_Depay_SCHEDULE_NAME, oTask);
                oScheduler.Dispose();
            }
            catch (Exception ex)
            {
                bSuccess = false;
                oUtils.WriteToFile(string.Format("<<XP RESTRICTED DELAY TASK EXCEPTION>>", this, ex.ToString()));
            }
            return bSuccess;
        }
        /// <summary>
        /// Resolves the well-known built-in Users SID to its localized account name, such as
        /// BUILTIN\Users on an English system. There is no exception handling here, so a failed
        /// translation throws to the caller.
        /// </summary>
        public string GetUserGroups()
        {
            return new NTAccount((new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null)).Translate(typeof(NTAccount)).Value).Value;
        }
        /// <summary>
        /// Reports whether the machine Run key holds the startup value. CreateSubKey opens the key
        /// or creates it, so the key exists after this call. If anything throws, the result stays
        /// true.
        /// </summary>
        public bool CheckIfStartupExists_XP()
        {
            var bResult = true;
            try
            {
                var regKey = Registry.LocalMachine.CreateSubKey(sAsaSPRunKeyName);
                if (regKey != null)
                {
                    bResult = (regKey.GetValue(sAsaSPStartupScheduleName) != null) ? true : false;
                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_INSTALL_STARTUP_CHECK, this, ex.Message));
            }
            oUtils.WriteToFile("CheckIfStartupExists_XP:" + bResult);
            return bResult;
        }
        /// <summary>
        /// Deletes the startup value from the machine Run key. DeleteValue throws when the value is
        /// absent, and that error is logged.
        /// </summary>
        public void RemoveFromStartup_XP()
        {
            try
            {
                var regKey = Registry.LocalMachine.CreateSubKey(sAsaSPRunKeyName);
                if (regKey != null)
                {
                    regKey.DeleteValue(sAsaSPStartupScheduleName);
                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_INSTALL_STARTUP_DEL, this, ex.Message));
            }
        }
        /// <summary>
        /// Prefers a logon task when the Task Scheduler service is available on Windows Vista or
        /// later. Otherwise, or when creating the task fails, it writes a machine Run value.
        /// </summary>
        public void AddInStartupList()
        {
            try
            {
                var bScheduleSuccess = false;
                var sParam = cGlobal.PRODUCT_ASOSP_SILENT_SCAN;
                if (oTaskScheduler.IsSchedulerService() && Environment.OSVersion.Version.Major > 5)
                    bScheduleSuccess = CreateScheduleForStartup(sParam);
                if (!bScheduleSuccess)
                {
                    var regKey = Registry.LocalMachine.CreateSubKey(sAsaSPRunKeyName);
                    if (regKey != null)
                    {
                        // The executable path is quoted so that spaces in it survive, and the
                        // argument follows after a space.
                        regKey.SetValue(sAsaSPStartupScheduleName, "\"" + Application.ExecutablePath + "\" " + sParam);
                        regKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_INSTALL_STARTUP_SETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Clears existing startup entries, then registers the quarantine argument. It uses the
        /// clean argument instead when the current language abbreviation equals
        /// cGlobal.DB_SQL_DEFAULT and the product is unregistered. The language is read from
        /// cGlobal.oScanSettings, not from this instance, so that global must be set and must have
        /// CurrentLangSettings.
        /// </summary>
        public void AddInStartupListForClean()
        {
            try
            {
                // Because removal comes first, a failure later in this method leaves no startup
                // entry at all.
                RemoveFromStartupList();
                var bScheduleSuccess = false;
                var sParam = cGlobal.PRODUCT_ASOSP_SILENT_QUARANTIEN;
                if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == cGlobal.DB_SQL_DEFAULT && !cGlobal.cRegDetails.IsRegistered)
                    sParam = cGlobal.PRODUCT_ASOSP_SILENT_CLEAN;
                if (oTaskScheduler.IsSchedulerService() && Environment.OSVersion.Version.Major > 5)
                    bScheduleSuccess = CreateScheduleForStartup(sParam);
                if (!bScheduleSuccess)
                {
                    var regKey = Registry.LocalMachine.CreateSubKey(sAsaSPRunKeyName);
                    if (regKey != null)
                    {
                        regKey.SetValue(sAsaSPStartupScheduleName, "\"" + Application.ExecutablePath + "\" " + sParam);
                        regKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_INSTALL_STARTUP_SETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Schedules a one-time run with no arguments after DelaySecs. The Run key fallback ignores
        /// the delay and starts the program at the next logon.
        /// </summary>
        public void AddInDelayedStartupList(int DelaySecs)
        {
            try
            {
                var bScheduleSuccess = false;
                var sParam = string.Empty;
                if (oTaskScheduler.IsSchedulerService() && Environment.OSVersion.Version.Major > 5)
                    bScheduleSuccess = FXCreateScheduleForDelayedStartup(sParam, DelaySecs);
                if (!bScheduleSuccess)
                {
                    var regKey = Registry.LocalMachine.CreateSubKey(sAsaSPRunKeyName);
                    if (regKey != null)
                    {
                        regKey.SetValue(sAsaSPStartupScheduleName, "\"" + Application.ExecutablePath + "\" " + sParam);
                        regKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_INSTALL_STARTUP_SETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Removes the startup task and the Run values under both HKLM and HKCU. When
        /// cGlobal.SYNC_ASOSP_WITH_ASP is set, the second startup name is removed from all three
        /// places too. Tasks and values are deleted only after a presence check, because
        /// DeleteValue throws on a missing name and an exception would skip the remaining steps.
        /// </summary>
        public void RemoveFromStartupList()
        {
            try
            {
                if (oTaskScheduler.IsSchedulerService())
                {
                    var oScheduler = new Microsoft.Win32.TaskScheduler.TaskService();
                    if (oScheduler.RootFolder.Tasks.Count(task => task.Name.ToLower() == sAsaSPStartupScheduleName.ToLower()) > 0)
                        oScheduler.RootFolder.DeleteTask(sAsaSPStartupScheduleName);
                    if (cGlobal.SYNC_ASOSP_WITH_ASP)
                    {
                        if (oScheduler.RootFolder.Tasks.Count(task => task.Name.ToLower() == cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME.ToLower()) > 0)
                            oScheduler.RootFolder.DeleteTask(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME);
                    }
                }
                var regKey = Registry.LocalMachine.OpenSubKey(sAsaSPRunKeyName, true);
                if (regKey != null)
                {
                    var sValueNames = regKey.GetValueNames();
                    var lstValueName = new List<string>(sValueNames.Length);
                    lstValueName.AddRange(sValueNames);
                    // List.Contains compares case-sensitively, so only a value name with exactly
                    // this casing is removed.
                    if (lstValueName.Contains(sAsaSPStartupScheduleName))
                        regKey.DeleteValue(sAsaSPStartupScheduleName);
                    if (cGlobal.SYNC_ASOSP_WITH_ASP && lstValueName.Contains(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME))
                        regKey.DeleteValue(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME);
                    regKey.Close();
                }
                var regKeyCurrentUser = Registry.CurrentUser.OpenSubKey(sAsaSPRunKeyName, true);
                if (regKeyCurrentUser != null)
                {
                    var sValueNames = regKeyCurrentUser.GetValueNames();
                    var lstValueName = new List<string>(sValueNames.Length);
                    lstValueName.AddRange(sValueNames);
                    if (lstValueName.Contains(sAsaSPStartupScheduleName))
                        regKeyCurrentUser.DeleteValue(sAsaSPStartupScheduleName);
                    if (cGlobal.SYNC_ASOSP_WITH_ASP && lstValueName.Contains(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME))
                        regKeyCurrentUser.DeleteValue(cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME);
                    regKeyCurrentUser.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_INSTALL_STARTUP_DEL, this, ex.Message));
            }
        }
        public void SetLanguage(string sLangaugeName)
        {
            try
            {
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_LANGUAGE_SET, this, ex.Message));
            }
        }
        /// <summary>
        /// Resets the fields to automatic detection with no custom proxy. Then, if the first row
        /// has settingID 1, it copies that row's values over them. A missing table, an empty table
        /// or another settingID leaves the reset values. An exception partway keeps whatever was
        /// copied so far.
        /// </summary>
        public void GetInternetSettings()
        {
            try
            {
                oUseIEDefaultSettings = true;
                oUseIECustomSettings = false;
                oIPAddress = oUserName = oPassoword = string.Empty;
                oIEPort = 0;
                var oResultSet = oDbconnection.SelectData(cGlobal.DB_SQL_INTERNETSETTINGS_SELECT);
                if ((oResultSet.Tables.Count > 0) && (oResultSet.Tables[0].Rows.Count > 0))
                {
                    if (Convert.ToInt32(oResultSet.Tables[0].Rows[0]["settingID"]) == 1)
                    {
                        oUseIECustomSettings = Convert.ToBoolean(oResultSet.Tables[0].Rows[0]["UseProxy"]);
                        oIPAddress = Convert.ToString(oResultSet.Tables[0].Rows[0]["IPAddress"]);
                        // An empty Port column becomes 0 instead of making Convert.ToInt32 throw.
                        oIEPort = Convert.ToInt32((Convert.ToString(oResultSet.Tables[0].Rows[0]["Port"]) == string.Empty) ? 0 : oResultSet.Tables[0].Rows[0]["Port"]);
                        oUseIEDefaultSettings = Convert.ToBoolean(oResultSet.Tables[0].Rows[0]["AutoDetectSettings"]);

                        oUseAuthenticationSetting = Convert.ToBoolean(oResultSet.Tables[0].Rows[0]["UseAuthentication"]);
                        oUserName = Convert.ToString(oResultSet.Tables[0].Rows[0]["UserName"]);
                        oPassoword = Convert.ToString(oResultSet.Tables[0].Rows[0]["Password"]);
                    }
                    else
                    {
                        oUseIEDefaultSettings = true;
                        oUseIECustomSettings = false;
                        oIPAddress = oUserName = oPassoword = string.Empty;
                        oIEPort = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_INTERNETSETTINGS_GET, this, ex.Message));
            }
        }
        /// <summary>
        /// Updates the row with the highest ROWID, formatting flags as 0 or 1 and quoting escaped
        /// strings, or inserts the first row with bool text. The parameters shadow the properties
        /// of the same names, and the fields are not changed here. GetInternetSettings or
        /// LoadProxySettings must run to pick up the new values.
        /// </summary>
        public bool SetInternetSettings(bool UseProxy, bool AutoDetectIESettings, string IPAddress, int Port, bool UseAuthentication, string userName, string sPassword)
        {
            var bSuccess = false;
            try
            {
                var nSetting = oDbconnection.getMax(cGlobal.DB_TABLE_INTERNETSETTINGS, cGlobal.DB_TABLE_INTERNETSETTINGS + ".ROWID");
                if (nSetting > 0)
                {
                    oDbconnection.deleteData(string.Format(cGlobal.DB_SQL_INTERNETSETTINGS_UPDATE, Convert.ToInt32(UseProxy), Convert.ToInt32(AutoDetectIESettings), EscapeSqlValue(IPAddress), Port, Convert.ToInt32(UseAuthentication), EscapeSqlValue(userName), EscapeSqlValue(sPassword), nSetting));
                }
                else
                {
                    oDbconnection.insertData(cGlobal.DB_TABLE_INTERNETSETTINGS, new string[] { "UseProxy", "AutoDetectSettings", "IPAddress", "Port", "UseAuthentication", "UserName", "Password" },
                        new byte[] { 2, 2, 1, 1, 2, 1, 1 }, new string[] { UseProxy.ToString(), AutoDetectIESettings.ToString(), IPAddress, Port.ToString(), UseAuthentication.ToString(), userName, sPassword });
                }
                bSuccess = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_INTERNETSETTINGS_SAVE, this, ex.Message));
            }
            return bSuccess;
        }
        /// <summary>
        /// Rereads the database first. It returns an explicit proxy with the stored address and
        /// port only when UseProxy is true and AutoDetectIESettings is false, adding credentials
        /// when authentication is on. Every other combination returns WebProxy.GetDefaultProxy, and
        /// an exception returns null.
        /// </summary>
        public WebProxy LoadProxySettings()
        {
            WebProxy oProxySettings = null;
            try
            {
                GetInternetSettings();
                if (oUseIECustomSettings == true)
                {
                    if (oUseIEDefaultSettings != true)
                    {
                        oProxySettings = new WebProxy(oIPAddress, oIEPort);
                        if (oUseAuthenticationSetting == true)
                        {
                            var oCredentialCache = new NetworkCredential(oUserName, oPassoword);
                            oProxySettings.Credentials = oCredentialCache;
                        }
                    }
                    else
                    {
                        oProxySettings = WebProxy.GetDefaultProxy();
                    }
                }
                else
                    oProxySettings = WebProxy.GetDefaultProxy();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_LOAD_PROXYSETTINGS, this, ex.Message));
            }
            return oProxySettings;
        }
        /// <summary>
        /// When the product is unregistered or expired, turns both shields off without reading the
        /// database. Otherwise each row's RTPType sets the matching flag from Status, and any other
        /// type turns both off. Rows are applied in order, so a later row of another type clears
        /// earlier results. With no rows, the previous values stay.
        /// </summary>
        public void GetShieldSettings()
        {
            try
            {
                if (cGlobal.cRegDetails.IsRegistered == false || cGlobal.cRegDetails.IsExpired)
                {
                    HostShieldEnabled = IEHomeScanEnabled = false;
                    return;
                }
                if (oDbconnection.doesTableExist(cGlobal.DB_TABLE_SHIELD_SETTINGS))
                {
                    var oResultSet = oDbconnection.SelectData(cGlobal.DB_SQL_SHIELD_SETTINGS_SELECT);
                    for (var i = 0; i < oResultSet.Tables[0].Rows.Count; i++)
                    {
                        switch ((cEnums.eShieldType)Enum.Parse(typeof(cEnums.eShieldType), oResultSet.Tables[0].Rows[i]["RTPType"].ToString()))
                        {
                            case cEnums.eShieldType.HostFileMonitor:
                                HostShieldEnabled = Convert.ToBoolean(oResultSet.Tables[0].Rows[i]["Status"]);
                                break;
                            case cEnums.eShieldType.IEHomePageMonitor:
                                IEHomeScanEnabled = Convert.ToBoolean(oResultSet.Tables[0].Rows[i]["Status"]);
                                break;
                            default:
                                HostShieldEnabled = IEHomeScanEnabled = false;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_GET_SHIELDSETTINGS, this, ex.Message));
            }
        }
        /// <summary>
        /// Updates the status on the highest-rowid row for this shield type, or inserts a row, then
        /// reloads the flags through GetShieldSettings. Because of that reload, an unregistered or
        /// expired product still shows both flags as false even when the saved status is on.
        /// </summary>
        public bool SetShieldSettings(cEnums.eShieldType oShieldType, bool EnabledState)
        {
            var bSuccess = false;
            try
            {
                if (oDbconnection.doesTableExist(cGlobal.DB_TABLE_SHIELD_SETTINGS))
                {
                    var nCount = oDbconnection.getMax(cGlobal.DB_TABLE_SHIELD_SETTINGS, cGlobal.DB_TABLE_SHIELD_SETTINGS + ".ROWID", "WHERE RTPType = " + (int)oShieldType);
                    if (nCount > 0)
                    {
                        oDbconnection.deleteData(string.Format(cGlobal.DB_SQL_SHIELD_SETTINGS_UPDATE, Convert.ToInt32(EnabledState), nCount));
                    }
                    else
                    {
                        oDbconnection.insertData(cGlobal.DB_TABLE_SHIELD_SETTINGS, new string[] { "RTPType", "ShieldType", "Status" },
                            new byte[] { 2, 1, 2 }, new string[] { ((int)oShieldType).ToString(), oShieldType.ToString(), EnabledState.ToString() });
                    }
                    GetShieldSettings();
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_SET_SHIELDSETTINGS, this, ex.Message));
            }
            return bSuccess;
        }
        /// <summary>
        /// Selects shield events by Path and ShieldType using named parameters. The two path values
        /// are resource strings loaded by key, so they match rows whose Path holds that text in the
        /// current language. On error an empty DataSet is returned.
        /// </summary>
        public DataSet GetShieldEvents(cEnums.eShieldType oShieldType)
        {
            var oResultSet = new DataSet();
            try
            {
                var sPath = cResourceManager.LoadString("oMessageHost");
                var sTargetType = cResourceManager.LoadString("oMessageIESettingsHomePage");
                oResultSet = oDbconnection.SelectData(cGlobal.DB_SQL_SHIELDEVENTS_SELECT, "WHERE Path = @Path OR Path = @TargetType AND ShieldType = @ShieldType",
                    new string[] { "Path", "TargetType", "ShieldType" }, new byte[] { 1, 1, 2 }, new string[] { sPath, sTargetType, ((int)oShieldType).ToString() });
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_GET_SHIELDEVENTS, this, ex.Message));
            }
            return oResultSet;
        }
        /// <summary>
        /// Appends every ShieldEvents row to the in-memory list with its id and lowercased path.
        /// The list is not cleared first, so a second call adds the rows again; the constructor
        /// calls this once.
        /// </summary>
        public void LoadShieldEventList()
        {
            try
            {
                var oResultSet = oDbconnection.SelectData(cGlobal.DB_SQL_SHIELDEVENTS_SELECT);
                for (var i = 0; i < oResultSet.Tables[0].Rows.Count; i++)
                {
                    // ShieldType is stored as integer text, which Enum.Parse maps back. Text that
                    // is neither a number nor a member name throws and stops loading the remaining
                    // rows.
                    var oShieldType = (cEnums.eShieldType)Enum.Parse(typeof(cEnums.eShieldType), oResultSet.Tables[0].Rows[i]["ShieldType"].ToString());
                    oShieldEventList.Add(new cShieldEventItem()
                    {
                        EventID = Convert.ToInt32(oResultSet.Tables[0].Rows[i]["id"]),
                        Path = Convert.ToString(oResultSet.Tables[0].Rows[i]["Path"]).ToLower(),
                        Allowed = Convert.ToInt32(oResultSet.Tables[0].Rows[i]["Allowed"]),
                        ShieldType = oShieldType
                    });
                }
                // The DataSet is cleared and disposed once its rows have been copied into the
                // list.
                oResultSet.Clear();
                oResultSet.Dispose();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_LOAD_SHIELDEVENTLIST, this, ex.Message));
            }
        }
        /// <summary>
        /// Lowercases the path, inserts a row on every call, and adds a list entry only when none
        /// exists for that path and type. The new entry's EventID is left at its default, so
        /// DeleteShieldEvent_By_ID cannot find it by its database id.
        /// </summary>
        public bool AddShieldEvent(cEnums.eShieldType oShieldType, int IsAllowed, string sPath)
        {
            var sEventPath = sPath;
            var oShieldTypeID = oShieldType;
            var bSuccess = false;
            sEventPath = sEventPath.ToLower();
            try
            {
                oDbconnection.insertData(cGlobal.DB_TABLE_SHIELD_EVENTS, new string[] { "ShieldType", "Allowed", "Path" },
                    new byte[] { 2, 2, 1 }, new string[] { ((int)oShieldTypeID).ToString(), IsAllowed.ToString(), sEventPath });
                if (ShieldEventList.Count(x => x.Path == sEventPath && x.ShieldType == oShieldTypeID) == 0)
                {
                    ShieldEventList.Add(new cShieldEventItem()
                    { Path = sEventPath, Allowed = IsAllowed, ShieldType = oShieldTypeID });
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_ADD_SHIELDEVENT, this, ex.Message));
            }
            return bSuccess;
        }
        /// <summary>
        /// Deletes the database rows and list entries for the path and type. List matching is exact
        /// and list paths are lowercase, so the path must already be lowercase for the list entry
        /// to be removed.
        /// </summary>
        public bool DeleteShieldEvent(cEnums.eShieldType oShieldType, string sPath)
        {
            var sEventPath = sPath;
            var oShieldTypeID = oShieldType;
            var bSuccess = false;
            try
            {
                oDbconnection.deleteData(string.Format(cGlobal.DB_SQL_SHILDEVENT_DELETE, EscapeSqlValue(sEventPath), (int)oShieldTypeID));
                ShieldEventList = ShieldEventList.Where(x => !(x.Path == sEventPath && x.ShieldType == oShieldTypeID)).ToList();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_DELETE_SHIELDEVENT, this, ex.Message));
            }
            return bSuccess;
        }
        /// <summary>
        /// Deletes by id and shield type, both in the database and in the list. Only list entries
        /// loaded by LoadShieldEventList carry their database id.
        /// </summary>
        public bool DeleteShieldEvent_By_ID(cEnums.eShieldType oShieldType, int nId)
        {
            var oEventID = nId;
            var oShieldTypeID = oShieldType;
            var bSuccess = false;
            try
            {
                oDbconnection.deleteData(string.Format("delete from ShieldEvents WHERE id={0} and ShieldType={1}", oEventID, (int)oShieldTypeID));
                ShieldEventList = ShieldEventList.Where(x => !(x.EventID == oEventID && x.ShieldType == oShieldTypeID)).ToList();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format(cGlobal.EXE_MSGS.EXC_MSG_DELETE_SHIELDEVENT, this, ex.Message));
            }
            return bSuccess;
        }
    }
}
