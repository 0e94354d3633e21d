using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace ScanEngine
{
    /// <summary>
    /// Registry access in a chosen registry view: KEY_WOW64_64KEY opens the 64-bit view, so a
    /// 32-bit process does not land in the WOW6432Node copy. A key so opened is then read and
    /// written through its handle (_getRegistryKeyHandle).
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

        private const int ERROR_FILE_NOT_FOUND = 2;

        private static readonly List<GCHandle> m_lstHandles = new List<GCHandle>();

        /// <summary>
        /// A handle by which the value functions below reach the open key. It holds the key weakly:
        /// the key stays owned by the caller, who closes it; handles of keys already collected are
        /// freed as new ones are made.
        /// </summary>
        public static IntPtr _getRegistryKeyHandle(RegistryKey key)
        {
            lock (m_lstHandles)
            {
                m_lstHandles.RemoveAll(h => { if (h.Target != null) return false; h.Free(); return true; });
                GCHandle handle = GCHandle.Alloc(key, GCHandleType.Weak);
                m_lstHandles.Add(handle);
                return GCHandle.ToIntPtr(handle);
            }
        }

        private static RegistryKey KeyOf(IntPtr hKey)
        {
            return (RegistryKey)GCHandle.FromIntPtr(hKey).Target;
        }

        /// <summary>
        /// The value's data as text, or null when the key has no such value.
        /// </summary>
        public static string GetRegValue(UIntPtr hKey, string sValueName)
        {
            return KeyOf(new IntPtr((long)hKey.ToUInt64())).GetValue(sValueName)?.ToString();
        }

        /// <summary>
        /// Writes a string value; true once written.
        /// </summary>
        public static bool SetRegValue(UIntPtr hKey, string sValueName, string sData)
        {
            KeyOf(new IntPtr((long)hKey.ToUInt64())).SetValue(sValueName, sData);
            return true;
        }

        /// <summary>
        /// Deletes a value: 0 on success, ERROR_FILE_NOT_FOUND when the key has no such value.
        /// </summary>
        public static int RegDeleteValue(IntPtr hKey, string sValueName)
        {
            RegistryKey key = KeyOf(hKey);
            if (key.GetValue(sValueName) == null)
                return ERROR_FILE_NOT_FOUND;
            key.DeleteValue(sValueName);
            return 0;
        }
    }
}
