/*
 * Reads and changes Firefox settings in every profile that profiles.ini names. Extensions come
 * from each profile's extensions.json, which JSON.JsonDecode turns into Hashtables and
 * JSON.JsonEncode writes back whole. The home page, the chosen search engine and plugin states are
 * single user_pref lines in prefs.js, read by GetPref and rewritten by SetPref. ListAddon does not
 * return a list; it hands each extension, and each plugin from the MozillaPlugins registry keys,
 * to subscribers of AddonFoundProgress. BackupExtensions produces the byte array and zip that
 * RestoreExtensions reads back, so both must agree on that layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Win32;

namespace BrowserCleaner
{
    /// <summary>
    /// Firefox's add-ons, home page and search engines, read from and written to the files of
    /// each profile listed in profiles.ini: extensions.json (extensions), prefs.js (home page,
    /// selected search engine, plugin states) and searchplugins (search engines). Plugins are the
    /// MozillaPlugins registry entries.
    /// </summary>
    public class cFireFox : IDisposable
    {
        /// <summary>
        /// Handlers run synchronously inside ListAddon, once for each extension or plugin found,
        /// before the next one is read.
        /// </summary>
        public delegate void delAddonFoundProgress(cAddonDetailFF oAddonDetailFF);
        public event delAddonFoundProgress AddonFoundProgress;

        /// <summary>
        /// Set once, by the constructor. ListAddon, RemoveExtensions, EnableDisablePlugins,
        /// BackupExtensions and RestoreExtensions return false at once when it is false; the other
        /// public methods rely on GetProfiles finding nothing.
        /// </summary>
        private bool mbInstalled;
        /// <summary>
        /// Empty when the App Paths key is missing. It is used for the icon and for the program's
        /// own searchplugins folder.
        /// </summary>
        private string mexePath = string.Empty;
        /// <summary>
        /// The roaming AppData Mozilla\Firefox folder. It holds profiles.ini and is the base that
        /// relative profile paths are joined to.
        /// </summary>
        private string mDataPath = string.Empty;
        private System.Drawing.Icon mIcon;

        /// <summary>
        /// Installed when %APPDATA%\Mozilla\Firefox holds profiles.ini, or when the App Paths
        /// entry of firefox.exe names a file that exists.
        /// </summary>
        public cFireFox()
        {
            // An exception before mbInstalled is assigned leaves the object not installed. One
            // thrown by cIcon.GetIcon leaves it installed with a null icon.
            try
            {
                this.mDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine("Mozilla", "Firefox"));
                RegistryKey oKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\firefox.exe", false);
                if (oKey != null)
                {
                    // The empty value name reads the key's default value. Trim('"') strips quotes
                    // that wrap the path at either end.
                    this.mexePath = cBrowserCleanerGlobal.GetValueOfRegistryKey(oKey, string.Empty).Trim('"');
                    oKey.Close();
                }
                // Either check is enough. Profiles without a registered exe, or an exe without
                // profiles, both count as installed.
                this.mbInstalled = File.Exists(Path.Combine(this.mDataPath, "profiles.ini")) || (!string.IsNullOrEmpty(this.mexePath) && File.Exists(this.mexePath));
                if (this.mbInstalled)
                {
                    // The icon is only loaded when installed, so ApplicationIcon stays null
                    // otherwise.
                    this.mIcon = cIcon.GetIcon(this.mexePath, cIcon.IconSize.Small);
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "cFireFox", objException.Message);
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
        /// The profile folders named by profiles.ini (Path=, relative when IsRelative=1).
        /// </summary>
        private List<string> GetProfiles()
        {
            // The list is rebuilt from disk on every call. Nothing is cached, and duplicate paths
            // are not merged.
            List<string> oProfiles = new List<string>();
            string sIniFile = Path.Combine(this.mDataPath, "profiles.ini");
            if (!File.Exists(sIniFile))
            {
                return oProfiles;
            }
            string sPath = null;
            bool bRelative = true;
            // Each section's Path and IsRelative are gathered line by line. They are only used
            // when the next "[" header or the end of the file flushes them through AddProfile. For
            // example, [Profile0] with IsRelative=1 and Path=Profiles/abc.default gives
            // mDataPath\Profiles\abc.default.
            foreach (string sLine in File.ReadAllLines(sIniFile))
            {
                string sItem = sLine.Trim();
                if (sItem.StartsWith("["))
                {
                    // Flushes the section that just ended. Sections with no Path= line, such as a
                    // general section, add nothing because AddProfile ignores an empty path.
                    this.AddProfile(oProfiles, sPath, bRelative);
                    sPath = null;
                    // IsRelative defaults to true for each new section that does not set it.
                    bRelative = true;
                }
                else if (sItem.StartsWith("Path=", StringComparison.OrdinalIgnoreCase))
                    sPath = sItem.Substring(5).Replace('/', Path.DirectorySeparatorChar);
                else if (sItem.StartsWith("IsRelative=", StringComparison.OrdinalIgnoreCase))
                    bRelative = sItem.Substring(11) == "1";
            }
            // Flushes the last section, which no following header closes.
            this.AddProfile(oProfiles, sPath, bRelative);
            return oProfiles;
        }

        private void AddProfile(List<string> oProfiles, string sPath, bool bRelative)
        {
            if (string.IsNullOrEmpty(sPath))
                return;
            // Path.Combine also returns sPath unchanged when sPath is rooted, so an absolute path
            // marked relative still works.
            string sProfile = bRelative ? Path.Combine(this.mDataPath, sPath) : sPath;
            // Profile folders that no longer exist are dropped here, so later file reads never see
            // them.
            if (Directory.Exists(sProfile))
                oProfiles.Add(sProfile);
        }

        /// <summary>
        /// Raises AddonFoundProgress for each extension of each profile and each plugin. Returns
        /// false when Firefox is not installed or the listing throws.
        /// </summary>
        public bool ListAddon()
        {
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                // A profile whose extensions.json is missing, is not a JSON object, or has no
                // addons array is skipped. An addons element that is not an object makes the
                // foreach cast throw, which ends the whole listing with false.
                foreach (string sProfile in this.GetProfiles())
                {
                    Hashtable htBase = this.ReadExtensions(sProfile);
                    if (htBase == null || !(htBase["addons"] is ArrayList))
                        continue;
                    foreach (Hashtable htAddon in (ArrayList)htBase["addons"])
                    {
                        string sType = Convert.ToString(htAddon["type"]);
                        // Only these two type values are reported; every other type is skipped.
                        if (sType != "extension" && sType != "webextension")
                            continue;
                        // Without a defaultLocale object, the name, description and creator come
                        // out as empty strings, since Convert.ToString(null) gives an empty
                        // string.
                        Hashtable htLocale = htAddon["defaultLocale"] as Hashtable ?? new Hashtable();
                        cAddonDetailFF oDetail = new cAddonDetailFF();
                        oDetail.Id = Convert.ToString(htAddon["id"]);
                        oDetail.Name = Convert.ToString(htLocale["name"]);
                        oDetail.Description = Convert.ToString(htLocale["description"]);
                        oDetail.Publisher = Convert.ToString(htLocale["creator"]);
                        oDetail.Version = Convert.ToString(htAddon["version"]);
                        // path is preferred; descriptor is only used when path is absent.
                        oDetail.Path = Convert.ToString(htAddon["path"] ?? htAddon["descriptor"]);
                        // These flags are kept as text, so a JSON true becomes "True" and a
                        // missing flag becomes an empty string.
                        oDetail.Visible = Convert.ToString(htAddon["visible"]);
                        oDetail.Active = Convert.ToString(htAddon["active"]);
                        oDetail.UserDisabled = Convert.ToString(htAddon["userDisabled"]);
                        oDetail.AppDisabled = Convert.ToString(htAddon["appDisabled"]);
                        oDetail.PendingUninstall = Convert.ToString(htAddon["pendingUninstall"]);
                        oDetail.InstallDate = this.ConvertTimeFormat(htAddon["installDate"]);
                        oDetail.UpdateDate = this.ConvertTimeFormat(htAddon["updateDate"]);
                        // Only a boolean true in userDisabled or appDisabled counts as disabled. A
                        // missing flag, or one stored as text, leaves the extension enabled.
                        oDetail.AddonEnabled = !true.Equals(htAddon["userDisabled"]) && !true.Equals(htAddon["appDisabled"]);
                        oDetail.Type = enumAddonType.AddonTypeExtension;
                        if (this.AddonFoundProgress != null)
                        {
                            this.AddonFoundProgress(oDetail);
                        }
                    }
                }
                // Plugins come after all profiles' extensions, current user first. A plugin
                // registered in both hives is reported twice.
                this.GetPlugins(Registry.CurrentUser);
                this.GetPlugins(Registry.LocalMachine);
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "ListAddon", objException.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each MozillaPlugins entry with a Path is a plugin; prefs.js's plugin.state of 0 marks it
        /// switched off.
        /// </summary>
        private void GetPlugins(RegistryKey oHive)
        {
            // Returns quietly when the hive has no MozillaPlugins key.
            RegistryKey oKey = oHive.OpenSubKey(@"SOFTWARE\MozillaPlugins", false);
            if (oKey == null)
            {
                return;
            }
            // Read once for each hive, then reused for every plugin in it.
            List<string> oProfiles = this.GetProfiles();
            foreach (string sId in oKey.GetSubKeyNames())
            {
                RegistryKey oPluginKey = oKey.OpenSubKey(sId, false);
                string sPath = cBrowserCleanerGlobal.GetValueOfRegistryKey(oPluginKey, "Path");
                if (!string.IsNullOrEmpty(sPath))
                {
                    cAddonDetailFF oDetail = new cAddonDetailFF();
                    oDetail.Id = sId;
                    oDetail.Path = sPath;
                    oDetail.Name = cBrowserCleanerGlobal.GetValueOfRegistryKey(oPluginKey, "ProductName");
                    // Falls back to the file name, e.g. C:\p\npfoo.dll gives npfoo.
                    if (string.IsNullOrEmpty(oDetail.Name))
                        oDetail.Name = Path.GetFileNameWithoutExtension(sPath);
                    oDetail.Description = cBrowserCleanerGlobal.GetValueOfRegistryKey(oPluginKey, "Description");
                    oDetail.Publisher = cBrowserCleanerGlobal.GetValueOfRegistryKey(oPluginKey, "Vendor");
                    oDetail.Version = cBrowserCleanerGlobal.GetValueOfRegistryKey(oPluginKey, "Version");
                    oDetail.Type = enumAddonType.AddonTypePlugin;
                    // AddonEnabled is only ever cleared here, when any profile holds state 0.
                    // Otherwise it keeps the value a new cAddonDetailFF starts with. prefs.js is
                    // re-read for every plugin in every profile.
                    foreach (string sProfile in oProfiles)
                    {
                        if (this.GetPref(sProfile, this.GetPluginStateName(sPath)) == "0")
                            oDetail.AddonEnabled = false;
                    }
                    if (this.AddonFoundProgress != null)
                    {
                        this.AddonFoundProgress(oDetail);
                    }
                }
                oPluginKey.Close();
            }
            oKey.Close();
        }

        /// <summary>
        /// plugin.state.&lt;file name&gt;, lowercased and without the version digits at its end
        /// (npswf32_11_2.dll gives plugin.state.npswf).
        /// </summary>
        private string GetPluginStateName(string sPath)
        {
            // Because the trailing run of digits, underscores and dots is cut, npswf32_11_2.dll
            // and npswf32_12.dll both map to plugin.state.npswf and share one setting.
            return "plugin.state." + Regex.Replace(Path.GetFileNameWithoutExtension(sPath).ToLower(), @"[\d_.]+$", string.Empty);
        }

        private Hashtable ReadExtensions(string sProfile)
        {
            string sFile = Path.Combine(sProfile, "extensions.json");
            // Anything that does not decode to a Hashtable yields null, which callers treat as a
            // profile with no extensions.
            return File.Exists(sFile) ? JSON.JsonDecode(File.ReadAllText(sFile)) as Hashtable : null;
        }

        private void WriteExtensions(string sProfile, Hashtable htBase)
        {
            // The whole file is replaced by the re-encoded tree. Changes must therefore be made to
            // the Hashtable that ReadExtensions returned for this same profile.
            File.WriteAllText(Path.Combine(sProfile, "extensions.json"), JSON.JsonEncode(htBase));
        }

        /// <summary>
        /// Returns the matching Hashtable inside htBase itself, the first one with that id. Callers
        /// change or remove that instance and then pass htBase to WriteExtensions.
        /// </summary>
        private Hashtable FindAddon(Hashtable htBase, string sId)
        {
            if (htBase != null && htBase["addons"] is ArrayList)
            {
                foreach (Hashtable htAddon in (ArrayList)htBase["addons"])
                {
                    if (Convert.ToString(htAddon["id"]) == sId)
                        return htAddon;
                }
            }
            return null;
        }

        /// <summary>
        /// The value of user_pref(sName, ...) in the profile's prefs.js, without quotes; empty when
        /// it is not set.
        /// </summary>
        private string GetPref(string sProfile, string sName)
        {
            string sFile = Path.Combine(sProfile, "prefs.js");
            if (File.Exists(sFile))
            {
                foreach (string sLine in File.ReadAllLines(sFile))
                {
                    // Regex.Escape makes the dots in the name literal. Quotes around the value are
                    // optional, and the lazy group stops at the closing ");". For example,
                    // user_pref("plugin.state.npswf", 0); gives 0. The first matching line wins.
                    Match oMatch = Regex.Match(sLine, "^\\s*user_pref\\(\"" + Regex.Escape(sName) + "\",\\s*\"?(.*?)\"?\\);");
                    if (oMatch.Success)
                        return oMatch.Groups[1].Value.Replace("\\\"", "\"");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Replaces or adds user_pref(sName, sValue) in the profile's prefs.js. sValue is written
        /// as it is given, so a text value must come with its quotes.
        /// </summary>
        private void SetPref(string sProfile, string sName, string sValue)
        {
            string sFile = Path.Combine(sProfile, "prefs.js");
            // A missing prefs.js is created holding just this one line.
            List<string> oLines = File.Exists(sFile) ? new List<string>(File.ReadAllLines(sFile)) : new List<string>();
            // For example, SetPref(p, "plugin.state.npswf", "0") writes
            // user_pref("plugin.state.npswf", 0);.
            string sPref = "user_pref(\"" + sName + "\", " + sValue + ");";
            // The match needs exactly user_pref("name", with no space before the comma, which is
            // the form written above. Only the first such line is replaced.
            int nIndex = oLines.FindIndex(x => x.TrimStart().StartsWith("user_pref(\"" + sName + "\","));
            if (nIndex >= 0)
                oLines[nIndex] = sPref;
            else
                oLines.Add(sPref);
            // Rewrites the whole file, every other line kept in its place.
            File.WriteAllLines(sFile, oLines.ToArray());
        }

        private static string Quote(string sValue)
        {
            // Backslashes are escaped before quotes, so the backslashes added for quotes are not
            // doubled. For example, a"b becomes "a\"b", and null becomes "".
            return "\"" + (sValue ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        /// <summary>
        /// installDate / updateDate are milliseconds since 1970 (UTC); given as local time text.
        /// </summary>
        private string ConvertTimeFormat(object objValue)
        {
            if (objValue == null)
                return string.Empty;
            // The value is taken as a count of milliseconds after the 1970 UTC epoch, so 86400000
            // adds exactly one day. The text uses the current culture's date format.
            return Convert.ToString(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(Convert.ToDouble(objValue)).ToLocalTime());
        }

        public string GetStartPageUrl()
        {
            string sStartPage = string.Empty;
            try
            {
                // The first profile in profiles.ini order with a non-empty homepage wins. The pref
                // is returned as stored.
                foreach (string sProfile in this.GetProfiles())
                {
                    string sValue = this.GetPref(sProfile, "browser.startup.homepage");
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        sStartPage = sValue;
                        break;
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "GetStartPageUrl", objException.Message);
            }
            return sStartPage;
        }

        /// <summary>
        /// Writes browser.startup.homepage into every profile; true when at least one was written.
        /// </summary>
        public bool SetStartPageUrl(string sStartPage)
        {
            bool bRetVal = false;
            try
            {
                foreach (string sProfile in this.GetProfiles())
                {
                    // Quote turns the URL into a JavaScript string literal for prefs.js.
                    this.SetPref(sProfile, "browser.startup.homepage", Quote(sStartPage));
                    // Set after each write. If a later profile throws, the loop stops but the
                    // result stays true when an earlier profile was written.
                    bRetVal = true;
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "SetStartPageUrl", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// The OpenSearch files in the profiles' and the program's searchplugins folders, keyed by
        /// their ShortName; sDefaultSearchEngineKey is browser.search.selectedEngine. Null when
        /// there is none.
        /// </summary>
        public Dictionary<string, cSearchengineDetail> GetSearchEngines(out string sDefaultSearchEngineKey)
        {
            sDefaultSearchEngineKey = string.Empty;
            Dictionary<string, cSearchengineDetail> oEngines = new Dictionary<string, cSearchengineDetail>();
            try
            {
                List<string> oFolders = new List<string>();
                // The selected engine comes from the first profile where it is set.
                foreach (string sProfile in this.GetProfiles())
                {
                    oFolders.Add(Path.Combine(sProfile, "searchplugins"));
                    if (string.IsNullOrEmpty(sDefaultSearchEngineKey))
                        sDefaultSearchEngineKey = this.GetPref(sProfile, "browser.search.selectedEngine");
                }
                if (!string.IsNullOrEmpty(this.mexePath))
                    oFolders.Add(Path.Combine(Path.GetDirectoryName(this.mexePath), "searchplugins"));
                foreach (string sFolder in oFolders)
                {
                    if (!Directory.Exists(sFolder))
                        continue;
                    // The first file seen with a given ShortName wins, so a profile's copy takes
                    // the place of the program's.
                    foreach (string sFile in Directory.GetFiles(sFolder, "*.xml"))
                    {
                        XmlDocument oDoc = new XmlDocument();
                        // A malformed XML file throws. That ends the scan for all remaining files,
                        // and the engines found so far are returned.
                        oDoc.Load(sFile);
                        XmlNodeList oNames = oDoc.GetElementsByTagName("ShortName");
                        if (oNames.Count > 0 && !oEngines.ContainsKey(oNames[0].InnerText))
                        {
                            cSearchengineDetail oDetail = new cSearchengineDetail();
                            // The ShortName serves as both the key and the display name, which is
                            // the name SetSearchEngine looks up.
                            oDetail.DisplayName = oDetail.SearchEngineKey = oNames[0].InnerText;
                            oEngines.Add(oDetail.SearchEngineKey, oDetail);
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "GetSearchEngines", objException.Message);
            }
            // An empty result becomes null, so callers must check for null rather than Count.
            return oEngines.Count > 0 ? oEngines : null;
        }

        /// <summary>
        /// Selects the search engine of that name in every profile; false when Firefox has no
        /// engine of that name.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngine)
        {
            bool bRetVal = false;
            try
            {
                string sDefault;
                // Only names found in some searchplugins folder are accepted. The dictionary
                // lookup is case-sensitive.
                Dictionary<string, cSearchengineDetail> oEngines = this.GetSearchEngines(out sDefault);
                if (oEngines != null && oEngines.ContainsKey(sSearchEngine))
                {
                    foreach (string sProfile in this.GetProfiles())
                    {
                        // Both prefs are set to the same quoted name in every profile.
                        this.SetPref(sProfile, "browser.search.selectedEngine", Quote(sSearchEngine));
                        this.SetPref(sProfile, "browser.search.defaultenginename", Quote(sSearchEngine));
                        bRetVal = true;
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "SetSearchEngine", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Takes the extension out of every profile's extensions.json and deletes its files (the
        /// folder or .xpi at sPath). True when a profile listed it.
        /// </summary>
        public bool RemoveExtensions(string sId, string sPath)
        {
            bool bRetVal = false;
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                foreach (string sProfile in this.GetProfiles())
                {
                    Hashtable htBase = this.ReadExtensions(sProfile);
                    Hashtable htAddon = this.FindAddon(htBase, sId);
                    if (htAddon != null)
                    {
                        ((ArrayList)htBase["addons"]).Remove(htAddon);
                        this.WriteExtensions(sProfile, htBase);
                        bRetVal = true;
                    }
                }
                // The files are deleted whether or not any profile listed the id. The return value
                // only reflects the extensions.json changes. A null or missing sPath deletes
                // nothing.
                if (Directory.Exists(sPath))
                    Directory.Delete(sPath, true);
                else if (File.Exists(sPath))
                    File.Delete(sPath);
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "RemoveExtensions", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Switching a plugin off is done through its plugin.state.
        /// </summary>
        public bool RemovePlugins(string sPath)
        {
            // The plugin file is left in place; it is only switched off in every profile.
            return this.EnableDisablePlugins(sPath, true);
        }

        /// <summary>
        /// Sets plugin.state of the plugin file to 0 (bDisable) or 2 in every profile.
        /// </summary>
        public bool EnableDisablePlugins(string sPath, bool bDisable)
        {
            bool bRetVal = false;
            if (!this.mbInstalled || string.IsNullOrEmpty(sPath))
            {
                return false;
            }
            try
            {
                foreach (string sProfile in this.GetProfiles())
                {
                    // Written as a bare number. GetPlugins treats only "0" as switched off.
                    this.SetPref(sProfile, this.GetPluginStateName(sPath), bDisable ? "0" : "2");
                    bRetVal = true;
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "EnableDisablePlugins", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Clears userDisabled and sets active for the extension in every profile listing it.
        /// </summary>
        public bool EnableExtensions(string sId)
        {
            // There is no mbInstalled check; with no profiles the loop does nothing and false is
            // returned.
            bool bRetVal = false;
            try
            {
                foreach (string sProfile in this.GetProfiles())
                {
                    Hashtable htBase = this.ReadExtensions(sProfile);
                    Hashtable htAddon = this.FindAddon(htBase, sId);
                    if (htAddon != null)
                    {
                        // appDisabled is left as it is, so ListAddon still reports the extension
                        // disabled when that flag is true.
                        htAddon["userDisabled"] = false;
                        htAddon["active"] = true;
                        this.WriteExtensions(sProfile, htBase);
                        bRetVal = true;
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "EnableExtensions", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Keeps what RestoreExtensions needs: objData holds the id, the extension's entry and the
        /// profiles listing it; the backup file is a zip of the extension's folder or .xpi.
        /// </summary>
        public bool BackupExtensions(string sId, string sPath, ref byte[] objData, string sBackupFileName)
        {
            bool bRetVal = false;
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                // Layout read by RestoreExtensions: [0] is the id, [1] is the entry's JSON text
                // (null until found), and [2] onward are the profiles listing it.
                ArrayList objBackup = new ArrayList();
                objBackup.Add(sId);
                objBackup.Add(null);
                foreach (string sProfile in this.GetProfiles())
                {
                    Hashtable htAddon = this.FindAddon(this.ReadExtensions(sProfile), sId);
                    if (htAddon != null)
                    {
                        // When several profiles list the id, the entry from the last one is kept.
                        objBackup[1] = JSON.JsonEncode(htAddon);
                        objBackup.Add(sProfile);
                    }
                }
                // An earlier backup is deleted first, because ZipFile.CreateFromDirectory throws
                // when the target zip already exists.
                if (File.Exists(sBackupFileName))
                    File.Delete(sBackupFileName);
                if (Directory.Exists(sPath))
                    ZipFile.CreateFromDirectory(sPath, sBackupFileName);
                else if (File.Exists(sPath))
                {
                    // A single .xpi is stored as one entry named by its file name.
                    // RestoreExtensions uses exactly that to tell it apart from a folder.
                    using (ZipArchive oZip = ZipFile.Open(sBackupFileName, ZipArchiveMode.Create))
                        oZip.CreateEntryFromFile(sPath, Path.GetFileName(sPath));
                }
                objData = cBrowserCleanerGlobal.GetObjectToByteArray(objBackup);
                // True only when some profile listed the id. The zip is still written otherwise,
                // and none is written when sPath is neither a folder nor a file.
                bRetVal = objBackup[1] != null;
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "BackupExtensions", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Puts the saved entry back into the profiles that listed it and unpacks the backup file
        /// to sPath (a folder, or the .xpi file).
        /// </summary>
        public bool RestoreExtensions(string sPath, ref byte[] objData, string sBackupFileName)
        {
            bool bRetVal = false;
            if (!this.mbInstalled || objData == null)
            {
                return false;
            }
            try
            {
                // Expects the ArrayList layout that BackupExtensions builds.
                ArrayList objBackup = (ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData);
                string sId = Convert.ToString(objBackup[0]);
                // Index 2 onward holds the profile paths.
                for (int i = 2; i < objBackup.Count; i++)
                {
                    string sProfile = Convert.ToString(objBackup[i]);
                    Hashtable htBase = this.ReadExtensions(sProfile);
                    // Profiles that already list the id, or have no readable extensions.json, are
                    // skipped, so a second restore adds no duplicate.
                    if (htBase != null && htBase["addons"] is ArrayList && this.FindAddon(htBase, sId) == null)
                    {
                        ((ArrayList)htBase["addons"]).Add(JSON.JsonDecode(Convert.ToString(objBackup[1])));
                        this.WriteExtensions(sProfile, htBase);
                    }
                }
                if (File.Exists(sBackupFileName))
                {
                    using (ZipArchive oZip = ZipFile.OpenRead(sBackupFileName))
                    {
                        // One entry named like sPath's file name means the backup was a single
                        // .xpi; anything else is unpacked as a folder. ExtractToDirectory does not
                        // overwrite, so an existing file there throws and the result is false.
                        bool bSingleFile = oZip.Entries.Count == 1 && oZip.Entries[0].FullName == Path.GetFileName(sPath);
                        if (bSingleFile)
                            oZip.Entries[0].ExtractToFile(sPath, true);
                        else
                            oZip.ExtractToDirectory(sPath);
                    }
                }
                // True even when there was no backup file and no profile changed.
                bRetVal = true;
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "RestoreExtensions", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// An infected extension is removed; an infected plugin's file is deleted.
        /// </summary>
        public bool CleanInfections(enumAddonType oType, string sId, string sPath)
        {
            bool bRetVal = false;
            try
            {
                switch (oType)
                {
                    case enumAddonType.AddonTypeExtension:
                        // The extensions.json entries and the files go together through
                        // RemoveExtensions.
                        bRetVal = this.RemoveExtensions(sId, sPath);
                        break;
                    case enumAddonType.AddonTypePlugin:
                        // Only the plugin file is deleted; the MozillaPlugins registry entry is
                        // left in place.
                        if (File.Exists(sPath))
                        {
                            File.Delete(sPath);
                        }
                        // True even when the file was already gone. Any other add-on type gives
                        // false.
                        bRetVal = true;
                        break;
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cFireFox", "CleanInfections", objException.Message);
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
