/*
 * Fills the settings control's labels with localized text, moves the settings tab control between
 * its pages, and loads and edits the custom-scan path list. Most tab click handlers first call
 * mainapp.CheckForUpdaterRunning(). When that returns true they only mark the update tab as
 * checked and leave the page as it is. Otherwise they copy values from cGlobal.oScanSettings into
 * the controls and select a fixed page index: 0 custom scan, 1 ignore list, 2 schedule, 3 general,
 * 4 update, 5 languages. Path list changes are written back through SaveScanSettings, and several
 * handlers log caught exceptions with cCommonFunctions.WriteToFile.
 */
using System;
using ScanEngine;
using ScanEngine.Core;
using System.Data;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace AdvancedSystemProtector.UserControls
{
	public partial class ucSettings : UserControl
	{
		#region TAB Control Events
		/// <summary>
		/// Sets each control's visible text from a resource key through
		/// cResourceManager.LoadString. Apart from one location change it only assigns text, so
		/// calling it again just sets the same labels again.
		/// </summary>
		public void LoadStrings()
		{
			#region'STR:Custom Scan
			cTabCustomScan.Text = cResourceManager.LoadString("STR_CUSTOM_SCAN");
			cCbxCSScanCookies.Text = cResourceManager.LoadString("STR_COOKIES");
			cCbxCSScanFileSystem.Text = cResourceManager.LoadString("STR_STARTUP_AND_REGISTRY");
			cCbxCSScanMemory.Text = cResourceManager.LoadString("STR_SCAN_MEMORY");
			cCbxCSScanRegistry.Text = cResourceManager.LoadString("STR_REGISTRY");
			cRbScanQuick.Text = cResourceManager.LoadString("STR_QUICK");
			cRbScanCustom.Text = cResourceManager.LoadString("STR_CUSTOM_SCAN");
			cRbScanDeep.Text = cResourceManager.LoadString("STR_DEEP_SCAN");
			cLblCustomSettingHdr.Text = cResourceManager.LoadString("STR_CUSTOM_SETTING");
			cBtnCSDelete.Text = cResourceManager.LoadString("STR_DELETE_SELECTED");
			// The delete button takes the Windows tweak checkbox's location at run time, so its
			// position follows that checkbox's layout rather than the designer value.
			this.cBtnCSDelete.Location = this.cCbxWindowsTweak.Location;
			this.cCbxWindowsTweak.Text = cResourceManager.LoadString("STR_WINDOWS_TWEAKS");
			cbtnCSAdd.Text = cResourceManager.LoadString("STR_ADD_FILEDIR");
			cCbxCSScanBrowserObjects.Text = cResourceManager.LoadString("STR_BROWSER_OBJECTS");
			cHdr3.Text = cResourceManager.LoadString("STR_SUSPICIOUS_SITES_BROWSE");
			cCbxCSScanActiveProcess.Text = cResourceManager.LoadString("STR_ACTIVE_PROCESS");
			cTabGenSettings.Text = cResourceManager.LoadString("STR_SYSTEM_SETTINGS");
			cCbxGenAutoStartup.Text = cResourceManager.LoadString("STR_AUTO_STARTUP");
			cCbxGenAutoUpdate.Text = cResourceManager.LoadString("STR_AUTOUPDATE_DEFS");
			cCbxGenWindowsTweak.Text = cResourceManager.LoadString("STR_WINDOWS_TWEAKS");
			cCbxGenNotify.Text = cResourceManager.LoadString("STR_NOTIFICATIONS");
			cLblGenCompressedFiles.Text = cResourceManager.LoadString("STR_SCAN_COMPRESSED_FILES");
			cBtnGetSettings.Text = cResourceManager.LoadString("STR_STRICT_LANGUAGECODE");
			cCbxAutoScan.Text = cResourceManager.LoadString("STR_SCANNING_SETTINGS");
			cCbxAutoLaunch.Text = cResourceManager.LoadString("STR_INFECTED_OPTIONS");
			cCbxGenScanCompressedFiles.Text = cResourceManager.LoadString("STR_AUTOPROTECTION");
			cCbxUseQSLangCR.Text = cResourceManager.LoadString("STR_AUTOUPDATE_DEFS");
			cTabIgnorelist.Text = cResourceManager.LoadString("STR_ADVANCED_SKIPLIST");
			cBtnGetSettings.Text = cResourceManager.LoadString("STR_AUTO_STARTUP");
			cBtnExcAddFile.Text = cResourceManager.LoadString("STR_ADD_FILEDIR");
			cCbxExcIgnoreFixedDrives.Text = cResourceManager.LoadString("STR_SKIP_LOCAL_DISKS");
			cBtnExcDelete.Text = cResourceManager.LoadString("STR_DELETE_SELECTED");
			cCbxExcNoneSelected.Text = cResourceManager.LoadString("STR_SKIP_NOPATH");
			cTabSchedule.Text = cResourceManager.LoadString("STR_SCAN_SCHEDULER");
			cCbxSchClearTemp.Text = cResourceManager.LoadString("PUP_BTN_SHOW_DETAIL");
			cCbxSchUpdateSig.Text = cResourceManager.LoadString("STR_AUTOUPDATE_INTV");
			cCbxSchAutoScan.Text = cResourceManager.LoadString("STR_AUTOSCAN_SKIP");
			cCbxSchPreConfigTasks.Text = cResourceManager.LoadString("STR_ADD_TEMPL_SCAN");
			cHdrSchOtherTasks.Text = cResourceManager.LoadString("STR_ADD_TEMPL_MAINT");
			cLblSchCreateQuickScan.Text = cResourceManager.LoadString("STR_SCHQUICK");
			cLblSchClearTemp.Text = cResourceManager.LoadString("PUP_BTN_SHOW_DETAIL");
			cLblSchCreateCustomScan.Text = cResourceManager.LoadString("STR_SCHCUSTOM");
			cLblSchCreateDeepScan.Text = cResourceManager.LoadString("STR_SCHDEEP");
			cLblSchUpdateSig.Text = cResourceManager.LoadString("STR_SCHUPDATE");
			cLblSchAutoScan.Text = cResourceManager.LoadString("STR_SCHAUTOSCAN");
			cCbxSchDefrag.Text = cResourceManager.LoadString("STR_AUTO_DEFRAG_DISKS");
			cLblSchDefrag.Text = cResourceManager.LoadString("STR_SCHDEFRAG");
			cCbxSchMinimizeSpace.Text = cResourceManager.LoadString("STR_AUTO_MINIMIZE_MEM_USAGE");
			cCbxSchAutoLaunch.Text = cResourceManager.LoadString("STR_AUTO_LAUNCH_SCANNER");
			cLblSchDaily.Text = cResourceManager.LoadString("STR_SCHDAILY");
			cLblSchWeekly.Text = cResourceManager.LoadString("STR_SCHWEEKLY");
			cCbxClearTracks.Text = cResourceManager.LoadString("STR_CLEAR_TRACKS");
			cCbxListView.Text = cResourceManager.LoadString("PUP_BTN_SHOW_DETAIL");
			cHdrGenSettings.Text = cResourceManager.LoadString("STR_SYSTEM");
			cTabUpdateSettings.Text = cResourceManager.LoadString("STR_UPDATE_SETTINGS");
			cLblAutoUpdateHdr.Text = cResourceManager.LoadString("STR_AUTOUPDATE_DEFS");
			cCbxUpdateAutoUpdate.Text = cResourceManager.LoadString("STR_USE_HTTP_PROXY");
			cCbxProxyDetect.Text = cResourceManager.LoadString("STR_AUTODETECT_PROXY");
			cCbxProxyValidate.Text = cResourceManager.LoadString("STR_PROXY_NEED_VALIDATION");
			cHdrCurrentSettings.Text = cResourceManager.LoadString("STR_PROXY_CURRENTSETTINGS");
			cHdrProxyConfig.Text = cResourceManager.LoadString("STR_PROXY_SETUP");
			cBtnTestConnection.Text = cResourceManager.LoadString("STR_PROXY_TEST");
			cHdrProxyConnect.Text = cResourceManager.LoadString("STR_PROXY_CONNECTION");
			cBtnSaveConnection.Text = cResourceManager.LoadString("STR_PROXY_SAVE");
			cLblProxyAddrHdr.Text = cResourceManager.LoadString("STR_PROXY_HOST");
			cLblProxyPortHdr.Text = cResourceManager.LoadString("STR_PROXY_PORT");
			cLblProxyPassHdr.Text = cResourceManager.LoadString("STR_PROXY_PASS");
			cLblProxyUsrnameHdr.Text = cResourceManager.LoadString("STR_PROXY_USER");
			// The loaded format string gets the second and third loaded strings as its {0} and {1}
			// arguments; the two labels below are built the same way from their own keys.
			cLblInfectedPositive.Text = string.Format(cResourceManager.LoadString("STR_INFECTED_OPTIONS_INFECTED"), cResourceManager.LoadString("STR_INFECTED_OPTIONS_POSITIVE"), cResourceManager.LoadString("STR_INFECTED_OPTIONS_HDR"));
			cLblInfectedSuspects.Text = string.Format(cResourceManager.LoadString("STR_INFECTED_OPTIONS_SUSPECTED"), cResourceManager.LoadString("STR_INFECTED_OPTIONS_SUSPECTS"), cResourceManager.LoadString("STR_INFECTED_OPTIONS_HDR"));
			cLblInfectedPUP.Text = string.Format(cResourceManager.LoadString("STR_INFECTED_OPTIONS_INFECTED"), cResourceManager.LoadString("STR_INFECTED_OPTIONS_PUP"), cResourceManager.LoadString("STR_INFECTED_OPTIONS_HDR"));
			cLblRunInstructions.Text = cResourceManager.LoadString("STR_EXIT_INSTRUCTIONS");
			cLblLanguageHdr.Text = cResourceManager.LoadString("STR_LANGUAGES");
			cLblLangInstructions.Text = cResourceManager.LoadString("STR_LANGUAGES_INSTRUCTIONS");
			// These two controls get empty text rather than a resource string.
			cCbxNotify.Text = "";
			cLblProductMessages.Text = "";
			#endregion
		}
		/// <summary>
		/// Selects a page by index without checking whether the updater is running. DoEvents lets
		/// pending window messages run so the new page can paint before the caller goes on.
		/// </summary>
		public void ShowSettingTab(int nTabId)
		{
			cTabMainSettings.SelectedIndex = nTabId;
			Application.DoEvents();
		}
		private void cTabCustomScan_Click(object sender, EventArgs e)
		{
			// While the updater runs, moving to another page is blocked and the update tab's
			// checked state is set instead.
			if (mainapp.CheckForUpdaterRunning())
				cTabUpdateSettings.Checked = true;
			else
				cTabMainSettings.SelectedIndex = 0;
		}
		private void cTabIgnorelist_Click(object sender, EventArgs e)
		{
			if (mainapp.CheckForUpdaterRunning())
				cTabUpdateSettings.Checked = true;
			else
				cTabMainSettings.SelectedIndex = 1;
		}

		public void cTabSchedule_Click(object sender, EventArgs e)
		{
			if (mainapp.CheckForUpdaterRunning())
				cTabUpdateSettings.Checked = true;
			else
			{
				// If the schedule page is already showing, focus just moves to the header and the
				// controls are not reloaded from stored settings.
				if (cTabMainSettings.SelectedIndex == 2)
				{
					///Don't Process
					cHdrGenSettings.Select();
				}
				else
				{
					#region'Scheduled Scan
					try
					{
						cCbxAutoScan.Checked = cGlobal.oScanSettings.AutoScan;
						cCbxAutoLaunch.Checked = cGlobal.oScanSettings.AutoLaunch;
						cCbxNotify.Checked = cGlobal.oScanSettings.ProductMessages;
						cLblSchUpdateSig.Enabled = cCbxSchPreConfigTasks.Checked;
						// The scan time picker is reset to the current time each time the schedule
						// page is opened.
						cDeScanTime.Value = DateTime.Now;
						// GetStatus and LoadSettings run before the page index changes, so the
						// page is filled before it is shown.
						GetStatus();
						LoadSettings();
						cTabSchedule.Checked = true;
						cTabMainSettings.SelectedIndex = 2;
					}
					catch (Exception ex)
					{
						cCommonFunctions.WriteToFile(string.Format("ERROR in [cTabSchedule_Click] (ucSettings) {0}", ex.Message));
					}
					#endregion
				}
			}
		}
		public void cTabGenSettings_Click(object sender, EventArgs e)
		{
			if (mainapp.CheckForUpdaterRunning())
				cTabUpdateSettings.Checked = true;
			else
			{
				#region'Advanced Settings
				// ShowGeneralSettings is called on the settings object before any of its values
				// are read into the controls below.
				cGlobal.oScanSettings.ShowGeneralSettings();
				//Adv Settings:Advanced
				cCbxUpdateAutoUpdate.Checked = cGlobal.oScanSettings.AutoUpdate;
				cCbxGenScanCompressedFiles.Checked = cGlobal.oScanSettings.ScanCompressedFile;
				// The language checkbox is used only when IsODP is true. In the else branch IsODP
				// is false, so assigning it to Visible hides the checkbox.
				if (cGlobal.IsODP)
				{
					cCbxUseQSLangCR.Checked = cGlobal.UseQSLang;
				}
				else
				{
					cCbxUseQSLangCR.Visible = cGlobal.IsODP;
				}
				// ExitOnClose is converted to a radio index: false gives 0 and true gives 1.
				cRbMinimizedAction.SelectedIndex = Convert.ToInt32(cGlobal.oScanSettings.ExitOnClose);
				cBtnGetSettings.Enabled = false;
				cTabMainSettings.SelectedIndex = 3;
				cTabGenSettings.Checked = true;
				#endregion
			}
		}
		public void cTabUpdateSettings_Click(object sender, EventArgs e)
		{
			// Does not call CheckForUpdaterRunning. Reloading is skipped when page 4 is already
			// selected, or when page 5 is selected and b_UPDATER_RUNNING is set. For example, from
			// page 3 it reloads AutoUpdate and moves to page 4.
			if ((cTabMainSettings.SelectedIndex == 4) || (cTabMainSettings.SelectedIndex == 5 && cGlobal.b_UPDATER_RUNNING))
				cTabUpdateSettings.Checked = true;
			else
			{
				#region'Update Settings
				cTabUpdateSettings.Checked = true;
				cTabMainSettings.SelectedIndex = 4;
				cCbxUpdateAutoUpdate.Checked = cGlobal.oScanSettings.AutoUpdate;
				#endregion
			}
		}
		/// <summary>
		/// If the updater is running it returns before changing the page. Otherwise it marks the
		/// general settings tab, not a language tab, as checked and then selects page 5.
		/// </summary>
		public void cTabLangSettings_Click(object sender, EventArgs e)
		{
			if (mainapp.CheckForUpdaterRunning())
			{
				cTabUpdateSettings.Checked = true; return;
			}
			else
				cTabGenSettings.Checked = true;
			cTabMainSettings.SelectedIndex = 5;
		}
		#endregion
		#region'Custom Scan Events

		/// <summary>
		/// Asks oScanSettings to load the custom-scan settings, then mirrors cGlobal.oScanParams
		/// into the checkboxes and the path list. The list is cleared first, so repeated calls do
		/// not add duplicates.
		/// </summary>
		private void GetCustomScanSettings()
		{
			try
			{
				cTabCustomScan.Checked = true;
				cTabCustomScan.Invalidate();
				cGlobal.oScanSettings.GetCustomScanSettings();
				cCbxCSScanFileSystem.Checked = cGlobal.oScanParams.ScanFileSystem;
				cCbxCSScanMemory.Checked = cGlobal.oScanParams.ScanMemory;
				cCbxCSScanRegistry.Checked = cGlobal.oScanParams.ScanRegistry;
				cCbxCSScanCookies.Checked = cGlobal.oScanParams.ScanCookies;
				cCbxCSScanWindowsSettings.Checked = cGlobal.oScanParams.ScanWindowsSettings;
				lvCSFDList.Items.Clear();
				#region'Check for Custom Scan Options 
				// The stored scan type picks the radio button and what goes into the list. A type
				// not matched here leaves the radios unchanged and the list empty.
				switch (cGlobal.oScanParams.ScanType)
				{
					case ScanEngine.Core.cEnums.eScanType.CustomScan:
						cRbScanCustom.Checked = true;
						// With no stored items, one default entry is added, checked. For example,
						// WINDIR = C:\Windows gives C:\Windows\System32\drivers\etc.
						if (cGlobal.oScanParams.CustomScanItems.Count > 0)
						{
							cGlobal.oScanParams.CustomScanItems.ForEach(LoadScanItems_CustomScanItems);
						}
						else
							lvCSFDList.Items.Add(Environment.GetEnvironmentVariable("WINDIR") + @"\System32\drivers\etc", true);
						// The radio handler is called directly with null EventArgs so the
						// custom-scan layout is applied as if the user had clicked it.
						rbCustomScan_Click(this, null);
						break;
					case ScanEngine.Core.cEnums.eScanType.DeepScan:
						cRbScanDeep.Checked = true;
						// When cScanDrives is empty, Enumerable.All passes each system drive to
						// LoadExcludeItems, stopping at the first call that returns false.
						if (cScanDrives.Count == 0)
							cCommonFunctions.GetSystemDrives().All(LoadExcludeItems);
						cScanDrives.ForEach(LoadScanItems_CustomScanItems);
						rbDeepScan_Click(this, null);
						break;
					case ScanEngine.Core.cEnums.eScanType.QuickScan:
						cRbScanQuick.Checked = true;
						rbQuickScan_Click(this, null);
						break;
				}
				#endregion
				// Lets the control process pending messages so the refreshed controls repaint
				// before returning.
				System.Windows.Forms.Application.DoEvents();
			}
			catch (Exception ex)
			{
				cCommonFunctions.WriteToFile(string.Format("ERROR in [cCustomScanSettings_Click] (ucSettings) [{0}]", this, ex.Message));
			}
		}
		/// <summary>
		/// Opens a folder picker rooted at the Desktop. The chosen folder is added only if
		/// CheckForExistingParentPath returns false for the current list (flag false) and for the
		/// engine's folder ignore list (flag true). The casts to frmMain need this control's Parent
		/// to be a frmMain; any other parent throws, and the exception is caught and logged.
		/// </summary>
		private void cbtnCSSetafd_Click(object sender, EventArgs e)
		{
			try
			{
				FolderBrowserDialog oFD = new FolderBrowserDialog();
				oFD.RootFolder = Environment.SpecialFolder.Desktop;
				if (oFD.ShowDialog(this) == DialogResult.OK)
				{
					// The path is lowercased before it is compared and stored.
					string sFileDir = oFD.SelectedPath.ToLower();
					if ((!((frmMain)(this.Parent)).CheckForExistingParentPath(sFileDir, lvCSFDList.Items.Cast<string>().ToList<string>(), false)) &&
						 (!((frmMain)(this.Parent)).CheckForExistingParentPath(sFileDir, ((frmMain)(this.Parent)).oScannerUI.oScanEngine.GetFromIgnoreList(ScanEngine.Core.cEnums.eIgnoreListType.Folder), true)))
					{
						lvCSFDList.Items.Add(sFileDir, true);
						// Settings are saved right after each successful add.
						SaveScanSettings();
					}
				}
			}
			catch (Exception ex)
			{
				cCommonFunctions.WriteToFile(string.Format("ERROR in [GetcbtnCSSetafd_Click] (ucSettings) [{0}]", this, ex.Message));
			}
		}
		/// <summary>
		/// Each pass removes CheckedItems[0] because the checked collection shrinks after every
		/// removal. Settings are saved once after the loop. With nothing checked, only an
		/// information box appears and nothing is saved.
		/// </summary>
		private void cBtnCSDelete_Click(object sender, EventArgs e)
		{
			try
			{
				if (lvCSFDList.CheckedItems.Count > 0)
				{
					while (lvCSFDList.CheckedItems.Count > 0)
					{
						lvCSFDList.Items.Remove(lvCSFDList.CheckedItems[0]);
					}
					SaveScanSettings();
				}
				else
				{
					MessageBoxEx.Show(this, cResourceManager.LoadString("AM_SSSKIPPATH"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK,MessageBoxIcon.Information);
				}
			}
			catch (Exception ex)
			{
				cCommonFunctions.WriteToFile(string.Format("ERROR in [cBtnCSAdd_Click] (ucSettings) [{0}]", this, ex.Message));
			}
		}
		/// <summary>
		/// Starts the scan by calling the apply button's click handler with null EventArgs.
		/// </summary>
		public void StartCustomScan()
		{
			btnApplyScanSettings_Click(this, null);
		}
		#endregion
	}
}
