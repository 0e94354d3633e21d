/*
 * A user control that shows a last-scan status page in an embedded browser and lets that page's
 * script call back into the application. The constructor builds the browser, makes this control
 * the page's scripting object and loads an HTML resource. When loading completes, LoadBaseDetails
 * injects a script and a stylesheet, then LoadAllDetails calls page functions with the language
 * and the localized strings from GetStrings. Because the page sees this object as window.external,
 * its script can reach every public method here. The field sumScanStatusDetails is shared:
 * GetStrings sets it from the last scan state and DateInStringFormat resets it to 0.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using Action = System.Action;

namespace AdvancedSystemProtector.UserControls
{
    /// <summary>
    /// ComVisible lets the browser's script host reach public members through ObjectForScripting;
    /// the PermissionSet demand requires full trust of callers.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisible(true)]
    public class ucScanStatus : UserControl
    {
        /// <summary>
        /// Created in InitializeComponent; every method that touches Document needs the page to
        /// have finished loading.
        /// </summary>
        cWebBrowser webLSRSummary;

        /// <summary>
        /// Exceptions in UI and script callbacks are written here instead of being rethrown.
        /// </summary>
        CUtils m_oULogger;


        /// <summary>
        /// InitializeComponent must run first, because InitWebBrowser dereferences the browser it
        /// creates.
        /// </summary>
        public ucScanStatus()
        {
            InitializeComponent();

            this.m_oULogger = new CUtils();

            this.InitWebBrowser();
        }

        void InitWebBrowser()
        {
            // Drops and shortcuts are off so the page cannot be replaced or navigated by the user;
            // the context menu stays enabled.
            this.webLSRSummary.AllowWebBrowserDrop = false;
            this.webLSRSummary.IsWebBrowserContextMenuEnabled = true;
            this.webLSRSummary.WebBrowserShortcutsEnabled = false;
            // Set before the document loads so page script can call this control's public methods
            // through window.external.
            this.webLSRSummary.ObjectForScripting = this;

            this.webLSRSummary.ScriptErrorsSuppressed = true;
            this.webLSRSummary.DocumentCompleted += OnWebBrowserDocumentCompletedEvent;

            // Assigning DocumentText starts the load; the DocumentCompleted handler attached above
            // runs when it ends.
            this.webLSRSummary.DocumentText = Properties.Resources.DLG_HTML_LAST_SCAN_INFO;
        }

        /// <summary>
        /// Needs the control to already be parented by frmMain; otherwise the cast throws, the
        /// error is logged and the key handler is not attached.
        /// </summary>
        public void InitControl()
        {
            try
            {
                this.webLSRSummary.PreviewKeyDown += (((frmMain)this.Parent).webMainWindow_PreviewKeyDown);
            }
            catch (Exception ex)
            {
                this.m_oULogger.WriteToFile(String.Format("{0}.InitControl() Window Preview KeyDown Events attach exception: {1} ", this, ex.Message));
            }
        }

        int sumScanStatusDetails;

        /// <summary>
        /// The script and style are injected first, so they exist before the page functions are
        /// invoked.
        /// </summary>
        void OnWebBrowserDocumentCompletedEvent(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.LoadBaseDetails();

            LoadAllDetails();
        }

        /// <summary>
        /// Builds the argument list for the page's UpdateAllStatus, and the order is significant:
        /// index 0 is the last scan state, 1 to 24 are localized labels and 25 is the found item
        /// count, 26 entries in all. On an exception the list collected so far is returned, for
        /// example an empty array if reading the log details fails.
        /// </summary>
        public string[] GetStrings()
        {
            List<string> lstStr = new List<string>();
            try
            {   
                cLastScanLogDetails lastScanDetails = cGlobal.oScanSettings.ShowLastScanLogDetails();
                sumScanStatusDetails = lastScanDetails.LastScanState;

                lstStr.Add(sumScanStatusDetails.ToString());
                lstStr.Add(cResourceManager.LoadString("iStatusDefinitions"));
                lstStr.Add(cResourceManager.LoadString("iStatusLastUpdated"));
                lstStr.Add(cResourceManager.LoadString("iStatusLastScanned"));
                lstStr.Add(cResourceManager.LoadString("iStatusLastScanDurn"));
                lstStr.Add(cResourceManager.LoadString("iStatusLastScanType"));
                lstStr.Add(cResourceManager.LoadString("iStatusWhatScanned"));
                lstStr.Add(cResourceManager.LoadString("iStatusNextScan"));
                lstStr.Add(cResourceManager.LoadString("iStatusDBDisabled"));
                lstStr.Add(cResourceManager.LoadString("iStatusDBBlocked"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivites"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityBlocked"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityDetected"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityQuarantined"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivitySpywareBlocked"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivitySpywareDetected"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivitySpywareQuarantined"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityPUPBlocked"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityPUPDetected"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityPUPQuarantined"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityTrkCokSent"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityTrkCokReceived"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityPUMSent"));
                lstStr.Add(cResourceManager.LoadString("iStatusActivityPUMReceived"));
                lstStr.Add(cResourceManager.LoadString("iStatusActComStarted"));
                lstStr.Add(lastScanDetails.FoundItem.ToString());
            }
            catch (Exception exp)
            {
                this.m_oULogger.WriteToFile(String.Format("{0}.GetStrings() Exception: {1} ", this, exp.Message));
            }

            return lstStr.ToArray();
        }

        /// <summary>
        /// Turns a stored date into relative text, reading day-first strings through the dd/MM/yyyy
        /// pattern. For example, a date three days before today gives iDays 3 and formats the "days
        /// ago" resource with 3. Unparsable, future, or older than 30 days gives "never" text and
        /// zeroes sumScanStatusDetails.
        /// </summary>
        public string DateInStringFormat(string sInputDate, bool isTypeDbDef)
        {

            DateTime refValue = DateTime.Now;
            int iDays = -1;

            if (!String.IsNullOrEmpty(sInputDate))
            {
                System.Globalization.DateTimeFormatInfo dateTimeFormatInfo = new System.Globalization.DateTimeFormatInfo();
                dateTimeFormatInfo.ShortDatePattern = "dd/MM/yyyy";

                if (DateTime.TryParse(sInputDate, dateTimeFormatInfo
                                                , System.Globalization.DateTimeStyles.AdjustToUniversal
                                                , out refValue))
                {
                    // Only the calendar date is kept; Days truncates the difference to whole days.
                    refValue = refValue.Date;
                    iDays = DateTime.Now.Subtract(refValue).Days;
                }
            }

            //if cannot get date or unrealistic data are stored 
            if (iDays < 0 || iDays > 30)
            {
                iDays = -1;
                this.sumScanStatusDetails = 0;
            }

            String sDaysBefore = String.Empty;
            if (iDays < 0)
            {
                // isTypeDbDef selects the definitions wording over the scan wording in both the
                // "never" and the "days" case.
                sDaysBefore = cResourceManager.LoadString((isTypeDbDef ? "strNeverUpdated" : "iStatusNever"));
            }
            else if (iDays == 0)
            {
                sDaysBefore = cResourceManager.LoadString("iStatus0Today");
            }
            else if (iDays == 1)
            {
                sDaysBefore = cResourceManager.LoadString("iStatusYesterday");
            }
            else
            {
                sDaysBefore = String.Format(cResourceManager.LoadString((isTypeDbDef ? "iStatusDaysAgo2" : "iStatusAccording")), iDays);
            }

            return sDaysBefore;
        }

        /// <summary>
        /// Entry point for page script; the work is done by the main form.
        /// </summary>
        public void CleanSpywares()
        {
            ((frmMain)this.Parent).CleanSpywares();
        }

        /// <summary>
        /// Runs only after the document has loaded; if the page lacks the script element,
        /// GetElementById returns null and the resulting exception is not caught here.
        /// </summary>
        void LoadBaseDetails()
        {
            var headElement = this.webLSRSummary.Document.GetElementsByTagName("TAG_NAME")[0];
            this.webLSRSummary.Document.CreateElement("ELEMENT_TAG");

            var scriptElement = (IfacesEnumsStructsClasses.IHTMLScriptElement)this.webLSRSummary.Document.GetElementById("SCRIPT_ELEMENT_ID").DomElement;
            scriptElement.text = Properties.Resources.DisableSelection;

            var htmlDocument = (IfacesEnumsStructsClasses.IHTMLDocument2)this.webLSRSummary.Document.DomDocument;
            // An MSHTML stylesheet is created on the live document and filled from the resource,
            // so the styles apply without reloading the page.
            var styleSheet = (IfacesEnumsStructsClasses.IHTMLStyleSheet)htmlDocument.createStyleSheet("", 0);
            styleSheet.cssText = Properties.Resources.RCP;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Designer layout: the browser fills the control, whose size matches the browser's.
        /// </summary>
        private void InitializeComponent()
        {
            this.webLSRSummary = new System.Windows.Forms.cWebBrowser();
            this.SuspendLayout();
            // 
            // webTest
            // 
            this.webLSRSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webLSRSummary.Location = new System.Drawing.Point(0, 0);
            this.webLSRSummary.MinimumSize = new System.Drawing.Size(20, 20);
            this.webLSRSummary.Name = "webTest";
            this.webLSRSummary.ScrollBarsEnabled = false;
            this.webLSRSummary.Size = new System.Drawing.Size(758, 436);
            this.webLSRSummary.TabIndex = 0;
            // 
            // ucScanStatus
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.webLSRSummary);
            this.Name = "ucScanStatus";
            this.Size = new System.Drawing.Size(758, 436);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Reads the page's hidden quick, deep and custom flags as booleans. Quick wins over deep,
        /// and custom is the fallback, so quick "false" with deep "true" starts a deep scan. A
        /// value that Convert.ToBoolean rejects throws, is logged, and nothing starts.
        /// </summary>
        public void LoadBaseScanner(object prompt)
        {
            try
            {
                bool loadingQuickScan = false, loadingDeepScan = false;

                var quickCheckbox = this.webLSRSummary.Document.GetElementById("undoQuickScanCK");
                loadingQuickScan = Convert.ToBoolean(quickCheckbox.GetAttribute("value"));
                 
                var deepCheckbox = this.webLSRSummary.Document.GetElementById("undoDeepScanCK");
                loadingDeepScan = Convert.ToBoolean(deepCheckbox.GetAttribute("value"));
                 
                var customCheckbox = this.webLSRSummary.Document.GetElementById("undoCustomScanCK");
                Convert.ToBoolean(customCheckbox.GetAttribute("value"));

                ((frmMain)this.Parent).oScannerUI.UseCustomScanSettings = true;

                if (loadingQuickScan)
                {
                    cGlobal.oScanParams.ScanType = cEnums.eScanType.QuickScan;
                    cGlobal.oScanSettings.SaveCustomScanSettings(false);
                    ((frmMain)this.Parent).ShowScanner(prompt);
                }
                else if (loadingDeepScan)
                {
                    cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                    cGlobal.oScanSettings.SaveCustomScanSettings(false);
                    ((frmMain)this.Parent).ShowScanner(prompt);
                }
                else
                {
                    // The custom branch opens the settings screen with the custom option selected
                    // instead of starting the scanner.
                    cGlobal.oScanParams.ScanType = cEnums.eScanType.CustomScan;
                    cGlobal.oScanSettings.SaveCustomScanSettings(false);
                    ((frmMain)this.Parent).ShowScreen(5, 5);
                    ((frmMain)this.Parent).oSettingsUI.rbCustomScan_Click(this, null);
                }
            }
            catch (Exception exp)
            {
                this.m_oULogger.WriteToFile(String.Format("{0}.LoadBaseScanner() Exception: {1} ", this, exp.Message));
            }
        }

        /// <summary>
        /// Three separate UIThread calls, in order: the language is set before the status strings
        /// are pushed, then the loader image is set.
        /// </summary>
        public void LoadAllDetails()
        {
            webLSRSummary.UIThread(() =>
            {
                webLSRSummary.Document.InvokeScript("SetUserLanguage", new String[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv });
            });

            webLSRSummary.UIThread(() =>
            {
                // GetStrings runs inside this callback, so it reads the last scan details when the
                // call executes, not when LoadAllDetails starts.
                webLSRSummary.Document.InvokeScript("UpdateAllStatus", GetStrings());
            });
            
            webLSRSummary.UIThread(() =>
            {
                // Points the page's loader image at a remote image.
                webLSRSummary.Document.GetElementById("ldrImg").SetAttribute("src", "http://downloads.example/professional/adsynodb/loader.gif");
            });
        }

        /// <summary>
        /// Entry point for page script; the work is done by the main form.
        /// </summary>
        public void LoadBaseLastScanResults()
        {
            ((frmMain)this.Parent).LoadLastScanResults_24HourCHK();
        }
    }
}
