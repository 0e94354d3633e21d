namespace AdvancedSystemProtector
{
    /// <summary>
    /// The browser monitor frmMain creates at start. Nothing in the program asks anything of it
    /// beyond its creation, so it carries no members (the home-page shield is ucShields' own
    /// registry monitor).
    /// </summary>
    public class cBrowserMonitor
    {
    }
}
