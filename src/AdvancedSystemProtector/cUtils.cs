using System.IO;
using ScanEngine.Utils;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// File hashing for the log comparison (frmMain.CompareCurrentLogWithOldLogs).
    /// </summary>
    public static class cUtils
    {
        private static readonly CUtils m_oUtils = new CUtils();

        /// <summary>
        /// SHA-1 of the file at sFilePath after the cache manager has expanded its environment
        /// parts (CUtils.getSha128); null when the file does not exist.
        /// </summary>
        public static string GetSHAHashValue(string sFilePath, ref cFileCacheManager oCacheManager)
        {
            oCacheManager.ValidateFilePath(ref sFilePath);
            if (!File.Exists(sFilePath))
            {
                return null;
            }
            return m_oUtils.getSha128(sFilePath);
        }
    }
}
