/*
 * Drives the quarantine screen of one shared main window from end to end. Each test writes files
 * in its own temp folder and plants signatures for them. It then runs a file-only custom scan that
 * quarantines the files and records the scan in the history, and calls the screen's private
 * handlers on the window's thread. OnScreen runs those steps while a WinForms timer answers every
 * modal box or save dialog and collects the message texts the tests assert on. A per-test tag in
 * spyware names, folders and log names keeps each test's rows apart from everything else the
 * screen lists. Dispose removes the tagged spyware from quarantine, the saved logs and the folder,
 * and writes back the database archive snapshot.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AdvancedSystemProtector;
using AdvancedSystemProtector.UserControls;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The quarantine screen (ShowScreen(3, …)) of a running main window, driven through
    /// ucQuarantine's own handlers as its buttons, grid clicks and tabs call them. What it lists
    /// comes from a clean of files made for the test and from the scan history of past scans.
    /// </summary>
    public class QuarantineScreenTests : IDisposable, IClassFixture<QuarantineScreenTests.MainWindow>
    {
        /// <summary>
        /// The running main window, one for the class as the program has one: started on its STA
        /// thread when a test first opens the screen (after that test's scans, which its start-up
        /// work would race with), closed after the last test.
        /// </summary>
        public class MainWindow : IDisposable
        {
            /// <summary>
            /// Stays null until a test first reads Window, so tests that never open the screen
            /// start no window.
            /// </summary>
            private frmMain m_oMain;

            public frmMain Window
            {
                get
                {
                    if (m_oMain == null)
                    {
                        // The event makes the getter wait until the constructor has run on the new
                        // thread, so callers never see a null window.
                        ManualResetEvent oReady = new ManualResetEvent(false);
                        Thread oThread = new Thread(() =>
                        {
                            // Constructing the form on the new thread makes that thread its owner.
                            // Application.Run with no form keeps its message loop going until
                            // ExitThread is called.
                            m_oMain = new frmMain(new string[0], false);
                            oReady.Set();
                            Application.Run();
                        });
                        // Windows Forms needs a single-threaded apartment for its dialogs and
                        // controls.
                        oThread.SetApartmentState(ApartmentState.STA);
                        // A background thread cannot keep the test process alive if the window is
                        // never closed.
                        oThread.IsBackground = true;
                        oThread.Start();
                        oReady.WaitOne();
                    }
                    return m_oMain;
                }
            }

            public void Dispose()
            {
                // Dispose has to run on the owning thread. ExitThread then ends Application.Run so
                // that the thread can finish.
                if (m_oMain != null)
                    m_oMain.Invoke(new Action(() => { m_oMain.Dispose(); Application.ExitThread(); }));
            }
        }

        /// <summary>
        /// The database archive beside the test binaries is read once, when the class loads.
        /// </summary>
        private static readonly string s_ArchivePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
        private static readonly byte[] s_Archive = File.ReadAllBytes(s_ArchivePath);

        /// <summary>
        /// Eight hex characters tag this test's spyware names, folder and log names. The tests
        /// filter grid rows with EndsWith(m_sTag).
        /// </summary>
        private readonly string m_sTag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string m_sDir;
        /// <summary>
        /// Each name is listed once, even when several files share it, and Dispose deletes them all
        /// from quarantine in a single call.
        /// </summary>
        private readonly List<string> m_lstNames = new List<string>();
        /// <summary>
        /// Full log paths in lower case, the form the log grid's LogPath column is compared
        /// against.
        /// </summary>
        private readonly List<string> m_lstLogs = new List<string>();
        /// <summary>
        /// Texts of every message box Answer closed, in the order they appeared.
        /// </summary>
        private readonly List<string> m_lstMessages = new List<string>();
        private string m_sSaveAs;
        /// <summary>
        /// Counts the signatures planted by this instance; ids run from 31 upward, one per file.
        /// </summary>
        private int m_nIds;
        private frmMain m_oMain;
        private ucQuarantine m_oScreen;

        private readonly MainWindow m_oWindow;

        public QuarantineScreenTests(MainWindow oWindow)
        {
            m_oWindow = oWindow;
            m_sDir = Path.Combine(Path.GetTempPath(), "aspquarui_" + m_sTag);
            Directory.CreateDirectory(m_sDir);
            // Writing the snapshot back before and after each test gives every test the same
            // starting archive, whatever an earlier scan or clean changed.
            File.WriteAllBytes(s_ArchivePath, s_Archive);
        }

        public void Dispose()
        {
            // Names are joined with ";" so that one call removes every spyware this test
            // quarantined; the call is skipped when no scan ran.
            if (m_lstNames.Count > 0)
                new cScanEngine().QuarantineDeleteSpyware(string.Join(";", m_lstNames));
            foreach (string sLog in m_lstLogs)
                cGlobal.oScanSettings.DeleteLog(sLog);
            Directory.Delete(m_sDir, true);
            File.WriteAllBytes(s_ArchivePath, s_Archive);
        }

        #region Helpers

        /// <summary>Runs the steps on the main window's thread, the page's calls as they come.</summary>
        private void OnScreen(Action oSteps)
        {
            // The first call here may start the window, which comes after the test's scans as the
            // MainWindow comment requires.
            m_oMain = m_oWindow.Window;
            m_oScreen = m_oMain.oQuarantineUI;
            Exception oError = null;
            m_oMain.Invoke(new Action(() =>
            {
                // A Forms timer ticks on the window's thread even while a modal box runs its own
                // message loop. Every 100 ms it lets Answer close the box that is blocking the
                // handler.
                System.Windows.Forms.Timer oAnswer = new System.Windows.Forms.Timer { Interval = 100 };
                oAnswer.Tick += (s, e) => Answer();
                oAnswer.Start();
                try { oSteps(); }
                catch (Exception ex) { oError = ex; }
                finally { oAnswer.Stop(); oAnswer.Dispose(); }
            }));
            // The error is rethrown off the window's thread with the messages seen so far, which
            // usually tell why a step failed.
            if (oError != null)
                throw new Exception("On the screen (messages: " + string.Join(" | ", m_lstMessages) + "): " + oError.Message, oError);
        }

        /// <summary>
        /// Answers what the screen opens modally: a message box is read and answered Yes (OK), the
        /// save dialog is given m_sSaveAs and saved.
        /// </summary>
        private void Answer()
        {
            // only the boxes of the main window's thread: another test's window may have its own
            foreach (Form oOpen in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !f.InvokeRequired).ToList())
            {
                if (oOpen.GetType().Name == "MessageBoxForm")
                {
                    // The message box form keeps its text in a private field, read here by
                    // reflection.
                    m_lstMessages.Add(Convert.ToString(oOpen.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oOpen)));
                    // Setting DialogResult on a modal form closes it and returns Yes to the code
                    // that showed it.
                    oOpen.DialogResult = DialogResult.Yes;
                }
                else if (oOpen.GetType().FullName.EndsWith("CommonDialog+DialogForm"))
                {
                    // The file name box first shows the default name "MultilogReport"; it is
                    // replaced by the target path before Save is clicked.
                    oOpen.Controls.OfType<ComboBox>().Single(c => c.Text == "MultilogReport").Text = m_sSaveAs;
                    oOpen.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                }
            }
        }

        /// <summary>Calls a handler of the screen as its control's event does (sender: that control).</summary>
        private void Handler(string sName, object oArgs = null, string sSender = null)
        {
            // By default the sender is the screen itself; otherwise it is the control held in the
            // named field.
            object oSender = sSender == null ? m_oScreen : Part<object>(sSender);
            // Handlers are private, so they are found by name. Missing arguments become
            // EventArgs.Empty, as a plain Click would pass.
            m_oScreen.GetType().GetMethod(sName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m_oScreen, new[] { oSender, oArgs ?? EventArgs.Empty });
        }

        /// <summary>A click on a grid's check-box header: its cell flips, then the grid's handler runs.</summary>
        private void HeaderClick(DataGridView oGrid, string sHandler)
        {
            // Column 0, row -1 is the check-box header, clicked with the left button at (5, 5)
            // inside it.
            DataGridViewCellMouseEventArgs oClick = new DataGridViewCellMouseEventArgs(0, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            // Calling the header cell's protected OnMouseClick flips its check state as a real
            // click would, before the grid's own handler reads that state.
            typeof(DataGridViewCell).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oGrid.Columns[0].HeaderCell, new object[] { oClick });
            Handler(sHandler, oClick, FieldOf(oGrid));
        }

        private string FieldOf(Control oControl)
        {
            // Matches by reference against every private field. First throws if the control is
            // held in none of them.
            return m_oScreen.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).First(f => f.GetValue(m_oScreen) == oControl).Name;
        }

        private T Part<T>(string sName)
        {
            return (T)m_oScreen.GetType().GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_oScreen);
        }

        /// <summary>Lets the message loop run until the condition holds (or 60 s pass, for a loaded machine).</summary>
        private static void WaitFor(Func<bool> fnDone)
        {
            // 3000 rounds of 20 ms give the 60 seconds. DoEvents lets the background worker's
            // completion and the answering timer run, since this loop is itself on the window's
            // thread. On timeout it just returns and the asserts that follow fail.
            for (int i = 0; i < 3000 && !fnDone(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>The spyware names a grid lists in its column 1, with their rows.</summary>
        private static Dictionary<string, DataGridViewRow> Listed(DataGridView oGrid)
        {
            // Grouping first means a name that appears on several rows keeps its first row instead
            // of throwing a duplicate-key error.
            return oGrid.Rows.Cast<DataGridViewRow>().GroupBy(r => Convert.ToString(r.Cells[1].Value)).ToDictionary(g => g.Key, g => g.First());
        }

        private string MakeFile(string sRelativePath, byte[] arrContent)
        {
            string sPath = Path.Combine(m_sDir, sRelativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllBytes(sPath, arrContent);
            return sPath;
        }

        private static void AddSignature(int nId, string sName, string sFile)
        {
            // The path is lower-cased and tokenised as the file scan treats it, so the CRC stored
            // here matches the one the scan computes.
            string sNormal = sFile.ToLower();
            new cFileCacheManager().ValidateFilePath(ref sNormal);
            // Writes into the Spyware database in the program's database folder, where the scan
            // looks up signatures.
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(new CUtils().GetDatabasePath(), EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware))))
            {
                oConnection.Open();
                foreach (string sSql in new[] { "INSERT INTO Spyware (SpywareId, ThreatLevel, Category, SpywareName) VALUES (@p0, 2, 1, @p1)", "INSERT INTO FilePaths (key, value) VALUES (@p0, @p2)" })
                    using (SQLiteCommand oCommand = new SQLiteCommand(sSql, oConnection))
                    {
                        oCommand.Parameters.AddWithValue("@p0", nId);
                        // The name is stored encrypted, as the scan expects to read it.
                        oCommand.Parameters.AddWithValue("@p1", new CUtils().EncryptString(sName));
                        // The key is the CRC64 of the path's ANSI bytes, stored as its eight bytes
                        // in BitConverter order.
                        oCommand.Parameters.AddWithValue("@p2", BitConverter.GetBytes(Crc64New.Compute(0, Encoding.Default.GetBytes(sNormal))));
                        oCommand.ExecuteNonQuery();
                    }
            }
        }

        /// <summary>
        /// A custom scan of the test folder finds the files of the given spyware names and the
        /// clean quarantines them; the scan is kept in the scan history as the main window keeps
        /// it when a scan completes (its results serialized as its log, then SaveLastScanLogDetails).
        /// </summary>
        private Dictionary<string, byte[]> ScanAndClean(params string[] arrFiles)
        {
            Dictionary<string, byte[]> dicFiles = new Dictionary<string, byte[]>();
            cScanEngine oEngine = new cScanEngine();
            Assert.True(oEngine.ExtractDatabase());
            for (int i = 0; i < arrFiles.Length; i++)
            {
                // Each entry is "short name|relative path", for example "ListA|a/one.exe" becomes
                // spyware "Test.ListA.<tag>" with its file at a/one.exe in the test folder.
                string[] arrNameFile = arrFiles[i].Split('|');
                string sName = "Test." + arrNameFile[0] + "." + m_sTag;
                if (!m_lstNames.Contains(sName))
                    m_lstNames.Add(sName);
                // The entry text plus a new GUID makes every file's content different, so a
                // restore can be checked byte for byte.
                byte[] arrBytes = Encoding.UTF8.GetBytes(arrFiles[i] + Guid.NewGuid());
                string sFile = MakeFile(arrNameFile[1], arrBytes);
                dicFiles[sFile] = arrBytes;
                AddSignature(31 + m_nIds++, sName, sFile);
            }
            oEngine.AllowScanFileSystem = oEngine.AllowQuarantine = true;
            // Only the file system is scanned and quarantine is allowed, so the results hold just
            // what the custom path turns up.
            oEngine.AllowScanRegistry = oEngine.AllowScanMemory = oEngine.AllowScanCookies = oEngine.AllowScanWindowsSettings = oEngine.AllowScanFileFix = false;
            oEngine.ScanType = cEnums.eScanType.CustomScan;
            oEngine.CustomFilePathList = new[] { m_sDir };
            // Prerequisites, scan, loading the results and then the clean must run in this order;
            // the clean works on the loaded results.
            Assert.True(oEngine.LoadPrerequisites());
            Assert.True(oEngine.InitializeScan());
            oEngine.LoadResults();
            oEngine.RemoveSpywares(false);
            // Every planted file being gone shows the clean moved all of them into quarantine.
            Assert.All(dicFiles.Keys, f => Assert.False(File.Exists(f)));

            // The log name carries the tag and the number of logs saved so far, so two scans in
            // one test give two names.
            string sLog = "quarui_" + m_sTag + "_" + m_lstLogs.Count + ".xml";
            Assert.True(new cSerializer().SerializeToXML(oEngine.DFinalResultList, sLog));
            // Adds up the items in every result group. That sum is saved as both the found and the
            // cleaned count, which the log grid shows as TotalFound.
            int nFound = oEngine.DFinalResultList.Sum(x => x.Value.Count);
            cGlobal.oScanSettings.SaveLastScanLogDetails(sLog, nFound, nFound, true, 2, oEngine.FileScanCount, "00:00:01");
            // Kept as a full lower-case path because that is how the log grid's LogPath cells are
            // compared.
            m_lstLogs.Add(Path.Combine(new CUtils().getUserAppDataLogPath(), sLog).ToLower());
            return dicFiles;
        }

        private string Name(string sShort)
        {
            return "Test." + sShort + "." + m_sTag;
        }

        #endregion

        [Fact]
        public void TheListShowsTheCleanedItemsBySpyware_TheHeaderChecksEveryRow()
        {
            // ListA gets two files, one in a nested folder, and ListB gets one, so the grid should
            // show counts of 2 and 1.
            ScanAndClean("ListA|a/one.exe", "ListA|a/deeper/two.exe", "ListB|b/three.dll");
            OnScreen(() =>
            {
                m_oMain.ShowScreen(3, 3);
                DataGridView oGrid = Part<DataGridView>("dgrQuarantineList");
                Dictionary<string, DataGridViewRow> dicRows = Listed(oGrid);
                // the count of items sits in the hidden column 2
                Assert.Equal(2, Convert.ToInt32(dicRows[Name("ListA")].Cells[2].Value));
                Assert.Equal(1, Convert.ToInt32(dicRows[Name("ListB")].Cells[2].Value));
                Assert.True(Part<cMultiResButton>("btnRestoreQuarantine").Enabled);

                // the header check box checks every row, a second click unchecks them
                HeaderClick(oGrid, "dgrQuarantineList_ColumnHeaderMouseClick");
                Assert.All(oGrid.Rows.Cast<DataGridViewRow>(), r => Assert.True(Convert.ToBoolean(r.Cells[0].Value)));
                HeaderClick(oGrid, "dgrQuarantineList_ColumnHeaderMouseClick");
                Assert.All(oGrid.Rows.Cast<DataGridViewRow>(), r => Assert.False(Convert.ToBoolean(r.Cells[0].Value)));
            });
        }

        // And the harmless mistake: restore with nothing checked
        [Fact]
        public void RestoreTheCheckedItems_FilesBackWithTheirBytes_NothingCheckedIsRefused()
        {
            // Kept is quarantined with the others but never checked, so it must remain in
            // quarantine.
            Dictionary<string, byte[]> dicFiles = ScanAndClean("RestA|r/one.exe", "RestA|r/sub/two.exe", "RestB|r/three.exe", "Kept|r/kept.exe");
            OnScreen(() =>
            {
                m_oMain.ShowScreen(3, 3);
                DataGridView oGrid = Part<DataGridView>("dgrQuarantineList");
                // With nothing checked, the only result is one refusal message, and all three
                // tagged rows stay listed.
                Handler("btnRestoreQuarantine_Click");
                Assert.Equal(new[] { cResourceManager.LoadString("msgNoItemSelected") }, m_lstMessages);
                Assert.Equal(3, Listed(oGrid).Keys.Count(k => k.EndsWith(m_sTag)));

                m_lstMessages.Clear();
                // A click on cell 0 of a row toggles that row's check box.
                Handler("dgrQuarantineList_CellClick", new DataGridViewCellEventArgs(0, Listed(oGrid)[Name("RestA")].Index), "dgrQuarantineList");
                Handler("dgrQuarantineList_CellClick", new DataGridViewCellEventArgs(0, Listed(oGrid)[Name("RestB")].Index), "dgrQuarantineList");
                Handler("btnRestoreQuarantine_Click");
                // Two messages are expected, the confirmation (answered Yes) and the result, and
                // the background worker must also be finished before the grid is read.
                WaitFor(() => m_lstMessages.Count >= 2 && !Part<System.ComponentModel.BackgroundWorker>("bgQuarantine").IsBusy);
                Assert.Equal(cResourceManager.LoadString("msgRestoreQuarintine"), m_lstMessages[0]);
                Assert.Equal(new[] { Name("Kept") }, Listed(oGrid).Keys.Where(k => k.EndsWith(m_sTag)));
            });
            // Restored files must come back at their original paths with the bytes they were
            // written with.
            foreach (KeyValuePair<string, byte[]> kvp in dicFiles.Where(f => !f.Key.EndsWith("kept.exe")))
                Assert.Equal(kvp.Value, File.ReadAllBytes(kvp.Key));
            Assert.False(File.Exists(Path.Combine(m_sDir, "r/kept.exe")));
        }

        [Fact]
        public void RemoveTheCheckedItems_TheyLeaveTheQuarantine()
        {
            ScanAndClean("DelA|d/one.exe", "DelB|d/two.exe", "Stays|d/stays.exe");
            // Quarantine keeps one archive per spyware in this folder, named after the spyware
            // plus the quarantine extension.
            string sArchives = Path.Combine(new CUtils().getAppDataApplicationPath(), cGlobal.QUARANTINE_FOLDERNAME);
            OnScreen(() =>
            {
                m_oMain.ShowScreen(3, 3);
                DataGridView oGrid = Part<DataGridView>("dgrQuarantineList");
                Handler("dgrQuarantineList_CellClick", new DataGridViewCellEventArgs(0, Listed(oGrid)[Name("DelA")].Index), "dgrQuarantineList");
                Handler("dgrQuarantineList_CellClick", new DataGridViewCellEventArgs(0, Listed(oGrid)[Name("DelB")].Index), "dgrQuarantineList");
                Handler("btnRemoveQuarantine_Click");
                WaitFor(() => m_lstMessages.Count >= 2 && !Part<System.ComponentModel.BackgroundWorker>("bgQuarantine").IsBusy);
                Assert.Equal(cResourceManager.LoadString("msgDeleteFromQuarintine"), m_lstMessages[0]);
                Assert.Equal(new[] { Name("Stays") }, Listed(oGrid).Keys.Where(k => k.EndsWith(m_sTag)));
            });
            // Removing a checked spyware deletes its archive, while an unchecked one keeps its
            // archive.
            Assert.False(File.Exists(Path.Combine(sArchives, Name("DelA") + cGlobal.QUARANTINE_FILE_EXT)));
            Assert.False(File.Exists(Path.Combine(sArchives, Name("DelB") + cGlobal.QUARANTINE_FILE_EXT)));
            Assert.True(File.Exists(Path.Combine(sArchives, Name("Stays") + cGlobal.QUARANTINE_FILE_EXT)));
            // Removed items are not put back on disk.
            Assert.False(File.Exists(Path.Combine(m_sDir, "d/one.exe")));
        }

        [Fact]
        public void IgnoreListTab_StopsAtTheHiddenIgnoreListStrings()
        {
            OnScreen(() =>
            {
                m_oMain.ShowScreen(3, 3);
                Handler("btnExclusionList_Click");
                // The button switches the tab control to its second page, index 1.
                Assert.Equal(1, Part<cTab>("tabctrlQuarantineIgnoreList").SelectedIndex);
                // The ignore list's database, table and statements are hidden strings: no table
                // is found, so the tab lists nothing and its remove button is off; a remove with
                // nothing checked is refused.
                Assert.Equal(0, Part<DataGridView>("dgrExclusionList").RowCount);
                Assert.False(Part<cMultiResButton>("btnRemoveFromList").Enabled);
                Handler("btnRemoveFromList_Click");
                Assert.Equal(new[] { cResourceManager.LoadString("msgNoItemSelected") }, m_lstMessages);
            });
        }

        [Fact]
        public void ScanLogsTab_ListsViewsSavesAndRemovesLogs_KeepsAutoSubmit()
        {
            // Two scans make two logs, with one and two found items, which the TotalFound column
            // must show.
            ScanAndClean("LogA|l/one.exe");
            ScanAndClean("LogB|l/two.exe", "LogB|l/three.exe");
            // the viewer's style sheet, shipped beside the program, where the installer puts it
            string sXsl = Path.Combine(new CUtils().getCommonAppDataApplicationPath(), "LogViewer.xsl");
            // The viewer turns the log into a page with this style sheet, so it is copied to the
            // common app-data folder for the test and deleted at the end.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogViewer.xsl"), sXsl, true);
            m_sSaveAs = Path.Combine(m_sDir, "report.html");
            // The current auto-submit setting is saved first so that the finally block can write
            // it back.
            bool bAutoSubmit = cGlobal.oScanSettings.AutoSendLogs;
            // the save dialog takes its filter from the language strings
            Dictionary<string, string> dicStrings = cGlobal.dResStrings;
            new cResourceManager(new cLanguageSettings("en", "EN", "English", Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "English.ini"), "", 12, (int)cEnums.LanguageIdentifier.Lang_English, null, "")).LoadStringsFromIni();
            try
            {
                OnScreen(() =>
                {
                    m_oMain.ShowScreen(3, 3);
                    Handler("tabBtnLogList_Click");
                    DataGridView oGrid = Part<DataGridView>("dgrLogList");
                    // Rows are keyed by log path; ToDictionary throws if two rows share a path.
                    Dictionary<string, DataGridViewRow> dicRows = oGrid.Rows.Cast<DataGridViewRow>().ToDictionary(r => Convert.ToString(r.Cells[(int)ucQuarantine.eLogListCol.LogPath].Value));
                    Assert.Equal("1", Convert.ToString(dicRows[m_lstLogs[0]].Cells[(int)ucQuarantine.eLogListCol.TotalFound].Value));
                    Assert.Equal("2", Convert.ToString(dicRows[m_lstLogs[1]].Cells[(int)ucQuarantine.eLogListCol.TotalFound].Value));

                    // View: the log goes through the report and the viewer's style sheet to a
                    // page in ExecuteLog, handed to the browser (none here: that start only fails).
                    Handler("dgrLogList_CellContentClick", new DataGridViewCellEventArgs((int)ucQuarantine.eLogListCol.ViewLog, dicRows[m_lstLogs[1]].Index), "dgrLogList");
                    // Exactly one page is expected in ExecuteLog, and it must list the spyware
                    // from the viewed log.
                    string sPage = Directory.GetFiles(Path.Combine(new CUtils().getUserAppDataLogPath(), "ExecuteLog"), "*.html").Single();
                    Assert.Contains("<td>" + Name("LogB") + "</td>", File.ReadAllText(sPage));

                    // Save the checked logs as one report (btnMailLog_Click)
                    Handler("dgrLogList_CellClick", new DataGridViewCellEventArgs(0, dicRows[m_lstLogs[0]].Index), "dgrLogList");
                    Handler("dgrLogList_CellClick", new DataGridViewCellEventArgs(0, dicRows[m_lstLogs[1]].Index), "dgrLogList");
                    Handler("btnMailLog_Click");
                    Assert.Equal(new[] { cResourceManager.LoadString("msgLogSaved") }, m_lstMessages);
                    // Splitting on "<h2>" and taking one away counts the headings: one for each of
                    // the two checked logs.
                    Assert.Equal(2, File.ReadAllText(m_sSaveAs).Split(new[] { "<h2>" }, StringSplitOptions.None).Length - 1);
                    Assert.Contains("<td>" + Name("LogA") + "</td>", File.ReadAllText(m_sSaveAs));

                    // Remove the checked logs: rows and files go
                    m_lstMessages.Clear();
                    // The two log rows are still checked from the save above, so both are removed.
                    Handler("btnRemoveLog_Click");
                    Assert.Equal(new[] { cResourceManager.LoadString("msgDeleteSelectedLogMsg") }, m_lstMessages);
                    Assert.DoesNotContain(oGrid.Rows.Cast<DataGridViewRow>(), r => m_lstLogs.Contains(Convert.ToString(r.Cells[(int)ucQuarantine.eLogListCol.LogPath].Value)));
                    Assert.All(m_lstLogs, l => Assert.False(File.Exists(l)));

                    // The auto-submit setting is saved with the general settings
                    cCheckBox chkAuto = Part<cCheckBox>("chkAutoSubmit");
                    // The box is flipped before the handler runs because the handler saves
                    // whatever state it finds.
                    chkAuto.Checked = !bAutoSubmit;
                    Handler("chkAutoSubmit_Click");
                });
                // A fresh settings object read from storage shows that the flipped value was saved
                // and not just held in memory.
                cScanSettings oSaved = new cScanSettings();
                oSaved.ShowGeneralSettings();
                Assert.Equal(!bAutoSubmit, oSaved.AutoSendLogs);
            }
            finally
            {
                // Strings, the auto-submit setting and the style sheet are restored even when an
                // assert fails.
                cGlobal.dResStrings = dicStrings;
                cGlobal.oScanSettings.AutoSendLogs = bAutoSubmit;
                cGlobal.oScanSettings.SaveGeneralSettings();
                File.Delete(sXsl);
            }
        }
    }
}
