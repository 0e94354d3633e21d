/*
 * Feeds scan and clean progress into the scanner and cleaner panels, shows and hides the progress
 * dialog, animates the tray icon, and decides whether a close request exits, is refused or becomes
 * a hide to the tray. CompareCurrentLogWithOldLogs deserializes the stored scan logs and returns
 * only the entries that the older logs do not already hold. Engine progress callbacks reach the
 * controls through UIThread and, when RPC is enabled, are also reported to HomeClient. Exit
 * requests from the tray menu end in base.Close, and the FormClosingEventArgs handler
 * AppClosingEnv then reads the cGlobal flags ALLOW_APPLICATION_TO_CLOSE, b_SCAN_STARTED and
 * b_UPDATER_RUNNING that the other methods also read or set.
 */
using AdvancedSystemProtector.UserControls;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Management;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

namespace AdvancedSystemProtector
{
	public partial class frmMain : Form
	{
		/// <summary>
		/// Returns the found items of the newest log that the older logs do not already hold, keyed
		/// like the logs. For example, if the current log has key A with items x and y, and an
		/// older log has A with x, the result is A with only y. A key missing from every older log
		/// keeps all of its items. Items whose ItemResourceUID contains "##REMOVED" are always
		/// dropped. On any outer failure the exception is logged and the entries collected so far
		/// are returned, so callers get an empty or partial dictionary rather than an exception.
		/// </summary>
		public Dictionary<string, List<cFoundItems>> CompareCurrentLogWithOldLogs()
		{
			Dictionary<string, List<cFoundItems>> dictionaries = new Dictionary<string, List<cFoundItems>>();
			try
			{
				cFileCacheManager cacheManager = null;
				Dictionary<string, List<cFoundItems>> oldLogItems = new Dictionary<string, List<cFoundItems>>();
				Dictionary<string, List<cFoundItems>> currentLogItems = new Dictionary<string, List<cFoundItems>>();
				// Row 0 of the first table is treated as the current log and rows 1 onward as
				// older logs, so the row order from ShowAllLogDetails decides which log counts as
				// current.
				DataSet dataSet = cGlobal.oScanSettings.ShowAllLogDetails();
				if (dataSet.Tables[0].Rows.Count > 0)
				{
					string currentLogData = dataSet.Tables[0].Rows[0]["LogData"].ToString();
					this.oSerializer.DeserializeFromXML<string, List<cFoundItems>>(ref currentLogItems, currentLogData);
					currentLogItems.All<KeyValuePair<string, List<cFoundItems>>>((KeyValuePair<string, List<cFoundItems>> logvalue) => true);
				}
				if (dataSet.Tables[0].Rows.Count > 1)
				{
					// Each older log is parsed on its own, so one unreadable row is logged and
					// skipped while the remaining rows are still merged.
					for (int i = 1; i < dataSet.Tables[0].Rows.Count; i++)
					{
						try
						{
							string oldLogData = dataSet.Tables[0].Rows[i]["LogData"].ToString();
							Dictionary<string, List<cFoundItems>> oldLog = new Dictionary<string, List<cFoundItems>>();
							this.oSerializer.DeserializeFromXML<string, List<cFoundItems>>(ref oldLog, oldLogData);
							oldLog.All<KeyValuePair<string, List<cFoundItems>>>((KeyValuePair<string, List<cFoundItems>> myItem) => true);
							// Merges this log into the running union by rebuilding a dictionary: a
							// new key takes the incoming list object itself, and a repeated key
							// has its items appended to the list already stored. The lists are not
							// copied, so a list taken from an earlier log is extended in place.
							oldLogItems = oldLogItems.Concat<KeyValuePair<string, List<cFoundItems>>>(oldLog).Aggregate<KeyValuePair<string, List<cFoundItems>>, Dictionary<string, List<cFoundItems>>>(new Dictionary<string, List<cFoundItems>>(), (Dictionary<string, List<cFoundItems>> previousValue, KeyValuePair<string, List<cFoundItems>> currentValue) => {
								if (!previousValue.ContainsKey(currentValue.Key))
								{
									previousValue.Add(currentValue.Key, currentValue.Value);
								}
								else
								{
									previousValue[currentValue.Key].AddRange(currentValue.Value);
								}
								return previousValue;
							});
						}
						catch (Exception exception)
						{
							this.oUtils.WriteToFile(string.Format("{0}:WriteException::{1}\r\n", this.Name, exception.Message));
						}
					}
				}
				// One cache manager is shared by every hash call below and passed by ref, so files
				// that repeat across entries can go through the same cache.
				cacheManager = new cFileCacheManager();
				foreach (KeyValuePair<string, List<cFoundItems>> logEntry in currentLogItems)
				{
					// A key absent from all older logs is treated as entirely new, and its list is
					// copied so the removals below do not touch the deserialized current log.
					if (!oldLogItems.ContainsKey(logEntry.Key))
					{
						List<cFoundItems> newItems = new List<cFoundItems>(logEntry.Value);
						newItems.RemoveAll((cFoundItems keyitem) => (keyitem.ItemResourceUID == null ? false : keyitem.ItemResourceUID.Contains("##REMOVED")));
						newItems.ForEach((cFoundItems logValueItem) => {
							if (logValueItem.fileKeyDetailsInfo == null && logValueItem.filePath != null)
							{
								// Only items that have a path and no hash yet are hashed, so
								// hashes read back from the log are kept.
								logValueItem.fileKeyDetailsInfo = cUtils.GetSHAHashValue(logValueItem.filePath, ref cacheManager);
							}
						});
						dictionaries.Add(logEntry.Key, newItems);
					}
					else
					{
						// Except uses cFoundItems equality and returns distinct items, so which
						// items count as changed depends on how that type defines equality.
						// Duplicates within the current list collapse to one.
						List<cFoundItems> changedItems = logEntry.Value.Except<cFoundItems>(oldLogItems[logEntry.Key]).ToList<cFoundItems>();
						if (changedItems.Count <= 0)
						{
							continue;
						}
						changedItems.RemoveAll((cFoundItems keyitem) => (keyitem.ItemResourceUID == null ? false : keyitem.ItemResourceUID.Contains("##REMOVED")));
						changedItems.ForEach((cFoundItems logValueItem) => {
							if (logValueItem.fileKeyDetailsInfo == null && logValueItem.filePath != null)
							{
								logValueItem.fileKeyDetailsInfo = cUtils.GetSHAHashValue(logValueItem.filePath, ref cacheManager);
							}
						});
						// Checked again because dropping the "##REMOVED" items can leave nothing,
						// and empty lists are never added to the result.
						if (changedItems.Count <= 0)
						{
							continue;
						}
						dictionaries.Add(logEntry.Key, changedItems);
					}
				}
				cacheManager = null;
				oldLogItems = null;
				return dictionaries;
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:CompareCurrentLogWithOldLogs::{1}\r\n", this.Name, exception.Message));
			}
			return dictionaries;
		}

