/*
 * Holds the options for one scan: a scan type, five on/off flags for the areas to scan, and a list
 * of extra items paired with integers. Its constructor sets the defaults, a deep scan with every
 * area flag on, so callers only need to change what differs.
 */
using System.Collections.Generic;

using System.Windows.Forms;
using System.ServiceProcess;

namespace ScanEngine.Core
{
    public class cScanParams
    {
        private cEnums.eScanType scanType;
        public cEnums.eScanType ScanType
        {
            get
            {
                return scanType;
            }
            set
            {
                scanType = value;
            }
        }

        private bool scanFileSystem;
        public bool ScanFileSystem
        {
            get
            {
                return scanFileSystem;
            }
            set
            {
                scanFileSystem = value;
            }
        }

        private bool scanCookies;
        public bool ScanCookies
        {
            get
            {
                return scanCookies;
            }
            set
            {
                scanCookies = value;
            }
        }

        private bool scanRegistry;
        public bool ScanRegistry
        {
            get
            {
                return scanRegistry;
            }
            set
            {
                scanRegistry = value;
            }
        }

        private bool scanMemory;
        public bool ScanMemory
        {
            get
            {
                return scanMemory;
            }
            set
            {
                scanMemory = value;
            }
        }

        private bool scanWindowsSettings;
        public bool ScanWindowsSettings
        {
            get
            {
                return scanWindowsSettings;
            }
            set
            {
                scanWindowsSettings = value;
            }
        }

        /// <summary>
        /// The constructor starts this as an empty list, but the setter accepts any list, including
        /// null, and replaces that default.
        /// </summary>
        private List<KeyValuePair<string, int>> customScanItems;
        public List<KeyValuePair<string, int>> CustomScanItems
        {
            get
            {
                return customScanItems;
            }
            set
            {
                customScanItems = value;
            }
        }

        public cScanParams()
        {
            ScanType = cEnums.eScanType.DeepScan;
            bool d, e, m;
            // Chained assignments run right to left, so ScanWindowsSettings, m and ScanMemory all
            // become true here.
            ScanMemory = m = ScanWindowsSettings = true;
            // The locals carry that true value onward: m sets e and ScanRegistry, e then sets d
            // and ScanCookies, and d sets ScanFileSystem, leaving all five flags true.
            ScanRegistry = e = m;
            ScanCookies = d = e;
            ScanFileSystem = d;
            CustomScanItems = new List<KeyValuePair<string, int>>();
        }
    }
}
