/*
 * Shows a borderless exit dialog whose surface is a WebBrowser rendering an HTML resource, with
 * page script calling back into the form's public methods. When the page finishes loading, the
 * handler injects script and CSS and passes the language abbreviation to Init. It then calls
 * GetStrings, which also reads the last scan log details into fields. Only after that does it send
 * the found-item count and maximum damage level to SetNumbers. Failures while loading strings or
 * driving the page are written to a log file rather than thrown, and the caller learns the outcome
 * from DialogResult.
 */
using System;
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
    /// ComVisible is required because the form is the browser's ObjectForScripting, which exposes
    /// BuyNow, frmClose, MainClose and GetStrings to page script.
    /// </summary>
    [ComVisibleAttribute(true)]
    [PermissionSet( SecurityAction.Demand, Name = "FullTrust" )]
    public class frmBeforeClose : Form
    {
        /// <summary>
        /// Used only by the two catch blocks to record failures.
        /// </summary>
        private ScanEngine.Utils.CUtils _oLog;
        /// <summary>
        /// Zero until GetStrings fills them from the last scan details.
        /// </summary>
        private int _nFoundItem;
        private int _maxDamage;
        private string _lastScanDate;
        private int _lastScanState;
        private IContainer components;
        private WebBrowser wbBrowser;

        public frmBeforeClose()
        {
            _oLog = new ScanEngine.Utils.CUtils();
            // Starts empty rather than null until GetStrings reads the last scan.
            _lastScanDate = string.Empty;
            InitializeComponent();
            wbBrowser.AllowWebBrowserDrop = false;
            wbBrowser.IsWebBrowserContextMenuEnabled = true;
            wbBrowser.WebBrowserShortcutsEnabled = false;
            wbBrowser.ObjectForScripting = this;
            wbBrowser.ScriptErrorsSuppressed = cGlobal.SuppressScriptErrors;
            // Attached before DocumentText is set so this load's completion event is handled.
            wbBrowser.DocumentCompleted += wbBrowser_DocumentCompleted;
            wbBrowser.DocumentText = Resources.Dlg_NAG_EXIT_HTML;
        }

        /// <summary>
        /// GetStrings must run before SetNumbers because it is what loads _nFoundItem and
        /// _maxDamage; if it fails early, zeros or earlier values are sent. Any exception, such as
        /// a missing rightClick element, skips the remaining script calls and is only logged.
        /// </summary>
        void wbBrowser_DocumentCompleted( object sender, WebBrowserDocumentCompletedEventArgs e )
        {
            try
            {
                fixRightClickOptions();
                wbBrowser.Document.InvokeScript( "Init" , new object[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv } );
                // string[] converts to object[], so each string is passed as its own script
                // argument rather than as one array.
                wbBrowser.Document.InvokeScript( "SetStrings" , (object[])GetStrings() );
                wbBrowser.Document.InvokeScript( "SetNumbers" , new object[] { _nFoundItem , _maxDamage } );
            }
            catch ( Exception oEx )
            {
                _oLog.WriteToFile( string.Format( "{0}.wbBrowser_DocumentCompleted() failed : {1}" , this , oEx.Message ) );
            }
        }

        /// <summary>
        /// Writes Resources.DisableSelection into the existing script element with id rightClick
        /// and adds a stylesheet holding Resources.RCP; a page without that element causes a null
        /// reference here.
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

        /// <summary>
        /// Reads the last scan details before loading any text. If that read or any load throws,
        /// the error is logged and the strings gathered so far are returned, possibly none, so the
        /// page can receive fewer positional entries than it indexes. The fourth entry is id 2010
        /// when exactly one item was found and 1803 otherwise, and id 1150 fills two positions.
        /// </summary>
        public string[] GetStrings()
        {
            List<string> strings = new List<string>();
            try
            {
                ScanEngine.Core.cLastScanLogDetails lastScan = cGlobal.oScanSettings.ShowLastScanLogDetails();
                _nFoundItem = lastScan.FoundItem;
                _lastScanDate = lastScan.LastScanDate;
                _lastScanState = lastScan.LastScanState;
                _maxDamage = lastScan.MaxDamageLevel;
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(910));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1801));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1802));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString( _nFoundItem == 1 ? 2010 : 1803 ) );
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1850));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1150));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(906));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1804));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1150));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(909));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1805));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1807));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1810));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1815));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1813));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1921));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(1920));
                strings.Add(ScanEngine.Core.cResourceManager.LoadString(903));
            }
            catch ( Exception oEx )
            {
                _oLog.WriteToFile( string.Format( "{0}.GetStrings() failed : {1}" , this , oEx.Message ) );
            }
            return strings.ToArray();
        }

        public void BuyNow()
        {
            cGlobal.BuyNow();
        }

        /// <summary>
        /// No here and Yes from MainClose let the caller tell the two page actions apart.
        /// </summary>
        public void frmClose()
        {
            DialogResult = DialogResult.No;
            this.Close();
        }

        public void MainClose()
        {
            DialogResult = DialogResult.Yes;
            Close();
        }

        /// <summary>
        /// components is never assigned in this class, so only the base disposal does work.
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
        /// A 475 by 332 borderless area with scroll bars off, so the exit page must fit within it.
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
            this.wbBrowser.Size = new System.Drawing.Size(475, 332);
            this.wbBrowser.TabIndex = 1;
            // 
            // frmBeforeClose
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(475, 332);
            this.Controls.Add(this.wbBrowser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmBeforeClose";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Exit";
            this.ResumeLayout(false);
        }

    }
}