		/// <summary>
		/// Makes an independent copy by binary-serializing into memory and reading it back, so
		/// every object in the graph must be serializable or Serialize throws. A null input returns
		/// default(T) without serializing.
		/// </summary>
		public T DeepCopy<T>(T from)
		{
			if (from == null)
			{
				return default(T);
			}
			using (MemoryStream memoryStream = new MemoryStream())
			{
				(new BinaryFormatter()).Serialize(memoryStream, from);
				// Rewinds the stream; without this, Deserialize would start at the end of the
				// written data and fail.
				memoryStream.Position = (long)0;
				return (T)(new BinaryFormatter()).Deserialize(memoryStream);
			}
		}

		private void UpdateUIAndLog(string sMessage)
		{
			this.UpdateUI(sMessage, true);
		}

		/// <summary>
		/// Both engine progress events, whole-scan and per-item, go to the same handler, so they
		/// update the UI in the same way.
		/// </summary>
		private void OnScanProgress(ScanEngine.Core.cProgressArgs d)
		{
			this.UpdateUIForScanningStatus(d);
		}

		private void OnScanItemProgress(ScanEngine.Core.cProgressArgs d)
		{
			this.UpdateUIForScanningStatus(d);
		}

		public void UpdateUI(string sMessage, bool WriteInFile)
		{
		}

