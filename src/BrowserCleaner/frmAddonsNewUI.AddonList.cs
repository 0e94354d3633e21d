/*
 * This code reads images from a native resource module and drives a malware scan engine over the
 * files behind each browser's add-ons. It also clears the add-on tree and fills it with per-type
 * groups. InitializeScanner must run before ScanObjects, and DisposeScanner afterwards, because
 * all three share the scanEngine field. ScanObjects first resets and scans every add-on file, then
 * copies the engine's findings back onto the add-on entries in browsers as Infected status and
 * MalwareName. The AddItemToList helpers later read those flags to count infections while they add
 * tree nodes. LoadList clears the UI and hands the chosen browsers to backgroundWorker1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Data.SQLite;

using ScanEngine;
using ScanEngine.Core;

namespace BrowserCleaner
{
	public partial class frmAddonsNewUI : System.Windows.Forms.Form
	{
		#region "Private Section"

		/// <summary>
		/// Looks up a resource by type and name in the module held in hResourceDll, copies its
		/// bytes into a managed array, and decodes them as an image. It returns null when no module
		/// handle is set or when any step throws; a thrown exception is logged.
		/// </summary>
		private System.Drawing.Image LoadResourceImage(string Type, string Name)
		{
			System.Drawing.Image loadResourceImage_ = null;
			
			try
			{
				// A zero handle means no resource module is available, so nothing is looked up and
				// the method returns null.
				if (hResourceDll != IntPtr.Zero)
				{
					IntPtr hResInfo = FindResourceInfo(hResourceDll, Type, Name);
					// The reported size fixes the length of the managed buffer, so the copy below
					// takes exactly that many bytes.
					uint resSize = GetResourceSize(hResourceDll, hResInfo);
					IntPtr ptrResource = LoadResourceData(hResourceDll, hResInfo);
					Byte[] arrResource = new Byte[resSize];

					// The bytes are copied from unmanaged memory into a managed array so that a
					// MemoryStream can wrap them for decoding.
					Marshal.Copy(ptrResource, arrResource, 0, (int)resSize);

					// Image.FromStream needs its stream to stay open for the image's whole life,
					// so the stream is not disposed here and lives as long as the returned image.
					System.IO.MemoryStream ms = new System.IO.MemoryStream(arrResource);
					// Image.FromStream throws when the bytes are not a supported image format; the
					// catch logs it and the method returns null.
					loadResourceImage_ = System.Drawing.Image.FromStream(ms);
				}
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
			return loadResourceImage_;
		}
		#endregion

		#region "Scanner functions"

		/// <summary>
		/// Public function would be called externally to initialize scanner
		/// It will initialize scanner object and load spyware details from DB and load the system definitions file into the memory for scanning.
		/// </summary>
		public void InitializeScanner()
		{
			try
			{
				// The engine is built only when none exists and the database version is positive,
				// so repeat calls do nothing. A call after DisposeScanner builds a fresh engine.
				if ((scanEngine == null) && (cGlobal.DATABASE_VERSION > 0))
				{
					// The engine is assigned before its three setup calls run. If one of them
					// throws, the later steps are skipped, but scanEngine stays non-null and a
					// later call will not retry.
					scanEngine = new cScanEngine();
					scanEngine.LoadPrerequisites();
					scanEngine.InitializeSpywareDetails();
					scanEngine.InitializeFileSystemDB();
				}
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
		}

		/// <summary>
		/// Public function would be called externally to dispose scanner
		/// </summary>
		public void DisposeScanner()
		{
			try
			{
				if (scanEngine != null)
				{
					// File arrays are released first, then the reference is dropped so that
					// InitializeScanner's null check builds a new engine next time.
					scanEngine.DisposeFileArrays();
					scanEngine = null;
				}
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
		}

		/// <summary>
		/// This public function would used to scan the Addon/Objects using scanner
		/// </summary>
		public void ScanObjects()
		{
			try
			{

				// With no positive database version the whole scan is skipped, and every add-on
				// keeps whatever Infected status it already had.
				if (cGlobal.DATABASE_VERSION > 0)
				{
					// Earlier findings are cleared so that DFinalResultList, read after
					// LoadResults below, reflects only this run.
					if (scanEngine != null)
						scanEngine.ResetAllResults();

                    // First pass: each add-on of each browser is reset to NotScanned, and its file
                    // is handed to the engine only when Path is non-empty and the file exists.
                    if (browsers.IEAddonList != null && browsers.IEAddonList.Count > 0)
					{
						foreach (KeyValuePair<string, List<cAddonDetailIE>> kvpairAddon in browsers.IEAddonList)
						{
							foreach (cAddonDetailIE oAddonDetails in kvpairAddon.Value)
							{
								// The reset runs even for add-ons without a file, so an Infected
								// mark from an earlier scan is dropped and those entries stay
								// NotScanned.
								oAddonDetails.Infected = eScanStatus.NotScanned;
								if (!string.IsNullOrEmpty(oAddonDetails.Path) && File.Exists(oAddonDetails.Path))
								{
									scanEngine.ScanFile(new FileInfo(oAddonDetails.Path), string.Empty, false);
								}

								// DoEvents pumps window messages between files so the form keeps
								// repainting during a long scan on the UI thread.
								Application.DoEvents();
							}
						}
					}

					if (browsers.FFAddonList != null && browsers.FFAddonList.Count > 0)
					{
						foreach (KeyValuePair<string, List<cAddonDetailFF>> kvpairAddon in browsers.FFAddonList)
						{
							foreach (cAddonDetailFF oAddonDetails in kvpairAddon.Value)
							{
								oAddonDetails.Infected = eScanStatus.NotScanned;
								if (!string.IsNullOrEmpty(oAddonDetails.Path) && File.Exists(oAddonDetails.Path))
								{
									scanEngine.ScanFile(new FileInfo(oAddonDetails.Path), string.Empty, false);
								}

								Application.DoEvents();
							}
						}
					}

					if (browsers.GoogleChromeAddonList != null && browsers.GoogleChromeAddonList.Count > 0)
					{
						foreach (KeyValuePair<string, List<cAddonDetailGoogleChrome>> kvpairAddon in browsers.GoogleChromeAddonList)
						{
							foreach (cAddonDetailGoogleChrome oAddonDetails in kvpairAddon.Value)
							{
								oAddonDetails.Infected = eScanStatus.NotScanned;
								if (!string.IsNullOrEmpty(oAddonDetails.Path) && File.Exists(oAddonDetails.Path))
								{
									scanEngine.ScanFile(new FileInfo(oAddonDetails.Path), string.Empty, false);
								}

								Application.DoEvents();
							}
						}
					}

					if (browsers.OperaAddonList != null && browsers.OperaAddonList.Count > 0)
					{
						foreach (KeyValuePair<string, List<cAddonDetailOpera>> kvpairAddon in browsers.OperaAddonList)
						{
							foreach (cAddonDetailOpera oAddonDetails in kvpairAddon.Value)
							{
								oAddonDetails.Infected = eScanStatus.NotScanned;
								if (!string.IsNullOrEmpty(oAddonDetails.Path) && File.Exists(oAddonDetails.Path))
								{
									scanEngine.ScanFile(new FileInfo(oAddonDetails.Path), string.Empty, false);
								}

								Application.DoEvents();
							}
						}
					}

					if (browsers.SafariAddonList != null && browsers.SafariAddonList.Count > 0)
					{
						foreach (KeyValuePair<string, List<cAddonDetailSafari>> kvpairAddon in browsers.SafariAddonList)
						{
							foreach (cAddonDetailSafari oAddonDetails in kvpairAddon.Value)
							{
								oAddonDetails.Infected = eScanStatus.NotScanned;
								if (!string.IsNullOrEmpty(oAddonDetails.Path) && File.Exists(oAddonDetails.Path))
								{
									// In this Safari loop, DoEvents runs only after a file has
									// actually been scanned.
									scanEngine.ScanFile(new FileInfo(oAddonDetails.Path), string.Empty, false);
									Application.DoEvents();
								}
							}
						}
					}

                    // LoadResults fills DFinalResultList, a dictionary whose key is written below
                    // as the add-on's MalwareName.
                    scanEngine.LoadResults();
					
				    // Second pass: every found item is compared against every group of every
				    // browser list. Within a group, FindIndex marks only the first matching entry.
				    foreach (KeyValuePair<string, List<cFoundItems>> oFoundItems in scanEngine.DFinalResultList)
					{
						foreach (cFoundItems oItem in oFoundItems.Value)
						{
							if (browsers.IEAddonList != null && browsers.IEAddonList.Count > 0)
							{
								foreach (KeyValuePair<string, List<cAddonDetailIE>> kvpairAddon in browsers.IEAddonList)
								{
									// Worked example: a group holds two entries with path C:\a.dll
									// and empty MalwareName. The first found item for that path
									// marks entry 0 and sets its name to the key. A second item
									// for the same path but a different name no longer matches
									// entry 0, so it marks entry 1 instead.
									int nIndex = kvpairAddon.Value.FindIndex
                                    (delegate (cAddonDetailIE oServices)
									{
										// A match needs the same path and the add-on's current
										// MalwareName empty or equal to the item's, ignoring case; path
										// comparison is exact and case sensitive.
										return ((oServices.Path == oItem.SourceFilePath) && (string.IsNullOrEmpty(oServices.MalwareName) || string.Compare(oServices.MalwareName, oItem.MalwareName, StringComparison.OrdinalIgnoreCase) == 0));
									});

									// -1 means no entry in this group matched, and the group is
									// left unchanged.
									if (nIndex > -1)
									{
										kvpairAddon.Value[nIndex].Infected = eScanStatus.Infected;
										// The stored name comes from the result dictionary's key,
										// not from the item's own MalwareName used in the match.
										kvpairAddon.Value[nIndex].MalwareName = oFoundItems.Key;
										Application.DoEvents();
									}
								}
							}

							if (browsers.FFAddonList != null && browsers.FFAddonList.Count > 0)
							{
								foreach (KeyValuePair<string, List<cAddonDetailFF>> kvpairAddon in browsers.FFAddonList)
								{
									int nIndex = kvpairAddon.Value.FindIndex
                                    (delegate (cAddonDetailFF oServices)
									{
										// Uses the same path and name matching rule as the IE
										// group above.
										return ((oServices.Path == oItem.SourceFilePath) && (string.IsNullOrEmpty(oServices.MalwareName) || string.Compare(oServices.MalwareName, oItem.MalwareName, StringComparison.OrdinalIgnoreCase) == 0));
									});

									if (nIndex > -1)
									{
										// Marks the first matching Firefox entry infected and
										// names it after the result key.
										kvpairAddon.Value[nIndex].Infected = eScanStatus.Infected;
										kvpairAddon.Value[nIndex].MalwareName = oFoundItems.Key;
										Application.DoEvents();
									}
								}
							}

							if (browsers.GoogleChromeAddonList != null && browsers.GoogleChromeAddonList.Count > 0)
							{
								foreach (KeyValuePair<string, List<cAddonDetailGoogleChrome>> kvpairAddon in browsers.GoogleChromeAddonList)
								{
									int nIndex = kvpairAddon.Value.FindIndex
                                    (delegate (cAddonDetailGoogleChrome oServices)
									{
										// Uses the same matching rule for Chrome entries.
										return ((oServices.Path == oItem.SourceFilePath) && (string.IsNullOrEmpty(oServices.MalwareName) || string.Compare(oServices.MalwareName, oItem.MalwareName, StringComparison.OrdinalIgnoreCase) == 0));
									});

									if (nIndex > -1)
									{
										kvpairAddon.Value[nIndex].Infected = eScanStatus.Infected;
										kvpairAddon.Value[nIndex].MalwareName = oFoundItems.Key;
										Application.DoEvents();
									}
								}
							}

							if (browsers.OperaAddonList != null && browsers.OperaAddonList.Count > 0)
							{
								foreach (KeyValuePair<string, List<cAddonDetailOpera>> kvpairAddon in browsers.OperaAddonList)
								{
									int nIndex = kvpairAddon.Value.FindIndex
                                    (delegate (cAddonDetailOpera oServices)
									{
										// Uses the same matching rule for Opera entries.
										return ((oServices.Path == oItem.SourceFilePath) && (string.IsNullOrEmpty(oServices.MalwareName) || string.Compare(oServices.MalwareName, oItem.MalwareName, StringComparison.OrdinalIgnoreCase) == 0));
									});

									if (nIndex > -1)
									{
										kvpairAddon.Value[nIndex].Infected = eScanStatus.Infected;
										kvpairAddon.Value[nIndex].MalwareName = oFoundItems.Key;
										Application.DoEvents();
									}
								}
							}

							if (browsers.SafariAddonList != null && browsers.SafariAddonList.Count > 0)
							{
								foreach (KeyValuePair<string, List<cAddonDetailSafari>> kvpairAddon in browsers.SafariAddonList)
								{
									int nIndex = kvpairAddon.Value.FindIndex
                                    (delegate (cAddonDetailSafari oServices)
									{
										// Uses the same matching rule for Safari entries.
										return ((oServices.Path == oItem.SourceFilePath) && (string.IsNullOrEmpty(oServices.MalwareName) || string.Compare(oServices.MalwareName, oItem.MalwareName, StringComparison.OrdinalIgnoreCase) == 0));
									});

									if (nIndex > -1)
									{
										kvpairAddon.Value[nIndex].Infected = eScanStatus.Infected;
										kvpairAddon.Value[nIndex].MalwareName = oFoundItems.Key;
										Application.DoEvents();
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Scan errors are written through utils.WriteToFile, not the form's logger.
				// Add-ons not yet reached keep the status set before the failure.
				utils.WriteToFile("CadddonsUI.cs" + ex.Message);
			}
		}

		#endregion "Scanner functions"

		#region "Load and Save functions"

		/// <summary>
		/// This function would be used to load the addons Browserwise
		/// </summary>
		private void LoadList(string sBrowsers)
		{
			// The tree, the search engine list and the home page box are emptied before the worker
			// starts, so no data from the previous selection shows while loading.
			try
			{
				///Clear the list first
				tvList.Nodes.Clear();
				cmbSearchEngines.DataSource = null;
				txtHomePage.Text = string.Empty;

				//Assign the scanning progress bar. Because this function might get called from within Scanning.

				Progress_Show(cResourceManager.LoadString(CBReportMessages.RPT_PBAR_IEADDON));

				// sBrowsers reaches the worker's DoWork handler as its argument. If the worker is
				// still busy, RunWorkerAsync throws InvalidOperationException, which is logged
				// after the controls have already been cleared.
				this.backgroundWorker1.RunWorkerAsync(sBrowsers);
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
			finally { }
		}

		/// <summary>
		/// This function would get the details from table, which stores the items, which would be
		/// excluded while scanning. These items also be showing in the treeview. But would be highlighted
		/// differently.
		/// </summary>
		/// <returns></returns>
		private System.Data.DataTable GetDisableItemsList()
		{
			// Stays null when the database file is missing, cannot be opened, or an exception is
			// thrown. A DataTable, possibly with no rows, is returned only when the disabled-items
			// table exists.
			System.Data.DataTable oDataTable = null;

			try
			{
				// Connection credentials and location come from the shared cBrowserCleanerGlobal
				// settings.
				cData oData = new cData();

				oData.UserName = cBrowserCleanerGlobal.m_DatabaseUserName;
				oData.Password = cBrowserCleanerGlobal.m_DatabasePassword;
				oData.DatabaseName = cBrowserCleanerGlobal.sDatabaseName;
				oData.DatabasePath = cBrowserCleanerGlobal.sDatabasePath;

				if (oData.IsDatabaseExists())
				{
					if (oData.OpenDatabase())
					{
						if (oData.IsTableExists(TableNames.BROWSER_CLEANER_DISABLED_ITEMS_TABLE))
						{
							string sSQLString = CQuerys.LOAD_DISABLED_ITEMS_LIST;

							oDataTable = new DataTable();

							// The adapter runs the query on the connection OpenDatabase just
							// opened. It is disposed right after Fill because the table keeps its
							// own copy of the rows.
							SQLiteDataAdapter oDataAdapter = new SQLiteDataAdapter(sSQLString, oData.oSQLiteConnection);
							oDataAdapter.Fill(oDataTable);
							oDataAdapter.Dispose();
						}

						// The database is closed only on the branch where it was opened; the cData
						// object is disposed whenever the database file exists.
						oData.CloseDatabase();
					}

					oData.Dispose();
					oData = null;
				}
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}

			return oDataTable;
		}

		/// <summary>
		/// This function would add the given addon into the list. 
		/// </summary>
		/// <param name="tParentNode"></param>
		/// <param name="oIEAddonList"></param>
		private void AddItemToListIE(TreeNode tParentNode, Dictionary<string, List<cAddonDetailIE>> oIEAddonList,ref int nInfectionCount)
		{
			// Each dictionary value is a group of detail entries. Only the group's first entry
			// decides whether the group is shown, and it supplies the node's name, type and
			// enabled state. Infected entries are counted across the whole group into
			// nInfectionCount, which accumulates across calls and must be initialized by the
			// caller.
			try
			{
				if (oIEAddonList != null)
				{
					foreach (KeyValuePair<string, List<cAddonDetailIE>> kvpairAddon in oIEAddonList)
					{
						if (kvpairAddon.Value != null && kvpairAddon.Value.Count > 0)
						{
							// A null or empty group is skipped above, so index 0 exists here; a
							// null first entry leaves bAddItem false and hides the whole group.
							cAddonDetailIE oDetails = kvpairAddon.Value[0];

							bool bAddItem = false;

							if (oDetails != null)
							{
								enumSafeListType oSafeListType;

								// The decision uses the parent node's Name together with the
								// add-on's type and name, and it also returns the safe-list
								// category through the out parameter.
								bAddItem = cBrowserCleanerGlobal.CanAddItemToList(tParentNode.Name, oDetails.Type, oDetails.Name, out oSafeListType);

								if (bAddItem)
								{
									///Add it into whitelisted module/hide it.
									if ((oSafeListType == enumSafeListType.Top50List) || (oSafeListType == enumSafeListType.Top50ListLike))
									{
										oDetails.Infected = eScanStatus.Clean;
									}

									AddItemToList(tParentNode, oDetails.Name, oDetails.Type, oDetails.AddonEnabled);
								}
							}

							// Groups rejected above add nothing to the infection count, even if
							// entries in them are infected.
							if (bAddItem)
							{
								foreach (cAddonDetailIE oAddon in kvpairAddon.Value)
								{
									if (oAddon.Infected == eScanStatus.Infected)
									{
										nInfectionCount++;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
		}

		/// <summary>
		/// This function would add the given addon into the list. 
		/// </summary>
		/// <param name="tParentNode"></param>
		/// <param name="oFFAddonList"></param>
		private void AddItemToListFF(TreeNode tParentNode, Dictionary<string, List<cAddonDetailFF>> oFFAddonList, ref int nInfectionCount)
		{
			try
			{
				if (oFFAddonList != null)
				{
					foreach (KeyValuePair<string, List<cAddonDetailFF>> kvpairAddon in oFFAddonList)
					{
						if (kvpairAddon.Value != null && kvpairAddon.Value.Count > 0)
						{
							// Firefox groups follow the same first-entry rule as the IE method
							// above.
							cAddonDetailFF oDetails = kvpairAddon.Value[0];

							bool bAddItem = false;

							if (oDetails != null)
							{
								enumSafeListType oSafeListType;

								// The same visibility and safe-list check is applied to Firefox
								// add-ons.
								bAddItem = cBrowserCleanerGlobal.CanAddItemToList(tParentNode.Name, oDetails.Type, oDetails.Name, out oSafeListType);

								if (bAddItem)
								{
									///Add it into whitelisted module/show it.
									if ((oSafeListType == enumSafeListType.Top50List) || (oSafeListType == enumSafeListType.Top50ListLike))
									{
										// A Top50 match clears only the first entry's status, so
										// it is excluded from the count below.
										oDetails.Infected = eScanStatus.Clean;
									}

									AddItemToList(tParentNode, oDetails.Name, oDetails.Type, oDetails.AddonEnabled);
								}
							}

							if (bAddItem)
							{
								// Counts every infected Firefox entry in a shown group.
								foreach (cAddonDetailFF oAddon in kvpairAddon.Value)
								{
									if (oAddon.Infected == eScanStatus.Infected)
									{
										nInfectionCount++;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
		}


        /// <summary>
        /// This function would add the given addon into the list. 
        /// </summary>
        /// <param name="tParentNode"></param>
        /// <param name="oGoogleChromeAddonList"></param>
        private void AddItemToListChrome(TreeNode tParentNode, Dictionary<string, List<cAddonDetailGoogleChrome>> oGoogleChromeAddonList, ref int nInfectionCount)
		{
			try
			{
				if (oGoogleChromeAddonList != null)
				{
					foreach (KeyValuePair<string, List<cAddonDetailGoogleChrome>> kvpairAddon in oGoogleChromeAddonList)
					{
						if (kvpairAddon.Value != null && kvpairAddon.Value.Count > 0)
						{
							// Chrome groups are shown or hidden by their first entry alone.
							cAddonDetailGoogleChrome oDetails = kvpairAddon.Value[0];

							bool bAddItem = false;

							if (oDetails != null)
							{
								enumSafeListType oSafeListType;

								bAddItem = cBrowserCleanerGlobal.CanAddItemToList(tParentNode.Name, oDetails.Type, oDetails.Name, out oSafeListType);

								if (bAddItem)
								{
									///Add it into whitelisted module/hide it.
									if ((oSafeListType == enumSafeListType.Top50List) || (oSafeListType == enumSafeListType.Top50ListLike))
									{
										// A Top50 match forces only the first Chrome entry to
										// Clean before counting.
										oDetails.Infected = eScanStatus.Clean;
									}

									AddItemToList(tParentNode, oDetails.Name, oDetails.Type, oDetails.AddonEnabled);
								}
							}

							if (bAddItem)
							{
								// Counts every infected Chrome entry in a shown group into the
								// shared running total.
								foreach (cAddonDetailGoogleChrome oAddon in kvpairAddon.Value)
								{
									if (oAddon.Infected == eScanStatus.Infected)
									{
										nInfectionCount++;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
		}

		/// <summary>
		/// This function would add the given addon into the list. 
		/// </summary>
		/// <param name="tParentNode"></param>
		/// <param name="oOperaAddonList"></param>
		private void AddItemToListOpera(TreeNode tParentNode, Dictionary<string, List<cAddonDetailOpera>> oOperaAddonList, ref int nInfectionCount)
		{
			try
			{
				if (oOperaAddonList != null)
				{
					foreach (KeyValuePair<string, List<cAddonDetailOpera>> kvpairAddon in oOperaAddonList)
					{
						if (kvpairAddon.Value != null && kvpairAddon.Value.Count > 0)
						{
							// Opera groups are shown or hidden by their first entry alone.
							cAddonDetailOpera oDetails = kvpairAddon.Value[0];

							bool bAddItem = false;

							if (oDetails != null)
							{
								enumSafeListType oSafeListType;

								bAddItem = cBrowserCleanerGlobal.CanAddItemToList(tParentNode.Name, oDetails.Type, oDetails.Name, out oSafeListType);

								if (bAddItem)
								{
									///Add it into whitelisted module/hide it.
									if ((oSafeListType == enumSafeListType.Top50List) || (oSafeListType == enumSafeListType.Top50ListLike))
									{
										// A Top50 match forces only the first Opera entry to Clean
										// before counting.
										oDetails.Infected = eScanStatus.Clean;
									}

									AddItemToList(tParentNode, oDetails.Name, oDetails.Type, oDetails.AddonEnabled);
								}
							}

							if (bAddItem)
							{
								// Counts every infected Opera entry in a shown group.
								foreach (cAddonDetailOpera oAddon in kvpairAddon.Value)
								{
									if (oAddon.Infected == eScanStatus.Infected)
									{
										nInfectionCount++;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
		}

		/// <summary>
		/// This function would add the given addon into the list. 
		/// </summary>
		/// <param name="tParentNode"></param>
		/// <param name="oSafariAddonList"></param>
		private void AddItemToListSafari(TreeNode tParentNode, Dictionary<string, List<cAddonDetailSafari>> oSafariAddonList, ref int nInfectionCount)
		{
			try
			{
				if (oSafariAddonList != null)
				{
					foreach (KeyValuePair<string, List<cAddonDetailSafari>> kvpairAddon in oSafariAddonList)
					{
						if (kvpairAddon.Value != null && kvpairAddon.Value.Count > 0)
						{
							// Safari groups are shown or hidden by their first entry alone.
							cAddonDetailSafari oDetails = kvpairAddon.Value[0];

							bool bAddItem = false;

							if (oDetails != null)
							{
								enumSafeListType oSafeListType;

								bAddItem = cBrowserCleanerGlobal.CanAddItemToList(tParentNode.Name, oDetails.Type, oDetails.Name, out oSafeListType);

								if (bAddItem)
								{
									///Add it into whitelisted module/hide it.
									if ((oSafeListType == enumSafeListType.Top50List) || (oSafeListType == enumSafeListType.Top50ListLike))
									{
										// A Top50 match forces only the first Safari entry to
										// Clean before counting.
										oDetails.Infected = eScanStatus.Clean;
									}

									AddItemToList(tParentNode, oDetails.Name, oDetails.Type, oDetails.AddonEnabled);
								}
							}

							if (bAddItem)
							{
								// Counts every infected Safari entry in a shown group.
								foreach (cAddonDetailSafari oAddon in kvpairAddon.Value)
								{
									if (oAddon.Infected == eScanStatus.Infected)
									{
										nInfectionCount++;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
		}

        /// <summary>
        /// This function would add the given addon into the list. 
        /// </summary>
        /// <param name="tParentNode"></param>
        /// <param name="sAddonName"></param>
        /// <param name="oAddonType"></param>
        private void AddItemToList(TreeNode tParentNode, string sAddonName, enumAddonType oAddonType, bool bAddonEnabled)
		{
			try
			{
				///No need to check for whitelist / dbmaster. Already that was taken care before calling this function
				string sAddonTypeName = ScanEngine.Core.cResourceManager.LoadString(cBrowserCleanerGlobal.GetEnumDescription(oAddonType));
				// The type node's key is the enum's numeric value, for example type value 3 gives
				// key 3. Lookups therefore stay stable whatever the localized display text.
				string sNodeName = Convert.ToString(Convert.ToInt32(oAddonType));//Node name would have addontype

				// Each add-on type gets one child node under the parent, created on first use and
				// reused for later add-ons of that type.
				TreeNode oTypeNode = null;

				///Check if the node is already present.
				if (tParentNode.Nodes.ContainsKey(sNodeName))
				{
					///The node is already present. Assign it.
					oTypeNode = tParentNode.Nodes[sNodeName];
				}
				else
				{
					///The node is not present. Add new.
					oTypeNode = new TreeNode();
					cNodeProperties oProperties = new cNodeProperties();
					///Display name would have localized string
					oProperties.DisplayName = sAddonTypeName;
					// Tag carries a cNodeProperties object whose DisplayName holds the localized
					// type name.
					oTypeNode.Tag = oProperties;
					oTypeNode.Name = sNodeName;
					oTypeNode.ToolTipText = sAddonTypeName;
					///this image would actually not be shown, since it will be overwritten in the OnDrawNode function.
					oTypeNode.SelectedImageKey = oTypeNode.ImageKey = "NA";
					// Type nodes use the bold font and add-on nodes the regular one, which is how
					// groups and items differ in the tree.
					oTypeNode.NodeFont = this.boldFont;
					tParentNode.Nodes.Add(oTypeNode);
				}

				///Add the node to parent now.
				TreeNode oNode = new TreeNode();
				cNodeProperties oNodeProperties = new cNodeProperties();
				///Display name would have just addon name
				oNodeProperties.DisplayName = sAddonName;
				oNode.Tag = oNodeProperties;
				// The add-on name serves as the node key. Nodes.Add does not reject duplicates, so
				// two add-ons with the same name give two children.
				oNode.Name = sAddonName;
				///this image would actually not be shown, since it will be overwritten in the OnDrawNode function.
				oNode.SelectedImageKey = oNode.ImageKey = "B";
				oNode.NodeFont = this.regularFont;
				// The check box mirrors the add-on's enabled state.
				oNode.Checked = bAddonEnabled;
				oNode.ToolTipText = sAddonName;

				// Disabled add-ons are drawn in grey (108, 108, 108); enabled ones keep the tree's
				// default colour.
				if (!oNode.Checked)
				{
					///Change the colour only if the item is disabled.
					oNode.ForeColor = Color.FromArgb(108, 108, 108);
				}

				///Add the addon node in the type node.
				///Again checking is not required, since all are different items.
				oTypeNode.Nodes.Add(oNode);
			}
			catch (Exception oException)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog(CConstants.ACTION_BROWSER_CLEANER_ADDONS, CBReportMessages.EXCEP_GEN_THROWN_BY, oException.Message);
			}
		}
		#endregion "Load and Save functions"
	}
}
