using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AdvancedSystemProtector;
using AdvancedSystemProtector.UserControls;
using ScanEngine;
using ScanEngine.Core;
using Xunit;
using static Tests.WinFormsPosting;
using DaysOfTheWeek = Microsoft.Win32.TaskScheduler.DaysOfTheWeek;
using Task = Microsoft.Win32.TaskScheduler.Task;
using TaskService = Microsoft.Win32.TaskScheduler.TaskService;
using TaskTriggerType = Microsoft.Win32.TaskScheduler.TaskTriggerType;
using WeeklyTrigger = Microsoft.Win32.TaskScheduler.WeeklyTrigger;

namespace Tests
{
    /// <summary>
    /// The settings screen as the page drives it: frmMain made as Program.Main makes it,
    /// ShowScreen(5, tab), then ucSettings' handlers. Message boxes are answered as a user would;
    /// the Task Scheduler stand-in keeps its tasks in a folder of the test's own (XDG_DATA_HOME).
    /// </summary>
    public class SettingsScreenTests : IDisposable
    {
        private const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        // ExtractDatabase (a scan's first step) deletes the archive beside the program: it is kept here.
        private static readonly string s_ArchivePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
        private static readonly byte[] s_Archive = File.ReadAllBytes(s_ArchivePath);
        private readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "settingsscreen_" + Guid.NewGuid().ToString("N"));
        private readonly string m_sOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly bool[] m_arrGeneral;

