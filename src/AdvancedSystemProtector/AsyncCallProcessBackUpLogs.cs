using System;
using Microsoft.Win32;
using ScanEngine;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// State of an application (exe) update between its install and the relaunch that follows it.
    /// </summary>
    public static class AsyncCallProcessBackUpLogs
    {
        /// <summary>
        /// False while an installed application update still waits for its relaunch (a positive
        /// EXETYPE under the product's machine key, the value ExecAppAfterVersionUpdate acts on);
        /// the window is then not shown, as the process is about to be replaced.
        /// </summary>
        public static bool ApplicationUpdateInstalled()
        {
            object oExeType = Registry.GetValue(string.Format("{0}\\{1}", Registry.LocalMachine.Name, cGlobal.ASP_REGPATH), "EXETYPE", 0);
            return Convert.ToInt32(oExeType) <= 0;
        }
    }
}
