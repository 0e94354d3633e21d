/*
 * Runs the signature and application update flow for the main window, and also holds helpers for
 * language switching, licence expiry, keyboard shortcuts, disk space, path overlap checks and
 * label fonts. An automatic check starts on a timer tick, which starts bgwAutoUpdateChecker. That
 * worker calls bgwDownloadUpdates_DoWork directly, which asks the settings control's updater for a
 * status. Depending on the status, it prompts the user, queues bgwClickUpdate to open the update
 * screen, or falls back to a deep scan when AutoScan is on. State is shared through cGlobal flags
 * such as b_UPDATER_RUNNING, DATABASE_VERSION and b_SCAN_STARTED, and through
 * m_DiableControlsForUpdate, while UI work from worker threads goes through
 * ControlExtensions.UIThread with a target control.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using static ScanEngine.cGlobal;
using static ScanEngine.Core.cEnums;

namespace AdvancedSystemProtector
{
    partial class frmMain
    {
        #region [Update Checker]
        /// <summary>
        /// Accepts either a bare bool, used as the show flag, or an object[] of { show, startScan }
        /// as queued by bgwDownloadUpdates_DoWork. Any other argument type leaves both false, so
        /// ShowUpdaterUI then starts a background signature check instead of opening the update
        /// screen.
        /// </summary>
        private void bgwClickUpdate_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // Cleared first; ShowUpdaterUI sets it back to true only on the path that opens
                // the update screen.
                m_DiableControlsForUpdate = false;
                // A null argument makes GetType throw a NullReferenceException, which the catch
                // below logs, and no UI step runs.
                Type oArgType = e.Argument.GetType();
                bool bShow = false, bStartScan = false;
                if (oArgType == typeof(bool))
                    bShow = Convert.ToBoolean(e.Argument);
                else if (oArgType == typeof(object[]))
                {
                    // Element 0 is the show flag and element 1 the start-scan flag; an array
                    // shorter than two throws IndexOutOfRangeException into the catch.
                    bShow = Convert.ToBoolean(((object[])e.Argument)[0]);
                    bStartScan = Convert.ToBoolean(((object[])e.Argument)[1]);
                }
                ShowUpdaterUI(bShow, bStartScan, sender, e);
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::bgwClickUpdate_DoWork->Error->{1}.", this.Name, Ex.Message));
            }
        }

        /// <summary>
        /// Either switches the main window to the update screen or runs the settings control's
        /// signature-update worker, never both in one call.
        /// </summary>
        public void ShowUpdaterUI(bool bShow, bool bStartScan, object sender, EventArgs e)
        {
            ControlExtensions.UIThread(oSettingsUI, delegate
            {
                oSettingsUI.BringToFront();
            });
            // A DATABASE_VERSION of 0 forces the update screen even when bShow is false.
            // bStartScan is not used on this path at all, only by the background worker below.
            if (bShow || cGlobal.DATABASE_VERSION == 0)
            {
                ControlExtensions.UIThread(oSettingsUI, delegate
                {
                    oSettingsUI.btnCheckUpdates_Click(sender, e);
                });
                m_DiableControlsForUpdate = true;
                // Tab 5 is the update tab here: it is flagged, passed to DiableEnableControls and
                // stored as the selected tab, the same three steps DownloadPowerBundleUpdates
                // performs.
                DiableEnableControls(true, 5);
                sSelectedMainTab = 5;
                ControlExtensions.UIThread(webMainWindow, delegate
                {
                    string sVirtualURL = cGlobal.GetUrl("UpDateScreen", false);
                    webMainWindow.Url = new Uri(sVirtualURL);
                });
                ControlExtensions.UIThread(oSettingsUI, delegate
                {
                    oSettingsUI.UpdateMenuHighlight();
                });

                // Returning here keeps the background signature check below from also starting
                // while the update screen is shown.
                return;
            }
            ControlExtensions.UIThread(oSettingsUI, delegate
            {
                // bStartScan becomes the worker's argument; RunWorkerAsync throws
                // InvalidOperationException if this worker is still busy.
                oSettingsUI.bgwCheckForSignatureUpdate.RunWorkerAsync(bStartScan);
            });
        }

        private void bgwCheckForSignatureUpdate_RunWorkerCompleted(object d, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::bgwCheckForSignatureUpdate_RunWorkerCompleted->Error->{1}.", this.Name, Ex.Message));
            }
        }

        /// <summary>
        /// Returns true whenever b_UPDATER_RUNNING is set and one of the branches reaches its
        /// assignment, and false when no updater is running or an exception is thrown first.
        /// </summary>
        public bool CheckForUpdaterRunning()
        {
            bool bUpdateOccured = false;
            try
            {
                if (cGlobal.b_UPDATER_RUNNING == true)
                {
                    // The box offers only OK, so the else branch runs only if MessageBoxEx reports
                    // another result; that branch passes false to DiableEnableControls and hides
                    // the in-progress panel instead of showing the update panel.
                    if (DialogResult.OK == MessageBoxEx.Show(this, cResourceManager.LoadString("cstrUpdaterAlreadyRunningConfirm"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk))
                    {
                        bUpdateOccured = true;
                        m_DiableControlsForUpdate = true;
                        DiableEnableControls(true, 5);
                        ControlExtensions.UIThread(oSettingsUI, delegate
                        {
                            oSettingsUI.ShowUpdatePanel(true);
                        });
                    }
                    else
                    {
                        m_DiableControlsForUpdate = true;
                        DiableEnableControls(false, 5);
                        bUpdateOccured = true;
                        ControlExtensions.UIThread(oSettingsUI, delegate
                        {
                            oSettingsUI.pnlUpdateInProgress.Hide();
                        });
                    }
                }
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::CheckForUpdaterRunning->Error->{1}.", this.Name, Ex.Message));
            }
            return bUpdateOccured;
        }

        /// <summary>
        /// Restores the window from the tray menu and, while an update runs, raises the settings
        /// control above the other content.
        /// </summary>
        private void showUIToolStripMenu_Click(object d, EventArgs e)
        {
            ShowWindow();
            if (cGlobal.b_UPDATER_RUNNING == true)
            {
                oSettingsUI.BringToFront();
            }
        }

        /// <summary>
        /// Closes nothing itself: it shows the window and, during an update, calls
        /// DiableEnableControls for tab 5 before raising the settings control.
        /// </summary>
        private void closeToolStripMenu_Click(object d, EventArgs e)
        {
            ShowWindow();
            if (cGlobal.b_UPDATER_RUNNING == true)
            {
                DiableEnableControls(true, 5);
                oSettingsUI.BringToFront();
            }
        }

        #endregion

        #region[Auto Update Checker]
        /// <summary>
        /// Runs on a timer thread; RunWorkerAsync throws InvalidOperationException if
        /// bgwAutoUpdateChecker is still busy from an earlier tick.
        /// </summary>
        private void tmrAutoUpdateChecker_Elapsed(object d, System.Timers.ElapsedEventArgs e)
        {
            bgwAutoUpdateChecker.RunWorkerAsync();
        }

        private void bgwAutoUpdateChecker_DoWork(object d, System.ComponentModel.DoWorkEventArgs e)
        {
            // A re-entry guard. While the counter is above 0, any further call returns at once.
            if (m_iRunningAutoUpdateChecks > 0)
                return;

            // The counter is raised before the update check and lowered after it.
            System.Threading.Interlocked.Increment(ref m_iRunningAutoUpdateChecks);
            oUtils.WriteToFile("Auto Updater Enter");
            // The update logic runs synchronously on this worker's thread with this worker's
            // DoWorkEventArgs, so e.Argument becomes the manual-check flag there; with no argument
            // it is null and the check counts as automatic.
            bgwDownloadUpdates_DoWork(d, e);
            oUtils.WriteToFile("Auto Updater Exit");
            System.Threading.Interlocked.Decrement(ref m_iRunningAutoUpdateChecks);
        }

        /// <summary>
        /// Acts only when the stored details say the product is registered or expired: it tears
        /// down oControlExtender on the UI thread, waits two seconds, then re-validates the key and
        /// restarts the application if the result is not ACTIVE.
        /// </summary>
        private void bgwAutoExpireChecker_DoWork(object d, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                if (cGlobal.cRegDetails.IsRegistered == true || cGlobal.cRegDetails.IsExpired == true)
                {
                    IntPtr h = IntPtr.Zero;
                    ControlExtensions.UIThread(this, delegate
                    {
                        // The handle is copied out and zeroed before Dispose, and the field is set
                        // to null afterwards so later code finds no extender.
                        h = oControlExtender.m_hWnd;
                        oControlExtender.m_hWnd = IntPtr.Zero;
                        oControlExtender.Dispose();
                        oControlExtender = null;
                    });

                    System.Threading.Thread.Sleep(2000);
                    // The returned status is compared as text with the name of
                    // LICENSE_STATUS.ACTIVE, so any other returned text leads to a restart.
                    if (APIControllerNew.RegisterApplicationUsingKey(cGlobal.cRegDetails.Key) != Convert.ToString(LICENSE_STATUS.ACTIVE))
                    {
                        RestartApplication();
                        // The activation timer is disabled only after RestartApplication returns.
                        tmrActivation.Enabled = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::bgwAutoExpireChecker_DoWork->Error->{1}.", this.Name, Ex.Message));
            }
        }
        #endregion

        #region [Language Selection Code]

        /// <summary>
        /// Picking the language already in use does nothing; otherwise, after a Yes, the choice is
        /// stored, the app is marked closable and it restarts.
        /// </summary>
        private void cmsLanguageBar_ItemClicked(object d, ToolStripItemClickedEventArgs e)
        {
            try
            {
                cmsLanguageBar.Hide();
                String sLangDisplayName = e.ClickedItem.Text;
                // The comparison is case-insensitive through ToLower on both sides, and the same
                // rule picks the matching LanguageDetails entry below.
                if (cGlobal.oScanSettings.CurrentLangSettings.DisplayName.ToLower() == sLangDisplayName.ToLower())
                    return;

                if (MessageBoxEx.Show(this, cResourceManager.LoadString("cstrLanguageSelectionRestartConfirm"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    // First throws InvalidOperationException if no entry has this display name;
                    // the catch logs it before any setting has been changed.
                    cGlobal.oScanSettings.CurrentLangSettings = (from a in cGlobal.oScanSettings.LanguageDetails where a.DisplayName.ToLower() == sLangDisplayName.ToLower() select a).First();
                    cGlobal.oScanSettings.LanguagePref = (int)cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier;
                    cGlobal.oScanSettings.LanguageCode = cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToLower();
                    // Both the settings file and the registry are written before the restart,
                    // since the new process can only pick up what was saved here.
                    cGlobal.oScanSettings.SaveGeneralSettings();
                    cGlobal.oScanSettings.SetLanguageInRegistry();
                    // Once this is true, Alt+F4 in webMainWindow_PreviewKeyDown exits the
                    // application instead of minimizing it to the tray.
                    cGlobal.ALLOW_APPLICATION_TO_CLOSE = true;
                    cGlobal.m_bSilentPowerBundle = false;
                    cGlobal.m_sCompleteArguments.Clear();
                    cGlobal.SetUserAppDataRegistryValue(cGlobal.REG_APPUSERDATA_ARGS, 1, Microsoft.Win32.RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(cGlobal.REG_APPUSERDATA_PB, 1, Microsoft.Win32.RegistryValueKind.DWord);
                    if (oSettingsUI != null)
                        oSettingsUI.CreateOrUpdateIPMSchedular(AdvancedSystemProtector.UserControls.ucSettings.eIPMScheduleStatus.Delete);
                    // Application.Restart starts a new instance, and Environment.Exit(-1) then
                    // ends this process at once with exit code -1.
                    System.Windows.Forms.Application.Restart();
                    System.Environment.Exit(-1);
                }
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::cmsLanguageBar_ItemClicked->Error->{1}.", this.Name, Ex.Message));
            }
        }

        #endregion

        #region[Download Power Bundles]
        /// <summary>
        /// Runs one update check and turns its status into the next action. A true e.Argument marks
        /// a manual check, which shows result messages. Without one, an up-to-date or failed check
        /// may instead start a deep scan when AutoScan is on.
        /// </summary>
        private void bgwDownloadUpdates_DoWork(object d, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                // Earlier check results are cleared before the new check starts.
                if (oSettingsUI.oUpdator.LsLastUpdateCheckedStatus != null)
                {
                    oSettingsUI.oUpdator.LsLastUpdateCheckedStatus.Clear();
                }

                cEnums.eUpdateStatus oUpdateStatus = oSettingsUI.oUpdator.CheckForUpdate(false);
                bool bManualCheck = false;
                if (e.Argument != null)
                    bManualCheck = Convert.ToBoolean(e.Argument);

                Action RefreshUI = RefreshUpdateInformation;
                DialogResult oUserChoice;
                // A status not listed in the switch leaves b_UPDATER_RUNNING unchanged and does
                // nothing further.
                switch (oUpdateStatus)
                {
                    case cEnums.eUpdateStatus.NewAppUpdateAvailable:
                    case cEnums.eUpdateStatus.NewUpdateAvailable:
                    case cEnums.eUpdateStatus.NewAppUpDateOpenBrowser:
                    case cEnums.eUpdateStatus.NewAppUpdateAvailableMandatory:
                    case cEnums.eUpdateStatus.NewAppUpDateOpenBrowserMandatory:
                        {
                            oUserChoice = DialogResult.No;
                            // While a scan is running nothing is offered; the updater flag is
                            // simply cleared.
                            if (cGlobal.b_SCAN_STARTED == false)
                            {
                                RefreshUI.Invoke();
                                // Worked cases: a mandatory status never asks; NewUpdateAvailable
                                // does not ask when minimized to the tray or when DATABASE_VERSION
                                // is 0; the other listed statuses ask.
                                bool bAskUser = true;
                                if (oUpdateStatus == cEnums.eUpdateStatus.NewAppUpDateOpenBrowserMandatory || oUpdateStatus == cEnums.eUpdateStatus.NewAppUpdateAvailableMandatory)
                                    bAskUser = false;
                                if (minimizedToTray && oUpdateStatus == cEnums.eUpdateStatus.NewUpdateAvailable)
                                    bAskUser = false;
                                if (cGlobal.DATABASE_VERSION == 0 && oUpdateStatus == cEnums.eUpdateStatus.NewUpdateAvailable)
                                    bAskUser = false;

                                if (bAskUser)
                                {
                                    if (cGlobal.m_bSilentPowerBundle)
                                        ShowWindow();
                                    cGlobal.m_AskMessageForOpenURLUpdate = false;
                                    ControlExtensions.UIThread(this, delegate
                                    {
                                        oUserChoice = PromptForUpdate(oUpdateStatus);
                                    });
                                    if (oUserChoice == DialogResult.Yes)
                                    {
                                        // The start-scan slot is true only for an automatic check
                                        // with AutoScan on; for example, a manual check with
                                        // AutoScan on sends { true, false }. Because the first
                                        // slot is true, ShowUpdaterUI opens the update screen and
                                        // does not use the second value.
                                        bgwClickUpdate.RunWorkerAsync(new object[] { true, !bManualCheck && cGlobal.oScanSettings.AutoScan });
                                    }
                                    else
                                    {
                                        // Declining clears the running flag; an automatic check
                                        // with AutoScan on then falls back to a deep scan with
                                        // default settings.
                                        cGlobal.b_UPDATER_RUNNING = false;
                                        if (cGlobal.oScanSettings.AutoScan && !bManualCheck)
                                        {
                                            oScannerUI.UseCustomScanSettings = false;
                                            cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                                            ShowScanner(false);
                                        }
                                    }
                                }
                                else if (cGlobal.DATABASE_VERSION == 0)
                                {
                                    // Reached for a mandatory status or NewUpdateAvailable when no
                                    // signature database is present; the start-scan slot is forced
                                    // true even for a manual check.
                                    bgwClickUpdate.RunWorkerAsync(new object[] { true, true });
                                }
                                else
                                {
                                    bgwClickUpdate.RunWorkerAsync(new object[] { true, !bManualCheck && cGlobal.oScanSettings.AutoScan });
                                }
                            }
                            else
                            {
                                cGlobal.b_UPDATER_RUNNING = false;
                            }
                            break;
                        }
                    case cEnums.eUpdateStatus.UptoDate:
                        {
                            // The UI is refreshed before the flag is cleared; a manual check then
                            // reports up-to-date, while an automatic one with AutoScan starts a
                            // deep scan.
                            RefreshUI.Invoke();
                            cGlobal.b_UPDATER_RUNNING = false;
                            if (bManualCheck)
                            {
                                ControlExtensions.UIThread(this, delegate
                                {
                                    ShowAlreadyUpToDateMessage();
                                });
                            }
                            else if (cGlobal.oScanSettings.AutoScan && !bManualCheck)
                            {
                                oScannerUI.UseCustomScanSettings = false;
                                cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                                ShowScanner(false);
                            }
                            break;
                        }
                    case cEnums.eUpdateStatus.ConnectionError:
                        {
                            // No UI refresh on a connection failure; otherwise handled like the
                            // up-to-date case, with a connection-failed message for a manual
                            // check.
                            cGlobal.b_UPDATER_RUNNING = false;
                            if (bManualCheck)
                            {
                                ControlExtensions.UIThread(this, delegate
                                {
                                    ShowConnectionFailedMessage();
                                });
                            }
                            else if (cGlobal.oScanSettings.AutoScan && !bManualCheck)
                            {
                                oScannerUI.UseCustomScanSettings = false;
                                cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                                ShowScanner(false);
                            }
                            break;
                        }
                }
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::bgwDownloadUpdates_DoWork->Error->{1}.", this.Name, Ex.Message));
            }
        }

        private void bgwDownloadUpdates_RunWorkerCompleted(object d, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::bgwDownloadUpdates_RunWorkerCompleted->Error->{1}.", this.Name, Ex.Message));
            }
        }

        /// <summary>
        /// Switches to the update screen with the same steps as the show branch of ShowUpdaterUI,
        /// but without triggering the settings control's check-updates button.
        /// </summary>
        public void DownloadPowerBundleUpdates(ePBProducts oDownloadProduct)
        {
            try
            {
                ControlExtensions.UIThread(oSettingsUI, delegate
                {
                    oSettingsUI.BringToFront();
                });
                m_DiableControlsForUpdate = true;
                DiableEnableControls(true, 5);
                sSelectedMainTab = 5;
                ControlExtensions.UIThread(webMainWindow, delegate
                {
                    string sVirtualURL = cGlobal.GetUrl("UpDateScreen", false);
                    webMainWindow.Url = new Uri(sVirtualURL);
                });
                ControlExtensions.UIThread(oSettingsUI, delegate
                {
                    oSettingsUI.UpdateMenuHighlight();
                });
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::DownloadPowerBundleUpdates->Error->{1}.", this.Name, Ex.Message));
            }
        }

        private void bgwDownloadCoreUpdates_RunWorkerCompleted(object d, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

            return;
        }

        #endregion

        #region [External Messages]
        /// <summary>
        /// Handles keys before the browser control consumes them: Alt+F4 exits when closing is
        /// allowed and otherwise minimizes to the tray, and F1 opens help.
        /// </summary>
        public void webMainWindow_PreviewKeyDown(System.Object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                switch (Convert.ToInt32(e.KeyCode))
                {
                    case (int)System.Windows.Forms.Keys.F4:
                        if (e.Alt == true)
                        {
                            if (ALLOW_APPLICATION_TO_CLOSE == true)
                                Application.Exit();
                            else
                                MinimizeAppToTray();
                        }
                        break;
                }

                switch (Convert.ToInt32(e.KeyCode))
                {
                    case (int)System.Windows.Forms.Keys.F1:
                        // Passes null HelpEventArgs; the help handler does not read its event
                        // arguments.
                        frmMain_HelpRequested(sender, null);
                        break;
                }
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::webMainWindow_PreviewKeyDown->Error->{1}.", this.Name, Ex.Message));
            }
        }

        private void frmMain_HelpRequested(object d, HelpEventArgs e)
        {
            try
            {
                // GetUrl is given true here, unlike the update screen's URL; Process.Start opens
                // the result with the shell's default handler.
                Process.Start(cGlobal.GetUrl(cGlobal.GetHelpTopic(), true));
            }
            catch (Exception Ex)
            {
                oUtils.WriteToFile(string.Format("{0}::frmMain_HelpRequested->Error->{1}.", this.Name, Ex.Message));
            }
        }
        #endregion

        #region[HomeClient And PowerBundle UI]

        /// <summary>
        /// When the app is busy, reports RPC_STATE_APPLICATION_BUSY with the form handle to
        /// HomeClient, shows the window and returns true; otherwise it does nothing and returns
        /// false.
        /// </summary>
        public bool INFORM_BUSY_TO_PB()
        {
            bool bRetVal = false;
            if (cGlobal.isAppBusy() == true)
            {
                HomeClientExports.HomeClient.RpcSetStateInfo_(Convert.ToUInt32(this.Handle.ToInt32()), HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_APPLICATION_BUSY, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                bRetVal = true;
                ShowWindow();
            }
            return bRetVal;
        }

        #endregion


        #region[Disk Check UI]
        /// <summary>
        /// Perform Minimum disk space check for supporting this application to run properly
        /// </summary>
        /// <param name="bCloseApp">Whether to close the application</param>
        /// <returns>True - Min Disk Space Exists, False - Application couldn't proceed due to less disk space</returns>
        public bool CheckMinimumDiskSpace(bool bCloseApp)
        {
           // Zero means "use cGlobal.MIN_DISK_REQUIREMENT", as handled by the overload.
           return this.CheckMinimumDiskSpace(bCloseApp, 0);
        }

        /// <summary>
        /// Perform Minimum disk space check for supporting this application to run properly
        /// </summary>
        /// <param name="bCloseApp">Whether to close the application</param>
        /// <returns>True - Min Disk Space Exists, False - Application couldn't proceed due to less disk space</returns>
        public bool CheckMinimumDiskSpace(bool bCloseApp,UInt64 SizeInMb)
        {
            // Zero is the marker for the default minimum, so a caller cannot request a check
            // against zero megabytes.
            if (SizeInMb == 0)
            {
                SizeInMb = cGlobal.MIN_DISK_REQUIREMENT;
            }
            // Free space is checked on the drive root holding the application's AppData folder,
            // for example C:\ for a folder under C:\Users.
            if (cWin32APIs.IsMinDiskAvalaible(Directory.GetDirectoryRoot(oUtils.getAppDataApplicationPath()), SizeInMb) == false)
            {
                if (bCloseApp == true)
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("cstrInsufficientDiskMinimumForClose"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Application.Exit only asks the forms to close; Environment.Exit(1) then ends
                    // the process at once, so the return below is not reached on this path.
                    Application.Exit();
                    Environment.Exit(1);
                }
                else
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("cstrInsufficientDiskMinimumForActivity"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                return false;
            }
            return true;
        }

        #endregion

        #region[Exclusion/Detention Custom Scan UI]
        /// <summary>
        /// Same as the four-argument overload with fromExclusionList false.
        /// </summary>
        public bool CheckForExistingParentPath(string sNewPath, List<string> PathsToCompare, bool bFromCustomScan)
        {
            return this.CheckForExistingParentPath(sNewPath, PathsToCompare, bFromCustomScan, false);
        }
        /// <summary>
        /// Verify the path whether its already in Exclusion/Detection/CustomScan path.
        /// </summary>
        /// <param name="sNewPath">Path to Check</param>
        /// <param name="PathsToCompare">List of paths to check'</param>
        /// <param name="bFromCustomScan">Used For CustomScan Operation</param>
        /// <returns>True - Continue Adding to the respective list, False - Doesn't allow to add the sNewPath to respective list</returns>
        public bool CheckForExistingParentPath(string sNewPath, List<string> PathsToCompare, bool bFromCustomScan,bool fromExclusionList)
        {
            // Returns true, blocking the add, at the first stored path that equals the new path or
            // is its parent or child under the rules below, after showing a matching message;
            // returns false if none match or on any exception.
            try
            {
                foreach (string sExPath in PathsToCompare)
                {
                    // Only the new path is lowercased and stored paths are compared as they are,
                    // so stored entries must already be lowercase to match; for example, a stored
                    // "C:\Data" never equals a new "c:\data".
                    string sCurPath = Convert.ToString(sNewPath).ToLower();
                    if (sExPath == sCurPath)
                    {
                        if (fromExclusionList == true)
                        {
                            MessageBoxEx.Show(this, cResourceManager.LoadString("cstrPathExistsInExclusion"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            MessageBoxEx.Show(this, cResourceManager.LoadString(bFromCustomScan ? "cstrPathExistsInCustomScan" : "cstrPathExistsInDetention"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        return true;
                    }

                    // Parent check, only when the call is neither from custom scan nor from the
                    // exclusion list. Example: stored c:\a with new c:\a\b\f.txt gives the next
                    // backslash from index 4 at 4, and Substring(0,4) equals c:\a, so the add is
                    // blocked; stored c:\a with new c:\ab\x finds the backslash at 5, giving
                    // c:\ab, which does not match.
                    if (bFromCustomScan == false && fromExclusionList==false)
                    {
                        string sTemp = sCurPath;
                        if (sTemp.IndexOf(sExPath) != -1)
                        {
                            int iTemp = sTemp.IndexOf(@"\", sExPath.Length);
                            if (iTemp != -1)
                            {
                                if (sTemp.Substring(0, iTemp) == sExPath)
                                {
                                    MessageBoxEx.Show(this, cResourceManager.LoadString(bFromCustomScan ? "cstrPathExistsInCustomScanParent" : "cstrPathExistsInDetentionParent"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return true;
                                }
                            }
                        }
                    }

                    // Child check, blocking when the new path is an ancestor of a stored one.
                    // Example: new c:\a with stored c:\a\b finds the backslash at index 4, the
                    // prefix equals c:\a, and the child message is shown.
                    if (sExPath.IndexOf(sCurPath) != -1)
                    {
                        // For custom scan outside the exclusion list, a new path shorter than a
                        // stored path containing it returns false at once, which allows the add
                        // and skips every remaining stored path.
                        if(bFromCustomScan == true && fromExclusionList==false)
                        {
                            if(sCurPath.Length < sExPath.Length)
                            {
                                return false;
                            }
                        }
                        int iTemp = Convert.ToString(sExPath).IndexOf(@"\", Convert.ToString(sCurPath).Length);
                        if (iTemp != -1)
                        {
                            if (Convert.ToString(sExPath).Substring(0, iTemp) == Convert.ToString(sCurPath))
                            {
                                if (Convert.ToString(sCurPath).Length < Convert.ToString(sExPath).Length)
                                {
                                    MessageBoxEx.Show(this, cResourceManager.LoadString("cstrPathExistsInChild"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                                else
                                {
                                    MessageBoxEx.Show(this, cResourceManager.LoadString(bFromCustomScan ? "cstrPathExistsInCustomScanChild" : "cstrPathExistsInDetentionChild"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                                return true;
                            }                            
                        }
                    }
                }
            }
            catch (Exception) { }
            return false;
        }
        #endregion


        #region[Label Size Issues]
        /// <summary>
        /// For the listed language codes, the label's font is replaced by a regular font of the
        /// same face sized in pixels from ReduceFontSize; other languages keep the current font.
        /// </summary>
        public static void ResetFontSizeForTabControl(ref cLabel oLabel)
        {
            String sAbbvName = cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToLower();
            if (sAbbvName == "ind" ||  //hindi
                sAbbvName == "kor" ||  //korean
                sAbbvName == "bpo" ||  //portuguese brazilian
                sAbbvName == "pol" ||  //polish
                sAbbvName == "chs" ||  //chinese simplified
                sAbbvName == "jpn" ||  //japanese
                sAbbvName == "lav" ||  //latvian
                sAbbvName == "tha" ||  //thai
                sAbbvName == "cht" ||  //chinese traditional, 
                sAbbvName == "ukr" || //ukranian
                sAbbvName == "ron" || //romanian
                sAbbvName == "rus" || //russian
                sAbbvName == "arb")   //arabic
            {
                oLabel.Font = new System.Drawing.Font(oLabel.Font.Name, Convert.ToSingle(cGlobal.oScanSettings.CurrentLangSettings.ReduceFontSize), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Same rule as the cLabel overload, applied to a standard Label; the two code lists need
        /// to stay identical.
        /// </summary>
        public static void ResetFontSizeForTabControl(ref Label oLabel)
        {
            String sAbbvName = cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToLower();
            if (sAbbvName == "ind" ||  //hindi
                sAbbvName == "kor" ||  //korean
                sAbbvName == "bpo" ||  //portuguese brazilian
                sAbbvName == "pol" ||  //polish
                sAbbvName == "chs" ||  //chinese simplified
                sAbbvName == "jpn" ||  //japanese
                sAbbvName == "lav" ||  //latvian
                sAbbvName == "tha" ||  //thai
                sAbbvName == "cht" ||  //chinese traditional, 
                sAbbvName == "ukr" ||  //ukranian
                sAbbvName == "ron" ||  //romanian
                sAbbvName == "rus" ||  //russian
                sAbbvName == "arb")    //arabic
            {
                oLabel.Font = new System.Drawing.Font(oLabel.Font.Name, Convert.ToSingle(cGlobal.oScanSettings.CurrentLangSettings.ReduceFontSize), System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            }
        }

        #endregion
    }
}
