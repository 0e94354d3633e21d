using System;
using System.Windows.Forms;
using Microsoft.Win32;
using ScanEngine;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// The shell entry for files of unknown type (HKCR\Unknown\shell): an item that opens such a
    /// file with this program, added or removed by frmMain.SetFileTypehelperSettings.
    /// </summary>
    public class cFileHelper
    {
        private const string UNKNOWN_SHELL_KEY = @"Unknown\shell";

        private string VerbName
        {
            get { return "Check with " + cGlobal.GetProductNameFromDesc(); }
        }

        public bool CheckIfFileHelperExists()
        {
            using (RegistryKey oKey = Registry.ClassesRoot.OpenSubKey(UNKNOWN_SHELL_KEY + "\\" + VerbName + @"\command"))
            {
                return oKey != null;
            }
        }

        /// <summary>
        /// The Unknown shell key belongs to the Windows NT shell; nowhere else is the entry made.
        /// </summary>
        public bool CheckCompatibilty()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        public void AddUnknownFileExtEntry()
        {
            using (RegistryKey oKey = Registry.ClassesRoot.CreateSubKey(UNKNOWN_SHELL_KEY + "\\" + VerbName + @"\command"))
            {
                // The executable is quoted so paths with spaces stay one argument.
                oKey.SetValue(string.Empty, "\"" + Application.ExecutablePath + "\" \"%1\"");
            }
        }

        public void RemoveUnknownFileExtEntry()
        {
            using (RegistryKey oKey = Registry.ClassesRoot.OpenSubKey(UNKNOWN_SHELL_KEY, true))
            {
                if (oKey != null)
                {
                    oKey.DeleteSubKeyTree(VerbName, false);
                }
            }
        }
    }
}
