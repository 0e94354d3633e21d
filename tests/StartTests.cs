using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AdvancedSystemProtector;
using Microsoft.Win32;
using ScanEngine;
using Xunit;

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
        public void Job1_StartWithoutArguments_MainWindowUpAndLogged()
        {
            Process oProcess = Start();
            try
            {
                Assert.True(WaitForLog(oProcess, "Software Initilialized without Parameters"));
                Thread.Sleep(2000);
                Assert.False(oProcess.HasExited);
            }
            finally { Kill(oProcess); }
        }

        [Fact]
        public void Job1_MainWindow_SplashClosesHomeOnTopTrayHasOpenAndExit()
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
        public void Job3_UninstallSwitch_CleansUpAndEndsWithCodeOne()
        {
            Process oProcess = Start("&u");
            try
            {
                Assert.True(oProcess.WaitForExit(60000));
                Assert.Equal(1, oProcess.ExitCode);
            }
            finally { Kill(oProcess); }
        }

        [Fact]
        public void Job3_InitSwitch_TakesTheAutoLaunchPath()
        {
            // With AutoLaunch off and the copy unregistered, the launch from Windows start asks for
            // activation and ends.
            bool bAutoLaunch = cGlobal.oScanSettings.AutoLaunch;
            cGlobal.oScanSettings.AutoLaunch = false;
            cGlobal.oScanSettings.SaveGeneralSettings();
            Process oProcess = Start("-INIT");
            try
            {
                Assert.True(oProcess.WaitForExit(60000));
                Assert.Equal(1, oProcess.ExitCode);
                Assert.Contains("need activation to proceed", LogText);
            }
            finally
            {
                Kill(oProcess);
                cGlobal.oScanSettings.AutoLaunch = bAutoLaunch;
                cGlobal.oScanSettings.SaveGeneralSettings();
            }
        }

        [Fact]
        public void Job3_SilentSwitch_StartsWithTheTrayIconHidden()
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
        public void Job3_SilentSwitch_EndsWhenNoBundleRuns()
        {
            // The bundle timer's check: silent, hidden and no bundle program running ends the program.
            Process oProcess = Start("&s");
            try
            {
                Assert.True(oProcess.WaitForExit(60000));
                Assert.Equal(1, oProcess.ExitCode);
                Assert.Contains("Parameter : &s inited.", LogText);
            }
            finally { Kill(oProcess); }
        }

        [Fact]
        public void Job3_LastScanResultsAndSchedule_Logged()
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
        public void Job4_GlobalKey_IsRefusedAndTheCopyStaysUnregistered()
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
        public void Job5_SecondStart_RunsItsOwnCopy()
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
            Process oProcess = Start("-nosuchswitch");
            try
            {
                Assert.True(WaitForLog(oProcess, "Parameter : -nosuchswitch inited."));
                Thread.Sleep(2000);
                Assert.False(oProcess.HasExited);
            }
            finally { Kill(oProcess); }
        }

        [Fact]
        public void Job6_ShowScreen_ShowsEachNamedScreen()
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
        public void Job7_ClosingTheWindow_GoesToTheTray()
        {
            RunMain(new string[0], oMain =>
            {
                oMain.Close();
                Application.DoEvents();
                Assert.False(oMain.IsDisposed);
                Assert.True(NotifyIcon(oMain).Visible);
            });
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
            oThread.Start();
            Assert.True(oThread.Join(120000));
            if (oFailure != null) throw new Exception(oFailure.Message, oFailure);
        }
    }
}
