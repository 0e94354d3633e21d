/*
 * Borderless Windows Forms dialog that collects a program path, an item name, a user scope and a
 * start type, then registers them through cStartupManager.AddInStartupList. The owner calls
 * InitControl before showing it so the labels and combo items are filled from cResourceManager;
 * the Load handler then selects the first item of each combo. Browse fills the read-only path and
 * suggests a name, and Add validates through IsValidPath before adding, recording the name in
 * AddedItemName and closing. Cancel and the close button clear both boxes and close, so
 * AddedItemName stays empty. Each handler catches its exceptions and logs them with
 * objUtils.WriteToFile instead of rethrowing.
 */
using ScanEngine.Core;
using ScanEngine.Utils;
using ScanEngine.StartupManager;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;

namespace AdvancedSystemProtector
{
	public class frmAddStartupProgram : Form
	{
		/// <summary>
		/// Logger used by every catch block in the form.
		/// </summary>
		private CUtils objUtils;

		/// <summary>
		/// Stays empty unless Add reaches the point after AddInStartupList returns without
		/// throwing; the caller reads it through AddedItemName once the dialog closes.
		/// </summary>
		private string addedItemName;

		private IContainer components;

		private PictureBox pb_TopLeft;

		private PictureBox pb_TopRight;

		private PictureBox pb_BottomLeft;

		private PictureBox pb_BottomRight;

		private PictureBox panel1;

		private PictureBox pb_RightMiddle;

		private PictureBox pb_LeftMiddle;

		private PictureBox pb_BottomMiddle;

		private cLabel lblTitle;

		private cButton cButton1;

		private Label lblItemNameDisp1;

		private TextBox txtPath;

		private Label lblItemNameDisp2;

		private TextBox txtItemName;

		private Label lblComboboxDisp1;

		private ComboBox cbxUserType;

		private ComboBox cbxStartType;

		private OpenFileDialog openFileDialog1;

		private Button bBrowse;

		private Button bAdd;

		private Button bCancel;

		public string AddedItemName => addedItemName;

		public frmAddStartupProgram()
		{
			objUtils = new CUtils();
			addedItemName = string.Empty;
			InitializeComponent();
		}

		/// <summary>
		/// Must run before the form loads: Load sets SelectedIndex 0 on combos that only get items
		/// here, and on empty combos that assignment throws and is logged. Calling it twice appends
		/// the combo items a second time.
		/// </summary>
		public void InitControl()
		{
			try
			{
				LoadStrings();
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::InitControl" + ex.Message);
			}
		}

		private void frmAddStartupProgram_Load(object sender, EventArgs e)
		{
			try
			{
				cbxUserType.SelectedIndex = 0;
				cbxStartType.SelectedIndex = 0;
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::FrmAddStartupProgram_Load" + ex.Message);
			}
		}

