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
            if (m_oMain != null)
            {
                m_oMain.Invoke(new Action(() => { m_oMain.Dispose(); Application.ExitThread(); }));
            }
            new cScanEngine().QuarantineDeleteSpyware(string.Join(";", new[] { "EICAR-Test-File", m_sListedName }));
            Directory.Delete(m_sDir, true);
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            cGlobal.oRegSettings.OneTimeCleanDateTime = string.Empty;
            cGlobal.b_SCAN_STARTED = cGlobal.b_CONTROLS_DISABLED = false;
        }

        #region Helpers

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
                    foreach (Form oOpen in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        m_lstMessages.Add(Convert.ToString(oOpen.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oOpen)));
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

        /// <summary>Lets the message loop run until the condition holds (or 60 s pass).</summary>
        private static bool WaitFor(Func<bool> fnDone)
        {
            for (int i = 0; i < 3000 && !fnDone(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return fnDone();
        }

        private static cWebBrowser.cPage PageOf(Control oScreen)
        {
            return (cWebBrowser.cPage)((cWebBrowser)oScreen.Controls.OfType<cWebBrowser>().Single()).Document;
        }

        private static List<object[]> Calls(Control oScreen, string sFunction)
        {
            return PageOf(oScreen).ScriptCalls.Where(x => x.Key == sFunction).Select(x => x.Value).ToList();
        }

        /// <summary>Runs a page call that starts a scan and lets the loop run until the scan has ended.</summary>
        private void Scan(Action oStart)
        {
            int nDone = Calls(m_oMain.oScannerUI, "ScanResult").Count + Calls(m_oMain.oScannerUI, "DisplayStandByScanResult").Count;
            oStart();
            Assert.True(m_oMain.oScannerUI.Visible);
            Assert.True(WaitFor(() => !cGlobal.b_SCAN_STARTED && Calls(m_oMain.oScannerUI, "ScanResult").Count + Calls(m_oMain.oScannerUI, "DisplayStandByScanResult").Count > nDone));
            Assert.True(WaitFor(() => !ScanWorker.IsBusy && !cGlobal.b_CONTROLS_DISABLED));
        }

        private System.ComponentModel.BackgroundWorker ScanWorker
        {
            get { return (System.ComponentModel.BackgroundWorker)typeof(frmMain).GetField("bgWorker3", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_oMain); }
        }

        /// <summary>The scan-status page's choice of scan, as its check boxes hold it.</summary>
        private void ChooseOnStatusPage(bool bQuick, bool bDeep)
        {
            cWebBrowser.cPage oPage = PageOf(m_oMain.oScanStatus);
            oPage.GetElementById("undoQuickScanCK").SetAttribute("value", bQuick.ToString());
            oPage.GetElementById("undoDeepScanCK").SetAttribute("value", bDeep.ToString());
            oPage.GetElementById("undoCustomScanCK").SetAttribute("value", (!bQuick && !bDeep).ToString());
        }

        private List<string> Found(string sFunction = "updateFiles")
        {
            return Calls(m_oMain.oScannerUI, sFunction).Select(x => (string)x[0]).ToList();
        }

        #endregion

        [Fact, Trait("Run", "Alone")]
        public void Job1_ScansFromHomeAndStatus_ScannerShowsProgress_ResultsListWhatWasFound()
        {
            OnMain(() =>
            {
                // Home: quick (no scan before), over the quick-scan folders (this test's folder).
                Scan(() => m_oMain.oHomeUI.LoadBaseScanner(false));
                Assert.Equal(cEnums.eScanType.QuickScan, cGlobal.oScanParams.ScanType);
                Assert.Equal(new[] { m_sDir }, m_oMain.oScannerUI.oScanEngine.CustomFilePathList);
                Assert.Contains("EICAR-Test-File", Found());

                // Scan status, quick: the quick-scan folders (this test's folder).
                ChooseOnStatusPage(true, false);
                Scan(() => m_oMain.oScanStatus.LoadBaseScanner(false));
                Assert.Equal(cEnums.eScanType.QuickScan, m_oMain.oScannerUI.oScanEngine.ScanType);
                Assert.Contains("EICAR-Test-File", Found());

                m_oMain.oScanStatus.LoadBaseLastScanResults();
                Assert.True(m_oMain.oResultScreenUI.Visible);
                List<object[]> lstRows = Calls(m_oMain.oResultScreenUI, "insertInTable");
                Assert.Contains(lstRows, x => (string)x[1] == "EICAR-Test-File" && (string)x[11] == "1");
                Assert.Contains(lstRows, x => (string)x[1] == m_sListedName && (string)x[11] == "2");
                Assert.Contains(m_oMain.oScannerUI.oScanEngine.DFinalResultList["EICAR-Test-File"], x => x.Value_1.ToLower() == Path.Combine(m_sDir, "eicar.com").ToLower());

                // Scan status, deep with the custom settings' items: this test's folder.
                cGlobal.oScanParams.CustomScanItems.Clear();
                cGlobal.oScanParams.CustomScanItems.Add(new KeyValuePair<string, int>(m_sDir, 1));
                cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                cGlobal.oScanSettings.SaveCustomScanSettings(true);
                ChooseOnStatusPage(false, true);
                Scan(() => m_oMain.oScanStatus.LoadBaseScanner(false));
                Assert.Equal(cEnums.eScanType.DeepScan, m_oMain.oScannerUI.oScanEngine.ScanType);
                Assert.Contains("EICAR-Test-File", Found());
                Assert.Contains(m_sListedName, m_oMain.oScannerUI.oScanEngine.DFinalResultList.Keys);
            });
        }
    }
}
