/*
 * Prepares and drives a full scan run for the engine: it loads ignore lists and checks disk space,
 * then runs each enabled scan category in a fixed order and cleans up temporary folders afterward.
 * InitializeScan is the entry point; it calls the per-category initializers for cookies, the FIX
 * reverse path list, memory, registry, file system and Windows settings, each gated by its own
 * flag and by m_bScanCancelled. Most signature collections come through one pattern: deserialize a
 * cached copy, otherwise build it from the database and serialize it for the next run. Progress
 * reaches listeners through ExposeDelegateProperties, which fills one shared progress object and
 * raises the progress event. Pausing is honoured by polling PauseScan, and exceptions are mostly
 * logged through m_Utils.WriteToFile rather than propagated.
 */
#region cScanEngine Class
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;

using libyaraNET;
using ScanEngine.Updator;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;
using ScanEngine.Data;

namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        #region Public Functions

        /// <summary>
        /// Assign <see cref="MainForm.cProgressArgs"/> var and set properties 
        /// </summary>
        /// <param name="CustomMessage">CustomMessage</param>
        /// <param name="PrintOnNewLine">PrintOnNewLine</param>
        /// <param name="sFileName">sFileName</param>
        /// <param name="sScanArea">sScanArea</param>
        /// <param name="MaxCount">MaxCount</param>
        public void ExposeDelegateProperties(string CustomMessage, bool PrintOnNewLine, string sFileName, cEnums.eScanArea sScanArea, int MaxCount)
        {
            // The progress object is created once and then reused, so every subscriber receives
            // the same instance and its fields are overwritten by the next call.
            if (m_ScanProgressArgs == null)
            {
                m_ScanProgressArgs = new cProgressArgs();
            }

            // All five fields are assigned on every call, so nothing from an earlier report
            // carries over; every call in this file passes a MaxCount of 0.
            m_ScanProgressArgs.CustomMessage = CustomMessage;
            m_ScanProgressArgs.PrintOnNewLine = PrintOnNewLine;
            m_ScanProgressArgs.ScanItem = sFileName;
            m_ScanProgressArgs.MaxCount = MaxCount;
            m_ScanProgressArgs.ScanArea = sScanArea;

            // The event is raised only when a handler is attached; with none, the values are still
            // stored.
            if (m_ShowScanProgressEvent != null)
                m_ShowScanProgressEvent(m_ScanProgressArgs);
        }

        /// <summary>
        /// ExposeDelegateProperties
        /// </summary>
        /// <param name="CustomMessage">CustomMessage</param>
        /// <param name="PrintOnNewLine">PrintOnNewLine</param>
        /// <param name="sFileName">sFileName</param>
        /// <param name="MaxCount">MaxCount</param>
        public void ExposeDelegateProperties(string CustomMessage, bool PrintOnNewLine, string sFileName, int MaxCount)
        {
            // Reports with eScanArea.None, so callers that have no area still go through the
            // single implementation above.
            ExposeDelegateProperties(CustomMessage, PrintOnNewLine, sFileName, cEnums.eScanArea.None, MaxCount);
        }

        /// <summary>
        /// Load Prerequisites
        /// </summary>
        /// <returns>true/false according to task status</returns>
        public bool LoadPrerequisites()
        {
            // Any exception while reading ignore lists or checking disk space is logged and the
            // method still returns true, so only the low-disk branch reports failure.
            try
            {
                // A memory-only scan skips the ignore lists and disk check and loads its own
                // prerequisites instead.
                if (m_ScanType == cEnums.eScanType.MemoryScan)
                {
                    LoadMemoryOnlyScanPrerequisites();
                }
                else
                {
                    //Check Ignore List
                    m_IgnoredSpywareNames = GetFromIgnoreList(cEnums.eIgnoreListType.Spyware);
                    m_IgnoredFiles = GetFromIgnoreList(cEnums.eIgnoreListType.Files);
                    m_IgnoredDirectories = GetFromIgnoreList(cEnums.eIgnoreListType.Folder);

                    // Sorting matters because InitializeFileSystemScan looks up
                    // m_IgnoredDirectories with BinarySearch, which only gives correct answers on
                    // a sorted list.
                    m_IgnoredSpywareNames.Sort();
                    m_IgnoredFiles.Sort();
                    m_IgnoredDirectories.Sort();

                    // When the minimum free disk space is not available, two messages are reported
                    // and false is returned so the caller can stop before scanning.
                    if (cWin32APIs.IsMinDiskAvalaible() == false)
                    {
                        ExposeDelegateProperties(string.Format(cResourceManager.LoadString("LoadPrerequisites_High_Disk_Read"), cGlobal.LOAD_CONFIGURATION.ToString().Replace("\\", "")), true, string.Empty, 0);
                        ExposeDelegateProperties(cResourceManager.LoadString("Loading_Virus_Database"), true, string.Empty, 0);
                        return false;
                    }
                    else
                    {
                        // With enough disk space the same configuration message is shown and the
                        // method falls through to return true.
                        ExposeDelegateProperties(unchecked(string.Format(cResourceManager.LoadString("LoadPrerequisites_High_Disk_Read"), cGlobal.LOAD_CONFIGURATION.ToString().Replace("\\", ""))), true, string.Empty, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Initialize Scan Process
        /// </summary>
        /// <returns>true/false according to task status</returns>
        public bool InitializeScan()
        {
            // Any exception escaping a category is logged and true is still returned, so false
            // comes only from a failed cookie or file system database load; in that case the
            // finished event is never raised and m_CurrentAction stays Scan_In_Progress.
            try
            {
                if (m_ShowScanInitializedEvent != null)
                    m_ShowScanInitializedEvent(true);

                this.m_CurrentAction = cEnums.eCurrentAction.Scan_In_Progress;

                cUpdator oCUpdator = new cUpdator();
                // The updator is asked to create its index before any database is read.
                oCUpdator.CreateIndexIfNotExists();
                // Counts the categories run in this pass; the FIX reverse scan is not counted, so
                // with every flag set the count ends at 5 (cookies, memory, registry, files,
                // Windows settings).
                TotalCategoriesScanned = 0;

                #region SpywareDetails

                // Fills m_SpywareInfo, which is cleared and set to null at the end of this method.
                InitializeSpywareDetails();

                #endregion SpywareDetails

                LoadYaraScanPathsFromIni();

                #region Main Functions

                // The quick-scan folder list is filled only when the utility object exists.
                if (m_Utils != null)
                    m_Utils.FillDefaultQuickScanDirectoryList(ref m_QuickScanFolders);

                // Categories run in a fixed order and each checks m_bScanCancelled, so a cancel
                // during one category skips all later ones.
                if (m_bScanCookies && !m_bScanCancelled)
                {
                    TotalCategoriesScanned++;
                    if (!InitializeCookieScan())
                        return false;
                }

                // The FIX reverse result is not used here, so its failure does not abort the scan.
                if (m_bScanFileFix && !m_bScanCancelled)
                {
                    InitializeFileFIXReverseScan();
                }

                if (m_bScanMemory && !m_bScanCancelled)
                {
                    TotalCategoriesScanned++;
                    // The memory scan needs the file path, folder, MD5 and signature collections
                    // loaded first; if any cannot be built, the whole scan stops with false.
                    if (!InitializeFileSystemDB())
                        return false;

                    InitializeMemoryScan();

                    // The memory branch follows its scan with DisposeFileArrays, which is why the
                    // file scan below loads the same database again.
                    DisposeFileArrays();
                }

                if (m_bScanRegistry && !m_bScanCancelled)
                {
                    TotalCategoriesScanned++;

                    InitializeRegistryScan();  
                }

                // This inner try keeps a file-system failure from skipping the Windows settings
                // scan and the cleanup that follow.
                try
                {
                    if (m_bScanFiles && !m_bScanCancelled)
                    {
                        TotalCategoriesScanned++;
                        if (!InitializeFileSystemDB())
                            return false;

                        // The YARA-based scan is chosen only on Windows 7 SP1 or later with the
                        // YARA library loaded; otherwise the older scan path runs.
                        if (cGlobal.bIsWindows7SP1OrAbove && cGlobal.bIsYARADLLLoaded)
                        {
                            InitializeFileSystemScan();
                        }
                        else
                        {
                            InitializeFileSystemScan_Win7SP1Lower();
                        }
                    }
                }
                catch (Exception exc)
                {
                    m_Utils.WriteToFile(exc.StackTrace + " 98 - " + exc.Message);
                }

                #endregion Main Functions

                if (m_bScanWinSettings && !m_bScanCancelled)
                {
                    TotalCategoriesScanned++;
                    InitializeWindowsSettingsScan();
                }

                //Dispose
                DisposeFileArrays();

                // Releases the spyware details loaded at the start; the field is set to null, so
                // InitializeSpywareDetails builds a new list next time.
                if (m_SpywareInfo != null)
                    m_SpywareInfo.Clear();

                m_SpywareInfo = null;

                //Delete .net embedded resource
                String sPathInAppData = Path.Combine(CUtils.GetApplicationExecutablePath(), "DotNetEmbeddedResources");
                // Recursively deletes the DotNetEmbeddedResources folder next to the executable.
                if (Directory.Exists(sPathInAppData))
                    Directory.Delete(sPathInAppData, true);

                //Delete ExtractionPath
                String sValue = m_Utils.getTempExtractionPath();
                // Recursively deletes the temporary extraction folder that InitializeFileSystemDB
                // creates for the scan library.
                if (Directory.Exists(sValue))
                    Directory.Delete(sValue, true);

                // Raised only after cleanup, so listeners see the finished state once the
                // temporary folders are gone.
                if (m_ShowScanFinishedEvent != null)
                    m_ShowScanFinishedEvent(true);

                this.m_CurrentAction = cEnums.eCurrentAction.Scan_Finished;
            }
            catch (Exception exc)
            {
                m_Utils.WriteToFile(exc.StackTrace + " 98 - " + exc.Message);
            }

            return true;
        }
        #endregion Public Functions

        private bool InitializeWindowsSettingsScan()
        {
            try
            {
                // Collects garbage before the scan; the early returns for cancel or an ignored
                // name still report true.
                GC.Collect();

                if (m_bScanCancelled)
                    return true;

                // The whole Windows settings category is skipped when its lowercased malware name
                // appears in the spyware ignore list.
                if (m_IgnoredSpywareNames.Contains(cRegistrySections.MalwareName_For_WindowsSettings.ToLower()))
                    return true;

                // Registry details are filled first, then the database manager scans the registry.
                cRegistrySections.FillRegistryDetails();
                m_SpyDatabaseManager.ScanRegistry();
            }
            catch (Exception exc)
            {
                m_Utils.WriteToFile(" 6 - " + exc.Message);
            }

            return true;
        }

        private bool InitializeFileFIXReverseScan()
        {
            try
            {
                GC.Collect();

                if (m_bScanCancelled)
                    return true;

                // Cache-or-build: a serialized copy is used when it deserializes (m_bDatabaseNew
                // is passed along); otherwise the collection is built from the database and
                // serialized for later runs, and a failed build returns false without scanning.
                if (!m_Serializer.DeserializeData(ref m_FixFilePathKeys, cEnums.eDbType.FilePathFIX, m_bDatabaseNew))
                {
                    if (m_BuildDatabase.LoadData(ref m_FixFilePathKeys, cEnums.eDbType.FilePathFIX))
                    {
                        m_Serializer.SerializeData(ref m_FixFilePathKeys, cEnums.eDbType.FilePathFIX);
                    }
                    else
                    {
                        return false;
                    }
                }

                ScanFileFIXReverse();
            }
            catch (Exception exc)
            {
                m_Utils.WriteToFile(" 6 - " + exc.Message);
            }

            return true;
        }

        /// <summary>
        /// Scan every path of the FIX reverse collection
        /// </summary>
        public void ScanFileFIXReverse()
        {
            try
            {
                // Every candidate path, including the extra passes below, goes through
                // AddFixFilePathFound via this delegate.
                Action<string, cMalwareInfo<string>> actScanPath = new Action<string, cMalwareInfo<string>>(AddFixFilePathFound);
                IEnumerator<cMalwareInfo<string>> oEnumerator = m_FixFilePathKeys.GetEnumerator();

                // Errors are trapped at three levels: a bad path skips only that path, a bad
                // record skips only that record, and anything else ends the walk.
                while (oEnumerator.MoveNext())
                {
                    try
                    {
                        // Pausing blocks here in 200 ms sleeps; cancel is checked right after the
                        // pause ends so a cancelled scan stops promptly.
                        while (PauseScan)
                            Thread.Sleep(200);

                        if (m_bScanCancelled)
                            return;

                        cMalwareInfo<string> oMalwareInfo = oEnumerator.Current;

                        // Each record's NSpyware entries are mapped through GetFileFIXReversePath
                        // and copied to a list before scanning.
                        foreach (string sPath in oEnumerator.Current.NSpyware.Select(GetFileFIXReversePath).ToList())
                        {
                            try
                            {
                                // ExpandEnvironmentVariables leaves unknown names such as
                                // %CommonDesktop% in place, so this first pass may scan a literal
                                // path; the extra passes below cover those cases.
                                string sExpandedPath = Environment.ExpandEnvironmentVariables(sPath);

                                while (PauseScan)
                                    Thread.Sleep(200);

                                if (m_bScanCancelled)
                                    return;

                                // The counter counts scanned paths; for example, at 250 the path
                                // is reported and at 5000 a collection is forced. Extra passes
                                // below also increment it, so a multiple of 125 can be stepped
                                // over without a report.
                                m_iProgressValue_FileScan++;
                                if (m_iProgressValue_FileScan % 125 == 0)
                                    ExposeDelegateProperties(sExpandedPath, false, sExpandedPath, cEnums.eScanArea.Memory, 0);

                                if (m_iProgressValue_FileScan % 5000 == 0)
                                    GC.Collect();

                                actScanPath(sExpandedPath, oMalwareInfo);

                                // On a 64-bit platform a second pass uses ProgramW6432, the native
                                // Program Files folder, since %ProgramFiles% may expand to the x86
                                // folder.
                                if (sPath.IndexOf("%ProgramFiles%") > -1 && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                                {
                                    m_iProgressValue_FileScan++;
                                    string sProgramFilesPath = sPath.Replace("%ProgramFiles%", Environment.GetEnvironmentVariable("ProgramW6432"));
                                    actScanPath(sProgramFilesPath, oMalwareInfo);
                                }

                                // With file-system redirection disabled, the same expanded path is
                                // scanned again so a System32 path reaches the native folder
                                // instead of the redirected one; redirection is turned back on
                                // right after.
                                if (sPath.IndexOf("%SystemRoot%\\System32") > -1 && cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                                {
                                    m_iProgressValue_FileScan++;
                                    cWin32APIs.DisableWin64FsRedirection();
                                    actScanPath(sExpandedPath, oMalwareInfo);
                                    cWin32APIs.EnableWin64FsRedirection();
                                }

                                // %CommonDesktop% is replaced with the all-users desktop folder
                                // from CSIDL_COMMON_DESKTOPDIRECTORY and the path is scanned
                                // again.
                                if (sPath.IndexOf("%CommonDesktop%") > -1)
                                {
                                    m_iProgressValue_FileScan++;
                                    string sCommonDesktopPath = sPath.Replace("%CommonDesktop%", cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_COMMON_DESKTOPDIRECTORY));
                                    actScanPath(sCommonDesktopPath, oMalwareInfo);
                                }
                            }
                            catch (Exception exc)
                            {
                                m_Utils.WriteToFile("ScanFileFIXReverse path - " + exc.Message);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        m_Utils.WriteToFile("ScanFileFIXReverse item - " + exc.Message);
                    }
                }
            }
            catch (Exception exc)
            {
                m_Utils.WriteToFile("ScanFileFIXReverse - " + exc.Message);
            }
        }

        /// <summary>
        /// Load spyware details from the database
        /// </summary>
        public void InitializeSpywareDetails()
        {
            try
            {
                // Both collections are reused when present and emptied, so a repeated call never
                // mixes results from an earlier scan.
                if (oFoundItemsByName == null)
                    oFoundItemsByName = new Dictionary<string, cSkippedFilePath>();
                else
                    oFoundItemsByName.Clear();

                if (m_SpywareInfo == null)
                    m_SpywareInfo = new List<cSpywareDetails>();
                else
                    m_SpywareInfo.Clear();

                // Opens the database file named for eDbType.Spyware before the query.
                m_SqliteFunction.CreateConnection(EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware), true, false);

                // Every row of the Spyware table is loaded into memory at once.
                DataSet dsSpyware = m_SqliteFunction.SelectData("SELECT * FROM Spyware");

                for (int i = 0; i < dsSpyware.Tables[0].Rows.Count; i++)
                {
                    cSpywareDetails stSpywareDetails = new cSpywareDetails();
                    // A null or non-numeric column makes Convert throw; the catch logs it and the
                    // rows added so far stay in m_SpywareInfo.
                    stSpywareDetails.SpywareId = Convert.ToUInt32(dsSpyware.Tables[0].Rows[i]["SpywareId"]);
                    stSpywareDetails.ThreatLevel = Convert.ToInt16(dsSpyware.Tables[0].Rows[i]["ThreatLevel"]);
                    stSpywareDetails.Category = Convert.ToInt16(dsSpyware.Tables[0].Rows[i]["Category"]);
                    // The name is stored as EncryptString returns it, not as read, so anything
                    // matching against SpywareName must use the same transformed form.
                    stSpywareDetails.SpywareName = m_Utils.EncryptString(Convert.ToString(dsSpyware.Tables[0].Rows[i]["SpywareName"]));
                    m_SpywareInfo.Add(stSpywareDetails);
                }

                dsSpyware.Clear();
                dsSpyware.Dispose();
            }
            catch (Exception exc)
            {
                m_Utils.WriteToFile("InitializeSpywareDetails - " + exc.Message);
            }
        }

        public bool InitializeCookieScan()
        {
            try
            {
                // Same cache-or-build pattern as the other collections; a failed build is the only
                // path that returns false and so aborts InitializeScan.
                if (!m_Serializer.DeserializeData(ref m_CookieKeys, cEnums.eDbType.Cookies, m_bDatabaseNew))
                {
                    if (m_BuildDatabase.LoadData(ref m_CookieKeys, cEnums.eDbType.Cookies))
                    {
                        m_Serializer.SerializeData(ref m_CookieKeys, cEnums.eDbType.Cookies);
                    }
                    else
                    {
                        return false;
                    }
                }

                ScanCookies();

                // Cookie keys are cleared, set to null and a collection forced right after the
                // cookie scan, so a later call loads them again.
                m_CookieKeys.Clear();
                m_CookieKeys = null;
                GC.Collect();
            }
            catch (Exception exc)
            {
                // An exception is logged but still returns true, so a cookie scan error does not
                // stop the other categories.
                m_Utils.WriteToFile(string.Format("Error: {0}", exc.Message));
                return true;
            }

            return true;
        }

        public bool InitializeFileSystemDB()
        {
            // Loads four collections in order, file paths, folders, MD5 and file signatures, each
            // from cache or rebuilt; the first that fails to build returns false and leaves the
            // later ones unloaded.
            if (!m_Serializer.DeserializeData(ref m_FilePathKeys, cEnums.eDbType.FilePaths, m_bDatabaseNew))
            {
                if (m_BuildDatabase.LoadData(ref m_FilePathKeys, cEnums.eDbType.FilePaths))
                {
                    m_Serializer.SerializeData(ref m_FilePathKeys, cEnums.eDbType.FilePaths);
                }
                else
                {
                    return false;
                }
            }
            if (!m_Serializer.DeserializeData(ref m_FolderKeys, cEnums.eDbType.Folders, m_bDatabaseNew))
            {
                if (m_BuildDatabase.LoadData(ref m_FolderKeys, cEnums.eDbType.Folders))
                {
                    m_Serializer.SerializeData(ref m_FolderKeys, cEnums.eDbType.Folders);
                }
                else
                {
                    return false;
                }
            }
            if (!m_Serializer.DeserializeData(ref m_Md5Keys, cEnums.eDbType.Md5, m_bDatabaseNew))
            {
                if (m_BuildDatabase.LoadData(ref m_Md5Keys, cEnums.eDbType.Md5))
                {
                    m_Serializer.SerializeData(ref m_Md5Keys, cEnums.eDbType.Md5);
                }
                else
                {
                    return false;
                }
            }
            if (!m_Serializer.DeserializeData(ref m_FileSignatureKeys, cEnums.eDbType.FileSignature, m_bDatabaseNew))
            {
                if (m_BuildDatabase.LoadData(ref m_FileSignatureKeys, cEnums.eDbType.FileSignature))
                {
                    m_Serializer.SerializeData(ref m_FileSignatureKeys, cEnums.eDbType.FileSignature);
                }
                else
                {
                    return false;
                }
            }

            // Each of these three lists keeps its previous value if GetListfromGenericCollection
            // fails.
            GetListfromGenericCollection(cEnums.eDbType.DigSign, ref m_DigSignKeys);
            GetListfromGenericCollection(cEnums.eDbType.SetupSign, ref m_SetupSignatures);
            GetListfromGenericCollection(cEnums.eDbType.StrSetupSign, ref m_SetupStrings);

            // Settings for the separate scan library are copied into its own global state: setup
            // signatures and strings, size limit, log path, unpacker executable path and
            // extraction folder.
            ScanDll.cGlobal.lsSetupSignatures = m_SetupSignatures;
            ScanDll.cGlobal.lsSetupStrings = m_SetupStrings;
            ScanDll.cGlobal.nMaxFileSize = cGlobal.nMaxFileSize;
            ScanDll.cGlobal.LogPath = cGlobal.FILE_PATH;
            ScanDll.cGlobal.UnpackerExePath = Path.Combine(CUtils.GetApplicationExecutablePath(), "DotNetEmbeddedResources.exe");
            ScanDll.cGlobal.ExtractionPath = m_Utils.getTempExtractionPath();
            // The extraction folder is created if missing; InitializeScan deletes it again at the
            // end of the run.
            if (!Directory.Exists(ScanDll.cGlobal.ExtractionPath))
                Directory.CreateDirectory(ScanDll.cGlobal.ExtractionPath);
            GC.Collect();

            return true;
        }

        /// <summary>
        /// Fills a list from a collection that keeps its items in the NSpyware of the first record
        /// only; further records are not read. If the collection is empty, FirstOrDefault yields
        /// null, the property access throws, the error is logged and false is returned with the
        /// list left unchanged.
        /// </summary>
        public bool GetListfromGenericCollection<T>(cEnums.eDbType oDbType, ref List<T> ListToBeFilledFromCollection)
        {
            bool bRetVal = false;
            try
            {
                ICollection<cMalwareInfo<T>> oTempCollecetion = null;
                if (!m_Serializer.DeserializeData(ref oTempCollecetion, oDbType, m_bDatabaseNew))
                {
                    if (m_BuildDatabase.LoadData(ref oTempCollecetion, oDbType))
                    {
                        m_Serializer.SerializeData(ref oTempCollecetion, oDbType);
                        ListToBeFilledFromCollection = new List<T>(oTempCollecetion.FirstOrDefault().NSpyware);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    ListToBeFilledFromCollection = new List<T>(oTempCollecetion.FirstOrDefault().NSpyware);
                }
                oTempCollecetion = null;
                bRetVal = true;

            }
            catch (Exception exc)
            {
                m_Utils.WriteToFile(" 8 - " + exc.Message);
            }

            return bRetVal;
        }


        /// <summary>
        /// Scans memory unless cancelled; true is returned in every case, so callers cannot tell
        /// whether the scan ran.
        /// </summary>
        public bool InitializeMemoryScan()
        {
            GC.Collect();
            if (!m_bScanCancelled)
            {
                ScanSystemMemory();
            }
            else
                return true;
            return true;
        }

        /// <summary>
        /// Rebuilds both YARA path lists from the INI file, downloading it first when missing.
        /// Values in Scan_Folders go to the non-recursive list and values in Scan_Folders_Recursive
        /// to the recursive one; other sections and all keys are ignored. Empty values are skipped
        /// and the rest are expanded and lowercased, e.g. %SystemRoot%\Temp becomes c:\windows\temp
        /// when the system root is C:\Windows. Returns true even after an error.
        /// </summary>
        public bool LoadYaraScanPathsFromIni()
        {
            try
            {
                // Fresh lists mean paths from a previous call are discarded even if the file
                // cannot be read this time.
                cGlobal.sLstYaraScanPaths = new List<string>();
                cGlobal.sLstYaraScanPaths_Recursive = new List<string>();

                if (!File.Exists(cGlobal.YaraScanPaths))
                {
                    cUpdator oCD = new cUpdator();
                    oCD.downloadYaraScanPathsINI();
                }

                // Checked again because the download may not have produced the file; if it is
                // still missing, both lists stay empty.
                if (File.Exists(cGlobal.YaraScanPaths))
                {
                    cIniFile iniFile = new cIniFile(cGlobal.YaraScanPaths);

                    // loop all sections
                    foreach (string sectionName in iniFile.GetSectionNames())
                    {
                        if (sectionName == "Scan_Folders")
                        {
                            foreach (KeyValuePair<string, string> acc in iniFile.GetSectionValuesAsList(sectionName))
                            {
                                if (!string.IsNullOrEmpty(acc.Value))
                                {
                                    cGlobal.sLstYaraScanPaths.Add(Environment.ExpandEnvironmentVariables(acc.Value).ToLower());
                                }
                            }
                            continue;
                        }

                        if (sectionName == "Scan_Folders_Recursive")
                        {
                            foreach (KeyValuePair<string, string> acc in iniFile.GetSectionValuesAsList(sectionName))
                            {
                                if (!string.IsNullOrEmpty(acc.Value))
                                {
                                    cGlobal.sLstYaraScanPaths_Recursive.Add(Environment.ExpandEnvironmentVariables(acc.Value).ToLower());
                                }
                            }
                        }
                    }
                    iniFile = null;
                }
            }
            catch (Exception exc)
            {
                m_Utils.WriteToFile(string.Format("Error: {0}", exc.Message));
            }

            return true;
        }



        /// <summary>
        /// Walks m_CustomFilePathList and scans each entry according to m_ScanType. Entries under
        /// the system folder are scanned with 64-bit redirection disabled, trailing backslashes are
        /// trimmed except on drive roots, and entries found in the ignored or excluded folder lists
        /// are skipped. On Windows 7 SP1 and later the YARA rules and context are disposed in the
        /// finally block however the loop ends.
        /// </summary>
        public bool InitializeFileSystemScan()
        {
            try
            {
                bool bIsWowRedirectionDisabled = false;

                #region FilesLoop

                GC.Collect();

                #region DeleteProjectProcessFile
                try
                {
                    // When the IsProjectRunning registry value reads "1", the command file at
                    // CMD_FILE_PATH is deleted; any error here is logged and the scan continues.
                    PrepareProjectRunningCheck();
                    if (System.Convert.ToString(cGlobal.GetUserAppDataRegistryValue("IsProjectRunning", "Registry_Path")) == "1")
                        File.Delete(cGlobal.CMD_FILE_PATH);
                }
                catch (Exception exc)
                {
                    m_Utils.WriteToFile(" 11 - " + exc.Message);
                }
                #endregion DeleteProjectProcessFile

                if (m_bScanCancelled)
                    return true;

                ExposeDelegateProperties(cResourceManager.LoadString("Please_Wait_While_System_Is_Scanning_Items"), true, string.Empty, cEnums.eScanArea.FileSystem, 0);

                for (int n = 0; n < m_CustomFilePathList.Length; n++)
                {
                    #region DisableWow64Redirection

                    // The system folder is read on every iteration and both sides are lowercased,
                    // so a case difference in the entry does not matter.
                    string sSystemFolderPath = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM).ToLower();

                    if (m_CustomFilePathList[n].ToLower().StartsWith(sSystemFolderPath))
                    {
                        bIsWowRedirectionDisabled = cWin32APIs.DisableWin64FsRedirection();
                    }
                    #endregion DisableWow64Redirection

                    // For example "C:\Temp\" becomes "C:\Temp", while "C:\" keeps its backslash so
                    // it still names the drive root.
                    if (m_CustomFilePathList[n].EndsWith(@"\") && !m_CustomFilePathList[n].EndsWith(":" + @"\"))
                        m_CustomFilePathList[n] = m_CustomFilePathList[n].Substring(0, m_CustomFilePathList[n].Length - 1);

                    // BinarySearch returns a negative number when the lowercased path is absent,
                    // so both lists must be sorted; m_IgnoredDirectories is sorted in
                    // LoadPrerequisites.
                    if (m_IgnoredDirectories.BinarySearch(m_CustomFilePathList[n].ToLower()) <= -1 && m_ExcludedFolders.BinarySearch(m_CustomFilePathList[n].ToLower()) <= -1)
                    {
                        // Custom scans skip entries found by FindDirectoryInDatabase and otherwise
                        // scan a folder tree or a single file, depending on what the path names.
                        if (m_ScanType == cEnums.eScanType.CustomScan)
                        {
                            if (!FindDirectoryInDatabase(m_CustomFilePathList[n]))
                            {
                                if (m_Utils.IsFolder(m_CustomFilePathList[n]))
                                    ScanFileSystem(new DirectoryInfo(m_CustomFilePathList[n]), string.Empty);
                                else
                                    ScanFile(new FileInfo(m_CustomFilePathList[n]), string.Empty, true);
                            }
                        }
                        else if (m_ScanType == cEnums.eScanType.SingleFileScan)
                        {
                            // for single file & directory
                            ScanFile(new FileInfo(m_CustomFilePathList[n]), string.Empty, false);
                        }
                        else
                        {
                            ScanFileSystem(new DirectoryInfo(m_CustomFilePathList[n]), string.Empty);
                        }

                        #region DisableWow64Redirection

                        if (bIsWowRedirectionDisabled)
                            cWin32APIs.EnableWin64FsRedirection();
                        #endregion DisableWow64Redirection
                    }
                }

                if (!m_bScanCancelled)
                    ExposeDelegateProperties(cResourceManager.LoadString("Please_Wait_Quarintining_Items"), false, string.Empty, cEnums.eScanArea.FileSystem, 0);

                #endregion FilesLoop
            }
            catch (Exception exc)
            {
                m_Utils.WriteToFile(" 12 - " + exc.Message);
            }
            finally
            {
                // Both YARA fields are cleared after disposal so the next scan never reuses
                // disposed objects.
                if (cGlobal.bIsWindows7SP1OrAbove)
                {
                    if (m_YaraRules != null) ((Rules)m_YaraRules).Dispose();
                    if (m_YaraContext != null) ((YaraContext)m_YaraContext).Dispose();

                    m_YaraRules = null;
                    m_YaraContext = null;
                }
            }

            return true;
        }
    }
    #endregion cScanEngine Class
}
