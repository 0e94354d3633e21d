using System.Windows.Forms;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// The help-menu window frmMain can hold (oHelpForm). Its requests reach frmMain through
    /// ofrmHelp_oOpenForm_CloseMe_Event, which closes it; nothing else is asked of it.
    /// </summary>
    public class frmHelp : Form
    {
    }
}
