using System;

namespace ScanEngine.Core
{
    /// <summary>
    /// Progress of a scan, clean, quarantine or update step: the message, the item being worked
    /// on and how far the work has come (Progress of MaxCount).
    /// </summary>
    public class cProgressArgs
    {
        public string CustomMessage { get; set; }
        public string ScanItem { get; set; }
        public bool PrintOnNewLine { get; set; }
        public int MaxCount { get; set; }
        public int Progress { get; set; }
        public cEnums.eScanArea ScanArea { get; set; }
        public DateTime StartTime { get; set; }

        /// <summary>Progress as a percentage of MaxCount (0 while MaxCount is 0).</summary>
        public int PercentCompleted
        {
            get { return MaxCount > 0 ? (int)((long)Progress * 100 / MaxCount) : 0; }
        }

        // The UI's names for members above.
        public string Message { get { return CustomMessage; } set { CustomMessage = value; } }
        public int TotalItemCount { get { return MaxCount; } set { MaxCount = value; } }
        public int CurrentItemCount { get { return Progress; } set { Progress = value; } }
        public string CleanObject { get { return ScanItem; } set { ScanItem = value; } }
        public string CleanObjectDesc { get { return CustomMessage; } set { CustomMessage = value; } }
    }
}
