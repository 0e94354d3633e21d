/*
 * Drives the application's stand-alone dialogs and licence nags through their named controls and
 * public handler methods, then checks what each one shows, writes or returns. Each test instance
 * gets its own temporary folder and its own XDG_DATA_HOME, set in the constructor and undone in
 * Dispose. Shared global state is saved before each test changes it and restored in finally
 * blocks: language settings, the web-service URL, the host-shield flag, the registry-detail lists
 * and the database archive. Two helpers pump the message loop. Answering closes modal message
 * boxes and records their texts, and WaitFor spins until a form is disposed or 15 s pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AdvancedSystemProtector;
using AdvancedSystemProtector.AspManager;
using AdvancedSystemProtector.Forms;
using AdvancedSystemProtector.Nags;
using AdvancedSystemProtector.UserControls;
using HomeClientExports;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.RegistryUtils;
using ScanEngine.StartupManager;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-alone dialogs and nags, driven through their own controls and the public methods
    /// their pages call (Mono's WebBrowser shows no page), in the virtual display.
    /// </summary>
    public class DialogsTests : IDisposable
    {
        /// <summary>
        /// Only the value named DialogsTestTool under this key is touched. The add-program test
        /// writes it, and Dispose deletes it.
        /// </summary>
        private const string RUNONCE_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce";
        // a port of these tests' own for the web service's replacement, so that other runs on this machine do not answer
        private const int WEBSERVICE_PORT = 58184;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder under a
        /// fresh GUID, with no dashes because of the "N" format.
        /// </summary>
        private readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "dialogstests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor overrides the variable, so Dispose can put it back. If it
        /// was unset, this is null, and setting null removes the variable again.
        /// </summary>
        private readonly string m_sOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public DialogsTests()
        {
            // Created first, because the programs, stores and data folder used by the tests all
            // live beneath it.
            Directory.CreateDirectory(m_sTemp);
            // the start-up manager keeps log-on tasks in the Task Scheduler stand-in's store here
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_sTemp, "data"));
        }

        public void Dispose()
        {
            // OpenSubKey gives null when the key is absent, hence the check. Passing false to
            // DeleteValue means a test that never wrote the value does not make Dispose throw.
            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(RUNONCE_KEY, true))
                if (oKey != null)
                    oKey.DeleteValue("DialogsTestTool", false);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_sOldData);
            // The recursive delete removes everything the tests created under the folder,
            // including the startup data kept beneath XDG_DATA_HOME.
            Directory.Delete(m_sTemp, true);
        }

        private static T Find<T>(Control oParent, string sName) where T : Control
        {
            // Controls.Find with true searches nested containers too, and the first match is
            // taken. A misspelt name yields an empty array, so the test fails with an index error,
            // not a null control.
            return (T)oParent.Controls.Find(sName, true)[0];
        }

        /// <summary>
        /// Runs an action while the modal message boxes it opens are closed after a moment; their
        /// texts are returned.
        /// </summary>
        private static List<string> Answering(Action oAction)
        {
            List<string> lstTexts = new List<string>();
            // A WinForms timer ticks on the UI thread, including inside the nested loop a modal
            // box runs. Every 200 ms it can close a box while oAction is still blocked in
            // ShowDialog.
            System.Windows.Forms.Timer oCloser = new System.Windows.Forms.Timer { Interval = 200 };
            oCloser.Tick += (s, e) =>
            {
                // The matching forms are copied with ToList before closing, because Close changes
                // Application.OpenForms during the loop. Boxes are recognised by the type name of
                // the platform's message-box form and must be modal.
                foreach (Form oOpen in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // The shown text sits in a private field of that form and is read by
                    // reflection. If the field were absent, GetField would return null and the
                    // tick would throw.
                    lstTexts.Add(Convert.ToString(oOpen.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oOpen)));
                    oOpen.Close();
                }
            };
            oCloser.Start();
            // The timer is stopped in finally even when the action throws, so no later code has
            // its boxes closed unexpectedly.
            try { oAction(); }
            finally { oCloser.Stop(); oCloser.Dispose(); }
            return lstTexts;
        }

        /// <summary>Lets the message loop run until the condition holds (or 15 s pass).</summary>
        private static void WaitFor(Func<bool> fnDone)
        {
            // At most 750 rounds of 20 ms, about 15 s. On timeout it returns quietly, so callers
            // assert the condition again afterwards.
            for (int i = 0; i < 750 && !fnDone(); i++)
            {
                // DoEvents lets posted completions and form closes run on this thread between the
                // checks.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private string Program(string sName)
        {
            string sPath = Path.Combine(m_sTemp, sName);
            // Writes a one-line shell script so a real file exists at the path handed to the
            // dialogs and the startup manager.
            File.WriteAllText(sPath, "#!/bin/sh\n");
            return sPath;
        }

        [Fact]
        public void EachDialogOpens()
        {
            // The original language is kept so it can be put back after the loop. Every form is
            // built under English strings.
            cLanguageSettings oOldLanguage = cGlobal.oScanSettings.CurrentLangSettings;
            cGlobal.oScanSettings.CurrentLangSettings = English();
            // The same path is passed as the first and fourth arguments, and the remaining
            // optional parts are null.
            cFoundItems oItem = new cFoundItems("/tmp/tool.exe", null, null, "/tmp/tool.exe", cEnums.eDbType.Md5, cEnums.ePackedType.NotPacked);
            Form[] aForms =
            {
                new frmAddStartupProgram(), new frmStartupViewDetails(new cSMGlobal.STARTUP_PROGRAM { Item = "Tool", FilePath = "/tmp/tool.exe" }, "Publisher"),
                new frmSubmitFeedback(oItem, cEnums.eFeedbackType.ReportFalsePositive), new frmSubmitFeedback(null, cEnums.eFeedbackType.SubmitSample),
                new frmShieldNotify(cEnums.eShieldType.HostFileMonitor), new frmShieldTrial(), new frmTrailNag(1, 1), new frmTrailNagPartialClean(2, 1, 1),
                new frmBeforeCleanNag(1, 1), new frmBeforeClose(), new Free24HoursCleanNag(1, 1), new AfterFree24HoursCleanNag(), new frmWindowsSettings(),
                new frmShowLog(), new CreateResourceFile()
            };
            // Each form is shown, given one DoEvents pass so its Load runs, and checked visible.
            // The type name is the failure message, so a failing form is named.
            foreach (Form oForm in aForms)
            {
                oForm.Show();
                Application.DoEvents();
                Assert.True(oForm.Visible, oForm.GetType().Name);
                oForm.Close();
            }
            // Form1 is only made: its Load downloads a video from an outside address
            new Form1().Dispose();
            cGlobal.oScanSettings.CurrentLangSettings = oOldLanguage;
        }

        /// <summary>The language the main window chooses at start-up on an English system.</summary>
        private static cLanguageSettings English()
        {
            // Builds a new settings object on each call, so tests that change it never share an
            // instance.
            return new cLanguageSettings("en", "en", "English", "English.ini", string.Empty, 0, cEnums.LanguageIdentifier.Lang_English, null, "{0}: {1}");
        }

        [Fact]
        public void AddStartupProgram_AddsThroughTheStartupManager_EmptyPathRefused()
        {
            // Two distinct files, one for the RunOnce entry and one for the log-on entry.
            string sTool = Program("tool.exe"), sAgent = Program("agent.exe");
            frmAddStartupProgram oForm = new frmAddStartupProgram();
            oForm.InitControl();
            oForm.Show();
            // nothing chosen: the refusal comes in a message box and the dialog stays open
            Find<TextBox>(oForm, "txtItemName").Text = "DialogsTestTool";
            // No path has been chosen yet, so the click is refused. Exactly one message box must
            // appear, carrying that resource string.
            List<string> lstRefused = Answering(() => Find<Button>(oForm, "bAdd").PerformClick());
            Assert.Equal(new[] { cResourceManager.LoadString("frmAddStartupProgram_Alias10") }, lstRefused);
            // A refused add leaves AddedItemName empty and keeps the form alive for another try.
            Assert.Equal(string.Empty, oForm.AddedItemName);
            Assert.False(oForm.IsDisposed);

            // for the current user, once: the RunOnce key
            Find<ComboBox>(oForm, "cbxUserType").SelectedIndex = 1;
            Find<ComboBox>(oForm, "cbxStartType").SelectedIndex = 1;
            Find<TextBox>(oForm, "txtPath").Text = sTool;
            Find<Button>(oForm, "bAdd").PerformClick();
            Assert.Equal("DialogsTestTool", oForm.AddedItemName);
            // A successful add both records the name and disposes the dialog.
            Assert.True(oForm.IsDisposed);
            // OpenSubKey returns null if the key was never created, which would end the test with
            // a null error instead of a mismatch.
            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(RUNONCE_KEY))
                Assert.Equal(sTool, oKey.GetValue("DialogsTestTool"));

            // the dialog's defaults (all users, at every start) make a log-on task here (major version above 5)
            frmAddStartupProgram oSecond = new frmAddStartupProgram();
            oSecond.InitControl();
            oSecond.Show();
            Find<TextBox>(oSecond, "txtItemName").Text = "DialogsTestAgent";
            Find<TextBox>(oSecond, "txtPath").Text = sAgent;
            Find<Button>(oSecond, "bAdd").PerformClick();
            Assert.Equal("DialogsTestAgent", oSecond.AddedItemName);
            // The entry is read back through a fresh manager. Single fails on zero or duplicate
            // matches, and the data it reads lives under this test's XDG_DATA_HOME.
            Assert.Equal(sAgent, new cStartupManager().GetStatupInfo().Single(p => p.Item == "DialogsTestAgent").FilePath);
        }

        [Fact]
        public void StartupViewDetails_ShowsTheEntryAsTheListReadsIt()
        {
            string sTool = Program("viewer.exe");
            // Added with "/quiet" as its argument, then read back so the dialog gets the entry
            // exactly as the list builds it.
            new cStartupManager().AddInStartupList("DialogsTestViewer", sTool, "/quiet", cSMGlobal.eUserType.CurrentUser, cSMGlobal.eStartType.Run);
            cSMGlobal.STARTUP_PROGRAM oItem = new cStartupManager().GetStatupInfo().Single(p => p.Item == "DialogsTestViewer");
            oItem.IsInfected = cSMGlobal.eScanStatus.Infected;
            oItem.InfectionName = "Test.Startup";

            // The second constructor argument becomes the first cell of the status row, as the
            // fourth-row assertion below confirms.
            frmStartupViewDetails oForm = new frmStartupViewDetails(oItem, cResourceManager.LoadString("IDS_LNK_INFECTION_STATUS"));
            oForm.Show();
            DataGridView oGrid = Find<DataGridView>(oForm, "dgvHistory");
            Assert.Equal("DialogsTestViewer", Find<Label>(oForm, "lblCaption").Text);
            // Each row is flattened into its first two cells as strings. Convert.ToString turns a
            // null cell into an empty string.
            string[][] aRows = oGrid.Rows.Cast<DataGridViewRow>().Select(r => new[] { Convert.ToString(r.Cells[0].Value), Convert.ToString(r.Cells[1].Value) }).ToArray();
            // The publisher read back may be null, so it is compared as empty text.
            Assert.Equal(new[] { cResourceManager.LoadString("IDS_PUBLISHER"), oItem.Publisher ?? string.Empty }, aRows[0]);
            // The command row holds only the path; the "/quiet" argument given when adding is not
            // part of it.
            Assert.Equal(new[] { cResourceManager.LoadString("IDS_COMMAND"), sTool }, aRows[1]);
            Assert.Equal(new[] { cResourceManager.LoadString("IDS_STATUS_CURRENT_STATUS"), cResourceManager.LoadString("IDS_ENABLED") }, aRows[2]);
            Assert.Equal(new[] { cResourceManager.LoadString("IDS_LNK_INFECTION_STATUS"), cResourceManager.LoadString("IDS_INFECTED") }, aRows[3]);
            Assert.Equal(new[] { cResourceManager.LoadString("IDS_TERMINAL_MALWARE"), "Test.Startup" }, aRows[4]);
            oForm.Close();

            // a clean entry without a malware name has four rows
            oItem.IsInfected = cSMGlobal.eScanStatus.Clean;
            oItem.InfectionName = string.Empty;
            frmStartupViewDetails oClean = new frmStartupViewDetails(oItem, "Status");
            // RowCount is read without showing the form, so the rows are filled when the form is
            // constructed.
            Assert.Equal(4, Find<DataGridView>(oClean, "dgvHistory").RowCount);
            Assert.Equal(cResourceManager.LoadString("IDS_CLEAN"), Find<DataGridView>(oClean, "dgvHistory").Rows[3].Cells[1].Value);
            oClean.Close();
        }

        [Fact]
        public void SubmitFeedback_FalsePositiveReachesTheWebService_OversizedSampleRefused()
        {
            // The folder is passed to the server script, which writes each received report there
            // as a file.
            string sStore = Path.Combine(m_sTemp, "store");
            Directory.CreateDirectory(sStore);
            string sOldUrl = cGlobal.AppSettings["ASP_MANAGER_URL"];
            // Points the client at this test's own port. If the configured URL lacks ":58084/",
            // Replace leaves it unchanged.
            cGlobal.AppSettings["ASP_MANAGER_URL"] = sOldUrl.Replace(":58084/", ":" + WEBSERVICE_PORT + "/");
            // the service client is made once and kept: made again here, and after the test
            cAspManagerHolder.oAspManager = null;
            WinFormsPosting.ToThisThread();
            try
            {
                // SpywareName and FoundArea are set because the report is later searched for the
                // name.
                cFoundItems oItem = new cFoundItems(Path.Combine(m_sTemp, "tool.exe"), null, null, Path.Combine(m_sTemp, "tool.exe"), cEnums.eDbType.Md5, cEnums.ePackedType.NotPacked) { SpywareName = "Test.FalseAlarm", FoundArea = cEnums.eScanArea.FileSystem };
                List<string> lstAnswers;
                // The server lives only for this block, so the report file is complete by the time
                // it is read below.
                using (new ReplacementServer("webservice.py", WEBSERVICE_PORT, "--store \"" + sStore + "\""))
                {
                    frmSubmitFeedback oForm = new frmSubmitFeedback(oItem, cEnums.eFeedbackType.ReportFalsePositive);
                    oForm.Show();
                    Assert.Equal(oItem.Value_1, Find<TextBox>(oForm, "m_FileName").Text);
                    Find<TextBox>(oForm, "m_EmailAddress").Text = "user@example.com";
                    Find<RichTextBox>(oForm, "rtbComments").Text = "a tool of mine";
                    // The click sends the report. WaitFor keeps the loop running until the form
                    // disposes itself, while Answering closes and records the message box shown on
                    // the way.
                    lstAnswers = Answering(() =>
                    {
                        Find<Button>(oForm, "OKButton").PerformClick();
                        WaitFor(() => oForm.IsDisposed);
                    });
                    Assert.True(oForm.IsDisposed);
                }
                // the thank-you message (its text is a hidden string)
                Assert.Equal(new[] { cResourceManager.LoadString("v889889") }, lstAnswers);
                // Single requires exactly one report file, matched by the suffix that the store
                // gives this feedback type.
                string sReport = File.ReadAllText(Directory.GetFiles(sStore, "*-ReportFalsePostive.txt").Single());
                Assert.Contains("Test.FalseAlarm", sReport);
                // The address appears URL-encoded, with the at sign as %40, so the report holds
                // the form-encoded request body.
                Assert.Contains("user%40example.com", sReport);

                // a sample over 5 MB is refused before anything is sent
                string sSample = Path.Combine(m_sTemp, "big.bin");
                using (FileStream oStream = File.Create(sSample))
                    oStream.SetLength(5 * 1024 * 1024 + 1);
                frmSubmitFeedback oSample = new frmSubmitFeedback(null, cEnums.eFeedbackType.SubmitSample);
                oSample.Show();
                Find<TextBox>(oSample, "m_FileName").Text = sSample;
                // The refusal text is the resource string formatted with 5. It is the only box,
                // and no request follows it.
                Assert.Equal(new[] { string.Format(cResourceManager.LoadString("v4984668728"), 5) }, Answering(() => Find<Button>(oSample, "OKButton").PerformClick()));
                // The button stays enabled after the refusal, so another file can be picked.
                Assert.True(Find<Button>(oSample, "OKButton").Enabled);
                // An empty store shows that nothing reached the server for this sample.
                Assert.Empty(Directory.GetFiles(sStore, "*SubmitSamples*"));
                oSample.Close();
            }
            finally
            {
                // The URL is restored and the held client is cleared again, so the next use builds
                // a client against the original address.
                cGlobal.AppSettings["ASP_MANAGER_URL"] = sOldUrl;
                cAspManagerHolder.oAspManager = null;
            }
        }

        [Fact]
        public void LicenceNags_EachActionDoesWhatItsHandlerWrites_NonePassesTheLicenceCheck()
        {
            // the purchase page opens through the system's browser opener, which this machine lacks
            Action<Action> fnBuy = fnAction => Assert.Contains("cGlobal.BuyNow", Assert.Throws<Win32Exception>(fnAction).StackTrace);

            frmTrailNag oTrial = new frmTrailNag(3, 2);
            oTrial.Show();
            fnBuy(oTrial.BuyNow);
            // Buying does not close the trial nag.
            Assert.False(oTrial.IsDisposed);
            oTrial.ShowRegistration();
            Assert.True(oTrial.ShowRegistrationForm && oTrial.IsDisposed);
            frmTrailNag oLearn = new frmTrailNag(3, 2);
            oLearn.Show();
            oLearn.LearnMore();
            // LearnMore sets only the finish-screen flag and closes the nag, unlike
            // ShowRegistration above.
            Assert.True(oLearn.ShowFinishScreen && !oLearn.ShowRegistrationForm && oLearn.IsDisposed);

            frmTrailNagPartialClean oPartial = new frmTrailNagPartialClean(3, 2, 1);
            oPartial.Show();
            fnBuy(oPartial.BuyNow);
            oPartial.ShowRegistration();
            Assert.True(oPartial.ShowRegistrationForm && oPartial.IsDisposed);

            frmBeforeCleanNag oBeforeClean = new frmBeforeCleanNag(3, 2);
            oBeforeClean.Show();
            fnBuy(oBeforeClean.BuyNow);
            oBeforeClean.CleanSpywares();
            // Cleaning answers Yes and does not ask for registration.
            Assert.Equal(DialogResult.Yes, oBeforeClean.DialogResult);
            Assert.False(oBeforeClean.ShowRegistrationForm);
            frmBeforeCleanNag oRegister = new frmBeforeCleanNag(3, 2);
            oRegister.Show();
            oRegister.ShowRegistration();
            Assert.True(oRegister.ShowRegistrationForm && oRegister.IsDisposed);

            frmBeforeClose oClose = new frmBeforeClose();
            oClose.Show();
            fnBuy(oClose.BuyNow);
            oClose.frmClose();
            // frmClose answers No, while MainClose on a second instance answers Yes.
            Assert.Equal(DialogResult.No, oClose.DialogResult);
            frmBeforeClose oExit = new frmBeforeClose();
            oExit.Show();
            oExit.MainClose();
            Assert.Equal(DialogResult.Yes, oExit.DialogResult);

            Free24HoursCleanNag oFree = new Free24HoursCleanNag(3, 2);
            oFree.Show();
            // the browser start throws before the registration is asked for
            fnBuy(oFree.BuyNow);
            Assert.False(oFree.ShowRegistrationForm);
            oFree.Start24FreeClean();
            // The free clean sets only its own flag and closes the nag.
            Assert.True(oFree.StartFreeClean && !oFree.ShowRegistrationForm && oFree.IsDisposed);
            Free24HoursCleanNag oFreeRegister = new Free24HoursCleanNag(3, 2);
            oFreeRegister.Show();
            oFreeRegister.ShowRegistration();
            // Registration is flagged without starting the free clean.
            Assert.True(oFreeRegister.ShowRegistrationForm && !oFreeRegister.StartFreeClean);

            // once the free clean is over: buy, or register in the main window (none is open here)
            AfterFree24HoursCleanNag oAfter = new AfterFree24HoursCleanNag();
            oAfter.Show();
            fnBuy(oAfter.BuyNow);
            Assert.False(oAfter.IsDisposed);
            oAfter.ShowRegistration();
            // ShowRegistration closes this nag without starting a free clean.
            Assert.True(oAfter.IsDisposed && !oAfter.StartFreeClean);

            frmShieldTrial oShield = new frmShieldTrial();
            oShield.Show();
            fnBuy(oShield.BuyNow);
            oShield.frmClose();
            Assert.True(oShield.IsDisposed && !oShield.ShowRegistrationForm);

            // Both registration checks stay false after all these actions, so none of them
            // registered the product.
            Assert.False(cGlobal.cRegDetails.IsRegistered);
            Assert.False(APIControllerNew.nRegistered);
        }

        [Fact]
        public void CreateResourceFile_ListsTheFilesItLooksFor()
        {
            string sScan = Path.Combine(m_sTemp, "res");
            // Two language folders, four files with extensionless names and a readme.txt; the
            // readme is the one file left out of the count below.
            foreach (string sFile in new[] { "en/ascii", "de/ascii", "en/policy", "en/mime", "en/readme.txt" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(sScan, sFile)));
                File.WriteAllText(Path.Combine(sScan, sFile), "x");
            }
            CreateResourceFile oForm = new CreateResourceFile();
            oForm.Show();
            // Both folders are typed with backslashes, as a user would enter them, while the files
            // live under slash paths.
            Find<TextBox>(oForm, "txtScanLocation").Text = sScan.Replace('/', '\\');
            Find<TextBox>(oForm, "txtRedundantLocation").Text = sScan.Replace('/', '\\');
            // The first run's single message box carries the count: the two ascii files, policy
            // and mime make "4".
            List<string> lstCount = Answering(() => Find<Button>(oForm, "btnCreateFile").PerformClick());
            string[] asLines = Find<RichTextBox>(oForm, "richTextBox1").Text.Split('\n');
            // the redundant location typed with a trailing separator cuts the same; left empty, nothing is cut
            foreach (string sRedundant in new[] { sScan.Replace('/', '\\') + "\\", string.Empty })
            {
                Find<TextBox>(oForm, "txtRedundantLocation").Text = sRedundant;
                Answering(() => Find<Button>(oForm, "btnCreateFile").PerformClick());
                // With a redundant prefix, with or without a trailing backslash, the fourth column
                // is the relative part. With none, it is the full path as listed.
                Assert.EndsWith(sRedundant.Length > 0 ? "\tde/ascii\t" : "\t" + sScan + "/de/ascii\t", Find<RichTextBox>(oForm, "richTextBox1").Text.Split('\n')[0]);
            }
            oForm.Close();
            // Mono lists a folder given with backslashes as that folder, a slash and the rest: the
            // name column takes what follows the last backslash
            string sBase = sScan.Replace('/', '\\');
            // Both values were captured during the first run, so they are checked after the form
            // has closed.
            Assert.Equal(new[] { "4" }, lstCount);
            // Columns are list path, upper-case type, typed folder and relative name. de comes
            // before en, empty lines fall between the groups, and readme.txt gives no row.
            Assert.Equal(new[]
            {
                "res/de/ascii\tASCII\t" + sBase + "\tde/ascii\t", "res/en/ascii\tASCII\t" + sBase + "\ten/ascii\t", "",
                "res/en/policy\tPOLICY\t" + sBase + "\ten/policy\t", "", "", "",
                "res/en/mime\tMIME\t" + sBase + "\ten/mime\t", "", ""
            }, asLines);

            // a scan folder that does not exist writes nothing
            CreateResourceFile oNone = new CreateResourceFile();
            oNone.Show();
            Find<TextBox>(oNone, "txtScanLocation").Text = Path.Combine(m_sTemp, "missing");
            // A missing scan folder shows no message box and leaves the text box empty.
            Assert.Empty(Answering(() => Find<Button>(oNone, "btnCreateFile").PerformClick()));
            Assert.Equal(string.Empty, Find<RichTextBox>(oNone, "richTextBox1").Text);
            oNone.Close();
        }

        [Fact]
        public void ShieldToast_BlockRevertsTheHostsFile_AllowKeepsIt()
        {
            string sHosts = Path.Combine(m_sTemp, "hosts");
            // The baseline uses CRLF line ends, so the exact-text comparisons below depend on
            // them.
            const string BASELINE = "# hosts\r\n127.0.0.1 localhost\r\n10.0.0.1 intranet\r\n";
            File.WriteAllText(sHosts, BASELINE);
            // The flag is kept and restored in finally; it is switched on for the shield test.
            bool bOldEnabled = cGlobal.oScanSettings.HostShieldEnabled;
            cGlobal.oScanSettings.HostShieldEnabled = true;
            ucShields oShields = new ucShields();
            // Mono has no System folder, so the shield's own path is the relative drivers\etc\hosts;
            // it watches a hosts file of the test's instead
            typeof(ucShields).GetField("sHostFilePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(oShields, sHosts);
            try
            {
                // the baseline is read before the watcher is pointed at that missing folder
                Assert.ThrowsAny<ArgumentException>(() => oShields.InitFileMon());

                // a program adds an entry: the toast names it; Block writes the baseline back
                File.AppendAllText(sHosts, "6.6.6.6 bank.example\r\n");
                // CompareHostFiles is called directly, taking the watcher event's place, so the
                // toast comes from the same comparison.
                frmShieldNotify oToast = Toast(oShields.CompareHostFiles);
                Assert.Equal(cEnums.eShieldType.HostFileMonitor, oToast.ShieldType);
                // The detail names the host first and the address second, the reverse of the
                // line's order in the file.
                Assert.Equal("bank.example 6.6.6.6", oToast.ShieldActualDetail);
                Assert.Equal(cResourceManager.LoadString("TXT_SHIELD_NAG_BLOCK_ACTION_TEXT"), oToast.cbtnBlock.Text);
                oToast.cbtnBlock.PerformClick();
                // The loop keeps running until the toast disposes itself after the click.
                WaitFor(() => oToast.IsDisposed);
                Assert.True(oToast.IsDisposed);
                Assert.Equal(BASELINE, File.ReadAllText(sHosts));

                // again, allowed: the file is kept and becomes the baseline, so no toast follows
                File.AppendAllText(sHosts, "6.6.6.6 bank.example\r\n");
                frmShieldNotify oAllowed = Toast(oShields.CompareHostFiles);
                oAllowed.cbtnAllow.PerformClick();
                WaitFor(() => oAllowed.IsDisposed);
                Assert.True(oAllowed.IsDisposed);
                Assert.Equal(BASELINE + "6.6.6.6 bank.example\r\n", File.ReadAllText(sHosts));
                // After Allow, the changed file is the new baseline, so a further comparison opens
                // no toast.
                Assert.Null(Toast(oShields.CompareHostFiles));
                // Neither action added an entry to the shield event list.
                Assert.Empty(cGlobal.oScanSettings.ShieldEventList);
            }
            finally
            {
                cGlobal.oScanSettings.HostShieldEnabled = bOldEnabled;
                oShields.Dispose();
            }
        }

        /// <summary>The shield's toast that an action opens, or null.</summary>
        private static frmShieldNotify Toast(Action oAction)
        {
            oAction();
            Application.DoEvents();
            // Only one live toast may be open; SingleOrDefault throws if a leftover toast is still
            // undisposed.
            return Application.OpenForms.OfType<frmShieldNotify>().SingleOrDefault(f => !f.IsDisposed);
        }

        [Fact]
        public void HomeClient_ReportsOnlyWhileTheBundleHostRuns()
        {
            // no host: nothing is sent and no error is reported
            Assert.Equal((ulong)HomeClient.RPC_ERR_CODES.RPC_ERR_NO_ERROR, HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_SCANNING, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0));
            Assert.Equal((ulong)HomeClient.RPC_ERR_CODES.RPC_ERR_NO_ERROR, HomeClient.RpcSetProgress_(0, 6, "/tmp/a.exe", string.Empty, 1, 0, 0));

            // with a process of the host's name running, the calls go to Communication.dll, which
            // is Windows-only: progress logs the failure and still answers no error, the state
            // call hands it to its caller
            string sHost = Path.Combine(m_sTemp, cGlobal.POWER_BUNDLE_EXE);
            // Copies sleep under the host's executable name and marks it executable, so a process
            // of that name exists; the argument 30 keeps it alive for 30 s.
            File.Copy("/bin/sleep", sHost);
            System.Diagnostics.Process.Start("chmod", "+x " + sHost).WaitForExit();
            System.Diagnostics.Process oHost = System.Diagnostics.Process.Start(sHost, "30");
            try
            {
                Assert.Equal((ulong)HomeClient.RPC_ERR_CODES.RPC_ERR_NO_ERROR, HomeClient.RpcSetProgress_(0, 6, "/tmp/a.exe", string.Empty, 1, 0, 0));
                // The state call lets the missing-library exception reach the caller, while the
                // progress call above still answered no error.
                Assert.Throws<DllNotFoundException>(() => HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_SCANNING, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0));
            }
            finally
            {
                // The process is killed and waited for, so no process of that name outlives the
                // test.
                oHost.Kill();
                oHost.WaitForExit();
            }
        }

        [Fact]
        public void WindowsSettings_ListsTheScansResults_AndTheEnginesFixChangesThem()
        {
            // A random 8-character segment keeps runs apart. Everything from that segment down is
            // deleted in finally.
            string sKey = @"software\aspdialogstest_" + Guid.NewGuid().ToString("N").Substring(0, 8) + @"\policies\system";
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(sKey))
            {
                oKey.SetValue("DisableTaskMgr", 1);
                oKey.SetValue("DisableRegistryTools", 1);
            }
            cLanguageSettings oOldLanguage = cGlobal.oScanSettings.CurrentLangSettings;
            cGlobal.oScanSettings.CurrentLangSettings = English();
            // The archive's bytes are read now and written back in finally, so the file ends as it
            // began.
            string sArchive = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
            byte[] abArchive = File.ReadAllBytes(sArchive);
            // The registry-detail lists are static, so they are emptied first and afterwards to
            // keep other tests' entries out.
            cRegistrySections.lstRegDetails.Clear();
            cRegistrySections.lstErrorRegDetails.Clear();
            try
            {
                // the scan finds the two settings (cRegistrySections' own key paths are hidden
                // strings) and a test file (the engine cleans only where it counted infections,
                // and it counts no Windows setting)
                string sEicar = Path.Combine(m_sTemp, "scan", "eicar.com");
                Directory.CreateDirectory(Path.GetDirectoryName(sEicar));
                // The standard antivirus test string, which gives the engine a file infection to
                // clean.
                File.WriteAllText(sEicar, @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*");
                cScanEngine oEngine = new cScanEngine();
                Assert.True(oEngine.ExtractDatabase());
                // Only the file system, Windows settings and quarantine stay on, so the results
                // hold just the test file and the two settings.
                oEngine.AllowScanRegistry = oEngine.AllowScanMemory = oEngine.AllowScanCookies = oEngine.AllowScanFileFix = false;
                oEngine.AllowScanFileSystem = oEngine.AllowScanWindowsSettings = oEngine.AllowQuarantine = true;
                oEngine.ScanType = cEnums.eScanType.CustomScan;
                oEngine.CustomFilePathList = new[] { Path.GetDirectoryName(sEicar) };
                // Both entries point at the test key, with "0" as the value to change to. The
                // final assertion expects both values to be 0.
                cRegistrySections.lstRegDetails.Add(new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Manager, Registry.CurrentUser.ToString(), sKey, "0", "DisableTaskMgr", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None));
                cRegistrySections.lstRegDetails.Add(new cRegistryDetails(cEnums.eWindowsSettingSection.Registry_Tools, Registry.CurrentUser.ToString(), sKey, "0", "DisableRegistryTools", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None));
                Assert.True(oEngine.LoadPrerequisites());
                Assert.True(oEngine.InitializeScan());
                // LoadResults fills DFinalResultList, which the dialog is given next.
                oEngine.LoadResults();

                // as the result screen opens it: the engine's Windows-settings results
                frmWindowsSettings oForm = new frmWindowsSettings
                {
                    DtResultsOfWinSettings = oEngine.DFinalResultList.Where(x => x.Value[0].FoundArea == cEnums.eScanArea.WindowsSettings).ToDictionary(x => x.Key, x => x.Value)
                };
                oForm.Show();
                // the page is told the number of results
                Assert.Equal("2", oForm.GetStrings()[4]);
                // Mono's WebBrowser has no page, so the rows cannot be drawn and the page's close
                // call finds no check boxes: the dialog stays open and every result stays marked
                // for the fix, in the engine's own list
                oForm.AddWindowSettingResults();
                oForm.CloseMain();
                Assert.False(oForm.IsDisposed);
                // Assert.Same shows the dialog holds the engine's own list object, so any marks it
                // changed would reach the fix.
                Assert.Same(oEngine.DFinalResultList[cRegistrySections.MalwareName_For_WindowsSettings], oForm.DtResultsOfWinSettings[cRegistrySections.MalwareName_For_WindowsSettings]);
                Assert.True(oForm.DtResultsOfWinSettings.Values.Single().All(o => o.ActionPerformed == cEnums.eActionType.NoActionTaken));
                oForm.Close();

                // Passing false runs the fix. Both registry values become 0 and the test file
                // leaves its place.
                oEngine.RemoveSpywares(false);
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(sKey))
                    Assert.Equal(new object[] { 0, 0 }, new[] { oKey.GetValue("DisableTaskMgr"), oKey.GetValue("DisableRegistryTools") });
                Assert.False(File.Exists(sEicar));
            }
            finally
            {
                // The quarantine entries of both malware names, joined by a semicolon, are
                // deleted.
                new cScanEngine().QuarantineDeleteSpyware("EICAR-Test-File;" + cRegistrySections.MalwareName_For_WindowsSettings);
                cRegistrySections.lstRegDetails.Clear();
                cRegistrySections.lstErrorRegDetails.Clear();
                cGlobal.oScanSettings.CurrentLangSettings = oOldLanguage;
                // The tree is removed from the random segment down. Passing false means a missing
                // key does not throw.
                Registry.CurrentUser.DeleteSubKeyTree(sKey.Substring(0, sKey.IndexOf(@"\policies")), false);
                File.WriteAllBytes(sArchive, abArchive);
            }
        }
    }
}
