using System;
using System.Collections.Generic;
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

        private cGoogleSpeechRecognizingEngine Jp92J4IRjc;
        private cSpyDatabaseManager QUl2ADrDBH;

        private List<string> OKrjSUOpqS;
        private string[] tOcjyWdC2X, xZIjVrxdIE;
        private string MZ82GLaEsF, qRSjYJjUFb, QNxj0peiXY, GyGjT88FlJ, d7UjMqQn4m, iEmj2dqr6R, lu8jDF0V8W, oMsjLQpay2, PHVjcsxyGU, NY6jBU3pJj;
        private bool ehpj3LrYh7, zEnjISiJWl, MohjCTEupO, MOMj1gebAe, tMljXNpAiS, y8OjeXappo, FZAji8bKd3, F4OjUipiUh, apCjm7Jo3M;
        private bool qDwjodr5Th, no0jnyUv8l, TuMjQRH0eH, o2CjaDDjGk, d4CjjJmc5o, I25jfPj7Q1, JAejruoFCO, VTFj7omsFR;
        private object ouojhuab83, nx6jdWV0L3;

        private delShowQuarantineDeleteProgress uuF2fYJBnR;
        private delShowQuarantineDeleteFinished u6l2hcMLND;
        private delShowDeleteProgress lk32dlc2m6;
        private delShowDeleteProgressFinished vUp2ks8UZF;
        private delDeleteAskForConfirmation Yh02lOlt28;
        private delAskForCompressedDelConfirmation o1H2NFxuy1;
        private delCookieInfectionFound DUn258Ym4i;
        private delFileInfectionFound YQD2zKyswi;
        private delRegistryInfectionFound FhOjuQt7XX;
        private delMemoryInfectionFound C5RjvkBtyv;
        private delWinSettingInfectionFound Oi9jbfSwQs;
        private delAddtoIgnoreList_Updating YvTjJdOgZH;
        private delRemoveFromIgnoreList_Updating acBj6WFMUU;
        private delShowFileIgnoreList DA0jRnOMQ4;
        private delShowDirectoryIgnoreList QxAjAFWhjP;
        private delFixFilePathInfectionFound CJIjsrH7Y2;

        /// <summary>
        /// The captured values of ScanFilesInSystem's exclusion lambdas: the archive path and the
        /// file path.
        /// </summary>
        private class VtLNBEvRvjvcwXg6vi1x
        {
            public string te4vR6aGmVY, nJevRRRbuxA;
        }

        /// <summary>
        /// The same for ScanFilesInSystemByCrc.
        /// </summary>
        private class i3IMSmvRABELDTbZB0lx
        {
            public string gDBvR45lDst, TonvRFQp2Mm;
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
            foreach (ICollection<cMalwareInfo<ulong>> oCollection in new[] { CdR2sQ2q2c, GMO2FcJEpJ, D7R2K8q7ZC, DRT24apeTB })
                oCollection?.Clear();
            CdR2sQ2q2c = GMO2FcJEpJ = D7R2K8q7ZC = DRT24apeTB = null;
            GC.Collect();
        }

        /// <summary>
        /// Clears the results and counters of an earlier scan, so the next one starts empty.
        /// </summary>
        public void ResetAllResults()
        {
            foreach (Dictionary<ulong, List<cFoundItems>> oResults in new[] { d4X2ZJW37q, CZx2IJmGAX, PBA2CbmYKB, up921Tf2W6 })
                oResults?.Clear();
            foreach (Dictionary<string, List<cFoundItems>> oResults in new[] { aYq2XPwnCe, CXG2wMEOAy, Xwk2xgvAVe, gpF2oJpb7e })
                oResults?.Clear();
            oFoundItemsByName?.Clear();
            cRegistrySections.lstErrorRegDetails.Clear();
            m892rX1WAh = JqX2aAVgUo = OJ62cnZLm1 = TWR2BR5ug5 = eUj27oOeFw = daH2Q0N9cR = 0;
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
                if (ka5jw5WVgU)
                    return true;

                if (!bZQ2b84eYk.DeserializeData(ref APL28bmlqe, cEnums.eDbType.Registry, tMljXNpAiS))
                {
                    if (lICmNpGbW6.LoadData(ref APL28bmlqe, cEnums.eDbType.Registry))
                        bZQ2b84eYk.SerializeData(ref APL28bmlqe, cEnums.eDbType.Registry);
                    else
                        return false;
                }

                ScanWindowsRegistry();

                APL28bmlqe.Clear();
            }
            catch (Exception exc)
            {
                nQBm5eHl2C.WriteToFile("InitializeRegistryScan - " + exc.Message);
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
            OKrjSUOpqS = GetFromIgnoreList(cEnums.eIgnoreListType.Spyware);
            e1Bj9Eau6i = GetFromIgnoreList(cEnums.eIgnoreListType.Files);
            itNjHiTvPd = new List<string>();
            OKrjSUOpqS.Sort();
            e1Bj9Eau6i.Sort();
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
                if (ka5jw5WVgU)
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

                ++eUj27oOeFw;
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
            if (string.IsNullOrEmpty(sCookiesFolder) || !Directory.Exists(sCookiesFolder) || PI52EMc7NT == null)
                return;

            foreach (string sCookieFile in Directory.GetFiles(sCookiesFolder, "*.txt", SearchOption.AllDirectories))
            {
                while (PauseScan)
                    Thread.Sleep(200);
                if (ka5jw5WVgU)
                    return;

                ++eUj27oOeFw;
                string[] arrLines;
                try
                {
                    arrLines = File.ReadAllLines(sCookieFile);
                }
                catch (Exception exc)
                {
                    nQBm5eHl2C.WriteToFile("ScanCookies - " + exc.Message);
                    continue;
                }
                // The host/path is the third line of each record.
                List<string> lstHosts = arrLines.Where((sLine, i) => i % 9 == 2).Select(sLine => sLine.ToLower()).ToList();
                lstHosts.Add(Path.GetFileNameWithoutExtension(sCookieFile).ToLower());

                foreach (cMalwareInfo<string> oMalwareInfo in PI52EMc7NT)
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
                    if (oFoundItem.ActionPerformed != cEnums.eActionType.Skipped && AddFoundItemsInGenericArray<string>(ref aYq2XPwnCe, sCookieFile, oFoundItem))
                    {
                        m892rX1WAh++;
                        CookiesInfectionCount++;
                        if (DUn258Ym4i != null)
                            DUn258Ym4i(CookiesInfectionCount, ref oFoundItem, sCookieFile);
                    }
                    break;
                }
            }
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
