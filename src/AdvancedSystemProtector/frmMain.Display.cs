/*
 * Helpers for the main form: two show support-contact message boxes titled with the product name
 * and owned by the form, one runs the hosted page's displayScan script, and one brings the
 * settings control in front of its siblings.
 */
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace AdvancedSystemProtector
{
    public partial class frmMain : Form
    {
        private void DisplayMessageInformationText()
        {
            MessageBoxEx.Show(this, cResourceManager.LoadString("global_InformationContactSupport"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void DisplayMessageCriticalText()
        {
            MessageBoxEx.Show(this, cResourceManager.LoadString("global_ErrorContactSupport"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void DisplayScanPage()
        {
            // The script runs in whatever page the browser control currently holds, so that page
            // must define displayScan.
            webMainWindow.Document.InvokeScript("displayScan", new object[] { 5 });
        }

        private void ShowSettings()
        {
            oSettingsUI.BringToFront();
        }
    }
}
