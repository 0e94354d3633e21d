using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BrowserCleaner;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The browser add-on manager on browser profiles and registry keys made where it looks
    /// (Mono's folders and registry): a Chrome profile, a Firefox profile, Internet Explorer's
    /// add-on keys, an Opera and a Safari install. Everything made is removed afterwards.
    /// </summary>
    public class BrowserCleanerTests : IDisposable
    {
        private const string BHO_ID = "{B0B0B0B0-0000-4000-8000-000000000001}";
        private const string TOOLBAR_ID = "{B0B0B0B0-0000-4000-8000-000000000002}";
        private const string ACTIVEX_ID = "{B0B0B0B0-0000-4000-8000-000000000003}";
        private const string SCOPE_ID = "{B0B0B0B0-0000-4000-8000-000000000004}";
        private const string BHO_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\" + BHO_ID;
        private const string APP_PATHS = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";

        private static readonly string LOCK_FILE = Path.Combine(Path.GetTempPath(), "browsercleanertests.lock");
        private readonly FileStream oLock = TakeLock();
        private readonly string sTemp = Path.Combine(Path.GetTempPath(), "bctest" + Guid.NewGuid().ToString("N"));
        private readonly string sLocal = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        private readonly string sRoaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private readonly List<string> oMadeFolders = new List<string>();
        private readonly List<Tuple<RegistryKey, string, string, int>> oMadeRegistry = new List<Tuple<RegistryKey, string, string, int>>();
        private readonly string sChromeProfile;
        private readonly string sFirefoxProfile;
        private readonly string sFirefoxExtension;
        private readonly string sDatabasePath = new ScanEngine.Utils.CUtils().GetDatabasePath();
        private readonly string[] asDatabaseFiles;
        // Apply stores the choices in the add-on manager's database, made when it is not there.
        private readonly string sSafe = Path.Combine(cBrowserCleanerGlobal.sDatabasePath, cBrowserCleanerGlobal.sDatabaseName);
        private readonly bool bSafeExisted;

        public BrowserCleanerTests()
        {
            Directory.CreateDirectory(sTemp);
            asDatabaseFiles = Directory.Exists(sDatabasePath) ? Directory.GetFiles(sDatabasePath) : new string[0];
            bSafeExisted = File.Exists(sSafe);

            // Chrome: the profile "Default" with two extensions and a default plugin file, and a
            // second profile whose Preferences is not JSON (a harmless mistake the reader skips).
            sChromeProfile = MakeFolder(sLocal, "Google", "Chrome", "User Data", "Default");
            File.WriteAllText(Path.Combine(sChromeProfile, "Preferences"), "{\"homepage\":\"http://chrome.example/\",\"extensions\":{\"settings\":{" +
                "\"aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa\":{\"manifest\":{\"name\":\"Chrome Helper One\",\"description\":\"first\",\"version\":\"1.0\"},\"path\":\"aaaa\",\"state\":1,\"install_time\":\"13000000000000000\"}," +
                "\"bbbbbbbbbbbbbbbbbbbbbbbbbbbbbbbb\":{\"manifest\":{\"name\":\"Chrome Helper Two\",\"version\":\"2.0\"},\"path\":\"bbbb\",\"state\":0,\"install_time\":\"13000000000000000\"}}}}");
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(sChromeProfile), "WebKit WMP Plug-in.dll"), "plugin");
            File.WriteAllText(Path.Combine(MakeFolder(sLocal, "Google", "Chrome", "User Data", "Profile 1"), "Preferences"), "{ not json");

            // Firefox: profiles.ini naming one profile with two extensions, a home page and two
            // search engines, and a plugin in MozillaPlugins.
            string sFirefoxData = MakeFolder(sRoaming, "Mozilla", "Firefox");
            File.WriteAllText(Path.Combine(sFirefoxData, "profiles.ini"), "[General]\nStartWithLastProfile=1\n\n[Profile0]\nName=default\nIsRelative=1\nPath=Profiles/test.default\n");
            sFirefoxProfile = MakeFolder(sFirefoxData, "Profiles", "test.default");
            sFirefoxExtension = Path.Combine(sFirefoxProfile, "extensions", "fox@example.org.xpi");
            Directory.CreateDirectory(Path.GetDirectoryName(sFirefoxExtension));
            File.WriteAllText(sFirefoxExtension, "xpi bytes");
            File.WriteAllText(Path.Combine(sFirefoxProfile, "extensions.json"), "{\"schemaVersion\":16,\"addons\":[" +
                "{\"id\":\"fox@example.org\",\"type\":\"extension\",\"version\":\"3.1\",\"active\":true,\"userDisabled\":false,\"appDisabled\":false,\"installDate\":1400000000000,\"path\":\"" + sFirefoxExtension.Replace("\\", "\\\\") + "\",\"defaultLocale\":{\"name\":\"Fox Helper\",\"creator\":\"Fox Maker\"}}," +
                "{\"id\":\"quiet@example.org\",\"type\":\"extension\",\"version\":\"1.0\",\"active\":false,\"userDisabled\":true,\"defaultLocale\":{\"name\":\"Quiet Fox\"}}," +
                "{\"id\":\"theme@example.org\",\"type\":\"theme\",\"defaultLocale\":{\"name\":\"A Theme\"}}]}");
            File.WriteAllText(Path.Combine(sFirefoxProfile, "prefs.js"), "user_pref(\"browser.startup.homepage\", \"http://fox.example/\");\nuser_pref(\"browser.search.selectedEngine\", \"Fox Search\");\n");
            string sSearchPlugins = MakeFolder(sFirefoxProfile, "searchplugins");
            File.WriteAllText(Path.Combine(sSearchPlugins, "fox.xml"), "<SearchPlugin xmlns=\"http://www.mozilla.org/2006/browser/search/\"><ShortName>Fox Search</ShortName></SearchPlugin>");
            File.WriteAllText(Path.Combine(sSearchPlugins, "other.xml"), "<OpenSearchDescription xmlns=\"http://a9.com/-/spec/opensearch/1.1/\"><ShortName>Other Search</ShortName></OpenSearchDescription>");
            string sPlugin = MakeFile("npTestPlayer32_1_2.dll");
            SetValue(Registry.CurrentUser, @"SOFTWARE\MozillaPlugins\@example.org-testplayer", "Path", sPlugin);
            SetValue(Registry.CurrentUser, @"SOFTWARE\MozillaPlugins\@example.org-testplayer", "ProductName", "Test Player");
            SetValue(Registry.LocalMachine, APP_PATHS + "firefox.exe", string.Empty, MakeFile("firefox.exe"));

            // Internet Explorer: a BHO named by its class, a toolbar and an ActiveX control, its
            // start page and two search scopes.
            SetValue(Registry.LocalMachine, APP_PATHS + "IEXPLORE.EXE", string.Empty, MakeFile("iexplore.exe"));
            SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\" + BHO_ID, "NoExplorer", "1");
            SetValue(Registry.ClassesRoot, @"CLSID\" + BHO_ID, string.Empty, "Test Helper Object");
            SetValue(Registry.ClassesRoot, @"CLSID\" + BHO_ID + @"\InprocServer32", string.Empty, MakeFile("testbho.dll"));
            SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Internet Explorer\Toolbar", TOOLBAR_ID, new byte[] { 0 });
            SetValue(Registry.ClassesRoot, @"CLSID\" + TOOLBAR_ID, string.Empty, "Test Toolbar");
            SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Code Store Database\Distribution Units\" + ACTIVEX_ID, "Installer", "test");
            SetValue(Registry.CurrentUser, @"Software\Microsoft\Internet Explorer\Main", "Start Page", "http://ie.example/");
            SetValue(Registry.CurrentUser, @"Software\Microsoft\Internet Explorer\SearchScopes\" + SCOPE_ID, "DisplayName", "IE Search");
            SetValue(Registry.CurrentUser, @"Software\Microsoft\Internet Explorer\SearchScopes\{B0B0B0B0-0000-4000-8000-000000000005}", "DisplayName", "Other Scope");

            // Opera: the install folder with launcher.exe and a plugin, widgets.xml with one
            // extension in the profile folder.
            string sOperaDir = Path.Combine(sTemp, "Opera");
            Directory.CreateDirectory(Path.Combine(sOperaDir, "plugins"));
            File.WriteAllText(Path.Combine(sOperaDir, "launcher.exe"), "exe");
            File.WriteAllText(Path.Combine(sOperaDir, "plugins", "npOperaTest.dll"), "dll");
            SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Opera Stable", "InstallLocation", sOperaDir);
            string sOperaProfile = MakeFolder(sRoaming, "Opera Software");
            File.WriteAllText(Path.Combine(sOperaProfile, "widgets.xml"), "<widgets><widget_container id=\"wuid-1234\"><setting name=\"name\">Opera Notes</setting><setting name=\"path\">%PROFILE%notes.oex</setting></widget_container></widgets>");

            // Safari: the program, its preferences and one installed extension.
            SetValue(Registry.LocalMachine, APP_PATHS + "Safari", "Path", MakeFile("Safari.exe"));
            MakeFolder(sLocal, "Apple Computer");
            string sSafariExtensions = MakeFolder(sRoaming, "Apple Computer", "Safari", "Extensions");
            File.WriteAllText(Path.Combine(MakeFolder(sRoaming, "Apple Computer", "Preferences"), "com.apple.Safari.plist"), Plist("<key>ExtensionsEnabled</key><true/><key>HomePage</key><string>http://safari.example/</string>"));
            File.WriteAllText(Path.Combine(sSafariExtensions, "Extensions.plist"), Plist("<key>Installed Extensions</key><array><dict><key>Bundle Directory Name</key><string>Clipper.safariextension</string><key>Archive File Name</key><string>Clipper.safariextz</string><key>Enabled</key><true/></dict></array>"));
            File.WriteAllText(Path.Combine(sSafariExtensions, "Clipper.safariextz"), "archive");
            File.WriteAllText(Path.Combine(MakeFolder(sLocal, "Apple Computer", "Safari", "Clipper.safariextension"), "Info.plist"), Plist("<key>Author</key><string>Clip Maker</string><key>Description</key><string>clips</string><key>CFBundleDisplayName</key><string>Safari Clipper</string><key>CFBundleShortVersionString</key><string>1.2</string>"));
        }

        public void Dispose()
        {
            // The values set are deleted, then the keys made for them while they are empty (never
            // a top-level key: the program keeps its own keys under them meanwhile).
            foreach (Tuple<RegistryKey, string, string, int> oItem in oMadeRegistry)
            {
                RegistryKey oKey = oItem.Item1.OpenSubKey(oItem.Item2, true);
                if (oKey == null)
                    continue;
                oKey.DeleteValue(oItem.Item3, false);
                oKey.Close();
                string[] asParts = oItem.Item2.Split('\\');
                for (int i = asParts.Length; i > Math.Max(oItem.Item4, 1); i--)
                {
                    string sPart = string.Join("\\", asParts, 0, i);
                    RegistryKey oMade = oItem.Item1.OpenSubKey(sPart, false);
                    bool bEmpty;
                    // (Mono can hand back the handle of a key deleted meanwhile: it is left alone.)
                    try { bEmpty = oMade != null && oMade.GetValueNames().Length == 0 && oMade.SubKeyCount == 0; }
                    catch (IOException) { bEmpty = false; }
                    if (oMade != null)
                        oMade.Close();
                    if (!bEmpty)
                        break;
                    oItem.Item1.DeleteSubKey(sPart, false);
                }
            }
            foreach (string sFolder in oMadeFolders)
            {
                if (Directory.Exists(sFolder))
                    Directory.Delete(sFolder, true);
            }
            Directory.Delete(sTemp, true);
            // The form's scan engine leaves its signature caches beside the database.
            if (Directory.Exists(sDatabasePath))
                foreach (string sFile in Directory.GetFiles(sDatabasePath).Except(asDatabaseFiles))
                    File.Delete(sFile);
            if (!bSafeExisted)
                File.Delete(sSafe);
            oLock.Dispose();
        }

        /// <summary>
        /// The browsers' folders and keys are the same for every run on the machine, so runs of
        /// these tests in other processes wait for each other (a lock older than half a minute is
        /// taken as left by a run that ended).
        /// </summary>
        private static FileStream TakeLock()
        {
            while (true)
            {
                try
                {
                    return new FileStream(LOCK_FILE, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose);
                }
                catch (IOException)
                {
                    if (File.GetLastWriteTime(LOCK_FILE) < DateTime.Now.AddSeconds(-30))
                        File.Delete(LOCK_FILE);
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        private string MakeFolder(string sBase, params string[] asParts)
        {
            // These Windows-layout folders (Google, Mozilla, Opera Software, Apple Computer) are
            // not where the browsers keep their data on Linux: they are the test's own, removed
            // afterwards even when an earlier run left them.
            string sTop = Path.Combine(sBase, asParts[0]);
            if (!oMadeFolders.Contains(sTop))
                oMadeFolders.Add(sTop);
            string sFolder = Path.Combine(sBase, Path.Combine(asParts));
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        private string MakeFile(string sName)
        {
            string sFile = Path.Combine(sTemp, sName);
            File.WriteAllText(sFile, "MZ");
            return sFile;
        }

        private void SetValue(RegistryKey oHive, string sPath, string sName, object oValue)
        {
            // Counts the keys of the path that are there already; only the others are removed.
            string[] asParts = sPath.Split('\\');
            int nExisting = 0;
            for (RegistryKey oExisting; nExisting < asParts.Length && (oExisting = oHive.OpenSubKey(string.Join("\\", asParts, 0, nExisting + 1), false)) != null; nExisting++)
                oExisting.Close();
            RegistryKey oKey = oHive.CreateSubKey(sPath);
            oKey.SetValue(sName, oValue);
            oKey.Close();
            oMadeRegistry.Insert(0, Tuple.Create(oHive, sPath, sName, nExisting));
        }

        private static string Plist(string sBody)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict>" + sBody + "</dict></plist>";
        }

        private static cBrowsers ListAll()
        {
            cBrowsers oBrowsers = new cBrowsers();
            oBrowsers.ListAllAddons();
            return oBrowsers;
        }


        [Fact]
        public void ListsTheAddonsOfEveryInstalledBrowser()
        {
            cBrowsers oBrowsers = ListAll();

            Assert.True(oBrowsers.IeInstalled && oBrowsers.FFInstalled && oBrowsers.GoogleChromeInstalled && oBrowsers.OperaInstalled && oBrowsers.SafariInstalled);
            Assert.Contains("chrome helper one_extension", oBrowsers.GoogleChromeAddonList.Keys);
            Assert.Contains("chrome helper two_extension", oBrowsers.GoogleChromeAddonList.Keys);
            Assert.False(oBrowsers.GoogleChromeAddonList["chrome helper two_extension"][0].AddonEnabled);
            Assert.Contains("silverlight plug-in_plugin", oBrowsers.GoogleChromeAddonList.Keys);
            Assert.Contains("fox helper_extension", oBrowsers.FFAddonList.Keys);
            Assert.False(oBrowsers.FFAddonList["quiet fox_extension"][0].AddonEnabled);
            Assert.DoesNotContain("a theme_extension", oBrowsers.FFAddonList.Keys);
            Assert.Contains("test player_plugin", oBrowsers.FFAddonList.Keys);
            Assert.Equal(enumAddonType.AddonTypeBho, oBrowsers.IEAddonList["test helper object_bho"][0].Type);
            Assert.Contains("test toolbar_toolbar", oBrowsers.IEAddonList.Keys);
            Assert.Contains(ACTIVEX_ID.ToLower() + "_activex", oBrowsers.IEAddonList.Keys);
            Assert.Equal("wuid-1234", oBrowsers.OperaAddonList["opera notes_extension"][0].Id);
            Assert.Contains("npoperatest_plugin", oBrowsers.OperaAddonList.Keys);
            Assert.Equal("Clip Maker", oBrowsers.SafariAddonList["safari clipper_extension"][0].Publisher);
        }

        [Fact]
        public void FirefoxExtensionComesBackFromItsBackup()
        {
            cBrowsers oBrowsers = ListAll();
            cAddonDetailFF oExtension = oBrowsers.FFAddonList["fox helper_extension"][0];
            cFireFox oFirefox = new cFireFox();
            byte[] abBackup = null;
            string sBackupFile = Path.Combine(sTemp, "fox.backup");

            Assert.True(oFirefox.BackupExtensions(oExtension.Id, oExtension.Path, ref abBackup, sBackupFile));
            Assert.True(oBrowsers.DisableAddon("Fox Helper", "Extension"));
            Assert.False(File.Exists(sFirefoxExtension));
            Assert.True(oFirefox.RestoreExtensions(oExtension.Path, ref abBackup, sBackupFile));
            Assert.Equal("xpi bytes", File.ReadAllText(sFirefoxExtension));
            Assert.Contains("fox helper_extension", ListAll().FFAddonList.Keys);
        }

        [Fact]
        public void ReadsAndSetsHomePageAndSearchEngine_LeavesARunningBrowserAlone()
        {
            // Firefox is the program that opens .htm files.
            SetValue(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.htm\UserChoice", "Progid", "TestFirefoxHTML");
            SetValue(Registry.ClassesRoot, @"TestFirefoxHTML\shell\open\command", string.Empty, "\"C:\\Program Files\\Mozilla Firefox\\firefox.exe\" -osint -url \"%1\"");
            SetValue(Registry.ClassesRoot, @"htmlfile\shell\open\command", string.Empty, "\"C:\\Program Files\\Mozilla Firefox\\firefox.exe\" -osint -url \"%1\"");
            cBrowsers oBrowsers = new cBrowsers();
            string sDefaultEngine;

            Assert.Equal(enumBrowser.Firefox, oBrowsers.GetDefaultBrowser());
            Assert.Equal("http://fox.example/", oBrowsers.GetHomePage());
            Assert.Equal(new[] { "Fox Search", "Other Search" }, oBrowsers.GetSearchEngines(out sDefaultEngine).Keys.OrderBy(x => x));
            Assert.Equal("Fox Search", sDefaultEngine);

            Assert.True(oBrowsers.SetHomePage("http://home.example/"));
            oBrowsers.SetSearchEngine("Other Search");
            Assert.Equal("http://home.example/", oBrowsers.GetHomePage());
            oBrowsers.GetSearchEngines(out sDefaultEngine);
            Assert.Equal("Other Search", sDefaultEngine);
            Assert.Equal("http://home.example/", new cInternetExplorer().GetStartPageUrl());
            Assert.False(new cInternetExplorer().SetSearchEngine("No Such Scope"));

            // A running Firefox (a process of that name) is neither read nor written.
            string sFakeFirefox = Path.Combine(sTemp, "firefox");
            File.Copy("/bin/sleep", sFakeFirefox);
            Process.Start("chmod", "+x " + sFakeFirefox).WaitForExit();
            Process oRunning = Process.Start(sFakeFirefox, "30");
            try
            {
                System.Threading.Thread.Sleep(300);
                Assert.Equal(string.Empty, oBrowsers.GetHomePage());
                oBrowsers.SetHomePage("http://other.example/");
                Assert.Contains("http://home.example/", File.ReadAllText(Path.Combine(sFirefoxProfile, "prefs.js")));
                Assert.True(ListAll().FFOpen);
            }
            finally
            {
                oRunning.Kill();
                oRunning.WaitForExit();
            }
        }

        [Fact]
        public void ChromeListsTheDefaultSearchEngineOfItsWebData()
        {
            // The profile's "web data": one default, active engine whose icon is found by its favicon_id.
            System.IO.MemoryStream oPng = new System.IO.MemoryStream();
            new System.Drawing.Bitmap(1, 1).Save(oPng, System.Drawing.Imaging.ImageFormat.Png);
            cData oData = new cData();
            oData.DatabasePath = sChromeProfile;
            oData.DatabaseName = "web data";
            oData.CreateDatabase();
            oData.OpenDatabase();
            oData.oSQLitecommand.CommandText = "CREATE TABLE keywords (id INTEGER PRIMARY KEY, short_name TEXT, keyword TEXT, favicon_id INTEGER, image_data BLOB, is_default INTEGER, is_active INTEGER," +
                " sync_guid TEXT, date_created INTEGER, last_modified INTEGER, prepopulate_id INTEGER); INSERT INTO keywords VALUES (1, 'Chrome Search', 'chrome.example', 1, X'" +
                BitConverter.ToString(oPng.ToArray()).Replace("-", "") + "', 1, 1, NULL, 1, 2, 0), (2, 'Other', 'other.example', NULL, NULL, 0, 1, NULL, 1, 2, 0);";
            oData.oSQLitecommand.ExecuteNonQuery();
            oData.CloseDatabase();
            oData.Dispose();

            string sDefaultEngine;
            Dictionary<string, cSearchengineDetail> oEngines = new cGoogleChrome().GetSearchEngines(out sDefaultEngine);
            Assert.Equal(new[] { "chrome.example" }, oEngines.Keys);
            Assert.Equal("Chrome Search", oEngines["chrome.example"].DisplayName);
            Assert.NotNull(oEngines["chrome.example"].FavIconImage);
            Assert.Equal("chrome.example", sDefaultEngine);
        }

        [Fact]
        public void HidesTheSafeAddonsOfTheWhiteListDatabase()
        {
            string sWhiteList = Path.Combine(cBrowserCleanerGlobal.m_AddonWhitelistPath, cBrowserCleanerGlobal.m_AddonWhitelistFileName);
            bool bExisted = File.Exists(sWhiteList);
            string sSaved = sWhiteList + ".testsave";
            if (bExisted)
                File.Move(sWhiteList, sSaved);
            try
            {
                cData oData = new cData();
                oData.DatabasePath = cBrowserCleanerGlobal.m_AddonWhitelistPath;
                oData.DatabaseName = cBrowserCleanerGlobal.m_AddonWhitelistFileName;
                oData.CreateDatabase();
                oData.OpenDatabase();
                oData.oSQLitecommand.CommandText = "CREATE TABLE tblWhitelist (ID INTEGER, BrowserName INTEGER, AddonType INTEGER, AddonName TEXT); CREATE TABLE tblWhitelistExInfoForLike (ID INTEGER, BrowserName INTEGER, AddonType INTEGER, AddonName TEXT);" +
                    "INSERT INTO tblWhitelist VALUES (1, 2, 3, 'FoxHelper'); INSERT INTO tblWhitelistExInfoForLike VALUES (1, 3, 3, 'ChromeHelperOne');";
                oData.oSQLitecommand.ExecuteNonQuery();
                oData.CloseDatabase();
                oData.Dispose();

                Assert.True(cBrowserCleanerGlobal.LoadAllSafeLists());
                enumSafeListType oList;
                Assert.False(cBrowserCleanerGlobal.CanAddItemToList("2", enumAddonType.AddonTypeExtension, "Fox Helper", out oList));
                Assert.Equal(enumSafeListType.WhiteList, oList);
                // The "like" list drops the digits of the name: version 7 matches too.
                Assert.False(cBrowserCleanerGlobal.CanAddItemToList("3", enumAddonType.AddonTypeExtension, "Chrome Helper One 7", out oList));
                Assert.Equal(enumSafeListType.Top50ListLike, oList);
                Assert.True(cBrowserCleanerGlobal.CanAddItemToList("2", enumAddonType.AddonTypeExtension, "Quiet Fox", out oList));
                // A browser name that is not a number is a mistake the check survives: the item
                // stays listed.
                Assert.True(cBrowserCleanerGlobal.CanAddItemToList("Firefox", enumAddonType.AddonTypeExtension, "Fox Helper", out oList));
            }
            finally
            {
                File.Delete(sWhiteList);
                if (bExisted)
                    File.Move(sSaved, sWhiteList);
                cBrowserCleanerGlobal.oAddonWhiteList.Clear();
                cBrowserCleanerGlobal.oAddonSafeLikeList.Clear();
            }
        }

        /// <summary>
        /// The form as ucShields opens it, shown, with its tree filled by its own worker.
        /// </summary>
        private static frmAddonsNewUI OpenForm()
        {
            WinFormsPosting.ToThisThread();
            frmAddonsNewUI oForm = new frmAddonsNewUI();
            oForm.Show();
            TreeView oTree = Tree(oForm);
            WinFormsPosting.WaitFor(() => oTree.Nodes.Count != 0);
            return oForm;
        }

        /// <summary>
        /// Closes the form and whatever it left open (its progress overlay), so nothing is left for
        /// the finalizer.
        /// </summary>
        private static void CloseAll(Form oForm)
        {
            foreach (Form oOpen in Application.OpenForms.Cast<Form>().Where(f => f != oForm).ToList())
            {
                oOpen.Close();
                oOpen.Dispose();
            }
            oForm.Close();
            oForm.Dispose();
            Application.DoEvents();
        }

        private static TreeView Tree(Form oForm)
        {
            return oForm.Controls.OfType<TreeView>().First();
        }

        private static TreeNode Node(TreeView oTree, enumBrowser oBrowser, enumAddonType oType, string sName)
        {
            return oTree.Nodes[((int)oBrowser).ToString()].Nodes[((int)oType).ToString()].Nodes[sName];
        }

        /// <summary>
        /// Calls one of the form's own event handlers, as its control would. Dialogs the handler
        /// opens modally are closed after a moment; their types are returned.
        /// </summary>
        private static List<string> Press(Form oForm, string sHandler)
        {
            List<string> oDialogs = new List<string>();
            Timer oCloser = new Timer { Interval = 300 };
            oCloser.Tick += (s, e) =>
            {
                foreach (Form oOpen in Application.OpenForms.Cast<Form>().Where(f => f != oForm && f.Modal).ToList())
                {
                    oDialogs.Add(oOpen.GetType().Name);
                    oOpen.Close();
                }
            };
            oCloser.Start();
            oForm.GetType().GetMethod(sHandler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new object[] { oForm, EventArgs.Empty });
            oCloser.Stop();
            oCloser.Dispose();
            return oDialogs;
        }

        [Fact]
        public void DisableBacksUpAndRemovesOrSwitchesOff_EnableSwitchesBackOn()
        {
            frmAddonsNewUI oForm = new frmAddonsNewUI();
            oForm.ScanAddons(false);
            string sPrefs = Path.Combine(sFirefoxProfile, "prefs.js");
            string[] asBackupsBefore = Directory.GetFiles(cBrowserCleanerGlobal.sRegistryBackupPath);
            cData oData = new cData();
            oData.DatabasePath = sTemp;
            oData.DatabaseName = "test.safe";
            oData.CreateDatabase();
            oData.OpenDatabase();
            bool bChanged = false;
            try
            {
                // An add-on already in the state asked for is left alone.
                oForm.SaveIndividual(oData, true, "Chrome Helper One", enumAddonType.AddonTypeExtension, "chrome helper one_extension", enumBrowser.GoogleChrome, null, ref bChanged);
                Assert.False(bChanged);

                // A plugin is switched off where Firefox keeps its state, and on again.
                oForm.SaveIndividual(oData, false, "Test Player", enumAddonType.AddonTypePlugin, "test player_plugin", enumBrowser.Firefox, null, ref bChanged);
                Assert.True(bChanged);
                Assert.Contains("user_pref(\"plugin.state.nptestplayer\", 0);", File.ReadAllText(sPrefs));
                oForm.ScanAddons(false);
                oForm.SaveIndividual(oData, true, "Test Player", enumAddonType.AddonTypePlugin, "test player_plugin", enumBrowser.Firefox, null, ref bChanged);
                Assert.Contains("user_pref(\"plugin.state.nptestplayer\", 2);", File.ReadAllText(sPrefs));

                // An extension is backed up, then removed from the profile.
                oForm.SaveIndividual(oData, false, "Fox Helper", enumAddonType.AddonTypeExtension, "fox helper_extension", enumBrowser.Firefox, null, ref bChanged);
                Assert.False(File.Exists(sFirefoxExtension));
                Assert.DoesNotContain("fox helper_extension", ListAll().FFAddonList.Keys);
                Assert.True(Directory.GetFiles(cBrowserCleanerGlobal.sRegistryBackupPath).Length > asBackupsBefore.Length);

                // An add-on switched off in Internet Explorer's own manager is switched on again.
                SetValue(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Ext\Settings\" + BHO_ID, "Flags", 1);
                oForm.ScanAddons(false);
                oForm.SaveIndividual(oData, true, "Test Helper Object", enumAddonType.AddonTypeBho, "test helper object_bho", enumBrowser.InternetExplorer, null, ref bChanged);
                Assert.True(ListAll().IEAddonList["test helper object_bho"][0].AddonEnabled);
            }
            finally
            {
                oData.CloseDatabase();
                oData.Dispose();
                oForm.Dispose();
                foreach (string sFile in Directory.GetFiles(cBrowserCleanerGlobal.sRegistryBackupPath).Except(asBackupsBefore))
                    File.Delete(sFile);
            }
        }

        [Fact]
        public void CleanInfectionsOpensTheTrialNagForAnUnregisteredCopy()
        {
            frmAddonsNewUI oForm = OpenForm();
            try
            {
                cBrowsers oBrowsers = (cBrowsers)typeof(frmAddonsNewUI).GetField("browsers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
                oBrowsers.FFAddonList["fox helper_extension"][0].Infected = eScanStatus.Infected;
                oBrowsers.IEAddonList["test helper object_bho"][0].Infected = eScanStatus.Infected;

                Assert.Contains("frmTrailNag", Press(oForm, "btnCleanInfections_Click"));
                Assert.True(File.Exists(sFirefoxExtension));
                Assert.Contains("test helper object_bho", ListAll().IEAddonList.Keys);
                Assert.False(oForm.ShowRegistrationNag);
            }
            finally
            {
                CloseAll(oForm);
            }
        }

        [Fact]
        public void OpensTheTreeOfBrowsersAndAddons_ApplySetsTheHomePage()
        {
            frmAddonsNewUI oForm = OpenForm();
            try
            {
                TreeView oTree = Tree(oForm);
                Assert.Equal(new[] { "1", "2", "3", "4", "5" }, oTree.Nodes.Cast<TreeNode>().Select(x => x.Name).OrderBy(x => x));
                Assert.True(Node(oTree, enumBrowser.GoogleChrome, enumAddonType.AddonTypeExtension, "Chrome Helper One").Checked);
                Assert.False(Node(oTree, enumBrowser.GoogleChrome, enumAddonType.AddonTypeExtension, "Chrome Helper Two").Checked);
                Assert.True(Node(oTree, enumBrowser.Firefox, enumAddonType.AddonTypeExtension, "Fox Helper").Checked);
                Assert.NotNull(Node(oTree, enumBrowser.InternetExplorer, enumAddonType.AddonTypeBho, "Test Helper Object"));

                CheckBox oSetHomePage = (CheckBox)typeof(frmAddonsNewUI).GetField("chkSetHomePage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
                TextBox oHomePage = (TextBox)typeof(frmAddonsNewUI).GetField("txtHomePage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
                oSetHomePage.Checked = true;
                oHomePage.Text = "apply.example";
                Press(oForm, "btnApply_Click");

                Assert.Contains("user_pref(\"browser.startup.homepage\", \"http://apply.example\");", File.ReadAllText(Path.Combine(sFirefoxProfile, "prefs.js")));
                Assert.Equal("http://apply.example", new cInternetExplorer().GetStartPageUrl());
            }
            finally
            {
                CloseAll(oForm);
            }
        }

        [Fact]
        public void ApplySwitchesOffAndOnAsTheCodeGoes_KeepsItsDatabaseEncrypted()
        {
            // (Chrome's backup and removal stop at a profile whose Preferences is not JSON.)
            File.Delete(Path.Combine(sLocal, "Google", "Chrome", "User Data", "Profile 1", "Preferences"));
            string sPrefs = Path.Combine(sFirefoxProfile, "prefs.js");
            string[] asBackupsBefore = Directory.GetFiles(cBrowserCleanerGlobal.sRegistryBackupPath);
            // (reg.exe from the current directory, as in HelperObjectKeyIsExportedAndImportedBackByRegExe.)
            string sOldDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            frmAddonsNewUI oForm = OpenForm();
            try
            {
                TreeView oTree = Tree(oForm);
                Node(oTree, enumBrowser.GoogleChrome, enumAddonType.AddonTypeExtension, "Chrome Helper One").Checked = false;
                Node(oTree, enumBrowser.Firefox, enumAddonType.AddonTypePlugin, "Test Player").Checked = false;
                Node(oTree, enumBrowser.InternetExplorer, enumAddonType.AddonTypeBho, "Test Helper Object").Checked = false;
                Press(oForm, "btnApply_Click");
                WinFormsPosting.WaitFor(() => oTree.Nodes.Count != 0);

                Assert.DoesNotContain("Chrome Helper One", File.ReadAllText(Path.Combine(sChromeProfile, "Preferences")));
                Assert.Contains("user_pref(\"plugin.state.nptestplayer\", 0);", File.ReadAllText(sPrefs));
                Assert.Null(Registry.LocalMachine.OpenSubKey(BHO_KEY));
                Assert.Contains(Directory.GetFiles(cBrowserCleanerGlobal.sRegistryBackupPath).Except(asBackupsBefore), f => File.ReadAllText(f).IndexOf("[HKEY_LOCAL_MACHINE\\" + BHO_KEY + "]", StringComparison.OrdinalIgnoreCase) >= 0);
                // Its database is read with the program's password only.
                foreach (string sPassword in new[] { string.Empty, cBrowserCleanerGlobal.m_DatabasePassword })
                    using (cData oData = new cData { DatabasePath = cBrowserCleanerGlobal.sDatabasePath, DatabaseName = cBrowserCleanerGlobal.sDatabaseName, Password = sPassword })
                        Assert.Equal(sPassword.Length > 0, oData.OpenDatabase() && oData.IsTableExists(cLink.ReadOnlyTableName));
                // The statements that store a removed add-on's row are hidden strings, so the
                // removed ones are not listed again; the plugin is listed off and goes on again.
                Assert.Empty(oTree.Nodes.Find("Chrome Helper One", true).Concat(oTree.Nodes.Find("Test Helper Object", true)));
                TreeNode oPlugin = Node(oTree, enumBrowser.Firefox, enumAddonType.AddonTypePlugin, "Test Player");
                Assert.False(oPlugin.Checked);
                oPlugin.Checked = true;
                Press(oForm, "btnApply_Click");
                WinFormsPosting.WaitFor(() => oTree.Nodes.Count != 0);
                Assert.Contains("user_pref(\"plugin.state.nptestplayer\", 2);", File.ReadAllText(sPrefs));
                Assert.True(Node(oTree, enumBrowser.Firefox, enumAddonType.AddonTypePlugin, "Test Player").Checked);
            }
            finally
            {
                CloseAll(oForm);
                Environment.CurrentDirectory = sOldDirectory;
                foreach (string sFile in Directory.GetFiles(cBrowserCleanerGlobal.sRegistryBackupPath).Except(asBackupsBefore))
                    File.Delete(sFile);
            }
        }

        [Fact]
        public void HelperObjectKeyIsExportedAndImportedBackByRegExe()
        {
            string sBackup = Path.Combine(sTemp, "bho.reg");
            // reg.exe is started by name from the current directory: the stand-in of stubs/reg
            // beside the program.
            string sOldDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                // The id as the list gives it.
                string sId = ListAll().IEAddonList["test helper object_bho"][0].Id;
                cInternetExplorer oIE = new cInternetExplorer();
                Assert.True(oIE.BackupBho(sId, sBackup));
                Assert.True(oIE.DeleteBho(sId));
                Assert.DoesNotContain("test helper object_bho", ListAll().IEAddonList.Keys);

                Assert.True(oIE.RestoreRegistryItem(sBackup));
                Assert.Contains("test helper object_bho", ListAll().IEAddonList.Keys);
                using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(BHO_KEY))
                    Assert.Equal("1", oKey.GetValue("NoExplorer"));
                Assert.False(File.Exists(sBackup));
            }
            finally
            {
                Environment.CurrentDirectory = sOldDirectory;
            }
        }
    }
}
