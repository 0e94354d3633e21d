/*
 * Lists, removes, backs up and restores Internet Explorer add-ons, which exist only as registry
 * entries. BHOs, extensions and ActiveX controls are subkeys named by id; toolbars are values
 * named by class id. ListAddon walks these through ListSubKeys and ListValues, and both pass each
 * entry to RaiseAddon. RaiseAddon fills gaps from HKCR\CLSID, checks the Ext\Settings flag and
 * raises AddonFoundProgress. The Delete functions remove the same keys or values, and the Backup
 * functions export them through cRegistryBackupRestore for RestoreRegistryItem to import again.
 * The start page and search scopes are read and written under the current user's keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace BrowserCleaner
{
    /// <summary>
    /// Internet Explorer's add-ons (BHOs, toolbars, extensions, ActiveX controls), its start page
    /// and its search scopes, all kept in the registry. An add-on switched off in IE's own manager
    /// has Flags = 1 under Ext\Settings\{id}.
    /// </summary>
    public class cInternetExplorer : IDisposable
    {
        /// <summary>
        /// Handlers run synchronously inside ListAddon, once for each add-on raised.
        /// </summary>
        public delegate void delAddonFoundProgress(cAddonDetailIE oAddonDetailIE);
        public event delAddonFoundProgress AddonFoundProgress;

        /// <summary>
        /// These paths are relative to a hive that each caller chooses. Registry names ignore case,
        /// so the differing capitalisation reaches the same keys.
        /// </summary>
        private const string BHO_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";
        private const string TOOLBAR_PATH = @"SOFTWARE\Microsoft\Internet Explorer\Toolbar";
        private const string USER_TOOLBAR_PATH = @"Software\Microsoft\Internet Explorer\Toolbar\WebBrowser";
        private const string EXTENSION_PATH = @"SOFTWARE\Microsoft\Internet Explorer\Extensions";
        private const string ACTIVEX_PATH = @"SOFTWARE\Microsoft\Code Store Database\Distribution Units";
        private const string SETTINGS_PATH = @"Software\Microsoft\Windows\CurrentVersion\Ext\Settings";
        private const string MAIN_PATH = @"Software\Microsoft\Internet Explorer\Main";
        private const string SEARCH_SCOPES_PATH = @"Software\Microsoft\Internet Explorer\SearchScopes";

        /// <summary>
        /// Set once, by the constructor. Only ListAddon checks it.
        /// </summary>
        private bool mbInstalled;
        /// <summary>
        /// Used only for the install check and the icon.
        /// </summary>
        private string mexePath = string.Empty;
        private System.Drawing.Icon mIcon;

        /// <summary>
        /// Installed when the App Paths entry of IEXPLORE.EXE names a file that exists.
        /// </summary>
        public cInternetExplorer()
        {
            // A failure before mbInstalled is assigned leaves the object not installed. One thrown
            // by cIcon.GetIcon leaves it installed with a null icon.
            try
            {
                RegistryKey oKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\IEXPLORE.EXE", false);
                if (oKey != null)
                {
                    // The empty value name reads the key's default value, with wrapping quotes
                    // trimmed.
                    this.mexePath = cBrowserCleanerGlobal.GetValueOfRegistryKey(oKey, string.Empty).Trim('"');
                    oKey.Close();
                }
                this.mbInstalled = !string.IsNullOrEmpty(this.mexePath) && File.Exists(this.mexePath);
                if (this.mbInstalled)
                {
                    this.mIcon = cIcon.GetIcon(this.mexePath, cIcon.IconSize.Small);
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "cInternetExplorer", objException.Message);
            }
        }

        public bool Installed
        {
            get { return this.mbInstalled; }
        }

        public System.Drawing.Icon ApplicationIcon
        {
            get { return this.mIcon; }
        }

        /// <summary>
        /// Raises AddonFoundProgress for every BHO, toolbar, extension and ActiveX control found.
        /// Returns false when IE is not installed or the listing throws.
        /// </summary>
        public bool ListAddon()
        {
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                // Order: machine BHOs, machine then user toolbars, machine then user extensions,
                // then machine ActiveX controls. An exception stops every later category, and an
                // add-on present in both hives is raised twice.
                this.ListSubKeys(Registry.LocalMachine, BHO_PATH, enumAddonType.AddonTypeBho);
                this.ListValues(Registry.LocalMachine, TOOLBAR_PATH, enumAddonType.AddonTypeToolbar);
                this.ListValues(Registry.CurrentUser, USER_TOOLBAR_PATH, enumAddonType.AddonTypeToolbar);
                this.ListSubKeys(Registry.LocalMachine, EXTENSION_PATH, enumAddonType.AddonTypeExtension);
                this.ListSubKeys(Registry.CurrentUser, EXTENSION_PATH, enumAddonType.AddonTypeExtension);
                this.ListSubKeys(Registry.LocalMachine, ACTIVEX_PATH, enumAddonType.AddonTypeActiveX);
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "ListAddon", objException.Message);
                return false;
            }
            return true;
        }

        private void ListSubKeys(RegistryKey oHive, string sPath, enumAddonType oType)
        {
            RegistryKey oKey = oHive.OpenSubKey(sPath, false);
            if (oKey == null)
            {
                return;
            }
            foreach (string sId in oKey.GetSubKeyNames())
            {
                RegistryKey oAddonKey = oKey.OpenSubKey(sId, false);
                string sName = string.Empty;
                string sPathOfAddon = string.Empty;
                if (oAddonKey != null)
                {
                    // An extension names itself (ButtonText or MenuText) and its program (Exec);
                    // the other kinds are named by their COM class.
                    sName = cBrowserCleanerGlobal.GetValueOfRegistryKey(oAddonKey, oType == enumAddonType.AddonTypeExtension ? "ButtonText" : string.Empty);
                    // ButtonText is tried first, then MenuText. Other kinds get the default value
                    // of their own key, and RaiseAddon falls back to the class name when that is
                    // empty.
                    if (oType == enumAddonType.AddonTypeExtension && string.IsNullOrEmpty(sName))
                        sName = cBrowserCleanerGlobal.GetValueOfRegistryKey(oAddonKey, "MenuText");
                    if (oType == enumAddonType.AddonTypeExtension)
                        sPathOfAddon = cBrowserCleanerGlobal.GetValueOfRegistryKey(oAddonKey, "Exec");
                    oAddonKey.Close();
                }
                // Raised even when the subkey could not be opened, then with an empty name and
                // path.
                this.RaiseAddon(sId, sName, sPathOfAddon, oType);
            }
            oKey.Close();
        }

        private void ListValues(RegistryKey oHive, string sPath, enumAddonType oType)
        {
            RegistryKey oKey = oHive.OpenSubKey(sPath, false);
            if (oKey == null)
            {
                return;
            }
            foreach (string sId in oKey.GetValueNames())
            {
                // Toolbars are values named by their class id; other values are settings.
                if (sId.StartsWith("{"))
                {
                    // The name and file are left for RaiseAddon to find from the class id.
                    this.RaiseAddon(sId, string.Empty, string.Empty, oType);
                }
            }
            oKey.Close();
        }

        /// <summary>
        /// Fills the name and file from HKCR\CLSID\{id} where the entry itself gave none, and the
        /// publisher from the file's signature.
        /// </summary>
        private void RaiseAddon(string sId, string sName, string sPath, enumAddonType oType)
        {
            // The id is used directly as a class id. When no HKCR\CLSID key has that name, nothing
            // is filled and the name falls back to the id.
            RegistryKey oClassKey = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + sId, false);
            if (oClassKey != null)
            {
                if (string.IsNullOrEmpty(sName))
                    sName = cBrowserCleanerGlobal.GetValueOfRegistryKey(oClassKey, string.Empty);
                RegistryKey oServerKey = oClassKey.OpenSubKey("InprocServer32", false);
                if (oServerKey != null)
                {
                    if (string.IsNullOrEmpty(sPath))
                        sPath = cBrowserCleanerGlobal.GetValueOfRegistryKey(oServerKey, string.Empty);
                    oServerKey.Close();
                }
                oClassKey.Close();
            }
            cAddonDetailIE oDetail = new cAddonDetailIE();
            oDetail.Id = sId;
            oDetail.Name = string.IsNullOrEmpty(sName) ? sId : sName;
            oDetail.Path = sPath;
            oDetail.Type = oType;
            oDetail.AddonEnabled = !this.IsDisabled(sId);
            // The publisher is only looked up for a file that exists, so an add-on with no path
            // gets none.
            if (File.Exists(sPath))
                oDetail.Publisher = cBrowserCleanerGlobal.GetPublisherFromDigitalSignature(sPath);
            if (this.AddonFoundProgress != null)
            {
                this.AddonFoundProgress(oDetail);
            }
        }

        private bool IsDisabled(string sId)
        {
            // Only the current user's settings are checked.
            RegistryKey oKey = Registry.CurrentUser.OpenSubKey(SETTINGS_PATH + @"\" + sId, false);
            if (oKey == null)
            {
                return false;
            }
            string sFlags = cBrowserCleanerGlobal.GetValueOfRegistryKey(oKey, "Flags");
            oKey.Close();
            // Only exactly "1" counts as switched off. A missing key or Flags value, or any other
            // value, means enabled.
            return sFlags == "1";
        }

        public string GetStartPageUrl()
        {
            string sStartPage = string.Empty;
            try
            {
                RegistryKey oKey = Registry.CurrentUser.OpenSubKey(MAIN_PATH, false);
                if (oKey != null)
                {
                    // Stays empty when the Main key or the Start Page value is missing.
                    sStartPage = cBrowserCleanerGlobal.GetValueOfRegistryKey(oKey, "Start Page");
                    oKey.Close();
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "GetStartPageUrl", objException.Message);
            }
            return sStartPage;
        }

        public bool SetStartPageUrl(string sStartPage)
        {
            bool bRetVal = false;
            try
            {
                // CreateSubKey creates Main when it is missing and opens it writable either way.
                RegistryKey oKey = Registry.CurrentUser.CreateSubKey(MAIN_PATH);
                oKey.SetValue("Start Page", sStartPage);
                oKey.Close();
                bRetVal = true;
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "SetStartPageUrl", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// The search scopes keyed by their id; sDefaultSearchEngineKey is the DefaultScope id.
        /// Returns null when there is none.
        /// </summary>
        public Dictionary<string, cSearchengineDetail> GetSearchEngines(out string sDefaultSearchEngineKey)
        {
            sDefaultSearchEngineKey = string.Empty;
            Dictionary<string, cSearchengineDetail> oEngines = new Dictionary<string, cSearchengineDetail>();
            try
            {
                RegistryKey oKey = Registry.CurrentUser.OpenSubKey(SEARCH_SCOPES_PATH, false);
                if (oKey != null)
                {
                    // The default scope is a value on the SearchScopes key itself, holding a
                    // scope's subkey name.
                    sDefaultSearchEngineKey = cBrowserCleanerGlobal.GetValueOfRegistryKey(oKey, "DefaultScope");
                    foreach (string sScope in oKey.GetSubKeyNames())
                    {
                        RegistryKey oScopeKey = oKey.OpenSubKey(sScope, false);
                        cSearchengineDetail oDetail = new cSearchengineDetail();
                        oDetail.SearchEngineKey = sScope;
                        oDetail.DisplayName = cBrowserCleanerGlobal.GetValueOfRegistryKey(oScopeKey, "DisplayName");
                        oScopeKey.Close();
                        // Keyed by subkey name, which is the id that DefaultScope refers to.
                        oEngines[sScope] = oDetail;
                    }
                    oKey.Close();
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "GetSearchEngines", objException.Message);
            }
            return oEngines.Count > 0 ? oEngines : null;
        }

        /// <summary>
        /// Makes the scope whose display name (or id) is sSearchEngine the default one. False when
        /// no scope has it.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngine)
        {
            bool bRetVal = false;
            try
            {
                string sDefault;
                Dictionary<string, cSearchengineDetail> oEngines = this.GetSearchEngines(out sDefault);
                if (oEngines != null)
                {
                    foreach (cSearchengineDetail oDetail in oEngines.Values)
                    {
                        // The display name is compared ignoring case, the id exactly. The first
                        // match in the dictionary's order wins.
                        if (string.Equals(oDetail.DisplayName, sSearchEngine, StringComparison.OrdinalIgnoreCase) || oDetail.SearchEngineKey == sSearchEngine)
                        {
                            // The key exists, since GetSearchEngines just read scopes from it; it
                            // is reopened writable here.
                            RegistryKey oKey = Registry.CurrentUser.OpenSubKey(SEARCH_SCOPES_PATH, true);
                            oKey.SetValue("DefaultScope", oDetail.SearchEngineKey);
                            oKey.Close();
                            bRetVal = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "SetSearchEngine", objException.Message);
            }
            return bRetVal;
        }

        public bool DeleteBho(string sId)
        {
            return this.DeleteSubKey(Registry.LocalMachine, BHO_PATH, sId);
        }

        public bool DeleteActiveX(string sId)
        {
            return this.DeleteSubKey(Registry.LocalMachine, ACTIVEX_PATH, sId);
        }

        public bool DeleteExtension(string sId)
        {
            // The machine result is kept in a variable so that the user hive is still tried; an
            // inline || would skip it once the machine delete succeeds. True when either hive had
            // the key.
            bool bMachine = this.DeleteSubKey(Registry.LocalMachine, EXTENSION_PATH, sId);
            return this.DeleteSubKey(Registry.CurrentUser, EXTENSION_PATH, sId) || bMachine;
        }

        /// <summary>
        /// Deletes the toolbar's value from the machine and the user's toolbar lists.
        /// </summary>
        public bool DeleteToolbar(string sId)
        {
            bool bRetVal = false;
            try
            {
                // Each hive is paired with its own toolbar path, machine first, then user.
                foreach (KeyValuePair<RegistryKey, string> kvp in new Dictionary<RegistryKey, string> { { Registry.LocalMachine, TOOLBAR_PATH }, { Registry.CurrentUser, USER_TOOLBAR_PATH } })
                {
                    RegistryKey oKey = kvp.Key.OpenSubKey(kvp.Value, true);
                    if (oKey != null)
                    {
                        // Checking first makes the result true only when a value was actually
                        // there.
                        if (oKey.GetValue(sId) != null)
                        {
                            oKey.DeleteValue(sId, false);
                            bRetVal = true;
                        }
                        oKey.Close();
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "DeleteToolbar", objException.Message);
            }
            return bRetVal;
        }

        private bool DeleteSubKey(RegistryKey oHive, string sPath, string sId)
        {
            bool bRetVal = false;
            try
            {
                RegistryKey oKey = oHive.OpenSubKey(sPath, true);
                if (oKey != null)
                {
                    // Array.IndexOf compares case-sensitively, although registry names ignore
                    // case. An id written with other capitalisation returns false and deletes
                    // nothing.
                    if (Array.IndexOf(oKey.GetSubKeyNames(), sId) >= 0)
                    {
                        // Removes the key with all its nested keys. Opening HKLM keys writable
                        // needs administrator rights; a failure is logged and returns false.
                        oKey.DeleteSubKeyTree(sId);
                        bRetVal = true;
                    }
                    oKey.Close();
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "DeleteSubKey", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// The Backup functions write the add-on's registry entry to a .reg file that
        /// RestoreRegistryItem imports again: keys through reg.exe export, a toolbar's value as
        /// .reg text.
        /// </summary>
        public bool BackupBho(string sId, string sBackupFileName)
        {
            // An empty value name exports the whole key under the full HKEY_LOCAL_MACHINE path.
            return new cRegistryBackupRestore().Backup_Restore_Registry(sBackupFileName, true, @"HKEY_LOCAL_MACHINE\" + BHO_PATH + @"\" + sId, string.Empty);
        }

        public bool BackupActiveX(string sId, string sBackupFileName)
        {
            return new cRegistryBackupRestore().Backup_Restore_Registry(sBackupFileName, true, @"HKEY_LOCAL_MACHINE\" + ACTIVEX_PATH + @"\" + sId, string.Empty);
        }

        public bool BackupExtension(string sId, string sBackupFileName)
        {
            // The user's key is backed up when it exists, otherwise the machine's. Only one hive
            // is saved even when both hold the extension.
            string sHive = this.HasValue(Registry.CurrentUser, EXTENSION_PATH + @"\" + sId, null) ? "HKEY_CURRENT_USER" : "HKEY_LOCAL_MACHINE";
            return new cRegistryBackupRestore().Backup_Restore_Registry(sBackupFileName, true, sHive + @"\" + EXTENSION_PATH + @"\" + sId, string.Empty);
        }

        public bool BackupToolbar(string sId, string sBackupFileName)
        {
            bool bRetVal = false;
            cRegistryBackupRestore oBackup = new cRegistryBackupRestore();
            if (this.HasValue(Registry.LocalMachine, TOOLBAR_PATH, sId))
                bRetVal = oBackup.Backup_Restore_Registry(sBackupFileName, true, @"HKEY_LOCAL_MACHINE\" + TOOLBAR_PATH, sId);
            if (this.HasValue(Registry.CurrentUser, USER_TOOLBAR_PATH, sId))
                bRetVal = oBackup.Backup_Restore_Registry(sBackupFileName, true, @"HKEY_CURRENT_USER\" + USER_TOOLBAR_PATH, sId) || bRetVal;
            return bRetVal;
        }

        /// <summary>
        /// Whether the key exists and, when sValueName is given, holds that value.
        /// </summary>
        private bool HasValue(RegistryKey oHive, string sPath, string sValueName)
        {
            RegistryKey oKey = oHive.OpenSubKey(sPath, false);
            if (oKey == null)
            {
                return false;
            }
            // A null value name only tests that the key exists.
            bool bRetVal = sValueName == null || oKey.GetValue(sValueName) != null;
            oKey.Close();
            return bRetVal;
        }

        public bool RestoreRegistryItem(string sBackupFileName)
        {
            bool bRetVal = false;
            try
            {
                // false selects restoring. The key and value arguments are empty because the .reg
                // file names its own keys.
                bRetVal = new cRegistryBackupRestore().Backup_Restore_Registry(sBackupFileName, false, string.Empty, string.Empty);
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "RestoreRegistryItem", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Switches an add-on that IE's manager switched off back on, by clearing its Flags.
        /// </summary>
        public bool EnableAddon(string sId, enumAddonType oType)
        {
            bool bRetVal = false;
            try
            {
                // Only the current user's settings key is changed.
                RegistryKey oKey = Registry.CurrentUser.OpenSubKey(SETTINGS_PATH + @"\" + sId, true);
                if (oKey != null)
                {
                    oKey.DeleteValue("Flags", false);
                    oKey.Close();
                }
                // True even when no settings key existed, since then there was no flag to clear.
                bRetVal = true;
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "EnableAddon", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Removes an infected add-on's registration and deletes its file.
        /// </summary>
        public bool CleanInfections(enumAddonType oType, string sId, string sPath)
        {
            bool bRetVal = false;
            try
            {
                switch (oType)
                {
                    case enumAddonType.AddonTypeActiveX:
                        bRetVal = this.DeleteActiveX(sId);
                        break;
                    case enumAddonType.AddonTypeBho:
                        bRetVal = this.DeleteBho(sId);
                        break;
                    case enumAddonType.AddonTypeExtension:
                        bRetVal = this.DeleteExtension(sId);
                        break;
                    case enumAddonType.AddonTypeToolbar:
                        bRetVal = this.DeleteToolbar(sId);
                        break;
                }
                // The file is deleted for every type and whatever the registry step returned. An
                // unlisted type leaves the result false, yet still deletes the file. A delete that
                // throws keeps the result the registry step gave.
                if (File.Exists(sPath))
                {
                    File.Delete(sPath);
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cInternetExplorer", "CleanInfections", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Nothing is released here, mIcon included.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
