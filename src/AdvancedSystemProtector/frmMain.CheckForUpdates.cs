/*
 * Checks for a product update, asks the user whether to continue when an update is available or
 * already installed, and on Yes drives the settings screen's update tab to start a download.
 * GetUpdate runs before CheckForUpdateAndInstallLatest, and the returned status alone decides
 * whether the user is asked anything. The dialog is shown through UIThread, and its answer comes
 * back through a captured local. The listing name of the upgrade info is mapped to a product value
 * that is passed to the download handler. Any exception is logged and swallowed.
 */
using System;
using System.Management;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Timers;
using Microsoft.Win32;

using ScanEngine;
using ScanEngine.Utils;
using ScanEngine.Core;

namespace AdvancedSystemProtector
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region "Enums"

        /// <summary>
        /// Numbering starts at 1 and each later member adds one, so idTabButtonScan is 2 and
        /// idTabCleanScreen is 10.
        /// </summary>
        public enum eScreenName
        {
            idTabButtonHome = 1,
            idTabButtonScan,
            idTabButtonQuarantine,
            idTableShields,
            idTabButtonSettings,
            idTabButtonRegister,
            idTabPowerBundle,
            idTabASO,
            idTabButtonScanResult,
            idTabCleanScreen

        }

        #endregion


        private void CheckForUpdates()
        {
            cEnums.eUpdateStatus UpdateRes = cEnums.eUpdateStatus.UnKnownError;

            try
            {
                oSettingsUI.GetUpdate();
                UpdateRes = oSettingsUI.CheckForUpdateAndInstallLatest();
                // An update error returns quietly with no message; statuses other than the two
                // below also end the method without any UI.
                if (UpdateRes == cEnums.eUpdateStatus.UpdateError)
                {
                    return;
                }
                if (UpdateRes == cEnums.eUpdateStatus.NewUpdateAvailable || UpdateRes == cEnums.eUpdateStatus.Updated)
                {
                    DialogResult dlgResult = DialogResult.None;
                    // The resource key depends on the status: NewUpdateAvailable picks one text,
                    // Updated the other. dlgResult starts as None, so no download begins unless
                    // the dialog really returned Yes.
                    this.UIThread(() => dlgResult = MessageBoxEx.Show(this, cResourceManager.LoadString((UpdateRes == cEnums.eUpdateStatus.NewUpdateAvailable) ? "App.Updates.NeedsToDownload" : "App.Updates.LatestArePreInst"), cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk));
                    if (dlgResult == DialogResult.Yes)
                    {
                        cEnums.ePBProducts eHCProduct = default(cEnums.ePBProducts);
                        // Any listing name not matched here, including a new one, falls to
                        // Product1.
                        switch (cGlobal.g_oUpgradeInfo.ListingName)
                        {
                            case "quavotor_antivirus_plus":
                                eHCProduct = cEnums.ePBProducts.AVPlus;
                                break;

                            case "quavotor_system_protect":
                                eHCProduct = cEnums.ePBProducts.SysProtection;
                                break;

                            case "quavotor_total_protection":
                                eHCProduct = cEnums.ePBProducts.TotalProduct;
                                break;

                            default:
                                eHCProduct = cEnums.ePBProducts.Product1;
                                break;
                        }
                        // The update tab is checked and the settings tab index set to 4 before the
                        // click handler runs, so the download starts on that page; the product
                        // value is passed as the handler's sender argument.
                        this.UIThread(() =>
                        {
                            oSettingsUI.StartScanAfterUpdate = false;
                            oSettingsUI.ShowUpateMSG = true;
                            oSettingsUI.cTabUpdateSettings.Checked = true;
                            oSettingsUI.cTabMainSettings.SelectedIndex = 4;
                            oSettingsUI.cBtnDownloadUpdateNow_Click(eHCProduct, null);
                        });
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The error is only logged with a prefix and is not rethrown, so the user gets no
                // notice of the failure.
                cLogHandler.LogMessage("CheckForUpdates : - " + ex.Message);
            }
        }
    }
}
