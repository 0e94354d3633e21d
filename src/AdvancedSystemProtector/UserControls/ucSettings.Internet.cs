/*
 * Runs the update check and download wizard, the proxy settings, the scan-type choices and the IPM
 * scheduled task for the settings control. UpdateSignatures takes a DoWorkEventArgs and is called
 * with whatever Argument the caller supplies. It asks oUpdator for the update status and then
 * either starts a download or reports the result, using SetWizardState to restyle the three wizard
 * steps as it goes. cBtnUpdateStop_Click stops or pauses that same oUpdator through its Stop and
 * Pause flags. The proxy tab is filled from cGlobal.oScanSettings by SetInternetSettingsTab and
 * written back by ApplyInternetSettings after validation. The scan-type handlers rebuild
 * lvCSFDList from saved path lists, keeping cScanDrives lined up with it for deep scans, and
 * cExcDefPath_ItemCheck relies on that alignment.
 */
using Microsoft.Win32.TaskScheduler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;
using AdvancedSystemProtector.Forms;
using AdvancedSystemProtector.Properties;
using HomeClientExports;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Updator;
using ScanEngine.Utils;
using TaskScheduler = ScanEngine.Core.cTaskScheduler;

namespace AdvancedSystemProtector.UserControls
{
    public partial class ucSettings : UserControl
    {
        /// <summary>
        /// Returns true whenever the check runs without an exception, whatever status comes back,
        /// including an up-to-date result that nobody asked for. It returns false only when an
        /// exception is caught and logged.
        /// </summary>
        public bool UpdateSignatures(DoWorkEventArgs e)
        {
            bool bResult = false;
            try
            {
                this.SetWizardState(ucSettings.eWizardState.CheckUpdates);
                // Clears any Stop left over from an earlier cancel, so this check is not cut short
                // at once.
                this.oUpdator.Stop = false;
                ControlExtensions.UIThread(this.cTabUpdateSettings, () =>
                {
                    this.cLblCheckUpdates.Text = cGlobal.MSG_Checking;
                    this.cPicCheckUpdates.Visible = true;
                });
                ControlExtensions.UIThread(this.cTabMainSettings, () => this.cTabUpdateSettings.ShowTab());
                cEnums.eUpdateStatus eUpdateStatus = cEnums.eUpdateStatus.None;
                // An ePBProducts argument selects the product-specific check. A null argument, or
                // an argument of any other type, falls back to the general CheckForUpdate.
                if (e.Argument != null)
                {
                    if (e.Argument is cEnums.ePBProducts)
                    {
                        // Parses the value's enum name back into ePBProducts and then to int,
                        // which gives the same member that was passed in.
                        int num = (int)Enum.Parse(typeof(cEnums.ePBProducts), e.Argument.ToString());
                        eUpdateStatus = this.oUpdator.CheckForUpdateForPB(true, (cEnums.ePBProducts)num);
                    }
                    else
                        eUpdateStatus = this.oUpdator.CheckForUpdate();
                }
                else
                    eUpdateStatus = this.oUpdator.CheckForUpdate();
                // This status needs the user's consent unless m_AskMessageForOpenURLUpdate is off.
                // In that case Result is forced to Yes and the download starts without a prompt.
                if (eUpdateStatus == cEnums.eUpdateStatus.NewAppUpDateOpenBrowser)
                {
                    DialogResult Result = DialogResult.No;
                    if (cGlobal.m_AskMessageForOpenURLUpdate)
                    {
                        // Brings the main window forward so that the question is not hidden behind
                        // other windows.
                        this.ofrmMain.ShowWindow();
                        ControlExtensions.UIThread(this, () =>
                        {
                            // g_pbQuavotor only chooses the wording of the prompt. Both answers
                            // lead to the same Yes or No handling below.
                            if (cGlobal.g_pbQuavotor)
                            {
                                Result = MessageBoxEx.Show((IWin32Window)this, "Do you Want to Open url to download latest version for clean up malware threat ?", cGlobal.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                            }
                            else
                            {
                                Result = MessageBoxEx.Show((IWin32Window)this, "Do you Want to Download Latest Version of the product ?", cGlobal.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                            }
                        });
                    }
                    else
                    {
                        Result = DialogResult.Yes;
                    }

                    // Yes starts the download in the same way as the plain update statuses below.
                    // No closes the wizard through _UpdateCompleted with an empty message.
                    if (Result == DialogResult.Yes)
                    {
                        this.ofrmMain.StartTrayAnimation();
                        this.SetWizardState(ucSettings.eWizardState.DownloadUpdates);
                        this.oUpdator.StartDownloadUpdates();
                    }
                    else
                        this._UpdateCompleted(string.Empty, true, true);
                }
                else if (eUpdateStatus == cEnums.eUpdateStatus.NewUpdateAvailable || eUpdateStatus == cEnums.eUpdateStatus.NewAppUpdateAvailable)
                {
                    this.ofrmMain.StartTrayAnimation();
                    this.SetWizardState(ucSettings.eWizardState.DownloadUpdates);
                    this.oUpdator.StartDownloadUpdates();
                }
                else if (eUpdateStatus == cEnums.eUpdateStatus.UptoDate && this.bUserStartedUpdate)
                    ControlExtensions.UIThread(this, () => this._UpdateCompleted(cGlobal.MSG_Updated, false, true));
                bResult = true;
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0} : {1}", this, ex.Message));
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// The button is disabled first, so it cannot be pressed again while this handler decides.
        /// It is only re-enabled when the user declines to cancel.
        /// </summary>
        public void cBtnUpdateStop_Click(object sender, EventArgs e)
        {
            try
            {
                ControlExtensions.UIThread(this.cBtnUpdateStop, () => this.cBtnUpdateStop.Enabled = false);
                // In silent mode the update is stopped with no question. Otherwise the handling
                // depends on whether a scan is running on a system drive.
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    // Any overlap between Scanning_Drives and the system drives counts as a scan
                    // in progress. The scan list is cleared, the updater is stopped and the
                    // scanned state is reported over RPC, all without a prompt.
                    if (cGlobal.Scanning_Drives.Intersect<string>(cGlobal.GetSystemDrives()).ToList<string>().Count > 0)
                    {
                        cGlobal.Scanning_Drives.Clear();
                        this.oUpdator.Stop = true;
                        HomeClient.RpcSetStateInfo_(0U, HomeClient.RPC_STATES.RPC_STATE_SCANNED, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                    }
                    else
                    {
                        // Pauses the updater while the confirmation dialog is open. Pause is
                        // cleared again after either answer.
                        this.oUpdator.Pause = true;
                        if (DialogResult.Yes == MessageBoxEx.Show((IWin32Window)this, cResourceManager.LoadString("L_CancelUpdate"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            // On Yes the scanned state is reported before Stop is set, and the
                            // button stays disabled.
                            HomeClient.RpcSetStateInfo_(0U, HomeClient.RPC_STATES.RPC_STATE_SCANNED, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                            this.oUpdator.Stop = true;
                            Application.DoEvents();
                        }
                        else
                        {
                            this.cBtnUpdateStop.Enabled = true;
                            Application.DoEvents();
                        }
                        this.oUpdator.Pause = false;
                    }
                }
                else
                    this.oUpdator.Stop = true;
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0} : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Restyles the check, download and install steps, drawing each label in one of two colors
        /// and in one of two pixel fonts sized from the current language's ReduceFontSize. Every
        /// change is marshalled with UIThread so that a worker thread can call this. An enum value
        /// with no case builds the fonts and changes nothing else.
        /// </summary>
        public void SetWizardState(ucSettings.eWizardState oWizardState)
        {
            try
            {
                Color foreColor1 = Color.FromArgb(byte.MaxValue, 239, 187);
                Color foreColor2 = Color.FromArgb(254, 204, 38);
                Font font1 = new Font(this.cLblDownloadUpdates.Font.Name, (float)cGlobal.oScanSettings.CurrentLangSettings.ReduceFontSize, FontStyle.Regular, GraphicsUnit.Pixel);
                Font font2 = new Font(this.cLblDownloadUpdates.Font.Name, (float)cGlobal.oScanSettings.CurrentLangSettings.ReduceFontSize, FontStyle.Bold, GraphicsUnit.Pixel);
                switch (oWizardState)
                {
                    // Checking: the check label gets foreColor2 in bold, while the download and
                    // install labels get foreColor1 in regular.
                    case ucSettings.eWizardState.CheckUpdates:
                        ControlExtensions.UIThread(this.cLblDownloadUpdates, () => this.cLblDownloadUpdates.ForeColor = foreColor1);
                        ControlExtensions.UIThread(this.cLblDownloadUpdates, () => this.cLblDownloadUpdates.Font = new Font(font1.Name, font1.Size, FontStyle.Regular, GraphicsUnit.Pixel));
                        ControlExtensions.UIThread(this.cPicDownloadUpdates, () => this.cPicDownloadUpdates.Image = Resources.Information2_1);
                        ControlExtensions.UIThread(this.cLblInstallUpdates, () => this.cLblInstallUpdates.ForeColor = foreColor1);
                        ControlExtensions.UIThread(this.cLblInstallUpdates, () => this.cLblInstallUpdates.Font = new Font(font1.Name, font1.Size, FontStyle.Regular, GraphicsUnit.Pixel));
                        ControlExtensions.UIThread(this.cPicInstallUpdates, () => this.cPicInstallUpdates.Image = Resources.InformationDL1);
                        ControlExtensions.UIThread(this.cLblCheckUpdates, () => this.cLblCheckUpdates.ForeColor = foreColor2);
                        ControlExtensions.UIThread(this.cLblCheckUpdates, () => this.cLblCheckUpdates.Font = new Font(font2.Name, font2.Size, FontStyle.Bold, GraphicsUnit.Pixel));
                        ControlExtensions.UIThread(this.cPicCheckUpdates, () => this.cPicCheckUpdates.Image = Resources.InProgress);
                        break;
                    // Downloading: the download and install labels take foreColor2 in bold, and
                    // the check label drops back to foreColor1 in regular.
                    case ucSettings.eWizardState.DownloadUpdates:
                        ControlExtensions.UIThread(this.cLblDownloadUpdates, () => this.cLblDownloadUpdates.ForeColor = foreColor2);
                        ControlExtensions.UIThread(this.cLblDownloadUpdates, () => this.cLblDownloadUpdates.Font = new Font(font2.Name, font2.Size, FontStyle.Bold, GraphicsUnit.Pixel));
                        ControlExtensions.UIThread(this.cPicDownloadUpdates, () => this.cPicDownloadUpdates.Image = Resources.Information12);
                        ControlExtensions.UIThread(this.cLblInstallUpdates, () => this.cLblInstallUpdates.ForeColor = foreColor2);
                        ControlExtensions.UIThread(this.cLblInstallUpdates, () => this.cLblInstallUpdates.Font = new Font(font2.Name, font2.Size, FontStyle.Bold, GraphicsUnit.Pixel));
                        ControlExtensions.UIThread(this.cPicInstallUpdates, () => this.cPicInstallUpdates.Image = Resources.InformationDL2);
                        ControlExtensions.UIThread(this.cLblCheckUpdates, () => this.cLblCheckUpdates.ForeColor = foreColor1);
                        ControlExtensions.UIThread(this.cLblCheckUpdates, () => this.cLblCheckUpdates.Font = new Font(font1.Name, font1.Size, FontStyle.Regular, GraphicsUnit.Pixel));
                        ControlExtensions.UIThread(this.cPicCheckUpdates, () => this.cPicCheckUpdates.Image = Resources.InProgress);
                        break;
                    // Installing: download and install return to foreColor1 and check returns to
                    // foreColor2. Unlike the other cases, this one assigns the font1 and font2
                    // objects themselves rather than new copies.
                    case ucSettings.eWizardState.InstallUpdates:
                        ControlExtensions.UIThread(this.cLblDownloadUpdates, () => this.cLblDownloadUpdates.ForeColor = foreColor1);
                        ControlExtensions.UIThread(this.cLblDownloadUpdates, () => this.cLblDownloadUpdates.Font = font1);
                        ControlExtensions.UIThread(this.cPicDownloadUpdates, () => this.cPicDownloadUpdates.Image = Resources.Information22);
                        ControlExtensions.UIThread(this.cLblInstallUpdates, () => this.cLblInstallUpdates.ForeColor = foreColor1);
                        ControlExtensions.UIThread(this.cLblInstallUpdates, () => this.cLblInstallUpdates.Font = font1);
                        ControlExtensions.UIThread(this.cPicInstallUpdates, () => this.cPicInstallUpdates.Image = Resources.InformationDL3);
                        ControlExtensions.UIThread(this.cLblCheckUpdates, () => this.cLblCheckUpdates.ForeColor = foreColor2);
                        ControlExtensions.UIThread(this.cLblCheckUpdates, () => this.cLblCheckUpdates.Font = font2);
                        ControlExtensions.UIThread(this.cPicCheckUpdates, () => this.cPicCheckUpdates.Image = Resources.InProgress);
                        break;
                }
                // In silent mode the message pump is not run.
                if (cGlobal.m_bSilentPowerBundle)
                    return;
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0} : {1}", this, ex.Message));
            }
        }

        private void chkboxAU_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The checkbox value is saved as an int, with checked giving 1 and unchecked
                // giving 0.
                ScanEngine.cGlobal.oScanSettings.AutoUpdate = this.cCbxUpdateAutoUpdate.Checked;
                ScanEngine.cGlobal.oScanSettings.SaveUpdateSettings(Convert.ToInt32(ScanEngine.cGlobal.oScanSettings.AutoUpdate));
                // Checking the box starts the download timer. Unchecking it leaves the timer as it
                // is in this handler.
                if (ScanEngine.cGlobal.oScanSettings.AutoUpdate)
                    this.ofrmMain.DLUpdateTimer.Enabled = true;
                // Also revalidates and saves the proxy settings, so their message boxes can appear
                // after this click.
                this.ApplyInternetSettings();
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0} : {1}", this, ex.Message));
            }
        }

        public void ApplyInternetSettings()
        {
            try
            {
                // UseProxy follows the manual radio button and AutoDetectIESettings follows the
                // no-proxy button. Validation runs only when the no-proxy button is off.
                bool UseProxy = this.cRbProxyManual.Checked;
                bool AutoDetectIESettings = this.cRbProxyNone.Checked;
                string IPAddress = Convert.ToString(this.cTxtProxyAddr.Text.Trim());
                int Port = 0;
                // Text that does not parse leaves Port at 0, so an entry such as "abc" is rejected
                // by the port check below in the same way as a typed 0.
                int.TryParse(this.cTxtProxyPort.Text.Trim(), out Port);
                bool UseAuthenication = this.cCbxProxyValidate.Checked;
                string UserName = this.cTxtProxyUsername.Text.Trim();
                string Password = this.cTxtProxyPassword.Text.Trim();
                if (!AutoDetectIESettings)
                {
                    // Only the shape is checked here: there must be exactly four dot-separated
                    // parts and each must parse as a number. For example, "abc" splits into one
                    // part and fails.
                    string[] strArray = IPAddress.Split('.');
                    if (strArray.Length != 4)
                    {
                        int num1 = (int)MessageBoxEx.Show((IWin32Window)this, cResourceManager.LoadString("L_M_MSG_SetValidIP"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    foreach (string val in strArray)
                    {
                        if (!this.isNumeric(val))
                        {
                            int num2 = (int)MessageBoxEx.Show((IWin32Window)this, cResourceManager.LoadString("L_M_MSG_SetValidIP"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                    if (Port == 0)
                    {
                        int num3 = (int)MessageBoxEx.Show((IWin32Window)this, cResourceManager.LoadString("L_M_MSG_SetValidPortNumber"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    // With authentication on, both the trimmed user name and the trimmed password
                    // must be non-empty.
                    if (UseAuthenication)
                    {
                        if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
                        {
                            int num4 = (int)MessageBoxEx.Show(cResourceManager.LoadString("L_M_MSG_SetValidAuth"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                }
                // Each failed check returns before this point, so nothing is saved until every
                // check passes. The user is told whether SetInternetSettings reported success.
                if (cGlobal.oScanSettings.SetInternetSettings(UseProxy, AutoDetectIESettings, IPAddress, Port, UseAuthenication, UserName, Password))
                {
                    int num5 = (int)MessageBoxEx.Show((IWin32Window)this, cResourceManager.LoadString("L_M_MSG_SettingsSaved"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    int num6 = (int)MessageBoxEx.Show(cResourceManager.LoadString("L_M_MSG_UnableToSaveInternet"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0}:ApplyInternetSettings:{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Uses double.TryParse with the current culture, so signs, decimal points and exponents
        /// also count as numeric.
        /// </summary>
        public bool isNumeric(string val)
        {
            double result;
            return double.TryParse(val, out result);
        }

        /// <summary>
        /// Fills the proxy tab from the saved settings. The address, port and credential fields are
        /// loaded only when a proxy is in use and AutoDetectIESettings is false.
        /// </summary>
        public void SetInternetSettingsTab()
        {
            try
            {
                cGlobal.oScanSettings.GetInternetSettings();
                if (cGlobal.oScanSettings.UseProxy)
                {
                    // Both pnlProxyConfig.Enabled and the manual radio button get UseProxy, which
                    // is true on this branch.
                    this.cRbProxyManual.Checked = this.pnlProxyConfig.Enabled = cGlobal.oScanSettings.UseProxy;
                    if (!cGlobal.oScanSettings.AutoDetectIESettings)
                    {
                        this.cTxtProxyAddr.Enabled = this.cTxtProxyPort.Enabled = true;
                        this.cTxtProxyAddr.Text = cGlobal.oScanSettings.IPAddress;
                        this.cTxtProxyPort.Text = cGlobal.oScanSettings.Port.ToString();
                        if (cGlobal.oScanSettings.UseAuthenication)
                        {
                            this.cTxtProxyUsername.Enabled = this.cTxtProxyPassword.Enabled = true;
                            this.cCbxProxyValidate.Checked = cGlobal.oScanSettings.UseAuthenication;
                            this.cTxtProxyUsername.Text = cGlobal.oScanSettings.UserName;
                            this.cTxtProxyPassword.Text = cGlobal.oScanSettings.Passoword;
                        }
                        else
                            this.cCbxProxyValidate.Checked = this.cTxtProxyUsername.Enabled = this.cTxtProxyPassword.Enabled = false;
                    }
                }
                else
                {
                    this.pnlProxyConfig.Enabled = false;
                    this.cRbProxyNone.Checked = true;
                }
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0}:SetInternetSettingsTab:{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Enables the proxy panel and then syncs the credential boxes with the authentication
        /// checkbox.
        /// </summary>
        private void rdbManual_Click(object d, EventArgs e)
        {
            this.pnlProxyConfig.Enabled = true;
            this.ChkBoxAuth_Click(d, e);
        }

        private void ChkBoxAuth_Click(object d, EventArgs e)
        {
            this.cTxtProxyUsername.Enabled = this.cTxtProxyPassword.Enabled = this.cCbxProxyValidate.Checked;
        }

        private void rdbNoProxy_Click(object d, EventArgs e)
        {
            // The panel is enabled exactly when the no-proxy option is unchecked.
            this.pnlProxyConfig.Enabled = !this.cRbProxyNone.Checked;
        }

        /// <summary>
        /// Switches the scan settings to deep scan. All five scan-area checkboxes are ticked, the
        /// add and delete buttons are hidden and the path list is rebuilt, and SaveScanSettings
        /// runs at the end.
        /// </summary>
        public void rbDeepScan_Click(object sender, EventArgs e)
        {
            try
            {
                this.cLblDeepScanInfo.Visible = true;
                this.cbtnCSAdd.Visible = false;
                this.cBtnCSDelete.Visible = false;
                this.pnlCSFDList.Visible = true;
                bool flag1;
                // The chained assignment sets Windows settings and registry to true and copies
                // that value into flag1, which the next three lines apply to the remaining
                // checkboxes.
                this.cCbxCSScanRegistry.Checked = flag1 = this.cCbxCSScanWindowsSettings.Checked = true;
                this.cCbxCSScanMemory.Checked = flag1;
                this.cCbxCSScanFileSystem.Checked = flag1;
                this.cCbxCSScanCookies.Checked = flag1;
                this.lvCSFDList.Items.Clear();
                // Loads the deep-scan path list. The check below reads its result from
                // CustomScanItems.
                cGlobal.oScanSettings.GetScanPathList(cEnums.eScanType.DeepScan);
                // A saved deep-scan list is shown and also copied into cScanDrives. With no saved
                // list, cScanDrives is filled with every system drive, each checked, but only if it
                // is empty, so entries from an earlier visit are kept.
                if (cGlobal.oScanParams.CustomScanItems.Count > 0)
                {
                    cGlobal.oScanParams.CustomScanItems.ForEach(path => this.lvCSFDList.Items.Add(path.Key, Convert.ToBoolean(path.Value)));
                    this.cScanDrives.Clear();
                    cGlobal.oScanParams.CustomScanItems.ForEach(new Action<KeyValuePair<string, int>>(this.cScanDrives.Add));
                }
                else
                {
                    if (this.cScanDrives.Count == 0)
                        this.pUtils.GetSystemDrives().All<string>(sDrivePath =>
                        {
                            this.cScanDrives.Add(new KeyValuePair<string, int>(sDrivePath, 1));
                            return true;
                        });
                    // Each list row has the same index as its entry in cScanDrives, and
                    // cExcDefPath_ItemCheck updates entries by that index.
                    this.cScanDrives.ForEach(path => this.lvCSFDList.Items.Add(path.Key, Convert.ToBoolean(path.Value)));
                }
                this.SaveScanSettings();
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0}:rbDeepScan_Click(object sender, EventArgs e):{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Switches to custom scan and shows the saved custom paths. When none are saved, a single
        /// checked Documents folder is shown, but it is added only to the list view and not to
        /// CustomScanItems.
        /// </summary>
        public void rbCustomScan_Click(object sender, EventArgs e)
        {
            try
            {
                this.cRbScanCustom.Checked = true;
                this.cLblDeepScanInfo.Visible = false;
                this.cbtnCSAdd.Visible = true;
                this.cBtnCSDelete.Visible = true;
                this.pnlCSFDList.Visible = true;
                this.lvCSFDList.Items.Clear();
                cGlobal.oScanSettings.GetScanPathList(cEnums.eScanType.CustomScan);
                if (cGlobal.oScanParams.CustomScanItems.Count > 0)
                    cGlobal.oScanParams.CustomScanItems.ForEach(path => this.lvCSFDList.Items.Add(path.Key, Convert.ToBoolean(path.Value)));
                else
                    this.lvCSFDList.Items.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), true);
                this.SaveScanSettings();
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0}:rbCustomScan_Click(object sender, EventArgs e):{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Quick scan ticks every scan-area checkbox, hides the path panel and sets the list to
        /// just the Documents folder before saving.
        /// </summary>
        public void rbQuickScan_Click(object sender, EventArgs e)
        {
            try
            {
                bool flag1;
                this.cCbxCSScanRegistry.Checked = flag1 = this.cCbxCSScanWindowsSettings.Checked = true;
                this.cCbxCSScanMemory.Checked = flag1;
                this.cCbxCSScanFileSystem.Checked = flag1;
                this.cCbxCSScanCookies.Checked = flag1;
                this.pnlCSFDList.Visible = false;
                this.lvCSFDList.Items.Clear();
                this.lvCSFDList.Items.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), true);
                this.SaveScanSettings();
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0}:rbQuickScan_Click(object sender, EventArgs e):{1}", this, ex.Message));
            }
        }

        private void rdbUpdateOn_CheckedChanged(object d, EventArgs e)
        {
            // Fires on every change of the checked state, so the panel is enabled whether the
            // button was checked or unchecked.
            this.pnlUpdateNow.Enabled = true;
        }

        private void dateTimePicker_ValueChanged(object d, EventArgs e)
        {
            this.dateSelect_ValueChanged(d, e);
        }

        /// <summary>
        /// Marks the schedule as changed and enables Save, so the new date or time can be stored.
        /// </summary>
        private void dateSelect_ValueChanged(object d, EventArgs e)
        {
            bUpdateSchedule = true;
            this.cBtnSchSave.Enabled = true;
        }

        private void lstbSelectPath_ItemCheck(object d, ItemCheckEventArgs e)
        {
            bool bEnabled;
            // The chained assignment enables the delete button, then the add-folder button, then
            // through bEnabled the add-file button. This happens on every check change, whatever
            // the new state is.
            this.cBtnExcAddFolder.Enabled = bEnabled = this.cBtnExcDelete.Enabled = true;
            this.cBtnExcAddFile.Enabled = bEnabled;
        }

        private void cExceptionalFiles_SelectedIndexChanged(object d, EventArgs e)
        {
        }

        /// <summary>
        /// Writes the new check state into the list behind the active scan type, at the position
        /// e.Index. The value stored is Convert.ToInt32 of the CheckState, so Unchecked gives 0,
        /// Checked gives 1 and Indeterminate gives 2.
        /// </summary>
        private void cExcDefPath_ItemCheck(object d, ItemCheckEventArgs e)
        {
            try
            {
                // Nothing is recorded while no row is selected. The path stored is the selected
                // row's text in lower case, paired with the index of the row being checked.
                if (this.lvCSFDList.SelectedItem != null)
                {
                    if (this.cRbScanCustom.Checked)
                    {
                        cGlobal.oScanParams.CustomScanItems[e.Index] = new KeyValuePair<string, int>(this.lvCSFDList.SelectedItem.ToString().ToLower(), Convert.ToInt32((object)e.NewValue));
                    }
                    if (this.cRbScanDeep.Checked)
                    {
                        // Depends on cScanDrives having been filled in the same order as the list
                        // view. An index outside the list throws, and the exception is logged
                        // below.
                        this.cScanDrives[e.Index] = new KeyValuePair<string, int>(this.lvCSFDList.SelectedItem.ToString().ToLower(), Convert.ToInt32((object)e.NewValue));
                    }
                }
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0}:cExcDefPath_ItemCheck(object d, ItemCheckEventArgs e):{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Registers the "/ipmtask" scheduled task that runs this application. The task uses a
        /// daily trigger and the date and time taken from the schedule pickers.
        /// </summary>
        public void SetIPMSchedular()
        {
            // Returns without doing anything when the scheduler service is not running and
            // StartService("winmgmt", 500) returns false. No TaskService has been created at that
            // point, so there is nothing to dispose.
            if (cTaskScheduler.GetSchedulerServiceStatus() != ServiceControllerStatus.Running && !this.StartService("winmgmt", 500))
                return;
            TaskService taskService = new TaskService();
            string name = string.Empty;
            try
            {
                name = ScanEngine.cGlobal.MP_IPM_SCHEDULE_NAME;
                // Combines the year, month and day from cDeSchDate with the hour, minute and
                // second from cDeSchTime.
                DateTime StartDate = new DateTime(this.cDeSchDate.Value.Year, this.cDeSchDate.Value.Month, this.cDeSchDate.Value.Day, this.cDeSchTime.Value.Hour, this.cDeSchTime.Value.Minute, this.cDeSchTime.Value.Second);
                TaskDefinition taskDefinition = taskService.NewTask();
                taskDefinition.RegistrationInfo.Author = Environment.UserName;
                taskDefinition.RegistrationInfo.Description = name;
                taskDefinition.Principal.LogonType = TaskLogonType.InteractiveToken;
                TaskScheduler taskScheduler = new TaskScheduler();
                // Sets the shared timePicker on cTaskScheduler to twelve hours from now, before
                // CreateSchedule is called below.
                TaskScheduler.timePicker = DateTime.Now.AddHours(12.0);
                TaskScheduler.TriggerSettings triggerSettings = new TaskScheduler.TriggerSettings();
                // Marks the trigger as daily only. Weekly, once and no-task are all cleared.
                triggerSettings.b_Daily = true;
                triggerSettings.b_Weekly = false;
                triggerSettings.b_Once = false;
                triggerSettings.b_NoTask = false;
                // The task is built and registered only when ValidateUpdateInterval accepts the
                // chosen start time.
                if (this.ValidateUpdateInterval(StartDate))
                {
                    taskDefinition.Principal.LogonType = TaskLogonType.InteractiveToken;
                    // A highest run level is requested only when the OS major version is above 5.
                    if (Environment.OSVersion.Version.Major > 5)
                        taskDefinition.Principal.RunLevel = TaskRunLevel.Highest;
                    // The exec action and the registration follow only when CreateSchedule, given
                    // the trigger settings and the definition by reference, returns true.
                    if (taskScheduler.CreateSchedule(ref triggerSettings, ref taskDefinition, true))
                    {
                        string TaskTrigger = ScanEngine.cGlobal.GetAppExePath();
                        string TaskStartArguments = "/ipmtask";
                        taskDefinition.Actions.Add((Microsoft.Win32.TaskScheduler.Action)new ExecAction(TaskTrigger, TaskStartArguments, (string)null));
                        string name1 = name;
                        // Round-trips the name through UTF-16 bytes, and the result is used as the
                        // registered task name.
                        string name2 = Encoding.Unicode.GetString(Encoding.Unicode.GetBytes(name1.ToCharArray()));
                        taskService.RootFolder.RegisterTaskDefinition(name2, taskDefinition);
                        // Set right after registration, before the root folder is queried for the
                        // task by its name.
                        this.bScheduledTaskExists = true;
                        if (taskService.RootFolder.Tasks[name] != null)
                            return;
                    }
                }
            }
            catch (Exception ex)
            {
                this.pUtils.WriteToFile(string.Format("{0} : {1}", this, ex.Message));
            }
            finally
            {
                // Disposes the TaskService on every path through the try, including the early
                // return and a logged exception.
                taskService.Dispose();
                taskService = (TaskService)null;
            }
        }
    }
}
