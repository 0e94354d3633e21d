/*
 * Shows a borderless dialog whose whole surface is a WebBrowser loaded with an HTML page from the
 * resources, and exposes the form to that page's script through ObjectForScripting. When the page
 * finishes loading, the DocumentCompleted handler injects extra script and CSS, then calls page
 * functions with the language, the localized strings, the two counts and the learn-more flag. Page
 * script calls the public methods Start24FreeClean, BuyNow or ShowRegistration, each of which sets
 * a flag property and closes the form. The flag properties stay readable after the form closes.
 */
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

namespace AdvancedSystemProtector.Nags
{
    /// <summary>
    /// ComVisible(true) is required because WebBrowser.ObjectForScripting rejects an object that is
    /// not visible to COM.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisible(true)]
    public class Free24HoursCleanNag : Form
    {
        /// <summary>
        /// Set by both BuyNow and ShowRegistration, and never cleared in this class.
        /// </summary>
        private bool showRegistrationForm;

        private bool showFinishScreen;

        /// <summary>
        /// The constructor sets this to true, and the page reads it only once, after loading. A
        /// change made after DocumentCompleted has run does not reach the page.
        /// </summary>
        private bool showLearnMore;

        /// <summary>
        /// Only Start24FreeClean sets this.
        /// </summary>
        private bool startFreeClean;

        private CUtils utils;

        /// <summary>
        /// Stays 0 when the parameterless constructor is used, so the page then receives 0 for both
        /// counts.
        /// </summary>
        private int infectionCount;

        private int imageThreatLevelCount;

        private IContainer components;

        private WebBrowser webBrowser;

        public bool ShowRegistrationForm
        {
            get
            {
                return showRegistrationForm;
            }
            set
            {
                showRegistrationForm = value;
            }
        }

        public bool ShowFinishScreen
        {
            get
            {
                return showFinishScreen;
            }
            set
            {
                showFinishScreen = value;
            }
        }

        public bool ShowLearnMore
        {
            get
            {
                return showLearnMore;
            }
            set
            {
                showLearnMore = value;
            }
        }

