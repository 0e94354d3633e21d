/*
 * Runs the scan engine end to end against a freshly unpacked signature database. Each test makes
 * files, registry keys or a process under its own temp folder and registry key, and adds matching
 * rows to the spyware database through ExecuteOnDatabase and AddSignature. It then limits the
 * engine to one area with OnlyAreas and runs LoadPrerequisites, InitializeScan and LoadResults in
 * that order through Scan, before reading DFinalResultList. In every test the signature rows are
 * inserted only after NewEngine has unpacked the database. The archive bytes and the two static
 * cRegistrySections lists are shared by all tests, so the constructor and Dispose restore them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The scan engine's jobs, driven as the scanner screen drives cScanEngine: ExtractDatabase,
    /// LoadPrerequisites, InitializeScan, the events, LoadResults and DFinalResultList. Each test
    /// unpacks the shipped signature database afresh and adds the signatures of what it makes.
    /// </summary>
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// Content written into the test files; the shipped database reports it under EICAR_NAME
        /// and finds it by content (Md5 type), not by path.
        /// </summary>
        private const string EICAR = @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*";
        /// <summary>
        /// Key under which DFinalResultList groups finds of that content.
        /// </summary>
        private const string EICAR_NAME = "EICAR-Test-File";

        // ExtractDatabase deletes the archive beside the program once unpacked: it is kept here
        // and put back before and after each test.
        private static readonly string s_ArchivePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
        /// <summary>
        /// Read once, when the class is first used, before any test can delete the archive; if the
        /// archive is missing from the output folder, the class cannot load at all.
        /// </summary>
        private static readonly byte[] s_Archive = File.ReadAllBytes(s_ArchivePath);

        private readonly string m_sDir;
        /// <summary>
        /// xunit makes a new instance for each test, so this random eight-hex-digit suffix gives
        /// every test its own key under HKEY_CURRENT_USER, which Dispose removes.
        /// </summary>
        private readonly string m_sRegKey = @"software\aspenginetest_" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public EngineTests()
        {
            // A separate temp folder per test instance, deleted with all its contents in Dispose.
            m_sDir = Path.Combine(Path.GetTempPath(), "aspengine_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(m_sDir);
            // Puts the archive back in case an earlier test's ExtractDatabase deleted it.
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            // These static lists live across tests, and the Windows-settings test adds entries to
            // lstRegDetails, so they are emptied before and after each test.
            cRegistrySections.lstRegDetails.Clear();
            cRegistrySections.lstErrorRegDetails.Clear();
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
            // Passing false means no exception when the test never created the key.
            Registry.CurrentUser.DeleteSubKeyTree(m_sRegKey, false);
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            cRegistrySections.lstRegDetails.Clear();
            cRegistrySections.lstErrorRegDetails.Clear();
        }

        #region Helpers

        /// <summary>
        /// Writes text under the test folder, creating any parent folders first, and returns the
        /// full path.
        /// </summary>
        private string MakeFile(string sRelativePath, string sContent)
        {
            string sPath = Path.Combine(m_sDir, sRelativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllText(sPath, sContent);
            return sPath;
        }

        /// <summary>
        /// A new engine with the shipped database unpacked, as ucScanner.StartScan does first.
        /// </summary>
        private static cScanEngine NewEngine()
        {
            // Rewritten here too because a test can call NewEngine twice and the first
            // ExtractDatabase deletes the archive; the second engine would otherwise find nothing
            // to unpack and DatabaseNew would be false.
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            cScanEngine oEngine = new cScanEngine();
            Assert.True(oEngine.ExtractDatabase());
            Assert.True(oEngine.DatabaseNew);
            return oEngine;
        }

        private static void ExecuteOnDatabase(string sSql, params object[] arrValues)
        {
            // Opens the Spyware database in the folder CUtils reports, runs one statement and
            // closes the connection; the values bind by position to @p0, @p1 and so on.
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(new CUtils().GetDatabasePath(), EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware))))
            using (SQLiteCommand oCommand = new SQLiteCommand(sSql, oConnection))
            {
                oConnection.Open();
                for (int i = 0; i < arrValues.Length; i++)
                    oCommand.Parameters.AddWithValue("@p" + i, arrValues[i]);
                oCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A spyware entry with one signature, stored the way cUpdateInstall stores them.
        /// </summary>
        private static void AddSignature(int nId, string sName, cEnums.eDbType eTable, object oSignature)
        {
            // The spyware name is stored encrypted with CUtils.EncryptString; threat level and
            // category are the same fixed values for every added entry.
            ExecuteOnDatabase("INSERT INTO Spyware (SpywareId, ThreatLevel, Category, SpywareName) VALUES (@p0, 2, 1, @p1)", nId, new CUtils().EncryptString(sName));
            // A ulong signature, such as a path hash or content signature, is stored as its eight
            // BitConverter bytes in the machine's byte order. Any other signature must be a
            // string, and it is encrypted.
            object oValue = oSignature is ulong ? (object)BitConverter.GetBytes((ulong)oSignature) : new CUtils().EncryptString((string)oSignature);
            // The table name is the enum member's name, so eDbType.FilePaths writes to table
            // FilePaths; key links the row to its SpywareId.
            ExecuteOnDatabase("INSERT INTO " + eTable + " (key, value) VALUES (@p0, @p1)", nId, oValue);
        }

        /// <summary>
        /// The content signature the scanner library computes for the file.
        /// </summary>
        private static ulong Md5SignatureOf(string sPath)
        {
            // Uses the same scanner-library calculation the engine relies on, so the stored value
            // equals what that library yields for this file.
            ScanDll.cScanFile oScanFile = new ScanDll.cScanFile { FileName = sPath };
            oScanFile.ScanFile();
            return oScanFile.Md5Signature;
        }

        /// <summary>
        /// The path hash of a file or folder as the engine computes it.
        /// </summary>
        private static ulong PathHashOf(string sPath)
        {
            // Lower-cases the path, lets ValidateFilePath rewrite it in place, then hashes its
            // Encoding.Default bytes with Crc64New from a start of 0. These are the same steps the
            // engine takes, so the row matches its lookup.
            string sNormal = sPath.ToLower();
            new cFileCacheManager().ValidateFilePath(ref sNormal);
            return Crc64New.Compute(0, Encoding.Default.GetBytes(sNormal));
        }

        /// <summary>
        /// Turns each scan area on or off as asked; file fixing is always turned off.
        /// </summary>
        private static cScanEngine OnlyAreas(cScanEngine oEngine, bool bFiles, bool bRegistry = false, bool bMemory = false, bool bCookies = false, bool bWindowsSettings = false)
        {
            oEngine.AllowScanFileSystem = bFiles;
            oEngine.AllowScanRegistry = bRegistry;
            oEngine.AllowScanMemory = bMemory;
            oEngine.AllowScanCookies = bCookies;
            oEngine.AllowScanWindowsSettings = bWindowsSettings;
            oEngine.AllowScanFileFix = false;
            return oEngine;
        }

        private static void Scan(cScanEngine oEngine)
        {
            // LoadPrerequisites and InitializeScan must each return true, and LoadResults must
            // follow them, because it fills DFinalResultList.
            Assert.True(oEngine.LoadPrerequisites());
            Assert.True(oEngine.InitializeScan());
            oEngine.LoadResults();
        }

        private static List<string> FoundPaths(cScanEngine oEngine)
        {
            // Flattens every spyware's finds into one lower-cased list of Value_1, the file path
            // for file and memory finds, so paths can be compared without regard to case.
            return oEngine.DFinalResultList.SelectMany(x => x.Value).Select(x => x.Value_1.ToLower()).ToList();
        }

        #endregion

        [Fact]
        public void QuickScanListsTheEicarFileWithItsNameAndThreatLevel()
        {
            string sEicar = MakeFile("quick/eicar.com", EICAR);
            string sClean = MakeFile("quick/readme.txt", "nothing to see");

            cScanEngine oEngine = OnlyAreas(NewEngine(), true);
            oEngine.ScanType = cEnums.eScanType.QuickScan;
            oEngine.QuickScanDirectoryList = new List<string> { Path.Combine(m_sDir, "quick") };
            // The quick-scan folder is also given as the custom path list, so both lists name the
            // same folder.
            oEngine.CustomFilePathList = oEngine.QuickScanDirectoryList.ToArray();
            Scan(oEngine);

            Assert.True(oEngine.DFinalResultList.ContainsKey(EICAR_NAME));
            cFoundItems oItem = oEngine.DFinalResultList[EICAR_NAME].Single();
            Assert.Equal(sEicar.ToLower(), oItem.Value_1.ToLower());
            // Threat level and find type come from the shipped entry; Md5 means the file was
            // matched by content.
            Assert.Equal(1, (int)oItem.ThreatLevel);
            Assert.Equal(cEnums.eDbType.Md5, oItem.FoundType);
            Assert.DoesNotContain(sClean.ToLower(), FoundPaths(oEngine));
            // Exactly one file is counted; the clean readme adds nothing to FileInfectionCount.
            Assert.Equal(1, oEngine.FileInfectionCount);
        }

        [Fact]
        public void DeepAndCustomScansFindByContentPathAndFolder()
        {
            MakeFile("a/eicar.com", EICAR);
            string sListedFile = MakeFile("b/tool.exe", "a harmless file listed by its path");
            string sListedFolder = Path.Combine(m_sDir, "c/badfolder");
            string sInFolder = MakeFile("c/badfolder/payload.txt", "inside a listed folder");
            MakeFile("c/clean.txt", "clean");

            cScanEngine oDeep = OnlyAreas(NewEngine(), true);
            // Entry 2 matches the harmless file by its path hash alone. Entry 3 lists the folder,
            // so files inside it are reported too.
            AddSignature(2, "Test.ListedPath", cEnums.eDbType.FilePaths, PathHashOf(sListedFile));
            AddSignature(3, "Test.ListedFolder", cEnums.eDbType.Folders, PathHashOf(sListedFolder));
            oDeep.ScanType = cEnums.eScanType.DeepScan;
            oDeep.CustomFilePathList = new[] { m_sDir };
            Scan(oDeep);

            // Keys are sorted ordinally, so uppercase "E" comes before "T" and EICAR_NAME is
            // first.
            Assert.Equal(new[] { EICAR_NAME, "Test.ListedFolder", "Test.ListedPath" }, oDeep.DFinalResultList.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.Contains(sInFolder.ToLower(), FoundPaths(oDeep));

            // A custom scan of chosen items: a folder, a file and a folder holding the listed one.
            cScanEngine oCustom = OnlyAreas(NewEngine(), true);
            // Inserted again because the second NewEngine unpacks the database afresh.
            AddSignature(2, "Test.ListedPath", cEnums.eDbType.FilePaths, PathHashOf(sListedFile));
            AddSignature(3, "Test.ListedFolder", cEnums.eDbType.Folders, PathHashOf(sListedFolder));
            oCustom.ScanType = cEnums.eScanType.CustomScan;
            // Folder c holds badfolder, so the folder signature is reached by walking into c,
            // while clean.txt beside it stays unreported.
            oCustom.CustomFilePathList = new[] { Path.Combine(m_sDir, "a"), sListedFile, Path.Combine(m_sDir, "c") };
            Scan(oCustom);

            Assert.Equal(new[] { EICAR_NAME, "Test.ListedFolder", "Test.ListedPath" }, oCustom.DFinalResultList.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.DoesNotContain(Path.Combine(m_sDir, "c/clean.txt").ToLower(), FoundPaths(oCustom));
        }

        [Fact]
        public void RegistryScanFindsAListedKeyAndValue()
        {
            // The key holds one value, so the test can check that a key find brings its values
            // along.
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(m_sRegKey + @"\badkey"))
                oKey.SetValue("inside", "1");
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(m_sRegKey + @"\run"))
            {
                oKey.SetValue("badvalue", "c:\\bad.exe");
                oKey.SetValue("goodvalue", "c:\\good.exe");
            }

            cScanEngine oEngine = OnlyAreas(NewEngine(), false, bRegistry: true);
            // A registry signature is a lower-case string of hive, key and optional value name,
            // joined by "//!!//".
            AddSignature(4, "Test.RegistryKey", cEnums.eDbType.Registry, "hkey_current_user//!!//" + m_sRegKey + @"\badkey");
            AddSignature(5, "Test.RegistryValue", cEnums.eDbType.Registry, "hkey_current_user//!!//" + m_sRegKey + @"\run//!!//badvalue");
            // A malformed entry (no key part) is passed over.
            AddSignature(7, "Test.Malformed", cEnums.eDbType.Registry, "hkey_current_user");
            Scan(oEngine);

            List<cFoundItems> lstKey = oEngine.DFinalResultList["Test.RegistryKey"];
            // The key itself is the parent item with an empty value name; its value "inside" is
            // listed as a further item under the same spyware.
            Assert.Contains(lstKey, x => x.IsParentId && x.Value_2.ToLower() == m_sRegKey + @"\badkey" && x.Value_3 == string.Empty);
            Assert.Contains(lstKey, x => x.Value_3 == "inside");
            cFoundItems oValue = oEngine.DFinalResultList["Test.RegistryValue"].Single();
            Assert.Equal("badvalue", oValue.Value_3);
            Assert.Equal(cEnums.eDbType.Registry, oValue.FoundType);
            // At least three finds: the key, its value and the listed value. More finds would not
            // fail the test.
            Assert.True(oEngine.RegistryInfectionCount >= 3);
            Assert.False(oEngine.DFinalResultList.ContainsKey("Test.Malformed"));
        }

        [Fact]
        public void ExtractDatabaseUnpacksOnlyWhenTheArchiveIsThere()
        {
            cScanEngine oEngine = NewEngine();
            // A successful unpack removes the archive beside the program.
            Assert.False(File.Exists(s_ArchivePath));
            string sDatabase = Path.Combine(new CUtils().GetDatabasePath(), EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware));
            Assert.True(File.Exists(sDatabase));

            // Without an archive there is nothing to unpack: the database in place is kept.
            Assert.True(oEngine.ExtractDatabase());
            // The second call still returns true with nothing to unpack, and DatabaseNew turns
            // false.
            Assert.False(oEngine.DatabaseNew);
            Assert.True(File.Exists(sDatabase));
        }

        [Fact]
        public void MemoryScanFindsARunningProcessWhoseFileIsListed()
        {
            string sProgram = Path.Combine(m_sDir, "aspmem_sleep");
            // A copy of sleep made unique by trailing bytes, so no other running sleep matches it.
            File.WriteAllBytes(sProgram, File.ReadAllBytes("/bin/sleep").Concat(Guid.NewGuid().ToByteArray()).ToArray());
            // The copy needs execute permission before it can be started.
            Process.Start("chmod", "+x " + sProgram).WaitForExit();
            // The process sleeps 30 seconds, long enough for the memory scan to see it; the
            // finally block kills it whatever the outcome.
            Process oProcess = Process.Start(sProgram, "30");
            try
            {
                cScanEngine oEngine = OnlyAreas(NewEngine(), false, bMemory: true);
                // The signature is taken from the file on disk that the running process was
                // started from.
                AddSignature(6, "Test.RunningProgram", cEnums.eDbType.Md5, Md5SignatureOf(sProgram));
                Scan(oEngine);

                cFoundItems oItem = oEngine.DFinalResultList["Test.RunningProgram"].Single();
                Assert.Equal(sProgram.ToLower(), oItem.Value_1.ToLower());
                Assert.Equal(cEnums.eScanArea.Memory, oItem.FoundArea);
                // One process counted in memory, the unique copy started above.
                Assert.Equal(1, oEngine.MemoryInfectionCount);
            }
            finally
            {
                oProcess.Kill();
                oProcess.WaitForExit();
            }
        }

        [Fact]
        public void WindowsSettingsScanReportsTheEntriesWhoseValueIsSet()
        {
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(m_sRegKey + @"\policies\system"))
            {
                // Only DisableTaskMgr is set to 1; DisableRegistryTools is 0, so only the first
                // should be reported.
                oKey.SetValue("DisableTaskMgr", 1);
                oKey.SetValue("DisableRegistryTools", 0);
            }
            // cRegistrySections' own key paths are hidden strings (placeholders here), so the test
            // adds entries of its own beside them.
            cScanEngine oEngine = OnlyAreas(NewEngine(), false, bWindowsSettings: true);
            List<cRegistryDetails> lstFound = new List<cRegistryDetails>();
            // Collects each setting the scan reports through the event; the handler receives the
            // details by ref.
            oEngine.oWinSettingsFoundEventArgs += (int n, ref cRegistryDetails o) => lstFound.Add(o);
            // The hive is given as Registry.CurrentUser.ToString(), the same "HKEY_CURRENT_USER"
            // text the catalogue uses as RootKey.
            cRegistrySections.lstRegDetails.Add(new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Manager, Registry.CurrentUser.ToString(), m_sRegKey + @"\policies\system", string.Empty, "DisableTaskMgr", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None));
            cRegistrySections.lstRegDetails.Add(new cRegistryDetails(cEnums.eWindowsSettingSection.Registry_Tools, Registry.CurrentUser.ToString(), m_sRegKey + @"\policies\system", string.Empty, "DisableRegistryTools", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None));
            // InitializeScan then appends cRegistrySections' own entries and walks them all.
            Scan(oEngine);

            // Every Windows-settings find goes under one spyware name from cRegistrySections;
            // Single confirms the zero-valued entry was not reported.
            cFoundItems oItem = oEngine.DFinalResultList[cRegistrySections.MalwareName_For_WindowsSettings].Single();
            Assert.Equal("DisableTaskMgr", oItem.Value_3);
            Assert.Equal(cEnums.eWindowsSettingSection.Task_Manager, oItem.WindowsSettingSection);
            Assert.Equal(cEnums.eScanArea.WindowsSettings, oItem.FoundArea);
            // One event for the one set entry, matching the single result.
            Assert.Single(lstFound);
        }

        [Fact]
        public void ListedFileInsideAZipIsFoundWhenCompressedFilesAreScanned()
        {
            string sArchive = Path.Combine(m_sDir, "zip/tools.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(sArchive));
            using (ZipArchive oZip = ZipFile.Open(sArchive, ZipArchiveMode.Create))
            using (StreamWriter oWriter = new StreamWriter(oZip.CreateEntry("eicar.com").Open()))
                oWriter.Write(EICAR);

            // Without AllowScanCompressedFiles the zip is not opened, so the same tree yields no
            // finds.
            cScanEngine oOff = OnlyAreas(NewEngine(), true);
            oOff.CustomFilePathList = new[] { Path.Combine(m_sDir, "zip") };
            Scan(oOff);
            Assert.Empty(oOff.DFinalResultList);

            cScanEngine oOn = OnlyAreas(NewEngine(), true);
            oOn.AllowScanCompressedFiles = true;
            oOn.CustomFilePathList = new[] { Path.Combine(m_sDir, "zip") };
            Scan(oOn);
            cFoundItems oItem = oOn.DFinalResultList[EICAR_NAME].Single();
            // The find is reported against the zip file itself rather than the entry inside it,
            // and tagged as a compressed zip.
            Assert.Equal(sArchive.ToLower(), oItem.Value_1.ToLower());
            Assert.Equal(cEnums.ePackedType.CompressedZip, oItem.PackedType);
        }

        [Fact]
        public void PauseHoldsAndAbortStopsAScanAndTheEventsFireInOrder()
        {
            MakeFile("p/eicar.com", EICAR);
            cScanEngine oEngine = OnlyAreas(NewEngine(), true);
            oEngine.CustomFilePathList = new[] { Path.Combine(m_sDir, "p") };
            // Prerequisites load on the test thread; InitializeScan runs on its own thread so the
            // test can watch it while paused.
            Assert.True(oEngine.LoadPrerequisites());
            List<string> lstEvents = new List<string>();
            oEngine.oShowScanInitializedEvent += b => lstEvents.Add("initialized");
            oEngine.oShowScanProgressEvent += p => lstEvents.Add("progress");
            oEngine.oShowScanFinishedEvent += b => lstEvents.Add("finished");

            // Paused before the thread starts; 1.5 seconds later the thread must still be alive
            // with no infection counted.
            oEngine.PauseScan = true;
            Thread oScan = new Thread(() => oEngine.InitializeScan());
            oScan.Start();
            Thread.Sleep(1500);
            Assert.True(oScan.IsAlive);
            Assert.Equal(0, oEngine.FileInfectionCount);

            // Abort is set before unpausing, so the resumed scan stops instead of going on to
            // report the EICAR file, and the results stay empty.
            oEngine.AbortScan = true;
            oEngine.PauseScan = false;
            // Waits up to 10 seconds for InitializeScan to return.
            Assert.True(oScan.Join(10000));
            // The events are copied before LoadResults, so only those raised by the scan itself
            // are checked.
            List<string> lstScanEvents = lstEvents.ToList();
            oEngine.LoadResults();

            Assert.Empty(oEngine.DFinalResultList);
            Assert.Equal("initialized", lstScanEvents.First());
            Assert.Equal("finished", lstScanEvents.Last());
            Assert.Contains("progress", lstScanEvents);
            Assert.Equal(cEnums.eCurrentAction.Scan_Finished, oEngine.CurrentAction);
        }

        [Fact]
        public void SingleFileScanAsTheStartupManagerCallsIt()
        {
            string sEicar = MakeFile("s/startup.com", EICAR);
            string sClean = MakeFile("s/clean.exe", "clean");
            // Called only to unpack the database; the engine it returns is not used.
            NewEngine();

            // As cStartupManager.ScanStartUpItems and the browser cleaner do it.
            cScanEngine oScanner = new cScanEngine();
            // This path skips InitializeScan. It loads the spyware details and file-system
            // signatures by hand, calls ScanFile for each file, then LoadResults, and finally
            // DisposeFileArrays to release the loaded signatures.
            oScanner.LoadPrerequisites();
            oScanner.InitializeSpywareDetails();
            oScanner.InitializeFileSystemDB();
            oScanner.ScanFile(new FileInfo(sEicar), string.Empty, false);
            oScanner.ScanFile(new FileInfo(sClean), string.Empty, false);
            oScanner.LoadResults();
            oScanner.DisposeFileArrays();

            KeyValuePair<string, List<cFoundItems>> oResult = oScanner.DFinalResultList.Single();
            Assert.Equal(EICAR_NAME, oResult.Key);
            Assert.Equal(sEicar.ToLower(), oResult.Value.Single().Value_1.ToLower());
        }

        [Fact]
        public void CommandLineParametersSetTheScanTypeAndAreas()
        {
            string sFolder = Path.Combine(m_sDir, "cmd");
            Directory.CreateDirectory(sFolder);

            cScanEngine oFolderScan = new cScanEngine();
            // "-sc:" followed by a folder sets a custom scan of that folder with the file system
            // enabled; the path is stored lower-cased.
            Assert.True(oFolderScan.InitializeScanParams(new[] { "-sc:" + sFolder }));
            Assert.Equal(cEnums.eScanType.CustomScan, oFolderScan.ScanType);
            Assert.True(oFolderScan.AllowScanFileSystem);
            Assert.Equal(new[] { sFolder.ToLower() }, oFolderScan.CustomFilePathList);

            // LOAD_CONFIGURATION is a global that "-l:0" changes, so its value is saved here and
            // put back in finally.
            cEnums.eLoadConfiguration eKept = cGlobal.LOAD_CONFIGURATION;
            try
            {
                cScanEngine oCustom = new cScanEngine();
                // "-s" gives a custom scan that includes memory; "-l:0" selects
                // BEST_SYSTEM_PERFORMANCE.
                Assert.True(oCustom.InitializeScanParams(new[] { "-s", "-l:0" }));
                Assert.Equal(cEnums.eScanType.CustomScan, oCustom.ScanType);
                Assert.True(oCustom.AllowScanMemory);
                Assert.Equal(cEnums.eLoadConfiguration.BEST_SYSTEM_PERFORMANCE, cGlobal.LOAD_CONFIGURATION);
            }
            finally
            {
                cGlobal.LOAD_CONFIGURATION = eKept;
            }

            // The long form of a switch, a path holding "-l", and a log switch after it
            string sDashed = Path.Combine(m_sDir, "my-logs");
            Directory.CreateDirectory(sDashed);
            cScanEngine oLongForm = new cScanEngine();
            // "/ScanFolder:" is the long form of "-sc:". The "-l" inside "my-logs" must not be
            // read as a switch, and the "-lq:exe" after it is accepted.
            Assert.True(oLongForm.InitializeScanParams(new[] { "/ScanFolder:" + sDashed, "-lq:exe" }));
            Assert.Equal(new[] { sDashed.ToLower() }, oLongForm.CustomFilePathList);

            // A folder that does not exist, and an unknown switch, are refused.
            Assert.False(new cScanEngine().InitializeScanParams(new[] { "-sc:" + Path.Combine(m_sDir, "missing") }));
            // An unknown switch makes InitializeScanParams return false rather than throw.
            Assert.False(new cScanEngine().InitializeScanParams(new[] { "-x" }));
        }
    }
}
