/*
 * Reads Opera's profile folder to list the extensions in widgets.xml, and reads the install folder
 * to list its plugin DLLs, and it reads and writes the start page and search-engine settings in
 * operaprefs.ini and search.ini. Each listing method first empties its list (_extensionList or
 * _pluginList), then reports every item through ExtensionFoundProgress or PluginFoundProgress and
 * through AddonFoundProgress, and it stops early once _stop is set. All ini access goes through
 * cReadINI. The settings methods give back an empty string, false or null when _installed is false
 * or the ini file is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace BrowserCleaner
{
    /// <summary>
    /// The members the other parts of cOpera call but do not define. The Presto-era parts
    /// (cOpera.AddonActions.cs, cOpera.Cleaning.cs) name the fields of cOpera.cs otherwise: they are joined here. The profile folder
    /// (%APPDATA%\Opera Software) holds operaprefs.ini, widgets.xml and the extensions' .pref
    /// files; the install folder holds the plugins.
    /// </summary>
    public partial class cOpera
    {
        /// <summary>
        /// Both flags come from _installed, so they are always opposite, and the two path aliases
        /// below resolve to the same _opPath folder.
        /// </summary>
        private bool mbUserOutBreak { get { return this._installed; } }
        private bool mbNoOperaInStall { get { return !this._installed; } }
        private string msOperaPrefFile { get { return this._opPath; } }
        private string msOperaBasePath { get { return this._opPath; } }

        /// <summary>
        /// Lists the extensions kept in widgets.xml: each entry's id, its "name" setting (or its
        /// file's name) and its "path" setting resolved as RemoveOperaExtensions resolves it.
        /// </summary>
        private void GetOperaExtensions()
        {
            try
            {
                // The list is replaced before any early return, so a missing widgets.xml or a
                // wrong root element leaves an empty list rather than the entries of a previous
                // run.
                this._extensionList = new List<string>();
                string sWidgetsFile = Path.Combine(msOperaBasePath, "widgets.xml");
                if (!File.Exists(sWidgetsFile))
                {
                    return;
                }
                XmlDocument oDoc = new XmlDocument();
                oDoc.Load(sWidgetsFile);
                // SelectSingleNode("widgets") matches only a root element named widgets, so a file
                // with any other root lists nothing.
                XmlNode oWidgets = oDoc.SelectSingleNode("widgets");
                if (oWidgets == null)
                {
                    return;
                }
                foreach (XmlNode oEntry in oWidgets.ChildNodes)
                {
                    // _stop is checked once per entry, and break ends the whole loop. Entries
                    // already added and reported stay in the list.
                    if (this._stop)
                    {
                        break;
                    }
                    // Entries without an id attribute or without child settings are skipped
                    // silently and are never reported.
                    if (oEntry.Attributes == null || oEntry.Attributes["id"] == null || oEntry.ChildNodes.Count == 0)
                    {
                        continue;
                    }
                    string sId = oEntry.Attributes["id"].Value;
                    string sName = string.Empty;
                    string sPath = string.Empty;
                    foreach (XmlNode oSetting in oEntry.ChildNodes)
                    {
                        // Setting names are compared in lower case, so "Name" and "NAME" both
                        // match. A setting without a name attribute becomes empty and is ignored.
                        // When a setting repeats, the last one wins.
                        string sSetting = oSetting.Attributes != null && oSetting.Attributes["name"] != null ? oSetting.Attributes["name"].Value.ToLower() : string.Empty;
                        if (sSetting == "name")
                            sName = oSetting.InnerText;
                        else if (sSetting == "path")
                            sPath = oSetting.InnerText;
                    }
                    // Replace removes only the placeholder, so "%PROFILE%widgets\x.oex" becomes
                    // Path.Combine(base, "widgets\x.oex"). Both branches combine with the same
                    // _opPath folder. Paths without either placeholder are kept as written.
                    if (sPath.StartsWith("%PROFILE%"))
                        sPath = Path.Combine(msOperaBasePath, sPath.Replace("%PROFILE%", string.Empty));
                    else if (sPath.StartsWith("%OPERA_DIR%"))
                        sPath = Path.Combine(msOperaPrefFile, sPath.Replace("%OPERA_DIR%", string.Empty));
                    // The fallback takes the file name of the resolved path, so "...\x.oex" gives
                    // "x". An empty path leaves the name empty.
                    if (string.IsNullOrEmpty(sName))
                        sName = Path.GetFileNameWithoutExtension(sPath);
                    // Only the id is kept in _extensionList. The name and path reach callers only
                    // through the events.
                    this._extensionList.Add(sId);

                    // The two events are raised independently, and each one fires only if it has
                    // subscribers.
                    if (this.ExtensionFoundProgress != null)
                    {
                        this.ExtensionFoundProgress(new object[] { sName, sPath, sId });
                    }
                    if (this.AddonFoundProgress != null)
                    {
                        cAddonDetailOpera oDetail = new cAddonDetailOpera();
                        oDetail.Id = sId;
                        oDetail.Name = sName;
                        oDetail.Path = sPath;
                        oDetail.Type = enumAddonType.AddonTypeExtension;
                        this.AddonFoundProgress(oDetail);
                    }
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Browser", "Opera - List Add-ons - Extensions ", exp.Message);
            }
        }

        /// <summary>
        /// Lists the plugin files (*.dll) of the install folder's plugins and program\plugins
        /// folders, named by their product name. A plugin RemovePlugins put on the "Plugin
        /// Settings" list is shown switched off.
        /// </summary>
        private void GetPlugins()
        {
            try
            {
                this._pluginList = new List<string>();
                // The empty default means a missing operaprefs.ini yields no disabled entries, so
                // every plugin is shown as enabled unless _mgr is set.
                string sDisabledList = string.Empty;
                string sOperaIniFile = Path.Combine(msOperaPrefFile, "operaprefs.ini");
                if (File.Exists(sOperaIniFile))
                {
                    new cReadINI { FileName = sOperaIniFile }.GetValue("Auto Update", "Plugin Settings", out sDisabledList);
                }
                // The list is lowercased and split on ';' with empty pieces dropped, so
                // "C:\A\x.dll;;C:\B\y.dll" gives two entries. They are compared against lowercased
                // full file paths.
                List<string> oDisabled = new List<string>(sDisabledList.ToLower().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                // Two folders under _absolutePath are searched, plugins and program\plugins. A
                // missing folder is skipped.
                foreach (string sFolder in new string[] { Path.Combine(this._absolutePath, "plugins"), Path.Combine(this._absolutePath, Path.Combine("program", "plugins")) })
                {
                    if (!Directory.Exists(sFolder))
                    {
                        continue;
                    }
                    foreach (string sFile in Directory.GetFiles(sFolder, "*.dll"))
                    {
                        // Once _stop is set, continue skips every remaining file, but the loops
                        // still walk the folders. A path already listed, compared in lower case,
                        // is not reported twice.
                        if (this._stop || this._pluginList.Contains(sFile.ToLower()))
                        {
                            continue;
                        }
                        this._pluginList.Add(sFile.ToLower());
                        // The version resource supplies the display name. When ProductName is
                        // empty, the file name without .dll is used instead.
                        FileVersionInfo oVersion = FileVersionInfo.GetVersionInfo(sFile);
                        string sName = string.IsNullOrEmpty(oVersion.ProductName) ? Path.GetFileNameWithoutExtension(sFile) : oVersion.ProductName;

                        if (this.PluginFoundProgress != null)
                        {
                            this.PluginFoundProgress(new object[] { sName, sFile, oVersion.CompanyName, oVersion.FileVersion });
                        }
                        if (this.AddonFoundProgress != null)
                        {
                            cAddonDetailOpera oDetail = new cAddonDetailOpera();
                            oDetail.Name = sName;
                            oDetail.Path = sFile;
                            // Null version fields become empty strings on the detail object, while
                            // PluginFoundProgress receives the raw values, which may be null.
                            oDetail.Publisher = oVersion.CompanyName ?? string.Empty;
                            oDetail.Description = oVersion.FileDescription ?? string.Empty;
                            oDetail.Version = oVersion.FileVersion ?? string.Empty;
                            // A plugin counts as enabled only when its lowercased path is absent
                            // from the disabled list and _mgr is false.
                            oDetail.AddonEnabled = !oDisabled.Contains(sFile.ToLower()) && !this._mgr;
                            oDetail.Type = enumAddonType.AddonTypePlugin;
                            this.AddonFoundProgress(oDetail);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Browser", "Opera - List Add-ons - Plugins ", exp.Message);
            }
        }

        /// <summary>
        /// The "Home URL" of operaprefs.ini's [User Prefs].
        /// </summary>
        public string GetStartPageUrl()
        {
            // The result stays empty when Opera is not installed or operaprefs.ini is missing.
            string sStartPage = string.Empty;
            string sOperaIniFile = Path.Combine(msOperaPrefFile, "operaprefs.ini");
            if (this._installed && File.Exists(sOperaIniFile))
            {
                new cReadINI { FileName = sOperaIniFile }.GetValue("User Prefs", "Home URL", out sStartPage);
            }
            return sStartPage;
        }

        public bool SetStartPageUrl(string sStartPage)
        {
            string sOperaIniFile = Path.Combine(msOperaPrefFile, "operaprefs.ini");
            // Returns false without writing anything when there is no ini file. Otherwise it
            // passes on the result of cReadINI.SetValue.
            if (!this._installed || !File.Exists(sOperaIniFile))
            {
                return false;
            }
            return new cReadINI { FileName = sOperaIniFile }.SetValue("User Prefs", "Home URL", sStartPage);
        }

        /// <summary>
        /// The engines of search.ini's [Search Engine N] sections keyed by their UNIQUEID;
        /// sDefaultSearchEngineKey is operaprefs.ini's "URL Search Provider Setting". Null when
        /// there is none.
        /// </summary>
        public Dictionary<string, cSearchengineDetail> GetSearchEngines(out string sDefaultSearchEngineKey)
        {
            // The out value is set before the try, so callers get an empty key even if reading
            // fails.
            sDefaultSearchEngineKey = string.Empty;
            Dictionary<string, cSearchengineDetail> oEngines = new Dictionary<string, cSearchengineDetail>();
            try
            {
                string sOperaIniFile = Path.Combine(msOperaPrefFile, "operaprefs.ini");
                string sSearchIniFile = Path.Combine(msOperaPrefFile, "search.ini");
                if (this._installed && File.Exists(sOperaIniFile))
                {
                    new cReadINI { FileName = sOperaIniFile }.GetValue("Handler Settings", "URL Search Provider Setting", out sDefaultSearchEngineKey);
                }
                if (this._installed && File.Exists(sSearchIniFile))
                {
                    cReadINI oSearchIni = new cReadINI { FileName = sSearchIniFile };
                    // GetSectionNames returns names separated by NUL characters, and empty pieces
                    // are dropped. Every section is read, and those without a UNIQUEID add
                    // nothing.
                    foreach (string sSection in oSearchIni.GetSectionNames().Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string sKey, sName;
                        oSearchIni.GetValue(sSection, "UNIQUEID", out sKey);
                        oSearchIni.GetValue(sSection, "Name", out sName);
                        // The first section with a given UNIQUEID wins, and later duplicates are
                        // ignored.
                        if (!string.IsNullOrEmpty(sKey) && !oEngines.ContainsKey(sKey))
                        {
                            cSearchengineDetail oDetail = new cSearchengineDetail();
                            oDetail.SearchEngineKey = sKey;
                            oDetail.DisplayName = sName;
                            oEngines.Add(sKey, oDetail);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "GetSearchEngines", exp.Message);
            }
            // An empty result is returned as null rather than as an empty dictionary, so callers
            // must check for null, as SetSearchEngine does.
            return oEngines.Count > 0 ? oEngines : null;
        }

        /// <summary>
        /// Makes the engine of that display name the default one (SetDefaultSearchEngine with
        /// its key). False when Opera has no engine of that name.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngine)
        {
            string sDefault;
            Dictionary<string, cSearchengineDetail> oEngines = this.GetSearchEngines(out sDefault);
            if (oEngines != null)
            {
                foreach (cSearchengineDetail oDetail in oEngines.Values)
                {
                    // Display names are compared ignoring case, and the first match in the
                    // dictionary's enumeration is used.
                    if (string.Equals(oDetail.DisplayName, sSearchEngine, StringComparison.OrdinalIgnoreCase))
                    {
                        // The result is whatever SetDefaultSearchEngine returns for that engine's
                        // UNIQUEID key.
                        return this.SetDefaultSearchEngine(oDetail.SearchEngineKey);
                    }
                }
            }
            return false;
        }
    }
}
