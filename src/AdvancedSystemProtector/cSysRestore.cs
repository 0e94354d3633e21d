using System;
using System.Management;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// Windows System Restore through its WMI class (root\default:SystemRestore). Where WMI or
    /// System Restore is missing, SysRestoreAvailable reports false and no point is made.
    /// </summary>
    public static class cSysRestore
    {
        private const string SCOPE = @"\\.\root\default";
        private const int BEGIN_SYSTEM_CHANGE = 100;

        /// <summary>Restore point types (RestorePointType of CreateRestorePoint).</summary>
        public enum RestoreType
        {
            ApplicationInstall = 0
        }

        /// <summary>
        /// True when no restore point exists from the last 24 hours (Windows makes at most one a
        /// day anyway), or when the list cannot be read.
        /// </summary>
        public static bool NeedSystemRestorePoint()
        {
            try
            {
                using (ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(SCOPE, "SELECT CreationTime FROM SystemRestore"))
                {
                    foreach (ManagementObject oPoint in oSearcher.Get())
                    {
                        DateTime dtCreated = ManagementDateTimeConverter.ToDateTime(Convert.ToString(oPoint["CreationTime"]));
                        if (DateTime.Now - dtCreated < TimeSpan.FromHours(24))
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return true;
        }

        public static bool SysRestoreAvailable()
        {
            try
            {
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    return false;
                }
                using (ManagementClass oClass = new ManagementClass(SCOPE, "SystemRestore", null))
                {
                    oClass.Get();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Asks System Restore for a new point; lResult gets the WMI return value (0 on success).
        /// </summary>
        public static bool StartRestore(string sDescription, RestoreType eType, out long lResult)
        {
            lResult = -1;
            try
            {
                using (ManagementClass oClass = new ManagementClass(SCOPE, "SystemRestore", null))
                {
                    ManagementBaseObject oParams = oClass.GetMethodParameters("CreateRestorePoint");
                    oParams["Description"] = sDescription;
                    oParams["RestorePointType"] = (int)eType;
                    oParams["EventType"] = BEGIN_SYSTEM_CHANGE;
                    ManagementBaseObject oResult = oClass.InvokeMethod("CreateRestorePoint", oParams, null);
                    lResult = Convert.ToInt64(oResult["ReturnValue"]);
                }
            }
            catch (Exception)
            {
            }
            return lResult == 0;
        }
    }
}
