/*
 * Shows a borderless, fixed-size dialog whose whole content is an HTML page hosted in a WebBrowser
 * control, and lets that page's script call back into the form. The constructor starts loading the
 * page text. When the document completes, the handler fills in a script element and adds a style
 * sheet, then calls page functions with the language abbreviation, localized strings, the
 * infection and threat-level counts, and the learn-more flag. LearnMore and ShowRegistration set a
 * flag and close the form, so the caller reads ShowFinishScreen or ShowRegistrationForm after it
 * closes.
 */
using AdvancedSystemProtector.Properties;
using IfacesEnumsStructsClasses;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using StringProtection;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace AdvancedSystemProtector.Nags
{
	/// <summary>
	/// ComVisible is required for the instance to be assigned to ObjectForScripting, which is how
	/// page script reaches the public methods below.
	/// </summary>
	[PermissionSet(SecurityAction.Demand, Name="FullTrust")]
	[ComVisible(true)]
	public class frmTrailNag : Form
	{
		/// <summary>
		/// Set only by ShowRegistration, just before Close; it is meant to be read after the form
		/// has closed.
		/// </summary>
		private bool showRegistrationForm = false;

		private bool showFinishScreen = false;

		/// <summary>
		/// Starts false here, but the constructor sets it to true; its value is pushed to the page
		/// when loading completes.
		/// </summary>
		private bool showLearnMore = false;

		private CUtils utils = null;

		/// <summary>
		/// Both counts stay 0 when only the parameterless constructor runs; they are read only in
		/// Browser_DocumentCompleted.
		/// </summary>
		private int infectionCount = 0;

		private int threatLevelCount = 0;

		private IContainer components = null;

		private WebBrowser browser;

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

		public frmTrailNag()
		{
			utils = new CUtils();
			InitializeComponent();
			browser.AllowWebBrowserDrop = false;
			browser.IsWebBrowserContextMenuEnabled = true;
			browser.WebBrowserShortcutsEnabled = false;
			// Exposes LearnMore, BuyNow and ShowRegistration to the page's script.
			browser.ObjectForScripting = this;
			browser.ScriptErrorsSuppressed = cGlobal.SuppressScriptErrors;
			// The handler is attached before DocumentText is set, so the load started on the next
			// line raises it.
			browser.DocumentCompleted += Browser_DocumentCompleted;
			// The load is asynchronous, and the page must define the functions that
			// Browser_DocumentCompleted invokes.
			browser.DocumentText = Resources.Dlg_NAG_AFTER_HTML;
			ShowFinishScreen = false;
			// Changing this after loading completes has no effect on the page, because the value
			// is sent only from the completed handler.
			ShowLearnMore = true;
		}

		/// <summary>
		/// Chains to the parameterless constructor, so the load is already started when the counts
		/// are stored. The handler reads the counts only when loading completes.
		/// </summary>
		public frmTrailNag(int nInfectionCount, int imageThreatLevelCount)
			: this()
		{
			infectionCount = nInfectionCount;
			threatLevelCount = imageThreatLevelCount;
		}

		/// <summary>
		/// The page receives these strings by position, so reordering or removing an entry shifts
		/// every later one. Three of the 18 entries replace a placeholder with the product name
		/// from cGlobal.GetProductNameFromDesc.
		/// </summary>
		public string[] GetStrings()
		{
			return new List<string>
			{
				cResourceManager.LoadString(ProtectedStrings.Get(1262551795 ^ 1263916569)),
				cResourceManager.LoadString(ProtectedStrings.Get(-324863383 ^ -323604631)),
				cResourceManager.LoadString(ProtectedStrings.Get(-1614264511 ^ -1612934569)),
				cResourceManager.LoadString(ProtectedStrings.Get(~500409950 ^ -499569771)),
				cResourceManager.LoadString(ProtectedStrings.Get(-1589789659 ^ -1591121551)).Replace(ProtectedStrings.Get(1696011591 ^ 1694747017), cGlobal.GetProductNameFromDesc()),
				cResourceManager.LoadString(ProtectedStrings.Get(2012977717 ^ 2012172125)),
				cResourceManager.LoadString(ProtectedStrings.Get((-32790645 >> 6) ^ -1246238)),
				cResourceManager.LoadString(ProtectedStrings.Get(-306299006 ^ -307566038)),
				cResourceManager.LoadString(ProtectedStrings.Get(1478673384 ^ 1480045158)).Replace(ProtectedStrings.Get(-1614264511 ^ -1612932209), cGlobal.GetProductNameFromDesc()),
				cResourceManager.LoadString(ProtectedStrings.Get(633246214 ^ 631923008)),
				cResourceManager.LoadString(ProtectedStrings.Get(2012977717 ^ 2012172285)),
				cResourceManager.LoadString(ProtectedStrings.Get(2101130803 ^ 2099798045)),
				cResourceManager.LoadString(ProtectedStrings.Get((322765713 - -1485370207) ^ 1808867508)),
				cResourceManager.LoadString(ProtectedStrings.Get(~2115189895 ^ -2114448094)),
				cResourceManager.LoadString(ProtectedStrings.Get((-939268833 >> 3) ^ -116060463)).Replace(ProtectedStrings.Get(-1939888746 ^ -1904148097 ^ 46823463), cGlobal.GetProductNameFromDesc()),
				cResourceManager.LoadString(ProtectedStrings.Get(726665166 ^ 725972296)),
				cResourceManager.LoadString(ProtectedStrings.Get((-23272439 << 4) ^ -371550496)),
				cResourceManager.LoadString(ProtectedStrings.Get(-1095082612 ^ -1095857402))
			}.ToArray();
		}

		private void Browser_DocumentCompleted(object d, WebBrowserDocumentCompletedEventArgs e)
		{
			InjectPageAssets();
			// The language abbreviation is sent before the strings and counts.
			browser.Document.InvokeScript(ProtectedStrings.Get(264370369 ^ 265643325), new object[1]
			{
				cGlobal.oScanSettings.CurrentLangSettings.NameAbbv
			});
			// The string[] is passed as the params array, so each string arrives as a separate
			// argument to the script function.
			browser.Document.InvokeScript(ProtectedStrings.Get(726665166 ^ 725930864), GetStrings());
			// The infection count is sent first and the threat-level count second, as separate
			// arguments.
			browser.Document.InvokeScript(ProtectedStrings.Get(726665166 ^ 725930774), new object[2]
			{
				infectionCount,
				threatLevelCount
			});
			browser.Document.InvokeScript(ProtectedStrings.Get((322765713 - -1485370207) ^ 1808827866), new object[1]
			{
				ShowLearnMore
			});
		}

		/// <summary>
		/// Sets the text of the script element found by id to Resources.DisableSelection and adds a
		/// new style sheet whose CSS is Resources.RCP. If the page lacks an element with that id,
		/// the DomElement access throws.
		/// </summary>
		private void InjectPageAssets()
		{
			object htmlElement = browser.Document.GetElementsByTagName(ProtectedStrings.Get(1648023990 ^ 1647199234))[0];
			HtmlElement htmlElement2 = browser.Document.CreateElement(ProtectedStrings.Get(-1389847100 ^ 1536955340 ^ -157281336));
			((IHTMLScriptElement)browser.Document.GetElementById(ProtectedStrings.Get(1627136161 ^ 1625865585)).DomElement).text = Resources.DisableSelection;
			((IHTMLStyleSheet)((IfacesEnumsStructsClasses.IHTMLDocument2)browser.Document.DomDocument).createStyleSheet("", 0)).cssText = Resources.RCP;
		}

		/// <summary>
		/// Called from page script; it sets ShowFinishScreen and closes the form.
		/// </summary>
		public void LearnMore()
		{
			ShowFinishScreen = true;
			Close();
		}

		/// <summary>
		/// Called from page script; the form stays open.
		/// </summary>
		public void BuyNow()
		{
			cGlobal.BuyNow();
		}

		public void ShowRegistration()
		{
			ShowRegistrationForm = true;
			Close();
		}

		/// <summary>
		/// Base disposal also disposes the browser, because it is a child control.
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
		/// Creates a 568 by 375 client area filled by the browser with scrollbars off, no border
		/// and no taskbar entry, centred on the parent. AutoScaleMode None keeps these pixel sizes
		/// unscaled.
		/// </summary>
		private void InitializeComponent()
		{
			browser = new WebBrowser();
			SuspendLayout();
			browser.Dock = DockStyle.Fill;
			browser.Location = new Point(0, 0);
			browser.MinimumSize = new Size(20, 20);
			browser.Name = ProtectedStrings.Get((208308073 + -318151294) ^ -110715575);
			browser.ScrollBarsEnabled = false;
			browser.Size = new Size(568, 375);
			browser.TabIndex = 0;
			base.AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(568, 375);
			base.Controls.Add(browser);
			base.Font = new Font(ProtectedStrings.Get((1005312157 >> 3) ^ 124258985), 8.25f);
			base.FormBorderStyle = FormBorderStyle.None;
			Name = ProtectedStrings.Get((-939268833 >> 3) ^ -116060487);
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			Text = ProtectedStrings.Get((-1450252885 - -11001797) ^ -1440499862);
			ResumeLayout(false);
		}
	}
}
