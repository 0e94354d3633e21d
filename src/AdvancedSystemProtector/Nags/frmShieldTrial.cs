/*
 * Shows a borderless nag dialog whose content is an HTML page from the resources, hosted in a
 * WebBrowser that fills the form. The form is handed to the page as its scripting object, so page
 * script can call the public BuyNow, frmClose and GetStrings members; this is why the class is
 * ComVisible. Once the page has loaded, the completion handler injects script and a stylesheet and
 * then calls the page's LoadStrings, SetValues and SetPushes functions in that order, passing
 * localized text and offsets.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IfacesEnumsStructsClasses;
using System.Collections.Generic;

namespace AdvancedSystemProtector.Nags
{
    /// <summary>
    /// Summary description for frmShieldTrial.
    /// </summary>
    [ComVisible(true)]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]   
    public class frmShieldTrial : System.Windows.Forms.Form
    {
        #region Variables
        /// <summary>
        /// Neither flag is read inside this class; callers set and read them through the properties
        /// below around showing the form.
        /// </summary>
        private bool _bShowRegistrationForm = false;
        private bool _bShowFinishScreen = false;
        private ScanEngine.Utils.CUtils cUtils = new ScanEngine.Utils.CUtils();
        /// <summary>
        /// Offsets sent to the page's SetPushes function after load; nothing here changes them, so
        /// the page always receives 0 and 0.
        /// </summary>
        int iLeftPush = 0;
        int iTopPush = 0;
        #endregion

        #region Properties

        public bool ShowRegistrationForm
        {
            get { return _bShowRegistrationForm; }
            set { _bShowRegistrationForm = value; }
        }

        public bool ShowFinishScreen
        {
            get { return _bShowFinishScreen; }
            set { _bShowFinishScreen = value; }
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.WebBrowser wbShield;

        #region Constructor

        public frmShieldTrial()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            wbShield.AllowWebBrowserDrop = false;
            wbShield.IsWebBrowserContextMenuEnabled = true;
            wbShield.WebBrowserShortcutsEnabled = false;
            // Makes this form the page's window.external, letting script call the public methods
            // below.
            wbShield.ObjectForScripting = this;
            // Script error dialogs are suppressed when cGlobal.bDEBUGGING is true and allowed
            // otherwise.
            wbShield.ScriptErrorsSuppressed = ScanEngine.cGlobal.bDEBUGGING;
            // Attached before DocumentText is assigned, because that assignment starts loading the
            // page and the completion event must find the handler already in place.
            wbShield.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(wbShield_DocumentCompleted);
            this.wbShield.DocumentText = Properties.Resources.Dlg_NAG_SHIELD_HTML;
            ShowFinishScreen = false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the array the page's SetValues receives; the script reads it by position, so the
        /// order must be kept when adding or removing entries. If any LoadString throws, the error
        /// is logged and the entries added so far are returned, so the array comes back short at
        /// the end rather than shifted.
        /// </summary>
        public string[] GetStrings()
        {
            var list = new List<string>();
            try
            {
                list.Add(ScanEngine.Core.cResourceManager.LoadString("254")); // 0 (buy now button)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("251")); // 1 (Not Now)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("116"));  // 2 (title)
                // Slot 3 stays empty so that every later entry keeps its index.
                list.Add(""); // 3                                
                list.Add(ScanEngine.Core.cResourceManager.LoadString("252")); // 4 (We protect)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("222")); // 5 (top)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("185")); // 6 (file)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("181")); // 7 (browser)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("221")); // 8 (t_and)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("167")); // 9 (password)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("168")); // 10 (egisters)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("169")); // 11 (usbs)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("187")); // 12 (emails)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("190")); // 13 (system)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("195")); // 14 (shield_log)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("280")); // 15 "boot sector protection",
                list.Add(ScanEngine.Core.cResourceManager.LoadString("244")); // 16 (on)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("116")); // 17 (title again)
                list.Add(ScanEngine.Core.cResourceManager.LoadString("NAG_SHIELD_STRING_18")); // 18
            }
            catch (Exception ex)
            {
                // The message is built from a localized format string, with the form itself as the
                // first argument and the exception message as the second.
                cUtils.WriteToFile(String.Format(ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.Shield_WB_Error, this, ex.Message));
            }
            return list.ToArray();
        }

        #region wbShield_DocumentCompleted
        /// <summary>
        /// Requires the loaded HTML to contain an element with id ImgHandling; if it is missing,
        /// GetElementById returns null and reading DomElement throws.
        /// </summary>
        private void wbShield_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            HtmlElement head = wbShield.Document.GetElementsByTagName("head")[0];
            HtmlElement text = wbShield.Document.CreateElement("script");
            IHTMLScriptElement element = (IHTMLScriptElement)wbShield.Document.GetElementById("ImgHandling").DomElement;
            // Replaces that script element's body with the selection-disabling script from the
            // resources.
            element.text = Properties.Resources.DisableSelection;
            IHTMLDocument2 doc2 = (IHTMLDocument2)this.wbShield.Document.DomDocument;
            IHTMLStyleSheet sheet = (IHTMLStyleSheet)doc2.createStyleSheet("", 0);
            //cool drop shadow around form
            sheet.cssText = Properties.Resources.RCP;
            // LoadStrings is called before SetValues, so the page receives the product
            // abbreviation before the localized text array.
            wbShield.Document.InvokeScript("LoadStrings", new string[] { ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.NameAbbv});
            // InvokeScript passes each array entry as a separate argument, so SetValues gets one
            // argument per string, 19 when no load failed.
            wbShield.Document.InvokeScript("SetValues", this.GetStrings());
            wbShield.Document.InvokeScript("SetPushes", new object[] { iLeftPush, iTopPush });            
        }
        #endregion

        /// <summary>
        /// Reached from page script through window.external; hands the purchase action to
        /// cGlobal.BuyNow.
        /// </summary>
        public void BuyNow()
        {
            ScanEngine.cGlobal.BuyNow();
        }

        /// <summary>
        /// Reached from page script so the HTML can close its hosting form.
        /// </summary>
        public void frmClose()
        {
            Close();
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.wbShield = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // wbShield
            // 
            this.wbShield.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbShield.Location = new System.Drawing.Point(0, 0);
            this.wbShield.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbShield.Name = "wbShield";
            this.wbShield.ScrollBarsEnabled = false;
            this.wbShield.Size = new System.Drawing.Size(475, 332);
            this.wbShield.TabIndex = 1;
            // 
            // frmShieldTrial
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(475, 332);
            this.Controls.Add(this.wbShield);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmShieldTrial";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Your are not protected because the trial for CalveVan has expired" +
    " already.";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
