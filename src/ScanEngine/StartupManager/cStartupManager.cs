/*
 * Collects the programs that start with Windows into one list of STARTUP_PROGRAM records, and
 * enables, disables, removes or adds such entries. It reads registry Run-type keys, Task Scheduler
 * tasks with logon or boot triggers, the per-user and all-users startup folders, and the backup
 * places where this class keeps disabled entries. GetStatupInfo rebuilds the shared
 * lstStartupPrograms list on each call, and every source feeds it through AddItem, which
 * lowercases the command, resolves the executable path, and reads version text and icon.
 * EnableItem, DisableItem and RemoveItem branch on the record's ScheduleLocation. Disabling a
 * registry value moves it into a GUID-named subkey under cSMGlobal.sRegistryPath, disabling a
 * startup-folder file moves it into a backup folder under application data, and tasks are switched
 * in place. AddInStartupList writes a logon task or a Run/RunOnce value, raising ItemExists on a
 * name clash and ItemRunning when a running program must be stopped first.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Data;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using ScanEngine;
using ScanEngine.Core;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System.ServiceProcess;



#endregion

namespace ScanEngine.StartupManager
{
    /// <summary>
    /// Holds one working list of startup records, filled by GetStatupInfo and read by AddItem for
    /// duplicate checks. Enable, disable and remove operations take a record from that list, go
    /// back to the registry, task store or file system, and return a cSMGlobal.eResult or bool. The
    /// class keeps no handles open between calls.
    /// </summary>
    public class cStartupManager : IDisposable
    {
        /// <summary>
        /// Signature of ItemExists. The handler gets the name of an entry that already exists in
        /// the target location, plus a flag passed by reference that it may set.
        /// </summary>
        public delegate void delItemExists(object sender, string strItem, ref bool bAction);

        /// <summary>
        /// Signature of ItemRunning. The handler gets the name of an item that is running while it
        /// is being disabled, and sets the ref flag to true to have the task stopped or the process
        /// killed before the item is disabled.
        /// </summary>
        public delegate void delItemRunning(object sender, string strMessage, ref bool bAction);

        private string strName = string.Empty;

        /// <summary>
        /// Task list filled by GetScheduleItems. ShowScheduleTasks, EnableScheduleTasks and
        /// DisableScheduleTasks clear it and set it to null when they finish, so each of them
        /// reloads it through GetScheduleItems before reading it.
        /// </summary>
        private List<Task> lstScheduleTasks;

        /// <summary>
        /// Result list returned by GetStatupInfo. AddItem both appends to it and scans it for
        /// duplicates, so it must be created by GetStatupInfo before any reader method calls
        /// AddItem.
        /// </summary>
        private List<cSMGlobal.STARTUP_PROGRAM> lstStartupPrograms;

        /// <summary>
        /// Used by AddItem for a second file lookup with file system redirection off. The previous
        /// redirection state is written to the ref pointer and must be handed to
        /// Wow64RevertWow64FsRedirection afterwards.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64DisableWow64FsRedirection(ref IntPtr p0);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool Wow64RevertWow64FsRedirection(IntPtr p0);

        /// <summary>
        /// Fills the StringBuilder with the path of the shell folder whose id is passed. Callers
        /// always pass id 24 and store the result in what they name the all-users startup path. The
        /// boolean return is not checked by any caller.
        /// </summary>
        [DllImport("shell32.dll")]
        private static extern bool SHGetSpecialFolderPath(IntPtr p0, [Out] StringBuilder p1, int p2, bool p3);

        /// <summary>
        /// First of three version.dll calls used by getPropertyFromFile: size query, then buffer
        /// fill, then sub-block lookups.
        /// </summary>
        [DllImport("version.dll")]
        public static extern bool GetFileVersionInfo(string sFileName, int handle, int size, byte[] infoBuffer);

        [DllImport("version.dll")]
        public static extern int GetFileVersionInfoSize(string sFileName, out int handle);

        [DllImport("version.dll")]
        public static extern bool VerQueryValue(byte[] pBlock, string pSubBlock, out IntPtr pValue, out uint len);

        [DllImport("kernel32", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Builds the list in a fixed order: live registry values, registry backups in HKLM then
        /// HKCU, scheduled tasks, live startup folders, then backup startup folders. Each reader
        /// catches and logs its own exceptions, so one failing source does not stop the others.
        /// Whatever was collected is returned.
        /// </summary>
        public List<cSMGlobal.STARTUP_PROGRAM> GetStatupInfo()
        {
            try
            {
                // A new list object is created on each call, so a list returned by an earlier call
                // is not changed by later collection. Dispose, however, clears whichever list is
                // current.
                lstStartupPrograms = new List<cSMGlobal.STARTUP_PROGRAM>();
                lstStartupPrograms.Clear();

                GetStatupInfoFromRegistry();
                // Disabled registry entries live under the backup root in both hives, so both
                // hives are walked. Each walk starts at the root and recurses into the GUID-named
                // subkeys.
                GetStatupInfoFromRegistryBackup(cSMGlobal.sRegistryPath, cSMGlobal.HKEY_LOCAL_MACHINE);
                GetStatupInfoFromRegistryBackup(cSMGlobal.sRegistryPath, cSMGlobal.HKEY_CURRENT_USER);
                // GetScheduleItems fills lstScheduleTasks, and ShowScheduleTasks then turns those
                // tasks into records and sets the list to null. This order is required, because
                // ShowScheduleTasks reads the list that GetScheduleItems creates.
                GetScheduleItems();
                ShowScheduleTasks();
                GetStatupInfoFromStartUpFolder();
                GetStatupInfoFromBackupStartUpFolder();
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("GetStatupInfo(" + "" + "): "), ex.Message);
            }

            return lstStartupPrograms;
        }

        /// <summary>
        /// Recursively walks a backup key created by DisableRegistryItem. Subkeys are visited
        /// before the key's own values. Each leaf holds the disabled value (name to command) plus
        /// three metadata values: Publisher, Wow6432Node and RegistryHive. The entry is added as
        /// Disabled, with SchedulePath set to the backup key's full name. When AddItem returns
        /// false, the backup subkey is deleted.
        /// </summary>
        private void GetStatupInfoFromRegistryBackup(string strPathName, int nRegHive)
        {
            RegistryKey oNode = null;
            var itemName = string.Empty;
            var command = string.Empty;
            var schedulePath = string.Empty;
            // These defaults stay in place for any metadata value the key does not hold. For
            // example, a key without a Wow6432Node value keeps true and is then treated as an
            // ordinary-view entry.
            var wow6432Node = true;
            var restoredPath = string.Empty;

            var registryHive = 0;

            try
            {
                // A hive other than HKLM or HKCU leaves oNode null, and nothing is read.
                if (!string.IsNullOrEmpty(strPathName))
                    if (nRegHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        oNode = Registry.LocalMachine.OpenSubKey(strPathName);
                    }
                    else if (nRegHive == cSMGlobal.HKEY_CURRENT_USER)
                    {
                        oNode = Registry.CurrentUser.OpenSubKey(strPathName);
                    }

                if (oNode != null)
                {
                    if (oNode.SubKeyCount > 0)
                        foreach (var strSubKey in oNode.GetSubKeyNames())
                            GetStatupInfoFromRegistryBackup(Path.Combine(strPathName, strSubKey), nRegHive);

                    if (oNode.ValueCount > 0)
                    {
                        // The key's full name, including the hive prefix, for example
                        // "HKEY_CURRENT_USER\<backup root>\<guid>". EnableRegistryItem and
                        // RemoveRegistryItem later take the last segment of it to find and delete
                        // this subkey.
                        schedulePath = oNode.Name;
                        foreach (var strValueName in oNode.GetValueNames())
                            if (strValueName == "Publisher")
                            {
                                // Publisher holds the original SchedulePath written by
                                // DisableRegistryItem, lowercased here. It becomes the record's
                                // RestoredPath, which tells EnableRegistryItem where to write the
                                // value back.
                                restoredPath = oNode.GetValue(strValueName).ToString().ToLower();
                            }
                            else if (strValueName == "Wow6432Node")
                            {
                                // The flag was stored by SetValue as the text of the bool, so
                                // Convert.ToBoolean parses "True" or "False" back.
                                wow6432Node = Convert.ToBoolean(oNode.GetValue(strValueName));
                            }
                            else if (strValueName == "RegistryHive")
                            {
                                registryHive = Convert.ToInt32(oNode.GetValue(strValueName));
                            }
                            else
                            {
                                // Any other value is taken as the disabled item. A subkey is
                                // expected to hold one such value; when there are several, the
                                // last one read wins.
                                itemName = strValueName;
                                command = oNode.GetValue(strValueName).ToString().ToLower();
                            }
                    }

                    if (!AddItem(cSMGlobal.eCurrentStatus.Disabled, itemName, command, cSMGlobal.eScheduleLocation.Registry,
                        schedulePath, wow6432Node, registryHive, restoredPath))
                    {
                        // STARTUP_PROGRAM already exist, so we delete this registry SubKeyTree
                        var lastIndex = 0;
                        var strSubKey = string.Empty;

                        // For a key name such as "HKEY_LOCAL_MACHINE\<backup root>\<guid>",
                        // LastIndexOf finds the final backslash, and Substring returns "<guid>",
                        // the subkey to delete.
                        lastIndex = schedulePath.LastIndexOf("\\");
                        strSubKey = schedulePath.Substring(lastIndex + 1);

                        // The backup root is reopened writable in the hive recorded in the
                        // RegistryHive value, not in the hive that is being walked.
                        if (registryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                        {
                            oNode = Registry.LocalMachine.OpenSubKey(cSMGlobal.sRegistryPath, true);
                        }
                        else if (registryHive == cSMGlobal.HKEY_CURRENT_USER)
                        {
                            oNode = Registry.CurrentUser.OpenSubKey(cSMGlobal.sRegistryPath, true);
                        }

                        if ((oNode != null) && (!string.IsNullOrEmpty(strSubKey)))
                        {
                            oNode.DeleteSubKeyTree(strSubKey);

                            oNode.Close();
                            oNode = null;
                        }
                    }

                    if (oNode != null)
                    {
                        oNode.Close();
                        oNode = null;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("GetStatupInfoFromRegistryBackup(" + "" + "): "), ex.Message);
            }
        }

        /// <summary>
        /// Reads the live HKLM and HKCU startup keys listed in cSMGlobal. On an X64 platform, each
        /// strHKLM path is read twice: once through the 64-bit view, giving records with
        /// Wow6432Node false, and once through the ordinary view, giving records with Wow6432Node
        /// true. The flag later decides which registry API the disable, enable and remove methods
        /// use.
        /// </summary>
        private void GetStatupInfoFromRegistry()
        {
            try
            {
                foreach (var strPathName in cSMGlobal.strHKLM)
                {
                    if (cSMGlobal.Plateform == cSMGlobal.ePlatform.X64)
                        AddToListStatupInfoFromRegistry64bitOS(cSMGlobal.HKEY_LOCAL_MACHINE, strPathName);

                    AddToListStatupInfoFromRegistry(cSMGlobal.HKEY_LOCAL_MACHINE, strPathName);
                }

                // strHKLMWOW paths are read only through the ordinary view.
                foreach (var strPathName in cSMGlobal.strHKLMWOW)
                    AddToListStatupInfoFromRegistry(cSMGlobal.HKEY_LOCAL_MACHINE, strPathName);

                foreach (var strPathName in cSMGlobal.strHKCU)
                    AddToListStatupInfoFromRegistry(cSMGlobal.HKEY_CURRENT_USER, strPathName);
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("GetStatupInfoFromRegistry(" + "" + "): "), ex.Message);
            }
        }

        /// <summary>
        /// Reads every value of an HKLM key through the 64-bit registry view, fetching each value's
        /// data with RegistryOperation.GetRegValue on the raw key handle. Records get Wow6432Node
        /// false and a SchedulePath such as "HKLM\Software\Microsoft\Windows\CurrentVersion\Run".
        /// Only the HKLM hive is handled; any other hive adds nothing.
        /// </summary>
        private void AddToListStatupInfoFromRegistry64bitOS(int RegistryHive, string strPathName)
        {
            RegistryKey oNode = null;
            var strRegistryHive = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(strPathName))
                {
                    if (RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        oNode = RegistryOperation._openSubKey(Registry.LocalMachine, strPathName, false,
                            RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                        // Path.Combine builds the short "HKLM\<path>" form. The ordinary reader
                        // stores the key's full name instead, so cSMGlobal.GetRegistryHive
                        // receives both prefixes when DisableRegistryItem and RemoveRegistryItem
                        // split SchedulePath at its first backslash.
                        strRegistryHive = Path.Combine("HKLM", strPathName);
                    }

                    if (oNode != null)
                    {
                        UIntPtr node2Get = default(UIntPtr);
                        var valueNames = oNode.GetValueNames();
                        var hkResult = RegistryOperation._getRegistryKeyHandle(oNode);

                        if (hkResult != IntPtr.Zero)
                        {
                            // RegistryOperation's value API takes the handle as a UIntPtr. A zero
                            // handle leaves node2Get at zero, and the loop below is skipped.
                            node2Get = new UIntPtr((ulong) hkResult.ToInt64());
                            hkResult = IntPtr.Zero;
                        }

                        if (valueNames != null && node2Get != UIntPtr.Zero)
                        {
                            foreach (var strItemName in valueNames)
                            {
                                var strItemCommand = RegistryOperation.GetRegValue(node2Get, strItemName);
                                AddItem(cSMGlobal.eCurrentStatus.Enabled, strItemName, strItemCommand,
                                    cSMGlobal.eScheduleLocation.Registry, strRegistryHive, false, RegistryHive, "");

                                strItemCommand = null;
                            }

                            node2Get = default(UIntPtr);
                        }

                        oNode.Close();
                        oNode = null;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("AddToListStatupInfoFromRegistry64bitOS(" + "" + "): "), ex.Message);
            }
        }

        /// <summary>
        /// Reads every value of a startup key through the ordinary RegistryKey view. HKLM records
        /// are marked Wow6432Node true, which later sends disable, enable and remove through the
        /// ordinary HKLM key. HKCU records are marked false, but the HKCU branches of those methods
        /// do not look at the flag.
        /// </summary>
        private void AddToListStatupInfoFromRegistry(int RegistryHive, string strPathName)
        {
            RegistryKey oNode = null;
            var wow6432Node = false;
            var strRegistryHive = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(strPathName))
                {
                    if (RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        oNode = Registry.LocalMachine.OpenSubKey(strPathName);
                        wow6432Node = true;
                    }
                    else if (RegistryHive == cSMGlobal.HKEY_CURRENT_USER)
                    {
                        oNode = Registry.CurrentUser.OpenSubKey(strPathName);
                    }

                    if (oNode != null)
                    {
                        if (oNode.ValueCount > 0)
                        {
                            // strRegistryHive is always empty at this point, so it takes the key's
                            // full name, for example
                            // "HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run".
                            if (string.IsNullOrEmpty(strRegistryHive))
                                strRegistryHive = oNode.Name;
                            foreach (var strValueName in oNode.GetValueNames())
                                AddItem(cSMGlobal.eCurrentStatus.Enabled, strValueName,
                                    oNode.GetValue(strValueName).ToString(), cSMGlobal.eScheduleLocation.Registry,
                                    strRegistryHive, wow6432Node, RegistryHive, "");
                        }

                        oNode.Close();
                        oNode = null;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog("AddToListStatupInfoFromRegistry(" + "" + "): ", ex.Message);
            }
        }

        /// <summary>
        /// Moves one live registry value into a new GUID-named backup subkey. SchedulePath is split
        /// at its first backslash: "HKEY_LOCAL_MACHINE\Software\X\Run" gives the hive text
        /// "HKEY_LOCAL_MACHINE" and the key path "Software\X\Run". The value is deleted first, and
        /// the backup is written only after the deletion is confirmed. The method returns SUCCESS
        /// once the backup is written, ITEMEXISTS when the value was not found, and FAIL otherwise.
        /// </summary>
        private cSMGlobal.eResult DisableRegistryItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            RegistryKey oNode = null;
            var lastIndex = 0;
            var schedulePath = string.Empty;
            var result = cSMGlobal.eResult.FAIL;
            var registryHive = 0;

            try
            {
                if (!string.IsNullOrEmpty(StartUpProgram.SchedulePath))
                {
                    lastIndex = StartUpProgram.SchedulePath.IndexOf("\\");
                    // Remove keeps everything before the first backslash, which is the hive text
                    // that cSMGlobal.GetRegistryHive maps to a hive constant.
                    var strsRegistryHive = StartUpProgram.SchedulePath.Remove(lastIndex);
                    schedulePath = StartUpProgram.SchedulePath.Substring(lastIndex + 1);
                    registryHive = cSMGlobal.GetRegistryHive(strsRegistryHive);
                    // IsItemExists returns true when the value is present. A value that is not
                    // found ends the method with ITEMEXISTS before anything is changed.
                    if (!IsItemExists(StartUpProgram.Item, cSMGlobal.eScheduleLocation.Registry, schedulePath,
                            StartUpProgram.Wow6432Node, registryHive))
                    {
                        result = cSMGlobal.eResult.ITEMEXISTS;
                        return result;
                    }

                    if (registryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        // Records read through the ordinary view are deleted through a writable
                        // ordinary key further down.
                        if (StartUpProgram.Wow6432Node)
                        {
                            oNode = Registry.LocalMachine.OpenSubKey(schedulePath, true);
                        }
                        else
                        {
                            // Records read through the 64-bit view are deleted with the raw 64-bit
                            // call. On success, oNode stays null, so the ordinary delete below is
                            // skipped and the code goes straight to writing the backup.
                            if (!RegDeleteValue64bit(schedulePath, StartUpProgram.Item))
                            {
                                // When the raw delete reports failure, the method continues only
                                // if the value scan below sets SUCCESS. Otherwise it returns FAIL
                                // before any backup is created.
                                oNode = RegistryOperation._openSubKey(Microsoft.Win32.Registry.LocalMachine, schedulePath, false, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                                
                                if (oNode != null)
                                {
                                    UIntPtr node2Get = default(UIntPtr);
                                    var valueNames = oNode.GetValueNames();
                                    var hkResult = RegistryOperation._getRegistryKeyHandle(oNode);

                                    if (hkResult != IntPtr.Zero)
                                    {
                                        node2Get = new UIntPtr((ulong)hkResult.ToInt64());
                                        hkResult = IntPtr.Zero;
                                    }

                                    if (valueNames != null && node2Get != UIntPtr.Zero)
                                    {
                                        foreach (var strItemName in valueNames)
                                        {
                                            if (strItemName != StartUpProgram.Item)
                                            {
                                                result = cSMGlobal.eResult.SUCCESS;
                                            }
                                        }


                                        node2Get = default(UIntPtr);
                                    }


                                    oNode.Close();
                                    oNode = null;
                                }
                                
                                if (result == cSMGlobal.eResult.FAIL)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                    else if (registryHive == cSMGlobal.HKEY_CURRENT_USER)
                    {
                        oNode = Registry.CurrentUser.OpenSubKey(schedulePath, true);
                    }

                    if (oNode != null)
                    {
                        // A failure of DeleteValue is ignored here, because the value list is
                        // checked directly afterwards.
                        try
                        {
                            oNode.DeleteValue(StartUpProgram.Item);
                        }
                        catch (Exception)
                        { }

                        // If the item is still among the key's values, the method returns without
                        // creating a backup, so the value never exists in both places.
                        if (oNode.ValueCount > 0)
                            foreach (var name in oNode.GetValueNames())
                                if (name == StartUpProgram.Item)
                                    return result;

                        oNode.Close();
                        oNode = null;
                    }


                    // A new GUID gives each disable its own backup subkey under sRegistryPath.
                    // GetStatupInfoFromRegistryBackup later finds it by walking the backup root.
                    var subKey = System.Guid.NewGuid();
                    var restoredPath = Path.Combine(cSMGlobal.sRegistryPath, subKey.ToString());

                    if (registryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        oNode = Registry.LocalMachine.CreateSubKey(restoredPath);
                    }
                    else if (registryHive == cSMGlobal.HKEY_CURRENT_USER)
                    {
                        oNode = Registry.CurrentUser.CreateSubKey(restoredPath);
                    }

                    if (oNode != null)
                    {
                        // The item keeps its original name and command. Publisher stores the full
                        // original SchedulePath, which becomes RestoredPath when the backup is
                        // read back. The bool is stored as text, and the hive constant is stored
                        // as an integer.
                        oNode.SetValue(StartUpProgram.Item, StartUpProgram.Command);
                        oNode.SetValue("Publisher", StartUpProgram.SchedulePath);
                        oNode.SetValue("Wow6432Node", StartUpProgram.Wow6432Node);
                        oNode.SetValue("RegistryHive", registryHive);

                        oNode.Close();
                        oNode = null;
                        result = cSMGlobal.eResult.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("DisableRegistryItem(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Restores a Disabled registry record produced by GetStatupInfoFromRegistryBackup. In such
        /// a record, SchedulePath is the backup subkey's full name and RestoredPath is the
        /// lowercased original location. The method checks that the backup holds the item, deletes
        /// the backup subkey, then writes the value back at the original location through the view
        /// given by Wow6432Node. It returns SUCCESS after the write, ITEMEXISTS when the backup
        /// does not hold the item, and FAIL otherwise.
        /// </summary>
        private cSMGlobal.eResult EnableRegistryItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            var result = cSMGlobal.eResult.FAIL;
            RegistryKey oNode = null;

            try
            {
                if (!string.IsNullOrEmpty(StartUpProgram.SchedulePath))
                {
                    var strSubKey = string.Empty;
                    var restoredPath = string.Empty;

                    // The last path segment is the GUID name of the backup subkey. For
                    // "HKEY_CURRENT_USER\<backup root>\<guid>" this gives "<guid>".
                    var lastIndex = StartUpProgram.SchedulePath.LastIndexOf("\\");
                    strSubKey = StartUpProgram.SchedulePath.Substring(lastIndex + 1);

                    // Dropping everything up to the first backslash leaves the backup key path
                    // inside its hive, which is the form IsItemExists opens.
                    lastIndex = StartUpProgram.SchedulePath.IndexOf("\\");
                    var strScheduleLocation = StartUpProgram.SchedulePath.Substring(lastIndex + 1);

                    // Wow6432Node is passed as true because the backup key always lives in the
                    // ordinary view, whatever view the original value came from.
                    if (!IsItemExists(StartUpProgram.Item, cSMGlobal.eScheduleLocation.Registry, strScheduleLocation, true,
                            StartUpProgram.RegistryHive))
                    {
                        result = cSMGlobal.eResult.ITEMEXISTS;
                        return result;
                    }

                    // remove unused schedule in registry
                    if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        oNode = Registry.LocalMachine.OpenSubKey(cSMGlobal.sRegistryPath, true);
                    }
                    else if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_CURRENT_USER)
                    {
                        oNode = Registry.CurrentUser.OpenSubKey(cSMGlobal.sRegistryPath, true);
                    }

                    if (oNode != null)
                    {
                        oNode.DeleteSubKeyTree(strSubKey);
                        oNode.Close();
                        oNode = null;
                    }

                    // RestoredPath keeps its hive prefix, for example
                    // "hkey_local_machine\software\x\run"; the text after the first backslash is
                    // the key path. Registry key names are not case-sensitive, so the lowercased
                    // path still opens the same key.
                    lastIndex = StartUpProgram.RestoredPath.IndexOf("\\");
                    restoredPath = StartUpProgram.RestoredPath.Substring(lastIndex + 1);

                    if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                    {
                        if (StartUpProgram.Wow6432Node)
                        {
                            oNode = Registry.LocalMachine.OpenSubKey(restoredPath, true);
                            
                        }
                        else
                        {
                            // Values that came from the 64-bit view go back through the 64-bit
                            // view, so they land in the same key they were read from.
                            SetRegValue64bit(restoredPath, StartUpProgram.Item, StartUpProgram.Command);
                            result = cSMGlobal.eResult.SUCCESS;
                        }
                    }
                    else if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_CURRENT_USER)
                    {
                        oNode = Registry.CurrentUser.OpenSubKey(restoredPath, true);
                    }

                    if (oNode != null)
                    {
                        oNode.SetValue(StartUpProgram.Item, StartUpProgram.Command);

                        oNode.Close();
                        oNode = null;

                        result = cSMGlobal.eResult.SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("EnableRegistryItem(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Writes a string value into an HKLM key opened through the 64-bit view, passing the key's
        /// native handle to RegistryOperation.SetRegValue. It returns that call's result, or false
        /// when the key cannot be opened or an exception is logged. EnableRegistryItem and
        /// AddInStartupList use it.
        /// </summary>
        private bool SetRegValue64bit(string strPathName, string lpValueName, string lpData)
        {
            var result = false;
            var strWritenValue = string.Empty;
            RegistryKey oTargetKey = null;

            try
            {
                oTargetKey = RegistryOperation._openSubKey(Registry.LocalMachine, strPathName, true,
                    RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                if (oTargetKey != null)
                {
                    var oTargetKeyHandle = RegistryOperation._getRegistryKeyHandle(oTargetKey);
                    UIntPtr regCurrentKey = new UIntPtr((ulong)oTargetKeyHandle.ToInt64());
                    result = RegistryOperation.SetRegValue(regCurrentKey, lpValueName, lpData);

                    // Only the local copies of the handle are zeroed. The key itself is released
                    // by Close below.
                    if (oTargetKeyHandle != IntPtr.Zero)
                    {
                        oTargetKeyHandle = IntPtr.Zero;
                    }
                    if (regCurrentKey != UIntPtr.Zero)
                    {
                        regCurrentKey = UIntPtr.Zero;
                    }

                    oTargetKey.Close();
                    oTargetKey = null;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("SetRegValue64bit(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Deletes one value from an HKLM key opened writable through the 64-bit view. It returns
        /// true only when RegistryOperation.RegDeleteValue reports status 0, the Win32 success
        /// code. A key that cannot be opened gives false.
        /// </summary>
        private bool RegDeleteValue64bit(string strPathName, string lpValueName)
        {
            var result = false;
            RegistryKey oTargetKey = null;

            try
            {
                oTargetKey = RegistryOperation._openSubKey(Registry.LocalMachine, strPathName, true, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                if (oTargetKey != null)
                {
                    IntPtr oTargetKeyHandle = RegistryOperation._getRegistryKeyHandle(oTargetKey);
                    var nStatus = RegistryOperation.RegDeleteValue(oTargetKeyHandle, lpValueName);
                    if (nStatus == 0)
                    {
                        result = true;
                    }

                    if (oTargetKeyHandle != IntPtr.Zero)
                    {
                        oTargetKeyHandle = IntPtr.Zero;
                    }
                    

                    oTargetKey.Close();
                    oTargetKey = null;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("RegDeleteValue64bit(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Deletes a registry record without keeping a backup. A Disabled record deletes its GUID
        /// backup subkey under sRegistryPath, in the hive stored in the record. An Enabled record
        /// deletes the live value: HKLM records read through the 64-bit view use
        /// RegDeleteValue64bit, and all others use an ordinary writable key. It returns false for
        /// any other status, when the key is missing, or when deletion throws.
        /// </summary>
        private bool RemoveRegistryItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            RegistryKey oNode = null;
            var lastIndex = 0;
            var strSubKey = string.Empty;
            var result = false;
            var registryHive = 0;
            var schedulePath = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(StartUpProgram.SchedulePath))
                {
                    if (StartUpProgram.Status == cSMGlobal.eCurrentStatus.Disabled)
                    {
                        // As in EnableRegistryItem, the last segment of a backup record's
                        // SchedulePath is the GUID subkey name.
                        lastIndex = StartUpProgram.SchedulePath.LastIndexOf("\\");
                        strSubKey = StartUpProgram.SchedulePath.Substring(lastIndex + 1);

                        if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                        {
                            oNode = Registry.LocalMachine.OpenSubKey(cSMGlobal.sRegistryPath, true);
                        }
                        else if (StartUpProgram.RegistryHive == cSMGlobal.HKEY_CURRENT_USER)
                        {
                            oNode = Registry.CurrentUser.OpenSubKey(cSMGlobal.sRegistryPath, true);
                        }

                        if (oNode != null)
                        {
                            oNode.DeleteSubKeyTree(strSubKey);
                            result = true;
                            oNode.Close();
                            oNode = null;
                        }
                    }
                    else if (StartUpProgram.Status == cSMGlobal.eCurrentStatus.Enabled)
                    {
                        // Live records are split at the first backslash into hive text and key
                        // path, as in DisableRegistryItem.
                        lastIndex = StartUpProgram.SchedulePath.IndexOf("\\");
                        var strRegistryHive = StartUpProgram.SchedulePath.Remove(lastIndex);
                        schedulePath = StartUpProgram.SchedulePath.Substring(lastIndex + 1);

                        registryHive = cSMGlobal.GetRegistryHive(strRegistryHive);
                        if (registryHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                        {
                            if ((StartUpProgram.Wow6432Node == false) &&
                                (StartUpProgram.Status == cSMGlobal.eCurrentStatus.Enabled))
                            {
                                result = RegDeleteValue64bit(schedulePath, StartUpProgram.Item);
                                return result;
                            }
                            oNode = Registry.LocalMachine.OpenSubKey(schedulePath, true);
                        }
                        else if (registryHive == cSMGlobal.HKEY_CURRENT_USER)
                        {
                            oNode = Registry.CurrentUser.OpenSubKey(schedulePath, true);
                        }

                        if (oNode != null)
                        {
                            // DeleteValue throws when the value is absent. The exception is caught
                            // below, and the method returns false.
                            oNode.DeleteValue(StartUpProgram.Item);
                            result = true;
                            oNode.Close();
                            oNode = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("RemoveRegistryItem(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Replaces lstScheduleTasks with a fresh list of logon or boot tasks from the scheduler's
        /// root folder. It returns false only when creating the TaskService, or enumerating through
        /// it, throws past EnumerateScheduleTasks' own handler.
        /// </summary>
        private bool GetScheduleItems()
        {
            var result = true;

            try
            {
                lstScheduleTasks = new List<Task>();
                lstScheduleTasks.Clear();
                using (var service = new TaskService())
                {
                    EnumerateScheduleTasks(service.RootFolder);
                }
            }
            catch (Exception ex)
            {
                result = false;
                cSMGlobal.oLogger.WriteLog(("GetScheduleItems(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Adds to lstScheduleTasks each task in this folder that passes the trigger and action
        /// test. Only tasks directly in the given folder are listed; subfolders are not visited.
        /// </summary>
        private void EnumerateScheduleTasks(TaskFolder oTaskFolder)
        {
            var strSchedulePath = string.Empty;
            var strScheduleLocation = string.Empty;
            try
            {
                var tasks = oTaskFolder.Tasks;
                if (tasks != null)
                {
                    foreach (var oTask in tasks)
                    {
                        if (oTask != null)
                        {
                            foreach (var trigger in oTask.Definition.Triggers)
                            {
                                if (trigger != null)
                                {
                                    // Log-on and boot triggers are kept. Tasks are kept only
                                    // when the first action runs an executable.
                                    if (trigger.TriggerType == TaskTriggerType.Logon)
                                        if (oTask.Definition.Actions.Count > 0)
                                            if (oTask.Definition.Actions[0].ActionType ==
                                                TaskActionType.Execute)
                                            {
                                                // The break leaves the trigger loop, so a task with
                                                // both a logon and a boot trigger, or several of
                                                // either, is added once.
                                                lstScheduleTasks.Add(oTask);
                                                break;
                                            }

                                    if (trigger.TriggerType == TaskTriggerType.Boot)
                                        if (oTask.Definition.Actions.Count > 0)
                                            if (oTask.Definition.Actions[0].ActionType ==
                                                TaskActionType.Execute)
                                            {
                                                lstScheduleTasks.Add(oTask);
                                                break;
                                            }
                                }
                            }
                        }
                    }

                    // Only the task collection is disposed here. The Task objects already added
                    // stay in lstScheduleTasks for ShowScheduleTasks or the enable and disable
                    // methods.
                    tasks.Dispose();
                    tasks = null;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("EnumerateScheduleTasks(" + "" + "): "), ex.Message);
            }
        }

        /// <summary>
        /// Turns each collected task into a record, with SchedulePath set to the task's path in the
        /// store and Status taken from the task's state. The cast of the first action to ExecAction
        /// holds because EnumerateScheduleTasks kept only tasks whose first action is Execute. The
        /// list is cleared and set to null afterwards, so it must be reloaded before its next use.
        /// </summary>
        private void ShowScheduleTasks()
        {
            var schedulePath = string.Empty;
            var command = string.Empty;
            try
            {
                foreach (var oTask in lstScheduleTasks)
                {
                    schedulePath = oTask.Path;
                    var oExec = (ExecAction)oTask.Definition.Actions[0];
                    // Environment variables in the program path are expanded, and a blank plus the
                    // arguments is appended. Path "%windir%\x.exe" with empty arguments gives
                    // "C:\Windows\x.exe " with a trailing blank, which AddItem trims when no
                    // arguments are matched.
                    command = Environment.ExpandEnvironmentVariables(oExec.Path) + " " + oExec.Arguments;
                    if (oTask.State != TaskState.Disabled)
                        AddItem(cSMGlobal.eCurrentStatus.Enabled, oTask.Name.ToString(), command,
                            cSMGlobal.eScheduleLocation.TaskScheduler, schedulePath, false, 0, "");
                    // it's a schedule item disabled
                    else if (oTask.State == TaskState.Disabled)
                        AddItem(cSMGlobal.eCurrentStatus.Disabled, oTask.Name.ToString(), command,
                            cSMGlobal.eScheduleLocation.TaskScheduler, schedulePath, false, 0, "");
                }

                lstScheduleTasks.Clear();
                lstScheduleTasks = null;
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("ShowScheduleTasks(" + "" + "): "), ex.Message);
            }
        }

        /// <summary>
        /// Reloads the logon and boot tasks and enables the first one whose name matches exactly
        /// (case-sensitive). It returns SUCCESS when the task is found, ITEMEXISTS when tasks were
        /// listed but none matched, and FAIL when the list was empty, loading failed, or an
        /// exception was logged.
        /// </summary>
        private cSMGlobal.eResult EnableScheduleTasks(string strTaskName)
        {
            var result = cSMGlobal.eResult.FAIL;
            try
            {
                if (GetScheduleItems())
                {
                    foreach (var oTask in lstScheduleTasks)
                    {
                        result = cSMGlobal.eResult.FAIL;
                        if (oTask.Name == strTaskName)
                        {
                            // Setting Enabled on a registered task is written back through the
                            // TaskScheduler library.
                            oTask.Enabled = true;
                            // Only for windows XP
                            if (Environment.OSVersion.Version.Major <= 5)
                                try
                                {
                                    oTask.Definition.Principal.LogonType =
                                        TaskLogonType.InteractiveToken;
                                    var taskService = new TaskService();
                                    var taskFolder = taskService.GetFolder(Path.GetDirectoryName(oTask.Path));
                                    taskFolder.RegisterTaskDefinition(oTask.Name, oTask.Definition);
                                }
                                catch (Exception ex)
                                {
                                }

                            result = cSMGlobal.eResult.SUCCESS;
                            break;
                        }
                        else
                        {
                            // Each non-matching task sets ITEMEXISTS. When no task matches, the
                            // last iteration leaves ITEMEXISTS as the result.
                            result = cSMGlobal.eResult.ITEMEXISTS;
                        }
                    }

                    lstScheduleTasks.Clear();
                    lstScheduleTasks = null;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("EnableScheduleTasks(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Raised while disabling a running task or startup-folder program. If no handler is
        /// attached, the flag stays false and the item is left running.
        /// </summary>
        public event delItemRunning ItemRunning;

        /// <summary>
        /// Reloads the logon and boot tasks, disables the first one with an exactly matching name,
        /// and handles a task that is still running. When the task reads Disabled at once, the
        /// result is SUCCESS. When it is Running, ItemRunning decides: if the flag is set, the task
        /// is stopped and disabled again; if not, SUCCESS is returned with the task as it stands.
        /// Any other state ends with FAIL.
        /// </summary>
        private cSMGlobal.eResult DisableScheduleTasks(string strTaskName)
        {
            var bRename = false;
            var result = cSMGlobal.eResult.FAIL;

            try
            {
                if (GetScheduleItems())
                {
                    foreach (var oTask in lstScheduleTasks)
                    {
                        result = cSMGlobal.eResult.FAIL;
                        if (oTask.Name == strTaskName)
                        {
                            oTask.Enabled = false;
                            // Only for windows XP
                            if (Environment.OSVersion.Version.Major <= 5)
                                try
                                {
                                    var taskService = new TaskService();
                                    var taskFolder = taskService.GetFolder(Path.GetDirectoryName(oTask.Path));
                                    taskFolder.RegisterTaskDefinition(oTask.Name, oTask.Definition);
                                }
                                catch (Exception ex)
                                {
                                }

                            if (oTask.State == TaskState.Disabled)
                            {
                                result = cSMGlobal.eResult.SUCCESS;
                                break;
                            }
                            if (oTask.State == TaskState.Running)
                            {
                                if (ItemRunning != null)
                                    ItemRunning(this, strTaskName, ref bRename);
                                if (bRename)
                                {
                                    try
                                    {
                                        // A failure to stop the task is ignored, and the state
                                        // check below decides the result.
                                        oTask.Stop();
                                    }
                                    catch (Exception ex)
                                    { }

                                    oTask.Enabled = false;
                                    if (oTask.State == TaskState.Disabled)
                                    {
                                        result = cSMGlobal.eResult.SUCCESS;
                                        break;
                                    }
                                }
                                else
                                {
                                    result = cSMGlobal.eResult.SUCCESS;
                                    break;
                                }
                            }
                            // Reached when the found task is neither Disabled nor Running, or is
                            // still not Disabled after stopping. The loop ends, and the result
                            // stays FAIL.
                            break;
                        }
                        else
                        {
                            result = cSMGlobal.eResult.ITEMEXISTS;
                        }
                    }

                    lstScheduleTasks.Clear();
                    lstScheduleTasks = null;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("DisableScheduleTasks(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Registers a task named sName that runs sExecutablePath with sCmdParams at logon, at
        /// normal priority. AllUsers binds the task to the built-in Users group with a group logon
        /// type; CurrentUser restricts the logon trigger to the current account. The return value
        /// comes from cTaskScheduler.CreateSchedule. Registration in the root folder happens after
        /// that call whatever it returns, and any exception gives false.
        /// </summary>
        private bool CreateScheduleForStartup(string sName, string sExecutablePath, string sCmdParams,
            cSMGlobal.eUserType nUserType, cSMGlobal.eStartType nStartType)
        {
            var result = false;
            var Schedule = new cTaskScheduler();

            try
            {
                var objService = new TaskService();

                //create a task - local
                var oTask = objService.NewTask();

                // define the specific settings for the task
                oTask.Settings.Priority = ProcessPriorityClass.Normal;

                // define the trigger for the task
                var wakeUpBoot = new LogonTrigger();

                if (nUserType == cSMGlobal.eUserType.AllUsers)
                {
                    oTask.Principal.GroupId = GetUserGroups();
                    oTask.Principal.LogonType = TaskLogonType.Group;
                }
                else if (nUserType == cSMGlobal.eUserType.CurrentUser)
                {
                    wakeUpBoot.UserId = WindowsIdentity.GetCurrent().Name;
                }

                // Only for windows Vista and higher
                if (Environment.OSVersion.Version.Major > 5)
                    oTask.Principal.RunLevel = TaskRunLevel.Highest;

                // define the idle settings for the task
                var oTaskSettings = new cTaskScheduler.TriggerSettings();

                // For RunOnce, the trigger settings passed to cTaskScheduler are marked as
                // one-time, with the current time as their date.
                if (nStartType == cSMGlobal.eStartType.RunOnce)
                {
                    oTaskSettings.OneTimeOnly.Date = DateTime.Now;
                    oTaskSettings.OneTimeOnly.Active = true;
                }

                oTask.Triggers.Add(wakeUpBoot);
                oTask.Actions.Add(new ExecAction(sExecutablePath, sCmdParams, null));

                result = Schedule.CreateSchedule(ref oTaskSettings, ref oTask);
                // RegisterTaskDefinition in the root folder under sName creates the task, or
                // replaces a task of the same name.
                objService.RootFolder.RegisterTaskDefinition(sName, oTask);

                wakeUpBoot.Dispose();
                wakeUpBoot = null;

                objService.Dispose();
            }
            catch (Exception ex)
            {
                result = false;
                cSMGlobal.oLogger.WriteLog(("CreateScheduleForStartup(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Translates the built-in Users group SID into its account name, which is localized, for
        /// example "BUILTIN\Users" on English systems. CreateScheduleForStartup uses it as the
        /// group of all-users tasks.
        /// </summary>
        public string GetUserGroups()
        {
            var everyoneIdentity = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            return everyoneIdentity.Translate(typeof(NTAccount)).Value;
        }

        /// <summary>
        /// Lists the non-hidden files of the current user's Startup folder, then of the folder
        /// returned by the shell for id 24. Shortcut files go through GetShortcutTargetFile, which
        /// adds the record itself. Other files are added with their full lowercased path as the
        /// command. The method returns true when at least one file produced an entry.
        /// </summary>
        private bool GetStatupInfoFromStartUpFolder()
        {
            bool result = false;
            try
            {
                var strStartUpPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);

                if (Directory.Exists(strStartUpPath))
                    foreach (var FileName in Directory.GetFiles(strStartUpPath))
                    {
                        if ((File.GetAttributes(FileName) & FileAttributes.Hidden) != FileAttributes.Hidden)
                        {
                            // The extension test is case-sensitive, so a file ending in ".LNK" is
                            // handled as a plain file, not resolved as a shortcut.
                            if (Path.GetExtension(FileName) == ".lnk")
                            {
                                if (!string.IsNullOrEmpty(GetShortcutTargetFile(FileName, cSMGlobal.eCurrentStatus.Enabled, string.Empty)))
                                {
                                    result = true;
                                }
                            }
                            else
                            {
                                var schedulePath = Path.GetDirectoryName(FileName);
                                var itemName = Path.GetFileName(FileName);
                                var command = Path.Combine(schedulePath, itemName).ToLower();
                                AddItem(cSMGlobal.eCurrentStatus.Enabled, itemName, command,
                                    cSMGlobal.eScheduleLocation.Path, schedulePath, false, 0, string.Empty);
                                result = true;
                            }
                        }
                    }

                // A 260-character buffer receives the folder path. The call's result is not
                // checked, and a path that does not exist makes Directory.Exists false, so the
                // folder is skipped.
                var startUpPath = new StringBuilder(260);
                SHGetSpecialFolderPath(IntPtr.Zero, startUpPath, 24, false);
                var strStartUpAllUsersPath = startUpPath.ToString();

                startUpPath = null;

                if (Directory.Exists(strStartUpAllUsersPath))
                    foreach (var FileName in Directory.GetFiles(strStartUpAllUsersPath))
                    {
                        if ((File.GetAttributes(FileName) & FileAttributes.Hidden) != FileAttributes.Hidden)
                        {
                            if (Path.GetExtension(FileName) == ".lnk")
                            {
                                if (!string.IsNullOrEmpty(GetShortcutTargetFile(FileName, cSMGlobal.eCurrentStatus.Enabled, string.Empty)))
                                {
                                    result = true;
                                }
                            }
                            else
                            {
                                var schedulePath = Path.GetDirectoryName(FileName);
                                var itemName = Path.GetFileName(FileName);
                                var command = Path.Combine(schedulePath, itemName).ToLower();
                                AddItem(cSMGlobal.eCurrentStatus.Enabled, itemName, command,
                                    cSMGlobal.eScheduleLocation.Path, schedulePath, false, 0, string.Empty);
                                result = true;
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("GetStatupInfoFromStartUpFolder(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Lists the files moved aside by DisableStatupInfoFromStartUpFolder: first the per-user
        /// backup folder under ApplicationData, then the common one under CommonApplicationData.
        /// Each is added as Disabled, with SchedulePath set to the backup folder and RestoredPath
        /// set to the live startup folder it came from. A file whose AddItem call returns false is
        /// deleted from the backup. Unlike the live-folder scan, hidden files are not skipped.
        /// </summary>
        private bool GetStatupInfoFromBackupStartUpFolder()
        {
            bool result = false;
            var strStartUpBackupPath = string.Empty;
            try
            {
                strStartUpBackupPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    cSMGlobal.sBackupsStartupFilesPath);

                if (Directory.Exists(strStartUpBackupPath))
                    foreach (var FileName in Directory.GetFiles(strStartUpBackupPath))
                    {
                        // The restore target for per-user backups is the current user's Startup
                        // folder. It is passed as RestoredPath, so AddItem can compare against the
                        // live entry of the same file.
                        var oldSchedulePath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                        if (Path.GetExtension(FileName) == ".lnk")
                        {
                            if (!string.IsNullOrEmpty(GetShortcutTargetFile(FileName, cSMGlobal.eCurrentStatus.Disabled, oldSchedulePath)))
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            var oldResSchedulePath = Path.GetDirectoryName(FileName);
                            var itemName = Path.GetFileName(FileName);
                            var command = Path.Combine(oldResSchedulePath, itemName).ToLower();
                            // For a non-shortcut file, AddItem compares against the listed records
                            // after rewriting the command to the restore folder plus the file
                            // name. A false return therefore includes the case where the same file
                            // already appears as a live entry, and the backup copy is then
                            // deleted.
                            if (!AddItem(cSMGlobal.eCurrentStatus.Disabled, itemName, command,
                                    cSMGlobal.eScheduleLocation.Path, oldResSchedulePath, false, 0, oldSchedulePath))
                                File.Delete(FileName);

                            result = true;
                        }
                    }

                strStartUpBackupPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    cSMGlobal.sBackupsStartupFilesPath);

                if (Directory.Exists(strStartUpBackupPath))
                {
                    // The all-users backups are restored to the folder the shell returns for id
                    // 24, the same folder GetStatupInfoFromStartUpFolder scans second.
                    var startUpPath = new StringBuilder(260);
                    SHGetSpecialFolderPath(IntPtr.Zero, startUpPath, 24, false);
                    var oldSchedulePath = startUpPath.ToString();
                    startUpPath = null;

                    foreach (var FileName in Directory.GetFiles(strStartUpBackupPath))
                    {
                        if (Path.GetExtension(FileName) == ".lnk")
                        {
                            if (!string.IsNullOrEmpty(GetShortcutTargetFile(FileName, cSMGlobal.eCurrentStatus.Disabled, oldSchedulePath)))
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            var oldResSchedulePath = Path.GetDirectoryName(FileName);
                            var itemName = Path.GetFileName(FileName);
                            var command = Path.Combine(oldResSchedulePath, itemName).ToLower();
                            if (!AddItem(cSMGlobal.eCurrentStatus.Disabled, itemName, command,
                                    cSMGlobal.eScheduleLocation.Path, oldResSchedulePath, false, 0, oldSchedulePath))
                                File.Delete(FileName);

                            result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("GetStatupInfoFromStartUpFolder(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Moves a backed-up startup-folder file back into its live folder. strScheduleLocation is
        /// the record's SchedulePath, which is the backup folder. When the per-user backup path
        /// contains it, the file goes back to the current user's Startup folder; otherwise, when
        /// the common backup path contains it, the file goes to the shell folder for id 24. The
        /// result is SUCCESS after the move, ITEMEXISTS when the folder is missing or no file
        /// matches, and FAIL when neither backup path matches or the move throws.
        /// </summary>
        private cSMGlobal.eResult EnableStatupInfoFromStartUpFolder(string strItemName, string strScheduleLocation)
        {
            var result = cSMGlobal.eResult.FAIL;
            var strStartUpBackupPath = string.Empty;
            try
            {
                strStartUpBackupPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    cSMGlobal.sBackupsStartupFilesPath);

                if (strStartUpBackupPath.Contains(strScheduleLocation))
                {
                    if (Directory.Exists(strStartUpBackupPath))
                    {
                        result = cSMGlobal.eResult.ITEMEXISTS;

                        foreach (var FileName in Directory.GetFiles(strStartUpBackupPath))
                            if (FileName.Contains(strItemName))
                            {
                                var pathResult = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), Path.GetFileName(FileName));

                                // File.Move throws when a file of that name already exists in the
                                // Startup folder. The exception is logged, and FAIL is returned.
                                File.Move(FileName, pathResult);
                                result = cSMGlobal.eResult.SUCCESS;
                                break;
                            }
                            else
                            {
                                result = cSMGlobal.eResult.ITEMEXISTS;
                            }
                    }
                    else
                    {
                        result = cSMGlobal.eResult.ITEMEXISTS;
                    }
                }
                else
                {
                    strStartUpBackupPath = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        cSMGlobal.sBackupsStartupFilesPath);

                    if (strStartUpBackupPath.Contains(strScheduleLocation))
                    {
                        if (Directory.Exists(strStartUpBackupPath))
                        {
                            result = cSMGlobal.eResult.ITEMEXISTS;

                            foreach (var FileName in Directory.GetFiles(strStartUpBackupPath))
                                if (FileName.Contains(strItemName))
                                {
                                    var startUpPath = new StringBuilder(260);
                                    SHGetSpecialFolderPath(IntPtr.Zero, startUpPath, 24, false);
                                    var pathResult = Path.Combine(startUpPath.ToString(), Path.GetFileName(FileName));

                                    File.Move(FileName, pathResult);
                                    result = cSMGlobal.eResult.SUCCESS;
                                    startUpPath = null;
                                    break;
                                }
                                else
                                {
                                    result = cSMGlobal.eResult.ITEMEXISTS;
                                }
                        }
                        else
                        {
                            result = cSMGlobal.eResult.ITEMEXISTS;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("EnableStatupInfoFromStartUpFolder(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Moves a live startup-folder file into the matching backup folder, creating that folder
        /// when needed. SchedulePath must equal the current user's Startup path or the shell folder
        /// for id 24 exactly; any other path gives FAIL. For non-shortcut files, a process running
        /// from the file is looked up first, and ItemRunning decides whether it is killed before
        /// the move.
        /// </summary>
        private cSMGlobal.eResult DisableStatupInfoFromStartUpFolder(string strItemName, string strSchedulePath)
        {
            var bRename = false;
            var result = cSMGlobal.eResult.FAIL;

            try
            {
                var strStartUpPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);

                if (strStartUpPath == strSchedulePath)
                {
                    if (Directory.Exists(strStartUpPath))
                    {
                        result = cSMGlobal.eResult.ITEMEXISTS;

                        foreach (var FileName in Directory.GetFiles(strStartUpPath))
                        {
                            if (FileName.Contains(strItemName))
                            {
                                var pathResult = Path.Combine(
                                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                    cSMGlobal.sBackupsStartupFilesPath);

                                if (!Directory.Exists(pathResult))
                                    Directory.CreateDirectory(pathResult);
                                var newfilePath = Path.Combine(pathResult, Path.GetFileName(FileName));
                                var iPID = 0;
                                // Shortcut files are never checked for a running process; they are
                                // moved directly.
                                if (Path.GetExtension(FileName) != ".lnk")
                                    iPID = IsProcessRunning(FileName);

                                if (iPID != 0)
                                {
                                    if (ItemRunning != null)
                                        ItemRunning(this, strItemName, ref bRename);

                                    // If no handler is attached, or the handler leaves the flag
                                    // false, the file stays in place and the result below is still
                                    // SUCCESS.
                                    if (bRename)
                                    {
                                        Process.GetProcessById(iPID).Kill();
                                        File.Move(FileName, newfilePath);
                                    }
                                }
                                else
                                {
                                    File.Move(FileName, newfilePath);
                                }

                                result = cSMGlobal.eResult.SUCCESS;
                                break;
                            }
                            // Reached only for files that do not match, so a loop that finds
                            // nothing ends with ITEMEXISTS.
                            result = cSMGlobal.eResult.ITEMEXISTS;
                        }
                    }
                    else
                        result = cSMGlobal.eResult.ITEMEXISTS;
                }
                else
                {
                    // Same buffer and folder id as in the scan methods. The path found is compared
                    // with SchedulePath exactly, so both must be formed the same way.
                    var allUsersStartUpPath = new StringBuilder(260);
                    SHGetSpecialFolderPath(IntPtr.Zero, allUsersStartUpPath, 24, false);

                    var strStartUpAllUsersPath = allUsersStartUpPath.ToString();

                    allUsersStartUpPath = null;

                    if (strStartUpAllUsersPath == strSchedulePath)
                    {
                        if (Directory.Exists(strStartUpAllUsersPath))
                        {
                            result = cSMGlobal.eResult.ITEMEXISTS;

                            foreach (var FileName in Directory.GetFiles(strStartUpAllUsersPath))
                            {
                                if (FileName.Contains(strItemName))
                                {
                                    var pathResult = Path.Combine(
                                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                        cSMGlobal.sBackupsStartupFilesPath);
                                    if (!Directory.Exists(pathResult))
                                        Directory.CreateDirectory(pathResult);
                                    var newfilePath = Path.Combine(pathResult, Path.GetFileName(FileName));
                                    var iPID = 0;
                                    if (Path.GetExtension(FileName) != ".lnk")
                                        iPID = IsProcessRunning(FileName);

                                    if (iPID != 0)
                                    {
                                        if (ItemRunning != null)
                                            ItemRunning(this, strItemName, ref bRename);

                                        if (bRename)
                                        {
                                            Process.GetProcessById(iPID).Kill();
                                            File.Move(FileName, newfilePath);
                                        }
                                    }
                                    else
                                        File.Move(FileName, newfilePath);

                                    result = cSMGlobal.eResult.SUCCESS;
                                    break;
                                }
                                result = cSMGlobal.eResult.ITEMEXISTS;
                            }
                        }
                        else
                            result = cSMGlobal.eResult.ITEMEXISTS;
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("DisableStatupInfoFromStartUpFolder(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Reads a shortcut's target through the Windows Script Host COM object and adds a Path
        /// record whose command is the target only, without the shortcut's arguments. When AddItem
        /// returns false, the .lnk file itself is deleted; the backup-folder scan relies on this to
        /// drop duplicate shortcuts. The method returns the target path, or empty when there is
        /// none or an exception was logged.
        /// </summary>
        private string GetShortcutTargetFile(string shortcutFilename, cSMGlobal.eCurrentStatus eStatus, string sRestoredPath)
        {
            var result = string.Empty;

            try
            {
                var schedulePath = Path.GetDirectoryName(shortcutFilename);
                var itemName = Path.GetFileName(shortcutFilename);
                var shell = new IWshRuntimeLibrary.WshShell();
                IWshRuntimeLibrary.IWshShortcut link;

                link = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutFilename);
                result = link.TargetPath;
                if ((!string.IsNullOrEmpty(result)) && (!AddItem(eStatus, itemName, result,
                    cSMGlobal.eScheduleLocation.Path, schedulePath, false, 0, sRestoredPath)))
                    File.Delete(shortcutFilename);
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("GetShortcutTargetFile(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Deletes the file SchedulePath\ItemName. For a Disabled record, SchedulePath is the
        /// backup folder, so the backed-up copy is removed; for an Enabled record, the live startup
        /// file is removed. It returns false when the file does not exist.
        /// </summary>
        private bool RemoveStatupInfoFromStartUpFolder(string strItemName, string strSchedulePath)
        {
            var result = false;
            try
            {
                var strResultFileName = Path.Combine(strSchedulePath, strItemName);

                if (File.Exists(strResultFileName))
                {
                    File.Delete(strResultFileName);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("RemoveStatupInfoFromStartUpFolder(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns the id of the first process whose main module path occurs inside Imagepath, for
        /// example a process running "C:\A\tool.exe" when Imagepath is "C:\A\tool.exe". It returns
        /// 0 when no process matches. The test is a case-sensitive substring check.
        /// </summary>
        private int IsProcessRunning(string Imagepath)
        {
            var result = 0;
            try
            {
                foreach (var thisproc in Process.GetProcesses())
                    try
                    {
                        // Reading Modules throws for processes this one cannot inspect, such as
                        // protected or differently-sized processes. The inner catch skips those
                        // and moves on to the next process.
                        if (thisproc.Modules != null)
                        {
                            var fileName = thisproc.Modules[0].FileName;
                            if (Imagepath.Contains(fileName))
                            {
                                result = thisproc.Id;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("IsProcessRunning(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Builds a record, resolves the executable path from the command, marks records whose file
        /// cannot be found as InvalidPath, and appends the record to lstStartupPrograms. It returns
        /// false without adding when a duplicate is found, and false when the command is empty. It
        /// returns true when the target file exists, and on X64 whenever redirection could be
        /// switched off for a second look. Several callers delete the backing backup or shortcut
        /// when it returns false.
        /// </summary>
        private bool AddItem(cSMGlobal.eCurrentStatus eStatus, string ItemName, string Command,
            cSMGlobal.eScheduleLocation ScheduleLocation, string SchedulePath, bool Wow6432Node, int RegistryHive,
            string RestoredPath)
        {
            var result = false;
            var startupProgram = new cSMGlobal.STARTUP_PROGRAM();
            var FilePathTarget = string.Empty;
            var bFileExists = false;

            try
            {
                startupProgram.Status = eStatus;
                startupProgram.Item = ItemName;
                startupProgram.Command = Command.ToLower();
                startupProgram.ScheduleLocation = ScheduleLocation;
                startupProgram.SchedulePath = SchedulePath;
                startupProgram.Wow6432Node = Wow6432Node;
                startupProgram.RegistryHive = RegistryHive;
                startupProgram.RestoredPath = RestoredPath;

                // Duplicate checks run only when RestoredPath is not blank, which is the case for
                // backup records. Live entries are never rejected as duplicates.
                if (!string.IsNullOrEmpty(RestoredPath.Trim()))
                {
                    if ((ScheduleLocation == cSMGlobal.eScheduleLocation.Path) &&
                        (eStatus == cSMGlobal.eCurrentStatus.Disabled) && (Path.GetExtension(ItemName) != ".lnk"))
                    {
                        // A disabled plain file is compared as if it were already restored. Backup
                        // command "c:\...\<backup>\tool.exe" with RestoredPath "C:\...\Startup"
                        // becomes "c:\...\startup\tool.exe". After the comparison, the backup
                        // command is put back.
                        startupProgram.Command = Path.Combine(RestoredPath, Path.GetFileName(Command)).ToLower();

                        foreach (var startupProgramItem in lstStartupPrograms)
                            if (object.Equals(startupProgramItem, startupProgram))
                                return false;

                        startupProgram.Command = Command.ToLower();
                    }
                    else
                    {
                        foreach (var startupProgramItem in lstStartupPrograms)
                            if (object.Equals(startupProgramItem, startupProgram))
                                return false;
                    }
                }

                // An empty command adds nothing, and the method returns false.
                if (!string.IsNullOrEmpty(startupProgram.Command))
                {
                    // Splits the command into an executable part (group 1, quoted or minimal) and
                    // a trailing part (group 2): switches beginning with / or -, or a file name
                    // with a 2–4 character extension. For example, "c:\app\run.exe /min" gives
                    // group 1 = "c:\app\run.exe", the file checked below, and group 2 = "/min".
                    const string rPattern =
                        @"^([""].*?[""]|.+?)\s+(\/+.*|\-+.*|[^\\\/\:\*\?\<\>\|\/]+?[\.][a-zA-Z0-9]{2,4})\s*$";
                    // A command without any blank, such as "c:\app\run.exe", does not match,
                    // because the pattern needs whitespace before group 2. "c:\app\run.exe
                    // data.cfg" gives group 1 "c:\app\run.exe" and group 2 "data.cfg".
                    var match = Regex.Match(startupProgram.Command, rPattern, RegexOptions.IgnoreCase);

                    if (match != null)
                        if (!string.IsNullOrEmpty(match.Value))
                            if (match.Groups.Count > 0)
                                FilePathTarget = match.Groups[1].Value;
                    // A task without arguments gives "path " (ShowScheduleTasks adds the blank);
                    // Windows drops a path's trailing blank, Mono does not.
                    if (string.IsNullOrEmpty(FilePathTarget))
                        FilePathTarget = startupProgram.Command.TrimEnd();

                    // Environment variables are expanded, so "%programfiles%\app\run.exe" becomes
                    // a real path before the existence check.
                    FilePathTarget = Environment.ExpandEnvironmentVariables(FilePathTarget);
                    startupProgram.FilePath = FilePathTarget;
                    if (File.Exists(FilePathTarget))
                    {
                        bFileExists = true;
                        result = true;
                    }
                    else
                    {
                        // Outside the X64 branch, a missing file just leaves bFileExists false.
                        if (cSMGlobal.Plateform == cSMGlobal.ePlatform.X64)
                        {
                            var oldValue = IntPtr.Zero;
                            if (Wow64DisableWow64FsRedirection(ref oldValue))
                            {
                                // With redirection off, every occurrence of "system32" is removed
                                // from the lowercased path before a second check. For example,
                                // "c:\windows\system32\x.exe" becomes "c:\windows\\x.exe". The
                                // found path replaces FilePath only if that file exists.
                                FilePathTarget = FilePathTarget.Replace("system32", "");
                                if (File.Exists(FilePathTarget))
                                {
                                    bFileExists = true;
                                    startupProgram.FilePath = FilePathTarget;
                                }
                                Wow64RevertWow64FsRedirection(oldValue);
                                result = true;
                            }
                            if (oldValue != IntPtr.Zero) cSMUtils.CloseHandle(oldValue);
                        }
                    }

                    if (bFileExists)
                    {
                        try
                        {
                            // The Publisher field receives the file's FileVersion string from its
                            // version resource. A failure is logged, and the record is still
                            // added.
                            startupProgram.Publisher = getPropertyFromFile(FilePathTarget, "FileVersion");
                        }
                        catch (Exception ex)
                        {
                            cSMGlobal.oLogger.WriteLog(("AddItem(" + "" + "): "), ex.Message);
                        }
                        var oUtils = new cSMUtils();
                        // The platform target is set to Unknown here rather than read from the
                        // file, and the icon comes from cSMUtils.GetFileIcon.
                        startupProgram.FilePlateformTarget = cSMGlobal.eFilePlateform.Unknown;
                        startupProgram.Icon = oUtils.GetFileIcon(FilePathTarget);
                        oUtils.CloseConnection();
                        oUtils = null;
                    }
                    else
                    {
                        startupProgram.InvalidPath = true;
                    }

                    // The record is added whether or not the file was found. EnableItem and
                    // DisableItem refuse InvalidPath records with FAIL.
                    lstStartupPrograms.Add(startupProgram);
                    startupProgram = null;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("AddItem(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns one string from a file's version resource, or empty when the file has none. It
        /// asks for the buffer size, fills the buffer, reads the first language and code-page pair
        /// from \VarFileInfo\Translation, and queries
        /// "\StringFileInfo\&lt;lang&gt;&lt;codepage&gt;\&lt;property&gt;". When that gives
        /// nothing, three fixed language and code-page keys are queried in turn.
        /// </summary>
        public string getPropertyFromFile(string filename, string sProperty)
        {
            var result = string.Empty;
            try
            {
                var handle = 0;
                var verSize = GetFileVersionInfoSize(filename, out handle);

                // A size of 0 means the file has no version resource, so the method returns empty.
                if (verSize == 0)
                    return result;

                var versionInfo = new byte[verSize];

                if (!GetFileVersionInfo(filename, handle, verSize, versionInfo))
                    return string.Empty;
                IntPtr offset;
                uint length = 0;

                if (VerQueryValue(versionInfo, @"\VarFileInfo\Translation", out offset, out length))
                {
                    // The translation entry is two 16-bit values read one after the other. Each is
                    // formatted as four lowercase hex digits, so 0x0407 and 0x04e4 give the key
                    // "\StringFileInfo\040704e4\FileVersion".
                    var high = Marshal.ReadInt16(offset);
                    var low = Marshal.ReadInt16(offset + Marshal.SizeOf(typeof(Int16)));

                    var lookUp = @"\StringFileInfo\" + high.ToString("x4") + low.ToString("x4") + "\\" + sProperty;

                    IntPtr offset2;
                    uint length2;

                    if (VerQueryValue(versionInfo, lookUp, out offset2, out length2))
                        result = Marshal.PtrToStringAnsi(offset2);

                    if (string.IsNullOrEmpty(result))
                        foreach (var sLanguge in new[] {@"040904b0", @"040904E4", @"04090000"})
                        {
                            VerQueryValue(versionInfo, @"\StringFileInfo\" + sLanguge + "\\" + sProperty, out offset2,
                                out length2);

                            result = Marshal.PtrToStringAnsi(offset2);
                        }
                    CloseHandle(offset2);
                }
                versionInfo = null;
                CloseHandle(offset);
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("getPropertyFromFile(" + "" + "): "), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Reports whether an entry with the given name already exists. For TaskScheduler, it
        /// reloads the logon and boot tasks and compares names exactly, leaving lstScheduleTasks
        /// filled. For Registry, it looks for a value name in HKLM (ordinary or 64-bit view, chosen
        /// by bWow6432Node) or in HKCU. Any other location, and any exception, give false.
        /// </summary>
        private bool IsItemExists(string strItemName, cSMGlobal.eScheduleLocation eLocation, string strPath, bool bWow6432Node, int nRegHive)
        {
            var bExist = false;
            try
            {
                if (eLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                {
                    GetScheduleItems();

                    foreach (var oTask in lstScheduleTasks)
                        if (oTask.Name == strItemName)
                        {
                            bExist = true;
                            break;
                        }
                }
                else
                {
                    if (eLocation == cSMGlobal.eScheduleLocation.Registry)
                    {
                        if (nRegHive == cSMGlobal.HKEY_LOCAL_MACHINE)
                        {
                            if (bWow6432Node)
                            {
                                // CreateSubKey opens the key, creating it first when it does not
                                // exist, so a missing key ends up existing but empty and the
                                // result is false.
                                var oNode = Registry.LocalMachine.CreateSubKey(strPath);
                                if ((oNode != null) && (oNode.ValueCount > 0))
                                    foreach (var strValueName in oNode.GetValueNames())
                                        if (strValueName == strItemName)
                                        {
                                            bExist = true;
                                            break;
                                        }
                            }
                            else
                            {
                                var oTargetKey = RegistryOperation._openSubKey(Registry.LocalMachine, strPath, false,
                                    RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                                if (oTargetKey != null)
                                {
                                    UIntPtr node2Get = default(UIntPtr);
                                    var valueNames = oTargetKey.GetValueNames();
                                    var hkResult = RegistryOperation._getRegistryKeyHandle(oTargetKey);

                                    if (hkResult != IntPtr.Zero)
                                    {
                                        node2Get = new UIntPtr((ulong)hkResult.ToInt64());
                                        hkResult = IntPtr.Zero;
                                    }

                                    if (valueNames != null && node2Get != UIntPtr.Zero)
                                    {
                                        foreach (var sValue in valueNames)
                                        {
                                            var itemCommand = RegistryOperation.GetRegValue(node2Get, sValue);
                                            if (sValue == strItemName)
                                            {
                                                bExist = true;
                                                break;
                                            }

                                        }

                                        node2Get = default(UIntPtr);
                                    }

                                    oTargetKey.Close();
                                    oTargetKey = null;
                                }
                            }
                        }
                        else if (nRegHive == cSMGlobal.HKEY_CURRENT_USER)
                        {
                            var oNode = Registry.CurrentUser.CreateSubKey(strPath);
                            if ((oNode != null) && (oNode.ValueCount > 0))
                                foreach (var strValueName in oNode.GetValueNames())
                                    if (strValueName == strItemName)
                                    {
                                        bExist = true;
                                        break;
                                    }
                        }
                    }
                }
            }
            catch
            {
            }

            return bExist;
        }

        /// <summary>
        /// Restores a disabled record through the method for its location: registry backup, task,
        /// or backup folder. Records marked InvalidPath, and records with any other location, give
        /// FAIL.
        /// </summary>
        public cSMGlobal.eResult EnableItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            try
            {
                if (StartUpProgram.InvalidPath)
                    return cSMGlobal.eResult.FAIL;

                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Registry)
                    return EnableRegistryItem(StartUpProgram);

                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                    return EnableScheduleTasks(StartUpProgram.Item);

                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Path)
                    return EnableStatupInfoFromStartUpFolder(StartUpProgram.Item, StartUpProgram.SchedulePath);
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("UnselectAllItems(" + "" + "): "), ex.Message);
            }

            return cSMGlobal.eResult.FAIL;
        }

        /// <summary>
        /// Disables a record through the method for its location. Records marked InvalidPath, and
        /// records with any other location, give FAIL.
        /// </summary>
        public cSMGlobal.eResult DisableItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            try
            {
                if (StartUpProgram.InvalidPath)
                    return cSMGlobal.eResult.FAIL;

                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Registry)
                    return DisableRegistryItem(StartUpProgram);
                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                    return DisableScheduleTasks(StartUpProgram.Item);
                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Path)
                    return DisableStatupInfoFromStartUpFolder(StartUpProgram.Item, StartUpProgram.SchedulePath);
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("DisableItem(" + "" + "): "), ex.Message);
            }

            return cSMGlobal.eResult.FAIL;
        }
        /// <summary>
        /// Raised by AddInStartupList when an entry of the requested name is already present. The
        /// method then returns without writing anything.
        /// </summary>
        public event delItemExists ItemExists;

        /// <summary>
        /// Adds a program to startup. On Windows major version above 5 with Run, it registers a
        /// logon task; an existing task of that name counts only when ItemExists has a handler,
        /// which then gets the event, and the method returns. When no task was created, a Run or
        /// RunOnce value is written: AllUsers goes to HKLM (64-bit view for an X64 executable on an
        /// X64 platform) and CurrentUser to HKCU. Only sExecutablePath is stored as the value data,
        /// so sCmdParams is used only by the task route.
        /// </summary>
        public void AddInStartupList(string sName, string sExecutablePath, string sCmdParams,
            cSMGlobal.eUserType nUserType, cSMGlobal.eStartType nStartType)
        {
            var bExist = false;
            var bAction = false;
            var bCreated = false;
            var sRegPath = string.Empty;
            try
            {
                // The single ampersand evaluates both conditions. RunOnce skips the task route
                // entirely and goes straight to the registry branch.
                if (Environment.OSVersion.Version.Major > 5 & nStartType == cSMGlobal.eStartType.Run)
                {
                    if ((IsItemExists(sName, cSMGlobal.eScheduleLocation.TaskScheduler, "", true, 0)) &&
                        (ItemExists != null))
                    {
                        bExist = true;
                        ItemExists(this, sName, ref bAction);
                    }

                    if (!bExist)
                        bCreated = CreateScheduleForStartup(sName, sExecutablePath, sCmdParams, nUserType, nStartType);
                    else
                        return;
                }

                if (!bCreated)
                {
                    if (nStartType == cSMGlobal.eStartType.Run)
                        sRegPath = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
                    else if (nStartType == cSMGlobal.eStartType.RunOnce)
                        sRegPath = "Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce";
                    if (nUserType == cSMGlobal.eUserType.AllUsers)
                    {
                        var oUtils = new cSMUtils();
                        // cSMUtils.GetFilePlateformTarget decides the view: only an X64 target on
                        // an X64 platform is written through the 64-bit view.
                        var FilePlateformTarget = oUtils.GetFilePlateformTarget(sExecutablePath);

                        if ((cSMGlobal.Plateform == cSMGlobal.ePlatform.X64) &&
                            (FilePlateformTarget == cSMGlobal.eFilePlateform.X64))
                        {
                            if (IsItemExists(sName, cSMGlobal.eScheduleLocation.Registry, sRegPath, false,
                                    cSMGlobal.HKEY_LOCAL_MACHINE))
                            {
                                bExist = true;
                                ItemExists(this, sName, ref bAction);
                            }

                            if (!bExist)
                            {
                                SetRegValue64bit(sRegPath, sName, sExecutablePath);
                            }
                            else
                                return;
                        }
                        else
                        {
                            // CreateSubKey creates the Run or RunOnce key when it is missing, then
                            // its value names are checked for a clash before writing.
                            var oNode = Registry.LocalMachine.CreateSubKey(sRegPath);
                            if (oNode != null)
                            {
                                if (oNode.ValueCount > 0)
                                    foreach (var strValueName in oNode.GetValueNames())
                                        if (strValueName == sName)
                                        {
                                            bExist = true;
                                            ItemExists(this, sName, ref bAction);
                                        }

                                if (!bExist)
                                    oNode.SetValue(sName, sExecutablePath);
                                else
                                    return;
                                oNode.Close();
                                oNode = null;
                            }

                        }
                    }
                    else if (nUserType == cSMGlobal.eUserType.CurrentUser)
                    {
                        var oNode = Registry.CurrentUser.CreateSubKey(sRegPath);
                        if (oNode != null)
                        {
                            if (oNode.ValueCount > 0)
                                foreach (var strValueName in oNode.GetValueNames())
                                    if (strValueName == sName)
                                    {
                                        bExist = true;
                                        ItemExists(this, sName, ref bAction);
                                    }

                            if (!bExist)
                                oNode.SetValue(sName, sExecutablePath);
                            else
                                return;
                            oNode.Close();
                            oNode = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("AddInStartupList(" + "" + "): "), ex.Message);
            }
        }

        /// <summary>
        /// Deletes a record permanently. Registry records go through RemoveRegistryItem, tasks are
        /// deleted by name through cTaskScheduler.DeleteSchedule, and startup-folder records delete
        /// their file from SchedulePath. Any other location, or an exception, gives false.
        /// </summary>
        public bool RemoveItem(cSMGlobal.STARTUP_PROGRAM StartUpProgram)
        {
            try
            {
                if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Registry)
                    return RemoveRegistryItem(StartUpProgram);
                else if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.TaskScheduler)
                {
                    var Schedule = new cTaskScheduler();

                    return Schedule.DeleteSchedule(StartUpProgram.Item);
                }
                else if (StartUpProgram.ScheduleLocation == cSMGlobal.eScheduleLocation.Path)
                    return RemoveStatupInfoFromStartUpFolder(StartUpProgram.Item,
                        StartUpProgram.SchedulePath);
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("RemoveItem(" + "" + "): "), ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Clears and drops the current result list. GetStatupInfo returns this same list object,
        /// so a caller still holding the returned list will find it empty after Dispose.
        /// </summary>
        public void Dispose()
        {
            if (lstStartupPrograms != null)
            {
                lstStartupPrograms.Clear();
                lstStartupPrograms = null;
            }
        }
    }
}
