using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AdvancedSystemProtector;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using Xunit;
using static Tests.WinFormsPosting;

namespace Tests
{
    /// <summary>
    /// The program as a user starts it: the built program run under the test's display with a home
    /// folder of its own (its user and machine registry and its log), or frmMain made on an STA thread.
    /// </summary>
    public class StartTests : IDisposable
    {
        private static readonly string EXE = Path.Combine(ReplacementServer.RepoRoot, "src", "bin", "Release", "net48", "AdvancedSystemProtector.exe");
        private readonly string m_sHome = Path.Combine(Path.GetTempPath(), "StartTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try { Directory.Delete(m_sHome, true); } catch (IOException) { }
        }

        private string LogText
        {
            get
            {
                string sLog = Path.Combine(m_sHome, ".config", "aso", "advancedsystemprotector", "logs", "advancedsystemprotector.log");
                try { return File.Exists(sLog) ? File.ReadAllText(sLog) : string.Empty; }
                catch (IOException) { return string.Empty; }
            }
        }

        private Process Start(params string[] args)
        {
            ProcessStartInfo oInfo = new ProcessStartInfo("mono", "\"" + EXE + "\" " + string.Join(" ", args.Select(s => "\"" + s + "\"")));
            oInfo.UseShellExecute = false;
            oInfo.RedirectStandardOutput = oInfo.RedirectStandardError = true;
            oInfo.EnvironmentVariables["HOME"] = m_sHome;
            oInfo.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(m_sHome, "machine-registry");
            oInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            oInfo.WorkingDirectory = Path.GetDirectoryName(EXE);
            Process oProcess = Process.Start(oInfo);
            oProcess.OutputDataReceived += (s, e) => { };
            oProcess.ErrorDataReceived += (s, e) => { };
            oProcess.BeginOutputReadLine();
            oProcess.BeginErrorReadLine();
            return oProcess;
        }

        /// <summary>Waits until the program's log holds sText (or the program ends).</summary>
        private bool WaitForLog(Process oProcess, string sText, int nSeconds = 60)
        {
            for (int i = 0; i < nSeconds * 10; i++)
            {
                if (LogText.Contains(sText)) return true;
                if (oProcess != null && oProcess.HasExited) return LogText.Contains(sText);
                Thread.Sleep(100);
            }
            return false;
        }

        private static void Kill(Process oProcess)
        {
            if (!oProcess.HasExited) oProcess.Kill();
            oProcess.WaitForExit();
        }

        [Fact]
        public void StartWithoutArguments_MainWindowUpAndLogged()
        {
            StartsAndStaysUp("Software Initilialized without Parameters");
        }

        /// <summary>Starts the program with args: its log gets sText, and it still runs two seconds later.</summary>
        private void StartsAndStaysUp(string sText, params string[] args)
        {
            Process oProcess = Start(args);
            try
            {
                Assert.True(WaitForLog(oProcess, sText));
                Thread.Sleep(2000);
                Assert.False(oProcess.HasExited);
            }
            finally { Kill(oProcess); }
        }

        /// <summary>Starts the program with args: it ends by itself, with exit code 1.</summary>
        private void EndsWithCodeOne(params string[] args)
        {
            Process oProcess = Start(args);
            try
            {
                Assert.True(oProcess.WaitForExit(60000));
                Assert.Equal(1, oProcess.ExitCode);
            }
            finally { Kill(oProcess); }
        }

        [Fact]
        public void MainWindow_SplashClosesHomeOnTopTrayHasOpenAndExit()
        {
            RunMain(new string[0], oMain =>
            {
                Assert.True(oMain.Visible);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is SplashScreen && f.Visible);
                // The screens are stacked at one place; the home screen is the one in front.
                Assert.Equal(oMain.oHomeUI.Location, oMain.oQuarantineUI.Location);
                Assert.True(oMain.oHomeUI.Visible);
                Assert.True(oMain.Controls.GetChildIndex(oMain.oHomeUI) < oMain.Controls.GetChildIndex(oMain.oQuarantineUI));
                Assert.True(NotifyIcon(oMain).Visible);
                ToolStripItem[] arrItems = oMain.NotifyIconContextMenu.Items.Cast<ToolStripItem>().ToArray();
                Assert.Contains(arrItems, i => i.Name == "mnuOpen");
                Assert.Contains(arrItems, i => i.Name == "mnuExit");
                Assert.True(oMain.NotifyIconContextMenu.Enabled);
            });
        }

