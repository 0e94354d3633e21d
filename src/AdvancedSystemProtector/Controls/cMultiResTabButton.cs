using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A tab button: clicking it checks it and unchecks the other tab buttons of the same GroupName
    /// in its parent; a checked button keeps the down look. Its Click handler shows its tab page,
    /// so ShowTab() brings up the page as a click would. The face is NormalHeight tall, or
    /// DownHeight when checked, standing on the bottom edge; a checked face also grows IncreaseTop
    /// pixels up and IncreaseBottom down, within the control. An optional second line
    /// (SubHeading*) is drawn under the text with its own fonts and colours, and a border of
    /// BorderWidth in BorderColor.
    /// </summary>
    public class cMultiResTabButton : cMultiResButton
    {
        private bool m_bChecked;

        public string GroupName { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public int NormalHeight { get; set; }
        public int DownHeight { get; set; }
        public int IncreaseTop { get; set; }
        public int IncreaseBottom { get; set; }
        public string SubHeading { get; set; }
        public bool SubHeadingDisplay { get; set; }
        public Font SubHeadingNormalFont { get; set; }
        public Font SubHeadingHoverFont { get; set; }
        public Font SubHeadingDownFont { get; set; }
        public Font SubHeadingDisabledFont { get; set; }
        public Color SubHeadingNormalForeColor { get; set; }
        public Color SubHeadingHoverForeColor { get; set; }
        public Color SubHeadingDownForeColor { get; set; }
        public Color SubHeadingDisabledForeColor { get; set; }
        public float SubHeadingTextLeft { get; set; }
        public float SubHeadingTextTop { get; set; }
        public bool SubHeadingUseTextLeft { get; set; }
        public bool SubHeadingUseTextTop { get; set; }

        public bool Checked
        {
            get { return m_bChecked; }
            set
            {
                m_bChecked = value;
                if (value && Parent != null)
                {
                    foreach (Control oControl in Parent.Controls)
                    {
                        cMultiResTabButton oOther = oControl as cMultiResTabButton;
                        if (oOther != null && oOther != this && oOther.GroupName == GroupName)
                        {
                            oOther.Checked = false;
                        }
                    }
                }
                Invalidate();
            }
        }

        public void ShowTab()
        {
            OnClick(EventArgs.Empty);
        }

        protected override int State
        {
            get { return Enabled && m_bChecked ? 2 : base.State; }
        }

        protected override Rectangle FaceBounds
        {
            get
            {
                int nHeight = m_bChecked ? DownHeight : NormalHeight;
                if (nHeight <= 0 || nHeight > Height)
                {
                    nHeight = Height;
                }
                Rectangle rcFace = new Rectangle(0, Height - nHeight, Width, nHeight);
                return m_bChecked ? Rectangle.FromLTRB(0, Math.Max(0, rcFace.Top - IncreaseTop), Width, Math.Min(Height, rcFace.Bottom + IncreaseBottom)) : rcFace;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = true;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (SubHeadingDisplay && !string.IsNullOrEmpty(SubHeading))
            {
                Font oFont = ByState(SubHeadingNormalFont, SubHeadingHoverFont, SubHeadingDownFont, SubHeadingDisabledFont) ?? Font;
                Color oColor = new[] { SubHeadingNormalForeColor, SubHeadingHoverForeColor, SubHeadingDownForeColor, SubHeadingDisabledForeColor }[State];
                Size szText = TextRenderer.MeasureText(e.Graphics, SubHeading, oFont);
                // Unplaced, the second line sits centred in the lower half of the face.
                Rectangle rcFace = FaceBounds;
                Rectangle rcLower = new Rectangle(rcFace.X, rcFace.Y + rcFace.Height / 2, rcFace.Width, rcFace.Height / 2);
                PointF ptText = Place(SubHeadingUseTextTop ? rcFace : rcLower, szText, SubHeadingUseTextLeft, SubHeadingTextLeft, SubHeadingUseTextTop, SubHeadingTextTop, Point.Empty);
                TextRenderer.DrawText(e.Graphics, SubHeading, oFont, Point.Round(ptText), oColor.IsEmpty ? StateForeColor : oColor);
            }
            if (BorderWidth > 0)
            {
                using (Pen oPen = new Pen(BorderColor, BorderWidth))
                {
                    Rectangle rcFace = FaceBounds;
                    e.Graphics.DrawRectangle(oPen, rcFace.X + BorderWidth / 2, rcFace.Y + BorderWidth / 2, rcFace.Width - BorderWidth, rcFace.Height - BorderWidth);
                }
            }
        }
    }
}
