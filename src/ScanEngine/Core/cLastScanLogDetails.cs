using System;

namespace ScanEngine.Core
{
    /// <summary>
    /// Last Scan info
    /// </summary>
    public class cLastScanLogDetails
    {
        /// <summary>
        /// Settable record of the last scan's summary; no property checks its value.
        /// </summary>
        private string m_LogPath = string.Empty;
        private int m_FoundItem = 0;
        /// <summary>
        /// The date and elapsed time are kept as already formatted text, so no parsing or culture
        /// conversion happens here.
        /// </summary>
        private string m_LastScanDate = string.Empty;
        /// <summary>
        /// Number fields default to zero, and the string fields to empty rather than null, until a
        /// caller assigns them.
        /// </summary>
        private int m_LastScanState = 0;
        private int m_TotalFixedCount = 0;
        private int m_MaxDamageLevel = 0;
        private int m_DbVersion = 0;
        /// <summary>
        /// The current and total fixed counts are separate fields; nothing here keeps them
        /// consistent with each other or with FoundItem.
        /// </summary>
        private int m_CurrentFixedCount = 0;
        private int m_ObjectScanned = 0;
        private string m_TimeElapsed = String.Empty;

        /// <summary>
        /// Log Path
        /// </summary>
        public string LogPath
        {
            get { return m_LogPath; }
            set { m_LogPath = value; }
        }

        /// <summary>
        /// Found Item
        /// </summary>
        public int FoundItem
        {
            get { return m_FoundItem; }
            set { m_FoundItem = value; }
        }

        /// <summary>
        /// Last Scan Date & Time
        /// </summary>
        public string LastScanDate
        {
            get { return m_LastScanDate; }
            set { m_LastScanDate = value; }
        }

        /// <summary>
        /// Last Scan State
        /// </summary>
        public int LastScanState
        {
            get { return m_LastScanState; }
            set { m_LastScanState = value; }
        }


        /// <summary>
        /// Total Fixed Count
        /// </summary>
        public int TotalFixedCount
        {
            get { return m_TotalFixedCount; }
            set { m_TotalFixedCount = value; }
        }

        /// <summary>
        /// Maximum Damage Level
        /// </summary>
        public int MaxDamageLevel
        {
            get { return m_MaxDamageLevel; }
            set { m_MaxDamageLevel = value; }
        }

        /// <summary>
        /// Last Db Version
        /// </summary>
        public int DbVersion
        {
            get { return m_DbVersion; }
            set { m_DbVersion = value; }
        }

        

        /// <summary>
        /// Current Fixed Item Count
        /// </summary>
        public int CurrentFixedCount
        {
            get { return m_CurrentFixedCount; }
            set { m_CurrentFixedCount = value; }
        }

        /// <summary>
        /// Object Scanned
        /// </summary>
        public int ObjectScanned
        {
            get { return m_ObjectScanned; }
            set { m_ObjectScanned = value; }
        }

        /// <summary>
        /// Time Elapsed
        /// </summary>
        public string TimeElapsed
        {
            get { return m_TimeElapsed; }
            set { m_TimeElapsed = value; }
        }
    }
}
