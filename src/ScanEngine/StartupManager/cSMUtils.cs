using System;
using System.Drawing;
using System.IO;
using Microsoft.Win32.SafeHandles;

namespace ScanEngine.StartupManager
{
    /// <summary>
    /// File and system helpers of the start-up manager: a program's icon and target platform, the
    /// system's platform. GetFileIcon keeps the icon it extracted until CloseConnection releases
    /// it; the caller gets its own copy.
    /// </summary>
    public class cSMUtils
    {
        private Icon m_oIcon;

        /// <summary>
        /// Returns a copy of the icon associated with the file, or null when it has none.
        /// </summary>
        public Icon GetFileIcon(string sFilePath)
        {
            CloseConnection();
            m_oIcon = Icon.ExtractAssociatedIcon(sFilePath);
            return m_oIcon == null ? null : (Icon)m_oIcon.Clone();
        }

        /// <summary>
        /// Releases the icon that GetFileIcon extracted.
        /// </summary>
        public void CloseConnection()
        {
            if (m_oIcon != null)
            {
                m_oIcon.Dispose();
                m_oIcon = null;
            }
        }

        /// <summary>
        /// Reads the machine type from the program's PE header: X86 or X64, Unknown for a file that
        /// is not a Windows program or cannot be read.
        /// </summary>
        public cSMGlobal.eFilePlateform GetFilePlateformTarget(string sFilePath)
        {
            try
            {
                using (var oReader = new BinaryReader(File.OpenRead(sFilePath)))
                {
                    // "MZ", then at 0x3C the offset of the "PE\0\0" signature; the machine type follows it.
                    if (oReader.BaseStream.Length < 0x40 || oReader.ReadUInt16() != 0x5A4D)
                        return cSMGlobal.eFilePlateform.Unknown;
                    oReader.BaseStream.Position = 0x3C;
                    long nPEOffset = oReader.ReadUInt32();
                    if (nPEOffset + 6 > oReader.BaseStream.Length)
                        return cSMGlobal.eFilePlateform.Unknown;
                    oReader.BaseStream.Position = nPEOffset;
                    if (oReader.ReadUInt32() != 0x00004550)
                        return cSMGlobal.eFilePlateform.Unknown;
                    var nMachine = oReader.ReadUInt16();
                    if (nMachine == 0x8664)
                        return cSMGlobal.eFilePlateform.X64;
                    if (nMachine == 0x014C)
                        return cSMGlobal.eFilePlateform.X86;
                }
            }
            catch (Exception ex)
            {
                cSMGlobal.oLogger.WriteLog(("GetFilePlateformTarget(" + "" + "): "), ex.Message);
            }

            return cSMGlobal.eFilePlateform.Unknown;
        }

        /// <summary>
        /// The platform of the operating system.
        /// </summary>
        public static cSMGlobal.ePlatform GetPlatform()
        {
            return Environment.Is64BitOperatingSystem ? cSMGlobal.ePlatform.X64 : cSMGlobal.ePlatform.X86;
        }

        /// <summary>
        /// Closes a handle that the caller owns.
        /// </summary>
        public static void CloseHandle(IntPtr hHandle)
        {
            new SafeFileHandle(hHandle, true).Dispose();
        }
    }
}
