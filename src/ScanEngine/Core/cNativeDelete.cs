using System;
using System.IO;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// Keeps the list of files and registry entries that could not be removed while Windows runs,
    /// for the native clean at the next start. One line per entry in NativeDelete.lst in the
    /// application data folder: type, action, spyware name and path, separated by tabs.
    /// </summary>
    public class cNativeDelete
    {
        public enum eNativeDeleteType
        {
            NATIVE_ENTRY_FILE,
            NATIVE_ENTRY_REGISTRY
        }

        public enum eNativeDeleteAction
        {
            NATIVE_ACTION_DELETE
        }

        private CUtils m_Utils = new CUtils();

        public bool AddFileToNativeDelete(string sSpywareName, string sFilePath, eNativeDeleteType eType, eNativeDeleteAction eAction)
        {
            return AddEntry(eType, eAction, sSpywareName, sFilePath);
        }

        /// <summary>
        /// sRegistryPath is hive\key\value.
        /// </summary>
        public bool AddRegistryToNativeClean(string sRegistryPath)
        {
            return AddEntry(eNativeDeleteType.NATIVE_ENTRY_REGISTRY, eNativeDeleteAction.NATIVE_ACTION_DELETE, string.Empty, sRegistryPath);
        }

        private bool AddEntry(eNativeDeleteType eType, eNativeDeleteAction eAction, string sSpywareName, string sPath)
        {
            try
            {
                if (string.IsNullOrEmpty(sPath))
                    return false;
                File.AppendAllText(Path.Combine(m_Utils.getAppDataApplicationPath(), "NativeDelete.lst"),
                    string.Join("\t", eType.ToString(), eAction.ToString(), sSpywareName, sPath) + Environment.NewLine);
                return true;
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(string.Format("cNativeDelete: {0} : {1}", sPath, ex.Message));
                return false;
            }
        }
    }
}