        [Fact]
        public void UninstallSwitch_CleansUpAndEndsWithCodeOne()
        {
            EndsWithCodeOne("&u");
        }

        [Fact]
        public void InitSwitch_TakesTheAutoLaunchPath()
        {
            // With AutoLaunch off and the copy unregistered, the launch from Windows start asks for
            // activation and ends.
            bool bAutoLaunch = cGlobal.oScanSettings.AutoLaunch;
            cGlobal.oScanSettings.AutoLaunch = false;
            cGlobal.oScanSettings.SaveGeneralSettings();
            try
            {
                EndsWithCodeOne("-INIT");
                Assert.Contains("need activation to proceed", LogText);
            }
            finally
            {
                cGlobal.oScanSettings.AutoLaunch = bAutoLaunch;
                cGlobal.oScanSettings.SaveGeneralSettings();
            }
        }

        [Fact]
        public void SilentSwitch_StartsWithTheTrayIconHidden()
        {
            bool bBundleTimer = false;
            RunMain(new[] { "&s" }, oMain =>
            {
                Assert.True(bBundleTimer);
                Assert.True(cGlobal.m_bSilentPowerBundle);
                Assert.False(NotifyIcon(oMain).Visible);
                Assert.False(oMain.Visible);
            }, oMain => { bBundleTimer = Timer(oMain, "tmrPowerBundleSilent").Enabled; StopTimers(oMain); });
        }

        [Fact]
        public void SilentSwitch_EndsWhenNoBundleRuns()
        {
            // The bundle timer's check: silent, hidden and no bundle program running ends the program.
            EndsWithCodeOne("&s");
            Assert.Contains("Parameter : &s inited.", LogText);
        }

        [Fact]
        public void LastScanResultsAndSchedule_Logged()
        {
            foreach (string sSwitch in new[] { "-lastscanresults", "-schedule" })
            {
                Process oProcess = Start(sSwitch);
                try
                {
                    Assert.True(WaitForLog(oProcess, "Parameter : " + sSwitch + " inited."));
                }
                finally { Kill(oProcess); }
            }
        }

        [Fact]
        public void QuickAndDeepScanSwitches_ScanAtStartAndShowWhatWasFound()
        {
            // The quick scan's folder and the deep scan's stored items: a folder with EICAR in it
            // (in lower case: the engine lower-cases the paths it scans).
            string sDir = Path.Combine(Path.GetTempPath(), "aspstart_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            File.WriteAllText(Path.Combine(sDir, "eicar.com"), @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*");
            // The categories' names, as LoadCategoryFromIni reads them beside the program (the
            // runner's folder here, where the file is not).
            foreach (string sLine in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Category.ini")).Where(x => x.Contains("=")))
            {
                string[] arrParts = sLine.Split('=')[1].Split(',');
                cGlobal.dCategoryStrings[sLine.Split('=')[0]] = new KeyValuePair<string, string>(arrParts.First(), arrParts.Last());
            }
            // The stored custom-scan settings, put back at the end.
            cGlobal.oScanSettings.GetScanPathList(cEnums.eScanType.DeepScan);
            List<KeyValuePair<string, int>> lstDeepItems = cGlobal.oScanParams.CustomScanItems;
            cGlobal.oScanSettings.GetCustomScanSettings();
            cEnums.eScanType eStoredType = cGlobal.oScanParams.ScanType;
            try
            {
                SaveCustomScan(cEnums.eScanType.DeepScan, new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(sDir, 1) });
                RunOnce(() =>
                {
                    // The third: with automatic updates, the update check (against the update
                    // stand-in, nothing newer; the notice at its end answered) first, then the scan.
                    using (new ReplacementServer("update.py", 58087, "--folder \"" + Directory.CreateDirectory(Path.Combine(m_sHome, "served")).FullName + "\""))
                    foreach (string sSwitch in new[] { "-quickscan", "-deepscan", "-quickscan " })
                    {
                        RunMain(new[] { sSwitch.Trim() }, oMain =>
                        {
                            Assert.True(WaitFor(() => !cGlobal.b_SCAN_STARTED && !cGlobal.b_CONTROLS_DISABLED && oMain.oScannerUI.oScanEngine.DFinalResultList.Count > 0));
                            Assert.True(InFront(oMain, oMain.oScannerUI));
                            Assert.Equal(sSwitch.EndsWith(" "), oMain.oSettingsUI.oUpdator.LsLastUpdateCheckedStatus.Count > 0);
                            Assert.Equal(new[] { sDir }, oMain.oScannerUI.oScanEngine.CustomFilePathList);
                            Assert.Contains("EICAR-Test-File", PageCalls(oMain.oScannerUI, "updateFiles").Select(x => (string)x[0]));
                            oMain.oScanStatus.LoadBaseLastScanResults();
                            Assert.True(InFront(oMain, oMain.oResultScreenUI));
                            Assert.Contains(PageCalls(oMain.oResultScreenUI, "insertInTable"), x => (string)x[1] == "EICAR-Test-File");
                        }, oMain =>
                        {
                            WinFormsPosting.ToThisThread();
                            Answering(oOpen => oOpen.Where(f => f.Modal && f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.DialogResult = DialogResult.OK));
                            cGlobal.oScanSettings.AutoUpdate = sSwitch.EndsWith(" ");
                            oMain.oScannerUI.oScanEngine.QuickScanDirectoryList = new List<string> { sDir };
                        });
                    }
                });
            }
            finally
            {
                SaveCustomScan(cEnums.eScanType.DeepScan, lstDeepItems);
                SaveCustomScan(eStoredType, null);
                Directory.Delete(sDir, true);
            }
        }

