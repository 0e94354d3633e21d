using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A tab control without visible tab headers: the screens switch its pages through their own
    /// tab buttons (cMultiResTabButton) by setting SelectedIndex.
    /// </summary>
    public class cTab : TabControl
    {
        public cTab()
        {
            Appearance = TabAppearance.FlatButtons;
            SizeMode = TabSizeMode.Fixed;
            ItemSize = new Size(0, 1);
        }
    }
}
