using System;

namespace ScanEngine.Core
{
    /// <summary>
    /// One downloadable update named by the server's Update.ini: where it is, its size and hash,
    /// its kind (cEnums.eUpdateType as int) and where the download is kept.
    /// </summary>
    public class cUpdateDetails
    {
        public int UpdateVersion { get; set; }
        public int TotalSize { get; set; }
        public int DownloadedSize { get; set; }
        public int UpdateType { get; set; }
        public int Secquence { get; set; }
        public int OpenInBrowser { get; set; }
        public int IsMandatoryUpdate { get; set; }
        public string UpdateUrl { get; set; }
        public string UpdateSha1 { get; set; }
        public string LocalDownloadPath { get; set; }
        public string UpdateName { get; set; }
    }
}
