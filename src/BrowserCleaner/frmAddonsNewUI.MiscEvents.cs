/*
 * Event handlers for the add-on cleaner form. They load the add-on whitelist from a SQLite
 * database into dtAddonswhitelist, show and hide tooltips for a label and a button, enable the
 * home-page button from two checkboxes, select tree nodes on mouse down, and release the scanner
 * and components when the form closes. Most handlers catch any exception and log it under its own
 * code, so failures do not reach the user.
 */
#region Namespace...
using System;
using System.Data;
using System.Windows.Forms;
using System.ServiceProcess;


using ScanEngine.Core;

using System.Data.SQLite;

using Microsoft.Win32;
using ScanEngine;

using System.Management;

using Scanner;


using System.Web;
using System.Security.Principal;

#endregion

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        #region SafeList Functions...

        /// <summary>
        /// Reads every whitelist row into dtAddonswhitelist and returns true only when the table
        /// exists and the fill finishes. Any exception is logged and the result stays false. The
        /// table is not cleared first, so Fill adds to whatever rows it already holds.
        /// </summary>
        public Boolean LoadSafeListForLikeDatabase()
        {
            Boolean isAvailable = false;
            SQLiteDataAdapter sqlDa = null;
            cData cD = new cData();
            try
            {
                cD.DatabaseName = cBrowserCleanerGlobal.m_AddonWhitelistFileName;
                cD.DatabasePath = cBrowserCleanerGlobal.m_AddonWhitelistPath;

                //set password
                cD.Password = string.Empty;
                //set user name
                cD.UserName = string.Empty;

                // A missing database file is created so that the open can go ahead. A freshly
                // created database holds no whitelist table, so the method then returns false.
                if (!cD.IsDatabaseExists())
                {
                    cD.CreateDatabase();
                }

                if (cD.OpenDatabase())
                {
                    // Without this check the select would throw on a database lacking the table,
                    // and the failure would only be logged.
                    if (cD.IsTableExists("whitelist"))
                    {
                        sqlDa = new SQLiteDataAdapter("select * from whitelist", cD.oSQLiteConnection);
                        sqlDa.Fill(dtAddonswhitelist);
                        isAvailable = true;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("006.3003", "Not able to fill safeurllist DataTable.", ex.Message);
            }
            finally
            {
                // The connection is closed and cD disposed only when the connection ended up open;
                // otherwise cD is left as it is.
                if (cD.oSQLiteConnection != null && cD.oSQLiteConnection.State == ConnectionState.Open)
                {
                    cD.oSQLiteConnection.Close();
                    cD.Dispose();
                    cD = null;
                }
            }
            return isAvailable;
        }
        #endregion

        #region Context menu functions...

        private void lblUseDefault_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                _ttToolTip.ToolTipTitle = string.Empty;
                // The tooltip sits at the label's left edge, one pixel below its bottom, and stays
                // 2500 ms. For example, a label 20 pixels high puts the tooltip at y = 21. The
                // text comes from the resource key named after this handler.
                _ttToolTip.Show(cResourceManager.LoadString("lblUseDefault_MouseEnter"), lblUseDefault, 0, lblUseDefault.Height + 1, 2500);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("006.3002", "Not able to show tooltip.", ex.Message);
            }
        }

        private void lblUseDefault_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                // Hides the tooltip that MouseEnter showed for this label.
                _ttToolTip.Hide(lblUseDefault);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("006.3001", "Not able to hide tooltip.", ex.Message);
            }
        }
        #endregion

        private void btnCleanInfections_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                _ttToolTip.ToolTipTitle = string.Empty;
                // Same placement and timeout as the label tooltip, using this button's height and
                // its own resource key.
                _ttToolTip.Show(cResourceManager.LoadString("btnCleanInfections_MouseEnter"), btnCleanInfections, 0, btnCleanInfections.Height + 1, 2500);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("005.1001", "Not able to show tooltip.", ex.Message);
            }
        }

        private void btnCleanInfections_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                _ttToolTip.Hide(btnCleanInfections);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("005.1002", "Not able to hide tooltip.", ex.Message);
            }
        }

        #region Check box Function in setting panel
        private void chkSetHomePage_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Tests chkEnableProtection, not the checkbox that raised the event. It only ever
                // enables the button; unticking disables nothing here.
                if (chkEnableProtection.Checked == true)
                {
                    btnSetHomePage.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("006.4010", "Not able to change home page option.", ex.Message);
            }
        }

        private void chkDefaultSearch_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Enables the same home-page button when default search is ticked; clearing the
                // box leaves the button unchanged.
                if (chkDefaultSearch.Checked == true)
                {
                    btnSetHomePage.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("006.4011", "Not able to change default search option.", ex.Message);
            }
        }
        #endregion

        private void _tvAddons_MouseDown(object sender, MouseEventArgs e)
        {
            // Hit-testing at x = 0 uses only the click's vertical position, so the row decides the
            // node. This runs for any mouse button, so a right click also moves the selection. A
            // click below the last node leaves the selection as it was.
            TreeViewHitTestInfo objInfo = _tvAddons.HitTest(0, e.Y);
            if (objInfo != null && objInfo.Node != null)
            {
                _tvAddons.SelectedNode = objInfo.Node;
            }
        }
        #region Main form closing

        private void frmAddonsNewUI_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The scanner is released on close. A failure is logged without setting e.Cancel,
                // so the form still closes.
                DisposeScanner();
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("005.8005", "Not able to close form.", ex.Message);
            }
        }

        /// <summary>
        /// Designer components are disposed only on explicit disposal (disposing true); the base
        /// class is always called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
