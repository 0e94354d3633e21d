using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using IfacesEnumsStructsClasses;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;


namespace AdvancedSystemProtector.Nags
{
	/// <summary>
	/// Windows Settings Dialog
	/// </summary>
	/// 
	[ComVisible(true)]
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class frmWindowsSettings : Form
	{
		#region Members

		// Instantiate Required objects
		private CUtils m_oUtility = new CUtils();
		private Dictionary<string, List<cFoundItems>> m_DtResultsOfWinSettings;

		/// <summary>
		/// Suffix appended to the resource keys of the rule texts
		/// </summary>
		public string Windows_Suffux_for_ini_key;

		private IContainer components = null;
		private WebBrowser webBrowserResults;

		#endregion

		#region Properties

		/// <summary>
		/// Property Get Windows settings results
		/// </summary>
		public Dictionary<string, List<cFoundItems>> DtResultsOfWinSettings
		{
			get { return m_DtResultsOfWinSettings; }
			set { m_DtResultsOfWinSettings = value; }
		}

		#endregion


		/// <summary>
		/// Constructor
		/// </summary>
		public frmWindowsSettings()
		{
			//Initialize members
			DtResultsOfWinSettings = new Dictionary<string, List<cFoundItems>>();

			//Initialize additional key value 
			Windows_Suffux_for_ini_key = String.Empty;

			InitializeComponent();

			// Register Event handlers
			webBrowserResults.AllowWebBrowserDrop = false;
			webBrowserResults.IsWebBrowserContextMenuEnabled = true;
			webBrowserResults.WebBrowserShortcutsEnabled = false;
			// The page script calls the public methods of this form, such as CloseMain and
			// OpenHelpLink. The ComVisible attribute on the class is needed for that.
			webBrowserResults.ObjectForScripting = this;
			webBrowserResults.ScriptErrorsSuppressed = cGlobal.bScriptErrorsSuppressed;
			webBrowserResults.DocumentCompleted += webBrowserResults_DocumentCompleted_Handler;
			webBrowserResults.PreviewKeyDown += webBrowserResults_PreviewKeyDown_Handler;
			// Loading starts here, so DocumentCompleted later calls back into this form; the
			// ObjectForScripting and handlers set above must already be in place by then.
			webBrowserResults.DocumentText = Properties.Resources.DLG_Windows_Settings;

			//Initialize additional key value 
			Windows_Suffux_for_ini_key = String.Empty;

			//Initialize additional key value for English only
			if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2)
			{
				if (cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English)
				{
					// The suffix is applied only on Windows 8 and later (NT 6.2 and up) with
					// English selected. Every rule name and description key then gets "_win8"
					// appended, so those keys must exist in the resources.
					Windows_Suffux_for_ini_key = "_win8";
				}
			}

		}


