/*
 * Reacts to system power changes, post-install and post-update steps, and timer-driven result
 * dialogs shown while the app runs silently or sits in the tray. On suspend a running scan or
 * updater is paused, and on resume work is picked up again or a background update download starts.
 * The two Elapsed handlers decide, from the last scan log, the language and the registration
 * state, which dialog to show. Each dialog path stops tmrResultToaster before showing a modal
 * form, so the timer does not fire again while it is open. State is shared through cGlobal flags,
 * registry values, COMMAND_LINE_PARAM, m_bStateFlag and m_CurrentLogName. Every method catches its
 * own exceptions and logs the class name and message through oUtils.WriteToFile instead of
 * rethrowing.
 */
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace AdvancedSystemProtector
{
    public partial class frmMain : Form
    {
#pragma warning disable 0168

        /// <summary>
        /// Only Resume and Suspend are handled; any other power mode falls through the switch and
        /// does nothing.
        /// </summary>
        private void SystemEvents_PowerModeChanged(Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            try
            {
                switch (e.Mode)
                {
                    case Microsoft.Win32.PowerModes.Resume:
                        // Blocks the calling thread for five seconds before the window is shown
                        // and paused work is resumed.
                        System.Threading.Thread.Sleep(5000);
                        ShowWindow();

                        // Only one branch runs on resume: an active scan takes precedence over the
                        // updater, and a new update download starts only when neither is running
                        // and cGlobal.isAppBusy() is false.
                        if (cGlobal.b_SCAN_STARTED)
                        {
                            oScannerUI.oScanEngine.PauseScan = false;
                        }
                        else if (cGlobal.b_UPDATER_RUNNING)
                        {
                            oSettingsUI.oUpdator.Pause = false;
                        }
                        else if (!cGlobal.isAppBusy())
                        {
                            bgwDownloadUpdates.RunWorkerAsync();
                        }
                        break;
                    case Microsoft.Win32.PowerModes.Suspend:
                        // Unlike resume, the two pauses here are independent checks, so a scan and
                        // the updater running at once are both paused.
                        if (cGlobal.b_SCAN_STARTED)
                        {
                            oScannerUI.oScanEngine.PauseScan = true;
                        }

                        if (cGlobal.b_UPDATER_RUNNING)
                        {
                            oSettingsUI.oUpdator.Pause = true;
                        }

                        break;
                }


            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, err.Message));
            }
        }

        /// <summary>
        /// When isSilent is true but cGlobal.MAKE_SILENT is false, nothing happens; the non-silent
        /// path opens the URL through Process.Start, which hands it to the shell's default handler.
        /// </summary>
        private void ShowAfterInstallPage(bool isSilent)
        {
           
            try
            { 
                if (isSilent)
                {
                    if (cGlobal.MAKE_SILENT)
                    {
                        
                        cGlobal.b_AFTER_INSTALL_PAGE = true;
                        string surl = cGlobal.GetUrl(cGlobal.AFTER_INSTALL_URL, true);
                        // The WebBrowser is not placed on any form, so it loads the page
                        // invisibly; WebBrowserDocumentCompleted disposes it once loading
                        // finishes.
                        var oWB = new WebBrowser();
                        oWB.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebBrowserDocumentCompleted);
                        oWB.ScriptErrorsSuppressed = true;
                        oWB.Navigate(surl);
                    }
                }
                else
                {
                    System.Diagnostics.Process.Start(cGlobal.GetUrl(cGlobal.AFTER_INSTALL_URL, true));
                }
            }
            catch(Exception err)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, err.Message));
            }
        }


        private void ExecAppAfterVersionUpdate()
        {
            try
            { 
                // Registry.GetValue returns the -1 default when the key exists but EXETYPE does
                // not, and returns null when the key itself is missing; Convert.ToInt32(null)
                // gives 0, which takes neither branch below.
                var oexetype = Microsoft.Win32.Registry.GetValue(string.Format("{0}\\{1}", Microsoft.Win32.Registry.LocalMachine.Name, cGlobal.ASP_REGPATH), "EXETYPE", (-1));
            
                int iValueKey = Convert.ToInt32(oexetype);
                // A positive EXETYPE is passed to AddInDelayedStartupList, the app makes sure a
                // startup entry exists, and then the process ends; zero does nothing and a
                // negative value is only logged.
                if (iValueKey > 0)
                {
                    System.Threading.Thread.Sleep(2500);
                    cGlobal.oScanSettings.AddInDelayedStartupList(iValueKey);

                    // The plain startup entry is added only when no scheduled task named
                    // ASP_STARTUP_SCHEDULE_NAME exists, so an existing task is not duplicated by a
                    // second startup mechanism.
                    if (!oUtils.IsTaskExists(cGlobal.ASP_STARTUP_SCHEDULE_NAME))
                    {
                        cGlobal.oScanSettings.AddInStartupList();
                    }

                    // The flag is set before Application.Exit so it is already true while forms
                    // close; Environment.Exit(1) then ends the process with exit code 1 whatever
                    // the form handlers did.
                    cGlobal.ALLOW_APPLICATION_TO_CLOSE = true;
                    Application.Exit();
                    Environment.Exit(1);
                }
                else if (iValueKey < 0)
                {
                    oUtils.WriteToFile(string.Format("Class:{0} Update of exe engine to patched unsafe version found", this, iValueKey));
                }
            }
            catch (Exception outerr)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, outerr.Message));
            }

        }

        private void WebBrowserDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The sender is the hidden WebBrowser created in ShowAfterInstallPage, so disposing it
            // here releases the control after its page has loaded.
            try
            {
                (sender as WebBrowser).Dispose();
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, err.Message));
            }
        }

        public void LoadHelpMenu()
        {
        }

        /// <summary>
        /// This is a silent menu splash used from startup
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private void ElapsedSplashContent(object d, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // The result is also kept in m_bStateFlag; the ASOSP toaster is chosen only when
                // the last-scan check passes and the current language is English, and every other
                // case goes to StartASPResultRoaster.
                m_bStateFlag = CheckConditionsToStartASOSP();

                if (m_bStateFlag && cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English)
                {
                    StartASOSPResultToaster();
                }
                else
                {
                    StartASPResultRoaster();
                }
            }
            catch(Exception err)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, err.Message));
            }
            
        }


        /// <summary>
        /// Conditions for ASOSP to only be displayed
        /// 1. Last scan found nothing
        /// </summary>
        /// <returns></returns>
        private bool CheckConditionsToStartASOSP()
        {
            // Stays false unless the last scan log exists, has a usable date and records findings
            // without a threat entry; any exception also leaves it false.
            bool b_bool = false;
            try
            {
                var oLastScanLog = cGlobal.oScanSettings.ShowLastScanLogDetails();
                var bneedscan = false;
                var idaysago = 0;
                // Only idaysago is used from this call; a value of -1 skips the log check
                // entirely.
                oHomeUI.DateInStringFormat(oLastScanLog.LastScanDate, false, out bneedscan, out idaysago);

                if (!string.IsNullOrEmpty(oLastScanLog.LogPath) && idaysago != -1)
                {
                    // The log path is remembered in m_CurrentLogName even when the check below
                    // ends up false.
                    m_CurrentLogName = oLastScanLog.LogPath;
                    var odic = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<cFoundItems>>();
                    oSerializer.DeserializeFromXML(ref odic, oLastScanLog.LogPath);
                    odic = odic.ToDictionary(kp => kp.Key, kp => kp.Value as System.Collections.Generic.List<cFoundItems>);
                    
                    // The RootKits entry is dropped before counting, so it neither counts as a
                    // finding nor blocks the result.
                    var odicf = (from d in odic where (d.Key != "RootKits") select d).ToDictionary(kp => kp.Key, kp => kp.Value as System.Collections.Generic.List<cFoundItems>);

                    // Dictionary keys are unique, so icount is 0 or 1 and only tells whether a
                    // "ThreatFound" key exists.
                    int icount = odicf.Where(kp => (kp.Key == "ThreatFound")).Count();
                    
                    // Example: keys {RootKits, Registry} leave {Registry}, count 1, icount 0,
                    // result true; keys {ThreatFound} give false; keys {RootKits} alone leave an
                    // empty dictionary and give false.
                    if (odicf.Count > 0 && icount == 0)
                    {
                        b_bool = true;
                    }

                    odic.Clear();
                    odic = null;

                    //saving the value to registry
                    if (cGlobal.SYNC_ASOSP_WITH_ASP)
                    {
                        // Stores the result as DWORD 1 or 0; this write happens only when the log
                        // path and date checks passed, otherwise the registry is left as it was.
                        Microsoft.Win32.Registry.SetValue(string.Format("{0}\\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), "toStartASO", Convert.ToInt32(b_bool), Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
            }
            catch(Exception err)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, err.Message));
            }
            return b_bool;
        }

        private void StartASPResultRoaster()
        {
            try
            {
                // When the app is busy or neither silent nor minimized to the tray, nothing runs
                // and the timer keeps firing.
                if (!cGlobal.isAppBusy())
                { 
                    if (cGlobal.m_bSilentApp || minimizedToTray)
                    {
                        foreach (Form fchk in Application.OpenForms)
                        {
                            // && binds tighter than ||, so this reads as (visible frmRestore) or
                            // (visible ScanLog); either one stops the timer for good and no dialog
                            // appears.
                            if (fchk.Visible && fchk.Name == "frmRestore" || fchk.Visible && fchk.Name == "ScanLog")
                            {
                                tmrResultToaster.Stop();
                                tmrResultToaster.Enabled = false;
                                return;
                            }
                        }
                        // isplash defaults to 1 and is set to 0 below when the user picks the
                        // never-show option, which from then on only stops the timer.
                        int isplash = Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue("isplash", 1));

                        if (isplash == 1)
                        {
                            int idaysago = Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue("iCountryVirCaseAgo", 0));
                            int iflagtoshowagain = Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue("iCountryVirCaseFlag", 0));
                            int iresult = idaysago;

                            // Registered but expired installs always get the expired dialog with
                            // the stored day count, whatever that count is.
                            if (cGlobal.cRegDetails.IsRegistered && cGlobal.cRegDetails.IsExpired)
                            {
                                tmrResultToaster.Stop();
                                tmrResultToaster.Enabled = false;
                                Nags.frmResultRoasterExpired frmExpSplash = new Nags.frmResultRoasterExpired(idaysago);
                                frmExpSplash.ShowDialog();

                                if (frmExpSplash.ShowResults)
                                {
                                    ShowWindow();
                                }
                            }
                            else
                            {
                                // English, unregistered installs force iresult to 1, so the result
                                // dialog shows even when the stored day count is 0 or negative.
                                if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "en" && cGlobal.cRegDetails.IsRegistered == false)
                                {
                                    iresult = 1;
                                }


                                // Example: a stored iCountryVirCaseAgo of 3 opens
                                // frmResultRoaster(3); a stored 0 in a registered English install
                                // goes to the branch below.
                                if (iresult > 0)
                                {
                                    tmrResultToaster.Stop();
                                    tmrResultToaster.Enabled = false;
                                    Nags.frmResultRoaster frmResultSplash = new Nags.frmResultRoaster(iresult);
                                    frmResultSplash.ShowDialog();

                                    // Writes the choice back on every close, so a later close
                                    // without NeverShowDialog switches the dialog on again.
                                    cGlobal.SetUserAppDataRegistryValue("isplash", frmResultSplash.NeverShowDialog ? 0 : 1, Microsoft.Win32.RegistryValueKind.DWord);

                                    if (frmResultSplash.ShowResults)
                                    {
                                        // COMMAND_LINE_PARAM is replaced with a single flag and
                                        // handed to SingleInstance_OnMessageReceivedEvent once the
                                        // window is visible.
                                        COMMAND_LINE_PARAM = new System.Collections.Generic.List<string>(new string[] { "-opensplash" }); //open scanner
                                        ShowWindow();
                                        SingleInstance_OnMessageReceivedEvent(COMMAND_LINE_PARAM.ToArray());
                                    }
                                }
                                else if (idaysago == 0)
                                {
                                    // With iresult 0 the timer is stopped and the scanner opens
                                    // only when the app was started with -showscanner (matched
                                    // ignoring case) and iCountryVirCaseFlag is 0; a negative
                                    // stored count reaches neither branch and the timer keeps
                                    // running.
                                    tmrResultToaster.Stop();
                                    tmrResultToaster.Enabled = false;
                                    if (this.COMMAND_LINE_PARAM.Count > 0 && this.COMMAND_LINE_PARAM[0].ToLower() == "-showscanner".ToLower() && iflagtoshowagain == 0 && iresult == 0)
                                    {
                                        ShowScanner(false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            tmrResultToaster.Stop();
                            tmrResultToaster.Enabled = false;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, err.Message));
            }
        }

        private void StartASOSPResultToaster()
        {
            try
            {
                if (!cGlobal.isAppBusy())
                {
                    // Same silent or tray gate as StartASPResultRoaster, but only a visible
                    // ScanLog form blocks the dialog here, not frmRestore.
                    if (cGlobal.m_bSilentApp || minimizedToTray)
                    {
                        if (cGlobal.cRegDetails.IsRegistered && cGlobal.cRegDetails.IsExpired)
                        { 
                            foreach (Form fchk in Application.OpenForms)
                            {
                                if (fchk.Visible && fchk.Name == "ScanLog")
                                {
                                    tmrResultToaster.Stop();
                                    tmrResultToaster.Enabled = false;
                                    return;
                                }
                            }
                            tmrResultToaster.Stop();
                            tmrResultToaster.Enabled = false;

                            // Expired registrations get the expired dialog with a fixed day count
                            // of 0, since this path has no stored count.
                            var frmExppSplash = new Nags.frmResultRoasterExpired(0);
                            frmExppSplash.ShowDialog();

                            if (frmExppSplash.ShowResults)
                            {
                                ShowWindow();
                            }
                        }
                        else
                        {
                            foreach (Form fchk in Application.OpenForms)
                            {
                                if (fchk.Visible && fchk.Name == "ScanLog")
                                {
                                    tmrResultToaster.Stop();
                                    tmrResultToaster.Enabled = false;
                                    return;
                                }
                            }
                            tmrResultToaster.Stop();
                            tmrResultToaster.Enabled = false;

                            var frmToasterSplash = new Nags.frmResultToasterNormal();
                            frmToasterSplash.ShowDialog();

                            if (frmToasterSplash.ShowResults)
                            {
                                // Uses a different flag from the ASP path so
                                // SingleInstance_OnMessageReceivedEvent can tell the two dialogs
                                // apart.
                                COMMAND_LINE_PARAM = new System.Collections.Generic.List<string>(new string[] { "-opensplashaosp" }); //open scanner
                                ShowWindow();
                                SingleInstance_OnMessageReceivedEvent(COMMAND_LINE_PARAM.ToArray());
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, err.Message));
            }
        }

        private void PowerBundle_ElapsedSplashContent(object d, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Ends the app only in silent power-bundle mode, while the main form is hidden and
                // no process named POWER_BUNDLE_EXE is running; GetProcessesByName matches names
                // without their extension.
                if (cGlobal.m_bSilentPowerBundle && !Visible && System.Diagnostics.Process.GetProcessesByName(cGlobal.POWER_BUNDLE_EXE).Count()== 0)
                {
                    Application.Exit();
                    Environment.Exit(1);
                }
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, err.Message));
            }
        }

        private void LoadConfiguration()
        {
            try
            {
                // Dividing twice by 1024 scales the GetSystemMemory value down by 1024², for
                // example 8589934592 becomes 8192.
                int iMachineMemory = (int)(cWin32APIs.GetSystemMemory() / 1024 / 1024);

                // The configuration is set to BEST_SYSTEM_PERFORMANCE whatever memory value was
                // read.
                cGlobal.LOAD_CONFIGURATION = cEnums.eLoadConfiguration.BEST_SYSTEM_PERFORMANCE;
            }
            catch (Exception err)
            {
                oUtils.WriteToFile(string.Format("Class:{0} Message:{1}", this, err.Message));
            }
        }
    }
}
