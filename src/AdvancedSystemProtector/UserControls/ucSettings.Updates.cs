/*
 * Handles the update and general-settings part of the settings control. It shows a scheduled
 * task's first trigger as text, checks a one-time schedule date, and switches the schedule
 * controls as the radio buttons change. It loads and saves general settings, and a language change
 * can restart the application. A signature update runs on bworkerForceUpdate: the click handler
 * sets cGlobal.b_UPDATER_RUNNING, bUserStartedUpdate and StartScanAfterUpdate, and the completion
 * handler and _UpdateCompleted read them back. The progress methods marshal each control change
 * through UIThread and mirror the status to HomeClient through RpcSetStateInfo_ and
 * RpcSetProgress_.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using ScanEngine;
using System.Data;
using ScanEngine.Core;
using System.Linq;
using HomeClientExports;
using ScanEngine.Updator;
using Microsoft.Win32.TaskScheduler;
using System.Threading;
using ScanEngine.Utils;
using Microsoft.Win32;
using System.Security.Permissions;

namespace AdvancedSystemProtector.UserControls
{
    public partial class ucSettings : UserControl
    {
        /// <summary>
        /// Builds a display string from the first trigger only, as a localized prefix and the time
        /// joined by dashes. For example, a daily trigger starting at 09:30 gives "&lt;RunDailyAT
        /// text&gt;-9:30 AM" under a US culture. Trigger types other than Daily, Time and Weekly
        /// return an empty string.
        /// </summary>
        private string GetUpdateTimeScheduled(TaskDefinition td)
        {
            string SchedulerTimeFormat = string.Empty;
            Trigger m = td.Triggers[0];
            switch (m.TriggerType)
            {
                case TaskTriggerType.Daily:
                    SchedulerTimeFormat = string.Format("{0}-{1}", cResourceManager.LoadString("RunDailyAT"), m.StartBoundary.ToShortTimeString());
                    break;
                case TaskTriggerType.Time:
                    // A one-time trigger shows its full start date and time in a fixed "MM/dd/yyyy
                    // HH:mm:ss" layout instead of a culture-dependent short time.
                    SchedulerTimeFormat = string.Format("{0}-{1}", cResourceManager.LoadString("RunDailyAt"), m.StartBoundary.ToString("MM/dd/yyyy HH:mm:ss"));
                    break;
                case TaskTriggerType.Weekly:
                    string DaysOfWeek = string.Empty;
                    // DaysOfWeek is a flags value, so ToString lists every chosen day separated by
                    // commas, such as "Monday, Friday", and that list becomes the third
                    // dash-separated part.
                    DaysOfWeek = ((WeeklyTrigger)td.Triggers[0]).DaysOfWeek.ToString();
                    SchedulerTimeFormat = string.Format("{0}-{1}-{2}", cResourceManager.LoadString("Weekly"), m.StartBoundary.ToShortTimeString(), DaysOfWeek);
                    break;
                default:

                    break;

            }
            return SchedulerTimeFormat;
        }

        /// <summary>
        /// Returns false only when the one-time schedule is selected and the chosen day is today or
        /// earlier. With Once checked, tomorrow gives true and today gives false. Any other
        /// schedule type always gives true.
        /// </summary>
        private bool ValidateUpdateInterval(DateTime sSelectedDate)
        {
            bool b_ValidUpdateInterval = true;
            // Only the calendar dates are compared (the text round trip through "dd/MM/yyyy" read
            // the day as the month wherever the culture writes the month first).
            DateTime sSystemDateTime = DateTime.Now.Date;
            sSelectedDate = sSelectedDate.Date;
            // Compare is greater than zero only when the selected day is strictly after today, so
            // a run later today is still rejected.
            if (DateTime.Compare(sSelectedDate, sSystemDateTime) > 0)
            {
                b_ValidUpdateInterval = true;
            }
            else
            {
                b_ValidUpdateInterval = false;
            }
            // The date is only meaningful for a one-time run, so every other schedule type
            // overrides the comparison result.
            if (!this.cRbSchOnce.Checked)
            {
                b_ValidUpdateInterval = true;
            }
            return b_ValidUpdateInterval;
        }

        /// <summary>
        /// Creates a TaskService that is disposed in the finally block; the only work done is the
        /// call to NewUpdate. Any exception from NewUpdate is written to the log and not rethrown,
        /// so callers never see a failure.
        /// </summary>
        private void GetUpdateSchedule()
        {
            #region GetUpdateSchedule

            string sqlStr = string.Empty;
            string SchedulerTaskName = cGlobal.GetSchedulerName();
            TaskService ts = new TaskService();
            try
            {
                
                    this.NewUpdate();
                }
                catch (Exception ex1)
                {
                    pUtils.WriteToFile(string.Format("{0},Initiate Update Error:{1}", this, ex1.Message));
                    pUtils.WriteToFile(string.Format("{0},Initiate Update Error:{1}", this, ex1.Message));
                }

                finally
                {
                    ts.Dispose();
                    ts = null;
                }
                return;

                #endregion
            
        }

        #region Radio btn events

        /// <summary>
        /// Acts only when cRbSchDaily is checked. A daily run needs a time but no date or weekdays,
        /// so the date picker is disabled and all seven weekday boxes are cleared.
        /// </summary>
        private void rbtnFrequencyateOff_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cRbSchDaily.Checked)
            {

                this.pnlSchWeekDays.Enabled = false;
                this.cDeSchDate.Enabled = false;
                this.cDeSchTime.Enabled = true;
                this.cCbxSchMonday.Checked =
                this.cCbxSchTuesday.Checked =
                this.cCbxSchWednesday.Checked =
                this.cCbxSchThursday.Checked =
                this.cCbxSchFriday.Checked =
                this.cCbxSchSaturday.Checked =
                this.cCbxSchSunday.Checked = false;
                // This comes last on purpose. pnlSchWeekDays and pnlSchScanOptions end up enabled only when
                // cRbSchNever is unchecked, whatever was set above.
                this.pnlSchWeekDays.Enabled = pnlSchScanOptions.Enabled = !this.cRbSchNever.Checked;
            }
            // CheckedChanged fires both when a radio becomes checked and when it becomes
            // unchecked, so this refresh runs in both cases, including when the branch above was
            // skipped.
            dateSelect_ValueChanged(sender, e);
        }

        private void rbtnDailyUd_CheckedChanged(object sender, EventArgs e)
        {

            // Acts only when cRbSchOnce is checked. A one-time run needs both a date and a time,
            // so both pickers are enabled and any weekday choice is cleared.
            if (this.cRbSchOnce.Checked)
            {
                this.pnlSchWeekDays.Enabled = false;
                this.cDeSchDate.Enabled =
                this.cDeSchTime.Enabled = true;

                this.cCbxSchMonday.Checked =
                 this.cCbxSchTuesday.Checked =
                this.cCbxSchWednesday.Checked =
                this.cCbxSchThursday.Checked =
                this.cCbxSchFriday.Checked =
                this.cCbxSchSaturday.Checked =
                this.cCbxSchSunday.Checked = false;
                this.pnlSchWeekDays.Enabled = pnlSchScanOptions.Enabled = !this.cRbSchNever.Checked;
            }
            dateSelect_ValueChanged(sender, e);
        }

        private void rbtnOnce_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when cRbSchWeekly is checked. The time picker is reset to the current time
            // and the weekday boxes are cleared, so the user picks the days again.
            if (this.cRbSchWeekly.Checked)
            {
                // The Enabled value for pnlSchWeekDays set here is replaced at the end of this block.
                this.pnlSchWeekDays.Enabled = this.cDeSchTime.Enabled = true;
                this.cDeSchDate.Enabled = false;
                this.cDeSchTime.Value = DateTime.Now;

                this.cCbxSchMonday.Checked =
                this.cCbxSchTuesday.Checked =
                this.cCbxSchWednesday.Checked =
                this.cCbxSchThursday.Checked =
                this.cCbxSchFriday.Checked =
                this.cCbxSchSaturday.Checked =
                this.cCbxSchSunday.Checked = false;
                this.pnlSchWeekDays.Enabled = pnlSchScanOptions.Enabled = !this.cRbSchNever.Checked;
            }
            dateSelect_ValueChanged(sender, e);
        }

        private void rbtnAutomatically_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when cRbSchNever is checked. Both pickers are disabled, and the closing
            // assignment evaluates to false, so the weekday and scan-option panels end up disabled
            // as well.
            if (this.cRbSchNever.Checked)
            {
                this.cDeSchTime.Enabled = this.cDeSchDate.Enabled = false;
                this.pnlSchWeekDays.Enabled = false;
                this.cCbxSchMonday.Checked =
                this.cCbxSchTuesday.Checked =
                this.cCbxSchWednesday.Checked =
                this.cCbxSchThursday.Checked =
                this.cCbxSchFriday.Checked =
                this.cCbxSchSaturday.Checked =
                this.cCbxSchSunday.Checked = false;
                this.pnlSchWeekDays.Enabled = pnlSchScanOptions.Enabled = !this.cRbSchNever.Checked;

            }
            dateSelect_ValueChanged(sender, e);
        }

        #endregion

        #region General SETTINGS

        /// <summary>
        /// Rebuilds the two close-behaviour options on every call and selects the second one by
        /// default. The language combo is bound to LanguageDetails only once, so repeated calls do
        /// not rebind it. Errors are logged and not rethrown.
        /// </summary>
        public void LoadGeneralSettings()
        {
            try
            {
                this.cRbMinimizedAction.Items.Clear();
                cRbMinimizedAction.Items.Add(cResourceManager.LoadString("ContinueToRunAPPClose").Replace("#AppName#", cGlobal.GetProductNameFromDesc()));
                cRbMinimizedAction.Items.Add(cResourceManager.LoadString("ContinueToRunAPPAfterClose").Replace("#AppName#", cGlobal.GetProductNameFromDesc()));
                this.cRbMinimizedAction.SelectedIndex = 1;
                //Select Language
                if (cCmbLanguage.DataSource == null)
                {
                    this.cCmbLanguage.DataSource = cGlobal.oScanSettings.LanguageDetails;
                    cCmbLanguage.DisplayMember = "NameAbbv";
                    cCmbLanguage.ValueMember = "LangIdentifier";
                }
                // Selection matches the current language object against the bound list items. It
                // only takes effect if CurrentLangSettings is one of the items in LanguageDetails.
                this.cCmbLanguage.SelectedItem = cGlobal.oScanSettings.CurrentLangSettings;
            }
            catch (Exception ex1)
            {
                pUtils.WriteToFile(string.Format("Class: {0} Exception: {1} ", this.Name, ex1.Message));
            }
        }

        /// <summary>
        /// Copies the checkbox and radio values into cGlobal.oScanSettings. If the language
        /// changed, it asks whether to restart; otherwise it saves and confirms. Exceptions,
        /// including a language id with no match in First, are logged and swallowed.
        /// </summary>
        private void SaveSettings(object sender, EventArgs e)
        {
            try
            {
                // This chained assignment stores AutoUpdate and also enables or disables the main
                // form's download button to match it.
                this.ofrmMain.cBtnDownloadUpdateNow.Enabled = cGlobal.oScanSettings.AutoUpdate = cCbxUpdateAutoUpdate.Checked;
                // The selected index becomes the flag: index 0 gives false (keep running after
                // close) and index 1 gives true (ExitOnClose).
                cGlobal.ALLOW_APPLICATION_TO_CLOSE = cGlobal.oScanSettings.ExitOnClose = Convert.ToBoolean(cRbMinimizedAction.SelectedIndex);
                cGlobal.oScanSettings.ScanCompressedFile = cCbxGenScanCompressedFiles.Checked;

                // The selected value is compared with the stored identifier as integers. The
                // language block runs only when the user picked a different language.
                if (Convert.ToInt32(cCmbLanguage.SelectedValue) != (Int32)cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier)
                {
                    cGlobal.oScanSettings.LanguagePref = Convert.ToInt32(cCmbLanguage.SelectedValue);
                    cGlobal.oScanSettings.CurrentLangSettings = cGlobal.oScanSettings.LanguageDetails.Where(item => item.LangIdentifier == cGlobal.oScanSettings.LanguagePref).First();
                    cGlobal.oScanSettings.LanguageCode = cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToLower();

                    // The new language values are already written to oScanSettings in memory. Only
                    // a Yes answer saves them and the general settings, writes the language to the
                    // registry, and restarts. A No answer saves nothing here and shows no
                    // confirmation.
                    if (MessageBoxEx.Show(this, cResourceManager.LoadString("SettingsConfirmToLoadLanguage"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        cGlobal.StrictScanPolicy = cCbxGenStrictScanPolicy.Checked;
                        ofrmMain.SetFileTypehelperSettings();
                        cGlobal.oScanSettings.SaveGeneralSettings();
                        cGlobal.oScanSettings.SetLanguageInRegistry();
                        // Closing is allowed first, which the restart and the Environment.Exit
                        // call that follows depend on. A registry flag is also left for the next
                        // start.
                        cGlobal.ALLOW_APPLICATION_TO_CLOSE = true;
                        cGlobal.m_bSilentPowerBundle = false;
                        cGlobal.m_ThreatNames.Clear();
                        cGlobal.SetUserAppDataRegistryValue("RebootAfterClose", 1, RegistryValueKind.DWord);
                        Application.Restart();
                        Environment.Exit(1);
                    }
                }
                else
                {
                    cGlobal.StrictScanPolicy = cCbxGenStrictScanPolicy.Checked;
                   
                    ofrmMain.SetFileTypehelperSettings();
                    // The confirmation appears only when SaveGeneralSettings reports success; a
                    // false result is silent.
                    if (cGlobal.oScanSettings.SaveGeneralSettings())
                    {
                        MessageBoxEx.Show(this, cResourceManager.LoadString("SettingsSavedSettings"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex1)
            {
                pUtils.WriteToFile(string.Format("Class:{0}|Exception:{1}", this, ex1.Message));
            }
        }
        #endregion

        #region ucUpdates events

        /// <summary>
        /// Starts bworkerForceUpdate with the sender as its argument. A second click while the
        /// worker is still busy makes RunWorkerAsync throw, and that exception is caught and logged
        /// below.
        /// </summary>
        public void cBtnDownloadUpdateNow_Click(object sender, EventArgs e)
        {
            try
            {
                // Reset on every call, so a value left by an earlier update does not carry into
                // this one.
                bUserStartedUpdate = false;
                // A button click, the help menu item, or an empty signature database counts as a
                // user-started update. It locks the window controls and sets bUserStartedUpdate so
                // completion can unlock them.
                if ((sender is cMultiResButton) || (cGlobal.DATABASE_VERSION == 0) || (sender is cEnums.eOpenHelpMenuItem))
                {
                    cGlobal.b_UPDATER_RUNNING = true;
                    bUserStartedUpdate = true;
                    this.ofrmMain.DiableEnableControls(true, (Int32)WindowState.InitiateUpdate);
                }
                // A button click disables that button and cancels any scan queued for after the
                // update.
                if (sender is cMultiResButton)
                {
                    ((cMultiResButton)sender).Enabled = StartScanAfterUpdate = false;
                }
                bworkerForceUpdate.RunWorkerAsync(sender);

            }
            catch (Exception ex2)
            {
                pUtils.WriteToFile(string.Format("Class: {0} Exception: {1} ", this, ex2.Message));
            }

        }

        /// <summary>
        /// Runs on the worker thread. UpdateSignatures gets the DoWork arguments, and any exception
        /// it throws is logged here instead of reaching RunWorkerCompleted as an error.
        /// </summary>
        private void bworkerForceUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                cGlobal.b_UPDATER_RUNNING = true;
                UpdateSignatures(e);
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format("{0},DoWork Exception:{1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Runs after the worker finishes. It may report a failed save, may exit a silent bundle
        /// run that has no database, refreshes the update button and page, and then either starts a
        /// scan or sends an update-strings state to HomeClient.
        /// </summary>
        private void bworkerForceUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // This path covers updates the user did not start, an empty signature database, or
                // a window minimized to the tray. In those cases SaveFailed runs on the web
                // window, but only while the server update tab is enabled.
                if (!bUserStartedUpdate || (cGlobal.DATABASE_VERSION == 0) || ofrmMain.minimizedToTray)
                {
                    if (cTabDatabaseUpdateFromServer.Enabled)
                    {
                        this.ofrmMain.webMainWindow.UIThread(SaveFailed);
                        // In silent bundle mode, ending with database version 0 means no
                        // signatures were installed, so the process exits with code 1 before any
                        // UI refresh.
                        if ((cGlobal.DATABASE_VERSION == 0) && (cGlobal.m_bSilentPowerBundle == true))
                        {
                            Application.Exit();
                            Environment.Exit(1);
                            return;
                        }
                    }                    
                }

                cTabDatabaseUpdateFromServer.UIThread(EnableUpdateButton);
                this.ofrmMain.webMainWindow.UIThread(ReloadUpdatesPage);

                // A scan starts only if one was queued and at least one signature version is
                // present. For example, StartScanAfterUpdate true with DATABASE_VERSION 0 sends
                // RPC_STATE_UPDATE_STRINGS instead.
                if (StartScanAfterUpdate && cGlobal.DATABASE_VERSION > 0)
                {
                    HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_ENABLE_STOP_SCANNING, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                    this.ofrmMain.ShowScanner(false);
                }
                else
                {
                    HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_UPDATE_STRINGS, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                }
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format("{0},RunWorkerCompleted Exception:{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// The NotToDO flag is not read. The behaviour matches _UpdateDownloadProgress: it sets the
        /// download bar and status label on the UI thread.
        /// </summary>
        private void _UpdateProgress(cProgressArgs progress, bool NotToDO)
        {
            this.cPrgUpdateDownload.UIThread(delegate
            {
                cPrgUpdateDownload.Value = (Int32)progress.PercentCompleted;
            });

            this.cLblUpdateDownloadStatus.UIThread(delegate
            {
                // Every "..." is removed and exactly one is appended, so "Downloading" and
                // "Downloading..." both display as "Downloading...".
                this.cLblUpdateDownloadStatus.Text = string.Format("{0}...", progress.Message.Replace("...", string.Empty));
            });
           
                // DoEvents pumps pending window messages so the bar repaints during long work;
                // silent bundle mode skips it.
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
            
        }

        /// <summary>
        /// Sets the download bar from PercentCompleted through an Int32 cast and normalises the
        /// trailing dots as in _UpdateProgress.
        /// </summary>
        private void _UpdateDownloadProgress(cProgressArgs progress)
        {
            this.cPrgUpdateDownload.UIThread(delegate
            {
                cPrgUpdateDownload.Value = (Int32)progress.PercentCompleted;
            });

            this.cLblUpdateDownloadStatus.UIThread(delegate
            {
                this.cLblUpdateDownloadStatus.Text = string.Format("{0}...", progress.Message.Replace("...", string.Empty));
            });
            if (!cGlobal.m_bSilentPowerBundle)
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Prepares the checking phase: it sets the status label, resets the download bar, sets the
        /// total bar, and tells HomeClient that stopping is disabled along with the current
        /// progress text.
        /// </summary>
        private void _InitUpdateUi(cProgressArgs progress)
        {
            try
            {
                this.cLblUpdateStatus.UIThread(delegate
                {
                    this.cLblUpdateStatus.Text = string.Format("{0}...", progress.Message.Replace("...", string.Empty));
                });
                this.cPrgUpdateDownload.UIThread(SetCheckingForUpdatesStatus);
                this.cPrgUpdateTotal.UIThread(delegate
                {
                    this.cPrgUpdateTotal.Value = (Int32)progress.PercentCompleted;
                });
                // The running label is loaded from resources at most once per download phase.
                // _DownloadFilesStatusInit clears it, so the next call here reloads it.
                if (string.IsNullOrEmpty(sUpdateRunningLabel))
                {
                    sUpdateRunningLabel = cResourceManager.LoadString("RunningLabel");
                }
                // Combines the current download-status label with the custom message. For example,
                // "Checking..." and "3 files" become "Checking...: 3 files".
                string s_SendMessageToClient = String.Format("{0}: {1}", this.cLblUpdateDownloadStatus.Text, progress.CustomMessage);
                HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_DISABLE_STOP_SCANNING, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                HomeClient.RpcSetProgress_(0, 22, sUpdateRunningLabel, s_SendMessageToClient, string.Empty, (Int32)0, (Int32)0, 0);
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
            }

            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format("{0},_InitUpdate:{1}", this, ex.Message));
            }
        }
        

        /// <summary>
        /// Switches to the install phase. It cancels stop-button clicks, sets the wizard to
        /// InstallUpdates, starts the total-bar increment timer, hides the download bar, and
        /// reports an installing status to HomeClient. bShowEmptyMessage is not read.
        /// </summary>
        private void _InomeUpdateFilesUI(string UpdateLabel, bool bShowEmptyMessage)
        {
            try
            {
                this.cBtnUpdateStop.UIThread(CancelMouseClickEvent);
                SetWizardState(eWizardState.InstallUpdates);
                this.cPrgUpdateTotal.UIThread(EnableUpdateIncrementTimer);
                this.cLblUpdateStatus.UIThread(delegate
                {
                    this.cLblUpdateStatus.Text = UpdateLabel;
                });
                this.cPrgUpdateDownload.UIThread(HideProgressbarVisibility);
                this.cLblUpdateDownloadStatus.UIThread(ResetStatusMessage);
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_DISABLE_STOP_SCANNING, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                string DescLbl = cResourceManager.LoadString("StatusInstallingUpdates");
                HomeClient.RpcSetProgress_(0, 22, DescLbl, UpdateLabel, string.Empty, (Int32)0, (Int32)0, 0);
            }

            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format("{0},_InitUpdate:{1}", this, ex.Message));
            }
        }
   
        /// <summary>
        /// Starts the download phase: it resets both bars, sets the label, marks the updater as
        /// running, and sends scan-started and stop-disabled states to HomeClient.
        /// </summary>
        private void _DownloadFilesStatusInit(string DownloadLabel, bool bShowEmptyMessage)
        {
            try
            {
                // Stop clicks are re-enabled only when the updater is neither paused nor stopped.
                if (!oUpdator.Pause && !oUpdator.Stop)
                {
                    this.cBtnUpdateStop.UIThread(EnableButtonMouseClickEv);
                }
                this.cPrgUpdateTotal.UIThread(ResetDownloadFileProgress);
                this.cPrgUpdateDownload.UIThread(ResetDownloadProgress);
                // Clearing this makes _InitUpdateUi reload the running label the next time it
                // runs.
                sUpdateRunningLabel = string.Empty;
                this.cLblUpdateStatus.UIThread(delegate
                {
                    this.cLblUpdateStatus.Text = DownloadLabel;
                });
                this.cLblUpdateDownloadStatus.UIThread(EmptyUpdateStatus);
                cGlobal.b_UPDATER_RUNNING = true;
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_SCAN_STARTED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                // Sleep(0) gives up the rest of the time slice between the two RPC state calls.
                System.Threading.Thread.Sleep(0);
                HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_DISABLE_STOP_SCANNING, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                System.Threading.Thread.Sleep(0);
                String DescLbl = cResourceManager.LoadString("RunningLabel");
                HomeClient.RpcSetProgress_(0, 22, DescLbl, DownloadLabel, string.Empty, (Int32)0, (Int32)0, 0);
            }

            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format("{0},_InitUpdate:{1}", this, ex.Message));
            }       
        }

        /// <summary>
        /// Ends an update. It waits out any pause, clears the running flag and the progress class,
        /// may show the result message, sends DB_UPDATE_FAILED to HomeClient, and re-enables the
        /// controls.
        /// </summary>
        private void _UpdateCompleted(string UpdateMessage, bool NotToDO, bool bSendResponse)
        {
            try
            {
                // Polls every 200 ms and blocks the calling thread for as long as the updater
                // stays paused.
                while (oUpdator.Pause)
                {
                    System.Threading.Thread.Sleep(200);
                }
                cGlobal.b_UPDATER_RUNNING = false;
                ofrmMain.StopTrayAnimation();

                cTabUpdateSettings.UIThread(cTabUpdateSettings_Trigger);

                oUpdator.oUpdateProgressClass = null;
                
                // Runs only when no response is requested and the window is not in the tray. The
                // message box also needs non-silent mode, either no queued scan or an empty
                // database, and an updater that was not stopped.
                if ((!bSendResponse) && (!ofrmMain.minimizedToTray))
                {
                    if (!cGlobal.m_bSilentPowerBundle)
                    {
                        if ((!StartScanAfterUpdate) || (cGlobal.DATABASE_VERSION == 0))
                        {
                            
                                if (!oUpdator.Stop)
                                {
                                    this.UIThread(delegate
                                    {
                                        cMessageBox.ShowOK(this, UpdateMessage);
                                    });
                                }
                            
                        }
                    }

                    // HomeClient receives the message and, after a one-second pause, the
                    // DB_UPDATE_FAILED state whenever this branch runs, whatever UpdateMessage
                    // says.
                    HomeClient.RpcSetProgress_(0, 22, UpdateMessage, string.Empty, string.Empty, (Int32)0, (Int32)0, 0);
                    System.Threading.Thread.Sleep(1000);
                    HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_DB_UPDATE_FAILED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                }
                // Controls are unlocked whenever the main form locked them for the update or the
                // user started it, which undoes the lock set in cBtnDownloadUpdateNow_Click.
                if (ofrmMain.DiableControlsForUpdate || bUserStartedUpdate)
                {
                    ofrmMain.DiableEnableControls(false, (Int32)WindowState.InitiateUpdate);
                }
                ShowUpateMSG = true;
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format("Class:{0}|Exception:{1}", this, ex.Message));
            }
        }
        #endregion
    }



}
