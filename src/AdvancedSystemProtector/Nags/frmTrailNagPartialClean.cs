/*
 * Shows a borderless, fixed-size HTML dialog for a scan where only some items were fixed, hosting
 * the page in a WebBrowser control whose script can call back into the form. The constructor
 * starts loading the page. When the document completes, the handler fills in a script element and
 * adds a style sheet, then calls page functions with the language abbreviation, localized strings,
 * three counts and the learn-more flag. LearnMore and ShowRegistration set a flag and close the
 * form, so the caller inspects ShowFinishScreen or ShowRegistrationForm afterward.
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
	public class frmTrailNagPartialClean : Form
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
		/// The three counts stay 0 when only the parameterless constructor runs; they are read only
		/// in Browser_DocumentCompleted.
		/// </summary>
		private int infectionCount = 0;

		private int threatLevelCount = 0;

		private int fixedCount = 0;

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

		public frmTrailNagPartialClean()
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
			// The load is asynchronous, and this page must define the functions that
			// Browser_DocumentCompleted invokes.
			browser.DocumentText = Resources.Dlg_NAG_AFTER_HTML_PARTIALCLEAN;
			ShowFinishScreen = false;
			// Changing this after loading completes has no effect, because the value is sent only
			// from the completed handler.
			ShowLearnMore = true;
		}

		/// <summary>
		/// Chains to the parameterless constructor, so the load is already started when the counts
		/// are stored. The handler reads them only when loading completes.
		/// </summary>
		public frmTrailNagPartialClean(int nInfectionCount, int imageThreatLevelCount, int nFixedCount)
			: this()
		{
			infectionCount = nInfectionCount;
			threatLevelCount = imageThreatLevelCount;
			fixedCount = nFixedCount;
		}

		/// <summary>
		/// Returns 20 strings that the page receives by position. The fifth and seventh entries
		/// pick one of two resource keys by comparing the current language abbreviation with a
		/// fixed value. The fifth, ninth and fifteenth entries replace a placeholder with the
		/// product name. The last entry is used directly, without a resource lookup.
		/// </summary>
		public string[] GetStrings()
		{
			return new List<string>
			{
				cResourceManager.LoadString(ProtectedStrings.Get(1696011591 ^ 1694745005)),
				cResourceManager.LoadString(ProtectedStrings.Get(1648023990 ^ 1647185078)),
				cResourceManager.LoadString(ProtectedStrings.Get(930900217 ^ 929611247)),
				cResourceManager.LoadString(ProtectedStrings.Get(-143137302 ^ -144533538)),
				cResourceManager.LoadString((cGlobal.oScanSettings.CurrentLangSettings.NameAbbv == ProtectedStrings.Get((-939268833 >> 3) ^ -116068227)) ? ProtectedStrings.Get(~1794437737 ^ -1793161416) : ProtectedStrings.Get(214400624 ^ 215198500)).Replace(ProtectedStrings.Get(1580277072 ^ 1579532702), cGlobal.GetProductNameFromDesc()),
				cResourceManager.LoadString(ProtectedStrings.Get(1097635687 ^ 1098400271)),
				cResourceManager.LoadString((cGlobal.oScanSettings.CurrentLangSettings.NameAbbv == ProtectedStrings.Get(1587279458 ^ -1592509176 ^ -6600780)) ? ProtectedStrings.Get((1381363027 << 4) ^ 625696738) : ProtectedStrings.Get(778145615 ^ 779442739)),
				cResourceManager.LoadString(ProtectedStrings.Get(-143137302 ^ -144494526)),
				cResourceManager.LoadString(ProtectedStrings.Get(-1324042133 ^ -1325282843)).Replace(ProtectedStrings.Get(633246214 ^ 631918280), cGlobal.GetProductNameFromDesc()),
				cResourceManager.LoadString(ProtectedStrings.Get((-939268833 >> 3) ^ -116092955)),
				cResourceManager.LoadString(ProtectedStrings.Get(~2115189895 ^ -2114447696)),
				cResourceManager.LoadString(ProtectedStrings.Get((1381363027 << 4) ^ 625607454)),
				cResourceManager.LoadString(ProtectedStrings.Get((467153177 >> 4) ^ 27874645)),
				cResourceManager.LoadString(ProtectedStrings.Get(148781699 ^ -558019577 ^ -696803106)),
				cResourceManager.LoadString(ProtectedStrings.Get(-1823571260 ^ -1822691146)).Replace(ProtectedStrings.Get(~1239242612 ^ -1237945275), cGlobal.GetProductNameFromDesc()),
				cResourceManager.LoadString(ProtectedStrings.Get(633246214 ^ 632021120)),
				cResourceManager.LoadString(ProtectedStrings.Get(1077368691 ^ 1076068611)),
				cResourceManager.LoadString(ProtectedStrings.Get(1696011591 ^ 1694745549)),
				cResourceManager.LoadString(ProtectedStrings.Get(1262551795 ^ 1263920539)),
				ProtectedStrings.Get(2019956448 ^ 2020800142)
			}.ToArray();
		}

		private void Browser_DocumentCompleted(object d, WebBrowserDocumentCompletedEventArgs e)
		{
			InjectPageAssets();
			// The language abbreviation is sent before the strings and counts.
			browser.Document.InvokeScript(ProtectedStrings.Get((52762566 - 474744491) ^ -422736665), new object[1]
			{
				cGlobal.oScanSettings.CurrentLangSettings.NameAbbv
			});
			// The string[] is passed as the params array, so each string arrives as a separate
			// script argument.
			browser.Document.InvokeScript(ProtectedStrings.Get(1648023990 ^ 1647185160), GetStrings());
			// The counts are sent as three separate arguments in the order infection, threat
			// level, fixed.
			browser.Document.InvokeScript(ProtectedStrings.Get(1077368691 ^ 1076069291), new object[3]
			{
				infectionCount,
				threatLevelCount,
				fixedCount
			});
			browser.Document.InvokeScript(ProtectedStrings.Get((485440102 << 2) ^ 1940495026), new object[1]
			{
				ShowLearnMore
			});
		}

		/// <summary>
		/// Sets the text of the script element found by id to Resources.DisableSelection and adds a
		/// style sheet whose CSS is Resources.RCP. If the page lacks an element with that id, the
		/// DomElement access throws.
		/// </summary>
		private void InjectPageAssets()
		{
			object htmlElement = browser.Document.GetElementsByTagName(ProtectedStrings.Get(664905481 ^ 666188477))[0];
			HtmlElement htmlElement2 = browser.Document.CreateElement(ProtectedStrings.Get(2019956448 ^ 2020772640));
			((IHTMLScriptElement)browser.Document.GetElementById(ProtectedStrings.Get(~(-2006438435) ^ 2005094386)).DomElement).text = Resources.DisableSelection;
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
			browser.Name = ProtectedStrings.Get(571960971 ^ 570564393);
			browser.ScrollBarsEnabled = false;
			browser.Size = new Size(568, 375);
			browser.TabIndex = 0;
			base.AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(568, 375);
			base.Controls.Add(browser);
			base.Font = new Font(ProtectedStrings.Get(~184858219 ^ -185714642), 8.25f);
			base.FormBorderStyle = FormBorderStyle.None;
			Name = ProtectedStrings.Get(-1737884684 ^ -1736668690);
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			Text = ProtectedStrings.Get(~1239242612 ^ -1237853551);
			ResumeLayout(false);
		}
	}
}
