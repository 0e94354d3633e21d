/*
 * Holds process-wide settings and helpers for the browser cleaner. The static constructor resolves
 * the per-user and machine-wide application data folders, sets up the shared logger, ensures a
 * registry backup folder exists and fills the local database name and credentials. Three loaders
 * copy rows from tables of one whitelist SQLite database into shared static lists, and
 * CanAddItemToList then checks a browser add-on against those lists in a fixed order. The other
 * helpers read strings or version fields from binaries, assembly attributes, registry values and
 * signer names, and turn objects into bytes and back; most of them log exceptions and return an
 * empty or default result.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SQLite;
using System.Web;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using ScanEngine.Utils;
using System.Security.Principal;

namespace BrowserCleaner
{
    /// <summary>
    /// This class holds commonly used values throughout the launch of the
    /// business object's main form and business object itself; contains
    /// constant values
    /// </summary>
    public static class cBrowserCleanerGlobal
    {
        /// <summary>
        /// Set by the static constructor to the per-user application data folder; InitializeDb
        /// supplies the matching file name in sDatabaseName.
        /// </summary>
        public static string sDatabasePath = string.Empty;
        public static string sDatabaseName = string.Empty;
        /// <summary>
        /// Shared logger written to by every catch block in this class; the static constructor
        /// creates it before any member can run, so those handlers never see it null.
        /// </summary>
        public static cLogger oLogger = null;
        public static string sLogPath = string.Empty; // log file path
        public const string REGSTR_PHONENO = "TELNO";
        /// <summary>
        /// Filled by InitializeDb together with m_DatabasePassword; the whitelist loaders below do
        /// not use either, since they clear the credentials on their own cData instance.
        /// </summary>
        public static string m_DatabaseUserName = string.Empty;
        /// <summary>
        /// Built from the assembly company attribute plus a fixed suffix, so changing that
        /// attribute changes the value stored here.
        /// </summary>
        public static string m_DatabasePassword = string.Empty;
        public static string sRegistryBackupPath = string.Empty;
        /// <summary>
        /// The whitelist database lives in the machine-wide folder, unlike the log, the registry
        /// backups and the local database, which all sit in the per-user folder.
        /// </summary>
        public static string m_AddonWhitelistPath = string.Empty;
        public static string m_AddonWhitelistFileName = string.Empty;
        public static string m_AppDataApplicationPath = string.Empty;
        public static string m_CommonAppDataApplicationPath = string.Empty;

        /// <summary>
        /// Filled by LoadWhiteListDatabase and checked first by CanAddItemToList; a match there
        /// reports WhiteList.
        /// </summary>
        public static List<cBCSafeItems> oAddonWhiteList = new List<cBCSafeItems>();
        /// <summary>
        /// Filled by LoadSafeListDatabase and checked second; a match reports Top50List.
        /// </summary>
        public static List<cBCSafeItems> oAddonSafeList = new List<cBCSafeItems>();
        /// <summary>
        /// Filled by LoadSafeListForLikeDatabase and checked last, against the add-on name with
        /// spaces and digits removed; a match reports Top50ListLike.
        /// </summary>
        public static List<cBCSafeItems> oAddonSafeLikeList = new List<cBCSafeItems>();

        /// <summary>
        /// Makes LoadLibraryEx map the module only as data, so its resources can be read without
        /// running any of its code.
        /// </summary>
        private const uint LOAD_LIBRARY_AS_DATAFILE = 0x00000002;


        /// <summary>
        /// initialize static entities
        /// </summary>
        static cBrowserCleanerGlobal()
        {
            // Both folder paths must be resolved first, because every path set below is combined
            // from one of them.
            CUtils oUtils = new CUtils();
            m_AppDataApplicationPath = oUtils.getAppDataApplicationPath();
            m_CommonAppDataApplicationPath = oUtils.getCommonAppDataApplicationPath();
            // initializing log            
            oLogger = new cLogger();
            // The log file goes in the per-user folder, so each Windows user has a separate log.
            oLogger.LogFileName = Path.Combine(m_AppDataApplicationPath, "BrowserCleaner.log");
            sRegistryBackupPath = Path.Combine(m_AppDataApplicationPath, "RegistryBackup");
            // Creates the backup folder on first run so that later writes into it find the folder
            // already present.
            if (!Directory.Exists(sRegistryBackupPath))
                Directory.CreateDirectory(sRegistryBackupPath);
            //Add ons whitelist path
            m_AddonWhitelistPath = m_CommonAppDataApplicationPath;
            m_AddonWhitelistFileName = "BrowserCleaner_Whitelist.safe";
            //Local sqlite database
            sDatabasePath = m_AppDataApplicationPath;
            // Runs last so the database name and credentials are set before any other static
            // member can be used.
            InitializeDb();
        }

        /// <summary>
        /// Public, so it can be called again to reset the local database name and credentials to
        /// these values.
        /// </summary>
        public static void InitializeDb()
        {
            sDatabaseName = "BrowserCleaner.safe";
            m_DatabaseUserName = "mwpapps";
            // Needs an AssemblyCompanyAttribute on the executing assembly; without one
            // GetCompanyName throws, and because this runs inside the static constructor, the
            // class fails to initialize.
            m_DatabasePassword = GetCompanyName() + "sql";
        }

        /// <summary>
        /// Loads the module at sPath as data and reads string resource nId; if that yields nothing,
        /// it retries with ".dll" appended, so "C:\x\res" with no such file is then tried as
        /// "C:\x\res.dll". Returns an empty string when neither attempt finds the string.
        /// </summary>
        public static string GetStringFromResourceDll(string sPath, int nId)
        {
            string sResult = string.Empty;
            try
            {
                if (File.Exists(sPath))
                {
                    IntPtr hMod = ScanEngine.Core.cWin32APIs.LoadLibraryEx(sPath, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
                    if (hMod != IntPtr.Zero)
                    {
                        IntPtr lpBuffer;
                        // With a buffer size of 0, LoadString returns in lpBuffer a read-only
                        // pointer into the loaded resource, and returns the length in characters
                        // rather than copying the text.
                        int nStrLenth = cWinApi.LoadString(hMod, nId, out lpBuffer, 0);
                        if (lpBuffer != IntPtr.Zero && nStrLenth != 0)
                        {
                            // The text has to be copied here, before FreeLibrary, because lpBuffer
                            // points into the module mapping that FreeLibrary releases.
                            sResult = Marshal.PtrToStringAuto(lpBuffer, nStrLenth);
                        }
                    }
                    cWinApi.FreeLibrary(hMod);
                }
                // The fallback runs both when sPath does not exist and when it exists but has no
                // string with this id.
                if (string.IsNullOrEmpty(sResult))
                {
                    string sDllFilePath = sPath + @".dll";
                    if (File.Exists(sDllFilePath))
                    {
                        IntPtr hMod = ScanEngine.Core.cWin32APIs.LoadLibraryEx(sDllFilePath, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
                        if (hMod != IntPtr.Zero)
                        {
                            IntPtr lpBuffer;
                            int nStrLenth = cWinApi.LoadString(hMod, nId, out lpBuffer, 0);
                            if (lpBuffer != IntPtr.Zero && nStrLenth != 0)
                            {
                                sResult = Marshal.PtrToStringAuto(lpBuffer, nStrLenth);
                            }
                        }
                        cWinApi.FreeLibrary(hMod);
                    }
                }
            }
            catch (Exception oExc)
            {
                oLogger.WriteLog("GetStringFromResourceDll", "cBrowserCleanerGlobal", oExc.Message);
            }
            return sResult;
        }

        /// <summary>
        /// get if a given process is running
        /// </summary>
        /// <param name="sProcessName">process name</param>
        /// <returns>bool yes/no</returns>
        public static bool IsProcessRunning(string sProcessName)
        {
            // GetProcessesByName expects the name without its extension, so "notepad" matches a
            // running notepad.exe but "notepad.exe" matches nothing. Any exception is logged and
            // reported as not running.
            bool bRetVal = false;
            try
            {
                Process[] MyProcesses = Process.GetProcessesByName(sProcessName);
                if ((MyProcesses != null) && (MyProcesses.Length > 0))
                {
                    bRetVal = true;
                }
                MyProcesses = null;
            }
            catch (Exception Exc)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("IsProcessRunning", "cBrowserCleanerGlobal.cs", Exc.Message);
            }
            return bRetVal;
        }

        /// <summary>
        /// get version information from a file
        /// </summary>
        /// <param name="filename">path to the file</param>
        /// <param name="sProperty">ProductVersion/ProductName</param>
        /// <returns>version</returns>
        public static string getPropertyFromFile(string filename, string sProperty)
        {
            // Reads one string field such as ProductVersion from the version resource of a file.
            // It first uses the language and code page listed in the file's translation table,
            // then tries three fixed block names. Returns an empty string when the file has no
            // version resource or no value is found.
            string sRetVal = string.Empty;
            //get version information
            try
            {

                int handle = 0;
                int size = cWinApi.GetFileVersionInfoSize(filename, out handle);
                // A size of 0 means the file has no version resource or could not be read, so
                // there is nothing to query.
                if (size == 0)
                {
                    return sRetVal;
                }
                byte[] buffer = new byte[size];
                if (!cWinApi.GetFileVersionInfo(filename, handle, size, buffer))
                {
                    return string.Empty;
                }
                IntPtr translationPointer, lpBuffer;
                uint translationLength = 0;
                if (cWinApi.VerQueryValue(buffer, @"\VarFileInfo\Translation", out translationPointer, out translationLength))
                {
                    // The translation entry is two 16-bit values, a language id followed by a code
                    // page, read one after the other.
                    Int16 locale = Marshal.ReadInt16(translationPointer);
                    Int16 codepage = Marshal.ReadInt16(translationPointer + Marshal.SizeOf(typeof(Int16)));
                    // For example, language 0x0409 and code page 0x04B0 with sProperty
                    // "ProductVersion" give \StringFileInfo\040904B0\ProductVersion.
                    string subblock = @"\StringFileInfo\" + locale.ToString("X4") + codepage.ToString("X4") + @"\" + sProperty;
                    uint length;
                    if (cWinApi.VerQueryValue(buffer, subblock, out lpBuffer, out length))
                    {
                        // The text is read up to its terminating null; the length returned by
                        // VerQueryValue is not used.
                        sRetVal = Marshal.PtrToStringAnsi(lpBuffer);
                    }
                    if (string.IsNullOrEmpty(sRetVal))
                    {
                        // The blocks are tried in this order, and the loop stops at the first one
                        // that gives a non-empty value.
                        foreach (string str in new string[] { @"000004b0", @"040904b0", @"040904e4" })
                        {
                            cWinApi.VerQueryValue(buffer, string.Format(@"\StringFileInfo\{1}\{0}", sProperty, str), out lpBuffer, out length);
                            sRetVal = Marshal.PtrToStringAnsi(lpBuffer);
                            if (!string.IsNullOrEmpty(sRetVal))
                                break;
                        }
                    }
                    cWinApi.CloseHandle(lpBuffer);
                }
                buffer = null;
                cWinApi.CloseHandle(translationPointer);
            }
            catch (Exception Exp)
            {
                oLogger.WriteLog("getVersionFromFile", "CUtils", Exp.Message);
            }
            return sRetVal;
        }

        /// <summary>
        /// get description text for a given enum
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            // Looks up the enum member's field by name and reads its Description attribute. A
            // value that is not a single named member has no such field, so the lookup returns
            // null and the call throws.
            System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])value.GetType().GetField(value.ToString())
              .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            // For a member marked [Description("Toolbar")] this returns "Toolbar"; for a member
            // without the attribute it returns the member name.
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }

        /// <summary>
        /// Returns the named value as text, or an empty string when the value is missing.
        /// Non-string values go through Convert.ToString, so a DWORD 1 becomes "1". A null key
        /// throws inside the try block, so the error is logged and an empty string is returned.
        /// </summary>
        public static string GetValueOfRegistryKey(RegistryKey regSubKey, string sValueName)
        {
            string sRetVal = string.Empty;
            try
            {
                Object sValue = regSubKey.GetValue(sValueName);
                if (sValue != null)
                    sRetVal = Convert.ToString(sValue);
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("GetValueOfRegistryKey", "cBrowserCleanerGlobal.cs", Exc.Message);
            }
            return sRetVal;
        }

        /// <summary>
        /// get the key storing company information
        /// </summary>
        public static string VersionIndependentCommonRegKey
        {
            get
            {
                string keyname = Application.CommonAppDataRegistry.Name;
                // strip out "\x.y.z"
                return keyname.Substring(0, keyname.LastIndexOf(@"\"));
            }
        }

        public static Object GetCommonAppDataRegistryValue(string name, object defaultValue)
        {
            // Registry.GetValue returns defaultValue when the value is missing and null when the
            // key itself does not exist.
            return Registry.GetValue(VersionIndependentCommonRegKey, name, defaultValue);
        }

        /// <summary>
        /// get copyright info from assembly file
        /// </summary>
        public static string GetCopyrightInformation()
        {
            // Each attribute getter below indexes the first element of the attribute array, so it
            // throws if the executing assembly lacks that attribute.
            System.Reflection.Assembly ExecAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            object[] attributes = ExecAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), true);
            return ((System.Reflection.AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }

        public static string GetCompanyName()
        {
            System.Reflection.Assembly ExecAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            object[] attributes = ExecAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), true);
            return ((System.Reflection.AssemblyCompanyAttribute)attributes[0]).Company;
        }

        public static string GetProductName()
        {
            System.Reflection.Assembly ExecAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            object[] attributes = ExecAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), true);
            return ((System.Reflection.AssemblyProductAttribute)attributes[0]).Product;
        }

        public static string GetApplicationVersion()
        {
            System.Reflection.Assembly ExecAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            object[] attributes = ExecAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute), true);
            return ((System.Reflection.AssemblyFileVersionAttribute)attributes[0]).Version;
        }

        public static string GetAssemblyName()
        {
            // Returns the simple assembly name only, without version, culture or key.
            System.Reflection.Assembly ExecAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            return ExecAssembly.GetName().Name;
        }

        public static string GetProductDescription()
        {
            System.Reflection.Assembly ExecAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            object[] attributes = ExecAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), true);
            return ((System.Reflection.AssemblyDescriptionAttribute)attributes[0]).Description;
        }

        /// <summary>
        /// Returns the same value as GetCopyrightInformation.
        /// </summary>
        public static string GetCopyrightDetails()
        {
            System.Reflection.Assembly ExecAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            object[] attributes = ExecAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), true);
            return ((System.Reflection.AssemblyCopyrightAttribute)attributes[0]).Copyright;
        }

        public static byte[] GetObjectToByteArray(Object obj)
        {
            // Serializes with BinaryFormatter; a null input returns null at once, and an object
            // whose type cannot be serialized is logged and also gives null.
            byte[] byteArray = null;
            if (obj == null) return null;
            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                MemoryStream ms = new MemoryStream();
                bf.Serialize(ms, obj);
                byteArray = ms.ToArray();
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("GetObjectToByteArray", "cBrowserCleanerGlobal.cs", Exc.Message);
            }
            return byteArray;
        }

        public static Object GetByteArrayToObject(byte[] arrBytes)
        {
            // Reverses GetObjectToByteArray; a null or malformed array is logged and gives null,
            // so callers must check for null and cast the result.
            Object obj = null;
            try
            {
                MemoryStream memStream = new MemoryStream();
                BinaryFormatter binForm = new BinaryFormatter();
                memStream.Write(arrBytes, 0, arrBytes.Length);
                memStream.Seek(0, SeekOrigin.Begin);
                obj = binForm.Deserialize(memStream);
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("GetByteArrayToObject", "cBrowserCleanerGlobal.cs", Exc.Message);
            }
            return obj;
        }

        public static byte[] GetObjectToByteArrayXml(Object obj)
        {
            byte[] byteArray = null;
            if (obj == null) return null;
            try
            {
                // The serializer is built from the runtime type of obj, so GetByteArrayToObjectXml
                // must be given that same type to read the bytes back.
                XmlSerializer bf = new XmlSerializer(obj.GetType());
                MemoryStream ms = new MemoryStream();
                bf.Serialize(ms, obj);
                byteArray = ms.ToArray();
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("GetObjectToByteArrayXml", "cBrowserCleanerGlobal.cs", Exc.Message);
            }
            return byteArray;
        }

        public static Object GetByteArrayToObjectXml(byte[] arrBytes, Type oReturnType)
        {
            Object obj = null;
            try
            {
                MemoryStream memStream = new MemoryStream();
                XmlSerializer binForm = new XmlSerializer(oReturnType);
                memStream.Write(arrBytes, 0, arrBytes.Length);
                memStream.Seek(0, SeekOrigin.Begin);
                // DTDs are prohibited and no resolver is set, so a document that carries a DTD
                // fails to load and is logged, and null is returned.
                XmlReaderSettings oSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                obj = binForm.Deserialize(XmlReader.Create(memStream, oSettings));
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("GetByteArrayToObjectXml", "cBrowserCleanerGlobal.cs", Exc.Message);
            }
            return obj;
        }


        /// <summary>
        /// check the digital signature and get publisher for the given file
        /// </summary>
        /// <param name="m_FileName"></param>
        public static string GetPublisherFromDigitalSignature(string m_FileName)
        {
            // Returns the signer name taken from the certificate subject, or an empty string when
            // the file is unsigned, has no subject or does not match the pattern.
            string sKey = string.Empty;
            cDigitalCertificate oDc = null;

            try
            {
                oDc = new cDigitalCertificate();

                // VerifyTrust must run first, because it sets IsDigitallySigned, and the signature
                // is only read for signed files.
                oDc.VerifyTrust(m_FileName);
                if (oDc.IsDigitallySigned)
                {
                    oDc.GetDigitalSignature(m_FileName);
                    // The greedy non-digit capture runs up to the last ", O=" in the subject, so
                    // "CN=Foo Ltd, O=Foo Ltd, C=US" yields "Foo Ltd". A common name that contains
                    // a digit cannot reach ", O=", so there is no match and the result is empty.
                    string pattern = @"CN=\s*(\D+),\s*O=\s*";
                    string inputText = oDc.Subject;
                    if (!string.IsNullOrEmpty(inputText))
                    {
                        Match resultMatch = Regex.Match(inputText, pattern, RegexOptions.IgnoreCase);
                        if (resultMatch != null && !string.IsNullOrEmpty(resultMatch.Value) && resultMatch.Groups.Count > 1)
                        {
                            sKey = resultMatch.Groups[1].Value;
                        }
                    }
                }
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("GetPublisherFromDigitalSignature", "cBrowserCleanerGlobal.cs", Exc.Message);
            }
            oDc = null;
            return sKey;
        }

        /// <summary>
        /// load safe list in memory
        /// </summary>
        public static bool LoadAllSafeLists()
        {
            // Each loader catches and logs its own exceptions, so true here only means that none
            // escaped, not that every table was found and read.
            bool bRetVal = false;
            try
            {
                //load white list
                LoadWhiteListDatabase();
                //load Safe List for like
                LoadSafeListForLikeDatabase();
                //Load safe list
                LoadSafeListDatabase();

                bRetVal = true;
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("LoadAllSafeLists", "BrowserCleanerGlobal", Exc.Message);
            }
            return bRetVal;
        }
 

        /// <summary>
        /// Load white list database entries
        /// </summary>
        public static bool LoadWhiteListDatabase()
        {
            // Returns true only when the database opens and tblWhitelist exists; otherwise
            // oAddonWhiteList stays empty, because it is cleared before anything else is done.
            bool bRetVal = false;
            cData oData = new cData();
            try
            {
                oAddonWhiteList.Clear();
                oData.DatabaseName = m_AddonWhitelistFileName;
                oData.DatabasePath = m_AddonWhitelistPath;
                // The whitelist database is opened with empty credentials, not with the values set
                // by InitializeDb.
                oData.Password = string.Empty;
                oData.UserName = string.Empty;
                // A missing database file is created empty; it then has no tblWhitelist, so the
                // method returns false with an empty list.
                if (!oData.IsDatabaseExists())
                {
                    oData.CreateDatabase();
                }
                if (oData.OpenDatabase())
                {
                    string sSql = string.Empty;
                    const string sTableName = "tblWhitelist";
                    if (oData.IsTableExists(sTableName) == true)
                    {
                        DataSet ds = new DataSet();
                        sSql = "select * from " + sTableName + ";";
                        SQLiteDataAdapter sdap = new SQLiteDataAdapter(sSql, oData.oSQLiteConnection);
                        sdap.Fill(ds);
                        // If a row fails to convert, the exception ends the loop and the rows read
                        // before it stay in the list.
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            cBCSafeItems oItem = new cBCSafeItems();
                            oItem.nID = Convert.ToInt32(ds.Tables[0].Rows[i]["ID"]);
                            // BrowserName and AddonType hold integers, which CanAddItemToList
                            // compares with the numeric browser argument and the integer value of
                            // the enum.
                            oItem.nBrowser = Convert.ToInt32(ds.Tables[0].Rows[i]["BrowserName"]);
                            oItem.nType = Convert.ToInt32(ds.Tables[0].Rows[i]["AddonType"]);
                            oItem.sAddonName = Convert.ToString(ds.Tables[0].Rows[i]["AddonName"]);
                            oAddonWhiteList.Add(oItem);
                        }
                        bRetVal = true;
                    }
                }
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("LoadWhiteListDatabase", "cBrowserCleanerGlobal", Exc.Message);
            }
            finally
            {
                // The connection is closed and the cData instance disposed only when the
                // connection is still open; otherwise the instance is left for the garbage
                // collector.
                if (oData.oSQLiteConnection != null && oData.oSQLiteConnection.State == ConnectionState.Open)
                {
                    oData.oSQLiteConnection.Close();
                    oData.Dispose();
                    oData = null;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Load safe list database entries
        /// </summary>
        public static bool LoadSafeListDatabase()
        {
            // Reads the same whitelist database as LoadWhiteListDatabase, but from table
            // tblWhitelistInfo into oAddonSafeList, with the same return rules.
            bool bRetVal = false;
            cData oData = new cData();
            try
            {
                oAddonSafeList.Clear();
                oData.DatabaseName = m_AddonWhitelistFileName;
                oData.DatabasePath = m_AddonWhitelistPath;
                oData.Password = string.Empty;
                oData.UserName = string.Empty;
                if (!oData.IsDatabaseExists())
                {
                    oData.CreateDatabase();
                }
                if (oData.OpenDatabase())
                {
                    string sSql = string.Empty;
                    const string sTableName = "tblWhitelistInfo";
                    if (oData.IsTableExists(sTableName) == true)
                    {
                        DataSet ds = new DataSet();
                        sSql = "select * from " + sTableName + ";";
                        SQLiteDataAdapter sdap = new SQLiteDataAdapter(sSql, oData.oSQLiteConnection);
                        sdap.Fill(ds);
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            cBCSafeItems oItem = new cBCSafeItems();
                            oItem.nID = Convert.ToInt32(ds.Tables[0].Rows[i]["ID"]);
                            oItem.nBrowser = Convert.ToInt32(ds.Tables[0].Rows[i]["BrowserName"]);
                            oItem.nType = Convert.ToInt32(ds.Tables[0].Rows[i]["AddonType"]);
                            oItem.sAddonName = Convert.ToString(ds.Tables[0].Rows[i]["AddonName"]);
                            oAddonSafeList.Add(oItem);
                        }
                        bRetVal = true;
                    }
                }
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("LoadSafeListDatabase", "cBrowserCleanerGlobal", Exc.Message);
            }
            finally
            {
                if (oData.oSQLiteConnection != null && oData.oSQLiteConnection.State == ConnectionState.Open)
                {
                    oData.oSQLiteConnection.Close();
                    oData.Dispose();
                    oData = null;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Load safe list for like database entries
        /// </summary>
        public static bool LoadSafeListForLikeDatabase()
        {
            // Reads tblWhitelistExInfoForLike from the same database into oAddonSafeLikeList; its
            // names must be stored without spaces or digits to match the form CanAddItemToList
            // builds.
            bool bRetVal = false;
            cData oData = new cData();
            try
            {
                oAddonSafeLikeList.Clear();
                oData.DatabaseName = m_AddonWhitelistFileName;
                oData.DatabasePath = m_AddonWhitelistPath;
                oData.Password = string.Empty;
                oData.UserName = string.Empty;
                if (!oData.IsDatabaseExists())
                {
                    oData.CreateDatabase();
                }
                if (oData.OpenDatabase())
                {
                    string sSql = string.Empty;
                    const string sTableName = "tblWhitelistExInfoForLike";
                    if (oData.IsTableExists(sTableName) == true)
                    {
                        DataSet ds = new DataSet();
                        sSql = "select * from " + sTableName + ";";
                        SQLiteDataAdapter sdap = new SQLiteDataAdapter(sSql, oData.oSQLiteConnection);
                        sdap.Fill(ds);
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            cBCSafeItems oItem = new cBCSafeItems();
                            oItem.nID = Convert.ToInt32(ds.Tables[0].Rows[i]["ID"]);
                            oItem.nBrowser = Convert.ToInt32(ds.Tables[0].Rows[i]["BrowserName"]);
                            oItem.nType = Convert.ToInt32(ds.Tables[0].Rows[i]["AddonType"]);
                            oItem.sAddonName = Convert.ToString(ds.Tables[0].Rows[i]["AddonName"]);
                            oAddonSafeLikeList.Add(oItem);
                        }
                        bRetVal = true;
                    }
                }
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("LoadSafeListForLikeDatabase", "cBrowserCleanerGlobal", Exc.Message);
            }
            finally
            {
                if (oData.oSQLiteConnection != null && oData.oSQLiteConnection.State == ConnectionState.Open)
                {
                    oData.oSQLiteConnection.Close();
                    oData.Dispose();
                    oData = null;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Returns true when the add-on is in none of the three lists. Otherwise it returns false
        /// and sets oSafeListType to the first list that matched, checking the whitelist, then the
        /// safe list, then the like list. sBrowserName must be numeric text such as "2".
        /// </summary>
        public static bool CanAddItemToList(string sBrowserName, enumAddonType oAddonType, string sAddonName, out enumSafeListType oSafeListType)
        {
            bool bRetVal = true;
            oSafeListType = enumSafeListType.None;
            try
            {
                // Stored names are compared with the argument after its spaces are removed, so "My
                // Tool" matches a stored "MyTool". Only the space character is removed before the
                // match; the Trim then strips any other whitespace at the ends.
                bRetVal = oAddonWhiteList.FirstOrDefault(x => x.nBrowser == Convert.ToInt32(sBrowserName)
                 && x.nType == Convert.ToInt32(oAddonType) &&
                 x.sAddonName == sAddonName.Replace(" ", "").Trim()) == null;
                if (!bRetVal)
                {
                    oSafeListType = enumSafeListType.WhiteList;
                }
                if (bRetVal)
                {
                    bRetVal = oAddonSafeList.FirstOrDefault(x => x.nBrowser == Convert.ToInt32(sBrowserName)
                 && x.nType == Convert.ToInt32(oAddonType) &&
                 x.sAddonName == sAddonName.Replace(" ", "").Trim()) == null;
                    if (!bRetVal)
                    {
                        oSafeListType = enumSafeListType.Top50List;
                    }
                }
                if (bRetVal)
                {
                    // For the like list, digits are removed as well, so "My Tool 2" becomes
                    // "MyTool" and matches a stored "MyTool" for any version number.
                    string sSafeListLike = sAddonName.Replace(" ", "").Trim();
                    sSafeListLike = Regex.Replace(sSafeListLike, @"\d", "").Trim();
                    bRetVal = oAddonSafeLikeList.FirstOrDefault(x => x.nBrowser == Convert.ToInt32(sBrowserName)
                 && x.nType == Convert.ToInt32(oAddonType) &&
                 x.sAddonName == sSafeListLike) == null;
                    if (!bRetVal)
                    {
                        oSafeListType = enumSafeListType.Top50ListLike;
                    }
                }
            }
            catch (Exception Exc)
            {
                // A non-numeric browser name throws inside the lambda only when the list being
                // checked has items; the error is logged, and the method then returns the result
                // reached so far, which is true with None if no match was found before the throw.
                oLogger.WriteLog("CanAddItemToList", "cBrowserCleanerGlobal", Exc.Message);
            }
            return bRetVal;
        }

        public static int GetIeMajorVersion()
        {
            // Reads svcVersion under the Internet Explorer key and returns its first dotted part,
            // so "11.0.9600.0" gives 11. It returns 0 when the key or value is missing, when the
            // value has no dot, or when the first part is not a number.
            int nRetVal = 0;
            try
            {
                RegistryKey oRegistryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer", false);
                if (oRegistryKey != null)
                {
                    String sVersion = GetValueOfRegistryKey(oRegistryKey, "svcVersion");
                    if (!string.IsNullOrEmpty(sVersion))
                    {
                        string[] arrVersion = sVersion.Split('.');
                        if (arrVersion.Length > 1)
                        {
                            nRetVal = Convert.ToInt32(arrVersion[0]);
                        }
                    }
                }
            }
            catch (Exception Exc)
            {
                oLogger.WriteLog("GetIeMajorVersion", "cBrowserCleanerGlobal", Exc.Message);
            }
            return nRetVal;
        }
    }


}
