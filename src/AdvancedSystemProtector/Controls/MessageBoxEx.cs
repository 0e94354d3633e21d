namespace System.Windows.Forms
{
    /// <summary>
    /// The program's message box. The static Show overloads show a box at once; an instance holds
    /// a prepared message, shown later with Show(MessageBoxEx) (for example on the UI thread).
    /// </summary>
    public class MessageBoxEx
    {
        private readonly string m_sText;
        private readonly string m_sCaption;
        private readonly MessageBoxButtons m_eButtons;
        private readonly MessageBoxIcon m_eIcon;

        public MessageBoxEx(string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon)
        {
            m_sText = sText;
            m_sCaption = sCaption;
            m_eButtons = eButtons;
            m_eIcon = eIcon;
        }

        public static DialogResult Show(MessageBoxEx oMessage)
        {
            return MessageBox.Show(oMessage.m_sText, oMessage.m_sCaption, oMessage.m_eButtons, oMessage.m_eIcon);
        }

        public static DialogResult Show(string sText)
        {
            return MessageBox.Show(sText);
        }

        public static DialogResult Show(string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon)
        {
            return MessageBox.Show(sText, sCaption, eButtons, eIcon);
        }

        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon)
        {
            return MessageBox.Show(oOwner, sText, sCaption, eButtons, eIcon);
        }
    }
}
