/*
 * Hosts a borderless window whose whole face is a web page loaded from a resource, and connects
 * the page and the program both ways. When the page finishes loading, the form fills it through
 * script calls (Init, SetStrings, SetNumbers) with the language, the text and the last scan's
 * figures. The page calls back into the form's public methods because the form is the browser's
 * scripting object. Those methods are BuyNow and ShowRegistration, and each one closes the nag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using AdvancedSystemProtector.Properties;

namespace AdvancedSystemProtector.Nags
{
    /// <summary>
    /// Shown to an unregistered copy once its 24-hour free clean is over (instead of a scan, the
    /// results or a clean): the last scan's findings with buy and register choices, which the
    /// page calls (BuyNow, ShowRegistration).
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisible(true)]
    public class AfterFree24HoursCleanNag : Form
    {
        private CUtils utils;
        private IContainer components;
        private WebBrowser webBrowser;

        /// <summary>
        /// Whether a free clean was asked for here; the window is over, so the page offers none.
        /// </summary>
        public bool StartFreeClean { get; set; }

        public AfterFree24HoursCleanNag()
        {
            utils = new CUtils();
            InitializeComponent();
            webBrowser.AllowWebBrowserDrop = false;
            webBrowser.IsWebBrowserContextMenuEnabled = true;
            webBrowser.WebBrowserShortcutsEnabled = false;
            // The page's script can only reach BuyNow and ShowRegistration because the form is the
            // scripting object, and that in turn needs the class to be ComVisible.
            webBrowser.ObjectForScripting = this;
            webBrowser.ScriptErrorsSuppressed = cGlobal.SuppressScriptErrors;
            // The handler is attached before DocumentText is assigned, so the load that the
            // assignment starts cannot complete unobserved.
            webBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
            webBrowser.DocumentText = Resources.AfterFree24CleanNag;
        }

        /// <summary>
        /// Read by position in the page: heading, infections label, threat-level label, message,
        /// (unused slot), buy button.
        /// </summary>
        public string[] GetStrings()
        {
            // The page picks each string by its index, so the empty fifth entry must stay; without
            // it the buy button's label would shift to index four.
            return new List<string>
            {
                cResourceManager.LoadString("LBL_ACTIVATION_EXPIRED"),
                cResourceManager.LoadString("Dlg_WecomeScreen_LastScan_ThreatsDetected"),
                cResourceManager.LoadString("Dlg_Home_ThreatLevel"),
                cResourceManager.LoadString("Dlg_WelcomeScreen_Desc_1_Expired"),
                string.Empty,
                cResourceManager.LoadString("Btn_Home_BuyNow")
            }.ToArray();
        }

        private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // The last scan is read before any script call. If reading it throws, the page
                // gets no text or numbers at all.
                cLastScanLogDetails oLastScan = cGlobal.oScanSettings.ShowLastScanLogDetails();
                ((IfacesEnumsStructsClasses.IHTMLScriptElement)webBrowser.Document.GetElementById("rightClick").DomElement).text = Resources.DisableSelection;
                // The language is sent first, then the strings, then the found-item count and the
                // maximum damage level.
                webBrowser.Document.InvokeScript("Init", new object[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv });
                webBrowser.Document.InvokeScript("SetStrings", GetStrings());
                webBrowser.Document.InvokeScript("SetNumbers", new object[] { oLastScan.FoundItem, oLastScan.MaxDamageLevel });
            }
            catch (Exception ex)
            {
                // A failure is only logged; any calls that ran before it stay applied to the page.
                utils.WriteToFile(string.Format("{0}.WebBrowser_DocumentCompleted: {1}", this, ex.Message));
            }
        }

        public void BuyNow()
        {
            cGlobal.BuyNow();
            Close();
        }

        /// <summary>
        /// The nag closes and the main window's registration dialog opens.
        /// </summary>
        public void ShowRegistration()
        {
            frmMain oMain = Application.OpenForms.OfType<frmMain>().FirstOrDefault();
            Close();
            // With no main window open, the nag simply closes.
            if (oMain != null)
            {
                oMain.ShowScreen(6, 6);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            webBrowser = new System.Windows.Forms.WebBrowser();
            SuspendLayout();
            webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            webBrowser.Location = new System.Drawing.Point(0, 0);
            webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            webBrowser.Name = "webBrowser";
            webBrowser.ScrollBarsEnabled = false;
            webBrowser.Size = new System.Drawing.Size(620, 420);
            webBrowser.TabIndex = 0;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(620, 420);
            Controls.Add(webBrowser);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "AfterFree24HoursCleanNag";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
