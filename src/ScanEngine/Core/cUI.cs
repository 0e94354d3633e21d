namespace ScanEngine.Core
{
    /// <summary>
    /// The engine's user-interface link. cScanEngine declares a field of this type (m_UI) and calls
    /// no member of it, so the class has none.
    /// </summary>
    public class cUI
    {
    }
}