		private void LoadStrings()
		{
			try
			{
				lblTitle.Text = cResourceManager.LoadString("frmAddStartupProgram_Alias");
				lblItemNameDisp1.Text = cResourceManager.LoadString("frmAddStartupProgram_Alias1");
				lblItemNameDisp2.Text = cResourceManager.LoadString("frmAddStartupProgram_Alias2");
				lblComboboxDisp1.Text = cResourceManager.LoadString("frmAddStartupProgram_Alias3");
				bAdd.Text = cResourceManager.LoadString("frmAddStartupProgram_Alias4");
				bCancel.Text = cResourceManager.LoadString("frmAddStartupProgram_Alias5");
				cbxUserType.Items.Add(cResourceManager.LoadString("frmAddStartupProgram_Alias6"));
				cbxUserType.Items.Add(cResourceManager.LoadString("frmAddStartupProgram_Alias7"));
				// Widens the drop-down only when the longer item text is wider than the current
				// DropDownWidth. Example: widths 120.4 and 310.6 round to 120 and 311, and 311 is
				// below the designer's 404, so nothing changes.
				Font comboFont = cbxUserType.Font;
				int maxWidth = 0;
				Graphics graphics = CreateGraphics();
				Font measureFont = comboFont;
				SizeF sizeFirst = graphics.MeasureString(cResourceManager.LoadString("frmAddStartupProgram_Alias6"), measureFont);
				measureFont = comboFont;
				SizeF sizeSecond = graphics.MeasureString(cResourceManager.LoadString("frmAddStartupProgram_Alias7"), measureFont);
				maxWidth = ((!(Convert.ToInt32(sizeFirst.Width) > Convert.ToInt32(sizeSecond.Width))) ? Convert.ToInt32(sizeSecond.Width) : Convert.ToInt32(sizeFirst.Width));
				if (maxWidth > cbxUserType.DropDownWidth)
				{
					cbxUserType.DropDownWidth = maxWidth + 1;
				}
				cbxStartType.Items.Add(cResourceManager.LoadString("frmAddStartupProgram_Alias8"));
				cbxStartType.Items.Add(cResourceManager.LoadString("frmAddStartupProgram_Alias9"));
				measureFont = cbxStartType.Font;
				SizeF sizeThird = graphics.MeasureString(cResourceManager.LoadString("frmAddStartupProgram_Alias8"), measureFont);
				measureFont = cbxStartType.Font;
				SizeF sizeFourth = graphics.MeasureString(cResourceManager.LoadString("frmAddStartupProgram_Alias9"), measureFont);
				maxWidth = ((!(Convert.ToInt32(sizeThird.Width) > Convert.ToInt32(sizeFourth.Width))) ? Convert.ToInt32(sizeFourth.Width) : Convert.ToInt32(sizeThird.Width));
				if (maxWidth > cbxStartType.DropDownWidth)
				{
					cbxStartType.DropDownWidth = maxWidth + 1;
				}
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::LoadStrings" + ex.Message);
			}
		}

		/// <summary>
		/// Title-bar close image button; behaves the same as Cancel.
		/// </summary>
		private void cButton1_Click(object sender, EventArgs e)
		{
			try
			{
				txtItemName.Text = string.Empty;
				txtPath.Text = string.Empty;
				Close();
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::cButton1_Click" + ex.Message);
			}
		}

		private void bCancel_Click(object sender, EventArgs e)
		{
			try
			{
				txtItemName.Text = string.Empty;
				txtPath.Text = string.Empty;
				Close();
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::bCancel_Click" + ex.Message);
			}
		}

		/// <summary>
		/// Blank name or path after trimming fails with Alias10. Otherwise, when at least one is
		/// under 255 characters, the OS major version is above 5 and the type is Run, any character
		/// outside A-Z, a-z and 0-9 in the trimmed name fails with Alias11. "My App" fails on its
		/// space and "MyApp2" passes. A null argument throws inside the try, is logged, and the
		/// method returns true with an empty message.
		/// </summary>
		public bool IsValidPath(string path, string name, cSMGlobal.eStartType nStartType, out string sErrorMsg)
		{
			bool isValid = true;
			string errorMsg = string.Empty;
			try
			{
				if (string.IsNullOrEmpty(path.Trim()) || string.IsNullOrEmpty(name.Trim()))
				{
					isValid = false;
					errorMsg = cResourceManager.LoadString("frmAddStartupProgram_Alias10");
				}
				else if (path.Length < 255 || name.Length < 255)
				{
					if (Environment.OSVersion.Version.Major > 5 && nStartType == cSMGlobal.eStartType.Run && new Regex("[^A-Za-z0-9]").IsMatch(name.Trim()))
					{
						isValid = false;
						errorMsg = cResourceManager.LoadString("frmAddStartupProgram_Alias11");
					}
				}
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::IsValidPath " + ex.Message);
			}
			sErrorMsg = errorMsg;
			return isValid;
		}

