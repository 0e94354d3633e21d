/*
 * Drives the main window's startup and screen navigation around an embedded HTML page.
 * frmMain_Shown loads the page and waits until it is ready. It then runs one-time checks and
 * schedule upkeep, and picks an action from the first entry of COMMAND_LINE_PARAM: a scan, an
 * update through bgwClickUpdate or bgwDownloadUpdates, or a specific screen. ShowScreen swaps the
 * visible user control and tells the page which tab to highlight through InvokeScript; ShowScanner
 * gates and starts bgwScan, and DiableEnableControls locks the tabs and tray menu around it. The
 * methods share state through ScanEngine.cGlobal flags such as b_SCAN_STARTED, b_UPDATER_RUNNING
 * and b_CONTROLS_DISABLED, setting and testing them. WndProc takes the message sent by a second
 * start and passes its stored switches to SingleInstance_OnMessageReceivedEvent.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace AdvancedSystemProtector
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Runs the startup sequence and is reached from _webframeMainWindow_DocumentCompleted. An
        /// exception in any step is logged under the name frmHome_Shown and skips all remaining
        /// steps, so a failure early on (for example during the page wait) means no switch is
        /// handled.
        /// </summary>
        internal void frmMain_Shown()
        {
            try
            {
                oUtils.ClearTempDir();

                ScanEngine.Core.AutoResponse.RefreshTaskbarNotificationArea();
                // The method runs again when a second start hands over its switches
                // (SingleInstance_OnMessageReceivedEvent). It returns early while a scan, an update
                // or a disabled-controls state is active, so that cannot restart startup work in the
                // middle of an operation.
                if (ScanEngine.cGlobal.b_SCAN_STARTED || ScanEngine.cGlobal.b_UPDATER_RUNNING || ScanEngine.cGlobal.b_CONTROLS_DISABLED)
                {
                    return;
                }

                // Both values are cleared at each full pass, so a start-scan-after-update request
                // or update-time lock left from earlier does not carry into this start.
                this.m_DiableControlsForUpdate = false;
                this.oSettingsUI.StartScanAfterUpdate = false;

                // Drops and shortcut keys are off. ObjectForScripting = this exposes this form's
                // public methods, such as ShowScreen and CloseMain, to the page's script.
                webMainWindow.AllowWebBrowserDrop = false;
                webMainWindow.IsWebBrowserContextMenuEnabled = true;
                webMainWindow.WebBrowserShortcutsEnabled = false;
                webMainWindow.ObjectForScripting = this;
                webMainWindow.ScriptErrorsSuppressed = ScanEngine.cGlobal.SUPPRESS_SCRIPT_ERRORS;
                // Setting DocumentText loads a new page; its DocumentCompleted goes to
                // webMainWindow_DocumentCompleted, not back here.
                webMainWindow.DocumentText = Properties.Resources.mainscreen;

                
                // In silent mode the result toaster timer runs for a silent app or a startup
                // launch. A startup launch with AutoScan on then stops it again. Example:
                // LAUNCHED_FROM_STARTUP true and AutoScan true gives Enabled true, then false.
                if (ScanEngine.cGlobal.MAKE_SILENT)
                {
                    if (ScanEngine.cGlobal.m_bSilentApp || this.LAUNCHED_FROM_STARTUP)
                        tmrResultToaster.Enabled = true;

                    if (this.LAUNCHED_FROM_STARTUP && ScanEngine.cGlobal.oScanSettings.AutoScan)
                    {
                        tmrResultToaster.Stop();
                        tmrResultToaster.Enabled = false;
                    }
                }

                // This loop pumps messages until the HTML page reports Complete, because later
                // steps call InvokeScript on the document and fail if it is not loaded yet. When
                // m_bThrottlePageWait is set, each pass also sleeps 100 ms to avoid a tight spin.
                while (webMainWindow.ReadyState != WebBrowserReadyState.Complete)
                {
                    if (this.m_bThrottlePageWait)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    Application.DoEvents();
                }


                // When the process is not elevated, the window is shown first so the warning box
                // has a visible owner. Startup continues after OK either way.
                if(!ScanEngine.Core.cUAC.AmElevated())
                {
                    this.ShowWindow();

                    MessageBoxEx.Show(this, ScanEngine.cGlobal.GetProductNameFromDesc() + "was running earlier without administrative privilege, some of its features may not work properly. Please restart the product using 'Run As Administrator'.", ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                // The result is ignored here, so low disk space does not stop startup;
                // ShowScanner, by contrast, returns when its own check fails.
                CheckMinimumDiskSpace(true);


                // The HomeClient call reporting the initialized state has its own try, so a
                // failure there is logged and the schedule and switch handling below still run.
                try
                {
                    HomeClientExports.HomeClient.RpcSetStateInfo_((uint)this.Handle, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_INITIALIZED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("frmMain.frmHome_Shown: {0}: {1}", this, ex.Message));
                }

                // Convert.ToInt32 turns a missing (null) value into 0, so only a stored 1 forces
                // schedule creation. The value is then written back as 0, so the forced creation
                // happens once.
                object oIPMregRetry = ScanEngine.cGlobal.GetUserAppDataRegistryValue("ForceIPMScheduleCreation");
                int nIPMregRetry = Convert.ToInt32(oIPMregRetry);
                if (nIPMregRetry == 1)
                {
                    oSettingsUI.CreateOrUpdateIPMSchedular(UserControls.ucSettings.eIPMScheduleStatus.Create);
                    ScanEngine.cGlobal.SetUserAppDataRegistryValue("ForceIPMScheduleCreation", 0, Microsoft.Win32.RegistryValueKind.DWord);
                }

                // For a registered, unexpired copy, an existing IPM task is deleted and created
                // again, so it is rebuilt on every such start.
                if (ScanEngine.cGlobal.cRegDetails.IsRegistered && !ScanEngine.cGlobal.cRegDetails.IsExpired)
                {
                    if(this.oUtils.IsTaskExists(ScanEngine.cGlobal.MP_IPM_SCHEDULE_NAME_NEW))
                    {
                        oSettingsUI.CreateOrUpdateIPMSchedular(UserControls.ucSettings.eIPMScheduleStatus.Delete);
                        oSettingsUI.CreateOrUpdateIPMSchedular(UserControls.ucSettings.eIPMScheduleStatus.Create);
                    }
                }

                // When set, bFirstRunDone skips both the switch dispatch and the regular-launch
                // branch below. Example: database version 0 with no switches sets QuickScan and
                // true, so no scan or update starts from here. With '-install' present the inner
                // test always fails and bFirstRunDone stays false; if '-install' is the first
                // argument, no dispatch branch matches it.
                bool bFirstRunDone = false;
                if (ScanEngine.cGlobal.DATABASE_VERSION == 0 || COMMAND_LINE_PARAM.Contains("-install"))
                {
                    if (!COMMAND_LINE_PARAM.Contains("-setup")
                            && !COMMAND_LINE_PARAM.Contains("-install")
                            && !COMMAND_LINE_PARAM.Contains("-run_task_from_scheduler")
                            )
                    {
                        if (ScanEngine.cGlobal.m_bSilentPowerBundle)
                        {
                            ShowWindow();
                        }
                        
                        ScanEngine.cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.QuickScan;
                        // Startup registration through AddInStartupList is only attempted for
                        // '-autorun' with AutoLaunch on, and is skipped when the startup task
                        // already exists.
                        if (COMMAND_LINE_PARAM.Contains("-autorun"))
                        {
                            if (ScanEngine.cGlobal.oScanSettings.AutoLaunch && !this.oUtils.IsTaskExists(ScanEngine.cGlobal.ASP_STARTUP_SCHEDULE_NAME))
                            {
                                ScanEngine.cGlobal.oScanSettings.AddInStartupList();
                            }
                        }
                        bFirstRunDone = true;
                    }
                }

                // Dispatch looks only at the first switch; later entries are not read here.
                // Matching is exact and case-sensitive, so a switch spelled differently matches no
                // branch, and only the timer and IPM steps after the chain run.
                if (!bFirstRunDone && this.HAS_CMD_PARAM && COMMAND_LINE_PARAM.Count > 0)
                {

                    // '/runtask' and 'runtaskstore' only set this flag, because no branch below
                    // matches them.
                    if (COMMAND_LINE_PARAM[0] == "/runtaskstore" || COMMAND_LINE_PARAM[0] == "-runtaskstore" || COMMAND_LINE_PARAM[0] == "runtaskstore" || 
                        COMMAND_LINE_PARAM[0] == "/runtask" ||  COMMAND_LINE_PARAM[0] == "-runtask")
                    {
                        ScanEngine.cGlobal.m_bRunningForPowerBundle = true;
                    }
                    
                    // Each scan branch chooses default or custom scan settings and a scan type. It
                    // then hands off to bgwClickUpdate when AutoUpdate is on, or opens the scanner
                    // directly.
                    if (COMMAND_LINE_PARAM[0] == "/runtaskstore" || COMMAND_LINE_PARAM[0] == "-runtaskstore")
                    {
                        oScannerUI.UseCustomScanSettings = false;
                        ScanEngine.cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.DeepScan;
                        if (ScanEngine.cGlobal.oScanSettings.AutoUpdate)
                        {
                            // The argument pair { true, true } is passed to the bgwClickUpdate worker.
                            // When AutoUpdate is on, that worker starts in place of the scanner.
                            bgwClickUpdate.RunWorkerAsync(new object[] { true, true });
                        }
                        else
                        {
                            ShowScanner(false);
                        }
                    }
                    else if (COMMAND_LINE_PARAM[0] == "-runtask")
                    {
                        if (ScanEngine.cGlobal.m_bSilentPowerBundle && this.Visible)
                        {
                            ShowWindow();
                        }
                        oScannerUI.UseCustomScanSettings = true;
                        if (ScanEngine.cGlobal.oScanSettings.AutoUpdate)
                        {
                            bgwClickUpdate.RunWorkerAsync(new object[] { true, true });
                        }
                        else
                        {
                            ShowScanner(false);
                        }
                    }
                    else if (COMMAND_LINE_PARAM[0] == "-deepscan")
                    {
                        oScannerUI.UseCustomScanSettings = true;
                        ScanEngine.cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.CustomScan;
                        if (ScanEngine.cGlobal.oScanSettings.AutoUpdate)
                        {
                            bgwClickUpdate.RunWorkerAsync(new object[] { true, true });
                        }
                        else
                        {
                            ShowScanner(false);
                        }
                    }
                    else if (COMMAND_LINE_PARAM[0] == "/quickscan" || COMMAND_LINE_PARAM[0] == "-quickscan" )
                    {
                        oScannerUI.UseCustomScanSettings = false;
                        ScanEngine.cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.QuickScan;
                        if (ScanEngine.cGlobal.oScanSettings.AutoUpdate)
                        {
                            bgwClickUpdate.RunWorkerAsync(new object[] { true, true });
                        }
                        else
                        {
                            ShowScanner(false);
                        }
                    }
                    else if (COMMAND_LINE_PARAM[0] == "-lightweightscan")
                    {
                        // '-lightweightscan' only loads the last results, and only when
                        // ParseDateToTimeInHours returns less than 24; otherwise this switch does
                        // nothing.
                        if (ParseDateToTimeInHours() < 24)
                        {
                            LoadLastScanResults();
                        }
                    }
                    else if (COMMAND_LINE_PARAM[0] == "-schedule")
                    {
                        // '-schedule' first saves the schedule as read from Task Scheduler. It
                        // then opens the settings screen (5) and selects its schedule tab by
                        // calling that tab's click handler directly.
                        this.oSettingsUI.SaveScheduleFromTaskScheduler();
                        this.ShowScreen(5, 5);
                        this.oSettingsUI.cTabSchedule_Click(this, null);
                    }
                    else if (COMMAND_LINE_PARAM[0] == "/deepscanstore" || COMMAND_LINE_PARAM[0] == "-deepscanstore")
                    {
                        oScannerUI.UseCustomScanSettings = false;
                        ScanEngine.cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.DeepScan;
                        // '-deepscanstore' marks a power-bundle run, while '/deepscanstore'
                        // minimizes to the tray instead.
                        if (COMMAND_LINE_PARAM[0] == "-deepscanstore")
                        {
                            ScanEngine.cGlobal.m_bRunningForPowerBundle = true;
                        }
                        else
                        {
                            MinimizeAppToTray();
                        }

                        // AutoUpdate with AutoScan updates through bgwClickUpdate, with AutoScan
                        // as its second argument. AutoUpdate alone only downloads through
                        // bgwDownloadUpdates, and AutoScan alone opens the scanner. With neither
                        // set, nothing starts.
                        if (ScanEngine.cGlobal.oScanSettings.AutoUpdate && ScanEngine.cGlobal.oScanSettings.AutoScan)
                        {
                            bgwClickUpdate.RunWorkerAsync(new object[] { true, ScanEngine.cGlobal.oScanSettings.AutoScan });
                        }
                        else if (ScanEngine.cGlobal.oScanSettings.AutoUpdate)
                        {
                            bgwDownloadUpdates.RunWorkerAsync();
                        }
                        else if (ScanEngine.cGlobal.oScanSettings.AutoScan)
                        {
                            ShowScanner(false);
                        }
                    }
                    else if (COMMAND_LINE_PARAM[0] == "-lastscanresults")
                    {
                        LoadLastScanResults(true, false);
                    }
                    else if (COMMAND_LINE_PARAM[0] == "-quarantine")
                    {
                        // '-quarantine' makes the window visible before switching to the
                        // quarantine screen (3).
                        ShowWindow();
                        ShowScreen(3, 3);
                    }

                }
                else if (!bFirstRunDone && !this.HAS_CMD_PARAM)  //regular launch no command line params
                {
                    // A plain launch always shows the window. AutoUpdate takes precedence, so
                    // AutoScan starts a DeepScan here only when AutoUpdate is off.
                    ShowWindow();
                    if (ScanEngine.cGlobal.oScanSettings.AutoUpdate)
                    {
                        bgwDownloadUpdates.RunWorkerAsync();
                    }
                    else
                    {
                        if (ScanEngine.cGlobal.oScanSettings.AutoScan)
                        {
                            oScannerUI.UseCustomScanSettings = false;
                            ScanEngine.cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.DeepScan;
                            ShowScanner(false);
                        }
                    }
                }

                // The periodic update timer follows AutoUpdate and is set on every path that
                // reaches this line, including the first-run path.
                tmrUpdate.Enabled = ScanEngine.cGlobal.oScanSettings.AutoUpdate;

                // The partner-string work runs on its own thread, so its file and registry access
                // happen off the UI thread.
                if (this.oUtils.IsTaskExists(ScanEngine.cGlobal.MP_IPM_SCHEDULE_NAME_NEW))
                {
                    Thread oIPMThread = new Thread(_GenerateBundleCustomString);
                    oIPMThread.Start();
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("frmMain.frmHome_Shown: {0}: {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Runs on the thread started in frmMain_Shown. It asks the settings control to generate
        /// the IPM UID. If the partner file exists under the app-data path and holds text, that
        /// text goes into PARTNER_CUSTOM_STRING and the common registry value
        /// PARTNER_SETUP_IDENTITY_KEY_NAME. A missing or empty file leaves both unchanged; errors
        /// are logged and end the thread.
        /// </summary>
        void _GenerateBundleCustomString()
        {
            try
            {
                oSettingsUI.CreateOrUpdateIPMSchedular(UserControls.ucSettings.eIPMScheduleStatus.Generate_UID);

                string _PtnrPath = System.IO.Path.Combine(this.oUtils.getAppDataApplicationPath(), ScanEngine.cGlobal.REGISTRY_PARTNER_STRING);
                if (System.IO.File.Exists(_PtnrPath))
                {
                    string _PtnrCustomSet = System.IO.File.ReadAllText(_PtnrPath);
                    if (!string.IsNullOrEmpty(_PtnrCustomSet))
                    {
                        ScanEngine.cGlobal.PARTNER_CUSTOM_STRING = _PtnrCustomSet;
                        ScanEngine.cGlobal.SetCommonAppDataRegistryValue(ScanEngine.cGlobal.PARTNER_SETUP_IDENTITY_KEY_NAME, ScanEngine.cGlobal.PARTNER_CUSTOM_STRING, Microsoft.Win32.RegistryValueKind.String);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:{1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Forwards a completed document event to frmMain_Shown, which can therefore run more than
        /// once per process. frmMain_Shown logs its own errors, and this catch logs anything thrown
        /// outside that.
        /// </summary>
        private void _webframeMainWindow_DocumentCompleted(object sender, EventArgs e)
        {
            try
            {
                frmMain_Shown();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("frmMain._webframeMainWindow_DocumentCompleted: {0}: {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Opens the language menu 100 px left of the browser's right edge and 20 px down. While
        /// isAppBusy reports true, the request is ignored.
        /// </summary>
        public void ShowLanguageList()
        {
            if (!ScanEngine.cGlobal.isAppBusy())
            {
                cmsLanguageBar.Show(webMainWindow, webMainWindow.Width - 100, 20);
            }
        }

        /// <summary>
        /// Tray item 2 is the one DiableEnableControls disables. With ExitOnClose set and that item
        /// disabled, the user gets the save-settings message instead of a close. A menu with fewer
        /// than three items skips that test and closes.
        /// </summary>
        public void CloseMain()
        {
            try
            {
                HideLiveSupportNag();
                if (ScanEngine.cGlobal.oScanSettings.ExitOnClose && NotifyIconContextMenu.Items.Count > 2 && !NotifyIconContextMenu.Items[2].Enabled)
                {
                    MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("SaveSettingsExitMessage"), ScanEngine.cGlobal.GetProductNameFromDesc() , MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("frmMain.CloseMain: {0}: {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Shows the last scan log details and always returns true, even when that call throws and
        /// the error is only logged.
        /// </summary>
        internal bool frmMain_TaskbarSecuritytotal_ShowMainForm()
        {
            bool _initBol = true;
            try
            {
                ScanEngine.cGlobal.oScanSettings.ShowLastScanLogDetails();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}: {1}", this, ex.Message));
            }
            return _initBol;
        }

        /// <summary>
        /// Sets the tray tooltip to the product name, then minimizes; DoEvents processes the
        /// resulting messages before returning.
        /// </summary>
        public void MinimizeMain()
        {
            this.notifyIcon.Text = ScanEngine.cGlobal.GetProductNameFromDesc();
            WindowState = FormWindowState.Minimized;
            Application.DoEvents();
        }

        /// <summary>
        /// Sets or clears b_CONTROLS_DISABLED, which frmMain_Shown checks, and mirrors it in the
        /// page tabs, the database-update tab and tray item 2, each change wrapped in UIThread.
        /// Disabling passes nDisableTabIdToSetSelected to the page script. Enabling passes the
        /// string 'null' and turns all three back on unconditionally.
        /// </summary>
        public void DiableEnableControls(bool Disable, int nDisableTabIdToSetSelected)
        {
            try
            {
                if (Disable)
                {
                    ScanEngine.cGlobal.b_CONTROLS_DISABLED = true;
                    webMainWindow.UIThread(() => { webMainWindow.Document.InvokeScript("frmMainUI_EnbDisTabsMenu", new object[] { nDisableTabIdToSetSelected, "close" }); });

                    // The update tab is locked only while the updater runs, and tray item 2 only
                    // when no scan has started, so during a scan that item stays enabled.
                    if (ScanEngine.cGlobal.b_UPDATER_RUNNING)
                    {
                        this.oSettingsUI.UIThread(() => { this.oSettingsUI.cTabDatabaseUpdateFromServer.Enabled = false; });
                    }
                    if (!ScanEngine.cGlobal.b_SCAN_STARTED)
                    {
                        this.NotifyIconContextMenu.UIThread(() => { this.NotifyIconContextMenu.Items[2].Enabled = false; });
                    }
                }
                else
                {
                    ScanEngine.cGlobal.b_CONTROLS_DISABLED = false;
                    webMainWindow.UIThread(() => { webMainWindow.Document.InvokeScript("frmMainUI_EnbDisTabsMenu", new object[] { "null", "close" }); });
                    this.oSettingsUI.UIThread(() => { this.oSettingsUI.cTabDatabaseUpdateFromServer.Enabled = true; });
                    this.NotifyIconContextMenu.UIThread(() => { this.NotifyIconContextMenu.Items[2].Enabled = true; });
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}: {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Screen ids map to: 1 home, 2 scan status, 5 settings, 3 quarantine, 6 registration
        /// dialog, 10 cleaner, 4 shields, 7 buy-now action. Id 7 skips the tab script, and
        /// SelectTabNo 6 leaves sSelectedMainTab unchanged so the dialog can restore the earlier
        /// tab. Example: on Home (1), ShowScreen(6, 6) highlights tab 6, runs the dialog, then
        /// calls the script with 1 again.
        /// </summary>
        public void ShowScreen(int sTableIdToShow, int SelectTabNo)
        {
            try
            {
                int[] arrScreens = new int[] { 1, 2, 4, 5, 3, 6, 10, 7 };
                if (sTableIdToShow != 7)
                {
                    webMainWindow.Document.InvokeScript("frmMainUI_EnbDisTabsMenu", new object[] { SelectTabNo });
                }

                if (SelectTabNo != 6)
                    sSelectedMainTab = sTableIdToShow;

                // The loop only finds the id in arrScreens and breaks after handling it; an id not
                // in the array changes nothing but the tab script and sSelectedMainTab.
                foreach (int nScreenId in arrScreens)
                {
                    if (nScreenId.Equals(sTableIdToShow))
                    {

                        switch (nScreenId)
                        {
                            case 1:
                                {
                                    oHomeUI.Visible = true;
                                    oHomeUI.loadDetails();
                                    oHomeUI.BringToFront();
                                    break;
                                }
                            case 2:
                                {
                                    oScanStatus.Visible = true;
                                    oScanStatus.LoadAllDetails();
                                    oScanStatus.BringToFront();
                                    break;
                                }
                            case 5:
                                {
                                    oSettingsUI.Visible = true;
                                    oSettingsUI.InitControl();
                                    oSettingsUI.BringToFront();
                                    break;
                                }
                            case 3:
                                {
                                    oQuarantineUI.Visible = true;
                                    oQuarantineUI.InitControl();
                                    oQuarantineUI.BringToFront();
                                    break;
                                }
                            case 6:
                                {
                                    // The registration dialog runs through Progress_Show and
                                    // Progress_Close; its RestartApplication flag then chooses
                                    // between restarting and re-highlighting the remembered tab.
                                    Form mainForm = this;
                                    Nags.frmRegisterNag ofrmReg = new Nags.frmRegisterNag(ref mainForm);

                                    Progress_Show(ofrmReg, true);

                                    Progress_Close(ofrmReg);

                                    if (ofrmReg.RestartApplication)
                                    {
                                        RestartApplication();
                                    }
                                    else
                                    {
                                        webMainWindow.Document.InvokeScript("frmMainUI_EnbDisTabsMenu", new object[] { sSelectedMainTab });
                                    }
                                    break;
                                }
                            case 10:
                                {
                                    oCleanerUI.Visible = true;
                                    oCleanerUI.InitControl();
                                    oCleanerUI.BringToFront();
                                    break;
                                }
                            case 4:
                                {
                                    oShieldsUI.Visible = true;
                                    oShieldsUI.InitControl();
                                    oShieldsUI.BringToFront();
                                    break;
                                }
                            case 7:
                                {
                                    ScanEngine.cGlobal.PowerBundleBuyNow();
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                        break;
                    }
                }

                // DoEvents processes pending messages so the new control can paint, except in
                // silent power-bundle mode.
                if (!ScanEngine.cGlobal.m_bSilentPowerBundle)
                {
                    Application.DoEvents();
                }

            }
            catch (Exception ex)
            {
                // The format puts the exception message in parentheses and the screen id last.
                oUtils.WriteToFile(string.Format("{0}, ({2}): {1}", this, sTableIdToShow, ex.Message));
            }
        }

        #region Scanner
        //Scanner
        public void ShowScanner(object PromptConfirmationMsg)
        {
            // Starts a scan after a row of gates, each of which can return early: the
            // unregistered-over-24 nag, a hop to the UI thread through BeginInvoke, disk space, a
            // running updater, and a missing database. PromptConfirmationMsg is only passed along
            // on the re-invoke. Example: an unregistered copy with ParseDateToTimeInHours at 30
            // shows AfterFree24HoursCleanNag with StartFreeClean false, and no scan starts.
            try
            {
                if (!ScanEngine.cGlobal.cRegDetails.IsRegistered && ParseDateToTimeInHours() > 24)
                {
                    Nags.AfterFree24HoursCleanNag Nag = new Nags.AfterFree24HoursCleanNag();
                    Nag.StartFreeClean = false;
                    Progress_Show(Nag, true);
                    Progress_Close(Nag);
                    return;
                }

                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new Action<object>(ShowScanner), new object[] { PromptConfirmationMsg});
                    return;
                }

                try
                {
                    // The check is called with false and 200; a false result ends the request.
                    if (!CheckMinimumDiskSpace(false, 200))
                        return;

                    if (CheckForUpdaterRunning())
                        return;

                    // Without a database, a power-bundle run starts a QuickScan update without
                    // asking; otherwise only a Yes answer starts that update. Either way, no scan
                    // starts in this call.
                    if(ScanEngine.cGlobal.DATABASE_VERSION == 0)
                    {
                        if (ScanEngine.cGlobal.m_bRunningForPowerBundle)
                        {
                            ScanEngine.cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.QuickScan;
                            bgwClickUpdate.RunWorkerAsync(new object[] { true, true });
                            return;
                        }

                        if (MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("ExceptionNoDatabase"), ScanEngine.cGlobal.GetProductNameFromDesc() , MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            ScanEngine.cGlobal.oScanParams.ScanType = ScanEngine.Core.cEnums.eScanType.QuickScan;
                            bgwClickUpdate.RunWorkerAsync(new object[] { true, true });
                        }
                        return;
                    }

                    // Setting b_SCAN_STARTED here makes frmMain_Shown return early, and keeps tray
                    // item 2 enabled when DiableEnableControls runs below.
                    ScanEngine.cGlobal.b_SCAN_STARTED = true;
                    oScannerUI.BStop = false;

                    System.GC.Collect();

                    if (bgwScan.IsBusy)
                        return;

                    try
                    {
                        // The window handle is read inside UIThread and sent with the calls
                        // reporting scan started, progress 1 and scanning. Failures are logged and
                        // do not stop the scan.
                        uint Handle = 0;
                        this.UIThread(()=>
                        {
                            Handle = (uint)this.Handle;
                        });
                        

                        HomeClientExports.HomeClient.RpcSetStateInfo_(Handle, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_SCAN_STARTED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                        HomeClientExports.HomeClient.RpcSetProgress_(Handle, 1, string.Empty, string.Empty, 0, 0, 0);
                        HomeClientExports.HomeClient.RpcSetStateInfo_(Handle, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_SCANNING, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                    }
                    catch (Exception ex)
                    {
                        this.oUtils.WriteToFile(string.Format("{0}:{1}", this.Name, ex.Message));
                    }

                    // Controls are locked with tab 2 selected before the worker starts. The scan
                    // status screen (2) is then shown, and the scanner control is placed above the
                    // home control.
                    DiableEnableControls(true, 2);

                    bgwScan.RunWorkerAsync(null);

                    ShowScreen(2, 2);
                    oScannerUI.Visible = true;
                    oHomeUI.SendToBack();
                    oScannerUI.BringToFront();

                    // If the engine's AbortScan flag is already set, the cancel handler runs at
                    // once through the scanner control's UIThread.
                    if(oScannerUI.oScanEngine.AbortScan)
                    {
                        oScannerUI.UIThread(() => { oScannerUI.btnCancelScan_Clicked(); });
                    }
                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile(string.Format("{0}.ShowScanner: {1}", this.Name, ex.Message));
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.ShowScanner: {1}", this.Name, ex.Message));
            }
        }

        #endregion

        #region WndProc
        /// <summary>
        /// WM_SHOWFIRSTINSTANCE is handled without the base handler. The second start's switches
        /// are read from the registry as one '|'-separated string, so 'a|b' becomes [a, b] and an
        /// empty value gives one empty entry. They are stored in CMD_LINE_ARGS_LIST and handed to
        /// SingleInstance_OnMessageReceivedEvent. Message 0x1C also hides the live support nag; it
        /// and any logged exception reach the base handler at the end.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg == ScanEngine.Core.cWin32APIs.WM_SHOWFIRSTINSTANCE)
                {
                    ScanEngine.cGlobal.CMD_LINE_ARGS_LIST = System.Convert.ToString(ScanEngine.cGlobal.GetUserAppDataRegistryValue(ScanEngine.cGlobal.PRODUCT_COMMANDLINE_ARGS, string.Empty)).Split('|').ToList();
                    SingleInstance_OnMessageReceivedEvent(ScanEngine.cGlobal.CMD_LINE_ARGS_LIST.ToArray());
                    HideLiveSupportNag();
                    return;
                }
                else if (m.Msg == 0x1C)
                {
                    base.WndProc(ref m);
                    HideLiveSupportNag();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.WndProc: {1}", m.Msg.ToString(), ex.Message));
            }

            base.WndProc(ref m);
        }
        #endregion

        /// <summary>
        /// Closes each visible form whose Name differs from this form's, one form per call. After
        /// closing one, it leaves the foreach, since closing changes Application.OpenForms, and
        /// recurses on a fresh collection. A null argument means Application.OpenForms, and
        /// recursion ends when a pass finds no such form.
        /// </summary>
        public void CloseIfOtherWindowsOpen(FormCollection oColl)
        {
            try
            {
                if (oColl == null)
                {
                    oColl = Application.OpenForms;
                }

                foreach (Form FFN in oColl)
                {
                    if (!FFN.IsDisposed && FFN != null && FFN.Visible)
                    {
                        if (FFN.Name != this.Name && !FFN.IsDisposed && FFN != null)
                        {
                            FFN.UIThread(() =>
                            {
                                FFN.Close();
                            });

                            oColl = Application.OpenForms;


                            CloseIfOtherWindowsOpen(oColl);

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}.CloseIfOtherWindowsOpen: {1}", this.Name, ex.Message));
            }
        }
    }
}
