/*
 * Drives the running main window's shields screen and start-up tab through their own handlers, and
 * checks what each action changes on disk, in the registry, in the Task Scheduler store and in the
 * stored shield settings. Each test builds its inputs first (a hosts file, a start-page value,
 * log-on tasks) and then calls RunShields. RunShields hands the shields control to the test on the
 * window's thread, and afterwards stops the registry monitor and closes every other form. Dialogs
 * that open during an action are answered by Answering, whose timer ticks while the modal loop
 * pumps messages. The constructor saves the process-wide state the tests touch, and Dispose puts
 * it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AdvancedSystemProtector;
using AdvancedSystemProtector.Nags;
using AdvancedSystemProtector.UserControls;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using Action = System.Action;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.StartupManager;
using Xunit;
using static Tests.WinFormsPosting;

namespace Tests
{
    /// <summary>
    /// The shields screen (ShowScreen(4, 4)) and its start-up manager tab, driven through the
    /// running frmMain's ucShields and ucStartupManager as their buttons and grids do. The modal
    /// dialogs they open are answered by a timer on the form's thread. Log-on tasks are made
    /// through the Task Scheduler stand-in, whose store is kept in this test's folder.
    /// </summary>
    public class ShieldScreensTests : IDisposable
    {
        /// <summary>
        /// Content written to bad.com; the start-up tab is expected to mark that entry as infected.
        /// </summary>
        private const string EICAR = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";
        /// <summary>
        /// The registry key under the current user that the home-page monitor watches; the
        /// constructor, Dispose and the home-page test read or write it.
        /// </summary>
        private const string IE_MAIN = cGlobal.HKCR_ROOT_KEY_IEMONITOR_PATH + "\\" + ucShields.IEHOME_SUBKEYTOWATCH;
        private const BindingFlags ANY = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        /// <summary>
        /// Path of the signature archive in the runner's folder, the same place the program expects
        /// to find it.
        /// </summary>
        private static readonly string s_ArchivePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
        // ExtractDatabase deletes the archive beside the program once unpacked: it is put back after
        private readonly byte[] m_abArchive = File.Exists(s_ArchivePath) ? File.ReadAllBytes(s_ArchivePath) : null;
        /// <summary>
        /// A fresh folder for each test instance, so hosts files, programs and the data folder
        /// never collide between tests; Dispose deletes it recursively.
        /// </summary>
        private readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "shieldscreens_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The previous value, which may be null; Dispose sets it back, and setting a variable to
        /// null removes it.
        /// </summary>
        private readonly string m_sOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// The start-page value before the test, or null if the key or value was missing; Dispose
        /// restores it or deletes the value.
        /// </summary>
        private readonly object m_oOldStartPage;

        /// <summary>
        /// Points XDG_DATA_HOME into the test folder before any window is made, so data written
        /// under it lands in a folder that Dispose removes.
        /// </summary>
        public ShieldScreensTests()
        {
            Directory.CreateDirectory(m_sTemp);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_sTemp, "data"));
            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(IE_MAIN))
                m_oOldStartPage = oKey == null ? null : oKey.GetValue(ucShields.IEHOME_VALUETOWATCH);
        }

        /// <summary>
        /// Resets shared settings first and restores files last; the temp folder is deleted only
        /// after the environment variable has been put back.
        /// </summary>
        public void Dispose()
        {
            // Both shields are switched off, so a later test does not start with a shield that
            // this test turned on.
            cGlobal.oScanSettings.HostShieldEnabled = cGlobal.oScanSettings.IEHomeScanEnabled = false;
            // ToList takes a snapshot, so deleting events does not change the collection while it
            // is being walked.
            foreach (cShieldEventItem oEvent in cGlobal.oScanSettings.ShieldEventList.ToList())
                cGlobal.oScanSettings.DeleteShieldEvent(oEvent.ShieldType, oEvent.Path);
            // CreateSubKey opens the key, or creates it if missing; DeleteValue with false does
            // not throw when the value is already absent.
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(IE_MAIN))
                if (m_oOldStartPage == null)
                    oKey.DeleteValue(ucShields.IEHOME_VALUETOWATCH, false);
                else
                    oKey.SetValue(ucShields.IEHOME_VALUETOWATCH, m_oOldStartPage);
            // Null when no archive was there at construction, and then nothing is written back.
            if (m_abArchive != null)
                File.WriteAllBytes(s_ArchivePath, m_abArchive);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_sOldData);
            Directory.Delete(m_sTemp, true);
        }

        #region Helpers

        /// <summary>
        /// Makes frmMain as Program.Main does with no switches (StartTests.RunMain), opens the
        /// shields screen as the page's tab does and hands both on. Mono's WinForms context posts
        /// through the first thread that made a control: the window's thread takes the posts.
        /// </summary>
        private static void RunShields(Action<frmMain, ucShields> oCheck)
        {
            // No switches, so the window opens as for a plain start.
            StartTests.RunMain(new string[0], oMain =>
            {
                // Called on the window's STA thread, before any continuations are posted from
                // background work.
                WinFormsPosting.ToThisThread();
                try
                {
                    oMain.ShowScreen(4, 4);
                    Assert.True(oMain.oShieldsUI.Visible);
                    oCheck(oMain, oMain.oShieldsUI);
                }
                finally
                {
                    // In the finally block, so the registry monitor stops even when an assertion
                    // fails and cannot raise toasts during a later test.
                    oMain.oShieldsUI.StopRegistryMonitor(true);
                    // ToList copies the list, because closing a form removes it from
                    // Application.OpenForms while the loop runs.
                    foreach (Form oForm in Application.OpenForms.Cast<Form>().Where(f => f != oMain).ToList())
                        oForm.Close();
                }
            }, StopTimers);
        }

        /// <summary>Stops the form's timers, whose work (some end the process) is not for these tests.</summary>
        private static void StopTimers(frmMain oMain)
        {
            // Each field is looked up by name; if a name matched no field, GetField would return
            // null and the call would throw a NullReferenceException.
            foreach (string sName in new[] { "tmrUpdate", "tmrActivation", "tmrPowerBundleSilent", "tmrResultToaster" })
                ((System.Timers.Timer)typeof(frmMain).GetField(sName, ANY).GetValue(oMain)).Enabled = false;
        }

        /// <summary>
        /// Runs an action while a timer hands each dialog it opens (a form that is not the main
        /// window, the progress overlay or the progress box) to oAnswer, once; the dialogs' types
        /// are returned in order.
        /// </summary>
        private static List<string> Answering(Action oAction, Action<Form> oAnswer)
        {
            // Type names are collected in the order the ticks first see the dialogs; a nested
            // dialog is listed after the one that opened it.
            List<string> lstSeen = new List<string>();
            // A dialog stays open for a while after it is answered, so this set makes sure later
            // ticks do not answer it a second time.
            HashSet<Form> hsAnswered = new HashSet<Form>();
            // A WinForms timer ticks only while this thread pumps messages, which happens inside
            // the modal loop of the dialog that oAction opens.
            System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 150 };
            oTimer.Tick += (s, e) =>
            {
                // Skips hidden forms, the main window, the progress forms and forms already
                // answered; ToList snapshots the list because oAnswer may close forms.
                foreach (Form oForm in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !(f is frmMain) && !(f is frmShowTransDialog) && !(f is frmShowProgress) && !hsAnswered.Contains(f)).ToList())
                {
                    hsAnswered.Add(oForm);
                    lstSeen.Add(oForm.GetType().Name);
                    oAnswer(oForm);
                }
            };
            // The timer starts before oAction, because a modal dialog blocks the call until it is
            // answered.
            oTimer.Start();
            // The timer is stopped and disposed even when oAction throws, so it cannot answer
            // dialogs that belong to the next test.
            try { oAction(); }
            finally { oTimer.Stop(); oTimer.Dispose(); }
            return lstSeen;
        }

        /// <summary>Answers a message box with the given button.</summary>
        private static void Answer(Form oForm, DialogResult eResult)
        {
            // On a modal form, setting DialogResult ends ShowDialog, which then returns eResult to
            // the code that opened the box.
            oForm.DialogResult = eResult;
        }

        private static object Field(object oOwner, string sName)
        {
            return oOwner.GetType().GetField(sName, ANY).GetValue(oOwner);
        }

        private static cMultiResButton Button(object oOwner, string sName)
        {
            return (cMultiResButton)Field(oOwner, sName);
        }

        /// <summary>A click on a control, as the mouse gives it: every handler wired to it runs.</summary>
        private static void Click(Control oControl)
        {
            // Calls the protected OnClick through reflection, which raises the Click event on any
            // control type.
            typeof(Control).GetMethod("OnClick", ANY).Invoke(oControl, new object[] { EventArgs.Empty });
        }

        private static void Call(object oOwner, string sName, params object[] arrArgs)
        {
            oOwner.GetType().GetMethod(sName, ANY).Invoke(oOwner, arrArgs);
        }

        private static frmShieldNotify Toast(string sDetail)
        {
            // Returns null when no such toast is open; disposed or hidden toasts are ignored, so a
            // toast already answered is not found again.
            return Application.OpenForms.OfType<frmShieldNotify>().FirstOrDefault(f => !f.IsDisposed && f.Visible && f.ShieldActualDetail == sDetail);
        }

        private string Program(string sName, string sContent = "#!/bin/sh\n")
        {
            // Writes the file into the test folder, overwriting any earlier one of the same name,
            // and returns its full path for tasks or hosts use.
            string sPath = Path.Combine(m_sTemp, sName);
            File.WriteAllText(sPath, sContent);
            return sPath;
        }

        private static void CreateLogonTask(string sName, string sProgram)
        {
            // Registers in the root folder with a log-on trigger and one action that has no
            // arguments and no working folder; the start-up tab lists such tasks.
            using (var service = new TaskService())
            {
                TaskDefinition td = service.NewTask();
                td.Triggers.Add(new LogonTrigger());
                td.Actions.Add(new ExecAction(sProgram, null, null));
                service.RootFolder.RegisterTaskDefinition(sName, td);
            }
        }

        #endregion

        [Fact]
        public void HostsShield_ChangeRaisesTheToast_BlockReverts_AllowKeeps()
        {
            // Mono gives no System folder: the shield's hosts path is the relative
            // drivers\etc\hosts, which leads nowhere; the shield is given a hosts file of the test's
            string sHosts = Program("hosts", "# hosts\r\n127.0.0.1 localhost\r\n10.0.0.1 intranet\r\n");
            // Kept to compare against after each block, which rewrites the file from the text read
            // at InitFileMon.
            string sBaseline = File.ReadAllText(sHosts);
            RunShields((oMain, oShields) =>
            {
                // The private path is set before InitFileMon, so the baseline is read from this
                // file.
                typeof(ucShields).GetField("sHostFilePath", ANY).SetValue(oShields, sHosts);
                cGlobal.oScanSettings.HostShieldEnabled = true;
                // the baseline is read, then the watcher is pointed at <System>\drivers\etc: no folder here
                Assert.ThrowsAny<ArgumentException>(() => oShields.InitFileMon());
                // Reused for each round: the handler is given the change directly instead of
                // through a running watcher.
                FileSystemEventArgs oChange = new FileSystemEventArgs(WatcherChangeTypes.Changed, m_sTemp, "hosts");

                // a program adds two entries; the watcher's handler queues the comparison: a toast each
                File.AppendAllText(sHosts, "6.6.6.6 bank.example\r\n6.6.6.7 mail.example\r\n");
                Call(oShields, "FileSystem_Changed", Field(oShields, "fswHostFile"), oChange);
                Assert.True(WaitFor(() => Application.OpenForms.OfType<frmShieldNotify>().Count() == 2, 30));
                frmShieldNotify[] arrToasts = Application.OpenForms.OfType<frmShieldNotify>().ToArray();
                Assert.Equal(new[] { "bank.example 6.6.6.6", "mail.example 6.6.6.7" }, arrToasts.Select(t => t.ShieldActualDetail));
                // blocked (and remembered): the file goes back to its baseline
                arrToasts[0].chkDontAskAgain.Checked = true;
                // With chkDontAskAgain checked the choice is stored; Allowed 0 appears below for
                // this entry.
                arrToasts[0].cbtnBlock.PerformClick();
                Assert.True(WaitFor(() => arrToasts[0].IsDisposed, 30));
                Assert.Equal(sBaseline, File.ReadAllText(sHosts));
                // Closed without a choice: the event list below holds no mail.example entry.
                arrToasts[1].CloseApp();

                // another entry, allowed (and remembered): the file is kept
                File.AppendAllText(sHosts, "6.6.6.8 shop.example\r\n");
                // Each round gets a later write time than the one before (plus one, then plus two
                // minutes).
                File.SetLastWriteTime(sHosts, DateTime.Now.AddMinutes(1));
                Call(oShields, "FileSystem_Changed", Field(oShields, "fswHostFile"), oChange);
                Assert.True(WaitFor(() => Toast("shop.example 6.6.6.8") != null, 30));
                frmShieldNotify oAllowed = Toast("shop.example 6.6.6.8");
                oAllowed.chkDontAskAgain.Checked = true;
                oAllowed.cbtnAllow.PerformClick();
                Assert.True(WaitFor(() => oAllowed.IsDisposed, 30));
                // Allow leaves the file as it is: the baseline plus the shop line, still ending in
                // "\r\n".
                Assert.Equal(sBaseline + "6.6.6.8 shop.example\r\n", File.ReadAllText(sHosts));

                // both choices are kept as the shield's events
                Assert.Equal(new[] { "bank.example 6.6.6.6:0", "shop.example 6.6.6.8:1" },
                    cGlobal.oScanSettings.ShieldEventList.Where(x => x.ShieldType == cEnums.eShieldType.HostFileMonitor).Select(x => x.Path + ":" + x.Allowed));

                // two more entries: the first allowed, the second blocked; the file goes back to the
                // baseline with the allowed entry only
                File.AppendAllText(sHosts, "6.6.6.9 news.example\r\n6.6.6.10 ads.example\r\n");
                File.SetLastWriteTime(sHosts, DateTime.Now.AddMinutes(2));
                Call(oShields, "FileSystem_Changed", Field(oShields, "fswHostFile"), oChange);
                Assert.True(WaitFor(() => Toast("news.example 6.6.6.9") != null && Toast("ads.example 6.6.6.10") != null, 30));
                frmShieldNotify oFirst = Toast("news.example 6.6.6.9"), oSecond = Toast("ads.example 6.6.6.10");
                oFirst.cbtnAllow.PerformClick();
                Assert.True(WaitFor(() => oFirst.IsDisposed, 30));
                oSecond.cbtnBlock.PerformClick();
                Assert.True(WaitFor(() => oSecond.IsDisposed, 30));
                // The block rewrites the file as the baseline plus the entries allowed so far,
                // each ending in Environment.NewLine, in place of the "\r\n" the test appended.
                Assert.Equal(sBaseline + "6.6.6.8 shop.example" + Environment.NewLine + "6.6.6.9 news.example" + Environment.NewLine, File.ReadAllText(sHosts));
            });
        }

        [Fact]
        public void HomePageShield_ChangeOfTheStartPageRaisesTheToast_BlockSetsItBack()
        {
            // The start page is set before the monitor starts, so its first read holds this value.
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(IE_MAIN))
                oKey.SetValue(ucShields.IEHOME_VALUETOWATCH, "http://localhost/home");
            RunShields((oMain, oShields) =>
            {
                cGlobal.oScanSettings.IEHomeScanEnabled = true;
                oShields.InitIEHomeMonitor();
                // Gives the monitor time to read the current value before the change it has to
                // compare against.
                Thread.Sleep(1000);
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(IE_MAIN, true))
                    oKey.SetValue(ucShields.IEHOME_VALUETOWATCH, "http://localhost/hijacked");
                Assert.True(WaitFor(() => Toast("http://localhost/hijacked") != null, 30));
                frmShieldNotify oToast = Toast("http://localhost/hijacked");
                Assert.Equal(cEnums.eShieldType.IEHomePageMonitor, oToast.ShieldType);
                oToast.cbtnBlock.PerformClick();
                Assert.True(WaitFor(() => oToast.IsDisposed, 30));
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(IE_MAIN))
                    Assert.Equal(ucShields.IEHOME_REVERT_VALUE, oKey.GetValue(ucShields.IEHOME_VALUETOWATCH));

                // a second change, allowed: it stays (once the new monitor has read the key: it
                // compares with what it read first)
                Thread.Sleep(1000);
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(IE_MAIN, true))
                    oKey.SetValue(ucShields.IEHOME_VALUETOWATCH, "http://localhost/chosen");
                Assert.True(WaitFor(() => Toast("http://localhost/chosen") != null, 30));
                frmShieldNotify oAllowed = Toast("http://localhost/chosen");
                oAllowed.cbtnAllow.PerformClick();
                Assert.True(WaitFor(() => oAllowed.IsDisposed, 30));
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(IE_MAIN))
                    Assert.Equal("http://localhost/chosen", oKey.GetValue(ucShields.IEHOME_VALUETOWATCH));
            });
        }

        [Fact]
        public void ShieldToggle_Unregistered_OpensTheShieldTrial_SettingStaysOff()
        {
            // Precondition: the trial path below is taken only for an unregistered copy.
            Assert.False(cGlobal.cRegDetails.IsRegistered);
            RunShields((oMain, oShields) =>
            {
                foreach (cMultiResButton oToggle in new[] { Button(oShields, "cbtnHostFileBlockerVisible"), Button(oShields, "cbtnHomePageProtectionVisible") })
                {
                    // Each answer closes the trial through its own frmClose.
                    List<string> lstOpened = Answering(() => Click(oToggle), f => ((frmShieldTrial)f).frmClose());
                    // one click, one trial window, and no shield turned on
                    Assert.Equal(new[] { "frmShieldTrial" }, lstOpened);
                }
                Assert.False(cGlobal.oScanSettings.HostShieldEnabled);
                Assert.False(cGlobal.oScanSettings.IEHomeScanEnabled);
                Assert.Equal(cResourceManager.LoadString("CAP_DISABLED"), Button(oShields, "cbtnHostFileBlockerVisible").Text);

                // a setting is stored, and read back off while the copy is unregistered
                Assert.True(cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.HostFileMonitor, true));
                Assert.False(cGlobal.oScanSettings.HostShieldEnabled);
                Assert.True(cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.HostFileMonitor, false));
            });
        }

        // Its harmless mistake
        [Fact]
        public void RemoveEvents_NothingChecked_AsksForASelectionAndKeepsTheEvents()
        {
            RunShields((oMain, oShields) =>
            {
                // The second argument is the allowed flag (0 blocked, 1 allowed), as stored by the
                // hosts test's choices.
                cGlobal.oScanSettings.AddShieldEvent(cEnums.eShieldType.HostFileMonitor, 0, "bank.example 6.6.6.6");
                cGlobal.oScanSettings.AddShieldEvent(cEnums.eShieldType.IEHomePageMonitor, 1, "http://localhost/chosen");
                foreach (string sRemove in new[] { "cbtnRemoveHostFileEvents", "cbtnRemoveIEHomeEvents" })
                {
                    List<string> lstTexts = new List<string>();
                    // The box's private text is read before OK is set, so the message shown is
                    // checked as well as the count.
                    Answering(() => Click(Button(oShields, sRemove)), f => { lstTexts.Add(Convert.ToString(Field(f, "msgbox_text"))); Answer(f, DialogResult.OK); });
                    Assert.Equal(new[] { cResourceManager.LoadString("MSG_MAKE_A_SELECTION_FROM_LIST") }, lstTexts);
                }
                // Neither button removed anything: both events added above remain.
                Assert.Equal(2, cGlobal.oScanSettings.ShieldEventList.Count);
            });
        }

        [Fact]
        public void StartupManagerTab_ListsDisablesEnablesRemovesAddsAndMarksTheInfected()
        {
            string sTray = Program("tray.exe"), sSync = Program("sync.exe"), sBad = Program("bad.com", EICAR), sAdded = Program("notes.exe");
            CreateLogonTask("ShieldTestTray", sTray);
            CreateLogonTask("ShieldTestSync", sSync);
            CreateLogonTask("ShieldTestBad", sBad);
            // Unpacks the signature database so the tab can scan each entry's file; it deletes the
            // archive, which Dispose writes back.
            Assert.True(new cScanEngine().ExtractDatabase());
            RunShields((oMain, oShields) =>
            {
                ucStartupManager oStartup = oMain.oStartupManagerUI;
                DataGridView oGrid = (DataGridView)Field(oStartup, "dgViewStartupItems");
                // SingleOrDefault gives null when the row is gone and throws if two rows share a
                // name.
                Func<string, DataGridViewRow> fnRow = s => oGrid.Rows.Cast<DataGridViewRow>().SingleOrDefault(r => Convert.ToString(r.Cells[(int)ucStartupManager.eStartupListCol.ItemName].Value) == s);
                BackgroundWorker oWorker = (BackgroundWorker)Field(oStartup, "bgWrkStatupInfo");
                // The list is loaded when the worker is idle and a known row is present; IsBusy
                // alone would be false before the first load has started.
                Func<bool> fnLoaded = () => !oWorker.IsBusy && fnRow("ShieldTestTray") != null;

                Click(Button(oShields, "cbtnStartupManager"));
                Assert.True(WaitFor(fnLoaded, 30));
                // The start-up manager button switches the shields control to its third tab.
                Assert.Equal(2, oShields.cTabShields.SelectedIndex);
                Assert.Equal(cResourceManager.LoadString("StartupItemStatusInfected"), fnRow("ShieldTestBad").Cells[(int)ucStartupManager.eStartupListCol.Infected].Value);
                Assert.Equal(cResourceManager.LoadString("StartupItemStatusClean"), fnRow("ShieldTestSync").Cells[(int)ucStartupManager.eStartupListCol.Infected].Value);

                // disable, then enable, through the status button
                Action<string> fnToggle = s =>
                {
                    DataGridViewRow oRow = fnRow(s);
                    DataGridViewStartupButtonCell oCell = (DataGridViewStartupButtonCell)oRow.Cells[(int)ucStartupManager.eStartupListCol.Status];
                    // The click falls at the button cell's own XPos and YPos, the point the grid's
                    // mouse handler receives as the click position.
                    MouseEventArgs oMouse = new MouseEventArgs(MouseButtons.Left, 1, oCell.XPos, oCell.YPos, 0);
                    // Yes answers the confirmation; the worker then reloads the list, which the
                    // next wait covers.
                    Answering(() => Call(oStartup, "dgViewStartupItems_CellMouseClick", oGrid, new DataGridViewCellMouseEventArgs(oCell.ColumnIndex, oRow.Index, oCell.XPos, oCell.YPos, oMouse)), f => Answer(f, DialogResult.Yes));
                    Assert.True(WaitFor(() => !oWorker.IsBusy && fnRow(s) != null, 30));
                };
                fnToggle("ShieldTestTray");
                Assert.Equal(cResourceManager.LoadString("strSMDisabled"), fnRow("ShieldTestTray").Cells[(int)ucStartupManager.eStartupListCol.Status].Value);
                using (var service = new TaskService())
                    Assert.Equal(TaskState.Disabled, service.GetTask("ShieldTestTray").State);
                fnToggle("ShieldTestTray");
                Assert.Equal(cResourceManager.LoadString("strSMEnabled"), fnRow("ShieldTestTray").Cells[(int)ucStartupManager.eStartupListCol.Status].Value);

                // details of a row, through its info icon
                List<string> lstDetails = Answering(() => Call(oStartup, "dgViewStartupItems_CellContentClick", oGrid,
                    new DataGridViewCellEventArgs((int)ucStartupManager.eStartupListCol.Info, fnRow("ShieldTestBad").Index)), f => f.Close());
                Assert.Equal(new[] { "frmStartupViewDetails" }, lstDetails);

                // remove the selected row
                oGrid.CurrentCell = fnRow("ShieldTestSync").Cells[0];
                Answering(() => Click(Button(oStartup, "btnRemove")), f => Answer(f, DialogResult.Yes));
                Assert.Null(fnRow("ShieldTestSync"));
                using (var service = new TaskService())
                    Assert.Null(service.GetTask("ShieldTestSync"));

                // add a program (all users, at every start: a log-on task here); the list is loaded again
                Answering(() => Click(Button(oStartup, "btnAddProgram")), f =>
                {
                    ((TextBox)f.Controls.Find("txtItemName", true)[0]).Text = "ShieldTestNotes";
                    ((TextBox)f.Controls.Find("txtPath", true)[0]).Text = sAdded;
                    ((Button)f.Controls.Find("bAdd", true)[0]).PerformClick();
                });
                Assert.True(WaitFor(() => !oWorker.IsBusy && fnRow("ShieldTestNotes") != null, 30));

                // refresh: the task removed outside the program leaves the list
                using (var service = new TaskService())
                    service.RootFolder.DeleteTask("ShieldTestTray");
                // Both handler arguments are null.
                Call(oStartup, "lnkRefresh_LinkClicked", null, null);
                // The deleted task leaves the list, and the added one stays after the reload.
                Assert.True(WaitFor(() => !oWorker.IsBusy && fnRow("ShieldTestTray") == null, 30));
                Assert.NotNull(fnRow("ShieldTestNotes"));
            });
        }

        // The details of listed entries, after the grid has painted their icons
        [Fact]
        public void StartupManagerTab_DetailsShowEachEntryAfterTheGridIsPainted()
        {
            CreateLogonTask("ShieldTestTray", Program("tray.exe"));
            CreateLogonTask("ShieldTestSync", Program("sync.exe"));
            RunShields((oMain, oShields) =>
            {
                ucStartupManager oStartup = oMain.oStartupManagerUI;
                DataGridView oGrid = (DataGridView)Field(oStartup, "dgViewStartupItems");
                BackgroundWorker oWorker = (BackgroundWorker)Field(oStartup, "bgWrkStatupInfo");
                Click(Button(oShields, "cbtnStartupManager"));
                Assert.True(WaitFor(() => !oWorker.IsBusy && oGrid.Rows.Count == 2, 30));
                // Forces a paint, so the cells' icons are drawn before the info column is clicked.
                oGrid.Refresh();
                foreach (DataGridViewRow oRow in oGrid.Rows)
                {
                    List<string> lstShown = new List<string>();
                    Answering(() => Call(oStartup, "dgViewStartupItems_CellContentClick", oGrid, new DataGridViewCellEventArgs((int)ucStartupManager.eStartupListCol.Info, oRow.Index)), f =>
                    {
                        // The caption first, then the second column of each history row, in grid
                        // order.
                        lstShown.Add(((Control)Field(f, "lblCaption")).Text);
                        lstShown.AddRange(((DataGridView)Field(f, "dgvHistory")).Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[1].Value)));
                        f.Close();
                    });
                    string sName = Convert.ToString(oRow.Cells[(int)ucStartupManager.eStartupListCol.ItemName].Value);
                    // the infection row's value depends on whether a database is there to scan with
                    Assert.Equal(new[] { sName, string.Empty, Path.Combine(m_sTemp, sName == "ShieldTestTray" ? "tray.exe" : "sync.exe"), cResourceManager.LoadString("IDS_ENABLED") }, lstShown.Take(4));
                    // The fifth row is the infection line.
                    Assert.Equal(5, lstShown.Count);
                }
            });
        }

        [Fact]
        public void BrowserAddonManagerButton_OpensTheManager_ThenTheRegistrationNagWhenAsked()
        {
            // Precondition: the browser-cleaner button is shown only when this setting is on.
            Assert.True(cGlobal.bShowBrowserCleanerSettings);
            RunShields((oMain, oShields) =>
            {
                Assert.True(Button(oShields, "cbtnBrowserCleaner").Visible);
                // closed as it is: no nag follows
                Assert.Equal(new[] { "frmAddonsNewUI" }, Answering(() => Click(Button(oShields, "cbtnBrowserCleaner")), f => f.Close()));
                // Opening the manager leaves the shields control on its first tab.
                Assert.Equal(0, oShields.cTabShields.SelectedIndex);

                // clean asked for on an unregistered copy: the trial nag; its register link closes
                // the manager, and the registration nag follows
                List<string> lstOpened = Answering(() => Click(Button(oShields, "cbtnBrowserCleaner")), f =>
                {
                    if (f is BrowserCleaner.frmAddonsNewUI)
                        f.BeginInvoke((MethodInvoker)(() => Call(f, "btnCleanInfections_Click", null, EventArgs.Empty)));
                    else if (f is frmTrailNag)
                        ((frmTrailNag)f).ShowRegistration();
                    else
                        f.Close();
                });
                // The three windows open in this order, each one opened from the one before it.
                Assert.Equal(new[] { "frmAddonsNewUI", "frmTrailNag", "frmRegisterNag" }, lstOpened);
            });
        }
    }
}
