/*
 * Shows a borderless, fixed-size dialog whose whole surface is a WebBrowser rendering an HTML
 * resource, and lets that page's script drive the form. The constructor starts loading the page.
 * When loading completes, the handler injects script and CSS into the page, then calls its Init,
 * SetStrings and SetNumbers functions with the language abbreviation, a positional list of
 * localized strings and the two counts. Page script calls back into the public methods through
 * ObjectForScripting; these set DialogResult or the registration flag and close the form, and the
 * caller reads both after it closes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

using ScanEngine;

using AdvancedSystemProtector;
using AdvancedSystemProtector.Nags;
using AdvancedSystemProtector.Properties;

using IfacesEnumsStructsClasses;

namespace AdvancedSystemProtector.Nags
{
    /// <summary>
    /// ComVisible is needed because the form itself is handed to the browser as ObjectForScripting,
    /// so page script can reach its public methods.
    /// </summary>
    [ComVisibleAttribute(true)]
    [PermissionSet(SecurityAction.Demand,Name="FullTrust")]
    public class frmBeforeCleanNag: Form
    {
        /// <summary>
        /// Both counts go to the page through SetNumbers; _infection_count also decides which
        /// resource ids GetStrings loads.
        /// </summary>
        private int _infection_count;
        private int _image_threatlevel_count;
        private bool _show_registration_form;
        /// <summary>
        /// Set by ShowRegistration instead of a DialogResult, so the caller has to check this after
        /// the form closes.
        /// </summary>
        public bool ShowRegistrationForm { get { return _show_registration_form; } set { _show_registration_form = value; } }
        private IContainer components;
        private WebBrowser wbBrowser;

        public frmBeforeCleanNag()
        {
            InitializeComponent();
            ShowRegistrationForm = false;
            wbBrowser.AllowWebBrowserDrop = false;
            wbBrowser.IsWebBrowserContextMenuEnabled = true;
            wbBrowser.WebBrowserShortcutsEnabled = false;
            wbBrowser.ObjectForScripting = this;
            wbBrowser.ScriptErrorsSuppressed = cGlobal.SuppressScriptErrors;
            // The handler is attached before DocumentText is assigned so the completion of this
            // load is not missed.
            wbBrowser.DocumentCompleted += wbBrowser_DocumentCompleted;
            wbBrowser.DocumentText = Resources.Dlg_NAG_BEFORE_HTML;
        }

        /// <summary>
        /// Chains to the parameterless constructor, which already starts loading the page; the
        /// counts are only read when DocumentCompleted runs.
        /// </summary>
        public frmBeforeCleanNag(int nInfectionCount, int imageThreatLevelCount)
            : this()
        {
            _infection_count = nInfectionCount;
            _image_threatlevel_count = imageThreatLevelCount;
        }

        /// <summary>
        /// Order matters: the injected script and style go in first, and Init gets the language
        /// abbreviation before strings and numbers arrive. Nothing here is caught, so a page
        /// without an element with id rightClick makes GetElementById return null and the handler
        /// throw.
        /// </summary>
        void wbBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            fixRightClickOptions();
            wbBrowser.Document.InvokeScript("Init", new object[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv });
            wbBrowser.Document.InvokeScript("SetStrings", GetStrings());
            wbBrowser.Document.InvokeScript("SetNumbers", new object[] { _infection_count , _image_threatlevel_count });
        }

        /// <summary>
        /// Public so page script can call it too. Entries are positional, so the page reads them by
        /// index and an insertion shifts every later one. Two ids depend on the count: a count of 1
        /// loads 2010 and 2002, and any other value, zero included, loads 2011 and 2004.
        /// </summary>
        public string[] GetStrings()
        {
            List<string> strings = new List<string>();
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(_infection_count == 1 ? 2010 : 2011)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1608)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(2007)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1607)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1900)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(930)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1130)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1804)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1801)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1151)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1150)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1403)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1007)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(_infection_count == 1 ? 2002 : 2004)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1107)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(2006)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(2005)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(206)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(3)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(2008)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(910)); 
            strings.Add(ScanEngine.Core.cResourceManager.LoadString(1132)); 
            return strings.ToArray();
        }

        /// <summary>
        /// Puts Resources.DisableSelection into the page's existing script element with id
        /// rightClick, then adds a new stylesheet whose text is Resources.RCP; the page must
        /// contain that element.
        /// </summary>
        private void fixRightClickOptions()
        {
            IHTMLDocument2 doc = (IHTMLDocument2)this.wbBrowser.Document.DomDocument;
            HtmlElement head = this.wbBrowser.Document.GetElementsByTagName("head")[0];
            object script = this.wbBrowser.Document.CreateElement("script");
            IHTMLScriptElement element = (IHTMLScriptElement)wbBrowser.Document.GetElementById("rightClick").DomElement;
            element.text = Resources.DisableSelection;
            IHTMLStyleSheet ss = (IHTMLStyleSheet)doc.createStyleSheet("", 0);
            ss.cssText = Resources.RCP;
        }

        public void frmClose()
        {
            this.Close();
        }

        public void BuyNow()
        {
            cGlobal.BuyNow();
        }

        /// <summary>
        /// Yes is the only DialogResult this form assigns; frmClose and ShowRegistration close
        /// without changing it.
        /// </summary>
        public void CleanSpywares()
        {
            DialogResult = DialogResult.Yes;
            frmClose();
        }

        public void ShowRegistration()
        {
            _show_registration_form = true;
            Close();
        }

        /// <summary>
        /// components is not assigned anywhere in this class, so the guard skips it and only the
        /// base form's disposal runs.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Form and browser share a 568 by 373 client area with no border and no scroll bars, so
        /// the HTML has to fit it; AutoScaleMode None keeps that size fixed.
        /// </summary>
        private void InitializeComponent()
        {
            this.wbBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // wbBrowser
            // 
            this.wbBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbBrowser.Location = new System.Drawing.Point(0, 0);
            this.wbBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbBrowser.Name = "wbBrowser";
            this.wbBrowser.ScrollBarsEnabled = false;
            this.wbBrowser.Size = new System.Drawing.Size(568, 373);
            this.wbBrowser.TabIndex = 1;
            // 
            // frmBeforeCleanNag
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(568, 373);
            this.Controls.Add(this.wbBrowser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmBeforeCleanNag";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " ";
            this.ResumeLayout(false);
        }

    }
}
