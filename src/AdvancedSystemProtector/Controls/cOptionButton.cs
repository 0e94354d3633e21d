namespace System.Windows.Forms
{
    /// <summary>
    /// The program's option (radio) button: declared on the settings screen and used as a plain
    /// RadioButton.
    /// </summary>
    public class cOptionButton : RadioButton
    {
    }
}
