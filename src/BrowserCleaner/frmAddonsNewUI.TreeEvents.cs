/*
 * Handles the add-ons tree and the links around it on this form. The tree has three levels:
 * browser, then add-on type, then add-on. A tick made by the user spreads down to all children,
 * and each ancestor is then re-ticked only if all its children are ticked. Mouse moves over rows
 * show tooltips. These read add-on details from the live lists in browsers, or from addonsTable
 * when the add-on is no longer installed. The two link handlers first collect the names of running
 * browsers. One resets the home page and reports the result; the other passes the names to
 * LoadList. Any tick or search-engine change enables btnApply.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;

namespace BrowserCleaner
{
	public partial class frmAddonsNewUI : Form
	{
		/// <summary>
		/// Filters oTable on name, add-on type and browser, and returns the ConfigurationFiles text
		/// of the first matching row. On no match, a null or empty table, or any exception, it
		/// returns an empty string; an exception is also logged.
		/// </summary>
		private string GetBackupFileNameToRestore(DataTable oTable, string sName, int nAddonType, int nBrowser)
		{
			string result = string.Empty;
			try
			{
				if (oTable != null && oTable.Rows.Count > 0)
				{
					// Doubles each single quote so the name stays inside the quoted literal of the
					// filter expression; for example A'B becomes A''B. A null sName throws here,
					// is logged, and gives the empty result.
					sName = sName.Replace("'", "''");
					// For name X, type 2 and browser 1, the filter reads OriginalName='X' and
					// AddonType = 2 and Browser =1.
					DataRow[] array = oTable.Select(string.Concat(new object[]
					{
						"OriginalName='",
						sName,
						"' and AddonType = ",
						nAddonType,
						" and Browser =",
						nBrowser
					}));
					// When several rows match, only the first one is used.
					if (array != null && array.Length > 0)
					{
						result = Convert.ToString(array[0]["ConfigurationFiles"]);
					}
					array = null;
				}
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("GetBackupFileNameToRestore", "Red", ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Uses the same filter as GetBackupFileNameToRestore but returns the whole first matching
		/// row, or null. tvList_MouseMove reads Publisher from it for add-ons missing from the live
		/// lists.
		/// </summary>
		private DataRow GetAddonDetailToRestore(DataTable oTable, string sName, int nAddonType, int nBrowser)
		{
			DataRow result = null;
			try
			{
				if (oTable != null && oTable.Rows.Count > 0)
				{
					sName = sName.Replace("'", "''");
					DataRow[] array = oTable.Select(string.Concat(new object[]
					{
						"OriginalName='",
						sName,
						"' and AddonType = ",
						nAddonType,
						" and Browser =",
						nBrowser
					}));
					if (array != null && array.Length > 0)
					{
						result = array[0];
					}
					array = null;
				}
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("GetAddonDetailToRestore", "Red", ex.Message);
			}
			return result;
		}

		private void tvList_AfterCheck(object sender, TreeViewEventArgs e)
		{
			try
			{
				// Any change of a tick enables btnApply.
				if (!btnApply.Enabled)
				{
					btnApply.Enabled = true;
				}
				// Assigning Checked in code raises AfterCheck again with Action Unknown. Skipping
				// cascading for those events keeps the recursive helpers below from re-entering
				// this block, while still enabling btnApply.
				if (e.Action != TreeViewAction.Unknown)
				{
					if (e.Node.Nodes != null && e.Node.Nodes.Count > 0)
					{
						// Spreads the new state down through the whole subtree.
						CheckAllChildNodes(e.Node, e.Node.Checked);
					}
					if (e.Node.Parent != null)
					{
						// Recomputes the parent and every ancestor from their children.
						CheckUncheckAllParentNodes(e.Node.Parent, e.Node.Checked);
					}
					if (!e.Node.Checked)
					{
						// Unticked nodes are drawn grey and ticked ones black, which keeps the
						// colour in step with the tick.
						e.Node.ForeColor = Color.FromArgb(108, 108, 108);
					}
					else
					{
						e.Node.ForeColor = Color.Black;
					}
				}
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("tvList_AfterCheck", "Red", ex.Message);
			}
		}

		/// <summary>
		/// Walks the subtree depth first, giving every descendant the same tick and colour. Each
		/// assignment fires AfterCheck with Action Unknown, which only enables btnApply.
		/// </summary>
		private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
		{
			try
			{
				foreach (TreeNode treeNode2 in treeNode.Nodes)
				{
					treeNode2.Checked = nodeChecked;
					if (!treeNode2.Checked)
					{
						treeNode2.ForeColor = Color.FromArgb(108, 108, 108);
					}
					else
					{
						treeNode2.ForeColor = Color.Black;
					}
					if (treeNode2.Nodes.Count > 0)
					{
						CheckAllChildNodes(treeNode2, nodeChecked);
					}
				}
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("CheckAllChildNodes", "Red", ex.Message);
			}
		}

		/// <summary>
		/// A node ends up ticked only when every direct child is ticked. For example, 3 children
		/// with 2 ticked gives num = 2, which differs from 3, so the parent is unticked. The result
		/// depends only on the children's states.
		/// </summary>
		private void CheckUncheckAllParentNodes(TreeNode treeNode, bool nodeChecked)
		{
			try
			{
				if (treeNode.Nodes.Count > 0)
				{
					int num = 0;
					foreach (object obj in treeNode.Nodes)
					{
						TreeNode treeNode2 = (TreeNode)obj;
						if (treeNode2.Checked)
						{
							num++;
						}
					}
					if (num == treeNode.Nodes.Count)
					{
						treeNode.Checked = true;
					}
					else
					{
						treeNode.Checked = false;
					}
				}
				// Repeats the count at each level up to the root, so a change at an add-on can
				// flip both its type node and its browser node.
				if (treeNode.Parent != null)
				{
					CheckUncheckAllParentNodes(treeNode.Parent, nodeChecked);
				}
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("CheckUncheckAllParentNodes", "Red", ex.Message);
			}
		}

		/// <summary>
		/// Resets the home page and tells the user which browsers were running at the time, using
		/// the same running-browser names as lnkRefresh_LinkClicked.
		/// </summary>
		private void lblUseDefault_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				string text = string.Empty;
				if (cBrowserCleanerGlobal.IsProcessRunning("iexplore"))
				{
					text = text + "Internet Explorer" + Environment.NewLine;
				}
				if (cBrowserCleanerGlobal.IsProcessRunning("firefox"))
				{
					text = text + "Mozilla Firefox" + Environment.NewLine;
				}
				if (cBrowserCleanerGlobal.IsProcessRunning("chrome"))
				{
					text = text + "Google Chrome" + Environment.NewLine;
				}
				if (cBrowserCleanerGlobal.IsProcessRunning("safari"))
				{
					text = text + "Safari" + Environment.NewLine;
				}
				if (cBrowserCleanerGlobal.IsProcessRunning("opera"))
				{
					text = text + "Opera" + Environment.NewLine;
				}
				// For a registered, unexpired copy, the home page monitor shield is switched off
				// around SetHomePage. The finally block turns it back on under the same test, even
				// after an exception.
				if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
				{
					cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, false);
				}
				// Passes an empty string as the new home page.
				browsers.SetHomePage(string.Empty);
				string text2 = string.Empty;
				// If any browser is running, the UpdateHomepage text is formatted with the list of
				// names; otherwise the success text is shown.
				if (!string.IsNullOrEmpty(text))
				{
					text2 = string.Format(cResourceManager.LoadString("UpdateHomepage"), text);
				}
				else
				{
					text2 = cResourceManager.LoadString("UpdateHomepageSuccessfull");
				}
				MessageBoxEx.Show(this, text2, cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				// Reads the home page back from browsers, so the box shows what was actually
				// stored.
				txtHomePage.Text = browsers.GetHomePage();
				return;
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("UpdateHomepageSuccessfull", "Red", ex.Message);
				return;
			}
			finally
			{
				// This runs after either return above, so the shield is restored on success and on
				// failure.
				if (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired)
				{
					cGlobal.oScanSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, true);
				}
			}
		}

		/// <summary>
		/// Reloads the tree. LoadList receives the running-browser names, one per line, or an empty
		/// string when none are running.
		/// </summary>
		private void lnkRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				string text = string.Empty;
				if (cBrowserCleanerGlobal.IsProcessRunning("iexplore"))
				{
					text = text + "Internet Explorer" + Environment.NewLine;
				}
				if (cBrowserCleanerGlobal.IsProcessRunning("firefox"))
				{
					text = text + "Mozilla Firefox" + Environment.NewLine;
				}
				if (cBrowserCleanerGlobal.IsProcessRunning("chrome"))
				{
					text = text + "Google Chrome" + Environment.NewLine;
				}
				if (cBrowserCleanerGlobal.IsProcessRunning("safari"))
				{
					text = text + "Safari" + Environment.NewLine;
				}
				if (cBrowserCleanerGlobal.IsProcessRunning("opera"))
				{
					text = text + "Opera" + Environment.NewLine;
				}
				LoadList(text);
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("lnkRefresh_LinkClicked", "Red", ex.Message);
			}
		}

		private void tvList_MouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				// intState1 and intState2 hold the top and bottom of the row whose tooltip was
				// last shown, so moving inside that same row returns early and the tooltip is not
				// shown again on every mouse move.
				if (e.Y >= intState1 & e.Y <= intState2)
				{
					return;
				}
				// The hit test uses x = 0, so a row is found at any horizontal mouse position. The
				// horizontal limits are then checked by hand below.
				TreeViewHitTestInfo treeViewHitTestInfo = tvList.HitTest(0, e.Y);
				if (treeViewHitTestInfo != null && treeViewHitTestInfo.Node != null)
				{
					int num = 0;
					if (treeViewHitTestInfo.Node.Tag != null)
					{
						cNodeProperties cNodeProperties = (cNodeProperties)treeViewHitTestInfo.Node.Tag;
						num = cNodeProperties.TextWidth;
					}
					// The right edge is widened by the node's TextWidth. For example, with
					// Bounds.X 40, Width 100 and TextWidth 30, only X from 40 to 170 gives a
					// tooltip.
					if (e.X > treeViewHitTestInfo.Node.Bounds.X + treeViewHitTestInfo.Node.Bounds.Width + num)
					{
						return;
					}
					if (e.X < treeViewHitTestInfo.Node.Bounds.X)
					{
						return;
					}
					// The row is remembered only after the horizontal test passes. Hovering in the
					// empty part of a row therefore retries on every move.
					intState1 = treeViewHitTestInfo.Node.Bounds.Top;
					intState2 = treeViewHitTestInfo.Node.Bounds.Bottom;
					string text2 = string.Empty;
					string toolTipTitle = string.Empty;
					string name = string.Empty;
					if (treeViewHitTestInfo.Node.Tag != null)
					{
						name = ((cNodeProperties)treeViewHitTestInfo.Node.Tag).DisplayName;
					}
					// At level 2 (an add-on), the parent's Name holds the add-on type and the
					// grandparent's Name holds the browser, both as integers.
					if (treeViewHitTestInfo.Node.Level == 2)
					{
						string status = string.Empty;
						string text3 = string.Empty;
						string description = string.Empty;
						enumAddonType enumAddonType = (enumAddonType)Convert.ToInt32(treeViewHitTestInfo.Node.Parent.Name);
						enumBrowser enumBrowser = (enumBrowser)Convert.ToInt32(treeViewHitTestInfo.Node.Parent.Parent.Name);
						toolTipTitle = cBrowserCleanerGlobal.GetEnumDescription(enumBrowser);
						// The same key indexes each browser's live list, and only the first detail
						// stored under a key is read.
						string keyFromNameAndType = browsers.GetKeyFromNameAndType(name, enumAddonType);
						switch (enumBrowser)
						{
						case enumBrowser.InternetExplorer:
							// If the add-on is in the live list, its publisher and enabled state
							// are shown. Otherwise the publisher comes from the backup table and
							// the status is SignaturesChecked.
							if (browsers.IEAddonList.ContainsKey(keyFromNameAndType))
							{
								cAddonDetailIE cAddonDetailIE = browsers.IEAddonList[keyFromNameAndType][0];
								text3 = cAddonDetailIE.Publisher;
								if (cAddonDetailIE.AddonEnabled)
								{
									status = cResourceManager.LoadString("RuleStatus1");
								}
								else
								{
									status = cResourceManager.LoadString("RuleStatus2");
								}
							}
							else
							{
								if (addonsTable != null)
								{
									DataRow addonDetailToRestore = GetAddonDetailToRestore(addonsTable, name, (int)enumAddonType, (int)enumBrowser);
									if (addonDetailToRestore != null)
									{
										text3 = Convert.ToString(addonDetailToRestore["Publisher"]);
									}
								}
								status = cResourceManager.LoadString("SignaturesChecked");
							}
							break;
						case enumBrowser.Firefox:
						{
							if (browsers.FFAddonList.ContainsKey(keyFromNameAndType))
							{
								cAddonDetailFF cAddonDetailFF = browsers.FFAddonList[keyFromNameAndType][0];
								text3 = cAddonDetailFF.Publisher;
								description = cAddonDetailFF.Description;
								if (cAddonDetailFF.AddonEnabled)
								{
									status = cResourceManager.LoadString("RuleStatus1");
								}
								else
								{
									status = cResourceManager.LoadString("RuleStatus2");
								}
								// For Firefox, an AppDisabled value of InformationHigh forces
								// RuleStatus2 even when AddonEnabled is true.
								if (cAddonDetailFF.AppDisabled == "InformationHigh")
								{
									status = cResourceManager.LoadString("RuleStatus2");
								}
							}
							else
							{
								if (addonsTable != null)
								{
									DataRow addonDetailToRestore2 = GetAddonDetailToRestore(addonsTable, name, (int)enumAddonType, (int)enumBrowser);
									if (addonDetailToRestore2 != null)
									{
										text3 = Convert.ToString(addonDetailToRestore2["Publisher"]);
									}
								}
								status = cResourceManager.LoadString("SignaturesChecked");
							}
							break;
						}
						case enumBrowser.GoogleChrome:
						{
							if (browsers.GoogleChromeAddonList.ContainsKey(keyFromNameAndType))
							{
								cAddonDetailGoogleChrome cAddonDetailGoogleChrome = browsers.GoogleChromeAddonList[keyFromNameAndType][0];
								text3 = cAddonDetailGoogleChrome.Publisher;
								description = cAddonDetailGoogleChrome.Description;
								if (cAddonDetailGoogleChrome.AddonEnabled)
								{
									status = cResourceManager.LoadString("RuleStatus1");
								}
								else
								{
									status = cResourceManager.LoadString("RuleStatus2");
								}
							}
							else
							{
								if (addonsTable != null)
								{
									DataRow addonDetailToRestore3 = GetAddonDetailToRestore(addonsTable, name, (int)enumAddonType, (int)enumBrowser);
									if (addonDetailToRestore3 != null)
									{
										text3 = Convert.ToString(addonDetailToRestore3["Publisher"]);
									}
								}
								status = cResourceManager.LoadString("SignaturesChecked");
							}
							break;
						}
						case enumBrowser.Opera:
						{
							if (browsers.OperaAddonList.ContainsKey(keyFromNameAndType))
							{
								cAddonDetailOpera cAddonDetailOpera = browsers.OperaAddonList[keyFromNameAndType][0];
								text3 = cAddonDetailOpera.Publisher;
								description = cAddonDetailOpera.Description;
								if (cAddonDetailOpera.AddonEnabled)
								{
									status = cResourceManager.LoadString("RuleStatus1");
								}
								else
								{
									status = cResourceManager.LoadString("RuleStatus2");
								}
							}
							else
							{
								if (addonsTable != null)
								{
									DataRow addonDetailToRestore4 = GetAddonDetailToRestore(addonsTable, name, (int)enumAddonType, (int)enumBrowser);
									if (addonDetailToRestore4 != null)
									{
										text3 = Convert.ToString(addonDetailToRestore4["Publisher"]);
									}
								}
								status = cResourceManager.LoadString("SignaturesChecked");
							}
							break;
						}
						case enumBrowser.Safari:
						{
							if (browsers.SafariAddonList.ContainsKey(keyFromNameAndType))
							{
								cAddonDetailSafari cAddonDetailSafari = browsers.SafariAddonList[keyFromNameAndType][0];
								text3 = cAddonDetailSafari.Publisher;
								description = cAddonDetailSafari.Description;
								if (cAddonDetailSafari.AddonEnabled)
								{
									status = cResourceManager.LoadString("RuleStatus1");
								}
								else
								{
									status = cResourceManager.LoadString("RuleStatus2");
								}
							}
							else
							{
								if (addonsTable != null)
								{
									DataRow addonDetailToRestore5 = GetAddonDetailToRestore(addonsTable, name, (int)enumAddonType, (int)enumBrowser);
									if (addonDetailToRestore5 != null)
									{
										text3 = Convert.ToString(addonDetailToRestore5["Publisher"]);
									}
								}
								status = cResourceManager.LoadString("SignaturesChecked");
							}
							break;
						}
						// For None, publisher, description and status stay empty. The tooltip then
						// shows only the name and the PathNotFound text.
						case enumBrowser.None:
							break;
						}
						text2 = cResourceManager.LoadString("EnumCaption") + ":" + name + Environment.NewLine;
						// An empty publisher is replaced by the PathNotFound text, so that line
						// always appears.
						if (string.IsNullOrEmpty(text3))
						{
							text3 = cResourceManager.LoadString("PathNotFound");
						}
						text2 = text2 + cResourceManager.LoadString("HomePage") + ":" + text3 + Environment.NewLine;
						if (!string.IsNullOrEmpty(description))
						{
							text2 = text2 + cResourceManager.LoadString("RuleStatus3") + ":" + description + Environment.NewLine;
						}
						if (!string.IsNullOrEmpty(status))
						{
							text2 = text2 + string.Format(cResourceManager.LoadString("StatusGroup"), cResourceManager.LoadString("EnumType"), status) + Environment.NewLine;
						}
					}
					else if (treeViewHitTestInfo.Node.Level == 1 && treeViewHitTestInfo.Node.Nodes.Count > 0)
					{
						// A level 1 (add-on type) node with children gets a summary. For example,
						// 5 children with 2 ticked shows 2 on the RuleStatus1 line and 5 on the
						// Uncheck line.
						toolTipTitle = cBrowserCleanerGlobal.GetEnumDescription((enumBrowser)Convert.ToInt32(treeViewHitTestInfo.Node.Parent.Name));
						int count = treeViewHitTestInfo.Node.Nodes.Count;
						int num2 = 0;
						foreach (object obj in treeViewHitTestInfo.Node.Nodes)
						{
							TreeNode treeNode = (TreeNode)obj;
							if (treeNode.Checked)
							{
								num2++;
							}
						}
						text2 = cResourceManager.LoadString("StatusText") + ":" + name + Environment.NewLine;
						text2 = text2 + cResourceManager.LoadString("RuleStatus1") + ":" + num2 + Environment.NewLine;
						text2 = text2 + cResourceManager.LoadString("Uncheck") + ":" + count + Environment.NewLine;
					}
					// Level 0 nodes and childless level 1 nodes leave text2 empty, so no tooltip
					// is shown, though their row is still remembered.
					if (!string.IsNullOrEmpty(text2))
					{
						tipHint.ToolTipTitle = toolTipTitle;
						// The tooltip is placed at x = 100, just below the row, and hides after
						// 2500 ms.
						tipHint.Show(text2, tvList, 100, intState2, 2500);
					}
				}
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("tvList_MouseMove", "Red", ex.Message);
			}
		}

		private void tvList_MouseLeave(object sender, EventArgs e)
		{
			try
			{
				// Only the tooltip is hidden here. intState1 and intState2 keep the last row, so
				// coming back into that same row does not show its tooltip again until the mouse
				// visits another row.
				tipHint.Hide(tvList);
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("tvList_MouseLeave", "Red", ex.Message);
			}
		}

		private void cmbSearchEngines_SelectedIndexChanged(object sender, EventArgs e)
		{
			try
			{
				// Choosing any search engine enables btnApply, just as a tick change does.
				btnApply.Enabled = true;
			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("cmbSearchEngines_SelectedIndexChanged", "Red", ex.Message);
			}
		}
	}
}