        public SettingsScreenTests()
        {
            Directory.CreateDirectory(m_sTemp);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_sTemp, "data"));
            cScanSettings o = cGlobal.oScanSettings;
            m_arrGeneral = new[] { o.AutoScan, o.AutoUpdate, o.AutoLaunch, o.ScanCompressedFile, o.ExitOnClose, o.ProductMessages };
            // A start without switches runs an update or a deep scan when these are on.
            o.AutoScan = o.AutoUpdate = false;
            o.SaveGeneralSettings();
        }

        public void Dispose()
        {
            cScanSettings o = cGlobal.oScanSettings;
            o.AutoScan = m_arrGeneral[0]; o.AutoUpdate = m_arrGeneral[1]; o.AutoLaunch = m_arrGeneral[2];
            o.ScanCompressedFile = m_arrGeneral[3]; o.ExitOnClose = m_arrGeneral[4]; o.ProductMessages = m_arrGeneral[5];
            o.SaveGeneralSettings();
            o.SetInternetSettings(false, true, string.Empty, 0, false, string.Empty, string.Empty);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_sOldData);
            Directory.Delete(m_sTemp, true);
        }

        #region Helpers

        private static T Get<T>(object o, string sName)
        {
            FieldInfo oField = o.GetType().GetField(sName, ANY);
            return (T)(oField != null ? oField.GetValue(o) : o.GetType().GetProperty(sName, ANY).GetValue(o));
        }

        private static void Call(object o, string sName, params object[] args)
        {
            o.GetType().GetMethods(ANY).First(m => m.Name == sName && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        private static void Check(ucSettings oSet, string sName, bool bChecked)
        {
            Get<ButtonBase>(oSet, sName).GetType().GetProperty("Checked").SetValue(Get<ButtonBase>(oSet, sName), bChecked);
        }

        /// <summary>
        /// Runs an action while the modal windows it opens (message boxes, the registration nag)
        /// are answered with eAnswer; the message texts (or the window's type name) are returned.
        /// </summary>
        private static List<string> Answering(DialogResult eAnswer, System.Action oAction)
        {
            List<string> lstTexts = new List<string>();
            System.Windows.Forms.Timer oCloser = new System.Windows.Forms.Timer { Interval = 100 };
            oCloser.Tick += (s, e) =>
            {
                foreach (Form oOpen in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    FieldInfo oText = oOpen.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    lstTexts.Add(oText != null ? Convert.ToString(oText.GetValue(oOpen)) : oOpen.GetType().Name);
                    oOpen.DialogResult = eAnswer;
                    oOpen.Close();
                }
            };
            oCloser.Start();
            try { oAction(); }
            finally { oCloser.Stop(); oCloser.Dispose(); }
            return lstTexts;
        }

        /// <summary>
        /// Starts the program's main window as Program.Main does (no switches) on an STA thread,
        /// opens the settings screen (ShowScreen(5, tab)) and hands both to oCheck on that thread.
        /// </summary>
        private static void RunSettings(Action<frmMain, ucSettings> oCheck)
        {
            Exception oFailure = null;
            Thread oThread = new Thread(() =>
            {
                frmMain oMain = null;
                try
                {
                    // Workers' completions (an update's, a scan's) are run by this thread.
                    WinFormsPosting.ToThisThread();
                    cGlobal.StartupArgs.Clear();
                    oMain = new frmMain(new string[0], false);
                    oMain.Show();
                    WaitFor(() => false, 2);
                    oMain.ShowScreen(5, 5);
                    oCheck(oMain, oMain.oSettingsUI);
                }
                catch (Exception ex) { oFailure = ex; }
                finally
                {
                    if (oMain != null)
                    {
                        ((NotifyIcon)typeof(frmMain).GetField("notifyIcon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oMain)).Visible = false;
                        oMain.Dispose();
                    }
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            });
            oThread.SetApartmentState(ApartmentState.STA);
            oThread.Start();
            Assert.True(oThread.Join(180000));
            if (oFailure != null) throw new Exception(oFailure.Message, oFailure);
        }

        /// <summary>The program as after a restart: its settings objects are read again from the store.</summary>
        private static void ForgetSettings()
        {
            foreach (string sField in new[] { "m_oScanSettings", "m_oScanParams" })
                typeof(cGlobal).GetField(sField, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>The shipped signature database unpacked, as the first scan does (version 1); the archive is kept.</summary>
        private static void UnpackDatabase()
        {
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            Assert.True(new cScanEngine().ExtractDatabase());
            File.WriteAllBytes(s_ArchivePath, s_Archive);
        }

        #endregion

        [Fact]
        public void CustomScanSetup_SavedAndReadByTheNextCustomScan()
        {
            string sFolder = Path.Combine(m_sTemp, "scan me");
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(Path.Combine(sFolder, "a.txt"), "harmless");
            UnpackDatabase();
            RunSettings((oMain, oSet) =>
            {
                CheckedListBox lvItems = Get<CheckedListBox>(oSet, "lvCSFDList");
                Check(oSet, "cRbScanCustom", true);
                // Each area toggle bears its own area's caption.
                Assert.Equal(ScanEngine.Core.cResourceManager.LoadString("STR_COOKIES"), Get<CheckBox>(oSet, "cCbxCSScanCookies").Text);
                // Every area toggle is saved at once; two areas stay on.
                Check(oSet, "cCbxCSScanFileSystem", true);
                Check(oSet, "cCbxCSScanRegistry", true);
                Check(oSet, "cCbxCSScanMemory", false);
                Check(oSet, "cCbxCSScanCookies", false);
                Check(oSet, "cCbxCSScanWindowsSettings", false);
                lvItems.Items.Clear();
                lvItems.Items.Add(sFolder, true);
                lvItems.Items.Add(Path.Combine(m_sTemp, "not scanned"), false);
                Assert.Empty(Answering(DialogResult.OK, () => Call(oSet, "cBtnCustomScanSettingsSave_Click", null, EventArgs.Empty)));
            });
            ForgetSettings();
            RunSettings((oMain, oSet) =>
            {
                // Shown again from the store.
                Assert.True(Get<RadioButton>(oSet, "cRbScanCustom").Checked, "custom " + cGlobal.oScanParams.ScanType);
                Assert.True(Get<CheckBox>(oSet, "cCbxCSScanFileSystem").Checked && Get<CheckBox>(oSet, "cCbxCSScanRegistry").Checked, "areas");
                Assert.False(Get<CheckBox>(oSet, "cCbxCSScanMemory").Checked || Get<CheckBox>(oSet, "cCbxCSScanCookies").Checked);
                CheckedListBox lvItems = Get<CheckedListBox>(oSet, "lvCSFDList");
                Assert.Equal(new[] { sFolder, Path.Combine(m_sTemp, "not scanned") }, lvItems.Items.Cast<string>());
                Assert.Equal(new[] { sFolder }, lvItems.CheckedItems.Cast<string>());

                // The scan button: the next custom scan takes the saved setup.
                Answering(DialogResult.OK, () => oSet.StartCustomScan());
                Assert.True(WaitFor(() => oMain.oScannerUI.oScanEngine.CustomFilePathList != null && oMain.oScannerUI.oScanEngine.CustomFilePathList.Length > 0, 30), "scan started " + cGlobal.b_SCAN_STARTED);
                Assert.True(oMain.oScannerUI.UseCustomScanSettings);
                Assert.Equal(cEnums.eScanType.CustomScan, oMain.oScannerUI.oScanEngine.ScanType);
                Assert.Equal(new[] { sFolder.ToLower() }, oMain.oScannerUI.oScanEngine.CustomFilePathList.Select(s => s.ToLower()));
                Assert.True(oMain.oScannerUI.oScanEngine.AllowScanFileSystem && oMain.oScannerUI.oScanEngine.AllowScanRegistry);
                Assert.False(oMain.oScannerUI.oScanEngine.AllowScanMemory || oMain.oScannerUI.oScanEngine.AllowScanCookies);
                // The scan is stopped; its run is the scanner screen's job.
                Answering(DialogResult.OK, () =>
                {
                    oMain.oScannerUI.oScanEngine.AbortScan = true;
                    WaitFor(() => !Get<System.ComponentModel.BackgroundWorker>(oMain, "bgwScan").IsBusy, 20);
                });
                cGlobal.b_SCAN_STARTED = false;
            });
        }

        [Fact]
        public void Exclusions_AddedAndDeletedAsFarAsTheHiddenIgnoreListLets()
        {
            string sFolder = Path.Combine(m_sTemp, "skip me"), sFile = Path.Combine(m_sTemp, "skip.txt");
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(sFile, "skip");
            RunSettings((oMain, oSet) =>
            {
                cScanEngine oEngine = oMain.oScannerUI.oScanEngine;
                CheckedListBox lvExclusions = Get<CheckedListBox>(oSet, "lvExclusions");
                bool bDuplicate;
                // As btnAddFolderToList_Click and btnAdfileToList_Click do with the chosen path: a
                // path that does not exist is refused before the store is asked.
                Assert.False(oEngine.AddToIgnoreList(Path.Combine(m_sTemp, "gone"), cEnums.eIgnoreListType.Folder, true, out bDuplicate));
                Assert.False(oEngine.AddToIgnoreList(Path.Combine(m_sTemp, "gone.txt"), cEnums.eIgnoreListType.Files, true, out bDuplicate));
                // Existing ones go to the ignore list, whose table and SQL are hidden strings: the
                // store answers nothing, so the refilled list stays empty.
                oEngine.AddToIgnoreList(sFolder, cEnums.eIgnoreListType.Folder, true, out bDuplicate);
                oEngine.AddToIgnoreList(sFile, cEnums.eIgnoreListType.Files, true, out bDuplicate);
                Assert.False(bDuplicate);
                oSet.RefillExclusionList();
                Assert.Empty(lvExclusions.Items);
                Assert.False(Get<Control>(oSet, "cBtnExcDelete").Enabled);
                // Delete with nothing checked only tells the user so.
                Assert.Single(Answering(DialogResult.OK, () => Call(oSet, "cBtnExcDelete_Click", null, EventArgs.Empty)));
            });
        }

        [Fact]
        public void ScheduledScan_WeeklyKeptAndReadAfterARestart_ChangedAndDeleted()
        {
            TaskService oTasks = new TaskService();
            RunSettings((oMain, oSet) =>
            {
                oSet.cTabSchedule_Click(null, null);
                // Weekly on Monday and Friday.
                Check(oSet, "cRbSchWeekly", true);
                Check(oSet, "cCbxSchMonday", true);
                Check(oSet, "cCbxSchFriday", true);
                Assert.Equal(new[] { "191" }, Save(oSet));
                Task oTask = oTasks.GetTask(cGlobal.GetSchedulerName());
                Assert.Equal(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, ((WeeklyTrigger)oTask.Definition.Triggers[0]).DaysOfWeek);
                Assert.Equal(cGlobal.GetExecutablePath(), ((Microsoft.Win32.TaskScheduler.ExecAction)oTask.Definition.Actions[0]).Path);
            });
            RunSettings((oMain, oSet) =>
            {
                // After a restart the screen reads the schedule back from the Task Scheduler, and the
                // next run time goes to the registry. (The schedule page's own fields are filled
                // from the schedule table by LoadSettings, whose table, query and texts are hidden
                // strings: they stay at "never".)
                cEnums.eScanType eType = cEnums.eScanType.None;
                WeeklyTrigger oTrigger = (WeeklyTrigger)oSet.DisplayPresentSchedules(ref eType);
                Assert.Equal(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, oTrigger.DaysOfWeek);
                Assert.Equal(oTasks.GetTask(cGlobal.GetSchedulerName()).NextRunTime, cGlobal.oRegSettings.PbScheduleTime);
                oSet.SaveScheduleFromTaskScheduler();

                oSet.cTabSchedule_Click(null, null);
                // Changed to daily, then to once tomorrow; today is refused for a one-time scan.
                Check(oSet, "cRbSchDaily", true);
                Assert.Equal(new[] { "191" }, Save(oSet));
                Assert.Equal(TaskTriggerType.Daily, oTasks.GetTask(cGlobal.GetSchedulerName()).Definition.Triggers[0].TriggerType);
                Check(oSet, "cRbSchOnce", true);
                Get<DateTimePicker>(oSet, "cDeSchDate").Value = DateTime.Now;
                Assert.Equal(new[] { "192" }, Save(oSet));
                Get<DateTimePicker>(oSet, "cDeSchDate").Value = DateTime.Now.AddDays(1);
                Assert.Equal(new[] { "191" }, Save(oSet));
                Task oTask = oTasks.GetTask(cGlobal.GetSchedulerName());
                Assert.Equal(TaskTriggerType.Time, oTask.Definition.Triggers[0].TriggerType);
                Assert.Equal(DateTime.Now.AddDays(1).Date, oTask.Definition.Triggers[0].StartBoundary.Date);

                // A weekly scan with no day is refused and the task stays as it was.
                Check(oSet, "cRbSchWeekly", true);
                foreach (string sDay in new[] { "cCbxSchMonday", "cCbxSchTuesday", "cCbxSchWednesday", "cCbxSchThursday", "cCbxSchFriday", "cCbxSchSaturday", "cCbxSchSunday" })
                    Check(oSet, sDay, false);
                Assert.Equal(new[] { "190" }, Save(oSet));
                Assert.Equal(TaskTriggerType.Time, oTasks.GetTask(cGlobal.GetSchedulerName()).Definition.Triggers[0].TriggerType);

                // "Never" deletes it.
                Check(oSet, "cRbSchNever", true);
                Assert.Contains("189", Save(oSet));
                Assert.Null(oTasks.GetTask(cGlobal.GetSchedulerName()));
                cEnums.eScanType eNone = cEnums.eScanType.None;
                Assert.Null(oSet.DisplayPresentSchedules(ref eNone));
            });
        }

        /// <summary>The schedule page's Save (btnSave_Click) for the schedule alone; its messages.</summary>
        private static List<string> Save(ucSettings oSet)
        {
            ucSettings.bUpdateSchedule = true;
            ucSettings.bUpdateStartupSchedule = false;
            return Answering(DialogResult.OK, () => Call(oSet, "btnSave_Click", null, EventArgs.Empty));
        }

        [Fact]
        public void GeneralSettings_SavedAndShownAgain_LanguageChangeSavedForTheRestart()
        {
            RunSettings((oMain, oSet) =>
            {
                bool bCompressed = !cGlobal.oScanSettings.ScanCompressedFile, bExit = !cGlobal.oScanSettings.ExitOnClose;
                oSet.cTabGenSettings_Click(null, null);
                // Auto update stays off (it would start updates): saved off, it is shown off again.
                Check(oSet, "cCbxUpdateAutoUpdate", false);
                Check(oSet, "cCbxGenScanCompressedFiles", bCompressed);
                Get<ComboBox>(oSet, "cRbMinimizedAction").SelectedIndex = Convert.ToInt32(bExit);
                Assert.Equal(new[] { "SETTINGSSAVEDSETTINGS" }, Answering(DialogResult.OK, () => Call(oSet, "SaveSettings", null, EventArgs.Empty)));
                // Schedule page: auto scan (auto launch and product messages are tasks: ProductMessagesAndAutoLaunch_GoToTheSchedulerThroughSchtasks).
                oSet.cTabSchedule_Click(null, null);
                Check(oSet, "cCbxAutoScan", true);
                Assert.Equal(new[] { "193" }, Save(oSet));

                // Read again from the store, the pages show what was saved.
                cGlobal.oScanSettings.AutoUpdate = true;
                cGlobal.oScanSettings.AutoScan = false;
                cGlobal.oScanSettings.ScanCompressedFile = !bCompressed;
                oSet.cTabGenSettings_Click(null, null);
                Assert.False(Get<CheckBox>(oSet, "cCbxUpdateAutoUpdate").Checked, "auto update shown");
                Assert.Equal(bCompressed, Get<CheckBox>(oSet, "cCbxGenScanCompressedFiles").Checked);
                Assert.Equal(Convert.ToInt32(bExit), Get<ComboBox>(oSet, "cRbMinimizedAction").SelectedIndex);
                Get<TabControl>(oSet, "cTabMainSettings").SelectedIndex = 0;
                oSet.cTabSchedule_Click(null, null);
                Assert.True(Get<CheckBox>(oSet, "cCbxAutoScan").Checked, "auto scan shown");

                // Another language: the user is asked before the restart; No keeps the stored language.
                cLanguageSettings oLanguage = cGlobal.oScanSettings.CurrentLangSettings, oOther = cGlobal.oScanSettings.LanguageDetails.First(l => l.LangIdentifier != oLanguage.LangIdentifier);
                string sCode = cGlobal.oScanSettings.LanguageCode;
                bool bAllowClose = cGlobal.ALLOW_APPLICATION_TO_CLOSE;
                Func<cScanSettings> fnStored = () => { cScanSettings o = new cScanSettings(); o.ShowGeneralSettings(); o.GetLanguageFromRegistry(); return o; };
                int nStored = fnStored().LanguagePref;
                ComboBox cbLanguages = Get<ComboBox>(oSet, "cCmbLanguage");
                System.Action fnBack = () =>
                {
                    cGlobal.oScanSettings.LanguagePref = oLanguage.LangIdentifier;
                    cGlobal.oScanSettings.CurrentLangSettings = oLanguage;
                    cGlobal.oScanSettings.LanguageCode = sCode;
                };
                cbLanguages.SelectedItem = oOther;
                Assert.Equal(new[] { cResourceManager.LoadString("SettingsConfirmToLoadLanguage") }, Answering(DialogResult.No, () => Call(oSet, "SaveSettings", null, EventArgs.Empty)));
                Assert.Equal(nStored, fnStored().LanguagePref);
                fnBack();
                // Yes saves it and restarts the program (Application.Restart, then Environment.Exit).
                // Mono's Restart refuses a process without an entry assembly, as this test domain
                // is (the handler logs the refusal), so the save can be read here.
                Assert.Null(Assembly.GetEntryAssembly());
                try
                {
                    cbLanguages.SelectedItem = oOther;
                    Assert.Single(Answering(DialogResult.Yes, () => Call(oSet, "SaveSettings", null, EventArgs.Empty)));
                    // What the restarted program reads: the language, and the flag that lets the
                    // window close without asking.
                    Assert.Equal(oOther.LangIdentifier, fnStored().LanguagePref);
                    Assert.Equal(oOther.NameAbbv.ToLower(), fnStored().LanguageCode);
                    Assert.Equal(1, Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue("RebootAfterClose", 0)));
                }
                finally
                {
                    fnBack();
                    cGlobal.oScanSettings.SaveGeneralSettings();
                    cGlobal.oScanSettings.SetLanguageInRegistry();
                    cGlobal.SetUserAppDataRegistryValue("RebootAfterClose", 0, Microsoft.Win32.RegistryValueKind.DWord);
                    cGlobal.ALLOW_APPLICATION_TO_CLOSE = bAllowClose;
                }
            });
        }

        [Fact]
        public void UpdateNow_StoppedThenInstalledThenUpToDate()
        {
            UnpackDatabase();
            string sServed = Path.Combine(m_sTemp, "served"), sSample = Path.Combine(m_sTemp, "sample.bin");
            Directory.CreateDirectory(sServed);
            File.WriteAllText(sSample, "a sample only the new signatures list");
            // A daily update (version 2) on the replacement update server.
            using (System.Diagnostics.Process oMake = System.Diagnostics.Process.Start("python3", string.Format("\"{0}\" --version 2 --out \"{1}\" \"{2}\"", Path.Combine(ReplacementServer.RepoRoot, "stubs", "servers", "make_update.py"), Path.Combine(sServed, "spyware_2.txt"), sSample)))
                oMake.WaitForExit();
            try
            {
                using (new ReplacementServer("update.py", 58087, string.Format("--folder \"{0}\"", sServed)))
                    RunSettings((oMain, oSet) =>
                    {
                        // What the update panel's three labels show, in turn.
                        List<string> lstShown = new List<string>();
                        foreach (string sLabel in new[] { "cLblCheckUpdates", "cLblUpdateStatus", "cLblUpdateDownloadStatus" })
                            Get<Control>(oSet, sLabel).TextChanged += (s, e) => lstShown.Add(((Control)s).Text);
                        Control oButton = Get<Control>(oSet, "cTabDatabaseUpdateFromServer");
                        System.ComponentModel.BackgroundWorker oWorker = Get<System.ComponentModel.BackgroundWorker>(oSet, "bworkerForceUpdate");
                        List<KeyValuePair<string, object[]>> lstPage = ((cWebBrowser.cPage)oMain.webMainWindow.Document).ScriptCalls;
                        Func<System.Action, List<string>> UpdateNow = oWhileRunning => Answering(DialogResult.Yes, () =>
                        {
                            lstShown.Clear();
                            lstPage.Clear();
                            oSet.cBtnDownloadUpdateNow_Click(oButton, EventArgs.Empty);
                            oWhileRunning();
                            Assert.True(WaitFor(() => !oWorker.IsBusy, 30), "update ended");
                            // Its end unlocks the button and the main page is given the new state.
                            Assert.True(oButton.Enabled && !cGlobal.b_UPDATER_RUNNING);
                            Assert.Contains(lstPage, c => c.Key == cGlobal.GetHomeUpdateLink());
                        });

                        // Stop while it checks: the user is asked (Yes), and nothing is installed.
                        Assert.Equal(new[] { "L_CANCELUPDATE" }, UpdateNow(() =>
                        {
                            WaitFor(() => lstShown.Count > 0, 30);
                            oSet.cBtnUpdateStop_Click(Get<Control>(oSet, "cBtnUpdateStop"), EventArgs.Empty);
                        }));
                        Assert.Equal(cGlobal.MSG_Checking, lstShown[0]);
                        Assert.DoesNotContain("INSTALLINGUPDATES", lstShown);
                        Assert.Equal(1u, cGlobal.DATABASE_VERSION);

                        // Again: downloaded, installed, and the program has version 2.
                        Assert.Empty(UpdateNow(() => { }));
                        Assert.Contains("COMPONENT_DOWNLOADED_OF...", lstShown);
                        Assert.Contains("INSTALLINGUPDATES", lstShown);
                        Assert.Equal(2u, cGlobal.DATABASE_VERSION);

                        // Once more: up to date, nothing is downloaded.
                        Assert.Empty(UpdateNow(() => { }));
                        Assert.Equal(new[] { "STATUS_CHECKINGFORUPDATE" }, lstShown);
                        Assert.Equal(2u, cGlobal.DATABASE_VERSION);
                    });
            }
            finally { UnpackDatabase(); }
        }

        [Fact]
        public void ProxySettings_SavedShownAfterARestartAndUsedByTheUpdateCheck()
        {
            RunSettings((oMain, oSet) =>
            {
                Check(oSet, "cRbProxyManual", true);
                Check(oSet, "cRbProxyNone", false);
                Get<TextBox>(oSet, "cTxtProxyAddr").Text = "127.0.0";
                Get<TextBox>(oSet, "cTxtProxyPort").Text = "58089";
                // An address without four parts is refused; so is authentication without a password.
                Assert.Equal(new[] { "L_M_MSG_SETVALIDIP" }, Answering(DialogResult.OK, () => oSet.ApplyInternetSettings()));
                Get<TextBox>(oSet, "cTxtProxyAddr").Text = "127.0.0.1";
                Check(oSet, "cCbxProxyValidate", true);
                Get<TextBox>(oSet, "cTxtProxyUsername").Text = "proxyuser";
                Assert.Equal(new[] { "L_M_MSG_SETVALIDAUTH" }, Answering(DialogResult.OK, () => oSet.ApplyInternetSettings()));
                Assert.NotEqual("127.0.0.1", Stored().LoadProxySettings()?.Address?.Host);
                // Without authentication it is saved.
                Check(oSet, "cCbxProxyValidate", false);
                Assert.Equal(new[] { "L_M_MSG_SETTINGSSAVED" }, Answering(DialogResult.OK, () => oSet.ApplyInternetSettings()));
            });
            // The update check goes to a server name that resolves nowhere; the update server
            // answers as the proxy (it reads a proxy's request as its own). (A server on this
            // machine's own name is never asked through a proxy: the framework bypasses it.)
            string sUrl = cGlobal.AppSettings["UPDATE_URL_1"];
            cGlobal.AppSettings["UPDATE_URL_1"] = "http://update.invalid/update";
            try
            {
                using (new ReplacementServer("update.py", 58089, string.Format("--folder \"{0}\"", m_sTemp)))
                    RunSettings((oMain, oSet) =>
                    {
                        // Shown again after the restart, and used by the update check.
                        Assert.True(Get<RadioButton>(oSet, "cRbProxyManual").Checked);
                        Assert.Equal("127.0.0.1", Get<TextBox>(oSet, "cTxtProxyAddr").Text);
                        Assert.Equal("58089", Get<TextBox>(oSet, "cTxtProxyPort").Text);
                        Assert.False(Get<CheckBox>(oSet, "cCbxProxyValidate").Checked);
                        Assert.Equal(cEnums.eUpdateStatus.UptoDate, oSet.CheckForUpdateAndInstallLatest());
                    });
            }
            finally { cGlobal.AppSettings["UPDATE_URL_1"] = sUrl; }
        }

        private static cScanSettings Stored()
        {
            cScanSettings oStored = new cScanSettings();
            oStored.GetInternetSettings();
            return oStored;
        }

        [Fact]
        public void ProductMessagesAndAutoLaunch_GoToTheSchedulerThroughSchtasks()
        {
            TaskService oTasks = new TaskService();
            RunSettings((oMain, oSet) =>
            {
                oSet.cTabSchedule_Click(null, null);
                // Product messages off on an unregistered copy: they stay on and the registration
                // dialog opens; the product-message task is made by schtasks (the stand-in here).
                Check(oSet, "cCbxNotify", false);
                Check(oSet, "cCbxAutoLaunch", true);
                ucSettings.bUpdateSchedule = false;
                List<string> lstShown = Answering(DialogResult.Cancel, () => Call(oSet, "btnSave_Click", null, EventArgs.Empty));
                Assert.Equal(new[] { "frmRegisterNag", "ASP_SETTINGS_SAVED" }, lstShown);
                Assert.True(Get<CheckBox>(oSet, "cCbxNotify").Checked, "notify shown");
                Assert.True(cGlobal.oScanSettings.ProductMessages);
                Assert.NotNull(oTasks.GetTask(cGlobal.MP_IPM_SCHEDULE_NAME_NEW));
                Assert.NotNull(oTasks.GetTask(cGlobal.ASP_STARTUP_SCHEDULE_NAME));
                Assert.True(cGlobal.oScanSettings.AutoLaunch);
                // Product messages are shown again from the scheduler's task.
                Check(oSet, "cCbxNotify", false);
                Call(oSet, "GetStatus");
                Assert.True(Get<CheckBox>(oSet, "cCbxNotify").Checked, "product messages shown");

                // Auto launch off, with the saved notice. (Mono reports a Unix platform, so the
                // removal takes the pre-Vista path: the Run entry goes, the task stays.)
                Check(oSet, "cCbxAutoLaunch", false);
                Assert.Equal(new[] { "ASP_SETTINGS_SAVED" }, Answering(DialogResult.OK, () => Call(oSet, "btnOK_Click", true)));
                Assert.False(cGlobal.oScanSettings.AutoLaunch);
                Call(oSet, "GetStatus");
                Assert.False(Get<CheckBox>(oSet, "cCbxAutoLaunch").Checked);
            });
        }
    }
}
