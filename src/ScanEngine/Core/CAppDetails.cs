using System.Runtime.InteropServices;

namespace ScanEngine.Core
{
    /// <summary>
    /// Passed by reference to helper.dll's RW_ShowIPM; the program sets none of its fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CAppDetails
    {
    }

    /// <summary>
    /// Passed by reference to helper.dll's RW_ShowIPMOnly; the program sets none of its fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CIPMDetails
    {
    }
}
