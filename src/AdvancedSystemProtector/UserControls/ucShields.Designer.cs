using System.Drawing.Drawing2D;

namespace AdvancedSystemProtector.UserControls
{
    partial class ucShields
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.fswHostFile = new System.IO.FileSystemWatcher();
            this.picSeparator = new System.Windows.Forms.PictureBox();
            this.cbtnBrowserCleaner = new System.Windows.Forms.cMultiResTabButton();
            this.cbtnStartupManager = new System.Windows.Forms.cMultiResTabButton();
            this.cbtnHomePageProtection = new System.Windows.Forms.cMultiResTabButton();
            this.cbtnShields = new System.Windows.Forms.cMultiResTabButton();
            this.cTabShields = new System.Windows.Forms.cTab();
            this.tabHostFile = new System.Windows.Forms.TabPage();
            this.lblHostFileListInfo = new System.Windows.Forms.cLabel();
            this.dgvHostFileEvents = new System.Windows.Forms.DataGridView();
            this.pnlHostFileHeader = new CustomPanel();
            this.cbtnHostFileBlockerVisible = new System.Windows.Forms.cMultiResButton();
            this.lblHostFileMonitor = new System.Windows.Forms.cLabel();
            this.pnlHostFileButtons = new CustomPanel();
            this.cbtnRemoveHostFileEvents = new System.Windows.Forms.cMultiResButton();
            this.tabIEHome = new System.Windows.Forms.TabPage();
            this.lblIEHomeListInfo = new System.Windows.Forms.cLabel();
            this.dgvIEHomeEvents = new System.Windows.Forms.DataGridView();
            this.pnlIEHomeHeader = new CustomPanel();
            this.cbtnHomePageProtectionVisible = new System.Windows.Forms.cMultiResButton();
            this.lblIEHomeProtection = new System.Windows.Forms.cLabel();
            this.pnlIEHomeButtons = new CustomPanel();
            this.cbtnRemoveIEHomeEvents = new System.Windows.Forms.cMultiResButton();
            this.tabStartupManager = new System.Windows.Forms.TabPage();
            ((System.ComponentModel.ISupportInitialize)(this.fswHostFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSeparator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnBrowserCleaner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnStartupManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnHomePageProtection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnShields)).BeginInit();
            this.cTabShields.SuspendLayout();
            this.tabHostFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHostFileEvents)).BeginInit();
            this.pnlHostFileHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnHostFileBlockerVisible)).BeginInit();
            this.pnlHostFileButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnRemoveHostFileEvents)).BeginInit();
            this.tabIEHome.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvIEHomeEvents)).BeginInit();
            this.pnlIEHomeHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnHomePageProtectionVisible)).BeginInit();
            this.pnlIEHomeButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnRemoveIEHomeEvents)).BeginInit();
            this.SuspendLayout();
            // 
            // fswHostFile
            // 
            this.fswHostFile.EnableRaisingEvents = true;
            this.fswHostFile.NotifyFilter = System.IO.NotifyFilters.DirectoryName;
            this.fswHostFile.SynchronizingObject = this;
            // 
            // picSeparator
            // 
            this.picSeparator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(147)))), ((int)(((byte)(183)))), ((int)(((byte)(216)))));
            this.picSeparator.Location = new System.Drawing.Point(18, 46);
            this.picSeparator.Name = "picSeparator";
            this.picSeparator.Size = new System.Drawing.Size(722, 1);
            this.picSeparator.TabIndex = 121;
            this.picSeparator.TabStop = false;
            // 
            // cbtnBrowserCleaner
            // 
            this.cbtnBrowserCleaner.BorderColor = System.Drawing.Color.Empty;
            this.cbtnBrowserCleaner.BorderWidth = 0;
            this.cbtnBrowserCleaner.Checked = false;
            this.cbtnBrowserCleaner.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cbtnBrowserCleaner.DisabledFont = null;
            this.cbtnBrowserCleaner.DisabledForeColor = System.Drawing.Color.Empty;
            this.cbtnBrowserCleaner.DisabledIcon = null;
            this.cbtnBrowserCleaner.DisabledImage = null;
            this.cbtnBrowserCleaner.DownFont = null;
            this.cbtnBrowserCleaner.DownForeColor = System.Drawing.Color.Empty;
            this.cbtnBrowserCleaner.DownHeight = 50;
            this.cbtnBrowserCleaner.DownIcon = null;
            this.cbtnBrowserCleaner.DownImage = null;
            this.cbtnBrowserCleaner.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnBrowserCleaner.GroupName = "ShieldTabs";
            this.cbtnBrowserCleaner.HoverFont = null;
            this.cbtnBrowserCleaner.HoverForeColor = System.Drawing.Color.Empty;
            this.cbtnBrowserCleaner.HoverIcon = null;
            this.cbtnBrowserCleaner.HoverImage = null;
            this.cbtnBrowserCleaner.IconLeft = 0F;
            this.cbtnBrowserCleaner.IconTop = 0F;
            this.cbtnBrowserCleaner.ImageContainsDisableImage = true;
            this.cbtnBrowserCleaner.IncreaseBottom = 0;
            this.cbtnBrowserCleaner.IncreaseTop = 0;
            this.cbtnBrowserCleaner.LeftImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_left;
            this.cbtnBrowserCleaner.Location = new System.Drawing.Point(498, 19);
            this.cbtnBrowserCleaner.Margin = new System.Windows.Forms.Padding(0);
            this.cbtnBrowserCleaner.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_middleH;
            this.cbtnBrowserCleaner.Name = "cbtnBrowserCleaner";
            this.cbtnBrowserCleaner.NormalFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnBrowserCleaner.NormalForeColor = System.Drawing.Color.Empty;
            this.cbtnBrowserCleaner.NormalHeight = 28;
            this.cbtnBrowserCleaner.NormalIcon = null;
            this.cbtnBrowserCleaner.NormalImage = null;
            this.cbtnBrowserCleaner.RightImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_right;
            this.cbtnBrowserCleaner.Size = new System.Drawing.Size(155, 28);
            this.cbtnBrowserCleaner.SubHeading = "";
            this.cbtnBrowserCleaner.SubHeadingDisabledFont = null;
            this.cbtnBrowserCleaner.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.cbtnBrowserCleaner.SubHeadingDisplay = false;
            this.cbtnBrowserCleaner.SubHeadingDownFont = null;
            this.cbtnBrowserCleaner.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.cbtnBrowserCleaner.SubHeadingHoverFont = null;
            this.cbtnBrowserCleaner.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.cbtnBrowserCleaner.SubHeadingNormalFont = null;
            this.cbtnBrowserCleaner.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.cbtnBrowserCleaner.SubHeadingTextLeft = 0F;
            this.cbtnBrowserCleaner.SubHeadingTextTop = 0F;
            this.cbtnBrowserCleaner.SubHeadingUseTextLeft = false;
            this.cbtnBrowserCleaner.SubHeadingUseTextTop = false;
            this.cbtnBrowserCleaner.TabIndex = 123;
            this.cbtnBrowserCleaner.TabStop = false;
            this.cbtnBrowserCleaner.Text = "Browser Add-on Manager";
            this.cbtnBrowserCleaner.TextLeft = 0F;
            this.cbtnBrowserCleaner.TextTop = 0F;
            this.cbtnBrowserCleaner.ThreePartImage = true;
            this.cbtnBrowserCleaner.UseIconLeft = false;
            this.cbtnBrowserCleaner.UseIconTop = false;
            this.cbtnBrowserCleaner.UseTextLeft = false;
            this.cbtnBrowserCleaner.UseTextTop = false;
            this.cbtnBrowserCleaner.Visible = false;
            this.cbtnBrowserCleaner.Click += new System.EventHandler(this.cbtnBrowserCleaner_Click);
            // 
            // cbtnStartupManager
            // 
            this.cbtnStartupManager.BorderColor = System.Drawing.Color.Empty;
            this.cbtnStartupManager.BorderWidth = 0;
            this.cbtnStartupManager.Checked = false;
            this.cbtnStartupManager.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cbtnStartupManager.DisabledFont = null;
            this.cbtnStartupManager.DisabledForeColor = System.Drawing.Color.Empty;
            this.cbtnStartupManager.DisabledIcon = null;
            this.cbtnStartupManager.DisabledImage = null;
            this.cbtnStartupManager.DownFont = null;
            this.cbtnStartupManager.DownForeColor = System.Drawing.Color.Empty;
            this.cbtnStartupManager.DownHeight = 50;
            this.cbtnStartupManager.DownIcon = null;
            this.cbtnStartupManager.DownImage = null;
            this.cbtnStartupManager.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnStartupManager.GroupName = "ShieldTabs";
            this.cbtnStartupManager.HoverFont = null;
            this.cbtnStartupManager.HoverForeColor = System.Drawing.Color.Empty;
            this.cbtnStartupManager.HoverIcon = null;
            this.cbtnStartupManager.HoverImage = null;
            this.cbtnStartupManager.IconLeft = 0F;
            this.cbtnStartupManager.IconTop = 0F;
            this.cbtnStartupManager.ImageContainsDisableImage = true;
            this.cbtnStartupManager.IncreaseBottom = 0;
            this.cbtnStartupManager.IncreaseTop = 0;
            this.cbtnStartupManager.LeftImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_left;
            this.cbtnStartupManager.Location = new System.Drawing.Point(188, 19);
            this.cbtnStartupManager.Margin = new System.Windows.Forms.Padding(0);
            this.cbtnStartupManager.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_middleH;
            this.cbtnStartupManager.Name = "cbtnStartupManager";
            this.cbtnStartupManager.NormalFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnStartupManager.NormalForeColor = System.Drawing.Color.Empty;
            this.cbtnStartupManager.NormalHeight = 28;
            this.cbtnStartupManager.NormalIcon = null;
            this.cbtnStartupManager.NormalImage = null;
            this.cbtnStartupManager.RightImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_right;
            this.cbtnStartupManager.Size = new System.Drawing.Size(155, 28);
            this.cbtnStartupManager.SubHeading = "";
            this.cbtnStartupManager.SubHeadingDisabledFont = null;
            this.cbtnStartupManager.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.cbtnStartupManager.SubHeadingDisplay = false;
            this.cbtnStartupManager.SubHeadingDownFont = null;
            this.cbtnStartupManager.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.cbtnStartupManager.SubHeadingHoverFont = null;
            this.cbtnStartupManager.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.cbtnStartupManager.SubHeadingNormalFont = null;
            this.cbtnStartupManager.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.cbtnStartupManager.SubHeadingTextLeft = 0F;
            this.cbtnStartupManager.SubHeadingTextTop = 0F;
            this.cbtnStartupManager.SubHeadingUseTextLeft = false;
            this.cbtnStartupManager.SubHeadingUseTextTop = false;
            this.cbtnStartupManager.TabIndex = 122;
            this.cbtnStartupManager.TabStop = false;
            this.cbtnStartupManager.Text = "Startup Programs";
            this.cbtnStartupManager.TextLeft = 0F;
            this.cbtnStartupManager.TextTop = 0F;
            this.cbtnStartupManager.ThreePartImage = true;
            this.cbtnStartupManager.UseIconLeft = false;
            this.cbtnStartupManager.UseIconTop = false;
            this.cbtnStartupManager.UseTextLeft = false;
            this.cbtnStartupManager.UseTextTop = false;
            this.cbtnStartupManager.Visible = false;
            this.cbtnStartupManager.Click += new System.EventHandler(this.cbtnStartupManager_Click);
            // 
            // cbtnHomePageProtection
            // 
            this.cbtnHomePageProtection.BorderColor = System.Drawing.Color.Empty;
            this.cbtnHomePageProtection.BorderWidth = 0;
            this.cbtnHomePageProtection.Checked = false;
            this.cbtnHomePageProtection.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cbtnHomePageProtection.DisabledFont = null;
            this.cbtnHomePageProtection.DisabledForeColor = System.Drawing.Color.Empty;
            this.cbtnHomePageProtection.DisabledIcon = null;
            this.cbtnHomePageProtection.DisabledImage = null;
            this.cbtnHomePageProtection.DownFont = null;
            this.cbtnHomePageProtection.DownForeColor = System.Drawing.Color.Empty;
            this.cbtnHomePageProtection.DownHeight = 50;
            this.cbtnHomePageProtection.DownIcon = null;
            this.cbtnHomePageProtection.DownImage = null;
            this.cbtnHomePageProtection.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnHomePageProtection.GroupName = "ShieldTabs";
            this.cbtnHomePageProtection.HoverFont = null;
            this.cbtnHomePageProtection.HoverForeColor = System.Drawing.Color.Empty;
            this.cbtnHomePageProtection.HoverIcon = null;
            this.cbtnHomePageProtection.HoverImage = null;
            this.cbtnHomePageProtection.IconLeft = 0F;
            this.cbtnHomePageProtection.IconTop = 0F;
            this.cbtnHomePageProtection.ImageContainsDisableImage = true;
            this.cbtnHomePageProtection.IncreaseBottom = 0;
            this.cbtnHomePageProtection.IncreaseTop = 0;
            this.cbtnHomePageProtection.LeftImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_left;
            this.cbtnHomePageProtection.Location = new System.Drawing.Point(343, 19);
            this.cbtnHomePageProtection.Margin = new System.Windows.Forms.Padding(0);
            this.cbtnHomePageProtection.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_middleH;
            this.cbtnHomePageProtection.Name = "cbtnHomePageProtection";
            this.cbtnHomePageProtection.NormalFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnHomePageProtection.NormalForeColor = System.Drawing.Color.Empty;
            this.cbtnHomePageProtection.NormalHeight = 28;
            this.cbtnHomePageProtection.NormalIcon = null;
            this.cbtnHomePageProtection.NormalImage = null;
            this.cbtnHomePageProtection.RightImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_right;
            this.cbtnHomePageProtection.Size = new System.Drawing.Size(155, 28);
            this.cbtnHomePageProtection.SubHeading = "";
            this.cbtnHomePageProtection.SubHeadingDisabledFont = null;
            this.cbtnHomePageProtection.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.cbtnHomePageProtection.SubHeadingDisplay = false;
            this.cbtnHomePageProtection.SubHeadingDownFont = null;
            this.cbtnHomePageProtection.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.cbtnHomePageProtection.SubHeadingHoverFont = null;
            this.cbtnHomePageProtection.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.cbtnHomePageProtection.SubHeadingNormalFont = null;
            this.cbtnHomePageProtection.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.cbtnHomePageProtection.SubHeadingTextLeft = 0F;
            this.cbtnHomePageProtection.SubHeadingTextTop = 0F;
            this.cbtnHomePageProtection.SubHeadingUseTextLeft = false;
            this.cbtnHomePageProtection.SubHeadingUseTextTop = false;
            this.cbtnHomePageProtection.TabIndex = 118;
            this.cbtnHomePageProtection.TabStop = false;
            this.cbtnHomePageProtection.Text = "Home Page Protection";
            this.cbtnHomePageProtection.TextLeft = 0F;
            this.cbtnHomePageProtection.TextTop = 0F;
            this.cbtnHomePageProtection.ThreePartImage = true;
            this.cbtnHomePageProtection.UseIconLeft = false;
            this.cbtnHomePageProtection.UseIconTop = false;
            this.cbtnHomePageProtection.UseTextLeft = false;
            this.cbtnHomePageProtection.UseTextTop = false;
            this.cbtnHomePageProtection.Visible = false;
            this.cbtnHomePageProtection.Click += new System.EventHandler(this.cbtnHomePageProtection_Click);
            // 
            // cbtnShields
            // 
            this.cbtnShields.BorderColor = System.Drawing.Color.Empty;
            this.cbtnShields.BorderWidth = 0;
            this.cbtnShields.Checked = true;
            this.cbtnShields.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cbtnShields.DisabledFont = null;
            this.cbtnShields.DisabledForeColor = System.Drawing.Color.Empty;
            this.cbtnShields.DisabledIcon = null;
            this.cbtnShields.DisabledImage = null;
            this.cbtnShields.DownFont = null;
            this.cbtnShields.DownForeColor = System.Drawing.Color.Empty;
            this.cbtnShields.DownHeight = 50;
            this.cbtnShields.DownIcon = null;
            this.cbtnShields.DownImage = null;
            this.cbtnShields.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnShields.GroupName = "ShieldTabs";
            this.cbtnShields.HoverFont = null;
            this.cbtnShields.HoverForeColor = System.Drawing.Color.Empty;
            this.cbtnShields.HoverIcon = null;
            this.cbtnShields.HoverImage = null;
            this.cbtnShields.IconLeft = 0F;
            this.cbtnShields.IconTop = 0F;
            this.cbtnShields.ImageContainsDisableImage = true;
            this.cbtnShields.IncreaseBottom = 0;
            this.cbtnShields.IncreaseTop = 0;
            this.cbtnShields.LeftImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_left;
            this.cbtnShields.Location = new System.Drawing.Point(33, 19);
            this.cbtnShields.Margin = new System.Windows.Forms.Padding(0);
            this.cbtnShields.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_middleH;
            this.cbtnShields.Name = "cbtnShields";
            this.cbtnShields.NormalFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnShields.NormalForeColor = System.Drawing.Color.Empty;
            this.cbtnShields.NormalHeight = 28;
            this.cbtnShields.NormalIcon = null;
            this.cbtnShields.NormalImage = null;
            this.cbtnShields.RightImage = global::AdvancedSystemProtector.Properties.Resources.setting_tab_right;
            this.cbtnShields.Size = new System.Drawing.Size(155, 28);
            this.cbtnShields.SubHeading = "";
            this.cbtnShields.SubHeadingDisabledFont = null;
            this.cbtnShields.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.cbtnShields.SubHeadingDisplay = false;
            this.cbtnShields.SubHeadingDownFont = null;
            this.cbtnShields.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.cbtnShields.SubHeadingHoverFont = null;
            this.cbtnShields.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.cbtnShields.SubHeadingNormalFont = null;
            this.cbtnShields.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.cbtnShields.SubHeadingTextLeft = 0F;
            this.cbtnShields.SubHeadingTextTop = 0F;
            this.cbtnShields.SubHeadingUseTextLeft = false;
            this.cbtnShields.SubHeadingUseTextTop = false;
            this.cbtnShields.TabIndex = 117;
            this.cbtnShields.TabStop = false;
            this.cbtnShields.Text = "Shields";
            this.cbtnShields.TextLeft = 0F;
            this.cbtnShields.TextTop = 0F;
            this.cbtnShields.ThreePartImage = true;
            this.cbtnShields.UseIconLeft = false;
            this.cbtnShields.UseIconTop = false;
            this.cbtnShields.UseTextLeft = false;
            this.cbtnShields.UseTextTop = false;
            this.cbtnShields.Click += new System.EventHandler(this.cbtnShields_Click);
            // 
            // cTabShields
            // 
            this.cTabShields.Controls.Add(this.tabHostFile);
            this.cTabShields.Controls.Add(this.tabIEHome);
            this.cTabShields.Controls.Add(this.tabStartupManager);
            this.cTabShields.Location = new System.Drawing.Point(0, 48);
            this.cTabShields.Name = "cTabShields";
            this.cTabShields.SelectedIndex = 0;
            this.cTabShields.Size = new System.Drawing.Size(760, 397);
            this.cTabShields.TabIndex = 120;
            this.cTabShields.TabStop = false;
            // 
            // tabHostFile
            // 
            this.tabHostFile.BackColor = System.Drawing.Color.White;
            this.tabHostFile.Controls.Add(this.lblHostFileListInfo);
            this.tabHostFile.Controls.Add(this.dgvHostFileEvents);
            this.tabHostFile.Controls.Add(this.pnlHostFileHeader);
            this.tabHostFile.Controls.Add(this.pnlHostFileButtons);
            this.tabHostFile.Location = new System.Drawing.Point(4, 22);
            this.tabHostFile.Name = "tabHostFile";
            this.tabHostFile.Size = new System.Drawing.Size(752, 371);
            this.tabHostFile.TabIndex = 7;
            this.tabHostFile.Text = "Host File";
            this.tabHostFile.UseVisualStyleBackColor = true;
            // 
            // lblHostFileListInfo
            // 
            this.lblHostFileListInfo.AlternateFont = null;
            this.lblHostFileListInfo.AutoSize = true;
            this.lblHostFileListInfo.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblHostFileListInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHostFileListInfo.Location = new System.Drawing.Point(22, 62);
            this.lblHostFileListInfo.MainFont = null;
            this.lblHostFileListInfo.Name = "lblHostFileListInfo";
            this.lblHostFileListInfo.Size = new System.Drawing.Size(138, 18);
            this.lblHostFileListInfo.TabIndex = 77;
            this.lblHostFileListInfo.Text = "Shield list information";
            this.lblHostFileListInfo.UseCompatibleTextRendering = true;
            // 
            // dgvHostFileEvents
            // 
            this.dgvHostFileEvents.AllowUserToAddRows = false;
            this.dgvHostFileEvents.AllowUserToDeleteRows = false;
            this.dgvHostFileEvents.AllowUserToResizeRows = false;
            this.dgvHostFileEvents.BackgroundColor = System.Drawing.Color.White;
            this.dgvHostFileEvents.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvHostFileEvents.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvHostFileEvents.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvHostFileEvents.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvHostFileEvents.ColumnHeadersHeight = 30;
            this.dgvHostFileEvents.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvHostFileEvents.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvHostFileEvents.EnableHeadersVisualStyles = false;
            this.dgvHostFileEvents.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.dgvHostFileEvents.Location = new System.Drawing.Point(18, 88);
            this.dgvHostFileEvents.Name = "dgvHostFileEvents";
            this.dgvHostFileEvents.RowHeadersVisible = false;
            this.dgvHostFileEvents.RowHeadersWidth = 5;
            this.dgvHostFileEvents.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.dgvHostFileEvents.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.dgvHostFileEvents.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgvHostFileEvents.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvHostFileEvents.Size = new System.Drawing.Size(722, 224);
            this.dgvHostFileEvents.TabIndex = 108;
            this.dgvHostFileEvents.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvHostFileEvents_CellClick);
            this.dgvHostFileEvents.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvHostFileEvents_CellPainting);
            this.dgvHostFileEvents.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvHostFileEvents_ColumnHeaderMouseClick);
            // 
            // pnlHostFileHeader
            // 
            this.pnlHostFileHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.pnlHostFileHeader.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.pnlHostFileHeader.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.pnlHostFileHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlHostFileHeader.Controls.Add(this.cbtnHostFileBlockerVisible);
            this.pnlHostFileHeader.Controls.Add(this.lblHostFileMonitor);
            this.pnlHostFileHeader.Curvature = 1;
            this.pnlHostFileHeader.Location = new System.Drawing.Point(18, 20);
            this.pnlHostFileHeader.Name = "pnlHostFileHeader";
            this.pnlHostFileHeader.Size = new System.Drawing.Size(722, 25);
            this.pnlHostFileHeader.TabIndex = 64;
            // 
            // cbtnHostFileBlockerVisible
            // 
            this.cbtnHostFileBlockerVisible.DecreaseFontSizeAccordingToContent = true;
            this.cbtnHostFileBlockerVisible.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cbtnHostFileBlockerVisible.DisabledFont = null;
            this.cbtnHostFileBlockerVisible.DisabledForeColor = System.Drawing.Color.Black;
            this.cbtnHostFileBlockerVisible.DisabledIcon = null;
            this.cbtnHostFileBlockerVisible.DownFont = null;
            this.cbtnHostFileBlockerVisible.DownForeColor = System.Drawing.Color.Black;
            this.cbtnHostFileBlockerVisible.DownIcon = null;
            this.cbtnHostFileBlockerVisible.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnHostFileBlockerVisible.ForeColor = System.Drawing.Color.Black;
            this.cbtnHostFileBlockerVisible.HoverFont = null;
            this.cbtnHostFileBlockerVisible.HoverForeColor = System.Drawing.Color.Black;
            this.cbtnHostFileBlockerVisible.HoverIcon = null;
            this.cbtnHostFileBlockerVisible.IconLeft = 0F;
            this.cbtnHostFileBlockerVisible.IconTop = 0F;
            this.cbtnHostFileBlockerVisible.ImageContainsDisableImage = false;
            this.cbtnHostFileBlockerVisible.LeftImage = global::AdvancedSystemProtector.Properties.Resources.enable_left;
            this.cbtnHostFileBlockerVisible.Location = new System.Drawing.Point(611, 2);
            this.cbtnHostFileBlockerVisible.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.enable_middle;
            this.cbtnHostFileBlockerVisible.MinimumFontSize = 7F;
            this.cbtnHostFileBlockerVisible.Name = "cbtnHostFileBlockerVisible";
            this.cbtnHostFileBlockerVisible.NormalFont = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnHostFileBlockerVisible.NormalForeColor = System.Drawing.Color.Black;
            this.cbtnHostFileBlockerVisible.NormalIcon = null;
            this.cbtnHostFileBlockerVisible.RightImage = global::AdvancedSystemProtector.Properties.Resources.enable_right;
            this.cbtnHostFileBlockerVisible.Size = new System.Drawing.Size(100, 22);
            this.cbtnHostFileBlockerVisible.TabIndex = 22;
            this.cbtnHostFileBlockerVisible.TabStop = false;
            this.cbtnHostFileBlockerVisible.Text = "Enabled";
            this.cbtnHostFileBlockerVisible.TextLeft = 25F;
            this.cbtnHostFileBlockerVisible.TextTop = 3F;
            this.cbtnHostFileBlockerVisible.ThreePartImage = true;
            this.cbtnHostFileBlockerVisible.UseIconLeft = false;
            this.cbtnHostFileBlockerVisible.UseIconTop = false;
            this.cbtnHostFileBlockerVisible.UseTextLeft = true;
            this.cbtnHostFileBlockerVisible.UseTextTop = true;
            this.cbtnHostFileBlockerVisible.Click += new System.EventHandler(this.cbtnHostFileBlockerVisible_Click);
            // 
            // lblHostFileMonitor
            // 
            this.lblHostFileMonitor.AlternateFont = null;
            this.lblHostFileMonitor.AutoSize = true;
            this.lblHostFileMonitor.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblHostFileMonitor.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHostFileMonitor.Location = new System.Drawing.Point(9, 5);
            this.lblHostFileMonitor.MainFont = null;
            this.lblHostFileMonitor.Name = "lblHostFileMonitor";
            this.lblHostFileMonitor.Size = new System.Drawing.Size(161, 18);
            this.lblHostFileMonitor.TabIndex = 76;
            this.lblHostFileMonitor.Text = "Host File Monitor";
            this.lblHostFileMonitor.UseCompatibleTextRendering = true;
            // 
            // pnlHostFileButtons
            // 
            this.pnlHostFileButtons.BackColor = System.Drawing.Color.Transparent;
            this.pnlHostFileButtons.BackColor2 = System.Drawing.Color.Transparent;
            this.pnlHostFileButtons.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.btn_bg;
            this.pnlHostFileButtons.Controls.Add(this.cbtnRemoveHostFileEvents);
            this.pnlHostFileButtons.GradientMode = LinearGradientMode.Vertical;
            this.pnlHostFileButtons.Location = new System.Drawing.Point(-12, 332);
            this.pnlHostFileButtons.Name = "pnlHostFileButtons";
            this.pnlHostFileButtons.Size = new System.Drawing.Size(773, 56);
            this.pnlHostFileButtons.TabIndex = 107;
            // 
            // cbtnRemoveHostFileEvents
            // 
            this.cbtnRemoveHostFileEvents.DecreaseFontSizeAccordingToContent = true;
            this.cbtnRemoveHostFileEvents.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cbtnRemoveHostFileEvents.DisabledFont = null;
            this.cbtnRemoveHostFileEvents.DisabledForeColor = System.Drawing.Color.Black;
            this.cbtnRemoveHostFileEvents.DisabledIcon = null;
            this.cbtnRemoveHostFileEvents.DownFont = null;
            this.cbtnRemoveHostFileEvents.DownForeColor = System.Drawing.Color.White;
            this.cbtnRemoveHostFileEvents.DownIcon = null;
            this.cbtnRemoveHostFileEvents.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cbtnRemoveHostFileEvents.ForeColor = System.Drawing.Color.White;
            this.cbtnRemoveHostFileEvents.HoverFont = null;
            this.cbtnRemoveHostFileEvents.HoverForeColor = System.Drawing.Color.White;
            this.cbtnRemoveHostFileEvents.HoverIcon = null;
            this.cbtnRemoveHostFileEvents.IconLeft = 0F;
            this.cbtnRemoveHostFileEvents.IconTop = 0F;
            this.cbtnRemoveHostFileEvents.ImageContainsDisableImage = true;
            this.cbtnRemoveHostFileEvents.LeftImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_left;
            this.cbtnRemoveHostFileEvents.Location = new System.Drawing.Point(652, 14);
            this.cbtnRemoveHostFileEvents.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_middle;
            this.cbtnRemoveHostFileEvents.MinimumFontSize = 7F;
            this.cbtnRemoveHostFileEvents.Name = "cbtnRemoveHostFileEvents";
            this.cbtnRemoveHostFileEvents.NormalFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cbtnRemoveHostFileEvents.NormalForeColor = System.Drawing.Color.White;
            this.cbtnRemoveHostFileEvents.NormalIcon = null;
            this.cbtnRemoveHostFileEvents.RightImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_right;
            this.cbtnRemoveHostFileEvents.Size = new System.Drawing.Size(100, 28);
            this.cbtnRemoveHostFileEvents.TabIndex = 21;
            this.cbtnRemoveHostFileEvents.TabStop = false;
            this.cbtnRemoveHostFileEvents.Text = "Remove";
            this.cbtnRemoveHostFileEvents.TextLeft = 0F;
            this.cbtnRemoveHostFileEvents.TextTop = 0F;
            this.cbtnRemoveHostFileEvents.ThreePartImage = true;
            this.cbtnRemoveHostFileEvents.UseIconLeft = false;
            this.cbtnRemoveHostFileEvents.UseIconTop = false;
            this.cbtnRemoveHostFileEvents.UseTextLeft = false;
            this.cbtnRemoveHostFileEvents.UseTextTop = false;
            this.cbtnRemoveHostFileEvents.Click += new System.EventHandler(this.cbtnRemoveHostFileEventListItem_Click);
            // 
            // tabIEHome
            // 
            this.tabIEHome.BackColor = System.Drawing.Color.White;
            this.tabIEHome.Controls.Add(this.lblIEHomeListInfo);
            this.tabIEHome.Controls.Add(this.dgvIEHomeEvents);
            this.tabIEHome.Controls.Add(this.pnlIEHomeHeader);
            this.tabIEHome.Controls.Add(this.pnlIEHomeButtons);
            this.tabIEHome.Location = new System.Drawing.Point(4, 22);
            this.tabIEHome.Name = "tabIEHome";
            this.tabIEHome.Size = new System.Drawing.Size(752, 371);
            this.tabIEHome.TabIndex = 5;
            this.tabIEHome.Text = "IE Home Page";
            this.tabIEHome.UseVisualStyleBackColor = true;
            // 
            // lblIEHomeListInfo
            // 
            this.lblIEHomeListInfo.AlternateFont = null;
            this.lblIEHomeListInfo.AutoSize = true;
            this.lblIEHomeListInfo.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblIEHomeListInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblIEHomeListInfo.Location = new System.Drawing.Point(22, 62);
            this.lblIEHomeListInfo.MainFont = null;
            this.lblIEHomeListInfo.Name = "lblIEHomeListInfo";
            this.lblIEHomeListInfo.Size = new System.Drawing.Size(138, 18);
            this.lblIEHomeListInfo.TabIndex = 78;
            this.lblIEHomeListInfo.Text = "Shield list information";
            this.lblIEHomeListInfo.UseCompatibleTextRendering = true;
            // 
            // dgvIEHomeEvents
            // 
            this.dgvIEHomeEvents.AllowUserToAddRows = false;
            this.dgvIEHomeEvents.AllowUserToDeleteRows = false;
            this.dgvIEHomeEvents.AllowUserToResizeRows = false;
            this.dgvIEHomeEvents.BackgroundColor = System.Drawing.Color.White;
            this.dgvIEHomeEvents.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dgvIEHomeEvents.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgvIEHomeEvents.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dgvIEHomeEvents.ColumnHeadersHeight = 30;
            this.dgvIEHomeEvents.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvIEHomeEvents.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvIEHomeEvents.EnableHeadersVisualStyles = false;
            this.dgvIEHomeEvents.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.dgvIEHomeEvents.Location = new System.Drawing.Point(18, 88);
            this.dgvIEHomeEvents.Name = "dgvIEHomeEvents";
            this.dgvIEHomeEvents.RowHeadersVisible = false;
            this.dgvIEHomeEvents.RowHeadersWidth = 5;
            this.dgvIEHomeEvents.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.dgvIEHomeEvents.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.dgvIEHomeEvents.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.dgvIEHomeEvents.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvIEHomeEvents.Size = new System.Drawing.Size(722, 224);
            this.dgvIEHomeEvents.TabIndex = 77;
            this.dgvIEHomeEvents.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvIEHomeEvents_CellClick);
            this.dgvIEHomeEvents.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvIEHomeEvents_CellPainting);
            this.dgvIEHomeEvents.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvIEHomeEvents_ColumnHeaderMouseClick);
            // 
            // pnlIEHomeHeader
            // 
            this.pnlIEHomeHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(241)))), ((int)(((byte)(241)))));
            this.pnlIEHomeHeader.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.pnlIEHomeHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlIEHomeHeader.Controls.Add(this.cbtnHomePageProtectionVisible);
            this.pnlIEHomeHeader.Controls.Add(this.lblIEHomeProtection);
            this.pnlIEHomeHeader.Curvature = 1;
            this.pnlIEHomeHeader.Location = new System.Drawing.Point(18, 20);
            this.pnlIEHomeHeader.Name = "pnlIEHomeHeader";
            this.pnlIEHomeHeader.Size = new System.Drawing.Size(722, 25);
            this.pnlIEHomeHeader.TabIndex = 71;
            // 
            // cbtnHomePageProtectionVisible
            // 
            this.cbtnHomePageProtectionVisible.DecreaseFontSizeAccordingToContent = true;
            this.cbtnHomePageProtectionVisible.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cbtnHomePageProtectionVisible.DisabledFont = null;
            this.cbtnHomePageProtectionVisible.DisabledForeColor = System.Drawing.Color.Black;
            this.cbtnHomePageProtectionVisible.DisabledIcon = null;
            this.cbtnHomePageProtectionVisible.DownFont = null;
            this.cbtnHomePageProtectionVisible.DownForeColor = System.Drawing.Color.Black;
            this.cbtnHomePageProtectionVisible.DownIcon = null;
            this.cbtnHomePageProtectionVisible.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnHomePageProtectionVisible.ForeColor = System.Drawing.Color.Black;
            this.cbtnHomePageProtectionVisible.HoverFont = null;
            this.cbtnHomePageProtectionVisible.HoverForeColor = System.Drawing.Color.Black;
            this.cbtnHomePageProtectionVisible.HoverIcon = null;
            this.cbtnHomePageProtectionVisible.IconLeft = 0F;
            this.cbtnHomePageProtectionVisible.IconTop = 0F;
            this.cbtnHomePageProtectionVisible.ImageContainsDisableImage = false;
            this.cbtnHomePageProtectionVisible.LeftImage = global::AdvancedSystemProtector.Properties.Resources.enable_left;
            this.cbtnHomePageProtectionVisible.Location = new System.Drawing.Point(611, 2);
            this.cbtnHomePageProtectionVisible.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.enable_middle;
            this.cbtnHomePageProtectionVisible.MinimumFontSize = 7F;
            this.cbtnHomePageProtectionVisible.Name = "cbtnHomePageProtectionVisible";
            this.cbtnHomePageProtectionVisible.NormalFont = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbtnHomePageProtectionVisible.NormalForeColor = System.Drawing.Color.Black;
            this.cbtnHomePageProtectionVisible.NormalIcon = null;
            this.cbtnHomePageProtectionVisible.RightImage = global::AdvancedSystemProtector.Properties.Resources.enable_right;
            this.cbtnHomePageProtectionVisible.Size = new System.Drawing.Size(100, 22);
            this.cbtnHomePageProtectionVisible.TabIndex = 77;
            this.cbtnHomePageProtectionVisible.TabStop = false;
            this.cbtnHomePageProtectionVisible.Text = "Enabled";
            this.cbtnHomePageProtectionVisible.TextLeft = 25F;
            this.cbtnHomePageProtectionVisible.TextTop = 3F;
            this.cbtnHomePageProtectionVisible.ThreePartImage = true;
            this.cbtnHomePageProtectionVisible.UseIconLeft = false;
            this.cbtnHomePageProtectionVisible.UseIconTop = false;
            this.cbtnHomePageProtectionVisible.UseTextLeft = true;
            this.cbtnHomePageProtectionVisible.UseTextTop = true;
            this.cbtnHomePageProtectionVisible.Click += new System.EventHandler(this.cbtnHomePageProtectionVisible_Click);
            // 
            // lblIEHomeProtection
            // 
            this.lblIEHomeProtection.AlternateFont = null;
            this.lblIEHomeProtection.AutoSize = true;
            this.lblIEHomeProtection.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblIEHomeProtection.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblIEHomeProtection.Location = new System.Drawing.Point(9, 5);
            this.lblIEHomeProtection.MainFont = null;
            this.lblIEHomeProtection.Name = "lblIEHomeProtection";
            this.lblIEHomeProtection.Size = new System.Drawing.Size(219, 18);
            this.lblIEHomeProtection.TabIndex = 76;
            this.lblIEHomeProtection.Text = "IE Default Home Page Protection";
            this.lblIEHomeProtection.UseCompatibleTextRendering = true;
            // 
            // pnlIEHomeButtons
            // 
            this.pnlIEHomeButtons.BackColor = System.Drawing.Color.Transparent;
            this.pnlIEHomeButtons.BackColor2 = System.Drawing.Color.Transparent;
            this.pnlIEHomeButtons.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.btn_bg;
            this.pnlIEHomeButtons.BorderColor = System.Drawing.Color.DarkGray;
            this.pnlIEHomeButtons.Controls.Add(this.cbtnRemoveIEHomeEvents);
            this.pnlIEHomeButtons.GradientMode = LinearGradientMode.Vertical;
            this.pnlIEHomeButtons.Location = new System.Drawing.Point(-12, 332);
            this.pnlIEHomeButtons.Name = "pnlIEHomeButtons";
            this.pnlIEHomeButtons.Size = new System.Drawing.Size(773, 56);
            this.pnlIEHomeButtons.TabIndex = 70;
            // 
            // cbtnRemoveIEHomeEvents
            // 
            this.cbtnRemoveIEHomeEvents.DecreaseFontSizeAccordingToContent = true;
            this.cbtnRemoveIEHomeEvents.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cbtnRemoveIEHomeEvents.DisabledFont = null;
            this.cbtnRemoveIEHomeEvents.DisabledForeColor = System.Drawing.Color.Black;
            this.cbtnRemoveIEHomeEvents.DisabledIcon = null;
            this.cbtnRemoveIEHomeEvents.DownFont = null;
            this.cbtnRemoveIEHomeEvents.DownForeColor = System.Drawing.Color.White;
            this.cbtnRemoveIEHomeEvents.DownIcon = null;
            this.cbtnRemoveIEHomeEvents.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cbtnRemoveIEHomeEvents.ForeColor = System.Drawing.Color.White;
            this.cbtnRemoveIEHomeEvents.HoverFont = null;
            this.cbtnRemoveIEHomeEvents.HoverForeColor = System.Drawing.Color.White;
            this.cbtnRemoveIEHomeEvents.HoverIcon = null;
            this.cbtnRemoveIEHomeEvents.IconLeft = 0F;
            this.cbtnRemoveIEHomeEvents.IconTop = 0F;
            this.cbtnRemoveIEHomeEvents.ImageContainsDisableImage = true;
            this.cbtnRemoveIEHomeEvents.LeftImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_left;
            this.cbtnRemoveIEHomeEvents.Location = new System.Drawing.Point(652, 14);
            this.cbtnRemoveIEHomeEvents.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_middle;
            this.cbtnRemoveIEHomeEvents.MinimumFontSize = 7F;
            this.cbtnRemoveIEHomeEvents.Name = "cbtnRemoveIEHomeEvents";
            this.cbtnRemoveIEHomeEvents.NormalFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.cbtnRemoveIEHomeEvents.NormalForeColor = System.Drawing.Color.White;
            this.cbtnRemoveIEHomeEvents.NormalIcon = null;
            this.cbtnRemoveIEHomeEvents.RightImage = global::AdvancedSystemProtector.Properties.Resources.greenbtn_right;
            this.cbtnRemoveIEHomeEvents.Size = new System.Drawing.Size(100, 28);
            this.cbtnRemoveIEHomeEvents.TabIndex = 22;
            this.cbtnRemoveIEHomeEvents.TabStop = false;
            this.cbtnRemoveIEHomeEvents.Text = "Allow";
            this.cbtnRemoveIEHomeEvents.TextLeft = 0F;
            this.cbtnRemoveIEHomeEvents.TextTop = 0F;
            this.cbtnRemoveIEHomeEvents.ThreePartImage = true;
            this.cbtnRemoveIEHomeEvents.UseIconLeft = false;
            this.cbtnRemoveIEHomeEvents.UseIconTop = false;
            this.cbtnRemoveIEHomeEvents.UseTextLeft = false;
            this.cbtnRemoveIEHomeEvents.UseTextTop = false;
            this.cbtnRemoveIEHomeEvents.Click += new System.EventHandler(this.cbtnRemoveHomePageEventListItem_Click);
            // 
            // tabStartupManager
            // 
            this.tabStartupManager.Location = new System.Drawing.Point(4, 22);
            this.tabStartupManager.Name = "tabStartupManager";
            this.tabStartupManager.Padding = new System.Windows.Forms.Padding(3);
            this.tabStartupManager.Size = new System.Drawing.Size(752, 371);
            this.tabStartupManager.TabIndex = 8;
            this.tabStartupManager.Text = "Startup Manager";
            this.tabStartupManager.UseVisualStyleBackColor = true;
            // 
            // ucShields
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.cbtnBrowserCleaner);
            this.Controls.Add(this.cbtnStartupManager);
            this.Controls.Add(this.cbtnHomePageProtection);
            this.Controls.Add(this.cbtnShields);
            this.Controls.Add(this.picSeparator);
            this.Controls.Add(this.cTabShields);
            this.Name = "ucShields";
            this.Size = new System.Drawing.Size(758, 434);
            ((System.ComponentModel.ISupportInitialize)(this.fswHostFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSeparator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnBrowserCleaner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnStartupManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnHomePageProtection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnShields)).EndInit();
            this.cTabShields.ResumeLayout(false);
            this.tabHostFile.ResumeLayout(false);
            this.tabHostFile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvHostFileEvents)).EndInit();
            this.pnlHostFileHeader.ResumeLayout(false);
            this.pnlHostFileHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnHostFileBlockerVisible)).EndInit();
            this.pnlHostFileButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbtnRemoveHostFileEvents)).EndInit();
            this.tabIEHome.ResumeLayout(false);
            this.tabIEHome.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvIEHomeEvents)).EndInit();
            this.pnlIEHomeHeader.ResumeLayout(false);
            this.pnlIEHomeHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnHomePageProtectionVisible)).EndInit();
            this.pnlIEHomeButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbtnRemoveIEHomeEvents)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.IO.FileSystemWatcher fswHostFile;
        public System.Windows.Forms.cTab cTabShields;
        private System.Windows.Forms.TabPage tabHostFile;
        private System.Windows.Forms.DataGridView dgvHostFileEvents;
        private CustomPanel pnlHostFileHeader;
        private System.Windows.Forms.cLabel lblHostFileMonitor;
        private CustomPanel pnlHostFileButtons;
        private System.Windows.Forms.cMultiResButton cbtnRemoveHostFileEvents;
        private System.Windows.Forms.TabPage tabIEHome;
        private CustomPanel pnlIEHomeHeader;
        private System.Windows.Forms.cLabel lblIEHomeProtection;
        private CustomPanel pnlIEHomeButtons;
        private System.Windows.Forms.cMultiResButton cbtnRemoveIEHomeEvents;
        private System.Windows.Forms.cMultiResTabButton cbtnHomePageProtection;
        private System.Windows.Forms.cMultiResTabButton cbtnShields;
        private System.Windows.Forms.PictureBox picSeparator;
        private System.Windows.Forms.cMultiResButton cbtnHostFileBlockerVisible;
        private System.Windows.Forms.cMultiResButton cbtnHomePageProtectionVisible;
        private System.Windows.Forms.cLabel lblHostFileListInfo;
        private System.Windows.Forms.cLabel lblIEHomeListInfo;
        private System.Windows.Forms.DataGridView dgvIEHomeEvents;
        private System.Windows.Forms.cMultiResTabButton cbtnStartupManager;
        private System.Windows.Forms.TabPage tabStartupManager;
        private System.Windows.Forms.cMultiResTabButton cbtnBrowserCleaner;
    }
}
