/*
 * Handles the settings page's product-message and auto-launch options by turning them into
 * scheduled tasks and startup entries. GetStatus sets the two check boxes from whether those tasks
 * or startup entries exist. Ticking either box enables Save. btnOK_Click writes the choices into
 * cGlobal.oScanSettings, creates or removes the matching task or startup entry, then saves the
 * settings. CreateOrUpdateIPMSchedular builds command-line arguments for each eIPMScheduleStatus
 * and runs schtasks.exe or taskkill.exe hidden, waiting until it ends. IsWinVistaOrHigher picks
 * between task-scheduler and XP-style startup handling.
 */
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace AdvancedSystemProtector.UserControls
{
	public partial class ucSettings : UserControl
	{
		/// <summary>
		/// Blocks the caller until the launched tool exits. Any failure, such as the tool not
		/// starting, is caught and logged with the status name instead of being thrown.
		/// </summary>
		public void CreateOrUpdateIPMSchedular(ucSettings.eIPMScheduleStatus eUpdateSchedule)
		{
			try
			{
				// Only Create is gated: when ProductMessages is off no task is made, while every
				// other status runs regardless. btnOK_Click sets ProductMessages before asking for
				// Create, so this check sees the new choice.
				if (eUpdateSchedule == ucSettings.eIPMScheduleStatus.Create && !ScanEngine.cGlobal.oScanSettings.ProductMessages)
				{
					return;
				}
				string arguments = string.Empty;
				ProcessStartInfo startInfo;
				switch (eUpdateSchedule)
				{
				case ucSettings.eIPMScheduleStatus.Create:
					if (ScanEngine.cGlobal.cRegDetails.IsRegistered && !ScanEngine.cGlobal.cRegDetails.IsExpired)
					{
						// /f replaces an existing task with the same name, so saving again
						// overwrites it instead of failing. The task runs as SYSTEM every 360
						// minutes over a 24:00 window, which is four runs a day.
						// The task bears MP_IPM_SCHEDULE_NAME_NEW, the name GetStatus and Delete look for.
						arguments = string.Format("/create /f /ru SYSTEM /sc DAILY /tn \"{2}\" /tr \"\\\"{0}_{0}\\\" \\\"{3}\\\" \\\"{4}\\\"\" /ri 360 /du 24:00", new object[]
						{
							ScanEngine.cGlobal.BUILDID,
							21600,
							ScanEngine.cGlobal.MP_IPM_SCHEDULE_NAME_NEW,
							ScanEngine.cGlobal.GetApplicationVersion(),
							RemoveQuotes(ScanEngine.cGlobal.oScanSettings.LanguageCode),
							"NOTREG",
							RemoveQuotes(ScanEngine.cGlobal.cRegDetails.Key)
						});
					}
					else
					{
						arguments = string.Format("/create /f /ru SYSTEM /sc DAILY /tn \"{2}\" /tr \"\\\"{0}_{0}\\\" \\\"{3}\\\" \\\"{4}\\\"\" /ri 360 /du 24:00", new object[]
						{
							ScanEngine.cGlobal.BUILDID,
							21600,
							ScanEngine.cGlobal.MP_IPM_SCHEDULE_NAME_NEW,
							ScanEngine.cGlobal.GetApplicationVersion(),
							RemoveQuotes(ScanEngine.cGlobal.oScanSettings.LanguageCode),
							"NOTREG"
						});
					}
					break;
				case ucSettings.eIPMScheduleStatus.Show:
					if (ScanEngine.cGlobal.cRegDetails.IsRegistered && !ScanEngine.cGlobal.cRegDetails.IsExpired)
					{
						arguments = string.Format("Query /TN {0}_IPMScheduler /FO LIST", new object[]
						{
							ScanEngine.cGlobal.BUILDID,
							ScanEngine.cGlobal.GetApplicationVersion(),
							RemoveQuotes(ScanEngine.cGlobal.oScanSettings.LanguageCode),
							"NOT REGISTERED",
							RemoveQuotes(ScanEngine.cGlobal.cRegDetails.Key)
						});
					}
					else
					{
						arguments = string.Format("Query /TN {0}_IPMScheduler /FO LIST", new object[]
						{
							ScanEngine.cGlobal.BUILDID,
							ScanEngine.cGlobal.GetApplicationVersion(),
							RemoveQuotes(ScanEngine.cGlobal.oScanSettings.LanguageCode),
							"NOT REGISTERED"
						});
					}
					break;
				case ucSettings.eIPMScheduleStatus.Delete:
					arguments = string.Format("/delete /tn {0}_IPMScheduler /f", ScanEngine.cGlobal.BUILDID);
					break;
				case ucSettings.eIPMScheduleStatus.Enable:
					arguments = "/IM resetipmsch.exe /FI \"PID ne 4\" /F ";
					break;
				case ucSettings.eIPMScheduleStatus.Disable:
					arguments = "/DELETE /TN DUMMYTASK /F ";
					break;
				case ucSettings.eIPMScheduleStatus.Exit:
					// The PID ne 4 filter keeps process 4, the System process, out of the match,
					// and /F forces any matching ipmsch.exe instance to end.
					arguments = "/IM ipmsch.exe /FI \"PID ne 4\" /F ";
					break;
				case ucSettings.eIPMScheduleStatus.Generate_UID:
				{
					string path = System.IO.Path.Combine(this.pUtils.getAppDataApplicationPath(), "unique_id.txt");
					arguments = string.Format("\"{0}\" 1", path);
					break;
				}
				}
				Process process = new Process();
				startInfo = new ProcessStartInfo();
				// Hidden keeps a console window from appearing while the tool runs.
				startInfo.WindowStyle = ProcessWindowStyle.Hidden;
				// Only Exit is sent to taskkill.exe; all other statuses run schtasks.exe.
				startInfo.FileName = (eUpdateSchedule == ucSettings.eIPMScheduleStatus.Exit) ? "taskkill.exe" : "schtasks.exe";
				startInfo.Arguments = arguments;
				process.StartInfo = startInfo;
				process.Start();
				process.WaitForExit();
				arguments = null;
				startInfo = null;
			}
			catch (Exception ex)
			{
				this.pUtils.WriteToFile("Error:ucSettings# CreateOrUpdateIPMSchedular(eIPMScheduleStatus eStatus) Sch Name: " + eUpdateSchedule.ToString() + " Ex: " + ex.Message);
			}
		}

		/// <summary>
		/// Strips every double quote so a value cannot close the escaped quoting inside the /tr
		/// argument early; for example en"x becomes enx. A null value becomes an empty string
		/// through Convert.ToString.
		/// </summary>
		private static string RemoveQuotes(object value)
		{
			return Convert.ToString(value).Replace("\"", string.Empty);
		}

		/// <summary>
		/// bExit controls only the confirmation. When it is false the settings are still applied
		/// and saved, but no message appears and the Save button keeps its state. An exception at
		/// any step skips the later steps, including SaveGeneralSettings, and is only logged.
		/// </summary>
		private void btnOK_Click(bool bExit = true)
		{
			try
			{
				cTaskScheduler cTaskScheduler = new cTaskScheduler();
				if (this.cCbxNotify.Checked)
				{
					cGlobal.oScanSettings.ProductMessages = true;
					this.CreateOrUpdateIPMSchedular(ucSettings.eIPMScheduleStatus.Create);
				}
				else
				{
					cGlobal.oScanSettings.ProductMessages = false;
					// Delete removes the schedule first, then Exit ends a running ipmsch.exe.
					this.CreateOrUpdateIPMSchedular(ucSettings.eIPMScheduleStatus.Delete);
					this.CreateOrUpdateIPMSchedular(ucSettings.eIPMScheduleStatus.Exit);
				}
				if (this.cCbxAutoLaunch.Checked)
				{
					cGlobal.oScanSettings.AutoLaunch = true;
					cGlobal.oScanSettings.AddInStartupList();
				}
				else
				{
					cGlobal.oScanSettings.AutoLaunch = false;
					// On Vista and later, auto-launch lives in a scheduled task and is removed by
					// name; older systems go through RemoveFromStartup_XP.
					if (this.IsWinVistaOrHigher())
					{
						cTaskScheduler.DeleteSchedule(cGlobal.ASP_STARTUP_SCHEDULE_NAME);
					}
					else
					{
						cGlobal.oScanSettings.RemoveFromStartup_XP();
					}
				}
				// Runs after both flags are set, so one save stores both choices.
				cGlobal.oScanSettings.SaveGeneralSettings();
				cTaskScheduler = null;
				if (bExit)
				{
					MessageBoxEx.Show(this, cResourceManager.LoadString("ASP_SETTINGS_SAVED"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					this.cBtnSchSave.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				this.pUtils.WriteToFile("Error:ucSettings# btnOK_Click(object sender, EventArgs e) Ex: " + ex.Message);
			}
		}

		private void cCbxNotify_CheckedChanged(object sender, EventArgs e)
		{
			this.cBtnSchSave.Enabled = true;
			// bUpdateStartupSchedule is static, so this flag is shared by every ucSettings
			// instance.
			ucSettings.bUpdateStartupSchedule = true;
		}

		private void cCbxAutoLaunch_CheckedChanged(object sender, EventArgs e)
		{
			this.cBtnSchSave.Enabled = true;
			ucSettings.bUpdateStartupSchedule = true;
		}

		public bool IsWinVistaOrHigher()
		{
			// Starts as true so a failure to read the version is treated as Vista or later. Major
			// version 6 covers Vista and 7, while XP reports 5.1 and gives false.
			bool result = true;
			try
			{
				OperatingSystem oSInfo = Environment.OSVersion;
				result = (oSInfo.Platform == PlatformID.Win32NT && oSInfo.Version.Major >= 6);
			}
			catch (Exception ex)
			{
				this.pUtils.WriteToFile("UCSETTINGS_VSTA" + ex.Message);
			}
			return result;
		}

		private void GetStatus()
		{
			try
			{
				// The Notify box mirrors whether the task exists, not the saved ProductMessages
				// flag.
				if (this.pUtils.IsTaskExists(cGlobal.MP_IPM_SCHEDULE_NAME_NEW))
				{
					this.cCbxNotify.Checked = true;
				}
				else
				{
					this.cCbxNotify.Checked = false;
				}
				if (this.IsWinVistaOrHigher())
				{
					if (this.pUtils.IsTaskExists(cGlobal.ASP_STARTUP_SCHEDULE_NAME))
					{
						this.cCbxAutoLaunch.Checked = true;
					}
					else
					{
						this.cCbxAutoLaunch.Checked = false;
					}
				}
				else if (cGlobal.oScanSettings.CheckIfStartupExists_XP())
				{
					this.cCbxAutoLaunch.Checked = true;
				}
				else
				{
					this.cCbxAutoLaunch.Checked = false;
				}
			}
			catch (Exception ex)
			{
				this.pUtils.WriteToFile("Error:ucSettings# GetStatus(ref CheckBox chkASP, ref CheckBox chkIPM) Ex: " + ex.Message);
			}
			finally
			{
				// Runs even after an error, so loading the boxes never leaves Save enabled as if
				// the user had changed something.
				this.cBtnSchSave.Enabled = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// components is null when the designer added none. It is disposed only when present
			// and only on an explicit Dispose, not on the finalizer path where disposing is false.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
