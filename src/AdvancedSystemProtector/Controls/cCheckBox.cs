namespace System.Windows.Forms
{
    /// <summary>
    /// The program's check box: the screens use it as a plain CheckBox.
    /// </summary>
    public class cCheckBox : CheckBox
    {
    }
}
