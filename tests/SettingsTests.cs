/*
 * Runs the program's settings code against real storage: the settings database behind
 * cScanSettings, registry values written by cRegistrySettings, language strings from INI files,
 * Task Scheduler tasks, the single-instance check, password-protected archives and the cIniFile
 * wrapper. The constructor points XDG_CONFIG_HOME and XDG_DATA_HOME at subfolders of a new temp
 * folder and clears cGlobal's cached static settings through reflection. Dispose clears them
 * again, restores both variables, removes the product's registry subtree in both hives and deletes
 * the folder. Many tests read and write cGlobal statics such as oScanParams and DATABASE_VERSION,
 * so each relies on ResetGlobalSettings having run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Data;
using ScanEngine.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings issue: INI files, settings database, scan history, language strings,
    /// scheduled tasks and the single-instance guard, through the program's own classes. Each test
    /// gets its own application-data folders (XDG_CONFIG_HOME, XDG_DATA_HOME) and removes them.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives the GUID as 32 hex digits without hyphens, so every instance gets
        /// its own folder and runs cannot share files.
        /// </summary>
        private readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "settingstests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured when the instance is created, before the constructor body changes the variable;
        /// null when unset, and writing null back in Dispose removes the variable again.
        /// </summary>
        private readonly string m_sOldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string m_sOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public SettingsTests()
        {
            Directory.CreateDirectory(m_sTemp);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(m_sTemp, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_sTemp, "data"));
            // Runs after the variables change, so the next read of cGlobal.oScanSettings or
            // cGlobal.oScanParams builds a new object instead of reusing one from an earlier test.
            ResetGlobalSettings();
        }

        public void Dispose()
        {
            // Clears the cached objects before the folder they may point into is deleted below.
            ResetGlobalSettings();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_sOldConfig);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_sOldData);
            // Passing false makes DeleteSubKeyTree return quietly when a test never created the
            // key.
            Registry.CurrentUser.DeleteSubKeyTree(cGlobal.VersionIndependentCommonRegKeyNoHive, false);
            Registry.LocalMachine.DeleteSubKeyTree(cGlobal.VersionIndependentCommonRegKeyNoHive, false);
            // Recursive, so the databases, logs, archives and INI files the tests create go with
            // the folder.
            Directory.Delete(m_sTemp, true);
        }

        /// <summary>cGlobal keeps one settings object and one scan-parameter set; each test starts afresh.</summary>
        private static void ResetGlobalSettings()
        {
            // The strings must match cGlobal's private static field names exactly; if one is
            // renamed GetField returns null, SetValue throws, and every test fails in its
            // constructor.
            foreach (string sField in new[] { "m_oScanSettings", "m_oScanParams", "m_oRegSettings" })
                typeof(cGlobal).GetField(sField, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        private static string OutputFile(string sName)
        {
            // Resolves a file beside the test assembly; used for the INI fixtures and for the
            // folder the scheduler tests run schtasks from.
            return Path.Combine(Path.GetDirectoryName(typeof(SettingsTests).Assembly.Location), sName);
        }

        [Fact]
        public void GeneralSettings_SavedAndReadBack()
        {
            var oSettings = new cScanSettings();
            // Checks the defaults before anything is saved: AutoScan off, AutoUpdate on.
            Assert.False(oSettings.AutoScan);
            Assert.True(oSettings.AutoUpdate);
            oSettings.AutoScan = true;
            oSettings.AutoUpdate = false;
            oSettings.AutoLaunch = true;
            oSettings.ScanCompressedFile = true;
            oSettings.ExitOnClose = false;
            oSettings.LanguagePref = 12;
            oSettings.AutoSendLogs = true;
            oSettings.ProductMessages = false;
            Assert.True(oSettings.SaveGeneralSettings());
            // the second save updates the one row
            oSettings.ExitOnClose = true;
            Assert.True(oSettings.SaveGeneralSettings());

            // A second object proves the values came from storage and not from oSettings' fields.
            var oRead = new cScanSettings();
            oRead.ShowGeneralSettings();
            Assert.True(oRead.AutoScan);
            Assert.False(oRead.AutoUpdate);
            Assert.True(oRead.AutoLaunch);
            Assert.True(oRead.ScanCompressedFile);
            Assert.True(oRead.ExitOnClose);
            // Reading the settings also copies ExitOnClose into this cGlobal flag, and it is true
            // here because of the second save.
            Assert.True(cGlobal.ALLOW_APPLICATION_TO_CLOSE);
            Assert.Equal(12, oRead.LanguagePref);
            Assert.True(oRead.AutoSendLogs);
            Assert.False(oRead.ProductMessages);
            // One row after two saves shows SaveGeneralSettings updates the row it made instead of
            // adding another.
            Assert.Single(oRead.ShowGeneralSettingsAsDataSet().Tables[0].Rows);
            // the language goes to the registry with the default code when none is set
            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(cGlobal.VersionIndependentCommonRegKeyNoHive + cGlobal.PRODUCT_REG_KEY2))
                Assert.Equal(cGlobal.DB_SQL_DEFAULT, oKey.GetValue(cGlobal.PRODUCT_REG_KEY_NAME5));
        }

        [Fact]
        public void CustomScanSettingsAndItems_SavedAndReadBack()
        {
            var oSettings = new cScanSettings();
            // The custom scan values live on the shared cGlobal.oScanParams, not on oSettings;
            // SaveCustomScanSettings reads them from there.
            cGlobal.oScanParams.ScanType = cEnums.eScanType.CustomScan;
            cGlobal.oScanParams.ScanFileSystem = true;
            cGlobal.oScanParams.ScanRegistry = false;
            cGlobal.oScanParams.ScanCookies = true;
            cGlobal.oScanParams.ScanMemory = false;
            cGlobal.oScanParams.ScanWindowsSettings = true;
            // The apostrophe in the first path checks that the text is quoted correctly when it
            // goes into the database.
            cGlobal.oScanParams.CustomScanItems = new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(@"C:\Users\it's me", 1), new KeyValuePair<string, int>(@"D:\Data", 0) };
            Assert.True(oSettings.SaveCustomScanSettings());
            // saved again, the one settings row is updated and the item list replaced
            cGlobal.oScanParams.ScanRegistry = true;
            // Dropping the D:\Data item means the read-back list must hold only the first item,
            // which shows the save replaces the stored list instead of adding to it.
            cGlobal.oScanParams.CustomScanItems.RemoveAt(1);
            Assert.True(oSettings.SaveCustomScanSettings());

            ResetGlobalSettings();
            // A rebuilt parameter set starts as DeepScan, so CustomScan seen after the load below
            // can only have come from the database.
            Assert.Equal(cEnums.eScanType.DeepScan, cGlobal.oScanParams.ScanType);
            new cScanSettings().GetCustomScanSettings();
            Assert.Equal(cEnums.eScanType.CustomScan, cGlobal.oScanParams.ScanType);
            Assert.True(cGlobal.oScanParams.ScanFileSystem);
            Assert.True(cGlobal.oScanParams.ScanRegistry);
            Assert.True(cGlobal.oScanParams.ScanCookies);
            Assert.False(cGlobal.oScanParams.ScanMemory);
            Assert.True(cGlobal.oScanParams.ScanWindowsSettings);
            Assert.Equal(new[] { new KeyValuePair<string, int>(@"C:\Users\it's me", 1) }, cGlobal.oScanParams.CustomScanItems);
        }

        [Fact]
        public void CustomScanSettings_NothingSaved_LeavesTheScanParameters()
        {
            cGlobal.oScanParams.ScanType = cEnums.eScanType.QuickScan;
            // With an empty database nothing is loaded, and the QuickScan set just before stays as
            // it was.
            new cScanSettings().GetCustomScanSettings();
            Assert.Equal(cEnums.eScanType.QuickScan, cGlobal.oScanParams.ScanType);
        }

        [Fact]
        public void ProxySettings_SavedAndReadBack()
        {
            var oSettings = new cScanSettings();
            // Automatic proxy detection is on by default.
            Assert.True(oSettings.AutoDetectIESettings);
            // The arguments are use-proxy, auto-detect, address, port, use-authentication, user
            // name and password, as the read-back below shows; the second call overwrites the
            // first.
            Assert.True(oSettings.SetInternetSettings(true, false, "10.0.0.8", 8080, false, "", ""));
            Assert.True(oSettings.SetInternetSettings(true, false, "127.0.0.1", 3128, true, "proxyuser", "pa'ss"));

            // No load call is made, so the constructor itself reads the stored proxy settings.
            var oRead = new cScanSettings();
            Assert.True(oRead.UseProxy);
            Assert.False(oRead.AutoDetectIESettings);
            Assert.Equal("127.0.0.1", oRead.IPAddress);
            Assert.Equal(3128, oRead.Port);
            Assert.True(oRead.UseAuthenication);
            Assert.Equal("proxyuser", oRead.UserName);
            // The apostrophe in the password checks the same quoting as the custom scan path.
            Assert.Equal("pa'ss", oRead.Passoword);
            WebProxy oProxy = oRead.LoadProxySettings();
            Assert.Equal(new Uri("http://127.0.0.1:3128/"), oProxy.Address);
            Assert.Equal("pa'ss", ((NetworkCredential)oProxy.Credentials).Password);

            // with the proxy off, the system's default proxy is used
            oRead.SetInternetSettings(false, true, "", 0, false, "", "");
            // Only the address is compared, since the system default proxy differs from machine to
            // machine.
            Assert.NotEqual(new Uri("http://127.0.0.1:3128/"), oRead.LoadProxySettings().Address);
        }

        [Fact]
        public void ShieldSettingsAndEvents_SavedListedAndDeleted()
        {
            var oSettings = new cScanSettings();
            // Each shield type is set twice; only the last value of each should remain.
            Assert.True(oSettings.SetShieldSettings(cEnums.eShieldType.HostFileMonitor, true));
            Assert.True(oSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, false));
            Assert.True(oSettings.SetShieldSettings(cEnums.eShieldType.HostFileMonitor, false));
            Assert.True(oSettings.SetShieldSettings(cEnums.eShieldType.IEHomePageMonitor, true));
            var oDb = new cSQliteFunction();
            // Opens the settings database directly to inspect the raw shield rows.
            oDb.CreateConnection(Path.Combine(new CUtils().getAppDataApplicationPath(), cGlobal.SCAN_SETTING_DB_NAME));
            var rows = oDb.SelectData(cGlobal.DB_SQL_SHIELD_SETTINGS_SELECT).Tables[0].Rows.Cast<System.Data.DataRow>().ToDictionary(r => Convert.ToInt32(r["RTPType"]), r => Convert.ToInt32(r["Status"]));
            // One row per type: HostFileMonitor is stored as RTPType 0 with Status 0,
            // IEHomePageMonitor as 1 with Status 1, matching the last call for each.
            Assert.Equal(new Dictionary<int, int> { { 0, 0 }, { 1, 1 } }, rows);
            // the program is not registered, so the shields stay off whatever is stored
            Assert.False(oSettings.IEHomeScanEnabled);

            // The path is stored lower-cased, which is why the lookups below use the lower-case
            // form.
            oSettings.AddShieldEvent(cEnums.eShieldType.HostFileMonitor, 1, @"C:\Windows\System32\drivers\etc\HOSTS");
            oSettings.AddShieldEvent(cEnums.eShieldType.IEHomePageMonitor, 0, "http://localhost:8080/start");
            var oRead = new cScanSettings();
            // A new object loads both events, so AddShieldEvent writes them through at once.
            Assert.Equal(2, oRead.ShieldEventList.Count);
            Assert.Contains(oRead.ShieldEventList, x => x.ShieldType == cEnums.eShieldType.HostFileMonitor && x.Allowed == 1 && x.Path == @"c:\windows\system32\drivers\etc\hosts");

            // Removes the event from the loaded list and from the database; the fresh object on
            // the next line checks the database side.
            oRead.DeleteShieldEvent(cEnums.eShieldType.HostFileMonitor, @"c:\windows\system32\drivers\etc\hosts");
            Assert.Single(oRead.ShieldEventList);
            Assert.Equal(cEnums.eShieldType.IEHomePageMonitor, new cScanSettings().ShieldEventList.Single().ShieldType);
            // the shield screen's events are those stored under the shield's labels
            oDb.insertData(cGlobal.DB_TABLE_SHIELD_EVENTS, new[] { "ShieldType", "Allowed", "Path" }, new byte[] { 2, 2, 1 }, new[] { "1", "1", cResourceManager.LoadString("oMessageIESettingsHomePage") });
            // The inserted row and the localhost event are both IEHomePageMonitor events, yet only
            // one row comes back: GetShieldEvents keeps the rows whose path is the shield's
            // localized label.
            Assert.Single(oRead.GetShieldEvents(cEnums.eShieldType.IEHomePageMonitor).Tables[0].Rows);
        }

        [Fact]
        public void ScanHistory_SavedListedAndDeleted()
        {
            cGlobal.DATABASE_VERSION = 42;
            var oSettings = new cScanSettings();
            // An empty history gives a details object with FoundItem 0 instead of failing.
            Assert.Equal(0, oSettings.ShowLastScanLogDetails().FoundItem);
            // The same log name is saved twice: its fixed counts 2 and 1 add up to 3, and it stays
            // one row.
            oSettings.SaveLastScanLogDetails("scan1", 5, 2, false, 3, 100, "00:01:00");
            oSettings.SaveLastScanLogDetails("scan1", 5, 1, false, 3, 150, "00:02:00");
            oSettings.SaveLastScanLogDetails("scan2", 7, 0, false, 2, 300, "00:03:00");

            cLastScanLogDetails oLast = oSettings.ShowLastScanLogDetails();
            // The last details are those of the latest save, scan2, with 7 found, 300 scanned and
            // 00:03:00 elapsed.
            Assert.Equal(7, oLast.FoundItem);
            Assert.Equal(300, oLast.ObjectScanned);
            Assert.Equal("00:03:00", oLast.TimeElapsed);
            // Logs are looked up by full path: the user log folder, the scan name and the
            // program's log extension.
            string sLog1 = Path.Combine(new CUtils().getUserAppDataLogPath(), "scan1" + cGlobal.LOG_FILE_EXTENTION);
            // saving the same log again adds to its fixed count
            Assert.Equal(3, oSettings.ShowScanLogDetails(sLog1).CurrentFixedCount);
            // Two rows, scan1 and scan2, because the repeat save of scan1 changed its row.
            Assert.Equal(2, oSettings.ShowAllLogDetails().Tables[0].Rows.Count);

            // A file is written first so that DeleteLog has a file to remove as well as the
            // history row.
            File.WriteAllText(sLog1, "log");
            Assert.True(oSettings.DeleteLog(sLog1));
            Assert.False(File.Exists(sLog1));
            Assert.Equal("scan2", Path.GetFileNameWithoutExtension(oSettings.ShowAllLogDetails().Tables[0].Rows.Cast<System.Data.DataRow>().Single()["LogFilePath"].ToString()));
            // deleting a log that is not there changes nothing
            Assert.True(oSettings.DeleteLog(Path.Combine(m_sTemp, "never-saved.log")));
            Assert.Single(oSettings.ShowAllLogDetails().Tables[0].Rows);
        }

        [Fact]
        public void ScanHistory_KeepsTheNewestTwenty()
        {
            var oSettings = new cScanSettings();
            // Twenty-two saves, numbered 1 to 22, so two are over the limit.
            for (int i = 1; i <= 22; i++)
                oSettings.SaveLastScanLogDetails("scan" + i, i, 0, true, 1, i, "00:00:01");
            var rows = oSettings.ShowAllLogDetails().Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => Path.GetFileNameWithoutExtension(r["LogFilePath"].ToString())).ToList();
            Assert.Equal(20, rows.Count);
            // The first two saves, the oldest, are the ones dropped.
            Assert.DoesNotContain("scan1", rows);
            Assert.DoesNotContain("scan2", rows);
        }

        [Fact]
        public void RegistrySettings_SaveSettingsPersistsLicenceAndLastScan()
        {
            cGlobal.DATABASE_VERSION = 42;
            // Uses the shared cGlobal.oScanSettings, the object SaveSettings reads the last scan
            // from.
            cGlobal.oScanSettings.SaveLastScanLogDetails("scan1", 4, 1, true, 2, 10, "00:00:05");
            // SaveSettings writes the registration state, the install path and the last scan
            // values to the registry.
            new cRegistrySettings().SaveSettings();

            var oRead = new cGlobal.cRegistrationDetails();
            Assert.False(oRead.IsRegistered);
            Assert.False(oRead.IsExpired);
            Assert.Equal(0, oRead.TrialCleanItemCount);
            // The -1 default tells a missing value apart from the 0 that SaveSettings writes when
            // the program is not registered.
            Assert.Equal(0, Convert.ToInt32(cGlobal.GetUserAppDataRegistryValue(cRegistrySettings.REGSTR_REGVER, -1)));
            Assert.Equal(Application.StartupPath, cGlobal.GetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_INSTALLEDPATH));
            // The last scan's found count, 4, and fixed count, 1, are stored as strings.
            Assert.Equal("4", cGlobal.GetUserAppDataRegistryValue(cRegistrySettings.REGSTR_LAST_SCAN_RESULTS));
            Assert.Equal("1", cGlobal.GetUserAppDataRegistryValue(cRegistrySettings.REGSTR_LAST_ERRS_FIXED));
            // the scan time as a SYSTEMTIME: the year in the first two bytes
            var scanTime = (byte[])cGlobal.GetUserAppDataRegistryValue(cRegistrySettings.REGSTR_CUR_SCAN_TIME);
            Assert.Equal(16, scanTime.Length);
            // A SYSTEMTIME is eight 16-bit fields, 16 bytes, with the year first in little-endian
            // order.
            Assert.Equal(DateTime.Now.Year, BitConverter.ToUInt16(scanTime, 0));

            // without a signature database the last-scan values are taken out again
            cGlobal.DATABASE_VERSION = 0;
            new cRegistrySettings().SaveSettings();
            Assert.Null(cGlobal.GetUserAppDataRegistryValue(cRegistrySettings.REGSTR_LAST_SCAN_RESULTS));
        }

        [Fact]
        public void ContextMenuEntry_StartsTheProgramByItsQuotedPath()
        {
            var oSettings = new cScanSettings();
            oSettings.AddInWindowsContextMenu();
            try
            {
                // The entry sits in the classes root under the legacy key, with a verb named after
                // the product description.
                using (RegistryKey oKey = Registry.ClassesRoot.OpenSubKey(cGlobal.PRODUCT_ASOSP_LEGACY_REG_KEY + @"\Scan with " + cGlobal.GetProductNameFromDesc() + @"\command"))
                    Assert.Equal("\"" + Application.ExecutablePath + "\" \"%1\"", oKey.GetValue(string.Empty));
            }
            finally
            {
                // Runs even when the assertion fails, so the test never leaves the menu entry
                // behind.
                oSettings.RemoveFromWindowsContextMenu();
            }
        }

        [Fact]
        public void LanguageStrings_LoadedFromTheIniFiles()
        {
            // Both tables are cleared so that only strings from this load can match.
            cGlobal.dResStrings = new Dictionary<string, string>();
            cGlobal.dCategoryStrings = new Dictionary<string, KeyValuePair<string, string>>();
            string sCategory = Path.Combine(Application.StartupPath, "Category.ini");
            // Category.ini is read from the program's startup folder only; it is copied there only
            // when missing and deleted afterwards only if this test copied it, so an existing file
            // stays.
            bool bCopied = !File.Exists(sCategory);
            if (bCopied)
                File.Copy(OutputFile("Category.ini"), sCategory);
            try
            {
                var oManager = new cResourceManager(new cLanguageSettings("en", "EN", "English", OutputFile("English.ini"), "", 12, (int)cEnums.LanguageIdentifier.Lang_English, null, ""));
                Assert.True(oManager.LoadStringsFromIni());
                Assert.Equal("Connection error", cResourceManager.LoadString("connection_error"));
                // Strings can also be looked up by number.
                Assert.Equal("The scan schedule was saved.", cResourceManager.LoadString(191));
                // A key that is not in the file comes back as the key in upper case, not as an
                // empty string.
                Assert.Equal("NO_SUCH_STRING", cResourceManager.LoadString("No_Such_String"));
                Assert.True(oManager.LoadCategoryFromIni());
                // Categories are keyed by their number as a string and hold a name and description
                // pair.
                Assert.Equal(new KeyValuePair<string, string>("Adware", "Shows unwanted advertisements"), cGlobal.dCategoryStrings["1"]);
            }
            finally
            {
                if (bCopied)
                    File.Delete(sCategory);
                cGlobal.dResStrings = new Dictionary<string, string>();
                cGlobal.dCategoryStrings = new Dictionary<string, KeyValuePair<string, string>>();
            }
        }

        [Fact]
        public void ScheduledScan_CreatedAppliedEnabledDisabledAndDeleted()
        {
            var oScheduler = new cTaskScheduler();
            var ts = new TaskService();
            // CreateSchedule takes its start time from this static field; one hour ahead keeps the
            // first run in the future.
            cTaskScheduler.timePicker = DateTime.Now.AddHours(1);

            var oDaily = new cTaskScheduler.TriggerSettings { b_Daily = true };
            TaskDefinition tdDaily = ts.NewTask();
            // CreateSchedule adds the trigger to the definition passed by reference and does not
            // register it.
            Assert.True(oScheduler.CreateSchedule(ref oDaily, ref tdDaily));
            // The test adds the action itself, since Task Scheduler will not register a task that
            // has none.
            tdDaily.Actions.Add(new ExecAction("AdvancedSystemProtector.exe", "-quick", null));
            ts.RootFolder.RegisterTaskDefinition(cGlobal.GetSchedulerName(), tdDaily);

            // iWeekCount carries the day flags, here Monday and Friday OR'ed into one mask, which
            // the trigger must keep.
            var oWeekly = new cTaskScheduler.TriggerSettings { b_Weekly = true, iWeekCount = (int)(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday) };
            TaskDefinition tdWeekly = ts.NewTask();
            Assert.True(oScheduler.CreateSchedule(ref oWeekly, ref tdWeekly));
            Assert.Equal(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, ((WeeklyTrigger)tdWeekly.Triggers[0]).DaysOfWeek);

            Task oTask = ts.GetTask(cGlobal.GetSchedulerName());
            Assert.Equal(TaskTriggerType.Daily, oTask.Definition.Triggers[0].TriggerType);
            // The registered daily task's next run falls at the time of day set in timePicker.
            Assert.Equal(cTaskScheduler.timePicker.TimeOfDay, oTask.NextRunTime.TimeOfDay);

            // a postponed scan is one run, the given minutes from now
            Assert.True(oScheduler.ApplySchedule(30, "-postpone"));
            Task oPostpone = ts.GetTask(cGlobal.GetSchedulerName() + "Postpone");
            Assert.Equal(TaskTriggerType.Time, oPostpone.Definition.Triggers[0].TriggerType);
            // The range allows for the time between the call and the check.
            Assert.InRange(oPostpone.NextRunTime, DateTime.Now.AddMinutes(28), DateTime.Now.AddMinutes(31));
            Assert.Equal("-postpone", ((ExecAction)oPostpone.Definition.Actions[0]).Arguments);

            // enabling and disabling goes through schtasks, which the program starts from its folder
            string sOldDirectory = Environment.CurrentDirectory;
            // The program starts schtasks without a folder, so the working directory is switched
            // to the test output folder where it is found; the finally block puts it back.
            Environment.CurrentDirectory = Path.GetDirectoryName(OutputFile("schtasks.exe"));
            try
            {
                Assert.True(oScheduler.EnableORDisableSchedule(false, cGlobal.GetSchedulerName()));
                // schtasks runs as a separate process, so the state is polled instead of read
                // once.
                Assert.True(WaitFor(() => ts.GetTask(cGlobal.GetSchedulerName()).State == TaskState.Disabled));
                Assert.True(oScheduler.EnableORDisableSchedule(true, cGlobal.GetSchedulerName()));
                Assert.True(WaitFor(() => ts.GetTask(cGlobal.GetSchedulerName()).Enabled));
            }
            finally
            {
                Environment.CurrentDirectory = sOldDirectory;
            }

            Assert.True(oScheduler.DeleteSchedule(cGlobal.GetSchedulerName()));
            // DeleteSchedule removes only the named task; the postpone task is still registered,
            // as the next check shows.
            Assert.Null(ts.GetTask(cGlobal.GetSchedulerName()));
            Assert.NotNull(ts.GetTask(cGlobal.GetSchedulerName() + "Postpone"));
            // deleting a schedule that does not exist is not an error
            Assert.True(oScheduler.DeleteSchedule("NoSuchSchedule"));
        }

        private static bool WaitFor(Func<bool> condition)
        {
            // Up to 100 checks 100 ms apart, about 10 seconds, before giving up.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            // Checks once more, so a condition that came true during the last sleep still counts.
            return condition();
        }

        [Fact]
        public void SingleInstance_SecondStartSeesTheFirst()
        {
            // No other instance is seen before Start is called; after it, the check sees this
            // process.
            Assert.False(WinSingleInstance.isApplicationRunning());
            Assert.True(WinSingleInstance.Start());
            Assert.True(WinSingleInstance.isApplicationRunning());
        }

        // Archives (the quarantine and the browser cleaner's backups rest on them), through the Xceed stand-in.
        [Fact]
        public void ZipArchive_WrittenAndReadWithItsPassword()
        {
            string sSource = Path.Combine(m_sTemp, "source"), sZip = Path.Combine(m_sTemp, "q.zip"), sOut = Path.Combine(m_sTemp, "out");
            Directory.CreateDirectory(Path.Combine(sSource, "sub"));
            File.WriteAllText(Path.Combine(sSource, "a.txt"), "first");
            File.WriteAllText(Path.Combine(sSource, "sub", "b.reg"), "second");
            var oZip = new cXceedZip();
            var progress = new List<int>();
            oZip.ZipProgress += (sender, e) => progress.Add(e.Progress);
            // The archive holds a file at the top and one in a subfolder, both protected by the
            // password.
            Assert.True(oZip.CreateArchive(sZip, sSource, "s3cret"));

            // a wrong password reads nothing
            Assert.False(oZip.ExtractArchive(sZip, sOut, "*.*", "wrong"));
            Assert.True(oZip.ExtractArchive(sZip, sOut, "*.*", "s3cret"));
            // Both files come back with their folder layout and contents.
            Assert.Equal("first", File.ReadAllText(Path.Combine(sOut, "a.txt")));
            Assert.Equal("second", File.ReadAllText(Path.Combine(sOut, "sub", "b.reg")));
            // Only the last value the progress event reported is checked.
            Assert.Equal(11, progress.Last());

            // a file moved out of the archive is no longer in it
            File.Delete(Path.Combine(sOut, "a.txt"));
            // The first call restores a.txt from the archive; the same call made again fails
            // because the first took the entry out.
            Assert.True(oZip.ExtractArchiveFiles(sZip, sOut, "", "a.txt", "s3cret", false, true));
            Assert.Equal("first", File.ReadAllText(Path.Combine(sOut, "a.txt")));
            Assert.False(oZip.ExtractArchiveFiles(sZip, sOut, "", "a.txt", "s3cret", false, true));
        }

        // The INI rules every INI job rests on (kernel32 functions, mapped to the native stand-in).
        [Fact]
        public void IniFile_WritesReadsListsAndDeletes_AsWindowsDoes()
        {
            var oIni = new cIniFile(Path.Combine(m_sTemp, "t.ini"));
            oIni.IniWriteValue("Update", "URL", "http://localhost:8080/a");
            oIni.IniWriteValue("Update", "DBCount", " 2 ");
            oIni.IniWriteValue("DB0", "Version0", "\"7\"");

            // Section and key names are matched without regard to case.
            Assert.Equal("http://localhost:8080/a", oIni.IniReadValue("UPDATE", "url"));
            // Spaces around a value are dropped when it is read.
            Assert.Equal("2", oIni.IniReadValue("Update", "DBCount"));
            // Double quotes around a value are dropped on read as well.
            Assert.Equal("7", oIni.IniReadValue("DB0", "Version0"));
            // A missing key reads as an empty string, not null.
            Assert.Equal("", oIni.IniReadValue("Update", "Missing"));
            // Section and key names come back in the order they were first written.
            Assert.Equal(new[] { "Update", "DB0" }, oIni.GetSectionNames());
            Assert.Equal(new[] { "URL", "DBCount" }, oIni.IniReadSections("update"));
            Assert.Equal("7", oIni.GetSectionValues("DB0")["Version0"]);

            // Writing a null value deletes the key, and writing a null key deletes the whole
            // section.
            oIni.IniWriteValue("Update", "URL", null);
            Assert.Equal(new[] { "DBCount" }, oIni.GetSectionKeys("Update"));
            oIni.IniWriteValue("DB0", null, null);
            Assert.Equal(new[] { "Update" }, oIni.GetSectionNames());
        }

        [Fact]
        public void IniFile_MissingFileOrSection_GivesNothing()
        {
            // The file is never created, so each call below must cope with it being absent.
            var oIni = new cIniFile(Path.Combine(m_sTemp, "none.ini"));
            Assert.Equal("", oIni.IniReadValue("LANG", "KEY"));
            Assert.Empty(oIni.GetSectionNames());
            Assert.Empty(oIni.GetSectionValuesAsList("LANG"));
            // A null section name also gives an empty list instead of an exception.
            Assert.Empty(oIni.GetSectionValuesAsList(null));
        }
    }
}
