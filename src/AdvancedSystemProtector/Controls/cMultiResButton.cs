using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A cButton whose face can be built from three images (ThreePartImage): LeftImage and
    /// RightImage at their own width, MiddleImage stretched between them, so one set of images
    /// fits any width. Without ImageContainsDisableImage a disabled face is drawn greyed. The text
    /// can shrink to fit (DecreaseFontSizeAccordingToContent, not below MinimumFontSize), and moves
    /// DownShiftToRight/DownShiftToBottom pixels while the button is held down.
    /// </summary>
    public class cMultiResButton : cButton
    {
        public Image LeftImage { get; set; }
        public Image MiddleImage { get; set; }
        public Image RightImage { get; set; }
        public bool ThreePartImage { get; set; }
        public bool ImageContainsDisableImage { get; set; }
        public bool DecreaseFontSizeAccordingToContent { get; set; }
        public float MinimumFontSize { get; set; }
        public int DownShiftToRight { get; set; }
        public int DownShiftToBottom { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!ThreePartImage)
            {
                base.OnPaint(e);
                return;
            }
            Rectangle rcFace = FaceBounds;
            using (Bitmap oFace = new Bitmap(Math.Max(1, rcFace.Width), Math.Max(1, rcFace.Height)))
            {
                using (Graphics oGraphics = Graphics.FromImage(oFace))
                {
                    int nLeft = LeftImage == null ? 0 : LeftImage.Width;
                    int nRight = RightImage == null ? 0 : RightImage.Width;
                    DrawPart(oGraphics, LeftImage, new Rectangle(0, 0, nLeft, oFace.Height));
                    DrawPart(oGraphics, MiddleImage, new Rectangle(nLeft, 0, oFace.Width - nLeft - nRight, oFace.Height));
                    DrawPart(oGraphics, RightImage, new Rectangle(oFace.Width - nRight, 0, nRight, oFace.Height));
                }
                if (!Enabled && !ImageContainsDisableImage)
                {
                    ControlPaint.DrawImageDisabled(e.Graphics, oFace, rcFace.X, rcFace.Y, BackColor);
                }
                else
                {
                    e.Graphics.DrawImage(oFace, rcFace.Location);
                }
            }
            Font oFont = FitFont(e.Graphics, StateFont, rcFace.Width - 4);
            DrawContent(e.Graphics, rcFace, oFont, IsDown ? new Point(DownShiftToRight, DownShiftToBottom) : Point.Empty);
            if (oFont != StateFont)
            {
                oFont.Dispose();
            }
        }

        private static void DrawPart(Graphics oGraphics, Image oImage, Rectangle rcPart)
        {
            if (oImage != null && rcPart.Width > 0)
            {
                oGraphics.DrawImage(oImage, rcPart);
            }
        }

        /// <summary>
        /// Shrinks the font half a unit at a time until the text fits nWidth, never below
        /// MinimumFontSize.
        /// </summary>
        private Font FitFont(Graphics oGraphics, Font oFont, int nWidth)
        {
            Font oFit = oFont;
            while (DecreaseFontSizeAccordingToContent && oFit.Size - 0.5f >= MinimumFontSize && TextRenderer.MeasureText(oGraphics, Text, oFit).Width > nWidth)
            {
                Font oSmaller = new Font(oFit.FontFamily, oFit.Size - 0.5f, oFit.Style, oFit.Unit);
                if (oFit != oFont)
                {
                    oFit.Dispose();
                }
                oFit = oSmaller;
            }
            return oFit;
        }
    }
}
