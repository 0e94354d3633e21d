using ScanEngine.Utils;

namespace AdvancedSystemProtector
{
    /// <summary>
    /// Static entry to the application log for code that holds no CUtils instance of its own.
    /// </summary>
    public static class cLogHandler
    {
        private static readonly CUtils m_oUtils = new CUtils();

        public static void LogMessage(string sMessage)
        {
            m_oUtils.WriteToFile(sMessage);
        }
    }
}
