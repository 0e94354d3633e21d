/*
 * Checks cGlobal's shared values against real stores: product settings kept in the registry, a
 * licence key set without activation, the buy-now and help addresses on the localhost server, and
 * the quarantine and date-typed SQLite statements run on throwaway database files. xUnit makes a
 * new instance for each test, so the constructor gives every test its own temp folder. Dispose
 * then removes the product key from both hives, releases pooled SQLite connections and deletes
 * that folder.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Data;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shared values of cGlobal as the program's classes use them: the product's registry
    /// values, the addresses of its pages and the quarantine database's statements.
    /// </summary>
    public class GlobalTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form (32 hex digits, no dashes) makes the folder unique to each test
        /// instance, so one test's database files never meet another's.
        /// </summary>
        private readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "GlobalTests_" + Guid.NewGuid().ToString("N"));

        public GlobalTests()
        {
            Directory.CreateDirectory(m_sTemp);
        }

        public void Dispose()
        {
            // Both hives are cleared because the values the tests write may land under either;
            // false makes a missing key no error.
            Registry.CurrentUser.DeleteSubKeyTree(cGlobal.VersionIndependentCommonRegKeyNoHive, false);
            Registry.LocalMachine.DeleteSubKeyTree(cGlobal.VersionIndependentCommonRegKeyNoHive, false);
            // Pooled connections keep the database files open, so the pools are cleared first to
            // let the recursive delete remove cache.db and dates.db.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(m_sTemp, true);
        }

        [Fact]
        public void RegistrySettings_ValuesKeptUnderTheProductKey()
        {
            cRegistrySettings oSettings = new cRegistrySettings();
            // nothing stored yet: the YARA version of the installed rules and no free clean
            Assert.Equal(cGlobal.cDatabaseVersions.YARA, oSettings.YARAVersion);
            Assert.Equal(string.Empty, oSettings.OneTimeCleanDateTime);

            // the version goes in as a number under a string value and comes back as a number
            oSettings.YARAVersion = 7;
            oSettings.OneTimeCleanDateTime = "14/12/2026 06:00:00";
            Assert.Equal("7", cGlobal.GetUserAppDataRegistryValue(cRegistrySettings.REGSTR_YARA_VERSION));
            // A fresh instance reads 7 back, so the value comes from the registry and not from the
            // first object's state.
            Assert.Equal(7, new cRegistrySettings().YARAVersion);
            Assert.Equal("14/12/2026 06:00:00", new cRegistrySettings().OneTimeCleanDateTime);

            // Deleting the value makes the property fall back to the empty string, the same answer
            // it gave before anything was stored.
            oSettings.DeleteUserAppdataRegistryValue(cRegistrySettings.One_Time_Clean_DateTime);
            Assert.Equal(string.Empty, oSettings.OneTimeCleanDateTime);
        }

        [Fact]
        public void LicenceKey_GivenButNotActivated_LeavesTheCopyUnregistered()
        {
            // -Global hands a key over; only the licence check may register the copy
            bool bAsoKeyWasThere = Registry.CurrentUser.OpenSubKey(cGlobal.HKCU_ASO_ROOTKEY) != null || Registry.LocalMachine.OpenSubKey(cGlobal.HKCU_ASO_ROOTKEY) != null;
            cGlobal.cRegistrationDetails oDetails = new cGlobal.cRegistrationDetails();
            oDetails.Key = "AAAA-BBBB-CCCC-DDDD";
            // Only the key string reaches the settings. The details object is never activated, so
            // it keeps IsRegistered false and zero days left.
            new cRegistrySettings().SetAsoRegistrationDetails(oDetails.Key);

            Assert.False(oDetails.IsRegistered);
            Assert.Equal(0, oDetails.DaysLeft);
            // Registry.GetValue returns the default -1 when the value name is absent, so reading 0
            // shows that the found flag was written as 0.
            Assert.Equal(0, Registry.GetValue(Registry.CurrentUser.Name + @"\" + cGlobal.HKCU_ASO_ROOTKEY, cGlobal.REGSTR_ASO_REGVERFOUND, -1));
            // Only a key this test created is deleted, so a product key that was already there
            // keeps its registration data.
            if (!bAsoKeyWasThere)
            {
                Registry.CurrentUser.DeleteSubKeyTree(cGlobal.HKCU_ASO_ROOTKEY, false);
                Registry.LocalMachine.DeleteSubKeyTree(cGlobal.HKCU_ASO_ROOTKEY, false);
            }
        }

        [Fact]
        public void ProductPages_AreOnTheConfiguredServerWithTheInstallsDetails()
        {
            // The source text contains a space, so the URL check can see it percent-encoded as
            // %20.
            cGlobal.SetCommonAppDataRegistryValue(cRegistrySettings.REGSTR_APP_UTM_SRC, "setup page", RegistryValueKind.String);

            string sUrl = cGlobal.RCP_PB_BUYNOW_URL;

            Uri oUrl = new Uri(sUrl);
            Assert.Equal("localhost", oUrl.Host);
            Assert.Equal("/buynow/rcp", oUrl.AbsolutePath);
            Assert.Contains("utm_source=setup%20page", sUrl);
            Assert.Contains("version=" + cGlobal.GetApplicationVersion(), sUrl);
            // Resolving "/help" against the buy-now address drops that address's path and query.
            // The help URL must therefore sit at the same server root, with no parameters.
            Assert.Equal(new Uri(oUrl, "/help").ToString(), cGlobal.GetUrl(cGlobal.GetHelpTopic(), false));
        }

        [Fact]
        public void Quarantine_ItemsStoredListedAndRemovedWithTheGlobalStatements()
        {
            string sDb = Path.Combine(m_sTemp, "cache.db");
            cSQliteFunction oDb = new cSQliteFunction();
            oDb.CreateConnection(sDb);
            // deleteData runs any non-query text, so it is also used here to create the master and
            // item tables.
            oDb.deleteData(cGlobal.QUARANTINE_MASTER_CREATE);
            oDb.deleteData(cGlobal.QUARANTINE_CREATE);
            oDb.oConnection = new SQLiteConnection(oDb.DatabaseConnectionString);

            // as cQuarantineSpyware.InsertQItemInDB: master row and its id in one call, then the item
            uint nId = oDb.getScalar(cGlobal.QUARANTINE_MASTER_INSERT + "Bad.Toolbar" + "','" + DateTime.Now + "',0);" + cGlobal.QUARANTINE_MASTER_SELECT);
            Assert.Equal(1u, nId);
            // FillBlankDataSet loads the QUARANTINE table's columns, with no rows, into oDsUpdate.
            // That gives NewRow the column names set below, and UpdateViaDataSet then writes the
            // added row.
            oDb.FillBlankDataSet(cGlobal.QUARANTINE);
            DataRow oRow = oDb.oDsUpdate.Tables[0].NewRow();
            oRow["l_spyparentid"] = nId;
            oRow["l_quarantinepath"] = "q.qzip";
            oRow["l_valuename"] = "c:\\bad.exe";
            oRow["l_quantinetype"] = "Md5";
            oDb.oDsUpdate.Tables[0].Rows.Add(oRow);
            Assert.True(oDb.UpdateViaDataSet());
            // Sets the item count of this master row to 1; the group query reads it back as
            // l_count.
            oDb.deleteData(cGlobal.QUARANTINE_MASTER_UPDATE1 + 1 + cGlobal.QUARANTINE_MASTER_UPDATE2 + nId);

            DataRow oGroup = oDb.SelectData(cGlobal.QUARANTINE_GROUP).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("Bad.Toolbar", oGroup["l_spyname"]);
            // SQLite hands integers back as Int64, which is why the expected count is 1L rather
            // than 1.
            Assert.Equal(1L, oGroup["l_count"]);
            // restore and delete select the items of the chosen threats
            DataTable dtItems = oDb.SelectData(cGlobal.QUARANTINE_TABLE_SELECT_FILENAMES + " AND l_spyname = 'Bad.Toolbar' ").Tables[0];
            Assert.Equal("c:\\bad.exe", dtItems.Rows[0]["l_valuename"]);
            Assert.Empty(oDb.SelectData(cGlobal.QUARANTINE_TABLE_SELECT_FILENAMES + " AND l_spyname = 'Other' ").Tables[0].Rows);

            oDb.deleteData(cGlobal.QUARANTINE_DELETE_BY_QID + dtItems.Rows[0]["l_spyqid"]);
            // Once the only item is deleted by its id, no item row refers to the master id any
            // more.
            Assert.Equal(0u, oDb.getCount("QUARANTINE", cGlobal.QUARANTINE_PARENTID, cGlobal.QUARANTINE_PARENTID_WHERE + nId));
            // a threat left without items goes, whatever condition the caller appends
            oDb.deleteData(cGlobal.QUARANTINE_DELETE + " AND  = 'Bad.Toolbar' ");
            Assert.Empty(oDb.SelectData(cGlobal.QUARANTINE_MASTER_SELECT_ALL).Tables[0].Rows);
        }

        [Fact]
        public void SqliteHelper_DateFieldsStoredFoundUpdatedAndDeleted()
        {
            cSQliteFunction oDb = new cSQliteFunction();
            oDb.CreateConnection(Path.Combine(m_sTemp, "dates.db"));
            // The table is created with the same non-query call. Each later call reports one
            // affected row.
            oDb.deleteData("CREATE TABLE Scans (Name TEXT, ScanDate DATETIME)");
            // code 3 binds the value as a date
            Assert.Equal(1u, oDb.insertData("Scans", new[] { "Name", "ScanDate" }, new byte[] { 1, 3 }, new[] { "first", "2024-05-01 10:00:00" }));
            Assert.Single(oDb.SelectData("SELECT * FROM Scans", "WHERE ScanDate = @ScanDate", new[] { "ScanDate" }, new byte[] { 3 }, new[] { "2024-05-01 10:00:00" }).Tables[0].Rows);
            // The WHERE clause binds its own parameter, OldDate, beside the ScanDate column being
            // set. Both are bound as dates.
            Assert.Equal(1u, oDb.updateData("Scans", new[] { "ScanDate" }, new byte[] { 3 }, new[] { "2024-06-01 10:00:00" }, "WHERE ScanDate = @OldDate", new[] { "OldDate" }, new byte[] { 3 }, new[] { "2024-05-01 10:00:00" }));
            Assert.Equal(1u, oDb.deleteData("Scans", "WHERE ScanDate = @ScanDate", new[] { "ScanDate" }, new byte[] { 3 }, new[] { "2024-06-01 10:00:00" }));
        }
    }
}
