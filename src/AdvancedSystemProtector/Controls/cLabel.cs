using System.Drawing;

namespace System.Windows.Forms
{
    /// <summary>
    /// A label with a preferred font: MainFont is used when its face is installed, otherwise
    /// AlternateFont (when set). With neither set the label keeps its Font.
    /// </summary>
    public class cLabel : Label
    {
        private Font m_oMainFont;
        private Font m_oAlternateFont;

        public Font MainFont
        {
            get { return m_oMainFont; }
            set
            {
                m_oMainFont = value;
                ApplyFont();
            }
        }

        public Font AlternateFont
        {
            get { return m_oAlternateFont; }
            set
            {
                m_oAlternateFont = value;
                ApplyFont();
            }
        }

        private void ApplyFont()
        {
            // A font whose face is missing comes back under another name than the one asked for.
            if (m_oMainFont != null && m_oMainFont.Name == m_oMainFont.OriginalFontName)
            {
                Font = m_oMainFont;
            }
            else if (m_oAlternateFont != null)
            {
                Font = m_oAlternateFont;
            }
        }
    }
}
