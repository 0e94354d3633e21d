using System.Windows.Forms;
using ScanEngine;

namespace AdvancedSystemProtector.UserControls
{
    /// <summary>
    /// Short forms of the program's message box for the settings panel.
    /// </summary>
    public static class cMessageBox
    {
        /// <summary>
        /// An information box with the product name as caption and an OK button.
        /// </summary>
        public static DialogResult ShowOK(IWin32Window owner, string sMessage)
        {
            return MessageBoxEx.Show(owner, sMessage, cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