		/// <summary>
		/// Reads the running count and threat level for the area named in the progress args, then
		/// pushes them to the scanner panel on its UI thread. RegistryValueData uses the same
		/// registry counters and registry label as Registry. When ScanArea is None the UI and RPC
		/// updates are skipped.
		/// </summary>
		private void UpdateUIForScanningStatus(ScanEngine.Core.cProgressArgs progressArgs)
		{
			try
			{
				int totalFound = 0;
				int threatLevel = 0;
				switch (progressArgs.ScanArea)
				{
					case cEnums.eScanArea.Memory:
					{
						totalFound = this.oScannerUI.TotalMemoryFound;
						threatLevel = this.oScannerUI.MemoryThreatLevel;
						break;
					}
					case cEnums.eScanArea.Registry:
					{
						totalFound = this.oScannerUI.TotalRegistryFound;
						threatLevel = this.oScannerUI.RegistryThreatLevel;
						break;
					}
					case cEnums.eScanArea.FileSystem:
					{
						totalFound = this.oScannerUI.TotalFilesFound;
						threatLevel = this.oScannerUI.FileThreatLevel;
						break;
					}
					case cEnums.eScanArea.RegistryValueData:
					{
						totalFound = this.oScannerUI.TotalRegistryFound;
						threatLevel = this.oScannerUI.RegistryThreatLevel;
						break;
					}
					case cEnums.eScanArea.Cookies:
					{
						totalFound = this.oScannerUI.TotalCookiesFound;
						threatLevel = this.oScannerUI.CookieThreatLevel;
						break;
					}
				}
				if (progressArgs.ScanArea != cEnums.eScanArea.None)
				{
					// The counts were read before marshalling and are captured by the lambda, so
					// the controls show the values from the moment this progress event was
					// handled.
					this.oScannerUI.webScaner.UIThread(() => {
						this.oScannerUI.lblTotalFilesCount.Text = totalFound.ToString();
						switch (progressArgs.ScanArea)
						{
							case cEnums.eScanArea.Memory:
							{
								this.oScannerUI.lblMemoryThreatLevel.Image = this.oScannerUI.ReturnThreatImage(threatLevel);
								break;
							}
							case cEnums.eScanArea.Registry:
							{
								this.oScannerUI.lblRegistryThreatLevel.Image = this.oScannerUI.ReturnThreatImage(threatLevel);
								break;
							}
							case cEnums.eScanArea.FileSystem:
							{
								this.oScannerUI.lblFileThreatLevel.Image = this.oScannerUI.ReturnThreatImage(threatLevel);
								break;
							}
							case cEnums.eScanArea.RegistryValueData:
							{
								this.oScannerUI.lblRegistryThreatLevel.Image = this.oScannerUI.ReturnThreatImage(threatLevel);
								break;
							}
							case cEnums.eScanArea.Cookies:
							{
								this.oScannerUI.lblCookiesThreatLevel.Image = this.oScannerUI.ReturnThreatImage(threatLevel);
								break;
							}
						}
						this.oScannerUI.lblCounter.Text = this.oScannerUI.TotalItemCount.ToString();
						this.oScannerUI.lblCurrentItem.Text = progressArgs.CustomMessage;
					});
					// The RPC state and progress are sent only when RPC is enabled, and they
					// report TotalItemCount together with the engine's current message.
					if (cGlobal.IS_RPC_ENABLED)
					{
						HomeClientExports.HomeClient.RpcSetStateInfo_((uint)0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_SCANNING, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
						HomeClientExports.HomeClient.RpcSetProgress_((uint)0, 6, progressArgs.CustomMessage, string.Empty, this.oScannerUI.TotalItemCount, 0, 0);
					}
				}
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:UpdateUIForScanningStatus::{1}\r\n", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Moves the cleaner progress bar, item label and title label to the state in the progress
		/// args, each through its own control's UI thread.
		/// </summary>
		private void UpdateUIForCleaningStatus(ScanEngine.Core.cProgressArgs d)
		{
			try
			{
				this.oCleanerUI.prgBarClean.UIThread(() => {
					// Maximum is updated before Value because a ProgressBar throws when Value is
					// set outside its Minimum–Maximum range. For example, going from 10 to 50
					// items with CurrentItemCount 30 would fail if done the other way round.
					if (this.oCleanerUI.prgBarClean.Maximum != d.TotalItemCount)
					{
						this.oCleanerUI.prgBarClean.Maximum = d.TotalItemCount;
					}
					this.oCleanerUI.prgBarClean.Value = d.CurrentItemCount;
				});
				this.oCleanerUI.clblCleanItem.UIThread(() => this.oCleanerUI.clblCleanItem.Text = d.CleanObject);
				this.oCleanerUI.clblCleanTitle.UIThread(() => {
					if (this.oCleanerUI.clblCleanTitle.Text != d.CleanObjectDesc)
					{
						this.oCleanerUI.clblCleanTitle.Text = d.CleanObjectDesc;
						return;
					}
				});
				// Pumps pending window messages so the labels repaint while cleaning keeps the
				// caller busy.
				Application.DoEvents();
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:UpdateUIForCleaningStatus::{1}\r\n", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Hides the progress dialog and hides tray menu item 3, which Progress_Show(string) makes
		/// visible. The menu must have at least four items.
		/// </summary>
		public void Progress_Close()
		{
			this.UIThread(() => this.oShowProgressTrans.Hide());
			this.NotifyIconContextMenu.UIThread(() => this.NotifyIconContextMenu.Items[3].Visible = false);
		}

		/// <summary>
		/// Closes the given form through the progress dialog and hides tray menu item 3 again.
		/// frmObject must be a Form, or the cast throws.
		/// </summary>
		public void Progress_Close(object frmObject)
		{
			this.Activate();
			Form form = (Form)frmObject;
			this.oShowProgressTrans.CloseShowedForm(ref form);
			this.NotifyIconContextMenu.UIThread(() => this.NotifyIconContextMenu.Items[3].Visible = false);
		}

		/// <summary>
		/// Recreates the progress dialog if it was never made or was disposed, then shows it with
		/// the message only if it is hidden. A second call while it is visible leaves the first
		/// message in place.
		/// </summary>
		public void Progress_Show(string sMessage)
		{
			if (this.oShowProgressTrans == null || this.oShowProgressTrans.IsDisposed)
			{
				this.oShowProgressTrans = new frmShowTransDialog();
			}
			this.UIThread(() => {
				if (!this.oShowProgressTrans.Visible)
				{
					this.oShowProgressTrans.Owner = this;
					this.oShowProgressTrans.Show(this, sMessage);
				}
			});
			this.NotifyIconContextMenu.UIThread(() => this.NotifyIconContextMenu.Items[3].Visible = true);
		}

		/// <summary>
		/// Hosts the given form in the progress dialog. In dialog mode, Show is expected to return
		/// once the form closes, after which the main form is reactivated and the dialog hidden. A
		/// non-Form argument causes a cast failure that is caught and logged.
		/// </summary>
		public void Progress_Show(object frmObject, bool ShowAsDialog)
		{
			try
			{
				Form form = (Form)frmObject;
				if (this.oShowProgressTrans == null || this.oShowProgressTrans.IsDisposed)
				{
					this.oShowProgressTrans = new frmShowTransDialog();
				}
				this.oShowProgressTrans.Owner = this;
				this.oShowProgressTrans.Show(this, ref form, ShowAsDialog);
				if (ShowAsDialog)
				{
					this.Activate();
					this.oShowProgressTrans.Hide();
				}
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:Progress_Show::{1}\r\n", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Sets the resting icon and wires the timer to the three-frame animation; each call adds
		/// another Elapsed subscription, so calling it twice would advance two frames per tick.
		/// </summary>
		public void InitializeTrayAnimation()
		{
			this.notifyIcon.Icon = new Icon(Properties.Resources.ASP, new Size(16, 16));
			this.m_iTrayAnimationStep = 1;
			this.tmrTrayAnimation.Interval = 300;
			this.tmrTrayAnimation.Elapsed += new ElapsedEventHandler(this.TrayAnimationTimerElapsed);
		}

		/// <summary>
		/// Cycles the icon 1 → 2 → 3 → 1 on each 300 ms tick. Any step value other than 1 or 2
		/// falls through to frame 1 and resets the cycle.
		/// </summary>
		private void TrayAnimationTimerElapsed(object d, ElapsedEventArgs e)
		{
			if (this.m_iTrayAnimationStep == 1)
			{
				this.notifyIcon.Icon = Properties.Resources._2;
				this.m_iTrayAnimationStep = 2;
				return;
			}
			if (this.m_iTrayAnimationStep == 2)
			{
				this.notifyIcon.Icon = Properties.Resources._3;
				this.m_iTrayAnimationStep = 3;
				return;
			}
			this.notifyIcon.Icon = Properties.Resources._1;
			this.m_iTrayAnimationStep = 1;
		}

		/// <summary>
		/// Does nothing in silent power-bundle mode. Otherwise it shows a balloon, puts the loaded
		/// text on the tray icon, makes the icon visible and starts the frame timer from step 1.
		/// </summary>
		public void StartTrayAnimation()
		{
			try
			{
				if (!cGlobal.m_bSilentPowerBundle)
				{
					string sTrayText = cResourceManager.LoadString("");
					// Text longer than 64 characters is cut to its first 61 characters before the
					// suffix is appended, keeping the tray tooltip short.
					if (sTrayText.Length > 64)
					{
						sTrayText = sTrayText.Substring(0, 61) + "";
					}
					this.ShowNotifyIcon(3, cGlobal.GetProductNameFromDesc(), sTrayText, ToolTipIcon.Info);
					this.m_iTrayAnimationStep = 1;
					this.notifyIcon.Text = sTrayText;
					this.notifyIcon.Visible = true;
					this.tmrTrayAnimation.Enabled = true;
				}
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Stops the frame timer and restores the resting icon. The tooltip shows the tray status
		/// message while minimizedToTray is set and the product name otherwise.
		/// </summary>
		public void StopTrayAnimation()
		{
			try
			{
				this.tmrTrayAnimation.Enabled = false;
				this.notifyIcon.Text = (this.minimizedToTray ? cResourceManager.LoadString("APP_STATUS_TRAY_MSG") : cGlobal.GetProductNameFromDesc());
				this.notifyIcon.Icon = new Icon(Properties.Resources.ASP, new Size(16, 16));
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Releases the mouse capture and sends the press to the form's own window handle. Presses
		/// left of x = 480 also hide the live-support nag.
		/// </summary>
		private void FormDraggerMouseDown(object d, MouseEventArgs e)
		{
			try
			{
				cWin32APIs.ReleaseCapture();
				cWin32APIs.SendMessage(base.Handle, 161, 2, 0);
				if (e.X < 480)
				{
					this.HideLiveSupportNag();
				}
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:FormDraggerMouseDown::{1}\r\n", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Applies only when the language is en-us. The one-second timer is created on first use,
		/// and the nag is shown when cGlobal.Y0I7lyxrCw is set, the pointer is right of x = 480 and
		/// the timer is idle. The timer then turns itself off, so the nag can be shown again at
		/// most once per second; x exactly 480 neither shows nor hides it.
		/// </summary>
		private void FormDraggerMouseHover(object d, MouseEventArgs e)
		{
			try
			{
				if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() != "en-us")
				{
					return;
				}
				if (this.tmrLiveUpdateMouseHover == null)
				{
					this.tmrLiveUpdateMouseHover = new System.Timers.Timer();
					this.tmrLiveUpdateMouseHover.Interval = 1000;
					this.tmrLiveUpdateMouseHover.Elapsed += new ElapsedEventHandler(this.LiveUpdateMouseHoverTimerProc);
				}
				if (cGlobal.Y0I7lyxrCw && e.X > 480 && !this.tmrLiveUpdateMouseHover.Enabled)
				{
					this.ShowLiveSupportNag();
					this.tmrLiveUpdateMouseHover.Start();
					this.tmrLiveUpdateMouseHover.Enabled = true;
				}
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:FormDraggerMouseHover::{1}\r\n", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Runs once per start: it stops the hover timer, which lets FormDraggerMouseHover show the
		/// nag again.
		/// </summary>
		private void LiveUpdateMouseHoverTimerProc(object d, ElapsedEventArgs e)
		{
			try
			{
				if (this.tmrLiveUpdateMouseHover != null)
				{
					this.tmrLiveUpdateMouseHover.Stop();
					this.tmrLiveUpdateMouseHover.Enabled = false;
				}
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:LiveUpdateMouseHoverTimerProc::{1}\r\n", this.Name, exception.Message));
			}
		}

		private void AppClosing(object d, EventArgs e)
		{
			try
			{
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Until ALLOW_APPLICATION_TO_CLOSE is set, any close not caused by Windows shutdown or
		/// Task Manager is cancelled and turned into a hide to the tray. Shutdown and Task Manager
		/// closes skip all prompts and go straight to the stop notice.
		/// </summary>
		private void AppClosingEnv(object d, FormClosingEventArgs e)
		{
			try
			{
				if (!cGlobal.ALLOW_APPLICATION_TO_CLOSE && e.CloseReason != CloseReason.WindowsShutDown && e.CloseReason != CloseReason.TaskManagerClosing)
				{
					e.Cancel = true;
					this.MinimizeAppToTray();
				}
				else
				{
					if (e.CloseReason != CloseReason.WindowsShutDown && e.CloseReason != CloseReason.TaskManagerClosing)
					{
						// While the app is busy, the close is always refused with a message: scan
						// in progress first, then updater, then the default key. Menu item 2 is
						// disabled while the message box is open.
						if (cGlobal.isAppBusy())
						{
							if (this.NotifyIconContextMenu.Items.Count > 2)
							{
								this.NotifyIconContextMenu.Items[2].Enabled = false;
							}
							string str = "EXIT_NJOY_CONFIRM";
							if (cGlobal.b_SCAN_STARTED)
							{
								str = "EXIT_CONFIRM_MSG_1";
							}
							else if (cGlobal.b_UPDATER_RUNNING)
							{
								str = "EXIT_CONFIRM_MSG_2";
							}
							MessageBoxEx.Show(this, cResourceManager.LoadString(str), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							if (this.NotifyIconContextMenu.Items.Count > 2)
							{
								this.NotifyIconContextMenu.Items[2].Enabled = true;
							}
							e.Cancel = true;
							return;
						}
						else if (Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue("DisableAppCloseConfirmation", 0)) == 0)
						{
							this.m_bStateFlag = this.CheckRebootAfterClose();
							if (!this.m_bStateFlag && !this.ConfirmExit())
							{
								e.Cancel = true;
							}
						}
					}
					// Reached only for a close that will go ahead: HomeClient is told the app
					// stopped, and the tray icon is hidden.
					if (!e.Cancel)
					{
						HomeClientExports.HomeClient.RpcSetStateInfo_((uint)0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_STOPPED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
						if (this.notifyIcon.Visible)
						{
							this.notifyIcon.Visible = false;
						}
					}
				}
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:AppClosingEnv::{1}\r\n", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Hides the form and sets minimizedToTray, which ShowWindow and StopTrayAnimation read. In
		/// silent power-bundle mode there is no balloon: with no command-line parameters the icon
		/// is hidden, if the first parameter matches SHOWAPPNOTIFICATION in any letter case it is
		/// shown, and any other first parameter leaves it as it was.
		/// </summary>
		public void MinimizeAppToTray()
		{
			try
			{
				if (!cGlobal.m_bSilentPowerBundle)
				{
					this.minimizedToTray = true;
					base.Hide();
					this.notifyIcon.Visible = true;
					this.ShowNotifyIcon(3, cGlobal.GetProductNameFromDesc(), cResourceManager.LoadString("APP_STATUS_TRAY_MSG"), ToolTipIcon.Info);
				}
				else
				{
					this.minimizedToTray = true;
					base.Hide();
					if (this.COMMAND_LINE_PARAM.Count <= 0)
					{
						this.notifyIcon.Visible = false;
					}
					else if (this.COMMAND_LINE_PARAM[0].ToLower() == cEnums.APPLICATION_COMMAND_LINE_PARM.SHOWAPPNOTIFICATION.ToString().ToLower())
					{
						this.notifyIcon.Visible = true;
					}
				}
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:MinimizeAppToTray::{1}\r\n", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Silent mode suppresses the balloon entirely; otherwise it forwards with an empty
		/// tooltip, which leaves the current icon text unchanged.
		/// </summary>
		public void ShowNotifyIcon(int timeout, string sTitle, string sText, ToolTipIcon oIcon)
		{
			if (cGlobal.m_bSilentApp)
			{
				return;
			}
			this.ShowNotifyIcon(timeout, sTitle, sText, string.Empty, oIcon);
		}

		public void ShowNotifyIcon(int timeout, string sTitle, string sText, string sNotifyToolTopText, ToolTipIcon oIcon)
		{
			try
			{
				if (!string.IsNullOrEmpty(sNotifyToolTopText))
				{
					this.notifyIcon.Text = sNotifyToolTopText;
				}
				this.notifyIcon.BalloonTipText = sText;
				this.notifyIcon.BalloonTipTitle = sTitle;
				this.notifyIcon.BalloonTipIcon = oIcon;
				this.notifyIcon.ShowBalloonTip(timeout);
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:ShowNotifyIcon::{1}\r\n", this.Name, exception.Message));
			}
		}

		/// <summary>
		/// Brings the main window up only if ApplicationUpdateInstalled, run on the web window's UI
		/// thread, reports true. When it reports false the window stays hidden, and HomeClient is
		/// told the database update failed only if startup arguments exist. A call from another
		/// thread re-invokes itself on the form's thread, so the update check runs a second time
		/// there.
		/// </summary>
		public void ShowWindow()
		{
			try
			{
				bool bUpdateInstalled = true;
				this.webMainWindow.UIThread(() => bUpdateInstalled = AsyncCallProcessBackUpLogs.ApplicationUpdateInstalled());
				if (!bUpdateInstalled)
				{
					if (cGlobal.StartupArgs.Count > 0)
					{
						HomeClientExports.HomeClient.RpcSetStateInfo_((uint)0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_DB_UPDATE_FAILED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
					}
				}
				else
				{
					if (base.InvokeRequired)
					{
						base.Invoke(new MethodInvoker(this.ShowWindow));
						return;
					}
					// Showing the window ends both silent modes, so later balloons and tray
					// animation work again.
					cGlobal.m_bSilentApp = false;
					cGlobal.m_bSilentPowerBundle = false;
					base.ShowInTaskbar = true;
					if (this.minimizedToTray || base.WindowState == FormWindowState.Minimized)
					{
						if (!this.notifyIcon.Visible)
						{
							this.notifyIcon.Visible = true;
						}
						this.notifyIcon.Text = cGlobal.GetProductNameFromDesc();
						// TopMost is set before Show and cleared after it to bring the window in
						// front of others without keeping it pinned on top.
						base.TopMost = true;
						base.Show();
						base.WindowState = FormWindowState.Normal;
						this.minimizedToTray = false;
						base.TopMost = false;
						// Restoring from the tray or a minimized state also closes any other open
						// windows and clears minimizedToTray.
						this.CloseIfOtherWindowsOpen(null);
					}
					else
					{
						base.TopMost = true;
						base.Show();
						base.TopMost = false;
						if (!this.notifyIcon.Visible)
						{
							this.notifyIcon.Visible = true;
						}
						this.notifyIcon.Text = cGlobal.GetProductNameFromDesc();
						cWin32APIs.ShowToFront(base.Handle);
					}
					// Stops the power-bundle silent timer once the window is visible.
					this.tmrPowerBundleSilent.Enabled = false;
					Application.DoEvents();
				}
			}
			catch (Exception exception)
			{
				this.oUtils.WriteToFile(string.Format("{0}:ShowWindow::{1}\r\n", this.Name, exception.Message));
			}
		}

		private void NotifyIconClick(object d, EventArgs e)
		{
			this.ShowWindow();
			Application.DoEvents();
		}

		/// <summary>
		/// When neither a scan nor the updater is running, it closes other windows and calls Close,
		/// which goes through AppClosingEnv. ALLOW_APPLICATION_TO_CLOSE is set only when
		/// ExitOnClose is false; otherwise its current value decides whether AppClosingEnv hides
		/// the window to the tray instead.
		/// </summary>
		private void NotifyIconExitApp(object d, EventArgs e)
		{
			if (!cGlobal.b_SCAN_STARTED && !cGlobal.b_UPDATER_RUNNING)
			{
				this.CloseIfOtherWindowsOpen(null);
				if (!cGlobal.oScanSettings.ExitOnClose)
				{
					cGlobal.ALLOW_APPLICATION_TO_CLOSE = true;
				}
				base.Close();
				return;
			}
			// While busy, the window is brought up and a message chosen by whether a scan or an
			// update is running is shown, with menu item 2 disabled until the message box is
			// dismissed.
			if (this.NotifyIconContextMenu.Items.Count > 2)
			{
				this.NotifyIconContextMenu.Items[2].Enabled = false;
			}
			this.ShowWindow();
			MessageBoxEx.Show(this, (cGlobal.b_SCAN_STARTED ? cResourceManager.LoadString("EXIT_CONFIRM_MSG_3") : cResourceManager.LoadString("EXIT_CONFIRM_MSG_4")), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			if (this.NotifyIconContextMenu.Items.Count > 2)
			{
				this.NotifyIconContextMenu.Items[2].Enabled = true;
			}
		}
	}
}