        private static void SaveCustomScan(cEnums.eScanType eType, List<KeyValuePair<string, int>> lstItems)
        {
            cGlobal.oScanParams.ScanType = eType;
            if (lstItems != null) cGlobal.oScanParams.CustomScanItems = lstItems;
            cGlobal.oScanSettings.SaveCustomScanSettings(lstItems != null);
        }

        [Fact]
        public void LastScanResultsScheduleAndQuarantine_OpenTheirScreens()
        {
            RunOnce(() =>
            {
                RunMain(new[] { "-lastscanresults" }, oMain =>
                {
                    Assert.True(InFront(oMain, oMain.oResultScreenUI));
                    Assert.Equal(2, oMain.sSelectedMainTab);
                });
                RunMain(new[] { "-schedule" }, oMain =>
                {
                    Assert.True(InFront(oMain, oMain.oSettingsUI));
                    Assert.Equal(5, oMain.sSelectedMainTab);
                });
                RunMain(new[] { "-quarantine" }, oMain =>
                {
                    Assert.True(InFront(oMain, oMain.oQuarantineUI));
                    Assert.Equal(3, oMain.sSelectedMainTab);
                });
            });
        }

        [Fact]
        public void GlobalKey_IsRefusedAndTheCopyStaysUnregistered()
        {
            using (new ReplacementServer("licence.py", 58085))
            {
                Process oProcess = Start("-Global", "AAAAA-AAAAA-AAAAA-AAAAA-AAAAA");
                try
                {
                    Assert.True(WaitForLog(oProcess, "Registration with Lic : **** Status : "));
                    Assert.DoesNotContain("Status : ACTIVE", LogText);
                    Assert.False(oProcess.HasExited);
                }
                finally { Kill(oProcess); }
            }
        }

        [Fact]
        public void SecondStart_RunsItsOwnCopy()
        {
            // Mono's named mutex is seen by its own process only: the second start cannot see the
            // first, so it runs as a copy of its own rather than handing its switches over.
            Process oFirst = Start();
            Process oSecond = null;
            try
            {
                Assert.True(WaitForLog(oFirst, "without Parameters"));
                oSecond = Start("-lastscanresults");
                Assert.True(WaitForLog(oSecond, "Parameter : -lastscanresults inited."));
                Assert.False(oFirst.HasExited);
            }
            finally
            {
                Kill(oFirst);
                if (oSecond != null) Kill(oSecond);
            }
        }

        [Fact]
        public void UnknownSwitch_IsLoggedAndTheWindowComesUp()
        {
            StartsAndStaysUp("Parameter : -nosuchswitch inited.", "-nosuchswitch");
        }

