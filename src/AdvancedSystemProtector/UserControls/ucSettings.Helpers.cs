/*
 * Small helpers behind a settings user control. The loaders fill the custom scan list view and the
 * cScanDrives collection from path/int pairs, and one of them also records the pair in the global
 * scan parameters. The other helpers switch update-page buttons on or off, move progress bars
 * between marquee and continuous styles, swap images on the check, download and install pictures,
 * and show a save-failure message. Each helper touches only one or two controls or collections,
 * all of which are fields shared with the rest of the class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32.TaskScheduler;
using ScanEngine;
using Xceed.Zip;
using Xceed.FileSystem;
using System.Management;
using System.Xml.XPath;
using ScanEngine.Core;
using AdvancedSystemProtector.Properties;
using ScanEngine.Utils;

namespace AdvancedSystemProtector.UserControls
{
    public partial class ucSettings : UserControl
    {
        #region Private variables
        /// <summary>
        /// Lists the three update steps in the order check, download and install.
        /// </summary>
        public enum eWizardState
        {
            CheckUpdates,
            DownloadUpdates,
            InstallUpdates
        }
        public enum eIPMScheduleStatus
        {
            Create,
            Delete,
            Enable,
            Disable,
            Exit,
            Show,
            Generate_UID
        }
        #endregion

        #region Task Trigger Enums
        /// <summary>
        /// Members are numbered from 0 in declaration order, so TASK_TIME_TRIGGER_DAILY is 1 and
        /// TASK_EVENT_TRIGGER_AT_NEVER is 8. Reordering or inserting a member shifts every number
        /// after it.
        /// </summary>
        public enum TASK_TRIGGER_TYPE
        {
            TASK_TIME_TRIGGER_ONCE = 0,
            TASK_TIME_TRIGGER_DAILY,
            TASK_TIME_TRIGGER_WEEKLY,
            TASK_TIME_TRIGGER_MONTHLYDATE,
            TASK_TIME_TRIGGER_MONTHLYDOW,
            TASK_EVENT_TRIGGER_ON_IDLE,
            TASK_EVENT_TRIGGER_AT_SYSTEMSTART,
            TASK_EVENT_TRIGGER_AT_LOGON,
            TASK_EVENT_TRIGGER_AT_NEVER
        }
        #endregion

        /// <summary>
        /// Convert.ToBoolean turns the int into the item's flag: 0 gives false, and any other
        /// value, such as 1 or -1, gives true.
        /// </summary>
        private void LoadScanItems_CustomScanItems(KeyValuePair<string, int> d)
        {
            lvCSFDList.Items.Add(d.Key, Convert.ToBoolean(d.Value));
        }

        /// <summary>
        /// Adds every excluded path to cScanDrives with value 1 and does not check for duplicates.
        /// It always returns true, whatever the input.
        /// </summary>
        private bool LoadExcludeItems(string x)
        {
            cScanDrives.Add(new KeyValuePair<string, int>(x, 1));
            return true;
        }

        /// <summary>
        /// Adds the pair to cGlobal.oScanParams.CustomScanItems first and then shows it in the
        /// list, so the scan parameters and the list view get the same entry.
        /// </summary>
        private void LoadScanItems_ScanItems(KeyValuePair<string, int> d)
        {
            cGlobal.oScanParams.CustomScanItems.Add(new KeyValuePair<string, int>(d.Key, d.Value));
            lvCSFDList.Items.Add(d.Key, Convert.ToBoolean(d.Value));
        }
        
        /// <summary>
        /// Always returns true, because the outcome of WriteToFile is never read.
        /// </summary>
        private bool SaveSettings(string d)
        {
            pUtils.WriteToFile(d);
            return true;
        }

        private void ResetCancelAction() { ofrmMain.ShowScreen(1, 1); }

        private void EnableUpdateButton() { cTabDatabaseUpdateFromServer.Enabled = true; }

        private void ReloadUpdatesPage()
        {
            // Invokes the script function whose name GetHomeUpdateLink returns, passing
            // sUpdateMain as the arguments. The cast needs sUpdateMain to hold an object array.
            ofrmMain.webMainWindow.Document.InvokeScript(cGlobal.GetHomeUpdateLink(), (object[])ofrmMain.sUpdateMain);
        }

        private void SetMinUpdateIncrement() { cPrgUpdateTotal.Minimum = 0; }

        private void DisableButtonMouseClickEv() { cBtnUpdateStop.Enabled = false; }

        /// <summary>
        /// Moves the overall bar into marquee mode. Maximum is set to 0 and then to 100, so the
        /// range ends as 0 to 100 with a step of 10.
        /// </summary>
        private void EnableUpdateIncrementTimer()
        {
            cPrgUpdateTotal.Style = ProgressBarStyle.Marquee;
            cPrgUpdateTotal.Step = 10;
            cPrgUpdateTotal.Maximum = 0;
            cPrgUpdateTotal.Maximum = 100;
        }

        private void HideProgressbarVisibility() { cPrgUpdateDownload.Visible = false; }

        private void EmptyUpdateStatus() { cLblUpdateDownloadStatus.Text = string.Empty; }

        private void EnableButtonMouseClickEv() { cBtnUpdateStop.Enabled = true; }

        /// <summary>
        /// With both Minimum and Maximum at 0 the range collapses and Value is held at 0, so the
        /// bar shows empty in continuous style.
        /// </summary>
        private void DisableUpdateIncrementTimer()
        {
            cPrgUpdateTotal.Maximum = 0;
            cPrgUpdateTotal.Minimum = 0;
            cPrgUpdateTotal.Style = ProgressBarStyle.Continuous;
        }

        /// <summary>
        /// Setting Maximum to 0 pulls the download bar's Value down to fit the new range before the
        /// style changes.
        /// </summary>
        private void ResetUpdateProgressbarValue()
        {
            cPrgUpdateDownload.Maximum = 0;
            cPrgUpdateDownload.Maximum = 0;
            cPrgUpdateDownload.Style = ProgressBarStyle.Continuous;
        }

        private void ResetStatusMessage() { cLblUpdateDownloadStatus.Text = string.Empty; }

        /// <summary>
        /// Runs the tab's click handler directly with null event args, so that handler must not
        /// read its EventArgs.
        /// </summary>
        private void cTabUpdateSettings_Trigger() { cTabUpdateSettings_Click(this, null); }

        private void setCTabTrue() { cTabUpdateSettings.Checked = true; }

        /// <summary>
        /// Index 5 depends on the order of the tabs in cTabMainSettings.
        /// </summary>
        private void TriggerCTabIndexChange() { cTabMainSettings.SelectedIndex = 5; }

        private void SaveFailed()
        {
            MessageBoxEx.Show(this, cResourceManager.LoadString("MBOXMSG86"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void CancelMouseClickEvent() { cBtnUpdateStop.Enabled = false; }

        /// <summary>
        /// Each setter puts a numbered resource image on one step picture. The download and install
        /// pictures share update_1, update_2 and update_4.
        /// </summary>
        private void SetChecked() { cPicDownloadUpdates.Image = Resources.update_2; }

        private void SetChecked2() { cPicInstallUpdates.Image = Resources.update_4; }

        private void SetCheckedFailed() { cPicCheckUpdates.Image = Resources.update_3; }

        private void SetUnChecked() { cPicDownloadUpdates.Image = Resources.update_1; }

        private void SetUnChecked2() { cPicInstallUpdates.Image = Resources.update_2; }

        private void SetChecked4() { cPicCheckUpdates.Image = Resources.update_3; }

        private void SetScanProfile() { cPicDownloadUpdates.Image = Resources.update_4; }

        private void SetScanProfile2() { cPicInstallUpdates.Image = Resources.update_1; }

        private void SetUpdateStatus() { cPicCheckUpdates.Image = Resources.update_5; }

        private void LoadScanItems_CustomScanItems1(KeyValuePair<string, int> d)
        {
            lvCSFDList.Items.Add(d.Key, Convert.ToBoolean(d.Value));
        }

        /// <summary>
        /// Adds to cScanDrives only and leaves the list view unchanged.
        /// </summary>
        private void LoadScanItems_ScanItems1(KeyValuePair<string, int> d)
        {
            cScanDrives.Add(new KeyValuePair<string, int>(d.Key, d.Value));
        }

        /// <summary>
        /// Works like LoadExcludeItems: every path gets value 1 and the method always returns true.
        /// </summary>
        private bool LoadExcludeItems1(string x)
        {
            cScanDrives.Add(new KeyValuePair<string, int>(x, 1));
            return true;
        }

        private void LoadScanItems_CustomScanItems2(KeyValuePair<string, int> d)
        {
            lvCSFDList.Items.Add(d.Key, Convert.ToBoolean(d.Value));
        }

        private void LoadScanItems_CustomScanItems3(KeyValuePair<string, int> d)
        {
            lvCSFDList.Items.Add(d.Key, Convert.ToBoolean(d.Value));
        }
    }
}
