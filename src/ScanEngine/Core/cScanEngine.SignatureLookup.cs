/*
 * Matches files against signature collections and gathers the findings into one result dictionary
 * that is used for cleaning. ScanFilesInSystem and ScanFilesInSystemByCrc both lowercase the file
 * path and any archive path and drop paths found in the ignore or exclusion lists. They then try
 * an MD5-based lookup, a file-signature lookup and a path-CRC lookup in turn, filling the caller's
 * cFoundItems on the first hit. LoadResults pulls each database type's found items from
 * m_BuildDatabase into m_DFinalResultList, appends Windows-settings registry issues, and then
 * removes entries keyed by archive cookies. BinarySearch calls on m_IgnoredFiles, m_DigSignKeys
 * and List-based key collections need those lists sorted.
 */
using ScanDll;
using ScanEngine.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics.Eventing.Reader;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;


#pragma warning disable 162, 618, 1030, 1591, 1685

namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        #region "Scan File"

        /// <summary>
        /// Returns true when the file matches a database, with oFiles filled and the hash, db type
        /// and malware info returned through the out parameters. It returns false when the file is
        /// excluded, has no match or has a whitelisted signer, and also when any exception occurs,
        /// which is logged. sCookies is the archive path of a file taken from an archive, or empty
        /// for a plain file.
        /// </summary>
        private bool ScanFilesInSystem(string sFilePathToScan, ref cFoundItems oFiles, out UInt64 nFileHashCode, out cEnums.eDbType oDbTypeToSearch, string sCookies, out cMalwareInfo<UInt64> oBaseResult, bool SearchInYaraCache = false)
        {
            // The out values are set before the try, so every early return leaves the caller with
            // null, 0 and eDbType.None unless a match overwrites them.
            cScanFilesInSystemPaths oExclusion = new cScanFilesInSystemPaths();
            oExclusion.sArchivePath = sCookies;
            oExclusion.sFilePath = sFilePathToScan;

            oBaseResult = null;
            nFileHashCode = 0;
            oDbTypeToSearch = cEnums.eDbType.None;

            try
            {
                // Both paths are lowercased before lookup, so m_IgnoredFiles must hold lowercase
                // entries in sorted order for BinarySearch to find them. A null sCookies makes
                // ToLower throw here, and the outer catch logs the exception and returns false.
                oExclusion.sFilePath = oExclusion.sFilePath.ToLower();
                oExclusion.sArchivePath = oExclusion.sArchivePath.ToLower();
                string sFullName = oExclusion.sFilePath;
                // Pass temporary file path which stores current compress file content
                // Scan file path and temp file path for exclusion (if inside folder is found scanned file path will be ignored)
                if (!string.IsNullOrEmpty(oExclusion.sArchivePath))
                {
                    if (m_IgnoredFiles.BinarySearch(oExclusion.sArchivePath) > -1) return false;
                    // Each entry of m_ExcludedFiles is used as a regex and matched
                    // case-insensitively anywhere in the path unless the pattern anchors itself.
                    // Matching any one pattern excludes the path.
                    if (m_ExcludedFiles.Count(s => System.Text.RegularExpressions.Regex.IsMatch(oExclusion.sArchivePath, s, System.Text.RegularExpressions.RegexOptions.IgnoreCase)) > 0) return false;

                    // The display name joins the archive path, the cookie separator, the text
                    // after the file path's last backslash, and a closing brace. When the path has
                    // no backslash, LastIndexOf returns -1, so Substring(0) keeps the whole path.
                    sFullName = oExclusion.sArchivePath + cGlobal.STRING_COOKIESEPERATOR + oExclusion.sFilePath.Substring(oExclusion.sFilePath.LastIndexOf(cGlobal.STRING_BACKSLASH) + 1) + cGlobal.STRING_BRACESCLOSE;
                    // Marking the item as CompressedZip makes the later steps report the archive
                    // path in Value_1 and skip the packed or setup classification.
                    oFiles.PackedType = cEnums.ePackedType.CompressedZip;
                }

                // The file path is checked too, so an archive member can be ignored or excluded by
                // its own path even when the archive itself passed.
                if (m_IgnoredFiles.BinarySearch(oExclusion.sFilePath) > -1) return false;
                if (m_ExcludedFiles.Count(s => System.Text.RegularExpressions.Regex.IsMatch(oExclusion.sFilePath, s, System.Text.RegularExpressions.RegexOptions.IgnoreCase)) > 0) return false;

                eScanResult oResult = eScanResult.SCAN_RESULT_UNDEFINED;
                try
                {
                    // cScanFile does the file analysis. Its result and SignatureType decide which
                    // single collection is searched in the branches below.
                    cScanFile oScanFile = new cScanFile();
                    oScanFile.FileName = oExclusion.sFilePath;

                    // If file type is PE
                    oResult = oScanFile.ScanFile();

                    if (oResult == eScanResult.SCAN_RESULT_SUCCESS)
                    {
                        // If PE Scanning is successful, get the signature type
                        if (oScanFile.SignatureType == eSignatureType.MD5HASH)
                        {
                            // SearchInGenericCollection returns the matching malware info or null.
                            // A null result means no hit, and control falls through to the path
                            // lookup further down.
                            oBaseResult = SearchInGenericCollection<ulong>(oScanFile.Md5Signature, ref m_Md5Keys);

                            if (oBaseResult != null)
                            {
                                // verify digital signature while Malware found 
                                oScanFile.VerifyDigitalSignature();
                                // A hit is dropped and the file is not reported when its signer's
                                // public key is in the signer list.
                                if (oScanFile.IsDigitallySigned)
                                {
                                    // A match is dropped when the file's signer public key is in
                                    // m_DigSignKeys. BinarySearch needs that list sorted.
                                    if (m_DigSignKeys.BinarySearch(oScanFile.PublicKey) > -1)
                                    {
                                        oScanFile = null;
                                        return false;
                                    }

                                }

                                nFileHashCode = oScanFile.Signature;
                                // For archive members Value_1 holds the archive path, so any later
                                // action targets the archive and not the temporary file.
                                oFiles.Value_1 = oFiles.PackedType == cEnums.ePackedType.CompressedZip ? oExclusion.sArchivePath : oExclusion.sFilePath;
                                oFiles.Value_2 = oScanFile.Md5Signature.ToString();
                                oFiles.Value_3 = oScanFile.Signature.ToString();

                                // Value_4 is an MD5 computed by m_Utils from the file on disk. It
                                // is separate from the Md5Signature that cScanFile produced for
                                // the lookup.
                                oFiles.Value_4 = m_Utils.getMD5(oExclusion.sFilePath);
                                oFiles.Value_5 = string.Format(Resources.frmMain.STRING_SIGNATURENAMECAPTION, oScanFile.PublicKey.ToString(), oScanFile.DigSignSubject);
                                oFiles.DisplayValue = sFullName;
                                oFiles.FoundType = cEnums.eDbType.Md5;

                                oDbTypeToSearch = cEnums.eDbType.Md5;

                                // Packed is checked before Setup, so a file flagged both ways is
                                // classified as Packed.
                                if (oFiles.PackedType != cEnums.ePackedType.CompressedZip)
                                {
                                    if (oScanFile.Packed)
                                        oFiles.PackedType = cEnums.ePackedType.Packed;
                                    else if (oScanFile.Setup)
                                        oFiles.PackedType = cEnums.ePackedType.Setup;
                                }
                                oScanFile = null;
                                return true;
                            }
                        }
                        else if (oScanFile.SignatureType == eSignatureType.STRINGHASH)
                        {
                            // For STRINGHASH files the cScanFile Signature value is the key
                            // searched in m_FileSignatureKeys.
                            oBaseResult = SearchInGenericCollection<ulong>(oScanFile.Signature, ref m_FileSignatureKeys);
                            if (oBaseResult != null)
                            {
                                // verify digital signature while Malware found 
                                oScanFile.VerifyDigitalSignature();
                                if (oScanFile.IsDigitallySigned)
                                {
                                    if (m_DigSignKeys.BinarySearch(oScanFile.PublicKey) > -1)
                                    {
                                        oScanFile = null;
                                        return false; ;
                                    }

                                }

                                // The reported hash code is the file signature value, which is the
                                // same value that produced the hit.
                                nFileHashCode = oScanFile.Signature;
                                oFiles.Value_1 = oFiles.PackedType == cEnums.ePackedType.CompressedZip ? oExclusion.sArchivePath : oExclusion.sFilePath;
                                oFiles.Value_2 = oScanFile.Md5Signature.ToString();
                                oFiles.Value_3 = oScanFile.Signature.ToString();
                                oFiles.DisplayValue = sFullName;
                                oFiles.FoundType = cEnums.eDbType.FileSignature;
                                oFiles.Value_4 = m_Utils.getMD5(oExclusion.sFilePath);
                                oFiles.Value_5 = string.Format(Resources.frmMain.STRING_SIGNATURENAMECAPTION, oScanFile.PublicKey.ToString(), oScanFile.DigSignSubject);
                                oDbTypeToSearch = cEnums.eDbType.FileSignature;

                                if (oFiles.PackedType != cEnums.ePackedType.CompressedZip)
                                {
                                    if (oScanFile.Packed)
                                        oFiles.PackedType = cEnums.ePackedType.Packed;
                                    else if (oScanFile.Setup)
                                        oFiles.PackedType = cEnums.ePackedType.Setup;
                                }

                                oScanFile = null;
                                return true;
                            }
                        }
                        else if (cGlobal.bIsWindows7SP1OrAbove && SearchInYaraCache)
                        {
                            // YARA is tried here only when SignatureType is neither MD5HASH nor
                            // STRINGHASH and the caller asked for it on a qualifying OS.
                            // ScanFile_YARA fills oFiles itself.
                            if (ScanFile_YARA(oExclusion.sFilePath, ref oFiles, oExclusion.sArchivePath, sFullName))
                            {
                                oDbTypeToSearch = cEnums.eDbType.YARARuleSet;
                                oScanFile = null;
                                return true;
                            }
                        }
                    }

                    // If file type is non PE
                    if (oResult != eScanResult.SCAN_RESULT_FAIL)
                    {
                        ulong nCrc = 0;
                        // The path is normalised by ValidateFilePath and then hashed with CRC64
                        // over its bytes in the system default code page. The keys in
                        // m_FilePathKeys only match if they were built the same way.
                        string sFilePath = oExclusion.sFilePath.ToLower();
                        m_FileCacheManager.ValidateFilePath(ref sFilePath);

                        byte[] bytes = System.Text.Encoding.Default.GetBytes(sFilePath);
                        // The CRC is computed before the empty check below, which only decides
                        // whether the lookup runs.
                        nCrc = Crc64New.Compute(0, bytes);
                        bytes = null;

                        if (!string.IsNullOrEmpty(sFilePath))
                        {
                            oBaseResult = SearchInGenericCollection<ulong>(nCrc, ref m_FilePathKeys);

                            if (oBaseResult != null)
                            {
                                // verify digital signature while Malware found 
                                oScanFile.VerifyDigitalSignature();
                                if (oScanFile.IsDigitallySigned)
                                {
                                    if (m_DigSignKeys.BinarySearch(oScanFile.PublicKey) > -1)
                                    {
                                        oScanFile = null;
                                        return false;
                                    }

                                }

                                // For path hits the reported hash code is the path CRC, not a file
                                // signature.
                                nFileHashCode = nCrc;
                                oFiles.Value_1 = oFiles.PackedType == cEnums.ePackedType.CompressedZip ? oExclusion.sArchivePath : oExclusion.sFilePath;
                                oFiles.Value_2 = oScanFile.Md5Signature.ToString();
                                oFiles.Value_3 = oScanFile.Signature.ToString();
                                oFiles.Value_4 = m_Utils.getMD5(oExclusion.sFilePath);
                                oFiles.Value_5 = string.Format(Resources.frmMain.STRING_SIGNATURENAMECAPTION, oScanFile.PublicKey.ToString(), oScanFile.DigSignSubject);
                                oFiles.DisplayValue = sFullName;
                                oFiles.FoundType = cEnums.eDbType.FilePaths;

                                oDbTypeToSearch = cEnums.eDbType.FilePaths;
                                // When IsShortcut accepts the matched path, its shortcut target is
                                // also reported. This happens only if the target is local and
                                // exists, and it uses the same hash and malware info as the
                                // shortcut.
                                if (m_Utils.IsShortcut(oExclusion.sFilePath))
                                {
                                    // The shortcut target is reported separately through
                                    // CheckIfDatabaseMatchesTheItem, while the shortcut itself is
                                    // still returned through oFiles.
                                    string sTargetPath = m_Utils.GetShortcutTargetFile(oExclusion.sFilePath);

                                    if (!string.IsNullOrEmpty(sTargetPath))
                                    {
                                        if (!cWin32APIs.PathIsNetworkPath(sTargetPath) && File.Exists(sTargetPath))
                                        {
                                            // The target inherits the shortcut's path CRC and
                                            // malware info. Its Value_3 is left empty because no
                                            // signature is computed for it.
                                            ulong nHashCode = nFileHashCode;

                                            cFoundItems cf = new cFoundItems();
                                            cf.Value_1 = sTargetPath;
                                            cf.Value_2 = m_Utils.getMD5(sTargetPath);
                                            cf.Value_3 = string.Empty;
                                            cf.DisplayValue = sTargetPath;
                                            cf.FoundType = cEnums.eDbType.FilePaths;

                                            cEnums.eDbType dbType = cEnums.eDbType.FilePaths;
                                            CheckIfDatabaseMatchesTheItem<UInt64>(cf, nHashCode, dbType, cEnums.eScanArea.FileSystem, oBaseResult);
                                        }
                                    }
                                }

                                oScanFile = null;
                                return true;
                            }

                            else if (cGlobal.bIsWindows7SP1OrAbove && SearchInYaraCache)
                            {
                                try
                                {
                                    if (ScanFile_YARA(oExclusion.sFilePath, ref oFiles, oExclusion.sArchivePath, sFullName))
                                    {
                                        oDbTypeToSearch = cEnums.eDbType.YARARuleSet;
                                        oScanFile = null;
                                        return true;
                                    }
                                }
                                catch (Exception)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    // Reaching this point means no collection matched, so the method returns false
                    // at the end.
                    oScanFile = null;
                }
                catch (Exception ex)
                {
                    // The log entry uses the LOGS_ERROR_CODE format with this object's ToString
                    // and the exception message.
                    m_Utils.WriteToFile(string.Format(Resources.frmMain.LOGS_ERROR_CODE, this.ToString(), ex.Message));
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(string.Format(Resources.frmMain.LOGS_ERROR_CODE, this.ToString(), ex.Message));
                return false;
            }
            return false;
        }

        /// <summary>
        /// This variant computes the hashes itself through m_Utils instead of using cScanFile, and
        /// has no signer check and no YARA step. Each key is the getUnmanagedFileCrc of a text: the
        /// MD5 string, the file-signature string or the normalised path. The exclusion handling and
        /// the out-parameter rules are the same as in ScanFilesInSystem.
        /// </summary>
        private bool ScanFilesInSystemByCrc(string sFilePathToScan, ref cFoundItems oFiles, out ulong nFileHashCode, out cEnums.eDbType oDbTypeToSearch, string sCookies, out cMalwareInfo<ulong> oBaseResult)
        {
            cScanEngine.cScanFilesInSystemByCrcPaths oExclusion = new cScanEngine.cScanFilesInSystemByCrcPaths();
            oExclusion.sArchivePath = sCookies;
            oExclusion.sFilePath = sFilePathToScan;
            oBaseResult = null;
            nFileHashCode = 0uL;
            oDbTypeToSearch = cEnums.eDbType.None;
            try
            {
                oExclusion.sFilePath = oExclusion.sFilePath.ToLower();
                oExclusion.sArchivePath = oExclusion.sArchivePath.ToLower();
                string sFullName = oExclusion.sFilePath;
                if (!string.IsNullOrEmpty(oExclusion.sArchivePath))
                {
                    if (this.m_IgnoredFiles.BinarySearch(oExclusion.sArchivePath) > -1)
                    {
                        return false;
                    }
                    if (this.m_ExcludedFiles.Count(s => System.Text.RegularExpressions.Regex.IsMatch(oExclusion.sArchivePath, s, System.Text.RegularExpressions.RegexOptions.IgnoreCase)) > 0)
                    {
                        return false;
                    }
                    sFullName = oExclusion.sArchivePath + cGlobal.STRING_COOKIESEPERATOR + oExclusion.sFilePath.Substring(oExclusion.sFilePath.LastIndexOf(cGlobal.STRING_BACKSLASH) + 1) + cGlobal.STRING_BRACESCLOSE;
                    oFiles.PackedType = cEnums.ePackedType.CompressedZip;
                }
                if (this.m_IgnoredFiles.BinarySearch(oExclusion.sFilePath) > -1)
                {
                    return false;
                }
                if (this.m_ExcludedFiles.Count(s => System.Text.RegularExpressions.Regex.IsMatch(oExclusion.sFilePath, s, System.Text.RegularExpressions.RegexOptions.IgnoreCase)) > 0)
                {
                    return false;
                }
                ulong nMd5Crc = 0uL;
                ulong nSignCrc = 0uL;
                string sMd5 = string.Empty;
                string sFileSign = string.Empty;
                long nFileSize = 0L;

                // isFilePE also reports the file size. NONPE files and files of at least
                // nMaxFileSize skip both hash lookups and go straight to the path lookup.
                cEnums.eFileType oFileType = m_Utils.isFilePE(oExclusion.sFilePath, out nFileSize);
                if (!oFileType.Equals(cEnums.eFileType.NONPE) && nFileSize < cGlobal.nMaxFileSize)
                {
                    // A protected system file returns false at once, without a path lookup.
                    if (cWin32APIs.isFileSystemProtected(oExclusion.sFilePath))
                    {
                        return false;
                    }
                    // An empty MD5 skips the MD5 lookup, and the condition below also skips the
                    // signature lookup.
                    sMd5 = m_Utils.getMD5(oExclusion.sFilePath);
                    if (!string.IsNullOrEmpty(sMd5))
                    {
                        nMd5Crc = m_Utils.getUnmanagedFileCrc(sMd5);
                        // The MD5 text is reduced to a CRC before lookup, so m_Md5Keys must hold
                        // CRCs computed by getUnmanagedFileCrc.
                        oBaseResult = this.SearchInGenericCollection<ulong>(nMd5Crc, ref this.m_Md5Keys);
                        if (oBaseResult != null)
                        {
                            nFileHashCode = nMd5Crc;
                            oFiles.Value_1 = oFiles.PackedType == cEnums.ePackedType.CompressedZip ? oExclusion.sArchivePath : oExclusion.sFilePath;
                            oFiles.Value_2 = sMd5;
                            // On an MD5 hit the file signature is computed only for reporting in
                            // Value_3.
                            oFiles.Value_3 = m_Utils.getFileSign(oExclusion.sFilePath);
                            oFiles.DisplayValue = sFullName;
                            oFiles.FoundType = cEnums.eDbType.Md5;
                            oDbTypeToSearch = cEnums.eDbType.Md5;
                            return true;
                        }
                    }
                    // The signature lookup runs only for files typed exactly PE, not for other
                    // non-NONPE types.
                    if (oFileType.Equals(cEnums.eFileType.PE) && !string.IsNullOrEmpty(sMd5))
                    {
                        sFileSign = m_Utils.getFileSign(oExclusion.sFilePath);
                        if (!string.IsNullOrEmpty(sFileSign))
                        {
                            nSignCrc = m_Utils.getUnmanagedFileCrc(sFileSign);
                            oBaseResult = this.SearchInGenericCollection<ulong>(nSignCrc, ref this.m_FileSignatureKeys);
                            if (oBaseResult != null)
                            {
                                nFileHashCode = nSignCrc;
                                oFiles.Value_1 = oFiles.PackedType == cEnums.ePackedType.CompressedZip ? oExclusion.sArchivePath : oExclusion.sFilePath;
                                oFiles.Value_2 = sMd5;
                                oFiles.Value_3 = sFileSign;
                                oFiles.DisplayValue = sFullName;
                                oFiles.FoundType = cEnums.eDbType.FileSignature;
                                oDbTypeToSearch = cEnums.eDbType.FileSignature;
                                return true;
                            }
                        }
                    }
                }
                // sMd5 and sFileSign can still be empty here when the hash steps were skipped, and
                // then they are reported empty in Value_2 and Value_3.
                ulong nPathCrc = 0uL;
                string sFilePath = oExclusion.sFilePath.ToLower();
                this.m_FileCacheManager.ValidateFilePath(ref sFilePath);
                // The path CRC here comes from getUnmanagedFileCrc of the normalised lowercase
                // path.
                nPathCrc = m_Utils.getUnmanagedFileCrc(sFilePath);
                if (!string.IsNullOrEmpty(sFilePath))
                {
                    oBaseResult = this.SearchInGenericCollection<ulong>(nPathCrc, ref this.m_FilePathKeys);
                    if (oBaseResult != null)
                    {
                        nFileHashCode = nPathCrc;
                        oFiles.Value_1 = oFiles.PackedType == cEnums.ePackedType.CompressedZip ? oExclusion.sArchivePath : oExclusion.sFilePath;
                        oFiles.Value_2 = sMd5;
                        oFiles.Value_3 = sFileSign;
                        oFiles.DisplayValue = sFullName;
                        oFiles.FoundType = cEnums.eDbType.FilePaths;
                        oDbTypeToSearch = cEnums.eDbType.FilePaths;
                        if (m_Utils.IsShortcut(oExclusion.sFilePath))
                        {
                            string sTargetPath = m_Utils.GetShortcutTargetFile(oExclusion.sFilePath);
                            // The target is reported only when it is non-empty, not a network
                            // path, and exists on disk.
                            if (!string.IsNullOrEmpty(sTargetPath) && !cWin32APIs.PathIsNetworkPath(sTargetPath) && File.Exists(sTargetPath))
                            {
                                ulong nHashCode = nPathCrc;
                                cFoundItems oTargetFile = new cFoundItems
                                {
                                    Value_1 = sTargetPath,
                                    Value_2 = m_Utils.getMD5(sTargetPath),
                                    Value_3 = string.Empty,
                                    DisplayValue = sTargetPath,
                                    FoundType = cEnums.eDbType.FilePaths
                                };
                                cEnums.eDbType oTargetDbType = cEnums.eDbType.FilePaths;
                                this.CheckIfDatabaseMatchesTheItem<ulong>(oTargetFile, nHashCode, oTargetDbType, cEnums.eScanArea.FileSystem, oBaseResult);
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(string.Format(Resources.frmMain.LOGS_ERROR_CODE, this.ToString(), ex.Message));
                return false;
            }
            return false;
        }
        /// <summary>
        /// Chooses the lookup by exact runtime type. A List&lt;UInt64&gt; is searched with
        /// BinarySearch, so it must be sorted ascending, and a HashSet&lt;UInt64&gt; is searched
        /// with Contains. Any other type, including a subclass of either, returns false. A null
        /// collection throws at GetType, and nothing here catches it.
        /// </summary>
        public bool SearchInICollection(ref ICollection<UInt64> oCollection, UInt64 SearchValue)
        {
            if (oCollection.GetType().Equals(typeof(List<UInt64>)))
            {
                List<UInt64> oList = oCollection as List<UInt64>;

                // BinarySearch returns a non-negative index when the value is found and a negative
                // complement when it is not, so greater than -1 means found.
                if (oList.BinarySearch(SearchValue) > -1)
                    return true;
                else
                    return false;
            }
            else if (oCollection.GetType().Equals(typeof(HashSet<UInt64>)))
            {
                if (oCollection.Contains(SearchValue))
                    return true;
                else
                    return false;
            }
            return false;
            
        }

        #endregion

        /// <summary>
        /// Builds m_DFinalResultList from the per-type found items after a scan. It returns without
        /// doing anything when m_ScanType is None. The steps run in order: load every set, merge
        /// them into the final list, append the registry issues, clear the per-type sets and purge
        /// the cookie keys. Exceptions are only logged.
        /// </summary>
        public void LoadResults()
        {
            try
            {
                if (m_ScanType == cEnums.eScanType.None)
                    return;

                if (m_ScanProgressArgs == null)
                    m_ScanProgressArgs = new cProgressArgs();

                if (m_ShowScanProgressEvent != null)
                {
                    m_ScanProgressArgs.PrintOnNewLine = true;
                    // The progress message is shown on a new line before loading starts, and only
                    // if a listener is attached.
                    m_ScanProgressArgs.CustomMessage = cResourceManager.LoadString(17549);
                    m_ShowScanProgressEvent(m_ScanProgressArgs);
                }

                // Load progress from m_BuildDatabase is forwarded to oUnrar_oShowProgress while
                // the result sets load.
                m_BuildDatabase.oShowResultProgress += new cLoadDatabase.delLoadResultProgress(oUnrar_oShowProgress);

                // Cookie, fix-path and registry sets are keyed by string, while the hash-based
                // sets are keyed by UInt64.
                m_BuildDatabase.LoadResultSetArray<System.String>(ref m_DCookiesFoundItems, cEnums.eDbType.Cookies);
                m_BuildDatabase.LoadResultSetArray<System.String>(ref m_DFixFilePathFoundItems, cEnums.eDbType.FilePathFIX);                    

                m_BuildDatabase.LoadResultSetArray<UInt64>(ref m_DMd5FoundItems, cEnums.eDbType.Md5);                
                m_BuildDatabase.LoadResultSetArray<UInt64>(ref m_DFilePathsFoundItems, cEnums.eDbType.FilePaths);
                m_BuildDatabase.LoadResultSetArray<UInt64>(ref m_DFoldersFoundItems, cEnums.eDbType.Folders);
                m_BuildDatabase.LoadResultSetArray<UInt64>(ref m_DFileSignatureFoundItems, cEnums.eDbType.FileSignature);
                m_BuildDatabase.LoadResultSetArray<System.String>(ref m_DRegistryFoundItems, cEnums.eDbType.Registry);
                         
                if (m_InitializeScanResultEvent != null)
                {
                    string sDetail = string.Format(Resources.frmMain.LOGS_CLOSING_DATABASE, DateTime.Now);
                    m_InitializeScanResultEvent(sDetail);
                }

                // CreateFinalList adds each per-type set into the shared m_DFinalResultList in the
                // same order the sets were loaded.
                m_BuildDatabase.CreateFinalList<System.String>(m_DCookiesFoundItems, ref m_DFinalResultList);
                m_BuildDatabase.CreateFinalList<System.String>(m_DFixFilePathFoundItems, ref m_DFinalResultList);                    
                
                m_BuildDatabase.CreateFinalList<UInt64>(m_DMd5FoundItems, ref m_DFinalResultList);
                m_BuildDatabase.CreateFinalList<UInt64>(m_DFilePathsFoundItems, ref m_DFinalResultList);
                m_BuildDatabase.CreateFinalList<UInt64>(m_DFoldersFoundItems, ref m_DFinalResultList);
                m_BuildDatabase.CreateFinalList<UInt64>(m_DFileSignatureFoundItems, ref m_DFinalResultList);
                m_BuildDatabase.CreateFinalList<System.String>(m_DRegistryFoundItems, ref m_DFinalResultList);

                // The Windows-settings issues are appended after all database sets. If
                // m_DFinalResultList already has that malware-name key, Dictionary.Add throws, the
                // merge logs the error and returns false, and nothing is added.
                Merge_WindowsSettings_ResultIn_FinalList(ref m_DFinalResultList);

                // The per-type sets are cleared only after their items have been copied into the
                // final list.
                m_DCookiesFoundItems.Clear();
                m_DMd5FoundItems.Clear();
                m_DFilePathsFoundItems.Clear();
                m_DFixFilePathFoundItems.Clear();
                m_DFoldersFoundItems.Clear();
                m_DFileSignatureFoundItems.Clear();
                m_DRegistryFoundItems.Clear();

                // Entries whose key contains the cookie separator are removed. Except matches them
                // because toBePurged holds the same key/value pairs, and the final list is rebuilt
                // as a new dictionary.
                Dictionary<string, List<cFoundItems>> toBePurged = m_DFinalResultList.Where(rowresults => rowresults.Key.Contains(Resources.frmMain.STRING_COOKIESEPERATOR)).ToDictionary(r => r.Key, r => r.Value);
                m_DFinalResultList = m_DFinalResultList.Except(toBePurged).ToDictionary(r => r.Key, r => r.Value);

                toBePurged = null;
                // A full collection is forced after the large temporary sets are dropped.
                GC.Collect();

                // The summary reports m_NumberOfItemsFound together with the current date and
                // time.
                if (m_ScanResultLoadCompleteEvent != null)
                    m_ScanResultLoadCompleteEvent(String.Format(Resources.frmMain.LOGS_SCAN_SUMMARY_INFECTIONCOUNTS, m_NumberOfItemsFound, DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString()));
            }
            catch (Exception ex)
            {
                // Any failure while loading or merging is logged with the
                // LOGS_SEARCHSCAN_COMPLETED format, and partial results are left as they are.
                m_Utils.WriteToFile(string.Format(Resources.frmMain.LOGS_SEARCHSCAN_COMPLETED, ex.Message));
            }
        }                

        /// <summary>
        /// Turns every entry of the static lstErrorRegDetails into a registry cFoundItems and
        /// stores them all under the single key MalwareName_For_WindowsSettings.
        /// WindowsSettingInfectionCount is reset and then recounted on each call. Returns true only
        /// when the list was non-empty and the add succeeded. An empty list adds nothing and
        /// returns false.
        /// </summary>
        public bool Merge_WindowsSettings_ResultIn_FinalList(ref Dictionary<string, List<cFoundItems>> dFinalResultList)
        {
            bool bMerged = false;

            try
            {
                WindowsSettingInfectionCount = 0;

                if (ScanEngine.RegistryUtils.cRegistrySections.lstErrorRegDetails.Count > 0)
                {
                    // The list capacity is preset to the number of registry details, because every
                    // detail becomes exactly one item.
                    List<cFoundItems> lstRegIssue = new List<cFoundItems>(ScanEngine.RegistryUtils.cRegistrySections.lstErrorRegDetails.Count);

                    foreach (ScanEngine.RegistryUtils.cRegistryDetails item in ScanEngine.RegistryUtils.cRegistrySections.lstErrorRegDetails)
                    {
                        cFoundItems _oFoundItems = new cFoundItems();
                        _oFoundItems.Value_1 = item.RootKey;
                        _oFoundItems.Value_2 = item.RegKey;
                        _oFoundItems.Value_3 = item.RegValueName;
                        _oFoundItems.Value_5 = item.RegDefaultValueData;
                        _oFoundItems.WindowsSettingSection = item.Section;
                        _oFoundItems.FoundArea = cEnums.eScanArea.WindowsSettings;
                        _oFoundItems.FoundType = cEnums.eDbType.Registry;
                        _oFoundItems.ActionPerformed = item.Action;
                        _oFoundItems.ActionToPerform = item.ActionToPerform;
                        // ThreatLevel and Category are set to the same fixed values for every
                        // Windows-settings item.
                        _oFoundItems.ThreatLevel = 4;
                        // Each item is marked as a parent entry with IsParentId.
                        _oFoundItems.IsParentId = true;
                        _oFoundItems.RebootType = item.RebootType;
                        _oFoundItems.ScanIn64View = item.ScanIn64View;

                        _oFoundItems.Category = 33;
                        _oFoundItems.SpywareName = ScanEngine.RegistryUtils.cRegistrySections.MalwareName_For_WindowsSettings;
                        // The count is raised before the dictionary Add. If the Add throws, the
                        // count still equals the number of details although nothing was merged.
                        WindowsSettingInfectionCount++;
                        lstRegIssue.Add(_oFoundItems);
                    }

                    dFinalResultList.Add(ScanEngine.RegistryUtils.cRegistrySections.MalwareName_For_WindowsSettings, lstRegIssue);
                    bMerged = true;
                }
            }
            catch (Exception ex)
            {
                m_Utils.WriteToFile(string.Format(Resources.frmMain.LOGS_ERROR_CODE, ex.Message));
            }
            return bMerged;
        }

        /// <summary>
        /// This function is used to generate final resultset dictionary which is to be used for cleaning of malware
        /// </summary>
        public bool AddFoundItemsInGenericArray<TKey>(ref Dictionary<TKey, List<cFoundItems>> oResultDict, object oKeyItem, cFoundItems oFoundItems)
        {
            // Returns true only when the item was added. A null dictionary is created, so the
            // first call can pass null.
            bool bAdded = false;
            
            if (oResultDict == null)
                oResultDict = new Dictionary<TKey, List<cFoundItems>>();

            // The key object is converted to TKey. For example, a ulong 42 with TKey string gives
            // "42". An unconvertible key throws, and nothing here catches it.
            TKey oKey = (TKey)Convert.ChangeType(oKeyItem, typeof(TKey));

            if (!oResultDict.ContainsKey(oKey))
            {
                List<cFoundItems> lstFoundItems = new List<cFoundItems>();
                lstFoundItems.Add(oFoundItems);
                oResultDict.Add(oKey, lstFoundItems);
                bAdded = true;
            }
            else if (!oResultDict[oKey].Contains(oFoundItems))
            {
                oResultDict[oKey].Add(oFoundItems);
                bAdded = true;
            }
            return bAdded;
        }

    }
}
