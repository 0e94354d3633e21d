// Stand-in for ScanDll, the vendor's file-scanner library (not public, not served).
// Only the members the scan engine calls. cScanFile.ScanFile computes the file's signatures for
// real: Md5Signature is the 64-bit string hash of the file's MD5 as lower-case hex (the text that
// CUtils.getMD5 gives), Signature is the string hash of the printable strings of a PE file.
// Authenticode is not checked here: the digital-signature fields stay false/empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ScanDll
{
    public enum eScanResult
    {
        SCAN_RESULT_UNDEFINED,
        SCAN_RESULT_SUCCESS,
        SCAN_RESULT_FAIL,
        FileBad
    }

    public enum eSignatureType
    {
        MD5HASH,
        STRINGHASH,
        Md5FileSignature
    }

    /// <summary>
    /// Settings the engine hands to the scanner before a file scan.
    /// </summary>
    public static class cGlobal
    {
        public static List<ulong> lsSetupSignatures = new List<ulong>();
        public static List<string> lsSetupStrings = new List<string>();
        public static long nMaxFileSize;
        public static string LogPath;
        public static string UnpackerExePath;
        public static string ExtractionPath;
    }

    public class cScanFile
    {
        public string FileName { get; set; }
        public eSignatureType SignatureType { get; private set; }
        public ulong Md5Signature { get; private set; }
        public ulong Signature { get; private set; }
        public ulong PublicKey { get; private set; }
        public bool IsDigitallySigned { get; private set; }
        public string DigSignSubject { get; private set; } = string.Empty;
        public bool Packed { get; private set; }
        public bool Setup { get; private set; }

        /// <summary>
        /// FAIL when the file cannot be read, UNDEFINED when it is larger than nMaxFileSize (no
        /// hashes), FileBad for an "MZ" file without a valid PE header, else SUCCESS. PE files are
        /// typed STRINGHASH, every other file MD5HASH.
        /// </summary>
        public eScanResult ScanFile()
        {
            byte[] arrData;
            try
            {
                string sPath = ResolvePath(FileName);
                if (cGlobal.nMaxFileSize > 0 && new FileInfo(sPath).Length > cGlobal.nMaxFileSize)
                    return eScanResult.SCAN_RESULT_UNDEFINED;
                using (FileStream fs = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (MemoryStream ms = new MemoryStream())
                {
                    fs.CopyTo(ms);
                    arrData = ms.ToArray();
                }
            }
            catch (Exception)
            {
                return eScanResult.SCAN_RESULT_FAIL;
            }

            StringBuilder sMd5 = new StringBuilder(32);
            using (MD5 oMd5 = MD5.Create())
                foreach (byte b in oMd5.ComputeHash(arrData))
                    sMd5.Append(b.ToString("x2"));
            Md5Signature = GetStringHash(sMd5.ToString());
            SignatureType = eSignatureType.MD5HASH;

            string sStrings = GetPrintableStrings(arrData);
            Setup = (cGlobal.lsSetupSignatures != null && cGlobal.lsSetupSignatures.Contains(Md5Signature))
                || (cGlobal.lsSetupStrings != null && cGlobal.lsSetupStrings.Exists(s => !string.IsNullOrEmpty(s) && sStrings.IndexOf(s, StringComparison.OrdinalIgnoreCase) > -1));

            if (arrData.Length < 2 || arrData[0] != 'M' || arrData[1] != 'Z')
                return eScanResult.SCAN_RESULT_SUCCESS;

            // e_lfanew at 0x3C points at the "PE\0\0" header.
            int nPeOffset = arrData.Length >= 0x40 ? BitConverter.ToInt32(arrData, 0x3C) : -1;
            if (nPeOffset < 0x40 || nPeOffset > arrData.Length - 4 || arrData[nPeOffset] != 'P' || arrData[nPeOffset + 1] != 'E')
            {
                SignatureType = eSignatureType.Md5FileSignature;
                return eScanResult.FileBad;
            }

            Signature = GetStringHash(sStrings);
            SignatureType = eSignatureType.STRINGHASH;
            Packed = sStrings.Contains("UPX!") || sStrings.Contains(".aspack");
            Setup = Setup || (cGlobal.lsSetupSignatures != null && cGlobal.lsSetupSignatures.Contains(Signature));
            return eScanResult.SCAN_RESULT_SUCCESS;
        }

        /// <summary>
        /// No Authenticode check is available here, so the file counts as not signed.
        /// </summary>
        public void VerifyDigitalSignature()
        {
            IsDigitallySigned = false;
            PublicKey = 0;
            DigSignSubject = string.Empty;
        }

        /// <summary>
        /// The engine hands over lower-cased paths, as a Windows file system ignores case. On a
        /// file system that does not, each part of the path is matched without case.
        /// </summary>
        private static string ResolvePath(string sPath)
        {
            if (File.Exists(sPath) || !Path.IsPathRooted(sPath))
                return sPath;
            string sResolved = Path.GetPathRoot(sPath);
            foreach (string sPart in sPath.Substring(sResolved.Length).Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
            {
                string sNext = Path.Combine(sResolved, sPart);
                if (!File.Exists(sNext) && !Directory.Exists(sNext) && Directory.Exists(sResolved))
                    sNext = Directory.EnumerateFileSystemEntries(sResolved).FirstOrDefault(s => string.Equals(Path.GetFileName(s), sPart, StringComparison.OrdinalIgnoreCase)) ?? sNext;
                sResolved = sNext;
            }
            return sResolved;
        }

        /// <summary>
        /// Runs of five or more printable ASCII characters, one per line.
        /// </summary>
        private static string GetPrintableStrings(byte[] arrData)
        {
            StringBuilder sAll = new StringBuilder();
            StringBuilder sRun = new StringBuilder();
            foreach (byte b in arrData)
            {
                if (b >= 0x20 && b < 0x7F)
                {
                    sRun.Append((char)b);
                    continue;
                }
                if (sRun.Length >= 5)
                    sAll.Append(sRun).Append('\n');
                sRun.Length = 0;
            }
            if (sRun.Length >= 5)
                sAll.Append(sRun);
            return sAll.ToString();
        }

        /// <summary>
        /// CRC-64 (ECMA-182 polynomial, reflected) of the text's UTF-8 bytes.
        /// </summary>
        public static ulong GetStringHash(string sText)
        {
            ulong nCrc = ulong.MaxValue;
            foreach (byte b in Encoding.UTF8.GetBytes(sText))
            {
                nCrc ^= b;
                for (int i = 0; i < 8; i++)
                    nCrc = (nCrc & 1) != 0 ? (nCrc >> 1) ^ 0xC96C5795D7870F42UL : nCrc >> 1;
            }
            return ~nCrc;
        }
    }
}
