using System.Drawing;
using System.Windows.Forms;

namespace ScanEngine.UIControls
{
    /// <summary>
    /// A label whose background shows its parent (images, gradients) through.
    /// </summary>
    public class TransparentLabel : Label
    {
        public TransparentLabel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }
    }
}
