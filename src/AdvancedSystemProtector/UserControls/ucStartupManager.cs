/*
 * Shows the machine's startup entries in a grid, lets the user enable, disable, add and remove
 * them, and writes them to an XML log. A BackgroundWorker drives each load. DoWork clears the grid
 * and calls SortList, which fetches the entries from cStartupManager, sorts them, scans their
 * files through cScanEngine and drops the self-startup entry from the shared StartupItems list.
 * RunWorkerCompleted then copies that list into grid rows on the UI thread. The grid handlers
 * rebuild an entry from a row's cells, call cStartupManager and start another load to refresh, and
 * InitControl must run first because it builds the columns and the add dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml;

using ScanEngine;
using ScanEngine.Core;
using ScanEngine.StartupManager;
using ScanEngine.Utils;

namespace AdvancedSystemProtector.UserControls
{
    public partial class ucStartupManager : UserControl
    {
        #region Declarations
        /// <summary>
        /// Positions of grid columns, not names. Every cell read or write goes through
        /// Cells[(int)value], so each value reaches whichever column InitDataGridView added at that
        /// position. For example, Status is 7 and lands on the eighth column added, the
        /// DataGridViewStartupButtonColumn. Infected is 6 and lands on the seventh, the visible
        /// 125-pixel column. Reordering either the enum or the Columns.Add calls moves data into
        /// different columns.
        /// </summary>
        public enum eStartupListCol
        {
            ItemName,
            Info,
            Publisher,
            StartupImpact,
            Plateform,
            Command,
            Infected,
            Status,
            SchedulePath,
            Location,
            Wow6432Node,
            RestoredPath,
            RegistryHive,
            InvalidPath
        }
        /// <summary>
        /// Logger shared by every catch block in the control. Each catch writes the exception
        /// message on a new line instead of rethrowing, so a failure leaves the UI as it was and
        /// shows up only in the log.
        /// </summary>
        CUtils oUtility = new CUtils();
        /// <summary>
        /// Add-program dialog, created once in InitControl and reused for every Add click; it stays
        /// null until InitControl has run.
        /// </summary>
        frmAddStartupProgram frmAddProgram;
        /// <summary>
        /// Shared list of entries. SortList fills it on the worker thread,
        /// bgWrkStatupInfo_RunWorkerCompleted turns it into rows, and the Info-cell click searches
        /// it. GenerateStartupManagerLogXML trims it and then sets it back to null, so null means
        /// nothing has been loaded since the last log run.
        /// </summary>
        List<cSMGlobal.STARTUP_PROGRAM> StartupItems = null;
        /// <summary>
        /// Item name whose row is reselected after the next reload, compared ignoring case. It is
        /// reset to empty at the start of each status-button click, so a reload without a name
        /// selects row 0.
        /// </summary>
        string CurrentSelectedItem = string.Empty;
        /// <summary>
        /// Longest of the localized detail headers, computed on Load and handed to
        /// frmStartupViewDetails.
        /// </summary>
        string LargestHeaderText = string.Empty;
        /// <summary>
        /// Row count shown in lblItemCount. It is set from StartupItems.Count after each load and
        /// lowered by one for each successful Remove, so the label stays in step without a reload.
        /// </summary>
        int FoundItemsCount = 0;
        #endregion Declarations

        #region Events
        /// <summary>
        /// Builds the designer controls only; columns, localized strings and the add dialog come
        /// later from InitControl.
        /// </summary>
        public ucStartupManager() 
        {
            InitializeComponent();
            CurrentSelectedItem = string.Empty;
        }

        /// <summary>
        /// Public setup the owner must call once before the control is used. It loads the localized
        /// texts, pins the Refresh link to the top panel's right edge, builds the grid columns, and
        /// creates and initializes the add dialog. An exception stops the remaining steps and is
        /// only logged.
        /// </summary>
        public void InitControl()
        {
            try
            {
                LoadStrings();
                // Places the link 5 pixels in from the panel's right edge, using its width after
                // the localized text was set. With the designer sizes, 722 - (51 + 5) = 666, the
                // designer's own X. A longer translation gives a wider link and so a smaller X.
                int iXPos = System.Convert.ToInt32(this.pnlTop.Width) - (System.Convert.ToInt32(this.lnkRefresh.Width) + 5);
                this.lnkRefresh.Location = new Point(iXPos, this.lnkRefresh.Location.Y);
                InitDataGridView();
                frmAddProgram = new frmAddStartupProgram();
                frmAddProgram.InitControl();
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Replaces the designer's literal texts with resource strings. The new texts change the
        /// controls' widths, which is why InitControl positions the Refresh link only after this
        /// call.
        /// </summary>
        private void LoadStrings()
        {
            try
            {
                frmMain.ResetFontSizeForTabControl(ref lblLabelPathTitle);
                lblPOC.Text = cResourceManager.LoadString("lblStartupManagerPOC");
                lblLabelPathTitle.Text = cResourceManager.LoadString("strSMPrsntCntTitle");
                btnAddProgram.Text = cResourceManager.LoadString("btnAddStartupProgram");
                btnRemove.Text = cResourceManager.LoadString("btnRemove");
                lnkRefresh.Text = cResourceManager.LoadString("lnkRefresh");
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds all 14 columns from scratch, in a fixed order that every eStartupListCol index
        /// depends on. Only positions 0, 1, 2, 6 and 7 are visible: the name, the info icon, the
        /// publisher, a 125-pixel text column and the status button column. The other nine are
        /// hidden and carry the values that the click handlers read back into a STARTUP_PROGRAM.
        /// </summary>
        private void InitDataGridView()
        {
            try
            {
                // Clearing first lets the method run again without doubling the columns.
                dgViewStartupItems.Columns.Clear();
                // The CellPainting handler centers 16-pixel icons in rows of this height: 28 / 2 -
                // 16 / 2 = 6 pixels from the top.
                dgViewStartupItems.RowTemplate.Height = 28;

                // Keeps the designer's header font family but sets it to 11 pixels bold. The Info
                // column width below is measured with this font, so it has to be set first.
                dgViewStartupItems.ColumnHeadersDefaultCellStyle.Font = new Font(dgViewStartupItems.ColumnHeadersDefaultCellStyle.Font.Name,
                    11, FontStyle.Bold, GraphicsUnit.Pixel);

                dgViewStartupItems.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(255, 255, 255);
                // Single selection, since Remove acts only on the row of SelectedCells[0].
                dgViewStartupItems.MultiSelect = false;

                DataGridViewTextBoxColumn colDescription = new DataGridViewTextBoxColumn();
                colDescription.HeaderText = cResourceManager.LoadString("strSMItemHeader");
                colDescription.Name = colDescription.DataPropertyName = SharedData.Generic.QUARANTINE_LOG_THREAT;
                colDescription.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgViewStartupItems.Columns.Add(colDescription);
                colDescription = null;

                DataGridViewImageColumn colInfo = new DataGridViewImageColumn();
                colInfo.HeaderText = cResourceManager.LoadString("strSMInfoHeader");
                colInfo.Name = colInfo.DataPropertyName = SharedData.Generic.SYSTEM_INFO_LIST_INFO;
                colInfo.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                colInfo.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                colInfo.Image = Properties.Resources.info;
                dgViewStartupItems.Columns.Add(colInfo);
                // Sizes the Info column to its header text width plus 10 pixels. Convert.ToInt32
                // rounds the float, so a measured 30.6 becomes 31 and the column 41 pixels wide.
                // Resizable and AutoSizeMode are turned off so the grid's Fill mode does not
                // stretch it.
                SizeF stringSize = this.CreateGraphics().MeasureString(cResourceManager.LoadString("strSMInfoHeader"),
                    dgViewStartupItems.ColumnHeadersDefaultCellStyle.Font);
                dgViewStartupItems.Columns[(int)eStartupListCol.Info].Width = System.Convert.ToInt32(stringSize.Width) + 10;
                dgViewStartupItems.Columns[(int)eStartupListCol.Info].Resizable = DataGridViewTriState.False;
                dgViewStartupItems.Columns[(int)eStartupListCol.Info].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                colInfo = null;

                DataGridViewTextBoxColumn colPublisher = new DataGridViewTextBoxColumn();
                colPublisher.HeaderText = cResourceManager.LoadString("strSMPublisherHeader");
                colPublisher.Name = colPublisher.DataPropertyName = SharedData.Generic.QUARANTINE_LOG_PATH;
                colPublisher.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgViewStartupItems.Columns.Add(colPublisher);
                colPublisher = null;

                DataGridViewTextBoxColumn colTargetPlatform = new DataGridViewTextBoxColumn();
                colTargetPlatform.HeaderText = SharedData.Generic.QUARANTINE_LOG_THREAT;
                colTargetPlatform.Name = colTargetPlatform.DataPropertyName = SharedData.Generic.SYSTEM_INFO_LIST_INFO;
                // A hidden column still stores cell values, and the status-button and Remove
                // handlers read them back by position. Removing any column shifts every later
                // index.
                colTargetPlatform.Visible = false;
                dgViewStartupItems.Columns.Add(colTargetPlatform);
                colTargetPlatform = null;

                DataGridViewTextBoxColumn colCommand = new DataGridViewTextBoxColumn();
                colCommand.HeaderText = SharedData.Generic.QUARANTINE_LOG_PATH;
                colCommand.Name = colCommand.DataPropertyName = SharedData.Generic.SYSTEM_INFO_LIST_PATH;
                colCommand.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                colCommand.Visible = false;
                dgViewStartupItems.Columns.Add(colCommand);
                colCommand = null;

                DataGridViewTextBoxColumn colScheduleLocation = new DataGridViewTextBoxColumn();
                colScheduleLocation.HeaderText = cResourceManager.LoadString("strSMLocationHeader");
                colScheduleLocation.Name = colScheduleLocation.DataPropertyName = "Location";
                colScheduleLocation.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                colScheduleLocation.Visible = false;
                dgViewStartupItems.Columns.Add(colScheduleLocation);
                colScheduleLocation = null;

                DataGridViewTextBoxColumn colPlateformTarget = new DataGridViewTextBoxColumn();
                colPlateformTarget.HeaderText = cResourceManager.LoadString("strSMImpactHeader");
                colPlateformTarget.Name = colPlateformTarget.DataPropertyName = "Status";
                colPlateformTarget.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgViewStartupItems.Columns.Add(colPlateformTarget);
                // Index 6 is the column just added, the seventh. It and the button column keep a
                // fixed 125-pixel width, while the other visible columns share what is left of the
                // grid's width in Fill mode.
                dgViewStartupItems.Columns[6].Resizable = DataGridViewTriState.False;
                dgViewStartupItems.Columns[6].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                dgViewStartupItems.Columns[6].Width = 125;
                dgViewStartupItems.Columns[6].SortMode = DataGridViewColumnSortMode.Automatic;
                colPlateformTarget = null;

                // Status button column, at position 7, which is eStartupListCol.Status. The mouse
                // handlers recognise it by its exact type, and each cell's Enabled flag records
                // whether that entry is currently enabled.
                DataGridViewStartupButtonColumn colItemStatus = new DataGridViewStartupButtonColumn();
                colItemStatus.HeaderText = cResourceManager.LoadString("strSMStatusHeader");
                colItemStatus.Name = "StatusButton";
                colItemStatus.CellTemplate.Style.Font = new Font(SharedData.Generic.TABLE_DATA_COLUMN_FONT_NAME,
                    11, FontStyle.Regular, GraphicsUnit.Pixel);
                colItemStatus.CellTemplate.Style.ForeColor = Color.FromArgb(0, 0, 0);
                colItemStatus.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgViewStartupItems.Columns.Add(colItemStatus);
                dgViewStartupItems.Columns[7].Resizable = DataGridViewTriState.False;
                dgViewStartupItems.Columns[7].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                dgViewStartupItems.Columns[7].Width = 125;
                dgViewStartupItems.Columns[7].SortMode = DataGridViewColumnSortMode.Automatic;
                colItemStatus = null;

                DataGridViewTextBoxColumn colRegistryHive = new DataGridViewTextBoxColumn();
                colRegistryHive.HeaderText = "RegistryHive";
                colRegistryHive.Name = colRegistryHive.DataPropertyName = "RegistryHive";
                colRegistryHive.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                colRegistryHive.Visible = false;
                dgViewStartupItems.Columns.Add(colRegistryHive);
                colRegistryHive = null;

                DataGridViewTextBoxColumn colWow6432Node = new DataGridViewTextBoxColumn();
                colWow6432Node.HeaderText = "Publisher"; ;
                colWow6432Node.Name = colWow6432Node.DataPropertyName = "Publisher";
                colWow6432Node.Visible = false;
                dgViewStartupItems.Columns.Add(colWow6432Node);
                colWow6432Node = null;

                DataGridViewTextBoxColumn colInvalidPath = new DataGridViewTextBoxColumn();
                colInvalidPath.HeaderText = "InvalidPath";
                colInvalidPath.Name = colInvalidPath.DataPropertyName = "InvalidPath";
                colInvalidPath.Visible = false;
                dgViewStartupItems.Columns.Add(colInvalidPath);
                colInvalidPath = null;

                DataGridViewTextBoxColumn colInfected = new DataGridViewTextBoxColumn();
                colInfected.HeaderText = "Infected";
                colInfected.Name = colInfected.DataPropertyName = "Infected";
                colInfected.Visible = false;
                dgViewStartupItems.Columns.Add(colInfected);
                colInfected = null;

                DataGridViewTextBoxColumn colInfection_Name = new DataGridViewTextBoxColumn();
                colInfection_Name.HeaderText = "InfactionName";
                colInfection_Name.Name = colInfection_Name.DataPropertyName = "InfactionName";
                colInfection_Name.Visible = false;
                dgViewStartupItems.Columns.Add(colInfection_Name);
                colInfection_Name = null;

                DataGridViewTextBoxColumn colHash = new DataGridViewTextBoxColumn();
                colHash.HeaderText = "Hash";
                colHash.Name = colHash.DataPropertyName = "Hash";
                colHash.Visible = false;
                dgViewStartupItems.Columns.Add(colHash);
                colHash = null;

                // No rows exist yet; bgWrkStatupInfo_RunWorkerCompleted creates them by setting
                // RowCount.
                dgViewStartupItems.Rows.Clear();
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Picks the longest of six localized header strings by character count, for the details
        /// window's layout. It runs on the Load event, so LargestHeaderText stays empty until the
        /// control has first loaded.
        /// </summary>
        private void ucStartupManager_Load(object sender, EventArgs e)
        {
            try
            {
                List<string> lstHeaders = new List<string>(new string[] {
                    cResourceManager.LoadString("strSMPublisherHeader"),
                    cResourceManager.LoadString("strSMLocationHeader"),
                    cResourceManager.LoadString("strSMImpactHeader"),
                    cResourceManager.LoadString("strSMCommandHeader"),
                    cResourceManager.LoadString("strSMStatusHeader"),
                    cResourceManager.LoadString("strSMPlatformHeader") });
                LargestHeaderText = GetLargestString(lstHeaders);
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Initial Load
        /// </summary>
        public void DisplayStatupInfo()
        {
            // Starts a background reload unless one is already running. A request made while the
            // worker is busy is dropped, not queued, so the grid shows the result of the load
            // already in progress.
            if (!bgWrkStatupInfo.IsBusy)
                bgWrkStatupInfo.RunWorkerAsync();
        }

        /// <summary>
        /// Marks each entry Clean or Infected by scanning its file with cScanEngine. The entries
        /// are updated in place through the list's indexer, so the caller's list holds the results
        /// afterwards. When bShowProgressBarUI is true, the main form's progress window is shown,
        /// and the finally block closes it even after an exception.
        /// </summary>
        public void ScanStartUpItems(ref List<cSMGlobal.STARTUP_PROGRAM> oStartUpItems, bool bShowProgressBarUI)
        {
            frmMain mainForm = null;
            try
            {
                // A database version of 0 or less skips scanning entirely, leaving every
                // IsInfected value as it came in.
                if (cGlobal.DATABASE_VERSION > 0)
                {
                    if (bShowProgressBarUI)
                    {
                        // Assumes the control sits four parents below frmMain. Any other nesting
                        // makes this cast throw, and the catch then skips the whole scan.
                        mainForm = ((frmMain)this.Parent.Parent.Parent.Parent);
                        mainForm.Progress_Show(cResourceManager.LoadString("lblInitializing"));
                    }

                    // The engine goes through three loading calls before any ScanFile. LoadResults
                    // is called only after every file has been handed to ScanFile, and
                    // DFinalResultList is read after it.
                    cScanEngine oScannerThread = new cScanEngine();
                    oScannerThread.LoadPrerequisites();
                    oScannerThread.InitializeSpywareDetails();
                    oScannerThread.InitializeFileSystemDB();
                    for (int i = 0; i < oStartUpItems.Count; i++)
                    {
                        // Entries flagged InvalidPath are not scanned and keep whatever IsInfected
                        // they had. Every other entry is reset to Clean first, so only a later
                        // match in the results turns it Infected.
                        if (!oStartUpItems[i].InvalidPath)
                        {
                            oStartUpItems[i].IsInfected = cSMGlobal.eScanStatus.Clean;
                            oScannerThread.ScanFile(new FileInfo(oStartUpItems[i].FilePath), string.Empty, false);
                        }
                    }
                    oScannerThread.LoadResults();

                    // Each result group's key becomes the infection name. Each found object's
                    // Value_1 is compared with FilePath, ignoring case, to find the entries it
                    // belongs to.
                    foreach (var item in oScannerThread.DFinalResultList)
                    {
                        foreach (var itemCFound in item.Value)
                        {
                            // ToList takes the matches before the loop starts, so the entries can
                            // be changed inside it.
                            foreach (var singleStartupItem in oStartUpItems.Where(x => x.FilePath.ToLower() == itemCFound.Value_1.ToLower()).ToList())
                            {
                                // The position is looked up by path, schedule location and
                                // schedule path together. Two entries that launch the same file
                                // from different places are therefore each marked at their own
                                // index.
                                int detectedObjIndex = oStartUpItems.FindIndex(x => x.FilePath.ToLower() == singleStartupItem.FilePath.ToLower()
                                    && x.ScheduleLocation == singleStartupItem.ScheduleLocation && x.SchedulePath == singleStartupItem.SchedulePath);

                                if (detectedObjIndex > -1)
                                {
                                    oStartUpItems[detectedObjIndex].IsInfected = cSMGlobal.eScanStatus.Infected;
                                    oStartUpItems[detectedObjIndex].InfectionName = item.Key;
                                }
                            }
                        }
                    }
                    // Releases the engine's file arrays once the results have been copied into the
                    // entries.
                    oScannerThread.DisposeFileArrays();
                    oScannerThread = null;
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
            finally
            {
                if (mainForm != null)
                    mainForm.Progress_Close();
            }
        }

        /// <summary>
        /// Add button handler: shows the add dialog through the main form and, if the dialog
        /// reports an added name, reloads the list and reselects that row. CurrentSelectedItem is
        /// cleared first so a cancelled dialog leaves no stale name. frmAddProgram must already
        /// exist from InitControl.
        /// </summary>
        private void addStartupItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmMain parentForm = null;
            try
            {
                CurrentSelectedItem = string.Empty;
                parentForm = ((frmMain)this.Parent.Parent.Parent.Parent);

                parentForm.Progress_Show(frmAddProgram, true);

                // AddedItemName is read as soon as Progress_Show returns; an empty name means
                // nothing was added, and no reload happens.
                CurrentSelectedItem = frmAddProgram.AddedItemName;
                if(!string.IsNullOrEmpty(CurrentSelectedItem))
                    DisplayStatupInfo();
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Returns the first string of greatest length, since the strict less-than keeps the
        /// earliest one on ties. For "Status", "Location", "Platform" the lengths 6, 8 and 8 give
        /// "Location". An empty list returns an empty string. A null element throws inside ForEach,
        /// and the longest string found so far is returned after logging.
        /// </summary>
        private string GetLargestString(List<string> strings)
        {
            string largestMember = string.Empty;
            try
            {
                int currentMaxLength = 0;
                strings.ForEach(x =>
                {
                    if (currentMaxLength < x.Length)
                    {
                        currentMaxLength = x.Length;
                        largestMember = x;
                    }
                });
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
            return largestMember;
        }

        /// <summary>
        /// Opens the details window when a row's Info cell is clicked. The entry is looked up in
        /// StartupItems by the row's item-name text, case-sensitively, so rows with the same name
        /// all open the first such entry. Header clicks (RowIndex -1) and clicks while StartupItems
        /// is null do nothing.
        /// </summary>
        private void dgViewStartupItems_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == (int)eStartupListCol.Info && e.RowIndex >= 0 && StartupItems != null)
                {
                    cSMGlobal.STARTUP_PROGRAM oSelectedItem = StartupItems.FirstOrDefault(x => x.Item ==
                        System.Convert.ToString(dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.ItemName].Value));
                    frmMain mainForm = ((frmMain)this.Parent.Parent.Parent.Parent);
                    // oSelectedItem is null when no name matches, and it is passed on as is.
                    // Progress_Close is called with the same form once Progress_Show returns.
                    frmStartupViewDetails frmDetails = new frmStartupViewDetails(oSelectedItem, LargestHeaderText);
                    mainForm.Progress_Show(frmDetails, true);
                    mainForm.Progress_Close(frmDetails);
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Removes the selected entry after the user confirms. The entry is rebuilt from the row's
        /// cells rather than taken from StartupItems. Its Status comes from the button cell's
        /// Enabled flag, which RunWorkerCompleted set from the loaded status. On success only that
        /// row is removed and the count label updated; no reload runs.
        /// </summary>
        private void btnRemvove_Click(object sender, EventArgs e)
        {
            cStartupManager startupManagerObj = new cStartupManager();
            cSMGlobal.STARTUP_PROGRAM oStartupProgram = new cSMGlobal.STARTUP_PROGRAM();
            try
            {
                // Uses the row of the first selected cell. With no selection, SelectedCells[0]
                // throws and the exception is only logged.
                int iRowIndex = dgViewStartupItems.SelectedCells[0].RowIndex;
                oStartupProgram.Item = System.Convert.ToString(dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.ItemName].Value);
                oStartupProgram.Publisher = System.Convert.ToString(dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.Publisher].Value);
                oStartupProgram.Command = System.Convert.ToString(dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.Command].Value);
                // The Location cell holds the enum value itself; Convert.ToInt32 turns it into an
                // int and the cast restores the enum. The boolean and hive cells hold strings
                // written by RunWorkerCompleted, which Convert parses back. A null cell becomes 0
                // or false.
                oStartupProgram.ScheduleLocation = (cSMGlobal.eScheduleLocation)System.Convert.ToInt32
                    (dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.Location].Value);
                oStartupProgram.SchedulePath = System.Convert.ToString(dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.SchedulePath].Value);
                oStartupProgram.Wow6432Node = System.Convert.ToBoolean(dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.Wow6432Node].Value);
                oStartupProgram.RestoredPath = System.Convert.ToString(dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.RestoredPath].Value);
                oStartupProgram.RegistryHive = System.Convert.ToInt32(dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.RegistryHive].Value);
                oStartupProgram.InvalidPath = System.Convert.ToBoolean(dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.InvalidPath].Value);

                if (DialogResult.Yes == MessageBoxEx.Show(this.Parent.Parent.Parent.Parent, cResourceManager.LoadString("strSMRemoveRows"),
                    cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    if (((DataGridViewStartupButtonCell)dgViewStartupItems.Rows[iRowIndex].Cells[(int)eStartupListCol.Status]).Enabled)
                        oStartupProgram.Status = cSMGlobal.eCurrentStatus.Enabled;
                    else
                        oStartupProgram.Status = cSMGlobal.eCurrentStatus.Disabled;

                    if (startupManagerObj.RemoveItem(oStartupProgram))
                    {
                        dgViewStartupItems.Rows.Remove(dgViewStartupItems.Rows[iRowIndex]);
                        // Prefix decrement, so the label shows the new total: 10 entries become 9.
                        lblItemCount.Text = string.Format(cResourceManager.LoadString("strSMPrsntCntTitle"), (--FoundItemsCount).ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
            oStartupProgram = null;
            startupManagerObj = null;
        }

        /// <summary>
        /// Custom-draws two columns in data rows. The item-name column gets an icon followed by the
        /// name, and the column at eStartupListCol.Infected gets its scan-state icon followed by
        /// its text. The grid paints every part except the content, then Handled = true stops the
        /// default content drawing. Other columns and the header row are left to the grid.
        /// </summary>
        private void dgViewStartupItems_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            int imageWidth = 16;
            int imageHeight = 16;
            try
            {
                if (e.RowIndex != -1)
                {
                    if (e.ColumnIndex == System.Convert.ToInt32(eStartupListCol.ItemName))
                    {
                        e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border |
                            DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ErrorIcon | DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground);

                        // The row's icon is kept in the Info cell's Tag, set from the entry's Icon
                        // during loading. Without one, a default icon from the resources is drawn
                        // and disposed right after.
                        if (dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.Info].Tag != null)
                        {
                            Icon imagearchive = (Icon)dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.Info].Tag;
                            imageWidth = imagearchive.Width;
                            imageHeight = imagearchive.Height;
                            // Draws the icon 5 pixels from the left edge, centered vertically. In
                            // a 28-pixel cell with a 16-pixel icon, the top offset is 28 / 2 - 16
                            // / 2 = 6.
                            e.Graphics.DrawIconUnstretched(imagearchive,
                                new Rectangle(e.CellBounds.X + 5, e.CellBounds.Y + e.CellBounds.Height / 2 - imageHeight / 2, imageWidth, imageHeight));
                        }
                        else
                        {
                            Icon imageDefault = Properties.Resources._default;
                            imageWidth = imageDefault.Width;
                            imageHeight = imageDefault.Height;
                            e.Graphics.DrawIconUnstretched(imageDefault,
                                new Rectangle(e.CellBounds.X + 5, e.CellBounds.Y + e.CellBounds.Height / 2 - imageHeight / 2, imageWidth, imageHeight));
                            imageDefault.Dispose();
                            imageDefault = null;
                        }

                        // One line, centered vertically, cut at a character when it does not fit.
                        StringFormat stringFormat1 = new StringFormat();
                        stringFormat1.Alignment = StringAlignment.Near;
                        stringFormat1.FormatFlags = StringFormatFlags.NoWrap;
                        stringFormat1.LineAlignment = StringAlignment.Center;
                        stringFormat1.Trimming = StringTrimming.Character;
                        Color strColor = Color.Empty;
                        // Selected rows use the selection text color so the name stays readable on
                        // the selection background.
                        if (dgViewStartupItems.Rows[e.RowIndex].Selected)
                            strColor = e.CellStyle.SelectionForeColor;
                        else
                            strColor = e.CellStyle.ForeColor;

                        // The text starts 10 pixels after the icon, so with a 16-pixel icon it
                        // starts 26 pixels from the cell edge. Its box is narrowed by the same
                        // amount.
                        e.Graphics.DrawString(System.Convert.ToString(e.Value), e.CellStyle.Font, new SolidBrush(strColor),
                            new RectangleF(e.CellBounds.X + imageWidth + 10, e.CellBounds.Y, e.CellBounds.Width - imageWidth - 10, e.CellBounds.Height), stringFormat1);
                        e.Handled = true;
                        stringFormat1 = null;
                    }
                    else if (e.ColumnIndex == System.Convert.ToInt32(eStartupListCol.Infected))
                    {
                        e.Paint(e.CellBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border |
                            DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ErrorIcon | DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground);

                        // The Tag holds the state icon chosen in RunWorkerCompleted. A new 16 by
                        // 16 Icon is made from it for drawing and then disposed, leaving the Tag
                        // icon as it was. Without a Tag only the text is drawn, still offset as if
                        // a 16-pixel icon were there.
                        if (dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.Infected].Tag != null)
                        {
                            Icon src = new Icon((Icon)dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.Infected].Tag, imageWidth, imageHeight);
                            imageWidth = src.Width;
                            imageHeight = src.Height;
                            e.Graphics.DrawIconUnstretched(src,
                                new Rectangle(e.CellBounds.X + 5, e.CellBounds.Y + e.CellBounds.Height / 2 - imageHeight / 2, imageWidth, imageHeight));
                            src.Dispose();
                            src = null;
                        }

                        StringFormat stringFormat1 = new StringFormat();
                        stringFormat1.Alignment = StringAlignment.Near;
                        stringFormat1.FormatFlags = StringFormatFlags.NoWrap;
                        stringFormat1.LineAlignment = StringAlignment.Center;
                        stringFormat1.Trimming = StringTrimming.Character;
                        Color strColor = Color.Empty;
                        if (dgViewStartupItems.Rows[e.RowIndex].Selected)
                            strColor = e.CellStyle.SelectionForeColor;
                        else
                            strColor = e.CellStyle.ForeColor;

                        e.Graphics.DrawString(System.Convert.ToString(e.Value), e.CellStyle.Font, new SolidBrush(strColor),
                            new RectangleF(e.CellBounds.X + imageWidth + 10, e.CellBounds.Y, e.CellBounds.Width - imageWidth - 10, e.CellBounds.Height), stringFormat1);
                        e.Handled = true;
                        stringFormat1 = null;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Handles a left click on a status button. The click counts only inside the button
        /// rectangle stored on the cell (XPos, YPos, Width, Height), compared inclusively with the
        /// cell-relative mouse location. A disabled entry is offered for enabling and an enabled
        /// one for disabling. Once the user confirms, the list is reloaded whatever the result.
        /// </summary>
        private void dgViewStartupItems_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridViewStartupButtonCell cell = null;
            cStartupManager oSMInstance = null;
            CurrentSelectedItem = string.Empty;
            bool itemListUpdationRequired = false;
            try
            {
                // GetType().Equals matches the exact column type only, so a subclass of
                // DataGridViewStartupButtonColumn would not be treated as a status button.
                if (e.Button == MouseButtons.Left && e.RowIndex > -1 && e.ColumnIndex > -1 && dgViewStartupItems.Columns[e.ColumnIndex].GetType().Equals(typeof(DataGridViewStartupButtonColumn)))
                {
                    cell = (DataGridViewStartupButtonCell)dgViewStartupItems.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    Point p = e.Location;
                    if (p.X >= cell.XPos && p.X <= (cell.XPos + cell.Width) && p.Y >= cell.YPos && p.Y <= (cell.YPos + cell.Height))
                    {
                        oSMInstance = new cStartupManager();
                        cSMGlobal.STARTUP_PROGRAM oSP = new cSMGlobal.STARTUP_PROGRAM();
                        // Rebuilds the entry from the row's cells the same way btnRemvove_Click
                        // does; both depend on the same eStartupListCol positions.
                        oSP.Item = System.Convert.ToString(dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.ItemName].Value);
                        oSP.Publisher = System.Convert.ToString(dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.Publisher].Value);
                        oSP.Command = System.Convert.ToString(dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.Command].Value);
                        oSP.ScheduleLocation = (cSMGlobal.eScheduleLocation)System.Convert.ToInt32
                            (dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.Location].Value);
                        oSP.SchedulePath = System.Convert.ToString(dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.SchedulePath].Value);
                        oSP.Wow6432Node = System.Convert.ToBoolean(dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.Wow6432Node].Value);
                        oSP.RestoredPath = System.Convert.ToString(dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.RestoredPath].Value);
                        oSP.RegistryHive = System.Convert.ToInt32(dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.RegistryHive].Value);
                        oSP.InvalidPath = System.Convert.ToBoolean(dgViewStartupItems.Rows[e.RowIndex].Cells[(int)eStartupListCol.InvalidPath].Value);

                        // A cell with Enabled false stands for a disabled entry, so this branch
                        // enables it. Status is set to the entry's current state, Disabled, before
                        // EnableItem is called.
                        if (!cell.Enabled)
                        {
                            if (DialogResult.Yes == MessageBoxEx.Show(this.Parent.Parent.Parent.Parent, cResourceManager.LoadString("strSMEnableRows"),
                            cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                            {
                                oSP.Status = cSMGlobal.eCurrentStatus.Disabled;
                                cSMGlobal.eResult eResult = oSMInstance.EnableItem(oSP);
                                // FAIL and ITEMEXISTS only show a message. SUCCESS keeps the row
                                // selected after the reload and, for either self-startup schedule
                                // name, also turns AutoLaunch on.
                                if (eResult == cSMGlobal.eResult.FAIL)
                                {
                                    MessageBoxEx.Show(this.Parent.Parent.Parent.Parent, cResourceManager.LoadString("strSMItemUpdtnFailed"),
                                    cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                                else if (eResult == cSMGlobal.eResult.ITEMEXISTS)
                                {
                                    MessageBoxEx.Show(this.Parent.Parent.Parent.Parent, cResourceManager.LoadString("strSMDuplicateEntry"),
                                    cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                                else if (eResult == cSMGlobal.eResult.SUCCESS)
                                {
                                    CurrentSelectedItem = oSP.Item;

                                    if (oSP.Item.ToLower() == cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME.ToLower() ||
                                        oSP.Item.ToLower() == cGlobal.ASP_STARTUP_SCHEDULE_NAME.ToLower())
                                    {
                                        SetSelfStartup(true);
                                    }
                                }
                                // Set for any result once the user has confirmed, so the grid is
                                // reloaded even after a failure.
                                itemListUpdationRequired = true;
                            }
                        }
                        else
                        {
                            // With the English language setting only, the item named by
                            // cGlobal.ASO_STARTUP_SCHEDULE_NAME gets its own confirmation text;
                            // every other case uses strSMRemConfirmMsg.
                            string strRemoveConfirmationMsg = cResourceManager.LoadString("strSMRemConfirmMsg");
                            if (cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToLower() == SharedData.Generic.LANGCODE_ENGLISH.ToLower())
                            {
                                if (oSP != null && !String.IsNullOrEmpty(oSP.Item))
                                    if (oSP.Item.ToLower() == cGlobal.ASO_STARTUP_SCHEDULE_NAME.ToLower())
                                    {
                                        strRemoveConfirmationMsg = cResourceManager.LoadString("strSMAOStartupEnableConfrmMsg");
                                    }
                            }

                            if (DialogResult.Yes == MessageBoxEx.Show(this.Parent.Parent.Parent.Parent, strRemoveConfirmationMsg,
                            cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                            {
                                oSP.Status = cSMGlobal.eCurrentStatus.Enabled;
                                // An entry with an invalid path is not disabled. Instead the user
                                // is asked a second time, and if the removal succeeds the list is
                                // reloaded. The return leaves the handler early and skips the
                                // shared reload at the end.
                                if (oSP.InvalidPath)
                                {
                                    if (DialogResult.Yes == MessageBoxEx.Show(this.Parent.Parent.Parent.Parent, cResourceManager.LoadString("strSMDeleteRunKeyPath1") +
                                        oSP.Item.ToString() + cResourceManager.LoadString("strSMDeleteRunKeyPath2") + cResourceManager.LoadString("strSMDeleteRunKeyPath3"),
                                    cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                    {
                                        if (oSMInstance.RemoveItem(oSP))
                                            DisplayStatupInfo();
                                    }
                                    return;
                                }
                                else
                                {
                                    // Subscribed on this new instance before DisableItem, so an
                                    // ItemRunning raised during the call reaches
                                    // frmRemConfirmMsgBox_AbortScan, which can set its Abort flag.
                                    oSMInstance.ItemRunning += new cStartupManager.delItemRunning(frmRemConfirmMsgBox_AbortScan);

                                    cSMGlobal.eResult eResult = oSMInstance.DisableItem(oSP);
                                    if (eResult == cSMGlobal.eResult.FAIL)
                                    {
                                        MessageBoxEx.Show(this.Parent.Parent.Parent.Parent, cResourceManager.LoadString("strSMItemUpdtnFailed"),
                                        cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    else if (eResult == cSMGlobal.eResult.ITEMEXISTS)
                                    {
                                        MessageBoxEx.Show(this.Parent.Parent.Parent.Parent, cResourceManager.LoadString("strSMDuplicateEntry"),
                                        cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    else if (eResult == cSMGlobal.eResult.SUCCESS)
                                    {
                                        CurrentSelectedItem = oSP.Item;
                                        // Disabling either self-startup schedule also turns
                                        // AutoLaunch off.
                                        if (oSP.Item.ToLower() == cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME.ToLower() ||
                                        oSP.Item.ToLower() == cGlobal.ASP_STARTUP_SCHEDULE_NAME.ToLower())
                                        {
                                            SetSelfStartup(false);
                                        }
                                    }
                                }
                                itemListUpdationRequired = true;
                            }
                        }
                        cell = null;
                        oSMInstance = null;

                        // The reload runs on the worker, so the grid shows the changes above only
                        // after it completes.
                        if (itemListUpdationRequired)
                            DisplayStatupInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Writes the enabled flag into the AutoLaunch general setting, between ShowGeneralSettings
        /// and SaveGeneralSettings. This keeps the setting and the self-startup entry toggled in
        /// the grid in step. Failures are only logged.
        /// </summary>
        public void SetSelfStartup(bool enabled)
        {
            try
            {
                cGlobal.oScanSettings.ShowGeneralSettings();
                cGlobal.oScanSettings.AutoLaunch = enabled;
                cGlobal.oScanSettings.SaveGeneralSettings();
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// ItemRunning handler: appends the strSMDelete text on a new line to the message and asks
        /// the user. Yes sets Abort to true through the ref parameter; No leaves Abort as the
        /// caller passed it. The message parameter is passed by value, so the appended text does
        /// not reach the caller.
        /// </summary>
        private void frmRemConfirmMsgBox_AbortScan(object sender, string evenetMessageStatic, ref bool Abort)
        {
            try
            {
                evenetMessageStatic = evenetMessageStatic + SharedData.Generic.NEWLINE + cResourceManager.LoadString("strSMDelete");
                if (DialogResult.Yes == MessageBoxEx.Show(this.Parent.Parent.Parent.Parent, evenetMessageStatic,
                    cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    Abort = true;
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Shows the status button as pressed when the left mouse button goes down inside its
        /// rectangle. The action itself happens in CellMouseClick, which repeats the same hit test.
        /// </summary>
        private void dgViewStartupItems_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridViewStartupButtonCell cell = null;
            try
            {
                if (e.Button == MouseButtons.Left && e.RowIndex > -1 && e.ColumnIndex > -1 && dgViewStartupItems.Columns[e.ColumnIndex].GetType().Equals(typeof(DataGridViewStartupButtonColumn)))
                {
                    cell = (DataGridViewStartupButtonCell)dgViewStartupItems.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    Point p = e.Location;
                    if (p.X >= cell.XPos && p.X <= (cell.XPos + cell.Width) && p.Y >= cell.YPos && p.Y <= (cell.YPos + cell.Height))
                    {
                        cell.ButtonState = PushButtonState.Pressed;
                    }
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Returns a status button to its normal look when the pointer leaves the cell. Apart from
        /// a reload, this is the only place that clears the Hot and Pressed states set by the move
        /// and down handlers.
        /// </summary>
        private void dgViewStartupItems_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex > -1 && e.ColumnIndex > -1 && dgViewStartupItems.Columns[e.ColumnIndex].GetType().Equals(typeof(DataGridViewStartupButtonColumn)))
                {
                    DataGridViewStartupButtonCell cell = (DataGridViewStartupButtonCell)dgViewStartupItems.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    cell.ButtonState = PushButtonState.Normal;
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        private void dgViewStartupItems_CellMouseEnter(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Loads the full list on the calling thread. It fetches the entries from cStartupManager,
        /// orders them by Item, scans them, then removes the first entry named like either
        /// self-startup schedule. The scan runs before that removal, so the self entry is scanned
        /// too. The progress flag is passed through to ScanStartUpItems.
        /// </summary>
        private void SortList(bool bShowProgressBarUI)
        {
            cStartupManager oStartupMgr = new cStartupManager();
            // A new List is built from GetStatupInfo's result and replaces StartupItems, so any
            // earlier list is dropped.
            StartupItems = new List<cSMGlobal.STARTUP_PROGRAM>(oStartupMgr.GetStatupInfo());
            ControlExtensions.Sort(StartupItems, x => x.Item);
            ScanStartUpItems(ref StartupItems, bShowProgressBarUI);
            oStartupMgr.Dispose();
            oStartupMgr = null;

            // Remove CalveVan start up item
            int iSelfStartupIndex = -1;
            // Stops at the first match, so at most one entry is removed even if both self-startup
            // names appear.
            for (int i = 0; i < StartupItems.Count; i++)
			{
                cSMGlobal.STARTUP_PROGRAM oStartupItem = StartupItems[i];
                if (oStartupItem.Item.ToLower() == cGlobal.ASO_SP_STARTUP_SCHEDULE_NAME.ToLower() ||
                    oStartupItem.Item.ToLower() == cGlobal.ASP_STARTUP_SCHEDULE_NAME.ToLower())
                {
                    iSelfStartupIndex = i;
                    break;
                }
            }

            if (iSelfStartupIndex > -1)
                StartupItems.RemoveAt(iSelfStartupIndex);
        }

        /// <summary>
        /// Worker body. The grid is cleared through ControlExtensions.UIThread because grid rows
        /// belong to the UI thread; SortList(true) then fills StartupItems off that thread.
        /// Exceptions are logged, and RunWorkerCompleted still runs with whatever StartupItems
        /// holds.
        /// </summary>
        private void bgWrkStatupInfo_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ControlExtensions.UIThread(dgViewStartupItems, () => dgViewStartupItems.Rows.Clear());

                SortList(true);
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the UI thread after the worker. It sizes the grid to StartupItems and writes
        /// each entry into row i: the status button's text and Enabled flag, the scan-state text,
        /// icon and colors, and the hidden values the click handlers read back. It then selects the
        /// row matching CurrentSelectedItem, or row 0. lnkRefresh is re-enabled after the catch, so
        /// Refresh works again even when filling fails.
        /// </summary>
        private void bgWrkStatupInfo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                int selectedRowIndex = 0; ;
                DataGridViewStartupButtonCell cell = null;

                // If the worker left StartupItems null, this throws and the catch logs it, and the
                // grid stays cleared.
                FoundItemsCount = StartupItems.Count;
                lblItemCount.Text = string.Format(cResourceManager.LoadString("strSMPrsntCntTitle"), StartupItems.Count.ToString());
                // Setting RowCount creates all the rows at once, so the loop can address cells by
                // row index.
                dgViewStartupItems.RowCount = StartupItems.Count;
                int i = 0;
                foreach (cSMGlobal.STARTUP_PROGRAM oItem in StartupItems)
                {
                    // Disabled entries get Enabled = false on their button cell; CellMouseClick
                    // and btnRemvove_Click read that flag to learn the entry's state. A status
                    // other than Disabled or Enabled leaves the cell as created.
                    cell = (DataGridViewStartupButtonCell)dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Status];
                    if (oItem.Status == cSMGlobal.eCurrentStatus.Disabled)
                    {
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Status].Value = cResourceManager.LoadString("strSMDisabled");
                        cell.ButtonState = PushButtonState.Normal;
                        cell.Enabled = false;
                    }
                    else if (oItem.Status == cSMGlobal.eCurrentStatus.Enabled)
                    {
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Status].Value = cResourceManager.LoadString("strSMEnabled");
                        cell.ButtonState = PushButtonState.Normal;
                        cell.Enabled = true;
                    }

                    // Compared ignoring case. With several equal names the last one wins, since
                    // the loop does not stop.
                    if (oItem.Item.ToLower() == CurrentSelectedItem.ToLower())
                        selectedRowIndex = i;

                    // Each scan state sets its own text, its icon, and one color for both normal
                    // and selected text on the cell at eStartupListCol.Infected. The icon in Tag
                    // is what CellPainting draws.
                    if (oItem.IsInfected == cSMGlobal.eScanStatus.Clean)
                    {
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Value = cResourceManager.LoadString("StartupItemStatusClean");
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Tag = Properties.Resources.notInfected;
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Style.SelectionForeColor = Color.FromArgb(0, 120, 20);
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Style.ForeColor = Color.FromArgb(0, 120, 20);
                    }
                    else if (oItem.IsInfected == cSMGlobal.eScanStatus.Infected)
                    {
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Value = cResourceManager.LoadString("StartupItemStatusInfected");
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Tag = Properties.Resources.infacted;
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Style.SelectionForeColor = Color.FromArgb(131, 7, 7);
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Style.ForeColor = Color.FromArgb(131, 7, 7);
                    }
                    else if (oItem.IsInfected == cSMGlobal.eScanStatus.NotScanned)
                    {
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Value = cResourceManager.LoadString("StartupItemStatusUnknown");
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Tag = Properties.Resources.notscanned;
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Style.SelectionForeColor = Color.FromArgb(221, 104, 0);
                        dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Infected].Style.ForeColor = Color.FromArgb(221, 104, 0);
                    }

                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.ItemName].Value = oItem.Item;
                    // The entry's Icon goes into Tag, not Value, because CellPainting draws the
                    // item-name cell from this Tag.
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Info].Tag = oItem.Icon;
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Publisher].Value = oItem.Publisher;
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Plateform].Value = cSMGlobal.GetEnumDescription(oItem.FilePlateformTarget);
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Command].Value = oItem.Command;
                    // Location stores the enum value itself, which Convert.ToInt32 turns back into
                    // an int when a row is read.
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Location].Value = oItem.ScheduleLocation;
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.SchedulePath].Value = oItem.SchedulePath;
                    // Wow6432Node, RegistryHive and InvalidPath are stored as strings such as
                    // "True" or "2". Convert.ToBoolean and Convert.ToInt32 parse them back when a
                    // row is read.
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.Wow6432Node].Value = oItem.Wow6432Node.ToString();
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.RestoredPath].Value = oItem.RestoredPath;
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.RegistryHive].Value = oItem.RegistryHive.ToString();
                    dgViewStartupItems.Rows[i].Cells[(int)eStartupListCol.InvalidPath].Value = oItem.InvalidPath.ToString();
                    i++;
                }
                // With no entries Rows[0] throws and the catch logs it. Otherwise the remembered
                // row, or row 0 when nothing matched, becomes selected and current at its first
                // cell.
                dgViewStartupItems.Rows[0].Selected = false;
                dgViewStartupItems.Rows[selectedRowIndex].Selected = true;
                dgViewStartupItems.CurrentCell = dgViewStartupItems.Rows[selectedRowIndex].Cells[0];
                cell = null;
                GC.Collect();
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
            lnkRefresh.Enabled = true;
        }

        /// <summary>
        /// Hover feedback. The pointer becomes a hand over the Info column, and a status button
        /// turns Hot while the pointer is inside its rectangle. Moving out of the button area while
        /// still inside the cell does not reset it; only CellMouseLeave does.
        /// </summary>
        private void dgViewStartupItems_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridViewStartupButtonCell cell = null;
            try
            {
                if (e.RowIndex > -1 && e.ColumnIndex > -1)
                {
                    if (e.ColumnIndex == System.Convert.ToInt32(eStartupListCol.Info))
                        this.Cursor = Cursors.Hand;
                    else
                        this.Cursor = Cursors.Default;

                    if (dgViewStartupItems.Columns[e.ColumnIndex].GetType().Equals(typeof(DataGridViewStartupButtonColumn)))
                    {
                        cell = (DataGridViewStartupButtonCell)dgViewStartupItems.Rows[e.RowIndex].Cells[e.ColumnIndex];
                        Point p = e.Location;
                        if (p.X >= cell.XPos && p.X <= (cell.XPos + cell.Width) && p.Y >= cell.YPos && p.Y <= (cell.YPos + cell.Height))
                        {
                            cell.ButtonState = PushButtonState.Hot;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }
        #endregion Events

        #region Methods
        /// <summary>
        /// Disables the link until bgWrkStatupInfo_RunWorkerCompleted re-enables it. If a load is
        /// already running, DisplayStatupInfo starts nothing, and that running load re-enables the
        /// link when it finishes.
        /// </summary>
        private void lnkRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lnkRefresh.Enabled = false;
            DisplayStatupInfo();
        }

        /// <summary>
        /// Generate file log for startup items
        /// </summary>
        public string GenerateStartupManagerLogXML()
        {
            // Builds XML records for the current entries, adds them to the log file under the
            // user's app-data log path, and returns their text. When a file exists, entries
            // already logged are dropped first and only the rest are appended. Otherwise a new
            // document holding every entry is written. StartupItems is set to null at the end, so
            // the next call reloads.
            cFileCacheManager oCacheManager = new cFileCacheManager();
            string strStartupLog = string.Empty;
            try
            {
                // A null or empty list triggers a load. If the list is still empty afterwards,
                // neither branch writes anything and an empty string is returned.
                if (StartupItems == null || StartupItems.Count < 1)
                {
                    // SortList(false) runs on the calling thread and shows no progress window.
                    SortList(false);
                }

                // Load log file
                string logfile = Path.Combine(oUtility.getUserAppDataLogPath(), cSMGlobal.XMLLogFileName);
                if (File.Exists(logfile))
                {
                    XmlDocument xmlLogDoc = new XmlDocument();
                    xmlLogDoc.Load(logfile);
                    // Drops from StartupItems every entry that matches a record already in the
                    // file, and trims old records when the file holds 100 or more. Both happen
                    // before the new records are appended.
                    RemoveDuplicate(xmlLogDoc);
                    if (StartupItems.Count > 0)
                    {
                        // Add current record
                        strStartupLog += SharedData.Generic.NEWLINE;
                        // The returned text is the new records' outer XML joined without
                        // separators, with one NEWLINE before and after. When every entry was
                        // already logged, nothing is appended and an empty string is returned.
                        foreach (cSMGlobal.STARTUP_PROGRAM objTTItem in StartupItems)
                        {
                            XmlNode newRecordNode = xmlLogDoc.CreateNode(XmlNodeType.Element, SharedData.Generic.SI_XML_RECORD, null);

                            XmlNode newITEM = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_ITEM_NAME);
                            newITEM.InnerText = objTTItem.Item;
                            newRecordNode.AppendChild(newITEM);

                            XmlNode newSTATUS = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_ITEM_STATUS);
                            // Status, location and scan state are stored as their integer enum
                            // values.
                            newSTATUS.InnerText = System.Convert.ToString((int)objTTItem.Status);
                            newRecordNode.AppendChild(newSTATUS);

                            XmlNode newPUBLISHER = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_ITEM_PUBLISHER);
                            newPUBLISHER.InnerText = objTTItem.Publisher;
                            newRecordNode.AppendChild(newPUBLISHER);

                            XmlNode newPATH = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_ITEM_PATH);
                            // The file path is passed through cFileCacheManager.CheckForEnvVars
                            // before it is stored.
                            newPATH.InnerText = oCacheManager.CheckForEnvVars(objTTItem.FilePath);
                            newRecordNode.AppendChild(newPATH);

                            XmlNode newLOCATION = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_ITEM_LOCATION_TYPE);
                            newLOCATION.InnerText = System.Convert.ToString((int)objTTItem.ScheduleLocation);
                            newRecordNode.AppendChild(newLOCATION);

                            XmlNode newSCHEDULEPATH = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_SCHEDULER_PATH);
                            XmlNode newRESTOREDPATH = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_RESTORED_PATH);

                            // Task-scheduler entries store empty schedule and restored paths; all
                            // other entries store both.
                            if (objTTItem.ScheduleLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                            {
                                newSCHEDULEPATH.InnerText = string.Empty;
                                newRESTOREDPATH.InnerText = string.Empty;
                            }
                            else
                            {
                                newSCHEDULEPATH.InnerText = objTTItem.SchedulePath; 
                                newRESTOREDPATH.InnerText = objTTItem.RestoredPath;
                            }
                            newRecordNode.AppendChild(newSCHEDULEPATH);
                            newRecordNode.AppendChild(newRESTOREDPATH);

                            XmlNode newWOW6432NODE = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_WOW6432NODE);
                            // The WOW6432 flag is written as 0 or 1 only for registry entries and
                            // left empty otherwise, while InvalidPath is always written as 0 or 1.
                            if (objTTItem.ScheduleLocation == cSMGlobal.eScheduleLocation.Registry)
                                newWOW6432NODE.InnerText = System.Convert.ToString(System.Convert.ToUInt32(objTTItem.Wow6432Node));
                            else
                                newWOW6432NODE.InnerText = string.Empty;
                            newRecordNode.AppendChild(newWOW6432NODE);

                            XmlNode newINVALIDPATH = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_INVALIDPATH);
                            newINVALIDPATH.InnerText = System.Convert.ToString(System.Convert.ToUInt32(objTTItem.InvalidPath));
                            newRecordNode.AppendChild(newINVALIDPATH);

                            XmlNode newINFECTED = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_INFECTED);
                            newINFECTED.InnerText = System.Convert.ToString((int)objTTItem.IsInfected);
                            newRecordNode.AppendChild(newINFECTED);

                            XmlNode newINFACTION = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_INFACTION);
                            newINFACTION.InnerText = objTTItem.InfectionName;
                            newRecordNode.AppendChild(newINFACTION);

                            string strHash = string.Empty;
                            // Only files with a valid path are hashed with MD5; invalid paths get
                            // an empty hash.
                            if (!objTTItem.InvalidPath)
                            {
                                strHash = oUtility.getMD5(objTTItem.FilePath);
                            }

                            XmlNode newHash = xmlLogDoc.CreateElement(SharedData.Generic.SI_XML_HASH);
                            newHash.InnerText = strHash;
                            newRecordNode.AppendChild(newHash);

                            // Records go under the document's root element, after the existing
                            // ones.
                            xmlLogDoc.DocumentElement.AppendChild(newRecordNode);

                            strStartupLog += newRecordNode.OuterXml; 
                        }
                        strStartupLog += SharedData.Generic.NEWLINE;
                        // The file is saved only when at least one new record was added.
                        xmlLogDoc.Save(logfile);
                    }
                }
                else // create a new file
                {
                    if (StartupItems.Count > 0)
                    {
                        // Builds the whole file in memory as indented UTF-8 with no XML
                        // declaration, even though WriteStartDocument is called. It has a root
                        // element with one record per entry, in the same field order as the append
                        // branch.
                        MemoryStream output = new MemoryStream();
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Encoding = Encoding.UTF8;
                        settings.Indent = true;
                        settings.OmitXmlDeclaration = true;

                        XmlWriter writer = XmlWriter.Create(output, settings);
                        writer.WriteStartDocument(true);
                        writer.WriteStartElement(SharedData.Generic.SI_XML_ROOT);
                        foreach (cSMGlobal.STARTUP_PROGRAM objTTItem in StartupItems)
                        {
                            writer.WriteStartElement(SharedData.Generic.SI_XML_RECORD);
                            writer.WriteElementString(SharedData.Generic.SI_XML_ITEM_NAME, objTTItem.Item);
                            writer.WriteElementString(SharedData.Generic.SI_XML_ITEM_STATUS, System.Convert.ToString((int)objTTItem.Status));
                            writer.WriteElementString(SharedData.Generic.SI_XML_ITEM_PUBLISHER, objTTItem.Publisher);
                            writer.WriteElementString(SharedData.Generic.SI_XML_ITEM_PATH, oCacheManager.CheckForEnvVars(objTTItem.FilePath));
                            writer.WriteElementString(SharedData.Generic.SI_XML_ITEM_LOCATION_TYPE, System.Convert.ToString((int)objTTItem.ScheduleLocation));
                            if (objTTItem.ScheduleLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                            {
                                writer.WriteElementString(SharedData.Generic.SI_XML_SCHEDULER_PATH, string.Empty);
                                writer.WriteElementString(SharedData.Generic.SI_XML_RESTORED_PATH, string.Empty);
                            }
                            else
                            {
                                writer.WriteElementString(SharedData.Generic.SI_XML_SCHEDULER_PATH, objTTItem.SchedulePath);
                                writer.WriteElementString(SharedData.Generic.SI_XML_RESTORED_PATH, objTTItem.RestoredPath);
                            }

                            if (objTTItem.ScheduleLocation == cSMGlobal.eScheduleLocation.Registry)
                                writer.WriteElementString(SharedData.Generic.SI_XML_WOW6432NODE, System.Convert.ToString(System.Convert.ToUInt32(objTTItem.Wow6432Node)));
                            else
                                writer.WriteElementString(SharedData.Generic.SI_XML_WOW6432NODE, string.Empty);

                            writer.WriteElementString(SharedData.Generic.SI_XML_INVALIDPATH, System.Convert.ToString(System.Convert.ToUInt32(objTTItem.InvalidPath)));
                            writer.WriteElementString(SharedData.Generic.SI_XML_INFECTED, System.Convert.ToString((int)objTTItem.IsInfected));
                            writer.WriteElementString(SharedData.Generic.SI_XML_INFACTION, objTTItem.InfectionName);

                            string strHash = string.Empty;
                            if (!objTTItem.InvalidPath)
                            {
                                strHash = oUtility.getMD5(objTTItem.FilePath);
                            }
                            writer.WriteElementString(SharedData.Generic.SI_XML_HASH, strHash);
                            writer.WriteEndElement();

                        }
                        writer.WriteEndElement();
                        // The writer is flushed before the stream is read, so every buffered
                        // element is in the bytes decoded below. The full document text is both
                        // returned and written to the log file.
                        writer.Flush();
                        output.Flush();
                        output.Seek(0, SeekOrigin.Begin);
                        strStartupLog = Encoding.UTF8.GetString(output.ToArray());
                        writer.Close();
                        writer = null;
                        output.Close();
                        output = null;
                        settings = null;
                        oUtility.WriteToFile(strStartupLog, logfile);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
            // Cleared whether or not logging succeeded, so the Info-cell click finds nothing until
            // the next reload fills the list again.
            StartupItems = null;
            return strStartupLog;
        }

        /// <summary>
        /// Removing duplicate startup log entries
        /// </summary>
        /// <param name="xmlLogDoc"></param>
        private void RemoveDuplicate(XmlDocument xmlLogDoc)
        {
            // For each record in the log, removes from StartupItems the first entry with the same
            // name and file path, ignoring case, and the same schedule path or restored path. An
            // entry already logged is therefore not written again. A record missing one of the
            // compared child elements throws; the catch logs it, and the remaining records are not
            // checked.
            int iIndex = -1;
            try
            {
                XmlNodeList lstStartupLog = xmlLogDoc.SelectNodes(SharedData.Generic.SI_XML_RECORD);
                foreach (XmlNode objNode in lstStartupLog)
                {
                    if (objNode[SharedData.Generic.SI_XML_ITEM_STATUS].InnerText == cSMGlobal.eCurrentStatus.Enabled.ToString())
                        iIndex = StartupItems.FindIndex(x => x.Item.ToLower() == objNode[SharedData.Generic.SI_XML_ITEM_NAME].InnerText.ToLower()
                            && x.FilePath.ToLower() == objNode[SharedData.Generic.SI_XML_ITEM_PATH].InnerText.ToLower()
                            && (x.SchedulePath.ToLower() == objNode[SharedData.Generic.SI_XML_SCHEDULER_PATH].InnerText.ToLower() 
                            || x.RestoredPath.ToLower() == objNode[SharedData.Generic.SI_XML_RESTORED_PATH].InnerText.ToLower()));
                    else
                        iIndex = StartupItems.FindIndex(x => x.Item.ToLower() == objNode[SharedData.Generic.SI_XML_ITEM_NAME].InnerText.ToLower()
                            && x.FilePath.ToLower() == objNode[SharedData.Generic.SI_XML_ITEM_PATH].InnerText.ToLower()
                            && (x.SchedulePath.ToLower() == objNode[SharedData.Generic.SI_XML_SCHEDULER_PATH].InnerText.ToLower()
                            || x.RestoredPath.ToLower() == objNode[SharedData.Generic.SI_XML_RESTORED_PATH].InnerText.ToLower()));

                    // One entry is removed per record, so two identical entries need two matching
                    // records before both are dropped.
                    if (iIndex > -1)
                        StartupItems.RemoveAt(iIndex);
                }

                // When the file holds 100 or more records, the first N are removed, N being the
                // number of entries still to append, so the record count stays the same after
                // appending. For example, 120 records and 5 new entries leave 115 + 5 = 120.
                if (lstStartupLog.Count > 99)
                {
                    for (int i = 0; i < StartupItems.Count; i++)
                        lstStartupLog[i].ParentNode.RemoveChild
                            (lstStartupLog[i]);
                }
            }
            catch (Exception ex)
            {
                oUtility.WriteToFile(SharedData.Generic.NEWLINE + ex.Message);
            }
        }
        #endregion Methods
    }
}
