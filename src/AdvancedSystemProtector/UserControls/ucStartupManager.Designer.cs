namespace AdvancedSystemProtector.UserControls
{
    partial class ucStartupManager
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgViewStartupItems = new System.Windows.Forms.DataGridView();
            this.bgWrkStatupInfo = new System.ComponentModel.BackgroundWorker();
            this.lblLabelPathTitle = new System.Windows.Forms.cLabel();
            this.pnlTop = new AdvancedSystemProtector.CustomPanel();
            this.lnkRefresh = new System.Windows.Forms.LinkLabel();
            this.lblPOC = new System.Windows.Forms.cLabel();
            this.pnlBottom = new AdvancedSystemProtector.CustomPanel();
            this.lblItemCount = new System.Windows.Forms.Label();
            this.btnAddProgram = new System.Windows.Forms.cMultiResButton();
            this.btnRemove = new System.Windows.Forms.cMultiResButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewStartupItems)).BeginInit();
            this.pnlTop.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddProgram)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemove)).BeginInit();
            this.SuspendLayout();
            // 
            // dgViewStartupItems
            // 
            this.dgViewStartupItems.AllowUserToAddRows = false;
            this.dgViewStartupItems.AllowUserToDeleteRows = false;
            this.dgViewStartupItems.AllowUserToResizeRows = false;
            this.dgViewStartupItems.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgViewStartupItems.BackgroundColor = System.Drawing.Color.White;
            this.dgViewStartupItems.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgViewStartupItems.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgViewStartupItems.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle11.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle11.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgViewStartupItems.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle11;
            this.dgViewStartupItems.ColumnHeadersHeight = 30;
            this.dgViewStartupItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgViewStartupItems.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgViewStartupItems.EnableHeadersVisualStyles = false;
            this.dgViewStartupItems.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.dgViewStartupItems.Location = new System.Drawing.Point(18, 88);
            this.dgViewStartupItems.Name = "dgViewStartupItems";
            this.dgViewStartupItems.RowHeadersVisible = false;
            this.dgViewStartupItems.RowHeadersWidth = 5;
            this.dgViewStartupItems.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.dgViewStartupItems.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.dgViewStartupItems.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgViewStartupItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgViewStartupItems.Size = new System.Drawing.Size(722, 224);
            this.dgViewStartupItems.TabIndex = 112;
            this.dgViewStartupItems.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgViewStartupItems_CellMouseClick);
            this.dgViewStartupItems.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgViewStartupItems_CellMouseLeave);
            this.dgViewStartupItems.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgViewStartupItems_CellMouseDown);
            this.dgViewStartupItems.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgViewStartupItems_CellMouseMove);
            this.dgViewStartupItems.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgViewStartupItems_CellMouseEnter);
            this.dgViewStartupItems.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgViewStartupItems_CellPainting);
            this.dgViewStartupItems.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgViewStartupItems_CellContentClick);
            // 
            // bgWrkStatupInfo
            // 
            this.bgWrkStatupInfo.WorkerReportsProgress = true;
            this.bgWrkStatupInfo.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWrkStatupInfo_DoWork);
            this.bgWrkStatupInfo.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWrkStatupInfo_RunWorkerCompleted);
            // 
            // lblLabelPathTitle
            // 
            this.lblLabelPathTitle.AlternateFont = null;
            this.lblLabelPathTitle.AutoSize = true;
            this.lblLabelPathTitle.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblLabelPathTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblLabelPathTitle.Location = new System.Drawing.Point(22, 62);
            this.lblLabelPathTitle.MainFont = null;
            this.lblLabelPathTitle.Name = "lblLabelPathTitle";
            this.lblLabelPathTitle.Size = new System.Drawing.Size(198, 18);
            this.lblLabelPathTitle.TabIndex = 110;
            this.lblLabelPathTitle.Text = "Currently Reported Startup Items";
            this.lblLabelPathTitle.UseCompatibleTextRendering = true;
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.pnlTop.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.pnlTop.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTop.Controls.Add(this.lnkRefresh);
            this.pnlTop.Controls.Add(this.lblPOC);
            this.pnlTop.Curvature = 1;
            this.pnlTop.Location = new System.Drawing.Point(18, 20);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(722, 25);
            this.pnlTop.TabIndex = 109;
            // 
            // lnkRefresh
            // 
            this.lnkRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkRefresh.AutoSize = true;
            this.lnkRefresh.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lnkRefresh.Location = new System.Drawing.Point(666, 5);
            this.lnkRefresh.Name = "lnkRefresh";
            this.lnkRefresh.Size = new System.Drawing.Size(51, 15);
            this.lnkRefresh.TabIndex = 77;
            this.lnkRefresh.TabStop = true;
            this.lnkRefresh.Text = "Refresh";
            this.lnkRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRefresh_LinkClicked);
            // 
            // lblPOC
            // 
            this.lblPOC.AlternateFont = null;
            this.lblPOC.AutoSize = true;
            this.lblPOC.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblPOC.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblPOC.Location = new System.Drawing.Point(9, 5);
            this.lblPOC.MainFont = null;
            this.lblPOC.Name = "lblPOC";
            this.lblPOC.Size = new System.Drawing.Size(364, 18);
            this.lblPOC.TabIndex = 76;
            this.lblPOC.Text = "CalveVan checks PUPs and these items will be disabled";
            this.lblPOC.UseCompatibleTextRendering = true;
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackColor = System.Drawing.Color.Transparent;
            this.pnlBottom.BackColor2 = System.Drawing.Color.Transparent;
            this.pnlBottom.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.btn_bg;
            this.pnlBottom.Controls.Add(this.lblItemCount);
            this.pnlBottom.Controls.Add(this.btnAddProgram);
            this.pnlBottom.Controls.Add(this.btnRemove);
            this.pnlBottom.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.pnlBottom.Location = new System.Drawing.Point(-12, 332);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(773, 56);
            this.pnlBottom.TabIndex = 111;
            // 
            // lblItemCount
            // 
            this.lblItemCount.AutoSize = true;
            this.lblItemCount.Location = new System.Drawing.Point(30, 20);
            this.lblItemCount.Name = "lblItemCount";
            this.lblItemCount.Size = new System.Drawing.Size(0, 15);
            this.lblItemCount.TabIndex = 23;
            // 
            // btnAddProgram
            // 
            this.btnAddProgram.DecreaseFontSizeAccordingToContent = true;
            this.btnAddProgram.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnAddProgram.DisabledFont = null;
            this.btnAddProgram.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnAddProgram.DisabledIcon = null;
            this.btnAddProgram.DownFont = null;
            this.btnAddProgram.DownForeColor = System.Drawing.Color.Black;
            this.btnAddProgram.DownIcon = null;
            this.btnAddProgram.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddProgram.ForeColor = System.Drawing.Color.Black;
            this.btnAddProgram.HoverFont = null;
            this.btnAddProgram.HoverForeColor = System.Drawing.Color.Black;
            this.btnAddProgram.HoverIcon = null;
            this.btnAddProgram.IconLeft = 0F;
            this.btnAddProgram.IconTop = 0F;
            this.btnAddProgram.ImageContainsDisableImage = true;
            this.btnAddProgram.LeftImage = global::AdvancedSystemProtector.Properties.Resources.graybtn_left;
            this.btnAddProgram.Location = new System.Drawing.Point(530, 14);
            this.btnAddProgram.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.graybtn_middle;
            this.btnAddProgram.MinimumFontSize = 7F;
            this.btnAddProgram.Name = "btnAddProgram";
            this.btnAddProgram.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnAddProgram.NormalForeColor = System.Drawing.Color.Black;
            this.btnAddProgram.NormalIcon = null;
            this.btnAddProgram.RightImage = global::AdvancedSystemProtector.Properties.Resources.graybtn_right;
            this.btnAddProgram.Size = new System.Drawing.Size(100, 28);
            this.btnAddProgram.TabIndex = 22;
            this.btnAddProgram.TabStop = false;
            this.btnAddProgram.Text = "Add...";
            this.btnAddProgram.TextLeft = 0F;
            this.btnAddProgram.TextTop = 0F;
            this.btnAddProgram.ThreePartImage = true;
            this.btnAddProgram.UseIconLeft = false;
            this.btnAddProgram.UseIconTop = false;
            this.btnAddProgram.UseTextLeft = false;
            this.btnAddProgram.UseTextTop = false;
            this.btnAddProgram.Click += new System.EventHandler(this.addStartupItemToolStripMenuItem_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.DecreaseFontSizeAccordingToContent = true;
            this.btnRemove.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRemove.DisabledFont = null;
            this.btnRemove.DisabledForeColor = System.Drawing.Color.Gray;
            this.btnRemove.DisabledIcon = null;
            this.btnRemove.DownFont = null;
            this.btnRemove.DownForeColor = System.Drawing.Color.Black;
            this.btnRemove.DownIcon = null;
            this.btnRemove.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemove.ForeColor = System.Drawing.Color.Black;
            this.btnRemove.HoverFont = null;
            this.btnRemove.HoverForeColor = System.Drawing.Color.Black;
            this.btnRemove.HoverIcon = null;
            this.btnRemove.IconLeft = 0F;
            this.btnRemove.IconTop = 0F;
            this.btnRemove.ImageContainsDisableImage = true;
            this.btnRemove.LeftImage = global::AdvancedSystemProtector.Properties.Resources.graybtn_left;
            this.btnRemove.Location = new System.Drawing.Point(652, 14);
            this.btnRemove.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.graybtn_middle;
            this.btnRemove.MinimumFontSize = 7F;
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnRemove.NormalForeColor = System.Drawing.Color.Black;
            this.btnRemove.NormalIcon = null;
            this.btnRemove.RightImage = global::AdvancedSystemProtector.Properties.Resources.graybtn_right;
            this.btnRemove.Size = new System.Drawing.Size(100, 28);
            this.btnRemove.TabIndex = 21;
            this.btnRemove.TabStop = false;
            this.btnRemove.Text = "Remove";
            this.btnRemove.TextLeft = 0F;
            this.btnRemove.TextTop = 0F;
            this.btnRemove.ThreePartImage = true;
            this.btnRemove.UseIconLeft = false;
            this.btnRemove.UseIconTop = false;
            this.btnRemove.UseTextLeft = false;
            this.btnRemove.UseTextTop = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemvove_Click);
            // 
            // ucStartupManager
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblLabelPathTitle);
            this.Controls.Add(this.dgViewStartupItems);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "ucStartupManager";
            this.Size = new System.Drawing.Size(758, 388);
            this.Load += new System.EventHandler(this.ucStartupManager_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgViewStartupItems)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnAddProgram)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnRemove)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.DataGridView dgViewStartupItems;
        private System.Windows.Forms.cLabel lblPOC;
        private System.Windows.Forms.cLabel lblLabelPathTitle;
        private System.Windows.Forms.cMultiResButton btnRemove;
        private CustomPanel pnlTop;
        private CustomPanel pnlBottom;
        private System.Windows.Forms.cMultiResButton btnAddProgram;
        private System.ComponentModel.BackgroundWorker bgWrkStatupInfo;
        private System.Windows.Forms.LinkLabel lnkRefresh;
        private System.Windows.Forms.Label lblItemCount;
    }
}
