using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using ScanEngine.Core;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;
using Xunit;

namespace Tests
{
    /// <summary>Rules of the shared engine types that the scan and result jobs rest on.</summary>
    public class FoundationTests
    {
        private static cFoundItems RegistryItem(string sHive, string sKey, string sValue, string sSpyware)
        {
            cFoundItems oItem = new cFoundItems();
            oItem.Value_1 = sHive;
            oItem.Value_2 = sKey;
            oItem.Value_3 = sValue;
            oItem.FoundType = cEnums.eDbType.Registry;
            oItem.FoundArea = cEnums.eScanArea.Registry;
            oItem.SpywareName = sSpyware;
            return oItem;
        }

        [Fact]
        public void FoundItemAlreadyListedIsRecognisedWhateverItsSpywareDetails()
        {
            // The registry scan builds a bare item and asks List.Contains whether it was reported
            // in this pass; the listed item already carries its spyware name, and registry names
            // differ in case.
            List<cFoundItems> lstReported = new List<cFoundItems> { RegistryItem("HKEY_CURRENT_USER", @"Software\Bad", null, "Bad.Toolbar") };

            Assert.Contains(RegistryItem("HKEY_CURRENT_USER", @"SOFTWARE\bad", string.Empty, null), lstReported);
            Assert.DoesNotContain(RegistryItem("HKEY_CURRENT_USER", @"Software\Bad", "Run", null), lstReported);
        }

        [Fact]
        public void ResultsOfANewLogExceptAnOldLogKeepOnlyNewItems()
        {
            // Comparing the latest scan log with older ones keeps only items no older log holds.
            List<cFoundItems> lstOld = new List<cFoundItems> { RegistryItem("HKEY_LOCAL_MACHINE", @"Software\A", "x", "A") };
            List<cFoundItems> lstNew = new List<cFoundItems> { RegistryItem("HKEY_LOCAL_MACHINE", @"Software\A", "x", "A"), RegistryItem("HKEY_LOCAL_MACHINE", @"Software\B", "y", "B") };

            List<cFoundItems> lstChanged = lstNew.Except(lstOld).ToList();

            Assert.Single(lstChanged);
            Assert.Equal(@"Software\B", lstChanged[0].Value_2);
        }

        [Fact]
        public void WindowsSettingsCatalogueListsEachCheckForBothHives()
        {
            // The Windows-settings scan starts from this catalogue: the Task Manager policy is
            // checked under the current user and the machine, and is set back by changing it.
            List<cRegistryDetails> lstBefore = new List<cRegistryDetails>(cRegistrySections.lstRegDetails);
            cRegistrySections.lstRegDetails.Clear();
            try
            {
                cRegistrySections.FillRegistryDetails();

                List<cRegistryDetails> lstTaskManager = cRegistrySections.lstRegDetails.Where(o => o.Section == cEnums.eWindowsSettingSection.Task_Manager).ToList();
                Assert.Contains(lstTaskManager, o => o.RootKey == "HKEY_CURRENT_USER" && o.RegValueName == "DisableTaskMgr");
                Assert.Contains(lstTaskManager, o => o.RootKey == "HKEY_LOCAL_MACHINE" && o.RegValueName == "DisableTaskMgr");
                Assert.All(lstTaskManager, o => Assert.Equal(cEnums.eActionToPerform.ChangeValue, o.ActionToPerform));
            }
            finally
            {
                cRegistrySections.lstRegDetails.Clear();
                cRegistrySections.lstRegDetails.AddRange(lstBefore);
            }
        }

        [Fact]
        public void WindowsSettingsCatalogueStaysEmptyWhenTheSettingsAreNotLoaded()
        {
            List<cRegistryDetails> lstBefore = new List<cRegistryDetails>(cRegistrySections.lstRegDetails);
            cRegistrySections.lstRegDetails.Clear();
            cRegistrySections.bLoadWindowsSettings = false;
            try
            {
                cRegistrySections.FillRegistryDetails();

                Assert.Empty(cRegistrySections.lstRegDetails);
            }
            finally
            {
                cRegistrySections.bLoadWindowsSettings = true;
                cRegistrySections.lstRegDetails.AddRange(lstBefore);
            }
        }

        [Fact]
        public void PathsAreTokenisedByTheirDeepestKnownFolder()
        {
            // Path CRCs in the signature lists are taken of paths whose machine folders are
            // replaced by tokens. A file in the user's app data lies inside the profile too, but
            // must get the app-data token, not the profile's.
            string sAppDataFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "evil", "x.exe");
            string sProfileFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "evil", "x.exe");
            string sTail = Path.DirectorySeparatorChar + "evil" + Path.DirectorySeparatorChar + "x.exe";
            cFileCacheManager oCache = new cFileCacheManager();

            oCache.ValidateFilePath(ref sAppDataFile);
            oCache.ValidateFilePath(ref sProfileFile);

            Assert.EndsWith(sTail, sAppDataFile);
            Assert.EndsWith(sTail, sProfileFile);
            Assert.DoesNotContain(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), sAppDataFile);
            Assert.DoesNotContain(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), sProfileFile);
            Assert.NotEqual(sAppDataFile, sProfileFile);
        }

        [Fact]
        public void SpywareNamesBecomeFolderNamesAndBack()
        {
            // Quarantine keeps a spyware's items in a folder named after it, so a backslash in
            // the name is written as "%%" (and a "%" as "!!" when there is no backslash).
            CUtils oUtils = new CUtils();

            string sWithBackslash = oUtils.EncodeSpywareName(@"Trojan\Agent%1");
            string sWithPercent = oUtils.EncodeSpywareName("Ad%Ware");

            Assert.Equal("Trojan%%Agent%1", sWithBackslash);
            Assert.Equal("Ad!!Ware", sWithPercent);
            Assert.Equal(@"Trojan\Agent%1", oUtils.DecodeSpywareName(sWithBackslash));
            Assert.Equal("Ad%Ware", oUtils.DecodeSpywareName(sWithPercent));
        }

        [Fact]
        public void SubkeysOfAMissingRegistryKeyAreAnEmptyList()
        {
            // The home page shield reads Internet Explorer's key, which may not be there yet.
            string sKey = @"Software\FoundationTests" + Guid.NewGuid().ToString("N");
            try
            {
                Assert.Empty(new CUtils().GetRegistryExtWithValue("main", Microsoft.Win32.Registry.CurrentUser, sKey, "start page", string.Empty));
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(sKey, false);
            }
        }

        [Fact]
        public void APathHasOneCrcWhicheverScanTakesIt()
        {
            // The file scan hashes paths with Crc64New over their ANSI bytes, the CRC scan through
            // CUtils.getUnmanagedFileCrc; both look in the same path list.
            string sPath = @"c:\users\x\appdata\evil\x.exe";

            Assert.Equal(Crc64New.Compute(0, Encoding.Default.GetBytes(sPath)), new CUtils().getUnmanagedFileCrc(sPath));
            Assert.NotEqual(new CUtils().getUnmanagedFileCrc(sPath), new CUtils().getUnmanagedFileCrc(sPath + "."));
        }
    }
}
