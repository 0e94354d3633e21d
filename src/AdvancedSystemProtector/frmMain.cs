/*
 * The main application window. The constructor reads cGlobal.StartupArgs to choose a mode: normal,
 * silent install, silent background, cleanup-and-exit or autolaunch at boot. It then loads the
 * language strings, creates every screen user control and stacks them at one shared position, and
 * routes the scan engine's events to handlers on this form. SetVisibleCore later reads the cGlobal
 * silent flags set by the constructor to decide whether the window appears or silent mode starts.
 * The live support popup is shown and hidden through a static IsOpen flag on frmLiveSupport.
 * SetFileTypehelperSettings keeps the shell file-type entry in step with
 * cGlobal.FileHelperEnabled.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Threading;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.UIControls;
using ScanEngine.Core;
using ScanEngine.Data;
using ScanEngine.Utils;
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;
using System.Timers;

namespace AdvancedSystemProtector
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust"), ComVisible(true)]
    public partial class frmMain : Form
    {
        /// <summary>
        /// Screen controls built in the constructor. All except oStartupManagerUI are added to this
        /// form with oHomeUI's bounds, so they overlap exactly and whichever is visible fills the
        /// content area.
        /// </summary>
        public UserControls.ucHome oHomeUI;
        public UserControls.ucScanStatus oScanStatus;
        public UserControls.ucScanner oScannerUI;
        public UserControls.ucSettings oSettingsUI;
        public UserControls.ucResultScreen oResultScreenUI;
        public UserControls.ucQuarantine oQuarantineUI;
        public UserControls.ucFinish oFinishUI;
        public UserControls.ucCleaner oCleanerUI;
        public UserControls.ucShields oShieldsUI;
        public UserControls.ucFinishClean oFinishCleanUI;
        public UserControls.ucStartupManager oStartupManagerUI;
        private cResourceManager oResourceManager;
        private CUtils oUtils;
        private cSQliteFunction oSQLiteFunction;
        public frmShowTransDialog oShowProgressTrans;
        public cSerializer oSerializer;
        private frmHelp oHelpForm;
        public frmLiveSupport supportNag;
        /// <summary>
        /// Set to false by the constructor.
        /// </summary>
        private bool m_bStateFlag;
        /// <summary>
        /// Backing field for ShowSplash. The constructor sets it to true, then clears it for the
        /// "&amp;s" and "-INIT" startup modes, before deciding whether to start the splash thread.
        /// </summary>
        private bool m_bShowSplash;
        private cBrowserMonitor oBrowserMonitor;

        /// <summary>
        /// Both the initializer and the constructor set this to 1.
        /// </summary>
        public int sSelectedMainTab = 1;
        public string m_CurrentLogName = string.Empty;
        public bool minimizedToTray = false;
        private static volatile bool s_bIsRunning;
        /// <summary>
        /// These System.Timers.Timer instances raise Elapsed on thread-pool threads, not the UI
        /// thread. The constructor sets their intervals from cGlobal and attaches handlers, but it
        /// enables only tmrPowerBundleSilent, and only in the "&amp;s" mode.
        /// </summary>
        internal System.Timers.Timer tmrUpdate;
        internal System.Timers.Timer tmrActivation;
        internal System.Timers.Timer tmrPowerBundleSilent;
        internal System.Timers.Timer tmrResultToaster;
        private static volatile bool s_bIsWaiting;

        /// <summary>
        /// Holds the passed arguments when not silent. It becomes {"&amp;s"} after a "-Silent"
        /// start, or a copy of StartupArgs for "-INIT".
        /// </summary>
        public List<string> COMMAND_LINE_PARAM = new List<string>();
        /// <summary>
        /// Copied from the bres argument of the two-argument constructor.
        /// </summary>
        public bool HAS_CMD_PARAM = false;
        /// <summary>
        /// Set to true only in the "-INIT" startup branch.
        /// </summary>
        public bool LAUNCHED_FROM_STARTUP = false;
        public bool m_DiableControlsForUpdate = false;
        private int m_iTrayAnimationStep = 1;
        /// <summary>
        /// Unlike the System.Timers fields, this Windows Forms timer raises Tick on the UI thread.
        /// </summary>
        private System.Windows.Forms.Timer tmrUI;
        private System.Timers.Timer tmrTrayAnimation;
        private int m_iRunningAutoUpdateChecks;
        public bool ShowSplash
        {
            get
            {
                return m_bShowSplash;
            }
            set
            {
                m_bShowSplash = value;
            }
        }
        public bool DiableControlsForUpdate
        {
            get
            {
                return m_DiableControlsForUpdate;
            }
            set
            {
                m_DiableControlsForUpdate = value;
            }
        }

        /// <summary>
        /// Overwrites the Style and ClassStyle that the base class computed with fixed values,
        /// rather than combining bits into them.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = 34209792;
                cp.ClassStyle = 8;
                return cp;
            }
        }
        /// <summary>
        /// Runs the parameterless constructor first, so all mode parsing is already done. The args
        /// are copied only when that parsing left m_bSilentApp false; otherwise the list built for
        /// silent mode is kept. StartupArgs is cleared last, once it has been consumed.
        /// </summary>
        public frmMain(string[] args, bool bres) : this()
        {
            if (!cGlobal.m_bSilentApp)
            {
                COMMAND_LINE_PARAM = new List<string>(args);
            }
            HAS_CMD_PARAM = bres;
            cGlobal.StartupArgs.Clear();
        }

        /// <summary>
        /// On the first request to show the window while no handle exists yet, the handle is
        /// created and value is forced to false. That first show therefore leaves the window
        /// hidden.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            try
            {
                if (value && !this.IsHandleCreated)
                {
                    value = false;
                    this.CreateHandle();
                }
                bool bShowWindow = true;
                // CanShowMainWindow is called through ControlExtensions.UIThread on webMainWindow.
                // Its result comes back through the captured bShowWindow local, which stays true
                // if the delegate never assigns it.
                ControlExtensions.UIThread(webMainWindow, new Action(delegate
                {
                    bShowWindow = CanShowMainWindow();
                }));
                // In silent power-bundle mode, when CanShowMainWindow refuses, the window is kept
                // hidden and silent mode starts instead. Outside that mode the requested
                // visibility is applied.
                if (cGlobal.m_bSilentPowerBundle && !bShowWindow)
                {
                    base.SetVisibleCore(false);
                    StartSilentMode();
                }
                else
                {
                    base.SetVisibleCore(value);
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, so the window's visibility stays as it was.
                oUtils.WriteToFile(string.Format("{0} CRITICAL ERROR:\r\n Description: {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// The order of steps matters. The mode is parsed from StartupArgs first, then settings and
        /// language strings are loaded, then the screens are created. Screens are built only after
        /// the resource manager has loaded its strings.
        /// </summary>
        public frmMain()
        {
            oUtils = new CUtils();
            oSQLiteFunction = new cSQliteFunction();
            oShowProgressTrans = new frmShowTransDialog();
            oSerializer = new cSerializer();
            oBrowserMonitor = new cBrowserMonitor();
            sSelectedMainTab = 1;
            m_CurrentLogName = string.Empty;
            tmrUpdate = new System.Timers.Timer();
            tmrActivation = new System.Timers.Timer();
            tmrPowerBundleSilent = new System.Timers.Timer();
            tmrResultToaster = new System.Timers.Timer();
            COMMAND_LINE_PARAM = new List<string>();
            m_iTrayAnimationStep = 1;
            tmrUI = new System.Windows.Forms.Timer();
            tmrTrayAnimation = new System.Timers.Timer();
            try
            {
                // InitializeComponent must run before Handle is read on the next line. Reading
                // Handle forces the window handle to be created, and its value is stored in
                // cGlobal.
                InitializeComponent();
                cGlobal.MainWindowHandle = Convert.ToUInt32(Handle.ToInt32());
                this.m_bStateFlag = false;
                this.m_bShowSplash = true;
                // Cleared before argument parsing so that only the branches below can turn
                // silent-app mode on.
                cGlobal.m_bSilentApp = false;
                cGlobal.oScanSettings.ShowGeneralSettings();
                #region Fix HUNG-1-M3007
                if (cGlobal.StartupArgs.Count > 0)
                {
                    if (cGlobal.MAKE_SILENT)
                    {
                        // Example: StartupArgs {"-Silent"} with DATABASE_VERSION 0 gives
                        // ApplySilentInstallSettings(true) and ProcessSilentInstall. The block at
                        // 190 then replaces the arguments with {"&s"} and sets m_bSilentApp. The
                        // "&s" check then hides the tray icon and skips the splash, and leaves
                        // tmrPowerBundleSilent off. With only "/Silent", the 190 block is skipped.
                        if (cGlobal.StartupArgs.Contains("-Silent") || cGlobal.StartupArgs.Contains("/Silent"))
                        {
                            // The first two branches pass true. The third fires only for "none"
                            // without the live support label argument, and passes false. When
                            // DATABASE_VERSION is not 0, no branch applies settings, but
                            // ProcessSilentInstall still runs.
                            if (cGlobal.DATABASE_VERSION == 0 && cGlobal.StartupArgs.Contains("none") && cGlobal.StartupArgs.Contains("Intercom Live Suppo&r&t"))
                            {
                                ApplySilentInstallSettings(true);
                            }
                            else if ((cGlobal.DATABASE_VERSION == 0) && (cGlobal.StartupArgs.Contains("-Silent")))
                            {
                                ApplySilentInstallSettings(true);
                            }
                            else if ((cGlobal.DATABASE_VERSION == 0) && (cGlobal.StartupArgs.Contains("none")) && (
                                !cGlobal.StartupArgs.Contains("Intercom Live Suppo&r&t")))
                            {
                                ApplySilentInstallSettings(false);
                            }
                            if (cGlobal.StartupArgs.Contains("Agreement"))
                            {
                                // Blocks the constructing thread for FIRST_INSTALL_INTERVAL before
                                // the silent install is processed.
                                Thread.Sleep(cGlobal.FIRST_INSTALL_INTERVAL);
                            }
                            ProcessSilentInstall();
                        }
                        if (cGlobal.StartupArgs.Contains("-Silent"))
                        {
                            cGlobal.StartupArgs.Clear();
                            cGlobal.StartupArgs.Add("&s");
                            cGlobal.m_bSilentApp = true;
                            COMMAND_LINE_PARAM = new List<string>(cGlobal.StartupArgs);
                        }
                    }
                    if (cGlobal.StartupArgs.Contains("&s"))
                    {
                        cGlobal.m_bSilentPowerBundle = true;
                        notifyIcon.Visible = false;
                        m_bShowSplash = false;
                        // The power-bundle timer runs only when "&s" came from outside. After the
                        // "-Silent" rewrite, m_bSilentApp is true, so the timer stays disabled.
                        tmrPowerBundleSilent.Enabled = !cGlobal.m_bSilentApp;
                    }
                    else
                    {
                        // "&u" runs cAppCleanup and then ends the process with exit code 1.
                        // Nothing after this point in the constructor runs.
                        if (cGlobal.StartupArgs.Contains("&u"))
                        {
                            string text = string.Empty;
                            cAppCleanup.Instance.Run(true, ref text);
                            Application.Exit();
                            Environment.Exit(1);
                            return;
                        }
                        else if (cGlobal.StartupArgs.Contains("-INIT"))
                        {
                            COMMAND_LINE_PARAM = new List<string>(cGlobal.StartupArgs);
                            cGlobal.m_bSilentApp = true;
                            cGlobal.m_bSilentPowerBundle = true;
                            LAUNCHED_FROM_STARTUP = true;
                            notifyIcon.Visible = false;
                            // With AutoLaunch off, the registration check either logs and exits
                            // the process or logs and falls through to the boot sleep.
                            if (cGlobal.oScanSettings.AutoLaunch == false)
                            {
                                if (!cGlobal.cRegDetails.IsRegistered || !cGlobal.cRegDetails.IsExpired)
                                {
                                    oUtils.WriteToFile(string.Format("Autolaunch mode-{0} need activation to proceed.", new object[] { cGlobal.oScanSettings.AutoLaunch }));
                                    Application.Exit();
                                    System.Environment.Exit(1);
                                }
                                oUtils.WriteToFile(string.Format("Autolaunch mode-{0} end process.", new object[] { cGlobal.oScanSettings.AutoLaunch }));
                            }
                            // Delays startup by AUTOLAUNCH_BOOT_SLEEP before the splash is turned
                            // off and initialization continues.
                            Thread.Sleep(cGlobal.AUTOLAUNCH_BOOT_SLEEP);
                            this.m_bShowSplash = false;
                        }
                    }
                }
                #endregion
                InitializeSettings();
                cGlobal.oScanSettings.GetLanguageFromRegistry();
                // With no stored language code, the default language is used; otherwise the entry
                // matching the selection is used. First() throws when nothing matches, and the
                // catch at the end of the constructor then skips all remaining setup.
                if (string.IsNullOrEmpty(cGlobal.oScanSettings.LanguageCode))
                {
                    cGlobal.oScanSettings.CurrentLangSettings = cGlobal.oScanSettings.LanguageDetails.Where(IsDefaultLanguage).First();
                }
                else
                {
                    cGlobal.oScanSettings.CurrentLangSettings = cGlobal.oScanSettings.LanguageDetails.Where(IsSelectedLanguage).First();
                }
                // Depends on CurrentLangSettings chosen just above, so these two steps cannot be
                // reordered.
                this.oResourceManager = new ScanEngine.Core.cResourceManager(ScanEngine.cGlobal.oScanSettings.CurrentLangSettings);
                this.oResourceManager.LoadStringsFromIni();

                // The splash runs on a background thread, so it cannot keep the process alive. The
                // tray menu stays disabled while it shows.
                if (m_bShowSplash == true)
                {
                    this.Hide();
                    Thread thread = new Thread(new ThreadStart(SplashScreen.ShowSplashScreen));
                    thread.IsBackground = true;
                    thread.Start();
                    this.NotifyIconContextMenu.Enabled = false;
                }
                // Loads list strings only for the language whose Code equals LanguageCode. If no
                // entry matches, nothing is loaded.
                cGlobal.oScanSettings.LanguageDetails.ForEach(delegate (cLanguageSettings x)
                {
                    if (cGlobal.oScanSettings.LanguageCode == x.Code)
                    {
                        oResourceManager.LoadListStringsFromIni(x.NameAbbv);
                    }
                });
                this.oResourceManager.LoadCategoryFromIni();

                this.InitializeIntercomControls();
                this.InitializeTrayAnimation();

                this.oHomeUI = new AdvancedSystemProtector.UserControls.ucHome();
                this.oScanStatus = new UserControls.ucScanStatus();
                this.oScannerUI = new AdvancedSystemProtector.UserControls.ucScanner();
                this.oSettingsUI = new AdvancedSystemProtector.UserControls.ucSettings();
                this.oResultScreenUI = new UserControls.ucResultScreen();
                this.oQuarantineUI = new UserControls.ucQuarantine();
                this.oFinishUI = new AdvancedSystemProtector.UserControls.ucFinish();
                this.oCleanerUI = new UserControls.ucCleaner();
                this.oShieldsUI = new UserControls.ucShields();
                this.oFinishCleanUI = new UserControls.ucFinishClean();
                this.oStartupManagerUI = new UserControls.ucStartupManager();

                this.Text = cGlobal.GetProductNameFromDesc();
                notifyIcon.Text = mnuOpen.Text = "Opening " + cGlobal.GetProductNameFromDesc();
                // The form starts minimized whatever mode was chosen.
                this.WindowState = FormWindowState.Minimized;
                GC.Collect();
                this.webMainWindow.DocumentCompleted += webMainWindow_DocumentCompleted;
                // Every screen added below copies this location and size, so all of them share one
                // rectangle.
                oHomeUI.Location = new System.Drawing.Point(6, 128);
                oHomeUI.Size = new System.Drawing.Size(758, 436);
                this.Controls.Add(oHomeUI);
                
                oScanStatus.Location = oHomeUI.Location;
                oScanStatus.Size = oHomeUI.Size;
                this.Controls.Add(oScanStatus);

                oScannerUI.Location = oHomeUI.Location;
                oScannerUI.Size = oHomeUI.Size;
                this.Controls.Add(oScannerUI);

                oSettingsUI.Location = oHomeUI.Location;
                oSettingsUI.Size = oHomeUI.Size;
                this.Controls.Add(oSettingsUI);

                oResultScreenUI.Location = oHomeUI.Location;
                oResultScreenUI.Size = oHomeUI.Size;
                this.Controls.Add(oResultScreenUI);

                oQuarantineUI.Location = oHomeUI.Location;
                oQuarantineUI.Size = oHomeUI.Size;
                this.Controls.Add(oQuarantineUI);

                oFinishUI.Location = oHomeUI.Location;
                oFinishUI.Size = oHomeUI.Size;
                this.Controls.Add(oFinishUI);

                oCleanerUI.Location = oHomeUI.Location;
                oCleanerUI.Size = oHomeUI.Size;
                this.Controls.Add(oCleanerUI);

                oShieldsUI.Location = oHomeUI.Location;
                oShieldsUI.Size = oHomeUI.Size;
                this.Controls.Add(oShieldsUI);
                
                // The startup manager is hosted inside the Shields control's "tabStartupManager"
                // page rather than on the form. It takes the Shields size and keeps its default
                // location.
                oStartupManagerUI.Size = oShieldsUI.Size;
                oShieldsUI.cTabShields.TabPages["tabStartupManager"].Controls.Add(oStartupManagerUI);

                oFinishCleanUI.Location = oHomeUI.Location;
                oFinishCleanUI.Size = oHomeUI.Size;
                this.Controls.Add(oFinishCleanUI);

                // InitControl is called on seven screens here. oScannerUI, oResultScreenUI,
                // oQuarantineUI and oCleanerUI get no InitControl call in this constructor.
                oHomeUI.InitControl();
                oScanStatus.InitControl();
                oSettingsUI.InitControl();
                oFinishUI.InitControl();
                oShieldsUI.InitControl();
                oFinishCleanUI.InitControl();
                oStartupManagerUI.InitControl();

                // All scan engine events go to this form's handlers. Both result-load events, the
                // initialize event and the completion event, share UpdateUIAndLog.
                oScannerUI.oScanEngine.oShowScanResultProgressEvent += new ScanEngine.Core.cScanEngine.delScanResultProgress(oScanEngine_ShowScanResultProgress);
                oScannerUI.oScanEngine.oShowScanInitializedEvent += new ScanEngine.Core.cScanEngine.delScanInitialized(OnScanStarted);
                oScannerUI.oScanEngine.oShowScanProgressEvent += new ScanEngine.Core.cScanEngine.delScaningProgress(OnScanProgress);
                oScannerUI.oScanEngine.oShowScanFinishedEvent += new ScanEngine.Core.cScanEngine.delScanFinished(OnProgressCompleted_NormalScan);
                oScannerUI.oScanEngine.oShowUpdateProgress += new ScanEngine.Core.cScanEngine.delUpdateProgress(OnScanItemProgress);
                oScannerUI.oScanEngine.oInitializeScanResultEvent += new ScanEngine.Core.cScanEngine.delScanInitializeResultLoad(UpdateUIAndLog);
                oScannerUI.oScanEngine.oScanResultLoadCompleteEvent += new ScanEngine.Core.cScanEngine.delScanResultLoadComplete(UpdateUIAndLog);
                oScannerUI.oScanEngine.oRegistryFoundEventArgs += new ScanEngine.Core.cScanEngine.delRegistryInfectionFound(OnRegItemScanned);
                oScannerUI.oScanEngine.oMemoryFoundEventArgs += new ScanEngine.Core.cScanEngine.delMemoryInfectionFound(OnMemoryScanned);
                oScannerUI.oScanEngine.oFileFoundEventArgs += new ScanEngine.Core.cScanEngine.delFileInfectionFound(OnItemScanned);
                oScannerUI.oScanEngine.oCookieFoundEventArgs += new ScanEngine.Core.cScanEngine.delCookieInfectionFound(OnFileScanned);
                oScannerUI.oScanEngine.oWinSettingsFoundEventArgs += new ScanEngine.Core.cScanEngine.delWinSettingInfectionFound(OnWindowsSettingsScanned);
                oScannerUI.oScanEngine.oShowQuarantineProgressEvent += new ScanEngine.Core.cScanEngine.delShowQuarantineProgress(UpdateUIForCleaningStatus);
                oScannerUI.oScanEngine.oShowQuarantineProgressFinishedEvent += new ScanEngine.Core.cScanEngine.delShowQuarantineProgressFinished(oScanEngine_ShowQuarantineProgressFinished);
                oScannerUI.oScanEngine.oAskForCompressedDelConfirmationEvent += new ScanEngine.Core.cScanEngine.delAskForCompressedDelConfirmation(oScanEngine_oAskForConfirmationEvent);

                // Intervals and handlers are set up here, but these timers are not started in this
                // method. Note that tmrResultToaster is handled by ElapsedSplashContent.
                this.tmrUpdate.Interval = (double)cGlobal.UPDATE_TIMER_INTERVAL;
                this.tmrUpdate.Elapsed += new ElapsedEventHandler(this.UpdateTimer_Elapsed);
                this.tmrActivation.Interval = (double)cGlobal.ACTIVATION_TIMER_INTERVAL;
                this.tmrActivation.Elapsed += new ElapsedEventHandler(this.tmrActivation_Elapsed);
                this.tmrPowerBundleSilent.Interval = (double)cGlobal.PBSILENT_TIMER_INTERVAL;
                this.tmrPowerBundleSilent.Elapsed += new ElapsedEventHandler(this.PowerBundle_ElapsedSplashContent);
                this.tmrResultToaster.Interval = (double)cGlobal.RESULT_TOASTER_INTERVAL;
                this.tmrResultToaster.Elapsed += new ElapsedEventHandler(this.ElapsedSplashContent);

                // Registry settings are saved before the file-type helper entry is synchronised.
                cGlobal.oRegSettings.SaveSettings();
                this.SetFileTypehelperSettings();

                #region CUSTOMCHANGE
                // The live support popup is created only when the current language abbreviation is
                // "EN". For any other language, supportNag stays unassigned.
                if (cGlobal.oScanSettings.CurrentLangSettings != null)
                {
                    if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "EN")
                    {
                        string UserAdsId = Convert.ToString(cGlobal.GetCommonAppDataRegistryValue("Tickets", string.Empty));
                        supportNag = new frmLiveSupport(this, 0.04f, UserAdsId);
                    }
                }
                #endregion

                #region Fix HUNG-1-M3007

                // Writes each startup argument to the log, or one line noting that there were
                // none.
                if (cGlobal.StartupArgs.Count > 0)
                {
                    foreach (string _param in cGlobal.StartupArgs)
                    {
                        oUtils.WriteToFile("Parameter : " + _param + " inited.");
                    }
                }
                else
                    oUtils.WriteToFile("Software Initilialized without Parameters");

                // "-Global" applies domain settings. When exactly two arguments are present, the
                // second is taken as a license key. Example: {"-Global", key} registers key, and
                // an ACTIVE status stores it and restarts the application. The key itself is
                // masked in the log.
                if (cGlobal.StartupArgs.Contains("-Global"))
                {
                    GenerateDomainSettings();
                    if (cGlobal.StartupArgs.Count == 2)
                    {
                        string lic_key = cGlobal.StartupArgs[1];
                        if (!string.IsNullOrEmpty(lic_key))
                        {
                            string key_status = ScanEngine.Core.APIControllerNew.RegisterApplicationUsingKey(lic_key);
                            oUtils.WriteToFile("Registration with Lic : **** Status : " + key_status);
                            if (key_status == Convert.ToString(ScanEngine.Core.LICENSE_STATUS.ACTIVE))
                            {
                                ScanEngine.cGlobal.cRegDetails.Key = lic_key;
                                ScanEngine.Core.APIControllerNew.WriteSecureKeyData(lic_key);
                                RestartApplication();
                            }
                        }
                    }
                    // The IPM scheduled task is created only when a task with
                    // MP_IPM_SCHEDULE_NAME_NEW does not already exist.
                    if (!oUtils.IsTaskExists(cGlobal.MP_IPM_SCHEDULE_NAME_NEW))
                    {
                        oSettingsUI.CreateOrUpdateIPMSchedular(AdvancedSystemProtector.UserControls.ucSettings.eIPMScheduleStatus.Create);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception aborts the rest of construction and is only logged, so the form
                // can be left partly initialized.
                oUtils.WriteToFile(string.Format("{0} CRITICAL ERROR:\r\n Description: {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Does nothing when the static flag says a popup is open or live support is disabled.
        /// Otherwise it looks for an open form named "frmLiveSupport"; if one is found, it sets the
        /// flag and focuses it. A new popup is created only when no such form is found.
        /// </summary>
        public void ShowLiveSupportNag()
        {
            try
            {
                if (frmLiveSupport.IsOpen == true)
                {
                    return;
                }

                if (cGlobal.LiveSupportEnabled == false)
                {
                    return;
                }

                foreach (Form f in Application.OpenForms)
                {
                    if (f.Name == "frmLiveSupport")
                    {
                        frmLiveSupport.IsOpen = true;
                        f.Focus();
                        break;
                    }
                }
                // With no popup open, the previous one is closed and disposed and a fresh one is
                // created.
                if (frmLiveSupport.IsOpen == false)
                {
                    supportNag.Close();
                    supportNag.Dispose();
                    frmLiveSupport.IsOpen = true;
                    // The same registry value read here is used both as the popup's constructor
                    // argument and as its phoneNumber.
                    string UserAdsId = Convert.ToString(cGlobal.GetCommonAppDataRegistryValue("Tickets", string.Empty));
                    supportNag = new frmLiveSupport(this, 0.04f, UserAdsId);
                    supportNag.phoneNumber = UserAdsId;
                    supportNag.Show();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Clears the static IsOpen flag first, so the next ShowLiveSupportNag call builds a fresh
        /// popup even if closing fails.
        /// </summary>
        public void HideLiveSupportNag()
        {
            try
            {
                frmLiveSupport.IsOpen = false;
                if (supportNag != null)
                {
                    supportNag.Close();
                    supportNag.Dispose();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// When the helper is enabled, the unknown-extension entry is added if it is absent and the
        /// system is compatible. When disabled, it is removed if present and compatible. The
        /// ShellExtEntryAdded DWord is written as 1 or 0 from the setting alone, even when the add
        /// or remove step was skipped.
        /// </summary>
        public void SetFileTypehelperSettings()
        {
            try
            {
                cFileHelper fileHelper = new cFileHelper();
                if (cGlobal.FileHelperEnabled == true)
                {
                    if ((fileHelper.CheckIfFileHelperExists() == false) && (fileHelper.CheckCompatibilty() == true))
                    {
                        fileHelper.AddUnknownFileExtEntry();
                    }
                    cGlobal.SetCommonAppDataRegistryValue("ShellExtEntryAdded", 1, RegistryValueKind.DWord);
                }
                else
                {
                    if ((fileHelper.CheckIfFileHelperExists() == true) && (fileHelper.CheckCompatibilty() == true))
                    {
                        fileHelper.RemoveUnknownFileExtEntry();
                    }
                    cGlobal.SetCommonAppDataRegistryValue("ShellExtEntryAdded", 0, RegistryValueKind.DWord);
                }
                fileHelper = null;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0} Error : {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Win32 imports for window focus, window long values and the process command line.
        /// </summary>
        [DllImport(@"USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport(@"USER32.DLL")]
        public static extern int SetWindowLong(IntPtr window, int index, int value);
        [DllImport(@"USER32.DLL")]
        public static extern int GetWindowLong(IntPtr window, int index);
        [DllImport("kernel32")]
        private static extern IntPtr GetCommandLine();

        /// <summary>
        /// Designer-created components and controls. webMainWindow must exist before SetVisibleCore
        /// uses it and before the constructor attaches DocumentCompleted.
        /// </summary>
        private System.Timers.Timer tmrLiveUpdateMouseHover;
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.cWebBrowser webMainWindow;
        public System.Windows.Forms.ContextMenuStrip NotifyIconContextMenu;
        private System.Windows.Forms.ToolStripMenuItem mnuOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.ComponentModel.BackgroundWorker bgwClickUpdate;
        private ScanEngine.UIControls.TransparentLabel lblProductName;
        private ScanEngine.UIControls.TransparentLabel lblProductTitle;
        private System.ComponentModel.BackgroundWorker bgwDownloadUpdates;
        private System.ComponentModel.BackgroundWorker bgwScan;
        private System.ComponentModel.BackgroundWorker bgwCleanSpyware;
        private System.ComponentModel.BackgroundWorker bgwCleanOptionalItems;
        private System.Windows.Forms.ContextMenuStrip cmsLanguageBar;
        private System.Windows.Forms.ContextMenuStrip ctxMenu2;
        private System.ComponentModel.BackgroundWorker bgwAutoUpdateChecker;
        private System.Windows.Forms.ToolStripSeparator mnuSeparator;
        private System.ComponentModel.BackgroundWorker bgwAutoExpireChecker;
        private System.ComponentModel.BackgroundWorker bgWorker8;
        private System.ComponentModel.BackgroundWorker bgWorker9;
    }
}
