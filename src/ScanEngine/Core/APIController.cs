using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

using ScanEngine.Utils;

using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;
using System.IO;


using System.Text.RegularExpressions;

#if !LARAVEL_ADMIN_INTERFACE
#endif

namespace ScanEngine.Core
{
    public class APIController
    {
        #region "API Controller Declaration(s)"
        [DllImport(".\\helper.dll", EntryPoint = "RW_InitLicensingAndUpdates", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 InitLicensingAndUpdates([In][MarshalAs(UnmanagedType.LPStr)] string lang,
                 [In][MarshalAs(UnmanagedType.LPStr)] string version,
                 [In][MarshalAs(UnmanagedType.LPStr)] string product_code,
                 [In][MarshalAs(UnmanagedType.LPStr)] string buildid,
                 [In][MarshalAs(UnmanagedType.LPStr)] string licensefilepath,
                 [In] IntPtr updateCallback,
                 [In] IntPtr messageCallbck,
                 [In] IntPtr licenseCallback);

        [DllImport(".\\helper.dll", EntryPoint = "RW_FinalizeLicensingAndUpdates", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 FinalizeLicensingAndUpdates();

        [DllImport(".\\helper.dll", EntryPoint = "RW_CheckUpdates", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CheckUpdates();

        [DllImport(".\\helper.dll", EntryPoint = "RW_SetLanguage", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SetLanguage([In][MarshalAs(UnmanagedType.LPStr)] string language);

        [DllImport(".\\helper.dll", EntryPoint = "RW_SetLicenseCode", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 SetLicenseCode([In][MarshalAs(UnmanagedType.LPStr)] string code);

        [DllImport(".\\helper.dll", EntryPoint = "RW_ShowIPM", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ShowIPM(ref CAppDetails appDetails);

        [DllImport(".\\helper.dll", EntryPoint = "RW_ShowIPMOnly", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 ShowIPMOnly(ref CIPMDetails ipmDetails);
        #endregion

        #region "Memory variable(s)"
        ScanEngine.Utils.CUtils oUtils;
        #endregion

        #region "Constant(s)"
        public const string PRODUCT_CODE = "MP";
        public const string PRODUCT_CODE_OLD = "WZMP";
        #endregion

        #region "Static variable(s)"
        public static bool nRegistered = false;
        public static long nDaysLeft = 0;
        public static bool nIsExpired = true;
        public static long nInstalledDays = 0;
        #endregion

        #region
        [DllImport(".\\helper.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int RW_GetUpdateInfo(
        [Out]char[] ver,
        UInt32 sver,
        ref UInt32 FileSize,
        [Out]char[] md5,
        UInt32 smd5,
        [Out]char[] url,
        UInt32 surl,
         ref int autoload);
        #endregion

        #region
        [DllImport(".\\helper.dll", CallingConvention = CallingConvention.Cdecl)]
        extern static int RW_GetLicenseInfo(
        [Out]char[] status,
        UInt32 sstatus,
        [Out]char[] expiration,
        UInt32 sexpiration,
         ref int autorenewal);
        #endregion

        #region
        [DllImport(".\\helper.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int RW_GetUID(
            [Out]char[] buf,
            Int32 maxlen);
        #endregion

        public APIController()
        {
            oUtils = new ScanEngine.Utils.CUtils();
        }

        #region "API function(s)"
        public static int GetLicenseInfo(ref String status, ref String expiration, String nKey)
        {
            int result = 0;
            try
            {

                char[] temp_status = new char[260];
                char[] temp_expiration = new char[260];
                Int32 autorenewal = 0;
                result = RW_GetLicenseInfo(temp_status, 260, temp_expiration, 260, ref autorenewal);
                
                status = new string(temp_status);
                status = status.Remove(status.IndexOf('\0'));

                expiration = new string(temp_expiration);
                expiration = expiration.Remove(expiration.IndexOf('\0'));
                if (status == Convert.ToString(LICENSE_STATUS.ACTIVE))
                {
                    nRegistered = true;
                    nIsExpired = false;

                    if (!String.IsNullOrEmpty(nKey))
                    {
                        WriteSecureKeyData(nKey);
                    }
                }
                else if (status == Convert.ToString(LICENSE_STATUS.EXPIRED))
                {
                    nRegistered = true;
                    nIsExpired = true;
                }
                else
                {
                    nRegistered = false;
                    nIsExpired = false;
                }

                if (!string.IsNullOrEmpty(expiration))
                {
                    DateTime oToday;

                    oToday = System.DateTime.Now;
                    TimeSpan tsInstalled = Convert.ToDateTime(expiration) - oToday;

                    if (status == Convert.ToString(LICENSE_STATUS.EXPIRED))
                    {
                        nDaysLeft = 0;
                        nInstalledDays = 0;
                    }
                    else
                    {
                        nDaysLeft = (long)(Math.Round(tsInstalled.TotalDays));
                        nInstalledDays = (364 - Convert.ToInt64(nDaysLeft));
                    }
                }               
            }
            catch
            {
                result = 0;
            }
            return result;
        }

        public static int GetUID(ref String uid)
        {
            char[] temp_uid = new char[260];
            Int32 result = RW_GetUID(temp_uid, 260);
            uid = new string(temp_uid);
            uid = uid.Remove(uid.IndexOf('\0'));

            return result;
        }

        public static int GetUpdateInfo(ref String version, ref UInt32 FileSize, ref String md5, ref String url,  ref bool autoload)
        {
            char[] temp_version = new char[260];
            char[] temp_md5 = new char[260];
            char[] temp_url = new char[260];
            Int32 tempload = 0;
            int result = RW_GetUpdateInfo(
                temp_version,
                260,
                ref FileSize,
                temp_md5,
                260,
                temp_url,
                260,
                ref tempload
                );

            version = new string(temp_version);
            version = version.Remove(version.IndexOf('\0'));

            md5 = new string(temp_md5);
            md5 = md5.Remove(md5.IndexOf('\0'));
            url = new string(temp_url);
            url = url.Remove(url.IndexOf('\0'));

            autoload = Convert.ToBoolean(tempload);

            return result;
        }

        public static string UserKey()
        {
            string output = string.Empty;
            try
            {
                output = Convert.ToString(cGlobal.GetCommonAppDataRegistryValue("Key"));
            }
            catch (Exception) { }
            return output;
        }
        
        public static string GetActivationMessage(LICENSE_STATUS oMsg)
        {
            string sContent = string.Empty;
            try
            {
                switch (oMsg)
                {
                    case LICENSE_STATUS.ACTIVE:
                        sContent = string.Empty;
                        break;
                    case LICENSE_STATUS.DISABLED:
                        sContent = cResourceManager.LoadString("LBL_ACTIVATION_DISABLE");
                        break;
                    case LICENSE_STATUS.EXPIRED:
                        sContent = cResourceManager.LoadString("LBL_ACTIVATION_EXPIRED");
                        break;
                    case LICENSE_STATUS.FRAUD:
                        sContent = cResourceManager.LoadString("LBL_ACTIVATION_KEYINVALID");
                        break;
                    case LICENSE_STATUS.TRIAL:
                        sContent = cResourceManager.LoadString("LBL_ACTIVATION_TRIAL");
                        break;
                }
            }
            catch (Exception) { }
            return sContent;
        }

        public static bool IsValidKey(string sKey)
        {
            bool output = false;

            try
            {
                Regex oRegex = new Regex("AAAAA-AAAAA-AAAAA-AAAAA-AAAAA");
                if (oRegex.Match(sKey).Success)
                {
                    output = true;
                }
                else
                {
                    Regex oRegexOld = new Regex("AAAAA-AAAAA-AAAAAAA");
                    if (oRegexOld.Match(sKey).Success)
                    {
                        output = true;
                    }
                    else
                    {
                        output = false;
                    }
                }
            }
            catch (Exception)
            {
                output = false;
            }
            finally
            { }

            return output;
        }

        public static void WriteSecureKeyData(string nKey)
        {
            try
            {
                ScanEngine.Utils.CUtils oUtil = new ScanEngine.Utils.CUtils();
                byte[] data = Encoding.Unicode.GetBytes(nKey);

                Registry.SetValue(string.Format("{0}\\{1}\\{2}", "SOFTWARE", "Microsoft", "EventLog"),
                    "File",
                    data,
                    RegistryValueKind.Binary);

                Registry.SetValue(string.Format("{0}\\{1}\\{2}", "SYSTEM", "CurrentControlSet", "Services"),
                    "State",
                    data,
                    RegistryValueKind.Binary);

                cGlobal.SetCommonAppDataRegistryValue("Key", nKey, RegistryValueKind.String);
                cGlobal.SetUserAppDataRegistryValue("Key", nKey, RegistryValueKind.String);

                string sAppData = String.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft Corporation");
                string sFilePath = System.IO.Path.Combine(sAppData, "state.db");

                if (!Directory.Exists(sAppData))
                {
                    Directory.CreateDirectory(sAppData);
                }

                if (File.Exists(sFilePath))
                {
                    File.Delete(sFilePath);
                }

                FileStream _FileStream = new FileStream(sFilePath, FileMode.CreateNew, FileAccess.Write);
                BinaryWriter _BinaryWriter = new BinaryWriter(_FileStream);

                _BinaryWriter.Write(data);
                _BinaryWriter.Close();
                _FileStream.Close();

                sAppData = string.Empty;
                sFilePath = string.Empty;

            }
            catch (Exception) { }
        }

        public static string ReturnSecureKey()
        {
            string output = string.Empty;
            string sAppData1 = String.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Microsoft Corporation");

            try
            {
                if (Directory.Exists(sAppData1))
                {
                    string sFilePath1 = System.IO.Path.Combine(sAppData1, "state.db");
                    if (File.Exists(sFilePath1))
                    {
                        FileStream _FileStream1 = new FileStream(sFilePath1, FileMode.Open, FileAccess.Read);
                        BinaryReader _BinaryReader1 = new BinaryReader(_FileStream1);

                        byte[] data1 = _BinaryReader1.ReadBytes(4096);
                        output = Encoding.Unicode.GetString(data1);

                        _FileStream1.Close();
                        _BinaryReader1.Close();
                        if (!String.IsNullOrEmpty(output))
                        {
                            return output;
                        }
                    }

                    sFilePath1 = string.Empty;
                }
            }
            catch
            {
                output = string.Empty;
            }

            sAppData1 = string.Empty;

            try
            {
                object sKey = Registry.GetValue(string.Format("{0}\\{1}\\{2}", "SOFTWARE", "Microsoft", "EventLog")
                    , "File",
                    RegistryValueKind.Binary);
                output = Encoding.Unicode.GetString((byte[])sKey);
                if (!String.IsNullOrEmpty(output))
                {
                    return output;
                }

                sKey = null;
            }
            catch
            {
                output = string.Empty;
            }

            try
            {
                object sKey = Registry.GetValue(string.Format("{0}\\{1}\\{2}", "SYSTEM", "CurrentControlSet", "Services")
                    , "State",
                    RegistryValueKind.Binary);
                output = Encoding.Unicode.GetString((byte[])sKey);
                if (!String.IsNullOrEmpty(output))
                {
                    return output;
                }

                sKey = null;
            }
            catch
            {
                output = string.Empty;
            }

            return output;
        }

        #endregion
    }
}
