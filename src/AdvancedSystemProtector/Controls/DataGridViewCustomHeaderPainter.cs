using System.Drawing;
using System.Windows.Forms;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// Paints a grid's header cells from its CellPainting handler: the cell as usual and, over the
    /// first column's header, a check box showing bChecked.
    /// </summary>
    public static class DataGridViewCustomHeaderPainter
    {
        public static void Paint(DataGridViewCellPaintingEventArgs e, bool bChecked)
        {
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            if (e.ColumnIndex == 0)
            {
                const int nBox = 13;
                Rectangle rcBox = new Rectangle(e.CellBounds.X + (e.CellBounds.Width - nBox) / 2, e.CellBounds.Y + (e.CellBounds.Height - nBox) / 2, nBox, nBox);
                ControlPaint.DrawCheckBox(e.Graphics, rcBox, bChecked ? ButtonState.Checked : ButtonState.Normal);
            }
            e.Handled = true;
        }
    }
}
