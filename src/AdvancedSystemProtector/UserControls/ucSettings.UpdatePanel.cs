using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Data;
using ScanEngine.Utils;

namespace AdvancedSystemProtector.UserControls
{
    public partial class ucSettings : UserControl
    {
        #region One object under several names
        // The code parts name the same objects differently; each other name reads the one object.
        private frmMain mainapp { get { return ofrmMain; } }
        private CUtils cCommonFunctions { get { return pUtils; } }
        #endregion

        /// <summary>
        /// True while the running update was started by the user, so its end unlocks the window.
        /// </summary>
        private bool bUserStartedUpdate = false;
        /// <summary>
        /// The status caption sent to the host during an update; emptied when a download starts.
        /// </summary>
        private string sUpdateRunningLabel = string.Empty;
        /// <summary>
        /// True while a scheduled scan task of this program exists.
        /// </summary>
        private bool bScheduledTaskExists = false;

        /// <summary>
        /// Tab id of the update page in the main window, passed when the window is locked for an
        /// update.
        /// </summary>
        public enum WindowState
        {
            InitiateUpdate = 5
        }

        /// <summary>
        /// Marks the update tab as the selected one and shows its page.
        /// </summary>
        public void UpdateMenuHighlight()
        {
            cTabUpdateSettings.Checked = true;
            cTabMainSettings.SelectedIndex = 4;
        }

        /// <summary>
        /// The full update screen: the progress panel is shown and a user-started update begins.
        /// From frmMain.ShowUpdaterUI, e is its worker's: the argument's second item says whether
        /// a scan follows the update (as the quiet path's does).
        /// </summary>
        public void btnCheckUpdates_Click(object sender, EventArgs e)
        {
            ShowUpdatePanel(true);
            object[] arrArgs = (e is DoWorkEventArgs) ? ((DoWorkEventArgs)e).Argument as object[] : null;
            if (arrArgs != null)
                StartScanAfterUpdate = Convert.ToBoolean(arrArgs[1]);
            cBtnDownloadUpdateNow_Click(sender, e);
        }

        public void ShowUpdatePanel(bool bShow)
        {
            UpdateMenuHighlight();
            pnlUpdateInProgress.Visible = bShow;
            if (bShow)
                pnlUpdateInProgress.BringToFront();
        }

        public void GetUpdate()
        {
            GetUpdateSchedule();
        }

        /// <summary>
        /// Prepares the updater for a new run: a stop or pause left from an earlier run is cleared
        /// and the wizard goes back to its first step.
        /// </summary>
        private void NewUpdate()
        {
            oUpdator.Stop = oUpdator.Pause = false;
            SetWizardState(eWizardState.CheckUpdates);
        }

        /// <summary>
        /// Checks the server without raising the progress events; the caller offers the download
        /// when an update is available.
        /// </summary>
        public cEnums.eUpdateStatus CheckForUpdateAndInstallLatest()
        {
            return oUpdator.CheckForUpdate(false);
        }

        /// <summary>
        /// Product messages can only be turned off on a registered, unexpired copy; otherwise they
        /// stay on and the registration screen is shown. The startup option is saved either way.
        /// </summary>
        private void CheckForLicense(bool bStartupOnly)
        {
            if (!cCbxNotify.Checked && (!cGlobal.cRegDetails.IsRegistered || cGlobal.cRegDetails.IsExpired))
            {
                cCbxNotify.Checked = true;
                ofrmMain.ShowScreen(6, 6);
            }
            btnOK_Click(bStartupOnly);
        }

        /// <summary>
        /// The quiet update check: the argument tells whether a scan follows the update, and the
        /// run is not a user-started one.
        /// </summary>
        private void bgwCheckForSignatureUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            bUserStartedUpdate = false;
            StartScanAfterUpdate = Convert.ToBoolean(e.Argument);
            bworkerForceUpdate_DoWork(sender, e);
        }

        private void SetCheckingForUpdatesStatus() { cPrgUpdateDownload.Visible = true; }

        private void ResetDownloadFileProgress()
        {
            cPrgUpdateTotal.Style = ProgressBarStyle.Continuous;
            cPrgUpdateTotal.Minimum = 0;
            cPrgUpdateTotal.Maximum = 100;
            cPrgUpdateTotal.Value = 0;
        }

        private void ResetDownloadProgress()
        {
            cPrgUpdateDownload.Visible = true;
            cPrgUpdateDownload.Style = ProgressBarStyle.Continuous;
            cPrgUpdateDownload.Maximum = 100;
            cPrgUpdateDownload.Value = 0;
        }

        /// <summary>
        /// Each time the panel is shown, the custom scan page is loaded again from the saved
        /// settings.
        /// </summary>
        private void this_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && ofrmMain != null)
                GetCustomScanSettings();
        }

        /// <summary>
        /// The exclusion list's menu takes the list's colours and the delete button's text.
        /// </summary>
        private void SetContextMenuColor()
        {
            cmsExclusions.BackColor = lvExclusions.BackColor;
            cmsExclusions.ForeColor = lvExclusions.ForeColor;
            cmsExclusions.Items[0].Text = cBtnExcDelete.Text;
        }

        /// <summary>
        /// A change on the general settings page enables its save button.
        /// </summary>
        private void cGenSetting_Changed(object sender, EventArgs e)
        {
            cBtnGetSettings.Enabled = true;
        }
    }
}
