using System;

namespace ScanEngine.Utils
{
    /// <summary>
    /// CRC-64 (ECMA-182 polynomial, reflected, as in CRC-64/XZ) over a byte array. Compute(0, data)
    /// gives the plain CRC of data; passing an earlier result as the seed continues it.
    /// </summary>
    public static class Crc64New
    {
        private const ulong POLYNOMIAL = 0xC96C5795D7870F42UL;
        private static readonly ulong[] m_Table = CreateTable();

        private static ulong[] CreateTable()
        {
            ulong[] oTable = new ulong[256];
            for (ulong i = 0; i < 256; i++)
            {
                ulong nCrc = i;
                for (int j = 0; j < 8; j++)
                    nCrc = (nCrc & 1) != 0 ? (nCrc >> 1) ^ POLYNOMIAL : nCrc >> 1;
                oTable[i] = nCrc;
            }
            return oTable;
        }

        public static ulong Compute(ulong nSeed, byte[] bData)
        {
            ulong nCrc = ~nSeed;
            foreach (byte b in bData)
                nCrc = m_Table[(nCrc ^ b) & 0xFF] ^ (nCrc >> 8);
            return ~nCrc;
        }
    }
}
