using System;

namespace ScanEngine.Utils
{
    /// <summary>The operating system's name for logs and reports.</summary>
    public static class OSInfo
    {
        /// <summary>The Windows release name from the version number; other systems give their platform name.</summary>
        public static string Name
        {
            get
            {
                OperatingSystem oOS = Environment.OSVersion;
                if (oOS.Platform != PlatformID.Win32NT)
                    return oOS.Platform.ToString();
                switch (oOS.Version.Major * 10 + oOS.Version.Minor)
                {
                    case 51: return "Windows XP";
                    case 52: return "Windows Server 2003";
                    case 60: return "Windows Vista";
                    case 61: return "Windows 7";
                    case 62: return "Windows 8";
                    case 63: return "Windows 8.1";
                    case 100: return oOS.Version.Build >= 22000 ? "Windows 11" : "Windows 10";
                    default: return "Windows " + oOS.Version.ToString(2);
                }
            }
        }
    }
}