        public bool StartFreeClean
        {
            get
            {
                return startFreeClean;
            }
            set
            {
                startFreeClean = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run before the browser settings because it creates webBrowser.
        /// The handler is attached before DocumentText is assigned so it is in place when the page
        /// finishes loading.
        /// </summary>
        public Free24HoursCleanNag()
        {
            nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
            utils = new CUtils();
            InitializeComponent();
            webBrowser.AllowWebBrowserDrop = false;
            webBrowser.IsWebBrowserContextMenuEnabled = true;
            webBrowser.WebBrowserShortcutsEnabled = false;
            // Lets page script call this form's public methods through window.external.
            webBrowser.ObjectForScripting = this;
            webBrowser.ScriptErrorsSuppressed = cGlobal.SuppressScriptErrors;
            webBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
            webBrowser.DocumentText = Properties.Resources.Free24CleanNag;
            ShowFinishScreen = false;
            ShowLearnMore = true;
        }

        /// <summary>
        /// The this() call runs the full setup and starts the page load first. Loading completes
        /// asynchronously through the message loop, so both counts are stored before
        /// DocumentCompleted can send them to the page.
        /// </summary>
        public Free24HoursCleanNag(int nInfectionCount, int imageThreatLevelCount)
            : this()
        {
            // Because this() already made the same call, it runs twice when this constructor is
            // used.
            nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
            infectionCount = nInfectionCount;
            this.imageThreatLevelCount = imageThreatLevelCount;
        }

        /// <summary>
        /// Each entry becomes one argument of a single page function call, so the order here must
        /// match the order the page script expects. Three entries replace a placeholder with the
        /// result of cGlobal.GetProductNameFromDesc.
        /// </summary>
        public string[] GetStrings()
        {
            return new List<string>
            {
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1413021303 ^ 1412180637)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1040047296 ^ 1038682560)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1272975719 ^ -1274332273)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1893012379 ^ 1891656111)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-61837380 >> 1 ^ -29564278)).Replace(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1844225447 + -424252461) ^ 1421331892), cGlobal.GetProductNameFromDesc()),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2124743473 ^ -2125583961)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1262551795 ^ 1263916943)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(52762566 - 474744491) ^ -422722381)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(2067491031 + 492668423) ^ -1735549104)).Replace(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1027808375 ^ 1029161145), cGlobal.GetProductNameFromDesc()),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-324863383 ^ -323614417)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(1095082612)) ^ -1095815228)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(1095082612)) ^ -1095857246)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1919803108 ^ -823527540 ^ 1131348180)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(1374809158)) ^ -1373977120)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-855518059)) ^ 854284569)).Replace(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(485440102 << 2 ^ 1940403542), cGlobal.GetProductNameFromDesc()),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1169195065 << 5 ^ -1241156186)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(956243617 ^ 954976465)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(127743187 ^ 126476889)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-633246214)) ^ 632021148)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1696011591 ^ 1694656389)),
                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1936207874 ^ -1937588984))
            }.ToArray();
        }

        /// <summary>
        /// The resources are injected before any page function is called. The page then receives,
        /// in order: the language abbreviation, the strings, the two counts and the learn-more
        /// flag.
        /// </summary>
        private void WebBrowser_DocumentCompleted(object d, WebBrowserDocumentCompletedEventArgs e)
        {
            InjectPageResources();
            webBrowser.Document.InvokeScript(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-947374559 >> 4 ^ -60023138), new string[1]
            {
                cGlobal.oScanSettings.CurrentLangSettings.NameAbbv
            });
            // InvokeScript spreads the array, so each of the strings from GetStrings arrives as a
            // separate argument.
            webBrowser.Document.InvokeScript(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(282599721 ^ 281867671), GetStrings());
            // Both counts go to one function as two arguments.
            webBrowser.Document.InvokeScript(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-1984211433 ^ 1984986416), new object[2]
            {
                infectionCount,
                imageThreatLevelCount
            });
            webBrowser.Document.InvokeScript(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(1374809158)) ^ -1373937520), new object[1]
            {
                ShowLearnMore
            });
        }

        /// <summary>
        /// The DisableSelection resource is written into the script element found by id. If the
        /// page has no element with that id, the cast and the text assignment throw
        /// NullReferenceException.
        /// </summary>
        private void InjectPageResources()
        {
            _ = webBrowser.Document.GetElementsByTagName(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-735684396 + 1562858010) ^ 827930458))[0];
            webBrowser.Document.CreateElement(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(127743187 ^ 126462227));
            ((IfacesEnumsStructsClasses.IHTMLScriptElement)webBrowser.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1614264511 ^ -1612916079)).DomElement).text = Properties.Resources.DisableSelection;
            ((IfacesEnumsStructsClasses.IHTMLStyleSheet)((IfacesEnumsStructsClasses.IHTMLDocument2)webBrowser.Document.DomDocument).createStyleSheet("", 0)).cssText = Properties.Resources.RCP;
        }

        /// <summary>
        /// Called from page script. The flag is set before Close so it is already set once the form
        /// has closed.
        /// </summary>
        public void Start24FreeClean()
        {
            StartFreeClean = true;
            Close();
        }

        /// <summary>
        /// Runs cGlobal.BuyNow first, then also requests the registration form before closing.
        /// </summary>
        public void BuyNow()
        {
            cGlobal.BuyNow();
            ShowRegistrationForm = true;
            Close();
        }

        public void ShowRegistration()
        {
            ShowRegistrationForm = true;
            Close();
        }

        /// <summary>
        /// Disposes the designer container only on an explicit Dispose, not from the finalizer
        /// path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The browser fills the fixed 620x420 client area with scrolling turned off, so the page
        /// must fit inside that area. AutoScaleMode None keeps the size from being scaled.
        /// </summary>
        private void InitializeComponent()
        {
            webBrowser = new System.Windows.Forms.WebBrowser();
            SuspendLayout();
            webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            webBrowser.Location = new System.Drawing.Point(0, 0);
            webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            webBrowser.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(778145615 ^ 779419373);
            webBrowser.ScrollBarsEnabled = false;
            webBrowser.Size = new System.Drawing.Size(620, 420);
            webBrowser.TabIndex = 0;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            ClientSize = new System.Drawing.Size(620, 420);
            Controls.Add(webBrowser);
            Font = new System.Drawing.Font(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(2037788492)) ^ -2036555506), 8.25f);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(956243617 ^ 954887669);
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1775149886 >> 3 ^ 221030013);
            ResumeLayout(false);
        }
    }
}
