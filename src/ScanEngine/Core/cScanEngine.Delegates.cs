/*
 * Holds the scan engine's registry helpers, spyware-detail lookup, scan-area choice, event
 * delegate types with their raisers, and the handler for fix file paths. Registry reads open a key
 * in a chosen 32- or 64-bit view through advapi32, read one string value into a fixed buffer, and
 * close the handle in a finally block. A fix file path hit is built into a cFoundItems, enriched
 * by GetSpywareDetails, and then added to a keyed collection. Counters and the found event move
 * only when that add succeeds. QuerySpywareDetails maps a key to an id through SQLite and then to
 * the in-memory details list, opening the connection on first use. Each Raise_ method calls its
 * event field only when it is non-null, so unsubscribed events are dropped and confirmations
 * answer false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Microsoft.Win32;
using System.IO;
using System.Runtime.CompilerServices;
using System.Data.Common;
using System.Web;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using ScanEngine.Data;
using ScanEngine.Utils;
using ScanEngine.RegistryUtils;
using System.Security.Principal;

namespace ScanEngine.Core
{
    public partial class cScanEngine
    {

        /// <summary>
        /// Access mask values passed as samDesired; WOW64_32Key and WOW64_64Key pick which registry
        /// view is opened and are ORed with an access right such as QueryValue.
        /// </summary>
        public enum RegSAM
        {
            QueryValue = 0x0001,
            SetValue = 0x0002,
            CreateSubKey = 0x0004,
            EnumerateSubKeys = 0x0008,
            Notify = 0x0010,
            CreateLink = 0x0020,
            WOW64_32Key = 0x0200,
            WOW64_64Key = 0x0100,
            WOW64_Res = 0x0300,
            Read = 0x00020019,
            Write = 0x00020006,
            Execute = 0x00020019,
            AllAccess = 0x000f003f
        }
        public static class RegHive
        {
            /// <summary>
            /// Predefined root handles that callers pass as hKey to RegOpenKeyEx.
            /// </summary>
            public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
            public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
        }
        /// <summary>
        /// P/Invoke wrappers that read a registry string from an explicitly chosen 32-bit or 64-bit
        /// view, whatever the bitness of the running process.
        /// </summary>
        public static class RegistryWOW6432
        {
            /// <summary> http://msdn.microsoft.com/en-us/library/windows/desktop/ms724897%28v=vs.85%29.aspx </summary>
            [DllImport("advapi32.dll")]
            public static extern uint RegOpenKeyEx(UIntPtr hKey, string lpSubKey, uint ulOptions, [MarshalAs(UnmanagedType.U4)]int samDesired, out int phkResult);

            [DllImport("advapi32.dll")]
            public static extern uint RegDeleteKeyEx(UIntPtr hKey, string lpSubKey, [MarshalAs(UnmanagedType.U4)]int samDesired, int Reserved);

            [DllImport("advapi32.dll")]
            public static extern uint RegDeleteTree(UIntPtr hKey, string lpSubKey);

            /// <summary>
            /// Private, so handles opened here are closed only by the finally block in GetRegKey64.
            /// </summary>
            [DllImport("advapi32.dll")]
            private static extern uint RegCloseKey(int hKey);

            [DllImport("advapi32")]
            public static extern int RegQueryValueEx(int hKey, string lpValueName, int lpReserved, ref uint lpType, System.Text.StringBuilder lpData, ref uint lpcbData);
            /// <summary>
            /// Reads the 64-bit view by passing WOW64_64Key to the four-argument overload.
            /// </summary>
            public static string GetRegKey64(UIntPtr inHive, String inKeyName, String inPropertyName)
            {
                return GetRegKey64(inHive, inKeyName, RegSAM.WOW64_64Key, inPropertyName);
            }

            /// <summary>
            /// Even though it calls GetRegKey64, this reads the 32-bit view because it passes
            /// WOW64_32Key.
            /// </summary>
            public static string GetRegKey32(UIntPtr inHive, String inKeyName, String inPropertyName)
            {
                return GetRegKey64(inHive, inKeyName, RegSAM.WOW64_32Key, inPropertyName);
            }

            /// <summary> inHive should be HKEY_LOCAL_MACHINE or such </summary>
            public static string GetRegKey64(UIntPtr inHive, String inKeyName, RegSAM in32or64key, String inPropertyName)
            {
                // Zero means no handle is open, and the finally block uses that to decide whether
                // to close.
                int hkey = 0;

                try
                {
                    // Opens with query-only access plus the view flag, e.g. QueryValue 0x0001 |
                    // WOW64_64Key 0x0100 gives 0x0101; any nonzero status, such as a missing key,
                    // makes the method return null.
                    uint lResult = RegOpenKeyEx(inHive, inKeyName, 0, (int)RegSAM.QueryValue | (int)in32or64key, out hkey);
                    if (0 != lResult)
                        return null;

                    uint lpType = 0;
                    // lpcbData is a byte count while the StringBuilder capacity counts characters;
                    // both start at 1024.
                    uint lpcbData = 1024;
                    StringBuilder AgeBuffer = new StringBuilder(1024);
                    // Reads inPropertyName into AgeBuffer; the call updates lpcbData to the size
                    // it wrote and lpType to the value's registry type.
                    RegQueryValueEx(hkey, inPropertyName, 0, ref lpType, AgeBuffer, ref lpcbData);

                    return AgeBuffer.ToString();
                }
                finally
                {
                    // Also runs on the early null return, and closes only a handle that is
                    // nonzero.
                    if (0 != hkey)
                        RegCloseKey(hkey);
                }
            }
        }

        public class cSkippedFilePath
        {
            public int FoundCount { get; set; }
            public bool IsbSkipped { get; set; }
        }

        public class YRuleMatched
        {
            public string RuleName { get; set; }
            public List<string> RuleTag { get; set; }
        }

        /// <summary>
        /// Copies SpywareName, ThreatLevel and Category from the details whose id matches key into
        /// oFoundItem, and marks it Skipped if that name is ignored; any exception is logged and
        /// not rethrown.
        /// </summary>
        public void QuerySpywareDetails(object key, ref cFoundItems oFoundItem)
        {
            uint pValue = 0;

            try
            {
                // Opens the connection lazily, with the database file chosen from this item's
                // FoundType. Later calls reuse that connection whatever their FoundType.
                if(m_SqliteFunction.DatabaseConnection == null)
                {
                    string dbName = EnumUtils.DBFileNameValueOf(oFoundItem.FoundType);
                    m_SqliteFunction.CreateConnection(dbName, true, false);
                }
                
                // The exact type test means only a boxed ulong takes the numeric path; other
                // integer types are matched as text.
                if (key.GetType() == typeof(ulong))
                {
                    // The table name comes from FoundType. The ulong is cast to Int64 to fit
                    // SQLite's signed integers, so in an unchecked context 18446744073709551615
                    // becomes -1.
                    string q = $"select id from {oFoundItem.FoundType.ToString()} where key={(Int64)((ulong)key)}";
                    pValue = m_SqliteFunction.getScalar(q);
                }
                else
                {
                    // Text keys are lowercased and single quotes are doubled so the value stays
                    // inside the SQL literal, e.g. O'Key becomes o''key.
                    string q = $"select id from {oFoundItem.FoundType.ToString()} where key='{key.ToString().ToLower().Replace("'", "''")}'";
                    pValue = m_SqliteFunction.getScalar(q);
                }

                // An id of 0 counts as no match, and the item is left unchanged.
                if (pValue != 0)
                {
                    // The id comes from the database but the details come from m_SpywareInfo in
                    // memory, so a missing entry there is only logged.
                    if(m_SpywareInfo.Count(s => s.SpywareId == pValue) > 0)
                    {
                        cSpywareDetails oSpywareDetails = m_SpywareInfo.Where(s => s.SpywareId == pValue).First();
                        oFoundItem.SpywareName = oSpywareDetails.SpywareName;
                        oFoundItem.ThreatLevel = oSpywareDetails.ThreatLevel;
                        oFoundItem.Category = oSpywareDetails.Category;
                        oSpywareDetails = null;

                        // The ignore list is compared in lowercase; a null SpywareName throws here
                        // and ends up in the catch below.
                        if(m_IgnoredSpywareNames.Contains(oFoundItem.SpywareName.ToLower())) oFoundItem.ActionPerformed = cEnums.eActionType.Skipped;

                    }
                    else
                    {
                        m_Utils.WriteToFile($"Error: Unable to find match for Id : {pValue}. Its something wrong with query here the Id is assigned but unable to fetch details: {oFoundItem.Value_1}");
                    }
                }                
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile($"Error in querying spyware details, {ex.Message}");
            }
            
        }


        /// <summary>
        /// Returns the first enabled area in the fixed order Memory, Registry, FileSystem,
        /// WindowsSettings. For example, with only FileSystem and WindowsSettings enabled it
        /// returns FileSystem. With none enabled it still returns Memory.
        /// </summary>
        public cEnums.eScanArea Get_Scan_Area()
        {
            try
            {
                if (AllowScanMemory) return cEnums.eScanArea.Memory;
                if (AllowScanRegistry) return cEnums.eScanArea.Registry;
                if (AllowScanFileSystem) return cEnums.eScanArea.FileSystem;
                if (AllowScanWindowsSettings) return cEnums.eScanArea.WindowsSettings;

                return cEnums.eScanArea.Memory;
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile($"Error in querying spyware details, {ex.Message}");
            }

            return cEnums.eScanArea.Memory;
        }


        #region "Events"
        public delegate void delScaningProgress(cProgressArgs oProgress);       //Event delegate

        private void Raise_EV_Scaning_In_Progress(cProgressArgs d)
        {
            if (m_ShowScanProgressEvent != null)
            {
                m_ShowScanProgressEvent(d);
            }
        }
        public delegate void delUpdateProgress(cProgressArgs oScanProgressClass);       //Event delegate

        private void Raise_EV_Update_In_Progress(cProgressArgs d)
        {
            if (m_ShowUpdateProgressEvent != null)
            {
                m_ShowUpdateProgressEvent(d);
            }
        }

        public delegate void delScanResultProgress(cFoundItems oFoundItems);       //Event delegate

        private void Raise_EV_Scan_Result_Progress(cFoundItems d)
        {
            if (m_ShowScanResultProgressEvent != null)
            {
                m_ShowScanResultProgressEvent(d);
            }
        }

        public delegate void delShowQuarantineProgress(cProgressArgs oQProgressArgs);       //Event delegate
        private void Raise_EV_QProgressUpdate(cProgressArgs d)
        {
            if (m_ShowQuarantineProgressEvent != null)
            {
                m_ShowQuarantineProgressEvent(d);
            }
        }

        public delegate void delShowQuarantineProgressFinished(bool bFinished);       //Event delegate

        private void Raise_EV_ShowQuarantineProgressFinished(bool d)
        {
            if (m_ShowQuarantineProgressFinishedEvent != null)
            {
                m_ShowQuarantineProgressFinishedEvent(d);
            }
        }


        public delegate bool delAskForConfirmation(string sQuestion);       //Event delegate

        /// <summary>
        /// With no subscriber the answer is false, so a missing handler acts as a refusal; with
        /// several subscribers only the last handler's return value is kept.
        /// </summary>
        private bool Raise_EV_AskForConfirmation(string d)
        {
            bool bConfirmed = false;
            if (m_AskForConfirmationEvent != null)
            {
                bConfirmed = m_AskForConfirmationEvent(d);
            }

            return bConfirmed;
        }

        public delegate void delShowQuarantineRestoreInit(string sMessage);       //Event delegate

        private void Raise_EV_ShowQuarantineRestoreInit(string d)
        {
            if (m_ShowQuarantineRestoreInitEvent != null)
            {
                m_ShowQuarantineRestoreInitEvent(d);
            }
        }


        public delegate void delShowQuarantineRestoreProgress(cProgressArgs oProgressArgs);       //Event delegate

        private void Raise_EV_ShowQuarantineRestoreProgress(cProgressArgs d)
        {
            if (m_ShowQuarantineRestoreProgressEvent != null)
            {
                m_ShowQuarantineRestoreProgressEvent(d);
            }
        }

        public delegate void delShowQuarantineRestoreFinished(string sMessage);       //Event delegate

        private void Raise_EV_ShowQuarantineRestoreFinished(string d)
        {
            if (m_ShowQuarantineRestoreFinishedEvent != null)
            {
                m_ShowQuarantineRestoreFinishedEvent(d);
            }
        }


        public delegate void delShowQuarantineDeleteInit(string sMessage);       //Event delegate

        private void Raise_EV_ShowQuarantineDeleteInit(string d)
        {
            if (m_ShowQuarantineDeleteInitEvent != null)
            {
                m_ShowQuarantineDeleteInitEvent(d);
            }
        }


        public delegate void delShowQuarantineDeleteProgress(cProgressArgs oProgressArgs);       //Event delegate

        private void Raise_EV_ShowQuarantineDeleteProgress(cProgressArgs d)
        {
            if (m_ShowQuarantineDeleteProgressEvent != null)
            {
                m_ShowQuarantineDeleteProgressEvent(d);
            }
        }

        public delegate void delShowQuarantineDeleteFinished(string sMessage);       //Event delegate

        private void Raise_EV_ShowQuarantineDeleteFinished(string d)
        {
            if (m_ShowQuarantineDeleteFinishedEvent != null)
            {
                m_ShowQuarantineDeleteFinishedEvent(d);
            }
        }

        public delegate void delShowDeleteProgress(cProgressArgs oProgressArgs);       //Event delegate

        private void Raise_EV_ShowDeleteProgress(cProgressArgs d)
        {
            if (m_ShowDeleteProgressEvent != null)
            {
                m_ShowDeleteProgressEvent(d);
            }
        }


        public delegate void delShowDeleteProgressFinished(bool bFinished);       //Event delegate


        private void Raise_EV_ShowDeleteProgressFinished(bool d)
        {
            if (m_ShowDeleteProgressFinishedEvent != null)
            {
                m_ShowDeleteProgressFinishedEvent(d);
            }
        }

        public delegate void delScanInitialized(bool bStarted);       //Event delegate

        public delegate bool delDeleteAskForConfirmation(string sQuestion);       //Event delegate

        /// <summary>
        /// Same rule as Raise_EV_AskForConfirmation, but the answer comes from
        /// m_DeleteAskForConfirmationEvent.
        /// </summary>
        private bool Raise_EV_DeleteAskForConfirmation(string d)
        {
            bool bConfirmed = false;
            if (m_DeleteAskForConfirmationEvent != null)
            {
                bConfirmed = m_DeleteAskForConfirmationEvent(d);
            }

            return bConfirmed;
        }

        public delegate bool delAskForCompressedDelConfirmation(string sQuestion);       //Event delegate

        /// <summary>
        /// Returns the handler's answer directly, or false when nothing is subscribed.
        /// </summary>
        private bool Raise_EV_AskForCompressedDelConfirmation(string d)
        {
            if (m_AskForCompressedDelConfirmationEvent != null)
            {
                return m_AskForCompressedDelConfirmationEvent(d);
            }

            return false;
        }


        public delegate void delScanFinished(bool bStarted);       //Event delegate
        
        /// <summary>
        /// The ref parameter hands handlers the raiser's own variable, so a handler that reassigns
        /// it changes what the raiser holds afterwards.
        /// </summary>
        public delegate void delMemoryInfectionFound(int nMemoryFound, ref cFoundItems oFoundMemFile, ulong sKey);

        public delegate void delFixFilePathInfectionFound(int nMemoryFound, ref cFoundItems oFoundMemFile, ulong sKey);

        public delegate void delFileInfectionFound(int nFileFound, ref cFoundItems oFoundFile, ulong sKey);

        /// <summary>
        /// Cookie and registry hits carry string keys, while memory, fix path and file hits carry
        /// ulong keys.
        /// </summary>
        public delegate void delCookieInfectionFound(int nCookieFound, ref cFoundItems oFoundCookie, string sKey);

        public delegate void delWinSettingInfectionFound(int nWinSettingsFound, ref cRegistryDetails oRegistryFound);

        public delegate void delRegistryInfectionFound(int nRegistryFound, ref cFoundItems oFoundRegistry, string sKey);

        /// <summary>
        /// Passing ref e forwards the caller's variable, so a handler that replaces the
        /// cRegistryDetails replaces it for the original caller too.
        /// </summary>
        private void Raise_EV_WinSettingsInfectionFound(int d, ref cRegistryDetails e)
        {
            if (m_WinSettingsFoundEvent != null)
            {
                m_WinSettingsFoundEvent(d, ref e);
            }
        }

        public delegate void delScanInitializeResultLoad(string oMessage);       //Event delegate

        public delegate void delScanResultLoadComplete(string oMessage);       //Event delegate

        public delegate void delShowDirectoryIgnoreList(List<string> olsDirectoryIgnoreList);       //Event delegate

        public delegate void delShowFileIgnoreList(List<string> olsFileIgnoreList);       //Event delegate

        public delegate void delAddtoIgnoreList_Updating(string sMessage);       //Event delegate


        public delegate void delRemoveFromIgnoreList_Updating(string sMessage);       //Event delegate

        public delegate void delShowQuarantineList(List<cFoundItems> oLsQItems);      //Event delegate


        #endregion

        #region "Scan engine Functions"
        /// <summary>
        /// Records an existing file from a fix path entry as a FilePathFIX item in the Memory area,
        /// keyed by its path; paths that do not exist produce nothing.
        /// </summary>
        private void AddFixFilePathFound(string sFilePath, cMalwareInfo<string> oMalwareInfo)
        {
            try
            {
                if (File.Exists(sFilePath))
                {
                    cFoundItems oFoundItem = new cFoundItems();
                    oFoundItem.Value_1 = sFilePath;
                    oFoundItem.Value_2 = "";
                    oFoundItem.Value_3 = "";
                    // Value_4 holds the file's MD5 from m_Utils.getMD5, and Value_2 and Value_3
                    // are set to empty strings rather than left null.
                    oFoundItem.Value_4 = m_Utils.getMD5(sFilePath);
                    oFoundItem.FoundType = cEnums.eDbType.FilePathFIX;
                    oFoundItem.FoundArea = cEnums.eScanArea.Memory;
                    string sKey = sFilePath;
                    // Runs before the check below, which then reads the item's ActionPerformed.
                    GetSpywareDetails(oMalwareInfo.NId, ref oFoundItem);

                    // Skipped items are never added. Otherwise counters and the event change only
                    // when AddFoundItemsInGenericArray returns true for sKey.
                    if (oFoundItem.ActionPerformed != cEnums.eActionType.Skipped && this.AddFoundItemsInGenericArray<string>(ref m_DFixFilePathFoundItems, sKey, oFoundItem))
                    {
                        m_NumberOfItemsFound++;
                        // The fix path hit increments m_iFileInfectionCount, not a separate
                        // counter, and that value is the count passed to the event.
                        m_iFileInfectionCount++;
                        if (m_FixFilePathFoundEvent != null)
                        {
                            // Passes 0ul as the key because this item is keyed by its path string
                            // rather than by a ulong.
                            m_FixFilePathFoundEvent(m_iFileInfectionCount, ref oFoundItem, 0ul);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The log line includes the path, so a failed MD5 or lookup can be traced to its
                // file.
                m_Utils.WriteToFile($"Error in adding fix file path {sFilePath}, {ex.Message}");
            }
        }
        #endregion
    }
}
