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
    /// uses for the same thing is joined to that field here. The fields bear the names the
    /// designer part (frmAddonsNewUI.Designer.cs) creates the controls under.
    /// </summary>
    public partial class frmAddonsNewUI
    {
        // The same controls under the names of the other parts.
        private cTreeView tvAddons { get { return tvList; } }
        private cTreeView oTreeView { get { return tvList; } }
        private cTreeView _tvAddons { get { return tvList; } }
        private PictureBox pbLogo { get { return pLogo; } }
        private cMultiResButton btnSetHomePage { get { return btnApply; } }
        private ImageList imgList { get { return ilIcons; } }
        private ToolTip _ttToolTip { get { return tipHint; } }
        private CheckBox chkSetForOtherBrowsers { get { return chkDeleteOtherFiles; } }
        private CheckBox chkEnableProtection { get { return chkSetHomePage; } }
        private CheckBox chkSetSearchEngine { get { return chkUseOwnBrowserSearch; } }
        private CheckBox chkDefaultSearch { get { return chkUseOwnBrowserSearch; } }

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
