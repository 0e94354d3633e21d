using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace AdvancedSystemProtector
{
    public partial class frmMain : Form
    {
        // ucSettings' names for the settings screen's update button, the update timer and the
        // main page's text array.
        public cMultiResButton cBtnDownloadUpdateNow { get { return oSettingsUI.cTabDatabaseUpdateFromServer; } }
        public System.Timers.Timer DLUpdateTimer { get { return tmrUpdate; } }
        public object sUpdateMain { get { return GetMainUIText(); } }

        // Pumps the main-page wait loop in frmMain_Shown more slowly while set.
        private bool m_bThrottlePageWait;
        private bool m_bSilentModeStarted;
        private cControlExtender oControlExtender;
        private cSystemEvents oSystemEvents;

        #region Start-up
        private bool IsDefaultLanguage(cLanguageSettings oLanguage)
        {
            return oLanguage.LangIdentifier == cEnums.LanguageIdentifier.Lang_English;
        }

        /// <summary>
        /// The stored code is the language's abbreviation in lower case (as the language menu and
        /// the settings screen save it); the default code (what is read when none was stored)
        /// selects the default language.
        /// </summary>
        private bool IsSelectedLanguage(cLanguageSettings oLanguage)
        {
            string sCode = cGlobal.oScanSettings.LanguageCode;
            return string.Equals(oLanguage.NameAbbv, sCode, StringComparison.OrdinalIgnoreCase)
                || (string.Equals(sCode, cGlobal.DB_SQL_DEFAULT, StringComparison.OrdinalIgnoreCase) && IsDefaultLanguage(oLanguage));
        }

        /// <summary>
        /// Fills the language list (once) and the language menu (names and flags) from it, sets the load
        /// configuration and follows the power mode (suspend/resume).
        /// </summary>
        private void InitializeSettings()
        {
            if (cGlobal.oScanSettings.LanguageDetails.Count == 0)
            {
                LoadLanguageDetails();
            }
            cmsLanguageBar.Items.Clear();
            foreach (cLanguageSettings oLanguage in cGlobal.oScanSettings.LanguageDetails)
            {
                cmsLanguageBar.Items.Add(oLanguage.DisplayName, oLanguage.LangFlag);
            }
            LoadConfiguration();
            try
            {
                oSystemEvents = new cSystemEvents();
                oSystemEvents.ePowerModeChanged_Event += SystemEvents_PowerModeChanged;
            }
            catch (Exception ex)
            {
                // Without power events the scan and update simply are not paused on suspend.
                oUtils.WriteToFile(string.Format("{0}:InitializeSettings::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// False for the launches that run without a window: silent, from Windows start-up, or
        /// for the power bundle ("&amp;s").
        /// </summary>
        private bool CanShowMainWindow()
        {
            return !(cGlobal.m_bSilentApp || LAUNCHED_FROM_STARTUP || COMMAND_LINE_PARAM.Contains("&s"));
        }

        /// <summary>
        /// The window stays hidden, so Shown never comes: the start-up work of frmMain_Shown is
        /// posted once instead, to run after the current show request.
        /// </summary>
        private void StartSilentMode()
        {
            if (m_bSilentModeStarted)
            {
                return;
            }
            m_bSilentModeStarted = true;
            minimizedToTray = true;
            BeginInvoke(new MethodInvoker(frmMain_Shown));
        }

        /// <summary>
        /// The browser control raises no mouse events; the extender passes its mouse messages to
        /// the window drag and the live-support hover.
        /// </summary>
        private void InitializeIntercomControls()
        {
            try
            {
                oControlExtender = new cControlExtender(webMainWindow.Handle);
                oControlExtender.MouseDown += FormDraggerMouseDown;
                oControlExtender.MouseHover += FormDraggerMouseHover;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:InitializeIntercomControls::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Settings of a silent install: automatic updates and launch on; bProductMessages turns
        /// the in-product messages (and their schedule) on or off.
        /// </summary>
        private void ApplySilentInstallSettings(bool bProductMessages)
        {
            cGlobal.oScanSettings.AutoUpdate = true;
            cGlobal.oScanSettings.AutoLaunch = true;
            cGlobal.oScanSettings.ProductMessages = bProductMessages;
            cGlobal.oScanSettings.SaveGeneralSettings();
        }

        /// <summary>
        /// Finishes a silent install: the start-up entry (unless the start-up task exists) and
        /// the after-install page, loaded out of sight.
        /// </summary>
        private void ProcessSilentInstall()
        {
            if (cGlobal.oScanSettings.AutoLaunch && !oUtils.IsTaskExists(cGlobal.ASP_STARTUP_SCHEDULE_NAME))
            {
                cGlobal.oScanSettings.AddInStartupList();
            }
            ShowAfterInstallPage(true);
        }

        /// <summary>
        /// Settings for a domain-wide ("-Global") install: automatic updates, launch and
        /// in-product messages on, and the start-up entry.
        /// </summary>
        private void GenerateDomainSettings()
        {
            ApplySilentInstallSettings(true);
            if (!oUtils.IsTaskExists(cGlobal.ASP_STARTUP_SCHEDULE_NAME))
            {
                cGlobal.oScanSettings.AddInStartupList();
            }
        }

        /// <summary>
        /// Arguments passed on by a second instance (or replayed by the toasters) are handled as
        /// this instance's own: the scanner for the splash switches, the start-up dispatch for
        /// the others, the window for none.
        /// </summary>
        private void SingleInstance_OnMessageReceivedEvent(string[] args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string[]>(SingleInstance_OnMessageReceivedEvent), new object[] { args });
                return;
            }
            try
            {
                COMMAND_LINE_PARAM = args.Where(sArg => !string.IsNullOrEmpty(sArg)).ToList();
                HAS_CMD_PARAM = COMMAND_LINE_PARAM.Count > 0;
                if (INFORM_BUSY_TO_PB())
                {
                    return;
                }
                string sFirst = HAS_CMD_PARAM ? COMMAND_LINE_PARAM[0].ToLower() : string.Empty;
                if (sFirst == "-opensplash" || sFirst == "-opensplashaosp" || sFirst == "-showscanner")
                {
                    ShowWindow();
                    ShowScanner(false);
                }
                else if (HAS_CMD_PARAM)
                {
                    frmMain_Shown();
                }
                else
                {
                    ShowWindow();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:SingleInstance_OnMessageReceivedEvent::{1}", this.Name, ex.Message));
            }
        }
        #endregion

        #region Timers and workers
        /// <summary>
        /// Each tick re-checks the licence online on its worker (bgwAutoExpireChecker_DoWork); a
        /// tick while the last check still runs is skipped.
        /// </summary>
        private void tmrActivation_Elapsed(object d, System.Timers.ElapsedEventArgs e)
        {
            if (!bgwAutoExpireChecker.IsBusy)
            {
                bgwAutoExpireChecker.RunWorkerAsync();
            }
        }

        private void bgwScan_DoWork(object sender, DoWorkEventArgs e)
        {
            oScannerUI.StartScan(ref e);
        }

        private void bgwScan_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                OnScanStopped(e.Cancelled);
                DiableEnableControls(false, 2);
                HomeClientExports.HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_SCANNED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::bgwScan_RunWorkerCompleted::{1}", this.Name, ex.Message));
            }
        }
        #endregion

        #region Scan engine events
        /// <summary>
        /// Shows the item just reported by the engine as the scanner's current item.
        /// </summary>
        private void oScanEngine_ShowScanResultProgress(cFoundItems oFoundItems)
        {
            ControlExtensions.UIThread(oScannerUI.webScaner, () => { oScannerUI.lblCurrentItem.Text = oFoundItems.DisplayValue; });
        }

        /// <summary>
        /// The engine has finished quarantining: the cleaning bar is shown full.
        /// </summary>
        private void oScanEngine_ShowQuarantineProgressFinished(bool bFinished)
        {
            ControlExtensions.UIThread(oCleanerUI.prgBarClean, () => { oCleanerUI.prgBarClean.Value = oCleanerUI.prgBarClean.Maximum; });
        }

        /// <summary>
        /// A scan log has been written: the status screen shows the new last scan.
        /// </summary>
        private void oSerializationCompleted(cProgressArgs oArg)
        {
            oUtils.WriteToFile(string.Format("{0}::SerializationCompleted::{1}", this.Name, oArg.CustomMessage));
            oScanStatus.LoadAllDetails();
        }

        /// <summary>
        /// Recounts the scanner's per-area totals from the engine's final result list, counting
        /// every item not skipped (as the On*Scanned handlers count them while scanning).
        /// </summary>
        private void SetAllCounts()
        {
            int nFiles = 0, nRegistry = 0, nCookies = 0, nMemory = 0, nWinSettings = 0;
            foreach (cFoundItems oItem in oScannerUI.oScanEngine.DFinalResultList.SelectMany(kp => kp.Value).Where(x => x.ActionPerformed != cEnums.eActionType.Skipped))
            {
                switch (oItem.FoundArea)
                {
                    case cEnums.eScanArea.Memory: nMemory++; break;
                    case cEnums.eScanArea.Registry:
                    case cEnums.eScanArea.RegistryValueData: nRegistry++; break;
                    case cEnums.eScanArea.Cookies: nCookies++; break;
                    case cEnums.eScanArea.WindowsSettings: nWinSettings++; break;
                    default: nFiles++; break;
                }
            }
            oScannerUI.TotalFilesFound = nFiles;
            oScannerUI.TotalRegistryFound = nRegistry;
            oScannerUI.TotalCookiesFound = nCookies;
            oScannerUI.TotalMemoryFound = nMemory;
            oScannerUI.TotalWindowsSettingsFound = nWinSettings;
            oScannerUI.TotalItemCount = nFiles + nRegistry + nCookies + nMemory + nWinSettings;
        }
        #endregion

        #region Results, tabs and dialogs
        /// <summary>
        /// The results with the window up; read from the last scan log when the engine holds none.
        /// </summary>
        public void LoadLastScanResults()
        {
            LoadLastScanResults(oScannerUI.oScanEngine.DFinalResultList == null || oScannerUI.oScanEngine.DFinalResultList.Count == 0, true);
        }

        /// <summary>
        /// Shows the results screen. bFromLog first reads the last scan log into the engine's
        /// result list (empty after a restart); bShowWindow brings the window up first.
        /// </summary>
        public void LoadLastScanResults(bool bFromLog, bool bShowWindow)
        {
            try
            {
                if (bFromLog)
                {
                    cLastScanLogDetails oLastScanLog = cGlobal.oScanSettings.ShowLastScanLogDetails();
                    if (!string.IsNullOrEmpty(oLastScanLog.LogPath))
                    {
                        m_CurrentLogName = oLastScanLog.LogPath;
                        Dictionary<string, List<cFoundItems>> odic = new Dictionary<string, List<cFoundItems>>();
                        oSerializer.DeserializeFromXML(ref odic, oLastScanLog.LogPath);
                        oScannerUI.oScanEngine.DFinalResultList = odic;
                        SetAllCounts();
                    }
                }
                if (bShowWindow)
                {
                    ShowWindow();
                }
                ControlExtensions.UIThread(oResultScreenUI, () =>
                {
                    webMainWindow.Document.InvokeScript("frmMainUI_EnbDisTabsMenu", new object[] { 2 });
                    sSelectedMainTab = 2;
                    oResultScreenUI.Visible = true;
                    oResultScreenUI.LoadScreen();
                    oResultScreenUI.BringToFront();
                });
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::LoadLastScanResults::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// The results as the home and status pages ask for them: an unregistered copy past its
        /// 24-hour free clean gets the same nag as ShowScanner instead.
        /// </summary>
        public void LoadLastScanResults_24HourCHK()
        {
            if (!cGlobal.cRegDetails.IsRegistered && ParseDateToTimeInHours() > 24)
            {
                Nags.AfterFree24HoursCleanNag Nag = new Nags.AfterFree24HoursCleanNag();
                Nag.StartFreeClean = false;
                Progress_Show(Nag, true);
                Progress_Close(Nag);
                return;
            }
            LoadLastScanResults(oScannerUI.oScanEngine.DFinalResultList == null || oScannerUI.oScanEngine.DFinalResultList.Count == 0, false);
        }

        /// <summary>
        /// Shows the power-bundle tab of the main page (element idTabPowerBundle).
        /// </summary>
        private void ShowPowerBundleTab()
        {
            ControlExtensions.UIThread(webMainWindow, () =>
            {
                var oTab = webMainWindow.Document.GetElementById(eScreenName.idTabPowerBundle.ToString());
                if (oTab != null)
                {
                    oTab.Style = "display:block";
                }
            });
        }

        /// <summary>
        /// After an activation: the main page is loaded again (its load shows the registered
        /// view) and the periodic online licence check starts.
        /// </summary>
        private void ActivateMainApplication()
        {
            webMainWindow.DocumentText = Properties.Resources.mainscreen;
            tmrActivation.Enabled = true;
        }

        /// <summary>
        /// A request from the help menu: the help window closes and the asked dialog opens.
        /// </summary>
        public void ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem eItem)
        {
            if (oHelpForm != null)
            {
                oHelpForm.Close();
                oHelpForm = null;
            }
            switch (eItem)
            {
                case cEnums.eOpenHelpMenuItem.UpdateDialog:
                    if (!bgwClickUpdate.IsBusy)
                    {
                        bgwClickUpdate.RunWorkerAsync(true);
                    }
                    break;
                case cEnums.eOpenHelpMenuItem.RegistrationDialog:
                    ShowScreen(6, 6);
                    break;
            }
        }

        /// <summary>
        /// Asks whether to download the update found: an application update or new signatures.
        /// </summary>
        private DialogResult PromptForUpdate(cEnums.eUpdateStatus oUpdateStatus)
        {
            string sMessage = cResourceManager.LoadString(oUpdateStatus == cEnums.eUpdateStatus.NewUpdateAvailable ? "App.Updates.NeedsToDownload" : "New_App_Update_Available");
            return MessageBoxEx.Show(this, sMessage, cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// The screens that show the signature state are filled again after an update check.
        /// </summary>
        private void RefreshUpdateInformation()
        {
            try
            {
                ControlExtensions.UIThread(oHomeUI, () => { oHomeUI.loadDetails(); });
                oScanStatus.LoadAllDetails();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::RefreshUpdateInformation::{1}", this.Name, ex.Message));
            }
        }

        private void ShowAlreadyUpToDateMessage()
        {
            MessageBoxEx.Show(this, cResourceManager.LoadString("No_Update_Available"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ShowConnectionFailedMessage()
        {
            MessageBoxEx.Show(this, cResourceManager.LoadString("Connection_Error"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The shields screen's event lists follow the monitors just switched for a clean.
        /// </summary>
        private void FMonOnOff()
        {
            oShieldsUI.GetHostShieldEventList();
            oShieldsUI.GetIEHomeShieldEventList();
        }

        /// <summary>
        /// True when the close belongs to a restart asked for by the settings screen
        /// ("RebootAfterClose"); the flag is used up here, and the close needs no confirmation.
        /// </summary>
        private bool CheckRebootAfterClose()
        {
            if (Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue("RebootAfterClose", 0)) != 1)
            {
                return false;
            }
            cGlobal.SetUserAppDataRegistryValue("RebootAfterClose", 0, Microsoft.Win32.RegistryValueKind.DWord);
            return true;
        }

        /// <summary>
        /// Shows the exit confirmation; true when the user confirms closing.
        /// </summary>
        private bool ConfirmExit()
        {
            Nags.frmBeforeClose oBeforeClose = new Nags.frmBeforeClose();
            Progress_Show(oBeforeClose, true);
            Progress_Close(oBeforeClose);
            return oBeforeClose.DialogResult == DialogResult.Yes;
        }

        /// <summary>
        /// The language rule of the label overloads, applied to every control of type T in the
        /// collection and below it.
        /// </summary>
        public static void ResetFontSizeForTabControl<T>(ref Control.ControlCollection oControls) where T : Control
        {
            foreach (Control oControl in oControls)
            {
                if (oControl is T)
                {
                    Label oLabel = new Label();
                    oLabel.Font = oControl.Font;
                    ResetFontSizeForTabControl(ref oLabel);
                    oControl.Font = oLabel.Font;
                    oLabel.Dispose();
                }
                Control.ControlCollection oChildren = oControl.Controls;
                ResetFontSizeForTabControl<T>(ref oChildren);
            }
        }
        #endregion
    }
}