		/// <summary>
		/// WebBrowser Event Handler - to open help at cGlobal help url
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void webBrowserResults_PreviewKeyDown_Handler(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				// F1 opens the general help topic, whichever row has focus.
				Process.Start(cGlobal.GetWebHelpUrl(cGlobal.GetHelpTopic(), true));
				return;
			}
		}


		/// <summary>
		/// Sets the script texts of the page
		/// </summary>
		private void InitializePageScripts()
		{
			// These two locals are not used by the code below.
			var head = webBrowserResults.Document.GetElementsByTagName("head")[0];
			var scriptEl = webBrowserResults.Document.CreateElement("script");
			var element2 = (HtmlElement)webBrowserResults.Document.GetElementById("disabled");
			var element = (HtmlElement)webBrowserResults.Document.GetElementById("alt_text");
			var script = (IHTMLScriptElement)element.DomElement;
			script.text = Properties.Resources.alttxt;
			var script2 = (IHTMLScriptElement)element2.DomElement;
			script2.text = Properties.Resources.DisableSelection;
		}


		/// <summary>
		/// Handles the DocumentCompleted event of the webBrowserResults control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="WebBrowserDocumentCompletedEventArgs"/> instance containing the event data.</param>
		private void webBrowserResults_DocumentCompleted_Handler(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			try
			{
				// The inline script elements "alt_text" and "disabled" must exist in the page
				// before the functions below are invoked.
				InitializePageScripts();

				// Invoke script function to give language
				webBrowserResults.Document.InvokeScript("SetLangID", new String[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv });

				// Invoke script function to give strings
				webBrowserResults.Document.InvokeScript("SetStrings", GetStrings());
				
				// Invoke script function to populate results
				AddWindowSettingResults();
			}
			catch (Exception ex)
			{
				m_oUtility.WriteToFile(String.Format("{0} - An exception occurred: {1}", this, ex.Message));
			}
		}


		/// <summary>
		/// To perform all operation for add results in window settings list 
		/// </summary>
		public void AddWindowSettingResults()
		{
			try
			{
				foreach (KeyValuePair<string, List<cFoundItems>> entry in DtResultsOfWinSettings)
				{
					foreach (cFoundItems foundWinSettingItem in entry.Value)
					{
						webBrowserResults.Document.InvokeScript("AddWindowsSettingResultRow",
							   new object[] 
							  {
								
								cResourceManager.LoadString(EnumUtils.DBGeneralValueOf(foundWinSettingItem.WindowsSettingSection) + 
								Windows_Suffux_for_ini_key), //Rule Name
								cResourceManager.LoadString(EnumUtils.DescriptionValueOf(foundWinSettingItem.WindowsSettingSection) +
								Windows_Suffux_for_ini_key), //Rule Description
								foundWinSettingItem.WindowsSettingSection.ToString(), //Action needed
								(((foundWinSettingItem.ActionPerformed == cEnums.eActionType.Ignored) ||
								(foundWinSettingItem.ActionPerformed == cEnums.eActionType.Skipped)) ? false : true) //Expanded or not
							  }
						);
					}
				}
			}
			catch (Exception ex)
			{
				m_oUtility.WriteToFile(String.Format("{0} - An exception occurred: {1}", this, ex.Message));
			}
		}


		/// <summary>
		/// To get all string
		/// </summary>
		/// <returns>To return array of string</returns>
		public String[] GetStrings()
		{
			// Instantiate required objects
			var aryStrings = new List<String>();
			try
			{
				// The page reads these strings by position, so their order must match what
				// SetStrings expects.
				aryStrings.Add(cResourceManager.LoadString("WINDOWS_SETTINGS_RULE"));
				aryStrings.Add(cResourceManager.LoadString("WINDOWS_SETTINGS_RULE_DESC"));
				aryStrings.Add(cResourceManager.LoadString("WINDOWS_SETTINGS_CONFIGURE"));
				aryStrings.Add(cResourceManager.LoadString("GBL_WINDOW_INTERNET_PROTECTION_OPTIONS"));
				// This is the total count of found items across all sections. For example,
				// sections with 2 and 3 items give "5".
				aryStrings.Add(m_DtResultsOfWinSettings.Sum(x => x.Value.Count).ToString());
				aryStrings.Add(cResourceManager.LoadString("BOOTUP_LOCATION_DELETE_SUMMARY_INFO_HEADER"));
				aryStrings.Add(cResourceManager.LoadString("ANALYSIS_SUMMARY"));
				aryStrings.Add(cResourceManager.LoadString("WINDOWS_DETECTED_CAPITAL"));
			}
			catch (Exception ex)
			{
				m_oUtility.WriteToFile(String.Format("{0} - An exception occurred: {1}", this, ex.Message));
			}
			// If a lookup throws, the array holds only the strings added before the failure.
			return aryStrings.ToArray<String>();
		}


		/// <summary>
		/// To close Window
		/// </summary>
		public void CloseMain()
		{
			try
			{
				for (int iCounter = 0; iCounter < DtResultsOfWinSettings.Count; iCounter++)
				{
					for (int iLoop = 0; iLoop < DtResultsOfWinSettings.ElementAt(iCounter).Value.Count; iLoop++)
					{
						// Each row's checkbox id is "chk_" followed by the enum name of its
						// section. A ticked box marks the item NoActionTaken, and an unticked one
						// marks it Skipped. If the element is missing, the resulting exception
						// stops the loop before Close, so the dialog stays open.
						if (!Convert.ToBoolean(webBrowserResults.Document.GetElementById("chk_" + DtResultsOfWinSettings.ElementAt(iCounter).Value[iLoop].WindowsSettingSection)
							.GetAttribute("checked")))
						{
							DtResultsOfWinSettings.ElementAt(iCounter).Value[iLoop].ActionPerformed =
							cEnums.eActionType.Skipped;
						}
						else
						{
							DtResultsOfWinSettings.ElementAt(iCounter).Value[iLoop].ActionPerformed =
							cEnums.eActionType.NoActionTaken;
						}
					}
				}

				// Close is reached only after every item has been given an action.
				Close();
			}
			catch (Exception ex)
			{
				m_oUtility.WriteToFile(String.Format("{0} - An exception occurred: {1}", this, ex.Message));
			}
		}


		/// <summary>
		/// To open help link
		/// </summary>
		/// <param name="sId">Window setting rule section</param>
		public void OpenHelpLink(string sId)
		{
			try
			{
				if (sId.IndexOf("gvw") != -1)
				{
					// This skips the "gvw" marker plus one separator character. For example,
					// "row_gvw_Firewall" becomes "Firewall". The rest must exactly match an
					// eWindowsSettingSection name, or Enum.Parse throws and the exception is only
					// logged.
					sId = sId.Substring(sId.IndexOf("gvw") + 4);
				}
				cEnums.eWindowsSettingSection eWinSettingSection = (cEnums.eWindowsSettingSection)Enum.Parse(typeof(cEnums.eWindowsSettingSection), sId);

				// Sections without a URL open nothing.
				if (!string.IsNullOrEmpty(EnumUtils.URLValueOf(eWinSettingSection)))
				{
					Process.Start(EnumUtils.URLValueOf(eWinSettingSection));
				}
			}
			catch (Exception ex)
			{
				m_oUtility.WriteToFile(String.Format("{0} - An exception occurred: {1}", this, ex.Message));
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">Disposing.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			this.webBrowserResults = new WebBrowser();
			this.SuspendLayout();
			// 
			// webBrowserResults
			// 
			this.webBrowserResults.Dock = DockStyle.Fill;
			this.webBrowserResults.Location = new Point(0, 0);
			this.webBrowserResults.Margin = new Padding(0);
			this.webBrowserResults.MinimumSize = new Size(20, 20);
			this.webBrowserResults.Name = "webBrowserResults";
			this.webBrowserResults.ScrollBarsEnabled = false;
			this.webBrowserResults.Size = new Size(736, 389);
			this.webBrowserResults.TabIndex = 2;
			// 
			// frmWindowsSettings
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(736, 389);
			this.Controls.Add(this.webBrowserResults);
			this.Font = new Font(Control.DefaultFont.FontFamily, 12F, FontStyle.Regular, GraphicsUnit.Pixel);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = "frmWindowsSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "frmWindowsSettings";
			this.ResumeLayout(false);
		}
	}
}
