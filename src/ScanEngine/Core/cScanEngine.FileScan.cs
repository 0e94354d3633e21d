using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using libyaraNET;
using ScanEngine.Updator;
using ScanEngine.Utils;
using FileInfo = System.IO.FileInfo;

#pragma warning disable 1591

namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        /// <summary>
        /// Records a match in the dictionary for its type and raises the per-area callback with the
        /// running count. Returns the folder result that already covers the item, or null when the
        /// item was added, skipped or dropped.
        /// </summary>
        private cFoundItems CheckIfDatabaseMatchesTheItem<T>( cFoundItems oInfo, UInt64 sCrc, cEnums.eDbType eFoundType, cEnums.eScanArea eScanArea, cMalwareInfo<T> oMatchedInfo )
        {
            cFoundItems oAlreadyAdded = null;
            bool bFlag = false;

            oInfo.FoundArea = eScanArea;
            if ( oInfo.FoundType != cEnums.eDbType.YARARuleSet )
            {
                // A spyware id already set on the item wins over the matched record's id. The
                // shortcut path sets it from the folder result before calling here.
                int iSpywareId = ( oInfo.SpywareId > 0 ) ? oInfo.SpywareId : oMatchedInfo.NId;
                GetSpywareDetails( iSpywareId, ref oInfo );
            }
            else
            {
                GetSpywareDetails_YARA( ref oInfo );
            }

            // The details lookup can mark the item as skipped; such an item is neither stored nor
            // counted.
            if ( oInfo.ActionPerformed == cEnums.eActionType.Skipped )
            {
                return oAlreadyAdded;
            }

            // In aggressive mode, an item is dropped before any duplicate check or counting if its
            // Value_1 equals the first entry of any list in m_DFixFilePathFoundItems. The comparison ignores
            // case and any leading or trailing slashes.
            if ( cGlobal.bIsAggressiveModeOn && ( m_DFixFilePathFoundItems != null ) && (
                m_DFixFilePathFoundItems.Where( s => string.Compare( s.Value.FirstOrDefault().Value_1.Trim( '\\' ).Trim( '/' ).ToLower(), oInfo.Value_1.Trim( '\\', '/' ).ToLower(), StringComparison.Ordinal ) == 0 ).Count( ) > 0 )
               )
            {
                return oAlreadyAdded;
            }

            // If the file already belongs to a reported folder result, nothing is added or
            // counted. That folder item is returned so the caller can report a shortcut under it.
            if ( CheckDuplicateFileInFolderResults( oInfo, sCrc, eFoundType, out oAlreadyAdded ) == false )
            {
                return oAlreadyAdded;
            }

            if ( eFoundType.Equals( cEnums.eDbType.Md5 ) )
            {
                bFlag = AddFoundItemsInGenericArray( ref m_DMd5FoundItems, sCrc, oInfo );
            }
            else if ( eFoundType.Equals( cEnums.eDbType.FilePaths ) )
            {
                bFlag = AddFoundItemsInGenericArray( ref m_DFilePathsFoundItems, sCrc, oInfo );
            }
            else if ( eFoundType.Equals( cEnums.eDbType.FileSignature ) )
            {
                bFlag = AddFoundItemsInGenericArray( ref m_DFileSignatureFoundItems, sCrc, oInfo );
            }
            else if ( eFoundType.Equals( cEnums.eDbType.Folders ) )
            {
                // A new folder result removes matching file entries from the other dictionaries,
                // so the same file is not listed both alone and under the folder.
                bFlag = AddFoundItemsInGenericArray( ref m_DFoldersFoundItems, sCrc, oInfo );

                if ( bFlag )
                {
                    bFlag = RemoveDuplicateFile_While_FolderResults( oInfo, sCrc );
                }
            }

            // YARA matches go into the same dictionary as Md5 matches, so duplicate removal treats
            // them alike.
            if ( eFoundType.Equals( cEnums.eDbType.YARARuleSet ) )
            {
                bFlag = AddFoundItemsInGenericArray( ref m_DMd5FoundItems, sCrc, oInfo );
            }

            if ( bFlag )
            {
                // m_NumberOfItemsFound counts every stored item. The per-area counters are passed to the
                // callbacks, which receive oInfo by ref.
                ++m_NumberOfItemsFound;
                if ( eScanArea == cEnums.eScanArea.Memory )
                {
                    ++m_iMemoryInfectionCount;
                    if ( m_MemoryFoundEvent != null )
                    {
                        m_MemoryFoundEvent( m_iMemoryInfectionCount, ref oInfo, sCrc );
                    }
                }
                else if ( eScanArea == cEnums.eScanArea.FileSystem )
                {
                    ++m_iFileInfectionCount;
                    if ( m_FileFoundEvent != null )
                    {
                        m_FileFoundEvent( m_iFileInfectionCount, ref oInfo, sCrc );
                    }
                }
            }

            return oAlreadyAdded;
        }

        /// <summary>
        /// Rebuilds the file dictionaries without entries equal to oFoundItems. The result is true
        /// on every path, including after a logged exception.
        /// </summary>
        public bool RemoveDuplicateFile_While_FolderResults( cFoundItems oFoundItems, UInt64 outCrc64 )
        {
            bool bOkayToAdd = true;

            try
            {
                // Without aggressive mode the file paths are compared, with it the display values.
                Func<string, string, bool> IsOtherItem = ( sPath, sDisplayValue ) => cGlobal.bIsAggressiveModeOn
                    ? ( string.Compare( sDisplayValue, oFoundItems.DisplayValue, true ) != 0 )
                    : ( string.Compare( sPath.Trim( '\\' ).ToLower(), oFoundItems.Value_1.Trim( '\\' ).ToLower(), true ) != 0 );

                // ToDictionary builds a new dictionary and assigns it to the field. Anything still
                // holding the old dictionary keeps the unfiltered lists. Keys stay even when their
                // list becomes empty.
                if ( m_DFilePathsFoundItems != null )
                    m_DFilePathsFoundItems = m_DFilePathsFoundItems.ToDictionary( k => k.Key, v => v.Value.Where( s => IsOtherItem( s.Value_1, s.DisplayValue ) ).ToList( ) );
                if ( m_DMd5FoundItems != null )
                    m_DMd5FoundItems = m_DMd5FoundItems.ToDictionary( k => k.Key, v => v.Value.Where( s => IsOtherItem( s.Value_1, s.DisplayValue ) ).ToList( ) );
                if ( m_DFileSignatureFoundItems != null )
                    m_DFileSignatureFoundItems = m_DFileSignatureFoundItems.ToDictionary( k => k.Key, v => v.Value.Where( s => IsOtherItem( s.Value_1, s.DisplayValue ) ).ToList( ) );
            }
            catch ( Exception e )
            {
                m_Utils.WriteToFile( "Exception while  RemoveDuplicateFile_While_FolderResults:\r\n" + e.Message );
            }

            return bOkayToAdd;
        }

        /// <summary>
        /// Only file-level types are checked against folder results; Folders and YARARuleSet always
        /// pass with true. A match needs full equality, not a prefix.
        /// </summary>
        public bool CheckDuplicateFileInFolderResults( cFoundItems oFoundItems, UInt64 outCrc64, cEnums.eDbType oFindItemTpe, out cFoundItems oAlreadyAddedItem )
        {
            bool bOkayToAdd = true;
            oAlreadyAddedItem = null;
            try
            {
                switch ( oFindItemTpe )
                {
                    case cEnums.eDbType.FilePaths:
                    case cEnums.eDbType.Md5:
                    case cEnums.eDbType.FileSignature:
                        if ( m_DFoldersFoundItems != null )
                        {
                            // Instead of checking the crc of the item, just compare the filepaths
                            // to prevent deep copies.
                            oAlreadyAddedItem = m_DFoldersFoundItems.Values.SelectMany( p => p ).
                                FirstOrDefault( oFileInfo => cGlobal.bIsAggressiveModeOn
                                    ? ( string.Compare( oFileInfo.DisplayValue, oFoundItems.DisplayValue, true ) == 0 )
                                    : ( string.Compare( oFileInfo.Value_1.ToLower(), oFoundItems.Value_1.ToLower( ), true ) == 0 ) );
                            bOkayToAdd = ( oAlreadyAddedItem == null );
                        }
                        break;
                }
            }
            catch ( Exception e )
            {
                m_Utils.WriteToFile( "Exception while  CheckDuplicateFileInFolderResults:\r\n" + e.Message );
            }

            return bOkayToAdd;
        }

        /*** 
         * this function will take as input a file info object and look the file up in the database.
         * if it matches it will get all the databse info (spyware name, risk) for it and add it to the found items.
         * shortcuts are followed to their target file.
       * **/
        public void ScanFile( FileInfo sFile, string PathIfFileIsCompressed, bool bPerformYaraScan = false )
        {
            try
            {
                // The pause is polled every 200 ms. The cancel flag is checked only after the
                // pause ends.
                while ( PauseScan == true )
                    Thread.Sleep( 200 );

                if ( m_bScanCancelled )
                    return;

                var objSystemFileToBeExcluded = cGlobal.g_arrLstFoldersOrDirsToBeExcluded;

                try
                {
                    // A failing network-path test, for example on a malformed path, skips the file
                    // after logging.
                    if ( cWin32APIs.PathIsNetworkPath( Path.Combine( sFile.DirectoryName, sFile.Name ) ) )
                        return;
                }
                catch ( Exception e1 )
                {
                    m_Utils.WriteToFile( string.Format( "{0} Exception: {1} \r\n {2}", this, e1.Message, sFile ) );
                    return;
                }

                // m_ExtentionIncluded, when set, must match the file name, and a name matching m_ExtentionExcluded
                // is skipped. Both tests use only the name, ignoring case.
                if ( !string.IsNullOrEmpty( m_ExtentionIncluded ) && ( Regex.IsMatch( sFile.Name, m_ExtentionIncluded, RegexOptions.IgnoreCase ) == false ) )
                    return;
                if ( !string.IsNullOrEmpty( m_ExtentionExcluded ) && ( Regex.IsMatch( sFile.Name, m_ExtentionExcluded, RegexOptions.IgnoreCase ) == true ) )
                    return;

                // The archive's contents are scanned first, then the archive file itself below.
                // For nested archives the outer display path is passed through.
                if ( AllowScanCompressedFiles && Regex.IsMatch( sFile.Name, cGlobal.COMPRESSED_FILE_EXT, RegexOptions.IgnoreCase ) )
                {
                    if ( string.IsNullOrEmpty( PathIfFileIsCompressed ) )
                        ExtractArchive( sFile.FullName, sFile.FullName );
                    else
                        ExtractArchive( sFile.FullName, PathIfFileIsCompressed );
                }

                // m_iProgressValue_FileScan counts files that passed the filters, including ones that no longer
                // exist. For example, the 250th file triggers a progress report and the 500th
                // triggers both a report and a GC.
                ++m_iProgressValue_FileScan;
                UInt64 sCrc64 = 0;
                cFoundItems oScanResults = new cFoundItems( );
                cEnums.eDbType eFoundType;
                cMalwareInfo<UInt64> oMatchedInfo = null;

                if ( sFile.Exists )
                {
                    if ( ScanFilesInSystem( sFile.FullName, ref oScanResults, out sCrc64, out eFoundType,
                        PathIfFileIsCompressed, out oMatchedInfo, bPerformYaraScan ) )
                    {
                        CheckIfDatabaseMatchesTheItem( oScanResults, sCrc64, eFoundType, cEnums.eScanArea.FileSystem, oMatchedInfo );
                    }
                    else if ( m_Utils.IsShortcut( sFile.FullName ) )
                    {
                        string sShortcutPath = m_Utils.GetShortcutTargetFile( sFile.FullName );
                        if ( !string.IsNullOrEmpty( sShortcutPath ) )
                        {
                            // A missing or network target ends the method here, so this file also
                            // gets no progress report or GC check.
                            if ( !File.Exists( sShortcutPath ) )
                                return;
                            if ( cWin32APIs.PathIsNetworkPath( sShortcutPath ) )
                                return;

                            UInt64 sScCrc64 = 0;
                            cFoundItems oScanResults_a = new cFoundItems( );
                            cEnums.eDbType eFoundType_a;
                            cMalwareInfo<UInt64> oMatchedInfo_a = null;
                            if ( ScanFilesInSystem( sShortcutPath, ref oScanResults_a, out sScCrc64, out eFoundType_a,
                                PathIfFileIsCompressed, out oMatchedInfo_a, bPerformYaraScan ) )
                            {
                                cFoundItems oAlreadAdded = null;
                                // The target is reported under its own path first; the shortcut is
                                // reported afterwards with its own path as Value_1.
                                oAlreadAdded = CheckIfDatabaseMatchesTheItem( oScanResults_a, sScCrc64, eFoundType_a, cEnums.eScanArea.FileSystem, oMatchedInfo_a );
                                // When the target's file already lies in a reported folder result,
                                // the shortcut takes that result's values and spyware id. Its key
                                // is then recomputed by type: FilePaths hashes the lowercased,
                                // validated shortcut path, while Md5 and FileSignature parse
                                // Value_2 or Value_3 as a decimal UInt64, and a FormatException
                                // goes to the general catch.
                                if ( oAlreadAdded != null )
                                {
                                    oScanResults = new cFoundItems( sFile.FullName, oAlreadAdded.Value_2, oAlreadAdded.Value_3, sFile.FullName, oAlreadAdded.FoundType, cEnums.ePackedType.NotPacked );
                                    oScanResults.Value_4 = oAlreadAdded.Value_4;
                                    oScanResults.SpywareId = oAlreadAdded.SpywareId;
                                    switch ( oScanResults.FoundType )
                                    {
                                        case cEnums.eDbType.FilePaths:
                                            string sPath = oScanResults.Value_1.ToLower( );
                                            m_FileCacheManager.ValidateFilePath( ref sPath );
                                            // Encoding.Default is the system ANSI code page, so
                                            // for non-ASCII paths this CRC depends on the
                                            // machine's code page.
                                            var bPath = System.Text.Encoding.Default.GetBytes( sPath );
                                            sScCrc64 = Crc64New.Compute( 0, bPath );
                                            bPath = null;
                                            break;
                                        case cEnums.eDbType.Md5:
                                            sScCrc64 = Convert.ToUInt64( oAlreadAdded.Value_2 );
                                            break;
                                        case cEnums.eDbType.FileSignature:
                                            sScCrc64 = Convert.ToUInt64( oAlreadAdded.Value_3 );
                                            break;
                                    }

                                    CheckIfDatabaseMatchesTheItem( oScanResults, sScCrc64, oScanResults_a.FoundType, cEnums.eScanArea.FileSystem, oMatchedInfo_a );
                                }
                                else
                                {
                                    oScanResults = new cFoundItems( sFile.FullName, oScanResults_a.Value_2, oScanResults_a.Value_3, sFile.FullName, oScanResults_a.FoundType, cEnums.ePackedType.NotPacked );
                                    oScanResults.Value_4 = oScanResults_a.Value_4;
                                    CheckIfDatabaseMatchesTheItem( oScanResults, sScCrc64, oScanResults_a.FoundType, cEnums.eScanArea.FileSystem, oMatchedInfo_a );
                                }
                            }
                        }
                    }
                }

                if ( ( ( m_iProgressValue_FileScan % 125 ) == 0 ) && ( m_ShowScanProgressEvent != null ) )
                {
                    // One cProgressArgs instance is reused for every report, so a handler that
                    // keeps it sees later values.
                    if ( m_ScanProgressArgs == null )
                        m_ScanProgressArgs = new cProgressArgs( );
                    // Inside an archive the archive-based path is shown instead of the extracted
                    // file's path.
                    m_ScanProgressArgs.CustomMessage = string.IsNullOrEmpty( PathIfFileIsCompressed ) ? sFile.FullName : PathIfFileIsCompressed;
                    m_ScanProgressArgs.PrintOnNewLine = false;
                    m_ScanProgressArgs.ScanItem = string.IsNullOrEmpty( PathIfFileIsCompressed ) ? sFile.FullName : PathIfFileIsCompressed;
                    m_ScanProgressArgs.ScanArea = cEnums.eScanArea.FileSystem;
                    m_ShowScanProgressEvent( m_ScanProgressArgs );
                }

                if ( ( m_iProgressValue_FileScan % 500 ) == 0 )
                    GC.Collect( );

                oScanResults = null;
            }

            catch ( UnauthorizedAccessException )
            {
                try
                {
                    // The attributes are cleared for one more try and then put back.
                    FileAttributes oAttributes = File.GetAttributes( sFile.FullName );
                    File.SetAttributes( sFile.FullName, FileAttributes.Normal );
                    if ( File.GetAttributes( sFile.FullName ) == FileAttributes.Normal )
                    {
                        UInt64 sCrc64 = 0;
                        cFoundItems oScanResults = new cFoundItems( );
                        cEnums.eDbType eFoundType;
                        cMalwareInfo<UInt64> oMatchedInfo = null;
                        if ( ScanFilesInSystem( sFile.FullName, ref oScanResults, out sCrc64, out eFoundType,
                            PathIfFileIsCompressed, out oMatchedInfo, bPerformYaraScan ) )
                        {
                            CheckIfDatabaseMatchesTheItem( oScanResults, sCrc64, eFoundType, cEnums.eScanArea.FileSystem, oMatchedInfo );
                        }
                    }
                    File.SetAttributes( sFile.FullName, oAttributes );
                }
                catch ( Exception e )
                {
                    m_Utils.WriteToFile( string.Format( "{0} Exception: {1}\r\n{2}", this, e.Message, sFile.Name ) );
                }
            }

            catch ( Exception e )
            {
                m_Utils.WriteToFile( string.Format( "{0} Exception: {1}\r\n{2}", this, e.Message, sFile.Name ) );
            }
        }

