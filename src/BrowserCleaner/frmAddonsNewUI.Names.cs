using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using AdvancedSystemProtector;
using ScanEngine.Core;
using ScanEngine.Utils;

namespace BrowserCleaner
{
    /// <summary>
    /// The form's parts come from two generations that name the same controls and objects
    /// differently. The fields are declared once (frmAddonsNewUI.cs); every other name a part
    /// uses for the same thing is joined to that field here. The designer part (frmAddonsNewUI.Designer.cs) creates the
    /// controls under its names, so those have setters.
    /// </summary>
    public partial class frmAddonsNewUI
    {
        // Controls created by InitializeComponent.
        private cTreeView tvList { get { return treeView; } set { treeView = value; } }
        private PictureBox sbRightTopCorner { get { return pictureBox1; } set { pictureBox1 = value; } }
        private PictureBox sbLeftTopCorner { get { return pictureBox2; } set { pictureBox2 = value; } }
        private PictureBox sbRightBottomCorner { get { return pictureBox3; } set { pictureBox3 = value; } }
        private PictureBox sbLeftBottomCorner { get { return pictureBox4; } set { pictureBox4 = value; } }
        private PictureBox pLogo { get { return pictureBox5; } set { pictureBox5 = value; } }
        private PictureBox sbRightBorder { get { return pictureBox6; } set { pictureBox6 = value; } }
        private PictureBox sbLeftBorder { get { return pictureBox7; } set { pictureBox7 = value; } }
        private PictureBox sbTopArea { get { return pictureBox8; } set { pictureBox8 = value; } }
        private PictureBox sbTopBorder { get { return pictureBox9; } set { pictureBox9 = value; } }
        private PictureBox sbBottomBorder { get { return pictureBox10; } set { pictureBox10 = value; } }
        private PictureBox sbBottomArea { get { return pictureBox11; } set { pictureBox11 = value; } }
        private PictureBox sbMainBorderRight { get { return pictureBox12; } set { pictureBox12 = value; } }
        private PictureBox sbMainBorderLeft { get { return pictureBox13; } set { pictureBox13 = value; } }
        private PictureBox sbMainBorderBottomButton { get { return pictureBox14; } set { pictureBox14 = value; } }
        private PictureBox sbMainBorderTop { get { return pictureBox15; } set { pictureBox15 = value; } }
        private PictureBox pbHomePage { get { return pictureBox16; } set { pictureBox16 = value; } }
        private PictureBox pOutdatedVersion { get { return pictureBox17; } set { pictureBox17 = value; } }
        private Label lblTitle { get { return label1; } set { label1 = value; } }
        private Label lblSettingsName { get { return label2; } set { label2 = value; } }
        private Label lblSetHomePage { get { return label3; } set { label3 = value; } }
        private Label lblSearchEngine { get { return label4; } set { label4 = value; } }
        private Label lblOutdatedVersion { get { return label5; } set { label5 = value; } }
        private Label lblTitle2 { get { return label6; } set { label6 = value; } }
        private Label lblDeleteOtherFiles { get { return label7; } set { label7 = value; } }
        private cMultiResButton btnMaximize { get { return multiResButton1; } set { multiResButton1 = value; } }
        private cMultiResButton btnMinimize { get { return multiResButton2; } set { multiResButton2 = value; } }
        private cMultiResButton btnClose { get { return multiResButton3; } set { multiResButton3 = value; } }
        private cMultiResButton btnApply { get { return multiResButton4; } set { multiResButton4 = value; } }
        private cMultiResButton btnCleanInfections { get { return multiResButton5; } set { multiResButton5 = value; } }
        private Panel pContainer { get { return panel1; } set { panel1 = value; } }
        private TextBox txtHomePage { get { return textBox1; } set { textBox1 = value; } }
        private ComboBox cmbSearchEngines { get { return comboBox1; } set { comboBox1 = value; } }
        private ImageList ilIcons { get { return imageList1; } set { imageList1 = value; } }
        private LinkLabel lblUseDefault { get { return linkLabel1; } set { linkLabel1 = value; } }
        private LinkLabel lnkRefresh { get { return linkLabel2; } set { linkLabel2 = value; } }
        private ToolTip tipHint { get { return toolTip1; } set { toolTip1 = value; } }
        private CheckBox chkDeleteOtherFiles { get { return checkBox1; } set { checkBox1 = value; } }
        private CheckBox chkSetHomePage { get { return checkBox2; } set { checkBox2 = value; } }
        private CheckBox chkUseOwnBrowserSearch { get { return checkBox3; } set { checkBox3 = value; } }

        // The same controls under the names of the other parts.
        private cTreeView tvAddons { get { return treeView; } }
        private cTreeView oTreeView { get { return treeView; } }
        private cTreeView _tvAddons { get { return treeView; } }
        private PictureBox pbLogo { get { return pictureBox5; } }
        private cMultiResButton btnSetHomePage { get { return multiResButton4; } }
        private ImageList imgList { get { return imageList1; } }
        private ToolTip _ttToolTip { get { return toolTip1; } }
        private CheckBox chkSetForOtherBrowsers { get { return checkBox1; } }
        private CheckBox chkEnableProtection { get { return checkBox2; } }
        private CheckBox chkSetSearchEngine { get { return checkBox3; } }
        private CheckBox chkDefaultSearch { get { return checkBox3; } }

        // Objects of the form.
        private cBrowsers oAddonCollection { get { return browsers; } }
        private cBrowsers objBrowsers { get { return browsers; } }
        private cBrowsers m_oCBrowsers { get { return browsers; } }
        private DataTable dtAddonswhitelist { get { return dataTable3; } }

        /// <summary>
        /// The drawing code calls this for the nodes whose check box is hidden: it is
        /// HideNodeCheckBox, which sends a Windows tree-view message, so it runs on Windows only.
        /// </summary>
        private void IndexingSettings(System.Windows.Forms.TreeView treeView, TreeNode node)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                this.HideNodeCheckBox(treeView, node);
            }
        }

        /// <summary>
        /// Moves the borderless form with the mouse while the left button pressed on a frame
        /// image stays down.
        /// </summary>
        private void DragForm_MouseDown(object sender, MouseEventArgs e)
        {
            Point oStart = Cursor.Position;
            Point oOrigin = this.Location;
            while (e.Button == MouseButtons.Left && (Control.MouseButtons & MouseButtons.Left) != 0)
            {
                this.Location = new Point(oOrigin.X + Cursor.Position.X - oStart.X, oOrigin.Y + Cursor.Position.Y - oStart.Y);
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        // The resource functions under the names of the other generation (frmAddonsNewUI.AddonList.cs).
        private static IntPtr FindResourceInfo(IntPtr hModule, string name, string type) { return FindResource(hModule, name, type); }
        private static uint GetResourceSize(IntPtr hModule, IntPtr hResInfo) { return SizeofResource(hModule, hResInfo); }
        private static IntPtr LoadResourceData(IntPtr hModule, IntPtr hResInfo) { return LoadResource(hModule, hResInfo); }
    }
}
