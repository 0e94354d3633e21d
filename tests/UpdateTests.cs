/*
 * Tests that run update checks, resumable downloads, hash checks and database merges against a
 * replacement server, started per test on a folder each test fills. xUnit makes a new instance for
 * each test, so the constructor and Dispose run around every test. The constructor unpacks the
 * shipped database again and removes any earlier downloads and Yara path list, which gives each
 * test version 1 and no leftovers. Helpers build SQLite update files with the tables the merge
 * reads. Other helpers read back the stored Md5 row and run a quick scan of the temporary folder,
 * which shows that a merged signature is really used.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Updator;
using ScanEngine.Utils;
using Xunit;

/// <summary>
/// The update jobs, through cUpdator as the settings screen (UpdateSignatures: CheckForUpdate, then
/// StartDownloadUpdates) and the update timer (CheckForUpdate(false)) call it, against the update
/// server's replacement (stubs/servers/update.py) serving a folder each test fills.
/// </summary>
public class UpdateTests : IDisposable
{
    /// <summary>
    /// StartServer listens on this port, and the expected download URL in
    /// ProgramUpdate_IsReportedAsTheReplySays is built from it too, so one change moves both.
    /// </summary>
    private const int PORT = 58087;
    /// <summary>
    /// Scan() results are looked up by this key: the key is missing before a merge and present
    /// after it when the new Md5 signature matches the sample.
    /// </summary>
    private const string THREAT = "EICAR-Test-File";

    // ExtractDatabase deletes the archive beside the program once unpacked: it is kept here and
    // put back after each test.
    private static readonly string s_ArchivePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
    /// <summary>
    /// Read once, when the type is first used and before any constructor runs, so every test
    /// restores the bytes that were present at the start of the run.
    /// </summary>
    private static readonly byte[] s_Archive = File.ReadAllBytes(s_ArchivePath);

    /// <summary>
    /// A random eight-character suffix keeps each test's served files and samples apart.
    /// </summary>
    private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "aspupdate_" + Guid.NewGuid().ToString("N").Substring(0, 8));
    private readonly string m_sServed;
    /// <summary>
    /// The main Spyware database that the merge writes into; Column and StoredMd5 read it unless
    /// given another path.
    /// </summary>
    private readonly string m_sDatabase = Path.Combine(new CUtils().GetDatabasePath(), EnumUtils.DBFileNameValueOf(cEnums.eDbType.Spyware));

    public UpdateTests()
    {
        m_sServed = Path.Combine(m_sDir, "served");
        Directory.CreateDirectory(m_sServed);
        // The shipped database (version 1), unpacked as a scan does first; no download left over.
        File.WriteAllBytes(s_ArchivePath, s_Archive);
        // Extraction must succeed here; otherwise every later comparison with version 1 would be
        // meaningless.
        Assert.True(new cScanEngine().ExtractDatabase());
        string sUpdates = new CUtils().GetUpdatePath();
        // A recursive Directory.Delete throws when the folder does not exist, so this relies on
        // the update folder being present after extraction.
        Directory.Delete(sUpdates, true);
        // File.Delete does nothing for a missing file, so this is harmless when no list was
        // downloaded.
        File.Delete(cGlobal.YaraScanPaths);
    }

    public void Dispose()
    {
        // The recursive delete also removes the served update files and the sample files.
        Directory.Delete(m_sDir, true);
        // Scan() extracts again, which deletes the archive, so it is written back for the next
        // test.
        File.WriteAllBytes(s_ArchivePath, s_Archive);
        File.Delete(cGlobal.YaraScanPaths);
    }

    #region Helpers

    private ReplacementServer StartServer(string sFlags = "")
    {
        // The folder is quoted because the temporary path may contain spaces; extra flags such as
        // "--mandatory" follow it.
        return new ReplacementServer("update.py", PORT, string.Format("--folder \"{0}\" {1}", m_sServed, sFlags));
    }

    private string MakeFile(string sName, string sContent)
    {
        string sPath = Path.Combine(m_sDir, sName);
        File.WriteAllText(sPath, sContent);
        return sPath;
    }

    /// <summary>
    /// A daily update database in the server's folder, as the merge reads it: its version row, a
    /// signature category, and Md5 signatures of threat 1, padded with many others (so the
    /// download takes several reads).
    /// </summary>
    private void MakeUpdate(string sName, int nVersion, params ulong[] arrMd5)
    {
        // Seeding with the version makes the padding repeatable: two calls with version 2 produce
        // the same 4000 values, so only the signatures passed in differ between them.
        Random oRandom = new Random(nVersion);
        List<ulong> lstMd5 = new List<ulong>(arrMd5);
        byte[] arrBuffer = new byte[8];
        // 4000 values of 8 bytes give 32000 bytes of padding, which is enough to spread the
        // download over several reads.
        for (int i = 0; i < 4000; i++)
        {
            oRandom.NextBytes(arrBuffer);
            lstMd5.Add(BitConverter.ToUInt64(arrBuffer, 0));
        }
        // The server hands out this name, for example "spyware_2.txt", even though the file is an
        // SQLite database.
        using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(m_sServed, sName + ".txt")))
        {
            oConnection.Open();
            Execute(oConnection, "CREATE TABLE SpywareMaster (TypeID INTEGER PRIMARY KEY, TypeName TEXT, Status INTEGER, DateCreated TEXT, Info TEXT)");
            Execute(oConnection, "CREATE TABLE DatabaseProperties (DownLoadDate TEXT, UpdateVersion INTEGER, UpdateSize INTEGER, IsCompleteDatabase INTEGER)");
            // Numeric signature lists live in BLOB tables named after the enum values; the
            // text-based lists get TEXT tables below.
            foreach (cEnums.eDbType eTable in new[] { cEnums.eDbType.Md5, cEnums.eDbType.FilePaths, cEnums.eDbType.FileSignature, cEnums.eDbType.Folders, cEnums.eDbType.DigSign, cEnums.eDbType.SetupSign, cEnums.eDbType.SafeMd5, cEnums.eDbType.SafeFilePaths, cEnums.eDbType.SafeSign, cEnums.eDbType.SafeFolders, cEnums.eDbType.SafeDigSign, cEnums.eDbType.SafeSetupSign })
                Execute(oConnection, "CREATE TABLE " + eTable + " (key INTEGER PRIMARY KEY, value BLOB)");
            foreach (cEnums.eDbType eTable in new[] { cEnums.eDbType.Registry, cEnums.eDbType.Cookies, cEnums.eDbType.StrSetupSign, cEnums.eDbType.SafeReg, cEnums.eDbType.SafeCookies, cEnums.eDbType.SafeStrSetupSign })
                Execute(oConnection, "CREATE TABLE " + eTable + " (key INTEGER PRIMARY KEY, value TEXT)");
            Execute(oConnection, "INSERT INTO SpywareMaster VALUES (1, 'Test file', 1, @p0, 'Anti-malware test files')", "2026-12-14");
            // UpdateVersion is the number the merge appends as a new DatabaseProperties row; test
            // 2 expects rows 1 and 2 afterwards.
            Execute(oConnection, "INSERT INTO DatabaseProperties VALUES (@p0, @p1, 0, 0)", "2026-12-14", nVersion);
            // All signatures go into one blob in key 1, 8 bytes each in machine byte order;
            // StoredMd5 splits the stored row back the same way.
            Execute(oConnection, "INSERT INTO Md5 (key, value) VALUES (1, @p0)", lstMd5.SelectMany(BitConverter.GetBytes).ToArray());
        }
        // This releases pooled handles on the file so that the server can send it and a test can
        // delete and rebuild it.
        SQLiteConnection.ClearAllPools();
    }

    private static void Execute(SQLiteConnection oConnection, string sSql, params object[] arrValues)
    {
        using (SQLiteCommand oCommand = new SQLiteCommand(sSql, oConnection))
        {
            for (int i = 0; i < arrValues.Length; i++)
                oCommand.Parameters.AddWithValue("@p" + i, arrValues[i]);
            oCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Returns column 0 of every row as object; SQLite INTEGER values come back as long, which is
    /// why the tests compare with 1L and 2L.
    /// </summary>
    private List<object> Column(string sSql, string sDatabase = null)
    {
        List<object> lstValues = new List<object>();
        using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + (sDatabase ?? m_sDatabase)))
        using (SQLiteCommand oCommand = new SQLiteCommand(sSql, oConnection))
        {
            oConnection.Open();
            using (SQLiteDataReader oReader = oCommand.ExecuteReader())
                while (oReader.Read())
                    lstValues.Add(oReader[0]);
        }
        return lstValues;
    }

    private List<ulong> StoredMd5()
    {
        // Reads only row key 1, the row MakeUpdate fills, and flattens its blob into 64-bit
        // signatures.
        return Column("SELECT value FROM Md5 WHERE key = 1").Cast<byte[]>().SelectMany(cUpdateInstall.ByteArrayToList).ToList();
    }

    private static ulong Md5SignatureOf(string sPath)
    {
        // The scanner's own hashing is used, so the value is exactly what a scan compares against
        // the Md5 table.
        ScanDll.cScanFile oScanFile = new ScanDll.cScanFile { FileName = sPath };
        oScanFile.ScanFile();
        return oScanFile.Md5Signature;
    }

    /// <summary>A quick scan of the test folder, driven as ucScanner drives cScanEngine.</summary>
    private Dictionary<string, List<cFoundItems>> Scan()
    {
        cScanEngine oEngine = new cScanEngine();
        // The archive is extracted again so that the scan loads the database as it now stands.
        Assert.True(oEngine.ExtractDatabase());
        oEngine.AllowScanFileSystem = true;
        // Only the file system is scanned, which keeps results limited to the sample files.
        oEngine.AllowScanRegistry = oEngine.AllowScanMemory = oEngine.AllowScanCookies = oEngine.AllowScanWindowsSettings = oEngine.AllowScanFileFix = false;
        oEngine.ScanType = cEnums.eScanType.QuickScan;
        oEngine.QuickScanDirectoryList = new List<string> { m_sDir };
        oEngine.CustomFilePathList = oEngine.QuickScanDirectoryList.ToArray();
        // The calls follow this order: prerequisites, then InitializeScan, then LoadResults, and
        // only then is DFinalResultList read.
        Assert.True(oEngine.LoadPrerequisites());
        Assert.True(oEngine.InitializeScan());
        oEngine.LoadResults();
        return oEngine.DFinalResultList;
    }

    #endregion

    [Fact]
    public void UpToDate_NothingIsDownloaded()
    {
        // The folder holds the update the program already has, and a setup of its own version.
        MakeUpdate("spyware_1", 1);
        // The setup carries the program's own version, so no program update should be offered.
        File.WriteAllText(Path.Combine(m_sServed, "setup_" + new CUtils().GetApplicationVersion() + ".exe"), "setup");
        List<string> lstFinished = new List<string>();
        using (StartServer())
        {
            cUpdator oUpdator = new cUpdator();
            // Each finished event is recorded as "message|success".
            oUpdator.oShowUpdateFinishedEvent += (sMessage, bNewLine, bSuccess) => lstFinished.Add(sMessage + "|" + bSuccess);

            Assert.Equal(cEnums.eUpdateStatus.UptoDate, oUpdator.CheckForUpdate());
            Assert.Empty(oUpdator.LsUpdates);
            // The list still holds a single entry afterwards, so this call with false raised no
            // finished event.
            Assert.Equal(cEnums.eUpdateStatus.UptoDate, oUpdator.CheckForUpdate(false));
        }
        Assert.Equal(new[] { cResourceManager.LoadString("No_Update_Available") + "|True" }, lstFinished);
        // An up-to-date check must leave the update folder empty.
        Assert.Empty(Directory.GetFiles(new CUtils().GetUpdatePath()));
        Assert.Equal(1u, cGlobal.DATABASE_VERSION);
    }

    [Fact]
    public void NewerDatabase_IsDownloadedResumedCheckedMergedAndFindsTheNewFile()
    {
        string sSample = MakeFile("sample.bin", "a sample only the new signatures list");
        ulong nSignature = Md5SignatureOf(sSample);
        MakeUpdate("spyware_2", 2, nSignature);
        // Baseline: the signature is not yet stored and the scan finds nothing.
        Assert.DoesNotContain(nSignature, StoredMd5());
        Assert.False(Scan().ContainsKey(THREAT));

        using (StartServer())
        {
            cUpdator oUpdator = new cUpdator();
            List<int> lstSizes = new List<int>();
            bool bStopped = false;
            oUpdator.oShowUpdateProgress += oProgress =>
            {
                // MaxCount of each progress report is the number of bytes still to fetch; the
                // first one recorded is the full size.
                lstSizes.Add(oProgress.MaxCount);
                // The user stops the update once the download is under way.
                if (!bStopped)
                    oUpdator.Stop = bStopped = true;
            };

            Assert.Equal(cEnums.eUpdateStatus.NewUpdateAvailable, oUpdator.CheckForUpdate());
            cUpdateDetails oUpdate = oUpdator.LsUpdates.Single();
            Assert.Equal(2, oUpdate.UpdateVersion);
            Assert.Equal((int)cEnums.eUpdateType.Inc_Merged_Database, oUpdate.UpdateType);

            // Stopped: part of the file is kept, nothing is installed.
            Assert.False(oUpdator.StartDownloadUpdates());
            long nKept = new FileInfo(oUpdate.LocalDownloadPath).Length;
            // A partial file strictly between 1 byte and TotalSize - 1 shows that the download
            // stopped midway and was kept.
            Assert.InRange(nKept, 1, oUpdate.TotalSize - 1);
            Assert.DoesNotContain(nSignature, StoredMd5());

            // Started again (UpdateSignatures): the download resumes where it stopped.
            int nFullSize = lstSizes[0];
            lstSizes.Clear();
            oUpdator.Stop = false;
            // The second check fills LsUpdates again before the download restarts.
            Assert.Equal(cEnums.eUpdateStatus.NewUpdateAvailable, oUpdator.CheckForUpdate());
            Assert.True(oUpdator.StartDownloadUpdates(), "resumed download " + oUpdator.oUpdateProgressClass.CustomMessage);
            // A smaller first MaxCount shows that only the missing remainder was requested, not
            // the whole file.
            Assert.True(lstSizes[0] < nFullSize, string.Format("resumed at {0} of {1}", lstSizes[0], nFullSize));

            // Merged: the signature row holds the new signatures, a version row was added, and the
            // program now has version 2, which the server has nothing newer than.
            Assert.Contains(nSignature, StoredMd5());
            Assert.Equal(new object[] { 1L, 2L }, Column("SELECT UpdateVersion FROM DatabaseProperties ORDER BY UpdateVersion").ToArray());
            Assert.Equal(2u, cGlobal.DATABASE_VERSION);
            // A fresh updater reads the new version 2, and the server has nothing above it.
            Assert.Equal(cEnums.eUpdateStatus.UptoDate, new cUpdator().CheckForUpdate(false));
        }

        // Single() requires exactly one finding, and the path is compared case-insensitively.
        cFoundItems oFound = Scan()[THREAT].Single();
        Assert.Equal(sSample.ToLower(), oFound.Value_1.ToLower());
        Assert.Equal(cEnums.eDbType.Md5, oFound.FoundType);
    }

    [Fact]
    public void TwoNewerUpdates_AreBothInstalled()
    {
        // Both are downloaded into the same folder before the first is installed.
        MakeUpdate("spyware_2", 2, 2222);
        MakeUpdate("spyware_3", 3, 3333);
        using (StartServer())
        {
            cUpdator oUpdator = new cUpdator();
            Assert.Equal(cEnums.eUpdateStatus.NewUpdateAvailable, oUpdator.CheckForUpdate());
            Assert.Equal(2, oUpdator.LsUpdates.Count);
            Assert.True(oUpdator.StartDownloadUpdates());
        }
        Assert.Contains(2222UL, StoredMd5());
        Assert.Contains(3333UL, StoredMd5());
        // After both merges the version is that of the last update.
        Assert.Equal(3u, cGlobal.DATABASE_VERSION);
    }

    [Fact]
    public void DailyUpdateAddonSafelist_ReplacesTheAddonDatabasesRows()
    {
        // Two separate SQLite files: the daily update and the add-on database it refreshes.
        string sDaily = Path.Combine(m_sDir, "spyware_2.txt"), sAddon = Path.Combine(m_sDir, "addon.db");
        foreach (string sPath in new[] { sDaily, sAddon })
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + sPath))
            {
                oConnection.Open();
                Execute(oConnection, "CREATE TABLE addonsafelist (key INTEGER PRIMARY KEY, value TEXT)");
                // Differing values show which file a row came from.
                Execute(oConnection, "INSERT INTO addonsafelist VALUES (1, @p0)", sPath == sDaily ? "new add-on" : "old add-on");
            }
        SQLiteConnection.ClearAllPools();

        cUpdateInstall oInstall = new cUpdateInstall();
        oInstall.InitialzeConnection(sDaily, m_sDatabase);
        Assert.True(oInstall.CreateSafeAddonDatabase(sAddon));
        // The add-on table ends with only the daily update's row, and the daily table ends empty,
        // so the row was moved rather than copied.
        Assert.Equal(new object[] { "new add-on" }, Column("SELECT value FROM addonsafelist", sAddon).ToArray());
        Assert.Empty(Column("SELECT value FROM addonsafelist", sDaily));
    }

    [Fact]
    public void DownloadWhoseHashDoesNotMatch_IsRefused()
    {
        string sSample = MakeFile("sample.bin", "listed by an update that arrives damaged");
        ulong nSignature = Md5SignatureOf(sSample);
        MakeUpdate("spyware_2", 2, nSignature);
        using (StartServer())
        {
            cUpdator oUpdator = new cUpdator();
            Assert.Equal(cEnums.eUpdateStatus.NewUpdateAvailable, oUpdator.CheckForUpdate());
            // What the server sends changes after the reply named its hash.
            File.Delete(Path.Combine(m_sServed, "spyware_2.txt"));
            MakeUpdate("spyware_2", 2);

            Assert.False(oUpdator.StartDownloadUpdates());
            // A refused download reports the install error message.
            Assert.Equal(cResourceManager.LoadString("InstallError_Description"), oUpdator.oUpdateProgressClass.CustomMessage);
        }
        Assert.DoesNotContain(nSignature, StoredMd5());
        // No version row is added, so the database stays at version 1.
        Assert.Equal(new object[] { 1L }, Column("SELECT UpdateVersion FROM DatabaseProperties").ToArray());
        Assert.Equal(1u, cGlobal.DATABASE_VERSION);
    }

    [Fact]
    public void ProgramUpdate_IsReportedAsTheReplySays()
    {
        File.WriteAllText(Path.Combine(m_sServed, "setup_9.0.0.1.exe"), "the program's next setup");
        MakeUpdate("spyware_2", 2);
        // Flags and expected statuses are paired by index; each pass starts its own server with
        // one flag set.
        string[] arrFlags = { "", "--mandatory", "--open-in-browser", "--mandatory --open-in-browser" };
        cEnums.eUpdateStatus[] arrExpected = { cEnums.eUpdateStatus.NewAppUpdateAvailable, cEnums.eUpdateStatus.NewAppUpdateAvailableMandatory, cEnums.eUpdateStatus.NewAppUpDateOpenBrowser, cEnums.eUpdateStatus.NewAppUpDateOpenBrowserMandatory };
        for (int i = 0; i < arrFlags.Length; i++)
        {
            using (StartServer(arrFlags[i]))
            {
                cUpdator oUpdator = new cUpdator();
                Assert.Equal(arrExpected[i], oUpdator.CheckForUpdate(false));
                // Only the program's setup is offered; the database update waits for it.
                cUpdateDetails oUpdate = oUpdator.LsUpdates.Single();
                Assert.Equal((int)cEnums.eUpdateType.APPLICATIONUPDATE, oUpdate.UpdateType);
                Assert.Equal(string.Format("http://localhost:{0}/files/setup_9.0.0.1.exe", PORT), oUpdate.UpdateUrl);
                // TotalSize must equal the byte length of the served setup file.
                Assert.Equal(new FileInfo(Path.Combine(m_sServed, "setup_9.0.0.1.exe")).Length, oUpdate.TotalSize);
            }
        }
    }

    [Fact]
    public void YaraScanPathList_IsDownloadedWhereTheScanReadsIt()
    {
        // No server: the scan goes on without a list.
        new cScanEngine().LoadYaraScanPathsFromIni();
        Assert.False(File.Exists(cGlobal.YaraScanPaths));
        Assert.Empty(cGlobal.sLstYaraScanPaths);

        // One plain folder and one recursive folder, each listed under its own section.
        File.WriteAllText(Path.Combine(m_sServed, "YaraScanPaths.ini"), "[Scan_Folders]\r\n1=" + m_sDir + "\r\n[Scan_Folders_Recursive]\r\n1=" + Path.Combine(m_sDir, "Deep") + "\r\n");
        using (StartServer())
            new cScanEngine().LoadYaraScanPathsFromIni();

        Assert.True(File.Exists(cGlobal.YaraScanPaths));
        // Paths are stored in lower case.
        Assert.Equal(new[] { m_sDir.ToLower() }, cGlobal.sLstYaraScanPaths);
        Assert.Equal(new[] { Path.Combine(m_sDir, "Deep").ToLower() }, cGlobal.sLstYaraScanPaths_Recursive);
    }

    [Fact]
    public void TheAlternativeUpdaterChecksTheSameServer()
    {
        // cXUpdator reads sections of its own (cAlroTra); the server's reply has none of them.
        Assert.Equal(cEnums.eUpdateStatus.ConnectionError, new cXUpdator().CheckForUpdate(false));
        MakeUpdate("spyware_2", 2);
        using (StartServer())
            Assert.Equal(cEnums.eUpdateStatus.UptoDate, new cXUpdator().CheckForUpdate(false));
    }

    [Fact]
    public void ServerNotAnswering_IsAConnectionError()
    {
        // No server is started in this test.
        List<string> lstFinished = new List<string>();
        cUpdator oUpdator = new cUpdator();
        oUpdator.oShowUpdateFinishedEvent += (sMessage, bNewLine, bSuccess) => lstFinished.Add(sMessage + "|" + bSuccess);

        // Every server is tried, three rounds, before the check gives up.
        Assert.Equal(cEnums.eUpdateStatus.ConnectionError, oUpdator.CheckForUpdate());
        Assert.Empty(oUpdator.LsUpdates);
        // One finished event, with the connection error message and success false.
        Assert.Equal(new[] { cResourceManager.LoadString("Connection_Error") + "|False" }, lstFinished);
        // A failed check leaves the database version unchanged.
        Assert.Equal(1u, cGlobal.DATABASE_VERSION);
    }
}
