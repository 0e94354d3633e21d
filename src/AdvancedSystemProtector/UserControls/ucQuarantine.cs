/*
 * Shows three grids on tab pages: quarantined threats, ignored threats and saved scan logs. Each
 * grid gets its data from the scan engine or the global scan settings, with a checkbox column
 * inserted in front of the bound columns. Checkbox clicks in all three grids go through Row_click,
 * which keeps a per-grid CustomHeaderDetail in step with the rows. Quarantine restore and delete
 * run on bgQuarantine and hand the joined threat names to the engine. The engine's finished
 * events, subscribed once in InitControl, close the progress window and rebuild the quarantine
 * grid on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using ScanEngine.Data;


namespace AdvancedSystemProtector.UserControls
{
    /// <summary>
    /// Must be hosted directly in a frmMain: InitControl, RefillExclusionList and
    /// btnRemoveFromList_Click all cast Parent to that type, and the cast throws for any other
    /// parent.
    /// </summary>
    public class ucQuarantine : UserControl
    {
        #region Enums
        /// <summary>
        /// Grid column indices for the quarantine grid after GetQuarantineListFromBase inserts the
        /// checkbox column at 0, so each bound table column n appears at grid index n+1.
        /// </summary>
        public enum eQuarantineListCol
        {
            CheckBox,
            SpywareName,
            Count,
            QDate
        };
        /// <summary>
        /// Grid column indices for the exclusion grid after RefillExclusionList inserts the
        /// checkbox at 0; the name and category come from the bound table's first two columns.
        /// </summary>
        public enum eIgnoreListCol
        {
            CheckBox,
            SpywareName,
            Catgeory
        };
        /// <summary>
        /// Grid column indices for the log grid, matching the order in which LoadLogDetails inserts
        /// its columns, with the link column appended at index 5 and the version column placed
        /// after it at 6.
        /// </summary>
        public enum eLogListCol
        {
            CheckBox,
            LogPath,
            LogDate,
            TotalFound,
            TotalCleaned,
            ViewLog,
            DatabaseVersion
        };
        #endregion
        #region Variables

        /// <summary>
        /// Created in the constructor; the settings actually read and saved in this control come
        /// from cGlobal.oScanSettings instead.
        /// </summary>
        cScanSettings oScanSettings;
        CUtils oUtils;
        cSQliteFunction oSQLiteFunctions;
        /// <summary>
        /// Replaced by the engine's grouped quarantine dataset on each GetQuarantineListFromBase
        /// call; the grid binds to its first table.
        /// </summary>
        DataSet ds = new DataSet();
        /// <summary>
        /// Replaced by the engine's ignore-list dataset on each RefillExclusionList call.
        /// </summary>
        DataSet dsDataSpyware = new DataSet();
        /// <summary>
        /// Cleared and then replaced by the settings' log dataset in LoadLogDetails; dgrLogList
        /// binds to its first table.
        /// </summary>
        DataSet dsLogDetails = new DataSet();
        /// <summary>
        /// Header checkbox state, checked-row count and selected-row dictionary for the quarantine
        /// grid. It is created on the first load, reused on later loads and reset to unchecked each
        /// time.
        /// </summary>
        CustomHeaderDetail oCustomHeader;
        /// <summary>
        /// Header detail for the log grid, handled the same way in LoadLogDetails.
        /// </summary>
        CustomHeaderDetail oCustomHeaderLogList;
        /// <summary>
        /// Header detail for the exclusion grid, handled the same way in RefillExclusionList.
        /// </summary>
        CustomHeaderDetail oCustomHeaderIgnoreList;
        /// <summary>
        /// Set once in InitControl; every later engine call and progress call goes through it, so
        /// those paths need InitControl to have run first.
        /// </summary>
        frmMain frmParent;
        bool allChecked;
        /// <summary>
        /// Set only inside a Row_click call when that click checks a row, and reset at the end of
        /// the call, so it tells the counting step about the current click only.
        /// </summary>
        bool bIsChecked;
        /// <summary>
        /// Hold the column and row of the last Row_click; nothing else in the control reads them.
        /// </summary>
        int iFirstIndex;
        int iSecondIndex;
        #endregion

        #region NewControlDesign
        /// <summary>
        /// Builds the designer controls and helper objects only; no data is loaded until
        /// InitControl runs with a frmMain parent.
        /// </summary>
        public ucQuarantine()
        {
            InitializeComponent();
            oScanSettings = new cScanSettings();
            oUtils = new CUtils();
            oSQLiteFunctions = new cSQliteFunction();
            // Both start at -2, a value no click produces, since header cells report -1 and body
            // cells 0 or more.
            iFirstIndex = -2;
            iSecondIndex = -2;
        }
        /// <summary>
        /// Subscribes to engine events, sets fonts and strings, and then opens the quarantine tab,
        /// which loads its grid.
        /// </summary>
        public void InitControl()
        {
            // The null check makes the six event subscriptions happen only once, so calling
            // InitControl again does not deliver each engine event twice.
            if (frmParent == null)
            {
                frmParent = (frmMain)Parent;
                // Each anonymous delegate forwards to a private handler; they cannot be
                // unsubscribed later because no reference to them is kept.
                frmParent.oScannerUI.oScanEngine.oShowQuarantineRestoreInitEvent += delegate(string sTitle) { ShowQuarantineRestoreInit(sTitle); };
                frmParent.oScannerUI.oScanEngine.oShowQuarantineRestoreProgressEvent += delegate(cProgressArgs oProgressArgs) { ShowQuarantineRestoreProgress(oProgressArgs); };
                frmParent.oScannerUI.oScanEngine.oShowQuarantineRestoreFinishedEvent += delegate(string sFinishMsg) { ShowQuarantineRestoreFinished(sFinishMsg); };
                frmParent.oScannerUI.oScanEngine.oShowQuarantineDeleteInitEvent += delegate(string sTitle) { ShowQuarantineDeleteInit(sTitle); };
                frmParent.oScannerUI.oScanEngine.oShowQuarantineDeleteProgressEvent += delegate(cProgressArgs oProgressArgs) { ShowQuarantineDeleteProgress(oProgressArgs); };
                frmParent.oScannerUI.oScanEngine.oShowQuarantineDeleteFinishedEvent += delegate(string sFinishMsg) { ShowQuarantineDeleteFinished(sFinishMsg); };
            }
           
            // The helper takes the collection by ref, so it goes through a local first.
            ControlCollection ctrlColl = this.Controls;
            frmMain.ResetFontSizeForTabControl<cMultiResTabButton>(ref ctrlColl);
            LoadStrings();
            // Passing null event args is enough, since the handler ignores both arguments.
            btnQuarantineList_Click(this, null);
        }
        #endregion
        #region Common Code, Loading and button Click
        /// <summary>
        /// Sets localized texts from resource keys. One failing key is logged and stops the rest,
        /// leaving those labels with their designer texts.
        /// </summary>
        public void LoadStrings()
        {
            try
            {
                tabBtnLogList.Text = cResourceManager.LoadString("msgLogLists");
                btnMailLog.Text = cResourceManager.LoadString("msgSendLogs");
                lblLogs.Text = cResourceManager.LoadString("msgLogs");
                chkAutoSubmit.Text = cResourceManager.LoadString("msgSubmitLogsAut");
                tabBtnExclusionList.Text = cResourceManager.LoadString("msgExcludeURLs");
                lblExclusion.Text = cResourceManager.LoadString("msgExclusWarning1");
                btnRemoveFromList.Text = cResourceManager.LoadString("lblRemove");
                tabBtnQuarantineList.Text = cResourceManager.LoadString("msgQuarantine");
                lblQuarantinedThreats.Text = cResourceManager.LoadString("msgQuarantinedFiles");
                btnRemoveQuarantine.Text = cResourceManager.LoadString("lblRemove");
                btnRestoreQuarantine.Text = cResourceManager.LoadString("lblrestore");
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:Error occured while loading strings in function LoadStrings. Error Message: {1}", this, ex.Message));
            }


        }

        /// <summary>
        /// The quarantine grid is rebuilt from the engine on every visit, so changes made elsewhere
        /// show up.
        /// </summary>
        private void btnQuarantineList_Click(object sender, EventArgs e)
        {
            GetQuarantineListFromBase();
            tabctrlQuarantineIgnoreList.SelectedIndex = 0;
            tabBtnQuarantineList.Checked = true;
        }
        /// <summary>
        /// Reloads the ignore list before switching to tab page 1; the page indices 0, 1 and 2
        /// match the tabIndex values SetDeSelectAllCheckBox uses.
        /// </summary>
        private void btnExclusionList_Click(object sender, EventArgs e)
        {
            RefillExclusionList();
            tabctrlQuarantineIgnoreList.SelectedIndex = 1;
            tabBtnExclusionList.Checked = true;
        }
        /// <summary>
        /// Switches to page 2 and then rebuilds the log grid from the settings.
        /// </summary>
        private void tabBtnLogList_Click(object sender, EventArgs e)
        {
            tabctrlQuarantineIgnoreList.SelectedIndex = 2;
            tabBtnLogList.Checked = true;
            LoadLogDetails();
        }
        /// <summary>
        /// Rebuilds the quarantine grid: clear the columns, bind the engine's first table, rename
        /// its columns, then insert and size a checkbox column in front.
        /// </summary>
        public void GetQuarantineListFromBase()
        {
    
            try
            {
                dgrQuarantineList.Columns.Clear();
                // Tables[0] is read without a count check, so an engine dataset with no tables
                // ends in the catch below and leaves the grid without columns.
                ds= frmParent.oScannerUI.oScanEngine.GetGroupedQuarantineList();
                dgrQuarantineList.DataSource = ds.Tables[0];
                // The table's column names are replaced with localized strings through resource
                // keys after binding.
                ds.Tables[0].Columns[0].ColumnName = cResourceManager.LoadString("lblSelection");
                ds.Tables[0].Columns[1].ColumnName = cResourceManager.LoadString("msgThreatName");
                ds.Tables[0].Columns[2].ColumnName = cResourceManager.LoadString("msgCount");
                // The header detail object is kept across reloads so the CellPainting handler
                // always has one to read.
                if (oCustomHeader == null)
                {
                    oCustomHeader = new CustomHeaderDetail();
                }
                
                // A reload starts with the header checkbox unchecked, matching the fresh rows,
                // whose checkbox cells start empty.
                oCustomHeader.SetCheckBoxState(false);
              
                // After this insert the bound columns move up by one, which gives the
                // eQuarantineListCol indices, such as SpywareName = 1 for the table's first
                // column.
                dgrQuarantineList.Columns.Insert(0, new DataGridViewCheckBoxColumn());
                dgrQuarantineList.Columns[0].HeaderCell = oCustomHeader;
                dgrQuarantineList.Columns[0].Resizable = System.Windows.Forms.DataGridViewTriState.False;
                dgrQuarantineList.Columns[0].Width = 50;
                dgrQuarantineList.Columns[1].Width = 350;
                // Grid column 2, the table's second column, is hidden. It takes no space in the
                // width sum on the next line.
                dgrQuarantineList.Columns[2].Visible = false;
                // The last visible column fills what is left. With the designer width of 722 it
                // gets 722 - 50 - 350 - 2 = 320 pixels.
                dgrQuarantineList.Columns[3].Width = dgrQuarantineList.Width - dgrQuarantineList.Columns[0].Width - dgrQuarantineList.Columns[1].Width - 2;
                dgrQuarantineList.ColumnHeadersDefaultCellStyle.Font = new Font(dgrQuarantineList.ColumnHeadersDefaultCellStyle.Font.Name, 11, FontStyle.Bold, GraphicsUnit.Pixel);
                // Both action buttons are usable only when there is at least one row.
                btnRemoveQuarantine.Enabled = btnRestoreQuarantine.Enabled =  dgrQuarantineList.RowCount > 0;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}: Error Occured while GetQuarantineListFromBase. Error Message {1}", this.Name, ex.Message));
            }
        }
        #endregion
        #region Quarantine Tab
        /// <summary>
        /// Remove from Quarantine
        /// </summary>

        private void btnRemoveQuarantine_Click(object sender, EventArgs e)
        {
            try
            {
                // Checked rows are found by reading the checkbox cell, which only Row_click
                // changes, because the grid's EditMode is EditProgrammatically.
                StringBuilder sbSpywareList = new StringBuilder();
                for (int i = 0; i < dgrQuarantineList.RowCount; i++)
                {
                    if (Convert.ToBoolean(dgrQuarantineList.Rows[i].Cells[(int)eQuarantineListCol.CheckBox].Value) == true)
                    {
                        // Every checked name is followed by a semicolon, the separator the engine
                        // splits the names at. For example, names A and B build "A;B;", and the
                        // trailing one is trimmed only after the user confirms.
                        sbSpywareList.Append(Convert.ToString(dgrQuarantineList.Rows[i].Cells[(int)eQuarantineListCol.SpywareName].Value) + ";");
                    }
                }
                // An empty builder means no row was checked, so the user is told instead of being
                // asked to confirm.
                if (!string.IsNullOrEmpty(sbSpywareList.ToString()))
                {
                    if (DialogResult.Yes == MessageBoxEx.Show(this, cResourceManager.LoadString("msgDeleteFromQuarintine"),cGlobal.GetProductNameFromDesc() ,MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        // This drops the single trailing separator, so the engine receives "A;B". The
                        // builder is known to be non-empty here, so the length is at least 1.
                        sbSpywareList.Remove(sbSpywareList.Length - 1, 1);

                        // The second element selects the action in bgQuarantine_DoWork: 1 deletes
                        // and 0 restores. A second RunWorkerAsync while the worker is still busy
                        // throws, which the catch below logs.
                        bgQuarantine.RunWorkerAsync(new object[] { sbSpywareList, 1 });
                    }
                }
                else
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("msgNoItemSelected"),cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
               
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:Error occured in function ucQuarantain->btnRemoveQuarantine_Click. Error Message : {1}", this.Name, ex.Message));
            }
        }
        /// <summary>
        /// Restores the checked threats. The disk-space check comes first, and the names are joined
        /// and trimmed the same way as in btnRemoveQuarantine_Click.
        /// </summary>
        private void btnRestoreQuarantine_Click(object sender, EventArgs e)
        {
            try
            {
                // When the parent reports too little space, the method returns here with no
                // message of its own.
                if (!frmParent.CheckMinimumDiskSpace(false))
                {
                    return;
                }

                StringBuilder sbSpywareList = new StringBuilder();
                for (int i = 0; i < dgrQuarantineList.RowCount; i++)
                {
                    if (Convert.ToBoolean(dgrQuarantineList.Rows[i].Cells[(int)eQuarantineListCol.CheckBox].Value) == true)
                    {
                        sbSpywareList.Append(Convert.ToString(dgrQuarantineList.Rows[i].Cells[(int)eQuarantineListCol.SpywareName].Value) + ";");
                    }
                }
                if (!string.IsNullOrEmpty(sbSpywareList.ToString()))
                {
                    // The confirmation uses Parent as its owner, unlike the other prompts in this
                    // control, which use the control itself.
                    if (DialogResult.Yes == MessageBoxEx.Show(Parent, cResourceManager.LoadString("msgRestoreQuarintine"),cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        sbSpywareList.Remove(sbSpywareList.Length - 1, 1);
                 
                        // Action code 0 sends the joined names down the restore path of
                        // bgQuarantine_DoWork.
                        bgQuarantine.RunWorkerAsync(new object[] { sbSpywareList, 0 });
                    }
                }
                else
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("msgNoItemSelected"), cGlobal.GetProductNameFromDesc(),MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch(Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}: Error occured while btnRestoreQuarantine_Click. Error Message: {1}", this.Name, ex.Message));
            }
        }

   
        #endregion
        #region Quarantine & Restore Callbacks
        /// <summary>
        /// Handles the engine's restore-finished event. It closes the progress window, rebuilds the
        /// quarantine grid and shows the engine's message.
        /// </summary>
        private void ShowQuarantineRestoreFinished(string sMessage)
        {
            try
            {
                // This closes the window that bgQuarantine_DoWork opened before calling the
                // engine.
                frmParent.Progress_Close();
                // Grid and dialog work go through ControlExtensions.UIThread so they run on the
                // control's thread, whichever thread raised the event.
                Action delRefreshAction = delegate()
                {
                    GetQuarantineListFromBase();
                };
                // The refresh is handed over before the message box, so the list is rebuilt first.
                ControlExtensions.UIThread(this, delRefreshAction);
                Action delResAction = delegate()
                {
                    MessageBoxEx.Show(this, sMessage,cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                };
                ControlExtensions.UIThread(this, delResAction);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}: Error Occured in ShowQuarantineRestoreFinished. Error Message {1}", this.Name, ex.Message));
            }
        }
        /// <summary>
        /// Passes the engine's CustomMessage text to the parent's progress window. Any failure is
        /// swallowed so the engine's progress reporting is never interrupted.
        /// </summary>
        private void ShowQuarantineRestoreProgress(cProgressArgs dbProgressUpdate)
        {
            try
            {
                frmParent.oShowProgressTrans.UpdateProgressStatus(dbProgressUpdate.CustomMessage);
            }
            catch (Exception) { }
        }
         /// <summary>
         /// Receives the restore-start title; the progress window is opened in bgQuarantine_DoWork
         /// instead.
         /// </summary>
         private void ShowQuarantineRestoreInit(string sTitle)
        {
        }
         /// <summary>
         /// Does for delete what ShowQuarantineRestoreFinished does for restore: close the progress
         /// window, rebuild the grid and show the message, in the same order.
         /// </summary>
         private void ShowQuarantineDeleteFinished(string sMessage)
         {
             try
             {
                 frmParent.Progress_Close();
                 Action delRefreshAction = delegate()
                 {
                     GetQuarantineListFromBase();
                 };
                 ControlExtensions.UIThread(this, delRefreshAction);
                 Action delResAction = delegate()
                 {
                     MessageBoxEx.Show(this, sMessage, cGlobal.GetProductNameFromDesc(),MessageBoxButtons.OK, MessageBoxIcon.Information);             
                 };
                 ControlExtensions.UIThread(this, delResAction);
             }
             catch (Exception ex)
             {
                 oUtils.WriteToFile(string.Format("{0}: Error Occured in ShowQuarantineDeleteFinished. Error Message {1}", this.Name, ex.Message));
             }
         }
        /// <summary>
        /// Receives delete progress but does nothing with it, so the progress window text stays the
        /// same during a delete, unlike during a restore.
        /// </summary>
        private void ShowQuarantineDeleteProgress(cProgressArgs dbProgressUpdate)
        {
        }
        private void ShowQuarantineDeleteInit(string sTitle)
        {
        }

        

     
        #endregion
        #region TransBackGroundWorker
        /// <summary>
        /// Runs on the worker thread, opens the progress window with an action text and makes one
        /// blocking engine call for the joined names.
        /// </summary>
        private void bgQuarantine_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The argument is the two-element array built by the button handlers; any other
                // shape is skipped without a message.
                object[] oArgs = (object[])e.Argument;
                if ((oArgs != null) && (oArgs.Length == 2))
                {
                    // Convert.ToString on the StringBuilder returns its text, for example "A;B".
                    string sSpywareName = Convert.ToString(oArgs[0]);
                    // Code 0 restores and any other value deletes, so the 1 sent by
                    // btnRemoveQuarantine_Click takes the delete branch.
                    if (Convert.ToInt32(oArgs[1]) == 0)
                    {
                        frmParent.Progress_Show(cResourceManager.LoadString("msgRestoringSelectedSpyware"));
                        frmParent.oScannerUI.oScanEngine.QuarantineRestoreSpyware(sSpywareName);
                    }
                    else
                    {
                        frmParent.Progress_Show(cResourceManager.LoadString("msgRemoveSelectedSpyware"));
                        frmParent.oScannerUI.oScanEngine.QuarantineDeleteSpyware(sSpywareName);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}: Error Occured while bgQuarantine_DoWork. Error Message {1}", this.Name, ex.Message));
            }
        }
        /// <summary>
        /// Completion work is done in the engine's finished callbacks, so this handler has nothing
        /// left to do.
        /// </summary>
        private void bgQuarantine_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #endregion
        #region Ignored List

        /// <summary>
        /// Removes the checked names from the engine's ignore list after confirmation, then reloads
        /// the grid.
        /// </summary>
        private void btnRemoveFromList_Click(object sender, EventArgs e)
        {
            try
            {
                // Names are gathered as single strings rather than joined, because the engine call
                // takes a string array.
                List<string> selList = new List<string>();
                for (int i = 0; i < dgrExclusionList.RowCount; i++)
                {
                    if (Convert.ToBoolean(dgrExclusionList.Rows[i].Cells[(int)eIgnoreListCol.CheckBox].Value) == true)
                    {
                        selList.Add(Convert.ToString(dgrExclusionList.Rows[i].Cells[(int)eIgnoreListCol.SpywareName].Value));
                    }
                }
                if (selList.Count > 0)
                {
                    if (DialogResult.Yes == MessageBoxEx.Show(this, cResourceManager.LoadString("msgRemoveFromIgnoreList"),cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        // This local hides the field of the same name and casts Parent again.
                        frmMain frmParent = (frmMain)Parent;
                        // The names are removed with ignore-list type Any, while
                        // RefillExclusionList loads the grid with type Spyware.
                        frmParent.oScannerUI.oScanEngine.RemoveFromIgnoreList(selList.ToArray(),cEnums.eIgnoreListType.Any);
                        RefillExclusionList();
                    }
                }
                else
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("msgNoItemSelected"),cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
              
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:Error occured in btnRemoveFreeScan_Click function. Error Message {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Rebuilds the exclusion grid from the engine's Spyware ignore list, the same way as
        /// GetQuarantineListFromBase but with no hidden column.
        /// </summary>
        public void RefillExclusionList()
        {
            try
            {
                dgrExclusionList.Columns.Clear();
                // Unlike the quarantine load, this one checks the table count, so an empty dataset
                // leaves the column setup undone instead of throwing.
                dsDataSpyware = ((frmMain)Parent).oScannerUI.oScanEngine.GetDataSetFromIgnoreList(ScanEngine.Core.cEnums.eIgnoreListType.Spyware);
                if (dsDataSpyware.Tables.Count > 0)
                {
                    dgrExclusionList.DataSource = dsDataSpyware.Tables[0];
                    dsDataSpyware.Tables[0].Columns[0].ColumnName = cResourceManager.LoadString("msgThreatName");
                    dsDataSpyware.Tables[0].Columns[1].ColumnName = cResourceManager.LoadString("msgCategory");
                    if (oCustomHeaderIgnoreList == null)
                    {
                        oCustomHeaderIgnoreList = new CustomHeaderDetail();
                    }
                    oCustomHeaderIgnoreList.SetCheckBoxState(false);
                    dgrExclusionList.Columns.Insert(0, new DataGridViewCheckBoxColumn());
                    dgrExclusionList.Columns[0].HeaderCell = oCustomHeaderIgnoreList;
                    dgrExclusionList.Columns[0].Resizable = System.Windows.Forms.DataGridViewTriState.False;
                    dgrExclusionList.Columns[0].Width = 50;
                    dgrExclusionList.Columns[1].Width = 350;

                    // The category column fills the rest of the width: 725 - 50 - 350 - 2 = 323
                    // pixels at the designer size.
                    dgrExclusionList.Columns[2].Width = dgrExclusionList.Width - dgrExclusionList.Columns[0].Width - dgrExclusionList.Columns[1].Width - 2;
                    dgrExclusionList.ColumnHeadersDefaultCellStyle.Font = new Font(dgrExclusionList.ColumnHeadersDefaultCellStyle.Font.Name, 11, FontStyle.Bold, GraphicsUnit.Pixel);
                }
                // The remove button is usable only while rows are present; it is checked even when
                // the dataset had no tables.
                btnRemoveFromList.Enabled = dgrExclusionList.RowCount > 0;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}: Error Occured while RefillExclusionList. Error message {1}", this, ex.Message));
            }
        }
        #endregion
        #region log List
        /// <summary>
        /// Rebuilds the log grid with explicitly defined columns bound by name to the settings' log
        /// table, then syncs the auto-submit checkbox.
        /// </summary>
        public void LoadLogDetails()
        {
            try
            {
                // The old dataset is emptied before the reference is replaced with the new one
                // from the settings.
                dsLogDetails.Clear();
                dsLogDetails = cGlobal.oScanSettings.ShowAllLogDetails();
                // Turning auto-generation off means only the columns added below appear, so their
                // insert order sets the eLogListCol indices.
                dgrLogList.AutoGenerateColumns = false;
                dgrLogList.Columns.Clear();
                if (dsLogDetails.Tables.Count > 0)
                {

                    dgrLogList.DataSource = dsLogDetails.Tables[0];
                    if (oCustomHeaderLogList == null)
                    {
                        oCustomHeaderLogList = new CustomHeaderDetail();
                    }
                    oCustomHeaderLogList.SetCheckBoxState(false);
                    // Index 0 is the unbound checkbox column, the same as in the other two grids.
                    dgrLogList.Columns.Insert(0, new DataGridViewCheckBoxColumn());
                    dgrLogList.Columns[0].HeaderCell = oCustomHeaderLogList;
                    dgrLogList.Columns[0].Resizable = System.Windows.Forms.DataGridViewTriState.False;
                    dgrLogList.Columns[0].Width = 50;

                    #region Add Not Visible Columns
                    // Each text column binds through DataPropertyName, which must match a column
                    // name in the log table, here LOGPATH, DATE, TOTAL_FOUND, TOTAL_CLEANED and
                    // DBVERSION.
                    DataGridViewTextBoxColumn txtColumnLogPath = new DataGridViewTextBoxColumn();
                    txtColumnLogPath.Name = txtColumnLogPath.DataPropertyName = "LOGPATH";
                    // Inserted at index 1; the column stays in the grid but is hidden below, so
                    // dgrLogList_CellContentClick and the buttons can still read the path.
                    dgrLogList.Columns.Insert((int)eLogListCol.LogPath, txtColumnLogPath);
                    DataGridViewTextBoxColumn txtColumnDate = new DataGridViewTextBoxColumn();
                    txtColumnDate.HeaderText = cResourceManager.LoadString("lblDate");
                    txtColumnDate.Name = txtColumnDate.DataPropertyName = "DATE";
                    dgrLogList.Columns.Insert((int)eLogListCol.LogDate, txtColumnDate);


                    DataGridViewTextBoxColumn txtColumnTotalFound = new DataGridViewTextBoxColumn();
                    txtColumnTotalFound.HeaderText = cResourceManager.LoadString("msgTotalFound");
                    txtColumnTotalFound.Name = txtColumnTotalFound.DataPropertyName = "TOTAL_FOUND";
                    dgrLogList.Columns.Insert((int)eLogListCol.TotalFound, txtColumnTotalFound);

                    DataGridViewTextBoxColumn txtColumnTotalCleaned = new DataGridViewTextBoxColumn();
                    txtColumnTotalCleaned.HeaderText = cResourceManager.LoadString("msgTotalCleaned");
                    txtColumnTotalCleaned.Name = txtColumnTotalCleaned.DataPropertyName = "TOTAL_CLEANED";
                    dgrLogList.Columns.Insert((int)eLogListCol.TotalCleaned, txtColumnTotalCleaned);

                    // The link column is appended at index 5, since five columns exist at this
                    // point. This makes it eLogListCol.ViewLog.
                    DataGridViewLinkColumn linkColumnViewLog = new DataGridViewLinkColumn();
                    linkColumnViewLog.Name = cResourceManager.LoadString("lblViewDetails");
                    linkColumnViewLog.HeaderText = cResourceManager.LoadString("lblViewDetails");
                    // The column goes into the grid before its text is set: Mono's link column
                    // cannot take a text while it belongs to no grid.
                    dgrLogList.Columns.Insert(dgrLogList.Columns.Count, linkColumnViewLog);
                    linkColumnViewLog.Text = cResourceManager.LoadString("lblView");
                    linkColumnViewLog.UseColumnTextForLinkValue = true;
                    linkColumnViewLog.TrackVisitedState = false;
                    // DisplayIndex is set here and again after all inserts, keeping the link in
                    // display position 5 after the version column is added.
                    linkColumnViewLog.DisplayIndex = (int)eLogListCol.ViewLog;

                    // Inserted at index 6 after the link column, so the hidden version column sits
                    // last.
                    DataGridViewTextBoxColumn txtColumnDBVersion = new DataGridViewTextBoxColumn();
                    txtColumnDBVersion.Name = txtColumnDBVersion.DataPropertyName = "DBVERSION";
                    dgrLogList.Columns.Insert((int)eLogListCol.DatabaseVersion, txtColumnDBVersion);
                    #endregion

                    // Width 0 together with Visible false keeps the path and version values
                    // readable while they take no space.
                    dgrLogList.Columns[(int)eLogListCol.LogPath].Width = 0;
                    dgrLogList.Columns[(int)eLogListCol.LogPath].Visible = false;
                    dgrLogList.Columns[(int)eLogListCol.DatabaseVersion].Width = 0;
                    dgrLogList.Columns[(int)eLogListCol.DatabaseVersion].Visible = false;
                    dgrLogList.Columns[(int)eLogListCol.CheckBox].Width = 50;
                    dgrLogList.Columns[(int)eLogListCol.LogDate].Width = 200;
                    dgrLogList.Columns[(int)eLogListCol.TotalFound].Width = 150;
                    dgrLogList.Columns[(int)eLogListCol.TotalCleaned].Width = 150;
                    dgrLogList.Columns[(int)eLogListCol.ViewLog].DisplayIndex = (int)eLogListCol.ViewLog;
                    // The link column takes what is left: 722 - 50 - 200 - 150 - 150 - 4 = 168
                    // pixels at the designer size. The hidden columns are not subtracted.
                    dgrLogList.Columns[(int)eLogListCol.ViewLog].Width = dgrLogList.Width - dgrLogList.Columns[(int)eLogListCol.CheckBox].Width - dgrLogList.Columns[(int)eLogListCol.LogDate].Width - dgrLogList.Columns[(int)eLogListCol.TotalFound].Width - dgrLogList.Columns[(int)eLogListCol.TotalCleaned].Width - 4;
                    dgrLogList.ColumnHeadersDefaultCellStyle.Font = new Font(dgrLogList.ColumnHeadersDefaultCellStyle.Font.Name, 11, FontStyle.Bold, GraphicsUnit.Pixel);
                    dgrLogList.Refresh();
                }
                // Both log buttons are usable only when at least one log row exists.
                btnMailLog.Enabled = btnRemoveLog.Enabled =  dgrLogList.RowCount > 0;
                // The checkbox shows the saved setting; chkAutoSubmit_Click writes it back.
                chkAutoSubmit.Checked = cGlobal.oScanSettings.AutoSendLogs;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}: Error Occured in LoadLogDetails Function. Error Message: {1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Handles a click on a row's view link. If the log file exists, it turns that log into an
        /// HTML report and opens it. If the file is missing, it offers to remove the log's record.
        /// </summary>
        private void dgrLogList_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Clicks in other columns and on the header row are ignored; both tests are plain
                // bools, so the single & gives the same result as &&.
                if (e.ColumnIndex == (int)eLogListCol.ViewLog & e.RowIndex >= 0)
                {
                    // The path, date and version are all read from the row's cells. Only the path
                    // is used below.
                    string logPath = Convert.ToString(dgrLogList.Rows[e.RowIndex].Cells[(int)eLogListCol.LogPath].Value);
                    string DateScanned = Convert.ToString(dgrLogList.Rows[e.RowIndex].Cells[(int)eLogListCol.LogDate].Value);
                    string DBVersion = Convert.ToString(dgrLogList.Rows[e.RowIndex].Cells[(int)eLogListCol.DatabaseVersion].Value);
                    if (!string.IsNullOrEmpty(logPath))
                    {
                        // A recorded path whose file is gone takes the else branch, which offers
                        // to delete the log record.
                        if (File.Exists(logPath))
                        {
                            #region Execute Log

                            // The ExecuteLog folder under the user's log path is a scratch folder
                            // that is emptied each time. Files that cannot be deleted are skipped.
                            string LogToView = Path.Combine(oUtils.getUserAppDataLogPath(), "ExecuteLog");
                            if (!Directory.Exists(LogToView))
                            {
                                Directory.CreateDirectory(LogToView);
                            }
                            else
                            {
                                foreach (string strFile in Directory.GetFiles(LogToView))
                                {
                                    try
                                    {
                                        File.Delete(strFile);
                                    }
                                    catch (Exception) { }
                                }
                            }
                            // The XML generator takes a list, so the single log's details are
                            // wrapped in a one-element list.
                            List<cLastScanLogDetails> oScanLogDetailObject = new List<cLastScanLogDetails>();
                            cLastScanLogDetails odbArgument = cGlobal.oScanSettings.ShowScanLogDetails(logPath); //Show Log
                            oScanLogDetailObject.Add(odbArgument);
                            // The file name joins the log's name and a random name, both without
                            // extensions. For example, "scan1.log" and "k3j2h1g0.abc" give
                            // "scan1k3j2h1g0.xml", so repeated views do not collide.
                            LogToView = System.IO.Path.Combine(LogToView, System.IO.Path.GetFileNameWithoutExtension(logPath) + System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName()) + ".xml");
                            if (oUtils.GenerateFinalLogXML(ref oScanLogDetailObject, LogToView))
                            {
                                string sXSLPath = System.IO.Path.Combine(oUtils.getCommonAppDataApplicationPath(), "LogViewer.xsl");
                                // With an empty output argument, TransformXML's return value is
                                // used as the path of the HTML to open.
                                string HTML_LOGTOPATH = oUtils.TransformXML(LogToView, sXSLPath, "");
                                // The process is started on a thread-pool thread so the grid's
                                // click handler returns without waiting for the launch. Failures
                                // there are only logged.
                                ThreadPool.QueueUserWorkItem(delegate(object state) 
                                {
                                    try
                                    {
                                        Process.Start("iexplore.exe", HTML_LOGTOPATH);
                                    }
                                    catch (Exception ex)
                                    {
                                        oUtils.WriteToFile(String.Format("{0}:Error Occured in function dgrLogList_CellContentClick. Error: {1}", this, ex.Message));
                                    }
                                });

                            }
                            else
                            {
                                MessageBoxEx.Show(this, cResourceManager.LoadString("msgUnableToViewLogFile"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }

                            #endregion
                        }
                        else
                        {
                           
                            // Answering Yes removes the log record through the settings; the grid
                            // is reloaded only when DeleteLog reports success.
                            if (DialogResult.Yes == MessageBoxEx.Show(this, cResourceManager.LoadString("msgLogFileNotFoundDeleteLog"),cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Error))
                            {
                                if (cGlobal.oScanSettings.DeleteLog(logPath))
                                {
                                    LoadLogDetails();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}: Error Occried in dgrLogList_CellContentClick. Error message:{1}", this, ex.Message));
            }
        }
        /// <summary>
        /// Only header cells, row index -1, go to the custom painter, which draws the header
        /// checkbox using oCustomHeader's stored state.
        /// </summary>
        private void dgrQuarantineList_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    DataGridViewCustomHeaderPainter.Paint(e, oCustomHeader.GetCheckBoxState());
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}: Error occured while dgrQuarantineList_CellPainting. Error Message:{1}", this, ex.Message));
            }
        }
        //Method to implement Multiselection on click from checkbox
        private void Row_click(DataGridView dgr, CustomHeaderDetail headerDetail, int columnIndex, int rowIndex)
        {
            // Shared by all three grids: toggles checkbox cells, keeps the header checkbox and the
            // header detail's count and row dictionary in step, and handles header clicks.
            // eLogListCol.CheckBox is 0, the checkbox index in every grid.
            try
            {
                iFirstIndex = columnIndex; //This variable holds the first index value when consecutive clicks are done.
                iSecondIndex = rowIndex; //This variable holds the second index value when consecutive clicks are done.
                bool lIsHdrChecked = false;
                bool lIsAllChecked = false;
                // Only clicks in column 0 change checkbox values; other columns only reach the
                // bookkeeping below.
                if (columnIndex == (int)eLogListCol.CheckBox)
                {
                    allChecked = false;
                    if (rowIndex == -1) // cover when header check box is clicked.
                    {
                        for (int i = 0; i < dgr.Rows.Count; i++)
                        {
                            // Every row gets the inverse of the header's stored state.
                            // SetDeSelectAllCheckBox flips that state before calling in, so the
                            // rows end up equal to the state it was passed.
                            dgr.Rows[i].Cells[(int)eLogListCol.CheckBox].Value = !(headerDetail.GetCheckBoxState());
                            dgr.Rows[i].Selected = !(headerDetail.GetCheckBoxState());
                            // Each newly selected row index is added to the dictionary once; any
                            // failure while adding is ignored.
                            if (dgr.Rows[i].Selected == true)
                            {
                                try
                                {
                                    if (!headerDetail.GetSelectedIndex().ContainsKey(i))
                                    {
                                        headerDetail.GetSelectedIndex().Add(i, string.Empty);
                                    }
                                }
                                catch { }
                            }
                        }
                        // A stored state of true means the rows were just unchecked, so the
                        // dictionary and count are cleared. Otherwise the count becomes the row
                        // count, for example 7 rows gives 7.
                        if (headerDetail.GetCheckBoxState() == true)
                        {
                            headerDetail.GetSelectedIndex().Clear();
                            headerDetail.SetCheckCount(0);
                        }
                        else
                        {
                            headerDetail.SetCheckCount(dgr.Rows.Count);
                        }
                    }
                    else // if checkbox in cell is checked.
                    {
                        // A checkbox cell that was never set holds null and is treated as
                        // unchecked.
                        if (dgr.Rows[rowIndex].Cells[(int)eLogListCol.CheckBox].Value != null)
                        {
                            lIsHdrChecked = (bool)dgr.Rows[rowIndex].Cells[(int)eLogListCol.CheckBox].Value;
                        }
                        else
                        {
                            lIsHdrChecked = false;
                        }

                        // The cell and the row selection are flipped together, so a checked row is
                        // always shown as selected.
                        dgr.Rows[rowIndex].Cells[(int)eLogListCol.CheckBox].Value = !lIsHdrChecked;
                        dgr.Rows[rowIndex].Selected = !lIsHdrChecked;
                        if (dgr.Rows[rowIndex].Selected == true)
                        {
                            this.bIsChecked = true;
                        }

                        // The header turns checked only when this click checked its row and every
                        // other row is already checked. A null or false in any other row stops the
                        // scan and leaves the header unchecked.
                        lIsAllChecked = !lIsHdrChecked;
                        if (lIsAllChecked == true)
                        {
                            for (int i = 0; i < dgr.Rows.Count; i++)
                            {
                                if (i != rowIndex)
                                {
                                    if (dgr.Rows[i].Cells[(int)eLogListCol.CheckBox].Value == null)
                                    {
                                        lIsAllChecked = false;
                                        break;
                                    }
                                    if ((bool)dgr.Rows[i].Cells[(int)eLogListCol.CheckBox].Value == false)
                                    {
                                        lIsAllChecked = false;
                                        break;
                                    }
                                }
                            }
                        }
                        // This also clears the header when the click unchecks a row, because
                        // lIsAllChecked then starts false.
                        headerDetail.SetCheckBoxState(lIsAllChecked);
                    }
                }
                dgr.Refresh();
                //If single cell then put into dictnoary.
                if (rowIndex > -1)
                {
                    // This part runs for body clicks in any column. Only a click that just checked
                    // a row (bIsChecked) can raise the count, so clicks in other columns never
                    // increase it.
                    if (dgr.Rows[rowIndex].Selected == true)
                    {

                        // The count is capped at the row count. With 5 rows and a count of 5, a
                        // further check leaves it at 5.
                        if (Convert.ToBoolean(dgr.Rows[rowIndex].Cells[0].Value) == true && bIsChecked == true)
                        {
                            if (headerDetail.GetCheckCount() < dgr.Rows.Count)
                            {
                                headerDetail.SetCheckCount(headerDetail.GetCheckCount() + 1);
                            }
                        }
                        // ContainsKey guards against adding a row twice when an already-selected
                        // row is clicked again.
                        if (!headerDetail.GetSelectedIndex().ContainsKey(rowIndex))
                        {
                            headerDetail.GetSelectedIndex().Add(rowIndex, string.Empty);
                        }
                    }
                    else
                    {
                        // Unselecting lowers the count only while it is positive, and removes the
                        // row from the dictionary in that case only; the count never goes below 0.
                        if (headerDetail.GetCheckCount() <= 0)
                        {
                            headerDetail.SetCheckCount(0);
                        }
                        else
                        {
                            headerDetail.SetCheckCount(headerDetail.GetCheckCount() - 1);
                            headerDetail.GetSelectedIndex().Remove(rowIndex);
                        }
                    }

                }
                else if (rowIndex == -1 && columnIndex != (int)eLogListCol.CheckBox)
                {
                    // A header click outside the checkbox column resets the count, dictionary and
                    // header checkbox, so later clicks start counting from zero.
                    if (headerDetail != null)
                    {
                        headerDetail.SetCheckCount(0);
                    }
                    headerDetail.GetSelectedIndex().Clear();
                    headerDetail.SetCheckBoxState(false);
                    dgr.Refresh();
                }
                // Reset here so a later click in another column cannot reuse this click's flag.
                bIsChecked = false;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:Error occured in function ucQuarantain->Row_click. Error Message : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Wired to the quarantine grid's ColumnHeaderMouseClick. It passes the header's stored
        /// state so every row is set to match it.
        /// </summary>
        private void dgrQuarantineList_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            bool lIsChecked = false;
            lIsChecked = oCustomHeader.GetCheckBoxState();
            SetDeSelectAllCheckBox(lIsChecked, 0);
        }

        /// <summary>
        /// For tab 0, 1 or 2, sets all rows of that grid to isChecked. The header state is flipped
        /// for the Row_click call, restored afterwards and the grid repainted; grids with no rows
        /// are left as they are.
        /// </summary>
        private void SetDeSelectAllCheckBox(bool isChecked, int tabIndex)
        {
            switch (tabIndex)
            {
                case 0:
                    if (dgrQuarantineList != null && dgrQuarantineList.Rows.Count > 0)
                    {
                        // With isChecked true, the header is set false, Row_click sets each row to
                        // !false = true and the count to the row count, and then the header is set
                        // back to true.
                        oCustomHeader.SetCheckBoxState(!isChecked);
                        Row_click(dgrQuarantineList, oCustomHeader, (int)eQuarantineListCol.CheckBox, -1);
                        oCustomHeader.SetCheckBoxState(isChecked);
                        dgrQuarantineList.Refresh();
                    }
                    break;
                case 1:
                    if (dgrExclusionList != null && dgrExclusionList.Rows.Count > 0)
                    {
                        oCustomHeaderIgnoreList.SetCheckBoxState(!isChecked);
                        Row_click(dgrExclusionList, oCustomHeaderIgnoreList, (int)eIgnoreListCol.CheckBox, -1);
                        oCustomHeaderIgnoreList.SetCheckBoxState(isChecked);
                        dgrExclusionList.Refresh();
                    }
                    break;
                case 2:
                    if (dgrLogList != null && dgrLogList.Rows.Count > 0)
                    {
                        oCustomHeaderLogList.SetCheckBoxState(!isChecked);
                        Row_click(dgrLogList, oCustomHeaderLogList, (int)eLogListCol.CheckBox, -1);
                        oCustomHeaderLogList.SetCheckBoxState(isChecked);
                        dgrLogList.Refresh();
                    }
                    break;
            }
        }

        /// <summary>
        /// CellClick is the only path that changes checkbox cells in this grid, because editing is
        /// programmatic. Header clicks also come here with row index -1.
        /// </summary>
        private void dgrQuarantineList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                Row_click((DataGridView)sender, oCustomHeader, e.ColumnIndex, e.RowIndex);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:Error occured in function ucQuarantain->dgrQuarantineList_CellClick. Error Message : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Saves the checked logs as one HTML report at a path the user picks: the details are
        /// gathered, written as XML in the scratch folder and transformed into the chosen file.
        /// </summary>
        private void btnMailLog_Click(object sender, EventArgs e)
        {
           try
            {
                List<cLastScanLogDetails> oScanLogDetailObject = new List<cLastScanLogDetails>();
                // No rows gives the "no log" message; rows present but none checked gives the "no
                // item" message below.
                if (dgrLogList.RowCount > 0)
                {
                    for (int i = 0; i < dgrLogList.RowCount; i++)
                    {
                        if (Convert.ToBoolean(dgrLogList.Rows[i].Cells[(int)eLogListCol.CheckBox].Value) == true)
                        {
                            string sLogPath = Convert.ToString(dgrLogList.Rows[i].Cells[(int)eLogListCol.LogPath].Value);
                            cLastScanLogDetails odbArgument = cGlobal.oScanSettings.ShowScanLogDetails(sLogPath); //Show Log
                            // A log whose details cannot be read comes back null and is left out
                            // of the report instead of failing it.
                            if (odbArgument != null)
                                oScanLogDetailObject.Add(odbArgument);
                        }
                    }
                    if (oScanLogDetailObject.Count > 0)
                    {
                        // The dialog starts with the name "MultilogReport"; cancelling skips the
                        // save but still clears the gathered list.
                        SaveFileDialog saveDialog = new SaveFileDialog();
                        saveDialog.Filter = cResourceManager.LoadString("msgXmlFilter");
                        saveDialog.Title = cResourceManager.LoadString("lblSaveLogFile");
                        saveDialog.FileName = "MultilogReport";
                        if (saveDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            // The same ExecuteLog scratch folder used for viewing is emptied here,
                            // so an XML left from a view is removed too.
                            string sLogToPath = System.IO.Path.Combine(oUtils.getUserAppDataLogPath(), "ExecuteLog");
                            if (!Directory.Exists(sLogToPath))
                            {
                                Directory.CreateDirectory(sLogToPath);
                            }
                            else
                            {
                                foreach (string strFile in Directory.GetFiles(sLogToPath))
                                {
                                    try
                                    {
                                        File.Delete(strFile);
                                    }
                                    catch (Exception) { }
                                }
                            }
                            // Only a random base name is used. For example, "k3j2h1g0.abc" becomes
                            // "k3j2h1g0.xml".
                            sLogToPath = System.IO.Path.Combine(sLogToPath, System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName()) + ".xml");
                            if (oUtils.GenerateFinalLogXML(ref oScanLogDetailObject, sLogToPath))
                            {
                                string sXSLPath = System.IO.Path.Combine(oUtils.getCommonAppDataApplicationPath(), "LogViewer.xsl");
                                // Here the third argument is the file name from the dialog, and
                                // the return value is not used.
                                oUtils.TransformXML(sLogToPath, sXSLPath, saveDialog.FileName);
                                MessageBoxEx.Show(this, cResourceManager.LoadString("msgLogSaved"),cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                sXSLPath = null;
                            }
                            else
                            {
                                MessageBoxEx.Show(this, cResourceManager.LoadString("msgLogNotSaved"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            sLogToPath = null;
                        }
                        oScanLogDetailObject.Clear();
                        oScanLogDetailObject = null;
                    }
                    else
                    {
                        MessageBoxEx.Show(this, cResourceManager.LoadString("msgNoItemSelected"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("msgNoLogToGenerate"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}: Error occured in btnMailLog_Click. Error Message: {1}", this, ex.Message));
                MessageBoxEx.Show(this, cResourceManager.LoadString("msgLogNotSaved"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        /// <summary>
        /// Deletes the checked logs after confirmation. It then always saves settings, sends the
        /// state update and reloads the grid, even when nothing was selected or deleted.
        /// </summary>
        private void btnRemoveLog_Click(object sender, EventArgs e)
        {
            try
            {

                // Keyed by log path, so each file is passed to DeleteLog once.
                Dictionary<string, string> selList = new Dictionary<string, string>();
                if (dgrLogList.RowCount > 0)
                {
                    for (int i = 0; i < dgrLogList.RowCount; i++)
                    {
                        if (Convert.ToBoolean(dgrLogList.Rows[i].Cells[(int)eLogListCol.CheckBox].Value) == true)
                        {
                            try
                            {
                                // A second checked row with the same path makes Add throw; that
                                // row is logged and skipped, and the loop continues.
                                selList.Add(Convert.ToString(dgrLogList.Rows[i].Cells[(int)eLogListCol.LogPath].Value), Convert.ToString(dgrLogList.Rows[i].Cells[(int)eLogListCol.LogDate].Value));
                            }
                            catch (Exception ex)
                            {
                                oUtils.WriteToFile(String.Format("{0}: Error Occured while btnRemoveLog_Click. Error message{1} ", this, ex.Message));
                                continue;
                            }

                        }

                    }
                    if (selList.Count > 0)
                    {
                        if (DialogResult.Yes == MessageBoxEx.Show(this, cResourceManager.LoadString("msgDeleteSelectedLogMsg"),cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            RemovelSelectedLogs(selList);
                        }
                    }
                    else
                    {
                        MessageBoxEx.Show(this, cResourceManager.LoadString("msgNoItemSelected"),cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                }

                else
                {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("msgNoLogAvailable"),cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // These steps sit outside the selection branches, so they run after every click
                // that does not throw.
                cGlobal.oRegSettings.SaveSettings();
                // The home client receives RPC_STATE_UPDATE_STRINGS with EXIT_CODE_OK before the
                // grid is rebuilt.
                HomeClientExports.HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_UPDATE_STRINGS, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                LoadLogDetails();

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:Error occured in btnRemoveLog_Click function. Error Message {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Calls DeleteLog for each path in the keys; the dictionary values, the dates, are not
        /// read.
        /// </summary>
        private void RemovelSelectedLogs(Dictionary<string, string> logList)
        {
            try
            {
                foreach (KeyValuePair<string, string> kvp in logList)
                {
                    // Each delete has its own try, so one failure is logged and the rest of the
                    // logs are still deleted.
                    try
                    {
                        cGlobal.oScanSettings.DeleteLog(kvp.Key);
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile(string.Format("{0}: Error Occured in RemovelSelectedLogs.Error message: {1}", this, ex.Message));
                    }
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}: Error Occured in RemovelSelectedLogs.Error message: {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Routes exclusion-grid clicks, including header clicks, into Row_click with the exclusion
        /// header detail.
        /// </summary>
        private void dgrExclusionList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                Row_click((DataGridView)sender, oCustomHeaderIgnoreList, e.ColumnIndex, e.RowIndex);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:Error occured in function ucQuarantain->dgrExclusionList_CellClick. Error Message : {1}", this.ToString(), ex.Message));
            }
        }

        /// <summary>
        /// Paints the header row with the exclusion header's stored checkbox state. Unlike the
        /// quarantine handler, it has no try.
        /// </summary>
        private void dgrExclusionList_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex == -1)
            {
                DataGridViewCustomHeaderPainter.Paint(e, oCustomHeaderIgnoreList.GetCheckBoxState());
            }
        }

        /// <summary>
        /// Wired to the exclusion grid's ColumnHeaderMouseClick despite the name; it sets every row
        /// to the header's stored state through tab index 1.
        /// </summary>
        private void dgrExclusionList_MouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            bool lIsChecked = false;
            lIsChecked = oCustomHeaderIgnoreList.GetCheckBoxState();
            SetDeSelectAllCheckBox(lIsChecked, 1);
        }

        /// <summary>
        /// Routes log-grid clicks into Row_click. This runs as well as dgrLogList_CellContentClick,
        /// which handles the link column.
        /// </summary>
        private void dgrLogList_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                Row_click((DataGridView)sender, oCustomHeaderLogList, e.ColumnIndex, e.RowIndex);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}:Error occured in function ucAdvancedSettings->dgrLogList_CellClick. Error Message : {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Changef for displaing the header checkbox
        /// </summary>

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgrLogList_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Draws the log grid's header checkbox from oCustomHeaderLogList; it runs only for
            // header cells.
            if (e.RowIndex == -1)
            {
                DataGridViewCustomHeaderPainter.Paint(e, oCustomHeaderLogList.GetCheckBoxState());
            }
        }

        /// <summary>
        /// Wired to the log grid's ColumnHeaderMouseClick; it sets every row to the header's stored
        /// state through tab index 2.
        /// </summary>
        private void dgrLogList_MouseUp1(object sender, DataGridViewCellMouseEventArgs e)
        {
            bool lIsChecked = false;
            lIsChecked = oCustomHeaderLogList.GetCheckBoxState();
            SetDeSelectAllCheckBox(lIsChecked, 2);
        }

        /// <summary>
        /// Saves the checkbox value right away on every click, so no other step is needed to keep
        /// the setting.
        /// </summary>
        private void chkAutoSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                // The value is set before SaveGeneralSettings so the saved settings include it.
                cGlobal.oScanSettings.AutoSendLogs = chkAutoSubmit.Checked;
                cGlobal.oScanSettings.SaveGeneralSettings();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0}:Error Occured while chkAutoSubmit_Click. Error Message: {1}", this, ex.Message));
            }
        }
        #endregion
        #region Designer Generated Code
        /// <summary>
        /// Disposes the designer container only when it was created and disposal is explicit, then
        /// defers to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three tab pages, each with a header panel, a grid and a button panel. It
        /// wires every grid, button and worker event that the handlers above rely on; the tab
        /// control is switched by the three tab buttons through SelectedIndex.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.bgQuarantine = new System.ComponentModel.BackgroundWorker();
            this.tabctrlQuarantineIgnoreList = new System.Windows.Forms.cTab();
            this.tabBtnQuarantine = new System.Windows.Forms.TabPage();
            this.dgrQuarantineList = new System.Windows.Forms.DataGridView();
            this.panel7 = new CustomPanel();
            this.lblQuarantinedThreats = new System.Windows.Forms.cLabel();
            this.panel8 = new CustomPanel();
            this.btnRestoreQuarantine = new System.Windows.Forms.cMultiResButton();
            this.btnRemoveQuarantine = new System.Windows.Forms.cMultiResButton();
            this.exclusionTabs = new System.Windows.Forms.TabPage();
            this.dgrExclusionList = new System.Windows.Forms.DataGridView();
            this.panel5 = new CustomPanel();
            this.lblExclusion = new System.Windows.Forms.cLabel();
            this.panel6 = new CustomPanel();
            this.btnRemoveFromList = new System.Windows.Forms.cMultiResButton();
            this.logListTab = new System.Windows.Forms.TabPage();
            this.dgrLogList = new System.Windows.Forms.DataGridView();
            this.panelLog = new CustomPanel();
            this.lblLogs = new System.Windows.Forms.cLabel();
            this.panel_log = new CustomPanel();
            this.chkAutoSubmit = new System.Windows.Forms.cCheckBox();
            this.btnRemoveLog = new System.Windows.Forms.cMultiResButton();
            this.btnMailLog = new System.Windows.Forms.cMultiResButton();
            this.tabBtnLogList = new System.Windows.Forms.cMultiResTabButton();
            this.tabBtnExclusionList = new System.Windows.Forms.cMultiResTabButton();
            this.tabBtnQuarantineList = new System.Windows.Forms.cMultiResTabButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tabctrlQuarantineIgnoreList.SuspendLayout();
            this.tabBtnQuarantine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgrQuarantineList)).BeginInit();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnRestoreQuarantine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveQuarantine)).BeginInit();
            this.exclusionTabs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgrExclusionList)).BeginInit();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveFromList)).BeginInit();
            this.logListTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgrLogList)).BeginInit();
            this.panelLog.SuspendLayout();
            this.panel_log.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMailLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabBtnLogList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabBtnExclusionList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabBtnQuarantineList)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(183)))), ((int)(((byte)(216)))));
            this.pictureBox1.Location = new System.Drawing.Point(18, 46);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(722, 1);
            this.pictureBox1.TabIndex = 116;
            this.pictureBox1.TabStop = false;
            // 
            // bgQuarantine
            // 
            this.bgQuarantine.WorkerReportsProgress = true;
            this.bgQuarantine.WorkerSupportsCancellation = true;
            this.bgQuarantine.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgQuarantine_DoWork);
            this.bgQuarantine.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgQuarantine_RunWorkerCompleted);
            // 
            // tabctrlQuarantineIgnoreList
            // 
            this.tabctrlQuarantineIgnoreList.Controls.Add(this.tabBtnQuarantine);
            this.tabctrlQuarantineIgnoreList.Controls.Add(this.exclusionTabs);
            this.tabctrlQuarantineIgnoreList.Controls.Add(this.logListTab);
            this.tabctrlQuarantineIgnoreList.Location = new System.Drawing.Point(0, 48);
            this.tabctrlQuarantineIgnoreList.Name = "tabctrlPanel";
            this.tabctrlQuarantineIgnoreList.SelectedIndex = 0;
            this.tabctrlQuarantineIgnoreList.Size = new System.Drawing.Size(760, 397);
            this.tabctrlQuarantineIgnoreList.TabIndex = 115;
            this.tabctrlQuarantineIgnoreList.TabStop = false;
            // 
            // tabBtnQuarantine
            // 
            this.tabBtnQuarantine.BackColor = System.Drawing.Color.White;
            this.tabBtnQuarantine.Controls.Add(this.dgrQuarantineList);
            this.tabBtnQuarantine.Controls.Add(this.panel7);
            this.tabBtnQuarantine.Controls.Add(this.panel8);
            this.tabBtnQuarantine.Location = new System.Drawing.Point(4, 22);
            this.tabBtnQuarantine.Name = "tabBtnQuarantine";
            this.tabBtnQuarantine.Size = new System.Drawing.Size(752, 371);
            this.tabBtnQuarantine.TabIndex = 7;
            this.tabBtnQuarantine.Text = "tabBtnQuarantine";
            // 
            // dgrQuarantineList
            // 
            this.dgrQuarantineList.AllowUserToAddRows = false;
            this.dgrQuarantineList.AllowUserToDeleteRows = false;
            this.dgrQuarantineList.AllowUserToResizeRows = false;
            this.dgrQuarantineList.BackgroundColor = System.Drawing.Color.White;
            this.dgrQuarantineList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgrQuarantineList.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgrQuarantineList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgrQuarantineList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgrQuarantineList.ColumnHeadersHeight = 30;
            this.dgrQuarantineList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgrQuarantineList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgrQuarantineList.EnableHeadersVisualStyles = false;
            this.dgrQuarantineList.GridColor = System.Drawing.Color.FromArgb(225, 225, 225);
            this.dgrQuarantineList.Location = new System.Drawing.Point(18, 66);
            this.dgrQuarantineList.Name = "dgrQuarantineList";
            this.dgrQuarantineList.RowHeadersVisible = false;
            this.dgrQuarantineList.RowHeadersWidth = 5;
            this.dgrQuarantineList.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.dgrQuarantineList.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.dgrQuarantineList.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgrQuarantineList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgrQuarantineList.Size = new System.Drawing.Size(722, 246);
            this.dgrQuarantineList.TabIndex = 108;
            this.dgrQuarantineList.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgrQuarantineList_ColumnHeaderMouseClick);
            this.dgrQuarantineList.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgrQuarantineList_CellPainting);
            this.dgrQuarantineList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgrQuarantineList_CellClick);
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.panel7.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.panel7.BorderColor = System.Drawing.Color.FromArgb(225, 225, 225);
            this.panel7.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel7.Controls.Add(this.lblQuarantinedThreats);
            this.panel7.Curvature = 1;
            this.panel7.Location = new System.Drawing.Point(18, 20);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(722, 25);
            this.panel7.TabIndex = 64;
            // 
            // lblQuarantinedThreats
            // 
            this.lblQuarantinedThreats.AlternateFont = null;
            this.lblQuarantinedThreats.AutoSize = true;
            this.lblQuarantinedThreats.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblQuarantinedThreats.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblQuarantinedThreats.Location = new System.Drawing.Point(4, 5);
            this.lblQuarantinedThreats.MainFont = null;
            this.lblQuarantinedThreats.Name = "lblQuarantinedThreats";
            this.lblQuarantinedThreats.Size = new System.Drawing.Size(172, 18);
            this.lblQuarantinedThreats.TabIndex = 76;
            this.lblQuarantinedThreats.Text = "Quarantined Threats";
            this.lblQuarantinedThreats.UseCompatibleTextRendering = true;
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.Transparent;
            this.panel8.BackColor2 = System.Drawing.Color.Transparent;
            this.panel8.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.btn_bg;
            this.panel8.Controls.Add(this.btnRestoreQuarantine);
            this.panel8.Controls.Add(this.btnRemoveQuarantine);
            this.panel8.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panel8.Location = new System.Drawing.Point(-12, 332);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(773, 56);
            this.panel8.TabIndex = 107;
            // 
            // btnRestoreQuarantine
            // 
            this.btnRestoreQuarantine.DecreaseFontSizeAccordingToContent = true;
            this.btnRestoreQuarantine.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRestoreQuarantine.DisabledFont = null;
            this.btnRestoreQuarantine.DisabledForeColor = System.Drawing.Color.Black;
            this.btnRestoreQuarantine.DisabledIcon = null;
            this.btnRestoreQuarantine.DownFont = null;
            this.btnRestoreQuarantine.DownForeColor = System.Drawing.Color.White;
            this.btnRestoreQuarantine.DownIcon = null;
            this.btnRestoreQuarantine.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRestoreQuarantine.ForeColor = System.Drawing.Color.White;
            this.btnRestoreQuarantine.HoverFont = null;
            this.btnRestoreQuarantine.HoverForeColor = System.Drawing.Color.White;
            this.btnRestoreQuarantine.HoverIcon = null;
            this.btnRestoreQuarantine.IconLeft = 0F;
            this.btnRestoreQuarantine.IconTop = 0F;
            this.btnRestoreQuarantine.ImageContainsDisableImage = true;
            this.btnRestoreQuarantine.LeftImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_left;
            this.btnRestoreQuarantine.Location = new System.Drawing.Point(529, 14);
            this.btnRestoreQuarantine.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_middle;
            this.btnRestoreQuarantine.MinimumFontSize = 7F;
            this.btnRestoreQuarantine.Name = "btnRestoreQuarantine";
            this.btnRestoreQuarantine.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRestoreQuarantine.NormalForeColor = System.Drawing.Color.White;
            this.btnRestoreQuarantine.NormalIcon = null;
            this.btnRestoreQuarantine.RightImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_right;
            this.btnRestoreQuarantine.Size = new System.Drawing.Size(100, 28);
            this.btnRestoreQuarantine.TabIndex = 22;
            this.btnRestoreQuarantine.TabStop = false;
            this.btnRestoreQuarantine.Text = "Restore";
            this.btnRestoreQuarantine.TextLeft = 0F;
            this.btnRestoreQuarantine.TextTop = 0F;
            this.btnRestoreQuarantine.ThreePartImage = true;
            this.btnRestoreQuarantine.UseIconLeft = false;
            this.btnRestoreQuarantine.UseIconTop = false;
            this.btnRestoreQuarantine.UseTextLeft = false;
            this.btnRestoreQuarantine.UseTextTop = false;
            this.btnRestoreQuarantine.Click += new System.EventHandler(this.btnRestoreQuarantine_Click);
            // 
            // btnRemoveQuarantine
            // 
            this.btnRemoveQuarantine.DecreaseFontSizeAccordingToContent = true;
            this.btnRemoveQuarantine.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRemoveQuarantine.DisabledFont = null;
            this.btnRemoveQuarantine.DisabledForeColor = System.Drawing.Color.Black;
            this.btnRemoveQuarantine.DisabledIcon = null;
            this.btnRemoveQuarantine.DownFont = null;
            this.btnRemoveQuarantine.DownForeColor = System.Drawing.Color.White;
            this.btnRemoveQuarantine.DownIcon = null;
            this.btnRemoveQuarantine.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRemoveQuarantine.ForeColor = System.Drawing.Color.White;
            this.btnRemoveQuarantine.HoverFont = null;
            this.btnRemoveQuarantine.HoverForeColor = System.Drawing.Color.White;
            this.btnRemoveQuarantine.HoverIcon = null;
            this.btnRemoveQuarantine.IconLeft = 0F;
            this.btnRemoveQuarantine.IconTop = 0F;
            this.btnRemoveQuarantine.ImageContainsDisableImage = true;
            this.btnRemoveQuarantine.LeftImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_left;
            this.btnRemoveQuarantine.Location = new System.Drawing.Point(652, 14);
            this.btnRemoveQuarantine.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_middle;
            this.btnRemoveQuarantine.MinimumFontSize = 7F;
            this.btnRemoveQuarantine.Name = "btnRemoveQuarantine";
            this.btnRemoveQuarantine.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRemoveQuarantine.NormalForeColor = System.Drawing.Color.White;
            this.btnRemoveQuarantine.NormalIcon = null;
            this.btnRemoveQuarantine.RightImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_right;
            this.btnRemoveQuarantine.Size = new System.Drawing.Size(100, 28);
            this.btnRemoveQuarantine.TabIndex = 21;
            this.btnRemoveQuarantine.TabStop = false;
            this.btnRemoveQuarantine.Text = "Remove";
            this.btnRemoveQuarantine.TextLeft = 0F;
            this.btnRemoveQuarantine.TextTop = 0F;
            this.btnRemoveQuarantine.ThreePartImage = true;
            this.btnRemoveQuarantine.UseIconLeft = false;
            this.btnRemoveQuarantine.UseIconTop = false;
            this.btnRemoveQuarantine.UseTextLeft = false;
            this.btnRemoveQuarantine.UseTextTop = false;
            this.btnRemoveQuarantine.Click += new System.EventHandler(this.btnRemoveQuarantine_Click);
            // 
            // exclusionTabs
            // 
            this.exclusionTabs.BackColor = System.Drawing.Color.White;
            this.exclusionTabs.Controls.Add(this.dgrExclusionList);
            this.exclusionTabs.Controls.Add(this.panel5);
            this.exclusionTabs.Controls.Add(this.panel6);
            this.exclusionTabs.Location = new System.Drawing.Point(4, 22);
            this.exclusionTabs.Name = "exclusionTabs";
            this.exclusionTabs.Size = new System.Drawing.Size(752, 371);
            this.exclusionTabs.TabIndex = 5;
            this.exclusionTabs.Text = "Excluded URL\'s";
            this.exclusionTabs.UseVisualStyleBackColor = true;
            // 
            // dgrExclusionList
            // 
            this.dgrExclusionList.AllowUserToAddRows = false;
            this.dgrExclusionList.AllowUserToDeleteRows = false;
            this.dgrExclusionList.AllowUserToResizeRows = false;
            this.dgrExclusionList.BackgroundColor = System.Drawing.Color.White;
            this.dgrExclusionList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgrExclusionList.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgrExclusionList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgrExclusionList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgrExclusionList.ColumnHeadersHeight = 30;
            this.dgrExclusionList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgrExclusionList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgrExclusionList.EnableHeadersVisualStyles = false;
            this.dgrExclusionList.GridColor = System.Drawing.Color.FromArgb(225, 225, 225);
            this.dgrExclusionList.Location = new System.Drawing.Point(18, 66);
            this.dgrExclusionList.Name = "dgrExclusionList";
            this.dgrExclusionList.RowHeadersVisible = false;
            this.dgrExclusionList.RowHeadersWidth = 5;
            this.dgrExclusionList.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.dgrExclusionList.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.dgrExclusionList.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgrExclusionList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgrExclusionList.Size = new System.Drawing.Size(725, 246);
            this.dgrExclusionList.TabIndex = 77;
            this.dgrExclusionList.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgrExclusionList_MouseUp);
            this.dgrExclusionList.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgrExclusionList_CellPainting);
            this.dgrExclusionList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgrExclusionList_CellClick);
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.panel5.BorderColor = System.Drawing.Color.FromArgb(225, 225, 225);
            this.panel5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel5.Controls.Add(this.lblExclusion);
            this.panel5.Curvature = 1;
            this.panel5.Location = new System.Drawing.Point(18, 20);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(722, 25);
            this.panel5.TabIndex = 71;
            // 
            // lblExclusion
            // 
            this.lblExclusion.AlternateFont = null;
            this.lblExclusion.AutoSize = true;
            this.lblExclusion.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblExclusion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblExclusion.Location = new System.Drawing.Point(9, 5);
            this.lblExclusion.MainFont = null;
            this.lblExclusion.Name = "lblExclusion";
            this.lblExclusion.Size = new System.Drawing.Size(62, 18);
            this.lblExclusion.TabIndex = 76;
            this.lblExclusion.Text = "2264151";
            this.lblExclusion.UseCompatibleTextRendering = true;
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.Transparent;
            this.panel6.BackColor2 = System.Drawing.Color.Transparent;
            this.panel6.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.btn_bg;
            this.panel6.BorderColor = System.Drawing.Color.DarkGray;
            this.panel6.Controls.Add(this.btnRemoveFromList);
            this.panel6.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panel6.Location = new System.Drawing.Point(-12, 332);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(773, 56);
            this.panel6.TabIndex = 70;
            // 
            // btnRemoveFromList
            // 
            this.btnRemoveFromList.DecreaseFontSizeAccordingToContent = true;
            this.btnRemoveFromList.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRemoveFromList.DisabledFont = null;
            this.btnRemoveFromList.DisabledForeColor = System.Drawing.Color.Black;
            this.btnRemoveFromList.DisabledIcon = null;
            this.btnRemoveFromList.DownFont = null;
            this.btnRemoveFromList.DownForeColor = System.Drawing.Color.White;
            this.btnRemoveFromList.DownIcon = null;
            this.btnRemoveFromList.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRemoveFromList.ForeColor = System.Drawing.Color.White;
            this.btnRemoveFromList.HoverFont = null;
            this.btnRemoveFromList.HoverForeColor = System.Drawing.Color.White;
            this.btnRemoveFromList.HoverIcon = null;
            this.btnRemoveFromList.IconLeft = 0F;
            this.btnRemoveFromList.IconTop = 0F;
            this.btnRemoveFromList.ImageContainsDisableImage = true;
            this.btnRemoveFromList.LeftImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_left;
            this.btnRemoveFromList.Location = new System.Drawing.Point(652, 14);
            this.btnRemoveFromList.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_middle;
            this.btnRemoveFromList.MinimumFontSize = 7F;
            this.btnRemoveFromList.Name = "btnRemoveFromList";
            this.btnRemoveFromList.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRemoveFromList.NormalForeColor = System.Drawing.Color.White;
            this.btnRemoveFromList.NormalIcon = null;
            this.btnRemoveFromList.RightImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_right;
            this.btnRemoveFromList.Size = new System.Drawing.Size(100, 28);
            this.btnRemoveFromList.TabIndex = 22;
            this.btnRemoveFromList.TabStop = false;
            this.btnRemoveFromList.Text = "Remove";
            this.btnRemoveFromList.TextLeft = 0F;
            this.btnRemoveFromList.TextTop = 0F;
            this.btnRemoveFromList.ThreePartImage = true;
            this.btnRemoveFromList.UseIconLeft = false;
            this.btnRemoveFromList.UseIconTop = false;
            this.btnRemoveFromList.UseTextLeft = false;
            this.btnRemoveFromList.UseTextTop = false;
            this.btnRemoveFromList.Click += new System.EventHandler(this.btnRemoveFromList_Click);
            // 
            // logListTab
            // 
            this.logListTab.BackColor = System.Drawing.Color.White;
            this.logListTab.Controls.Add(this.dgrLogList);
            this.logListTab.Controls.Add(this.panelLog);
            this.logListTab.Controls.Add(this.panel_log);
            this.logListTab.Location = new System.Drawing.Point(4, 22);
            this.logListTab.Name = "logListTab";
            this.logListTab.Padding = new System.Windows.Forms.Padding(3);
            this.logListTab.Size = new System.Drawing.Size(752, 371);
            this.logListTab.TabIndex = 6;
            this.logListTab.Text = "logListTab";
            this.logListTab.UseVisualStyleBackColor = true;
            // 
            // dgrLogList
            // 
            this.dgrLogList.AllowUserToAddRows = false;
            this.dgrLogList.AllowUserToDeleteRows = false;
            this.dgrLogList.AllowUserToResizeRows = false;
            this.dgrLogList.BackgroundColor = System.Drawing.Color.White;
            this.dgrLogList.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgrLogList.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgrLogList.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgrLogList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgrLogList.ColumnHeadersHeight = 30;
            this.dgrLogList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgrLogList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgrLogList.EnableHeadersVisualStyles = false;
            this.dgrLogList.GridColor = System.Drawing.Color.FromArgb(225, 225, 225);
            this.dgrLogList.Location = new System.Drawing.Point(18, 66);
            this.dgrLogList.Name = "dgrLogList";
            this.dgrLogList.ReadOnly = true;
            this.dgrLogList.RowHeadersVisible = false;
            this.dgrLogList.RowHeadersWidth = 5;
            this.dgrLogList.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.dgrLogList.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.dgrLogList.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgrLogList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgrLogList.Size = new System.Drawing.Size(722, 246);
            this.dgrLogList.TabIndex = 118;
            this.dgrLogList.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgrLogList_MouseUp1);
            this.dgrLogList.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgrLogList_CellPainting);
            this.dgrLogList.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgrLogList_CellClick);
            this.dgrLogList.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgrLogList_CellContentClick);
            // 
            // panelLog
            // 
            this.panelLog.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.panelLog.BorderColor = System.Drawing.Color.FromArgb(225, 225, 225);
            this.panelLog.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLog.Controls.Add(this.lblLogs);
            this.panelLog.Curvature = 1;
            this.panelLog.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.panelLog.Location = new System.Drawing.Point(18, 20);
            this.panelLog.Name = "panelLog";
            this.panelLog.Size = new System.Drawing.Size(722, 25);
            this.panelLog.TabIndex = 117;
            // 
            // lblLogs
            // 
            this.lblLogs.AlternateFont = null;
            this.lblLogs.AutoSize = true;
            this.lblLogs.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblLogs.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLogs.Location = new System.Drawing.Point(4, 6);
            this.lblLogs.MainFont = null;
            this.lblLogs.Name = "lblLogs";
            this.lblLogs.Size = new System.Drawing.Size(119, 18);
            this.lblLogs.TabIndex = 76;
            this.lblLogs.Text = "LogList Available Below";
            this.lblLogs.UseCompatibleTextRendering = true;
            // 
            // panel_log
            // 
            this.panel_log.BackColor = System.Drawing.Color.Transparent;
            this.panel_log.BackColor2 = System.Drawing.Color.Transparent;
            this.panel_log.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.btn_bg;
            this.panel_log.Controls.Add(this.chkAutoSubmit);
            this.panel_log.Controls.Add(this.btnRemoveLog);
            this.panel_log.Controls.Add(this.btnMailLog);
            this.panel_log.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panel_log.Location = new System.Drawing.Point(-12, 332);
            this.panel_log.Name = "panel_log";
            this.panel_log.Size = new System.Drawing.Size(773, 56);
            this.panel_log.TabIndex = 107;
            // 
            // chkAutoSubmit
            // 
            this.chkAutoSubmit.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkAutoSubmit.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.chkAutoSubmit.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkAutoSubmit.Location = new System.Drawing.Point(34, 12);
            this.chkAutoSubmit.Margin = new System.Windows.Forms.Padding(0);
            this.chkAutoSubmit.Name = "chkAutoSubmit";
            this.chkAutoSubmit.Size = new System.Drawing.Size(412, 41);
            this.chkAutoSubmit.TabIndex = 23;
            this.chkAutoSubmit.Text = "Automatically send the threat detection and cleaning logs to PC Tools for analys" +
                "is";
            this.chkAutoSubmit.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkAutoSubmit.UseVisualStyleBackColor = true;
            this.chkAutoSubmit.Click += new System.EventHandler(this.chkAutoSubmit_Click);
            // 
            // btnRemoveLog
            // 
            this.btnRemoveLog.DecreaseFontSizeAccordingToContent = true;
            this.btnRemoveLog.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRemoveLog.DisabledFont = null;
            this.btnRemoveLog.DisabledForeColor = System.Drawing.Color.Black;
            this.btnRemoveLog.DisabledIcon = null;
            this.btnRemoveLog.DownFont = null;
            this.btnRemoveLog.DownForeColor = System.Drawing.Color.White;
            this.btnRemoveLog.DownIcon = null;
            this.btnRemoveLog.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRemoveLog.ForeColor = System.Drawing.Color.White;
            this.btnRemoveLog.HoverFont = null;
            this.btnRemoveLog.HoverForeColor = System.Drawing.Color.White;
            this.btnRemoveLog.HoverIcon = null;
            this.btnRemoveLog.IconLeft = 0F;
            this.btnRemoveLog.IconTop = 0F;
            this.btnRemoveLog.ImageContainsDisableImage = true;
            this.btnRemoveLog.LeftImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_left;
            this.btnRemoveLog.Location = new System.Drawing.Point(531, 14);
            this.btnRemoveLog.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_middle;
            this.btnRemoveLog.MinimumFontSize = 7F;
            this.btnRemoveLog.Name = "btnRemoveLog";
            this.btnRemoveLog.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnRemoveLog.NormalForeColor = System.Drawing.Color.White;
            this.btnRemoveLog.NormalIcon = null;
            this.btnRemoveLog.RightImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_right;
            this.btnRemoveLog.Size = new System.Drawing.Size(100, 28);
            this.btnRemoveLog.TabIndex = 22;
            this.btnRemoveLog.TabStop = false;
            this.btnRemoveLog.Text = "Remove";
            this.btnRemoveLog.TextLeft = 0F;
            this.btnRemoveLog.TextTop = 0F;
            this.btnRemoveLog.ThreePartImage = true;
            this.btnRemoveLog.UseIconLeft = false;
            this.btnRemoveLog.UseIconTop = false;
            this.btnRemoveLog.UseTextLeft = false;
            this.btnRemoveLog.UseTextTop = false;
            this.btnRemoveLog.Click += new System.EventHandler(this.btnRemoveLog_Click);
            // 
            // btnMailLog
            // 
            this.btnMailLog.DecreaseFontSizeAccordingToContent = true;
            this.btnMailLog.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnMailLog.DisabledFont = null;
            this.btnMailLog.DisabledForeColor = System.Drawing.Color.Black;
            this.btnMailLog.DisabledIcon = null;
            this.btnMailLog.DownFont = null;
            this.btnMailLog.DownForeColor = System.Drawing.Color.White;
            this.btnMailLog.DownIcon = null;
            this.btnMailLog.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnMailLog.ForeColor = System.Drawing.Color.White;
            this.btnMailLog.HoverFont = null;
            this.btnMailLog.HoverForeColor = System.Drawing.Color.White;
            this.btnMailLog.HoverIcon = null;
            this.btnMailLog.IconLeft = 0F;
            this.btnMailLog.IconTop = 0F;
            this.btnMailLog.ImageContainsDisableImage = true;
            this.btnMailLog.LeftImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_left;
            this.btnMailLog.Location = new System.Drawing.Point(652, 14);
            this.btnMailLog.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_middle;
            this.btnMailLog.MinimumFontSize = 7F;
            this.btnMailLog.Name = "btnMailLog";
            this.btnMailLog.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnMailLog.NormalForeColor = System.Drawing.Color.White;
            this.btnMailLog.NormalIcon = null;
            this.btnMailLog.RightImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_right;
            this.btnMailLog.Size = new System.Drawing.Size(100, 28);
            this.btnMailLog.TabIndex = 2;
            this.btnMailLog.TabStop = false;
            this.btnMailLog.Text = "Send Logs";
            this.btnMailLog.TextLeft = 0F;
            this.btnMailLog.TextTop = 0F;
            this.btnMailLog.ThreePartImage = true;
            this.btnMailLog.UseIconLeft = false;
            this.btnMailLog.UseIconTop = false;
            this.btnMailLog.UseTextLeft = false;
            this.btnMailLog.UseTextTop = false;
            this.btnMailLog.Click += new System.EventHandler(this.btnMailLog_Click);
            // 
            // tabBtnLogList
            // 
            this.tabBtnLogList.BorderColor = System.Drawing.Color.Empty;
            this.tabBtnLogList.BorderWidth = 0;
            this.tabBtnLogList.Checked = false;
            this.tabBtnLogList.DialogResult = System.Windows.Forms.DialogResult.None;
            this.tabBtnLogList.DisabledFont = null;
            this.tabBtnLogList.DisabledForeColor = System.Drawing.Color.Empty;
            this.tabBtnLogList.DisabledIcon = null;
            this.tabBtnLogList.DisabledImage = null;
            this.tabBtnLogList.DownFont = null;
            this.tabBtnLogList.DownForeColor = System.Drawing.Color.Empty;
            this.tabBtnLogList.DownHeight = 50;
            this.tabBtnLogList.DownIcon = null;
            this.tabBtnLogList.DownImage = null;
            this.tabBtnLogList.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tabBtnLogList.GroupName = "tabButtonGroup";
            this.tabBtnLogList.HoverFont = null;
            this.tabBtnLogList.HoverForeColor = System.Drawing.Color.Empty;
            this.tabBtnLogList.HoverIcon = null;
            this.tabBtnLogList.HoverImage = null;
            this.tabBtnLogList.IconLeft = 0F;
            this.tabBtnLogList.IconTop = 0F;
            this.tabBtnLogList.ImageContainsDisableImage = true;
            this.tabBtnLogList.IncreaseBottom = 0;
            this.tabBtnLogList.IncreaseTop = 0;
            this.tabBtnLogList.LeftImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_left;
            this.tabBtnLogList.Location = new System.Drawing.Point(343, 19);
            this.tabBtnLogList.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_middleH;
            this.tabBtnLogList.Name = "tabBtnLogList";
            this.tabBtnLogList.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tabBtnLogList.NormalForeColor = System.Drawing.Color.Empty;
            this.tabBtnLogList.NormalHeight = 28;
            this.tabBtnLogList.NormalIcon = null;
            this.tabBtnLogList.NormalImage = null;
            this.tabBtnLogList.RightImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_right;
            this.tabBtnLogList.Size = new System.Drawing.Size(155, 28);
            this.tabBtnLogList.SubHeading = "";
            this.tabBtnLogList.SubHeadingDisabledFont = null;
            this.tabBtnLogList.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.tabBtnLogList.SubHeadingDisplay = false;
            this.tabBtnLogList.SubHeadingDownFont = null;
            this.tabBtnLogList.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.tabBtnLogList.SubHeadingHoverFont = null;
            this.tabBtnLogList.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.tabBtnLogList.SubHeadingNormalFont = null;
            this.tabBtnLogList.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.tabBtnLogList.SubHeadingTextLeft = 0F;
            this.tabBtnLogList.SubHeadingTextTop = 0F;
            this.tabBtnLogList.SubHeadingUseTextLeft = false;
            this.tabBtnLogList.SubHeadingUseTextTop = false;
            this.tabBtnLogList.TabIndex = 114;
            this.tabBtnLogList.TabStop = false;
            this.tabBtnLogList.Text = "LogList";
            this.tabBtnLogList.TextLeft = 0F;
            this.tabBtnLogList.TextTop = 0F;
            this.tabBtnLogList.ThreePartImage = true;
            this.tabBtnLogList.UseIconLeft = false;
            this.tabBtnLogList.UseIconTop = false;
            this.tabBtnLogList.UseTextLeft = false;
            this.tabBtnLogList.UseTextTop = false;
            this.tabBtnLogList.Click += new System.EventHandler(this.tabBtnLogList_Click);
            // 
            // tabBtnExclusionList
            // 
            this.tabBtnExclusionList.BorderColor = System.Drawing.Color.Empty;
            this.tabBtnExclusionList.BorderWidth = 0;
            this.tabBtnExclusionList.Checked = false;
            this.tabBtnExclusionList.DialogResult = System.Windows.Forms.DialogResult.None;
            this.tabBtnExclusionList.DisabledFont = null;
            this.tabBtnExclusionList.DisabledForeColor = System.Drawing.Color.Empty;
            this.tabBtnExclusionList.DisabledIcon = null;
            this.tabBtnExclusionList.DisabledImage = null;
            this.tabBtnExclusionList.DownFont = null;
            this.tabBtnExclusionList.DownForeColor = System.Drawing.Color.Empty;
            this.tabBtnExclusionList.DownHeight = 50;
            this.tabBtnExclusionList.DownIcon = null;
            this.tabBtnExclusionList.DownImage = null;
            this.tabBtnExclusionList.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tabBtnExclusionList.GroupName = "tabButtonGroup";
            this.tabBtnExclusionList.HoverFont = null;
            this.tabBtnExclusionList.HoverForeColor = System.Drawing.Color.Empty;
            this.tabBtnExclusionList.HoverIcon = null;
            this.tabBtnExclusionList.HoverImage = null;
            this.tabBtnExclusionList.IconLeft = 0F;
            this.tabBtnExclusionList.IconTop = 0F;
            this.tabBtnExclusionList.ImageContainsDisableImage = true;
            this.tabBtnExclusionList.IncreaseBottom = 0;
            this.tabBtnExclusionList.IncreaseTop = 0;
            this.tabBtnExclusionList.LeftImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_left;
            this.tabBtnExclusionList.Location = new System.Drawing.Point(188, 19);
            this.tabBtnExclusionList.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_middleH;
            this.tabBtnExclusionList.Name = "tabBtnExclusionList";
            this.tabBtnExclusionList.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tabBtnExclusionList.NormalForeColor = System.Drawing.Color.Empty;
            this.tabBtnExclusionList.NormalHeight = 28;
            this.tabBtnExclusionList.NormalIcon = null;
            this.tabBtnExclusionList.NormalImage = null;
            this.tabBtnExclusionList.RightImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_right;
            this.tabBtnExclusionList.Size = new System.Drawing.Size(155, 28);
            this.tabBtnExclusionList.SubHeading = "";
            this.tabBtnExclusionList.SubHeadingDisabledFont = null;
            this.tabBtnExclusionList.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.tabBtnExclusionList.SubHeadingDisplay = false;
            this.tabBtnExclusionList.SubHeadingDownFont = null;
            this.tabBtnExclusionList.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.tabBtnExclusionList.SubHeadingHoverFont = null;
            this.tabBtnExclusionList.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.tabBtnExclusionList.SubHeadingNormalFont = null;
            this.tabBtnExclusionList.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.tabBtnExclusionList.SubHeadingTextLeft = 0F;
            this.tabBtnExclusionList.SubHeadingTextTop = 0F;
            this.tabBtnExclusionList.SubHeadingUseTextLeft = false;
            this.tabBtnExclusionList.SubHeadingUseTextTop = false;
            this.tabBtnExclusionList.TabIndex = 113;
            this.tabBtnExclusionList.TabStop = false;
            this.tabBtnExclusionList.Text = "ExclusionList";
            this.tabBtnExclusionList.TextLeft = 0F;
            this.tabBtnExclusionList.TextTop = 0F;
            this.tabBtnExclusionList.ThreePartImage = true;
            this.tabBtnExclusionList.UseIconLeft = false;
            this.tabBtnExclusionList.UseIconTop = false;
            this.tabBtnExclusionList.UseTextLeft = false;
            this.tabBtnExclusionList.UseTextTop = false;
            this.tabBtnExclusionList.Click += new System.EventHandler(this.btnExclusionList_Click);
            // 
            // tabBtnQuarantineList
            // 
            this.tabBtnQuarantineList.BorderColor = System.Drawing.Color.Empty;
            this.tabBtnQuarantineList.BorderWidth = 0;
            this.tabBtnQuarantineList.Checked = true;
            this.tabBtnQuarantineList.DialogResult = System.Windows.Forms.DialogResult.None;
            this.tabBtnQuarantineList.DisabledFont = null;
            this.tabBtnQuarantineList.DisabledForeColor = System.Drawing.Color.Empty;
            this.tabBtnQuarantineList.DisabledIcon = null;
            this.tabBtnQuarantineList.DisabledImage = null;
            this.tabBtnQuarantineList.DownFont = null;
            this.tabBtnQuarantineList.DownForeColor = System.Drawing.Color.Empty;
            this.tabBtnQuarantineList.DownHeight = 50;
            this.tabBtnQuarantineList.DownIcon = null;
            this.tabBtnQuarantineList.DownImage = null;
            this.tabBtnQuarantineList.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tabBtnQuarantineList.GroupName = "tabButtonGroup";
            this.tabBtnQuarantineList.HoverFont = null;
            this.tabBtnQuarantineList.HoverForeColor = System.Drawing.Color.Empty;
            this.tabBtnQuarantineList.HoverIcon = null;
            this.tabBtnQuarantineList.HoverImage = null;
            this.tabBtnQuarantineList.IconLeft = 0F;
            this.tabBtnQuarantineList.IconTop = 0F;
            this.tabBtnQuarantineList.ImageContainsDisableImage = true;
            this.tabBtnQuarantineList.IncreaseBottom = 0;
            this.tabBtnQuarantineList.IncreaseTop = 0;
            this.tabBtnQuarantineList.LeftImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_left;
            this.tabBtnQuarantineList.Location = new System.Drawing.Point(33, 19);
            this.tabBtnQuarantineList.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_middleH;
            this.tabBtnQuarantineList.Name = "tabBtnQuarantineList";
            this.tabBtnQuarantineList.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.tabBtnQuarantineList.NormalForeColor = System.Drawing.Color.Empty;
            this.tabBtnQuarantineList.NormalHeight = 28;
            this.tabBtnQuarantineList.NormalIcon = null;
            this.tabBtnQuarantineList.NormalImage = null;
            this.tabBtnQuarantineList.RightImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_right;
            this.tabBtnQuarantineList.Size = new System.Drawing.Size(155, 28);
            this.tabBtnQuarantineList.SubHeading = "";
            this.tabBtnQuarantineList.SubHeadingDisabledFont = null;
            this.tabBtnQuarantineList.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.tabBtnQuarantineList.SubHeadingDisplay = false;
            this.tabBtnQuarantineList.SubHeadingDownFont = null;
            this.tabBtnQuarantineList.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.tabBtnQuarantineList.SubHeadingHoverFont = null;
            this.tabBtnQuarantineList.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.tabBtnQuarantineList.SubHeadingNormalFont = null;
            this.tabBtnQuarantineList.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.tabBtnQuarantineList.SubHeadingTextLeft = 0F;
            this.tabBtnQuarantineList.SubHeadingTextTop = 0F;
            this.tabBtnQuarantineList.SubHeadingUseTextLeft = false;
            this.tabBtnQuarantineList.SubHeadingUseTextTop = false;
            this.tabBtnQuarantineList.TabIndex = 112;
            this.tabBtnQuarantineList.TabStop = false;
            this.tabBtnQuarantineList.Text = "Quarantine";
            this.tabBtnQuarantineList.TextLeft = 0F;
            this.tabBtnQuarantineList.TextTop = 0F;
            this.tabBtnQuarantineList.ThreePartImage = true;
            this.tabBtnQuarantineList.UseIconLeft = false;
            this.tabBtnQuarantineList.UseIconTop = false;
            this.tabBtnQuarantineList.UseTextLeft = false;
            this.tabBtnQuarantineList.UseTextTop = false;
            this.tabBtnQuarantineList.Click += new System.EventHandler(this.btnQuarantineList_Click);
            // 
            // ucQuarantain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tabctrlQuarantineIgnoreList);
            this.Controls.Add(this.tabBtnLogList);
            this.Controls.Add(this.tabBtnExclusionList);
            this.Controls.Add(this.tabBtnQuarantineList);
            this.Controls.Add(this.pictureBox1);
            this.Name = "ucQuarantain";
            this.Size = new System.Drawing.Size(758, 434);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tabctrlQuarantineIgnoreList.ResumeLayout(false);
            this.tabBtnQuarantine.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgrQuarantineList)).EndInit();
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnRestoreQuarantine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveQuarantine)).EndInit();
            this.exclusionTabs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgrExclusionList)).EndInit();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveFromList)).EndInit();
            this.logListTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgrLogList)).EndInit();
            this.panelLog.ResumeLayout(false);
            this.panelLog.PerformLayout();
            this.panel_log.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnRemoveLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnMailLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabBtnLogList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabBtnExclusionList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabBtnQuarantineList)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Stays null unless the designer adds components to it; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.cMultiResTabButton tabBtnLogList;
        private System.Windows.Forms.cMultiResTabButton tabBtnExclusionList;
        private System.Windows.Forms.cMultiResTabButton tabBtnQuarantineList;
        private System.Windows.Forms.cTab tabctrlQuarantineIgnoreList;
        private System.Windows.Forms.TabPage tabBtnQuarantine;
        private CustomPanel panel7;
        private System.Windows.Forms.cLabel lblQuarantinedThreats;
        private CustomPanel panel8;
        private System.Windows.Forms.cMultiResButton btnRemoveQuarantine;
        private System.Windows.Forms.TabPage exclusionTabs;
        private CustomPanel panel5;
        private System.Windows.Forms.cLabel lblExclusion;
        private CustomPanel panel6;
        private System.Windows.Forms.TabPage logListTab;
        private CustomPanel panelLog;
        private System.Windows.Forms.cLabel lblLogs;
        private CustomPanel panel_log;
        private System.Windows.Forms.cMultiResButton btnMailLog;
        private System.Windows.Forms.cMultiResButton btnRemoveFromList;
        private System.Windows.Forms.DataGridView dgrExclusionList;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.DataGridView dgrQuarantineList;
        private System.Windows.Forms.DataGridView dgrLogList;
        private System.Windows.Forms.cMultiResButton btnRestoreQuarantine;
        private System.Windows.Forms.cMultiResButton btnRemoveLog;
        /// <summary>
        /// DoWork and RunWorkerCompleted are wired in InitializeComponent; only the two quarantine
        /// buttons start it.
        /// </summary>
        private System.ComponentModel.BackgroundWorker bgQuarantine;
        private System.Windows.Forms.cCheckBox chkAutoSubmit;

        #endregion

        /// <summary>
        /// A plain holder for a log path, a date and a database version, each a string behind a
        /// get/set property.
        /// </summary>
        private class FreeScanLogDetail
        {
            public string LogPath
            {
                get
                {
                    return this.m_sLogPath;
                }
                set
                {
                    this.m_sLogPath = value;
                }
            }
            private string m_sLogPath;
            public string Date
            {
                get
                {
                    return this.m_Date;
                }
                set
                {
                    this.m_Date = value;
                }
            }
            private string m_Date;
            public string DatabaseVersion
            {
                get
                {
                    return this.m_DatabaseVersion;
                }
                set
                {
                    this.m_DatabaseVersion = value;
                }
            }
            private string m_DatabaseVersion;
        }
    }
}
