using Microsoft.Win32;

namespace ScanEngine
{
    /// <summary>
    /// Registry access in a chosen registry view: KEY_WOW64_64KEY opens the 64-bit view, so a
    /// 32-bit process does not land in the WOW6432Node copy.
    /// </summary>
    public static partial class RegistryOperation
    {
        public enum RegWow64Options
        {
            None = 0,
            KEY_WOW64_64KEY = 0x0100,
            KEY_WOW64_32KEY = 0x0200
        }

        /// <summary>
        /// Opens subKeyName below parentKey in the view the options name; null when it does not
        /// exist.
        /// </summary>
        public static RegistryKey _openSubKey(RegistryKey parentKey, string subKeyName, bool writable, RegWow64Options options)
        {
            RegistryView view = options == RegWow64Options.KEY_WOW64_64KEY ? RegistryView.Registry64 : options == RegWow64Options.KEY_WOW64_32KEY ? RegistryView.Registry32 : RegistryView.Default;
            string sParent = parentKey.Name;
            int nSlash = sParent.IndexOf('\\');
            string sHive = nSlash < 0 ? sParent : sParent.Substring(0, nSlash);
            string sPath = nSlash < 0 ? subKeyName : sParent.Substring(nSlash + 1) + "\\" + subKeyName;
            RegistryHive hive = sHive == Registry.CurrentUser.Name ? RegistryHive.CurrentUser : sHive == Registry.ClassesRoot.Name ? RegistryHive.ClassesRoot : sHive == Registry.Users.Name ? RegistryHive.Users : RegistryHive.LocalMachine;
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
                return baseKey.OpenSubKey(sPath, writable);
        }
    }
}
