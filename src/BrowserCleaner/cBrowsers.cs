/*
 * Collects the add-ons of Internet Explorer, Firefox, Chrome, Opera and Safari into one dictionary
 * per browser. It removes chosen add-ons, reads and writes home page and search engine settings,
 * and reports its findings as XML. ListAllAddons must run first: it records which browsers are
 * installed or running, and fills the dictionary of each closed browser from its helper object's
 * AddonFoundProgress events. Entries are grouped under a lowercased name-and-type key, and
 * DisableAddon later applies that key to every browser. Errors are logged and swallowed, so
 * methods return their default result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using System.Drawing;
using System.Text.RegularExpressions;
using Scanner;

namespace BrowserCleaner
{
	/// <summary>
	/// Holds the scan state between calls, so ListAllAddons, DisableAddon and GetXmlOfAddons must
	/// use the same instance to see the same lists. On a fresh instance, before any listing, every
	/// add-on dictionary is null.
	/// </summary>
	public class cBrowsers
	{
        #region " Private Members "

        /// <summary>
        /// Copied from cOpera.AllPluginsDisabledFromTop after Opera's add-ons are listed. It stays
        /// false when Opera is missing or was running during the scan, and the public setter lets
        /// callers overwrite it.
        /// </summary>
        private bool m_AllPluginsDisabledFromTopOpera= false;
        /// <summary>
        /// Copied from cSafari.AllExtensionsDisabledFromTop after Safari's add-ons are listed. It
        /// stays false when Safari is missing or was running, and the public setter lets callers
        /// overwrite it.
        /// </summary>
        private bool m_AllExtensionsDisabledFromTopSafari = false;

        /// <summary>
        /// Each dictionary maps a lowercased name-and-type key to every add-on detail reported
        /// under that key, so one key can hold several entries. A dictionary is null until its List
        /// method runs, which happens only while that browser is not running, so code reading these
        /// fields must expect null.
        /// </summary>
        private Dictionary<string, List<cAddonDetailFF>> m_FFAddonList;
        private Dictionary<string, List<cAddonDetailIE>> m_IEAddonList;
        private Dictionary<string, List<cAddonDetailGoogleChrome>> m_GoogleChromeAddonList;
        private Dictionary<string, List<cAddonDetailOpera>> m_OperaAddonList;
        private Dictionary<string, List<cAddonDetailSafari>> m_SafariAddonList;

        /// <summary>
        /// Taken from each helper's ApplicationIcon only when that browser reports itself
        /// installed; otherwise the icon stays null.
        /// </summary>
        private Icon m_IconIE;
        private Icon m_IconFF;
        private Icon m_IconChrome;
        private Icon m_IconOpera;
        private Icon m_IconSafari;

        /// <summary>
        /// Set only by ListAllAddons and only ever to true; nothing in this class clears them, so a
        /// later scan on the same instance keeps a true from an earlier one.
        /// </summary>
        private bool m_IeInstalled = false;
        private bool m_FFInstalled = false;
        private bool m_GoogleChromeInstalled = false;
        private bool m_OperaInstalled = false;
        private bool m_SafariInstalled = false;
        /// <summary>
        /// Raised by ListAllAddons when cBrowserCleanerGlobal.IsProcessRunning finds the browser's
        /// process. A true flag means that browser's dictionary was not rebuilt in that scan and
        /// still holds any earlier result, or null.
        /// </summary>
        private bool m_IeOpen = false;
        private bool m_FFOpen = false;
        private bool m_GoogleChromeOpen = false;
        private bool m_OperaOpen = false;
        private bool m_SafariOpen = false;

        #endregion

        #region " Public Members "

        public bool AllPluginsDisabledFromTopOpera
        {
            get { return m_AllPluginsDisabledFromTopOpera; }
            set { m_AllPluginsDisabledFromTopOpera = value; }
        }

        public bool AllExtensionsDisabledFromTopSafari
        {
            get { return m_AllExtensionsDisabledFromTopSafari; }
            set { m_AllExtensionsDisabledFromTopSafari = value; }
        }

        /// <summary>
        /// Read-only views of the installed flags; all are false until ListAllAddons has run.
        /// </summary>
        public bool IeInstalled
        {
            get { return this.m_IeInstalled; }
        }

        public bool FFInstalled
        {
            get { return this.m_FFInstalled; }
        }

        public bool GoogleChromeInstalled
        {
            get { return this.m_GoogleChromeInstalled; }
        }

        public bool OperaInstalled
        {
            get { return this.m_OperaInstalled; }
        }

        public bool SafariInstalled
        {
            get { return this.m_SafariInstalled; }
        }

        /// <summary>
        /// Read-only views of the open flags; a true value means the browser's add-ons were not
        /// read in the last scan.
        /// </summary>
        public bool IeOpen
        {
            get { return this.m_IeOpen; }
        }

        public bool FFOpen
        {
            get { return this.m_FFOpen; }
        }

        public bool GoogleChromeOpen
        {
            get { return this.m_GoogleChromeOpen; }
        }

        public bool OperaOpen
        {
            get { return this.m_OperaOpen; }
        }

        public bool SafariOpen
        {
            get { return this.m_SafariOpen; }
        }

        /// <summary>
        /// Each icon is null for a browser that was not found installed.
        /// </summary>
        public Icon IconInternetExplorer
        {
            get { return this.m_IconIE; }
        }

        public Icon IconFirefox
        {
            get { return this.m_IconFF; }
        }

        public Icon IconChrome
        {
            get { return this.m_IconChrome; }
        }

        public Icon IconOpera
        {
            get { return this.m_IconOpera; }
        }

        public Icon IconSafari
        {
            get { return this.m_IconSafari; }
        }

        /// <summary>
        /// These return the live dictionaries, not copies, so callers that change them also change
        /// what DisableAddon and GetXmlOfAddons work on, and they see null for a browser never
        /// listed.
        /// </summary>
        public Dictionary<string, List<cAddonDetailFF>> FFAddonList
        {
            get { return this.m_FFAddonList; }
        }

        public Dictionary<string, List<cAddonDetailIE>> IEAddonList
        {
            get { return this.m_IEAddonList; }
        }

        public Dictionary<string, List<cAddonDetailGoogleChrome>> GoogleChromeAddonList
        {
            get { return this.m_GoogleChromeAddonList; }
        }

        public Dictionary<string, List<cAddonDetailOpera>> OperaAddonList
        {
            get { return this.m_OperaAddonList; }
        }

        public Dictionary<string, List<cAddonDetailSafari>> SafariAddonList
        {
            get { return this.m_SafariAddonList; }
        }

        /// <summary>
        /// Subscribers receive the running total after each add-on is recorded, not the add-on
        /// itself.
        /// </summary>
        public delegate void delAddonFoundProgress(int m_TotalAddonFound);
        public event delAddonFoundProgress AddonFoundProgress;

        /// <summary>
        /// Counts add-ons across all five browsers. The add-on handlers add one per reported
        /// detail, and the Disable methods subtract the number actually removed. ListAllAddons
        /// leaves its current value in place, so a second scan on the same instance adds to the old
        /// total; the public setter lets a caller overwrite it.
        /// </summary>
        int m_TotalAddonFound = 0;
        public int TotalAddonFound
        {
            get { return this.m_TotalAddonFound; }
            set { this.m_TotalAddonFound = value; }
        }

        #endregion

        #region " Browser Cleaner "

        /// <summary>
        /// Runs the full scan in two passes. The first pass only probes each helper for Installed
        /// and ApplicationIcon and disposes it. The second pass lists add-ons, but only for
        /// browsers whose process is not running; for a running browser it raises the open flag
        /// instead. The List methods catch their own exceptions. An exception thrown here directly
        /// stops the browsers that follow it, in the order IE, Firefox, Chrome, Opera, Safari.
        /// </summary>
        public void ListAllAddons()
        {
            try
            {
                cInternetExplorer oInternetExplorer = new cInternetExplorer();
                if (oInternetExplorer.Installed == true)
                {
                    this.m_IeInstalled = true;
                    this.m_IconIE = oInternetExplorer.ApplicationIcon;
                }

                // The probing helper is released at once; the listing step builds its own
                // instance, so each browser's helper is constructed twice per scan.
                oInternetExplorer.Dispose();
                oInternetExplorer = null;

                cFireFox oFirefox = new cFireFox();
                if (oFirefox.Installed == true)
                {
                    this.m_FFInstalled = true;
                    this.m_IconFF = oFirefox.ApplicationIcon;
                }

                oFirefox.Dispose();
                oFirefox = null;

                cGoogleChrome oChrome = new cGoogleChrome();
                if (oChrome.Installed == true)
                {
                    this.m_GoogleChromeInstalled = true;
                    this.m_IconChrome = oChrome.ApplicationIcon;
                }

                oChrome.Dispose();
                oChrome = null;

                cOpera oOpera = new cOpera();
                if (oOpera.Installed == true)
                {
                    this.m_OperaInstalled = true;
                    this.m_IconOpera = oOpera.ApplicationIcon;
                }

                oOpera.Dispose();
                oOpera = null;

                cSafari oSafari = new cSafari();
                if(oSafari.Installed == true)
                {
                    this.m_SafariInstalled = true;
                    this.m_IconSafari = oSafari.ApplicationIcon;
                }

                oSafari.Dispose();
                oSafari = null;

                // Add-ons are read only while the browser is closed. When IE is running, its
                // dictionary keeps whatever an earlier scan left in it, or stays null.
                if (cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.IE_PROCESS_NAME) == false)
                {
                    this.ListInternetExplorerAddons();
                }
                else
                {
                    this.m_IeOpen = true;
                }

                // Same closed-browser rule for Firefox.
                if (cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.FF_PROCESS_NAME) == false)
                {
                    this.ListFirefoxAddons();
                }
                else
                {
                    this.m_FFOpen = true;
                }

                // Same closed-browser rule for Chrome.
                if (cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.CHROME_PROCESS_NAME) == false)
                {
                    this.ListGoogleChromeAddons();
                }
                else
                {
                    this.m_GoogleChromeOpen = true;
                }

                // Same closed-browser rule for Opera; the Flash pruning in ListOperaAddons
                // therefore also runs only while Opera is closed.
                if (cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.OPERA_PROCESS_NAME) == false)
                {
                    this.ListOperaAddons();
                }
                else
                {
                    this.m_OperaOpen = true;
                }

                // Same closed-browser rule for Safari.
                if (cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.SAFARI_PROCESS_NAME) == false)
                {
                    this.ListSafariAddons();
                }
                else
                {
                    this.m_SafariOpen = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_LIST_ALL_ADDONS, ex.Message);
            }
        }

        /// <summary>
        /// Replaces the IE dictionary with an empty one before anything else. Entries from a
        /// previous scan are therefore dropped even when IE turns out not to be installed, and the
        /// field is no longer null.
        /// </summary>
        private void ListInternetExplorerAddons()
        {
            try
            {
                m_IEAddonList = new Dictionary<string, List<cAddonDetailIE>>();

                cInternetExplorer oInternetExplorer = new cInternetExplorer();
                if (oInternetExplorer.Installed == true)
                {
                    // The helper reports add-ons through its AddonFoundProgress event, so the
                    // handler must be attached before ListAddon is called for the dictionary to be
                    // filled.
                    oInternetExplorer.AddonFoundProgress += new cInternetExplorer.delAddonFoundProgress(oInternetExplorer_AddonFoundProgress);
                    oInternetExplorer.ListAddon();
                }

                oInternetExplorer.Dispose();
                oInternetExplorer = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_LIST_IE_ADDONS, ex.Message);
            }
        }

        /// <summary>
        /// Files one reported IE add-on under its key, then raises the shared total and notifies
        /// subscribers. Names that differ only in letter case, such as "Foo" and "FOO" with the
        /// same type, share one list, and the total still rises by one for each of them.
        /// </summary>
        void oInternetExplorer_AddonFoundProgress(cAddonDetailIE oAddonDetailIE)
        {
            try
            {
                string sKey = this.GetKeyFromNameAndType(oAddonDetailIE.Name, oAddonDetailIE.Type);

                // The first detail seen for a key creates that key's list; later details with the
                // same key are appended, so no detail is ever dropped as a duplicate.
                if (m_IEAddonList.ContainsKey(sKey))
                {
                    m_IEAddonList[sKey].Add(oAddonDetailIE);
                }
                else
                {
                    List<cAddonDetailIE> oList = new List<cAddonDetailIE>();
                    oList.Add(oAddonDetailIE);
                    m_IEAddonList.Add(sKey, oList);
                }

                // The total rises once per detail, not once per key, which keeps it consistent
                // with the per-entry decrements in the Disable methods.
                this.m_TotalAddonFound++;
                // The null check skips the raise when no one has subscribed to AddonFoundProgress.
                if(AddonFoundProgress != null)
                    AddonFoundProgress(this.m_TotalAddonFound);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_IE_ADDON_FOUND_PROGRESS, ex.Message);
            }
        }

        /// <summary>
        /// Overload for enum types. It turns the type into text with
        /// cBrowserCleanerGlobal.GetEnumDescription and defers to the string overload, so keys
        /// built from the enum and keys built from that text come out the same. If either step
        /// throws, an empty string is returned and the error is logged.
        /// </summary>
        public string GetKeyFromNameAndType(string sName, enumAddonType oType)
        {
            string sKey = string.Empty;
            try
            {
                string sType = cBrowserCleanerGlobal.GetEnumDescription(oType);
                sKey = this.GetKeyFromNameAndType(sName, sType);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_GET_KEY_FROM_NAME_AND_TYPE_ADDON_TYPE, ex.Message);
            }
            return sKey;
        }

        /// <summary>
        /// Builds the key as name, then cStringsChar.UNDER_SCORE, then type, and lowercases the
        /// result, which makes every lookup case-insensitive. For example, name "My Toolbar" with a
        /// type text of "Plugin" gives "my toolbar", then the separator, then "plugin".
        /// DisableAddon passes its own type string here, so that string must equal the description
        /// used when the list was built, or no key will match.
        /// </summary>
        private string GetKeyFromNameAndType(string sName, string sType)
        {
            string sKey = string.Empty;
            try
            {
                sKey = sName + cStringsChar.UNDER_SCORE + sType;
                // String concatenation treats null parts as empty, so only a fully empty result
                // skips the ToLower call.
                if (string.IsNullOrEmpty(sKey) == false)
                    sKey = sKey.ToLower();
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_GET_KEY_FROM_NAME_AND_TYPE_STR_STR, ex.Message);
            }
            return sKey;
        }

        /// <summary>
        /// Same flow as the IE listing. The Firefox dictionary is reset before listing, so a scan
        /// where Firefox is not installed leaves it empty rather than null.
        /// </summary>
        private void ListFirefoxAddons()
        {
            try
            {
                m_FFAddonList = new Dictionary<string, List<cAddonDetailFF>>();

                cFireFox oFirefox = new cFireFox();
                if (oFirefox.Installed == true)
                {
                    // The handler is attached before ListAddon so that the details Firefox reports
                    // during listing reach the dictionary.
                    oFirefox.AddonFoundProgress += new cFireFox.delAddonFoundProgress(oFirefox_AddonFoundProgress);
                    oFirefox.ListAddon();
                }

                oFirefox.Dispose();
                oFirefox = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_LIST_FF_ADDONS, ex.Message);
            }
        }

        /// <summary>
        /// Same grouping and counting as the IE handler, using the Firefox detail's name and type
        /// to build the key.
        /// </summary>
        void oFirefox_AddonFoundProgress(cAddonDetailFF oAddonDetailFF)
        {
            try
            {
                string sKey = this.GetKeyFromNameAndType(oAddonDetailFF.Name, oAddonDetailFF.Type);

                if (m_FFAddonList.ContainsKey(sKey))
                {
                    m_FFAddonList[sKey].Add(oAddonDetailFF);
                }
                else
                {
                    List<cAddonDetailFF> oList = new List<cAddonDetailFF>();
                    oList.Add(oAddonDetailFF);
                    m_FFAddonList.Add(sKey, oList);
                }

                this.m_TotalAddonFound++;
                if (AddonFoundProgress != null)
                    AddonFoundProgress(this.m_TotalAddonFound);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_FF_ADDON_FOUND_PROGRESS, ex.Message);
            }
        }

        /// <summary>
        /// Same flow as the IE listing, for Chrome. The dictionary is reset first, so a previous
        /// scan's entries never survive a new one.
        /// </summary>
        private void ListGoogleChromeAddons()
        {
            try
            {
                m_GoogleChromeAddonList = new Dictionary<string, List<cAddonDetailGoogleChrome>>();

                cGoogleChrome oChrome = new cGoogleChrome();
                if (oChrome.Installed == true)
                {
                    oChrome.AddonFoundProgress += new cGoogleChrome.delAddonFoundProgress(oChrome_AddonFoundProgress);
                    oChrome.ListAddon();
                }

                oChrome.Dispose();
                oChrome = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_LIST_GOOGLE_CHROME_ADDON, ex.Message);
            }
        }

        /// <summary>
        /// Same grouping and counting as the IE handler. Extensions, apps and plugins with the same
        /// name go under different keys because the type is part of the key.
        /// </summary>
        void oChrome_AddonFoundProgress(cAddonDetailGoogleChrome oAddonDetailGoogleChrome)
        {
            try
            {
                string sKey = this.GetKeyFromNameAndType(oAddonDetailGoogleChrome.Name, oAddonDetailGoogleChrome.Type);

                if (m_GoogleChromeAddonList.ContainsKey(sKey))
                {
                    m_GoogleChromeAddonList[sKey].Add(oAddonDetailGoogleChrome);
                }
                else
                {
                    List<cAddonDetailGoogleChrome> oList = new List<cAddonDetailGoogleChrome>();
                    oList.Add(oAddonDetailGoogleChrome);
                    m_GoogleChromeAddonList.Add(sKey, oList);
                }

                this.m_TotalAddonFound++;
                if (AddonFoundProgress != null)
                    AddonFoundProgress(this.m_TotalAddonFound);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_GOOGLE_CHROME_ADDON_FOUND_PROGRESS, ex.Message);
            }
        }

        /// <summary>
        /// Lists Opera add-ons, then removes duplicate Flash entries from the in-memory dictionary
        /// only; nothing here touches files on disk. Before version 12, it drops the entry filed
        /// under the version-11 Flash name whenever the version-10 Flash name is also present. From
        /// version 12 on, it keeps only the highest-versioned plugin file among the entries whose
        /// name equals OPERA_FLASH_PLAYER_NAME. Pruned entries are not subtracted from
        /// m_TotalAddonFound.
        /// </summary>
        private void ListOperaAddons()
        {
            try
            {
                m_OperaAddonList = new Dictionary<string, List<cAddonDetailOpera>>();

                cOpera oOpera = new cOpera();
                if (oOpera.Installed == true)
                {
                    oOpera.AddonFoundProgress += new cOpera.delAddonFoundProgress(oOpera_AddonFoundProgress);
                    oOpera.ListAddon();

                    // Read after ListAddon, so it reflects the helper's state as left by that
                    // listing.
                    this.m_AllPluginsDisabledFromTopOpera = oOpera.AllPluginsDisabledFromTop;

                    // The pruning is skipped when nothing was listed, so an empty Opera dictionary
                    // never goes through the version parse.
                    if (m_OperaAddonList.Count > 0)
                    {
                        // The major version is the text before the first dot: "12.16" gives 12 and
                        // counts as 12 or later, while "11.64" gives 11. An empty version counts
                        // as older than 12. A non-numeric first segment makes Convert.ToInt32
                        // throw into the outer catch, which leaves the dictionary as the handler
                        // built it.
                        bool bOperaVersion12AndLater = false;
                        if (string.IsNullOrEmpty(oOpera.OperaVersion) == false)
                        {
                            if (Convert.ToInt32(oOpera.OperaVersion.Split('.')[0]) >= 12)
                            {
                                bOperaVersion12AndLater = true;
                            }
                        }

                        if (bOperaVersion12AndLater == false)
                        {
                            // The names are lowercased here, and GetKeyFromNameAndType lowercases
                            // them again, so they match keys built from the reported names
                            // whatever their case.
                            string sFlashName1 = cStringsBrowserCleaner._Browser.OPERA_FLASH_PLAYER_NAME_VERSION_10;
                            sFlashName1 = sFlashName1.ToLower();
                            string sFlashName2 = cStringsBrowserCleaner._Browser.OPERA_FLASH_PLAYER_NAME_VERSION_11;
                            sFlashName2 = sFlashName2.ToLower();

                            string sFlashKey1 = GetKeyFromNameAndType(sFlashName1, enumAddonType.AddonTypePlugin);

                            // The version-11 entry is removed only when the version-10 entry also
                            // exists; if only one of the two is present, nothing is removed.
                            if (m_OperaAddonList.ContainsKey(sFlashKey1))
                            {
                                string sFlashKey2 = GetKeyFromNameAndType(sFlashName2, enumAddonType.AddonTypePlugin);
                                if (m_OperaAddonList.ContainsKey(sFlashKey2))
                                { 
                                    m_OperaAddonList.Remove(sFlashKey2);
                                }
                            }
                        }

                        if (bOperaVersion12AndLater == true)
                        {
                            // The first list gathers every Flash entry found; the second collects
                            // the entries that lose the version comparison below.
                            List<cAddonDetailOpera> oFlashOperaAddonList = new List<cAddonDetailOpera>();
                            List<cAddonDetailOpera> oDeletePluginsList = new List<cAddonDetailOpera>();
                            // This value is compared with a lowercased add-on name, so it must
                            // itself be lowercase to match anything. No key is built from it, so
                            // entries of any type with that name are gathered.
                            string sFlashKey = cStringsBrowserCleaner._Browser.OPERA_FLASH_PLAYER_NAME;

                            // Every list is scanned, not a single key, because entries with the
                            // same name but different types sit under different keys.
                            foreach (KeyValuePair<string, List<cAddonDetailOpera>> diOperaAddons in m_OperaAddonList)
                            {
                                foreach (cAddonDetailOpera oAddonDetaill in diOperaAddons.Value)
                                {
                                    if (oAddonDetaill.Name.ToLower() == sFlashKey)
                                    {
                                        oFlashOperaAddonList.Add(oAddonDetaill);
                                    }
                                }
                            }

                            if (oFlashOperaAddonList.Count > 0)
                            {
                                // The first Flash entry becomes the selected one. Each later entry
                                // is compared with the current selection by the file version read
                                // from its path on disk.
                                cAddonDetailOpera oSelectPlugin = null;
                                foreach (cAddonDetailOpera oAddonDetaill in oFlashOperaAddonList)
                                {
                                    if (oSelectPlugin != null)
                                    {
                                        FileVersionInfo oSelectPluginFileVersionInfo = null;
                                        // A missing file leaves its version info null, and the
                                        // comparison below is then skipped, so that entry is
                                        // neither selected nor marked for deletion.
                                        if (System.IO.File.Exists(oSelectPlugin.Path) == true)
                                        {
                                            oSelectPluginFileVersionInfo = FileVersionInfo.GetVersionInfo(oSelectPlugin.Path);
                                        }

                                        FileVersionInfo oCurrentpluginFileVersionInfo = null;
                                        if (System.IO.File.Exists(oAddonDetaill.Path) == true)
                                        {
                                            oCurrentpluginFileVersionInfo = FileVersionInfo.GetVersionInfo(oAddonDetaill.Path);
                                        }

                                        if (oSelectPluginFileVersionInfo != null && oCurrentpluginFileVersionInfo != null)
                                        {
                                            if ((oCurrentpluginFileVersionInfo.FileMajorPart > oSelectPluginFileVersionInfo.FileMajorPart) ||
                                                (oCurrentpluginFileVersionInfo.FileMajorPart == oSelectPluginFileVersionInfo.FileMajorPart && oCurrentpluginFileVersionInfo.FileMinorPart > oSelectPluginFileVersionInfo.FileMinorPart) ||
                                                (oCurrentpluginFileVersionInfo.FileMajorPart == oSelectPluginFileVersionInfo.FileMajorPart && oCurrentpluginFileVersionInfo.FileMinorPart == oSelectPluginFileVersionInfo.FileMinorPart && oCurrentpluginFileVersionInfo.FileBuildPart > oSelectPluginFileVersionInfo.FileBuildPart) ||
                                                (oCurrentpluginFileVersionInfo.FileMajorPart == oSelectPluginFileVersionInfo.FileMajorPart && oCurrentpluginFileVersionInfo.FileMinorPart == oSelectPluginFileVersionInfo.FileMinorPart && oCurrentpluginFileVersionInfo.FileBuildPart == oSelectPluginFileVersionInfo.FileBuildPart && oCurrentpluginFileVersionInfo.FilePrivatePart > oSelectPluginFileVersionInfo.FilePrivatePart)
                                                )
                                            {
                                                oDeletePluginsList.Add(oSelectPlugin);
                                                oSelectPlugin = oAddonDetaill;
                                            }
                                            else if (oCurrentpluginFileVersionInfo.FileMajorPart != oSelectPluginFileVersionInfo.FileMajorPart ||
                                                     oCurrentpluginFileVersionInfo.FileMinorPart != oSelectPluginFileVersionInfo.FileMinorPart ||
                                                     oCurrentpluginFileVersionInfo.FileBuildPart != oSelectPluginFileVersionInfo.FileBuildPart ||
                                                     oCurrentpluginFileVersionInfo.FilePrivatePart != oSelectPluginFileVersionInfo.FilePrivatePart
                                                    )
                                            {
                                                oDeletePluginsList.Add(oAddonDetaill);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Only the first entry is taken without a comparison;
                                        // every later one goes through the branch above.
                                        oSelectPlugin = oAddonDetaill;
                                    }
                                }

                            }

                            // Removes each marked detail from whichever lists hold it. Emptied
                            // keys are only collected inside the loop and removed afterwards,
                            // because removing from m_OperaAddonList while enumerating it would
                            // throw InvalidOperationException.
                            if (oDeletePluginsList.Count > 0)
                            {
                                List<string> lKeyList = new List<string>();

                                foreach (cAddonDetailOpera oDeletePlugin in oDeletePluginsList)
                                {
                                    foreach (KeyValuePair<string, List<cAddonDetailOpera>> diOperaAddons in m_OperaAddonList)
                                    {
                                        if (diOperaAddons.Value.Contains(oDeletePlugin) == true)
                                        {
                                            // Removing from the inner list is allowed during the
                                            // dictionary's enumeration, because the dictionary
                                            // itself is not changed by it.
                                            diOperaAddons.Value.Remove(oDeletePlugin);
                                        }

                                        // This check runs for every key on every pass, so one key
                                        // can be collected more than once; Dictionary.Remove just
                                        // returns false for a key that is already gone.
                                        if (diOperaAddons.Value.Count == 0)
                                        {
                                            lKeyList.Add(diOperaAddons.Key);
                                        }
                                    }
                                }

                                if (lKeyList.Count > 0)
                                {
                                    foreach (string sKey in lKeyList)
                                    {
                                        m_OperaAddonList.Remove(sKey);
                                    }
                                }
                            }
                        }
                    }
                }

                oOpera.Dispose();
                oOpera = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_LIST_OPERA_ADDON, ex.Message);
            }
        }

        /// <summary>
        /// Same grouping and counting as the IE handler. The name-and-type lists it builds are what
        /// the Flash pruning in ListOperaAddons searches through.
        /// </summary>
        void oOpera_AddonFoundProgress(cAddonDetailOpera oAddonDetailOpera)
        {
            try
            {
                string sKey = this.GetKeyFromNameAndType(oAddonDetailOpera.Name, oAddonDetailOpera.Type);

                if (m_OperaAddonList.ContainsKey(sKey))
                {
                    m_OperaAddonList[sKey].Add(oAddonDetailOpera);
                }
                else
                {
                    List<cAddonDetailOpera> oList = new List<cAddonDetailOpera>();
                    oList.Add(oAddonDetailOpera);
                    m_OperaAddonList.Add(sKey, oList);
                }

                this.m_TotalAddonFound++;
                if (AddonFoundProgress != null)
                    AddonFoundProgress(this.m_TotalAddonFound);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_OPERA_ADDON_FOUND_PROGRESS, ex.Message);
            }
        }


        /// <summary>
        /// Same flow as the other List methods. In addition, it copies AllExtensionsDisabledFromTop
        /// from the helper once listing is done, and only when Safari is installed.
        /// </summary>
        private void ListSafariAddons()
        {
            try
            {
                m_SafariAddonList = new Dictionary<string, List<cAddonDetailSafari>>();

                cSafari oSafari = new cSafari();
                if (oSafari.Installed == true)
                {
                    oSafari.AddonFoundProgress += new cSafari.delAddonFoundProgress(oSafari_AddonFoundProgress);
                    oSafari.ListAddon();

                    this.m_AllExtensionsDisabledFromTopSafari = oSafari.AllExtensionsDisabledFromTop;
                }

                oSafari.Dispose();
                oSafari = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_LIST_SAFARI_ADDON, ex.Message);
            }
        }

        /// <summary>
        /// Same grouping and counting as the IE handler. Safari details carry a bundle directory
        /// name that DisableSafariAddon later uses for extensions.
        /// </summary>
        void oSafari_AddonFoundProgress(cAddonDetailSafari oAddonDetailSafari)
        {
            try
            {
                string sKey = this.GetKeyFromNameAndType(oAddonDetailSafari.Name, oAddonDetailSafari.Type);

                if (m_SafariAddonList.ContainsKey(sKey))
                {
                    m_SafariAddonList[sKey].Add(oAddonDetailSafari);
                }
                else
                {
                    List<cAddonDetailSafari> oList = new List<cAddonDetailSafari>();
                    oList.Add(oAddonDetailSafari);
                    m_SafariAddonList.Add(sKey, oList);
                }

                this.m_TotalAddonFound++;
                if (AddonFoundProgress != null)
                    AddonFoundProgress(this.m_TotalAddonFound);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_SAFARI_ADDON_FOUND_PROGRESS, ex.Message);
            }
        }

        /// <summary>
        /// Reads the start page of the default browser only, as chosen by GetDefaultBrowser. It
        /// returns an empty string when no default is recognised, when that browser is not
        /// installed or its process is running, or when an exception is logged.
        /// </summary>
        public string GetHomePage()
        {
            string sHomePageUrl = string.Empty;
            try
            {
                enumBrowser oDefaultBrowser = GetDefaultBrowser();
                switch (oDefaultBrowser)
                {
                    case enumBrowser.InternetExplorer:
                        cInternetExplorer oInternetExplorer = new cInternetExplorer();
                        if (oInternetExplorer.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.IE_PROCESS_NAME) == false)
                        {
                            sHomePageUrl = oInternetExplorer.GetStartPageUrl();
                        }

                        oInternetExplorer.Dispose();
                        oInternetExplorer = null;
                        break;
                    case enumBrowser.Firefox:
                        cFireFox oFirefox = new cFireFox();
                        if (oFirefox.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.FF_PROCESS_NAME) == false)
                        {
                            sHomePageUrl = oFirefox.GetStartPageUrl();
                        }

                        oFirefox.Dispose();
                        oFirefox = null;
                        break;
                    case enumBrowser.GoogleChrome:
                        cGoogleChrome oChrome = new cGoogleChrome();
                        if (oChrome.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.CHROME_PROCESS_NAME) == false)
                        {
                            sHomePageUrl = oChrome.GetStartPageUrl();
                        }

                        oChrome.Dispose();
                        oChrome = null;
                        break;
                    case enumBrowser.Opera:
                        cOpera oOpera = new cOpera();
                        if (oOpera.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.OPERA_PROCESS_NAME) == false)
                        {
                            sHomePageUrl = oOpera.GetStartPageUrl();
                        }

                        oOpera.Dispose();
                        oOpera = null;
                        break;
                    case enumBrowser.Safari:
                        cSafari oSafari = new cSafari();
                        if (oSafari.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.SAFARI_PROCESS_NAME) == false)
                        {
                            sHomePageUrl = oSafari.GetStartPageUrl();
                        }

                        oSafari.Dispose();
                        oSafari = null;
                        break;
                    // No default browser was recognised, so no helper is created and the empty URL
                    // is returned.
                    case enumBrowser.None:
                        break;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_GET_HOME_PAGE, ex.Message);
            }
            return sHomePageUrl;
        }

        /// <summary>
        /// Uses the same default-browser dispatch as GetHomePage. The out key starts empty and is
        /// set only by the chosen helper. The dictionary is returned only when it has at least one
        /// entry and is null otherwise, so callers must test for null rather than for a count of
        /// zero.
        /// </summary>
        public Dictionary<string, cSearchengineDetail> GetSearchEngines(out string sDefaultSearchEngineKey)
        {
            Dictionary<string, cSearchengineDetail> oEngines = new Dictionary<string, cSearchengineDetail>();
            sDefaultSearchEngineKey = string.Empty;

            try
            {
                enumBrowser oDefaultBrowser = GetDefaultBrowser();
                switch (oDefaultBrowser)
                {
                    case enumBrowser.InternetExplorer:
                        cInternetExplorer oInternetExplorer = new cInternetExplorer();
                        if (oInternetExplorer.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.IE_PROCESS_NAME) == false)
                        {
                            oEngines = oInternetExplorer.GetSearchEngines(out sDefaultSearchEngineKey);
                        }

                        oInternetExplorer.Dispose();
                        oInternetExplorer = null;
                        break;
                    case enumBrowser.Firefox:
                        cFireFox oFirefox = new cFireFox();
                        if (oFirefox.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.FF_PROCESS_NAME) == false)
                        {
                            oEngines = oFirefox.GetSearchEngines(out sDefaultSearchEngineKey);
                        }

                        oFirefox.Dispose();
                        oFirefox = null;
                        break;
                    case enumBrowser.GoogleChrome:
                        cGoogleChrome oChrome = new cGoogleChrome();
                        if (oChrome.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.CHROME_PROCESS_NAME) == false)
                        {
                            oEngines = oChrome.GetSearchEngines(out sDefaultSearchEngineKey);
                        }

                        oChrome.Dispose();
                        oChrome = null;
                        break;
                    case enumBrowser.Opera:
                        cOpera oOpera = new cOpera();
                        if (oOpera.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.OPERA_PROCESS_NAME) == false)
                        {
                            oEngines = oOpera.GetSearchEngines(out sDefaultSearchEngineKey);
                        }

                        oOpera.Dispose();
                        oOpera = null;
                        break;
                    case enumBrowser.Safari:
                        cSafari oSafari = new cSafari();
                        if (oSafari.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.SAFARI_PROCESS_NAME) == false)
                        {
                            oEngines = oSafari.GetSearchEngines(out sDefaultSearchEngineKey);
                        }

                        oSafari.Dispose();
                        oSafari = null;
                        break;
                    case enumBrowser.None:
                        break;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_GET_SEARCH_ENGINES, ex.Message);
            }

            // Both a null result and an empty result from the helper become null here; the out key
            // may still have been set by the helper.
            if (oEngines != null && oEngines.Count > 0)
                return oEngines;

            return null;
        }

        /// <summary>
        /// Unlike the getters, this applies the URL to every installed browser that is not running,
        /// in the order IE, Firefox, Chrome, Opera, Safari. Each attempt overwrites the flag, so
        /// the returned value is the outcome of the last browser tried. It is false when no browser
        /// was tried or when an exception was logged before any attempt succeeded.
        /// </summary>
        public bool SetHomePage(string sHomePageUrl)
        {
            bool bfl_SetHomePage = false;

            try
            {
                cInternetExplorer oInternetExplorer = new cInternetExplorer();
                if (oInternetExplorer.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.IE_PROCESS_NAME) == false)
                {
                    bfl_SetHomePage = oInternetExplorer.SetStartPageUrl(sHomePageUrl);
                }

                oInternetExplorer.Dispose();
                oInternetExplorer = null;

                cFireFox oFirefox = new cFireFox();
                if (oFirefox.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.FF_PROCESS_NAME) == false)
                {
                    bfl_SetHomePage = oFirefox.SetStartPageUrl(sHomePageUrl);
                }

                oFirefox.Dispose();
                oFirefox = null;

                cGoogleChrome oChrome = new cGoogleChrome();
                if (oChrome.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.CHROME_PROCESS_NAME) == false)
                {
                    bfl_SetHomePage = oChrome.SetStartPageUrl(sHomePageUrl);
                }

                oChrome.Dispose();
                oChrome = null;

                cOpera oOpera = new cOpera();
                if (oOpera.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.OPERA_PROCESS_NAME) == false)
                {
                    bfl_SetHomePage = oOpera.SetStartPageUrl(sHomePageUrl);
                }

                oOpera.Dispose();
                oOpera = null;

                cSafari oSafari = new cSafari();
                if (oSafari.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.SAFARI_PROCESS_NAME) == false)
                {
                    bfl_SetHomePage = oSafari.SetStartPageUrl(sHomePageUrl);
                }

                oSafari.Dispose();
                oSafari = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_SET_HOME_PAGE, ex.Message);
            }
            return bfl_SetHomePage;
        }

        /// <summary>
        /// Same fan-out and return rule as SetHomePage, passing the search engine text to each
        /// helper's SetSearchEngine. Running browsers are skipped without being reported.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngine)
        {
            bool bfl_SetSearchEngine = false;

            try
            {
                cInternetExplorer oInternetExplorer = new cInternetExplorer();
                if (oInternetExplorer.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.IE_PROCESS_NAME) == false)
                {
                    bfl_SetSearchEngine = oInternetExplorer.SetSearchEngine(sSearchEngine);
                }

                oInternetExplorer.Dispose();
                oInternetExplorer = null;

                cFireFox oFirefox = new cFireFox();
                if (oFirefox.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.FF_PROCESS_NAME) == false)
                {
                    bfl_SetSearchEngine = oFirefox.SetSearchEngine(sSearchEngine);
                }

                oFirefox.Dispose();
                oFirefox = null;

                cGoogleChrome oChrome = new cGoogleChrome();
                if (oChrome.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.CHROME_PROCESS_NAME) == false)
                {
                    bfl_SetSearchEngine = oChrome.SetSearchEngine(sSearchEngine);
                }

                oChrome.Dispose();
                oChrome = null;

                cOpera oOpera = new cOpera();
                if (oOpera.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.OPERA_PROCESS_NAME) == false)
                {
                    bfl_SetSearchEngine = oOpera.SetSearchEngine(sSearchEngine);
                }

                oOpera.Dispose();
                oOpera = null;

                cSafari oSafari = new cSafari();
                if (oSafari.Installed == true && cBrowserCleanerGlobal.IsProcessRunning(cStringsBrowserCleaner._Browser.SAFARI_PROCESS_NAME) == false)
                {
                    bfl_SetSearchEngine = oSafari.SetSearchEngine(sSearchEngine);
                }

                oSafari.Dispose();
                oSafari = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_SET_SEARCH_ENGINE, ex.Message);
            }

            return bfl_SetSearchEngine;
        }

        /// <summary>
        /// Disable addons. So there are function for all browsers
        /// If want to disable key from all browser than set key in all browser disable function
        /// </summary>
        public bool DisableAddon(string sName, string sType)
        {
            // Each per-browser Disable method catches and logs its own exceptions, so this flag
            // turns true once the key is built, whether or not anything was removed.
            bool bfl_DisableAddon = false;

            try
            {
                // The key is rebuilt from sName and sType, so sType must equal the type text
                // GetEnumDescription produced during listing; the letter case of either part does
                // not matter.
                string sKey = GetKeyFromNameAndType(sName, sType);

                // Every browser is tried with the same key, so an add-on with this name and type
                // is removed from each browser whose list holds it.
                this.DisableIEAddon(sKey);
                this.DisableFFAddon(sKey);
                this.DisableGCAddon(sKey);
                this.DisableOperaAddon(sKey);
                this.DisableSafariAddon(sKey);

                bfl_DisableAddon = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_DISABLE_ADDON, ex.Message);
            }
            return bfl_DisableAddon;
        }

        /// <summary>
        /// Deletes every IE entry filed under the key, using the helper call that matches its type
        /// and passing the add-on Id. Only entries whose delete returns true leave the list and
        /// lower the total, and the key disappears once its list is empty. Example: three entries
        /// where two deletes succeed lower the total by two and leave the key with one entry.
        /// </summary>
        private void DisableIEAddon(string sKey)
        {
            try
            {
                // A key absent from the IE list, for example one that names a Firefox add-on, does
                // nothing here and creates no helper.
                if (m_IEAddonList.ContainsKey(sKey))
                {
                    List<cAddonDetailIE> oSelectAddonList = m_IEAddonList[sKey];
                    cInternetExplorer oInternetExplorer = new cInternetExplorer();
                    List<cAddonDetailIE> oRemoveAddonDetail = new List<cAddonDetailIE>();

                    foreach (cAddonDetailIE oAddonDetail in oSelectAddonList)
                    {
                        // AddonTypeNone, and any type without a case here, is skipped and stays in
                        // the list.
                        switch (oAddonDetail.Type)
                        {
                            case enumAddonType.AddonTypeActiveX:
                                if (oInternetExplorer.DeleteActiveX(oAddonDetail.Id) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypeBho:
                                if (oInternetExplorer.DeleteBho(oAddonDetail.Id) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypeExtension:
                                if (oInternetExplorer.DeleteExtension(oAddonDetail.Id) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypeToolbar:
                                if (oInternetExplorer.DeleteToolbar(oAddonDetail.Id) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypeNone:
                                break;
                        }
                    }

                    // Entries are removed after the loop, because changing oSelectAddonList inside
                    // its own foreach would throw InvalidOperationException.
                    int iDecreaseCount = oRemoveAddonDetail.Count;
                    foreach (cAddonDetailIE oAddonDetail in oRemoveAddonDetail)
                    {
                        oSelectAddonList.Remove(oAddonDetail);
                    }

                    // The key is dropped only when every entry under it was deleted, so a partly
                    // failed disable can be retried with the same key.
                    if (oSelectAddonList.Count == 0)
                        m_IEAddonList.Remove(sKey);

                    this.m_TotalAddonFound -= iDecreaseCount;

                    oInternetExplorer.Dispose();
                    oInternetExplorer = null;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_DISABLE_IE_ADDON, ex.Message);
            }
        }

        /// <summary>
        /// Same bookkeeping as DisableIEAddon. Firefox extensions are removed by Id and path,
        /// plugins by path alone, and entries of any other type are left untouched.
        /// </summary>
        private void DisableFFAddon(string sKey)
        {
            try
            {
                if (m_FFAddonList.ContainsKey(sKey))
                {
                    List<cAddonDetailFF> oSelectAddonList = m_FFAddonList[sKey];
                    cFireFox oFirefox = new cFireFox();
                    List<cAddonDetailFF> oRemoveAddonDetail = new List<cAddonDetailFF>();

                    foreach (cAddonDetailFF oAddonDetail in oSelectAddonList)
                    {
                        string sId = oAddonDetail.Id;
                        string sPath = oAddonDetail.Path;

                        switch (oAddonDetail.Type)
                        {
                            case enumAddonType.AddonTypeExtension:
                                if (oFirefox.RemoveExtensions(sId, sPath) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypePlugin:
                                if (oFirefox.RemovePlugins(sPath) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                        }
                    }

                    // Only successful removals reduce the total and the list; the entries that
                    // failed remain visible to GetXmlOfAddons.
                    int iDecreaseCount = oRemoveAddonDetail.Count;
                    foreach (cAddonDetailFF oAddonDetail in oRemoveAddonDetail)
                    {
                        oSelectAddonList.Remove(oAddonDetail);
                    }

                    if (oSelectAddonList.Count == 0)
                        m_FFAddonList.Remove(sKey);

                    this.m_TotalAddonFound -= iDecreaseCount;

                    oFirefox.Dispose();
                    oFirefox = null;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_FF_ADDON_DISABLE, ex.Message);
            }
        }

        /// <summary>
        /// Same bookkeeping as DisableIEAddon. Extensions and apps both go through
        /// RemoveChromeExtensions, using the detail's Key and Path. Plugins are removed by path,
        /// name and version.
        /// </summary>
        private void DisableGCAddon(string sKey)
        {
            try
            {
                if (m_GoogleChromeAddonList.ContainsKey(sKey))
                {
                    List<cAddonDetailGoogleChrome> oSelectAddonList = m_GoogleChromeAddonList[sKey];
                    cGoogleChrome oChrome = new cGoogleChrome();
                    List<cAddonDetailGoogleChrome> oRemoveAddonDetail = new List<cAddonDetailGoogleChrome>();

                    foreach (cAddonDetailGoogleChrome oAddonDetail in oSelectAddonList)
                    {
                        string sPath = oAddonDetail.Path;
                        string sExtensionKey = oAddonDetail.Key;

                        switch (oAddonDetail.Type)
                        {
                            case enumAddonType.AddonTypeExtension:
                                if (oChrome.RemoveChromeExtensions(sExtensionKey , sPath) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypeApps:
                                if (oChrome.RemoveChromeExtensions(sExtensionKey, sPath) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypePlugin:
                                if (oChrome.RemoveChromePlugins(sPath, oAddonDetail.Name , oAddonDetail.Version) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                        }
                    }

                    // Entries are removed after the loop for the same enumeration reason as in
                    // DisableIEAddon.
                    int iDecreaseCount = oRemoveAddonDetail.Count;
                    foreach (cAddonDetailGoogleChrome oAddonDetail in oRemoveAddonDetail)
                    {
                        oSelectAddonList.Remove(oAddonDetail);
                    }

                    if (oSelectAddonList.Count == 0)
                        m_GoogleChromeAddonList.Remove(sKey);

                    this.m_TotalAddonFound -= iDecreaseCount;

                    oChrome.Dispose();
                    oChrome = null;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_GC_ADDON_DISABLE, ex.Message);
            }
        }

        /// <summary>
        /// Same bookkeeping as DisableIEAddon. Opera extensions are removed by Id, while widgets
        /// and plugins are removed by path.
        /// </summary>
        private void DisableOperaAddon(string sKey)
        {
            try
            {
                if (m_OperaAddonList.ContainsKey(sKey))
                {
                    List<cAddonDetailOpera> oSelectAddonList = m_OperaAddonList[sKey];
                    cOpera oOpera = new cOpera();
                    List<cAddonDetailOpera> oRemoveAddonDetail = new List<cAddonDetailOpera>();

                    foreach (cAddonDetailOpera oAddonDetail in oSelectAddonList)
                    {
                        string sId = oAddonDetail.Id;
                        string sPath = oAddonDetail.Path;

                        switch (oAddonDetail.Type)
                        {
                            case enumAddonType.AddonTypeExtension:
                                if (oOpera.RemoveOperaExtensions(sId) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypeWidget:
                                if (oOpera.RemoveWidgets(sPath) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypePlugin:
                                if (oOpera.RemovePlugins(sPath) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                        }
                    }

                    // Entries are removed after the loop for the same enumeration reason as in
                    // DisableIEAddon.
                    int iDecreaseCount = oRemoveAddonDetail.Count;
                    foreach (cAddonDetailOpera oAddonDetail in oRemoveAddonDetail)
                    {
                        oSelectAddonList.Remove(oAddonDetail);
                    }

                    if (oSelectAddonList.Count == 0)
                        m_OperaAddonList.Remove(sKey);

                    this.m_TotalAddonFound -= iDecreaseCount;

                    oOpera.Dispose();
                    oOpera = null;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_OPERA_ADDON_DISABLE, ex.Message);
            }
        }

        /// <summary>
        /// Same bookkeeping as DisableIEAddon. Extensions are removed by bundle directory name.
        /// Plugins go through DisableSafariPlugin, which takes no argument, so it is called once
        /// for each plugin entry under the key, and each call's result decides whether that entry
        /// is removed.
        /// </summary>
        private void DisableSafariAddon(string sKey)
        {
            try
            {
                if (m_SafariAddonList.ContainsKey(sKey))
                {
                    List<cAddonDetailSafari> oSelectAddonList = m_SafariAddonList[sKey];
                    cSafari oSafari = new cSafari();
                    List<cAddonDetailSafari> oRemoveAddonDetail = new List<cAddonDetailSafari>();

                    foreach (cAddonDetailSafari oAddonDetail in oSelectAddonList)
                    {
                        string sBundleDirectoryName = oAddonDetail.BundleDirectoryName;

                        switch (oAddonDetail.Type)
                        {
                            case enumAddonType.AddonTypeExtension:
                                if (oSafari.RemoveSafariExtensions(sBundleDirectoryName) == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                            case enumAddonType.AddonTypePlugin:

                                if (oSafari.DisableSafariPlugin() == true)
                                {
                                    oRemoveAddonDetail.Add(oAddonDetail);
                                }
                                break;
                        }
                    }

                    // Entries are removed after the loop for the same enumeration reason as in
                    // DisableIEAddon.
                    int iDecreaseCount = oRemoveAddonDetail.Count;
                    foreach (cAddonDetailSafari oAddonDetail in oRemoveAddonDetail)
                    {
                        oSelectAddonList.Remove(oAddonDetail);
                    }

                    if (oSelectAddonList.Count == 0)
                        m_SafariAddonList.Remove(sKey);

                    this.m_TotalAddonFound -= iDecreaseCount;

                    oSafari.Dispose();
                    oSafari = null;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_SAFARI_ADDON_DISABLE, ex.Message);
            }
        }

        /// <summary>
        /// Finds the default browser from the registry entries named by the FILE_HTM constants and
        /// maps the handler's executable name to enumBrowser. It returns None when nothing is
        /// found, when the name is not recognised, or when an exception is logged.
        /// </summary>
        public enumBrowser GetDefaultBrowser()
        {
            enumBrowser oDefaultBrowser = enumBrowser.None;

            try
            {
                string sDefaultBrowser = string.Empty;
                // Windows versions with a major version below 6 take the HKEY_CLASSES_ROOT path
                // alone. Later versions try the per-user ProgID first.
                if (Environment.OSVersion.Version.Major < 6)
                {
                    RegistryKey oRegistrySubKey = Registry.ClassesRoot.OpenSubKey(cStringsBrowserCleaner._Browser.FILE_HTM_PATH);
                    if (oRegistrySubKey != null)
                    {
                        // Read with an empty value name from the FILE_HTM_PATH key.
                        sDefaultBrowser = cBrowserCleanerGlobal.GetValueOfRegistryKey(oRegistrySubKey, string.Empty);
                        oRegistrySubKey.Close();
                        oRegistrySubKey = null;
                    }
                }
                else
                {
                    // When this per-user key exists, its PROG_ID value is formatted into
                    // FILE_HTM_OF_PROGID_PATH, and that key under HKEY_CLASSES_ROOT supplies the
                    // command text. When the per-user key is absent, FILE_EXT_HTM is read instead.
                    RegistryKey oRegistrySubKey = Registry.CurrentUser.OpenSubKey(cStringsBrowserCleaner._Browser.FILE_HTM_DEFAULT_REG_PATH);
                    if (oRegistrySubKey != null)
                    {
                        string sProgID = cBrowserCleanerGlobal.GetValueOfRegistryKey(oRegistrySubKey, cStringsBrowserCleaner._Browser.PROG_ID);

                        // The user key only names the ProgID; the command text itself is read from
                        // HKEY_CLASSES_ROOT under the path built from it.
                        RegistryKey oRegistrySubKeyProgID = Registry.ClassesRoot.OpenSubKey(string.Format(cStringsBrowserCleaner._Browser.FILE_HTM_OF_PROGID_PATH, sProgID));
                        if (oRegistrySubKeyProgID != null)
                        {
                            sDefaultBrowser = cBrowserCleanerGlobal.GetValueOfRegistryKey(oRegistrySubKeyProgID, string.Empty);
                            oRegistrySubKeyProgID.Close();
                            oRegistrySubKeyProgID = null;
                        }

                        oRegistrySubKey.Close();
                        oRegistrySubKey = null;
                    }
                    else
                    {
                        RegistryKey oSubKey = Registry.ClassesRoot.OpenSubKey(cStringsBrowserCleaner._Browser.FILE_EXT_HTM);
                        if (oSubKey != null)
                        {
                            sDefaultBrowser = cBrowserCleanerGlobal.GetValueOfRegistryKey(oSubKey, string.Empty);
                            oSubKey.Close();
                            oSubKey = null;
                        }
                    }
                }

                //Remove Start " and End "
                //Example : "C:\PROGRA~2\MOZILL~1\firefox.exe" -osint -url "%1"
                string sPattern = cStringsBrowserCleaner._Browser.PATTERN_AND_SPLIT;
                // If the pattern does not match, the command text is used as it is read.
                Match oBrowserPathMatch = Regex.Match(sDefaultBrowser, sPattern, RegexOptions.IgnoreCase);
                if (oBrowserPathMatch != null && string.IsNullOrEmpty(oBrowserPathMatch.Value) == false && oBrowserPathMatch.Groups.Count > 0)
                {
                    // Group 1 is taken as the executable path, as in the example above.
                    sDefaultBrowser = oBrowserPathMatch.Groups[1].Value;
                }

                if (string.IsNullOrEmpty(sDefaultBrowser) == false)
                {
                    // Only the file name without its extension is compared, lowercased, so neither
                    // the folder nor the letter case matters: the example command above yields
                    // "firefox". The *_NAME constants are compared against this lowercased value,
                    // so they must be lowercase to match.
                    string sBrowser = System.IO.Path.GetFileNameWithoutExtension(sDefaultBrowser);
                    if (string.IsNullOrEmpty(sBrowser) == false)
                        sBrowser = sBrowser.ToLower();

                    if (string.IsNullOrEmpty(sBrowser) == false)
                    {
                        if (sBrowser == cStringsBrowserCleaner._Browser.IE_NAME)
                        {
                            oDefaultBrowser = enumBrowser.InternetExplorer;
                        }
                        else if (sBrowser == cStringsBrowserCleaner._Browser.FF_NAME)
                        {
                            oDefaultBrowser = enumBrowser.Firefox;
                        }
                        else if (sBrowser == cStringsBrowserCleaner._Browser.CHROME_NAME)
                        {
                            oDefaultBrowser = enumBrowser.GoogleChrome;
                        }
                        else if (sBrowser == cStringsBrowserCleaner._Browser.OPERA_NAME)
                        {
                            oDefaultBrowser = enumBrowser.Opera;
                        }
                        else if (sBrowser == cStringsBrowserCleaner._Browser.SAFARI_NAME)
                        {
                            oDefaultBrowser = enumBrowser.Safari;
                        }
                        else
                        {
                            oDefaultBrowser = enumBrowser.None;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_GET_DEFAULT_BROWSER, ex.Message);
            }

            return oDefaultBrowser;
        }

        /// <summary>
        /// Serialises the current dictionaries to an indented UTF-8 XML string: a root element, an
        /// optional header with scan and system details, and an ADDONS element with one section per
        /// browser that has entries. Only entries that cBrowserCleanerGlobal.CanAddItemToList
        /// accepts are written, each as a detail node built by WriteAddonDetailXml. Call it after
        /// ListAllAddons. It returns an empty string if an exception is logged.
        /// </summary>
        public string GetXmlOfAddons(bool bAppendHeader)
        {
            string sXML = string.Empty;

            try
            {
                // One CUtils instance serves both the header's system info and the MD5 hashing
                // inside WriteAddonDetailXml.
                ScanEngine.Utils.CUtils oUtils = new ScanEngine.Utils.CUtils();
                string sSystemInfo = oUtils.GetSystemInfo;
                string sUserRegistrationKey = ScanEngine.cGlobal.cRegDetails.Key;

                XmlWriterSettings oXmlSettings = new XmlWriterSettings();
                oXmlSettings.Encoding = Encoding.UTF8;
                oXmlSettings.Indent = true;

                // The XML is built in memory and only turned into a string at the end, so a
                // failure before that point leaves sXML empty.
                System.IO.MemoryStream oMemoryStream = new System.IO.MemoryStream();
                XmlWriter oXmlTextWriter = XmlWriter.Create(oMemoryStream, oXmlSettings);

                // Passing true writes standalone="yes" in the XML declaration.
                oXmlTextWriter.WriteStartDocument(true);
                oXmlTextWriter.WriteStartElement(cXmlStrings.ROOT);

                if (bAppendHeader)
                {
                    oXmlTextWriter.WriteStartElement(cXmlStrings.HEADER);
                    // Local time, formatted with cStringsDateTime.FORMAT1.
                    oXmlTextWriter.WriteElementString(cXmlStrings.SCAN_DATE, DateTime.Now.ToString(cStringsDateTime.FORMAT1));
                    oXmlTextWriter.WriteElementString(cXmlStrings.SYSTEM_REGISTERATION_KEY, sUserRegistrationKey);
                    // This element holds the negation of IsRegistered, written as "True" or
                    // "False" by bool.ToString.
                    oXmlTextWriter.WriteElementString(cXmlStrings.PC_ACTIVATION, (!ScanEngine.cGlobal.cRegDetails.IsRegistered).ToString());
                    oXmlTextWriter.WriteElementString(cXmlStrings.HARDWARE_MODEL, sSystemInfo);
                    // Combines the OS name, the 32-bit or 64-bit text chosen by the platform
                    // check, and the OS version string through the OS_VERSION_BIT format.
                    oXmlTextWriter.WriteElementString(cXmlStrings.OPERATION_SYSTEM, string.Format(cStringsDetail.OS_VERSION_BIT, ScanEngine.Utils.OSInfo.Name, ScanEngine.Core.cWin32APIs.GetPlatform() == ScanEngine.Core.cEnums.Platform.X64 ? cStringsDetail.BIT_64 : cStringsDetail.BIT_32, Environment.OSVersion.VersionString));
                    oXmlTextWriter.WriteElementString(cXmlStrings.PRODUCT_DATABASE_VERSION, ScanEngine.cGlobal.DATABASE_VERSION.ToString());
                    oXmlTextWriter.WriteElementString(cXmlStrings.LANG_ID, System.Globalization.CultureInfo.CurrentCulture.EnglishName);
                    oXmlTextWriter.WriteElementString(cXmlStrings.PRODUCT_NAME, ScanEngine.cGlobal.GetProductNameFromDesc());
                    oXmlTextWriter.WriteElementString(cXmlStrings.COMPANY_NAME, ScanEngine.cGlobal.GetCompanyName());
                    oXmlTextWriter.WriteElementString(cXmlStrings.APPLICATION_VERSION, ScanEngine.cGlobal.GetApplicationVersion());
                    oXmlTextWriter.WriteEndElement();
                }

                // This ADDONS element is always written, even when every browser section below is
                // skipped, so the output always has it.
                oXmlTextWriter.WriteStartElement(cXmlStrings.ADDONS);

                // A browser section is skipped when its dictionary is null (never listed) or
                // empty, so no empty browser elements are written.
                if (this.m_IEAddonList != null && this.m_IEAddonList.Count > 0)
                {
                    oXmlTextWriter.WriteStartElement(cXmlStrings.INTERNET_EXPLORER);

                    foreach (KeyValuePair<string, List<cAddonDetailIE>> diAddons in m_IEAddonList)
                    {
                        foreach (cAddonDetailIE oAddonDetailIE in diAddons.Value)
                        {
                            enumSafeListType oSafeListType;
                            // Each browser section passes its own fixed id string to
                            // CanAddItemToList, together with the entry's type and name. Rejected
                            // entries are left out of the XML but stay in the dictionary.
                            if (cBrowserCleanerGlobal.CanAddItemToList(Convert.ToString(1), oAddonDetailIE.Type, oAddonDetailIE.Name, out oSafeListType) == true)
                            {
                                this.WriteAddonDetailXml(oXmlTextWriter, oAddonDetailIE.Name, oAddonDetailIE.Publisher, oAddonDetailIE.Path, oAddonDetailIE.Type, oAddonDetailIE.Infected, oAddonDetailIE.MalwareName, oUtils);
                            }
                        }
                    }

                    oXmlTextWriter.WriteEndElement();
                }

                if (this.m_FFAddonList != null && this.m_FFAddonList.Count > 0)
                {
                    oXmlTextWriter.WriteStartElement(cXmlStrings.FIRE_FOX);
                    foreach (KeyValuePair<string, List<cAddonDetailFF>> diAddons in m_FFAddonList)
                    {
                        foreach (cAddonDetailFF oAddonDetailFF in diAddons.Value)
                        {
                            enumSafeListType oSafeListType;
                            // Same filter as the IE section, with Firefox's id string.
                            if (cBrowserCleanerGlobal.CanAddItemToList(Convert.ToString(2), oAddonDetailFF.Type, oAddonDetailFF.Name, out oSafeListType) == true)
                            {
                                this.WriteAddonDetailXml(oXmlTextWriter, oAddonDetailFF.Name, oAddonDetailFF.Publisher, oAddonDetailFF.Path, oAddonDetailFF.Type, oAddonDetailFF.Infected, oAddonDetailFF.MalwareName, oUtils);
                            }
                        }
                    }

                    oXmlTextWriter.WriteEndElement();
                }

                if (this.m_GoogleChromeAddonList != null && this.m_GoogleChromeAddonList.Count > 0)
                {
                    oXmlTextWriter.WriteStartElement(cXmlStrings.GOOGLE_CHROME);
                    foreach (KeyValuePair<string, List<cAddonDetailGoogleChrome>> diAddons in m_GoogleChromeAddonList)
                    {
                        foreach (cAddonDetailGoogleChrome oAddonDetailGoogleChrome in diAddons.Value)
                        {
                            enumSafeListType oSafeListType;
                            // Same filter as the IE section, with Chrome's id string.
                            if (cBrowserCleanerGlobal.CanAddItemToList(Convert.ToString(3), oAddonDetailGoogleChrome.Type, oAddonDetailGoogleChrome.Name, out oSafeListType) == true)
                            {
                                this.WriteAddonDetailXml(oXmlTextWriter, oAddonDetailGoogleChrome.Name, oAddonDetailGoogleChrome.Publisher, oAddonDetailGoogleChrome.Path, oAddonDetailGoogleChrome.Type, oAddonDetailGoogleChrome.Infected, oAddonDetailGoogleChrome.MalwareName, oUtils);
                            }
                        }
                    }

                    oXmlTextWriter.WriteEndElement();
                }

                if (this.m_OperaAddonList != null && this.m_OperaAddonList.Count > 0)
                {
                    oXmlTextWriter.WriteStartElement(cXmlStrings.OPERA);
                    foreach (KeyValuePair<string, List<cAddonDetailOpera>> diAddons in m_OperaAddonList)
                    {
                        foreach (cAddonDetailOpera oAddonDetailOpera in diAddons.Value)
                        {
                            enumSafeListType oSafeListType;
                            // Same filter as the IE section, with Opera's id string.
                            if (cBrowserCleanerGlobal.CanAddItemToList(Convert.ToString(4), oAddonDetailOpera.Type, oAddonDetailOpera.Name, out oSafeListType) == true)
                            {
                                this.WriteAddonDetailXml(oXmlTextWriter, oAddonDetailOpera.Name, oAddonDetailOpera.Publisher, oAddonDetailOpera.Path, oAddonDetailOpera.Type, oAddonDetailOpera.Infected, oAddonDetailOpera.MalwareName, oUtils);
                            }
                        }
                    }

                    oXmlTextWriter.WriteEndElement();
                }

                if (this.m_SafariAddonList != null && this.m_SafariAddonList.Count > 0)
                {
                    oXmlTextWriter.WriteStartElement(cXmlStrings.SAFARI);
                    foreach (KeyValuePair<string, List<cAddonDetailSafari>> diAddons in m_SafariAddonList)
                    {
                        foreach (cAddonDetailSafari oAddonDetailSafari in diAddons.Value)
                        {
                            enumSafeListType oSafeListType;
                            if (cBrowserCleanerGlobal.CanAddItemToList(Convert.ToString(5), oAddonDetailSafari.Type, oAddonDetailSafari.Name, out oSafeListType) == true)
                            {
                                // Safari details have no Path here, so the bundle directory name
                                // is written in the path element instead, and it is also what gets
                                // hashed for infected entries.
                                this.WriteAddonDetailXml(oXmlTextWriter, oAddonDetailSafari.Name, oAddonDetailSafari.Publisher, oAddonDetailSafari.BundleDirectoryName, oAddonDetailSafari.Type, oAddonDetailSafari.Infected, oAddonDetailSafari.MalwareName, oUtils);
                            }
                        }
                    }

                    oXmlTextWriter.WriteEndElement();
                }

                // These two calls close the ADDONS element and then the root element; the header
                // was already closed inside its own block.
                oXmlTextWriter.WriteEndElement();
                oXmlTextWriter.WriteEndElement();
                oXmlTextWriter.WriteEndDocument();

                // The writer is flushed before the stream is read, because it buffers output and
                // the bytes would otherwise be incomplete.
                oXmlTextWriter.Flush();
                oMemoryStream.Flush();
                oMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                // The bytes are decoded with UTF-8, matching the encoding set on the writer.
                sXML = System.Text.Encoding.UTF8.GetString(oMemoryStream.ToArray());

                oXmlTextWriter.Close();
                oXmlTextWriter = null;

                oMemoryStream.Close();
                oMemoryStream = null;

                oXmlSettings = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_GET_XML_OF_ADDONS_BY_BOOL, ex.Message);
            }

            return sXML;
        }

        /// <summary>
        /// Writes one detail element with a URL-encoded name, publisher, path and malware name, the
        /// type as its integer enum value, and an infected flag of 1 or 0. An MD5 hash is added
        /// only for infected entries. Errors are logged, and the caller goes on with the next
        /// entry.
        /// </summary>
        private void WriteAddonDetailXml(XmlWriter oXmlTextWriter, string sName, string sPublisher, string sPath, enumAddonType oType, eScanStatus oScanStatus, string sMalwareName, ScanEngine.Utils.CUtils oUtils)
        {
            try
            {
                // The path is lowercased before any output, so a null path throws here, and the
                // detail is skipped with a log entry before any element is opened.
                sPath = sPath.ToLower();
                ScanEngine.Utils.cFileCacheManager oFileCacheManager = new ScanEngine.Utils.cFileCacheManager();
                bool bInfected = false;
                if (oScanStatus == eScanStatus.Infected)
                {
                    bInfected = true;
                }

                oXmlTextWriter.WriteStartElement(cXmlStrings.DETAIL_NODE);
                oXmlTextWriter.WriteElementString(cXmlStrings.NAME, this.GetUrlEncodedString(sName));
                oXmlTextWriter.WriteElementString(cXmlStrings.PUBLISHER, this.GetUrlEncodedString(sPublisher));
                // ValidateFilePath takes the lowercased path by ref and may rewrite it. The
                // possibly rewritten value is the one that gets encoded and hashed.
                oFileCacheManager.ValidateFilePath(ref sPath);
                oXmlTextWriter.WriteElementString(cXmlStrings.PATH, this.GetUrlEncodedString(sPath));
                // Written as the numeric enum value, not as the description text used to build
                // keys.
                oXmlTextWriter.WriteElementString(cXmlStrings.TYPE, Convert.ToString((int)oType));
                oXmlTextWriter.WriteElementString(cXmlStrings.INFECTED, Convert.ToString(bInfected ? 1 : 0));
                oXmlTextWriter.WriteElementString(cXmlStrings.MALWARE_NAME, this.GetUrlEncodedString(sMalwareName));

                string sMd5 = string.Empty;
                // Clean entries get an empty hash element, so every detail node has the same child
                // elements.
                if (bInfected == true)
                {
                    sMd5 = oUtils.getMD5(sPath);
                }

                oXmlTextWriter.WriteElementString(cXmlStrings.HASH_VALUE, sMd5);
                oXmlTextWriter.WriteEndElement();
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog(cStringsBrowserCleaner._Browser.CLASS_NAME, cStringsBrowserCleaner._Browser.FUNCTION_WRITE_ADDON_DETAIL_XML, ex.Message);
            }
        }

        /// <summary>
        /// HttpUtility.UrlEncode turns spaces into '+' and reserved characters into %XX escapes, so
        /// a name such as "A&amp;B Tool" becomes "A%26B+Tool".
        /// </summary>
        private string GetUrlEncodedString(string sText)
        {
            return System.Web.HttpUtility.UrlEncode(sText);
        }
        #endregion
	}
}
