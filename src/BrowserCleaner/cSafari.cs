/*
 * Lists and edits one browser's add-ons and settings on Windows. Extensions come from the
 * extension property list and from each bundle's Info.plist. Plug-ins are any files, in a fixed
 * set of folders and registry-listed paths, whose version resource carries a MIMEType string. The
 * constructor runs GetDirandProfilePath, which sets the installed flag and the install, profile,
 * extension and preferences paths that nearly every other method depends on. ListAddon starts a
 * scan whose results leave only through the progress and found events, while the other public
 * methods read a property list through PlistCS, change keys or entries and write it back in binary
 * form; setting Stop makes the scanning loops return early.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Xceed.Zip;
using Xceed.FileSystem;
using Xceed.Compression;
using PlistCS;
using Microsoft.Win32;
using ScanEngine.Utils;

namespace BrowserCleaner
{
    public class cSafari : IDisposable
    {
        /// <summary>
        /// Folder holding the executable named by the registry; it is filled only when the browser
        /// is found. GetExtensions scans only while this folder exists, and GetPlugins scans its
        /// Plugins subfolder first.
        /// </summary>
        private string _InstallDirectory = string.Empty;
        private List<string> _NotInWhiteDomain = new List<string>();

        /// <summary>
        /// Cooperative cancel flag, polled between scan steps and inside loops; items already
        /// raised through events stay reported when it is set. Only the constructor and the Stop
        /// setter assign it, so a caller must clear it before scanning again.
        /// </summary>
        private bool _Stop = false;
        /// <summary>
        /// Recomputed at the start of each GetPlugins as the negated AutoOpenSafeDownloads
        /// preference, and false when that key is absent. Every plug-in reported afterwards gets
        /// the negation of this flag as its AddonEnabled value.
        /// </summary>
        private bool _AllPluginsDisabledFromTop = false;
        private bool _SafariInstalled = false;
        /// <summary>
        /// Set by GetSafariExtensions only when the preferences contain ExtensionsEnabled, so a
        /// value written through the public property survives a scan when that key is missing.
        /// While true, every reported extension is marked disabled.
        /// </summary>
        private bool _AllExtensionsDisabledFromTop = false;
        /// <summary>
        /// Local application-data folder that holds one subfolder per extension bundle, each read
        /// for its Info.plist. RemoveSafariExtensions, BackupSafariExtensions and
        /// RestoreSafariExtensions delete, zip or recreate these subfolders.
        /// </summary>
        private string _ProfileDirectory = string.Empty;
        /// <summary>
        /// Roaming application-data folder holding Extensions.plist and the archive files it names,
        /// whereas the bundle folders live under _ProfileDirectory.
        /// </summary>
        private string _ExtensionDir = string.Empty;
        /// <summary>
        /// Preferences property list, read by the scans and getters and rewritten by every setter;
        /// it stays empty until the browser is found.
        /// </summary>
        private string _SafariPreferences = string.Empty;
        private System.Drawing.Icon _ApplicationIcon;
        private delShowProgress _ShowProgress;
        private delItemFoundProgress _ExtensionFoundProgress;
        private delItemFoundProgress _PluginFoundProgress;
        private delAddonFoundProgress _AddonFoundProgress;
        public event delShowProgress ShowProgress
        {
            add
            {
                // Lock-free subscribe: read the current delegate, build a combined one, and
                // publish it with CompareExchange only if the field still holds the delegate that
                // was read. If another thread changed the field in between, the loop retries with
                // the newer value, so no concurrent subscription is lost; every event accessor in
                // this class uses the same loop.
                delShowProgress showProgress = this._ShowProgress;
                delShowProgress showProgress2;
                do
                {
                    showProgress2 = showProgress;
                    delShowProgress value2 = (delShowProgress)Delegate.Combine(showProgress2, value);
                    showProgress = System.Threading.Interlocked.CompareExchange<delShowProgress>(ref this._ShowProgress, value2, showProgress2);
                }
                while (showProgress != showProgress2);
            }
            remove
            {
                // Same retry loop as the add accessor, using Delegate.Remove instead; removing a
                // handler that was never subscribed leaves the invocation list unchanged.
                delShowProgress showProgress = this._ShowProgress;
                delShowProgress showProgress2;
                do
                {
                    showProgress2 = showProgress;
                    delShowProgress value2 = (delShowProgress)Delegate.Remove(showProgress2, value);
                    showProgress = System.Threading.Interlocked.CompareExchange<delShowProgress>(ref this._ShowProgress, value2, showProgress2);
                }
                while (showProgress != showProgress2);
            }
        }

        //
        // Summary:
        //     Extension info obtained from Extension Dir
        public event delItemFoundProgress ExtensionFoundProgress
        {
            // Raised from GetSafariExtensions once per extension whose archive file and Info.plist
            // both exist.
            add
            {
                delItemFoundProgress ExtensionFoundProgress = this._ExtensionFoundProgress;
                delItemFoundProgress value2;
                do
                {
                    value2 = ExtensionFoundProgress;
                    delItemFoundProgress value3 = (delItemFoundProgress)Delegate.Combine(value2, value);
                    ExtensionFoundProgress = System.Threading.Interlocked.CompareExchange(ref this._ExtensionFoundProgress, value3, value2);
                }
                while (ExtensionFoundProgress != value2);
            }
            remove
            {
                delItemFoundProgress ExtensionFoundProgress = this._ExtensionFoundProgress;
                delItemFoundProgress value2;
                do
                {
                    value2 = ExtensionFoundProgress;
                    delItemFoundProgress value3 = (delItemFoundProgress)Delegate.Remove(value2, value);
                    ExtensionFoundProgress = System.Threading.Interlocked.CompareExchange(ref this._ExtensionFoundProgress, value3, value2);
                }
                while (ExtensionFoundProgress != value2);
            }
        }

        /// <summary>
        /// Raised from ParseFileForPlugin once per distinct plug-in file name in a scan, with a
        /// six-element array laid out where it is raised.
        /// </summary>
        public event delItemFoundProgress PluginFoundProgress
        {
            add
            {
                delItemFoundProgress PluginFoundProgress = this._PluginFoundProgress;
                delItemFoundProgress value2;
                do
                {
                    value2 = PluginFoundProgress;
                    delItemFoundProgress value3 = (delItemFoundProgress)Delegate.Combine(value2, value);
                    PluginFoundProgress = System.Threading.Interlocked.CompareExchange(ref this._PluginFoundProgress, value3, value2);
                }
                while (PluginFoundProgress != value2);
            }
            remove
            {
                delItemFoundProgress PluginFoundProgress = this._PluginFoundProgress;
                delItemFoundProgress value2;
                do
                {
                    value2 = PluginFoundProgress;
                    delItemFoundProgress value3 = (delItemFoundProgress)Delegate.Remove(value2, value);
                    PluginFoundProgress = System.Threading.Interlocked.CompareExchange(ref this._PluginFoundProgress, value3, value2);
                }
                while (PluginFoundProgress != value2);
            }
        }

        /// <summary>
        /// Raised for both plug-ins and extensions with a cAddonDetailSafari whose Type tells them
        /// apart; plug-ins get an enabled state only through this event.
        /// </summary>
        public event delAddonFoundProgress AddonFoundProgress
        {
            add
            {
                delAddonFoundProgress addonFoundProgress = this._AddonFoundProgress;
                delAddonFoundProgress value2;
                do
                {
                    value2 = addonFoundProgress;
                    delAddonFoundProgress value3 = (delAddonFoundProgress)Delegate.Combine(value2, value);
                    addonFoundProgress = System.Threading.Interlocked.CompareExchange(ref this._AddonFoundProgress, value3, value2);
                }
                while (addonFoundProgress != value2);
            }
            remove
            {
                delAddonFoundProgress addonFoundProgress = this._AddonFoundProgress;
                delAddonFoundProgress value2;
                do
                {
                    value2 = addonFoundProgress;
                    delAddonFoundProgress value3 = (delAddonFoundProgress)Delegate.Remove(value2, value);
                    addonFoundProgress = System.Threading.Interlocked.CompareExchange(ref this._AddonFoundProgress, value3, value2);
                }
                while (addonFoundProgress != value2);
            }
        }

        /// <summary>
        /// Resets the fields and then locates the browser. Any exception from locating is logged
        /// rather than thrown, so a failed lookup leaves Installed false and the methods that check
        /// it return early.
        /// </summary>
        public cSafari()
        {
            this._InstallDirectory = string.Empty;
            this._Stop = false;
            this._SafariInstalled = false;
            this._SafariPreferences = string.Empty;
            this._ExtensionDir = string.Empty;
            try
            {
                this.GetDirandProfilePath();
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cChrome.Constructor", "", ex.Message);
            }
        }

        /// <summary>
        /// Scans overwrite this only when the ExtensionsEnabled preference exists.
        /// </summary>
        public bool AllExtensionsDisabledFromTop
        {
            get
            {
                return this._AllExtensionsDisabledFromTop;
            }
            set
            {
                this._AllExtensionsDisabledFromTop = value;
            }
        }

        public bool Stop
        {
            get
            {
                return this._Stop;
            }
            set
            {
                this._Stop = value;
            }
        }

        /// <summary>
        /// True only when the App Paths entry's Path value names an existing file.
        /// </summary>
        public bool Installed
        {
            get
            {
                return this._SafariInstalled;
            }
        }

        /// <summary>
        /// Null unless the browser was found, because the icon is loaded only in that branch.
        /// </summary>
        public Icon ApplicationIcon
        {
            get
            {
                return this._ApplicationIcon;
            }
        }

        /// <summary>
        /// Fills the installed flag, the icon and the four paths. It never clears a flag or path
        /// set by an earlier call, so calling it again can only add information.
        /// </summary>
        public void GetDirandProfilePath()
        {
            String path = string.Empty;
            RegistryKey rkSafari = null;
            try
            {
                // Read-only open of the App Paths entry. A missing key means not installed, and
                // execution falls through to the installed check below.
                rkSafari = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Safari", false);
                if (rkSafari != null)
                {

                    object oResult = rkSafari.GetValue("Path");
                    if (oResult != null)
                    {
                        path = System.Convert.ToString(oResult);
                        if (!string.IsNullOrEmpty(path))
                        {
                            // The flag is set only when the value names an existing file, so a
                            // leftover registry entry pointing at a deleted file still counts as
                            // not installed.
                            if (System.IO.File.Exists(path))
                            {
                                _SafariInstalled = true;
                            }
                        }
                    }
                    rkSafari.Close();
                }
                rkSafari = null;
                if (_SafariInstalled)
                {
                    // Derived from the file path; a Path value of C:\Apps\Browser\browser.exe
                    // gives C:\Apps\Browser as the install folder.
                    this._InstallDirectory = Path.GetDirectoryName(path);
                    this._ApplicationIcon = cIcon.GetIcon(path, cIcon.IconSize.Small);

                    // The profile folder is under local application data while the extension
                    // folder and preferences are under roaming application data; all three are
                    // built whether or not those locations exist.
                    this._ProfileDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Apple Computer\Safari");
                    this._ExtensionDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Apple Computer\Safari\Extensions");
                    this._SafariPreferences = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Apple Computer\Preferences\com.apple.Safari.plist");
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetDirandProfilePath(2)", "", ex.Message);
            }
        }


        /// <summary>
        /// Returns false when the browser was not found or an exception escaped. GetExtensions logs
        /// its own exceptions, so a scan that fails inside it still returns true, and findings
        /// reach the caller only through events.
        /// </summary>
        public bool ListAddon()
        {
            bool RetVal = true;
            try
            {
                if (!_SafariInstalled)
                {
                    return false;
                }
                if (!_Stop)
                {
                    GetExtensions();
                }
            }
            catch (Exception ex)
            {
                RetVal = false;
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.ListAddon", "", ex.Message);
            }

            return RetVal;
        }

        private void GetExtensions()
        {
            if (_SafariInstalled)
            {
                try
                {
                    // One progress object is reused for every status, so a handler that keeps a
                    // reference will see its CustomStatus change to the later text.
                    cProgressEventArg oProgEvent = new cProgressEventArg();
                    oProgEvent.StartTime = System.DateTime.Now;
                    oProgEvent.CustomStatus = "Initializing..";
                    if (this._ShowProgress != null)
                    {
                        this._ShowProgress(oProgEvent);
                    }

                    // The extension and plug-in scans both run only when the install folder still
                    // exists; otherwise only the status messages are raised.
                    if (System.IO.Directory.Exists(this._InstallDirectory))
                    {                       
                        oProgEvent.CustomStatus = "Finding Safari plugins";
                        if (this._ShowProgress != null)
                        {
                            this._ShowProgress(oProgEvent);
                        }
                        if (!_Stop)
                        {
                            GetSafariExtensions();
                        }

                        oProgEvent.CustomStatus = "Finding Safari Extensions";
                        if (this._ShowProgress != null)
                        {
                            this._ShowProgress(oProgEvent);
                        }
                        if (!_Stop)
                        {
                            GetPlugins();

                        }
                    }
                    // This last status is raised after both scans have finished, and only when no
                    // stop was requested.
                    if (!_Stop)
                    {
                        oProgEvent.CustomStatus = "Finding Plugins";
                        if (this._ShowProgress != null)
                        {
                            this._ShowProgress(oProgEvent);
                        }
                    }
                    if (oProgEvent != null) oProgEvent = null;
                }
                catch (Exception ex)
                {
                    cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.ListAddon", "", ex.Message);
                }
            }
        }

        /// <summary>
        /// Finds a plug-in folder recorded in the registry for another browser family. It opens the
        /// first existing key among two vendor keys, each tried in the native and then the
        /// Wow6432Node view, and reads its CurrentVersion value. It then builds a subkey path from
        /// the key's default value and reads PluginsPath from that subkey. An empty string comes
        /// back when a key or value on the way is missing.
        /// </summary>
        private string GetFirefoxPluginsPath()
        {
            string sPath = string.Empty;
            RegistryKey rk = null;
            RegistryKey rkMime = null;
            try
            {
                rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mozilla\\Mozilla Firefox", false);
                if (rk == null)
                {
                    rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Mozilla\\Mozilla Firefox", false);
                }
                if (rk == null)
                {
                    rk = Registry.LocalMachine.OpenSubKey("Software\\Netscape\\Netscape Navigator\\CurrentVersion", false);
                    if (rk == null)
                    {
                        rk = Registry.LocalMachine.OpenSubKey("Software\\Wow6432Node\\Netscape\\Netscape Navigator\\CurrentVersion", false);
                    }
                }
                if (rk != null)
                {
                    String sMainPath = (String)rk.GetValue("CurrentVersion");
                    if (!String.IsNullOrEmpty(sMainPath))
                    {
                        rkMime = rk.OpenSubKey(sMainPath + "\\Main");
                        if (rkMime != null)
                        {
                            object passValue = rkMime.GetValue("Install Directory");
                            rkMime.Close();

                            try
                            {
                                ((string)passValue).ToString().Trim('\\');
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // The key's default value, not CurrentVersion, supplies the last segment
                        // of the path that is opened next under HKLM.
                        String sPluginPath = (string)rk.GetValue("");
                        String sPluginKeyval = String.Format(@"Software\\Mozilla\{0}", sPluginPath);

                       

                        RegistryKey rkPluginDirectory = Registry.LocalMachine.OpenSubKey(sPluginKeyval);
                        if (rkPluginDirectory != null)
                        {
                            object oResult = rkPluginDirectory.GetValue("PluginsPath");
                            if (oResult != null)
                            {
                                sPath = System.Convert.ToString(oResult);
                            }
                            rkPluginDirectory.Close();
                        }
                       
                        rkPluginDirectory = null;
                    }
                    rk.Close();
                }
            }
            catch (Exception ex)
            {
                // The catch closes whichever keys are still open, because the Close calls on the
                // normal path were skipped.
                if (rk != null) rk.Close();
                if (rkMime != null) rkMime.Close();
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetFirefoxPluginsPath", "", ex.Message);
            }
            rkMime = null;
            rk = null;
            return sPath;
        }

        /// <summary>
        /// File names reported in the current scan. GetPlugins creates a fresh list before any
        /// folder is parsed, and ParseFileForPlugin needs the list to exist, so plug-in parsing
        /// works only during or after a GetPlugins call.
        /// </summary>
        private List<string> _FoundPluginList;

        /// <summary>
        /// Gathers plug-ins from a fixed sequence of places, checking _Stop between steps. The
        /// order is the install folder's Plugins subfolder, GetQTPlugin, GetAdobeAcrobatPlugin, the
        /// folder from GetFirefoxPluginsPath, GetWMPPlugin, two folders under the system directory,
        /// and finally the MozillaPlugins keys under HKLM and then HKCU. ParseFileForPlugin drops a
        /// file name already seen, so a plug-in present in several places is reported from the
        /// first place in this order.
        /// </summary>
        private void GetPlugins()
        {
            try
            {

                _AllPluginsDisabledFromTop = false;

                if (!_SafariInstalled)
                {
                    return;
                }

                // The root must be a dictionary. Any exception here, such as a failed cast, is
                // logged by the outer catch and skips the whole plug-in scan, including the list
                // reset below.
                Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(_SafariPreferences);
                if (oPrefs.ContainsKey("AutoOpenSafeDownloads"))
                {
                    // A preference value of true gives false here, so plug-ins are reported as
                    // enabled; if the key is absent the flag stays false from the reset above.
                    _AllPluginsDisabledFromTop = !Convert.ToBoolean(oPrefs["AutoOpenSafeDownloads"]);
                }

                // Replaced on every run, so duplicate file names are suppressed only within one
                // scan.
                _FoundPluginList = new List<string>();

                if (_Stop)
                {
                    return;
                }

                string sInstallPluginDir = Path.Combine(_InstallDirectory, "Plugins");
                if (Directory.Exists(sInstallPluginDir))
                {
                    ParseDirectoryForPlugin(sInstallPluginDir, "*.*");
                }

                if (!_Stop)
                {
                 

                        GetQTPlugin();

                    if (_Stop)
                    {
                        return;
                    }
                }
                if (!_Stop)
                {
                    GetAdobeAcrobatPlugin();
                    if (_Stop)
                    {
                        return;
                    }
                }
                if (!_Stop)
                {

                    // An empty result means no registry-listed folder was found, and nothing is
                    // scanned for this step.
                    string pluginDir = GetFirefoxPluginsPath();
                    if (!String.IsNullOrEmpty(pluginDir))
                    {


                        ParseDirectoryForPlugin(pluginDir, "*.*");

                    }

                }
                if (!_Stop)
                {
                    GetWMPPlugin();
                    if (_Stop)
                    {
                        return;
                    }
                }
                if (!_Stop)
                {
                    // Environment.SpecialFolder.System is the system directory, so both paths
                    // built here are subfolders of it; each is scanned only if it exists.
                    string sSafariComDir = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.System), "Apple\\Safari\\Plug-ins");
                    if (Directory.Exists(sSafariComDir))
                    {
                        ParseDirectoryForPlugin(sSafariComDir, "*.*");

                    }

                    if (_Stop)
                    {
                        return;
                    }
                    string sMozillaComDir = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.System), "Mozilla\\plugins");
                    if (Directory.Exists(sMozillaComDir))
                    {
                        ParseDirectoryForPlugin(sMozillaComDir, "*.*");

                    }
                    if (!_Stop)
                    {
                        // Machine-wide registrations are enumerated before per-user ones, so when
                        // both list a file with the same name, the machine entry is the one
                        // reported.
                        RegistryKey regMozillaPluginsKey = Registry.LocalMachine.OpenSubKey("Software\\MozillaPlugins", false);
                        if (regMozillaPluginsKey != null)
                        {
                            EnumeratePlugins(regMozillaPluginsKey);
                            regMozillaPluginsKey.Close();
                            regMozillaPluginsKey = null;
                        }

                        if (_Stop)
                        {
                            return;
                        }
                        regMozillaPluginsKey = Registry.CurrentUser.OpenSubKey("Software\\MozillaPlugins", false);
                        if (regMozillaPluginsKey != null)
                        {
                            EnumeratePlugins(regMozillaPluginsKey);
                            regMozillaPluginsKey.Close();
                            regMozillaPluginsKey = null;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetPlugins", "", ex.Message);
            }
        }

        /// <summary>
        /// Returns true only when the named App Paths key exists and its default value is an
        /// existing file path. Missing keys, empty values and logged exceptions all give false.
        /// </summary>
        private bool CheckApplicationExists(string sApplicationName)
        {
            bool RetVal = false;
            try
            {
                string sAppKeyPath = string.Format(@"SOFTWARE\Microsoft\Windows\CurrentVersion\AppPaths\{0}", sApplicationName);
                RegistryKey rkApp = Registry.LocalMachine.OpenSubKey(sAppKeyPath);
                if (rkApp != null)
                {
                    object oResult = rkApp.GetValue("");
                    if (oResult != null)
                    {
                        String sPath = System.Convert.ToString(oResult);
                        if (!string.IsNullOrEmpty(sPath) && System.IO.File.Exists(sPath))
                        {
                            RetVal = true;
                        }
                    }
                    rkApp.Close();
                }
                rkApp = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.CheckApplicationExists", "", ex.Message);
            }
            return RetVal;
        }

        /// <summary>
        /// Acts only when the plug-in key's LastUsedJavaPlugin value is non-empty. It then walks
        /// the version subkeys, and for each that has an existing JavaHome folder, it hands two
        /// paths built under that folder to ParseDirectoryForPlugin.
        /// </summary>
        private void GetJavaPlugin()
        {
            try
            {
                RegistryKey rkJava = Registry.LocalMachine.OpenSubKey("SOFTWARE\\JavaSoft\\Java Plug-in", false);
                if (rkJava != null)
                {
                    object oR = rkJava.GetValue("LastUsedJavaPlugin");
                    if (oR != null)
                    {
                        if (!string.IsNullOrEmpty(System.Convert.ToString(oR)))
                        {
                            string[] sVersionKeys = rkJava.GetSubKeyNames();
                            for (int i = 0; i < sVersionKeys.Length; i++)
                            {
                                string sVersionInfo = (string)sVersionKeys.GetValue(i);
                                // Default entries are 1.3 , 1.4 etc but in 64 bit ycalss it was C:\Program ..64bit
                                if (sVersionInfo.Length > 3)
                                {
                                    RegistryKey rkVersionSubKey = rkJava.OpenSubKey(sVersionInfo);
                                    if (rkVersionSubKey != null)
                                    {
                                        object oResult = rkVersionSubKey.GetValue("JavaHome");
                                        if (oResult != null)
                                        {
                                            String sJavaHome = System.Convert.ToString(oResult);
                                            if (!string.IsNullOrEmpty(sJavaHome) && System.IO.Directory.Exists(sJavaHome))
                                            {
                                                string sPath = Path.Combine(sJavaHome, "bin\\npjpi*.dll");
                                                ParseDirectoryForPlugin(sPath, "*.*");
                                                sPath = Path.Combine(sJavaHome, "lib\\deploy\\jpi*.dll");
                                                ParseDirectoryForPlugin(sPath, "*.*");

                                            }
                                        }
                                        rkVersionSubKey.Close();
                                    }
                                    rkVersionSubKey = null;
                                }
                            }
                        }

                    }
                    rkJava.Close();
                }
                rkJava = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetJavaPlugin", "", ex.Message);
            }
        }

        /// <summary>
        /// For each version subkey of the reader's registry key, reads the default value of its
        /// InstallPath subkey. When that folder exists, the plug_ins\Acrobat.api path under it goes
        /// to ParseDirectoryForPlugin; subkeys without InstallPath are skipped.
        /// </summary>
        private void GetAdobeAcrobatPlugin()
        {
            try
            {

                RegistryKey rkAcrobat = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Adobe\\Acrobat Reader", false);
                if (rkAcrobat != null)
                {
                    string[] sVersionKeys = rkAcrobat.GetSubKeyNames();
                    for (int i = 0; i < sVersionKeys.Length; i++)
                    {
                        // Checked at the top of each pass, so a stop request ends the loop before
                        // the next subkey is opened; keys from earlier passes are already closed.
                        if (this._Stop) break;
                        string sVersionInfo = (string)sVersionKeys.GetValue(i);
                        RegistryKey rkVersionSubKey = rkAcrobat.OpenSubKey(sVersionInfo);
                        if (rkVersionSubKey != null)
                        {
                            RegistryKey rkInstallPath = rkVersionSubKey.OpenSubKey("InstallPath");
                            if (rkInstallPath != null)
                            {
                                object oResult = rkInstallPath.GetValue("");
                                if (oResult != null)
                                {
                                    String sJavaHome = System.Convert.ToString(oResult);
                                    if (!string.IsNullOrEmpty(sJavaHome) && System.IO.Directory.Exists(sJavaHome))
                                    {
                                        string sPath = Path.Combine(sJavaHome, "plug_ins\\Acrobat.api");
                                        ParseDirectoryForPlugin(sPath, "*.*");

                                    }
                                }
                                rkInstallPath.Close();
                            }
                            rkInstallPath = null;
                            rkVersionSubKey.Close();
                        }
                        rkVersionSubKey = null;

                    }
                    rkAcrobat.Close();
                }
                rkAcrobat = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetAdobeAcrobatPlugin", "", ex.Message);
            }
        }

        /// <summary>
        /// Scans every file directly in the media player's installation folder, which is read from
        /// HKLM. Only files whose version resource has a MIMEType string end up reported.
        /// </summary>
        private void GetWMPPlugin()
        {
            try
            {

                RegistryKey rkWmp = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\MediaPlayer", false);
                if (rkWmp != null)
                {

                    object oResult = rkWmp.GetValue("InstallationDirectory");
                    if (oResult != null)
                    {
                        String sJavaHome = System.Convert.ToString(oResult);
                        if (!string.IsNullOrEmpty(sJavaHome) && System.IO.Directory.Exists(sJavaHome))
                        {
                            string sPath = sJavaHome;
                            ParseDirectoryForPlugin(sPath, "*.*");
                        }
                    }
                    rkWmp.Close();
                }

                rkWmp = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetWMPPlugin", "", ex.Message);
            }
        }

        /// <summary>
        /// Reads InstallDir from the player's HKLM key and hands a *.dll path under it to
        /// ParseDirectoryForPlugin with bQuickTimeDir set. That flag is forwarded unchanged to
        /// ParseFileForPlugin.
        /// </summary>
        private void GetQTPlugin()
        {
            try
            {

                RegistryKey rkWmp = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Apple Computer, Inc.\\QuickTime", false);
                if (rkWmp != null)
                {

                    object oResult = rkWmp.GetValue("InstallDir");
                    if (oResult != null)
                    {
                        String sJavaHome = System.Convert.ToString(oResult);
                        if (!string.IsNullOrEmpty(sJavaHome) && System.IO.Directory.Exists(sJavaHome))
                        {
                          

                            string sPath = Path.Combine(sJavaHome, "*.dll");
                            ParseDirectoryForPlugin(sPath, "*.*", true);
                           
                        }
                    }
                    rkWmp.Close();
                }

                rkWmp = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetQTPlugin", "", ex.Message);
            }
        }


        /// <summary>
        /// Each subkey of the given key describes one plug-in. Its Path value goes straight to
        /// ParseFileForPlugin without any folder scan, and subkeys without a non-empty Path are
        /// skipped. The caller keeps ownership of the parent key and closes it.
        /// </summary>
        private void EnumeratePlugins(RegistryKey regMozillaPluginsKey)
        {
            try
            {
                if (regMozillaPluginsKey != null)
                {
                    string[] sSubKesy = regMozillaPluginsKey.GetSubKeyNames();
                    for (int i = 0; i < sSubKesy.Length; i++)
                    {
                        if (this._Stop) break;
                        string sPluginKeyName = (string)sSubKesy.GetValue(i);
                        RegistryKey rkPluginKeysSub = regMozillaPluginsKey.OpenSubKey(sPluginKeyName);
                        if (rkPluginKeysSub != null)
                        {
                            object oResult = rkPluginKeysSub.GetValue("Path");
                            if (oResult != null)
                            {
                                String sPath = System.Convert.ToString(oResult);
                                if (!string.IsNullOrEmpty(sPath))
                                {
                                    // The location reported is the subkey's full registry name,
                                    // starting with the hive name, rather than a folder.
                                    this.ParseFileForPlugin(sPath, rkPluginKeysSub.Name);
                                }
                            }
                            rkPluginKeysSub.Close();
                        }
                        rkPluginKeysSub = null;
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.EnumeratePlugins", "", ex.Message);
            }
        }

        /// <summary>
        /// These overloads all funnel into the four-argument version, defaulting the filter to *.*,
        /// the file list to null and bQuickTimeDir to false.
        /// </summary>
        private void ParseDirectoryForPlugin(string sPath)
        {
            ParseDirectoryForPlugin(sPath, "*.*", null, false);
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
            ParseDirectoryForPlugin(sPath, "*.*", sFilesList, false);
        }

        private void ParseDirectoryForPlugin(string sPath, string sFilter, List<string> sFilesList)
        {
            ParseDirectoryForPlugin(sPath, sFilter, sFilesList, false);
        }

        /// <summary>
        /// Parses each file directly in sPath that matches sFilter, without descending into
        /// subfolders; a path that is not an existing directory is ignored. When sFilesList has
        /// entries, only files whose lower-cased name is in the list are parsed, so the list must
        /// hold lower-case names: NPPLUG.DLL is checked as npplug.dll. A null or empty list means
        /// every file is parsed.
        /// </summary>
        private void ParseDirectoryForPlugin(string sPath, string sFilter, List<string> sFilesList, bool bQuickTimeDir)
        {
            try
            {
                if (System.IO.Directory.Exists(sPath))
                {
                    string[] sDataPaths = System.IO.Directory.GetFiles(sPath, sFilter);
                    foreach (string sData in sDataPaths)
                    {
                        if (this._Stop)
                        {
                            break;
                        }

                        if (sFilesList != null && sFilesList.Count > 0)
                        {
                            string sFilename = Path.GetFileName(sData);
                            if (!string.IsNullOrEmpty(sFilename))
                            {
                                sFilename = sFilename.ToLower();
                            }
                            if (sFilesList.Contains(sFilename))
                            {
                                this.ParseFileForPlugin(sData, sPath, bQuickTimeDir);
                            }
                        }
                        else
                        {
                            this.ParseFileForPlugin(sData, sPath, bQuickTimeDir);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.ParseDirectoryForPlugin", "", ex.Message);
            }
        }

        private void ParseFileForPlugin(string sPath, string sLocation)
        {
            this.ParseFileForPlugin(sPath, sLocation, false);
        }

        /// <summary>
        /// Reports one plug-in file. The file must exist, carry a MIMEType version string, and have
        /// a bare file name not yet reported in this scan. Its product name, version, description
        /// and company come from the file's version information.
        /// </summary>
        private void ParseFileForPlugin(string sPath, string sLocation, bool bQuickTimeDir)
        {
            try
            {
                if (System.IO.File.Exists(sPath))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(sPath);
                    string sFullFILENAME = fi.FullName;
                    if (string.IsNullOrEmpty(getMimeFromFile(sFullFILENAME)))
                    {
                        return;
                    }

                    System.Diagnostics.FileVersionInfo oFileVersionINfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(sPath);
                    if (oFileVersionINfo != null)
                    {
                        string sProductNameMAin = oFileVersionINfo.ProductName;
                        string sFilenameOnly = System.IO.Path.GetFileName(sFullFILENAME);
                        // Deduplication uses the file name alone with the list's case-sensitive
                        // comparison. So C:\A\np.dll and C:\B\np.dll count as one plug-in, while
                        // NP.DLL and np.dll count as two.
                        if (!this._FoundPluginList.Contains(sFilenameOnly))
                        {
                            this._FoundPluginList.Add(sFilenameOnly);

                            string sProductVersion = oFileVersionINfo.ProductVersion;
                            string sDescription = oFileVersionINfo.FileDescription;

                            string sCompany = oFileVersionINfo.CompanyName;

                            // Payload for PluginFoundProgress, in this order: product name, full
                            // path, product version, file description, company name, and the
                            // location where the file was found (a folder or a registry key name).
                            object[] oPlugin = new object[] { sProductNameMAin, sFullFILENAME, sProductVersion, sDescription, sCompany, sLocation };
                            if (this._PluginFoundProgress != null)
                            {
                                this._PluginFoundProgress(oPlugin);
                            }

                            if (this._AddonFoundProgress != null)
                            {
                                cAddonDetailSafari oAddonDetailSafari = new cAddonDetailSafari();
                                oAddonDetailSafari.Name = sProductNameMAin;
                                oAddonDetailSafari.Path = sFullFILENAME;
                                oAddonDetailSafari.Type = enumAddonType.AddonTypePlugin;
                                oAddonDetailSafari.Description = sDescription;
                                oAddonDetailSafari.Publisher = sCompany;
                                oAddonDetailSafari.Version = sProductVersion;
                                // Plug-ins have no individual enabled flag; all of them share the
                                // global state derived from AutoOpenSafeDownloads in GetPlugins.
                                oAddonDetailSafari.AddonEnabled = !_AllPluginsDisabledFromTop;
                                this._AddonFoundProgress(oAddonDetailSafari);
                            }
                        }

                    }

                    oFileVersionINfo = null;

                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.ParseFileForPlugin", "", ex.Message);
            }
        }
        /// <summary>
        /// Returns the MIMEType string from a file's version resource, looked up under the first
        /// language and code page in its translation table. It returns an empty string when there
        /// is no version resource, no translation table or no such string, or when an exception is
        /// logged. ParseFileForPlugin treats an empty result as "not a plug-in".
        /// </summary>
        public string getMimeFromFile(string filename)
        {
            string mime = string.Empty;
            try
            {
                int handle = 0;
                // A size of zero means the file has no version resource to read.
                int size = cWinApi.GetFileVersionInfoSize(filename, out handle);
                if (size == 0)
                    return mime;

                byte[] buffer = new byte[size];
                if (!cWinApi.GetFileVersionInfo(filename, handle, size, buffer))
                    return string.Empty;

                IntPtr subBlockRef;
                uint len = 0;
                if (cWinApi.VerQueryValue(buffer, @"\VarFileInfo\Translation", out subBlockRef, out len))
                {
                    // The translation entry holds two 16-bit values, language then code page, and
                    // each is written as four hex digits. For example, 0x0409 and 0x04B0 give the
                    // query \StringFileInfo\040904B0\MIMEType. Only the first entry is tried.
                    short langId = Marshal.ReadInt16(subBlockRef);
                    short charsetId = Marshal.ReadInt16(subBlockRef + Marshal.SizeOf(typeof(short)));
                    string query = @"\StringFileInfo\" + langId.ToString("X4") + charsetId.ToString("X4") + @"\MIMEType";
                    IntPtr mimePtr;
                    uint mimeLen;

                    if (cWinApi.VerQueryValue(buffer, query, out mimePtr, out mimeLen))
                        mime = Marshal.PtrToStringAnsi(mimePtr);
                    cWinApi.CloseHandle(mimePtr);
                }
                buffer = null;
                cWinApi.CloseHandle(subBlockRef);
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.getMimeFromFile", "", ex.Message);
            }
            return mime;
        }

        /// <summary>
        /// Reports installed extensions. First, the global ExtensionsEnabled preference decides
        /// whether all extensions are forced off. Then each entry of the Installed Extensions array
        /// in Extensions.plist is reported, but only when its archive file exists in _ExtensionDir
        /// and its bundle folder under _ProfileDirectory holds an Info.plist. Exceptions are logged
        /// and end the scan of the remaining entries.
        /// </summary>
        private void GetSafariExtensions()
        {
            try
            {
                Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(_SafariPreferences);
                // A failure reading the preferences is caught below and ends the method before any
                // extension is listed.
                if (oPrefs.ContainsKey("ExtensionsEnabled"))
                {
                    _AllExtensionsDisabledFromTop = !Convert.ToBoolean(oPrefs["ExtensionsEnabled"]);
                }
                oPrefs.Clear();
                oPrefs = null;
                string sSafariExtensionPlist = Path.Combine(_ExtensionDir, "Extensions.plist");
                if (File.Exists(sSafariExtensionPlist))
                {

                    Dictionary<string, object> oDict = (Dictionary<string, object>)Plist.readPlist(sSafariExtensionPlist);
                    if (oDict != null)
                    {
                        // The array must be present, because a missing Installed Extensions key
                        // throws and is logged. Each element is cast to a dictionary by the
                        // foreach, so a non-dictionary element also ends the scan.
                        List<object> objList = (List<object>)oDict["Installed Extensions"];

                        foreach (Dictionary<string, object> sItem in objList)
                        {
                            if (this._Stop) break;

                            string sBundleDirectoryName = Convert.ToString(sItem["Bundle Directory Name"]);


                            // An entry without an Enabled key counts as disabled.
                            bool bEnabled = false;
                            if (sItem.ContainsKey("Enabled"))
                            {
                                bEnabled = Convert.ToBoolean(sItem["Enabled"]);

                            }
                            if (_AllExtensionsDisabledFromTop)
                            {
                                bEnabled = false;
                            }
                            string sArchiveFileName = Convert.ToString(sItem["Archive File Name"]);
                            string sArchivePath = Path.Combine(_ExtensionDir, sArchiveFileName);

                            string sBundleFileReadableDirectoryNameMain = string.Empty;
                            string sXmlPublisher = string.Empty;
                            string sXmlDescription = string.Empty;
                            string sXmlVersion = string.Empty;

                            if (File.Exists(sArchivePath))
                            {
                                // Joins the profile folder, the entry's Bundle Directory Name and
                                // Info.plist; a bundle name of MyExt gives
                                // <profile>\MyExt\Info.plist.
                                string sBundleFile = Path.Combine(Path.Combine(_ProfileDirectory, sBundleDirectoryName), "Info.plist");
                                if (File.Exists(sBundleFile))
                                {
                                    Dictionary<string, object> oDict1 = (Dictionary<string, object>)Plist.readPlist(sBundleFile);

                                    if (oDict1 != null)
                                    {
                                        // All four keys are read with the indexer, so an
                                        // Info.plist missing any of them throws, and the outer
                                        // catch stops the scan at that entry.
                                        sXmlPublisher = Convert.ToString(oDict1["Author"]);
                                        sXmlDescription = Convert.ToString(oDict1["Description"]);
                                        sBundleFileReadableDirectoryNameMain = Convert.ToString(oDict1["CFBundleDisplayName"]);
                                        sXmlVersion = Convert.ToString(oDict1["CFBundleShortVersionString"]);
                                        // Payload for ExtensionFoundProgress, in order: display
                                        // name, author, description, short version, bundle folder
                                        // name, archive file name and the effective enabled flag.
                                        object[] objData = new object[] { sBundleFileReadableDirectoryNameMain, sXmlPublisher, sXmlDescription, sXmlVersion, sBundleDirectoryName, sArchiveFileName, bEnabled };
                                        
                                        if (this._ExtensionFoundProgress != null)
                                        {
                                            this._ExtensionFoundProgress(objData);
                                        }


                                        if (this._AddonFoundProgress != null)
                                        {
                                            cAddonDetailSafari oAddonDetailSafari = new cAddonDetailSafari();
                                            oAddonDetailSafari.Name = sBundleFileReadableDirectoryNameMain;
                                            oAddonDetailSafari.Publisher = sXmlPublisher;
                                            oAddonDetailSafari.Type = enumAddonType.AddonTypeExtension;
                                            oAddonDetailSafari.Description = sXmlDescription;
                                            // Enabled holds the flag as the text True or False,
                                            // while AddonEnabled keeps it as a bool. The bundle
                                            // and archive names set next are the values
                                            // RemoveSafariExtensions, BackupSafariExtensions and
                                            // EnableSafariExtensions expect to be passed back.
                                            oAddonDetailSafari.Enabled = System.Convert.ToString(bEnabled);
                                            
                                            oAddonDetailSafari.Version = sXmlVersion;
                                            oAddonDetailSafari.ArchiveFileName = sArchiveFileName;
                                            oAddonDetailSafari.BundleDirectoryName = sBundleDirectoryName;
                                            oAddonDetailSafari.AddonEnabled = bEnabled;
                                            this._AddonFoundProgress(oAddonDetailSafari);

                                        }


                                    }

                                    oDict1 = null;
                                }
                            }

                        }
                    }
                    oDict = null;


                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetSafariExtensions", "", ex.Message);

            }
        }

        /// <summary>
        /// Returns the HomePage preference, or a fixed fallback address when that key is absent. It
        /// returns an empty string when the browser was not found or reading the preferences fails.
        /// </summary>
        public string GetStartPageUrl()
        {

            string sHome = string.Empty;
            if (!_SafariInstalled)
            {
                return sHome;
            }
            try
            {
                Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(this._SafariPreferences);
                if (oPrefs.ContainsKey("HomePage"))
                {
                    sHome = System.Convert.ToString(oPrefs["HomePage"]);
                }
                else
                {
                    // SetStartPageUrl writes this same fallback when it is given an empty input.
                    sHome =  "http://go.microsoft.com/fwlink/p/?LinkId=255141";
                }
                oPrefs.Clear();
                oPrefs = null;

            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetStartPageUrl", "", ex.Message);
            }
            return sHome;

        }

        /// <summary>
        /// Offers the same three engines, keyed by their preference identifiers. The out key starts
        /// at the Google identifier and is replaced by the DefaultSearchEngine preference when
        /// present, whether or not that value is one of the three keys. Returns null when the
        /// browser was not found.
        /// </summary>
        public Dictionary<string, cSearchengineDetail> GetSearchEngines(out string sDefaultSearchEngineKey)
        {
            sDefaultSearchEngineKey = "com.apple.defaultsearchengine.google";
            if (!_SafariInstalled)
            {
                return null;
            }
            Dictionary<string, cSearchengineDetail> dic = new Dictionary<string, cSearchengineDetail>();
            try
            {

                cSearchengineDetail bundle = new cSearchengineDetail();
                bundle.DisplayName = "Google";
                bundle.SearchEngineKey = "com.apple.defaultsearchengine.google";
                dic.Add("com.apple.defaultsearchengine.google", bundle);

                bundle = new cSearchengineDetail();
                bundle.DisplayName ="Yahoo!";
                bundle.SearchEngineKey = "com.apple.defaultsearchengine.yahoogervice";
                dic.Add("com.apple.defaultsearchengine.yahoogervice", bundle);

                bundle = new cSearchengineDetail();
                bundle.DisplayName = "Bing";
                bundle.SearchEngineKey = "com.apple.defaultsearchengine.bing";
                dic.Add("com.apple.defaultsearchengine.bing", bundle);

                // The engine list is built before the preferences are read, so a read failure
                // still returns all three entries, with the out key left at the Google identifier.
                Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(this._SafariPreferences);
                if (oPrefs.ContainsKey("DefaultSearchEngine"))
                {
                    sDefaultSearchEngineKey = System.Convert.ToString(oPrefs["DefaultSearchEngine"]);
                }
                oPrefs.Clear();
                oPrefs = null;

            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.GetSearchEngines", "", ex.Message);

            }
            if (dic.Count > 0)
            {
                return dic;
            }
            return null;
        }

        /// <summary>
        /// Maps a display name to its key through GetSearchEngines and writes that key as
        /// DefaultSearchEngine. Matching ignores case: BING lower-cases to bing, equals the
        /// lower-cased Bing, and so writes com.apple.defaultsearchengine.bing. A name that matches
        /// none of the three, or a null name, returns false and leaves the preferences file
        /// untouched.
        /// </summary>
        public bool SetSearchEngine(string sSearchEngineName)
        {
            bool Retval = false;
            try
            {
                if (!_SafariInstalled)
                {
                    return false;
                }
                string sSearchEngine = string.Empty;
                string sResultedSearchEngine = string.Empty;
                Dictionary<string, cSearchengineDetail> dic = this.GetSearchEngines(out sSearchEngine);
                string sInputName = sSearchEngineName;
                if (!string.IsNullOrEmpty(sInputName))
                {
                    sInputName = sInputName.ToLower();
                }
                if (dic != null)
                {
                    foreach (KeyValuePair<string, cSearchengineDetail> entry in dic)
                    {
                        string sName = entry.Value.DisplayName;
                        if (!string.IsNullOrEmpty(sName))
                        {
                            sName = sName.ToLower();
                        }
                        if (sName == sInputName)
                        {
                            sResultedSearchEngine = entry.Key;
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(sResultedSearchEngine))
                {
                    Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(this._SafariPreferences);
                    if (oPrefs.ContainsKey("DefaultSearchEngine"))
                    {
                        oPrefs["DefaultSearchEngine"] = sResultedSearchEngine;
                    }
                    else
                    {
                        oPrefs.Add("DefaultSearchEngine", sResultedSearchEngine);
                    }
                    // writeBinary saves the whole preferences dictionary in binary property-list
                    // form over the file, so every other key read above is written back as well.
                    Plist.writeBinary(oPrefs, this._SafariPreferences);
                    oPrefs.Clear();
                    oPrefs = null;
                    Retval = true;
                }
                dic.Clear();
                dic = null;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.SetSearchEngine", "", ex.Message);
            }
            return Retval;
        }

        /// <summary>
        /// Writes the given key as DefaultSearchEngine without checking it against
        /// GetSearchEngines, so the string is stored exactly as given. Returns true once the file
        /// has been rewritten.
        /// </summary>
        public bool SetDefaultSearchEngine(string sDefaultSearchEngineKey)
        {
            bool Retval = false;
            if (!_SafariInstalled)
            {
                return false;
            }

            try
            {
                Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(this._SafariPreferences);
                if (oPrefs.ContainsKey("DefaultSearchEngine"))
                {
                    oPrefs["DefaultSearchEngine"] = sDefaultSearchEngineKey;
                }
                else
                {
                    oPrefs.Add("DefaultSearchEngine", sDefaultSearchEngineKey);
                }
                Plist.writeBinary(oPrefs, this._SafariPreferences);
                oPrefs.Clear();
                oPrefs = null;
                Retval = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.SetDefaultSearchEngine", "", ex.Message);
            }
            return Retval;
        }

        /// <summary>
        /// An empty or null start page is replaced by the same fallback that GetStartPageUrl
        /// reports, so passing an empty value restores that default.
        /// </summary>
        public bool SetStartPageUrl(string sStartPage)
        {
            bool Retval = false;
            if (!_SafariInstalled)
            {
                return false;
            }
            try
            {
                Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(this._SafariPreferences);
                string sHome =sStartPage;
                if (string.IsNullOrEmpty(sStartPage))
                {
                    sHome =  "http://go.microsoft.com/fwlink/p/?LinkId=255141";
                }
                if (oPrefs.ContainsKey("HomePage"))
                {
                    oPrefs["HomePage"] = sHome;
                }
                else
                {
                    oPrefs.Add("HomePage", sHome);
                }

                // NewTabBehaviour is reset to 0 only when it is already present; this method never
                // adds it.
                if (oPrefs.ContainsKey("NewTabBehaviour"))
                {
                    oPrefs["NewTabBehaviour"] = 0;
                }
               
                Plist.writeBinary(oPrefs, this._SafariPreferences);
                oPrefs.Clear();
                oPrefs = null;
                Retval = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.SetStartPageUrl", "", ex.Message);
            }
            return Retval;
        }

        /// <summary>
        /// Turns off three preferences, creating any that are absent: AutoOpenSafeDownloads,
        /// WebKitJavaEnabled and WebKitPluginsEnabled. Because GetPlugins reads
        /// AutoOpenSafeDownloads for its global flag, plug-ins found by the next scan are reported
        /// as disabled. The effect matches EnableDisableSafariPlugin(false).
        /// </summary>
        public bool DisableSafariPlugin()
        {
            bool Retval = false;
            if (!_SafariInstalled)
            {
                return false;
            }
            try
            {
                Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(this._SafariPreferences);
                if (oPrefs.ContainsKey("AutoOpenSafeDownloads"))
                {
                    oPrefs["AutoOpenSafeDownloads"] = false;
                }
                else
                {
                    oPrefs.Add("AutoOpenSafeDownloads", false);
                }

                if (oPrefs.ContainsKey("WebKitJavaEnabled"))
                {
                    oPrefs["WebKitJavaEnabled"] = false;
                }
                else
                {
                    oPrefs.Add("WebKitJavaEnabled", false);
                }
                if (oPrefs.ContainsKey("WebKitPluginsEnabled"))
                {
                    oPrefs["WebKitPluginsEnabled"] = false;
                }
                else
                {
                    oPrefs.Add("WebKitPluginsEnabled", false);
                }
                Plist.writeBinary(oPrefs, this._SafariPreferences);
                oPrefs.Clear();
                oPrefs = null;
                Retval = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.DisableSafariPlugin", "", ex.Message);
            }
            return Retval;
        }

        /// <summary>
        /// Sets the same three preferences as DisableSafariPlugin to bEnabled, so passing true also
        /// makes the next scan report plug-ins as enabled.
        /// </summary>
        public bool EnableDisableSafariPlugin(bool bEnabled)
        {
            bool Retval = false;
            if (!_SafariInstalled)
            {
                return false;
            }
            try
            {
                Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(this._SafariPreferences);
                if (oPrefs.ContainsKey("AutoOpenSafeDownloads"))
                {
                    oPrefs["AutoOpenSafeDownloads"] = bEnabled;
                }
                else
                {
                    oPrefs.Add("AutoOpenSafeDownloads", bEnabled);
                }

                if (oPrefs.ContainsKey("WebKitJavaEnabled"))
                {
                    oPrefs["WebKitJavaEnabled"] = bEnabled;
                }
                else
                {
                    oPrefs.Add("WebKitJavaEnabled", bEnabled);
                }
                if (oPrefs.ContainsKey("WebKitPluginsEnabled"))
                {
                    oPrefs["WebKitPluginsEnabled"] = bEnabled;
                }
                else
                {
                    oPrefs.Add("WebKitPluginsEnabled", bEnabled);
                }
                Plist.writeBinary(oPrefs, this._SafariPreferences);
                oPrefs.Clear();
                oPrefs = null;
                Retval = true;
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.EnableDisableSafariPlugin", "", ex.Message);
            }
            return Retval;
        }

        /// <summary>
        /// Removes one extension by bundle folder name, compared case-insensitively. It deletes the
        /// archive file and, recursively, the bundle folder, then removes the entry from Installed
        /// Extensions and rewrites Extensions.plist. Returns true whenever the list file existed
        /// and was rewritten, even if no entry matched.
        /// </summary>
        public bool RemoveSafariExtensions(string sBundleDirectoryNameToRemove)
        {
            bool Retval = false;
            if (!_SafariInstalled)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sBundleDirectoryNameToRemove))
            {
                return Retval;
            }

            try
            {
                string sMainPlist = Path.Combine(_ExtensionDir, "Extensions.plist");
                if (File.Exists(sMainPlist))
                {

                    Dictionary<string, object> oDict = (Dictionary<string, object>)Plist.readPlist(sMainPlist);

                    if (oDict != null)
                    {
                        List<object> oList = (List<object>)oDict["Installed Extensions"];
                        foreach (Dictionary<string, object> sData in oList)
                        {
                            string sBundleDirectoryNameSub = Convert.ToString(sData["Bundle Directory Name"]);
                            if (sBundleDirectoryNameSub.ToLower() == sBundleDirectoryNameToRemove.ToLower())
                            {
                                string sArchieFileNameSub = Convert.ToString(sData["Archive File Name"]);
                                string sArchiveFile = Path.Combine(_ExtensionDir, sArchieFileNameSub);
                                string sBundleDir = Path.Combine(_ProfileDirectory, sBundleDirectoryNameSub);

                                // The files are deleted before the entry is removed, so a failed
                                // delete throws to the catch and leaves the list file unchanged.
                                if (File.Exists(sArchiveFile))
                                {
                                    File.Delete(sArchiveFile);
                                }

                                if (Directory.Exists(sBundleDir))
                                {
                                    Directory.Delete(sBundleDir, true);
                                }
                                // The break right after Remove is required, because continuing a
                                // foreach over a List that was just modified throws
                                // InvalidOperationException.
                                oList.Remove(sData);
                                break;
                            }
                        }
                        oList = null;
                    }
                    Plist.writeBinary(oDict, sMainPlist);
                    oDict = null;
                    Retval = true;
                }

            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.RemoveSafariExtensions", "", ex.Message);
            }
            return Retval;
        }

        /// <summary>
        /// Prepares an extension for a later RestoreSafariExtensions. The matching entry and its
        /// names are captured into objData, and the bundle folder plus archive file are zipped into
        /// sBackupFileName. Nothing else on disk or in Extensions.plist changes. Returns true when
        /// the list file existed, even if no entry matched; in that case objData and the backup
        /// path are left as they were.
        /// </summary>
        public bool BackupSafariExtensions(string sBundleDirectoryNameToRemove, ref byte[] objData, string sBackupFileName)
        {
            bool Retval = false;
            if (!_SafariInstalled)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sBundleDirectoryNameToRemove))
            {
                return Retval;
            }

            try
            {
                string sMainPlist = Path.Combine(_ExtensionDir, "Extensions.plist");
                if (File.Exists(sMainPlist))
                {

                    Dictionary<string, object> oDict = (Dictionary<string, object>)Plist.readPlist(sMainPlist);

                    if (oDict != null)
                    {
                        foreach (Dictionary<string, object> sData in (List<object>)oDict["Installed Extensions"])
                        {
                            string sBundleDirectoryNameSub = Convert.ToString(sData["Bundle Directory Name"]);
                            if (sBundleDirectoryNameSub.ToLower() == sBundleDirectoryNameToRemove.ToLower())
                            {
                                string sArchieFileNameSub = Convert.ToString(sData["Archive File Name"]);
                                string sArchiveFile = Path.Combine(_ExtensionDir, sArchieFileNameSub);
                                string sBundleDir = Path.Combine(_ProfileDirectory, sBundleDirectoryNameSub);
                                // The layout is fixed: [0] is the name as passed in, [1] is the
                                // archive file name, and [2] is the whole entry dictionary.
                                // RestoreSafariExtensions reads these three positions in the same
                                // order.
                                ArrayList objDict = new ArrayList();
                                objDict.Add(sBundleDirectoryNameToRemove);
                                objDict.Add(sArchieFileNameSub);
                                objDict.Add(sData);

                                objData = cBrowserCleanerGlobal.GetObjectToByteArray(objDict);


                                cXceedZip oZip = new cXceedZip();
                                // Any earlier file at the backup path is deleted so the new
                                // archive is created from scratch.
                                if (File.Exists(sBackupFileName))
                                {
                                    File.Delete(sBackupFileName);
                                }
                                oZip.CreateArchive(sBackupFileName, sBundleDir);
                                // The bundle folder forms the zip root, and the extension archive
                                // is added at the root under its own file name.
                                oZip.Append(sBackupFileName, sArchiveFile, Path.GetFileName(sArchiveFile));
                                oZip.Dispose();
                                break;
                            }
                        }
                    }
                    oDict = null;
                    Retval = true;
                }

            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.BackupSafariExtensions", "", ex.Message);
            }
            return Retval;
        }

        /// <summary>
        /// Reverses BackupSafariExtensions, so objData must be the bytes that method produced and
        /// sBackupFileName its zip. The stored entry is appended to Installed Extensions, and the
        /// zip is extracted into the bundle folder. The archive file is then moved from there into
        /// _ExtensionDir before the list is rewritten. The name argument is only checked for being
        /// non-empty, because the names used come from objData; appending does not look for an
        /// existing entry, so restoring twice lists the extension twice.
        /// </summary>
        public bool RestoreSafariExtensions(string sBundleDirectoryNameToRemove, ref byte[] objData, string sBackupFileName)
        {
            bool Retval = false;
            if (!_SafariInstalled)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sBundleDirectoryNameToRemove))
            {
                return Retval;
            }

            try
            {
                string sMainPlist = Path.Combine(_ExtensionDir, "Extensions.plist");
                if (File.Exists(sMainPlist))
                {

                    Dictionary<string, object> oDict = (Dictionary<string, object>)Plist.readPlist(sMainPlist);

                    if (oDict != null)
                    {
                        List<object> objList = (List<object>)oDict["Installed Extensions"];


                        // Positions 0, 1 and 2 follow the order BackupSafariExtensions wrote. A
                        // different layout throws on the casts and is logged before any folder is
                        // created or file written.
                        ArrayList objUnScrambledata = (ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData);
                        string sBundleDirectoryNameSub = System.Convert.ToString(objUnScrambledata[0]);
                        string sArchieFileNameSub = System.Convert.ToString(objUnScrambledata[1]);
                        Dictionary<string, object> oResultPost = (Dictionary<string, object>)objUnScrambledata[2];


                        string sArchiveFile = Path.Combine(_ExtensionDir, sArchieFileNameSub);
                        string sBundleDir = Path.Combine(_ProfileDirectory, sBundleDirectoryNameSub);

                        objList.Add(oResultPost);


                        cXceedZip oZip = new cXceedZip();
                        // The bundle folder is created first so the extraction has a target even
                        // after RemoveSafariExtensions deleted it.
                        if (!Directory.Exists(sBundleDir))
                        {
                            Directory.CreateDirectory(sBundleDir);
                        }

                        // Extract the archive.
                        oZip.ExtractArchive(sBackupFileName, sBundleDir, "*.*", string.Empty);

                        string sChoosenVindowsFilenamePath = sArchieFileNameSub;
                        // After extraction, the archive file sits inside the bundle folder under
                        // its own name, because the backup added it at the zip root.
                        string sReadWriteFileName = Path.Combine(sBundleDir, sChoosenVindowsFilenamePath);

                        if (File.Exists(sReadWriteFileName))
                        {
                            // File.Move throws if the destination already exists. The catch then
                            // logs it and the list file keeps its old contents, though the
                            // extracted files stay in place.
                            File.Move(sReadWriteFileName, sArchiveFile);
                        }

                        oZip.Dispose();



                    }
                    // The list file is written only after extraction and the move have succeeded,
                    // so the appended entry is saved last.
                    Plist.writeBinary(oDict, sMainPlist);
                    oDict = null;
                    Retval = true;
                }

            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.RestoreSafariExtensions", "", ex.Message);
            }
            return Retval;

        }

        /// <summary>
        /// Turns on the global ExtensionsEnabled preference and writes the preferences file first.
        /// It then sets Enabled to true on the matching entry in Extensions.plist. Unlike the other
        /// setters it does not check the installed flag; it relies on the paths that
        /// GetDirandProfilePath fills in. The global flag stays written even when no entry matches,
        /// and the list file is rewritten either way.
        /// </summary>
        public bool EnableSafariExtensions(string sBundleDirectoryNameToEnable)
        {
            bool Retval = false;

            try
            {

                Dictionary<string, object> oPrefs = (Dictionary<string, object>)Plist.readPlist(this._SafariPreferences);
                if (oPrefs.ContainsKey("ExtensionsEnabled"))
                {
                    oPrefs["ExtensionsEnabled"] = true;
                }
                else
                {
                    oPrefs.Add("ExtensionsEnabled", true);
                }
                Plist.writeBinary(oPrefs, this._SafariPreferences);
                oPrefs.Clear();
                oPrefs = null;

                string sSafariExtensionPlist = Path.Combine(_ExtensionDir, "Extensions.plist");
                if (File.Exists(sSafariExtensionPlist))
                {

                    Dictionary<string, object> oDict = (Dictionary<string, object>)Plist.readPlist(sSafariExtensionPlist);
                    if (oDict != null)
                    {

                        foreach (Dictionary<string, object> sData in (List<object>)oDict["Installed Extensions"])
                        {
                            // A stop request here still leads to the list file being rewritten
                            // below.
                            if (this._Stop) break;
                            string sBundleDirectoryName = System.Convert.ToString(sData["Bundle Directory Name"]);
                            if (!string.IsNullOrEmpty(sBundleDirectoryName))
                            {
                                sBundleDirectoryName = sBundleDirectoryName.ToLower();
                            }
                            if (!string.IsNullOrEmpty(sBundleDirectoryNameToEnable))
                            {
                                sBundleDirectoryNameToEnable = sBundleDirectoryNameToEnable.ToLower();
                            }
                            // Both sides were lower-cased before this comparison, so MyExt and
                            // myext match.
                            if (sBundleDirectoryNameToEnable == sBundleDirectoryName)
                            {
                                if (sData.ContainsKey("Enabled"))
                                {
                                    sData["Enabled"] = true;
                                }
                                else
                                {
                                    sData.Add("Enabled", true);
                                }
                                break;
                            }


                        }

                    }
                    Plist.writeBinary(oDict, sSafariExtensionPlist);
                    oDict = null;
                    Retval = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.EnableSafariExtensions------------", "", ex.Message);
            }
            return Retval;

        }

        /// <summary>
        /// Removes a flagged add-on according to its type. Extensions go through
        /// RemoveSafariExtensions by bundle folder name, plug-ins are deleted by file path, and any
        /// other type returns false. For a plug-in the result is true even when the file did not
        /// exist, while a failed delete is logged and returns false.
        /// </summary>
        public bool CleanInfections(enumAddonType oType, string sBundleDirectoryNameToRemove, string sPath)
        {
            bool bRetval = false;
            try
            {

                switch (oType)
                {
                    case enumAddonType.AddonTypeExtension:
                        bRetval = this.RemoveSafariExtensions(sBundleDirectoryNameToRemove);
                        break;
                    case enumAddonType.AddonTypePlugin:
                        if (System.IO.File.Exists(sPath))
                        {
                            File.Delete(sPath);
                        }
                        bRetval = true;
                        break;

                }

            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("cSafari.CleanInfection", "", ex.Message);
            }
            return bRetval;
        }

        /// <summary>
        /// Turns a count of microseconds since the epoch constructed below into local time.
        /// Dividing by 1000 drops sub-millisecond precision, so 86,400,000,000 becomes 86,400,000
        /// ms, one day after the epoch. ToLocalTime treats the unspecified-kind value as UTC. A
        /// value that cannot be converted yields DateTime.MinValue, while an overflow in
        /// AddMilliseconds leaves the epoch itself.
        /// </summary>
        private DateTime ConvertTimeFormat(object objValue)
        {
            DateTime dtValue = DateTime.MinValue;
            try
            {
                Int64 iValue = Convert.ToInt64(objValue);
                dtValue = new DateTime(1601, 1, 1, 0, 0, 0, 0);
                dtValue = dtValue.AddMilliseconds(iValue / 1000);
                dtValue = dtValue.ToLocalTime();
            }
            catch (Exception)
            {
            }
            return dtValue;
        }

        /// <summary>
        /// Signatures of the three event kinds: object arrays for extension and plug-in rows, a
        /// progress object for status text, and cAddonDetailSafari for the combined add-on feed.
        /// </summary>
        public delegate void delItemFoundProgress(object[] drFoundItems);
        public delegate void delShowProgress(cProgressEventArg oProgress);
        public delegate void delAddonFoundProgress(cAddonDetailSafari oAddonDetailSafari);


        /// <summary>
        /// There is nothing to release here, because each method closes or drops its own registry
        /// keys, zip objects and property lists.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
