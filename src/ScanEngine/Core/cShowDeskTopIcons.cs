using Microsoft.Win32;

namespace ScanEngine.Core
{
    /// <summary>
    /// Shows or hides the desktop icons through Explorer's per-user "HideIcons" setting, which the
    /// Windows-settings fix restores.
    /// </summary>
    public class cShowDeskTopIcons
    {
        private const string EXPLORER_ADVANCED_KEY = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Advanced";

        public void ShowHideIcons(bool bHide)
        {
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(EXPLORER_ADVANCED_KEY))
                oKey.SetValue("HideIcons", bHide ? 1 : 0, RegistryValueKind.DWord);
        }
    }
}
