/*
 * Shows a borderless dialog that lays out the details of one startup program: its icon and name, a
 * two-column label/value grid, and a status line. The constructor builds the controls, stores the
 * string used to size the label column, then builds the grid columns and fills in four rows, plus
 * a fifth when an infection name is present. After that, the paint handlers keep the layout in
 * step: the form's Paint sizes the caption and moves the grid below it. The grid's CellPainting
 * draws the icon and coloured text of the infection row, shrinks the grid to fit its rows and
 * moves the status line under it. Each setup method and handler outside the designer region
 * catches its own exceptions and writes the message through m_oUtilities.WriteToFile.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.StartupManager;
using ScanEngine.Utils;

namespace AdvancedSystemProtector
{
    public class frmStartupViewDetails : Form
    {
        #region Variables Declaration

        /// <summary>
        /// Used here only to log caught exception messages.
        /// </summary>
        private CUtils m_oUtilities;
        /// <summary>
        /// Text measured in the bold label font to set the left column's width; it must be assigned
        /// before InitdgvHistory runs.
        /// </summary>
        private string m_sMaxLengthString;
        /// <summary>
        /// Number of rows always shown (Publisher through Infected); CellPainting compares RowCount
        /// against it to tell whether the malware-name row was added.
        /// </summary>
        private int m_nNormalRowCounts;

        private IContainer components = null;
        private PictureBox pbTopMiddle;
        private cLabel lblBorder;
        private PictureBox pbTopLeft;
        private PictureBox pbTopRight;
        private PictureBox pbLeftMiddle;
        private PictureBox pbRightMiddle;
        private PictureBox pbBottomLeft;
        private PictureBox pbBottomMiddle;
        private PictureBox pbBottomRight;
        private cButton btn_Close;
        private DataGridView dgvHistory;
        private Label lblCaption;
        private PictureBox pbStartupItems;
        private Label lblStatus;

        /// <summary>
        /// Values double as grid row indices; MalwareName (4) exists only after ShowItemDetails has
        /// grown RowCount past four.
        /// </summary>
        public enum eStartupitemDetailsRow
        {
            Publisher = 0,
            Command = 1,
            Status = 2,
            Infected = 3,
            MalwareName = 4
        }

        #endregion Variables Declaration

        #region User defined Methodes

        /// <summary>
        /// The order matters: InitializeComponent creates the controls the other calls touch, and
        /// the max-length string must be stored before InitControl measures it. On an exception the
        /// message is logged and the form is still returned, possibly partly filled.
        /// </summary>
        public frmStartupViewDetails(cSMGlobal.STARTUP_PROGRAM oStartupProgram, string sMaxLengthString)
        {
            m_oUtilities = new CUtils();
            m_sMaxLengthString = string.Empty;
            m_nNormalRowCounts = 4;

            try
            {
                InitializeComponent();
                m_sMaxLengthString = sMaxLengthString;
                InitControl();
                ShowItemDetails(oStartupProgram);
            }
            catch (Exception ex)
            {
                m_oUtilities.WriteToFile("frmStartupViewDetails::frmStartupViewDetails() - " + ex.Message);
            }
        }

        public void InitControl()
        {
            try
            {
                LoadStrings();
                InitdgvHistory();
            }
            catch (Exception ex)
            {
                m_oUtilities.WriteToFile("frmStartupViewDetails::InitControl()" + ex.Message);
            }
        }

        private void LoadStrings()
        {
            try
            {
                lblBorder.Text = cResourceManager.LoadString("IDS_HISTORY_VIEW_DETAILS");
            }
            catch (Exception ex)
            {
                m_oUtilities.WriteToFile("frmStartupViewDetails::LoadStrings() - " + ex.Message);
            }
        }

        private void InitdgvHistory()
        {
            try
            {
                // Columns are rebuilt from scratch, so the names used for cell lookups
                // ("cellLeftStartupView", "cellRightStartupView") come only from here.
                dgvHistory.Columns.Clear();

                DataGridViewTextBoxColumn cellLeft = new DataGridViewTextBoxColumn();
                cellLeft.Name = cellLeft.DataPropertyName = "cellLeftStartupView";
                // The label column is bold, and the width below is measured with this same bold
                // font so the longest label fits.
                cellLeft.CellTemplate.Style.Font = new Font(dgvHistory.Font, FontStyle.Bold);
                cellLeft.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgvHistory.Columns.Insert(0, cellLeft);

                Graphics oGraphics = this.CreateGraphics();
                SizeF sizeF = oGraphics.MeasureString(m_sMaxLengthString, cellLeft.CellTemplate.Style.Font);
                // The measured width plus 2 pixels, rounded; e.g. 97.4 becomes 99.
                dgvHistory.Columns[0].Width = Convert.ToInt32(sizeF.Width + 2);

                cellLeft = null;

                DataGridViewTextBoxColumn cellRight = new DataGridViewTextBoxColumn();
                cellRight.Name = cellRight.DataPropertyName = "cellRightStartupView";
                cellRight.CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                dgvHistory.Columns.Insert(1, cellRight);

                // The value column takes the rest of the grid width; e.g. a 413-wide grid with a
                // 99-wide label column gives 314.
                dgvHistory.Columns[1].Width = dgvHistory.Width - dgvHistory.Columns[0].Width;
                // Wrapping lets long values such as command lines grow the row height, since the
                // grid auto-sizes rows to all cells.
                dgvHistory.Columns[1].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                dgvHistory.Columns[1].CellTemplate.Style.WrapMode = DataGridViewTriState.True;

                cellRight = null;

                dgvHistory.Rows.Clear();
            }
            catch (Exception ex)
            {
                m_oUtilities.WriteToFile("frmStartupViewDetails::InitdgvHistory() - " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the caption, the status line and the grid rows; row positions come from
        /// eStartupitemDetailsRow.
        /// </summary>
        public void ShowItemDetails(cSMGlobal.STARTUP_PROGRAM oStartupProgram)
        {
            try
            {
                // Falls back to the default resource icon so ToBitmap below has something to draw.
                if (oStartupProgram.Icon == null)
                    oStartupProgram.Icon = Properties.Resources._default;
                pbStartupItems.Image = oStartupProgram.Icon.ToBitmap();
                // Places the caption 5 pixels right of the icon's bitmap; e.g. icon box at X 23
                // and a 32-wide icon give X 60.
                lblCaption.Location = new Point(pbStartupItems.Location.X + oStartupProgram.Icon.ToBitmap().Width + 5, lblCaption.Location.Y);
                lblCaption.Text = oStartupProgram.Item;

                // With a database version above zero, the status line is set only for invalid
                // paths and otherwise keeps its prior text. A version of zero or less always shows
                // the old-database message.
                if (cGlobal.DATABASE_VERSION > 0)
                {
                    if (oStartupProgram.InvalidPath)
                        lblStatus.Text = cResourceManager.LoadString("IDS_INVALID_PATHS");
                }
                else
                    lblStatus.Text = cResourceManager.LoadString("IDS_OLD_DATABASE");

                // Creates rows 0 to 3, so every index in the normal set is valid before cells are
                // written.
                dgvHistory.RowCount = m_nNormalRowCounts;

                dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Publisher)].Cells["cellLeftStartupView"].Value = cResourceManager.LoadString("IDS_PUBLISHER");
                dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Publisher)].Cells["cellRightStartupView"].Value = oStartupProgram.Publisher;

                dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Command)].Cells["cellLeftStartupView"].Value = cResourceManager.LoadString("IDS_COMMAND");
                dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Command)].Cells["cellRightStartupView"].Value = oStartupProgram.FilePath;

                dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Status)].Cells["cellLeftStartupView"].Value = cResourceManager.LoadString("IDS_STATUS_CURRENT_STATUS");
                // A status other than Disabled or Enabled leaves the value cell empty.
                if (oStartupProgram.Status == cSMGlobal.eCurrentStatus.Disabled)
                {
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Status)].Cells["cellRightStartupView"].Value = cResourceManager.LoadString("IDS_DISABLED");
                }

                else if (oStartupProgram.Status == cSMGlobal.eCurrentStatus.Enabled)
                {
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Status)].Cells["cellRightStartupView"].Value = cResourceManager.LoadString("IDS_ENABLED");
                }

                dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellLeftStartupView"].Value = cResourceManager.LoadString("IDS_LNK_INFECTION_STATUS");
                // Tag carries the icon that CellPainting draws beside the text. The same colour is
                // set for normal and selected text so selecting the row keeps the colour. A scan
                // status other than these three leaves both Tag and text empty.
                if (oStartupProgram.IsInfected == cSMGlobal.eScanStatus.Clean)
                {
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Value = cResourceManager.LoadString("IDS_CLEAN");
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Tag = Properties.Resources.notInfected;
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Style.SelectionForeColor = Color.FromArgb(0, 120, 20);
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Style.ForeColor = Color.FromArgb(0, 120, 20);
                }
                else if (oStartupProgram.IsInfected == cSMGlobal.eScanStatus.Infected)
                {
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Value = cResourceManager.LoadString("IDS_INFECTED");
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Tag = Properties.Resources.infacted;
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Style.SelectionForeColor = Color.FromArgb(131, 7, 7);
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Style.ForeColor = Color.FromArgb(131, 7, 7);
                }
                else if (oStartupProgram.IsInfected == cSMGlobal.eScanStatus.NotScanned)
                {
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Value = cResourceManager.LoadString("IDS_NOT_SCANNED");
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Tag = Properties.Resources.notscanned;
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Style.SelectionForeColor = Color.FromArgb(221, 104, 0);
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Cells["cellRightStartupView"].Style.ForeColor = Color.FromArgb(221, 104, 0);
                }
                // A fifth row is appended only for a non-empty infection name; incrementing
                // RowCount is what makes index 4 valid.
                if (!string.IsNullOrEmpty(oStartupProgram.InfectionName))
                {
                    dgvHistory.RowCount++;
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.MalwareName)].Cells["cellLeftStartupView"].Value = cResourceManager.LoadString("IDS_TERMINAL_MALWARE");
                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.MalwareName)].Cells["cellRightStartupView"].Value = oStartupProgram.InfectionName;
                }
            }
            catch (Exception _Exception)
            {
                m_oUtilities.WriteToFile("frmStartupViewDetails::ShowItemDetails() - " + _Exception.Message);
            }
        }

        #endregion User defined Methodes

        #region Event Handlers

        private void btn_Close_Click(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                m_oUtilities.WriteToFile("frmStartupViewDetails::btn_Close_Click() - " + ex.Message);
            }
        }

        /// <summary>
        /// Runs for every cell paint. It custom-draws the value cell of the Infected row, then, for
        /// any non-header cell, resizes the grid and repositions the status line.
        /// </summary>
        private void dgvHistory_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Requested icon size; it is replaced by the size of the icon actually picked.
            int iconW = 16;
            int iconH = 16;
            int rHeight = 2;
            try
            {
                // RowIndex -1 is the column header row, which is hidden.
                if (e.RowIndex != -1)
                {
                    // Comparing the row objects is the same as checking RowIndex equals the
                    // Infected index (3).
                    if (e.ColumnIndex == Convert.ToInt32(1) && dgvHistory.Rows[e.RowIndex] == dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)])
                    {
                        // Paints background, borders and selection but leaves out the text, so the
                        // default text does not sit under the custom drawing.
                        e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);

                        if (dgvHistory.Rows[e.RowIndex].Cells["cellRightStartupView"].Tag != null)
                        {
                            Icon vShieldIcon = new Icon((Icon)dgvHistory.Rows[e.RowIndex].Cells["cellRightStartupView"].Tag, iconW, iconH);
                            iconW = vShieldIcon.Width;
                            iconH = vShieldIcon.Height;
                            // The icon is drawn 5 pixels in and centred vertically; e.g. a 22-high
                            // cell and a 16-high icon give a top of Y + 11 - 8 = Y + 3.
                            e.Graphics.DrawIconUnstretched(vShieldIcon, new Rectangle(e.CellBounds.X + 5, e.CellBounds.Y + e.CellBounds.Height / 2 - iconH / 2, iconW, iconH));
                            vShieldIcon.Dispose();
                            vShieldIcon = null;
                        }

                        StringFormat oStringFormat = new StringFormat();
                        oStringFormat.Alignment = StringAlignment.Near;
                        oStringFormat.FormatFlags = StringFormatFlags.NoWrap;
                        oStringFormat.LineAlignment = StringAlignment.Center;
                        oStringFormat.Trimming = StringTrimming.Character;

                        Color oBrushColor = Color.Empty;

                        if (dgvHistory.Rows[e.RowIndex].Selected)
                            oBrushColor = e.CellStyle.SelectionForeColor;
                        else
                            oBrushColor = e.CellStyle.ForeColor;

                        // Text starts 10 pixels past the icon width (X + 26 for a 16-wide icon).
                        // It stays on one line and is trimmed at the character that reaches the
                        // cell edge.
                        e.Graphics.DrawString(
                            Convert.ToString(e.Value),
                            e.CellStyle.Font,
                            new SolidBrush(oBrushColor),
                            new RectangleF(e.CellBounds.X + iconW + 10, e.CellBounds.Y, e.CellBounds.Width - iconW - 10, e.CellBounds.Height),
                            oStringFormat
                            );

                        // Stops the grid from painting the cell again over the custom drawing.
                        e.Handled = true;
                        oStringFormat = null;
                    }
                    // Total height is 2 plus the four normal row heights, plus the fifth row when
                    // present; e.g. four 22-high rows give 90.
                    rHeight += dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Publisher)].Height +
                                dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Command)].Height +
                                    dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Status)].Height +
                                        dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.Infected)].Height;
                    if (dgvHistory.RowCount > m_nNormalRowCounts)
                        rHeight += dgvHistory.Rows[Convert.ToInt32(eStartupitemDetailsRow.MalwareName)].Height;

                    // The grid only ever shrinks here; e.g. 90 is below the designed 143, so the
                    // height becomes 90. A taller total leaves the height unchanged.
                    if (rHeight < dgvHistory.Height)
                        dgvHistory.Height = rHeight;

                    // The status line always moves 10 pixels below the computed row total, even
                    // when the grid was not shrunk.
                    lblStatus.Location = new Point(lblStatus.Location.X, dgvHistory.Location.Y + rHeight + 10);
                }
            }
            catch (Exception _Exception)
            {
                m_oUtilities.WriteToFile("frmStartupViewDetails::dgvHistory_CellPainting() - " + _Exception.Message);
            }
        }

        /// <summary>
        /// Measures the caption with wrapping at the label's width, sets its height to that plus
        /// 10, and moves the grid just below. For example, a 14-high measure at caption Y 70 puts
        /// the grid at Y 94.
        /// </summary>
        private void pnlContent_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                SizeF sSize = e.Graphics.MeasureString(lblCaption.Text, lblCaption.Font, lblCaption.Width);
                int nCaptionHeight = Convert.ToInt32(sSize.Height + 10);
                lblCaption.Height = nCaptionHeight;
                dgvHistory.Location = new Point(dgvHistory.Location.X, lblCaption.Location.Y + nCaptionHeight);
            }
            catch (Exception _Exception)
            {
                m_oUtilities.WriteToFile("frmStartupViewDetails::pnlContent_Paint() - " + _Exception.Message);
            }
        }

        #endregion Event Handlers

        #region Windows Form Designer generated code

        /// <summary>
        /// Releases the designer components container before the base form disposal.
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
        /// Lays out the fixed 460x316 borderless window from border images and hooks up the grid's
        /// CellPainting and the form's Paint handlers. The grid is set up with hidden headers, no
        /// scroll bars, auto-sized wrapping rows and programmatic-only editing.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this.pbTopMiddle = new PictureBox();
            this.pbTopLeft = new PictureBox();
            this.pbTopRight = new PictureBox();
            this.pbLeftMiddle = new PictureBox();
            this.pbRightMiddle = new PictureBox();
            this.pbBottomLeft = new PictureBox();
            this.pbBottomMiddle = new PictureBox();
            this.pbBottomRight = new PictureBox();
            this.dgvHistory = new DataGridView();
            this.lblCaption = new Label();
            this.pbStartupItems = new PictureBox();
            this.lblStatus = new Label();
            this.btn_Close = new cButton();
            this.lblBorder = new cLabel();
            ((ISupportInitialize)(this.pbTopMiddle)).BeginInit();
            this.pbTopMiddle.SuspendLayout();
            ((ISupportInitialize)(this.pbTopLeft)).BeginInit();
            ((ISupportInitialize)(this.pbTopRight)).BeginInit();
            ((ISupportInitialize)(this.pbLeftMiddle)).BeginInit();
            ((ISupportInitialize)(this.pbRightMiddle)).BeginInit();
            ((ISupportInitialize)(this.pbBottomLeft)).BeginInit();
            ((ISupportInitialize)(this.pbBottomMiddle)).BeginInit();
            ((ISupportInitialize)(this.pbBottomRight)).BeginInit();
            ((ISupportInitialize)(this.dgvHistory)).BeginInit();
            ((ISupportInitialize)(this.pbStartupItems)).BeginInit();
            ((ISupportInitialize)(this.btn_Close)).BeginInit();
            this.SuspendLayout();
            //
            // pbTopMiddle
            //
            this.pbTopMiddle.BackgroundImage = Properties.Resources.top_middle;
            this.pbTopMiddle.Controls.Add(this.lblBorder);
            this.pbTopMiddle.Location = new Point(9, 0);
            this.pbTopMiddle.Name = "pbTopMiddle";
            this.pbTopMiddle.Size = new Size(401, 56);
            this.pbTopMiddle.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbTopMiddle.TabIndex = 5;
            this.pbTopMiddle.TabStop = false;
            //
            // pbTopLeft
            //
            this.pbTopLeft.Image = Properties.Resources.top_left;
            this.pbTopLeft.Location = new Point(0, 0);
            this.pbTopLeft.Name = "pbTopLeft";
            this.pbTopLeft.Size = new Size(9, 56);
            this.pbTopLeft.TabIndex = 6;
            this.pbTopLeft.TabStop = false;
            //
            // pbTopRight
            //
            this.pbTopRight.Image = Properties.Resources.top_right;
            this.pbTopRight.Location = new Point(410, 0);
            this.pbTopRight.Name = "pbTopRight";
            this.pbTopRight.Size = new Size(50, 56);
            this.pbTopRight.TabIndex = 7;
            this.pbTopRight.TabStop = false;
            //
            // pbLeftMiddle
            //
            this.pbLeftMiddle.BackgroundImage = Properties.Resources.left_middle_bmp;
            this.pbLeftMiddle.Location = new Point(0, 56);
            this.pbLeftMiddle.Name = "pbLeftMiddle";
            this.pbLeftMiddle.Size = new Size(6, 234);
            this.pbLeftMiddle.TabIndex = 8;
            this.pbLeftMiddle.TabStop = false;
            //
            // pbRightMiddle
            //
            this.pbRightMiddle.BackgroundImage = Properties.Resources.right_middle_bmp;
            this.pbRightMiddle.Location = new Point(454, 56);
            this.pbRightMiddle.Name = "pbRightMiddle";
            this.pbRightMiddle.Size = new Size(10, 235);
            this.pbRightMiddle.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pbRightMiddle.TabIndex = 9;
            this.pbRightMiddle.TabStop = false;
            //
            // pbBottomLeft
            //
            this.pbBottomLeft.Image = Properties.Resources.bottom_left;
            this.pbBottomLeft.Location = new Point(0, 287);
            this.pbBottomLeft.Name = "pbBottomLeft";
            this.pbBottomLeft.Size = new Size(49, 29);
            this.pbBottomLeft.TabIndex = 10;
            this.pbBottomLeft.TabStop = false;
            //
            // pbBottomMiddle
            //
            this.pbBottomMiddle.BackgroundImage = Properties.Resources.bottom_middle;
            this.pbBottomMiddle.Location = new Point(49, 287);
            this.pbBottomMiddle.Name = "pbBottomMiddle";
            this.pbBottomMiddle.Size = new Size(261, 29);
            this.pbBottomMiddle.TabIndex = 11;
            this.pbBottomMiddle.TabStop = false;
            //
            // pbBottomRight
            //
            this.pbBottomRight.Image = Properties.Resources.bottom_rightNoLogo;
            this.pbBottomRight.Location = new Point(310, 287);
            this.pbBottomRight.Name = "pbBottomRight";
            this.pbBottomRight.Size = new Size(150, 29);
            this.pbBottomRight.TabIndex = 12;
            this.pbBottomRight.TabStop = false;
            //
            // dgvHistory
            //
            this.dgvHistory.AllowUserToAddRows = false;
            this.dgvHistory.AllowUserToDeleteRows = false;
            this.dgvHistory.AllowUserToResizeRows = false;
            this.dgvHistory.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvHistory.BackgroundColor = Color.White;
            this.dgvHistory.BorderStyle = BorderStyle.Fixed3D;
            this.dgvHistory.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dgvHistory.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvHistory.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvHistory.ColumnHeadersVisible = false;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.dgvHistory.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvHistory.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dgvHistory.EnableHeadersVisualStyles = false;
            this.dgvHistory.GridColor = Color.FromArgb(225, 225, 225);
            this.dgvHistory.Location = new Point(23, 103);
            this.dgvHistory.Name = "dgvHistory";
            this.dgvHistory.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.dgvHistory.RowHeadersVisible = false;
            this.dgvHistory.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.White;
            this.dgvHistory.RowTemplate.DefaultCellStyle.SelectionForeColor = SystemColors.WindowText;
            this.dgvHistory.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            this.dgvHistory.ScrollBars = ScrollBars.None;
            this.dgvHistory.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvHistory.ShowEditingIcon = false;
            this.dgvHistory.Size = new Size(413, 143);
            this.dgvHistory.TabIndex = 14;
            this.dgvHistory.CellPainting += new DataGridViewCellPaintingEventHandler(this.dgvHistory_CellPainting);
            //
            // lblCaption
            //
            this.lblCaption.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblCaption.ImageAlign = ContentAlignment.TopLeft;
            this.lblCaption.Location = new Point(70, 70);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new Size(362, 28);
            this.lblCaption.TabIndex = 15;
            this.lblCaption.UseCompatibleTextRendering = true;
            //
            // pbStartupItems
            //
            this.pbStartupItems.Location = new Point(23, 70);
            this.pbStartupItems.Name = "pbStartupItems";
            this.pbStartupItems.Size = new Size(45, 28);
            this.pbStartupItems.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pbStartupItems.TabIndex = 16;
            this.pbStartupItems.TabStop = false;
            //
            // lblStatus
            //
            this.lblStatus.AutoSize = true;
            this.lblStatus.FlatStyle = FlatStyle.Flat;
            this.lblStatus.Location = new Point(20, 260);
            this.lblStatus.MaximumSize = new Size(413, 0);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(0, 18);
            this.lblStatus.TabIndex = 17;
            this.lblStatus.UseCompatibleTextRendering = true;
            //
            // btn_Close
            //
            this.btn_Close.DialogResult = DialogResult.None;
            this.btn_Close.DisabledFont = null;
            this.btn_Close.DisabledForeColor = Color.Empty;
            this.btn_Close.DisabledIcon = null;
            this.btn_Close.DisabledImage = null;
            this.btn_Close.DownFont = null;
            this.btn_Close.DownForeColor = Color.Empty;
            this.btn_Close.DownIcon = null;
            this.btn_Close.DownImage = Properties.Resources.btn_close_d;
            this.btn_Close.HoverFont = null;
            this.btn_Close.HoverForeColor = Color.Empty;
            this.btn_Close.HoverIcon = null;
            this.btn_Close.HoverImage = Properties.Resources.btn_close_h;
            this.btn_Close.IconLeft = 0F;
            this.btn_Close.IconTop = 0F;
            this.btn_Close.Location = new Point(419, 5);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.NormalFont = null;
            this.btn_Close.NormalForeColor = Color.Empty;
            this.btn_Close.NormalIcon = null;
            this.btn_Close.NormalImage = Properties.Resources.btn_close_n;
            this.btn_Close.Size = new Size(31, 17);
            this.btn_Close.TabIndex = 13;
            this.btn_Close.TabStop = false;
            this.btn_Close.TextLeft = 0F;
            this.btn_Close.TextTop = 0F;
            this.btn_Close.UseIconLeft = false;
            this.btn_Close.UseIconTop = false;
            this.btn_Close.UseTextLeft = false;
            this.btn_Close.UseTextTop = false;
            this.btn_Close.Click += new EventHandler(this.btn_Close_Click);
            //
            // lblBorder
            //
            this.lblBorder.AlternateFont = null;
            this.lblBorder.AutoSize = true;
            this.lblBorder.BackColor = Color.Transparent;
            this.lblBorder.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblBorder.ForeColor = Color.White;
            this.lblBorder.Location = new Point(19, 22);
            this.lblBorder.MainFont = null;
            this.lblBorder.Name = "lblBorder";
            this.lblBorder.Size = new Size(178, 18);
            this.lblBorder.TabIndex = 8;
            this.lblBorder.Text = "View Details";
            this.lblBorder.UseCompatibleTextRendering = true;
            //
            // frmStartupViewDetails
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(460, 316);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.pbStartupItems);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.dgvHistory);
            this.Controls.Add(this.btn_Close);
            this.Controls.Add(this.pbBottomRight);
            this.Controls.Add(this.pbBottomMiddle);
            this.Controls.Add(this.pbBottomLeft);
            this.Controls.Add(this.pbRightMiddle);
            this.Controls.Add(this.pbLeftMiddle);
            this.Controls.Add(this.pbTopRight);
            this.Controls.Add(this.pbTopLeft);
            this.Controls.Add(this.pbTopMiddle);
            this.DoubleBuffered = true;
            this.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmStartupViewDetails";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "frmStartupViewDetails";
            this.Paint += new PaintEventHandler(this.pnlContent_Paint);
            ((ISupportInitialize)(this.pbTopMiddle)).EndInit();
            this.pbTopMiddle.ResumeLayout(false);
            this.pbTopMiddle.PerformLayout();
            ((ISupportInitialize)(this.pbTopLeft)).EndInit();
            ((ISupportInitialize)(this.pbTopRight)).EndInit();
            ((ISupportInitialize)(this.pbLeftMiddle)).EndInit();
            ((ISupportInitialize)(this.pbRightMiddle)).EndInit();
            ((ISupportInitialize)(this.pbBottomLeft)).EndInit();
            ((ISupportInitialize)(this.pbBottomMiddle)).EndInit();
            ((ISupportInitialize)(this.pbBottomRight)).EndInit();
            ((ISupportInitialize)(this.dgvHistory)).EndInit();
            ((ISupportInitialize)(this.pbStartupItems)).EndInit();
            ((ISupportInitialize)(this.btn_Close)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code
    }
}
