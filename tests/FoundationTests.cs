using System.Collections.Generic;
using System.Linq;
using ScanEngine.Core;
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
    }
}
