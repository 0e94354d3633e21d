/*
 * Backs up registry keys or single values into .reg files and restores them. Key backups and all
 * restores run reg.exe export or import through ExecuteProcess. A single value is read with
 * Microsoft.Win32 and written as .reg text built by GetRegistryValueString. When the backup file
 * already exists, the key is exported to a random folder under the temp path's dbexttemp folder, a
 * fixed prefix of that export is dropped, and the rest is appended to the existing file with
 * WriteToRegFile. Failures are logged and turn into a false result.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO;
using Microsoft.Win32;


namespace BrowserCleaner
{
  public class cRegistryBackupRestore
  {
    // Fields
    public Random oRandom;

    // Methods
    public cRegistryBackupRestore()
    {
      oRandom = new Random();
    }

    /// <summary>
    /// Backup true exports RegKey, or only its RegVal value when one is given, into
    /// RegistryFilePath. Backup false imports RegistryFilePath and deletes it on success. The
    /// result is false on a nonzero reg.exe exit code or on any exception.
    /// </summary>
    public bool Backup_Restore_Registry(string RegistryFilePath, bool Backup, string RegKey, string RegVal)
    {
      bool bBackupStatus = false;
      string sTempFile = string.Empty;
      try
      {
        string sRegistryBackupFileName = Path.GetFileName(RegistryFilePath);
        string sWindowsFolder = Environment.SystemDirectory;
        // On x64 the path comes from the SYSTEMX86 folder, so reg.exe is started from there and
        // not from the system folder.
        if (cWinApi.GetPlatform().Equals(cWinApi.Platform.X64))
        {
          sWindowsFolder = cWinApi.GetShFolderPath(cWinApi.CSIDL.CSIDL_SYSTEMX86);
        }

        // This stays empty for a value backup, which never runs reg.exe.
        string sRegArgument = string.Empty;
        if (Backup)
        {
          if (string.IsNullOrEmpty(RegVal))
          {
            sRegArgument = string.Format("export \"{0}\" \"{1}\"", EscapeArgument(RegKey), EscapeArgument(RegistryFilePath));
            // An existing backup file is not exported over. The export goes to a temp file such as
            // <temp>\dbexttemp\12345\hkcu.reg so that its content can be appended instead.
            if (File.Exists(RegistryFilePath))
            {
              sTempFile = Path.Combine(GetTempExtPathWithRandID(true), sRegistryBackupFileName);
              sRegArgument = string.Format("export \"{0}\" \"{1}\"", EscapeArgument(RegKey), EscapeArgument(sTempFile));
            }
          }
        }
        else
        {
          sRegArgument = string.Format("import \"{0}\"", EscapeArgument(RegistryFilePath));
        }

        // Without a value name, or on restore, the file goes through reg.exe; a value backup reads
        // the value directly and writes it as .reg text.
        if (string.IsNullOrEmpty(RegVal) || !Backup)
        {
          int iResultStatus = ExecuteProcess(Path.Combine(sWindowsFolder, "reg.exe"), sRegArgument, false, true, true);
          // A nonzero exit code leaves the result false and touches no files.
          if (iResultStatus != 0)
          {
            // error
          }
          else
          {
            if (Backup)
            {
              // Backup Registry Value
              string sBackupMedia = RegistryFilePath;
              bool bGotMappedRegistry = false;
              // bGotMappedRegistry marks the temp-export case. It also turns on prefix skipping
              // and recursive folder deletion.
              if (!string.IsNullOrEmpty(sTempFile))
              {
                sBackupMedia = sTempFile;
                bGotMappedRegistry = true;
              }

              if (File.Exists(sBackupMedia))
              {
                byte[] buInputFileData = ReadFromFileAsBinary(sBackupMedia, bGotMappedRegistry);
                // Without a temp file, sBackupMedia is the target itself: it is read whole,
                // deleted, and created again with the same bytes.
                File.Delete(sBackupMedia);
                WriteToRegFile(buInputFileData, RegistryFilePath, bGotMappedRegistry);
                // The random temp folder is removed once it holds no files.
                if (!string.IsNullOrEmpty(sTempFile) && Directory.GetFiles(Path.GetDirectoryName(sBackupMedia)).Length == 0)
                {
                  Directory.Delete(Path.GetDirectoryName(sBackupMedia), bGotMappedRegistry);
                }
              }
              else
              {
                if (Directory.Exists(sBackupMedia.Substring(0, sBackupMedia.LastIndexOf("\\"))))
                {
                }
              }
              // The backup counts as successful even when no exported file is found.
              bBackupStatus = true;
            }
            else
            {
              if (File.Exists(RegistryFilePath))
              {
                // After a successful import the backup file is removed, so each backup can be
                // restored only once.
                File.Delete(RegistryFilePath);
              }
              bBackupStatus = true;
            }
          }
        }
        else
        {
          // get the registry path and regkey
          string sHive = RegKey.Substring(0, RegKey.IndexOf("\\"));
          // The key is split at its first backslash: HKEY_CURRENT_USER\Software\App gives hive
          // HKEY_CURRENT_USER and subkey Software\App. A key with no backslash makes Substring
          // throw, which returns false.
          string sSubKey = RegKey.Substring(RegKey.IndexOf("\\") + 1);
          // The subkey is opened read-only. A missing key writes nothing but still returns true.
          RegistryKey oKey = GetRegistryHive(sHive).OpenSubKey(sSubKey);
          // check the key exists
          if (oKey != null)
          {
            object oRegValue = oKey.GetValue(RegVal);
            RegistryValueKind oRegValueKind = oKey.GetValueKind(RegVal);
            string sRegContentToWrite = string.Empty;
            // The version header is written only for a new file. An existing file gets only a new
            // [key] line and the value line appended.
            if (File.Exists(RegistryFilePath))
            {
              sRegContentToWrite = "\r\n[" + RegKey + "]";
            }
            else
            {
              sRegContentToWrite = "Windows Registry Editor Version 5.00" + "\r\n\r\n[" + RegKey + "]";
            }
            sRegContentToWrite += GetRegistryValueString(RegVal, oRegValue, oRegValueKind);
            // Encoding.UTF8.GetBytes adds no byte-order mark, so the text is written as raw UTF-8.
            byte[] buRegData = Encoding.UTF8.GetBytes(sRegContentToWrite);
            WriteToRegFile(buRegData, RegistryFilePath, false);
            oKey.Close();
            oKey = null;
          }
          bBackupStatus = true;
        }
      }
      catch (Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(string.Format("cRegistryBackupRestore - Backup_Restore_Registry({0}, {1})", RegistryFilePath, RegKey, ex.Message));
      }
      return bBackupStatus;
    }

    /// <summary>
    /// Prepares a value for use inside a double-quoted command-line argument. Backslashes before a
    /// quote are doubled and the quote is escaped, and trailing backslashes are doubled so the
    /// closing quote stays literal. Example: a\"b becomes a\\\"b and C:\dir\ becomes C:\dir\\.
    /// </summary>
    private static string EscapeArgument(string sValue)
    {
      if (string.IsNullOrEmpty(sValue))
        return sValue;
      sValue = Regex.Replace(sValue, "(\\\\*)\"", "$1$1\\\"");
      return Regex.Replace(sValue, "(\\\\+)$", "$1$1");
    }

    /// <summary>
    /// Returns one .reg value line that starts with a line break. Binary {0x01,0xAB} gives
    /// hex:01,AB and DWord 42 gives dword:0000002a. ExpandString and MultiString values become
    /// UTF-16LE bytes, with their terminating nulls, written as hex(2) and hex(7). Kinds not
    /// listed, such as QWord, give an empty string.
    /// </summary>
    public string GetRegistryValueString(string RegValueName, object RegValue, RegistryValueKind oRegValueKind)
    {
      string sRegText = string.Empty;
      try
      {
        switch (oRegValueKind)
        {
          case RegistryValueKind.Binary:
            sRegText = string.Format("\r\n\"{0}\"={1}:{2}", RegValueName, "hex", BitConverter.ToString((Byte[])RegValue).Replace("-", ","));
            break;
          case RegistryValueKind.DWord:
            sRegText = string.Format("\r\n\"{0}\"={1}:{2:x8}", RegValueName, "dword", RegValue);
            break;
          case RegistryValueKind.ExpandString:
            sRegText = string.Format("\r\n\"{0}\"={1}:{2}", RegValueName, "hex(2)", BitConverter.ToString(Encoding.Unicode.GetBytes(RegValue.ToString() + "\0")).Replace("-", ","));
            break;
          case RegistryValueKind.MultiString:
            sRegText = string.Format("\r\n\"{0}\"={1}:{2}", RegValueName, "hex(7)", BitConverter.ToString(Encoding.Unicode.GetBytes(string.Join("\0", (string[])RegValue) + "\0\0")).Replace("-", ","));
            break;
          case RegistryValueKind.String:
            // Backslashes are escaped before quotes, so the backslashes added for quotes are not
            // doubled.
            sRegText = string.Format("\r\n\"{0}\"=\"{1}\"", RegValueName, RegValue.ToString().Replace("\\", "\\\\").Replace("\"", "\\\""));
            break;
          case RegistryValueKind.Unknown:
            sRegText = string.Format("\r\n\"{0}\"=\"{1}\"", RegValueName, RegValue);
            break;
        }
      }
      catch (Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(string.Format("cRegistryBackupRestore - GetRegistryValueString({0}, {1})", this, ex.Message, RegValueName));
      }
      return sRegText;
    }


    public string GetTempExtPathWithRandID(bool CreateIfNotExists)
    {
      // Random.Next returns a non-negative number. If a folder with that number already exists, it
      // is reused rather than replaced.
      string sTempExtPathWithRanID = Path.Combine(getTempExtractionPath(), oRandom.Next().ToString());
      if (!Directory.Exists(sTempExtPathWithRanID) & CreateIfNotExists)
      {
        Directory.CreateDirectory(sTempExtPathWithRanID);
      }
      return sTempExtPathWithRanID;
    }
    public string getTempExtractionPath()
    {
      string sTempExtPath = Path.Combine(Path.GetTempPath(), "dbexttemp");
      if (!Directory.Exists(sTempExtPath))
      {
        Directory.CreateDirectory(sTempExtPath);
      }
      return sTempExtPath;
    }

    /// <summary>
    /// When WaitForExit is false, this returns 0 without waiting, so a result of 0 means success
    /// only when waiting.
    /// </summary>
    public int ExecuteProcess(string sProcName, string ProcArgs, bool shellExecute, bool CreateNoWindow, bool WaitForExit)
    {
      int iExitCode = 0;
      Process oProc = new Process();
      oProc.StartInfo.FileName = sProcName;
      oProc.StartInfo.Arguments = ProcArgs;
      oProc.StartInfo.UseShellExecute = shellExecute;
      oProc.StartInfo.CreateNoWindow = CreateNoWindow;
      oProc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
      oProc.StartInfo.RedirectStandardOutput = false;
      oProc.StartInfo.ErrorDialog = false;
      oProc.Start();
      if (WaitForExit)
      {
        oProc.WaitForExit();
        iExitCode = oProc.ExitCode;
        oProc.Close();
        oProc.Dispose();
      }
      return iExitCode;
    }

    public byte[] ReadFromFileAsBinary(string sFileName, bool SkipFirstLineIfFileExists)
    {
      byte[] buData = null;
      try
      {
        FileStream oStream = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
        BinaryReader oReader = new BinaryReader(oStream);
        if (SkipFirstLineIfFileExists)
        {
          // Skips a fixed 78-byte prefix (25*3+3). A file shorter than that yields an empty array
          // through Math.Max. The method returns null when the file cannot be read.
          oStream.Position = 25 * 3 + 3;
        }
        buData = new byte[Math.Max(0L, oStream.Length - oStream.Position)];
        oReader.Read(buData, 0, buData.Length);
        oReader.Close();
        oStream.Close();
      }
      catch (Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(string.Format("cRegistryBackupRestore - ReadFromFileAsBinary({0}, {1})", this, sFileName, ex.Message));
      }
      return buData;
    }

    public void WriteToRegFile(byte[] msg, string ExcelPath, bool bWriteLine)
    {
      try
      {
        FileStream oStream = null;
        // An existing file is appended to by seeking to its end; otherwise a new file is created.
        // BinaryWriter writes the byte array unchanged, so the UTF8 encoding has no effect on it.
        if (System.IO.File.Exists(ExcelPath) == true)
        {
          oStream = System.IO.File.Open(ExcelPath, System.IO.FileMode.Open, System.IO.FileAccess.Write);
          oStream.Position = oStream.Length;
        }
        else
        {
          oStream = System.IO.File.Open(ExcelPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
        }
        BinaryWriter oWriter = new BinaryWriter(oStream, Encoding.UTF8);
        oWriter.Write(msg);
        oWriter.Close();
        oStream.Close();
      }
      catch (Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog(string.Format("cRegistryBackupRestore - WriteToExcel({0}, {1})", this, ExcelPath, ex.Message));
      }
    }

    public RegistryKey GetRegistryHive(string sRegistryHive)
    {
      sRegistryHive = sRegistryHive.ToLower();
      RegistryKey oRegHive = null;
      switch (sRegistryHive)
      {
        case "hkey_classes_root":
          {
            oRegHive = Registry.ClassesRoot;
            break;
          }
        case "hkey_current_user":
          {
            oRegHive = Registry.CurrentUser;
            break;
          }
        case "hkey_local_machine":
          {
            oRegHive = Registry.LocalMachine;
            break;
          }
        case "hkey_current_config":
          {
            oRegHive = Registry.CurrentConfig;
            break;
          }
        case "hkey_users":
          {
            oRegHive = Registry.Users;
            break;
          }
        // Hive names are matched case-insensitively and in full. Any other name, such as HKLM,
        // falls back to Registry.Users.
        default:
          oRegHive = Registry.Users;
          break;
      }
      return oRegHive;
    }
  }
}