		private void bAdd_Click(object sender, EventArgs e)
		{
			string itemName = txtItemName.Text;
			string path = txtPath.Text;
			string arguments = "";
			string sErrorMsg = string.Empty;
			try
			{
				// Index 0 maps to AllUsers and 1 to CurrentUser, matching the order Alias6 and
				// Alias7 were added in LoadStrings; no selection leaves CurrentUser.
				cSMGlobal.eUserType nUserType = cSMGlobal.eUserType.CurrentUser;
				if (cbxUserType.SelectedIndex == 0)
				{
					nUserType = cSMGlobal.eUserType.AllUsers;
				}
				else if (cbxUserType.SelectedIndex == 1)
				{
					nUserType = cSMGlobal.eUserType.CurrentUser;
				}
				// Only index 0 means Run; any other index, including none, means RunOnce.
				cSMGlobal.eStartType nStartType = cSMGlobal.eStartType.Run;
				if (cbxStartType.SelectedIndex == 0)
				{
					nStartType = cSMGlobal.eStartType.Run;
				}
				else
				{
					nStartType = cSMGlobal.eStartType.RunOnce;
				}
				// On failure the message is shown and the dialog stays open with the entered
				// values kept.
				if (!IsValidPath(path, itemName, nStartType, out sErrorMsg))
				{
					MessageBoxEx.Show(this, sErrorMsg, cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				cStartupManager cStartupManager = new cStartupManager();
				// Subscribed before the add call so a duplicate name raised during it is reported
				// to the user.
				cStartupManager.ItemExists += cStartupManager_ItemExists;
				cStartupManager.AddInStartupList(itemName, path, arguments, nUserType, nStartType);
				addedItemName = itemName;
				txtItemName.Text = string.Empty;
				txtPath.Text = string.Empty;
				Close();
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::bAdd_Click" + ex.Message);
			}
		}

		/// <summary>
		/// Shows the Alias12 notice and leaves result as the manager passed it in.
		/// </summary>
		private void cStartupManager_ItemExists(object sender, string itemName, ref bool result)
		{
			try
			{
				MessageBoxEx.Show(this, cResourceManager.LoadString("frmAddStartupProgram_Alias12"), cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::cStartupManager_ItemExists" + ex.Message);
			}
		}

		/// <summary>
		/// txtPath is read-only, so this is the only way to fill it. The name is prefilled from the
		/// file name without extension, so C:\Tools\backup.exe gives "backup", and that assignment
		/// also triggers the name check in txtItemName_TextChanged.
		/// </summary>
		private void bBrowse_Click(object sender, EventArgs e)
		{
			try
			{
				openFileDialog1.ShowDialog();
				txtPath.Text = openFileDialog1.FileName;
				txtItemName.Text = Path.GetFileNameWithoutExtension(openFileDialog1.FileName);
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::BrowseFile_Click" + ex.Message);
			}
		}

		/// <summary>
		/// Runs on every edit, warning with Alias13 as soon as the trimmed name holds a
		/// non-alphanumeric character. It applies on OS major versions above 5 when the start-type
		/// index equals the numeric value of eStartType.Run.
		/// </summary>
		private void txtItemName_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (Environment.OSVersion.Version.Major > 5 && cbxStartType.SelectedIndex == Convert.ToInt32(cSMGlobal.eStartType.Run) && new Regex("[^A-Za-z0-9]").IsMatch(txtItemName.Text.Trim()))
				{
					MessageBoxEx.Show(this, cResourceManager.LoadString("frmAddStartupProgram_Alias13"), cSMGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				objUtils.WriteToFile("frmAddStartupProgram::txtItemName_TextChanged" + ex.Message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a 460x316 frameless layout edged by corner and side images. The name box is
		/// capped at 100 characters and both combos are DropDownList, so only listed items can be
		/// chosen.
		/// </summary>
		private void InitializeComponent()
		{
			pb_TopLeft = new PictureBox();
			pb_TopRight = new PictureBox();
			pb_BottomLeft = new PictureBox();
			pb_BottomRight = new PictureBox();
			panel1 = new PictureBox();
			lblTitle = new cLabel();
			pb_RightMiddle = new PictureBox();
			pb_LeftMiddle = new PictureBox();
			pb_BottomMiddle = new PictureBox();
			lblItemNameDisp1 = new Label();
			txtPath = new TextBox();
			lblItemNameDisp2 = new Label();
			txtItemName = new TextBox();
			lblComboboxDisp1 = new Label();
			cbxUserType = new ComboBox();
			cbxStartType = new ComboBox();
			openFileDialog1 = new OpenFileDialog();
			bBrowse = new Button();
			bAdd = new Button();
			bCancel = new Button();
			cButton1 = new cButton();
			((System.ComponentModel.ISupportInitialize)pb_TopLeft).BeginInit();
			((System.ComponentModel.ISupportInitialize)pb_TopRight).BeginInit();
			((System.ComponentModel.ISupportInitialize)pb_BottomLeft).BeginInit();
			((System.ComponentModel.ISupportInitialize)pb_BottomRight).BeginInit();
			((System.ComponentModel.ISupportInitialize)panel1).BeginInit();
			panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)pb_RightMiddle).BeginInit();
			((System.ComponentModel.ISupportInitialize)pb_LeftMiddle).BeginInit();
			((System.ComponentModel.ISupportInitialize)pb_BottomMiddle).BeginInit();
			((System.ComponentModel.ISupportInitialize)cButton1).BeginInit();
			SuspendLayout();
			pb_TopLeft.Image = AdvancedSystemProtector.Properties.Resources.top_left;
			pb_TopLeft.Location = new System.Drawing.Point(0, 0);
			pb_TopLeft.Name = "pb_TopLeft";
			pb_TopLeft.Size = new System.Drawing.Size(9, 56);
			pb_TopLeft.TabIndex = 0;
			pb_TopLeft.TabStop = false;
			pb_TopRight.Image = AdvancedSystemProtector.Properties.Resources.top_right;
			pb_TopRight.Location = new System.Drawing.Point(410, 0);
			pb_TopRight.Name = "pb_TopRight";
			pb_TopRight.Size = new System.Drawing.Size(50, 56);
			pb_TopRight.TabIndex = 1;
			pb_TopRight.TabStop = false;
			pb_BottomLeft.Image = AdvancedSystemProtector.Properties.Resources.bottom_left;
			pb_BottomLeft.Location = new System.Drawing.Point(0, 287);
			pb_BottomLeft.Name = "pb_BottomLeft";
			pb_BottomLeft.Size = new System.Drawing.Size(49, 29);
			pb_BottomLeft.TabIndex = 2;
			pb_BottomLeft.TabStop = false;
			pb_BottomRight.Image = AdvancedSystemProtector.Properties.Resources.bottom_rightNoLogo;
			pb_BottomRight.Location = new System.Drawing.Point(310, 287);
			pb_BottomRight.Name = "pb_BottomRight";
			pb_BottomRight.Size = new System.Drawing.Size(150, 29);
			pb_BottomRight.TabIndex = 3;
			pb_BottomRight.TabStop = false;
			panel1.BackgroundImage = AdvancedSystemProtector.Properties.Resources.top_middle;
			panel1.Controls.Add(lblTitle);
			panel1.Location = new System.Drawing.Point(9, 0);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(401, 56);
			panel1.SizeMode = PictureBoxSizeMode.StretchImage;
			panel1.TabIndex = 4;
			panel1.TabStop = false;
			lblTitle.AlternateFont = null;
			lblTitle.AutoSize = true;
			lblTitle.BackColor = System.Drawing.Color.Transparent;
			lblTitle.Font = new System.Drawing.Font("Arimo", 12f, FontStyle.Bold, GraphicsUnit.Pixel);
			lblTitle.ForeColor = System.Drawing.Color.White;
			lblTitle.Location = new System.Drawing.Point(26, 22);
			lblTitle.MainFont = null;
			lblTitle.Name = "lblTitle";
			lblTitle.Size = new System.Drawing.Size(202, 18);
			lblTitle.TabIndex = 8;
			lblTitle.Text = "cLabel3";
			lblTitle.UseCompatibleTextRendering = true;
			pb_RightMiddle.BackgroundImage = AdvancedSystemProtector.Properties.Resources.right_middle_bmp;
			pb_RightMiddle.Location = new System.Drawing.Point(454, 56);
			pb_RightMiddle.Name = "pb_RightMiddle";
			pb_RightMiddle.Size = new System.Drawing.Size(10, 235);
			pb_RightMiddle.SizeMode = PictureBoxSizeMode.StretchImage;
			pb_RightMiddle.TabIndex = 5;
			pb_RightMiddle.TabStop = false;
			pb_LeftMiddle.BackgroundImage = AdvancedSystemProtector.Properties.Resources.left_middle_bmp;
			pb_LeftMiddle.Location = new System.Drawing.Point(0, 56);
			pb_LeftMiddle.Name = "pb_LeftMiddle";
			pb_LeftMiddle.Size = new System.Drawing.Size(6, 234);
			pb_LeftMiddle.TabIndex = 6;
			pb_LeftMiddle.TabStop = false;
			pb_BottomMiddle.BackgroundImage = AdvancedSystemProtector.Properties.Resources.bottom_middle;
			pb_BottomMiddle.Location = new System.Drawing.Point(49, 287);
			pb_BottomMiddle.Name = "pb_BottomMiddle";
			pb_BottomMiddle.Size = new System.Drawing.Size(261, 29);
			pb_BottomMiddle.TabIndex = 7;
			pb_BottomMiddle.TabStop = false;
			lblItemNameDisp1.AutoSize = true;
			lblItemNameDisp1.Location = new System.Drawing.Point(28, 66);
			lblItemNameDisp1.Name = "lblItemNameDisp1";
			lblItemNameDisp1.Size = new System.Drawing.Size(51, 18);
			lblItemNameDisp1.TabIndex = 10;
			lblItemNameDisp1.Text = "label2";
			lblItemNameDisp1.UseCompatibleTextRendering = true;
			txtPath.BackColor = System.Drawing.SystemColors.Window;
			txtPath.Location = new System.Drawing.Point(28, 84);
			txtPath.Name = "txtPath";
			txtPath.ReadOnly = true;
			txtPath.Size = new System.Drawing.Size(358, 21);
			txtPath.TabIndex = 11;
			lblItemNameDisp2.AutoSize = true;
			lblItemNameDisp2.Location = new System.Drawing.Point(28, 114);
			lblItemNameDisp2.Name = "lblItemNameDisp2";
			lblItemNameDisp2.Size = new System.Drawing.Size(101, 18);
			lblItemNameDisp2.TabIndex = 12;
			lblItemNameDisp2.Text = "ItemNameDisp";
			lblItemNameDisp2.UseCompatibleTextRendering = true;
			txtItemName.Location = new System.Drawing.Point(28, 132);
			txtItemName.MaxLength = 100;
			txtItemName.Name = "txtItemName";
			txtItemName.Size = new System.Drawing.Size(404, 21);
			txtItemName.TabIndex = 13;
			txtItemName.TextChanged += txtItemName_TextChanged;
			lblComboboxDisp1.AutoSize = true;
			lblComboboxDisp1.Location = new System.Drawing.Point(28, 165);
			lblComboboxDisp1.Name = "lblComboboxDisp1";
			lblComboboxDisp1.Size = new System.Drawing.Size(51, 18);
			lblComboboxDisp1.TabIndex = 14;
			lblComboboxDisp1.Text = "label1";
			lblComboboxDisp1.UseCompatibleTextRendering = true;
			cbxUserType.DropDownStyle = ComboBoxStyle.DropDownList;
			cbxUserType.DropDownWidth = 404;
			cbxUserType.FlatStyle = FlatStyle.System;
			cbxUserType.Font = new System.Drawing.Font("Arimo", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			cbxUserType.FormattingEnabled = true;
			cbxUserType.Location = new System.Drawing.Point(28, 187);
			cbxUserType.Name = "cbxUserType";
			cbxUserType.Size = new System.Drawing.Size(404, 23);
			cbxUserType.TabIndex = 15;
			cbxStartType.DropDownStyle = ComboBoxStyle.DropDownList;
			cbxStartType.FlatStyle = FlatStyle.System;
			cbxStartType.Font = new System.Drawing.Font("Arimo", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			cbxStartType.FormattingEnabled = true;
			cbxStartType.Location = new System.Drawing.Point(28, 215);
			cbxStartType.Name = "cbxStartType";
			cbxStartType.Size = new System.Drawing.Size(404, 23);
			cbxStartType.TabIndex = 16;
			bBrowse.Location = new System.Drawing.Point(391, 84);
			bBrowse.Name = "bBrowse";
			bBrowse.Size = new System.Drawing.Size(42, 20);
			bBrowse.TabIndex = 20;
			bBrowse.Text = "...";
			bBrowse.UseCompatibleTextRendering = true;
			bBrowse.UseVisualStyleBackColor = true;
			bBrowse.Click += bBrowse_Click;
			bAdd.Location = new System.Drawing.Point(267, 250);
			bAdd.Name = "bAdd";
			bAdd.Size = new System.Drawing.Size(75, 23);
			bAdd.TabIndex = 21;
			bAdd.UseCompatibleTextRendering = true;
			bAdd.UseVisualStyleBackColor = true;
			bAdd.Click += bAdd_Click;
			bCancel.Location = new System.Drawing.Point(357, 250);
			bCancel.Name = "bCancel";
			bCancel.Size = new System.Drawing.Size(75, 23);
			bCancel.TabIndex = 22;
			bCancel.UseCompatibleTextRendering = true;
			bCancel.UseVisualStyleBackColor = true;
			bCancel.Click += bCancel_Click;
			cButton1.DialogResult = DialogResult.None;
			cButton1.DisabledFont = null;
			cButton1.DisabledForeColor = System.Drawing.Color.Empty;
			cButton1.DisabledIcon = null;
			cButton1.DisabledImage = null;
			cButton1.DownFont = null;
			cButton1.DownForeColor = System.Drawing.Color.Empty;
			cButton1.DownIcon = null;
			cButton1.DownImage = AdvancedSystemProtector.Properties.Resources.btn_close_d;
			cButton1.HoverFont = null;
			cButton1.HoverForeColor = System.Drawing.Color.Empty;
			cButton1.HoverIcon = null;
			cButton1.HoverImage = AdvancedSystemProtector.Properties.Resources.btn_close_h;
			cButton1.IconLeft = 0f;
			cButton1.IconTop = 0f;
			cButton1.Location = new System.Drawing.Point(419, 5);
			cButton1.Name = "cButton1";
			cButton1.NormalFont = null;
			cButton1.NormalForeColor = System.Drawing.Color.Empty;
			cButton1.NormalIcon = null;
			cButton1.NormalImage = AdvancedSystemProtector.Properties.Resources.btn_close_n;
			cButton1.Size = new System.Drawing.Size(31, 17);
			cButton1.TabIndex = 9;
			cButton1.TabStop = false;
			cButton1.TextLeft = 0f;
			cButton1.TextTop = 0f;
			cButton1.UseIconLeft = false;
			cButton1.UseIconTop = false;
			cButton1.UseTextLeft = false;
			cButton1.UseTextTop = false;
			cButton1.Click += cButton1_Click;
			AutoScaleMode = AutoScaleMode.None;
			BackColor = System.Drawing.SystemColors.Window;
			base.ClientSize = new System.Drawing.Size(460, 316);
			base.Controls.Add(bCancel);
			base.Controls.Add(bAdd);
			base.Controls.Add(bBrowse);
			base.Controls.Add(cbxStartType);
			base.Controls.Add(cbxUserType);
			base.Controls.Add(lblComboboxDisp1);
			base.Controls.Add(txtItemName);
			base.Controls.Add(lblItemNameDisp2);
			base.Controls.Add(txtPath);
			base.Controls.Add(lblItemNameDisp1);
			base.Controls.Add(cButton1);
			base.Controls.Add(pb_BottomMiddle);
			base.Controls.Add(pb_LeftMiddle);
			base.Controls.Add(pb_RightMiddle);
			base.Controls.Add(panel1);
			base.Controls.Add(pb_BottomRight);
			base.Controls.Add(pb_BottomLeft);
			base.Controls.Add(pb_TopRight);
			base.Controls.Add(pb_TopLeft);
			DoubleBuffered = true;
			Font = new System.Drawing.Font("Arimo", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
			FormBorderStyle = FormBorderStyle.None;
			Name = "frmAddStartupRecord";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "frmAddStartupRecord";
			base.Load += frmAddStartupProgram_Load;
			((System.ComponentModel.ISupportInitialize)pb_TopLeft).EndInit();
			((System.ComponentModel.ISupportInitialize)pb_TopRight).EndInit();
			((System.ComponentModel.ISupportInitialize)pb_BottomLeft).EndInit();
			((System.ComponentModel.ISupportInitialize)pb_BottomRight).EndInit();
			((System.ComponentModel.ISupportInitialize)panel1).EndInit();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)pb_RightMiddle).EndInit();
			((System.ComponentModel.ISupportInitialize)pb_LeftMiddle).EndInit();
			((System.ComponentModel.ISupportInitialize)pb_BottomMiddle).EndInit();
			((System.ComponentModel.ISupportInitialize)cButton1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
