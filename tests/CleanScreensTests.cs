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
using AdvancedSystemProtector.Forms;
using AdvancedSystemProtector.Nags;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;
using Xunit;
using static Tests.WinFormsPosting;

namespace Tests
{
    /// <summary>
    /// The results screen after a quick scan from the home screen, as its page calls it: details
    /// and a false-positive report, the ignore list, the exported log, and the clean on the trial
    /// path with the finish screen. The running main window is made as StartTests makes it; modal
    /// dialogs are answered by a timer on its thread.
    /// </summary>
    public class CleanScreensTests : IDisposable
    {
        private const string EICAR = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";
        private const BindingFlags ANY = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        private static readonly string s_ArchivePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
        private static readonly byte[] s_Archive = File.ReadAllBytes(s_ArchivePath);

        private readonly string m_sTag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string m_sDir;
        private readonly string m_sListed;
        private readonly List<string> m_lstMessages = new List<string>();
        private Action<Form[]> m_fnDialogs = f => { };
        private frmMain m_oMain;

        public CleanScreensTests()
        {
            m_sDir = Path.Combine(Path.GetTempPath(), "aspclean_" + m_sTag);
            m_sListed = "Test.Listed." + m_sTag;
            Directory.CreateDirectory(m_sDir);
            File.WriteAllText(Path.Combine(m_sDir, "eicar.com"), EICAR);
            File.WriteAllText(Path.Combine(m_sDir, "tool.exe"), "a file listed by its path " + m_sTag);
            // The shipped database (EICAR listed) and a path signature of this test's own.
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            Assert.True(new cScanEngine().ExtractDatabase());
            string sPath = Path.Combine(m_sDir, "tool.exe").ToLower();
            new cFileCacheManager().ValidateFilePath(ref sPath);
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(new CUtils().GetDatabasePath(), EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware))))
            {
                oConnection.Open();
                foreach (var oSql in new[] { Tuple.Create("INSERT INTO Spyware (SpywareId, ThreatLevel, Category, SpywareName) VALUES (900002, 2, 1, @p)", (object)new CUtils().EncryptString(m_sListed)),
                                             Tuple.Create("INSERT INTO FilePaths (key, value) VALUES (900002, @p)", (object)BitConverter.GetBytes(Crc64New.Compute(0, Encoding.Default.GetBytes(sPath)))) })
                {
                    using (SQLiteCommand oCommand = new SQLiteCommand(oSql.Item1, oConnection))
                    {
                        oCommand.Parameters.AddWithValue("@p", oSql.Item2);
                        oCommand.ExecuteNonQuery();
                    }
                }
            }
            cGlobal.oRegSettings.OneTimeCleanDateTime = string.Empty;
            // The categories' names, as LoadCategoryFromIni reads them beside the program.
            foreach (string sLine in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Category.ini")).Where(x => x.Contains("=")))
            {
                string[] arrParts = sLine.Split('=')[1].Split(',');
                cGlobal.dCategoryStrings[sLine.Split('=')[0]] = new KeyValuePair<string, string>(arrParts.First(), arrParts.Last());
            }
        }

        public void Dispose()
        {
            new cScanEngine().QuarantineDeleteSpyware(string.Join(";", new[] { "EICAR-Test-File", m_sListed }));
            Directory.Delete(m_sDir, true);
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            cGlobal.oRegSettings.OneTimeCleanDateTime = string.Empty;
            cGlobal.b_SCAN_STARTED = cGlobal.b_CONTROLS_DISABLED = false;
        }

        #region Helpers

        /// <summary>
        /// Runs the steps on the running main window (its quick scan covers this test's folder); a
        /// timer answers message boxes (kept in m_lstMessages) and hands other dialogs to m_fnDialogs.
        /// </summary>
        private void OnMain(Action oSteps)
        {
            StartTests.RunMain(new string[0], oMain =>
            {
                WinFormsPosting.ToThisThread();
                m_oMain = oMain;
                System.Windows.Forms.Timer oAnswer = new System.Windows.Forms.Timer { Interval = 100 };
                oAnswer.Tick += (s, e) =>
                {
                    Form[] arrOpen = Application.OpenForms.Cast<Form>().ToArray();
                    foreach (Form oBox in arrOpen.Where(f => f.Modal && f.GetType().Name == "MessageBoxForm"))
                    {
                        m_lstMessages.Add(Convert.ToString(oBox.GetType().GetField("msgbox_text", ANY).GetValue(oBox)));
                        oBox.DialogResult = DialogResult.OK;
                    }
                    m_fnDialogs(arrOpen);
                };
                oAnswer.Start();
                try { oSteps(); }
                finally { oAnswer.Stop(); oAnswer.Dispose(); }
            }, oMain => oMain.oScannerUI.oScanEngine.QuickScanDirectoryList = new List<string> { m_sDir });
        }

        private static object Field(object oObject, string sName)
        {
            return oObject.GetType().GetField(sName, ANY).GetValue(oObject);
        }

        private cWebBrowser.cPage Page
        {
            get { return (cWebBrowser.cPage)(object)m_oMain.oResultScreenUI.webResult.Document; }
        }

        private List<object[]> Calls(string sFunction)
        {
            return Page.ScriptCalls.Where(x => x.Key == sFunction).Select(x => x.Value).ToList();
        }

        /// <summary>
        /// A quick scan from the home screen, then the results as the scan-status screen opens
        /// them; the page's rows start ticked (insertInTable writes them checked).
        /// </summary>
        private void ScanAndShowResults()
        {
            int nDone = ((cWebBrowser.cPage)(object)m_oMain.oScannerUI.webScaner.Document).ScriptCalls.Count(x => x.Key == "ScanResult");
            m_oMain.oHomeUI.LoadBaseScanner(false);
            Assert.True(WaitFor(() => !cGlobal.b_SCAN_STARTED && ((cWebBrowser.cPage)(object)m_oMain.oScannerUI.webScaner.Document).ScriptCalls.Count(x => x.Key == "ScanResult") > nDone));
            Assert.True(WaitFor(() => !((System.ComponentModel.BackgroundWorker)Field(m_oMain, "bgwScan")).IsBusy && !cGlobal.b_CONTROLS_DISABLED));
            Page.ScriptCalls.Clear();
            m_oMain.oScanStatus.LoadBaseLastScanResults();
            Assert.True(m_oMain.oResultScreenUI.Visible);
            foreach (object[] arrRow in Calls("insertInTable"))
                Tick("chk" + arrRow[1], true);
        }

        private void Tick(string sId, bool bChecked)
        {
            Page.GetElementById(sId).SetAttribute("checked", bChecked ? "checked" : string.Empty);
        }

        #endregion

        [Fact]
        public void DetailsListTheItem_FalsePositiveReachesTheWebService_WindowsSettingsOpenTheirDialog()
        {
            string sStore = Path.Combine(m_sDir, "webservice");
            Directory.CreateDirectory(sStore);
            string sKey = @"software\aspcleantest_" + m_sTag;
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(sKey))
                oKey.SetValue("DisableTaskMgr", 1);
            // a Windows setting the scan checks (cRegistrySections' own key paths are hidden strings)
            cRegistrySections.lstRegDetails.Clear();
            cRegistrySections.lstRegDetails.Add(new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Manager, Registry.CurrentUser.ToString(), sKey, "0", "DisableTaskMgr", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None));
            List<string> lstListed = new List<string>();
            cFoundItems oRowItem = null;
            int nWinSettings = 0;
            try
            {
                using (new ReplacementServer("webservice.py", 58084, "--store \"" + sStore + "\""))
                {
                    OnMain(() =>
                    {
                        ScanAndShowResults();
                        string[] arrEmails = { "not-an-address", "user@example.com" };
                        int nSent = 0;
                        m_fnDialogs = arrOpen =>
                        {
                            frmViewDetails oDetails = arrOpen.OfType<frmViewDetails>().FirstOrDefault(f => f.Visible);
                            if (oDetails != null && lstListed.Count == 0)
                            {
                                DataGridView oGrid = (DataGridView)Field(oDetails, "dgRegistryValue");
                                lstListed.AddRange(oGrid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[0].Value)));
                                oRowItem = (cFoundItems)oGrid.Rows[0].Cells[1].Value;
                                oDetails.BeginInvoke(new MethodInvoker(() => oDetails.GetType().GetMethod("cbtnExit_Click", ANY).Invoke(oDetails, new object[] { null, EventArgs.Empty })));
                            }
                            frmSubmitFeedback oFeedback = arrOpen.OfType<frmSubmitFeedback>().FirstOrDefault(f => f.Visible);
                            Button oOk = oFeedback == null ? null : (Button)Field(oFeedback, "OKButton");
                            if (oOk != null && oOk.Enabled && nSent < 2 && m_lstMessages.Count == nSent)
                            {
                                // first a malformed address (refused before any call), then a good one
                                ((TextBox)Field(oFeedback, "m_EmailAddress")).Text = arrEmails[nSent++];
                                ((RichTextBox)Field(oFeedback, "rtbComments")).Text = "my own tool";
                                oFeedback.BeginInvoke(new MethodInvoker(oOk.PerformClick));
                            }
                            frmWindowsSettings oWinSettings = arrOpen.OfType<frmWindowsSettings>().FirstOrDefault(f => f.Visible);
                            if (oWinSettings != null)
                            {
                                nWinSettings = oWinSettings.DtResultsOfWinSettings.Values.Sum(v => v.Count);
                                oWinSettings.Close();
                            }
                        };
                        m_oMain.oResultScreenUI.viewDetails("EICAR-Test-File");
                        // The details' menu raises the report for its row (ReportFPWindow), which
                        // closes the details inside their own modal loop and opens the feedback form
                        // in it: Mono's loop then waits for the disposed details for ever, so the
                        // report is raised here for the row's item, as the menu raises it, after the
                        // details closed.
                        m_oMain.oResultScreenUI.GetType().GetMethod("ReportFPWindow", ANY).Invoke(m_oMain.oResultScreenUI, new object[] { m_oMain.oResultScreenUI, oRowItem });
                        Assert.Equal(2, m_lstMessages.Count);

                        // Windows settings: their own dialog, over the engine's entries (Mono's
                        // browser has no page, so it closes with them as they were). Ticked, they
                        // stay to be fixed and the row stays ticked; unticked, they are skipped
                        // and the row stays unticked.
                        string sWinSettings = cRegistrySections.MalwareName_For_WindowsSettings;
                        Assert.Contains(Calls("insertInTable"), x => (string)x[1] == sWinSettings && (string)x[4] == "Windows setting");
                        m_oMain.oResultScreenUI.viewDetails(sWinSettings);
                        Assert.Equal("True", Page.GetElementById("chk" + sWinSettings).GetAttribute("checked"));
                        Tick("chk" + sWinSettings, false);
                        m_oMain.oResultScreenUI.ResultCheckChange(sWinSettings);
                        m_oMain.oResultScreenUI.viewDetails(sWinSettings);
                        Assert.Equal("False", Page.GetElementById("chk" + sWinSettings).GetAttribute("checked"));
                        Assert.Equal("False", Page.GetElementById("chkAll").GetAttribute("checked"));
                        Assert.All(m_oMain.oScannerUI.oScanEngine.DFinalResultList[sWinSettings], x => Assert.Equal(cEnums.eActionType.Skipped, x.ActionPerformed));
                    });
                }
            }
            finally
            {
                cRegistrySections.lstRegDetails.Clear();
                cRegistrySections.lstErrorRegDetails.Clear();
                Registry.CurrentUser.DeleteSubKeyTree(sKey, false);
            }
            Assert.Equal(new[] { Path.Combine(m_sDir, "eicar.com") }, lstListed);
            Assert.Equal(1, nWinSettings);
            Assert.Equal(cResourceManager.LoadString("v562323784"), m_lstMessages[0]);
            string sReport = File.ReadAllText(Directory.GetFiles(sStore, "*-ReportFalsePostive.txt").Single());
            Assert.Contains("EICAR-Test-File", sReport);
            Assert.Contains("user%40example.com", sReport);
        }

        [Fact]
        public void AddToIgnoreList_StopsAtTheHiddenIgnoreListStrings_ResultsStay()
        {
            OnMain(() =>
            {
                ScanAndShowResults();
                int nItems = m_oMain.oScannerUI.TotalItemCount;
                m_oMain.oResultScreenUI.loadAddToIgnoreList("EICAR-Test-File", "Virus");
                // The ignore list's database and statements are hidden strings: the engine's
                // AddToIgnoreList fails at its first statement, the screen says so and keeps the row.
                Assert.Equal(new[] { cResourceManager.LoadString("IDS_FAIL_SPY_ADD_TO_IGNORELIST") }, m_lstMessages);
                Assert.Equal(nItems, m_oMain.oScannerUI.TotalItemCount);
                Assert.All(m_oMain.oScannerUI.oScanEngine.DFinalResultList["EICAR-Test-File"], x => Assert.NotEqual(cEnums.eActionType.Ignored, x.ActionPerformed));
                Assert.Empty(Calls("removeRowById"));
            });
        }

        [Fact]
        public void ExportLog_WritesTheReportThroughItsStyleSheet()
        {
            // the style sheet ships beside the program; the screen reads it where an installer puts it
            string sXsl = Path.Combine(new CUtils().getCommonAppDataApplicationPath(), "Log.Xsl");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.Xsl"), sXsl, true);
            string sSaveAs = Path.Combine(m_sDir, "report.html"), sLog = null;
            OnMain(() =>
            {
                ScanAndShowResults();
                m_fnDialogs = arrOpen =>
                {
                    Form oSave = arrOpen.FirstOrDefault(f => f.Modal && f.GetType().FullName.EndsWith("CommonDialog+DialogForm"));
                    if (oSave == null) return;
                    oSave.Controls.OfType<ComboBox>().Single(c => c.Text == "ScanLog.html").Text = sSaveAs;
                    oSave.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                };
                // The scan's log takes its extension from a hidden string, while the scan history
                // names it with the log extension: the report cannot read it, and the screen says so.
                File.Delete(sLog = cGlobal.oScanSettings.ShowLastScanLogDetails().LogPath); // (an earlier run's)
                m_oMain.oResultScreenUI.LoadExportLog();
                Assert.Equal(new[] { cResourceManager.LoadString("IDS_SAVE_LOG_FAIL") }, m_lstMessages);
                Assert.False(File.Exists(sSaveAs));
                // With the log where the history names it, the report goes through the style sheet.
                Assert.True(new cSerializer().SerializeToXML(m_oMain.oScannerUI.oScanEngine.DFinalResultList, sLog));
                m_oMain.oResultScreenUI.LoadExportLog();
            });
            File.Delete(sXsl);
            File.Delete(sLog);
            Assert.Equal(cResourceManager.LoadString("IDS_SAVE_LOG_SUCCESS"), m_lstMessages[1]);
            string sPage = File.ReadAllText(sSaveAs);
            Assert.Contains("<html>", sPage);
            Assert.Contains("EICAR-Test-File", sPage);
            Assert.Contains(m_sListed, sPage);
        }

        [Fact]
        public void CleanOnTheTrialPath_QuarantinesTheCheckedItems_ThenTheFinishScreen()
        {
            string sEicar = Path.Combine(m_sDir, "eicar.com"), sTool = Path.Combine(m_sDir, "tool.exe");
            List<Type> lstNags = new List<Type>();
            OnMain(() =>
            {
                ScanAndShowResults();
                Form oSeen = null;
                m_fnDialogs = arrOpen =>
                {
                    // the free-clean offer is taken; the nag past its 24 hours is closed
                    Form oNag = arrOpen.FirstOrDefault(f => f.Visible && (f is Free24HoursCleanNag || f is AfterFree24HoursCleanNag));
                    if (oNag == null || oNag == oSeen) return;
                    oSeen = oNag;
                    lstNags.Add(oNag.GetType());
                    oNag.BeginInvoke(oNag is Free24HoursCleanNag ? new MethodInvoker(((Free24HoursCleanNag)oNag).Start24FreeClean) : new MethodInvoker(oNag.Close));
                };
                System.ComponentModel.BackgroundWorker oClean = (System.ComponentModel.BackgroundWorker)Field(m_oMain, "bgwCleanSpyware");

                // nothing checked: the screen asks for one, nothing is cleaned
                Tick("chkAll", false);
                m_oMain.oResultScreenUI.CheckAll();
                Assert.Equal("False", Page.GetElementById("chk" + m_sListed).GetAttribute("checked"));
                m_oMain.oResultScreenUI.CleanSpywares();
                Assert.Equal(new[] { cResourceManager.LoadString("IDS_SELECT_ATLEAST_ONE_SPYWARE_TO_CLEAN") }, m_lstMessages);
                Assert.Empty(lstNags);

                // all checked, but the free clean began more than 24 hours ago: after the offer,
                // the nag that ends it; nothing is cleaned
                Tick("chkAll", true);
                m_oMain.oResultScreenUI.CheckAll();
                cGlobal.oRegSettings.OneTimeCleanDateTime = DateTime.Now.AddHours(-25).ToString("dd-MM-yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                m_oMain.oResultScreenUI.CleanSpywares();
                Assert.Equal(new[] { typeof(Free24HoursCleanNag), typeof(AfterFree24HoursCleanNag) }, lstNags);
                Assert.True(File.Exists(sEicar));
                cGlobal.oRegSettings.OneTimeCleanDateTime = string.Empty;

                // then one unchecked: the free-clean offer (unregistered, no trial items), then
                // only the checked item is quarantined
                Tick("chk" + m_sListed, false);
                m_oMain.oResultScreenUI.ResultCheckChange(m_sListed);
                Assert.Equal("False", Page.GetElementById("chkAll").GetAttribute("checked"));
                m_oMain.oResultScreenUI.CleanSpywares();
                Assert.True(WaitFor(() => lstNags.Count == 3 && !oClean.IsBusy && !cGlobal.b_CONTROLS_DISABLED));
                Assert.False(File.Exists(sEicar));
                Assert.True(File.Exists(sTool));
                Assert.Equal(cEnums.eActionType.Quarantine, m_oMain.oScannerUI.oScanEngine.DFinalResultList["EICAR-Test-File"][0].ActionPerformed);
                Assert.Equal(1, m_oMain.oScannerUI.TotalItemCount);
                // unregistered and not English (the language's code is a hidden string): the
                // finish screen, with the number of items left
                Assert.True(m_oMain.oFinishUI.Visible);
                cWebBrowser.cPage oFinish = (cWebBrowser.cPage)(object)((cWebBrowser)Field(m_oMain.oFinishUI, "Browser")).Document;
                Assert.Equal(1, Convert.ToInt32(oFinish.ScriptCalls.Last(c => c.Key == "SetNumbers").Value[0]));
                Assert.False(string.IsNullOrEmpty(cGlobal.oRegSettings.OneTimeCleanDateTime));

                // the item left, all checked: once everything is cleaned, the cleaned screen
                ScanAndShowResults();
                m_oMain.oResultScreenUI.CleanSpywares();
                Assert.True(WaitFor(() => lstNags.Count == 4 && !oClean.IsBusy && !cGlobal.b_CONTROLS_DISABLED));
                Assert.False(File.Exists(sTool));
                Assert.Equal(0, m_oMain.oScannerUI.TotalItemCount);
                Assert.True(m_oMain.oFinishCleanUI.Visible);
            });
            string sArchives = Path.Combine(new CUtils().getAppDataApplicationPath(), cGlobal.QUARANTINE_FOLDERNAME);
            Assert.True(File.Exists(Path.Combine(sArchives, "EICAR-Test-File" + cGlobal.QUARANTINE_FILE_EXT)));
            Assert.True(File.Exists(Path.Combine(sArchives, m_sListed + cGlobal.QUARANTINE_FILE_EXT)));
        }
    }
}
