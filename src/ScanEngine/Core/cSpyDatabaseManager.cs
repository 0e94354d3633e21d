using System;
using System.Threading;
using Microsoft.Win32;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// The Windows-settings scan: walks cRegistrySections.lstRegDetails and lists in
    /// cRegistrySections.lstErrorRegDetails every entry whose key exists and whose registry value
    /// is set (not 0 or empty; for an AddValue entry: whose value is missing), telling the
    /// registered handler of each one.
    /// </summary>
    public class cSpyDatabaseManager
    {
        /// <summary>
        /// nFound is the number of issues listed so far, counting this one.
        /// </summary>
        public delegate void delNotification(int nFound, ref cRegistryDetails oRegistryFound);

        private delNotification m_Notification;
        private CUtils m_Utils = new CUtils();

        public bool AbortQuarantine { get; set; }
        public bool PauseQuarantine { get; set; }

        public void RegisterNotificationHandler(delNotification oHandler)
        {
            m_Notification = oHandler;
        }

        public void ScanRegistry()
        {
            // Cleared once per scan. ToArray copies the source list, so it may change while the
            // scan runs.
            cRegistrySections.lstErrorRegDetails.Clear();
            foreach (cRegistryDetails oDetails in cRegistrySections.lstRegDetails.ToArray())
            {
                while (PauseQuarantine)
                    Thread.Sleep(200);
                if (AbortQuarantine)
                    return;

                // A separate variable for the ref parameter, so a handler that reassigns it cannot
                // change the loop variable. The list has already received oDetails by then.
                cRegistryDetails oFound = oDetails;
                try
                {
                    // ScanIn64View picks the 64-bit view; otherwise the process's own view is
                    // used.
                    RegistryKey oHive = RegistryKey.OpenBaseKey(HiveOf(oDetails.RootKey), oDetails.ScanIn64View ? RegistryView.Registry64 : RegistryView.Default);
                    object oValue;
                    using (RegistryKey oKey = oHive.OpenSubKey(oDetails.RegKey ?? string.Empty))
                    {
                        // A missing key is never an issue, whatever the action.
                        if (oKey == null)
                            continue;
                        oValue = oKey.GetValue(oDetails.RegValueName);
                    }

                    // For example, a value of 1 or "abc" is an issue and 0 or "" is not. For
                    // AddValue, only a missing value is an issue.
                    bool bIssue = oDetails.ActionToPerform == cEnums.eActionToPerform.AddValue
                        ? oValue == null
                        : oValue != null && Convert.ToString(oValue) != "0" && Convert.ToString(oValue) != string.Empty;
                    if (!bIssue)
                        continue;

                    cRegistrySections.lstErrorRegDetails.Add(oDetails);
                    m_Notification?.Invoke(cRegistrySections.lstErrorRegDetails.Count, ref oFound);
                }
                catch (Exception ex)
                {
                    // A failing entry is logged and the scan goes on with the next one.
                    m_Utils.WriteToFile(string.Format("cSpyDatabaseManager.ScanRegistry {0}\\{1} : {2}", oDetails.RootKey, oDetails.RegKey, ex.Message));
                }
            }
        }

        private static RegistryHive HiveOf(string sRootKey)
        {
            // Matched case-insensitively. A null root, HKEY_USERS or any other name maps to Users.
            switch ((sRootKey ?? string.Empty).ToUpper())
            {
                case "HKEY_CLASSES_ROOT": return RegistryHive.ClassesRoot;
                case "HKEY_CURRENT_USER": return RegistryHive.CurrentUser;
                case "HKEY_LOCAL_MACHINE": return RegistryHive.LocalMachine;
                case "HKEY_CURRENT_CONFIG": return RegistryHive.CurrentConfig;
                default: return RegistryHive.Users;
            }
        }
    }
}
