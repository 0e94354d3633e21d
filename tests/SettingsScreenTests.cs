using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AdvancedSystemProtector;
using AdvancedSystemProtector.UserControls;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using Xunit;
using DaysOfTheWeek = Microsoft.Win32.TaskScheduler.DaysOfTheWeek;
using Task = Microsoft.Win32.TaskScheduler.Task;
using TaskService = Microsoft.Win32.TaskScheduler.TaskService;
using TaskTriggerType = Microsoft.Win32.TaskScheduler.TaskTriggerType;
using WeeklyTrigger = Microsoft.Win32.TaskScheduler.WeeklyTrigger;

namespace Tests
{
    /// <summary>
    /// The settings screen (issue 17) as the page drives it: frmMain made as Program.Main makes it,
    /// ShowScreen(5, tab), then ucSettings' handlers. Message boxes are answered as a user would;
    /// the Task Scheduler stand-in keeps its tasks in a folder of the test's own (XDG_DATA_HOME).
    /// </summary>
    public class SettingsScreenTests : IDisposable
    {
        private const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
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

        /// <summary>Lets the message loop run until the condition holds (or nSeconds pass).</summary>
        private static bool WaitFor(Func<bool> fnDone, int nSeconds = 30)
        {
            for (int i = 0; i < nSeconds * 50 && !fnDone(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return fnDone();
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

        #endregion

        [Fact]
        public void Job1_CustomScanSetup_SavedAndReadByTheNextCustomScan()
        {
            string sFolder = Path.Combine(m_sTemp, "scan me");
            Directory.CreateDirectory(sFolder);
            File.WriteAllText(Path.Combine(sFolder, "a.txt"), "harmless");
            RunSettings((oMain, oSet) =>
            {
                CheckedListBox lvItems = Get<CheckedListBox>(oSet, "lvCSFDList");
                Check(oSet, "cRbScanCustom", true);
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
                Assert.True(WaitFor(() => oMain.oScannerUI.oScanEngine.CustomFilePathList != null && oMain.oScannerUI.oScanEngine.CustomFilePathList.Length > 0), "scan started " + cGlobal.b_SCAN_STARTED);
                Assert.True(oMain.oScannerUI.UseCustomScanSettings);
                Assert.Equal(cEnums.eScanType.CustomScan, oMain.oScannerUI.oScanEngine.ScanType);
                Assert.Equal(new[] { sFolder.ToLower() }, oMain.oScannerUI.oScanEngine.CustomFilePathList.Select(s => s.ToLower()));
                Assert.True(oMain.oScannerUI.oScanEngine.AllowScanFileSystem && oMain.oScannerUI.oScanEngine.AllowScanRegistry);
                Assert.False(oMain.oScannerUI.oScanEngine.AllowScanMemory || oMain.oScannerUI.oScanEngine.AllowScanCookies);
                // The scan is stopped; its run is the scanner screen's job.
                oMain.oScannerUI.oScanEngine.AbortScan = true;
                WaitFor(() => !cGlobal.b_SCAN_STARTED, 5);
                cGlobal.b_SCAN_STARTED = false;
            });
        }
    }
}
