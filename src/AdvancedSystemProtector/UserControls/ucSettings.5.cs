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
        /// Builds the schedule text from the first trigger only. A task with no triggers throws on
        /// the index, and trigger types other than Daily, Time and Weekly give an empty string.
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
                    SchedulerTimeFormat = string.Format("{0}-{1}", cResourceManager.LoadString("RunDailyAt"), m.StartBoundary.ToString("MM/dd/yyyy HH:mm:ss"));
                    break;
                case TaskTriggerType.Weekly:
                    string DaysOfWeek = string.Empty;
                    // The cast is safe here only because the Weekly trigger type matches the
                    // WeeklyTrigger class.
                    DaysOfWeek = ((WeeklyTrigger)td.Triggers[0]).DaysOfWeek.ToString();
                    SchedulerTimeFormat = string.Format("{0}-{1}-{2}", cResourceManager.LoadString("Weekly"), m.StartBoundary.ToShortTimeString(), DaysOfWeek);
                    break;
                default:

                    break;

            }
            return SchedulerTimeFormat;
        }

        private bool ValidateUpdateInterval(DateTime sSelectedDate)
        {
            bool b_ValidUpdateInterval = true;
            // Only the calendar dates are compared (the text round trip through "dd/MM/yyyy" read
            // the day as the month wherever the culture writes the month first).
            DateTime sSystemDateTime = DateTime.Now.Date;
            sSelectedDate = sSelectedDate.Date;
            // The selected date must be strictly after today. Today itself counts as invalid.
            if (DateTime.Compare(sSelectedDate, sSystemDateTime) > 0)
            {
                b_ValidUpdateInterval = true;
            }
            else
            {
                b_ValidUpdateInterval = false;
            }
            // The date rule applies only when the option checked in rbtnDailyUd_CheckedChanged is
            // selected. Any other choice is always valid.
            if (!this.g6HI24jmpV.Checked)
            {
                b_ValidUpdateInterval = true;
            }
            return b_ValidUpdateInterval;
        }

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
                    AnGI8y9fLA.WriteToFile(string.Format("{0},Initiate Update Error:{1}", this, ex1.Message));
                    AnGI8y9fLA.WriteToFile(string.Format("{0},Initiate Update Error:{1}", this, ex1.Message));
                }

                finally
                {
                    // Runs even when NewUpdate throws, so the TaskService is always released.
                    ts.Dispose();
                    ts = null;
                }
                return;

                #endregion
            
        }

        #region Radio btn events

        private void rbtnFrequencyateOff_CheckedChanged(object sender, EventArgs e)
        {
            // A radio button raises CheckedChanged both when it gains and when it loses its check,
            // so work is done only for the one now checked.
            if (this.mdGItBTCWf.Checked)
            {

                this.eMcI7rTwP6.Enabled = false;
                this.VRdIDZdBeB.Enabled = false;
                this.jYEIL0WPMr.Enabled = true;
                this.sQeI0p8V0v.Checked =
                this.hqeIYOuxGV.Checked =
                this.cbhIBp2sB9.Checked =
                this.ptgIcXVoIM.Checked =
                this.IGVIavJP3R.Checked =
                this.fojIQo6ur6.Checked =
                this.LLtIGco9p2.Checked = false;
                // This comes last on purpose. eMcI7rTwP6 and OHe1FQ5dU1 end up enabled only when
                // YlIImrDChQ is unchecked, whatever was set above.
                this.eMcI7rTwP6.Enabled = OHe1FQ5dU1.Enabled = !this.YlIImrDChQ.Checked;
            }
            // Called on every change, checked or not, so the shared handler always sees the final
            // radio state.
            dateSelect_ValueChanged(sender, e);
        }

        private void rbtnDailyUd_CheckedChanged(object sender, EventArgs e)
        {

            if (this.g6HI24jmpV.Checked)
            {
                this.eMcI7rTwP6.Enabled = false;
                this.VRdIDZdBeB.Enabled =
                this.jYEIL0WPMr.Enabled = true;

                this.sQeI0p8V0v.Checked =
                 this.hqeIYOuxGV.Checked =
                this.cbhIBp2sB9.Checked =
                this.ptgIcXVoIM.Checked =
                this.IGVIavJP3R.Checked =
                this.fojIQo6ur6.Checked =
                this.LLtIGco9p2.Checked = false;
                this.eMcI7rTwP6.Enabled = OHe1FQ5dU1.Enabled = !this.YlIImrDChQ.Checked;
            }
            dateSelect_ValueChanged(sender, e);
        }

        private void rbtnOnce_CheckedChanged(object sender, EventArgs e)
        {
            if (this.tL6IjaXbfw.Checked)
            {
                // The Enabled value for eMcI7rTwP6 set here is replaced at the end of this block.
                this.eMcI7rTwP6.Enabled = this.jYEIL0WPMr.Enabled = true;
                this.VRdIDZdBeB.Enabled = false;
                // Choosing the one-time option resets the picker to the current date and time.
                this.jYEIL0WPMr.Value = DateTime.Now;

                this.sQeI0p8V0v.Checked =
                this.hqeIYOuxGV.Checked =
                this.cbhIBp2sB9.Checked =
                this.ptgIcXVoIM.Checked =
                this.IGVIavJP3R.Checked =
                this.fojIQo6ur6.Checked =
                this.LLtIGco9p2.Checked = false;
                this.eMcI7rTwP6.Enabled = OHe1FQ5dU1.Enabled = !this.YlIImrDChQ.Checked;
            }
            dateSelect_ValueChanged(sender, e);
        }

        private void rbtnAutomatically_CheckedChanged(object sender, EventArgs e)
        {
            if (this.YlIImrDChQ.Checked)
            {
                this.jYEIL0WPMr.Enabled = this.VRdIDZdBeB.Enabled = false;
                this.eMcI7rTwP6.Enabled = false;
                this.sQeI0p8V0v.Checked =
                this.hqeIYOuxGV.Checked =
                this.cbhIBp2sB9.Checked =
                this.ptgIcXVoIM.Checked =
                this.IGVIavJP3R.Checked =
                this.fojIQo6ur6.Checked =
                this.LLtIGco9p2.Checked = false;
                this.eMcI7rTwP6.Enabled = OHe1FQ5dU1.Enabled = !this.YlIImrDChQ.Checked;

            }
            dateSelect_ValueChanged(sender, e);
        }

        #endregion

        #region General SETTINGS

        public void LoadGeneralSettings()
        {
            try
            {
                this.McjCXvls7m.Items.Clear();
                McjCXvls7m.Items.Add(cResourceManager.LoadString("ContinueToRunAPPClose").Replace("#AppName#", cGlobal.GetProductNameFromDesc()));
                McjCXvls7m.Items.Add(cResourceManager.LoadString("ContinueToRunAPPAfterClose").Replace("#AppName#", cGlobal.GetProductNameFromDesc()));
                // The order of the items matters. SaveSettings turns SelectedIndex into
                // ExitOnClose, so index 0 gives false and index 1 gives true. Index 1 is the
                // default.
                this.McjCXvls7m.SelectedIndex = 1;
                //Select Language
                if (t34Cwg1Iud.DataSource == null)
                {
                    this.t34Cwg1Iud.DataSource = cGlobal.oScanSettings.LanguageDetails;
                    t34Cwg1Iud.DisplayMember = "NameAbbv";
                    t34Cwg1Iud.ValueMember = "LangIdentifier";
                }
                // The selection depends on CurrentLangSettings being one of the objects in
                // LanguageDetails.
                this.t34Cwg1Iud.SelectedItem = cGlobal.oScanSettings.CurrentLangSettings;
            }
            catch (Exception ex1)
            {
                AnGI8y9fLA.WriteToFile(string.Format("Class: {0} Exception: {1} ", this.Name, ex1.Message));
            }
        }

        private void SaveSettings(object sender, EventArgs e)
        {
            try
            {
                // One checkbox drives both the AutoUpdate setting and whether the download-now
                // button is enabled.
                this.x4UIT0hKr3.cBtnDownloadUpdateNow.Enabled = cGlobal.oScanSettings.AutoUpdate = FKhCeSjYxD.Checked;
                cGlobal.ALLOW_APPLICATION_TO_CLOSE = cGlobal.oScanSettings.ExitOnClose = Convert.ToBoolean(McjCXvls7m.SelectedIndex);
                cGlobal.oScanSettings.ScanCompressedFile = E9JCxM0vGJ.Checked;

                // A language change takes a separate path. Settings are written and the app
                // restarted only if the user answers Yes. On No, nothing is saved and no
                // confirmation appears, but the in-memory language fields keep the new values.
                if (Convert.ToInt32(t34Cwg1Iud.SelectedValue) != (Int32)cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier)
                {
                    cGlobal.oScanSettings.LanguagePref = Convert.ToInt32(t34Cwg1Iud.SelectedValue);
                    // First throws if no language entry has the chosen identifier. The outer catch
                    // then logs it.
                    cGlobal.oScanSettings.CurrentLangSettings = cGlobal.oScanSettings.LanguageDetails.Where(item => item.LangIdentifier == cGlobal.oScanSettings.LanguagePref).First();
                    cGlobal.oScanSettings.LanguageCode = cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToLower();

                    if (MessageBoxEx.Show(this, cResourceManager.LoadString("SettingsConfirmToLoadLanguage"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        cGlobal.StrictScanPolicy = VLe1cZ3aE0.Checked;
                        x4UIT0hKr3.SetFileTypehelperSettings();
                        cGlobal.oScanSettings.SaveGeneralSettings();
                        cGlobal.oScanSettings.SetLanguageInRegistry();
                        cGlobal.ALLOW_APPLICATION_TO_CLOSE = true;
                        cGlobal.m_bSilentPowerBundle = false;
                        cGlobal.m_ThreatNames.Clear();
                        // The flag is written before the restart so it exists when the new process
                        // starts.
                        cGlobal.SetUserAppDataRegistryValue("RebootAfterClose", 1, RegistryValueKind.DWord);
                        Application.Restart();
                        // Application.Restart starts a new instance. Exit then ends this process
                        // at once, so nothing after this point runs.
                        Environment.Exit(1);
                    }
                }
                else
                {
                    cGlobal.StrictScanPolicy = VLe1cZ3aE0.Checked;
                   
                    x4UIT0hKr3.SetFileTypehelperSettings();
                    // The confirmation appears only when saving reports success.
                    if (cGlobal.oScanSettings.SaveGeneralSettings())
                    {
                        MessageBoxEx.Show(this, cResourceManager.LoadString("SettingsSavedSettings"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex1)
            {
                AnGI8y9fLA.WriteToFile(string.Format("Class:{0}|Exception:{1}", this, ex1.Message));
            }
        }
        #endregion

        #region ucUpdates events

        public void cBtnDownloadUpdateNow_Click(object sender, EventArgs e)
        {
            try
            {
                NwmIZrxS2O = false;
                // A button click, the help menu item, or an empty signature database counts as a
                // user-started update. It locks the window controls and sets NwmIZrxS2O so
                // completion can unlock them.
                if ((sender is cMultiResButton) || (cGlobal.DATABASE_VERSION == 0) || (sender is cEnums.eOpenHelpMenuItem))
                {
                    cGlobal.b_UPDATER_RUNNING = true;
                    NwmIZrxS2O = true;
                    this.x4UIT0hKr3.DiableEnableControls(true, (Int32)WindowState.InitiateUpdate);
                }
                if (sender is cMultiResButton)
                {
                    ((cMultiResButton)sender).Enabled = StartScanAfterUpdate = false;
                }
                // RunWorkerAsync throws if the worker is still busy. The catch below logs that, so
                // a second click while updating does nothing more.
                bTBCQOmaF7.RunWorkerAsync(sender);

            }
            catch (Exception ex2)
            {
                AnGI8y9fLA.WriteToFile(string.Format("Class: {0} Exception: {1} ", this, ex2.Message));
            }

        }

        private void bworkerForceUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                cGlobal.b_UPDATER_RUNNING = true;
                UpdateSignatures(e);
            }
            catch (Exception ex)
            {
                AnGI8y9fLA.WriteToFile(string.Format("{0},DoWork Exception:{1}", this, ex.Message));
            }
        }
        private void bworkerForceUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A failure notice is considered when the update was not user-started, when there
                // is still no database, or when the window is in the tray.
                if (!NwmIZrxS2O || (cGlobal.DATABASE_VERSION == 0) || x4UIT0hKr3.minimizedToTray)
                {
                    if (HhTC7pclDK.Enabled)
                    {
                        this.x4UIT0hKr3.webMainWindow.UIThread(SaveFailed);
                        // A silent bundle run that ends without any database exits the process
                        // instead of continuing.
                        if ((cGlobal.DATABASE_VERSION == 0) && (cGlobal.m_bSilentPowerBundle == true))
                        {
                            Application.Exit();
                            Environment.Exit(1);
                            return;
                        }
                    }                    
                }

                HhTC7pclDK.UIThread(EnableUpdateButton);
                this.x4UIT0hKr3.webMainWindow.UIThread(ReloadUpdatesPage);

                // A follow-up scan starts only if one was requested and a database now exists.
                if (StartScanAfterUpdate && cGlobal.DATABASE_VERSION > 0)
                {
                    HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_ENABLE_STOP_SCANNING, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                    this.x4UIT0hKr3.ShowScanner(false);
                }
                else
                {
                    HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_UPDATE_STRINGS, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                }
            }
            catch (Exception ex)
            {
                AnGI8y9fLA.WriteToFile(string.Format("{0},RunWorkerCompleted Exception:{1}", this, ex.Message));
            }
        }

        private void _UpdateProgress(cProgressArgs progress, bool NotToDO)
        {
            this.ReyCcHIfBi.UIThread(delegate
            {
                ReyCcHIfBi.Value = (Int32)progress.PercentCompleted;
            });

            this.PBRCB0Wdne.UIThread(delegate
            {
                // Any "..." is removed and one is appended, so the text ends with a single
                // ellipsis. For example, "Checking..." stays "Checking...".
                this.PBRCB0Wdne.Text = string.Format("{0}...", progress.Message.Replace("...", string.Empty));
            });
           
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    // Pumps pending window messages so the progress shows during long work.
                    // Skipped in silent bundle mode.
                    System.Windows.Forms.Application.DoEvents();
                }
            
        }

        private void _UpdateDownloadProgress(cProgressArgs progress)
        {
            this.ReyCcHIfBi.UIThread(delegate
            {
                ReyCcHIfBi.Value = (Int32)progress.PercentCompleted;
            });

            this.PBRCB0Wdne.UIThread(delegate
            {
                this.PBRCB0Wdne.Text = string.Format("{0}...", progress.Message.Replace("...", string.Empty));
            });
            if (!cGlobal.m_bSilentPowerBundle)
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }

        private void _InitUpdateUi(cProgressArgs progress)
        {
            try
            {
                this.LGcCYOiggm.UIThread(delegate
                {
                    this.LGcCYOiggm.Text = string.Format("{0}...", progress.Message.Replace("...", string.Empty));
                });
                this.ReyCcHIfBi.UIThread(SetCheckingForUpdatesStatus);
                this.aDyC0HORX2.UIThread(delegate
                {
                    this.aDyC0HORX2.Value = (Int32)progress.PercentCompleted;
                });
                // The label is loaded once and reused. _DownloadFilesStatusInit clears it so it is
                // loaded again on the next update.
                if (string.IsNullOrEmpty(DHCIIg59EF))
                {
                    DHCIIg59EF = cResourceManager.LoadString("RunningLabel");
                }
                string s_SendMessageToClient = String.Format("{0}: {1}", this.PBRCB0Wdne.Text, progress.CustomMessage);
                HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_DISABLE_STOP_SCANNING, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                HomeClient.RpcSetProgress_(0, 22, DHCIIg59EF, s_SendMessageToClient, string.Empty, (Int32)0, (Int32)0, 0);
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
            }

            catch (Exception ex)
            {
                AnGI8y9fLA.WriteToFile(string.Format("{0},_InitUpdate:{1}", this, ex.Message));
            }
        }
        

        private void _InomeUpdateFilesUI(string UpdateLabel, bool bShowEmptyMessage)
        {
            try
            {
                this.B2XCihX2m8.UIThread(CancelMouseClickEvent);
                SetWizardState(eWizardState.InstallUpdates);
                this.aDyC0HORX2.UIThread(EnableUpdateIncrementTimer);
                this.LGcCYOiggm.UIThread(delegate
                {
                    this.LGcCYOiggm.Text = UpdateLabel;
                });
                this.ReyCcHIfBi.UIThread(HideProgressbarVisibility);
                this.PBRCB0Wdne.UIThread(ResetStatusMessage);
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
                AnGI8y9fLA.WriteToFile(string.Format("{0},_InitUpdate:{1}", this, ex.Message));
            }
        }
   
        private void _DownloadFilesStatusInit(string DownloadLabel, bool bShowEmptyMessage)
        {
            try
            {
                // The download button state is not changed while the updater is paused or stopped.
                if (!oUpdator.Pause && !oUpdator.Stop)
                {
                    this.B2XCihX2m8.UIThread(EnableButtonMouseClickEv);
                }
                this.aDyC0HORX2.UIThread(ResetDownloadFileProgress);
                this.ReyCcHIfBi.UIThread(ResetDownloadProgress);
                DHCIIg59EF = string.Empty;
                this.LGcCYOiggm.UIThread(delegate
                {
                    this.LGcCYOiggm.Text = DownloadLabel;
                });
                this.PBRCB0Wdne.UIThread(EmptyUpdateStatus);
                cGlobal.b_UPDATER_RUNNING = true;
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_SCAN_STARTED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                // Sleep(0) gives up the rest of the time slice between the host state messages.
                System.Threading.Thread.Sleep(0);
                HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_DISABLE_STOP_SCANNING, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                System.Threading.Thread.Sleep(0);
                String DescLbl = cResourceManager.LoadString("RunningLabel");
                HomeClient.RpcSetProgress_(0, 22, DescLbl, DownloadLabel, string.Empty, (Int32)0, (Int32)0, 0);
            }

            catch (Exception ex)
            {
                AnGI8y9fLA.WriteToFile(string.Format("{0},_InitUpdate:{1}", this, ex.Message));
            }       
        }

        private void _UpdateCompleted(string UpdateMessage, bool NotToDO, bool bSendResponse)
        {
            try
            {
                // Waits, checking every 200 ms, until the updater leaves pause. While paused, this
                // thread is blocked with no time limit.
                while (oUpdator.Pause)
                {
                    System.Threading.Thread.Sleep(200);
                }
                cGlobal.b_UPDATER_RUNNING = false;
                x4UIT0hKr3.StopTrayAnimation();

                cTabUpdateSettings.UIThread(cTabUpdateSettings_Trigger);

                // Removes the progress target so later callbacks from the updater no longer reach
                // this control.
                oUpdator.oUpdateProgressClass = null;
                
                // The host client gets the final message only when no response was asked for and
                // the window is not in the tray.
                if ((!bSendResponse) && (!x4UIT0hKr3.minimizedToTray))
                {
                    if (!cGlobal.m_bSilentPowerBundle)
                    {
                        // The result box is shown only when no scan follows, or when the database
                        // is still empty. A stopped update shows nothing.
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

                    HomeClient.RpcSetProgress_(0, 22, UpdateMessage, string.Empty, string.Empty, (Int32)0, (Int32)0, 0);
                    // Gives the host a second to show the message before the state change.
                    System.Threading.Thread.Sleep(1000);
                    HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_DB_UPDATE_FAILED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                }
                // Unlocks the controls if they were locked for the update or for a user-started
                // update.
                if (x4UIT0hKr3.DiableControlsForUpdate || NwmIZrxS2O)
                {
                    x4UIT0hKr3.DiableEnableControls(false, (Int32)WindowState.InitiateUpdate);
                }
                ShowUpateMSG = true;
            }
            catch (Exception ex)
            {
                AnGI8y9fLA.WriteToFile(string.Format("Class:{0}|Exception:{1}", this, ex.Message));
            }
        }
        #endregion
    }



}
