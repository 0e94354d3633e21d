/*
 * A WinForms control that shows the post-clean HTML page in an embedded browser and fills it with
 * localized text. InitControl configures the browser, exposes this control to page script and
 * loads the page. When the page finishes loading, a selection-blocking script is written into it,
 * and then refreshDetails passes the language abbreviation and the GetStrings array to page
 * functions. refreshDetails also styles one element according to the language and IsTppsInstalled.
 * Page script can reach public members such as LoadScheduler, which switches the parent form to
 * its schedule settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using AdvancedSystemProtector.Properties;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Linq;
using IfacesEnumsStructsClasses;
using System.Windows.Forms.Design;
using System.Security;

namespace AdvancedSystemProtector.UserControls
{
    /// <summary>
    /// The WebBrowser control only accepts a COM-visible object as ObjectForScripting, so
    /// ComVisible is needed for InitControl to assign this instance.
    /// </summary>
    [ComVisible(true), PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class ucFinishClean : UserControl
	{
		/// <summary>
		/// utils is created first because refreshDetails logs its failures through it.
		/// </summary>
		public ucFinishClean()
		{
			this.utils = new CUtils();
			InitializeComponent();
		}

		/// <summary>
		/// Call this once after construction. The handlers are attached before DocumentText is set
		/// so the completion of this page is observed, and a second call would attach each handler
		/// again.
		/// </summary>
		public void InitControl()
		{
			Browser.AllowWebBrowserDrop = false;
			Browser.IsWebBrowserContextMenuEnabled = true;
			Browser.WebBrowserShortcutsEnabled = false;
			Browser.ObjectForScripting = this;
			Browser.ScriptErrorsSuppressed = cGlobal.ENABLE_SCRIPT_DEBUGGING;
			Browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.Browser_DocumentCompleted);
			Browser.PreviewKeyDown += new PreviewKeyDownEventHandler(this.Browser_PreviewKeyDown);
			Browser.DocumentText = Resources.DLG_FINISH_CLEANED;
		}

		private void Browser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// F1 opens the language-specific help URL with the system's default handler.
			if (e.KeyCode == Keys.F1)
			{
				Process.Start(cGlobal.GetLanguageSpecUUrl(cGlobal.GetWhatsThisURL(), true));
			}
		}

		private void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// The selection script is written into the page before refreshDetails calls the page
			// functions.
			this.DisableSelection();
			this.refreshDetails();
		}

		/// <summary>
		/// Any exception, such as a page function or element that is missing, is caught and written
		/// to the log with this control and the message, so the host form keeps running.
		/// </summary>
		public void refreshDetails()
		{
			try
			{
				this.Browser.Document.InvokeScript(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1097635687 ^ 1098386075), new string[]
				{
					cGlobal.oScanSettings.CurrentLangSettings.NameAbbv
				});
				this.Browser.Document.InvokeScript(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(506089575 - 1975013533) ^ -1469764748), this.GetStrings());
				// The first style applies when the language differs from one specific abbreviation
				// or when IsTppsInstalled is false. Only that abbreviation combined with
				// IsTppsInstalled selects the second style.
				if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv != XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(2067491031 + 492668423) ^ -1735630336) || !cGlobal.IsTppsInstalled)
				{
					this.Browser.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(778145615 ^ 779442561)).Style = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-734811657 << 1 ^ -1468824294);
				}
				else
				{
					this.Browser.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1587279458 ^ -1592509176 ^ -6611548)).Style = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(664905481 ^ 666202173);
				}
			}
			catch (Exception ex)
			{
				this.utils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(493551142 ^ 696607110 ^ 888883416), this, ex.Message));
			}
		}

		/// <summary>
		/// Always returns eight strings in a fixed order. The eighth is empty when IsTppsInstalled
		/// is false, so the other positions stay the same for the page function.
		/// </summary>
		public string[] GetStrings()
		{
			List<string> list = new List<string>();
			list.Add(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1660683570 ^ 1659425418)));
			list.Add(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(214400624 ^ 215198124)));
			list.Add(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2076650038 ^ 2065001148 ^ -13015172)));
			list.Add(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-655825134 ^ 654557379)));
			list.Add(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-143137302 ^ -144491080)));
			list.Add(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-324863383 ^ -323608033)));
			list.Add(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-243963189 << 2 ^ -977177674)));
			if (cGlobal.IsTppsInstalled)
			{
				list.Add(cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(571960971 ^ 570669197)));
			}
			else
			{
				list.Add("");
			}
			return list.ToArray();
		}

		private void DisableSelection()
		{
			// Takes the first element with the given tag name.
			HtmlElement htmlheadElement = this.Browser.Document.GetElementsByTagName(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1587279458 ^ -1592509176 ^ -6596898))[0];
			HtmlElement htmlscriptElement = this.Browser.Document.CreateElement(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~185702607 ^ -184878352));
			((IHTMLScriptElement)this.Browser.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1389847100 ^ 1536955340 ^ -157281320)).DomElement).text = Resources.DisableSelection;
		}

		/// <summary>
		/// Parent must be a frmMain. Any other parent makes the cast throw, and a null Parent
		/// causes a NullReferenceException.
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

		/// <summary>
		/// The browser fills the 758 by 436 control, with scroll bars disabled.
		/// </summary>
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
			this.Browser.TabIndex = 2;
			base.AutoScaleMode = AutoScaleMode.None;
			base.Controls.Add(this.Browser);
			base.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			base.Name = "ucFinishClean";
			base.Size = new Size(758, 436);
			base.ResumeLayout(false);
		}

		private CUtils utils;

		private IContainer components;

		private cWebBrowser Browser;
	}
}
