/*
 * Locates the local Chrome install and treats every subfolder of its User Data folder as a
 * profile, reading and editing each one's Preferences JSON and web data SQLite database. ListAddon
 * reports extensions, apps and plugins through the events; plugins come from the Preferences
 * plugin list, registry keys, fixed folders and extension manifests. Other public methods change
 * the start page and default search engine, and remove, back up, restore, enable or disable items
 * across all profiles. The constructor must find Chrome first, since every operation reads the
 * paths and Installed flag it sets; Stop is polled between steps, and errors are logged, not
 * thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;
using Microsoft.Win32;
using ScanEngine.Utils;

namespace BrowserCleaner
{
	/// <summary>
	/// Holds one scan's state: the install paths found at construction, the Stop flag, the plugin
	/// enabled map and the plugin dedupe lists. The map and lists are fields rebuilt by each
	/// GetPlugins run and shared by every helper it calls, so two scans running on one instance at
	/// once would share them.
	/// </summary>
	public class cGoogleChrome : IDisposable
	{
        /// <summary>
        /// Receives the progress argument raised by ListAddon; one argument object is reused for
        /// every status step of a run.
        /// </summary>
        public delegate void delShowProgress(cProgressEventArg oProgress);
        /// <summary>
        /// Receives a row of values for one found item. The element order depends on the event:
        /// extension and app rows hold name, state, path, description, version, install time and
        /// settings key; plugin rows hold product name, path, version, description, company and
        /// location.
        /// </summary>
        public delegate void delItemFoundProgress(object[] drFoundItems);
        /// <summary>
        /// Receives one filled detail object per found extension, app or plugin; all three kinds
        /// arrive through this one delegate and are told apart by the object's Type.
        /// </summary>
        public delegate void delAddonFoundProgress(cAddonDetailGoogleChrome oAddonDetailGoogleChrome);
        
        #region member variables

        private List<string> mHostsList;
        /// <summary>
        /// Cancellation flag set through Stop; scanning and editing loops check it between
        /// profiles, sources and entries.
        /// </summary>
        private bool mbStop;
        /// <summary>
        /// True when GetDirandProfilePath found the Default profile folder or chrome.exe through
        /// App Paths; every public operation except CleanInfections on a plugin returns early while
        /// it is false.
        /// </summary>
        private bool mbInstalled;
        /// <summary>
        /// The User Data folder, left empty unless Chrome was found. Each of its subfolders is
        /// walked as a profile, and folders without the file being looked for are passed over.
        /// </summary>
        private string mDataPath;
        /// <summary>
        /// Either the Default profile folder or the full chrome.exe path, depending on which check
        /// in GetDirandProfilePath succeeded. Its parent folder joined with mProductVersion is
        /// where chrome.dll and the built-in plugin files are looked up.
        /// </summary>
        private string mexePath;
        /// <summary>
        /// Product version read from mexePath's version resource; used as the name of the version
        /// subfolder for chrome.dll, the built-in plugin files and one of the PepperFlash lookups.
        /// </summary>
        private string mProductVersion;
        /// <summary>
        /// Small icon taken from mexePath once Chrome is found; stays null otherwise.
        /// </summary>
        private System.Drawing.Icon mIcon;
        /// <summary>
        /// Backing delegate of ShowProgress; raised only from ListAddon.
        /// </summary>
        private delShowProgress UpdateProgrGoogleChrome;
        /// <summary>
        /// Backing delegate of ExtensionFoundProgress, raised by GetChromeExtensions for plain
        /// extensions and for apps whose launch table has web_url.
        /// </summary>
        private delItemFoundProgress itemfoundGoogleChrome;
        /// <summary>
        /// Backing delegate of PluginFoundProgress. Only ParseFileForPlugin raises it, so plugins
        /// reported through AddDefaultPluginsToList reach AddonFoundProgress alone.
        /// </summary>
        private delItemFoundProgress itemfoundGoogleChromePlugin;
        /// <summary>
        /// Backing delegate of AppFoundProgress, raised for settings entries whose manifest has an
        /// app.launch table.
        /// </summary>
        private delItemFoundProgress itemfoundGoogleChromeApp;
        /// <summary>
        /// Backing delegate of AddonFoundProgress; every found item of any kind is passed through
        /// it as a detail object.
        /// </summary>
        private delAddonFoundProgress itemfoundGoogleChromeAddon;
        /// <summary>
        /// Lower-cased full plugin path mapped to the text of its Preferences enabled value. Built
        /// by GetPluginsStateList at the start of GetPlugins and read by IsPluginDisabled; while it
        /// is null or empty every plugin counts as enabled.
        /// </summary>
        private Dictionary<string, string> FoundPluginsList;
        /// <summary>
        /// Keys of the form "product on file" already reported during the current GetPlugins run;
        /// ParseFileForPlugin reports a file only when its key is new. Recreated at the start of
        /// each run.
        /// </summary>
        private List<string> mFoundPluginsOutputNameList;
        /// <summary>
        /// Full paths of plugins reported in the current run, added alongside the name keys;
        /// nothing in this class reads it back.
        /// </summary>
        private List<string> mFoundPluginsOutputPathList;

        #endregion

        #region public events

        /// <summary>
        /// The five events wrap private delegates with explicit add and remove accessors, so
        /// handlers are combined onto the backing fields, and each raising site checks its field
        /// for null before calling it.
        /// </summary>
        public event delShowProgress ShowProgress
        {
            add
            {
                this.UpdateProgrGoogleChrome += value;
            }
            remove
            {
                this.UpdateProgrGoogleChrome -= value;
            }
        }

        public event delItemFoundProgress ExtensionFoundProgress
        {
            add
            {
                this.itemfoundGoogleChrome += value;
            }
            remove
            {
                this.itemfoundGoogleChrome -= value;
            }
        }

        public event delItemFoundProgress PluginFoundProgress
        {
            add
            {
                this.itemfoundGoogleChromePlugin += value;
            }
            remove
            {
                this.itemfoundGoogleChromePlugin -= value;
            }
        }

        public event delItemFoundProgress AppFoundProgress
        {
            add
            {
                this.itemfoundGoogleChromeApp += value;
            }
            remove
            {
                this.itemfoundGoogleChromeApp -= value;
            }
        }

        /// <summary>
        /// Every found item, whatever its kind, is also raised here as a detail object, so a
        /// listener on this event alone sees the complete result.
        /// </summary>
        public event delAddonFoundProgress AddonFoundProgress
        {
            add
            {
                this.itemfoundGoogleChromeAddon += value;
            }
            remove
            {
                this.itemfoundGoogleChromeAddon -= value;
            }
        }

        #endregion

        #region constructor and destructor

        /// <summary>
        /// Paths and version start as empty strings so later Path.Combine calls never receive null,
        /// then Chrome is located. GetDirandProfilePath logs its own errors, so this catch only
        /// covers failures outside it.
        /// </summary>
        public cGoogleChrome()
        {
            this.mDataPath = string.Empty;
            this.mHostsList = new List<string>();
            this.mexePath = string.Empty;
            this.mProductVersion = string.Empty;
            try
            {
                this.GetDirandProfilePath();
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "sFunctionCons", objException.Message);
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Setting true makes running scans and edits stop at their next check, keeping what they
        /// gathered or changed so far. This class never resets it, so a caller must set it false
        /// before starting another run.
        /// </summary>
        public bool Stop
        {
            set
            {
                this.mbStop = value;
            }
            get
            {
                return this.mbStop;
            }
        }

        /// <summary>
        /// Fixed at construction unless GetDirandProfilePath is called again.
        /// </summary>
        public bool Installed
        {
            get
            {
                return this.mbInstalled;
            }
        }

        public System.Drawing.Icon ApplicationIcon
        {
            get
            {
                return this.mIcon;
            }
        }

        #endregion

        #region public functions

        /// <summary>
        /// Sets Installed, the exe path, icon, User Data folder (its subfolders are the profiles) and product version. The product
        /// version names the version subfolder used for chrome.dll and the default plugin lookups.
        /// </summary>
        public void GetDirandProfilePath()
        {
            try
            {
                string lpAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string chromeUserDataPath = System.IO.Path.Combine(lpAppDataPath, "Google\\Chrome\\User Data");
                // The Default profile folder doubles as mexePath when it exists; its presence
                // alone counts as an installed Chrome.
                this.mexePath = System.IO.Path.Combine(chromeUserDataPath, "Default");
                if (System.IO.Directory.Exists(this.mexePath))
                {
                    this.mbInstalled = true;
                }
                else
                {
                    // Fallback when no Default profile exists: the App Paths entry's Path value
                    // names the folder holding chrome.exe, and that exe must exist on disk for
                    // Installed to be set.
                    RegistryKey lpregKeyClassExe = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\chrome.exe", false);
                    if (lpregKeyClassExe != null)
                    {
                        object lpRegValue = lpregKeyClassExe.GetValue("Path");
                        if (lpRegValue != null)
                        {
                            string lpClassExe = Convert.ToString(lpRegValue);
                            if (!string.IsNullOrEmpty(lpClassExe))
                            {
                                this.mexePath = System.IO.Path.Combine(lpClassExe, "chrome.exe");
                                if (System.IO.File.Exists(this.mexePath))
                                {
                                    this.mbInstalled = true;
                                }
                            }
                        }
                        lpregKeyClassExe.Close();
                    }
                    lpregKeyClassExe = null;
                }
                // The icon, data path and version come from whichever path the two checks left in
                // mexePath; when neither succeeded nothing below runs and mDataPath stays empty.
                if (this.mbInstalled)
                {
                    this.mIcon = cIcon.GetIcon(this.mexePath, cIcon.IconSize.Small);

                    // The data path is the per-user User Data folder even when Chrome was found
                    // through the registry, so later methods still check that it exists before
                    // walking it.
                    this.mDataPath = System.IO.Path.Combine(lpAppDataPath, "Google\\Chrome\\User Data");

                    //Get product version
                    System.Diagnostics.FileVersionInfo lpversionDescriptionGoogleChrome = System.Diagnostics.FileVersionInfo.GetVersionInfo(this.mexePath);
                    if (lpversionDescriptionGoogleChrome != null)
                    {
                        this.mProductVersion = lpversionDescriptionGoogleChrome.ProductVersion;
                    }
                    lpversionDescriptionGoogleChrome = null;
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetDirandProfilePath", objException.Message);
            }
        }

        /// <summary>
        /// Runs the whole listing: extensions first, then plugins, raising a progress status before
        /// each. Results arrive only through the found events. Returns false when Chrome is not
        /// installed or an exception escapes, and true otherwise, including when Stop cut the run
        /// short.
        /// </summary>
        public bool ListAddon()
        {
            bool lRetVal = true;
            try
            {
                if (!this.mbInstalled)
                {
                    return false;
                }

                // One argument object carries every status update, so StartTime stays the moment
                // the run began and handlers see CustomStatus change on the same instance.
                cProgressEventArg progArg = new cProgressEventArg();
                progArg.StartTime = DateTime.Now;
                progArg.CustomStatus = "Loading Google Chrome Extensions..";
                if (this.UpdateProgrGoogleChrome != null)
                {
                    this.UpdateProgrGoogleChrome(progArg);
                }

                progArg.CustomStatus = "Enumerating extensions";
                if (this.UpdateProgrGoogleChrome != null)
                {
                    this.UpdateProgrGoogleChrome(progArg);
                }
                if (!this.mbStop)
                {
                    this.GetExtensions();
                }

                progArg.CustomStatus = "Enumerating Plugins";
                if (this.UpdateProgrGoogleChrome != null)
                {
                    this.UpdateProgrGoogleChrome(progArg);
                }
                if (!this.mbStop)
                {
                    this.GetPlugins();
                }
                // The final status is raised only for a run that was not stopped.
                if (!this.mbStop)
                {
                    progArg.CustomStatus = "Done.";
                    if (this.UpdateProgrGoogleChrome != null)
                    {
                        this.UpdateProgrGoogleChrome(progArg);
                    }
                }
                if (progArg != null)
                {
                    progArg = null;
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "ListAddon", objException.Message);
                lRetVal = false;
            }
            return lRetVal;
        }
        #endregion

        #region private functions

        /// <summary>
        /// Hands every subfolder's Preferences path to GetChromeExtensions, which skips folders
        /// without that file. Stop is checked before each profile; once set, the remaining profiles
        /// are skipped rather than the loop being left.
        /// </summary>
        private void GetExtensions()
        {
            if (this.mbInstalled)
            {
                try
                {
                    if (Directory.Exists(this.mDataPath))
                    {
                        string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                        foreach (string lPProfiles in lstProfilesDir)
                        {
                            if (!mbStop)
                            {
                                GetChromeExtensions(System.IO.Path.Combine(lPProfiles, "Preferences"));
                            }
                        }
                    }
                }
                catch (Exception objException)
                {
                    cBrowserCleanerGlobal.oLogger.WriteLog("DetectAddon", "EnumerateGoogleChromeExtensions", objException.Message);
                }
            }
        }

        /// <summary>
        /// Reads extensions.settings from one Preferences file and reports each entry whose value
        /// has more than one key and a manifest. The manifest decides the kind: no app.launch gives
        /// an extension, app.launch without web_url gives only an app, and app.launch with web_url
        /// is reported once as each. A failed cast anywhere, such as a settings value that is not
        /// an object, ends the whole file through the catch.
        /// </summary>
        private void GetChromeExtensions(string sFilePath)
        {
            try
            {
                if (System.IO.File.Exists(sFilePath))
                {
                    object objDecodedJSON = JSON.JsonDecode(System.IO.File.ReadAllText(sFilePath));
                    if (objDecodedJSON != null)
                    {
                        Hashtable lpDefc = (Hashtable)objDecodedJSON;
                        if (lpDefc.ContainsKey("extensions"))
                        {
                            Hashtable lpExtensions = (Hashtable)lpDefc["extensions"];
                            if (lpExtensions.ContainsKey("settings"))
                            {
                                Hashtable lpSettings = (Hashtable)lpExtensions["settings"];
                                foreach (DictionaryEntry kvp in lpSettings)
                                {
                                    if (this.mbStop)
                                    {
                                        break;
                                    }
                                    Hashtable lpAppFromWebStoreHashTable = (Hashtable)kvp.Value;
                                    if (lpAppFromWebStoreHashTable.Count > 1)
                                    {
                                        Hashtable lpManifestHashTable = (Hashtable)lpAppFromWebStoreHashTable["manifest"];
                                        if (lpManifestHashTable != null)
                                        {
                                            // bAppCheck marks a manifest with an app.launch table
                                            // and bAppNameExists marks that the launch table also
                                            // has web_url; together they choose which events fire
                                            // further down.
                                            bool bAppCheck = false;
                                            bool bAppNameExists = false;
                                            Hashtable lpAppHashTable = (Hashtable)lpManifestHashTable["app"];
                                            if (lpAppHashTable != null)
                                            {
                                                Hashtable lpLaunchHashTable = (Hashtable)lpAppHashTable["launch"];
                                                if (lpLaunchHashTable != null)
                                                {
                                                    bAppCheck = true;
                                                    if (lpLaunchHashTable.ContainsKey("web_url"))
                                                    {
                                                        bAppNameExists = true;
                                                    }
                                                }
                                            }
                                            string lpPath = Convert.ToString(lpAppFromWebStoreHashTable["path"]);
                                            string lpState = Convert.ToString(lpAppFromWebStoreHashTable["state"]);
                                            string lpName = Convert.ToString(lpManifestHashTable["name"]);
                                            string lpDescription = Convert.ToString(lpManifestHashTable["description"]);
                                            string lpVersion = Convert.ToString(lpManifestHashTable["version"]);
                                            object lpInstallTime = lpAppFromWebStoreHashTable["install_time"];
                                            string lpKey = Convert.ToString(kvp.Key);
                                            // The extension's local storage folder in this
                                            // profile: the entry's path value under Local
                                            // Extension Settings, next to the Preferences file.
                                            string sLocalPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(sFilePath), System.IO.Path.Combine("Local Extension Settings", lpPath));
                                            // An entry whose state is that literal epoch timestamp
                                            // text and whose local storage folder is missing is
                                            // not reported at all.
                                            if (lpState == "1970-01-01T00:00:00.000Z" && !System.IO.Directory.Exists(sLocalPath))
                                            {
                                                continue;
                                            }

                                            // Row for ExtensionFound and AppFound: name, state,
                                            // path, description, version, converted install time
                                            // as a DateTime, settings key. The same array instance
                                            // goes to both events when an entry is reported twice.
                                            object[] objItems = new object[] { lpName, lpState, lpPath, lpDescription, lpVersion, this.ConvertTimeFormat(lpInstallTime), lpKey };

                                            // Two detail objects with identical fields, one typed
                                            // as extension and one as app, so an entry reported
                                            // under both kinds gives each listener its own object.
                                            cAddonDetailGoogleChrome objDetailApps = new cAddonDetailGoogleChrome();
                                            cAddonDetailGoogleChrome objDetailExtension = new cAddonDetailGoogleChrome();

                                            objDetailApps.Name = objDetailExtension.Name = lpName;
                                            objDetailApps.State = objDetailExtension.State = lpState;
                                            objDetailApps.Path = objDetailExtension.Path = lpPath;
                                            objDetailApps.Description = objDetailExtension.Description = lpDescription;
                                            objDetailApps.Version = objDetailExtension.Version = lpVersion;
                                            objDetailApps.InstallTime = objDetailExtension.InstallTime = Convert.ToString(this.ConvertTimeFormat(lpInstallTime));
                                            objDetailApps.Key = objDetailExtension.Key = lpKey;

                                            // A state other than "1" marks both objects disabled,
                                            // but objDetailApps is set enabled again below, so
                                            // only the extension object carries the state. The 1.0
                                            // written by EnableChromeExtensions reads back here as
                                            // "1" through Convert.ToString.
                                            if (lpState != "1")
                                            {
                                                objDetailApps.AddonEnabled = objDetailExtension.AddonEnabled = false;
                                            }
                                            objDetailExtension.Type = enumAddonType.AddonTypeExtension;
                                            objDetailApps.Type = enumAddonType.AddonTypeApps;
                                            objDetailApps.AddonEnabled = true;

                                            // Example: a manifest with app.launch.local_path but
                                            // no web_url makes bAppCheck true and bAppNameExists
                                            // false, so only the app branch below fires; with
                                            // web_url added, both branches fire; with no app
                                            // table, only this one fires.
                                            if (!bAppCheck || bAppNameExists)
                                            {
                                                if (this.itemfoundGoogleChrome != null)
                                                {
                                                    this.itemfoundGoogleChrome(objItems);
                                                }
                                                if (this.itemfoundGoogleChromeAddon != null)
                                                {
                                                    this.itemfoundGoogleChromeAddon(objDetailExtension);
                                                }
                                            }
                                            if (bAppCheck)
                                            {
                                                if (this.itemfoundGoogleChromeApp != null)
                                                {
                                                    this.itemfoundGoogleChromeApp(objItems);
                                                }
                                                if (this.itemfoundGoogleChromeAddon != null)
                                                {
                                                    this.itemfoundGoogleChromeAddon(objDetailApps);
                                                }
                                            }
                                        }
                                    }
                                    // The decoded tables are emptied as each is finished; nothing
                                    // is written back to the file. Entries skipped by the continue
                                    // above are not cleared.
                                    lpAppFromWebStoreHashTable.Clear(); lpAppFromWebStoreHashTable = null;
                                }
                                lpSettings.Clear(); lpSettings = null;
                            }
                            lpExtensions.Clear(); lpExtensions = null;
                        }
                        lpDefc.Clear(); lpDefc = null;
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetChromeExtensions", objException.Message);
            }
        }

        /// <summary>
        /// Returns the DllPath value found under HKLM Clients\Mail for the name held in the default
        /// value of the first matching key, or an empty string. Four HKLM keys are tried in order:
        /// the product key, the vendor key, then the same two under Wow6432Node. A missing or empty
        /// CurrentVersion value ends the search with an empty result.
        /// </summary>
        private string GetFirefoxPluginsPath()
        {
            string strPath = string.Empty;
            RegistryKey regOpenKeyNew = null;
            RegistryKey regOpenKey = null;
            try
            {

                regOpenKeyNew = Registry.LocalMachine.OpenSubKey(@"Software\Mozilla\Mozilla Firefox", false);
                if (regOpenKeyNew == null)
                {
                    regOpenKeyNew = Registry.LocalMachine.OpenSubKey(@"Software\Mozilla", false);
                }

                if (regOpenKeyNew == null)
                {
                    regOpenKeyNew = Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\Mozilla\Mozilla Firefox", false);
                    if (regOpenKeyNew == null)
                    {
                        regOpenKeyNew = Registry.LocalMachine.OpenSubKey(@"Software\Wow6432Node\Mozilla", false);
                    }
                }
                if (regOpenKeyNew != null)
                {
                    string reg = (string)regOpenKeyNew.GetValue("CurrentVersion");
                    if (!string.IsNullOrEmpty(reg))
                    {
                        // The current version's Main subkey and its Install Directory value are
                        // read here, but the returned string is built only from the mail-client
                        // lookup below.
                        regOpenKey = regOpenKeyNew.OpenSubKey(reg + @"\Main");
                        if (regOpenKey != null)
                        {
                            object lVValue = regOpenKey.GetValue("Install Directory");
                            regOpenKey.Close();
                            try
                            {
                                ((string)lVValue).Trim("\\".ToCharArray());
                            }
                            catch (Exception)
                            {
                            }
                        }
                        string defValue = (string)regOpenKeyNew.GetValue("");

                        string strsPath = String.Format(@"Clients\Mail\{0}", defValue);
                        RegistryKey regOpenKeyForpath = Registry.LocalMachine.OpenSubKey(strsPath);
                        if (regOpenKeyForpath != null)
                        {
                            object objValue = regOpenKeyForpath.GetValue("DllPath");
                            if (objValue != null)
                            {
                                strPath = Convert.ToString(objValue);
                            }
                            regOpenKeyForpath.Close();
                        }
                        regOpenKeyForpath = null;
                    }

                    regOpenKeyNew.Close();
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetFirefoxPluginsPath", objException.Message);
                // Keys still open when an exception is thrown are closed here; on the normal path
                // they were closed inside the try.
                if (regOpenKeyNew != null)
                {
                    regOpenKeyNew.Close();
                }
                if (regOpenKey != null)
                {
                    regOpenKey.Close();
                }
            }
            regOpenKey = null;
            regOpenKeyNew = null;
            return strPath;
        }

        /// <summary>
        /// Builds FoundPluginsList from the plugins.plugins array of every profile's Preferences.
        /// Only entries with more than two keys are read, which leaves out the two-key name and
        /// enabled entries that RemoveChromePlugins and EnableDisableChromePlugins append. When
        /// User Data does not exist the map is not recreated and keeps whatever an earlier run
        /// left.
        /// </summary>
        private void GetPluginsStateList()
        {
            try
            {
                if (Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                    // A fresh map for each run. Keys must be unique across all profiles: a path
                    // seen twice makes Add throw, and the catch then ends the build with only the
                    // entries gathered so far.
                    FoundPluginsList = new Dictionary<string, string>();
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sFilePath = System.IO.Path.Combine(lPProfiles, "Preferences");
                            if (System.IO.File.Exists(sFilePath))
                            {
                                Hashtable htBase = (Hashtable)JSON.JsonDecode(System.IO.File.ReadAllText(sFilePath));
                                if (htBase != null)
                                {
                                    Hashtable htPlugins = (Hashtable)htBase["plugins"];
                                    if (htPlugins != null)
                                    {
                                        ArrayList lstPlugins = (ArrayList)htPlugins["plugins"];
                                        if (lstPlugins != null)
                                        {
                                            for (int lCount = 0; lCount < lstPlugins.Count; lCount++)
                                            {
                                                Hashtable htPlugin = (Hashtable)lstPlugins[lCount];
                                                if (htPlugin.Count > 2)
                                                {
                                                    // The path is normalized exactly as in the plugin
                                                    // edit methods so lookups agree: lower-case it,
                                                    // expand it with FileInfo.FullName unless it is the
                                                    // placeholder text "path", then lower-case again.
                                                    // Example: C:\A\..\B\NP.DLL becomes c:\a\..\b\np.dll
                                                    // and then c:\b\np.dll.
                                                    string sFilePathLower = Convert.ToString(htPlugin["path"]);
                                                    if (!string.IsNullOrEmpty(sFilePathLower))
                                                    {
                                                        sFilePathLower = sFilePathLower.ToLower();
                                                    }
                                                    if (sFilePathLower != "path" && !string.IsNullOrEmpty(sFilePathLower))
                                                    {
                                                        sFilePathLower = new FileInfo(sFilePathLower).FullName;
                                                    }
                                                    if (!string.IsNullOrEmpty(sFilePathLower))
                                                    {
                                                        sFilePathLower = sFilePathLower.ToLower();
                                                    }
                                                    // An entry with no enabled value is stored as
                                                    // "False", so it counts as disabled; any other value
                                                    // is kept as Convert.ToString text for
                                                    // IsPluginDisabled to parse with Convert.ToBoolean.
                                                    string sValue = "False";
                                                    if (htPlugin["enabled"] != null)
                                                    {
                                                        sValue = Convert.ToString(htPlugin["enabled"]);
                                                    }
                                                    FoundPluginsList.Add(sFilePathLower, sValue);
                                                }
                                            }
                                            lstPlugins.Clear(); lstPlugins = null;
                                        }
                                        htPlugins.Clear(); htPlugins = null;
                                    }
                                    htBase.Clear(); htBase = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetPluginsStateList", objException.Message);
            }
        }

        /// <summary>
        /// Collects plugins from every source in a fixed order, checking Stop between sources. The
        /// enabled map and the dedupe lists must exist first because ParseFileForPlugin and
        /// AddDefaultPluginsToList read them for every file. Sources that go through
        /// ParseFileForPlugin share the dedupe lists, so a file reached twice is reported once; the
        /// built-in Chrome plugins go through AddDefaultPluginsToList, which does not use those
        /// lists.
        /// </summary>
        private void GetPlugins()
        {
            try
            {
                this.GetPluginsStateList();
                mFoundPluginsOutputNameList = new List<string>();
                mFoundPluginsOutputPathList = new List<string>();
                if (mbStop)
                {
                    return;
                }
                //Adobe Acrobat Plugin
                this.GetAdobeAcrobatPlugin();
                if (mbStop)
                {
                    return;
                }

                // The mail-client DLL path is handed over as a folder, so it is scanned only when
                // that string names an existing directory.
                string sFirefoxPluginsPath = this.GetFirefoxPluginsPath();
                if (!string.IsNullOrEmpty(sFirefoxPluginsPath))
                {
                    this.ParseDirectoryForPlugin(sFirefoxPluginsPath, "npswf*.dl*");
                }
                if (mbStop)
                {
                    return;
                }
                this.GetQTPlugin();
                if (mbStop)
                {
                    return;
                }

                this.GetWMPPlugin();
                if (mbStop)
                {
                    return;
                }
                GetJavaPlugin();

                // Parent of mexePath: the User Data folder when the Default-profile check
                // succeeded, or the Chrome application folder when chrome.exe was found through
                // App Paths.
                string sExeDirectory = System.IO.Path.GetDirectoryName(this.mexePath);

                if (mbStop)
                {
                    return;
                }
                // Each of these fixed paths is scanned with its own file filter, and only when it
                // exists as a directory.
                string sPluginDLL = System.IO.Path.Combine(sExeDirectory, this.mProductVersion + @"\npGoogleUpdate2.dll");
                if (System.IO.Directory.Exists(sPluginDLL))
                {
                    this.ParseDirectoryForPlugin(sPluginDLL, "npgoogleupdate*.dl*");
                }
                if (mbStop)
                {
                    return;
                }

                string sPluginSlDLL = System.IO.Path.Combine(sExeDirectory, @"plugins\npPDF.dll");
                if (System.IO.Directory.Exists(sPluginSlDLL))
                {
                    this.ParseDirectoryForPlugin(sPluginSlDLL, "npsl*.dl*");
                }
                if (mbStop)
                {
                    return;
                }
                string sPluginWinDLL = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Winamp\Plugins");
                if (System.IO.Directory.Exists(sPluginWinDLL))
                {
                    this.ParseDirectoryForPlugin(sPluginWinDLL, "gen_winamp*.dl*");
                }
                if (mbStop)
                {
                    return;
                }
                // Per-user plugin registrations are read before the machine-wide ones, so when
                // both list the same file, the per-user subkey is the location reported.
                RegistryKey lregMozPlgKey = Registry.CurrentUser.OpenSubKey(@"Software\MozillaPlugins", false);
                if (lregMozPlgKey != null)
                {
                    this.EnumeratePlugins(lregMozPlgKey);
                    lregMozPlgKey.Close();
                }
                lregMozPlgKey = null;

                if (mbStop)
                {
                    return;
                }
                lregMozPlgKey = Registry.LocalMachine.OpenSubKey(@"Software\Mozilla\Mozilla Firefox\MozillaPlugins", false);
                if (lregMozPlgKey != null)
                {
                    this.EnumeratePlugins(lregMozPlgKey);
                    lregMozPlgKey.Close();
                }
                lregMozPlgKey = null;

                if (mbStop)
                {
                    return;
                }

                // Built-in plugins, then plugin DLLs named by external extension manifests, come
                // last.
                this.GetChromeDefaultPlugin();
                ListAllChromeExtensions();
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetPlugins", objException.Message);
            }
        }

        /// <summary>
        /// Reports Chrome's own plugins: a fixed Google Update DLL path, two named files and
        /// pdf.dll in the version folder, and the newest PepperFlash build under both User Data and
        /// the version folder. All go through AddDefaultPluginsToList, so none is deduplicated
        /// against the other sources and only AddonFoundProgress fires for them.
        /// </summary>
        private void GetChromeDefaultPlugin()
        {
            try
            {
                // This fixed path is reported whether or not the file exists, because
                // AddDefaultPluginsToList special-cases this exact string.
                this.AddDefaultPluginsToList("Google Update", "C:\\Program Files (x86)\\Google\\Update\\1.3.33.17\\npGoogleUpdate3.dll", string.Empty, string.Empty, string.Empty);
                // Each key is a file name looked up in the version folder, and its value is the
                // name reported for that file when it exists.
                Dictionary<string, string> lstDefPlugins = new Dictionary<string, string>();
                lstDefPlugins.Add("WebKit WMP Plug-in.dll", "Silverlight Plug-in");
                lstDefPlugins.Add("wmp-plugin.dll", "Google Update");

                // The version folder: parent of mexePath joined with the product version.
                string strCurrChromePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.mexePath), this.mProductVersion);
                if (System.IO.Directory.Exists(strCurrChromePath))
                {
                    foreach (KeyValuePair<string, string> item in lstDefPlugins)
                    {
                        string pathCheck = System.IO.Path.Combine(strCurrChromePath, item.Key);
                        if (System.IO.File.Exists(pathCheck))
                        {
                            this.AddDefaultPluginsToList(item.Value, pathCheck, string.Empty, string.Empty, string.Empty);
                        }
                    }
                    string sFilePath = System.IO.Path.Combine(strCurrChromePath, @"pdf.dll");
                    if (System.IO.File.Exists(sFilePath))
                    {
                        // The file's version resource fills the detail; any blank field keeps its
                        // default, and the product name falls back to the fixed text set above.
                        System.Diagnostics.FileVersionInfo lpversionFileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(sFilePath);
                        string sVersionInformation = string.Empty;
                        string sProductDescription = string.Empty;
                        string sCompanyName = string.Empty;
                        string sProductName = "Media Player";
                        if (lpversionFileInfo != null)
                        {
                            if (!string.IsNullOrEmpty(lpversionFileInfo.ProductName))
                            {
                                sProductName = lpversionFileInfo.ProductName;
                            }
                            if (!string.IsNullOrEmpty(lpversionFileInfo.ProductVersion))
                            {
                                sVersionInformation = lpversionFileInfo.ProductVersion;
                            }
                            if (!string.IsNullOrEmpty(lpversionFileInfo.FileDescription))
                            {
                                sProductDescription = lpversionFileInfo.FileDescription;
                            }
                            if (!string.IsNullOrEmpty(lpversionFileInfo.CompanyName))
                            {
                                sCompanyName = lpversionFileInfo.CompanyName;
                            }
                        }
                        lpversionFileInfo = null;
                        AddDefaultPluginsToList(sProductName, sFilePath, sProductDescription, sVersionInformation, sCompanyName);
                    }
                }
                // Both locations are searched; each call reports at most one build, so up to two
                // entries can appear.
                string pepperFlashPath = System.IO.Path.Combine(this.mDataPath, "PepperFlash");
                this.ParsePepperFlashPlugin(pepperFlashPath);

                pepperFlashPath = System.IO.Path.Combine(strCurrChromePath, "PepperFlash");
                this.ParsePepperFlashPlugin(pepperFlashPath);
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetChromeDefaultPlugin", objException.Message);
            }
        }

        private void ParsePepperFlashPlugin(string sPath)
        {
            try
            {
                if (System.IO.Directory.Exists(sPath))
                {
                    string sFlashVersion = string.Empty;
                    ulong iCurrentVersionValue = 0;
                    string sOei = "deva";
                    string sPpapi = "10136";
                    string sAppOs = "64bit";
                    string[] lstDirs = System.IO.Directory.GetDirectories(sPath);
                    foreach (string sDir in lstDirs)
                    {
                        string sVersion = System.IO.Path.GetFileName(sDir);
                        string strPattern = @"^\d+\.\d+\.\d+\.\d+";
                        System.Text.RegularExpressions.Match rM = System.Text.RegularExpressions.Regex.Match(sVersion, strPattern);
                        if (rM != null && !string.IsNullOrEmpty(rM.Value) && rM.Value == sVersion)
                        {
                            bool bInValid = false;
                            string[] lstver = sVersion.Split('.');
                            foreach (string strVal in lstver)
                            {
                                if (strVal.StartsWith("0") && strVal.Length > 1)
                                {
                                    bInValid = true;
                                }
                            }
                            if (!bInValid)
                            {
                                // Convert throws OverflowException when the joined digits exceed
                                // the ulong range, and the catch then ends the scan with nothing
                                // reported.
                                ulong iVersion = Convert.ToUInt64(sVersion.Replace(".", ""));
                                if (iVersion > iCurrentVersionValue)
                                {
                                    sFlashVersion = sVersion;
                                    iCurrentVersionValue = iVersion;
                                    sOei = lstver[0];
                                    sPpapi = lstver[1];
                                    sAppOs = lstver[2];
                                }
                            }
                        }
                    }
                    if (iCurrentVersionValue != 0)
                    {
                        string sFilepath = System.IO.Path.Combine(System.IO.Path.Combine(sPath, sFlashVersion), @"pepflashplayer.dll");
                        if (System.IO.File.Exists(sFilepath))
                        {
                            string sOutputName = sFlashVersion;
                            string sVersionInformation = string.Empty;
                            string sProductName = "Adobe Flash Player";
                            // The description is the product name followed by the first three
                            // groups, so groups 11, 3 and 300 end it with 11.3.300. The folder
                            // name is passed as the version, and the publisher argument receives
                            // the empty sVersionInformation.
                            string sProductDescription = string.Format("{0} {1}.{2}.{3}", sProductName, sOei, sPpapi, sAppOs);

                            this.AddDefaultPluginsToList(sProductName, sFilepath, sProductDescription, sOutputName, sVersionInformation);
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "ParsePepperFlashPlugins", objException.Message);
            }
        }

        /// <summary>
        /// Reports one plugin to AddonFoundProgress only; PluginFoundProgress is not raised and the
        /// dedupe lists are not touched. A path that is not an existing file is dropped, except the
        /// one fixed Google Update path, which is reported as given without FullName normalization.
        /// The enabled flag comes from the Preferences plugin map through IsPluginDisabled.
        /// </summary>
        private void AddDefaultPluginsToList(string sProductName, string sPath, string sProductDescription, string sVersionInformation, string sCompanyName)
        {
            try
            {
                if (System.IO.File.Exists(sPath) || sPath == "C:\\Program Files (x86)\\Google\\Update\\1.3.33.17\\npGoogleUpdate3.dll")
                {
                    string sFoundPath = sPath;
                    if (sPath != "C:\\Program Files (x86)\\Google\\Update\\1.3.33.17\\npGoogleUpdate3.dll")
                    {
                        sFoundPath = new FileInfo(sPath).FullName;
                    }
                    bool bIsPluginDisbale = this.IsPluginDisabled(sFoundPath);
                    if (this.itemfoundGoogleChromeAddon != null)
                    {
                        cAddonDetailGoogleChrome objDetailPlugins = new cAddonDetailGoogleChrome();
                        objDetailPlugins.Name = sProductName;
                        objDetailPlugins.Path = sFoundPath;
                        objDetailPlugins.Description = sProductDescription;
                        objDetailPlugins.Version = sVersionInformation;
                        objDetailPlugins.Publisher = sCompanyName;
                        objDetailPlugins.Type = enumAddonType.AddonTypePlugin;
                        objDetailPlugins.AddonEnabled = (!bIsPluginDisbale);
                        this.itemfoundGoogleChromeAddon(objDetailPlugins);
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "AddDefaultPluginsToList", objException.Message);
            }
        }

        /// <summary>
        /// True only when App Paths has a key for the given exe name whose default value names an
        /// existing file. A missing key, an empty value, a missing file or any exception gives
        /// false.
        /// </summary>
        private bool CheckApplicationExists(string sApplicationName)
        {
            bool bIfExists = false;
            try
            {
                string sPath = String.Format(@"Software\Microsoft\Windows\CurrentVersion\App Paths\{0}", sApplicationName);
                RegistryKey regApplicationServer = Registry.LocalMachine.OpenSubKey(sPath);
                if (regApplicationServer != null)
                {
                    object objValue = regApplicationServer.GetValue("");
                    if (objValue != null)
                    {
                        string sFilePath = Convert.ToString(objValue);
                        if (!string.IsNullOrEmpty(sFilePath) && System.IO.File.Exists(sFilePath))
                        {
                            bIfExists = true;
                        }
                    }
                    regApplicationServer.Close();
                }
                regApplicationServer = null;
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "CheckApplicationExists", objException.Message);
            }
            return bIfExists;
        }

        /// <summary>
        /// A non-empty CurrentVersion value only gates the scan; every subkey with a name longer
        /// than three characters is treated as an installed version. Each version's JavaHome must
        /// be an existing folder, and the bin\npjp2.dll path built from it goes to
        /// ParseDirectoryForPlugin, which scans it with the npj*.dl* filter only when that path
        /// exists as a directory.
        /// </summary>
        private void GetJavaPlugin()
        {
            try
            {
                RegistryKey lpRegEdit = Registry.LocalMachine.OpenSubKey("SOFTWARE\\JavaSoft\\Java Plug-in", false);
                if (lpRegEdit != null)
                {
                    object regValue = lpRegEdit.GetValue("CurrentVersion");
                    if (regValue != null)
                    {
                        string value = Convert.ToString(regValue);
                        if (!string.IsNullOrEmpty(value))
                        {
                            string[] astrVersions = lpRegEdit.GetSubKeyNames();

                            foreach (string strVersion in astrVersions)
                            {
                                if (strVersion.Length > 3)
                                {
                                    RegistryKey lpRegEditVersion = lpRegEdit.OpenSubKey(strVersion);
                                    if (lpRegEditVersion != null)
                                    {
                                        object regVersionValue = lpRegEditVersion.GetValue("JavaHome");
                                        if (regVersionValue != null)
                                        {
                                            string sPath = Convert.ToString(regVersionValue);
                                            if (!string.IsNullOrEmpty(sPath) && System.IO.Directory.Exists(sPath))
                                            {
                                                string sPluginFound = System.IO.Path.Combine(sPath, @"bin\npjp2.dll");
                                                this.ParseDirectoryForPlugin(sPluginFound, "npj*.dl*");
                                            }
                                        }
                                        lpRegEditVersion.Close(); 
                                    }
                                    lpRegEditVersion = null;
                                }
                            }
                        }
                    }
                    lpRegEdit.Close();
                }
                lpRegEdit = null;
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetJavaPlugin", objException.Message);
            }
        }

        /// <summary>
        /// The 8.0 InstallPath key is used, and 9.0 only when 8.0 is absent; its acroversion value
        /// is taken as the install folder, which must exist. The Browser\nppdf32.dll path built
        /// from it is handed to ParseDirectoryForPlugin as a folder to scan.
        /// </summary>
        private void GetAdobeAcrobatPlugin()
        {
            try
            {
                RegistryKey lKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Adobe\Acrobat Reader\8.0\InstallPath");
                if (lKey == null)
                {
                    lKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Adobe\Acrobat Reader\9.0\InstallPath");
                }
                if (lKey != null)
                {
                    object pszValue = lKey.GetValue("acroversion");
                    if (pszValue != null)
                    {
                        string pszPath = Convert.ToString(pszValue);
                        if (!string.IsNullOrEmpty(pszPath) && System.IO.Directory.Exists(pszPath))
                        {
                            string sFoundPath = System.IO.Path.Combine(pszPath, @"Browser\nppdf32.dll");

                            this.ParseDirectoryForPlugin(sFoundPath, "nppdf32*.dl*");
                        }
                    }
                    lKey.Close();
                }
                lKey = null;
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetAdobeAcrobatPlugin", objException.Message);
            }
        }

        /// <summary>
        /// Runs only when App Paths confirms the player executable exists; the player's
        /// Installation Directory value is then scanned at its top level for np-mswmp*.dl* files.
        /// </summary>
        private void GetWMPPlugin()
        {
            try
            {
                if (this.CheckApplicationExists("wmplayer.exe"))
                {
                    RegistryKey lkey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\MediaPlayer");
                    if (lkey != null)
                    {
                        object pszValue = lkey.GetValue("Installation Directory");
                        if (pszValue != null)
                        {
                            string pszPath = Convert.ToString(pszValue);
                            if (!string.IsNullOrEmpty(pszPath) && System.IO.Directory.Exists(pszPath))
                            {
                                string pszPlugins = pszPath;
                                this.ParseDirectoryForPlugin(pszPlugins, "np-mswmp*.dl*");
                            }
                        }
                        lkey.Close();
                    }
                    lkey = null;
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetWMPPlugin", objException.Message);
            }
        }

        /// <summary>
        /// Reads InstallDir and, when that folder exists, passes a path under its plugins folder
        /// with the np-mswmp*.dl* filter and a true flag to ParseDirectoryForPlugin, which scans
        /// only paths that exist as directories.
        /// </summary>
        private void GetQTPlugin()
        {
            try
            {
                RegistryKey lpKey = Registry.LocalMachine.OpenSubKey("Software\\Apple Computer, Inc.\\QuickTime");
                if (lpKey != null)
                {
                    object regValue = lpKey.GetValue("InstallDir");
                    if (regValue != null)
                    {
                        string value = Convert.ToString(regValue);
                        if (!string.IsNullOrEmpty(value) && System.IO.Directory.Exists(value))
                        {
                            string pszPath = System.IO.Path.Combine(value, @"plugins\npqtplugin*.dl*");
                            this.ParseDirectoryForPlugin(pszPath, "np-mswmp*.dl*", true);
                        }
                    }
                    lpKey.Close();
                }
                lpKey = null;
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetQTPlugin", objException.Message);
            }
        }

        /// <summary>
        /// Each subkey of the given registration key names one plugin through its Path value; that
        /// file goes straight to ParseFileForPlugin with the subkey's full registry name as its
        /// location. Subkeys with no Path or an empty one are skipped, and Stop ends the loop.
        /// </summary>
        private void EnumeratePlugins(RegistryKey regMozillaPluginsKey)
        {
            try
            {
                if (regMozillaPluginsKey != null)
                {
                    string[] astrSubKeyNames = regMozillaPluginsKey.GetSubKeyNames();
                    foreach (string strSubKeyName in astrSubKeyNames)
                    {
                        if (mbStop)
                        {
                            break;
                        }
                        RegistryKey regFVFCP = regMozillaPluginsKey.OpenSubKey(strSubKeyName);
                        if (regFVFCP != null)
                        {
                            object objValue = regFVFCP.GetValue("Path");
                            if (objValue != null)
                            {
                                string sPath = Convert.ToString(objValue);
                                if (!string.IsNullOrEmpty(sPath))
                                {
                                    this.ParseFileForPlugin(sPath, regFVFCP.Name);
                                }
                            }
                            regFVFCP.Close();
                        }
                        regFVFCP = null;
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "EnumeratePlugins", objException.Message);
            }
        }

        /// <summary>
        /// These overloads fill in defaults (filter *.dl*, no name list, false flag) and all end in
        /// the four-argument form.
        /// </summary>
        private void ParseDirectoryForPlugin(string sPath)
        {
            ParseDirectoryForPlugin(sPath, "*.dl*", null, false);
        }

        private void ParseDirectoryForPlugin(string sPath, string sFilter)
        {
            ParseDirectoryForPlugin(sPath, sFilter, null, false);
        }

        private void ParseDirectoryForPlugin(string sPath, string sFilter, bool bQuickTimeDir)
        {
            ParseDirectoryForPlugin(sPath, sFilter, null, bQuickTimeDir);
        }

        private void ParseDirectoryForPlugin(string sPath, List<string> sFilesList)
        {
            ParseDirectoryForPlugin(sPath, "*.dl*", sFilesList, false);
        }

        private void ParseDirectoryForPlugin(string sPath, string sFilter, List<string> sFilesList)
        {
            ParseDirectoryForPlugin(sPath, sFilter, sFilesList, false);
        }

        /// <summary>
        /// Scans only the top level of sPath, and only when it exists as a directory. With a
        /// non-empty sFilesList a file is parsed only when its lower-cased name is in the list, so
        /// list entries must be lower case; with a null or empty list every match of sFilter is
        /// parsed. The folder itself is passed on as the location shown to listeners.
        /// </summary>
        private void ParseDirectoryForPlugin(string sPath, string sFilter, List<string> sFilesList, bool bQuickTimeDir)
        {
            try
            {
                if (System.IO.Directory.Exists(sPath))
                {
                    string[] lFiles = System.IO.Directory.GetFiles(sPath, sFilter);
                    foreach (string file in lFiles)
                    {
                        if (mbStop)
                        {
                            break;
                        }
                        if (sFilesList != null && sFilesList.Count > 0)
                        {
                            string sFileName = System.IO.Path.GetFileName(file);
                            if (!string.IsNullOrEmpty(sFileName))
                            {
                                sFileName = sFileName.ToLower();
                            }
                            if (sFilesList.Contains(sFileName))
                            {
                                ParseFileForPlugin(file, sPath, bQuickTimeDir);
                            }
                        }
                        else
                        {
                            ParseFileForPlugin(file, sPath, bQuickTimeDir);
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "ParseDirectoryForPlugin", objException.Message);
            }
        }

        /// <summary>
        /// Location-only form; passes false for the flag.
        /// </summary>
        private void ParseFileForPlugin(string sPath, string sLocation)
        {
            ParseFileForPlugin(sPath, sLocation, false);
        }

        /// <summary>
        /// Passes false for both flags and empty extension fields to the full form, whatever value
        /// bQuickTimeDir holds.
        /// </summary>
        private void ParseFileForPlugin(string sPath, string sLocation, bool bQuickTimeDir)
        {
            ParseFileForPlugin(sPath, sLocation, false, false, string.Empty, string.Empty);
        }

        /// <summary>
        /// Reports one plugin file to the listeners. Files without a version FileDescription are
        /// skipped, and a given product name plus file name is reported only once per GetPlugins
        /// run.
        /// </summary>
        private void ParseFileForPlugin(string sPath, string sLocation, bool bQuickTimeDir, bool bPluginWithExtension, string sPathWithForwardSlash, string sKeyOfExtension)
        {
            try
            {
                if (System.IO.File.Exists(sPath))
                {
                    // FullName gives the absolute path used for the enabled lookup, the reported
                    // path and the dedupe path list.
                    string sFilePath = new FileInfo(sPath).FullName;
                    string sFileName = System.IO.Path.GetFileName(sFilePath);
                    if (!string.IsNullOrEmpty(sFileName))
                    {
                        sFileName = sFileName.ToLower();
                    }

                    // IsPluginDisabled lower-cases this full path itself so it can match the keys
                    // built by GetPluginsStateList.
                    bool bIsPluginDisbale = IsPluginDisabled(sFilePath);
                    string strMime = getMimeFromFile(sFilePath);
                    if (string.IsNullOrEmpty(strMime))
                    {
                        return;
                    }
                    System.Diagnostics.FileVersionInfo lpversionFileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(sPath);
                    if (lpversionFileInfo != null)
                    {
                        string sProductName = lpversionFileInfo.ProductName;
                        // The dedupe key joins the product name with the file name in its original
                        // case, so one DLL reached twice is reported once, and so is the second of
                        // two different files sharing a name and product. Example: product X and
                        // file npx.dll give "X on npx.dll"; a null product name gives " on
                        // npx.dll".
                        string sOuput = sProductName + " on " + System.IO.Path.GetFileName(sFilePath);
                        if (!this.mFoundPluginsOutputNameList.Contains(sOuput))
                        {
                            if (!string.IsNullOrEmpty(sProductName))
                            {
                                sProductName.ToLower();
                            }
                            this.mFoundPluginsOutputNameList.Add(sOuput);
                            this.mFoundPluginsOutputPathList.Add(sFilePath);
                            string sVersionInformation = lpversionFileInfo.ProductVersion;
                            string sProductDescription = lpversionFileInfo.FileDescription;
                            string sCompanyName = lpversionFileInfo.CompanyName;
                            // The plugin row is product name, full path, version, description,
                            // company and location; the detail object below carries the same
                            // values plus the enabled flag.
                            if (this.itemfoundGoogleChromePlugin != null)
                            {
                                this.itemfoundGoogleChromePlugin(new object[] { sProductName, sFilePath, sVersionInformation, sProductDescription, sCompanyName, sLocation });
                            }
                            if (this.itemfoundGoogleChromeAddon != null)
                            {
                                cAddonDetailGoogleChrome objDetailPlugins = new cAddonDetailGoogleChrome();
                                objDetailPlugins.Name = sProductName;
                                objDetailPlugins.Path = sFilePath;
                                objDetailPlugins.Description = sProductDescription;
                                objDetailPlugins.Version = sVersionInformation;
                                objDetailPlugins.Publisher = sCompanyName;
                                objDetailPlugins.Type = enumAddonType.AddonTypePlugin;
                                objDetailPlugins.AddonEnabled = (!bIsPluginDisbale);
                                // Only plugins found through an extension manifest carry these
                                // fields, so a caller can pass the forward-slash path and settings
                                // key back to EnableDisableChromePlugins.
                                if (bPluginWithExtension)
                                {
                                    objDetailPlugins.PluginWithExtension = bPluginWithExtension;
                                    objDetailPlugins.PathWithForwardSlash = sPathWithForwardSlash;
                                    objDetailPlugins.KeyOfExtension = sKeyOfExtension;
                                }
                                this.itemfoundGoogleChromeAddon(objDetailPlugins);
                            }
                        }
                    }
                    lpversionFileInfo = null;
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "ParseFileForPlugin", objException.Message);
            }
        }

        /// <summary>
        /// Returns true only when the lower-cased path is in FoundPluginsList with a value that
        /// parses as false. A missing map, a path not in it, an empty value or a value
        /// Convert.ToBoolean rejects all leave the plugin counted as enabled.
        /// </summary>
        private bool IsPluginDisabled(string sPath)
        {
            bool bDisabled = false;
            try
            {
                if (FoundPluginsList != null && FoundPluginsList.Count > 0)
                {
                    string sGoodPath = sPath;
                    if (!string.IsNullOrEmpty(sGoodPath))
                    {
                        sGoodPath = sGoodPath.ToLower();
                        if (FoundPluginsList.ContainsKey(sGoodPath))
                        {
                            string sValue = FoundPluginsList[sGoodPath];
                            if (!string.IsNullOrEmpty(sValue))
                            {
                                bDisabled = (!Convert.ToBoolean(sValue));
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "IsPluginDisabled", objException.Message);
            }
            return bDisabled;
        }

        /// <summary>
        /// Reads the FileDescription string from the file's version resource in its first translation
        /// block. It returns empty when the file has no version resource or the query fails, and
        /// ParseFileForPlugin then skips the file.
        /// </summary>
        public string getMimeFromFile(string filename)
        {
            string strVal = string.Empty;
            try
            {
                int VersionInfoSize;
                int hMem = 0;
                //read Version Information in MemoryStream with GetFileVersionInfoSize and GetFileVersionInfo
                VersionInfoSize = cWinApi.GetFileVersionInfoSize(filename, out hMem);
                if (VersionInfoSize == 0)
                {
                    return strVal;
                }
                byte[] VersionInfo = new byte[VersionInfoSize];
                if (!cWinApi.GetFileVersionInfo(filename, hMem, VersionInfoSize, VersionInfo))
                {
                    return string.Empty;
                }

                //retrive language property Translation from VersionInformation with VarQueryValue
                IntPtr t;
                uint num2 = 0;
                // The Translation entry holds a language word followed by a code-page word; each
                // is written as four hex digits to address the matching StringFileInfo block, and
                // only the first pair is used. Example: language 0x0409 and code page 0x04B0 give
                // \StringFileInfo\040904B0\FileDescription.
                if (cWinApi.VerQueryValue(VersionInfo, @"\VarFileInfo\Translation", out t, out num2))
                {
                    short Lby = System.Runtime.InteropServices.Marshal.ReadInt16(t);
                    short Hby = System.Runtime.InteropServices.Marshal.ReadInt16((IntPtr)(t.ToInt64() + System.Runtime.InteropServices.Marshal.SizeOf(typeof(short))));
                    string strquery = @"\StringFileInfo\" + Lby.ToString("X4") + Hby.ToString("X4") + @"\FileDescription";
                    //retrive FileDescription property from VersionInformation with VarQueryValue
                    IntPtr ProdDesc;
                    uint Len;
                    // A successful query leaves ProdDesc pointing into the VersionInfo buffer, and
                    // the text there is read as ANSI.
                    if (cWinApi.VerQueryValue(VersionInfo, strquery, out ProdDesc, out Len))
                    {
                        //Convert it to IntPtr to string with PtrToStringAnsi
                        strVal = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ProdDesc);
                    }
                    cWinApi.CloseHandle(ProdDesc);
                }
                VersionInfo = null;
                cWinApi.CloseHandle(t);
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "getMimeFromFile", objException.Message);
            }
            return strVal;
        }

        /// <summary>
        /// Returns the homepage value of the last profile, in GetDirectories order, whose
        /// Preferences has one; each profile with a value overwrites the previous. Empty when
        /// Chrome is missing or no profile sets it. A Preferences file that does not decode to an
        /// object ends the loop through the catch, keeping what was found before it.
        /// </summary>
        public string GetStartPageUrl()
        {
            string lpStartPage = string.Empty;
            if (!this.mbInstalled)
            {
                return lpStartPage;
            }
            try
            {
                if (System.IO.Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = System.IO.Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sPrefContents = System.IO.Path.Combine(lPProfiles, "Preferences");
                            if (System.IO.File.Exists(sPrefContents))
                            {
                                Hashtable objDecodeValues = (Hashtable)JSON.JsonDecode(System.IO.File.ReadAllText(sPrefContents));
                                object objValue = objDecodeValues["homepage"];
                                if (objValue != null)
                                {
                                    lpStartPage = Convert.ToString(objValue);
                                }
                                objDecodeValues.Clear();
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {

                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetStartPageUrl", objException.Message);
            }
            return lpStartPage;
        }

        /// <summary>
        /// Returns the active default search engines of all profiles keyed by keyword, or null when
        /// Chrome is missing or nothing was found, never an empty dictionary.
        /// sDefaultSearchEngineKey ends up holding the default keyword of the last profile read.
        /// Each profile's web data database is opened twice: once to load favicon candidate rows,
        /// once to read the default rows and the default keyword.
        /// </summary>
        public Dictionary<string, cSearchengineDetail> GetSearchEngines(out string sDefaultSearchEngineKey)
        {
            sDefaultSearchEngineKey = string.Empty;
            Dictionary<string, cSearchengineDetail> SrchEngines = new Dictionary<string, cSearchengineDetail>();
            if (!this.mbInstalled)
            {
                return null;
            }
            try
            {
                if (System.IO.Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = System.IO.Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sWebDataPathName = System.IO.Path.Combine(lPProfiles, "web data");
                            DataTable lRetDataTable = null;
                            //Construct Search Engines
                            if (System.IO.File.Exists(sWebDataPathName))
                            {
                                cData lData = new cData();
                                lData.DatabasePath = System.IO.Path.GetDirectoryName(sWebDataPathName);
                                lData.DatabaseName = System.IO.Path.GetFileName(sWebDataPathName);
                                lData.Password = string.Empty;
                                lData.UserName = string.Empty;
                                if (lData.IsDatabaseExists())
                                {
                                    if (lData.OpenDatabase())
                                    {
                                        if (lData.IsTableExists("keywords"))
                                        {
                                            // Favicon candidates: rows with no sync_guid whose
                                            // date_created differs from last_modified. Only these
                                            // rows can supply an image below.
                                            string strQuery = "SELECT \"id\",\"short_name\",\"keyword\",\"favicon_id\",\"image_data\" FROM keywords WHERE sync_guid IS NULL AND \"date_created\" <> \"last_modified\" ORDER BY \"prepopulate_id\" ASC, \"id\" ASC";
                                            lRetDataTable = new DataTable();
                                            SQLiteDataAdapter lsqlDataAdapter = new SQLiteDataAdapter(strQuery, lData.oSQLiteConnection);
                                            lsqlDataAdapter.Fill(lRetDataTable);
                                            lsqlDataAdapter.Dispose();
                                        }
                                        lData.CloseDatabase();
                                    }
                                    lData.Dispose(); lData = null;
                                }
                            }
                            string sFilePath = System.IO.Path.Combine(lPProfiles, "web data");
                            DataTable lRetDataTableFinal = null;
                            if (System.IO.File.Exists(sFilePath))
                            {
                                cData lData = new cData();
                                lData.DatabasePath = System.IO.Path.GetDirectoryName(sFilePath);
                                lData.DatabaseName = System.IO.Path.GetFileName(sFilePath);
                                lData.Password = string.Empty;
                                lData.UserName = string.Empty;
                                if (lData.IsDatabaseExists())
                                {
                                    if (lData.OpenDatabase())
                                    {
                                        if (lData.IsTableExists("keywords"))
                                        {
                                            // Rows with is_default=1; of these, only the ones
                                            // whose is_active text is "1" are added.
                                            string strQuery = "SELECT \"keyword\",\"short_name\",\"is_active\",\"favicon_id\" FROM keywords WHERE is_default=1";
                                            lRetDataTableFinal = new DataTable();
                                            SQLiteDataAdapter lsqlDataAdapter = new SQLiteDataAdapter(strQuery, lData.oSQLiteConnection);
                                            lsqlDataAdapter.Fill(lRetDataTableFinal);
                                            lsqlDataAdapter.Dispose();
                                            if (lRetDataTableFinal != null)
                                            {
                                                if (lRetDataTableFinal.Rows.Count > 0)
                                                {
                                                    foreach (DataRow row in lRetDataTableFinal.Rows)
                                                    {
                                                        string sSearchEngineKey = Convert.ToString(row["keyword"]);
                                                        string sDisplayName = Convert.ToString(row["short_name"]);
                                                        if (Convert.ToString(row["is_active"]) == "1")
                                                        {
                                                            cSearchengineDetail objSearchEngineDetail = new cSearchengineDetail();
                                                            objSearchEngineDetail.SearchEngineKey = sSearchEngineKey;
                                                            objSearchEngineDetail.DisplayName = sDisplayName;
                                                            if (lRetDataTable != null && lRetDataTable.Rows.Count > 0)
                                                            {
                                                                // The engine's favicon_id is matched against the id
                                                                // column of the candidate rows, and the first
                                                                // match's image_data bytes become its bitmap; a null
                                                                // or DBNull image leaves FavIconImage unset.
                                                                string sId = Convert.ToString(row["favicon_id"]);
                                                                DataRow[] drSelected = lRetDataTable.Select("id=" + sId);
                                                                if (drSelected != null && drSelected.Length > 0)
                                                                {
                                                                    object objFavIcon = drSelected[0]["image_data"];
                                                                    if (objFavIcon != null && objFavIcon.GetType() != typeof(System.DBNull))
                                                                    {
                                                                        Bitmap btmImage = new Bitmap(new System.IO.MemoryStream((byte[])objFavIcon));
                                                                        objSearchEngineDetail.FavIconImage = btmImage;
                                                                    }
                                                                }
                                                            }
                                                            // Keys are keyword values, the same column
                                                            // SetSearchEngine matches on. A keyword already
                                                            // added from an earlier profile makes Add throw, and
                                                            // the catch then returns what was gathered before
                                                            // it.
                                                            SrchEngines.Add(sSearchEngineKey, objSearchEngineDetail);
                                                        }
                                                    }
                                                }
                                                lRetDataTableFinal.Clear(); lRetDataTableFinal.Dispose(); lRetDataTableFinal = null;
                                            }
                                        }
                                        // ExecuteScalar returns the keyword of the first default
                                        // row, so with several default rows only one becomes the
                                        // default key.
                                        if (lData.IsTableExists("keywords"))
                                        {
                                            string strQuery = "SELECT \"keyword\" FROM keywords WHERE is_default=1";
                                            lData.oSQLitecommand.CommandText = strQuery;
                                            object objValue = lData.oSQLitecommand.ExecuteScalar();
                                            if (objValue != null)
                                            {
                                                sDefaultSearchEngineKey = Convert.ToString(objValue);
                                            }
                                        }
                                        lData.CloseDatabase();
                                    }
                                    lData.Dispose(); lData = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "GetSearchEngines", objException.Message);
            }
            if (SrchEngines.Count > 0)
            {
                return SrchEngines;
            }
            return null;
        }

        /// <summary>
        /// Removes an extension or app by settings key from every profile: its Preferences entry,
        /// its Local Extension Settings folder, a matching ShellExecuteHooks subkey and the file it
        /// names, and a matching entry in the JSON read from chrome.dll together with the file its
        /// load value names. Steps run in that order per profile, so a failure part way leaves the
        /// earlier ones done. Returns true once any profile's Preferences was rewritten.
        /// </summary>
        public bool RemoveChromeExtensions(string sKey, string sPath)
        {
            bool bRetVal = false;
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                if (Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sFilePath = System.IO.Path.Combine(lPProfiles, "Preferences");
                            if (System.IO.File.Exists(sFilePath))
                            {
                                Hashtable htbase = (Hashtable)JSON.JsonDecode(System.IO.File.ReadAllText(sFilePath));
                                Hashtable htExtensions = (Hashtable)htbase["extensions"];
                                Hashtable htSettings = (Hashtable)htExtensions["settings"];
                                // Removing a key that is absent changes nothing, yet the file is
                                // still re-encoded and written. A file without an extensions or
                                // settings object makes these lookups throw and the catch ends the
                                // loop over profiles.
                                htSettings.Remove(sKey);

                                // The whole decoded tree is re-encoded, so the rewritten file
                                // holds what the JSON class decoded and encodes back.
                                string sJSON = JSON.JsonEncode(htbase);
                                System.IO.File.WriteAllText(sFilePath, sJSON);
                                string sLocalPath = string.Empty;
                                sLocalPath = System.IO.Path.Combine(lPProfiles, System.IO.Path.Combine("Local Extension Settings", sPath));
                                this.DeleteDirectory(sLocalPath, true);

                                // The Wow6432Node view of ShellExecuteHooks is opened writable so
                                // a subkey named after the settings key can be deleted; the file
                                // in its PathName value is deleted before the subkey tree.
                                string sRegKey = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Explorer\\ShellExecuteHooks";
                                RegistryKey regOpenKey = Registry.LocalMachine.OpenSubKey(sRegKey, true);
                                if (regOpenKey != null)
                                {
                                    RegistryKey regOpenForDeleteKey = regOpenKey.OpenSubKey(sKey);
                                    if (regOpenForDeleteKey != null)
                                    {
                                        string strPath = cBrowserCleanerGlobal.GetValueOfRegistryKey(regOpenForDeleteKey, "PathName");
                                        
                                        if (System.IO.File.Exists(strPath))
                                        {
                                            System.IO.File.Delete(strPath);
                                        }
                                        regOpenForDeleteKey.Close();
                                        regOpenForDeleteKey = null;
                                        regOpenKey.DeleteSubKeyTree(sKey);
                                    }
                                    regOpenKey.Close();
                                    regOpenKey = null;
                                }

                                // chrome.dll is read as text and everything before its first brace
                                // is dropped before decoding. When the key is present, its load
                                // file is deleted and the reduced table is written back over
                                // chrome.dll as plain JSON.
                                string pszAppName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.mexePath), this.mProductVersion + @"\chrome.dll");
                                if (System.IO.File.Exists(pszAppName))
                                {
                                    string sMultiString = System.IO.File.ReadAllText(pszAppName);
                                    int ilocation = -1;
                                    ilocation = sMultiString.IndexOf("{");
                                    if (ilocation != -1)
                                    {
                                        sMultiString = sMultiString.Substring(ilocation);
                                    }
                                    Hashtable hashTable = (Hashtable)JSON.JsonDecode(sMultiString);
                                    if (hashTable.ContainsKey(sKey))
                                    {
                                        Hashtable hashTableload = (Hashtable)hashTable[sKey];
                                        string sLoad = string.Empty;
                                        if (hashTableload.ContainsKey("load"))
                                        {
                                            sLoad = Convert.ToString(hashTableload["load"]);
                                        }
                                        if (System.IO.File.Exists(sLoad))
                                        {
                                            System.IO.File.Delete(sLoad);
                                        }
                                        hashTable.Remove(sKey);
                                        string sData = JSON.JsonEncode(hashTable);
                                        System.IO.File.WriteAllText(pszAppName, sData);
                                    }
                                }
                                bRetVal = true;
                                htExtensions.Clear(); htExtensions = null;
                                htSettings.Clear(); htSettings = null;
                                htbase.Clear();
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "RemoveChromeExtensions", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Deletes only an existing folder; with bRecursive false a non-empty folder makes Delete
        /// throw, and the error is logged.
        /// </summary>
        private void DeleteDirectory(string sPath, bool bRecursive)
        {
            try
            {
                if (Directory.Exists(sPath))
                {
                    System.IO.Directory.Delete(sPath, bRecursive);
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "DeleteDirectory", objException.Message);
            }
        }

        /// <summary>
        /// Path-only form; the empty name and version are written only when a new entry has to be
        /// appended.
        /// </summary>
        public bool RemoveChromePlugins(string sPluginPathToRemove)
        {
            return this.RemoveChromePlugins(sPluginPathToRemove, string.Empty, string.Empty);
        }

        /// <summary>
        /// Marks a plugin disabled in every profile's plugins.plugins list; no file is deleted. The
        /// first entry with more than two keys whose normalized path equals the lower-cased
        /// argument gets enabled=false; if none matches, a disabled path entry and a disabled name
        /// entry are appended. The argument is only lower-cased, not expanded, so it must already
        /// be a full path to match. Returns true if any profile was written.
        /// </summary>
        public bool RemoveChromePlugins(string sPluginPathToRemove, string sProductName, string sVersion)
        {
            bool bRetVal = false;
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                if (Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sFilePath = System.IO.Path.Combine(lPProfiles, "Preferences");
                            if (System.IO.File.Exists(sFilePath))
                            {
                                Hashtable htExtenderOperation = (Hashtable)JSON.JsonDecode(System.IO.File.ReadAllText(sFilePath));
                                // A Preferences file without a plugins object makes the lookup
                                // below throw, and the catch ends the loop over profiles.
                                Hashtable htPlugins = (Hashtable)htExtenderOperation["plugins"];
                                bool bAlreadyExists = false;
                                ArrayList lstPlugins = (ArrayList)htPlugins["plugins"];
                                if (lstPlugins != null)
                                {
                                    if (!string.IsNullOrEmpty(sPluginPathToRemove))
                                    {
                                        sPluginPathToRemove = sPluginPathToRemove.ToLower();
                                    }
                                    for (int lCount = 0; lCount < lstPlugins.Count; lCount++)
                                    {
                                        Hashtable htPlugin = (Hashtable)lstPlugins[lCount];
                                        if (htPlugin.Count > 2)
                                        {
                                            string sFilePathLower = Convert.ToString(htPlugin["path"]);
                                            if (!string.IsNullOrEmpty(sFilePathLower))
                                            {
                                                sFilePathLower = sFilePathLower.ToLower();
                                            }
                                            if (sFilePathLower != "path" && !string.IsNullOrEmpty(sFilePathLower))
                                            {
                                                sFilePathLower = new FileInfo(sFilePathLower).FullName;
                                            }
                                            if (!string.IsNullOrEmpty(sFilePathLower))
                                            {
                                                sFilePathLower = sFilePathLower.ToLower();
                                            }
                                            if (sFilePathLower == sPluginPathToRemove)
                                            {
                                                htPlugin["enabled"] = false;
                                                bAlreadyExists = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A profile that has the plugins object but no list gets a
                                    // new, empty one, so only the append below applies to it.
                                    lstPlugins = new ArrayList();
                                    htPlugins.Add("plugins", lstPlugins);
                                }
                                if (!bAlreadyExists)
                                {
                                    // The first appended entry records path and version, so
                                    // GetPluginsStateList sees this plugin as disabled on the next
                                    // scan; the second holds only enabled and name, the two-key
                                    // form that path scans skip.
                                    Hashtable htData = new Hashtable();
                                    htData.Add("enabled", false);
                                    htData.Add("name", sProductName);
                                    htData.Add("path", sPluginPathToRemove);
                                    htData.Add("version", sVersion);
                                    lstPlugins.Add(htData);
                                    htData = new Hashtable();
                                    htData.Add("enabled", false);
                                    htData.Add("name", sProductName);
                                    lstPlugins.Add(htData);
                                }
                                string sJSON = JSON.JsonEncode(htExtenderOperation);
                                System.IO.File.WriteAllText(sFilePath, sJSON);
                                bRetVal = true;
                                htPlugins.Clear(); htPlugins = null;
                                lstPlugins.Clear(); lstPlugins = null;
                                htExtenderOperation.Clear();
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "RemoveChromePlugins", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Same as the full form with no extension data.
        /// </summary>
        public bool EnableDisableChromePlugins(string sPluginPathToRemove, string sProductName, string sVersion, bool bEnable)
        {
            return this.EnableDisableChromePlugins(sPluginPathToRemove, sProductName, sVersion, bEnable, false, string.Empty, string.Empty);
        }

        /// <summary>
        /// Sets one plugin's enabled value in every profile. Matching follows RemoveChromePlugins:
        /// the first entry with more than two keys whose normalized path equals the lower-cased
        /// argument. The matched entry's name then picks the first two-key entry with the same
        /// name, compared lower-cased, which gets the same value. With no match, new path and name
        /// entries are appended, the path being sPathWithForwardSlash for extension-bundled
        /// plugins. Returns true if any profile was written.
        /// </summary>
        public bool EnableDisableChromePlugins(string sPluginPathToRemove, string sProductName, string sVersion, bool bEnable, bool bPluginWithExtension, string sPathWithForwardSlash, string sKeyOfExtension)
        {
            bool bRetVal = false;
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                if (Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sFilePath = System.IO.Path.Combine(lPProfiles, @"Preferences");
                            if (System.IO.File.Exists(sFilePath))
                            {
                                Hashtable htExtenderOperation = (Hashtable)JSON.JsonDecode(System.IO.File.ReadAllText(sFilePath));
                                Hashtable htPlugins = (Hashtable)htExtenderOperation["plugins"];
                                bool bAlreadyExists = false;
                                ArrayList lstPlugins = (ArrayList)htPlugins["plugins"];
                                if (lstPlugins != null)
                                {
                                    // The argument is lower-cased only once a profile with an
                                    // existing list is reached; a list created before that
                                    // receives the path in the caller's case.
                                    if (!string.IsNullOrEmpty(sPluginPathToRemove))
                                    {
                                        sPluginPathToRemove = sPluginPathToRemove.ToLower();
                                    }
                                    string sKeyOfPlugin = string.Empty;
                                    for (int lCount = 0; lCount < lstPlugins.Count; lCount++)
                                    {
                                        Hashtable htPlugin = (Hashtable)lstPlugins[lCount];
                                        if (htPlugin.Count > 2)
                                        {
                                            string sFilePathLower = Convert.ToString(htPlugin["path"]);
                                            if (!string.IsNullOrEmpty(sFilePathLower))
                                            {
                                                sFilePathLower = sFilePathLower.ToLower();
                                            }
                                            if (sFilePathLower != "path" && !string.IsNullOrEmpty(sFilePathLower))
                                            {
                                                sFilePathLower = new FileInfo(sFilePathLower).FullName;
                                            }
                                            if (!string.IsNullOrEmpty(sFilePathLower))
                                            {
                                                sFilePathLower = sFilePathLower.ToLower();
                                            }
                                            if (sFilePathLower == sPluginPathToRemove)
                                            {
                                                htPlugin["enabled"] = bEnable;
                                                sKeyOfPlugin = Convert.ToString(htPlugin["name"]);
                                                if (!string.IsNullOrEmpty(sKeyOfPlugin))
                                                {
                                                    sKeyOfPlugin = sKeyOfPlugin.ToLower();
                                                }
                                                bAlreadyExists = true;
                                                break;
                                            }
                                        }
                                    }
                                    // The second pass runs only when a path entry matched and has
                                    // a name. Example: a path entry named Foo Plugin also sets the
                                    // two-key entry named foo plugin.
                                    if (bAlreadyExists && !string.IsNullOrEmpty(sKeyOfPlugin))
                                    {
                                        for (int lCount = 0; lCount < lstPlugins.Count; lCount++)
                                        {
                                            Hashtable htPlugin = (Hashtable)lstPlugins[lCount];
                                            if (htPlugin.Count == 2)
                                            {
                                                string sFilePathLower = Convert.ToString(htPlugin["name"]);
                                                if (!string.IsNullOrEmpty(sFilePathLower))
                                                {
                                                    sFilePathLower = sFilePathLower.ToLower();
                                                }
                                                if (sFilePathLower == sKeyOfPlugin)
                                                {
                                                    htPlugin["enabled"] = bEnable;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    lstPlugins = new ArrayList();
                                    htPlugins.Add("plugins", lstPlugins);
                                }

                                if (!bAlreadyExists)
                                {
                                    Hashtable htData = new Hashtable();
                                    htData.Add("enabled", bEnable);
                                    htData.Add("name", sProductName);
                                    string sPathToWrite = sPluginPathToRemove;
                                    if (bPluginWithExtension)
                                    {
                                        sPathToWrite = sPathWithForwardSlash;
                                    }
                                    htData.Add("path", sPathToWrite);
                                    htData.Add("version", sVersion);
                                    lstPlugins.Add(htData);
                                    htData = new Hashtable();
                                    htData.Add("enabled", bEnable);
                                    htData.Add("name", sProductName);
                                    lstPlugins.Add(htData);
                                }
                                string sJSON = JSON.JsonEncode(htExtenderOperation);
                                System.IO.File.WriteAllText(sFilePath, sJSON);
                                bRetVal = true;
                                htPlugins.Clear(); htPlugins = null;
                                lstPlugins.Clear(); lstPlugins = null;
                                htExtenderOperation.Clear();
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "EnableDisableChromePlugins", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Saves one extension for RestoreChromeExtensions: objData receives a serialized list and
        /// sBackupFileName a zip of its Local Extension Settings folder. List layout: 0 settings
        /// key, 1 settings object; when the folder exists, 2 the extra file's original path, 3 its
        /// name in the zip, 4 the .reg name with 5 "0", or the chrome.dll entry with 5 "1". Each
        /// profile overwrites both outputs, so they come from the last profile processed.
        /// </summary>
        public bool BackupChromeExtensions(string sKey, string sExtensionPath, ref byte[] objData, string sBackupFileName)
        {
            bool bRetVal = false;
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                if (Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sFilePath = System.IO.Path.Combine(lPProfiles, @"Preferences");
                            if (System.IO.File.Exists(sFilePath))
                            {
                                Hashtable base_ = (Hashtable)JSON.JsonDecode(System.IO.File.ReadAllText(sFilePath));
                                Hashtable htextender = (Hashtable)base_["extensions"];
                                Hashtable htSettings = (Hashtable)htextender["settings"];
                                //Save Details of Selected Item
                                ArrayList objBackup = new ArrayList();
                                objBackup.Add(sKey);
                                objBackup.Add(htSettings[sKey]);

                                string sPath = string.Empty;
                                sPath = System.IO.Path.Combine(lPProfiles, System.IO.Path.Combine("Local Extension Settings", sExtensionPath));

                                if (System.IO.Directory.Exists(sPath))
                                {
                                    string sOutputFile = string.Empty;
                                    string sOutputRegFile = string.Empty;
                                    bool bRegBackup = false;
                                    // When a ShellExecuteHooks subkey exists for the key, its
                                    // PathName file and an export of the subkey are saved. The
                                    // export sits next to the zip under the zip's base name;
                                    // example: backup C:\B\ext.zip gives C:\B\ext.reg, stored in
                                    // the zip as \ext.reg and then deleted.
                                    string strPathkey = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\ShellExecuteHooks\\" + sKey;
                                    string lstrDllPath = string.Empty;//For backup zip
                                    string lStrRegkeypath = string.Empty;//For backup zip
                                    RegistryKey pszkeyPath = Registry.LocalMachine.OpenSubKey(strPathkey);
                                    if (null != pszkeyPath)
                                    {
                                        sOutputFile = cBrowserCleanerGlobal.GetValueOfRegistryKey(pszkeyPath, "PathName");
                                        if (System.IO.File.Exists(sOutputFile))
                                        {
                                            sOutputRegFile = System.IO.Path.GetFileName(sOutputFile);
                                        }
                                        string sOuput = pszkeyPath.Name;

                                        bRegBackup = true;

                                        pszkeyPath.Close();
                                        pszkeyPath = null;
                                        lstrDllPath = System.IO.Path.GetDirectoryName(sBackupFileName);
                                        lStrRegkeypath = System.IO.Path.GetFileNameWithoutExtension(sBackupFileName) + ".reg";
                                        lstrDllPath = System.IO.Path.Combine(lstrDllPath, lStrRegkeypath);

                                        this.BackupRegistryItem(lstrDllPath, sOuput, string.Empty);
                                    }
                                    cXceedZip lZip = new cXceedZip();
                                    // Any earlier zip of this name is removed first, so the
                                    // archive holds this folder's files plus the ones appended
                                    // below.
                                    if (System.IO.File.Exists(sBackupFileName))
                                    {
                                        System.IO.File.Delete(sBackupFileName);
                                    }
                                    lZip.CreateArchive(sBackupFileName, sPath);

                                    if (bRegBackup)
                                    {
                                        if (System.IO.File.Exists(lstrDllPath))
                                        {
                                            lZip.Append(sBackupFileName, lstrDllPath, "\\" + lStrRegkeypath);
                                            System.IO.File.Delete(lstrDllPath);
                                        }
                                        if (System.IO.File.Exists(sOutputFile))
                                        {
                                            lZip.Append(sBackupFileName, sOutputFile, "\\" + sOutputRegFile);
                                        }

                                        objBackup.Add(sOutputFile);
                                        objBackup.Add(sOutputRegFile);
                                        objBackup.Add(lStrRegkeypath);
                                        objBackup.Add("0");
                                    }
                                    else
                                    {
                                        // Without a hook subkey, the chrome.dll JSON, read from
                                        // its first brace on, is searched for the key; its load
                                        // file is added to the zip and the key's whole entry is
                                        // stored in the list.
                                        string pszAppName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.mexePath), this.mProductVersion + @"\chrome.dll");
                                        if (System.IO.File.Exists(pszAppName))
                                        {
                                            string sMultiString = System.IO.File.ReadAllText(pszAppName);
                                            int ilocation = -1;
                                            ilocation = sMultiString.IndexOf("{");
                                            if (ilocation != -1)
                                            {
                                                sMultiString = sMultiString.Substring(ilocation);
                                            }
                                            Hashtable hashTable = (Hashtable)JSON.JsonDecode(sMultiString);
                                            if (hashTable.ContainsKey(sKey))
                                            {
                                                Hashtable hashTablelso = (Hashtable)hashTable[sKey];
                                                if (hashTablelso.ContainsKey("load"))
                                                {
                                                    sOutputFile = Convert.ToString(hashTablelso["load"]);
                                                }
                                                if (System.IO.File.Exists(sOutputFile))
                                                {
                                                    sOutputRegFile = System.IO.Path.GetFileName(sOutputFile);
                                                }
                                                if (System.IO.File.Exists(sOutputFile))
                                                {
                                                    lZip.Append(sBackupFileName, sOutputFile, "\\" + sOutputRegFile);
                                                }

                                                objBackup.Add(sOutputFile);
                                                objBackup.Add(sOutputRegFile);
                                                objBackup.Add(hashTablelso);
                                                objBackup.Add("1");
                                            }
                                        }
                                    }
                                    lZip.Dispose(); lZip = null;
                                }
                                // The list is serialized even when the storage folder is missing,
                                // in which case it holds only the key and the settings object.
                                objData = cBrowserCleanerGlobal.GetObjectToByteArray(objBackup);
                                bRetVal = true;
                                htextender.Clear(); htextender = null;
                                htSettings.Clear(); htSettings = null;
                                base_.Clear();
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "BackupChromeExtensions", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Exports sRegPath and sValueName to sBackupFileName through cRegistryBackupRestore,
        /// passing true where RestoreRegistryItem passes false. Returns that call's result, or
        /// false when Chrome is missing or it throws.
        /// </summary>
        public bool BackupRegistryItem(string sBackupFileName, string sRegPath, string sValueName)
        {
            bool bRetVal = false;
            try
            {
                if (!this.mbInstalled)
                {
                    return false;
                }
                cRegistryBackupRestore objGoogleChromeRegistryBackupRestore = new cRegistryBackupRestore();
                bRetVal = objGoogleChromeRegistryBackupRestore.Backup_Restore_Registry(sBackupFileName, true, sRegPath, sValueName);
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "BackupRegistryItem", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Imports sBackupFileName through the same helper with the flag false; false when Chrome
        /// is missing or the call throws.
        /// </summary>
        public bool RestoreRegistryItem(string sBackupFileName)
        {
            bool bRetVal = false;
            try
            {
                if (!this.mbInstalled)
                {
                    return false;
                }
                cRegistryBackupRestore objGoogleChromeRegistryBackupRestore = new cRegistryBackupRestore();
                bRetVal = objGoogleChromeRegistryBackupRestore.Backup_Restore_Registry(sBackupFileName, false, string.Empty, string.Empty);
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "RestoreRegistryItem", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Reverses a backup for every profile whose settings lack the key: the saved settings
        /// object is added back and Preferences rewritten, the zip is extracted into the Local
        /// Extension Settings folder named by sExtensionPath, and when the list has extra elements
        /// the hook or chrome.dll data and the extra file are put back. Profiles that already hold
        /// the key are left untouched yet still count toward the true result.
        /// </summary>
        public bool RestoreChromeExtensions(string sExtensionPath, ref byte[] objData, string sBackupFileName)
        {
            bool bRetVal = false;
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                if (Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sFilePath = System.IO.Path.Combine(lPProfiles, @"Preferences");
                            if (System.IO.File.Exists(sFilePath))
                            {
                                Hashtable base_ = (Hashtable)JSON.JsonDecode(System.IO.File.ReadAllText(sFilePath));
                                Hashtable htDeleted = (Hashtable)base_["extensions"];
                                Hashtable htextdv = (Hashtable)htDeleted["settings"];

                                ArrayList objBackup = (ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData);

                                string lpExtenstionsValue = Convert.ToString(objBackup[0]);
                                Hashtable lstHtVal = (Hashtable)objBackup[1];
                                if (!htextdv.ContainsKey(lpExtenstionsValue))
                                {
                                    htextdv.Add(lpExtenstionsValue, lstHtVal);
                                    string sJSON = JSON.JsonEncode(base_);
                                    System.IO.File.WriteAllText(sFilePath, sJSON);

                                    string sPath = string.Empty;

                                    sPath = System.IO.Path.Combine(lPProfiles, System.IO.Path.Combine("Local Extension Settings", sExtensionPath));
                                    if (!System.IO.Directory.Exists(sPath))
                                    {
                                        System.IO.Directory.CreateDirectory(sPath);
                                    }

                                    cXceedZip lZip = new cXceedZip();
                                    lZip.ExtractArchive(sBackupFileName, sPath, "*", string.Empty);
                                    if (objBackup.Count > 2)
                                    {
                                        // When element 5 is "1", element 4 is taken as a file name
                                        // in the extracted folder and imported as registry data,
                                        // and that file is deleted only if the import succeeded.
                                        // Otherwise element 4 is stored under the key in the
                                        // chrome.dll JSON, which is written as a new file when
                                        // chrome.dll is missing.
                                        if (Convert.ToString(objBackup[5]) == "1")
                                        {
                                            string sFileName = Convert.ToString(objBackup[4]);
                                            string sFilePathext = System.IO.Path.Combine(sPath, sFileName);
                                            if (System.IO.File.Exists(sFilePathext) && this.RestoreRegistryItem(sFilePathext))
                                            {
                                                System.IO.File.Delete(sFilePathext);
                                            }
                                        }
                                        else
                                        {
                                            string pszAppName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.mexePath), this.mProductVersion + @"\chrome.dll");
                                            Hashtable hashTable = null;
                                            object objAppStrName = objBackup[4];
                                            if (System.IO.File.Exists(pszAppName))
                                            {
                                                string sMultiString = System.IO.File.ReadAllText(pszAppName);
                                                int ilocation = -1;
                                                ilocation = sMultiString.IndexOf("{");
                                                if (ilocation != -1)
                                                {
                                                    sMultiString = sMultiString.Substring(ilocation);
                                                }
                                                hashTable = (Hashtable)JSON.JsonDecode(sMultiString);
                                                if (!hashTable.ContainsKey(lpExtenstionsValue))
                                                {
                                                    hashTable.Add(lpExtenstionsValue, objAppStrName);
                                                }
                                            }
                                            else
                                            {
                                                hashTable = new Hashtable();
                                                hashTable.Add(lpExtenstionsValue, objAppStrName);
                                            }
                                            string sData = JSON.JsonEncode(hashTable);
                                            System.IO.File.WriteAllText(pszAppName, sData);
                                        }
                                        // Element 2 is the extra file's original full path and
                                        // element 3 its name in the extracted folder. Its parent
                                        // folder is created, and the file is moved back only when
                                        // nothing exists at the original path; the move takes it
                                        // out of the extension folder.
                                        string strSettingFileName = Convert.ToString(objBackup[2]);
                                        string lppszFileName = Convert.ToString(objBackup[3]);
                                        string sCopyFromPath = System.IO.Path.Combine(sPath, lppszFileName);
                                        if (!System.IO.Directory.Exists(strSettingFileName))
                                        {
                                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strSettingFileName));
                                        }

                                        if (!System.IO.File.Exists(strSettingFileName))
                                        {
                                            if (System.IO.File.Exists(sCopyFromPath))
                                            {
                                                System.IO.File.Move(sCopyFromPath, strSettingFileName);
                                            }
                                        }
                                    }
                                    lZip.Dispose(); lZip = null;
                                }
                                bRetVal = true;
                                htDeleted.Clear(); htDeleted = null;
                                htextdv.Clear(); htextdv = null;
                                base_.Clear(); base_ = null;
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "RestoreChromeExtensions", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Writes sStartPage into every profile's Preferences as homepage and as the only startup
        /// URL, sets homepage_is_newtabpage true, show_home_button false and
        /// session.restore_on_startup to the fixed value 4, creating any missing key and the
        /// session object. Returns true if any profile was written.
        /// </summary>
        public bool SetStartPageUrl(string sStartPage)
        {
            bool bRetVal = false;
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                if (Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sPrefContents = System.IO.Path.Combine(lPProfiles, "Preferences");
                            if (System.IO.File.Exists(sPrefContents))
                            {
                                Hashtable objDecodeValues = (Hashtable)JSON.JsonDecode(System.IO.File.ReadAllText(sPrefContents));
                                if (objDecodeValues.ContainsKey("homepage"))
                                {
                                    objDecodeValues["homepage"] = sStartPage;
                                }
                                else
                                {
                                    objDecodeValues.Add("homepage", sStartPage);
                                }
                                if (objDecodeValues.ContainsKey("homepage_is_newtabpage"))
                                {
                                    objDecodeValues["homepage_is_newtabpage"] = true;
                                }
                                else
                                {
                                    objDecodeValues.Add("homepage_is_newtabpage", true);
                                }
                                if (objDecodeValues.ContainsKey("show_home_button"))
                                {
                                    objDecodeValues["show_home_button"] = false;
                                }
                                else
                                {
                                    objDecodeValues.Add("show_home_button", false);
                                }
                                Hashtable objSession = (Hashtable)objDecodeValues["session"];
                                if (objSession == null)
                                {
                                    objSession = new Hashtable();
                                    objDecodeValues.Add("session", objSession);
                                }
                                if (objSession.ContainsKey("restore_on_startup"))
                                {
                                    objSession["restore_on_startup"] = 4;
                                }
                                else
                                {
                                    objSession.Add("restore_on_startup", 4);
                                }
                                ArrayList lstAl = null;
                                if (objSession.ContainsKey("urls_to_restore_on_startup"))
                                {
                                    lstAl = (ArrayList)objSession["urls_to_restore_on_startup"];
                                }
                                else
                                {
                                    lstAl = new ArrayList();
                                    objSession.Add("urls_to_restore_on_startup", lstAl);
                                }
                                // Existing startup URLs are discarded, leaving the new page as the
                                // list's single entry.
                                lstAl.Clear();
                                lstAl.Add(sStartPage);
                                string sJSON = JSON.JsonEncode(objDecodeValues);
                                System.IO.File.WriteAllText(sPrefContents, sJSON);
                                bRetVal = true;
                                objDecodeValues.Clear();
                                objDecodeValues = null;
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "SetStartPageUrl", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Makes the engine with the given keyword the default in every profile's web data by
        /// writing its keywords id into both Default Search Provider ID meta rows. The keywords are
        /// the keys GetSearchEngines returns. A profile without that keyword or without a meta
        /// table is skipped; returns true if any profile was updated.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngineName)
        {
            bool bRetVal = false;
            try
            {
                if (!this.mbInstalled)
                {
                    return false;
                }
                if (Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sFilePath = System.IO.Path.Combine(lPProfiles, "web data");
                            if (System.IO.File.Exists(sFilePath))
                            {
                                cData lData = new cData();
                                lData.DatabasePath = System.IO.Path.GetDirectoryName(sFilePath);
                                lData.DatabaseName = System.IO.Path.GetFileName(sFilePath);
                                lData.Password = string.Empty;
                                lData.UserName = string.Empty;
                                if (lData.IsDatabaseExists())
                                {
                                    if (lData.OpenDatabase())
                                    {
                                        if (lData.IsTableExists("keywords"))
                                        {
                                            string strQuery = "SELECT \"id\" FROM keywords WHERE \"keyword\"=@keyword";
                                            lData.oSQLitecommand.CommandText = strQuery;
                                            // The shared command object may carry parameters from
                                            // earlier use, so they are cleared before and after
                                            // the lookup; a null name is sent as an empty string.
                                            lData.oSQLitecommand.Parameters.Clear();
                                            lData.oSQLitecommand.Parameters.AddWithValue("@keyword", sSearchEngineName ?? string.Empty);
                                            object objValue = lData.oSQLitecommand.ExecuteScalar();
                                            lData.oSQLitecommand.Parameters.Clear();
                                            if (objValue != null && !string.IsNullOrEmpty(Convert.ToString(objValue)))
                                            {
                                                int lNewValue = Convert.ToInt32(objValue);
                                                if (lData.IsTableExists("meta"))
                                                {
                                                    // The id is placed in the text only after
                                                    // Convert.ToInt32 has made it an integer. Example:
                                                    // id 7 gives value=7 for both the main and the
                                                    // backup row; an UPDATE whose meta row is missing
                                                    // changes nothing.
                                                    strQuery = "UPDATE \"meta\" SET \"value\"=" + lNewValue + " WHERE \"key\"='Default Search Provider ID'";
                                                    lData.oSQLitecommand.CommandText = strQuery;
                                                    lData.oSQLitecommand.ExecuteNonQuery();
                                                    strQuery = "UPDATE \"meta\" SET \"value\"=" + lNewValue + " WHERE \"key\"='Default Search Provider ID (backup)'";
                                                    lData.oSQLitecommand.CommandText = strQuery;
                                                    lData.oSQLitecommand.ExecuteNonQuery();
                                                    bRetVal = true;
                                                }
                                            }
                                        }
                                        lData.CloseDatabase();
                                    }
                                    lData.Dispose(); lData = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "SetSearchEngine", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Writes the given text into both Default Search Provider Data meta rows of every profile;
        /// the one bound parameter serves both statements. Returns true if any profile had a meta
        /// table, even when no row matched.
        /// </summary>
        public bool SetDefaultSearchEngine(string sDefaultSearchEngineKey)
        {
            bool bRetVal = false;
            if (!this.mbInstalled)
            {
                return false;
            }
            try
            {
                if (Directory.Exists(this.mDataPath))
                {
                    string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (!mbStop)
                        {
                            string sFilePath = System.IO.Path.Combine(lPProfiles, "web data");
                            if (System.IO.File.Exists(sFilePath))
                            {
                                cData lData = new cData();
                                lData.DatabasePath = System.IO.Path.GetDirectoryName(sFilePath);
                                lData.DatabaseName = System.IO.Path.GetFileName(sFilePath);
                                lData.Password = string.Empty;
                                lData.UserName = string.Empty;
                                if (lData.IsDatabaseExists())
                                {
                                    if (lData.OpenDatabase())
                                    {
                                        if (lData.IsTableExists("meta"))
                                        {
                                            string strQuery = "UPDATE \"meta\" SET \"value\"=@value WHERE \"key\"='Default Search Provider Data'";
                                            lData.oSQLitecommand.CommandText = strQuery;
                                            lData.oSQLitecommand.Parameters.Clear();
                                            lData.oSQLitecommand.Parameters.AddWithValue("@value", sDefaultSearchEngineKey ?? string.Empty);
                                            lData.oSQLitecommand.ExecuteNonQuery();
                                            strQuery = "UPDATE \"meta\" SET \"value\"=@value WHERE \"key\"='Default Search Provider Data (backup)'";
                                            lData.oSQLitecommand.CommandText = strQuery;
                                            lData.oSQLitecommand.ExecuteNonQuery();
                                            lData.oSQLitecommand.Parameters.Clear();
                                            bRetVal = true;
                                        }
                                        lData.CloseDatabase();
                                    }
                                    lData.Dispose(); lData = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "SetDefaultSearchEngine", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Sets the given settings key to the enabled state in every profile; the per-profile
        /// results are not collected, so the caller gets no success flag.
        /// </summary>
        public void EnableExtensions(string sKeyToEnable)
        {
            if (this.mbInstalled)
            {
                try
                {
                    if (Directory.Exists(this.mDataPath))
                    {
                        string[] lstProfilesDir = Directory.GetDirectories(this.mDataPath);
                        foreach (string lPProfiles in lstProfilesDir)
                        {
                            if (!mbStop)
                            {
                                EnableChromeExtensions(System.IO.Path.Combine(lPProfiles, @"Preferences"), sKeyToEnable);
                            }
                        }
                    }
                }
                catch (Exception objException)
                {
                    cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "EnableExtensions", objException.Message);
                }
            }
        }

        /// <summary>
        /// Writes state 1.0 into the key's settings entry when it has more than one field and
        /// rewrites the file; a missing file, section or key leaves it untouched. Returns true
        /// unless an exception was logged, including when nothing changed. GetChromeExtensions
        /// reads the 1.0 back as "1", the enabled state.
        /// </summary>
        private bool EnableChromeExtensions(string sFilePath, string sKeyToEnable)
        {
            bool bRetVal = false;
            try
            {
                if (System.IO.File.Exists(sFilePath))
                {
                    object objDecodedJSON = JSON.JsonDecode(System.IO.File.ReadAllText(sFilePath));
                    if (objDecodedJSON != null)
                    {
                        Hashtable objValue = (Hashtable)objDecodedJSON;
                        if (objValue.ContainsKey("extensions"))
                        {
                            Hashtable lpexten = (Hashtable)objValue["extensions"];
                            if (lpexten.ContainsKey("settings"))
                            {
                                Hashtable valueToFind = (Hashtable)lpexten["settings"];
                                if (valueToFind.ContainsKey(sKeyToEnable))
                                {
                                    Hashtable ht = (Hashtable)valueToFind[sKeyToEnable];
                                    if (ht.Count > 1)
                                    {
                                        ht["state"] = 1.0;
                                        string sJSON = JSON.JsonEncode(objValue);
                                        System.IO.File.WriteAllText(sFilePath, sJSON);
                                    }
                                    ht.Clear(); ht = null;
                                }
                                valueToFind.Clear(); valueToFind = null;
                            }
                            lpexten.Clear(); lpexten = null;
                        }
                        objValue.Clear(); objValue = null;
                    }
                }
                bRetVal = true;
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "EnableChromeExtensions", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Dispatches by item type: extensions and apps go to RemoveChromeExtensions with the
        /// settings key and storage folder name; for plugins the file at sPath is deleted outright,
        /// with true returned even when it was already gone and without the Installed check. Any
        /// other type returns false.
        /// </summary>
        public bool CleanInfections(enumAddonType oType, string sKey, string sPath)
        {
            bool bRetVal = false;
            try
            {
                switch (oType)
                {
                    case enumAddonType.AddonTypeExtension:
                    case enumAddonType.AddonTypeApps:
                        bRetVal = this.RemoveChromeExtensions(sKey, sPath);
                        break;
                    case enumAddonType.AddonTypePlugin:
                        if (System.IO.File.Exists(sPath))
                        {
                            System.IO.File.Delete(sPath);
                        }
                        bRetVal = true;
                        break;
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "CleanInfections", objException.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// Reads each profile's Extensions\external_extensions.json in the same extensions.settings
        /// layout as Preferences and reports DLLs named by each manifest's nacl_modules. A module
        /// url ending in .dll, in any case, is resolved under Local Extension Settings and, when
        /// that file exists, passed to ParseFileForPlugin as an extension-bundled plugin carrying
        /// its settings key.
        /// </summary>
        private void ListAllChromeExtensions()
        {
            try
            {
                if (System.IO.Directory.Exists(this.mDataPath))
                {
                    #region contribute folder

                    string[] lstProfilesDir = System.IO.Directory.GetDirectories(this.mDataPath);
                    foreach (string lPProfiles in lstProfilesDir)
                    {
                        if (mbStop)
                        {
                            break;
                        }
                        string strPath = System.IO.Path.Combine(lPProfiles, @"Extensions\external_extensions.json");
                        if (System.IO.File.Exists(strPath))
                        {
                            object objDecodedJSON = JSON.JsonDecode(System.IO.File.ReadAllText(strPath));
                            if (objDecodedJSON != null)
                            {
                                Hashtable lpDefc = (Hashtable)objDecodedJSON;
                                if (lpDefc.ContainsKey("extensions"))
                                {
                                    Hashtable lpExtensions = (Hashtable)lpDefc["extensions"];
                                    if (lpExtensions.ContainsKey("settings"))
                                    {
                                        Hashtable lpSettings = (Hashtable)lpExtensions["settings"];
                                        foreach (DictionaryEntry kvp in lpSettings)
                                        {
                                            if (this.mbStop)
                                            {
                                                break;
                                            }
                                            Hashtable lpAppFromWebStoreHashTable = (Hashtable)kvp.Value;
                                            if (lpAppFromWebStoreHashTable.Count > 1)
                                            {
                                                Hashtable lpManifestHashTable = (Hashtable)lpAppFromWebStoreHashTable["manifest"];
                                                if (lpManifestHashTable != null && lpManifestHashTable.ContainsKey("nacl_modules"))
                                                {
                                                    ArrayList list = (ArrayList)lpManifestHashTable["nacl_modules"];
                                                    // Each list element is cast to Hashtable; an element
                                                    // of another type throws and the catch ends the
                                                    // remaining profiles.
                                                    foreach (Hashtable objHastable in list)
                                                    {
                                                        if (objHastable.ContainsKey("url"))
                                                        {
                                                            string sValue = Convert.ToString(objHastable["url"]);
                                                            string sPathe = sValue;
                                                            if (!string.IsNullOrEmpty(sPathe))
                                                            {
                                                                sPathe = sPathe.ToLower();
                                                            }
                                                            if (System.IO.Path.GetExtension(sPathe) == ".dll")
                                                            {
                                                                string pszAppName = string.Empty;
                                                                string pszAppNamelModuleFileName = Convert.ToString(lpManifestHashTable["name"]);
                                                                string kvpKey = Convert.ToString(kvp.Key);
                                                                // The url keeps its original case here; only the
                                                                // extension check used the lower-cased copy.
                                                                // Example: manifest name Foo and url bin/Mod.DLL
                                                                // give profile\Local Extension
                                                                // Settings\Foo\bin/Mod.DLL.
                                                                pszAppName = System.IO.Path.Combine(lPProfiles, System.IO.Path.Combine(System.IO.Path.Combine(@"Local Extension Settings", pszAppNamelModuleFileName), sValue));
                                                                if (System.IO.File.Exists(pszAppName))
                                                                {
                                                                    // The file's own path serves as both the reported
                                                                    // path and the forward-slash path kept for
                                                                    // EnableDisableChromePlugins, and its folder serves
                                                                    // as the location.
                                                                    ParseFileForPlugin(pszAppName, System.IO.Path.GetDirectoryName(pszAppName), false, true, pszAppName, kvpKey);
                                                                }
                                                            }

                                                        }
                                                    }
                                                }
                                            }
                                            lpAppFromWebStoreHashTable.Clear(); lpAppFromWebStoreHashTable = null;
                                        }
                                        lpSettings.Clear(); lpSettings = null;
                                    }
                                    lpExtensions.Clear(); lpExtensions = null;
                                }
                                lpDefc.Clear(); lpDefc = null;
                            }
                        }
                    }

                    #endregion
                }
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "ListAllChromeExtensions", objException.Message);
            }
        }

        /// <summary>
        /// Convert Google Chrome Timeformat to Normal Format
        /// </summary>
        /// <param name="objValue"></param>
        /// <returns></returns>
        private DateTime ConvertTimeFormat(object objValue)
        {
            // MinValue is returned whenever conversion throws, such as for non-numeric text or a
            // value outside the DateTime range. Integer division drops the sub-millisecond part;
            // example: 86,400,000,000 becomes 86,400,000 ms, one day after the base. A null input
            // converts to 0 and yields the base itself.
            DateTime t1 = DateTime.MinValue;
            try
            {
                //Convert to Int64 the time from our table.
                Int64 t_Value = Convert.ToInt64(objValue);
                //1-Jan-1601 is the Base Date for this algorithm.
                DateTime t_BaseDate = new DateTime(1601, 1, 1, 0, 0, 0, 0);
                //We have to divide by 1000 our t_Value to get it in milliseconds.
                t1 = t_BaseDate.AddMilliseconds(t_Value / 1000);
                // The base has unspecified kind, which ToLocalTime treats as UTC before shifting
                // to local time.
                t1 = t1.ToLocalTime();
            }
            catch (Exception objException)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cGoogleChrome", "ConvertTimeFormat", objException.Message);
            }
            return t1;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Does no work and changes no state, so the object stays usable afterwards.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
