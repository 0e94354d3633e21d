using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The clean side of the engine, driven as the program drives cScanEngine after a scan:
    /// RemoveSpywares / RemoveOptionalSpywares quarantine what the scan found, and the quarantine
    /// screen's GetGroupedQuarantineList, QuarantineRestoreSpyware and QuarantineDeleteSpyware work
    /// on the quarantine store (cache.db and one archive per spyware in the quarantine folder).
    /// Each test uses spyware names of its own and removes what it quarantined.
    /// </summary>
    public class QuarantineTests : IDisposable
    {
        private static readonly string s_ArchivePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
        private static readonly byte[] s_Archive = File.ReadAllBytes(s_ArchivePath);

        private readonly string m_sDir;
        private readonly string m_sTag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string m_sRegKey;
        private readonly List<string> m_lstNames = new List<string>();

        public QuarantineTests()
        {
            m_sDir = Path.Combine(Path.GetTempPath(), "aspquar_" + m_sTag);
            m_sRegKey = @"software\aspquartest_" + m_sTag;
            Directory.CreateDirectory(m_sDir);
            File.WriteAllBytes(s_ArchivePath, s_Archive);
        }

        public void Dispose()
        {
            // What a test left in quarantine goes, rows and archives.
            if (m_lstNames.Count > 0)
                new cScanEngine().QuarantineDeleteSpyware(string.Join(";", m_lstNames));
            foreach (string sName in m_lstNames)
            {
                File.Delete(ArchiveOf(sName));
                if (Directory.Exists(Path.Combine(QuarantineFolder, sName)))
                    Directory.Delete(Path.Combine(QuarantineFolder, sName), true);
            }
            Directory.Delete(m_sDir, true);
            Registry.CurrentUser.DeleteSubKeyTree(m_sRegKey, false);
            File.WriteAllBytes(s_ArchivePath, s_Archive);
        }

        #region Helpers

        private string Name(string sName)
        {
            string sFull = "Test." + sName + "." + m_sTag;
            m_lstNames.Add(sFull);
            return sFull;
        }

        private string MakeFile(string sRelativePath, byte[] arrContent)
        {
            string sPath = Path.Combine(m_sDir, sRelativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            File.WriteAllBytes(sPath, arrContent);
            return sPath;
        }

        private static byte[] Bytes(string sText)
        {
            return Encoding.UTF8.GetBytes(sText + Guid.NewGuid());
        }

        private static string QuarantineFolder
        {
            get { return Path.Combine(new CUtils().getAppDataApplicationPath(), cGlobal.QUARANTINE_FOLDERNAME); }
        }

        private static string ArchiveOf(string sSpywareName)
        {
            return Path.Combine(QuarantineFolder, sSpywareName + cGlobal.QUARANTINE_FILE_EXT);
        }

        private static void ExecuteOnDatabase(string sSql, params object[] arrValues)
        {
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
        /// A spyware entry with one signature, stored the way the updater stores them.
        /// </summary>
        private static void AddSignature(int nId, string sName, int nThreatLevel, cEnums.eDbType eTable, object oSignature)
        {
            ExecuteOnDatabase("INSERT INTO Spyware (SpywareId, ThreatLevel, Category, SpywareName) VALUES (@p0, @p1, 1, @p2)", nId, nThreatLevel, new CUtils().EncryptString(sName));
            object oValue = oSignature is ulong ? (object)BitConverter.GetBytes((ulong)oSignature) : new CUtils().EncryptString((string)oSignature);
            ExecuteOnDatabase("INSERT INTO " + eTable + " (key, value) VALUES (@p0, @p1)", nId, oValue);
        }

        private static ulong PathHashOf(string sPath)
        {
            string sNormal = sPath.ToLower();
            new cFileCacheManager().ValidateFilePath(ref sNormal);
            return Crc64New.Compute(0, Encoding.Default.GetBytes(sNormal));
        }

        /// <summary>
        /// A new engine with the shipped database unpacked, set to quarantine what it cleans.
        /// </summary>
        private static cScanEngine NewEngine(bool bFiles, bool bRegistry = false)
        {
            File.WriteAllBytes(s_ArchivePath, s_Archive);
            cScanEngine oEngine = new cScanEngine();
            Assert.True(oEngine.ExtractDatabase());
            oEngine.AllowScanFileSystem = bFiles;
            oEngine.AllowScanRegistry = bRegistry;
            oEngine.AllowScanMemory = oEngine.AllowScanCookies = oEngine.AllowScanWindowsSettings = oEngine.AllowScanFileFix = false;
            oEngine.AllowQuarantine = true;
            return oEngine;
        }

        private void ScanFolder(cScanEngine oEngine)
        {
            oEngine.ScanType = cEnums.eScanType.CustomScan;
            oEngine.CustomFilePathList = new[] { m_sDir };
            Scan(oEngine);
        }

        private static void Scan(cScanEngine oEngine)
        {
            Assert.True(oEngine.LoadPrerequisites());
            Assert.True(oEngine.InitializeScan());
            oEngine.LoadResults();
        }

        /// <summary>
        /// The quarantine screen's list: spyware name → number of items.
        /// </summary>
        private Dictionary<string, int> GroupedList(cScanEngine oEngine)
        {
            DataSet ds = oEngine.GetGroupedQuarantineList();
            return ds.Tables[0].Rows.Cast<DataRow>().Where(r => m_lstNames.Contains(r["l_spyname"].ToString()))
                .ToDictionary(r => r["l_spyname"].ToString(), r => Convert.ToInt32(r["l_count"]));
        }

        /// <summary>
        /// The rows cache.db holds for a spyware: its master row and its item rows.
        /// </summary>
        private static long RowsOf(string sSpywareName)
        {
            using (SQLiteConnection oConnection = new SQLiteConnection("Data Source=" + Path.Combine(new CUtils().getAppDataApplicationPath(), "cache.db")))
            using (SQLiteCommand oCommand = new SQLiteCommand("SELECT (SELECT COUNT(*) FROM QUARANTINE_MASTER WHERE l_spyname = @p0) + (SELECT COUNT(*) FROM QUARANTINE Q INNER JOIN QUARANTINE_MASTER M ON Q.l_spyparentid = M.l_id WHERE M.l_spyname = @p0)", oConnection))
            {
                oConnection.Open();
                oCommand.Parameters.AddWithValue("@p0", new CUtils().EncryptString(sSpywareName));
                return (long)oCommand.ExecuteScalar();
            }
        }

        #endregion

        [Fact]
        public void CleanQuarantinesTheFoundFilesUnderTheirSpywareNames()
        {
            string sOneName = Name("CleanOne"), sTwoName = Name("CleanTwo");
            string sOne = MakeFile("clean/one.exe", Bytes("one"));
            string sTwo = MakeFile("clean/sub/two.dll", Bytes("two"));
            cScanEngine oEngine = NewEngine(true);
            AddSignature(11, sOneName, 2, cEnums.eDbType.FilePaths, PathHashOf(sOne));
            AddSignature(12, sTwoName, 1, cEnums.eDbType.FilePaths, PathHashOf(sTwo));
            ScanFolder(oEngine);
            Assert.Equal(2, oEngine.DFinalResultList.Count);

            oEngine.RemoveSpywares(false);

            Assert.False(File.Exists(sOne));
            Assert.False(File.Exists(sTwo));
            Assert.True(File.Exists(ArchiveOf(sOneName)));
            Assert.True(File.Exists(ArchiveOf(sTwoName)));
            Assert.All(oEngine.DFinalResultList.SelectMany(x => x.Value), x => Assert.Equal(cEnums.eActionType.Quarantine, x.ActionPerformed));
            Dictionary<string, int> dicList = GroupedList(oEngine);
            Assert.Equal(1, dicList[sOneName]);
            Assert.Equal(1, dicList[sTwoName]);
        }

        [Fact]
        public void RemoveOptionalSpywaresLeavesThreatLevelThree()
        {
            string sPuaName = Name("Pua"), sBadName = Name("Bad");
            string sPua = MakeFile("opt/pua.exe", Bytes("pua"));
            string sBad = MakeFile("opt/bad.exe", Bytes("bad"));
            cScanEngine oEngine = NewEngine(true);
            AddSignature(13, sPuaName, 3, cEnums.eDbType.FilePaths, PathHashOf(sPua));
            AddSignature(14, sBadName, 2, cEnums.eDbType.FilePaths, PathHashOf(sBad));
            ScanFolder(oEngine);

            oEngine.RemoveOptionalSpywares();

            Assert.True(File.Exists(sPua));
            Assert.False(File.Exists(sBad));
            Assert.False(File.Exists(ArchiveOf(sPuaName)));
            Assert.Equal(new[] { sBadName }, GroupedList(oEngine).Keys);
        }

        [Fact]
        public void ListRestoreAndDeleteBySpywareName()
        {
            string sAName = Name("ListA"), sBName = Name("ListB");
            byte[] arrA1 = Bytes("a1"), arrA2 = Bytes("a2"), arrB = Bytes("b");
            string sA1 = MakeFile("list/a1.exe", arrA1);
            string sA2 = MakeFile("list/deeper/a2.exe", arrA2);
            string sB = MakeFile("list/b.exe", arrB);
            cScanEngine oEngine = NewEngine(true);
            AddSignature(15, sAName, 2, cEnums.eDbType.FilePaths, PathHashOf(sA1));
            AddSignature(17, sAName, 2, cEnums.eDbType.FilePaths, PathHashOf(sA2));
            AddSignature(16, sBName, 2, cEnums.eDbType.FilePaths, PathHashOf(sB));
            ScanFolder(oEngine);
            oEngine.RemoveSpywares(false);

            // The list groups the items by spyware.
            Assert.Equal(new Dictionary<string, int> { { sAName, 2 }, { sBName, 1 } }, GroupedList(oEngine));
            List<cFoundItems> lstItems = new cQuarantineSpyware().GetQuarantineList().Where(x => m_lstNames.Contains(x.SpywareName)).ToList();
            Assert.Equal(new[] { sA1, sA2, sB }.OrderBy(x => x), lstItems.Select(x => x.DisplayValue).OrderBy(x => x));

            // Restore puts both files of A back with their bytes, and A leaves the list.
            Assert.True(oEngine.QuarantineRestoreSpyware(sAName));
            Assert.Equal(arrA1, File.ReadAllBytes(sA1));
            Assert.Equal(arrA2, File.ReadAllBytes(sA2));
            Assert.Equal(new[] { sBName }, GroupedList(oEngine).Keys);
            Assert.False(File.Exists(ArchiveOf(sAName)));
            Assert.Equal(0, RowsOf(sAName));
            Assert.Equal(2, RowsOf(sBName));

            // Delete removes B's archive and rows; its file stays gone.
            oEngine.QuarantineDeleteSpyware(sBName);
            Assert.False(File.Exists(ArchiveOf(sBName)));
            Assert.False(File.Exists(sB));
            Assert.Empty(GroupedList(oEngine));
            Assert.Equal(0, RowsOf(sBName));
        }

        [Fact]
        public void RegistryKeyCleanedAndRestored_ValuesCleanedAndKeptInQuarantine()
        {
            string sValueName = Name("RegValue"), sKeyName = Name("RegKey");
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(m_sRegKey + @"\run"))
            {
                oKey.SetValue("badvalue", @"c:\bad.exe");
                oKey.SetValue("goodvalue", @"c:\good.exe");
                oKey.SetValue("badnumber", 7, RegistryValueKind.DWord);
            }
            using (RegistryKey oKey = Registry.CurrentUser.CreateSubKey(m_sRegKey + @"\badkey\sub"))
            {
                oKey.SetValue("inside", @"c:\x.exe");
                oKey.SetValue("count", 3, RegistryValueKind.DWord);
            }
            cScanEngine oEngine = NewEngine(false, bRegistry: true);
            AddSignature(21, sValueName, 2, cEnums.eDbType.Registry, "hkey_current_user//!!//" + m_sRegKey + @"\run//!!//badvalue");
            AddSignature(22, sValueName, 2, cEnums.eDbType.Registry, "hkey_current_user//!!//" + m_sRegKey + @"\run//!!//badnumber");
            AddSignature(26, sKeyName, 2, cEnums.eDbType.Registry, "hkey_current_user//!!//" + m_sRegKey + @"\badkey");
            Scan(oEngine);
            Assert.Equal(2, oEngine.DFinalResultList[sValueName].Count);

            // A whole key is backed up and restored with reg.exe (export, import) through cmd.exe,
            // which the program starts by name from its folder: the stand-in of stubs/cmd.
            string sOldDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            try
            {
                oEngine.RemoveSpywares(false);

                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(m_sRegKey + @"\run"))
                {
                    Assert.Null(oKey.GetValue("badvalue"));
                    Assert.Null(oKey.GetValue("badnumber"));
                    Assert.Equal(@"c:\good.exe", oKey.GetValue("goodvalue"));
                }
                Assert.Null(Registry.CurrentUser.OpenSubKey(m_sRegKey + @"\badkey"));
                Assert.True(File.Exists(ArchiveOf(sValueName)));
                Assert.True(File.Exists(ArchiveOf(sKeyName)));
                Assert.Equal(new[] { sKeyName, sValueName }.OrderBy(x => x), GroupedList(oEngine).Keys.OrderBy(x => x));
                List<cFoundItems> lstListed = new cQuarantineSpyware().GetQuarantineList();
                // Both values are backed up into one file.
                string sValues = lstListed.First(x => x.SpywareName == sValueName).DisplayValue;
                Assert.Contains("badvalue=", sValues);
                Assert.Contains("badnumber dword:7", sValues);
                Assert.Contains("\"inside\"=\"c:\\\\x.exe\"", lstListed.Single(x => x.SpywareName == sKeyName).DisplayValue);

                // The key comes back with its values and leaves the list.
                Assert.True(oEngine.QuarantineRestoreSpyware(sKeyName));
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(m_sRegKey + @"\badkey\sub"))
                {
                    Assert.Equal(@"c:\x.exe", oKey.GetValue("inside"));
                    Assert.Equal(3, oKey.GetValue("count"));
                }
                Assert.False(GroupedList(oEngine).ContainsKey(sKeyName));

                // The values' backup is written in a form of the program's own, not as a registry
                // script, so reg.exe import refuses it: the values stay away and the row is kept for
                // another try, the backup lying in the spyware's quarantine folder.
                Assert.False(oEngine.QuarantineRestoreSpyware(sValueName));
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(m_sRegKey + @"\run"))
                    Assert.Null(oKey.GetValue("badvalue"));
                Assert.True(GroupedList(oEngine).ContainsKey(sValueName));
                string sBackup = Path.Combine(QuarantineFolder, sValueName, "Registry.Tmp");
                string sKey = "[HKEY_CURRENT_USER\\" + m_sRegKey + "\\run]";
                Assert.Equal("{{()}}{New=Yes}" + sKey + "badvalue=\"c:\\\\bad.exe\"\r\n\r\n{{()}}{New=No}" + sKey + "badnumber dword:7\r\n\r\n", File.ReadAllText(sBackup), true);
            }
            finally
            {
                Environment.CurrentDirectory = sOldDirectory;
            }
        }

        [Fact]
        public void IgnoreListStopsAtItsHiddenStatements()
        {
            // The ignore list's database file, table, columns and statements are hidden strings;
            // their placeholders name a file in the app-data folder and no table or statement.
            string sIgnoreDb = Path.Combine(new CUtils().getAppDataApplicationPath(), "1379638");
            bool bExisted = File.Exists(sIgnoreDb);
            string sName = Name("Ignored");
            string sFile = MakeFile("ignore/tool.exe", Bytes("ignored"));
            try
            {
                cScanEngine oEngine = NewEngine(true);
                List<string> lstMessages = new List<string>();
                oEngine.oAddtoIgnoreList_UpdatingEvent += lstMessages.Add;
                oEngine.oRemoveFromIgnoreList_UpdatingEvent += lstMessages.Add;

                // The first statement (clearing the old data) is a placeholder: the add stops
                // there, tells its failure, and the list stays empty.
                Assert.False(oEngine.AddToIgnoreList(sName.ToLower() + ";" + sFile, cEnums.eIgnoreListType.Spyware, false, out bool bDuplicate));
                Assert.False(bDuplicate);
                Assert.Single(lstMessages);
                Assert.Empty(oEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Spyware));
                Assert.Empty(oEngine.GetDataSetFromIgnoreList(cEnums.eIgnoreListType.Files).Tables);
                // With no table found, removing deletes nothing and reports no failure.
                Assert.True(oEngine.RemoveFromIgnoreList(new[] { sFile }, cEnums.eIgnoreListType.Files));
                Assert.Single(lstMessages);

                // So a scan still finds and cleans what was to be ignored.
                AddSignature(23, sName, 2, cEnums.eDbType.FilePaths, PathHashOf(sFile));
                ScanFolder(oEngine);
                Assert.Equal(cEnums.eActionType.NoActionTaken, oEngine.DFinalResultList[sName].Single().ActionPerformed);
            }
            finally
            {
                if (!bExisted)
                    File.Delete(sIgnoreDb);
            }
        }

        [Fact]
        public void RestoringOrDeletingWhatIsNoLongerInQuarantineChangesNothing()
        {
            string sName = Name("Gone"), sOtherName = Name("Kept");
            byte[] arrKept = Bytes("kept");
            string sFile = MakeFile("gone/x.exe", Bytes("x"));
            string sKept = MakeFile("gone/kept.exe", arrKept);
            cScanEngine oEngine = NewEngine(true);
            AddSignature(24, sName, 2, cEnums.eDbType.FilePaths, PathHashOf(sFile));
            AddSignature(25, sOtherName, 2, cEnums.eDbType.FilePaths, PathHashOf(sKept));
            ScanFolder(oEngine);
            oEngine.RemoveSpywares(false);
            List<string> lstFinished = new List<string>();
            oEngine.oShowQuarantineRestoreFinishedEvent += lstFinished.Add;

            Assert.True(oEngine.QuarantineRestoreSpyware(sName));
            File.Delete(sFile);
            // A second restore of the same name finds no row: nothing is put back, the other
            // spyware stays in quarantine, and the screen is told that nothing was found.
            Assert.True(oEngine.QuarantineRestoreSpyware(sName));
            Assert.False(File.Exists(sFile));
            Assert.Equal(2, lstFinished.Count);
            Assert.NotEqual(lstFinished[0], lstFinished[1]);
            oEngine.QuarantineDeleteSpyware(sName);
            Assert.Equal(new[] { sOtherName }, GroupedList(oEngine).Keys);
            Assert.True(File.Exists(ArchiveOf(sOtherName)));
        }

        /// <summary>
        /// As a new user would try it: the anti-malware test file that a scan finds is quarantined,
        /// listed, restored with the same bytes, quarantined again and deleted.
        /// </summary>
        [Fact]
        public void TheTestFileFoundByAScanGoesThroughTheWholeQuarantine()
        {
            // The shipped database's entry is renamed for this run, so runs at the same time do
            // not share its quarantine archive; the scan finds the file by its content as shipped.
            string sEicarName = Name("EICAR-Test-File");
            byte[] arrEicar = Encoding.ASCII.GetBytes(@"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*");
            string sEicar = MakeFile("check/eicar.com", arrEicar);
            Func<bool> bListed = () => new cQuarantineSpyware().GetQuarantineList().Any(x => x.SpywareName == sEicarName && x.DisplayValue == sEicar);
            Func<cScanEngine> fnEngine = () =>
            {
                cScanEngine o = NewEngine(true);
                ExecuteOnDatabase("UPDATE Spyware SET SpywareName = @p0 WHERE SpywareName = @p1", new CUtils().EncryptString(sEicarName), new CUtils().EncryptString("EICAR-Test-File"));
                return o;
            };
            cScanEngine oEngine = fnEngine();
            ScanFolder(oEngine);
            Assert.Equal(sEicar, oEngine.DFinalResultList[sEicarName].Single().Value_1);

            oEngine.RemoveSpywares(false);
            Assert.False(File.Exists(sEicar));
            Assert.True(File.Exists(ArchiveOf(sEicarName)));
            Assert.True(GroupedList(oEngine).ContainsKey(sEicarName));
            Assert.True(bListed());

            Assert.True(oEngine.QuarantineRestoreSpyware(sEicarName));
            Assert.Equal(arrEicar, File.ReadAllBytes(sEicar));
            Assert.False(bListed());

            cScanEngine oAgain = fnEngine();
            ScanFolder(oAgain);
            oAgain.RemoveSpywares(false);
            Assert.False(File.Exists(sEicar));
            Assert.True(bListed());

            oAgain.QuarantineDeleteSpyware(sEicarName);
            Assert.False(bListed());
            Assert.False(File.Exists(ArchiveOf(sEicarName)));
            Assert.False(File.Exists(sEicar));
        }
    }
}
