/*
 * Queries the Windows security center over WMI and returns one item per registered antivirus
 * product: its display name, and whether its signatures are up to date, taken from the low byte of
 * productState.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace ScanEngine.Core
{
    /// <summary>
    /// The antivirus products that Windows' security center lists (WMI).
    /// </summary>
    public class cAntiVirusDetails
    {
        public enum eUpdateState { Unknown = 0, UpToDate = 1, OutOfDate = 2 }

        public class cAntiVirusItem
        {
            public string AntiVirusName;
            public eUpdateState UpdateState;
        }

        public List<cAntiVirusItem> GetWMIAntiVirus()
        {
            List<cAntiVirusItem> loItems = new List<cAntiVirusItem>();
            // When no product is registered, the query yields nothing and an empty list is
            // returned.
            using (ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(@"root\SecurityCenter2", "SELECT * FROM AntiVirusProduct"))
            {
                foreach (ManagementBaseObject oProduct in oSearcher.Get())
                {
                    // productState: its lowest byte is 0x00 when the signatures are up to date.
                    uint nState = Convert.ToUInt32(oProduct["productState"]);
                    loItems.Add(new cAntiVirusItem
                    {
                        AntiVirusName = Convert.ToString(oProduct["displayName"]),
                        UpdateState = (nState & 0xFF) == 0 ? eUpdateState.UpToDate : eUpdateState.OutOfDate
                    });
                }
            }
            return loItems;
        }
    }
}
