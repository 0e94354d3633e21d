using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AdvancedSystemProtector;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using Xunit;
using static Tests.WinFormsPosting;

namespace Tests
{
    /// <summary>
    /// Scan and clean through the running main window's screens, as their pages call them: the
    /// home and scan-status screens start a scan, the scanner screen shows it, the results screen
    /// lists, details, ignores, exports and cleans. Each test unpacks the shipped signature
    /// database, adds a signature for a file of its own, makes frmMain on an STA thread and runs
    /// its steps there; message boxes are answered as the test says.
    /// </summary>
    public class ScanScreensTests : IDisposable
    {
        private const string EICAR = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";
        private static readonly string s_ArchivePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
        private static readonly byte[] s_Archive = File.ReadAllBytes(s_ArchivePath);

        private readonly string m_sTag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string m_sDir;
        private readonly string m_sListedName;
        private readonly List<string> m_lstMessages = new List<string>();
        private DialogResult m_eAnswer = DialogResult.Yes;
        private frmMain m_oMain;

        public ScanScreensTests()
        {
            m_sDir = Path.Combine(Path.GetTempPath(), "aspscanui_" + m_sTag);
            m_sListedName = "Test.Listed." + m_sTag;
            Directory.CreateDirectory(m_sDir);
            File.WriteAllText(Path.Combine(m_sDir, "eicar.com"), EICAR);
            File.WriteAllText(Path.Combine(m_sDir, "tool.exe"), "a file listed by its path " + m_sTag);
            File.WriteAllText(Path.Combine(m_sDir, "readme.txt"), "clean");
            // The shipped database (EICAR listed) and a path signature of this test's own.
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            Assert.True(new cScanEngine().ExtractDatabase());
            AddSignature(900001, m_sListedName, Path.Combine(m_sDir, "tool.exe"));
            cGlobal.oRegSettings.OneTimeCleanDateTime = string.Empty;
            // The categories' names, as LoadCategoryFromIni reads them beside the program (the
            // runner's folder here, where the file is not).
            foreach (string sLine in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Category.ini")).Where(x => x.Contains("=")))
            {
                string[] arrParts = sLine.Split('=')[1].Split(',');
                cGlobal.dCategoryStrings[sLine.Split('=')[0]] = new KeyValuePair<string, string>(arrParts.First(), arrParts.Last());
            }
        }

        public void Dispose()
        {
            CloseMain();
            new cScanEngine().QuarantineDeleteSpyware(string.Join(";", new[] { "EICAR-Test-File", m_sListedName }));
            Directory.Delete(m_sDir, true);
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            cGlobal.oRegSettings.OneTimeCleanDateTime = string.Empty;
            cGlobal.b_SCAN_STARTED = cGlobal.b_CONTROLS_DISABLED = false;
        }

        #region Helpers

        private void CloseMain()
        {
            if (m_oMain != null)
            {
                m_oMain.Invoke(new Action(() => { m_oMain.Dispose(); Application.ExitThread(); }));
                m_oMain = null;
            }
        }

        private static void AddSignature(int nId, string sName, string sPath)
        {
            string sNormal = sPath.ToLower();
            new cFileCacheManager().ValidateFilePath(ref sNormal);
            ulong uHash = Crc64New.Compute(0, Encoding.Default.GetBytes(sNormal));
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(new CUtils().GetDatabasePath(), EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware))))
            {
                oConnection.Open();
                foreach (var oSql in new[] { Tuple.Create("INSERT INTO Spyware (SpywareId, ThreatLevel, Category, SpywareName) VALUES (@p0, 2, 1, @p1)", (object)new CUtils().EncryptString(sName)),
                                             Tuple.Create("INSERT INTO FilePaths (key, value) VALUES (@p0, @p1)", (object)BitConverter.GetBytes(uHash)) })
                {
                    using (SQLiteCommand oCommand = new SQLiteCommand(oSql.Item1, oConnection))
                    {
                        oCommand.Parameters.AddWithValue("@p0", nId);
                        oCommand.Parameters.AddWithValue("@p1", oSql.Item2);
                        oCommand.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Makes the main window on an STA thread with a message loop and runs the steps on it; a
        /// timer answers the message boxes they open with m_eAnswer and keeps their texts.
        /// </summary>
        private void OnMain(Action oSteps)
        {
            ManualResetEvent oReady = new ManualResetEvent(false);
            // No update or scan of its own at start.
            cGlobal.oScanSettings.AutoUpdate = cGlobal.oScanSettings.AutoScan = false;
            cGlobal.oScanSettings.SaveGeneralSettings();
            Thread oThread = new Thread(() =>
            {
                // Each test's window has a thread of its own: the workers' completions go to it.
                WinFormsPosting.ToThisThread();
                m_oMain = new frmMain(new string[0], false);
                oReady.Set();
                Application.Run();
            });
            oThread.SetApartmentState(ApartmentState.STA);
            oThread.IsBackground = true;
            oThread.Start();
            oReady.WaitOne();
            // The quick scan's folders are this test's folder.
            m_oMain.oScannerUI.oScanEngine.QuickScanDirectoryList = new List<string> { m_sDir };
            Exception oError = null;
            m_oMain.Invoke(new Action(() =>
            {
                System.Windows.Forms.Timer oAnswer = new System.Windows.Forms.Timer { Interval = 100 };
                oAnswer.Tick += (s, e) =>
                {
                    foreach (Form oOpen in Application.OpenForms.Cast<Form>().Where(f => f.Modal && (f.GetType().Name == "MessageBoxForm" || f.GetType().Namespace.EndsWith("Nags"))).ToList())
                    {
                        FieldInfo oText = oOpen.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        m_lstMessages.Add(oText != null ? Convert.ToString(oText.GetValue(oOpen)) : oOpen.GetType().Name);
                        oOpen.DialogResult = m_eAnswer;
                    }
                };
                oAnswer.Start();
                try
                {
                    m_oMain.Show();
                    WaitFor(() => m_oMain.Visible && m_oMain.oHomeUI.IsHandleCreated && !Application.OpenForms.Cast<Form>().Any(f => f is SplashScreen && f.Visible));
                    oSteps();
                }
                catch (Exception ex) { oError = ex; }
                finally { oAnswer.Stop(); oAnswer.Dispose(); }
            }));
            if (oError != null)
                throw new Exception("On the screens: " + oError.Message, oError);
        }

        private static cWebBrowser.cPage PageOf(Control oScreen)
        {
            return (cWebBrowser.cPage)((cWebBrowser)oScreen.Controls.OfType<cWebBrowser>().Single()).Document;
        }

        private static List<object[]> Calls(Control oScreen, string sFunction)
        {
            return PageOf(oScreen).ScriptCalls.Where(x => x.Key == sFunction).Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Runs a page call that starts a scan and lets the loop run until the scan has ended; gives
        /// the finds the scanner page was told of meanwhile (name, location, count, suspicious).
        /// </summary>
        private List<object[]> Scan(Action oStart)
        {
            int nFound = Calls(m_oMain.oScannerUI, "updateFiles").Count;
            int nDone = Calls(m_oMain.oScannerUI, "ScanResult").Count + Calls(m_oMain.oScannerUI, "DisplayStandByScanResult").Count;
            oStart();
            Assert.True(m_oMain.oScannerUI.Visible);
            Assert.True(WaitFor(() => !cGlobal.b_SCAN_STARTED && Calls(m_oMain.oScannerUI, "ScanResult").Count + Calls(m_oMain.oScannerUI, "DisplayStandByScanResult").Count > nDone));
            Assert.True(WaitFor(() => !ScanWorker.IsBusy && !cGlobal.b_CONTROLS_DISABLED));
            return Calls(m_oMain.oScannerUI, "updateFiles").Skip(nFound).ToList();
        }

        private bool Lists(List<object[]> lstFound, string sName, string sFile)
        {
            return lstFound.Any(x => (string)x[0] == sName && ((string)x[1]).ToLower() == Path.Combine(m_sDir, sFile).ToLower());
        }

        /// <summary>The custom scan's saved items (and every area): this test's folder.</summary>
        private void SaveCustomItems(cEnums.eScanType eType)
        {
            cGlobal.oScanParams.ScanType = eType;
            cGlobal.oScanParams.ScanFileSystem = cGlobal.oScanParams.ScanRegistry = cGlobal.oScanParams.ScanMemory = cGlobal.oScanParams.ScanCookies = cGlobal.oScanParams.ScanWindowsSettings = true;
            cGlobal.oScanParams.CustomScanItems = new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(m_sDir, 1) };
            cGlobal.oScanSettings.SaveCustomScanSettings(true);
        }

        private static bool InFront(Control oScreen)
        {
            return oScreen.Visible && oScreen.Parent.Controls.GetChildIndex(oScreen) == 0;
        }

        private System.ComponentModel.BackgroundWorker ScanWorker
        {
            get { return (System.ComponentModel.BackgroundWorker)typeof(frmMain).GetField("bgwScan", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_oMain); }
        }

        /// <summary>The scan-status page's choice of scan, as its check boxes hold it.</summary>
        private void ChooseOnStatusPage(bool bQuick, bool bDeep)
        {
            cWebBrowser.cPage oPage = PageOf(m_oMain.oScanStatus);
            oPage.GetElementById("undoQuickScanCK").SetAttribute("value", bQuick.ToString());
            oPage.GetElementById("undoDeepScanCK").SetAttribute("value", bDeep.ToString());
            oPage.GetElementById("undoCustomScanCK").SetAttribute("value", (!bQuick && !bDeep).ToString());
        }

        #endregion

        [Fact]
        public void ScansFromHomeAndStatus_ScannerShowsProgress_ResultsListWhatWasFound()
        {
            // Today's scan log, as a scan that found nothing leaves it.
            cGlobal.oScanSettings.SaveLastScanLogDetails("Scan_" + DateTime.Now.ToString("dd-MMM-yyyy"), 0, 0, true, 0, 0, string.Empty);
            OnMain(() =>
            {
                // Home, the last scan clean: quick, over the quick-scan folders (this test's
                // folder); the scanner page is told of the start and of each find, with its location.
                List<object[]> lstFound = Scan(() => m_oMain.oHomeUI.LoadBaseScanner(true));
                Assert.Equal(cEnums.eScanType.QuickScan, cGlobal.oScanParams.ScanType);
                Assert.Equal(new[] { m_sDir }, m_oMain.oScannerUI.oScanEngine.CustomFilePathList);
                Assert.NotEmpty(Calls(m_oMain.oScannerUI, "ScanStarted"));
                Assert.True(Lists(lstFound, "EICAR-Test-File", "eicar.com"));

                // The results: name and threat level of each find.
                m_oMain.oScanStatus.LoadBaseLastScanResults();
                Assert.True(InFront(m_oMain.oResultScreenUI));
                List<object[]> lstRows = Calls(m_oMain.oResultScreenUI, "insertInTable");
                Assert.Contains(lstRows, x => (string)x[1] == "EICAR-Test-File" && (string)x[11] == "1");
                Assert.Contains(lstRows, x => (string)x[1] == m_sListedName && (string)x[11] == "2");

                // Home again, its tab shown after a scan that found something: deep, over the
                // system's drives (NTFS or FAT: none here).
                m_oMain.ShowScreen(1, 1);
                Scan(() => m_oMain.oHomeUI.LoadBaseScanner(true));
                Assert.Equal(cEnums.eScanType.DeepScan, cGlobal.oScanParams.ScanType);
                Assert.Equal(new CUtils().GetSystemDrives(), m_oMain.oScannerUI.oScanEngine.CustomFilePathList);

                // Scan status, quick; then deep over the custom settings' items (this test's folder).
                ChooseOnStatusPage(true, false);
                Assert.True(Lists(Scan(() => m_oMain.oScanStatus.LoadBaseScanner(true)), "EICAR-Test-File", "eicar.com"));
                Assert.Equal(cEnums.eScanType.QuickScan, m_oMain.oScannerUI.oScanEngine.ScanType);
                // the page's scanning title: the language's pattern filled with the scan type
                cGlobal.dResStrings["SCANNINGTITLE"] = "{0}: {1}";
                Assert.Equal(cResourceManager.LoadString("QuickScan") + ": " + cResourceManager.LoadString("FullScanDescV9"), m_oMain.oScannerUI.GetStrings()[3]);
                cGlobal.dResStrings.Remove("SCANNINGTITLE");
                SaveCustomItems(cEnums.eScanType.DeepScan);
                ChooseOnStatusPage(false, true);
                Assert.True(Lists(Scan(() => m_oMain.oScanStatus.LoadBaseScanner(true)), "EICAR-Test-File", "eicar.com"));
                Assert.Equal(cEnums.eScanType.DeepScan, m_oMain.oScannerUI.oScanEngine.ScanType);
                Assert.Equal(new[] { m_sDir }, m_oMain.oScannerUI.oScanEngine.CustomFilePathList);
            });
        }

        [Fact]
        public void CustomScanFromHomeAndStatus_NoItemChosenStartsNone()
        {
            SaveCustomItems(cEnums.eScanType.CustomScan);
            OnMain(() =>
            {
                // Home: the custom setup opens on the settings screen with the saved items; its
                // scan button scans them.
                m_oMain.oHomeUI.ShowCustomScanner();
                Assert.True(InFront(m_oMain.oSettingsUI));
                CheckedListBox lvItems = (CheckedListBox)typeof(AdvancedSystemProtector.UserControls.ucSettings).GetField("lvCSFDList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_oMain.oSettingsUI);
                Assert.Equal(new[] { m_sDir }, lvItems.CheckedItems.Cast<string>());
                Assert.True(Lists(Scan(() => m_oMain.oSettingsUI.StartCustomScan()), "EICAR-Test-File", "eicar.com"));
                Assert.Equal(cEnums.eScanType.CustomScan, m_oMain.oScannerUI.oScanEngine.ScanType);
                Assert.Contains(m_sListedName, m_oMain.oScannerUI.oScanEngine.DFinalResultList.Keys);

                // Scan status with neither quick nor deep chosen: the custom setup, no scan.
                int nStarted = Calls(m_oMain.oScannerUI, "ScanStarted").Count;
                m_oMain.ShowScreen(2, 2);
                ChooseOnStatusPage(false, false);
                m_oMain.oScanStatus.LoadBaseScanner(true);
                Assert.True(InFront(m_oMain.oSettingsUI));

                // No item chosen: the user is told, and no scan starts.
                lvItems.SetItemChecked(0, false);
                m_oMain.oSettingsUI.StartCustomScan();
                Assert.Single(m_lstMessages);
                WaitFor(() => false, 1);
                Assert.False(ScanWorker.IsBusy || cGlobal.b_SCAN_STARTED);
                Assert.Equal(nStarted, Calls(m_oMain.oScannerUI, "ScanStarted").Count);
            });
        }

        [Fact]
        public void StopARunningScan_AfterTheConfirmation()
        {
            // Enough files for the scan to be under way when the stop is asked for.
            for (int i = 0; i < 3000; i++)
            {
                File.WriteAllText(Path.Combine(m_sDir, "f" + i + ".exe"), "file " + i);
            }
            OnMain(() =>
            {
                // Answered No: the scan goes on to its end.
                m_eAnswer = DialogResult.No;
                List<object[]> lstFound = Scan(() =>
                {
                    m_oMain.oHomeUI.LoadBaseScanner(true);
                    WaitFor(() => Calls(m_oMain.oScannerUI, "ScanStarted").Count > 0);
                    m_oMain.oScannerUI.StopScan();
                });
                Assert.Single(m_lstMessages);
                Assert.False(m_oMain.oScannerUI.BStop);
                Assert.True(Lists(lstFound, "EICAR-Test-File", "eicar.com"));
                int nAll = m_oMain.oScannerUI.oScanEngine.FileScanCount;
                Assert.True(nAll > 3000);
                Assert.Empty(Calls(m_oMain.oScannerUI, "DisplayStandByScanResult"));

                // Yes: the engine's scan is aborted, the page shows the stand-by result without the
                // stop button, and the status screen is filled again.
                m_eAnswer = DialogResult.Yes;
                int nStatus = Calls(m_oMain.oScanStatus, "UpdateAllStatus").Count;
                Scan(() =>
                {
                    m_oMain.oHomeUI.LoadBaseScanner(true);
                    WaitFor(() => Calls(m_oMain.oScannerUI, "ScanStarted").Count > 1);
                    m_oMain.oScannerUI.StopScan();
                });
                Assert.Equal(2, m_lstMessages.Count);
                Assert.True(m_oMain.oScannerUI.BStop && m_oMain.oScannerUI.oScanEngine.AbortScan);
                Assert.True(m_oMain.oScannerUI.oScanEngine.FileScanCount < nAll);
                Assert.Single(Calls(m_oMain.oScannerUI, "DisplayStandByScanResult"));
                Assert.True(InFront(m_oMain.oScannerUI));
                Assert.Equal("display: none", PageOf(m_oMain.oScannerUI).GetElementById("StopButton2").Style);
                Assert.True(Calls(m_oMain.oScanStatus, "UpdateAllStatus").Count > nStatus);
            });
        }

        [Fact]
        public void LastScanResults_ShowThePreviousScan()
        {
            OnMain(() =>
            {
                Scan(() => m_oMain.oHomeUI.LoadBaseScanner(true));
                m_oMain.ShowScreen(1, 1);
                m_oMain.oHomeUI.LoadBaseLastScanResults();
                Assert.True(InFront(m_oMain.oResultScreenUI));
                List<object[]> lstRows = Calls(m_oMain.oResultScreenUI, "insertInTable");
                Assert.Contains(lstRows, x => (string)x[1] == "EICAR-Test-File" && (string)x[11] == "1");
                Assert.Contains(lstRows, x => (string)x[1] == m_sListedName && (string)x[11] == "2");
                Assert.Equal(((int)cEnums.eCurrentStatus.InfectionFound).ToString(), (string)Calls(m_oMain.oResultScreenUI, "updateStatus").Last()[0]);

                // Unregistered, past the one free day: the nag, not the results.
                cGlobal.oRegSettings.OneTimeCleanDateTime = DateTime.Now.AddDays(-2).ToString("dd-MM-yyyy HH:mm");
                m_oMain.oScanStatus.LoadBaseLastScanResults();
                Assert.Equal(new[] { "AfterFree24HoursCleanNag" }, m_lstMessages);
                Assert.Equal(lstRows.Count, Calls(m_oMain.oResultScreenUI, "insertInTable").Count);
            });
            CloseMain();
            // After a restart, the status screen sums the last scan up: problems found, and how many.
            cGlobal.oRegSettings.OneTimeCleanDateTime = string.Empty;
            m_lstMessages.Clear();
            OnMain(() =>
            {
                object[] arrStatus = Calls(m_oMain.oScanStatus, "UpdateAllStatus").Last();
                Assert.Equal(((int)cEnums.eScanState.eScanFinishedProblemsFound).ToString(), (string)arrStatus[0]);
                Assert.Equal("2", (string)arrStatus.Last());
            });
        }

        [Fact]
        public void ShutDownOrRestartChosen_AfterTheScanReachesSystemShutDown()
        {
            // Under Mono, SystemShutDown's WMI class cannot be made (NotImplementedException,
            // caught and logged there): the call is reached and nothing is shut down.
            Func<string> fnLog = () => File.Exists(cGlobal.FILE_PATH) ? File.ReadAllText(cGlobal.FILE_PATH) : string.Empty;
            int nLog = fnLog().Length;
            Func<string, bool> fnReached = sStep => fnLog().Substring(nLog).Split(new[] { sStep }, StringSplitOptions.None).Skip(1).Any(x => x.Contains("SystemShutDown : Exception occured : The method or operation is not implemented."));
            try
            {
                OnMain(() =>
                {
                    // Shut down chosen, declined at the end: the choice is forgotten.
                    cGlobal.bShutdownAfterScan = true;
                    m_eAnswer = DialogResult.No;
                    Scan(() => m_oMain.oHomeUI.LoadBaseScanner(true));
                    Assert.Single(m_lstMessages);
                    Assert.False(cGlobal.bShutdownAfterScan);
                    Assert.DoesNotContain("Log_Shutdown_System_Automatically", fnLog().Substring(nLog));

                    // Accepted: SystemShutDown(6).
                    cGlobal.bShutdownAfterScan = true;
                    m_eAnswer = DialogResult.Yes;
                    Scan(() => m_oMain.oHomeUI.LoadBaseScanner(true));
                    Assert.Equal(2, m_lstMessages.Count);
                    Assert.True(fnReached("Log_Shutdown_System_Automatically"));

                    // A restart asked for while scanning (after the start cleared it), accepted:
                    // SystemShutDown(4).
                    cGlobal.bShutdownAfterScan = false;
                    m_oMain.oScannerUI.oScanEngine.oShowScanInitializedEvent += b => cGlobal.bPromptNoramlReboot = true;
                    Scan(() => m_oMain.oHomeUI.LoadBaseScanner(true));
                    Assert.Equal(3, m_lstMessages.Count);
                    Assert.True(fnReached("Log_Restart_System_Automatically"));
                });
            }
            finally
            {
                // SystemShutDown's first step, the start-up entry that finishes a clean after the
                // restart, is undone.
                cGlobal.bShutdownAfterScan = cGlobal.bPromptNoramlReboot = false;
                cGlobal.oScanSettings.RemoveFromStartupList();
            }
        }
    }
}
