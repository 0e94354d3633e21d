using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using AdvancedSystemProtector.Properties;

namespace AdvancedSystemProtector.UserControls
{
    /// <summary>
    /// The finish screen shown after a clean: ShowFinishScreen when items are left (an unlicensed
    /// clean), ShowCleanedFinshScreen when everything was cleaned, which hands over to the
    /// form's cleaned screen (ucFinishClean).
    /// </summary>
    [ComVisible(true), PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class ucFinish : UserControl
    {
        public ucFinish()
        {
            this.utils = new CUtils();
            InitializeComponent();
        }

        public void InitControl()
        {
            Browser.AllowWebBrowserDrop = false;
            Browser.IsWebBrowserContextMenuEnabled = true;
            Browser.WebBrowserShortcutsEnabled = false;
            Browser.ObjectForScripting = this;
            Browser.ScriptErrorsSuppressed = cGlobal.ENABLE_SCRIPT_DEBUGGING;
            try
            {
                // Only works when the control sits directly on frmMain; otherwise the cast throws
                // and is logged, and no key handling is attached.
                Browser.PreviewKeyDown += ((frmMain)this.Parent).webMainWindow_PreviewKeyDown;
            }
            catch (Exception ex)
            {
                this.utils.WriteToFile(string.Format("{0}.InitControl: {1}", this, ex.Message));
            }
            Browser.DocumentText = Resources.Dlg_Finish_Screen_HTML;
        }

        /// <summary>
        /// Brings this screen up and fills it with the counts of the clean just finished: the
        /// items still left and the highest threat level of the last scan.
        /// </summary>
        public void ShowFinishScreen()
        {
            this.Visible = true;
            this.BringToFront();
            try
            {
                cLastScanLogDetails oLastScan = cGlobal.oScanSettings.ShowLastScanLogDetails();
                this.Browser.Document.InvokeScript("Init", new object[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv });
                this.Browser.Document.InvokeScript("SetStrings", this.GetStrings(oLastScan));
                this.Browser.Document.InvokeScript("SetNumbers", new object[] { ((frmMain)this.Parent).oScannerUI.TotalItemCount, oLastScan.MaxDamageLevel });
            }
            catch (Exception ex)
            {
                this.utils.WriteToFile(string.Format("{0}.ShowFinishScreen: {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Everything was cleaned: the form's cleaned screen takes this screen's place.
        /// </summary>
        public void ShowCleanedFinshScreen()
        {
            frmMain oMain = (frmMain)this.Parent;
            this.Visible = false;
            oMain.oFinishCleanUI.Visible = true;
            oMain.oFinishCleanUI.refreshDetails();
            oMain.oFinishCleanUI.BringToFront();
        }

        /// <summary>
        /// Read by position in the page: heading, items label, threat-level label, the items
        /// cleaned so far, and the schedule button.
        /// </summary>
        public string[] GetStrings(cLastScanLogDetails oLastScan)
        {
            List<string> list = new List<string>();
            list.Add(cResourceManager.LoadString("IDS_CLEANED"));
            list.Add(cResourceManager.LoadString("Dlg_WecomeScreen_LastScan_ThreatsDetected"));
            list.Add(cResourceManager.LoadString("Dlg_Home_ThreatLevel"));
            list.Add(string.Format("{0} {1}", cResourceManager.LoadString("msgTotalCleaned"), oLastScan.TotalFixedCount));
            list.Add(cResourceManager.LoadString("Btn_Home_ScheduledScans"));
            return list.ToArray();
        }

        /// <summary>
        /// Called by the page: the settings screen opens on its schedule tab.
        /// </summary>
        public void LoadScheduler()
        {
            ((frmMain)this.Parent).ShowScreen(5, 5);
            ((frmMain)this.Parent).oSettingsUI.cTabSchedule_Click(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Browser = new cWebBrowser();
            base.SuspendLayout();
            this.Browser.Dock = DockStyle.Fill;
            this.Browser.Location = new Point(0, 0);
            this.Browser.MinimumSize = new Size(20, 20);
            this.Browser.Name = "Browser";
            this.Browser.ScrollBarsEnabled = false;
            this.Browser.Size = new Size(758, 436);
            this.Browser.TabIndex = 0;
            base.AutoScaleMode = AutoScaleMode.None;
            base.Controls.Add(this.Browser);
            base.Name = "ucFinish";
            base.Size = new Size(758, 436);
            base.ResumeLayout(false);
        }

        private CUtils utils;

        private IContainer components;

        private cWebBrowser Browser;
    }
}
