using System;
using ScanEngine;
using ScanEngine.Utils;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// Removes what the program put on the system outside its own folder, for the uninstaller's
    /// "&amp;u" launch: the start-up entries, the Explorer context-menu entry, the unknown-file-type
    /// entry and the temporary extraction folder.
    /// </summary>
    public class cAppCleanup
    {
        private static readonly cAppCleanup m_oInstance = new cAppCleanup();
        private readonly CUtils m_oUtils = new CUtils();

        public static cAppCleanup Instance
        {
            get { return m_oInstance; }
        }

        /// <summary>
        /// Runs every step even when one fails. With bRemoveShellEntries false only the start-up
        /// entries and temporary files go. sLog gets one line per step; returns false when any
        /// step failed.
        /// </summary>
        public bool Run(bool bRemoveShellEntries, ref string sLog)
        {
            bool bResult = true;
            bResult &= RunStep("Startup entries", delegate { cGlobal.oScanSettings.RemoveFromStartupList(); }, ref sLog);
            if (bRemoveShellEntries)
            {
                bResult &= RunStep("Context menu", delegate { cGlobal.oScanSettings.RemoveFromWindowsContextMenu(); }, ref sLog);
                bResult &= RunStep("Unknown file type entry", delegate
                {
                    cFileHelper oFileHelper = new cFileHelper();
                    if (oFileHelper.CheckIfFileHelperExists())
                    {
                        oFileHelper.RemoveUnknownFileExtEntry();
                    }
                }, ref sLog);
            }
            bResult &= RunStep("Temporary files", delegate { m_oUtils.ClearTempDir(); }, ref sLog);
            m_oUtils.WriteToFile(string.Format("{0} : {1}", this, sLog));
            return bResult;
        }

        private bool RunStep(string sStep, Action oStep, ref string sLog)
        {
            try
            {
                oStep();
                sLog += sStep + ": removed\r\n";
                return true;
            }
            catch (Exception ex)
            {
                sLog += sStep + ": " + ex.Message + "\r\n";
                return false;
            }
        }
    }
}
