/*
 * Scans folders and the Windows registry for entries listed in the malware database. A folder is
 * looked up by a CRC64 hash of its normalized, lowercased path. On a hit, ScanFolderRecursive
 * walks the folder tree, checks each file with ScanDll, and reports every file and subfolder under
 * the matched entry. ExtractArchive unpacks an archive into a temporary folder, rescans it through
 * ScanFileSystem and relays progress events. ScanWindowsRegistry checks each database registry
 * path twice: first in the default view with GetRegistryType, then in the 64-bit HKLM view with
 * Get64BitRegistryType. Every hit goes into m_DRegistryFoundItems and is raised through
 * m_RegistryFoundEvent. Repeats are suppressed by m_CachedKeyValues, which exists only while
 * ScanWindowsRegistry is running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ScanDll;
using Microsoft.Win32;
using ScanEngine.Utils;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using static ScanEngine.Utils.CUtils;
using System.Data;
using System.Data.SQLite;
using System.Text;

namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        #region Public Methods

        /// <summary>
        /// Returns true only when the folder's hash is in m_FolderKeys and the path is in neither
        /// the ignore list nor the exclude list. By the time it returns true, the folder and its
        /// whole tree have already been reported and scanned.
        /// </summary>
        public bool FindDirectoryInDatabase(string sDircetoryPath)
        {
            // When m_bScanCancelled is set the lookup is skipped entirely and the folder is reported as
            // not found.
            if (m_bScanCancelled)
                return false;

            // While cGlobal.SCAN_FOLDER_PATHS is off, no hash is computed and every folder returns
            // false.
            if (cGlobal.SCAN_FOLDER_PATHS)
            {
                ulong iHashDirInfo = 0;
                // The lookup key must be built exactly the way the stored folder keys were built:
                // lowercase first, then ValidateFilePath rewrites the string in place through ref,
                // then CRC64 with seed 0. Changing the case folding, the normalization or the
                // encoding would make every lookup miss.
                string stemp = sDircetoryPath.ToLower();

                m_FileCacheManager.ValidateFilePath(ref stemp);
                // Default is a static member of Encoding, so these bytes follow the system default
                // encoding rather than ASCII.
                byte[] str = System.Text.ASCIIEncoding.Default.GetBytes(stemp);
                iHashDirInfo = Crc64New.Compute(0, str);

                str = null;
                cMalwareInfo<ulong> oFoundMalwareInfo = null;

                // A null result means the hash is not in m_FolderKeys, and the method falls
                // through to return false.
                oFoundMalwareInfo = SearchInGenericCollection<ulong>(iHashDirInfo, ref m_FolderKeys);

                if (oFoundMalwareInfo != null)
                {
                    #region Include Exclude Directory/File Check

                    // The ignore and exclude lists are searched with the raw lowercased path, not
                    // with the normalized stemp used for hashing.
                    if (m_IgnoredDirectories.Count > 0)
                    {
                        // BinarySearch only works if m_IgnoredDirectories and m_ExcludedFolders are sorted with the
                        // default string comparer and hold lowercased paths. A match in either
                        // list drops the folder even though its hash was found.
                        if (m_IgnoredDirectories.BinarySearch(sDircetoryPath.ToLower()) > -1)
                            return false;
                    }

                    if (m_ExcludedFolders.Count > 0)
                    {
                        if (m_ExcludedFolders.BinarySearch(sDircetoryPath.ToLower()) > -1)
                            return false;
                    }

                    #endregion

                    // Only this top-level folder item gets a DisplayValue. The items built inside
                    // ScanFolderRecursive do not set one.
                    cFoundItems oFoundItem = new cFoundItems();
                    oFoundItem.Value_1 = sDircetoryPath;
                    oFoundItem.FoundType = cEnums.eDbType.Folders;
                    oFoundItem.DisplayValue = sDircetoryPath;

                    // The matched folder counts as one unit of file-scan progress. Each file below
                    // it adds one more inside ScanFolderRecursive.
                    m_iProgressValue_FileScan++;

                    // The folder hash serves as the key. The same oFoundMalwareInfo is later
                    // passed for every descendant, so everything found below is attributed to this
                    // one database entry.
                    CheckIfDatabaseMatchesTheItem<ulong>(oFoundItem, iHashDirInfo, cEnums.eDbType.Folders, cEnums.eScanArea.FileSystem, oFoundMalwareInfo);

                    // The root is reported before the recursive walk begins, so it precedes its
                    // contents in the found items.
                    ScanFolderRecursive<ulong>(sDircetoryPath, iHashDirInfo, oFoundMalwareInfo);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Extracts the archive.
        /// </summary>
        /// <param name="strArchivePath">The string archive path.</param>
        private void ExtractArchive(string strArchivePath, string sOriginalPath)
        {
            try
            {
                // Each call gets its own folder from GetTempExtPathWithRandID. The whole folder is
                // deleted again after its contents have been scanned.
                string strDirPath = m_Utils.GetTempExtPathWithRandID(true);

                // The extension test is case-insensitive, so "Setup.RAR" goes to the unrar
                // wrapper. Every other extension, or none, goes to the Xceed wrapper.
                if (strArchivePath.ToLower().EndsWith(".rar"))
                {
                    // Unrar progress reaches oUnrar_oShowProgress, which passes it on to
                    // m_ShowScanProgressEvent.
                    m_UnrarWrapper.oShowProgress += new cUnrarWrapper.delShowProgress(oUnrar_oShowProgress);
                    if (m_UnrarWrapper.ExtractArchive(strArchivePath, strDirPath, string.Empty))
                    {
                        DirectoryInfo oDirInfo = new DirectoryInfo(strDirPath);
                        // The extracted files are scanned from the temporary folder, and the
                        // archive's own path travels along as sOriginalPath.
                        this.ScanFileSystem(oDirInfo, sOriginalPath);
                    }
                    // The recursive delete runs after ScanFileSystem returns, and it runs whether
                    // or not extraction reported success.
                    Directory.Delete(strDirPath, true);
                }
                else
                {
                    // Xceed progress is routed through zipProgress to the same scan-progress event
                    // used for rar archives.
                    m_XceedZip.ZipProgress += new cXceedZip.delZipProgress(zipProgress);
                    if (m_XceedZip.ExtractArchive(strArchivePath, strDirPath, string.Empty, string.Empty))
                    {
                        DirectoryInfo oDirInfo = new DirectoryInfo(strDirPath);
                        ScanFileSystem(oDirInfo, sOriginalPath);
                    }
                    Directory.Delete(strDirPath, true);
                }
            }
            catch (Exception exp)
            {
                // An exception from extraction, scanning or deletion is logged together with the
                // archive path and goes no further than this method.
                m_Utils.WriteToFile(string.Format("cScanEngine.ExtractArchive error :: {0} ' - ' {1}", strArchivePath, exp.Message));
            }
        }

        /// <summary>
        /// Handles the ZipProgress event of the zip library.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The progress data.</param>
        private void zipProgress(object sender, cProgressArgs e)
        {
            // Progress from either archive library is forwarded to m_ShowScanProgressEvent only when it has a
            // subscriber. The null test prevents a NullReferenceException when nobody listens.
            if (m_ShowScanProgressEvent != null)
            {
                m_ShowScanProgressEvent(e);
            }
        }

        /// <summary>
        /// Handles the oShowProgress event of the oUnrar control.
        /// </summary>
        /// <param name="oProgress">The o progress.</param>
        public void oUnrar_oShowProgress(cProgressArgs oProgress)
        {
            // Behaves the same as zipProgress: the unrar progress object is handed on unchanged
            // when there is a subscriber.
            if (m_ShowScanProgressEvent != null)
            {
                m_ShowScanProgressEvent(oProgress);
            }
        }

        /// <summary>
        /// Scans the folder recursive.
        /// </summary>
        /// <param name="sBaseDir">The base dir.</param>
        public void ScanFolderRecursive<T>(string sBaseDir, ulong oKeyItem, cMalwareInfo<T> oFoundMalwareInfo)
        {
            // Works depth-first. All files in sBaseDir are scanned first, then each subfolder is
            // reported and descended into. The per-file try lets one failing file be logged while
            // the other files continue. This outer try catches failures such as Directory.GetFiles
            // being denied, which abandons this directory and its remaining subfolders; the
            // caller's own loop carries on.
            try
            {
                // Directory.GetFiles returns paths joined to sBaseDir, so sFilestr is a full path
                // whenever sBaseDir is one.
                foreach (string sFilestr in Directory.GetFiles(sBaseDir))
                {
                    try
                    {

                        // m_IgnoredFiles and m_ExcludedFiles are binary-searched with lowercased paths, so
                        // they must be kept sorted and lowercase.
                        if (m_IgnoredFiles.BinarySearch(sFilestr.ToLower()) > -1)
                            continue;
                        if (this.m_ExcludedFiles.BinarySearch(sFilestr.ToLower()) > -1)
                            continue;

                        #region Include Exclude Extention Check

                        // Both patterns are matched case-sensitively against the full path, not
                        // just the extension. A file is scanned only if it matches m_ExtentionIncluded
                        // (when set) and does not match m_ExtentionExcluded (when set).
                        if (!string.IsNullOrEmpty(m_ExtentionIncluded))
                        {
                            // For example, with the pattern "\.exe$", "C:\a\b.exe" is scanned
                            // while "C:\a\b.EXE" is skipped, because IsMatch is called without
                            // RegexOptions.IgnoreCase.
                            if (!Regex.IsMatch(sFilestr, m_ExtentionIncluded))
                                continue;
                        }
                        if (!string.IsNullOrEmpty(m_ExtentionExcluded))
                        {
                            if (Regex.IsMatch(sFilestr, m_ExtentionExcluded))
                                continue;
                        }

                        #endregion

                        // Each file gets a fresh cScanFile. Its ScanFile result decides both the
                        // item type and the key reported below.
                        ScanDll.cScanFile oScanFileInfo = new ScanDll.cScanFile();
                        oScanFileInfo.FileName = sFilestr;

                        ScanDll.eScanResult oResult = oScanFileInfo.ScanFile();

                        cFoundItems oFoundItem = new cFoundItems();

                        ulong oKeyValue = oKeyItem;
                        oFoundItem.Value_1 = sFilestr;
                        // For a bad file the key switches from the folder hash to the file's own
                        // signature: the MD5 signature when SignatureType is Md5FileSignature,
                        // otherwise Signature. For a clean file the folder hash stays and the type
                        // is FilePaths.
                        if (oResult == eScanResult.FileBad)
                        {
                            oFoundItem.Value_2 = oScanFileInfo.Md5Signature.ToString();
                            oFoundItem.Value_3 = oScanFileInfo.Signature.ToString();
                            oFoundItem.FoundType = oScanFileInfo.SignatureType == eSignatureType.Md5FileSignature ? cEnums.eDbType.MD5Virus : cEnums.eDbType.Virus;
                            oKeyValue = oScanFileInfo.SignatureType == eSignatureType.Md5FileSignature ? oScanFileInfo.Md5Signature : oScanFileInfo.Signature;
                        }
                        else
                            oFoundItem.FoundType = cEnums.eDbType.FilePaths;

                        // Value_4 is computed through m_Utils.getMD5 for every file, clean or bad,
                        // after the other fields have been set.
                        oFoundItem.Value_4 = m_Utils.getMD5(sFilestr);//keep it as last block
                        oFoundItem.IsParentId = false;


                        // The dbType argument is always Folders here. The per-file distinction
                        // lives only in oFoundItem.FoundType.
                        m_iProgressValue_FileScan++;
                        CheckIfDatabaseMatchesTheItem<T>(oFoundItem, oKeyValue, cEnums.eDbType.Folders, cEnums.eScanArea.FileSystem, oFoundMalwareInfo);

                        oFoundItem = null;
                    }
                    catch (Exception exp)
                    {
                        m_Utils.WriteToFile(string.Format("cScanEngine.ScanFolderRecursive error :: {0} ' - ' {1} ' - ' {2}", this, exp.Message, sFilestr));
                    }
                }
                // A subfolder found in the ignore or exclude list is skipped together with its
                // whole subtree, because no recursive call is made for it.
                foreach (string sSubDir in Directory.GetDirectories(sBaseDir))
                {
                    #region Include Exclude Directory/File Check

                    if (this.m_IgnoredDirectories.BinarySearch(sSubDir.ToLower()) > -1)
                        continue;
                    if (this.m_ExcludedFolders.BinarySearch(sSubDir.ToLower()) > -1)
                        continue;

                    #endregion

                    // Each subfolder is reported under the original folder hash before its
                    // contents are scanned. The recursion goes as deep as the directory tree does.
                    cFoundItems oFoundItem = new cFoundItems();
                    oFoundItem.Value_1 = sSubDir;
                    oFoundItem.FoundType = cEnums.eDbType.Folders;
                    oFoundItem.IsParentId = false;

                    CheckIfDatabaseMatchesTheItem<T>(oFoundItem, oKeyItem, cEnums.eDbType.Folders, cEnums.eScanArea.FileSystem, oFoundMalwareInfo);
                    oFoundItem = null;
                    ScanFolderRecursive<T>(sSubDir, oKeyItem, oFoundMalwareInfo);
                }
            }
            catch (Exception exp)
            {
                // Reached when listing files or subfolders of sBaseDir fails. Whatever was
                // reported before the failure stays reported.
                m_Utils.WriteToFile("cScanEngine.ScanFolderRecursive error :: " + exp.Message);
            }
        }

        /// <summary>
        /// Scans the windows registry.
        /// </summary>
        public void ScanWindowsRegistry()
        {
            // Walks every cMalwareInfo in m_RegistryKeys and each path string in its NSpyware
            // list. Pause is polled every 200 ms, both per entry and per string. Cancellation
            // returns straight away, and the finally block still clears the cache. An exception is
            // logged at the entry level, so the rest of that entry's strings are skipped and the
            // next entry is processed.
            try
            {
                // m_CachedKeyValues holds every item reported in this registry pass. It is created here
                // and cleared in the finally block, so duplicate suppression spans exactly one
                // call of this method.
                if (this.m_CachedKeyValues == null)
                    this.m_CachedKeyValues = new List<cFoundItems>();
                // Forces a full collection before the pass starts. Another one follows at every
                // 5000th registry entry.
                GC.Collect();

                // The enumerator is advanced by hand. Each step is wrapped in its own try, so one
                // failing entry does not end the outer loop.
                IEnumerator<cMalwareInfo<string>> e = m_RegistryKeys.GetEnumerator();
                while (e.MoveNext())
                {
                    try
                    {
                        #region Spyware Database

                        while (PauseScan)
                            System.Threading.Thread.Sleep(200);

                        // A return from inside the try still runs the finally block, so
                        // m_CachedKeyValues is released on cancel as well.
                        if (this.m_bScanCancelled)
                            return;

                        foreach (string sRegInfo in e.Current.NSpyware)
                        {
                            while (PauseScan)
                                System.Threading.Thread.Sleep(200);

                            if (this.m_bScanCancelled)
                                return;

                            // Each path string advances both the registry counter and the
                            // file-scan counter by one, whether or not it turns out to be found.
                            this.m_iProgressValue_RegistryScan++;
                            m_iProgressValue_FileScan++;

                            cEnums.eDetectedRegistryType oRegInfection = cEnums.eDetectedRegistryType.None;

                            #region Updating current registry path in database
                            // m_iProgressValue_RegistryScan counts every registry entry checked. Progress is reported
                            // on every 125th entry, for example the 125th, 250th and 375th. Since
                            // 5000 = 40 × 125, every garbage-collect point below is also a
                            // progress point.
                            if ((this.m_iProgressValue_RegistryScan % 125) == 0)
                            {
                                // Only an exact upper-case "HKEY_CURRENT_USER\" or
                                // "HKEY_LOCAL_MACHINE\" prefix is removed. The remaining text goes
                                // to ExposeDelegateProperties as both the path and the display
                                // value.
                                string spath = sRegInfo.Replace("HKEY_CURRENT_USER\\", "").Replace("HKEY_LOCAL_MACHINE\\", "");
                                ExposeDelegateProperties(spath, false, spath, cEnums.eScanArea.Registry, 0);
                                spath = null;
                            }
                            #endregion

                            #region garbage collect
                            if ((this.m_iProgressValue_RegistryScan % 5000) == 0)
                                GC.Collect();
                            #endregion

                            //Scan Spyware Info given in current key.
                            oRegInfection = GetRegistryType(sRegInfo, e.Current);

                            //Scan the 64 bit registry view for the current key.
                            oRegInfection = Get64BitRegistryType(sRegInfo, e.Current);
                        }
                        #endregion
                    }
                    catch (Exception exp)
                    {
                        // The next entry in m_RegistryKeys is still processed after this is
                        // logged.
                        m_Utils.WriteToFile("cScanEngine.RegistryInfection error :: " + exp.Message);
                    }
                }//end while
            }
            catch (Exception exp)
            {
                m_Utils.WriteToFile("cScanEngine.ScanWindowsRegistry error :: " + exp.Message);
            }
            finally
            {
                // Any later call to GetRegistryType, Get64BitRegistryType or the tree walkers
                // outside a ScanWindowsRegistry pass would find m_CachedKeyValues null.
                if (this.m_CachedKeyValues != null)
                {
                    this.m_CachedKeyValues.Clear();
                    this.m_CachedKeyValues = null;
                }
            }
        }

        /// <summary>
        /// Gets the type of the registry.
        /// </summary>
        /// <param name="sKeyPath">The s key path.</param>
        /// <returns></returns>
        private cEnums.eDetectedRegistryType GetRegistryType<TInfo>(string sKeyPath, cMalwareInfo<TInfo> e)
        {
            // Lowercases sKeyPath and splits it on "//!!//". Two tokens give hive and key. Three
            // or four tokens give hive, key and value; a fourth token is ignored. Six tokens whose
            // original text ends in "//!!//valuedata" give a data-match entry: hive, key, value,
            // expected data and name. For example, "h//!!//k//!!//v" has 3 tokens. Any other count
            // leaves the hive empty and returns None. The EndsWith test is case-sensitive on the
            // unlowered string, so "//!!//ValueData" is not a data-match entry.
            cEnums.eDetectedRegistryType iReturn = cEnums.eDetectedRegistryType.None;
            string[] oNewTokens = null;
            Microsoft.Win32.RegistryKey oRegistry = null;

            string sRegHive = string.Empty, sRegKey = string.Empty, sRegValue = string.Empty, sRegValueData = string.Empty, sRegHijackName = string.Empty;
            try
            {
                oNewTokens = Regex.Split(sKeyPath.ToLower(), "//!!//");

                bool bHijackDb = false;
                if (oNewTokens.Length == 4)
                {
                    sRegHive = oNewTokens[0];
                    sRegKey = oNewTokens[1];
                    sRegValue = oNewTokens[2];
                }
                else if (oNewTokens.Length == 3)
                {
                    sRegHive = oNewTokens[0];
                    sRegKey = oNewTokens[1];
                    sRegValue = oNewTokens[2];
                }
                else if (oNewTokens.Length == 2)
                {
                    sRegHive = oNewTokens[0];
                    sRegKey = oNewTokens[1];
                }
                else if (oNewTokens.Length == 6 && sKeyPath.EndsWith("//!!//valuedata"))
                {
                    bHijackDb = true;
                    sRegHive = oNewTokens[0];
                    sRegKey = oNewTokens[1];
                    sRegValue = oNewTokens[2];
                    sRegValueData = oNewTokens[3];
                    sRegHijackName = oNewTokens[4];
                }

                #region check key validity
                // Reached with an empty hive when the token count matches no pattern, or when the
                // first token is empty.
                if (string.IsNullOrEmpty(sRegHive))
                    return iReturn;
                #endregion

                #region KeyPath length greater than 255 than return - API does not accept more than 255 length key path
                if (sRegKey.Length > 255)
                    return iReturn;
                #endregion

                try
                {
                    // Opens the key read-only. If the key is absent, OpenSubKey gives null and
                    // nothing is reported. If it throws, the error is logged and oRegistry stays
                    // null.
                    oRegistry = m_Utils.GetRegistryHive(sRegHive).OpenSubKey(sRegKey, RegistryKeyPermissionCheck.ReadSubTree);
                }
                catch (Exception ex)
                {
                    m_Utils.WriteToFile(string.Format("cScanEngine.GetRegistryType error :: {0}", ex.Message));
                }

                if (oRegistry != null)
                {

                    #region Spyware

                    // With no value name, the existence of the key itself counts as the detection.
                    // The whole subtree below it is then reported through GetRegistryTree.
                    if (string.IsNullOrEmpty(sRegValue))
                    {

                        cFoundItems oBaseElement = new cFoundItems();
                        oBaseElement.Value_1 = sRegHive;
                        oBaseElement.Value_2 = sRegKey;
                        oBaseElement.Value_3 = sRegValue;
                        oBaseElement.FoundType = cEnums.eDbType.Registry;
                        oBaseElement.FoundArea = cEnums.eScanArea.Registry;
                        oBaseElement.IsParentId = true;


                        // List.Contains compares with cFoundItems.Equals. A freshly built item
                        // matches a cached one only if that equality compares field values. A hit
                        // returns None without touching the counters.
                        if (m_CachedKeyValues.Contains(oBaseElement))
                        {
                            oBaseElement = null;
                            return iReturn;
                        }

                        // The encrypted form of the unlowered sKeyPath is the key in
                        // m_DRegistryFoundItems. It is shared by this item and by every subtree
                        // item found under it.
                        string sRegValueEncrypt = m_Utils.EncryptString(sKeyPath);

                        // GetSpywareDetails fills oBaseElement from the entry's NId. When the
                        // action comes back as Skipped, neither the item nor its subtree is
                        // reported.
                        GetSpywareDetails(e.NId, ref oBaseElement);
                        if (oBaseElement.ActionPerformed != cEnums.eActionType.Skipped)
                        {
                            // Counters, the callback and the m_CachedKeyValues entry are only touched
                            // when AddFoundItemsInGenericArray reports the item as newly added
                            // under the encrypted path.
                            if (AddFoundItemsInGenericArray<string>(ref m_DRegistryFoundItems, sRegValueEncrypt, oBaseElement) == true)
                            {
                                m_NumberOfItemsFound++;

                                this.m_iRegistryInfectionCount++;

                                if (m_RegistryFoundEvent != null)
                                {
                                    // The item is passed by ref, so a handler may change it before
                                    // it is stored in m_CachedKeyValues.
                                    m_RegistryFoundEvent(this.m_iRegistryInfectionCount, ref oBaseElement, sRegValueEncrypt);
                                }
                                m_CachedKeyValues.Add(oBaseElement);
                            }

                            // The subtree is walked even when AddFoundItemsInGenericArray returned
                            // false for the base item. GetRegistryTree closes oRegistry in its own
                            // finally, and the finally here calls Close on it too.
                            GetRegistryTree(oRegistry, sRegValueEncrypt, ref oBaseElement);
                        }
                        oBaseElement = null;
                        sRegValueEncrypt = null;
                    }
                    else if (oRegistry.GetValue(sRegValue) != null && bHijackDb == false)
                    {
                        cFoundItems oBaseElement = new cFoundItems();
                        oBaseElement.Value_1 = sRegHive;
                        oBaseElement.Value_2 = sRegKey;
                        oBaseElement.Value_3 = sRegValue;
                        oBaseElement.FoundType = cEnums.eDbType.Registry;
                        oBaseElement.FoundArea = cEnums.eScanArea.Registry;
                        oBaseElement.IsParentId = true;

                        string sRegValueEncrypt = m_Utils.EncryptString(sKeyPath);

                        if (m_CachedKeyValues.Contains(oBaseElement))
                        {
                            oBaseElement = null;
                            return iReturn;
                        }

                        GetSpywareDetails(e.NId, ref oBaseElement);
                        if (oBaseElement.ActionPerformed != cEnums.eActionType.Skipped)
                        {
                            if (AddFoundItemsInGenericArray<string>(ref m_DRegistryFoundItems, sRegValueEncrypt, oBaseElement) == true)
                            {
                                m_NumberOfItemsFound++;

                                this.m_iRegistryInfectionCount++;

                                if (m_RegistryFoundEvent != null)
                                {
                                    m_RegistryFoundEvent(this.m_iRegistryInfectionCount, ref oBaseElement, sRegValueEncrypt);
                                }

                                m_CachedKeyValues.Add(oBaseElement);
                            }
                        }
                        oBaseElement = null;
                        // RegistryValue is returned whenever the value exists and is not already
                        // cached, even when the action was Skipped or the add reported no new
                        // item.
                        iReturn = cEnums.eDetectedRegistryType.RegistryValue;
                    }
                    else if ((oRegistry.GetValue(sRegValue) != null) && bHijackDb == true && Convert.ToString(oRegistry.GetValue(sRegValue, string.Empty)).ToLower().Equals(sRegValueData))
                    {
                        cFoundItems oBaseElement = new cFoundItems();
                        oBaseElement.Value_1 = sRegHive;
                        oBaseElement.Value_2 = sRegKey;
                        oBaseElement.Value_3 = sRegValue;
                        // Value_4 and Value_5 carry the expected data and the name token.
                        // FoundArea RegistryValueData sets this kind of hit apart from a plain
                        // value hit.
                        oBaseElement.Value_4 = sRegValueData;
                        oBaseElement.Value_5 = sRegHijackName;
                        oBaseElement.FoundType = cEnums.eDbType.Registry;
                        oBaseElement.FoundArea = cEnums.eScanArea.RegistryValueData;
                        oBaseElement.IsParentId = true;

                        string sRegValueEncrypt = m_Utils.EncryptString(sKeyPath);

                        if (m_CachedKeyValues.Contains(oBaseElement))
                        {
                            oBaseElement = null;
                            return iReturn;
                        }

                        GetSpywareDetails(e.NId, ref oBaseElement);
                        if (oBaseElement.ActionPerformed != cEnums.eActionType.Skipped)
                        {
                            if (AddFoundItemsInGenericArray<string>(ref m_DRegistryFoundItems, sRegValueEncrypt, oBaseElement) == true)
                            {
                                m_NumberOfItemsFound++;

                                this.m_iRegistryInfectionCount++;

                                if (m_RegistryFoundEvent != null)
                                {
                                    m_RegistryFoundEvent(this.m_iRegistryInfectionCount, ref oBaseElement, sRegValueEncrypt);
                                }
                                m_CachedKeyValues.Add(oBaseElement);
                            }
                        }
                        oBaseElement = null;
                        iReturn = cEnums.eDetectedRegistryType.RegistryValueData;
                    }
                    #endregion
                }
            }
            catch (Exception exp)
            {
                m_Utils.WriteToFile(string.Format("cScanEngine.GetRegistryType error :: {0}", exp.Message));
            }
            finally
            {
                // The key opened by OpenSubKey is closed here on every path, including each early
                // return inside the try.
                if (oRegistry != null)
                {
                    oRegistry.Close();
                    oRegistry = null;
                }
                if (oNewTokens != null)
                    oNewTokens = null;
                sRegHive = null;
                sRegKey = null;
                sRegValue = null;
                sRegValueData = null;
                sRegHijackName = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Gets the type of the registry from the 64 bit registry view.
        /// </summary>
        /// <param name="sKeyPath">The s key path.</param>
        /// <returns></returns>
        private cEnums.eDetectedRegistryType Get64BitRegistryType<TInfo>(string sKeyPath, cMalwareInfo<TInfo> e)
        {
            // Parses sKeyPath exactly as GetRegistryType does, but only HKLM entries are checked,
            // through RegistryWOW6432 in the 64-bit view. Keys are checked by obtaining a handle.
            // Values are read as strings, so a value whose string is empty counts as absent. Both
            // methods share m_CachedKeyValues, so an item this view would report is skipped if
            // GetRegistryType already cached an equal one. Key-only hits report just the base
            // item, with no subtree walk.
            cEnums.eDetectedRegistryType iReturn = cEnums.eDetectedRegistryType.None;
            string[] oNewTokens = null;
            Microsoft.Win32.RegistryKey oRegistry = null;

            string sRegHive = string.Empty, sRegKey = string.Empty, sRegValue = string.Empty, sRegValueData = string.Empty, sRegHijackName = string.Empty;

            try
            {
                oNewTokens = Regex.Split(sKeyPath.ToLower(), "//!!//");

                bool bHijackDb = false;
                if (oNewTokens.Length == 4)
                {
                    sRegHive = oNewTokens[0];
                    sRegKey = oNewTokens[1];
                    sRegValue = oNewTokens[2];
                }
                else if (oNewTokens.Length == 3)
                {
                    sRegHive = oNewTokens[0];
                    sRegKey = oNewTokens[1];
                    sRegValue = oNewTokens[2];
                }
                else if (oNewTokens.Length == 2)
                {
                    sRegHive = oNewTokens[0];
                    sRegKey = oNewTokens[1];
                }
                else if (oNewTokens.Length == 6 && sKeyPath.EndsWith("//!!//valuedata"))
                {
                    bHijackDb = true;
                    sRegHive = oNewTokens[0];
                    sRegKey = oNewTokens[1];
                    sRegValue = oNewTokens[2];
                    sRegValueData = oNewTokens[3];
                    sRegHijackName = oNewTokens[4];

                }

                #region check key validity
                if (string.IsNullOrEmpty(sRegHive))
                    return iReturn;
                #endregion

                #region KeyPath length greater than 255 than return - API does not accept more than 255 length key path
                if (sRegKey.Length > 255)
                    return iReturn;
                #endregion

                // iPhandle stays 0 when the open fails or throws, and a zero handle means nothing
                // below is reported.
                int iPhandle = 0;
                try
                {
                    // The != operator compares RegistryKey references, so the check passes only
                    // when GetRegistryHive returns the Registry.LocalMachine instance itself.
                    // Every other hive returns None.
                    if (m_Utils.GetRegistryHive(sRegHive) != Microsoft.Win32.Registry.LocalMachine) {
                        return iReturn;
                    }

                    // KEY_QUERY_VALUE | KEY_WOW64_64KEY
                    RegistryWOW6432.RegOpenKeyEx(RegHive.HKEY_LOCAL_MACHINE, sRegKey, 0u, 257, out iPhandle);
                }
                catch (Exception ex)
                {
                    m_Utils.WriteToFile(string.Format("cScanEngine.GetRegistryType error :: {0}", ex.Message));
                }

                if (iPhandle != 0)
                {
                    #region Scan Spyware Info

                    if (string.IsNullOrEmpty(sRegValue))
                    {
                        cFoundItems oBaseElement = new cFoundItems();
                        oBaseElement.Value_1 = sRegHive;
                        oBaseElement.Value_2 = sRegKey;
                        oBaseElement.Value_3 = sRegValue;
                        oBaseElement.FoundType = cEnums.eDbType.Registry;
                        oBaseElement.FoundArea = cEnums.eScanArea.Registry;
                        oBaseElement.IsParentId = true;

                        if (m_CachedKeyValues.Contains(oBaseElement))
                        {
                            oBaseElement = null;
                            return iReturn;
                        }

                        string sRegValueEncrypt = m_Utils.EncryptString(sKeyPath);

                        GetSpywareDetails(e.NId, ref oBaseElement);
                        if (oBaseElement.ActionPerformed != cEnums.eActionType.Skipped)
                        {
                            if (AddFoundItemsInGenericArray<string>(ref m_DRegistryFoundItems, sRegValueEncrypt, oBaseElement) == true)
                            {
                                // The count goes to the TotalItemsFound property here, whereas
                                // GetRegistryType increments m_NumberOfItemsFound.
                                this.TotalItemsFound++;
                                m_iRegistryInfectionCount++;

                                if (m_RegistryFoundEvent != null)
                                {
                                    m_RegistryFoundEvent(this.m_iRegistryInfectionCount, ref oBaseElement, sRegValueEncrypt);
                                }
                                m_CachedKeyValues.Add(oBaseElement);
                            }
                        }
                        oBaseElement = null;
                        sRegValueEncrypt = null;
                    }
                    else
                    {
                        // GetRegKey64 returns the value's data as a string. Both a null and an
                        // empty result fail the two tests below, and the method returns None.
                        string sRegValueDataVal = RegistryWOW6432.GetRegKey64(RegHive.HKEY_LOCAL_MACHINE, sRegKey, sRegValue);
                        if (!string.IsNullOrEmpty(sRegValueDataVal) && bHijackDb == false)
                        {
                            cFoundItems oBaseElement = new cFoundItems();
                            oBaseElement.Value_1 = sRegHive;
                            oBaseElement.Value_2 = sRegKey;
                            oBaseElement.Value_3 = sRegValue;
                            oBaseElement.FoundType = cEnums.eDbType.Registry;
                            oBaseElement.FoundArea = cEnums.eScanArea.Registry;
                            oBaseElement.IsParentId = true;

                            string sRegValueEncrypt = m_Utils.EncryptString(sKeyPath);

                            if (m_CachedKeyValues.Contains(oBaseElement))
                            {
                                oBaseElement = null;
                                return iReturn;
                            }

                            GetSpywareDetails(e.NId, ref oBaseElement);
                            if (oBaseElement.ActionPerformed != cEnums.eActionType.Skipped)
                            {
                                if (AddFoundItemsInGenericArray<string>(ref m_DRegistryFoundItems, sRegValueEncrypt, oBaseElement) == true)
                                {
                                    this.TotalItemsFound++;
                                    m_iRegistryInfectionCount++;

                                    if (m_RegistryFoundEvent != null)
                                    {
                                        m_RegistryFoundEvent(this.m_iRegistryInfectionCount, ref oBaseElement, sRegValueEncrypt);
                                    }
                                    m_CachedKeyValues.Add(oBaseElement);
                                }
                            }
                            oBaseElement = null;
                            iReturn = cEnums.eDetectedRegistryType.RegistryValue;
                        }
                        else if (!string.IsNullOrEmpty(sRegValueDataVal) && (bHijackDb == true) && Convert.ToString(sRegValueDataVal).ToLower().Equals(sRegValueData))
                        {
                            cFoundItems oBaseElement = new cFoundItems();
                            oBaseElement.Value_1 = sRegHive;
                            oBaseElement.Value_2 = sRegKey;
                            oBaseElement.Value_3 = sRegValue;
                            oBaseElement.Value_4 = sRegValueData;
                            oBaseElement.Value_5 = sRegHijackName;
                            oBaseElement.FoundType = cEnums.eDbType.Registry;
                            oBaseElement.FoundArea = cEnums.eScanArea.RegistryValueData;
                            oBaseElement.IsParentId = true;

                            string sRegValueEncrypt = m_Utils.EncryptString(sKeyPath);

                            if (m_CachedKeyValues.Contains(oBaseElement))
                            {
                                oBaseElement = null;
                                return iReturn;
                            }

                            GetSpywareDetails(e.NId, ref oBaseElement);
                            if (oBaseElement.ActionPerformed != cEnums.eActionType.Skipped)
                            {
                                if (AddFoundItemsInGenericArray<string>(ref m_DRegistryFoundItems, sRegValueEncrypt, oBaseElement) == true)
                                {
                                    this.TotalItemsFound++;
                                    m_iRegistryInfectionCount++;

                                    if (m_RegistryFoundEvent != null)
                                    {
                                        m_RegistryFoundEvent(this.m_iRegistryInfectionCount, ref oBaseElement, sRegValueEncrypt);
                                    }
                                    m_CachedKeyValues.Add(oBaseElement);
                                }
                            }
                            oBaseElement = null;

                            iReturn = cEnums.eDetectedRegistryType.RegistryValueData;
                        }
                    }
                    #endregion
                }
            }
            catch (Exception exp)
            {
                // Errors from this 64-bit check are logged with the same "GetRegistryType" prefix
                // as the default-view method.
                m_Utils.WriteToFile(string.Format("cScanEngine.GetRegistryType error :: {0}", exp.Message));
            }
            finally
            {
                if (oRegistry != null)
                {
                    oRegistry.Close();
                    oRegistry = null;
                }

                if (oNewTokens != null)
                    oNewTokens = null;
                sRegHive = null;
                sRegKey = null;
                sRegValue = null;
                sRegValueData = null;
                sRegHijackName = null;
            }
            return iReturn;
        }

        /// <summary>
        /// Builds a full control registry access rule set for the current user.
        /// </summary>
        public void SetPermission()
        {

            string strDomainUser = Environment.UserDomainName + @"\" + Environment.UserName;

            // The rules below are added to this in-memory RegistrySecurity object only. Nothing in
            // this method passes it to a registry key.
            RegistrySecurity regSecure = new RegistrySecurity();
            // Add some access rule to the RegistrySecurity structure.

            // This RegSetAccessRule takes... 
            RegistryAccessRule regSetMemberAccessRule = new RegistryAccessRule(strDomainUser,
            RegistryRights.FullControl, InheritanceFlags.ContainerInherit,
            PropagationFlags.None, AccessControlType.Allow);

            // details the domainNetBios account, the reg key rights and how they are inherited
            regSecure.AddAccessRule(regSetMemberAccessRule);

            // and which way the rules are inherited...
            regSetMemberAccessRule = new RegistryAccessRule(strDomainUser,
            RegistryRights.FullControl, InheritanceFlags.ContainerInherit,
            PropagationFlags.None, AccessControlType.Allow);

            // and which way the rules are inherited...
            regSecure.RemoveAccessRule(regSetMemberAccessRule);
            // RemoveAccessRule takes out the equal rule added before, and this call puts one back.
            // The object ends with one FullControl allow rule that is inherited by subkeys.
            regSecure.AddAccessRule(regSetMemberAccessRule);
        }

        /// <summary>
        /// Gets the registry tree - walks the key tree recursively and 
        /// adds each key and value to the found items.
        /// </summary>
        public void GetRegistryTree(Microsoft.Win32.RegistryKey oRegistry, string FullKey, ref cFoundItems oBaseFoundItem)
        {
            // Reports the values of oRegistry itself. Then, for each subkey, it reports the
            // subkey, then the subkey's values, then recurses into it. Every item copies
            // ThreatLevel, SpywareName and Category from oBaseFoundItem and is stored under the
            // same FullKey. The finally block closes oRegistry, so the caller must not use the key
            // afterwards. An exception ends this level, and its remaining siblings are skipped
            // after logging.
            try
            {
                GetRegistryValueTree(oRegistry, string.Empty, FullKey, ref oBaseFoundItem);

                foreach (string sSubKeys in oRegistry.GetSubKeyNames())
                {
                    // For example, name "HKEY_LOCAL_MACHINE\SOFTWARE\X" with subkey "Sub" gives
                    // Value_1 "HKEY_LOCAL_MACHINE" and Value_2 "SOFTWARE\X\Sub". Unlike
                    // GetRegistryValueTree, this keeps the case of oRegistry.Name.
                    string sNewPath = Path.Combine(oRegistry.Name, sSubKeys);
                    cFoundItems oFoundItem = new cFoundItems();
                    oFoundItem.FoundType = cEnums.eDbType.Registry;
                    oFoundItem.FoundArea = cEnums.eScanArea.Registry;
                    oFoundItem.Value_1 = sNewPath.Substring(0, sNewPath.IndexOf("\\"));
                    oFoundItem.Value_2 = sNewPath.Substring(sNewPath.IndexOf("\\") + 1);
                    oFoundItem.Value_3 = string.Empty;
                    oFoundItem.IsParentId = false;

                    oFoundItem.ThreatLevel = oBaseFoundItem.ThreatLevel;
                    oFoundItem.SpywareName = oBaseFoundItem.SpywareName;
                    oFoundItem.Category = oBaseFoundItem.Category;

                    if (m_CachedKeyValues.Contains(oFoundItem))
                    {
                        oFoundItem = null;
                        continue;
                    }
                    // FullKey, the encrypted database path, is the key for every item in the
                    // subtree, not the subkey's own path.
                    if (AddFoundItemsInGenericArray<string>(ref m_DRegistryFoundItems, FullKey, oFoundItem) == true)
                    {
                        m_NumberOfItemsFound++;
                        m_iRegistryInfectionCount++;
                        if (m_RegistryFoundEvent != null)
                        {
                            m_RegistryFoundEvent(this.m_iRegistryInfectionCount, ref oFoundItem, FullKey);
                        }
                        m_CachedKeyValues.Add(oFoundItem);
                    }

                    // The child's values are reported here, and again when the recursive call
                    // below reads that child's own values. The m_CachedKeyValues.Contains check is what
                    // drops the repeat.
                    GetRegistryValueTree(oRegistry, sSubKeys, FullKey, ref oBaseFoundItem);
                    oFoundItem = null;
                    // The subkey is opened read-only. The recursive call takes ownership of it and
                    // closes it.
                    Microsoft.Win32.RegistryKey oNewMainKey = oRegistry.OpenSubKey(sSubKeys);
                    GetRegistryTree(oNewMainKey, FullKey, ref oBaseFoundItem);
                }
                return;
            }
            catch (Exception exp)
            {
                m_Utils.WriteToFile(string.Format("cScanEngine.GetRegistryTree error :: {0} ' - ' {1}", FullKey, exp.Message));
                return;
            }
            finally
            {
                oRegistry.Close();
            }
        }

        /// <summary>
        /// Gets the registry value tree.
        /// </summary>
        public void GetRegistryValueTree(Microsoft.Win32.RegistryKey oRegistry, string SubKeyToGetValues, string FullKey, ref cFoundItems oBaseFoundItem)
        {
            // Reads values from the subkey named by SubKeyToGetValues, or from oRegistry itself
            // when that name is empty. Only named values are reported: the default value has an
            // empty name and is skipped. Path and value name are lowercased, and each item
            // inherits its threat data from oBaseFoundItem.
            try
            {
                if (!string.IsNullOrEmpty(SubKeyToGetValues))
                {
                    // A missing subkey gives null, and the guard below then reports nothing.
                    oRegistry = oRegistry.OpenSubKey(SubKeyToGetValues);
                }

                if (oRegistry != null)
                {
                    foreach (string RegistryValue in oRegistry.GetValueNames())
                    {
                        if (!string.IsNullOrEmpty(RegistryValue))
                        {
                            string sPath = oRegistry.Name.ToLower();
                            cFoundItems oFoundItem = new cFoundItems();
                            oFoundItem.FoundType = cEnums.eDbType.Registry;
                            oFoundItem.FoundArea = cEnums.eScanArea.Registry;

                            // For example, name "HKEY_LOCAL_MACHINE\Software\X" with value "Run"
                            // gives Value_1 "hkey_local_machine", Value_2 "software\x" and Value_3
                            // "run".
                            oFoundItem.Value_1 = sPath.Substring(0, sPath.IndexOf("\\"));
                            oFoundItem.Value_2 = sPath.Substring(sPath.IndexOf("\\") + 1);
                            oFoundItem.Value_3 = RegistryValue.ToLower();
                            oFoundItem.IsParentId = false;

                            //added identified type as parent type
                            oFoundItem.ThreatLevel = oBaseFoundItem.ThreatLevel;
                            oFoundItem.SpywareName = oBaseFoundItem.SpywareName;
                            oFoundItem.Category = oBaseFoundItem.Category;

                            // Because this runs once from the parent's loop and again inside the
                            // child's own GetRegistryTree call, the cache test is what keeps each
                            // value to a single report.
                            if (m_CachedKeyValues.Contains(oFoundItem))
                            {
                                oFoundItem = null;
                                continue;
                            }
                            // A true result means a new entry under FullKey. Only then are the
                            // counters raised, the handler called and the item cached.
                            if (AddFoundItemsInGenericArray<string>(ref m_DRegistryFoundItems, FullKey, oFoundItem) == true)
                            {
                                m_NumberOfItemsFound++;
                                m_iRegistryInfectionCount++;
                                if (m_RegistryFoundEvent != null)
                                {
                                    m_RegistryFoundEvent(this.m_iRegistryInfectionCount, ref oFoundItem, FullKey);
                                }
                                m_CachedKeyValues.Add(oFoundItem);
                            }

                            oFoundItem = null;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // An exception stops the remaining values of this key. It is logged with the
                // encrypted FullKey and goes no further than this method.
                m_Utils.WriteToFile(string.Format("cScanEngine.GetRegistryValueTree error :: {0} ' - ' {1}", FullKey, exp.Message));
            }
        }
        #endregion
    }
}
