/*
 * Saves the add-on settings from the tree view into a SQLite database, then applies the chosen
 * home page and search engine to the browsers. It opens the database through cData, creating the
 * database and two tables if they are missing, and loads one query result into a DataTable. It
 * then walks the tree (browser, add-on type, add-on item) and calls SaveIndividual for each item,
 * skipping browsers that are open. For Internet Explorer 9 it also runs a fix-up command and ends
 * the matching processes. Exceptions are logged, and the connection is closed in the finally
 * block.
 */
using System;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.AccessControl;

namespace BrowserCleaner
{
	public partial class frmAddonsNewUI : Form
	{

		#region New UI Code

		/// <summary>
		/// Returns true once both tables exist and the tree walk finishes; an exception thrown
		/// later, in the home page, search or IE9 steps, is logged but does not reset it to true or
		/// false.
		/// </summary>
		public bool Save(List<enumBrowser> oOpenedBrowsers)
		{
			bool functionReturnValue = false;
			cData objDataToSave = new cData();

			try
			{
				objDataToSave.UserName = global::BrowserCleaner.cBrowserCleanerGlobal.m_DatabaseUserName;
				objDataToSave.Password = cBrowserCleanerGlobal.m_DatabasePassword;
				objDataToSave.DatabaseName = global::BrowserCleaner.cBrowserCleanerGlobal.sDatabaseName;
				objDataToSave.DatabasePath = global::BrowserCleaner.cBrowserCleanerGlobal.sDatabasePath;

				if (!objDataToSave.IsDatabaseExists()) {
					objDataToSave.CreateDatabase();
				}
				if (objDataToSave.OpenDatabase()) {
					string strCreateTableQuery = string.Empty;

					// The shared command object is reused for each CREATE statement; each table is
					// created only when absent.
					if (!objDataToSave.IsTableExists(cLink.ReadOnlyTableName)) {
						strCreateTableQuery = cLink.ReadOnlyTableCreateQuery;
						objDataToSave.oSQLitecommand.CommandText = strCreateTableQuery;
						objDataToSave.oSQLitecommand.ExecuteNonQuery();
					}
					if (!objDataToSave.IsTableExists(cLink.AutoResetTableName)) {
						strCreateTableQuery = cLink.AutoResetTableCreateQuery;
						objDataToSave.oSQLitecommand.CommandText = strCreateTableQuery;
						objDataToSave.oSQLitecommand.ExecuteNonQuery();
					}
					// Both checks always run because & does not short-circuit; the tree is saved
					// only if both tables exist after the create attempts.
					if ((objDataToSave.IsTableExists(cLink.ReadOnlyTableName) & objDataToSave.IsTableExists(cLink.AutoResetTableName))) {
						System.Data.DataTable dtReadonlyLinks = new System.Data.DataTable();
						string strQuery = cLink.AutoResetSelectQuery; 

						SQLiteDataAdapter dtAdapter = new SQLiteDataAdapter(strQuery, objDataToSave.oSQLiteConnection);
						// Filled once here and handed to every SaveIndividual call below, so each
						// item reuses this result instead of querying again.
						dtAdapter.Fill(dtReadonlyLinks);

						foreach (TreeNode oNode in oTreeView.Nodes) {
							foreach (TreeNode oChildNode in oNode.Nodes) {

								// Top-level node names hold the browser enum as an integer and
								// child names hold the add-on type; a non-numeric name makes
								// Convert.ToInt32 throw, which ends the whole save through the
								// outer catch.
								if ((!string.IsNullOrEmpty(oChildNode.Name))) {
									enumAddonType oAddonType = (enumAddonType)Convert.ToInt32(oChildNode.Name);
									enumBrowser eBrowserToClean = (enumBrowser)Convert.ToInt32(oNode.Name);

									// Browsers that are open are skipped entirely, both here and
									// as targets for copying below.
									if (!oOpenedBrowsers.Contains(eBrowserToClean)) {
										foreach (TreeNode oGrandChildNode in oChildNode.Nodes) {
											string strFileName = string.Empty;

											// An item without a Tag keeps an empty file name,
											// which is still passed to the key lookup and
											// SaveIndividual.
											if (oGrandChildNode.Tag != null) {
												strFileName = ((cNodeProperties)oGrandChildNode.Tag).DisplayName;
											}
											string strKeyToDelete = m_oCBrowsers.GetKeyFromNameAndType(strFileName, oAddonType);

											// Reset for each item; SaveIndividual sets it through
											// the ref parameter.
											bool bIsUpdated = false;
											SaveIndividual(objDataToSave, oGrandChildNode.Checked, strFileName, oAddonType, strKeyToDelete, eBrowserToClean, dtReadonlyLinks, ref bIsUpdated);

											// Copies the item's state to each of the other four
											// browsers, but only when the first save reported an
											// update and the target browser is not open.
											if (chkSetForOtherBrowsers.Checked & bIsUpdated) {
												if (eBrowserToClean != enumBrowser.InternetExplorer & !oOpenedBrowsers.Contains(enumBrowser.InternetExplorer)) {
													SaveIndividual(objDataToSave, oGrandChildNode.Checked, strFileName, oAddonType, strKeyToDelete, enumBrowser.InternetExplorer, dtReadonlyLinks, ref bIsUpdated);
												}
												if (eBrowserToClean != enumBrowser.Firefox & !oOpenedBrowsers.Contains(enumBrowser.Firefox)) {
													SaveIndividual(objDataToSave, oGrandChildNode.Checked, strFileName, oAddonType, strKeyToDelete, enumBrowser.Firefox, dtReadonlyLinks, ref bIsUpdated);
												}
												if (eBrowserToClean != enumBrowser.GoogleChrome & !oOpenedBrowsers.Contains(enumBrowser.GoogleChrome)) {
													SaveIndividual(objDataToSave, oGrandChildNode.Checked, strFileName, oAddonType, strKeyToDelete, enumBrowser.GoogleChrome, dtReadonlyLinks, ref bIsUpdated);
												}
												if (eBrowserToClean != enumBrowser.Opera & !oOpenedBrowsers.Contains(enumBrowser.Opera)) {
													SaveIndividual(objDataToSave, oGrandChildNode.Checked, strFileName, oAddonType, strKeyToDelete, enumBrowser.Opera, dtReadonlyLinks, ref bIsUpdated);
												}
												if (eBrowserToClean != enumBrowser.Safari & !oOpenedBrowsers.Contains(enumBrowser.Safari)) {
													SaveIndividual(objDataToSave, oGrandChildNode.Checked, strFileName, oAddonType, strKeyToDelete, enumBrowser.Safari, dtReadonlyLinks, ref bIsUpdated);
												}
											}
										}
									}
								}
							}
						}
						functionReturnValue = true;
					}
				}

				if (chkSetHomePage.Checked) {
					string strHomePageURL = txtHomePage.Text;
					if (!string.IsNullOrEmpty(strHomePageURL)) {
						strHomePageURL = strHomePageURL.ToLower();
					}
					if (!string.IsNullOrEmpty(strHomePageURL) && !strHomePageURL.StartsWith("http://") && !strHomePageURL.Contains("https://")) {
						strHomePageURL = "http://" + strHomePageURL;
					}
					m_oCBrowsers.SetHomePage(strHomePageURL);
				}

				if (chkSetSearchEngine.Checked && cmbSearchEngines.SelectedItem != null) {
					// Items in the combo are KeyValuePair entries; any other item type throws here
					// and is caught below.
					KeyValuePair<string, cSearchengineDetail> objPair = (KeyValuePair<string, cSearchengineDetail>)cmbSearchEngines.SelectedItem;
					m_oCBrowsers.SetSearchEngine(objPair.Value.DisplayName);
				}

				// Runs the command hidden, waits up to 1000 ms and kills it if it is still
				// running, then kills every process with the lowercased service name.
				if (cBrowserCleanerGlobal.GetIeMajorVersion() == 9) {
					Process myProcess = new Process();
					myProcess.StartInfo = new ProcessStartInfo(MBAE.Virus.Common.cBrowsercleaner.FIX_IE9_WEB_FORM_SERVICE_COMMAND);
					myProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
					myProcess.Start();
					myProcess.WaitForExit(1000);
					if (!myProcess.HasExited) {
						myProcess.Kill();
						myProcess = null;
					}
					foreach (Process processInstance in Process.GetProcessesByName(MBAE.Virus.Common.cBrowsercleaner.FIX_IE9_WEB_FORM_APP_SERVICE_NAME.ToLower()))
						processInstance.Kill();
				}

			}
			catch (Exception ex)
			{
				cBrowserCleanerGlobal.oLogger.WriteLog("Acbrowsercleanerui", "008", ex.ToString());
			}
			finally
			{
				// The connection is closed and cData disposed only when the connection is still
				// open.
				if ((objDataToSave.oSQLiteConnection != null) && objDataToSave.oSQLiteConnection.State == System.Data.ConnectionState.Open) {
					objDataToSave.oSQLiteConnection.Close();
					objDataToSave.Dispose();
					objDataToSave = null;
				}
			}
			return functionReturnValue;
		}
		#endregion New UI Code
	}
}
