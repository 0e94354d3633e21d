/*
 * Deletes detected items outright. QuarantineItem walks every list of the found-item dictionary,
 * sends registry items to DeleteRegistryItem and all others to DeleteFileSystemItem, and records
 * each outcome in ActionPerformed. Handlers are registered beforehand. m_bInProgress stays set
 * while the loop runs, so StopProcessing can wait for it. Items that cannot be removed now are
 * queued with cNativeDelete.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ScanEngine.Utils;

namespace ScanEngine.Core
{
    /// <summary>
    /// The delete engine (cScanEngine's field m_DeleteEngine): removes found items for good, without a
    /// quarantine copy. Files held open are handed to cNativeDelete for the next start.
    /// </summary>
    public class cGoogleSpeechRecognizingEngine
    {
        private clsScanFiles.delShowPopupMsg m_ShowPopupMsg;
        private clsScanFiles.delShowDoSNotification m_ShowDoSNotification;
        private clsScanFiles.delBlockedFilesNotification m_BlockedFilesNotification;
        private CUtils m_Utils = new CUtils();
        private cNativeDelete m_NativeDelete = new cNativeDelete();
        /// <summary>
        /// This is volatile because StopProcessing polls it in a loop while QuarantineItem changes
        /// it.
        /// </summary>
        private volatile bool m_bInProgress;

        public bool AbortDelete { get; set; }
        public bool PauseDelete { get; set; }

        public bool IsQuarantineAlreadyInProgress()
        {
            return m_bInProgress;
        }

        /// <summary>
        /// Asks a running delete to stop; with bWaitForStop the call returns once it has stopped.
        /// </summary>
        public void StopProcessing(bool bWaitForStop)
        {
            AbortDelete = true;
            // The wait ends only when QuarantineItem's finally clears m_bInProgress, which also
            // happens after an exception.
            while (bWaitForStop && m_bInProgress)
                Thread.Sleep(100);
        }

        public void ShowPopupMsg(clsScanFiles.delShowPopupMsg oHandler) { m_ShowPopupMsg = oHandler; }
        public void ShowDoSNotification(clsScanFiles.delShowDoSNotification oHandler) { m_ShowDoSNotification = oHandler; }
        public void BlockedFilesNotification(clsScanFiles.delBlockedFilesNotification oHandler) { m_BlockedFilesNotification = oHandler; }

        /// <summary>
        /// Deletes every item of the found lists that is not skipped or ignored: files (a running
        /// process of a memory item is ended first), folders, registry keys and values. Each item's
        /// ActionPerformed becomes Quarantine when it is gone, Quarantine_Failed otherwise.
        /// </summary>
        public void QuarantineItem<T>(ref Dictionary<T, List<cFoundItems>> oDictInfectedItems, int nTotalInfectionsFound)
        {
            List<string> lstBlocked = new List<string>();
            int nDeleted = 0;
            m_bInProgress = true;
            // This is reset here so that an abort left over from an earlier run does not stop this
            // one at its first item.
            AbortDelete = false;
            try
            {
                foreach (cFoundItems oItem in oDictInfectedItems.Values.SelectMany(x => x).ToList())
                {
                    // Pause is checked before abort, so an abort requested during a pause takes
                    // effect only after PauseDelete is cleared.
                    while (PauseDelete)
                        Thread.Sleep(200);
                    if (AbortDelete)
                        break;
                    // Items inside a zip archive are passed over along with skipped and ignored
                    // ones, and they keep their ActionPerformed.
                    if (oItem.ActionPerformed == cEnums.eActionType.Skipped || oItem.ActionPerformed == cEnums.eActionType.Ignored
                        || oItem.PackedType == cEnums.ePackedType.CompressedZip)
                        continue;

                    bool bDone = oItem.FoundType == cEnums.eDbType.Registry ? DeleteRegistryItem(oItem) : DeleteFileSystemItem(oItem, lstBlocked);
                    oItem.ActionPerformed = bDone ? cEnums.eActionType.Quarantine : cEnums.eActionType.Quarantine_Failed;
                    if (bDone)
                        nDeleted++;
                    // The count shows successes only. For example, with 3 items removed and the
                    // 4th failing, the message for the 4th reads "3 / 5".
                    m_ShowPopupMsg?.Invoke(string.Format("{0} / {1}: {2}", nDeleted, nTotalInfectionsFound, string.IsNullOrEmpty(oItem.DisplayValue) ? oItem.Value_1 : oItem.DisplayValue));
                }
                // Blocked paths are reported once, after the loop, and this also happens when the
                // loop was aborted.
                if (lstBlocked.Count > 0)
                    m_BlockedFilesNotification?.Invoke(lstBlocked);
            }
            finally
            {
                m_bInProgress = false;
            }
        }

        private bool DeleteFileSystemItem(cFoundItems oItem, List<string> lstBlocked)
        {
            string sPath = oItem.Value_1;
            try
            {
                // For a memory detection, every process whose main module is this file is killed
                // first. Processes whose module cannot be read are passed over.
                if (oItem.FoundArea == cEnums.eScanArea.Memory)
                {
                    foreach (Process oProcess in Process.GetProcesses())
                    {
                        try
                        {
                            if (string.Compare(oProcess.MainModule.FileName, sPath, true) == 0)
                                oProcess.Kill();
                        }
                        catch (Exception) { }
                    }
                }

                if (Directory.Exists(sPath))
                    Directory.Delete(sPath, true);
                else if (File.Exists(sPath))
                {
                    File.SetAttributes(sPath, FileAttributes.Normal);
                    File.Delete(sPath);
                }
                return !File.Exists(sPath) && !Directory.Exists(sPath);
            }
            catch (IOException)
            {
                // On an IOException the path is reported and queued for deletion at the next
                // start. It is listed as blocked only if that queuing succeeded. The item counts
                // as failed either way.
                m_ShowDoSNotification?.Invoke(sPath);
                if (m_NativeDelete.AddFileToNativeDelete(oItem.SpywareName, sPath, cNativeDelete.eNativeDeleteType.NATIVE_ENTRY_FILE, cNativeDelete.eNativeDeleteAction.NATIVE_ACTION_DELETE))
                    lstBlocked.Add(sPath);
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(string.Format("cGoogleSpeechRecognizingEngine: {0} : {1}", sPath, ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Value_1 is the hive, Value_2 the key and Value_3 the value name (empty for the whole key).
        /// </summary>
        private bool DeleteRegistryItem(cFoundItems oItem)
        {
            try
            {
                Microsoft.Win32.RegistryKey oHive = m_Utils.GetRegistryHive(oItem.Value_1);
                // An empty value name removes the whole key with its subkeys. A missing key is not
                // an error, because throwOnMissingSubKey is false.
                if (string.IsNullOrEmpty(oItem.Value_3))
                {
                    oHive.DeleteSubKeyTree(oItem.Value_2, false);
                    return true;
                }
                // A missing key or value also counts as done: OpenSubKey returns null, and
                // DeleteValue is told not to throw.
                using (Microsoft.Win32.RegistryKey oKey = oHive.OpenSubKey(oItem.Value_2, true))
                    oKey?.DeleteValue(oItem.Value_3, false);
                return true;
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(string.Format("cGoogleSpeechRecognizingEngine: {0}\\{1}\\{2} : {3}", oItem.Value_1, oItem.Value_2, oItem.Value_3, ex.Message));
                // On any failure, the full hive\key\value path is queued with cNativeDelete for a
                // later cleaning.
                m_NativeDelete.AddRegistryToNativeClean(string.Format(@"{0}\{1}\{2}", oItem.Value_1, oItem.Value_2, oItem.Value_3));
                return false;
            }
        }
    }
}