        [Fact]
        public void ShowScreen_ShowsEachNamedScreen()
        {
            RunMain(new string[0], oMain =>
            {
                var arrScreens = new Tuple<int, Control>[]
                {
                    Tuple.Create(2, (Control)oMain.oScanStatus), Tuple.Create(3, (Control)oMain.oQuarantineUI),
                    Tuple.Create(4, (Control)oMain.oShieldsUI), Tuple.Create(5, (Control)oMain.oSettingsUI),
                    Tuple.Create(10, (Control)oMain.oCleanerUI), Tuple.Create(1, (Control)oMain.oHomeUI)
                };
                foreach (var oScreen in arrScreens)
                {
                    oMain.ShowScreen(oScreen.Item1, oScreen.Item1);
                    Assert.True(oScreen.Item2.Visible);
                    Assert.Equal(oScreen.Item1, oMain.sSelectedMainTab);
                }
            });
        }

        [Fact]
        public void ClosingTheWindow_GoesToTheTray()
        {
            RunMain(new string[0], oMain =>
            {
                oMain.Close();
                Application.DoEvents();
                Assert.False(oMain.IsDisposed);
                Assert.True(NotifyIcon(oMain).Visible);
            });
        }

        private static readonly string ARCHIVE = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);

        /// <summary>
        /// Runs oSteps for a user who has run the program once: the signature database unpacked
        /// (its version above 0, so a start is not taken for a first run, which skips the switches).
        /// Puts back the archive ExtractDatabase deletes and removes the scan logs the steps wrote
        /// (the last scan picks the home screen's next scan type).
        /// </summary>
        private static void RunOnce(Action oSteps)
        {
            byte[] arrArchive = File.ReadAllBytes(ARCHIVE);
            List<string> lstLogs = ScanLogs();
            try
            {
                Assert.True(new cScanEngine().ExtractDatabase());
                oSteps();
            }
            finally
            {
                File.WriteAllBytes(ARCHIVE, arrArchive);
                ScanLogs().Except(lstLogs).ToList().ForEach(s => cGlobal.oScanSettings.DeleteLog(s));
            }
        }

        private static List<string> ScanLogs()
        {
            System.Data.DataSet oLogs = cGlobal.oScanSettings.ShowAllLogDetails();
            return oLogs.Tables.Count == 0 ? new List<string>() : oLogs.Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToString(r["LogFilePath"])).ToList();
        }

        /// <summary>The screen is in front of the home screen (the stacked screens' first).</summary>
        private static bool InFront(frmMain oMain, Control oScreen)
        {
            return oMain.Controls.GetChildIndex(oScreen) < oMain.Controls.GetChildIndex(oMain.oHomeUI);
        }

        private static IEnumerable<object[]> PageCalls(Control oScreen, string sFunction)
        {
            cWebBrowser.cPage oPage = (cWebBrowser.cPage)oScreen.Controls.OfType<cWebBrowser>().Single().Document;
            return oPage.ScriptCalls.Where(x => x.Key == sFunction).Select(x => x.Value).ToList();
        }

        [Fact]
        public void ExitFromTheTrayMenu_EndsTheProgram()
        {
            try
            {
                RunMain(new string[0], oMain =>
                {
                    // The program's message loop (Program.Main's Application.Run) ends when the
                    // window has closed: the tray menu's Exit, then the close confirmation's exit
                    // button (its page's MainClose).
                    using (System.Windows.Forms.Timer oClick = new System.Windows.Forms.Timer { Interval = 200 })
                    {
                        oClick.Tick += (s, e) => { oClick.Stop(); oMain.NotifyIconContextMenu.Items["mnuExit"].PerformClick(); };
                        oClick.Start();
                        Answer(() => Application.Run(oMain), oOpen => oOpen.OfType<AdvancedSystemProtector.Nags.frmBeforeClose>().ToList().ForEach(f => f.MainClose()));
                    }
                    Assert.True(oMain.IsDisposed);
                    Assert.False(NotifyIcon(oMain).Visible);
                });
            }
            finally { cGlobal.ALLOW_APPLICATION_TO_CLOSE = false; }
        }

        [Fact]
        public void LanguageChange_AsksBeforeItRestarts()
        {
            // Yes saves the language and calls Application.Restart (under Mono: mono with the same
            // arguments) and Environment.Exit, which would end this test's process: followed
            // through the code only. No keeps the language and the program.
            RunMain(new string[0], oMain =>
            {
                string sCode = cGlobal.oScanSettings.LanguageCode;
                ContextMenuStrip oLanguages = (ContextMenuStrip)typeof(frmMain).GetField("cmsLanguageBar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(oMain);
                oMain.ShowLanguageList();
                int nAsked = 0;
                // A click on another language than the one in use (the menu's ItemClicked).
                Answer(() => typeof(ToolStrip).GetMethod("OnItemClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(oLanguages, new object[] { new ToolStripItemClickedEventArgs(oLanguages.Items[1]) }), oOpen =>
                {
                    foreach (Form oBox in oOpen.Where(f => f.Modal && f.GetType().Name == "MessageBoxForm"))
                    {
                        nAsked++;
                        oBox.DialogResult = DialogResult.No;
                    }
                });
                Assert.Equal(1, nAsked);
                Assert.Equal(sCode, cGlobal.oScanSettings.LanguageCode);
                Assert.False(oMain.IsDisposed);
            });
        }

        [Fact]
        public void Timers_UpdateCheckInTheTray_LicenceRecheckRefused_ResultRoaster()
        {
            using (new ReplacementServer("update.py", 58087, "--folder \"" + Directory.CreateDirectory(Path.Combine(m_sHome, "served")).FullName + "\""))
            using (new ReplacementServer("licence.py", 58085))
            {
                try
                {
                    // (The quiet check's end in the tray shows the settings screen's notice: answered.)
                    RunOnce(() => RunMain(new string[0], oMain => Answer(() =>
                    {
                        oMain.MinimizeAppToTray();
                        // In the tray, the update timer checks the update server (nothing newer).
                        Tick(Timer(oMain, "tmrUpdate"), 1000);
                        Assert.True(WaitFor(() => oMain.oSettingsUI.oUpdator.LsLastUpdateCheckedStatus.Count > 0));
                        Timer(oMain, "tmrUpdate").Enabled = false;
                        Assert.True(WaitFor(() => !cGlobal.b_UPDATER_RUNNING));
                        Assert.Contains(":58087/", oMain.oSettingsUI.oUpdator.LsLastUpdateCheckedStatus[0].IniFoundFromURL);

                        // The licence timer re-checks an expired copy's key: the licence stand-in
                        // refuses it, the timer stops, the copy stays unregistered.
                        cGlobal.SetCommonAppDataRegistryValue(ScanEngine.Core.cRegistrySettings.REGSTR_EXPIRED, 1, RegistryValueKind.DWord);
                        cGlobal.cRegDetails.Key = "AAAAA-AAAAA-AAAAA-AAAAA-AAAAA";
                        Tick(Timer(oMain, "tmrActivation"), 5000);
                        Assert.True(WaitFor(() => !Timer(oMain, "tmrActivation").Enabled));
                        Assert.False(cGlobal.cRegDetails.IsRegistered);
                        cGlobal.SetCommonAppDataRegistryValue(ScanEngine.Core.cRegistrySettings.REGSTR_EXPIRED, 0, RegistryValueKind.DWord);

                        // The result toaster timer shows the roaster (unregistered, in the tray;
                        // its day count as stored) and stops.
                        LastScanLogGone();
                        cGlobal.SetUserAppDataRegistryValue("iCountryVirCaseAgo", 3, RegistryValueKind.DWord);
                        Tick(Timer(oMain, "tmrResultToaster"), 1000);
                        Form oRoaster = null;
                        Assert.True(WaitFor(() => (oRoaster = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f is AdvancedSystemProtector.Nags.frmResultRoaster && f.Visible)) != null));
                        Assert.False(Timer(oMain, "tmrResultToaster").Enabled);
                        oRoaster.Invoke(new Action(oRoaster.Close));
                    }, oOpen => oOpen.Where(f => f.Modal && f.GetType().Name == "MessageBoxForm").ToList().ForEach(f => f.DialogResult = DialogResult.OK)),
                    oMain => WinFormsPosting.ToThisThread()));
                }
                finally
                {
                    cGlobal.SetCommonAppDataRegistryValue(ScanEngine.Core.cRegistrySettings.REGSTR_EXPIRED, 0, RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue("iCountryVirCaseAgo", 0, RegistryValueKind.DWord);
                    cGlobal.cRegDetails.Key = null;
                }
            }
        }

        /// <summary>
        /// The timer fires soon (its work, not its interval, is under test): nInterval leaves a
        /// tick's work time to end before the next tick.
        /// </summary>
        private static void Tick(System.Timers.Timer oTimer, int nInterval)
        {
            oTimer.Interval = nInterval;
            oTimer.Enabled = true;
        }

        /// <summary>Runs oAction while a timer hands the open forms to oAnswer (to answer the dialogs it opens).</summary>
        private static void Answer(Action oAction, Action<Form[]> oAnswer)
        {
            using (Answering(oAnswer))
            {
                oAction();
            }
        }

        /// <summary>A timer of this thread that hands the open forms to oAnswer from now on.</summary>
        private static System.Windows.Forms.Timer Answering(Action<Form[]> oAnswer)
        {
            System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 200 };
            oTimer.Tick += (s, e) => oAnswer(Application.OpenForms.Cast<Form>().ToArray());
            oTimer.Start();
            return oTimer;
        }

        private static NotifyIcon NotifyIcon(frmMain oMain)
        {
            return (NotifyIcon)typeof(frmMain).GetField("notifyIcon", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(oMain);
        }

        /// <summary>
        /// Makes frmMain as Program.Main does (the switches in cGlobal.StartupArgs), shows it on an
        /// STA thread, lets its start-up run and hands it to oCheck on that thread.
        /// </summary>
        private static System.Timers.Timer Timer(frmMain oMain, string sName)
        {
            return (System.Timers.Timer)typeof(frmMain).GetField(sName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(oMain);
        }

        /// <summary>Stops the form's timers, whose work (some end the process) is not for this test.</summary>
        private static void StopTimers(frmMain oMain)
        {
            foreach (string sName in new[] { "tmrUpdate", "tmrActivation", "tmrPowerBundleSilent", "tmrResultToaster" })
            {
                Timer(oMain, sName).Enabled = false;
            }
        }

        /// <summary>
        /// The last scan's log (one another test wrote) is taken away, so the tray's result timer
        /// shows the roaster: with a log that has no "ThreatFound" category, it shows the toaster.
        /// </summary>
        internal static void LastScanLogGone()
        {
            string sLog = cGlobal.oScanSettings.ShowLastScanLogDetails().LogPath;
            if (sLog != string.Empty)
                File.Delete(sLog);
        }

        internal static void RunMain(string[] args, Action<frmMain> oCheck, Action<frmMain> oBeforeShow = null)
        {
            Exception oFailure = null;
            bool bAutoUpdate = cGlobal.oScanSettings.AutoUpdate, bAutoScan = cGlobal.oScanSettings.AutoScan;
            Thread oThread = new Thread(() =>
            {
                frmMain oMain = null;
                try
                {
                    // No update or scan at start.
                    cGlobal.oScanSettings.AutoUpdate = cGlobal.oScanSettings.AutoScan = false;
                    cGlobal.oScanSettings.SaveGeneralSettings();
                    cGlobal.StartupArgs.Clear();
                    cGlobal.StartupArgs.AddRange(args);
                    oMain = new frmMain(args, args.Length > 0);
                    if (oBeforeShow != null) oBeforeShow(oMain);
                    oMain.Show();
                    for (int i = 0; i < 100 && (i < 30 || Application.OpenForms.Cast<Form>().Any(f => f is SplashScreen && f.Visible)); i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(100);
                    }
                    oCheck(oMain);
                }
                catch (Exception ex)
                {
                    oFailure = ex;
                }
                finally
                {
                    cGlobal.m_bSilentApp = cGlobal.m_bSilentPowerBundle = false;
                    cGlobal.oScanSettings.AutoUpdate = bAutoUpdate;
                    cGlobal.oScanSettings.AutoScan = bAutoScan;
                    cGlobal.oScanSettings.SaveGeneralSettings();
                    if (oMain != null)
                    {
                        StopTimers(oMain);
                        NotifyIcon(oMain).Visible = false;
                        oMain.Dispose();
                    }
                    // Mono writes a changed registry key out a few seconds later; that is let happen
                    // now, while its folder exists.
                    Thread.Sleep(3500);
                }
            });
            oThread.SetApartmentState(ApartmentState.STA);
            oThread.IsBackground = true;
            oThread.Start();
            Assert.True(oThread.Join(120000));
            if (oFailure != null) throw new Exception(oFailure.Message, oFailure);
        }
    }
}
