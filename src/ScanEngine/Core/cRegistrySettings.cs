/*
 * Persists licensing state, the last scan summary and a handful of stored values into the Windows
 * registry, mostly through the cGlobal read/write helpers for the common and per-user app-data
 * keys. SaveSettings is the main path: it copies the registration details held in
 * cGlobal.cRegDetails into both app-data keys, then writes or removes the last-scan values
 * depending on whether a scan database version is loaded, and finally fills a separate HKCU key
 * with a summary message when oUtils reports that this component is present. SetTime and
 * StructToBytes turn a DateTime into the binary form stored for the current scan time. The
 * properties at the end wrap single per-user values. Every public method catches its own
 * exceptions and logs them through oUtils rather than throwing to the caller.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ScanEngine.Core
{
    public class cRegistrySettings
    {
        /// <summary>
        /// Value names used under the app-data registry keys; they are the names read and written
        /// through cGlobal, so renaming one orphans any value already stored under the old name.
        /// </summary>
        public const string REGSTR_LAST_SCAN_RESULTS = "StrLastScanResults";
        public const string REGSTR_LAST_ERRS_FIXED = "StrLastErrorsFixed";
        public const string REGSTR_CUR_SCAN_TIME = "CurrentScanTime";
        public const string REGSTR_PBSCHEDULED_TIME = "PBScheduledTime";
        public const string REGSTR_PBSCHEDULED_TIME_BIN = "PBScheduledTimeBin"; //binary value of PbScheduledTime
        public const string REGSTR_SCHEDULED_ENTRY_NAME = "ScheduledEntryName";
        public const string REGSTR_SCHEDULED_TIME = "ScheduledTime";
        public const string REGSTR_SCHEDULED_TYPE = "ScheduledType";
        public const string REGSTR_TOOL_HANDLE = "TOOLHWND";
        public const string REGSTR_PBKEY = "PbKey";
        public const string REGSTR_OLDASP_KEY = "RegisteredPass";
        public const string REGSTR_OLDASP_UNAME = "RegisteredUser";
        public const string REGSTR_OLDASP_REGDATE = "RegisterDate";
        public const string REGSTR_SHOW_TOASTERPOPUP = "ShowResToaster";
        public const string REGSTR_PHONENO = "TELNO";
        public const string REGSTR_SILENT_ENALBELD = "issilent";
        public const string REGSTR_POWERBUNDLE_ENABLED = "showpb";
        public const string REGSTR_FILE_TYPE_HELPER_ENABLED = "showfth";
        public const string REGSTR_FILE_TYPE_HELPER_SHOW_SETTING = "showfthsetting";
        public const string REGSTR_STARTUP_MANAGER_ENABLED = "showsm";
        public const string REGSTR_BROWSER_CLEANER_ENABLED = "showbc";
        public const string REGSTR_PHONE_NO_ENABLED = "isphone";

        //ASO keys

        public const string REGSTR_ASO_LAST_SCAN_RESULTS = "ErrorCount";
        public const string REGSTR_ASO_ICON_STATUS = "iconStatus";
        public const string REGSTR_ASO_CUR_MSG = "MSG";
        public const string REGSTR_ASO_CUR_MSG_HOME = "MSGOnHome";
        public const string REGSTR_ASO_LASTSCANTIME = "LastScanDateTime";
        public const string REGSTR_SP_DBVERSION = "dbversion";
        public const string REGSTR_REGVER_UINS_ASO = "REGISTEREDVERFOUNINSTALL";
        public const string REGSTR_REGVER_ONLYCOOKIE_ASO = "OnlyCookieFound";
        //Installer added keys

        public const string REGSTR_KEY = "Key";
        public const string REGSTR_EXPIRED = "Expired";
        public const string REGSTR_REGVER = "REGVER";
        public const string REGSTR_REGVER_UINS = "REGVER-UNINSTALL";
        public const string REGSTR_MAXFIXLIMIT = "MaxFixLimit";
        public const string REGSTR_INSTALLEDPATH = "InstalledPath";
        public const string REGSTR_APP_BUYNOW_URL = "BuyNowURL";
        public const string REGSTR_APP_RENEWNOW_URL = "RenewNowURL";
        public const string REGSTR_APP_UTM_SRC = "utm_source";
        public const string REGSTR_APP_UTM_CAMPAIGN = "utm_campaign";
        public const string REGSTR_APP_UTM_MEDIUM = "utm_medium";
        public const string REGSTR_APP_UTM_AFFILIATEID = "affiliateid";
        public const string REGSTR_APP_UTM_DAYS = "utm_days";
        public const string REGSTR_APP_X_AT = "x-at";
        public const string REGSTR_APP_X_UID = "x-uid";
        public const string BuildID = "buildid";
        public const string REGSTR_INSTALL_DATE = "FirstInstallDate";

        public const string REGSTR_APP_SUPPORT_PHONE = "G_SUPPORT_PHONE_NUM";
        public const string REGSTR_AFTER_INSTALL_URL = "afterInstallUrl";
        public const string REGSTR_PB_BUYNOW_URL = "BuyNowURLPB";
        //AppVersion specific url's
        public const string REGSTR_ASP_BUYNOW_URL = "BuyNowURLASP";
        public const string REGSTR_ADU_BUYNOW_URL = "BuyNowURLADU";
        public const string REGSTR_RCP_BUYNOW_URL = "BuyNowURLRCP";
        public const string REGSTR_ASP_RENEWNOW_URL = "RenewNowURLASP";
        public const string REGSTR_ADU_RENEWNOW_URL = "RenewNowURLADU";
        public const string REGSTR_RCP_RENEWNOW_URL = "RenewNowURLRCP";
        public const string REGSTR_BC_MONITOR_SHOW = "showbcmonitor";
        public const string REGSTR_BC_MONITOR_LAST_SHOW = "showbcmlastshow";
        public const string REGSTR_YARA_VERSION = "YrVer";
        public const string One_Time_Clean_DateTime = "onetimecleandatetime";

        /// <summary>
        /// Used for file logging in every catch block and for the presence check that decides
        /// whether SaveSettings writes the ASO summary.
        /// </summary>
        private ScanEngine.Utils.CUtils oUtils;

        public cRegistrySettings()
        {
            oUtils = new ScanEngine.Utils.CUtils();
        }

        public string ScheduleTime { get; set; }

        public DateTime PbScheduleTime { get; set; }

        public cEnums.SCHEDULE_OPTIONS ScheduleType { get; set; }

        public uint TOOLHWND { get; set; }

        /// <summary>
        /// Writes in three stages: registration fields, then last-scan values, then the ASO
        /// summary. A failure in the first stage is logged and does not stop the later stages; a
        /// failure in the later stages ends up in the outer catch.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                // Starts as DateTime.MinValue and keeps that value when LastScanDate does not
                // parse, so the ASO time string would then be "0001-01-01T00:00:00.0000000".
                DateTime dtLastScanDateTime = new DateTime();
                try
                {
                    // The same six values go to the common key here and to the per-user key below;
                    // IsExpired and IsRegistered are stored as DWord 1 or 0, and IsRegistered is
                    // written under both REGVER names.
                    cGlobal.SetCommonAppDataRegistryValue(REGSTR_KEY, cGlobal.cRegDetails.Key, RegistryValueKind.String);
                    cGlobal.SetCommonAppDataRegistryValue(REGSTR_EXPIRED, Convert.ToInt32(cGlobal.cRegDetails.IsExpired), RegistryValueKind.DWord);
                    cGlobal.SetCommonAppDataRegistryValue(REGSTR_REGVER_UINS, Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), RegistryValueKind.DWord);
                    cGlobal.SetCommonAppDataRegistryValue(REGSTR_REGVER, Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), RegistryValueKind.DWord);
                    cGlobal.SetCommonAppDataRegistryValue(REGSTR_MAXFIXLIMIT, cGlobal.cRegDetails.TrialCleanItemCount, RegistryValueKind.DWord);
                    cGlobal.SetCommonAppDataRegistryValue(REGSTR_INSTALLEDPATH, System.Windows.Forms.Application.StartupPath, RegistryValueKind.String);
                    //Same for user app data path
                    cGlobal.SetUserAppDataRegistryValue(REGSTR_KEY, cGlobal.cRegDetails.Key, RegistryValueKind.String);
                    cGlobal.SetUserAppDataRegistryValue(REGSTR_EXPIRED, Convert.ToInt32(cGlobal.cRegDetails.IsExpired), RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(REGSTR_REGVER_UINS, Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(REGSTR_REGVER, Convert.ToInt32(cGlobal.cRegDetails.IsRegistered), RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(REGSTR_MAXFIXLIMIT, cGlobal.cRegDetails.TrialCleanItemCount, RegistryValueKind.DWord);
                    cGlobal.SetUserAppDataRegistryValue(REGSTR_INSTALLEDPATH, System.Windows.Forms.Application.StartupPath, RegistryValueKind.String);

                }
                catch (Exception ex)
                {
                    oUtils.WriteToFile("SaveSettings :" + ex.Message);
                }
                // Fetched outside the registration try block because both branches below, and the
                // ASO block, read FoundItem, CurrentFixedCount and LastScanDate from it.
                cLastScanLogDetails oLastScanDetails = cGlobal.oScanSettings.ShowLastScanLogDetails();

                // With no scan database loaded, the stored last-scan results would be stale, so
                // they are removed from the per-user key instead of being rewritten.
                if (cGlobal.DATABASE_VERSION == 0)//Delete Settings if No Scan Database exists
                {
                    DeleteUserAppdataRegistryValue(REGSTR_LAST_SCAN_RESULTS);
                    DeleteUserAppdataRegistryValue(REGSTR_LAST_ERRS_FIXED);
                    DeleteUserAppdataRegistryValue(REGSTR_CUR_SCAN_TIME);
                }
                else
                {
                    try
                    {
                        cGlobal.SetUserAppDataRegistryValue(REGSTR_LAST_SCAN_RESULTS, oLastScanDetails.FoundItem, RegistryValueKind.String);
                        cGlobal.SetUserAppDataRegistryValue(REGSTR_LAST_ERRS_FIXED, oLastScanDetails.CurrentFixedCount, RegistryValueKind.String);
                        // The binary scan time is written only when the date string parses;
                        // otherwise any value already stored under CurrentScanTime is left
                        // unchanged.
                        if (DateTime.TryParse(oLastScanDetails.LastScanDate, out dtLastScanDateTime))
                            cGlobal.SetUserAppDataRegistryValue(REGSTR_CUR_SCAN_TIME, SetTime(dtLastScanDateTime), RegistryValueKind.Binary);
                    }
                    catch (Exception ex)
                    {
                        oUtils.WriteToFile("SaveSettings :" + ex.Message);
                    }

                    //
                    // Add entries for ASO
                    //
                    if (oUtils.DoesASOExists())
                    {
                        // OpenSubKey returns null when the key is absent, in which case the key is
                        // created before the values are set.
                        if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(cGlobal.HKCU_ASO_PATH) == null)
                        {
                            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(cGlobal.HKCU_ASO_PATH);
                        }

                        // The round-trip "o" format keeps the full date, time and fraction, and
                        // the same string becomes the second half of the MSG value below.
                        string asoLastScannDate = dtLastScanDateTime.ToString("o"); 
                        // Registry.SetValue needs a full key name, so the hive name from
                        // Registry.CurrentUser.Name is prefixed to the relative ASO path.
                        Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), cGlobal.REGSTR_ASO_LAST_SCAN_RESULTS, oLastScanDetails.FoundItem, RegistryValueKind.DWord);
                        // The icon status is inverted: 0 when the last scan found one or more
                        // items, 1 when it found none.
                        Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), cGlobal.REGSTR_ASO_ICON_STATUS, Convert.ToInt32(oLastScanDetails.FoundItem) > 0 ? 0 : 1, RegistryValueKind.DWord);
                        Microsoft.Win32.Registry.SetValue(
                            string.Format(@"{0}\{1}",
                                Microsoft.Win32.Registry.CurrentUser.Name,
                                cGlobal.HKCU_ASO_PATH),
                            cGlobal.REGSTR_ASO_LASTSCANTIME,
                            asoLastScannDate,
                            RegistryValueKind.String);
                        Microsoft.Win32.Registry.SetValue(
                                string.Format(@"{0}\{1}",
                                Microsoft.Win32.Registry.CurrentUser.Name,
                                cGlobal.HKCU_ASO_PATH),
                                cGlobal.REGSTR_SP_DBVERSION,
                                cGlobal.DATABASE_VERSION,
                                RegistryValueKind.DWord);
                        string strMsg, strMsgOnHome;
                        // Both messages start as the STR_EMPTY resource and keep it if no branch
                        // below matches, for example when a count is negative.
                        strMsg = strMsgOnHome = cResourceManager.LoadString("STR_EMPTY");
                        // The four branches split on whether the found count and the fixed count
                        // are zero. In each branch MSG is the home text followed by "|" and the
                        // scan time string.
                        if (oLastScanDetails.FoundItem == 0 && oLastScanDetails.CurrentFixedCount == 0)
                        {
                            strMsgOnHome = cResourceManager.LoadString("All_RESULTS_CLEAN");
                            strMsg = string.Format("{0}|{1}", strMsgOnHome, asoLastScannDate);
                        }
                        else if (oLastScanDetails.FoundItem > 0 && oLastScanDetails.CurrentFixedCount == 0)
                        {
                            // English uses the plain resource; every other language uses the
                            // S_-prefixed one. The "{0}" placeholder is filled with Replace rather
                            // than string.Format, so other braces in the resource text are left as
                            // they are. With 5 found and 0 fixed, the home text has "5" in place
                            // of "{0}".
                            if (cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English)
                            {
                                strMsgOnHome = cResourceManager.LoadString("APP_BROWSER_CLEAN_FOUNDITEMS_NOFIXES").Replace("{0}", oLastScanDetails.FoundItem.ToString());
                            }
                            else
                            {
                                strMsgOnHome = cResourceManager.LoadString("S_APP_BROWSER_CLEAN_FOUNDITEMS_NOFIXES").Replace("{0}", oLastScanDetails.FoundItem.ToString());
                            }

                            strMsg = string.Format("{0}|{1}", strMsgOnHome, asoLastScannDate);
                        }
                        else if (oLastScanDetails.FoundItem == 0 && oLastScanDetails.CurrentFixedCount > 0)
                        {
                            // This resource is used without substitution, so the fixed count does
                            // not appear in the message.
                            strMsgOnHome = cResourceManager.LoadString("APP_BROWSER_CLEAN_NOIEM");
                            strMsg = string.Format("{0}|{1}", strMsgOnHome, asoLastScannDate);
                        }
                        else if (oLastScanDetails.FoundItem > 0 && oLastScanDetails.CurrentFixedCount > 0)
                        {
                            if (cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == cEnums.LanguageIdentifier.Lang_English)
                            {
                                strMsgOnHome = cResourceManager.LoadString("APP_BROWSER_CLEAN_FOUNDITEMS").Replace("{0}", oLastScanDetails.FoundItem.ToString());
                            }
                            else
                            {
                                strMsgOnHome = cResourceManager.LoadString("S_APP_BROWSER_CLEAN_FOUNDITEMS").Replace("{0}", oLastScanDetails.FoundItem.ToString());
                            }
                            strMsg = string.Format("{0}|{1}", strMsgOnHome, asoLastScannDate);
                        }

                        // Both messages are written on every pass through this block, so a blank
                        // text replaces whatever was there before.
                        Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), cGlobal.REGSTR_ASO_CUR_MSG, strMsg, RegistryValueKind.String);
                        Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_PATH), cGlobal.REGSTR_ASO_CUR_MSG_HOME, strMsgOnHome, RegistryValueKind.String);
                    }
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error in {0}:{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Uses the key currently held in cGlobal.cRegDetails.
        /// </summary>
        public void SetAsoRegistrationDetails()
        {
            SetAsoRegistrationDetails(cGlobal.cRegDetails.Key);
        }

        /// <summary>
        /// The whole block is guarded by the install-version value under the HKCU root key.
        /// Registry.GetValue returns the supplied empty default when only the value is missing, but
        /// returns null when the key itself is absent; the ToString call then throws, the catch
        /// logs it and nothing is written.
        /// </summary>
        public void SetAsoRegistrationDetails(string sKey)
        {
            try
            {

                // Write the registration details only while the ASO install version is not set
                if (string.IsNullOrEmpty(Microsoft.Win32.Registry.GetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), cGlobal.REGSTR_ASO_INS_VER, string.Empty).ToString()))
                {
                    Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), cGlobal.REGSTR_ASO_REGKEY, sKey, RegistryValueKind.String);    
                    // The install version is reset to empty here, so the guard above stays true
                    // and each later call writes these values again.
                    Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), cGlobal.REGSTR_ASO_INS_VER, string.Empty, RegistryValueKind.String);
                    // The date text has the day without a leading zero, the abbreviated month name
                    // of the current culture and a four-digit year, separated by slashes.
                    Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), cGlobal.REGSTR_ASO_INS_DATE, DateTime.Now.ToString("d/MMM/yyyy"), RegistryValueKind.String);

                    // Stored as 1 only when the product is registered and not expired; a
                    // registered but expired product stores 0.
                    Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.CurrentUser.Name, cGlobal.HKCU_ASO_ROOTKEY), cGlobal.REGSTR_ASO_REGVERFOUND, Convert.ToInt32(cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired), RegistryValueKind.DWord);

                    // The same values are mirrored under HKEY_LOCAL_MACHINE, using the key name
                    // stored in HKCU_ASO_ROOTKEY and a separate value name for the key. Writing
                    // under that hive can fail for accounts without rights to it. The catch then
                    // logs the error, and the HKCU values written above remain.
                    Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), cGlobal.REGSTR_ASO_REGKEY_ANYUSER, sKey, RegistryValueKind.String);
                    Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), cGlobal.REGSTR_ASO_INS_VER, string.Empty, RegistryValueKind.String);
                    Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), cGlobal.REGSTR_ASO_INS_DATE, DateTime.Now.ToString("d/MMM/yyyy"), RegistryValueKind.String);

                    Microsoft.Win32.Registry.SetValue(string.Format(@"{0}\{1}", Microsoft.Win32.Registry.LocalMachine.Name, cGlobal.HKCU_ASO_ROOTKEY), cGlobal.REGSTR_ASO_REGVERFOUND, Convert.ToInt32(cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired), RegistryValueKind.DWord);

                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error in {0}:{1}", this, ex.Message));
            }
        }

        public void SaveScheduleSettings()
        {
            try
            {
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error in {0}:{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Removes a value directly under the per-user version-independent key.
        /// </summary>
        public void DeleteUserAppdataRegistryValue(string value)
        {
            DeleteUserAppdataRegistryValue(string.Empty, value);
        }

        /// <summary>
        /// The path is the version-independent key, with sSubKey appended after a backslash when it
        /// is given. The key is opened writable because DeleteValue needs write access.
        /// </summary>
        public void DeleteUserAppdataRegistryValue(string sSubKey, string value)
        {
            try
            {
                string sPath = cGlobal.VersionIndependentCommonRegKeyNoHive;
                if (!string.IsNullOrEmpty(sSubKey))
                    sPath += @"\" + sSubKey;
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(sPath, true);
                // A missing key is silently skipped, and passing false to DeleteValue makes a
                // missing value a no-op as well, so deleting twice is harmless.
                if (regKey != null)
                {
                    regKey.DeleteValue(value, false);
                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error in {0}:{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Removes a value directly under the machine-wide version-independent key.
        /// </summary>
        public void DeleteCommonAppdataRegistryValue(string value)
        {
            DeleteCommonAppdataRegistryValue(string.Empty, value);
        }

        /// <summary>
        /// Same steps as the per-user overload, but opened under HKEY_LOCAL_MACHINE, where opening
        /// for write can throw without sufficient rights; the error is only logged.
        /// </summary>
        public void DeleteCommonAppdataRegistryValue(string sSubKey, string value)
        {
            try
            {
                string sPath = cGlobal.VersionIndependentCommonRegKeyNoHive;
                if (!string.IsNullOrEmpty(sSubKey))
                    sPath += @"\" + sSubKey;
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(sPath, true);
                if (regKey != null)
                {
                    regKey.DeleteValue(value, false);
                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("Error in {0}:{1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Builds the 16-byte SYSTEMTIME image used for the CurrentScanTime binary value. The
        /// struct is first filled by GetSystemTime, but all eight fields are then overwritten from
        /// dt, so the result depends only on dt and takes it as given, with no UTC conversion.
        /// </summary>
        public byte[] SetTime(DateTime dt)
        {
            var date = dt;
            var st = new DateTime_Struct();
            GetSystemTime(ref st);

            st.year = (ushort)date.Year;
            st.month = (ushort)date.Month;
            // DayOfWeek numbers Sunday as 0 through Saturday as 6, which matches SYSTEMTIME's
            // wDayOfWeek.
            st.day_of_week = (ushort)date.DayOfWeek;
            st.day = (ushort)date.Day;

            st.hour = (ushort)date.Hour;
            st.minute = (ushort)date.Minute;
            st.second = (ushort)date.Second;
            // Each field is a 16-bit word, so a time of 14:30 stores hour 14 and minute 30 as two
            // bytes each, in the machine's byte order.
            st.milliseconds = (ushort)date.Millisecond;

            return StructToBytes(st);
        }

        /// <summary>
        /// Copies the struct into a managed array through a temporary unmanaged buffer.
        /// Marshal.SizeOf gives 16 for the eight ushort fields, and the buffer is freed once the
        /// copy is done.
        /// </summary>
        private byte[] StructToBytes(DateTime_Struct dtsStruct)
        {
            var arrSize = Marshal.SizeOf(dtsStruct);
            var arr = new byte[arrSize];

            var ptr = Marshal.AllocHGlobal(arrSize);
            Marshal.StructureToPtr(dtsStruct, ptr, true);
            Marshal.Copy(ptr, arr, 0, arrSize);
            Marshal.FreeHGlobal(ptr);

            return arr;
        }

        public string FirstInstallDate
        {
            get
            {
                // Convert.ToString turns a null registry result into an empty string, so the
                // getter returns empty both when the value is missing and when it is blank.
                var sRet = Convert.ToString(cGlobal.GetUserAppDataRegistryValue(REGSTR_INSTALL_DATE, string.Empty));
                if (string.IsNullOrEmpty(sRet))
                    return string.Empty;
                else
                    return sRet;
            }
            set
            {
                cGlobal.SetUserAppDataRegistryValue(REGSTR_INSTALL_DATE, value, RegistryValueKind.String);
            }
        }

        public string OneTimeCleanDateTime
        {
            get
            {
                // Reads the stored text as is, with no date parsing; empty when the value is
                // absent.
                var sRet = Convert.ToString(cGlobal.GetUserAppDataRegistryValue(One_Time_Clean_DateTime, string.Empty));
                if (string.IsNullOrEmpty(sRet))
                    return string.Empty;
                else
                    return sRet;
            }
            set
            {
                cGlobal.SetUserAppDataRegistryValue(One_Time_Clean_DateTime, value, RegistryValueKind.String);
            }
        }

        public int YARAVersion
        {
            get
            {
                // When nothing is stored, the default is the YARA version from
                // cGlobal.cDatabaseVersions as text. Convert.ToByte then limits the result to 0
                // through 255, and throws for text outside that range or text that is not a
                // number.
                var sRet = Convert.ToString(cGlobal.GetUserAppDataRegistryValue(REGSTR_YARA_VERSION, cGlobal.cDatabaseVersions.YARA.ToString()));
                if (string.IsNullOrEmpty(sRet))
                    return 0;
                else
                    return Convert.ToByte(sRet);
            }
            set
            {
                // The int is stored with string kind, which is why the getter reads it back as
                // text before converting it.
                cGlobal.SetUserAppDataRegistryValue(REGSTR_YARA_VERSION, value, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Fills a SYSTEMTIME with the current UTC time; SetTime uses it only to initialise the
        /// struct.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern void GetSystemTime(ref DateTime_Struct dateAndTime);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetSystemTime(ref DateTime_Struct dateAndTime);

        /// <summary>
        /// Sequential layout keeps the fields in SYSTEMTIME order (year, month, day of week, day,
        /// hour, minute, second, milliseconds), which the byte image from StructToBytes relies on.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct DateTime_Struct
        {
            public ushort year;
            public ushort month;
            public ushort day_of_week;
            public ushort day;
            public ushort hour;
            public ushort minute;
            public ushort second;
            public ushort milliseconds;
        }

        /// <summary>
        /// The signature and malicious-document database versions of the last cleaned scan
        /// (frmMain sets them), kept as strings in the user's app-data key; empty when never set.
        /// </summary>
        public string VirusDBVersion
        {
            get { return Convert.ToString(cGlobal.GetUserAppDataRegistryValue("VirusDBVersion", string.Empty)); }
            set { cGlobal.SetUserAppDataRegistryValue("VirusDBVersion", value, RegistryValueKind.String); }
        }

        public string MaldocDBVersion
        {
            // Stored under a literal value name rather than one of the constants above; the key is
            // the per-user app-data key, like VirusDBVersion.
            get { return Convert.ToString(cGlobal.GetUserAppDataRegistryValue("MaldocDBVersion", string.Empty)); }
            set { cGlobal.SetUserAppDataRegistryValue("MaldocDBVersion", value, RegistryValueKind.String); }
        }
    }
}
