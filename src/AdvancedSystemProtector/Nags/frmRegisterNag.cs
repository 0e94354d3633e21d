/*
 * A borderless registration dialog that hosts an HTML page in a web browser control and exposes
 * its own public methods to that page's script. Once the page loads, the form injects a
 * selection-blocking script, passes the page the current language abbreviation and a block of
 * localized strings, and pre-fills the key field from the clipboard. When the page calls
 * RegisterNow, the form checks the key and hands it to a BackgroundWorker. The worker activates
 * the key, shows a status message, and on success enables two shields and sets RestartApplication
 * before closing. While the worker runs, DisableEnableFrom locks page elements and one tray menu
 * item of the parent form.
 */
using AdvancedSystemProtector.keyManager;
using AdvancedSystemProtector.Properties;
using IfacesEnumsStructsClasses;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

namespace AdvancedSystemProtector.Nags
{
	/// <summary>
	/// ComVisible(true) is required for the form to be assigned as the browser's
	/// ObjectForScripting, so that page script can call public members such as RegisterNow, BuyNow,
	/// frmClose, frmPasteEmail and frmPasteKey.
	/// </summary>
	[ComVisible(true)]
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public class frmRegisterNag : Form
	{
		/// <summary>
		/// Shows the application-wide wait cursor for as long as an instance lives, so it is meant
		/// to be used in a using block; Dispose turns the cursor back off. The window handle is
		/// static, so every instance shares the last handle any constructor stored.
		/// </summary>
		public class HourGlass : IDisposable
		{
			[DllImport("USER32.DLL", EntryPoint = "SendMessage")]
			private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

			public HourGlass()
			{
				nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
				Enabled = true;
			}

			/// <summary>
			/// Stores the caller's handle in the shared static field before enabling the cursor, so
			/// the message sent by the Enabled setter goes to that window.
			/// </summary>
			public HourGlass(ref IntPtr Handle)
			{
				nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
				windowHandle = Handle;
				Enabled = true;
			}

			public void Dispose()
			{
				Enabled = false;
			}

			/// <summary>
			/// The setter acts only when the value differs from Application.UseWaitCursor, so
			/// nested or repeated calls send no extra message. After a change it sends message 32
			/// to the stored handle with an lParam of 1.
			/// </summary>
			public static bool Enabled
			{
				get
				{
					return Application.UseWaitCursor;
				}
				set
				{
					if (value != Application.UseWaitCursor)
					{
						Application.UseWaitCursor = value;
						SendMessage(windowHandle, 32, windowHandle, new IntPtr(1));
					}
				}
			}

			static HourGlass()
			{
				nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
				windowHandle = IntPtr.Zero;
			}

			private static IntPtr windowHandle;
		}

		/// <summary>
		/// Private because callers create the form through the overload that takes the parent form,
		/// which chains here first.
		/// </summary>
		private frmRegisterNag()
		{
			nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
			oUtils = new CUtils();
			oServiceManager = new cServiceManager();
			InitializeComponent();
			webBrower.AllowWebBrowserDrop = false;
			webBrower.IsWebBrowserContextMenuEnabled = false;
			webBrower.WebBrowserShortcutsEnabled = false;
			// Hands this form to the page's script so the HTML buttons can call its public
			// methods.
			webBrower.ObjectForScripting = this;
			webBrower.ScriptErrorsSuppressed = cGlobal.SuppressScriptErrors;
			// The handler is attached before DocumentText is assigned, so the DocumentCompleted
			// event raised by that assignment is not missed.
			webBrower.DocumentCompleted += webBrower_DocumentCompleted;
			webBrower.DocumentText = Resources.DLG_Register;
			// Starts false; only a successful activation in bgwRegister_DoWork sets it to true.
			RestartApplication = false;
		}

		/// <summary>
		/// The parent form is kept so DisableEnableFrom can toggle one of its tray menu items; it
		/// is cast to frmMain there.
		/// </summary>
		public frmRegisterNag(ref Form ParentForm) : this()
		{
			nY7uJfvKPtl7QXRSTt8S.Q2DWcXvKtviuFmoAb9T6.JUIvFufVpSB();
			oParentForm = ParentForm;
		}

		/// <summary>
		/// Trims the clipboard text and asks CUtils for candidate keys. It writes the first
		/// candidate that APIControllerNew accepts into an attribute of a page element and stops
		/// there. It returns false when the clipboard yields no candidates or none is valid, and
		/// leaves the page unchanged in that case.
		/// </summary>
		public bool SetKeyfromClipBoard()
		{
			bool flag = false;
			string text = Clipboard.GetText().Trim();
			List<string> list = oUtils.FindKeysFromClibBoard(text);
			foreach (string text2 in list)
			{
				if (APIControllerNew.IsValidKey(text2))
				{
					webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-615541275 ^ -614799717)).SetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1233707383 ^ -1234969091), text2);
					flag = true;
					break;
				}
			}
			list.Clear();
			return flag;
		}

		/// <summary>
		/// Runs after the HTML finishes loading. The order matters: inject the script, pass the
		/// language, pass the strings, then pre-fill the key. Any failure is logged with the form
		/// name and message, and the remaining steps are skipped.
		/// </summary>
		private void webBrower_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			try
			{
				InjectDisableSelectionScript();
				// The string array carries a single element, the current language's abbreviation,
				// which is passed as the script function's argument.
				_ = webBrower.Document.InvokeScript(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1979456351 ^ 1978173091), new string[]
				{
					cGlobal.oScanSettings.CurrentLangSettings.NameAbbv
				});
				_ = webBrower.Document.InvokeScript(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(369914581 ^ 370714219), GetStrings());
				_ = SetKeyfromClipBoard();
			}
			catch (Exception ex)
			{
				oUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2012977717 ^ 2012146105), Name, ex.Message));
			}
		}

		/// <summary>
		/// Loads fourteen localized strings in a fixed order and returns them as an array;
		/// DocumentCompleted passes that array to a page script function. Reordering or removing
		/// entries changes what the page receives at each position.
		/// </summary>
		public string[] GetStrings()
		{
			return new List<string>
			{
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1001459858 ^ 1000629090)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2012977717 ^ 2012147239)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2076650038 ^ 2065001148 ^ -13055160)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~1794437737 ^ -1793101270)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1390859064)) ^ 1391699786)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1979456351 ^ 1978232829)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-647876804 ^ 646489095)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-285587066 ^ -286311058)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1998743332 ^ 2000075754)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1097635687 ^ 1098506873)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-647640398 ^ -646922270)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-1984211433 ^ 1985076374)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(208308073 + -318151294) ^ -110716597)),
				cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(994106873 >> 1 ^ 498408246))
			}.ToArray();
		}

		/// <summary>
		/// Only the third statement has an effect: it replaces the text of a page script element,
		/// looked up by id, with the DisableSelection resource. The cast throws if that element is
		/// missing or is not a script element, and DocumentCompleted's catch logs it.
		/// </summary>
		private void InjectDisableSelectionScript()
		{
			_ = webBrower.Document.GetElementsByTagName(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-61837380 >> 1 ^ -29578646))[0];
			_ = webBrower.Document.CreateElement(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1844225447 + -424252461) ^ 1421315258));
			((IHTMLScriptElement)webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(391899048 ^ 391084664)).DomElement).text = Resources.DisableSelection;
		}

		/// <summary>
		/// Called from page script. Convert.ToString turns a null attribute into an empty string,
		/// so a missing value and a blank one both get the first message. A key that fails
		/// IsValidKey gets the second message. Only a valid key reaches the worker, as a
		/// two-element array whose first slot is an empty string.
		/// </summary>
		public void RegisterNow()
		{
			try
			{
				string text = string.Empty;
				string text2 = Convert.ToString(unchecked(webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(52762566 - 474744491 ^ -422813083)).GetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1045435879 - 1842885088 ^ 1405275591)))).Trim();
				if (string.IsNullOrEmpty(text2))
				{
					_ = MessageBoxEx.Show(this, cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(391899048 ^ 391025060)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else if (!APIControllerNew.IsValidKey(text2))
				{
					_ = MessageBoxEx.Show(this, cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~184858219 ^ -185712744)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					// RunWorkerAsync throws if the worker is already busy, for example after a
					// second click; the catch below logs that rather than starting a second
					// registration.
					bgwRegister.RunWorkerAsync(new string[]
					{
						text,
						text2
					});
				}
			}
			catch (Exception ex)
			{
				oUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-61837380 >> 1 ^ -29539856), Name, ex.Message));
			}
		}

		public void BuyNow()
		{
			cGlobal.BuyNow();
		}

		/// <summary>
		/// Ctrl shortcuts are handled only when the focused element's tag matches one specific tag
		/// name. X, C and A pass the element's attribute to ExecCommand, while V and Shift+Insert
		/// pass the clipboard text. Without modifiers, key value 46 runs a command and F1 opens the
		/// help topic URL.
		/// </summary>
		private void webBrower_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			try
			{
				if (e.Control)
				{
					HtmlElement htmlElement = webBrower.Document.ActiveElement;
					if (htmlElement.TagName == XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1601684387 << 2 ^ 2110421220))
					{
						switch (e.KeyCode)
						{
						case Keys.X:
							webBrower.Document.ExecCommand(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1842115455 << 6 ^ -1930012976), true, htmlElement.GetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1634426837 >> 5 ^ 52402570)));
							break;
						case Keys.C:
							webBrower.Document.ExecCommand(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-615541275 ^ -614800493), true, htmlElement.GetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(43761416 ^ 42957948)));
							break;
						case Keys.V:
							webBrower.Document.ExecCommand(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1402630195 ^ -940357373 ^ -1803792462), true, Clipboard.GetText());
							break;
						case Keys.A:
							webBrower.Document.ExecCommand(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1340058096 ^ -1338695542), true, htmlElement.GetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1589789659 ^ -1591115951)));
							break;
						}
					}
					htmlElement = null;
				}
				else if (e.Shift)
				{
					Keys keyCode = e.KeyCode;
					if (keyCode == Keys.Insert)
					{
						webBrower.Document.ExecCommand(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~1794437737 ^ -1793164524), true, Clipboard.GetText());
					}
				}
				else
				{
					HtmlElement htmlElement2 = webBrower.Document.ActiveElement;
					if (e.KeyValue == 46)
					{
						webBrower.Document.ExecCommand(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1402630195 ^ -940357373 ^ -1803692832), true, htmlElement2.GetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1580277072)) ^ 1579540004)));
					}
					else if (e.KeyCode == Keys.F1)
					{
						_ = System.Diagnostics.Process.Start(cGlobal.GetUrl(cGlobal.GetHelpTopic(), true));
					}
					htmlElement2 = null;
				}
			}
			catch (Exception ex)
			{
				oUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(915114843 ^ 916389355), Name, ex.Message));
			}
		}

		/// <summary>
		/// Runs on the worker thread, so every control access is marshalled through
		/// ControlExtensions.UIThread. The form handle is fetched that way first so HourGlass can
		/// target it.
		/// </summary>
		private void bgwRegister_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				IntPtr formHandle = IntPtr.Zero;
				ControlExtensions.UIThread(this, delegate
				{
					formHandle = Handle;
				});
				using (new HourGlass(ref formHandle))
				{
					DisableEnableFrom(true);
					string[] array = (string[])e.Argument;
					// The first array slot is read but not used; only the key in the second slot
					// is registered.
					_ = array[0];
					string text = array[1];
					// A fixed two-second pause runs before the activation request, while the wait
					// cursor and disabled controls are showing.
					Thread.Sleep(2000);
					string text2 = APIControllerNew.RegisterApplicationUsingKey(text);
					// The activation result is a string compared with the names of LICENSE_STATUS
					// values, not a parsed enum.
					if (text2 == Convert.ToString(LICENSE_STATUS.ACTIVE))
					{
						if (cWin32APIs.IsInternetConnected())
						{
							// Storing the key information is skipped when offline, and any failure
							// is logged on its own. Either way, activation still goes on to enable
							// the shields and close the form.
							try
							{
								new Service().InsertSecureKeyInformation(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2012977717 ^ 2012147003), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(1844225447 + -424252461) ^ 1421239910), Convert.ToByte(cGlobal.cRegDetails.IsExpired), text, Convert.ToInt32(APIControllerNew.nDaysLeft), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1040047296 ^ 1038684288));
							}
							catch (Exception ex)
							{
								oUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(346932815 ^ 347648383), Name, ex.Message));
							}
						}
						cGlobal.oScanSettings.HostShieldEnabled = (cGlobal.oScanSettings.IEHomeScanEnabled = true);
						cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.HostFileMonitor, EnabledState: true);
						cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, EnabledState: true);
						VUos0xT6JfjRCcM0jsG.qZPWTOTJqe5iV2dmcQc.VpRTW9rJAF();
						// Set before the form closes so whoever showed the dialog can read it
						// afterwards.
						RestartApplication = true;
						ControlExtensions.UIThread(this, delegate
						{
							Close();
						});
					}
					else
					{
						// Turns the returned string back into a status for the message. Any value
						// other than DISABLED, EXPIRED or FRAUD, including unknown strings, ends
						// up as TRIAL.
						LICENSE_STATUS license_STATUS = ((text2 == Convert.ToString(LICENSE_STATUS.DISABLED)) ? LICENSE_STATUS.DISABLED : ((text2 == Convert.ToString(LICENSE_STATUS.EXPIRED)) ? LICENSE_STATUS.EXPIRED : ((text2 == Convert.ToString(LICENSE_STATUS.FRAUD)) ? LICENSE_STATUS.FRAUD : ((!(text2 == Convert.ToString(LICENSE_STATUS.TRIAL))) ? LICENSE_STATUS.TRIAL : LICENSE_STATUS.TRIAL))));
						string activationMessage = APIControllerNew.GetActivationMessage(license_STATUS);
						// A key that is registered but expired gets a fixed resource message
						// instead of the status-based activation message.
						if (APIControllerNew.nRegistered && APIControllerNew.nIsExpired)
						{
							ControlExtensions.UIThread(this, delegate
							{
								_ = MessageBoxEx.Show(this, cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(955611607 ^ 954204325)), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							});
						}
						else
						{
							ControlExtensions.UIThread(this, delegate
							{
								_ = MessageBoxEx.Show(this, activationMessage, cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							});
						}
					}
					// Re-enables the page after both outcomes; the catch below does the same, so a
					// failure part-way through does not leave the dialog locked.
					DisableEnableFrom(false);
				}
			}
			catch (Exception ex2)
			{
				DisableEnableFrom(false);
				oUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1775149886 >> 3 ^ 221029313), Name, ex2.Message));
			}
		}

		private void bgwRegister_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
		}

		/// <summary>
		/// Callable from any thread, since each change is posted through UIThread. True disables
		/// tray menu item index 2 of the parent, which must be a frmMain. It also sets styles on
		/// two page elements and an attribute on a third. False restores the other styles and
		/// clears that attribute to an empty string.
		/// </summary>
		public void DisableEnableFrom(bool bDisable)
		{
			try
			{
				if (oParentForm != null)
				{
					ControlExtensions.UIThread(oParentForm, delegate
					{
						((frmMain)oParentForm).NotifyIconContextMenu.Items[2].Enabled = !bDisable;
					});
				}
				if (bDisable)
				{
					ControlExtensions.UIThread(webBrower, delegate
					{
						webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1823571260 ^ -1822688410)).Style = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1507026992 ^ -1878390027 ^ 909370607);
						webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(282599721 ^ 281893671)).Style = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1660683570 ^ 1659469574);
						webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1389847100 ^ 1536955340 ^ -157158276)).SetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(930900217 ^ 929632885), XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1222901331 + 1294354633) ^ 72823034));
					});
				}
				else
				{
					ControlExtensions.UIThread(webBrower, delegate
					{
						webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(902838147 ^ 902122893)).Style = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1045435879 - 1842885088) ^ 1405272563);
						webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-855518059)) ^ 854282953)).Style = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(391899048 ^ 391028124);
						webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(148781699 ^ -558019577 ^ -696906512)).SetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-285587066 ^ -286313718), "");
					});
				}
			}
			catch (Exception ex)
			{
				oUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1381363027 << 4 ^ 625716528), Name, ex.Message));
			}
		}

		/// <summary>
		/// Called from page script. It closes only when a page attribute reads as false.
		/// Convert.ToBoolean accepts only "True" or "False" in any case, so other text throws and
		/// is logged, and the form stays open.
		/// </summary>
		public void frmClose()
		{
			try
			{
				bool blnIgnoreRegisterNow = false;
				ControlExtensions.UIThread(webBrower, delegate
				{
					blnIgnoreRegisterNow = Convert.ToBoolean(webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1077368691 ^ 1075981575)).GetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1802051995 ^ -1803311895)));
				});
				if (!blnIgnoreRegisterNow)
				{
					Close();
				}
			}
			catch (Exception ex)
			{
				oUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~184858219 ^ -185716270), Name, ex.Message));
			}
		}

		/// <summary>
		/// Copies the clipboard text unchanged into an attribute of one page element.
		/// </summary>
		private void contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			try
			{
				webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1005312157 >> 3 ^ 124257129)).SetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(133423639 + -1083585825) ^ -951488638), Clipboard.GetText());
			}
			catch (Exception ex)
			{
				oUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2012977717 ^ 2012144313), Name, ex.Message));
			}
		}

		/// <summary>
		/// The paste is skipped when a page attribute reads as true. Unlike most handlers here,
		/// this method has no catch, so an exception from the lookup or conversion reaches the
		/// calling script.
		/// </summary>
		public void frmPasteEmail()
		{
			bool blnIgnorePasteEmailClick = false;
			ControlExtensions.UIThread(webBrower, delegate
			{
				blnIgnorePasteEmailClick = Convert.ToBoolean(webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1233707383 ^ -1235065603)).GetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-441003898 ^ -442258934)));
			});
			if (!blnIgnorePasteEmailClick)
			{
				webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~1794437737 ^ -1793165844)).SetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1614264511 ^ -1612938187), Clipboard.GetText());
			}
		}

		/// <summary>
		/// Tries SetKeyfromClipBoard first. Only when no valid key is found does it paste the raw
		/// clipboard text, so a valid key is written once and invalid text still lands in the
		/// field.
		/// </summary>
		public void frmPasteKey()
		{
			bool blnIgnorePasteKeyClick = false;
			ControlExtensions.UIThread(webBrower, delegate
			{
				blnIgnorePasteKeyClick = Convert.ToBoolean(webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-243963189 << 2 ^ -977219240)).GetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(915114843 ^ 916386263)));
			});
			if (!blnIgnorePasteKeyClick && !SetKeyfromClipBoard())
			{
				webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1381363027 << 4 ^ 625714766)).SetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1230466628 ^ 1229172016), Clipboard.GetText());
			}
		}

		/// <summary>
		/// Runs each time the form is activated. It calls SetKeyfromClipBoard only when the element
		/// exists and its attribute already holds a valid key.
		/// </summary>
		private void frmRegisterNag_Activated(object sender, EventArgs e)
		{
			try
			{
				if (webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1634426837 >> 5 ^ 52308352)) != null && APIControllerNew.IsValidKey(webBrower.Document.GetElementById(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1272975719 ^ -1274372633)).GetAttribute(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1823571260 ^ -1822801488))))
				{
					_ = SetKeyfromClipBoard();
				}
			}
			catch (Exception ex)
			{
				oUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(391899048 ^ 391028598), Name, ex.Message));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a fixed 536 by 517 borderless form with the browser docked to fill it. The form
		/// has no taskbar entry and is centered on its parent. The key handler, the worker's events
		/// and the Activated handler are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			webBrower = new cWebBrowser();
			bgwRegister = new BackgroundWorker();
			SuspendLayout();
			webBrower.Dock = DockStyle.Fill;
			webBrower.Location = new Point(0, 0);
			webBrower.Margin = new Padding(0);
			webBrower.MinimumSize = new Size(20, 20);
			webBrower.Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~1784724682 ^ -1786103289);
			webBrower.ScrollBarsEnabled = false;
			webBrower.Size = new Size(536, 517);
			webBrower.TabIndex = 1;
			webBrower.PreviewKeyDown += webBrower_PreviewKeyDown;
			bgwRegister.WorkerSupportsCancellation = true;
			bgwRegister.DoWork += bgwRegister_DoWork;
			bgwRegister.RunWorkerCompleted += bgwRegister_RunWorkerCompleted;
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(536, 517);
			Controls.Add(webBrower);
			FormBorderStyle = FormBorderStyle.None;
			Name = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-508358283 ^ 509188056);
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1062922380 ^ -1062179290);
			Activated += frmRegisterNag_Activated;
			ResumeLayout(false);
		}

		/// <summary>
		/// Read by the code that showed the dialog after it closes; it is set to true only after
		/// the license status comes back ACTIVE.
		/// </summary>
		public bool RestartApplication
		{
			get
			{
				return blnRestartApplication;
			}
			set
			{
				blnRestartApplication = value;
			}
		}

		/// <summary>
		/// Used for clipboard key extraction and for writing every caught exception to the log
		/// file.
		/// </summary>
		private CUtils oUtils;

		private cServiceManager oServiceManager;

		private bool blnRestartApplication;

		/// <summary>
		/// Null when the form is built through the private constructor alone, in which case
		/// DisableEnableFrom skips the tray menu.
		/// </summary>
		private Form oParentForm;

		private IContainer components;

		private cWebBrowser webBrower;

		/// <summary>
		/// Runs bgwRegister_DoWork. Its completion handler is empty, so all results are handled
		/// inside DoWork.
		/// </summary>
		private BackgroundWorker bgwRegister;
	}
}
