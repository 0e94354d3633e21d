namespace ScanEngine.Core
{
    /// <summary>
    /// The report of a scan task's result. cScanEngine declares a field of this type
    /// (m_ReportResult) and calls no member of it, so the class has none.
    /// </summary>
    public class cReportTaskResult
    {
    }
}