#if false // YRuleMatched is built from cScanEngine.Delegates.cs (List<string> RuleTag, as libyaraNET's Tags)
        private class YRuleMatched
        {
            public string[] RuleTag = null;
            public string RuleName = null;
        }
#endif

        /// <summary>
        /// Compiles every file in the YARA folder beside the entry assembly. Any compile error is
        /// logged and null is returned.
        /// </summary>
        private Object GetYARARuleSetFromFile( )
        {
            Object oYaraRuleSet = null;
            try
            {
                Compiler oYara = new Compiler( );
                string sYaraPath = Path.Combine( Path.GetDirectoryName( Assembly.GetEntryAssembly( ).Location ), "YARA" );

                if ( !Directory.Exists( sYaraPath ) )
                    m_Utils.WriteToFile( string.Format( "{0} Unable to find {1} folder, Drive not found!", this, "YARA" ) );
                string[] sFiles = Directory.GetFiles( sYaraPath );

                if ( sFiles == null )
                    m_Utils.WriteToFile( string.Format( "{0} Unable to find {1} folder, Drive not found!", this, "YARA/files data." ) );
                foreach ( string oFile in sFiles )
                    oYara.AddRuleFile( oFile );
                oYaraRuleSet = oYara.GetRules( );
            }
            catch ( Exception e )
            {
                m_Utils.WriteToFile( string.Format( "{0} Exception: {1}", this, e.Message ) );
            }
            return oYaraRuleSet;
        }

        /// <summary>
        /// A null string throws inside and returns an empty string.
        /// </summary>
        public string Reverse( string s )
        {
            try
            {
                char[] charArray = s.ToCharArray( );
                Array.Reverse( charArray );
                return new string( charArray );
            }
            catch ( Exception e )
            { m_Utils.WriteToFile( "Exception in Reverse: " + e.Message ); }

            return string.Empty;
        }

        /// <summary>
        /// Decodes base64 and decrypts it with AES, using the UTF-8 bytes of the reversed key. The
        /// key must come to 16, 24 or 32 bytes or the Key setter throws. Any failure returns an
        /// empty string, which then reaches AddRuleString.
        /// </summary>
        public string DecryptString( string cipherText )
        {
            try
            {
                byte[] myIV = new byte[16];
                byte[] cipher = Convert.FromBase64String( cipherText );
                using ( Aes myAes = Aes.Create( ) )
                {
                    myAes.Key = System.Text.UTF8Encoding.UTF8.GetBytes( Reverse( cGlobal.sYaraDecryptionKey ) );
                    // The IV is a new 16-byte array, so only data encrypted with that same IV
                    // decrypts.
                    myAes.IV = myIV;

                    ICryptoTransform decryptor = myAes.CreateDecryptor( myAes.Key, myAes.IV );
                    using ( MemoryStream msDecrypt = new MemoryStream( cipher ) )
                    {
                        using ( CryptoStream csDecrypt = new CryptoStream( msDecrypt, decryptor, CryptoStreamMode.Read ) )
                        {
                            using ( StreamReader srDecrypt = new StreamReader( csDecrypt ) )
                            {
                                string plainText = srDecrypt.ReadToEnd( );
                                return plainText;
                            }
                        }
                    }
                }
            }
            catch ( Exception e )
            { m_Utils.WriteToFile( "Exception in DecryptString: " + e.Message ); }

            return string.Empty;
        }

        /// <summary>
        /// Reads the blob as UTF-8 base64 text, decrypts it and compiles the rules. A missing file
        /// yields null rules.
        /// </summary>
        private Object GetYARARuleSetFromBlob( )
        {
            Object oYaraRuleSet = null;
            try
            {
                Compiler oYara = new Compiler( );
                cUpdator objUpdate = new cUpdator( );

                Byte[] arrData = GetYARABlobData( );
                if ( arrData != null )
                {
                    var sv = System.Text.Encoding.UTF8.GetString( arrData, 0, arrData.Length );
                    string plainVal = DecryptString( sv );

                    oYara.AddRuleString( plainVal );
                    oYaraRuleSet = oYara.GetRules( );
                }
            }
            catch ( Exception e )
            {
                m_Utils.WriteToFile( string.Format( "{0} Exception: {1}", this, e.Message ) );
            }
            return oYaraRuleSet;
        }

        public Byte[] GetYARABlobData( )
        {
            try
            {
                if ( File.Exists( cGlobal.sYaraRulesFilePath ) )
                {
                    FileStream fStream = new FileStream( cGlobal.sYaraRulesFilePath, FileMode.Open, FileAccess.Read );
                    BinaryReader br = new BinaryReader( fStream );
                    // The cast to Int32 limits the blob to files under 2 GB.
                    Byte[] arrBlob = br.ReadBytes( (Int32) fStream.Length );
                    br.Close( );
                    fStream.Close( );
                    return arrBlob;
                }
            }
            catch ( Exception e )
            {
                m_Utils.WriteToFile( string.Format( "Exception: {0}", e.Message ) );
            }

            return null;
        }

        /// <summary>
        /// Runs only on Windows 7 SP1 or later. The rules come only from the encrypted blob and are
        /// compiled once; the context is created on every call.
        /// </summary>
        void InitializeYaraScanner( )
        {
            try
            {
                if ( !cGlobal.bIsWindows7SP1OrAbove )
                    return;

                m_YaraContext = new YaraContext( );
                if ( m_YaraRules == null )
                    m_YaraRules = GetYARARuleSetFromBlob( );
            }
            catch ( Exception e )
            { m_Utils.WriteToFile( string.Format( "{0} Exception: {1}", this, e.Message ) ); }
        }

        /// <summary>
        /// This attribute lets the AccessViolationException catch below receive a memory fault from
        /// the native YARA scan on .NET 4 and later. Without it the runtime would not deliver such
        /// a corrupted-state exception to this catch.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private bool ScanFile_YARA( string sFilePath, ref cFoundItems oFoundItem, string sFilePath_Compressed, string sDispName_Compressed )
        {
            bool bFound = false;
            try
            {
                if ( !cGlobal.bIsWindows7SP1OrAbove )
                    return false;

                List<ScanResult> oScanResult = null;
                try
                {
                    libyaraNET.Scanner oScanner = new libyaraNET.Scanner( ); // qualified: the browser cleaner has a namespace Scanner
                    var oRulesMatches = new List<YRuleMatched>( );
                    // Casting a null field gives null, which triggers the lazy load. If that load
                    // also fails, the null rules make the scan throw, which is logged, and the
                    // method returns false.
                    Rules oRule = (Rules) m_YaraRules;
                    if ( oRule == null )
                    {
                        InitializeYaraScanner( );
                        oRule = (Rules) m_YaraRules;
                    }
                    oScanResult = oScanner.ScanFile( sFilePath, oRule, ScanFlags.Fast );

                    if ( oScanResult != null && oScanResult.Count > 0 )
                    {
                        foreach ( ScanResult oTag in oScanResult )
                        {
                            if ( oTag != null )
                                oRulesMatches.Add( new YRuleMatched( ) { RuleName = oTag.MatchingRule.Identifier, RuleTag = oTag.MatchingRule.Tags } );
                        }

                        int iYaraScanResult = 1;

                        bFound = true;

                        if ( iYaraScanResult != 0
                            && oRulesMatches != null && oRulesMatches.Count > 0 )
                        {
                            // The first matching rule names the item by its first tag, or by its
                            // own name when it declares no tag. Zip items keep the archive-based
                            // path and display name.
                            oFoundItem.Value_1 = ( oFoundItem.PackedType == cEnums.ePackedType.CompressedZip ) ? sFilePath_Compressed : sFilePath;
                            oFoundItem.Value_2 = "";
                            oFoundItem.Value_3 = "";
                            oFoundItem.DisplayValue = ( oFoundItem.PackedType == cEnums.ePackedType.CompressedZip ) ? sDispName_Compressed : oRulesMatches[0].RuleName;
                            oFoundItem.SpywareName = ( oRulesMatches[0].RuleTag.FirstOrDefault( ) ?? oRulesMatches[0].RuleName ) + "  - "+ cGlobal.cGaldaDex;
                            oFoundItem.FoundType = cEnums.eDbType.YARARuleSet;
                            oFoundItem.Value_4 = m_Utils.getMD5( sFilePath );

                            // Rule logging happens only when the registry value is exactly "yes",
                            // compared with case.
                            if ( Convert.ToString( cGlobal.GetUserAppDataRegistryValue( cGlobal.REGVALUE_MYPCPROTECT_LOGYARARULESMATCHED ) ) == "yes" )
                                m_Utils.WriteToYARAFile( string.Format( "[{0}]{1}:{2}", sFilePath, oRulesMatches[0].RuleTag.FirstOrDefault( ), oRulesMatches[0].RuleName ) );
                        }
                    }
                }
                catch ( AccessViolationException e )
                {
                    m_Utils.WriteToFile( "Exception from ScanFile_YARA: " + e.Message );
                }
                catch ( Exception e )
                {
                    m_Utils.WriteToFile( "Exception from ScanFile_YARA: " + e.Message );
                }
                finally
                {
                    if ( oScanResult != null )
                        oScanResult.Clear( );
                    oScanResult = null;
                }
            }
            catch ( Exception e )
            {
                m_Utils.WriteToFile( "Exception in ScanFile_YARA: " + e.Message );
            }

            return bFound;
        }

        /***
        * This function will accept the path and will check if it is one of the YARA scan paths
        * or lies below one of the recursive YARA scan paths.
         * **/
        public bool CheckIfScannedPathIsYARAPath( string sPath )
        {
            bool bIsYaraFolder = false;

            try
            {
                if ( !string.IsNullOrEmpty( sPath ) && ( cGlobal.sLstYaraScanPaths != null ) && ( cGlobal.sLstYaraScanPaths.Count > 0 ) )
                {
                    sPath = sPath.ToLower( );
                    foreach ( string sYaraPath in cGlobal.sLstYaraScanPaths )
                    {
                        DirectoryInfo oDir = new DirectoryInfo( sYaraPath );
                        DirectoryInfo oDirToScan = new DirectoryInfo( sPath );
                        if ( oDir != null && oDirToScan != null )
                        {
                            // Non-recursive entries must equal the full path, compared without
                            // case.
                            if ( string.Compare( oDir.FullName, oDirToScan.FullName, true ) == 0 )
                            {
                                bIsYaraFolder = false;
                                return true;
                            }

                            bIsYaraFolder = false; // Does not match the expected
                        }
                        oDir = null;
                        oDirToScan = null;
                    }
                }

                // This reads as (all tests) ? Count > 0 : false, so it holds only for a present,
                // non-empty recursive list.
                if ( !bIsYaraFolder && !string.IsNullOrEmpty( sPath ) && ( cGlobal.sLstYaraScanPaths_Recursive != null )
                    ? cGlobal.sLstYaraScanPaths_Recursive.Count > 0 : false )
                {
                    sPath = sPath.ToLower( );
                    foreach ( string sYaraPath in cGlobal.sLstYaraScanPaths_Recursive )
                    {
                        DirectoryInfo oDir = new DirectoryInfo( sYaraPath );
                        DirectoryInfo oDirToScan = new DirectoryInfo( sPath );
                        // Prefix test on full names ignoring case, for example C:\Data matches
                        // C:\Data\Sub.
                        if ( oDir != null && oDirToScan != null && oDirToScan.FullName.StartsWith( oDir.FullName, StringComparison.OrdinalIgnoreCase ) )
                        {
                            return true;
                        }
                        oDir = null;
                        oDirToScan = null;
                    }
                }
            }
            catch ( Exception e )
            { m_Utils.WriteToFile( "Exception from CheckIfScannedPathIsYARAPath: " + e.Message ); }

            return bIsYaraFolder;
        }

        /***
         * this function will take as input a directory. It will retrieve all the folders and subfolders and will 
         * call ScanFile for every file available in those folders.
       * **/
        public void ScanFileSystem( DirectoryInfo sBaseDir, string PathIfFileIsCompressed )
        {
            bool bDisableWin64FSRedir = false;
            try
            {
                // Under System32 the WOW64 redirection is turned off, so a 32-bit process sees the
                // real folder. The finally block turns it back on.
                string sSystemFolder = cWin32APIs.GetShFolderPath( cEnums.CSIDL.CSIDL_SYSTEM ).ToLower( ); // e.g. C:\Windows\System32
                if ( sBaseDir.FullName.ToLower( ).StartsWith( sSystemFolder ) )
                    bDisableWin64FSRedir = cWin32APIs.DisableWin64FsRedirection( );

                // YARA rules support, determine if the scanning folders are part of YARA scanning or Normal scanning
                bool bIsYARAFolder = false;
                // Computed per folder, so each subfolder decides its own YARA scanning.
                bIsYARAFolder = CheckIfScannedPathIsYARAPath( sBaseDir.FullName );

                try
                {
                    // A failure while listing or scanning files abandons the rest of this folder's
                    // files, but subfolders are still walked.
                    foreach ( FileInfo fInfo in sBaseDir.GetFiles( ) )
                        ScanFile( fInfo, PathIfFileIsCompressed, bIsYARAFolder );

                }
                catch ( UnauthorizedAccessException e )
                { m_Utils.WriteToFile( "Exception in ScanFileSystem: " + e.Message ); }

                catch ( Exception e )
                { m_Utils.WriteToFile( "Exception in ScanFileSystem: " + e.Message ); }

                foreach ( DirectoryInfo dInfo in sBaseDir.GetDirectories( ) )
                {
                    try
                    {
                        string FolderPath = null;
                        while ( PauseScan == true )
                            Thread.Sleep( 200 );

                        // Cancel returns from this level, and each parent loop sees the same flag;
                        // the finally block still restores redirection.
                        if ( m_bScanCancelled )
                            return;


                        FolderPath = dInfo.FullName.ToLower( );
                        // List.BinarySearch needs m_IgnoredDirectories and m_ExcludedFolders sorted with the
                        // default string comparer and holding lowercase full paths, because
                        // FolderPath is lowercased. The match is exact, so only that folder and,
                        // by not recursing, its subtree are skipped.
                        if ( m_IgnoredDirectories.BinarySearch( FolderPath ) > -1 )
                        {
                            continue;
                        }
                        if ( m_ExcludedFolders.BinarySearch( FolderPath ) > -1 )
                        {
                            continue;
                        }
                        // m_ExcludedFiles holds regex patterns tested against the lowercased full path.
                        if ( m_ExcludedFiles.Count( s => Regex.IsMatch( FolderPath, s, RegexOptions.IgnoreCase ) ) > 0 )
                        {
                            continue;
                        }
                        if ( !FindDirectoryInDatabase( FolderPath ) )
                        {
                            // Reparse points such as junctions are not entered, which avoids loops
                            // and scanning one tree twice.
                            if ( ( dInfo.Attributes & FileAttributes.ReparsePoint ) != FileAttributes.ReparsePoint )
                                ScanFileSystem( dInfo, PathIfFileIsCompressed );
                            FolderPath = null;
                        }
                    }
                    catch ( Exception e )
                    {
                        m_Utils.WriteToFile( "Exception in ScanFileSystem: " + e.Message );
                    }
                }

                sSystemFolder = null;
            }
            catch ( Exception e )
            {
                m_Utils.WriteToFile( "Exception in ScanFileSystem: " + e.Message );
            }
            finally
            {
                if ( bDisableWin64FSRedir )
                    cWin32APIs.EnableWin64FsRedirection( );
            }

        }
    }
}
