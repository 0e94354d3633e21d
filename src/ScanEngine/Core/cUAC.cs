using System;
using System.Security.Principal;

namespace ScanEngine.Core
{
    /// <summary>User Account Control state of this process.</summary>
    public static class cUAC
    {
        /// <summary>True when the process runs with administrator rights.</summary>
        public static bool AmElevated()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
