/*
 * Detects an installed browser through its machine-wide uninstall registry entry and, when it is
 * found, lists its add-ons by raising events. The constructor resolves the per-user data folders
 * and reads the install location. It sets Installed only when the launcher executable exists
 * there, and then reads the version and icon. ListAddon is the entry point: GetExtensions raises
 * ShowProgress status updates and runs the extension, widget and plugin scans in order, skipping
 * each one once Stop is set. GetWidgets walks per-user registry subkeys, parses each widget's
 * preferences XML and reports what it finds; exceptions in these methods are logged, not rethrown.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using Xceed.Zip;
using Xceed.FileSystem;

namespace BrowserCleaner
{
    public partial class cOpera : IDisposable
    {
        /// <summary>
        /// Install folder taken from the uninstall entry's InstallLocation value; it stays empty
        /// when the key or the value is missing.
        /// </summary>
        string _absolutePath;
        List<String> _extensionDataItems;
        private bool _stop;
        /// <summary>
        /// _installed is assigned only in the constructor, so Installed is fixed for the lifetime
        /// of an instance.
        /// </summary>
        bool _installed, _saveCpyToBackUpDir;
        private string _exePath;
        private string _opPath;
        private string _operaSystemPath;
        private System.Drawing.Icon _applicationIcon;
        private string _operaVersion;
        /// <summary>
        /// Backing field for AllPluginsDisabledFromTop; the property only stores and returns it.
        /// </summary>
        private bool _mgr;
        private List<string> _extensionList;
        private List<string> _pluginList;
        private Dictionary<int, int> _pluginIndexMap;

        public bool AllPluginsDisabledFromTop
        {
            get { return _mgr; }
            set { _mgr = value; }
        }


        /// <summary>
        /// Maps locale codes in underscore form such as "de_DE" to display names; it holds entries
        /// only when the browser was found installed.
        /// </summary>
        Dictionary<string, string> dicRegionLanguageList;


        public string OperaVersion
        {
            get { return _operaVersion; }
        }

        /// <summary>
        /// Every status update in one scan passes the same cProgressEventArg instance, with only
        /// CustomStatus changed between raises.
        /// </summary>
        public event delShowProgress ShowProgress;
        public event delItemFoundProgress ExtensionFoundProgress;
        public event delItemFoundProgress WidgetFoundProgress;
        public event delItemFoundProgress PluginFoundProgress;
        public event delAddonFoundProgress AddonFoundProgress;


        #region "Constructor / Deconstructor
        public cOpera()
        {
            this._absolutePath = string.Empty;
            this._extensionDataItems = new List<String>();
            this._operaSystemPath = string.Empty;
            this._opPath = string.Empty;
            this._exePath = string.Empty;
            this._operaVersion = string.Empty;
            this.dicRegionLanguageList = new Dictionary<string, string>();
            try
            {
                // Both vendor folders are computed before the registry check, so they are set even
                // when the browser is not installed.
                this._operaSystemPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Opera Software");
                this._opPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Opera Software");

                // Sets the zip library's static license key for the whole process when an instance
                // is constructed.
                Xceed.Zip.Licenser.LicenseKey = @"<XCEED_ZIP_LICENSE_KEY>";

                // The key is opened read-only; when it is absent, rkey is null and the instance
                // stays with empty paths, no version and Installed false.
                Microsoft.Win32.RegistryKey rkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Opera Stable", false);
                if (rkey != null)
                {
                    this._absolutePath = GetValueOfRegistryKey(rkey, "InstallLocation");

                    string sOperaApp = Path.Combine(this._absolutePath, @"launcher.exe");

                    // Check if it is already installed
                    if (!this._installed)
                    {
                        // Installed depends on the launcher executable existing in the install
                        // folder, not just on the registry entry being present.
                        this._installed = File.Exists(sOperaApp);
                    }

                    if (this._installed)
                    {
                        // The version is the launcher file's ProductVersion property, read through
                        // the shared helper.
                        this._operaVersion = cBrowserCleanerGlobal.getPropertyFromFile(sOperaApp, "ProductVersion");
                        this._applicationIcon = cIcon.GetIcon(sOperaApp, cIcon.IconSize.Small);
                        // The language table is filled only here, so a non-installed instance
                        // keeps the empty dictionary created above.
                        this.InitializeRegionLanguageList();
                    }

                    rkey.Close();
                }
                rkey = null;
            }
            catch (Exception exp)
            {
                // Fields keep whatever was assigned before the exception; for example, if the icon
                // lookup throws after _installed became true, Installed still reports true.
                cBrowserCleanerGlobal.oLogger.WriteLog("Browser", "Opera - Error ", exp.Message);
            }
        }


        private void InitializeRegionLanguageList()
        {
            try
            {
                // A fresh dictionary is created on each call, so calling this again cannot throw a
                // duplicate-key error from Add.
                dicRegionLanguageList = new Dictionary<string, string>();
                dicRegionLanguageList.Add("af_ZA", "Afrikaans");
                dicRegionLanguageList.Add("ar_SA", "Arabic");
                dicRegionLanguageList.Add("be_BY", "Belarusian");
                dicRegionLanguageList.Add("bn_BD", "Bengali");
                dicRegionLanguageList.Add("bs_BA", "Bosnian");
                dicRegionLanguageList.Add("ca_ES", "Catalan");
                dicRegionLanguageList.Add("cs_CZ", "Czech");
                dicRegionLanguageList.Add("da_DK", "Danish");
                dicRegionLanguageList.Add("de_DE", "German");
                dicRegionLanguageList.Add("en_US", "English (US)");
                dicRegionLanguageList.Add("et_EE", "Estonian");
                dicRegionLanguageList.Add("el_GR", "Greek");
                dicRegionLanguageList.Add("es_ES", "Spanish (Spain)");
                dicRegionLanguageList.Add("fr_FR", "French");
                dicRegionLanguageList.Add("fi_FI", "Finnish");
                dicRegionLanguageList.Add("id_ID", "Indonesian");
                dicRegionLanguageList.Add("hi_IN", "Hindi");
                dicRegionLanguageList.Add("hr_HR", "Croatian");
                dicRegionLanguageList.Add("hu_HU", "Hungarian");
                dicRegionLanguageList.Add("pt_PT", "Portuguese (Portugal)");
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Browser", "Opera - Error ", exp.Message);
            }
        }

        /// <summary>
        /// Get value from registry
        /// </summary>
        private string GetValueOfRegistryKey(RegistryKey regSubKey, string sValueName)
        {
            // Returns an empty string when the value does not exist or reading it throws, so
            // callers can test with string.IsNullOrEmpty.
            string result = string.Empty;

            try
            {
                object oValue = regSubKey.GetValue(sValueName);
                if (oValue != null)
                {
                    // Convert.ToString also turns non-string registry data, such as a DWORD, into
                    // text.
                    result = Convert.ToString(oValue);
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Browser", "Opera - Error ", exp.Message);
            }

            return result;
        }


        #endregion


        #region "Properties"
        #region "Properties - Stop"
        /// <summary>
        /// Cooperative cancel flag: it is checked before each scan step and before each registry
        /// subkey in GetWidgets, so work already under way in a step is not interrupted.
        /// </summary>
        public bool Stop
        {
            get { return _stop; }
            set { _stop = value; }
        }
        #endregion
        #region "Properties - Installed"
        public bool Installed
        {
            get { return _installed; }
        }
        #endregion
        #region "Properties - ApplicationIcon"
        public System.Drawing.Icon ApplicationIcon
        {
            get { return this._applicationIcon; }
        }
        #endregion
        #endregion




        /// <summary>
        /// Returns false only when the browser is not installed or an exception reaches this catch;
        /// it returns true even if Stop was already set and nothing was scanned.
        /// </summary>
        public bool ListAddon()
        {
            bool result = true;

            try
            {
                if (!_installed)
                {
                    return false;
                }

                if (!this._stop)
                {
                    GetExtensions();
                }
            }
            catch (Exception exp)
            {
                result = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("Browser", "List Addons ", exp.Message);
            }

            return result;
        }

        #region "Private methods"
        private void GetExtensions()
        {
            // Repeats the install check so a direct call on a non-installed instance does nothing.
            if (!_installed)
            {
                return;
            }

            try
            {
                cProgressEventArg e = new cProgressEventArg();
                // StartTime is set once, so every status raised during this scan carries the same
                // start time.
                e.StartTime = System.DateTime.Now;
                e.CustomStatus = "Searching for Extensions";
                // The null check avoids a NullReferenceException when no handler is subscribed.
                if (ShowProgress != null)
                {
                    ShowProgress(e);
                }

                // Search Extensions
                e.CustomStatus = "Searching for Widgets";

                if (ShowProgress != null)
                {
                    ShowProgress(e);
                }

                if (!this._stop)
                {
                    GetOperaExtensions();
                }

                // Search Widgets
                e.CustomStatus = "Searching for Plugins";

                if (ShowProgress != null)
                {
                    ShowProgress(e);
                }

                if (!this._stop)
                {
                    GetWidgets();
                }

                // Search Plugins
                e.CustomStatus = "Processing";

                if (ShowProgress != null)
                {
                    ShowProgress(e);
                }

                if (!this._stop)
                {
                    GetPlugins();
                }

                // A scan that was stopped ends without raising the "Completed" status.
                if (!_stop)
                {
                    e.CustomStatus = "Completed";

                    if (ShowProgress != null)
                    {
                        ShowProgress(e);
                    }
                }

                if (e != null)
                {
                    e = null;
                }
            }
            catch (Exception exp)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Browser", "Opera - List Add-ons - Extensions ", exp.Message);
            }
        }
        /// <summary>
        /// Lists widgets from the subkeys of the vendor key under HKEY_CURRENT_USER; a widget
        /// subkey has an "Inst Path" value equal to "Widgets" and a "Path" value naming its folder.
        /// </summary>
        private void GetWidgets()
        {
            try
            {
                RegistryKey softWareKey = Registry.CurrentUser.OpenSubKey(@"Software\Opera Software", false);

                if (softWareKey != null)
                {
                    foreach (string sSubKeyName in softWareKey.GetSubKeyNames())
                    {
                        // Breaking here still reaches softWareKey.Close, because the loop exits
                        // normally.
                        if (_stop)
                        {
                            break;
                        }
                        RegistryKey regSubKey = softWareKey.OpenSubKey(sSubKeyName);

                        if (regSubKey != null)
                        {
                            object oValue = regSubKey.GetValue("Inst Path");
                            if (oValue != null)
                            {
                                // Parse the data
                                string sData = Convert.ToString(oValue);
                                if (!string.IsNullOrEmpty(sData))
                                {
                                    // The comparison is exact and case-sensitive, so a value such
                                    // as "widgets" is ignored.
                                    if (sData == "Widgets")
                                    {
                                        object oLocation = regSubKey.GetValue("Path");
                                        if (oLocation != null)
                                        {
                                            // Parse the data
                                            string sLocation = Convert.ToString(oLocation);
                                            if (!string.IsNullOrEmpty(sLocation))
                                            {
                                                string sPreferences = Path.Combine(sLocation, @"preferences.xml");
                                                string sWidget = Path.Combine(sLocation, @"config.xml");
                                                string loc = Path.Combine(sLocation, @"{AC3ACC72-652C-4b32-8636-61E0AC8F88AF}.loc");
                                                // All three files must exist, and the .loc text must
                                                // contain at least one newline: "a\nb" splits into 2
                                                // parts and passes, while "a" gives 1 part and the
                                                // widget is skipped.
                                                if (File.Exists(sPreferences) && File.Exists(sWidget) && File.Exists(loc) && File.ReadAllText(loc).Split('\n').Length > 1)
                                                {
                                                    XmlDocument xmlDoc = new XmlDocument();
                                                    // Load throws on malformed XML; the outer catch then
                                                    // ends the whole widget scan, and widgets already
                                                    // reported are not withdrawn.
                                                    xmlDoc.Load(sPreferences);

                                                    if (xmlDoc.ChildNodes.Count > 0)
                                                    {
                                                        // Only top-level nodes are examined, and the one
                                                        // that counts is an element named "config" in any
                                                        // letter case.
                                                        foreach (XmlNode node in xmlDoc.ChildNodes)
                                                        {
                                                            if (node.Name.ToLower() == "config" && node.ChildNodes.Count > 0)
                                                            {
                                                                bool isVisible = false;
                                                                string sDescription = string.Empty;
                                                                string sNodeValue = string.Empty;

                                                                // isVisible becomes true when the config element has
                                                                // an accesstype or description child; other children
                                                                // do not affect it.
                                                                for (int j = 0; j < node.ChildNodes.Count; j++)
                                                                {
                                                                    XmlNode childNode = node.ChildNodes[j];

                                                                    switch (childNode.Name.ToLower())
                                                                    {
                                                                        case "accesstype":
                                                                            sNodeValue = childNode.FirstChild != null ? childNode.FirstChild.Value : string.Empty;
                                                                            isVisible = true;
                                                                            break;

                                                                        case "description":
                                                                            sNodeValue = childNode.FirstChild != null ? childNode.FirstChild.Value : string.Empty;
                                                                            isVisible = true;
                                                                            break;

                                                                        case "author":
                                                                            // The publisher is the text of the last "url" child
                                                                            // of author: <author><url>x</url></author> gives
                                                                            // "x".
                                                                            for (int i = 0; i < childNode.ChildNodes.Count; i++)
                                                                            {
                                                                                if (childNode.ChildNodes[i].Name.ToLower() == "url")
                                                                                {
                                                                                    sDescription = childNode.ChildNodes[i].FirstChild != null ? childNode.ChildNodes[i].FirstChild.Value : string.Empty;
                                                                                }
                                                                            }
                                                                            // With no url text, the author element's first child
                                                                            // value is used, so <author>Name</author> gives
                                                                            // "Name"; if that first child is an element, its
                                                                            // Value is null.
                                                                            if (string.IsNullOrEmpty(sDescription) && childNode.FirstChild != null)
                                                                            {
                                                                                sDescription = childNode.FirstChild.Value;
                                                                            }
                                                                            break;

                                                                        default:
                                                                            // Here continue moves to the next child element of
                                                                            // config, the same as leaving the switch.
                                                                            continue;
                                                                    }
                                                                }

                                                                // A widget is reported only when its registry subkey
                                                                // also has a WidgetName value; without it the subkey
                                                                // is passed over silently.
                                                                if (isVisible)
                                                                {
                                                                    // Get the widget
                                                                    object oWidgetName = regSubKey.GetValue("WidgetName");

                                                                    if (oWidgetName != null)
                                                                    {
                                                                        // Parse the data
                                                                        string sWidgetName = Convert.ToString(oWidgetName);

                                                                        // Handlers of WidgetFoundProgress receive the values
                                                                        // in this order: name, folder, publisher.
                                                                        object[] data = 
                                                                        {
                                                                            sWidgetName,
                                                                            sLocation,
                                                                            sDescription
                                                                        };

                                                                        // Raise the event
                                                                        if (this.WidgetFoundProgress != null)
                                                                        {
                                                                            WidgetFoundProgress(data);
                                                                        }

                                                                        if (this.AddonFoundProgress != null)
                                                                        {
                                                                            // A new detail object is built for each widget, and
                                                                            // only when an AddonFoundProgress handler is
                                                                            // attached; Publisher holds the author text gathered
                                                                            // above.
                                                                            cAddonDetailOpera p = new cAddonDetailOpera();
                                                                            p.Name = sWidgetName;
                                                                            p.Path = sLocation;
                                                                            p.Publisher = sDescription;
                                                                            p.Type = enumAddonType.AddonTypeWidget;
                                                                            AddonFoundProgress(p);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    xmlDoc = null;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The subkey is closed after processing whether or not it held a
                            // widget.
                            regSubKey.Close();
                        }
                        regSubKey = null;
                    }
                    softWareKey.Close();
                }
                softWareKey = null;
            }
            catch (Exception exp)
            {
                // Any exception here ends the widget scan for the remaining subkeys; ListAddon
                // still returns true because the exception is handled here.
                cBrowserCleanerGlobal.oLogger.WriteLog("Browser", "Opera - List Add-ons - Widgets ", exp.Message);
            }
        }
        #endregion
    }
}
