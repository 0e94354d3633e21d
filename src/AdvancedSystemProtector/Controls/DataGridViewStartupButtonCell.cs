using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// A start-up list cell drawn as a push button showing the cell's text (the entry's status).
    /// ButtonState gives its look (normal, hot, pressed); Enabled tells whether the entry is
    /// enabled, and a disabled entry's text is drawn grey. XPos, YPos, Width and Height keep where
    /// the button was last drawn, relative to the cell, for the grid's mouse handlers.
    /// </summary>
    public class DataGridViewStartupButtonCell : DataGridViewTextBoxCell
    {
        private const int BUTTON_MARGIN = 3;
        private PushButtonState m_eButtonState = PushButtonState.Normal;

        public DataGridViewStartupButtonCell()
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }
        public int XPos { get; private set; }
        public int YPos { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public PushButtonState ButtonState
        {
            get { return m_eButtonState; }
            set
            {
                m_eButtonState = value;
                if (DataGridView != null && RowIndex >= 0)
                {
                    DataGridView.InvalidateCell(this);
                }
            }
        }

        public override object Clone()
        {
            DataGridViewStartupButtonCell oCell = (DataGridViewStartupButtonCell)base.Clone();
            oCell.Enabled = Enabled;
            oCell.m_eButtonState = m_eButtonState;
            return oCell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle,
                paintParts & ~DataGridViewPaintParts.ContentForeground);
            XPos = BUTTON_MARGIN;
            YPos = BUTTON_MARGIN;
            Width = Math.Max(0, cellBounds.Width - 2 * BUTTON_MARGIN);
            Height = Math.Max(0, cellBounds.Height - 2 * BUTTON_MARGIN);
            Rectangle rcButton = new Rectangle(cellBounds.X + XPos, cellBounds.Y + YPos, Width, Height);
            ButtonRenderer.DrawButton(graphics, rcButton, m_eButtonState);
            TextRenderer.DrawText(graphics, Convert.ToString(formattedValue), cellStyle.Font, rcButton, Enabled ? cellStyle.ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
