/*
 * Shows the findings of one scan category in a borderless dialog, split by scan area into three
 * read-only grids on three tabs. The caller fills CurrentItems before the form loads.
 * LoadResultItems then rebuilds three DataTables from the first dictionary entry, binds them and
 * enables each side button only when its table has rows. Every table holds display text in column
 * 0 and the cFoundItems object in column 1. The right-click menu reads column 1 of the current row
 * and raises eReportFPWindow_event with that item.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Security.Policy;
using System.Windows.Forms;

using AdvancedSystemProtector.Properties;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Linq;

#endregion

namespace AdvancedSystemProtector
{
	public class frmViewDetails: Form
	{
		#region Delegates

		/// <summary>
		/// Signature for subscribers that receive the cFoundItems behind the grid row chosen
		/// through the context menu.
		/// </summary>
		public delegate void delReportFPWindow(object sender, cFoundItems oitems);

		#endregion

		#region Fields

		private CUtils m_ClassUtils;

		/// <summary>
		/// Keyed by category name; only the list under the first key is ever shown.
		/// </summary>
		public Dictionary<string, List<cFoundItems>> m_CurrentItems;

		/// <summary>
		/// Rows for items found in the Cookies area, bound to dgFileSystem on tab 0.
		/// </summary>
		private DataTable m_FileSystemDataTable;
		/// <summary>
		/// Rows for Registry and RegistryValueData items, bound to dgRegistry on tab 2.
		/// </summary>
		private DataTable m_RegistryDataTable;
		/// <summary>
		/// Rows for FileSystem and Memory items, bound to dgRegistryValue on tab 1.
		/// </summary>
		private DataTable m_RegistryValueDataTable;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.cMultiResTabButton btnThreatFound_FilesFolders;
		private System.Windows.Forms.cMultiResTabButton btnThreatFound_RegEntries;
		private System.Windows.Forms.cMultiResTabButton btnThreatFound_Other;
		private System.Windows.Forms.cTab TabThreats;
		private System.Windows.Forms.TabPage tabRegistryValue;
		private System.Windows.Forms.TabPage tabRegistry;
		private System.Windows.Forms.cLabel lblCategoryName;
		private System.Windows.Forms.cLabel lblRegistryValueDataName;
		private System.Windows.Forms.cLabel lblRegistryValueListName;
		private System.Windows.Forms.cButton cbtnExit;
		private System.Windows.Forms.TabPage tabFileSystem;
		private System.Windows.Forms.DataGridView dgFileSystem;
		private System.Windows.Forms.DataGridView dgRegistryValue;
		private System.Windows.Forms.DataGridView dgRegistry;
		private System.Windows.Forms.ContextMenuStrip ctmDataGrid;
		private System.Windows.Forms.ToolStripMenuItem tsiOpenFileLocation;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// LoadStrings runs after InitializeComponent because it sets text on controls the designer
		/// code creates.
		/// </summary>
		public frmViewDetails()
		{
			InitializeComponent();
			m_ClassUtils = new CUtils();
			m_CurrentItems = new Dictionary<string, List<cFoundItems>>();
			m_FileSystemDataTable = new DataTable();
			m_RegistryDataTable = new DataTable();
			m_RegistryValueDataTable = new DataTable();
			LoadStrings();
		}

		#endregion

		#region Public Events

		public event delReportFPWindow eReportFPWindow_event;

		#endregion

		#region Public Properties

		public Dictionary<string, List<cFoundItems>> CurrentItems
		{
			get => m_CurrentItems;
			set => m_CurrentItems = value;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Tables are checked in tab order 0, 1, 2, and the first with rows is selected. If all are
		/// empty, tab 0 is used. The row counts are only valid after LoadResultItems has filled the
		/// tables.
		/// </summary>
		private void frmViewDetails_Load(object sender, EventArgs e)
		{
			LoadResultItems();

			if (m_FileSystemDataTable.Rows.Count > 0)
			{
				//select the tab
				TabThreats.SelectedIndex = 0;
				btnThreatFound_FilesFolders.Checked = true;

				return;
			}

			if (m_RegistryValueDataTable.Rows.Count > 0)
			{
				//select the tab
				TabThreats.SelectedIndex = 1;
				btnThreatFound_RegEntries.Checked = true;

				return;
			}

			if (m_RegistryDataTable.Rows.Count > 0)
			{
				//select the tab
				TabThreats.SelectedIndex = 2;
				btnThreatFound_Other.Checked = true;

				return;
			}

			TabThreats.SelectedIndex = 0;
			btnThreatFound_FilesFolders.Checked = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ctmDataGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsiOpenFileLocation = new System.Windows.Forms.ToolStripMenuItem();
            this.cbtnExit = new System.Windows.Forms.cButton();
            this.lblRegistryValueListName = new System.Windows.Forms.cLabel();
            this.lblRegistryValueDataName = new System.Windows.Forms.cLabel();
            this.lblCategoryName = new System.Windows.Forms.cLabel();
            this.btnThreatFound_Other = new System.Windows.Forms.cMultiResTabButton();
            this.btnThreatFound_RegEntries = new System.Windows.Forms.cMultiResTabButton();
            this.btnThreatFound_FilesFolders = new System.Windows.Forms.cMultiResTabButton();
            this.TabThreats = new System.Windows.Forms.cTab();
            this.tabFileSystem = new System.Windows.Forms.TabPage();
            this.dgFileSystem = new System.Windows.Forms.DataGridView();
            this.tabRegistryValue = new System.Windows.Forms.TabPage();
            this.dgRegistryValue = new System.Windows.Forms.DataGridView();
            this.tabRegistry = new System.Windows.Forms.TabPage();
            this.dgRegistry = new System.Windows.Forms.DataGridView();
            this.ctmDataGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbtnExit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnThreatFound_Other)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnThreatFound_RegEntries)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnThreatFound_FilesFolders)).BeginInit();
            this.TabThreats.SuspendLayout();
            this.tabFileSystem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgFileSystem)).BeginInit();
            this.tabRegistryValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRegistryValue)).BeginInit();
            this.tabRegistry.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRegistry)).BeginInit();
            this.SuspendLayout();
            // 
            // ctmDataGrid
            // 
            this.ctmDataGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsiOpenFileLocation});
            this.ctmDataGrid.Name = "cMultiContextMenu1";
            this.ctmDataGrid.Size = new System.Drawing.Size(183, 26);
            // 
            // tsiOpenFileLocation
            // 
            this.tsiOpenFileLocation.Name = "tsiOpenFileLocation";
            this.tsiOpenFileLocation.Size = new System.Drawing.Size(182, 22);
            this.tsiOpenFileLocation.Text = "Open File Location";
            this.tsiOpenFileLocation.Click += new System.EventHandler(this.tsiOpenFileLocation_Click);
            // 
            // cbtnExit
            // 
            this.cbtnExit.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cbtnExit.DisabledFont = null;
            this.cbtnExit.DisabledForeColor = System.Drawing.Color.Empty;
            this.cbtnExit.DisabledIcon = null;
            this.cbtnExit.DisabledImage = null;
            this.cbtnExit.DownFont = null;
            this.cbtnExit.DownForeColor = System.Drawing.Color.Empty;
            this.cbtnExit.DownIcon = null;
            this.cbtnExit.DownImage = global::AdvancedSystemProtector.Properties.Resources.btn_close_d;
            this.cbtnExit.HoverFont = null;
            this.cbtnExit.HoverForeColor = System.Drawing.Color.Empty;
            this.cbtnExit.HoverIcon = null;
            this.cbtnExit.HoverImage = global::AdvancedSystemProtector.Properties.Resources.btn_close_h;
            this.cbtnExit.IconLeft = 0F;
            this.cbtnExit.IconTop = 0F;
            this.cbtnExit.Location = new System.Drawing.Point(677, 6);
            this.cbtnExit.Name = "cbtnExit";
            this.cbtnExit.NormalFont = null;
            this.cbtnExit.NormalForeColor = System.Drawing.Color.Empty;
            this.cbtnExit.NormalIcon = null;
            this.cbtnExit.NormalImage = global::AdvancedSystemProtector.Properties.Resources.btn_close_n;
            this.cbtnExit.Size = new System.Drawing.Size(31, 17);
            this.cbtnExit.TabIndex = 7;
            this.cbtnExit.TabStop = false;
            this.cbtnExit.TextLeft = 0F;
            this.cbtnExit.TextTop = 0F;
            this.cbtnExit.UseIconLeft = false;
            this.cbtnExit.UseIconTop = false;
            this.cbtnExit.UseTextLeft = false;
            this.cbtnExit.UseTextTop = false;
            this.cbtnExit.Click += new System.EventHandler(this.cbtnExit_Click);
            // 
            // lblRegistryValueListName
            // 
            this.lblRegistryValueListName.AlternateFont = null;
            this.lblRegistryValueListName.BackColor = System.Drawing.Color.Transparent;
            this.lblRegistryValueListName.Font = new System.Drawing.Font("Verdana", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblRegistryValueListName.ForeColor = System.Drawing.Color.White;
            this.lblRegistryValueListName.Location = new System.Drawing.Point(402, 16);
            this.lblRegistryValueListName.MainFont = null;
            this.lblRegistryValueListName.Name = "lblRegistryValueListName";
            this.lblRegistryValueListName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblRegistryValueListName.Size = new System.Drawing.Size(255, 23);
            this.lblRegistryValueListName.TabIndex = 6;
            this.lblRegistryValueListName.Text = "cLabel1";
            this.lblRegistryValueListName.UseCompatibleTextRendering = true;
            // 
            // lblRegistryValueDataName
            // 
            this.lblRegistryValueDataName.AlternateFont = null;
            this.lblRegistryValueDataName.AutoSize = true;
            this.lblRegistryValueDataName.BackColor = System.Drawing.Color.Transparent;
            this.lblRegistryValueDataName.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblRegistryValueDataName.ForeColor = System.Drawing.Color.FromArgb(210, 210, 210);
            this.lblRegistryValueDataName.Location = new System.Drawing.Point(74, 31);
            this.lblRegistryValueDataName.MainFont = null;
            this.lblRegistryValueDataName.Name = "lblRegistryValueDataName";
            this.lblRegistryValueDataName.Size = new System.Drawing.Size(33, 18);
            this.lblRegistryValueDataName.TabIndex = 5;
            this.lblRegistryValueDataName.Text = "cLabel1";
            this.lblRegistryValueDataName.UseCompatibleTextRendering = true;
            // 
            // lblCategoryName
            // 
            this.lblCategoryName.AlternateFont = null;
            this.lblCategoryName.AutoSize = true;
            this.lblCategoryName.BackColor = System.Drawing.Color.Transparent;
            this.lblCategoryName.Font = new System.Drawing.Font("Verdana", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblCategoryName.ForeColor = System.Drawing.Color.White;
            this.lblCategoryName.Location = new System.Drawing.Point(74, 9);
            this.lblCategoryName.MainFont = null;
            this.lblCategoryName.Name = "lblCategoryName";
            this.lblCategoryName.Size = new System.Drawing.Size(66, 22);
            this.lblCategoryName.TabIndex = 4;
            this.lblCategoryName.Text = "cLabel1";
            this.lblCategoryName.UseCompatibleTextRendering = true;
            // 
            // btnThreatFound_Other
            // 
            this.btnThreatFound_Other.BorderColor = System.Drawing.Color.Empty;
            this.btnThreatFound_Other.BorderWidth = 0;
            this.btnThreatFound_Other.Checked = false;
            this.btnThreatFound_Other.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnThreatFound_Other.DisabledFont = null;
            this.btnThreatFound_Other.DisabledForeColor = System.Drawing.Color.Silver;
            this.btnThreatFound_Other.DisabledIcon = null;
            this.btnThreatFound_Other.DisabledImage = null;
            this.btnThreatFound_Other.DownFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_Other.DownForeColor = System.Drawing.Color.Black;
            this.btnThreatFound_Other.DownHeight = 50;
            this.btnThreatFound_Other.DownIcon = null;
            this.btnThreatFound_Other.DownImage = null;
            this.btnThreatFound_Other.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_Other.ForeColor = System.Drawing.Color.White;
            this.btnThreatFound_Other.GroupName = null;
            this.btnThreatFound_Other.HoverFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_Other.HoverForeColor = System.Drawing.Color.White;
            this.btnThreatFound_Other.HoverIcon = null;
            this.btnThreatFound_Other.HoverImage = null;
            this.btnThreatFound_Other.IconLeft = 0F;
            this.btnThreatFound_Other.IconTop = 0F;
            this.btnThreatFound_Other.ImageContainsDisableImage = false;
            this.btnThreatFound_Other.IncreaseBottom = 0;
            this.btnThreatFound_Other.IncreaseTop = 0;
            this.btnThreatFound_Other.LeftImage = null;
            this.btnThreatFound_Other.Location = new System.Drawing.Point(27, 141);
            this.btnThreatFound_Other.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.left_tab_result;
            this.btnThreatFound_Other.Name = "btnThreatFound_Other";
            this.btnThreatFound_Other.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_Other.NormalForeColor = System.Drawing.Color.White;
            this.btnThreatFound_Other.NormalHeight = 33;
            this.btnThreatFound_Other.NormalIcon = null;
            this.btnThreatFound_Other.NormalImage = null;
            this.btnThreatFound_Other.RightImage = null;
            this.btnThreatFound_Other.Size = new System.Drawing.Size(152, 33);
            this.btnThreatFound_Other.SubHeading = "";
            this.btnThreatFound_Other.SubHeadingDisabledFont = null;
            this.btnThreatFound_Other.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_Other.SubHeadingDisplay = false;
            this.btnThreatFound_Other.SubHeadingDownFont = null;
            this.btnThreatFound_Other.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_Other.SubHeadingHoverFont = null;
            this.btnThreatFound_Other.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_Other.SubHeadingNormalFont = null;
            this.btnThreatFound_Other.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_Other.SubHeadingTextLeft = 0F;
            this.btnThreatFound_Other.SubHeadingTextTop = 0F;
            this.btnThreatFound_Other.SubHeadingUseTextLeft = false;
            this.btnThreatFound_Other.SubHeadingUseTextTop = false;
            this.btnThreatFound_Other.TabIndex = 2;
            this.btnThreatFound_Other.TabStop = false;
            this.btnThreatFound_Other.Text = "Arial";
            this.btnThreatFound_Other.TextLeft = 0F;
            this.btnThreatFound_Other.TextTop = 0F;
            this.btnThreatFound_Other.ThreePartImage = false;
            this.btnThreatFound_Other.UseIconLeft = false;
            this.btnThreatFound_Other.UseIconTop = false;
            this.btnThreatFound_Other.UseTextLeft = false;
            this.btnThreatFound_Other.UseTextTop = false;
            this.btnThreatFound_Other.Click += new System.EventHandler(this.btnThreatFound_Other_Click);
            // 
            // btnThreatFound_RegEntries
            // 
            this.btnThreatFound_RegEntries.BorderColor = System.Drawing.Color.Empty;
            this.btnThreatFound_RegEntries.BorderWidth = 0;
            this.btnThreatFound_RegEntries.Checked = false;
            this.btnThreatFound_RegEntries.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnThreatFound_RegEntries.DisabledFont = null;
            this.btnThreatFound_RegEntries.DisabledForeColor = System.Drawing.Color.Silver;
            this.btnThreatFound_RegEntries.DisabledIcon = null;
            this.btnThreatFound_RegEntries.DisabledImage = null;
            this.btnThreatFound_RegEntries.DownFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_RegEntries.DownForeColor = System.Drawing.Color.Black;
            this.btnThreatFound_RegEntries.DownHeight = 33;
            this.btnThreatFound_RegEntries.DownIcon = null;
            this.btnThreatFound_RegEntries.DownImage = null;
            this.btnThreatFound_RegEntries.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_RegEntries.ForeColor = System.Drawing.Color.White;
            this.btnThreatFound_RegEntries.GroupName = null;
            this.btnThreatFound_RegEntries.HoverFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_RegEntries.HoverForeColor = System.Drawing.Color.White;
            this.btnThreatFound_RegEntries.HoverIcon = null;
            this.btnThreatFound_RegEntries.HoverImage = null;
            this.btnThreatFound_RegEntries.IconLeft = 0F;
            this.btnThreatFound_RegEntries.IconTop = 0F;
            this.btnThreatFound_RegEntries.ImageContainsDisableImage = false;
            this.btnThreatFound_RegEntries.IncreaseBottom = 0;
            this.btnThreatFound_RegEntries.IncreaseTop = 0;
            this.btnThreatFound_RegEntries.LeftImage = null;
            this.btnThreatFound_RegEntries.Location = new System.Drawing.Point(27, 108);
            this.btnThreatFound_RegEntries.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.left_tab_result;
            this.btnThreatFound_RegEntries.Name = "btnThreatFound_RegEntries";
            this.btnThreatFound_RegEntries.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_RegEntries.NormalForeColor = System.Drawing.Color.White;
            this.btnThreatFound_RegEntries.NormalHeight = 33;
            this.btnThreatFound_RegEntries.NormalIcon = null;
            this.btnThreatFound_RegEntries.NormalImage = null;
            this.btnThreatFound_RegEntries.RightImage = null;
            this.btnThreatFound_RegEntries.Size = new System.Drawing.Size(152, 33);
            this.btnThreatFound_RegEntries.SubHeading = "";
            this.btnThreatFound_RegEntries.SubHeadingDisabledFont = null;
            this.btnThreatFound_RegEntries.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_RegEntries.SubHeadingDisplay = false;
            this.btnThreatFound_RegEntries.SubHeadingDownFont = null;
            this.btnThreatFound_RegEntries.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_RegEntries.SubHeadingHoverFont = null;
            this.btnThreatFound_RegEntries.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_RegEntries.SubHeadingNormalFont = null;
            this.btnThreatFound_RegEntries.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_RegEntries.SubHeadingTextLeft = 0F;
            this.btnThreatFound_RegEntries.SubHeadingTextTop = 0F;
            this.btnThreatFound_RegEntries.SubHeadingUseTextLeft = false;
            this.btnThreatFound_RegEntries.SubHeadingUseTextTop = false;
            this.btnThreatFound_RegEntries.TabIndex = 1;
            this.btnThreatFound_RegEntries.TabStop = false;
            this.btnThreatFound_RegEntries.Text = "REGISTRY ENTRIES";
            this.btnThreatFound_RegEntries.TextLeft = 0F;
            this.btnThreatFound_RegEntries.TextTop = 0F;
            this.btnThreatFound_RegEntries.ThreePartImage = false;
            this.btnThreatFound_RegEntries.UseIconLeft = false;
            this.btnThreatFound_RegEntries.UseIconTop = false;
            this.btnThreatFound_RegEntries.UseTextLeft = false;
            this.btnThreatFound_RegEntries.UseTextTop = false;
            this.btnThreatFound_RegEntries.Click += new System.EventHandler(this.btnThreatFound_RegEntries_Click);
            // 
            // btnThreatFound_FilesFolders
            // 
            this.btnThreatFound_FilesFolders.BorderColor = System.Drawing.Color.Empty;
            this.btnThreatFound_FilesFolders.BorderWidth = 0;
            this.btnThreatFound_FilesFolders.Checked = false;
            this.btnThreatFound_FilesFolders.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnThreatFound_FilesFolders.DisabledFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_FilesFolders.DisabledForeColor = System.Drawing.Color.Silver;
            this.btnThreatFound_FilesFolders.DisabledIcon = null;
            this.btnThreatFound_FilesFolders.DisabledImage = null;
            this.btnThreatFound_FilesFolders.DownFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_FilesFolders.DownForeColor = System.Drawing.Color.Black;
            this.btnThreatFound_FilesFolders.DownHeight = 50;
            this.btnThreatFound_FilesFolders.DownIcon = null;
            this.btnThreatFound_FilesFolders.DownImage = null;
            this.btnThreatFound_FilesFolders.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_FilesFolders.ForeColor = System.Drawing.Color.White;
            this.btnThreatFound_FilesFolders.GroupName = null;
            this.btnThreatFound_FilesFolders.HoverFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_FilesFolders.HoverForeColor = System.Drawing.Color.White;
            this.btnThreatFound_FilesFolders.HoverIcon = null;
            this.btnThreatFound_FilesFolders.HoverImage = null;
            this.btnThreatFound_FilesFolders.IconLeft = 0F;
            this.btnThreatFound_FilesFolders.IconTop = 0F;
            this.btnThreatFound_FilesFolders.ImageContainsDisableImage = false;
            this.btnThreatFound_FilesFolders.IncreaseBottom = 0;
            this.btnThreatFound_FilesFolders.IncreaseTop = 0;
            this.btnThreatFound_FilesFolders.LeftImage = null;
            this.btnThreatFound_FilesFolders.Location = new System.Drawing.Point(27, 75);
            this.btnThreatFound_FilesFolders.MiddleImage = global::AdvancedSystemProtector.Properties.Resources.left_tab_result;
            this.btnThreatFound_FilesFolders.Name = "btnThreatFound_FilesFolders";
            this.btnThreatFound_FilesFolders.NormalFont = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnThreatFound_FilesFolders.NormalForeColor = System.Drawing.Color.White;
            this.btnThreatFound_FilesFolders.NormalHeight = 33;
            this.btnThreatFound_FilesFolders.NormalIcon = null;
            this.btnThreatFound_FilesFolders.NormalImage = null;
            this.btnThreatFound_FilesFolders.RightImage = null;
            this.btnThreatFound_FilesFolders.Size = new System.Drawing.Size(152, 33);
            this.btnThreatFound_FilesFolders.SubHeading = "";
            this.btnThreatFound_FilesFolders.SubHeadingDisabledFont = null;
            this.btnThreatFound_FilesFolders.SubHeadingDisabledForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_FilesFolders.SubHeadingDisplay = false;
            this.btnThreatFound_FilesFolders.SubHeadingDownFont = null;
            this.btnThreatFound_FilesFolders.SubHeadingDownForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_FilesFolders.SubHeadingHoverFont = null;
            this.btnThreatFound_FilesFolders.SubHeadingHoverForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_FilesFolders.SubHeadingNormalFont = null;
            this.btnThreatFound_FilesFolders.SubHeadingNormalForeColor = System.Drawing.Color.Empty;
            this.btnThreatFound_FilesFolders.SubHeadingTextLeft = 0F;
            this.btnThreatFound_FilesFolders.SubHeadingTextTop = 0F;
            this.btnThreatFound_FilesFolders.SubHeadingUseTextLeft = false;
            this.btnThreatFound_FilesFolders.SubHeadingUseTextTop = false;
            this.btnThreatFound_FilesFolders.TabIndex = 0;
            this.btnThreatFound_FilesFolders.TabStop = false;
            this.btnThreatFound_FilesFolders.Text = "FILES FOLDERS";
            this.btnThreatFound_FilesFolders.TextLeft = 0F;
            this.btnThreatFound_FilesFolders.TextTop = 0F;
            this.btnThreatFound_FilesFolders.ThreePartImage = false;
            this.btnThreatFound_FilesFolders.UseIconLeft = false;
            this.btnThreatFound_FilesFolders.UseIconTop = false;
            this.btnThreatFound_FilesFolders.UseTextLeft = false;
            this.btnThreatFound_FilesFolders.UseTextTop = false;
            this.btnThreatFound_FilesFolders.Click += new System.EventHandler(this.btnThreatFound_FilesFolders_Click);
            // 
            // TabThreats
            // 
            this.TabThreats.Controls.Add(this.tabFileSystem);
            this.TabThreats.Controls.Add(this.tabRegistryValue);
            this.TabThreats.Controls.Add(this.tabRegistry);
            this.TabThreats.Location = new System.Drawing.Point(179, 52);
            this.TabThreats.Name = "TabThreats";
            this.TabThreats.SelectedIndex = 0;
            this.TabThreats.Size = new System.Drawing.Size(528, 335);
            this.TabThreats.TabIndex = 3;
            // 
            // tabFileSystem
            // 
            this.tabFileSystem.BackColor = System.Drawing.Color.White;
            this.tabFileSystem.Controls.Add(this.dgFileSystem);
            this.tabFileSystem.Location = new System.Drawing.Point(4, 24);
            this.tabFileSystem.Name = "tabFileSystem";
            this.tabFileSystem.Padding = new System.Windows.Forms.Padding(3);
            this.tabFileSystem.Size = new System.Drawing.Size(520, 307);
            this.tabFileSystem.TabIndex = 0;
            this.tabFileSystem.Text = "tabPage1";
            this.tabFileSystem.UseVisualStyleBackColor = true;
            // 
            // dgFileSystem
            // 
            this.dgFileSystem.AllowUserToAddRows = false;
            this.dgFileSystem.AllowUserToDeleteRows = false;
            this.dgFileSystem.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.dgFileSystem.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dgFileSystem.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgFileSystem.BackgroundColor = System.Drawing.Color.FromArgb(247, 247, 247);
            this.dgFileSystem.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgFileSystem.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgFileSystem.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgFileSystem.ColumnHeadersVisible = false;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgFileSystem.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgFileSystem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgFileSystem.Location = new System.Drawing.Point(3, 3);
            this.dgFileSystem.Name = "dgFileSystem";
            this.dgFileSystem.ReadOnly = true;
            this.dgFileSystem.RowHeadersVisible = false;
            this.dgFileSystem.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgFileSystem.Size = new System.Drawing.Size(514, 301);
            this.dgFileSystem.TabIndex = 0;
            this.dgFileSystem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgFileSystem_MouseDown);
            this.dgFileSystem.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.tlReportItems_DataBindingComplete);
            // 
            // tabRegistryValue
            // 
            this.tabRegistryValue.BackColor = System.Drawing.Color.White;
            this.tabRegistryValue.Controls.Add(this.dgRegistryValue);
            this.tabRegistryValue.Location = new System.Drawing.Point(4, 24);
            this.tabRegistryValue.Name = "tabRegistryValue";
            this.tabRegistryValue.Padding = new System.Windows.Forms.Padding(3);
            this.tabRegistryValue.Size = new System.Drawing.Size(520, 307);
            this.tabRegistryValue.TabIndex = 1;
            this.tabRegistryValue.Text = "tabRegValue";
            this.tabRegistryValue.UseVisualStyleBackColor = true;
            // 
            // dgRegistryValue
            // 
            this.dgRegistryValue.AllowUserToAddRows = false;
            this.dgRegistryValue.AllowUserToDeleteRows = false;
            this.dgRegistryValue.AllowUserToResizeColumns = false;
            this.dgRegistryValue.AllowUserToResizeRows = false;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.dgRegistryValue.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dgRegistryValue.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgRegistryValue.BackgroundColor = System.Drawing.Color.FromArgb(247, 247, 247);
            this.dgRegistryValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgRegistryValue.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgRegistryValue.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dgRegistryValue.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgRegistryValue.ColumnHeadersVisible = false;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgRegistryValue.DefaultCellStyle = dataGridViewCellStyle5;
            this.dgRegistryValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgRegistryValue.Location = new System.Drawing.Point(3, 3);
            this.dgRegistryValue.Name = "dgRegistryValue";
            this.dgRegistryValue.ReadOnly = true;
            this.dgRegistryValue.RowHeadersVisible = false;
            this.dgRegistryValue.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgRegistryValue.Size = new System.Drawing.Size(514, 301);
            this.dgRegistryValue.TabIndex = 1;
            this.dgRegistryValue.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgFileSystem_MouseDown);
            this.dgRegistryValue.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.tlReportItems_DataBindingComplete);
            // 
            // tabRegistry
            // 
            this.tabRegistry.BackColor = System.Drawing.Color.White;
            this.tabRegistry.Controls.Add(this.dgRegistry);
            this.tabRegistry.Location = new System.Drawing.Point(4, 24);
            this.tabRegistry.Name = "tabRegistry";
            this.tabRegistry.Size = new System.Drawing.Size(520, 307);
            this.tabRegistry.TabIndex = 2;
            this.tabRegistry.Text = "tabPage1";
            this.tabRegistry.UseVisualStyleBackColor = true;
            // 
            // dgRegistry
            // 
            this.dgRegistry.AllowUserToAddRows = false;
            this.dgRegistry.AllowUserToDeleteRows = false;
            this.dgRegistry.AllowUserToResizeRows = false;
            this.dgRegistry.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgRegistry.BackgroundColor = System.Drawing.Color.FromArgb(247, 247, 247);
            this.dgRegistry.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgRegistry.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dgRegistry.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgRegistry.ColumnHeadersVisible = false;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgRegistry.DefaultCellStyle = dataGridViewCellStyle6;
            this.dgRegistry.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgRegistry.Location = new System.Drawing.Point(0, 0);
            this.dgRegistry.Name = "dgRegistry";
            this.dgRegistry.ReadOnly = true;
            this.dgRegistry.RowHeadersVisible = false;
            this.dgRegistry.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgRegistry.Size = new System.Drawing.Size(520, 307);
            this.dgRegistry.TabIndex = 1;
            this.dgRegistry.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgFileSystem_MouseDown);
            this.dgRegistry.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.tlReportItems_DataBindingComplete);
            // 
            // frmViewDetails
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::AdvancedSystemProtector.Properties.Resources.result_screen;
            this.ClientSize = new System.Drawing.Size(726, 410);
            this.Controls.Add(this.cbtnExit);
            this.Controls.Add(this.lblRegistryValueListName);
            this.Controls.Add(this.lblRegistryValueDataName);
            this.Controls.Add(this.lblCategoryName);
            this.Controls.Add(this.btnThreatFound_Other);
            this.Controls.Add(this.btnThreatFound_RegEntries);
            this.Controls.Add(this.btnThreatFound_FilesFolders);
            this.Controls.Add(this.TabThreats);
            this.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmViewDetails";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmViewDetails";
            this.Load += new System.EventHandler(this.frmViewDetails_Load);
            this.ctmDataGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cbtnExit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnThreatFound_Other)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnThreatFound_RegEntries)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnThreatFound_FilesFolders)).EndInit();
            this.TabThreats.ResumeLayout(false);
            this.tabFileSystem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgFileSystem)).EndInit();
            this.tabRegistryValue.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgRegistryValue)).EndInit();
            this.tabRegistry.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgRegistry)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		/// <summary>
		/// Does nothing when CurrentItems is empty. Any exception is logged through WriteToFile
		/// instead of thrown, so the form can show with only some grids filled.
		/// </summary>
		public void LoadResultItems()
		{
			try
			{
				if (CurrentItems.Count > 0)
				{
					lblCategoryName.Text = CurrentItems.First().Key;
					// Uses the Category of the first item in the first list as the key into
					// cGlobal.dCategoryStrings. An empty list or a missing key throws, and the
					// catch below logs it.
					lblRegistryValueDataName.Text = cGlobal.dCategoryStrings[CurrentItems[CurrentItems.First().Key][0].Category.ToString()].Key;
					// Clears and recreates the tables first, so repeated calls from the side
					// buttons do not duplicate rows.
					InitializeGrids();

					foreach (cFoundItems ov in CurrentItems[CurrentItems.First().Key].Where(x=>x.FoundArea == cEnums.eScanArea.Cookies).Select(x=>x).ToArray())
					{
						m_FileSystemDataTable.Rows.Add(
							new object[]
							{
								ov.Value_1, ov
							});
					}

					dgFileSystem.DataSource = m_FileSystemDataTable;

					// Here column 1, which holds the object, stays visible. Column 0 is only
					// widened to the width of dgRegistryValue.
					if (dgFileSystem.ColumnCount > 1)
					{
						dgFileSystem.Columns[0].MinimumWidth = dgRegistryValue.Width;
					}

					foreach(cFoundItems ov in CurrentItems[CurrentItems.First().Key].Where(x => x.FoundArea == cEnums.eScanArea.FileSystem || x.FoundArea == cEnums.eScanArea.Memory).Select(x => x).ToArray())
					{
						// Compressed-zip items show DisplayValue. All other items show Value_1.
						m_RegistryValueDataTable.Rows.Add(
							new object[]
							{
								ov.PackedType == cEnums.ePackedType.CompressedZip ?
								ov.DisplayValue : ov.Value_1, ov
							});
					}

					dgRegistryValue.DataSource = m_RegistryValueDataTable;

					if (dgRegistryValue.ColumnCount > 1)
					{
						dgRegistryValue.Columns[1].Visible = false;
						dgRegistryValue.Columns[0].MinimumWidth = dgRegistryValue.Width;
					}

					foreach(cFoundItems ov in CurrentItems[CurrentItems.First().Key].Where(x => x.FoundArea == cEnums.eScanArea.Registry).Select(x => x).ToArray())
					{
						// Joins three parts with backslashes; for example "HKLM", "Software" and
						// "X" become "HKLM\Software\X".
						m_RegistryDataTable.Rows.Add(
							new object[]
							{
								string.Format(
								@"{0}\{1}\{2}",
								ov.Value_1, ov.Value_2, ov.Value_3
								), ov
							});
					}

					foreach(cFoundItems ov in CurrentItems[CurrentItems.First().Key].Where(x => x.FoundArea == cEnums.eScanArea.RegistryValueData).Select(x => x).ToArray())
					{
						// Same table as plain registry items, with Value_4 appended after a colon,
						// e.g. "HKLM\Software\X:Run".
						m_RegistryDataTable.Rows.Add(
							new object[]
							{
								string.Format(
								@"{0}\{1}\{2}:{3}",
								new object[] {ov.Value_1, ov.Value_2, ov.Value_3, ov.Value_4}), ov
							});
					}

					dgRegistry.DataSource = m_RegistryDataTable;

					if (dgRegistry.ColumnCount > 1)
					{
						dgRegistry.Columns[1].Visible = false;
						dgRegistry.Columns[0].MinimumWidth = dgRegistryValue.Width;
					}

					// A button stays disabled when its table is empty, which keeps the user off a
					// blank tab.
					btnThreatFound_FilesFolders.Enabled = m_FileSystemDataTable.Rows.Count > 0;
					btnThreatFound_Other.Enabled = m_RegistryDataTable.Rows.Count > 0;
					btnThreatFound_RegEntries.Enabled = m_RegistryValueDataTable.Rows.Count > 0;
				}
			}
			catch (Exception ex)
			{
				m_ClassUtils.WriteToFile(string.Format("Error: {0} - {1}", this, ex.Message));
			}
		}

		/// <summary>
		/// Defines the shared two-column schema, "Value" as text and "Item" as object. It then
		/// replaces the other two tables with Clone copies, which take the columns but no rows.
		/// Because the instances change, the grids must be rebound afterwards, and LoadResultItems
		/// does that.
		/// </summary>
		public void InitializeGrids()
		{
			if (m_FileSystemDataTable == null)
			{
				m_FileSystemDataTable = new DataTable();
			}

			if (m_RegistryValueDataTable == null)
			{
				m_RegistryValueDataTable = new DataTable();
			}

			if (m_RegistryDataTable == null)
			{
				m_RegistryDataTable = new DataTable();
			}

			m_FileSystemDataTable.Rows.Clear();
			m_FileSystemDataTable.Columns.Clear();
			m_FileSystemDataTable.Columns.Add("Value");
			m_FileSystemDataTable.Columns.Add("Item", typeof(object));

			m_RegistryValueDataTable.Rows.Clear();
			m_RegistryValueDataTable.Columns.Clear();
			// The clears above act on the old instance. The clone that replaces it starts empty
			// anyway.
			m_RegistryValueDataTable = m_FileSystemDataTable.Clone();

			m_RegistryDataTable.Rows.Clear();
			m_RegistryDataTable.Columns.Clear();
			m_RegistryDataTable = m_FileSystemDataTable.Clone();
		}

		/// <summary>
		/// Each side button selects its tab and then rebuilds all three tables from CurrentItems.
		/// </summary>
		private void btnThreatFound_FilesFolders_Click(object sender, EventArgs e)
		{
			TabThreats.SelectedIndex = 0;
			btnThreatFound_FilesFolders.Checked = true;
			LoadResultItems();
		}

		private void btnThreatFound_RegEntries_Click(object sender, EventArgs e)
		{
			TabThreats.SelectedIndex = 1;
			btnThreatFound_RegEntries.Checked = true;
			LoadResultItems();
		}

		private void btnThreatFound_Other_Click(object sender, EventArgs e)
		{
			TabThreats.SelectedIndex = 2;
			btnThreatFound_Other.Checked = true;
			LoadResultItems();
		}

		private void cbtnExit_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Resets the fonts of the tab buttons across the form's controls, then fills the button
		/// and label texts from string resources. A failure is logged, and the designer defaults
		/// stay in place.
		/// </summary>
		private void LoadStrings()
		{
			try
			{
				Control.ControlCollection ctl = this.Controls;
				frmMain.ResetFontSizeForTabControl<cMultiResTabButton>(ref ctl);

				btnThreatFound_FilesFolders.Text =
					cResourceManager.LoadString("k_AV_TEXT_THREAT_FOUND_FILE_FOLDER");
				btnThreatFound_RegEntries.Text =
					cResourceManager.LoadString("k_AV_TEXT_THREAT_FOUND_REGISTRY");
				btnThreatFound_Other.Text =
					cResourceManager.LoadString("k_AV_TEXT_THREAT_FOUND_OTHER");

				tsiOpenFileLocation.Text = cResourceManager.LoadString("k_AV_BUTTON_OPEN_FILE_LOCATION");

				//wrap long button text onto a second line
				if (btnThreatFound_Other.Text.Length > 28)
				{
					// Only texts longer than 28 characters are changed. Every "TURE " in them
					// becomes "TURE" plus a newline, and shorter texts are left as loaded.
					btnThreatFound_Other.Text =
						btnThreatFound_Other.Text.Replace("TURE ", "TURE\n");
				}

				lblRegistryValueListName.Text =
					cResourceManager.LoadString("k_AV_TEXT_THREAT_FOUND");
			}
			catch (Exception ex)
			{
				m_ClassUtils.WriteToFile(string.Format("Error: {0} - {1}", this, ex.Message));
			}
		}

		private void tlReportItems_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
		{
		}

		/// <summary>
		/// SourceControl is the grid that dgFileSystem_MouseDown showed the menu on. Cells[1] of
		/// its current row is the bound cFoundItems. The event fires only when it has subscribers,
		/// and a missing row or failed cast is logged.
		/// </summary>
		private void tsiOpenFileLocation_Click(object sender, EventArgs e)
		{
			try
			{
				if ((ctmDataGrid.SourceControl as DataGridView) != null)
				{
					DataGridView dgControl = (ctmDataGrid.SourceControl as DataGridView);

					cFoundItems ov = ((cFoundItems) (dgControl.CurrentRow.Cells[1].Value));

					if (eReportFPWindow_event != null)
					{
						eReportFPWindow_event(this, ov);
					}
				}
			}
			catch (Exception ex)
			{
				m_ClassUtils.WriteToFile(string.Format("Error: {0} - {1}", this, ex.Message));
			}
		}

		/// <summary>
		/// Shared by all three grids. A right click on a cell first makes that cell current, so
		/// CurrentRow matches the clicked row before the menu opens. Right clicks on headers or
		/// empty space show no menu.
		/// </summary>
		private void dgFileSystem_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				if (e.Button == MouseButtons.Right)
				{
					DataGridView dataGridView = (sender as DataGridView);
					// Get the grid cell under the mouse position

					DataGridView.HitTestInfo hitTest = dataGridView.HitTest(e.X, e.Y);

					if (hitTest.Type == DataGridViewHitTestType.Cell)
					{
						dataGridView.CurrentCell = dataGridView[hitTest.ColumnIndex, hitTest.RowIndex];

						ctmDataGrid.Show(dataGridView, e.X, e.Y);
					}
				}
			}
			catch (Exception ex)
			{
				m_ClassUtils.WriteToFile(string.Format("Error: {0} - {1}", this, ex.Message));
			}
		}

		#endregion
	}
}
