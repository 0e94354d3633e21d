using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// The fields the other parts use that cScanEngine.cs does not declare, and the methods they
    /// call that had no body.
    /// </summary>
    public partial class cScanEngine
    {
        #region Variables

        private cGoogleSpeechRecognizingEngine m_DeleteEngine;
        private cSpyDatabaseManager m_SpyDatabaseManager;

        private List<string> m_IgnoredSpywareNames;
        private string[] tOcjyWdC2X, xZIjVrxdIE;
        private string m_DatabaseArchivePassword, m_CustomLogFilePath, m_CustomLogFilePathXML, m_QuarantineFolderName, m_QuarantineRestoreItemName, m_QuarantineDeleteItemName, m_ExtentionExcluded, m_ExtentionIncluded, m_AddIgnoreFilePath, m_AddIgnoreFolderPath;
        private bool m_bScanFileFix, m_bStoreLogInFile, m_bStoreLogInFileXML, m_bStoreAllInLogInFile, m_bDatabaseNew, m_bQuarantineList, m_bScanCompressedFiles, m_bUpdateDefinitions, m_bQuarantineDelete;
        private bool m_bAddIgnoreFileList, m_bAddIgnoreFolderList, m_bShowFileIgnoreList, m_bShowDirectoryIgnoreList, m_bVerifyDigitalSignature, m_bShowQuarantineOptions, JAejruoFCO, VTFj7omsFR;
        private object m_YaraRules, m_YaraContext;

        private delShowQuarantineDeleteProgress m_ShowQuarantineDeleteProgressEvent;
        private delShowQuarantineDeleteFinished m_ShowQuarantineDeleteFinishedEvent;
        private delShowDeleteProgress m_ShowDeleteProgressEvent;
        private delShowDeleteProgressFinished m_ShowDeleteProgressFinishedEvent;
        private delDeleteAskForConfirmation m_DeleteAskForConfirmationEvent;
        private delAskForCompressedDelConfirmation m_AskForCompressedDelConfirmationEvent;
        private delCookieInfectionFound m_CookieFoundEvent;
        private delFileInfectionFound m_FileFoundEvent;
        private delRegistryInfectionFound m_RegistryFoundEvent;
        private delMemoryInfectionFound m_MemoryFoundEvent;
        private delWinSettingInfectionFound m_WinSettingsFoundEvent;
        private delAddtoIgnoreList_Updating m_AddtoIgnoreList_UpdatingEvent;
        private delRemoveFromIgnoreList_Updating m_RemoveFromIgnoreList_UpdatingEvent;
        private delShowFileIgnoreList m_ShowFileIgnoreListEvent;
        private delShowDirectoryIgnoreList m_ShowDirectoryIgnoreListEvent;
        private delFixFilePathInfectionFound m_FixFilePathFoundEvent;

        /// <summary>
        /// The captured values of ScanFilesInSystem's exclusion lambdas: the archive path and the
        /// file path.
        /// </summary>
        private class cScanFilesInSystemPaths
        {
            public string sArchivePath, sFilePath;
        }

        /// <summary>
        /// The same for ScanFilesInSystemByCrc.
        /// </summary>
        private class cScanFilesInSystemByCrcPaths
        {
            public string sArchivePath, sFilePath;
        }

        #endregion

        /// <summary>
        /// The signature set whose list holds oKey, or null. Hash lists are sorted by
        /// cLoadDatabase, so they are binary-searched.
        /// </summary>
        public cMalwareInfo<T> SearchInGenericCollection<T>(T oKey, ref ICollection<cMalwareInfo<T>> oCollection)
        {
            if (oCollection == null)
                return null;
            return oCollection.FirstOrDefault(o => o.NSpyware != null
                && (typeof(T) == typeof(ulong) ? o.NSpyware.BinarySearch(oKey) > -1 : o.NSpyware.Contains(oKey)));
        }

        /// <summary>
        /// Releases the file signature collections (paths, folders, MD5, file signatures).
        /// InitializeFileSystemDB loads them again.
        /// </summary>
        public void DisposeFileArrays()
        {
            foreach (ICollection<cMalwareInfo<ulong>> oCollection in new[] { m_FilePathKeys, m_FolderKeys, m_Md5Keys, m_FileSignatureKeys })
                oCollection?.Clear();
            m_FilePathKeys = m_FolderKeys = m_Md5Keys = m_FileSignatureKeys = null;
            GC.Collect();
        }

        /// <summary>
        /// Clears the results and counters of an earlier scan, so the next one starts empty.
        /// </summary>
        public void ResetAllResults()
        {
            foreach (Dictionary<ulong, List<cFoundItems>> oResults in new[] { m_DMd5FoundItems, m_DFilePathsFoundItems, m_DFileSignatureFoundItems, m_DFoldersFoundItems })
                oResults?.Clear();
            foreach (Dictionary<string, List<cFoundItems>> oResults in new[] { m_DCookiesFoundItems, m_DRegistryFoundItems, m_DFixFilePathFoundItems, m_DFinalResultList })
                oResults?.Clear();
            oFoundItemsByName?.Clear();
            cRegistrySections.lstErrorRegDetails.Clear();
            m_NumberOfItemsFound = m_iFileInfectionCount = m_iMemoryInfectionCount = m_iRegistryInfectionCount = m_iProgressValue_FileScan = m_iProgressValue_RegistryScan = 0;
            CookiesInfectionCount = WindowsSettingInfectionCount = TotalCategoriesScanned = 0;
        }

        /// <summary>
        /// Loads the registry signatures (cache first, then the database) and scans the registry.
        /// Returns false only when the signatures cannot be loaded.
        /// </summary>
        public bool InitializeRegistryScan()
        {
            try
            {
                GC.Collect();
                if (m_bScanCancelled)
                    return true;

                if (!m_Serializer.DeserializeData(ref m_RegistryKeys, cEnums.eDbType.Registry, m_bDatabaseNew))
                {
                    if (m_BuildDatabase.LoadData(ref m_RegistryKeys, cEnums.eDbType.Registry))
                        m_Serializer.SerializeData(ref m_RegistryKeys, cEnums.eDbType.Registry);
                    else
                        return false;
                }

                ScanWindowsRegistry();

                m_RegistryKeys.Clear();
            }
            catch (Exception exc)
            {
                m_Utils.WriteToFile("InitializeRegistryScan - " + exc.Message);
            }
            return true;
        }

        /// <summary>
        /// The file scan for systems without the YARA library: the same walk over the scan paths,
        /// where ScanFile_YARA finds nothing below Windows 7 SP1.
        /// </summary>
        public bool InitializeFileSystemScan_Win7SP1Lower()
        {
            return InitializeFileSystemScan();
        }

        /// <summary>
        /// A FIX entry as a path to look at: trimmed, without quotes, with backslashes.
        /// </summary>
        private string GetFileFIXReversePath(string sEntry)
        {
            return (sEntry ?? string.Empty).Trim().Trim('"').Replace('/', '\\');
        }

        /// <summary>
        /// Records in IsProjectRunning ("1" or "0") whether another instance of this program runs.
        /// </summary>
        private void PrepareProjectRunningCheck()
        {
            Process oCurrent = Process.GetCurrentProcess();
            bool bOtherInstance = Process.GetProcessesByName(oCurrent.ProcessName).Any(p => p.Id != oCurrent.Id);
            cGlobal.SetUserAppDataRegistryValue("IsProjectRunning", bOtherInstance ? "1" : "0", Microsoft.Win32.RegistryValueKind.String);
        }

        /// <summary>
        /// A memory-only scan needs the spyware and file ignore lists that the lookups consult.
        /// </summary>
        private void LoadMemoryOnlyScanPrerequisites()
        {
            m_IgnoredSpywareNames = GetFromIgnoreList(cEnums.eIgnoreListType.Spyware);
            m_IgnoredFiles = GetFromIgnoreList(cEnums.eIgnoreListType.Files);
            m_IgnoredDirectories = new List<string>();
            m_IgnoredSpywareNames.Sort();
            m_IgnoredFiles.Sort();
        }

        /// <summary>
        /// Looks up the file of every running process like a file on disk, and records a match in
        /// the Memory area. Processes whose file cannot be read (other users', or ended) are
        /// skipped.
        /// </summary>
        private void ScanSystemMemory()
        {
            HashSet<string> lstSeen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Process oProcess in Process.GetProcesses())
            {
                while (PauseScan)
                    Thread.Sleep(200);
                if (m_bScanCancelled)
                    return;

                string sFilePath;
                try
                {
                    sFilePath = oProcess.MainModule.FileName;
                }
                catch (Exception)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(sFilePath) || !lstSeen.Add(sFilePath) || !File.Exists(sFilePath))
                    continue;

                ++m_iProgressValue_FileScan;
                ExposeDelegateProperties(sFilePath, false, sFilePath, cEnums.eScanArea.Memory, 0);

                cFoundItems oScanResults = new cFoundItems();
                if (ScanFilesInSystem(sFilePath, ref oScanResults, out ulong nCrc, out cEnums.eDbType eFoundType, string.Empty, out cMalwareInfo<ulong> oMatchedInfo, false))
                    CheckIfDatabaseMatchesTheItem(oScanResults, nCrc, eFoundType, cEnums.eScanArea.Memory, oMatchedInfo);
            }
        }

        /// <summary>
        /// Reads the cookie files of the cookies folder (one cookie record per block of lines
        /// ending with "*": name, value, host/path, ...) and records each file whose name or host
        /// holds a cookie entry of the database.
        /// </summary>
        private void ScanCookies()
        {
            string sCookiesFolder = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_COOKIES);
            if (string.IsNullOrEmpty(sCookiesFolder) || !Directory.Exists(sCookiesFolder) || m_CookieKeys == null)
                return;

            foreach (string sCookieFile in Directory.GetFiles(sCookiesFolder, "*.txt", SearchOption.AllDirectories))
            {
                while (PauseScan)
                    Thread.Sleep(200);
                if (m_bScanCancelled)
                    return;

                ++m_iProgressValue_FileScan;
                string[] arrLines;
                try
                {
                    arrLines = File.ReadAllLines(sCookieFile);
                }
                catch (Exception exc)
                {
                    m_Utils.WriteToFile("ScanCookies - " + exc.Message);
                    continue;
                }
                // The host/path is the third line of each record.
                List<string> lstHosts = arrLines.Where((sLine, i) => i % 9 == 2).Select(sLine => sLine.ToLower()).ToList();
                lstHosts.Add(Path.GetFileNameWithoutExtension(sCookieFile).ToLower());

                foreach (cMalwareInfo<string> oMalwareInfo in m_CookieKeys)
                {
                    string sCookie = oMalwareInfo.NSpyware.FirstOrDefault(s => !string.IsNullOrEmpty(s) && lstHosts.Any(h => h.Contains(s.ToLower())));
                    if (sCookie == null)
                        continue;

                    cFoundItems oFoundItem = new cFoundItems();
                    oFoundItem.Value_1 = sCookieFile;
                    oFoundItem.Value_2 = sCookie;
                    oFoundItem.DisplayValue = sCookieFile;
                    oFoundItem.FoundType = cEnums.eDbType.Cookies;
                    oFoundItem.FoundArea = cEnums.eScanArea.Cookies;
                    GetSpywareDetails(oMalwareInfo.NId, ref oFoundItem);
                    if (oFoundItem.ActionPerformed != cEnums.eActionType.Skipped && AddFoundItemsInGenericArray<string>(ref m_DCookiesFoundItems, sCookieFile, oFoundItem))
                    {
                        m_NumberOfItemsFound++;
                        CookiesInfectionCount++;
                        if (m_CookieFoundEvent != null)
                            m_CookieFoundEvent(CookiesInfectionCount, ref oFoundItem, sCookieFile);
                    }
                    break;
                }
            }
        }

        // The quarantine screen's calls, handed to the quarantine (m_QuarantineSpyware).
        public DataSet GetGroupedQuarantineList()
        {
            return m_QuarantineSpyware.GetGroupedQuarantineList();
        }

        public bool QuarantineRestoreSpyware(string sSpywareName)
        {
            return m_QuarantineSpyware.QuarantineRestoreItems(sSpywareName);
        }

        public void QuarantineDeleteSpyware(string sSpywareName)
        {
            m_QuarantineSpyware.QuarantineDeleteItems(sSpywareName);
        }

        /// <summary>
        /// The Windows-settings scan found a setting: told on as oWinSettingsFoundEventArgs.
        /// </summary>
        private void HandleSpyDatabaseNotification(int nFound, ref cRegistryDetails oRegistryFound)
        {
            Raise_EV_WinSettingsInfectionFound(nFound, ref oRegistryFound);
        }

        // The delete engine's notifications are shown as delete progress.
        private void ShowPopupMsg(string sMessage)
        {
            Raise_EV_ShowDeleteProgress(new cProgressArgs { CustomMessage = sMessage, PrintOnNewLine = true });
        }

        private void ShowDoSNotification(string sFilePath)
        {
            Raise_EV_ShowDeleteProgress(new cProgressArgs { CustomMessage = sFilePath, ScanItem = sFilePath, PrintOnNewLine = true });
        }

        /// <summary>
        /// Files left for the native delete are removed at the next start, so a reboot is asked.
        /// </summary>
        private void BlockedFilesNotification(List<string> lstBlockedFiles)
        {
            cGlobal.bPromptNoramlReboot = true;
            Raise_EV_ShowDeleteProgress(new cProgressArgs { CustomMessage = string.Join(Environment.NewLine, lstBlockedFiles), MaxCount = lstBlockedFiles.Count, PrintOnNewLine = true });
        }
    }
}
