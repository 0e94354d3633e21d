using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : Form
    {
        /// <summary>
        /// Designer layout; tvList is added last, so it sits behind the frame images.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            pContainer = new Panel();
            pbHomePage = new PictureBox();
            txtHomePage = new TextBox();
            lblSetHomePage = new Label();
            lblSearchEngine = new Label();
            cmbSearchEngines = new ComboBox();
            ilIcons = new ImageList(components);
            lblUseDefault = new LinkLabel();
            lblTitle2 = new Label();
            pOutdatedVersion = new PictureBox();
            lblOutdatedVersion = new Label();
            lnkRefresh = new LinkLabel();
            sbMainBorderRight = new PictureBox();
            sbMainBorderLeft = new PictureBox();
            sbMainBorderBottomButton = new PictureBox();
            sbMainBorderTop = new PictureBox();
            sbBottomArea = new PictureBox();
            chkDeleteOtherFiles = new CheckBox();
            lblDeleteOtherFiles = new Label();
            pLogo = new PictureBox();
            sbTopBorder = new PictureBox();
            sbRightTopCorner = new PictureBox();
            sbLeftTopCorner = new PictureBox();
            sbRightBottomCorner = new PictureBox();
            sbLeftBottomCorner = new PictureBox();
            sbRightBorder = new PictureBox();
            sbLeftBorder = new PictureBox();
            sbTopArea = new PictureBox();
            lblSettingsName = new Label();
            lblTitle = new Label();
            sbBottomBorder = new PictureBox();
            tipHint = new ToolTip(components);
            backgroundWorker1 = new BackgroundWorker();
            tableLayoutPanel1 = new TableLayoutPanel();
            chkUseOwnBrowserSearch = new CheckBox();
            chkSetHomePage = new CheckBox();
            btnApply = new cMultiResButton();
            btnCleanInfections = new cMultiResButton();
            btnMaximize = new cMultiResButton();
            btnMinimize = new cMultiResButton();
            btnClose = new cMultiResButton();
            tvList = new cTreeView();
            pContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pbHomePage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pOutdatedVersion)).BeginInit();
            pOutdatedVersion.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(sbMainBorderRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbMainBorderLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbMainBorderBottomButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbMainBorderTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbBottomArea)).BeginInit();
            sbBottomArea.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbTopBorder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbRightTopCorner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbLeftTopCorner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbRightBottomCorner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbLeftBottomCorner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbRightBorder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbLeftBorder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sbTopArea)).BeginInit();
            sbTopArea.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(sbBottomBorder)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(btnApply)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnCleanInfections)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnMaximize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnMinimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(btnClose)).BeginInit();
            SuspendLayout();
            // 
            // pContainer
            // 
            pContainer.Controls.Add(pbHomePage);
            pContainer.Controls.Add(txtHomePage);
            pContainer.Location = new Point(94, 0);
            pContainer.Margin = new Padding(0);
            pContainer.Name = StringResources.Decoder.GetString(3428928 ^ 2349440);
            pContainer.Size = new Size(330, 23);
            pContainer.TabIndex = 27;
            pContainer.Paint += new PaintEventHandler(pContainer_Paint);
            // 
            // pbHomePage
            // 
            pbHomePage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            pbHomePage.BackColor = Color.Transparent;
            pbHomePage.BackgroundImageLayout = ImageLayout.Stretch;
            pbHomePage.Location = new Point(9, 4);
            pbHomePage.Name = StringResources.Decoder.GetString(977708571 ^ 978398659);
            pbHomePage.Size = new Size(15, 15);
            pbHomePage.TabIndex = 31;
            pbHomePage.TabStop = false;
            // 
            // txtHomePage
            // 
            txtHomePage.BorderStyle = BorderStyle.None;
            txtHomePage.Location = new Point(36, 4);
            txtHomePage.Name = StringResources.Decoder.GetString(1077368691 ^ 1075895425);
            txtHomePage.Size = new Size(288, 16);
            txtHomePage.TabIndex = 30;
            txtHomePage.TextChanged += new EventHandler(txtHomePage_TextChanged);
            // 
            // lblSetHomePage
            // 
            lblSetHomePage.AutoSize = true;
            lblSetHomePage.Font = new Font(StringResources.Decoder.GetString(unchecked(-1222901331 + 1294354633) ^ 71460700), 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblSetHomePage.Location = new Point(20, 7);
            lblSetHomePage.Margin = new Padding(0, 7, 0, 0);
            lblSetHomePage.Name = StringResources.Decoder.GetString(~1239242612 ^ -1238031225);
            lblSetHomePage.Size = new Size(37, 15);
            lblSetHomePage.TabIndex = 28;
            lblSetHomePage.Text = StringResources.Decoder.GetString(unchecked(-(-1390859064)) ^ 1391550228);
            // 
            // lblSearchEngine
            // 
            lblSearchEngine.AutoSize = true;
            lblSearchEngine.Font = new Font(StringResources.Decoder.GetString(956243617 ^ 956248971), 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblSearchEngine.Location = new Point(20, 35);
            lblSearchEngine.Margin = new Padding(0, 6, 0, 0);
            lblSearchEngine.Name = StringResources.Decoder.GetString(-143137302 ^ -144676400);
            lblSearchEngine.Size = new Size(74, 15);
            lblSearchEngine.TabIndex = 29;
            lblSearchEngine.Text = StringResources.Decoder.GetString(unchecked(-(1095082612)) ^ -1095904816);
            // 
            // cmbSearchEngines
            // 
            cmbSearchEngines.DrawMode = DrawMode.OwnerDrawFixed;
            cmbSearchEngines.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSearchEngines.FormattingEnabled = true;
            cmbSearchEngines.ItemHeight = 18;
            cmbSearchEngines.Location = new Point(94, 29);
            cmbSearchEngines.Margin = new Padding(0);
            cmbSearchEngines.Name = StringResources.Decoder.GetString(43761416 ^ 42742640);
            cmbSearchEngines.Size = new Size(330, 24);
            cmbSearchEngines.TabIndex = 30;
            cmbSearchEngines.DrawItem += new DrawItemEventHandler(cmbSearchEngines_DrawItem);
            cmbSearchEngines.SelectedIndexChanged += new EventHandler(cmbSearchEngines_SelectedIndexChanged);
            // 
            // ilIcons
            // 
            ilIcons.ColorDepth = ColorDepth.Depth32Bit;
            ilIcons.ImageSize = new Size(16, 16);
            ilIcons.TransparentColor = Color.Transparent;
            // 
            // lblUseDefault
            // 
            lblUseDefault.AutoSize = true;
            lblUseDefault.LinkBehavior = LinkBehavior.AlwaysUnderline;
            lblUseDefault.Location = new Point(428, 8);
            lblUseDefault.Margin = new Padding(4, 8, 0, 0);
            lblUseDefault.Name = StringResources.Decoder.GetString(930900217 ^ 929817701);
            lblUseDefault.Size = new Size(49, 15);
            lblUseDefault.TabIndex = 32;
            lblUseDefault.TabStop = true;
            lblUseDefault.Text = StringResources.Decoder.GetString(unchecked(1353399752 - -2124164768) ^ -816783150);
            lblUseDefault.MouseLeave += new EventHandler(lblUseDefault_MouseLeave);
            lblUseDefault.LinkClicked += new LinkLabelLinkClickedEventHandler(lblUseDefault_LinkClicked);
            lblUseDefault.MouseEnter += new EventHandler(lblUseDefault_MouseEnter);
            // 
            // lblTitle2
            // 
            lblTitle2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblTitle2.Font = new Font(StringResources.Decoder.GetString(1849329106 ^ 1849338104), 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblTitle2.Location = new Point(24, 66);
            lblTitle2.Name = StringResources.Decoder.GetString(1478673384 ^ 1479888674);
            lblTitle2.Size = new Size(715, 46);
            lblTitle2.TabIndex = 33;
            lblTitle2.TextAlign = ContentAlignment.BottomLeft;
            // 
            // pOutdatedVersion
            // 
            pOutdatedVersion.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pOutdatedVersion.BackColor = Color.Transparent;
            pOutdatedVersion.BackgroundImageLayout = ImageLayout.Stretch;
            pOutdatedVersion.Controls.Add(lblOutdatedVersion);
            pOutdatedVersion.Controls.Add(lnkRefresh);
            pOutdatedVersion.Location = new Point(24, 129);
            pOutdatedVersion.Name = StringResources.Decoder.GetString(unchecked(-1222901331 + 1294354633) ^ 72730282);
            pOutdatedVersion.Size = new Size(722, 21);
            pOutdatedVersion.TabIndex = 31;
            pOutdatedVersion.TabStop = false;
            // 
            // lblOutdatedVersion
            // 
            lblOutdatedVersion.AutoSize = true;
            lblOutdatedVersion.BackColor = Color.Transparent;
            lblOutdatedVersion.Font = new Font(StringResources.Decoder.GetString(1893012379 ^ 1893023409), 12F, FontStyle.Bold, GraphicsUnit.Pixel);
            lblOutdatedVersion.ForeColor = Color.Black;
            lblOutdatedVersion.Location = new Point(11, 3);
            lblOutdatedVersion.Name = StringResources.Decoder.GetString(unchecked(-(-2101130803)) ^ 2099985117);
            lblOutdatedVersion.Size = new Size(0, 15);
            lblOutdatedVersion.TabIndex = 32;
            // 
            // lnkRefresh
            // 
            lnkRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lnkRefresh.AutoSize = true;
            lnkRefresh.LinkBehavior = LinkBehavior.AlwaysUnderline;
            lnkRefresh.Location = new Point(666, 2);
            lnkRefresh.Name = StringResources.Decoder.GetString(unchecked(-(-1390859064)) ^ 1391691882);
            lnkRefresh.Size = new Size(0, 15);
            lnkRefresh.TabIndex = 34;
            lnkRefresh.LinkClicked += new LinkLabelLinkClickedEventHandler(lnkRefresh_LinkClicked);
            // 
            // sbMainBorderRight
            // 
            sbMainBorderRight.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            sbMainBorderRight.BackColor = Color.FromArgb(173, 173, 173);
            sbMainBorderRight.BackgroundImageLayout = ImageLayout.Stretch;
            sbMainBorderRight.Location = new Point(746, 128);
            sbMainBorderRight.Name = StringResources.Decoder.GetString(-1589789659 ^ -1591132511);
            sbMainBorderRight.Size = new Size(1, 302);
            sbMainBorderRight.TabIndex = 26;
            sbMainBorderRight.TabStop = false;
            // 
            // sbMainBorderLeft
            // 
            sbMainBorderLeft.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            sbMainBorderLeft.BackColor = Color.FromArgb(173, 173, 173);
            sbMainBorderLeft.BackgroundImageLayout = ImageLayout.Stretch;
            sbMainBorderLeft.Location = new Point(23, 128);
            sbMainBorderLeft.Name = StringResources.Decoder.GetString(-647640398 ^ -646887380);
            sbMainBorderLeft.Size = new Size(1, 302);
            sbMainBorderLeft.TabIndex = 25;
            sbMainBorderLeft.TabStop = false;
            // 
            // sbMainBorderBottomButton
            // 
            sbMainBorderBottomButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            sbMainBorderBottomButton.BackColor = Color.FromArgb(173, 173, 173);
            sbMainBorderBottomButton.BackgroundImageLayout = ImageLayout.Stretch;
            sbMainBorderBottomButton.Location = new Point(24, 429);
            sbMainBorderBottomButton.Name = StringResources.Decoder.GetString(-285587066 ^ -286376942);
            sbMainBorderBottomButton.Size = new Size(722, 1);
            sbMainBorderBottomButton.TabIndex = 24;
            sbMainBorderBottomButton.TabStop = false;
            // 
            // sbMainBorderTop
            // 
            sbMainBorderTop.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            sbMainBorderTop.BackColor = Color.FromArgb(173, 173, 173);
            sbMainBorderTop.BackgroundImageLayout = ImageLayout.Stretch;
            sbMainBorderTop.Location = new Point(23, 128);
            sbMainBorderTop.Name = StringResources.Decoder.GetString(391899048 ^ 391090916);
            sbMainBorderTop.Size = new Size(723, 1);
            sbMainBorderTop.TabIndex = 23;
            sbMainBorderTop.TabStop = false;
            // 
            // sbBottomArea
            // 
            sbBottomArea.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            sbBottomArea.BackColor = Color.Transparent;
            sbBottomArea.BackgroundImageLayout = ImageLayout.Stretch;
            sbBottomArea.Controls.Add(btnApply);
            sbBottomArea.Controls.Add(btnCleanInfections);
            sbBottomArea.Controls.Add(chkDeleteOtherFiles);
            sbBottomArea.Controls.Add(lblDeleteOtherFiles);
            sbBottomArea.Location = new Point(6, 508);
            sbBottomArea.Name = StringResources.Decoder.GetString(-324863383 ^ -323651723);
            sbBottomArea.Size = new Size(758, 56);
            sbBottomArea.TabIndex = 22;
            sbBottomArea.TabStop = false;
            // 
            // chkDeleteOtherFiles
            // 
            chkDeleteOtherFiles.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            chkDeleteOtherFiles.AutoSize = true;
            chkDeleteOtherFiles.Location = new Point(16, 9);
            chkDeleteOtherFiles.Name = StringResources.Decoder.GetString(-1255836116 ^ -1254950038);
            chkDeleteOtherFiles.Size = new Size(15, 14);
            chkDeleteOtherFiles.TabIndex = 34;
            chkDeleteOtherFiles.UseVisualStyleBackColor = true;
            // 
            // lblDeleteOtherFiles
            // 
            lblDeleteOtherFiles.BackColor = Color.Transparent;
            lblDeleteOtherFiles.Font = new Font(StringResources.Decoder.GetString(369914581 ^ 369909759), 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblDeleteOtherFiles.Location = new Point(13, 27);
            lblDeleteOtherFiles.Margin = new Padding(0, 3, 0, 0);
            lblDeleteOtherFiles.Name = StringResources.Decoder.GetString(1478673384 ^ 1479888536);
            lblDeleteOtherFiles.Size = new Size(507, 32);
            lblDeleteOtherFiles.TabIndex = 33;
            lblDeleteOtherFiles.Text = StringResources.Decoder.GetString(1587279458 ^ -1592509176 ^ -6797498);
            // 
            // pLogo
            // 
            pLogo.BackColor = Color.Transparent;
            pLogo.BackgroundImageLayout = ImageLayout.Stretch;
            pLogo.Location = new Point(9, 0);
            pLogo.Name = StringResources.Decoder.GetString(-243963189 << 2 ^ -977131844);
            pLogo.Size = new Size(407, 56);
            pLogo.SizeMode = PictureBoxSizeMode.StretchImage;
            pLogo.TabIndex = 18;
            pLogo.TabStop = false;
            pLogo.MouseDown += new MouseEventHandler(DragForm_MouseDown);
            // 
            // sbTopBorder
            // 
            sbTopBorder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            sbTopBorder.BackColor = Color.Black;
            sbTopBorder.BackgroundImageLayout = ImageLayout.Stretch;
            sbTopBorder.Location = new Point(6, 56);
            sbTopBorder.Name = StringResources.Decoder.GetString(1056912677 ^ 1055438983);
            sbTopBorder.Size = new Size(758, 1);
            sbTopBorder.TabIndex = 17;
            sbTopBorder.TabStop = false;
            // 
            // sbRightTopCorner
            // 
            sbRightTopCorner.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            sbRightTopCorner.BackColor = Color.Transparent;
            sbRightTopCorner.BackgroundImageLayout = ImageLayout.Stretch;
            sbRightTopCorner.Location = new Point(720, 0);
            sbRightTopCorner.Name = StringResources.Decoder.GetString(1524731683 ^ 1526072037);
            sbRightTopCorner.Size = new Size(50, 56);
            sbRightTopCorner.TabIndex = 16;
            sbRightTopCorner.TabStop = false;
            sbRightTopCorner.MouseDown += new MouseEventHandler(DragForm_MouseDown);
            // 
            // sbLeftTopCorner
            // 
            sbLeftTopCorner.BackColor = Color.Transparent;
            sbLeftTopCorner.BackgroundImageLayout = ImageLayout.Stretch;
            sbLeftTopCorner.Location = new Point(0, 0);
            sbLeftTopCorner.Name = StringResources.Decoder.GetString(-982929765 ^ -981589125);
            sbLeftTopCorner.Size = new Size(9, 56);
            sbLeftTopCorner.TabIndex = 15;
            sbLeftTopCorner.TabStop = false;
            sbLeftTopCorner.MouseDown += new MouseEventHandler(DragForm_MouseDown);
            // 
            // sbRightBottomCorner
            // 
            sbRightBottomCorner.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            sbRightBottomCorner.BackColor = Color.Transparent;
            sbRightBottomCorner.BackgroundImageLayout = ImageLayout.Stretch;
            sbRightBottomCorner.Location = new Point(686, 564);
            sbRightBottomCorner.Name = StringResources.Decoder.GetString(955611607 ^ 954397743);
            sbRightBottomCorner.Size = new Size(84, 29);
            sbRightBottomCorner.TabIndex = 14;
            sbRightBottomCorner.TabStop = false;
            // 
            // sbLeftBottomCorner
            // 
            sbLeftBottomCorner.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            sbLeftBottomCorner.BackColor = Color.Transparent;
            sbLeftBottomCorner.BackgroundImageLayout = ImageLayout.Stretch;
            sbLeftBottomCorner.Location = new Point(0, 564);
            sbLeftBottomCorner.Name = StringResources.Decoder.GetString(1696011591 ^ 1694538591);
            sbLeftBottomCorner.Size = new Size(49, 29);
            sbLeftBottomCorner.TabIndex = 13;
            sbLeftBottomCorner.TabStop = false;
            // 
            // sbRightBorder
            // 
            sbRightBorder.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            sbRightBorder.BackColor = Color.Transparent;
            sbRightBorder.BackgroundImageLayout = ImageLayout.Stretch;
            sbRightBorder.Location = new Point(764, 56);
            sbRightBorder.Name = StringResources.Decoder.GetString(-557372789 << 3 ^ -164701586);
            sbRightBorder.Size = new Size(6, 508);
            sbRightBorder.SizeMode = PictureBoxSizeMode.StretchImage;
            sbRightBorder.TabIndex = 12;
            sbRightBorder.TabStop = false;
            // 
            // sbLeftBorder
            // 
            sbLeftBorder.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            sbLeftBorder.BackColor = Color.Transparent;
            sbLeftBorder.BackgroundImageLayout = ImageLayout.Stretch;
            sbLeftBorder.Location = new Point(0, 56);
            sbLeftBorder.Name = StringResources.Decoder.GetString(~-655825134 ^ 654350011);
            sbLeftBorder.Size = new Size(6, 508);
            sbLeftBorder.SizeMode = PictureBoxSizeMode.StretchImage;
            sbLeftBorder.TabIndex = 11;
            sbLeftBorder.TabStop = false;
            // 
            // sbTopArea
            // 
            sbTopArea.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            sbTopArea.BackColor = Color.Transparent;
            sbTopArea.BackgroundImageLayout = ImageLayout.Stretch;
            sbTopArea.Controls.Add(lblSettingsName);
            sbTopArea.Controls.Add(lblTitle);
            sbTopArea.Location = new Point(9, 0);
            sbTopArea.Name = StringResources.Decoder.GetString(127743187 ^ 126532263);
            sbTopArea.Size = new Size(711, 56);
            sbTopArea.SizeMode = PictureBoxSizeMode.StretchImage;
            sbTopArea.TabIndex = 8;
            sbTopArea.TabStop = false;
            sbTopArea.MouseDown += new MouseEventHandler(DragForm_MouseDown);
            // 
            // lblSettingsName
            // 
            lblSettingsName.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblSettingsName.AutoSize = true;
            lblSettingsName.BackColor = Color.Transparent;
            lblSettingsName.Font = new Font(StringResources.Decoder.GetString(-557372789 << 3 ^ -164812420), 13F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblSettingsName.ForeColor = Color.FromArgb(255, 210, 0);
            lblSettingsName.Location = new Point(436, 6);
            lblSettingsName.Name = StringResources.Decoder.GetString(1027808375 ^ 1028952807);
            lblSettingsName.Size = new Size(42, 16);
            lblSettingsName.TabIndex = 21;
            lblSettingsName.Text = StringResources.Decoder.GetString(unchecked(2067491031 + 492668423) ^ -1735615538);
            lblSettingsName.MouseDown += new MouseEventHandler(DragForm_MouseDown);
            // 
            // lblTitle
            // 
            lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblTitle.AutoSize = true;
            lblTitle.BackColor = Color.Transparent;
            lblTitle.Font = new Font(StringResources.Decoder.GetString(1555314194 ^ 1554008886), 21F, FontStyle.Bold, GraphicsUnit.Pixel);
            lblTitle.ForeColor = Color.FromArgb(255, 210, 0);
            lblTitle.Location = new Point(433, 26);
            lblTitle.Name = StringResources.Decoder.GetString(-1340058096 ^ -1338712412);
            lblTitle.Size = new Size(69, 24);
            lblTitle.TabIndex = 22;
            lblTitle.Text = StringResources.Decoder.GetString(1478673384 ^ 1479980744);
            lblTitle.MouseDown += new MouseEventHandler(DragForm_MouseDown);
            // 
            // sbBottomBorder
            // 
            sbBottomBorder.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            sbBottomBorder.BackColor = Color.Transparent;
            sbBottomBorder.BackgroundImageLayout = ImageLayout.Stretch;
            sbBottomBorder.Location = new Point(49, 564);
            sbBottomBorder.Name = StringResources.Decoder.GetString(-1324042133 ^ -1325189439);
            sbBottomBorder.Size = new Size(637, 29);
            sbBottomBorder.SizeMode = PictureBoxSizeMode.StretchImage;
            sbBottomBorder.TabIndex = 5;
            sbBottomBorder.TabStop = false;
            // 
            // tipHint
            // 
            tipHint.UseAnimation = false;
            // 
            // backgroundWorker1
            // 
            backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(chkUseOwnBrowserSearch, 0, 1);
            tableLayoutPanel1.Controls.Add(lblUseDefault, 3, 0);
            tableLayoutPanel1.Controls.Add(lblSearchEngine, 1, 1);
            tableLayoutPanel1.Controls.Add(cmbSearchEngines, 2, 1);
            tableLayoutPanel1.Controls.Add(pContainer, 2, 0);
            tableLayoutPanel1.Controls.Add(lblSetHomePage, 1, 0);
            tableLayoutPanel1.Controls.Add(chkSetHomePage, 0, 0);
            tableLayoutPanel1.Location = new Point(23, 440);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = StringResources.Decoder.GetString(~2115189895 ^ -2114328596);
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Size = new Size(724, 58);
            tableLayoutPanel1.TabIndex = 36;
            // 
            // chkUseOwnBrowserSearch
            // 
            chkUseOwnBrowserSearch.Anchor = AnchorStyles.None;
            chkUseOwnBrowserSearch.AutoSize = true;
            chkUseOwnBrowserSearch.Location = new Point(2, 36);
            chkUseOwnBrowserSearch.Margin = new Padding(0);
            chkUseOwnBrowserSearch.Name = StringResources.Decoder.GetString(517462242 >> 6 ^ 7131567);
            chkUseOwnBrowserSearch.Size = new Size(15, 14);
            chkUseOwnBrowserSearch.TabIndex = 36;
            chkUseOwnBrowserSearch.UseVisualStyleBackColor = true;
            chkUseOwnBrowserSearch.CheckedChanged += new EventHandler(chkDefaultSearch_CheckedChanged);
            // 
            // chkSetHomePage
            // 
            chkSetHomePage.Anchor = AnchorStyles.None;
            chkSetHomePage.AutoSize = true;
            chkSetHomePage.Location = new Point(2, 7);
            chkSetHomePage.Margin = new Padding(0);
            chkSetHomePage.Name = StringResources.Decoder.GetString(unchecked(-735684396 + 1562858010) ^ 827991066);
            chkSetHomePage.Size = new Size(15, 14);
            chkSetHomePage.TabIndex = 35;
            chkSetHomePage.UseVisualStyleBackColor = true;
            chkSetHomePage.CheckedChanged += new EventHandler(chkSetHomePage_CheckedChanged);
            // 
            // btnApply
            // 
            btnApply.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnApply.DecreaseFontSizeAccordingToContent = true;
            btnApply.DialogResult = DialogResult.None;
            btnApply.DisabledFont = null;
            btnApply.DisabledForeColor = Color.Black;
            btnApply.DisabledIcon = null;
            btnApply.DownFont = null;
            btnApply.DownForeColor = Color.White;
            btnApply.DownIcon = null;
            btnApply.Enabled = false;
            btnApply.Font = new Font(StringResources.Decoder.GetString(unchecked(-(1095082612)) ^ -1095077722), 12.0F, FontStyle.Bold, GraphicsUnit.Pixel);
            btnApply.ForeColor = Color.White;
            btnApply.HoverFont = null;
            btnApply.HoverForeColor = Color.White;
            btnApply.HoverIcon = null;
            btnApply.IconLeft = 0F;
            btnApply.IconTop = 0F;
            btnApply.ImageContainsDisableImage = true;
            btnApply.LeftImage = null;
            btnApply.Location = new Point(641, 14);
            btnApply.MiddleImage = null;
            btnApply.MinimumFontSize = 7F;
            btnApply.Name = StringResources.Decoder.GetString(617416278 ^ 618301762);
            btnApply.NormalFont = new Font(StringResources.Decoder.GetString(-1842115455 << 6 ^ -1931276950), 12.0F, FontStyle.Bold, GraphicsUnit.Pixel);
            btnApply.NormalForeColor = Color.White;
            btnApply.NormalIcon = null;
            btnApply.RightImage = null;
            btnApply.Size = new Size(100, 28);
            btnApply.TabIndex = 23;
            btnApply.TabStop = false;
            btnApply.TextLeft = 0F;
            btnApply.TextTop = 0F;
            btnApply.ThreePartImage = true;
            btnApply.UseIconLeft = false;
            btnApply.UseIconTop = false;
            btnApply.UseTextLeft = false;
            btnApply.UseTextTop = false;
            btnApply.Click += new EventHandler(btnApply_Click);
            // 
            // btnCleanInfections
            // 
            btnCleanInfections.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCleanInfections.DecreaseFontSizeAccordingToContent = true;
            btnCleanInfections.DialogResult = DialogResult.None;
            btnCleanInfections.DisabledFont = null;
            btnCleanInfections.DisabledForeColor = Color.Black;
            btnCleanInfections.DisabledIcon = null;
            btnCleanInfections.DownFont = null;
            btnCleanInfections.DownForeColor = Color.White;
            btnCleanInfections.DownIcon = null;
            btnCleanInfections.Font = new Font(StringResources.Decoder.GetString(902838147 ^ 902830761), 12.0F, FontStyle.Bold, GraphicsUnit.Pixel);
            btnCleanInfections.ForeColor = Color.White;
            btnCleanInfections.HoverFont = null;
            btnCleanInfections.HoverForeColor = Color.White;
            btnCleanInfections.HoverIcon = null;
            btnCleanInfections.IconLeft = 0F;
            btnCleanInfections.IconTop = 0F;
            btnCleanInfections.ImageContainsDisableImage = true;
            btnCleanInfections.LeftImage = null;
            btnCleanInfections.Location = new Point(630, 14);
            btnCleanInfections.MiddleImage = null;
            btnCleanInfections.MinimumFontSize = 7F;
            btnCleanInfections.Name = StringResources.Decoder.GetString(3428928 ^ 2350440);
            btnCleanInfections.NormalFont = new Font(StringResources.Decoder.GetString(unchecked(1353399752 - -2124164768) ^ -817413822), 12.0F, FontStyle.Bold, GraphicsUnit.Pixel);
            btnCleanInfections.NormalForeColor = Color.White;
            btnCleanInfections.NormalIcon = null;
            btnCleanInfections.RightImage = null;
            btnCleanInfections.Size = new Size(111, 28);
            btnCleanInfections.TabIndex = 34;
            btnCleanInfections.TabStop = false;
            btnCleanInfections.TextLeft = 0F;
            btnCleanInfections.TextTop = 0F;
            btnCleanInfections.ThreePartImage = true;
            btnCleanInfections.UseIconLeft = false;
            btnCleanInfections.UseIconTop = false;
            btnCleanInfections.UseTextLeft = false;
            btnCleanInfections.UseTextTop = false;
            btnCleanInfections.Visible = false;
            btnCleanInfections.MouseLeave += new EventHandler(btnCleanInfections_MouseLeave);
            btnCleanInfections.Click += new EventHandler(btnCleanInfections_Click);
            btnCleanInfections.MouseEnter += new EventHandler(btnCleanInfections_MouseEnter);
            // 
            // btnMaximize
            // 
            btnMaximize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnMaximize.DecreaseFontSizeAccordingToContent = false;
            btnMaximize.DialogResult = DialogResult.None;
            btnMaximize.DisabledFont = null;
            btnMaximize.DisabledForeColor = Color.Empty;
            btnMaximize.DisabledIcon = null;
            btnMaximize.DownFont = null;
            btnMaximize.DownForeColor = Color.Empty;
            btnMaximize.DownIcon = null;
            btnMaximize.HoverFont = null;
            btnMaximize.HoverForeColor = Color.Empty;
            btnMaximize.HoverIcon = null;
            btnMaximize.IconLeft = 0F;
            btnMaximize.IconTop = 0F;
            btnMaximize.ImageContainsDisableImage = false;
            btnMaximize.LeftImage = null;
            btnMaximize.Location = new Point(702, 6);
            btnMaximize.MiddleImage = null;
            btnMaximize.MinimumFontSize = 7F;
            btnMaximize.Name = StringResources.Decoder.GetString(-939268833 >> 3 ^ -115870733);
            btnMaximize.NormalFont = null;
            btnMaximize.NormalForeColor = Color.Empty;
            btnMaximize.NormalIcon = null;
            btnMaximize.RightImage = null;
            btnMaximize.Size = new Size(28, 15);
            btnMaximize.TabIndex = 21;
            btnMaximize.TabStop = false;
            btnMaximize.TextLeft = 0F;
            btnMaximize.TextTop = 0F;
            btnMaximize.ThreePartImage = false;
            btnMaximize.UseIconLeft = false;
            btnMaximize.UseIconTop = false;
            btnMaximize.UseTextLeft = false;
            btnMaximize.UseTextTop = false;
            btnMaximize.Click += new EventHandler(btnMaximize_Click);
            // 
            // btnMinimize
            // 
            btnMinimize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnMinimize.DecreaseFontSizeAccordingToContent = false;
            btnMinimize.DialogResult = DialogResult.None;
            btnMinimize.DisabledFont = null;
            btnMinimize.DisabledForeColor = Color.Empty;
            btnMinimize.DisabledIcon = null;
            btnMinimize.DownFont = null;
            btnMinimize.DownForeColor = Color.Empty;
            btnMinimize.DownIcon = null;
            btnMinimize.HoverFont = null;
            btnMinimize.HoverForeColor = Color.Empty;
            btnMinimize.HoverIcon = null;
            btnMinimize.IconLeft = 0F;
            btnMinimize.IconTop = 0F;
            btnMinimize.ImageContainsDisableImage = false;
            btnMinimize.LeftImage = null;
            btnMinimize.Location = new Point(672, 6);
            btnMinimize.MiddleImage = null;
            btnMinimize.MinimumFontSize = 7F;
            btnMinimize.Name = StringResources.Decoder.GetString(-1589789659 ^ -1591069873);
            btnMinimize.NormalFont = null;
            btnMinimize.NormalForeColor = Color.Empty;
            btnMinimize.NormalIcon = null;
            btnMinimize.RightImage = null;
            btnMinimize.Size = new Size(28, 15);
            btnMinimize.TabIndex = 20;
            btnMinimize.TabStop = false;
            btnMinimize.TextLeft = 0F;
            btnMinimize.TextTop = 0F;
            btnMinimize.ThreePartImage = false;
            btnMinimize.UseIconLeft = false;
            btnMinimize.UseIconTop = false;
            btnMinimize.UseTextLeft = false;
            btnMinimize.UseTextTop = false;
            btnMinimize.Visible = false;
            btnMinimize.Click += new EventHandler(btnMinimize_Click);
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.DecreaseFontSizeAccordingToContent = false;
            btnClose.DialogResult = DialogResult.None;
            btnClose.DisabledFont = null;
            btnClose.DisabledForeColor = Color.Empty;
            btnClose.DisabledIcon = null;
            btnClose.DownFont = null;
            btnClose.DownForeColor = Color.Empty;
            btnClose.DownIcon = null;
            btnClose.HoverFont = null;
            btnClose.HoverForeColor = Color.Empty;
            btnClose.HoverIcon = null;
            btnClose.IconLeft = 0F;
            btnClose.IconTop = 0F;
            btnClose.ImageContainsDisableImage = false;
            btnClose.LeftImage = null;
            btnClose.Location = new Point(732, 6);
            btnClose.MiddleImage = null;
            btnClose.MinimumFontSize = 7F;
            btnClose.Name = StringResources.Decoder.GetString(214400624 ^ 215020020);
            btnClose.NormalFont = null;
            btnClose.NormalForeColor = Color.Empty;
            btnClose.NormalIcon = null;
            btnClose.RightImage = null;
            btnClose.Size = new Size(28, 15);
            btnClose.TabIndex = 19;
            btnClose.TabStop = false;
            btnClose.TextLeft = 0F;
            btnClose.TextTop = 0F;
            btnClose.ThreePartImage = false;
            btnClose.UseIconLeft = false;
            btnClose.UseIconTop = false;
            btnClose.UseTextLeft = false;
            btnClose.UseTextTop = false;
            btnClose.Click += new EventHandler(btnClose_Click);
            // 
            // tvList
            // 
            tvList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tvList.BackColor = Color.White;
            tvList.BorderStyle = BorderStyle.None;
            tvList.CheckBoxes = true;
            tvList.DrawMode = TreeViewDrawMode.OwnerDrawText;
            tvList.Font = new Font(StringResources.Decoder.GetString(485440102 << 2 ^ 1941750962), 12F, FontStyle.Bold, GraphicsUnit.Pixel);
            tvList.ForeColor = Color.Black;
            tvList.HideSelection = false;
            tvList.ItemHeight = 25;
            tvList.Location = new Point(28, 152);
            tvList.Margin = new Padding(10, 5, 5, 5);
            tvList.Name = StringResources.Decoder.GetString(unchecked(-(-855518059)) ^ 854172915);
            tvList.Size = new Size(716, 275);
            tvList.TabIndex = 0;
            tvList.AfterCheck += new TreeViewEventHandler(tvList_AfterCheck);
            tvList.MouseClick += new MouseEventHandler(_tvAddons_MouseDown);
            tvList.DrawNode += new DrawTreeNodeEventHandler(tvList_DrawNode);
            tvList.MouseMove += new MouseEventHandler(tvList_MouseMove);
            tvList.MouseLeave += new EventHandler(tvList_MouseLeave);
            // 
            // frmAddonsNewUI
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            ClientSize = new Size(770, 593);
            ControlBox = false;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(lblTitle2);
            Controls.Add(pOutdatedVersion);
            Controls.Add(sbMainBorderRight);
            Controls.Add(sbMainBorderLeft);
            Controls.Add(sbMainBorderBottomButton);
            Controls.Add(sbMainBorderTop);
            Controls.Add(sbBottomArea);
            Controls.Add(btnMaximize);
            Controls.Add(btnMinimize);
            Controls.Add(btnClose);
            Controls.Add(pLogo);
            Controls.Add(sbTopBorder);
            Controls.Add(sbRightTopCorner);
            Controls.Add(sbLeftTopCorner);
            Controls.Add(sbRightBottomCorner);
            Controls.Add(sbLeftBottomCorner);
            Controls.Add(sbRightBorder);
            Controls.Add(sbLeftBorder);
            Controls.Add(sbTopArea);
            Controls.Add(sbBottomBorder);
            Controls.Add(tvList);
            DoubleBuffered = true;
            Font = new Font(StringResources.Decoder.GetString(unchecked(-(-1390859064)) ^ 1390870034), 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(2, 5, 2, 5);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringResources.Decoder.GetString(-1614264511 ^ -1612765181);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = StringResources.Decoder.GetString(391899048 ^ 390883328);
            SizeChanged += new EventHandler(frmAddonsNewUI_SizeChanged);
            Shown += new EventHandler(frmAddonsNewUI_Shown);
            MouseDown += new MouseEventHandler(DragForm_MouseDown);
            FormClosing += new FormClosingEventHandler(frmAddonsNewUI_FormClosing);
            pContainer.ResumeLayout(false);
            pContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pbHomePage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pOutdatedVersion)).EndInit();
            pOutdatedVersion.ResumeLayout(false);
            pOutdatedVersion.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(sbMainBorderRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbMainBorderLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbMainBorderBottomButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbMainBorderTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbBottomArea)).EndInit();
            sbBottomArea.ResumeLayout(false);
            sbBottomArea.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbTopBorder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbRightTopCorner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbLeftTopCorner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbRightBottomCorner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbLeftBottomCorner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbRightBorder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbLeftBorder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(sbTopArea)).EndInit();
            sbTopArea.ResumeLayout(false);
            sbTopArea.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(sbBottomBorder)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(btnApply)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnCleanInfections)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnMaximize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnMinimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(btnClose)).EndInit();
            ResumeLayout(false);
        }
    }
}
