using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace BrowserCleaner
{
    /// <summary>
    /// Windows calls of the add-on manager: string and version resources of a module (Windows
    /// only), and the folders and platform it runs on (managed, so they work everywhere).
    /// </summary>
    public static class cWinApi
    {
        public enum CSIDL { CSIDL_WINDOWS, CSIDL_SYSTEMX86 }
        public enum Platform { X86, X64 }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int LoadString(IntPtr hInstance, int uID, out IntPtr lpBuffer, int nBufferMax);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("version.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetFileVersionInfoSize(string lptstrFilename, out int lpdwHandle);

        [DllImport("version.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool GetFileVersionInfo(string lptstrFilename, int dwHandle, int dwLen, byte[] lpData);

        [DllImport("version.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool VerQueryValue(byte[] pBlock, string lpSubBlock, out IntPtr lplpBuffer, out uint puLen);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);

        public static string GetShFolderPath(CSIDL oFolder)
        {
            return Environment.GetFolderPath(oFolder == CSIDL.CSIDL_SYSTEMX86 ? Environment.SpecialFolder.SystemX86 : Environment.SpecialFolder.Windows);
        }

        public static Platform GetPlatform()
        {
            return Environment.Is64BitOperatingSystem ? Platform.X64 : Platform.X86;
        }
    }

    /// <summary>
    /// The icon of a program file; null when the file is not there.
    /// </summary>
    public static class cIcon
    {
        public enum IconSize { Small, Large }

        public static Icon GetIcon(string sPath, IconSize oSize)
        {
            if (!File.Exists(sPath))
                return null;
            Icon oIcon = Icon.ExtractAssociatedIcon(sPath);
            return oSize == IconSize.Small ? new Icon(oIcon, 16, 16) : oIcon;
        }
    }

    /// <summary>
    /// Authenticode signature of a file: VerifyTrust reads the signer's certificate and checks
    /// its chain, GetDigitalSignature reads its subject.
    /// </summary>
    public class cDigitalCertificate
    {
        private bool m_IsDigitallySigned;
        private string m_Subject = string.Empty;

        public bool IsDigitallySigned { get { return m_IsDigitallySigned; } }
        public string Subject { get { return m_Subject; } }

        public void VerifyTrust(string sFileName)
        {
            m_IsDigitallySigned = new X509Chain().Build(new X509Certificate2(X509Certificate.CreateFromSignedFile(sFileName)));
        }

        public void GetDigitalSignature(string sFileName)
        {
            m_Subject = X509Certificate.CreateFromSignedFile(sFileName).Subject;
        }
    }

    /// <summary>
    /// Tag of a tree node: the text drawn for it and the width that text takes.
    /// </summary>
    public class cNodeProperties
    {
        private string m_DisplayName = string.Empty;
        private int m_TextWidth;

        public string DisplayName { get { return m_DisplayName; } set { m_DisplayName = value; } }
        public int TextWidth { get { return m_TextWidth; } set { m_TextWidth = value; } }
    }
}
