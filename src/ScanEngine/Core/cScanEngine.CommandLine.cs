#region NAMESPACE
// 引用命名空间
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.Permissions;
using ScanEngine.Utils;
using System.Text.RegularExpressions;
using System.Security.AccessControl;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32.TaskScheduler;
#endregion

namespace ScanEngine.Core
{
    public partial class cScanEngine
    {
        #region OBJECT MEMBERS

        #region METHODS

        private bool ParseCommandLineArgument(String arg, List<string> args)
        {
            // Convert to lower case for comparison
            arg = arg.ToLower();

            // If drag and drop, remove quotation marks
            if (arg.IndexOf(@"""") == 0)
            {
                arg = @"""" + arg.Substring(1).ToLower();
            }

            // The patterns passed to IsValidParam are regexes anchored to the whole switch, with
            // or without a colon and a value after it, so a switch is not taken by a branch whose
            // pattern it only contains.
            if (IsValidParam(arg, @"^(-l|--loadconfig)(:|$)", @"^/loadconfig(:|$)"))
            {
                // User wants to select load configuration option
                int charIndex = arg.IndexOf(':');

                // A value is whatever follows the first colon; without a colon this switch carries
                // no choice and falls to the return false below.
                if (charIndex != -1)
                {
                    string sConfig = arg.Substring(charIndex + 1);

                    // Only the exact values "0" and "1" are accepted; "-l:2" or "-l:" leave
                    // LOAD_CONFIGURATION unchanged and end in return false.
                    if (sConfig == "0")
                    {
                        cGlobal.LOAD_CONFIGURATION = cEnums.eLoadConfiguration.BEST_SYSTEM_PERFORMANCE;
                        return true;
                    }
                    else if (sConfig == "1")
                    {
                        cGlobal.LOAD_CONFIGURATION = cEnums.eLoadConfiguration.BEST_APPLICATION_PERFORMANCE;
                        return true;
                    }
                }

                return false;
            }
            else if (arg.Equals("-t") || arg.Equals(@"/thorough"))
            {
                // User wants thorough scanning,scan all drives
                this.m_ScanType = cEnums.eScanType.DeepScan;
                // The chained assignment turns all four scan flags on at once, whatever earlier
                // switches set.
                this.m_bScanFiles = this.m_bScanRegistry = this.m_bScanCookies = this.m_bScanMemory = true;
                // The scan root is the directory held in the environment variable named by
                // cGlobal.WINDIR_KEY, plus a trailing backslash; if that variable is not set, the
                // null result concatenates to just "\".
                this.m_ScanPath = Environment.GetEnvironmentVariable(cGlobal.WINDIR_KEY) + @"\";
                
                //Check for correct location
                return m_Utils.ValidatePath(m_ScanPath, out m_CustomFilePathList);
            }
            else if (arg.Equals("-h") || arg.Equals(@"/help"))// Show help
            {
                // Help leaves no scan type selected, turns m_bUpdateDefinitions on and always
                // reports success.
                this.m_ScanType = cEnums.eScanType.None;
                m_bUpdateDefinitions = true;
                return true;
            }
            else if (arg.Equals("-s") || arg.Equals(@"/customscan"))
            {
                // User wants select custom scan
                this.m_ScanType = cEnums.eScanType.CustomScan;
                // Only m_bScanMemory is turned on here; the other scan flags keep whatever earlier
                // switches set.
                m_bScanMemory = true;
                return true;
            }
            else if (arg.Equals("-r") || arg.Equals(@"/registryscan"))
            {
                // User wants to scan registry
                m_ScanType = cEnums.eScanType.CustomScan;
                // This switch turns on m_bScanCookies only; m_bScanRegistry keeps its earlier
                // value.
                m_bScanCookies = true;
                return true;
            }
            else if (arg.Equals("-m") || arg.Equals(@"/quickscan"))
            {
                //User wants to scan Memory Quick scan
                m_ScanType = cEnums.eScanType.CustomScan;
                // This switch turns on m_bScanRegistry only; m_bScanMemory keeps its earlier
                // value.
                m_bScanRegistry = true;
                return true;
            }
            else if (arg.Equals("-st") || arg.Equals(@"/startupfolderscan"))
            {
                //User wants to scan Startup Folder
                cGlobal.oScanParams.ScanType = this.m_ScanType = cEnums.eScanType.StarupFolderScan;
                // The same flags are set on this instance and on cGlobal.oScanParams, so code
                // reading either one sees the startup-folder settings.
                this.m_bScanFiles = this.m_bScanRegistry = this.m_bScanCookies = this.m_bScanMemory = true;
                cGlobal.oScanParams.ScanCookies = cGlobal.oScanParams.ScanMemory = cGlobal.oScanParams.ScanRegistry = cGlobal.oScanParams.ScanFileSystem = cGlobal.oScanParams.ScanWindowsSettings = true;
                // ToArray builds a new array, so later changes to QuickScanDirectoryList do not
                // alter the target list taken here.
                this.CustomFilePathList = QuickScanDirectoryList.ToArray();

                return true;
            }

            else if (IsValidParam(arg, @"^(-sf|--scanfile)(:|$)", @"^/scanfile(:|$)"))
            {
                //May or may not receive additional parameters
                m_ScanType = cEnums.eScanType.SingleFileScan;

                int charIndex = arg.IndexOf(':');

                //Check if user has supplied path of file
                m_bScanFiles = m_BuildDatabase.AllowStoreLogInFile = true;
                // m_bScanFiles and AllowStoreLogInFile are already true at this point, so they
                // stay set even when the path check below fails.
                if (charIndex != -1)
                {
                    this.m_ScanPath = arg.Substring(charIndex + 1);
                    // "/scanfile:c:\a.txt" gives IndexOf(':') = 9 and a path of "c:\a.txt", since
                    // only the first colon splits; ValidateFilePath both decides the result and
                    // fills m_CustomFilePathList.
                    return m_Utils.ValidateFilePath(m_ScanPath, out m_CustomFilePathList);
                }
                // A bare "-sf" is refused, but the scan type and flags set above remain in place.
                return false;
            }
            else if (IsValidParam(arg, @"^(-sc|--scanfoldertype)(:|$)", @"^/scanfolder(:|$)"))
            {
                m_ScanType = cEnums.eScanType.CustomScan;

                int charIndex = arg.IndexOf(':');
                //Check if user has supplied path of file
                m_bScanFiles = m_BuildDatabase.AllowStoreLogInFile = true;

                if (charIndex != -1)
                {
                    this.m_ScanPath = arg.Substring(charIndex + 1);
                    return m_Utils.ValidatePath(m_ScanPath, out m_CustomFilePathList);
                }
                else
                {
                    // Without a path, the root comes from the environment variable named by
                    // cGlobal.UNIX_KEY, plus a backslash, and is validated the same way.
                    m_ScanPath = Environment.GetEnvironmentVariable(cGlobal.UNIX_KEY) + "\\";
                    // Check the correct location.
                    return m_Utils.ValidatePath(m_ScanPath, out m_CustomFilePathList);
                }
            }
            else if ((arg.Equals("-q") || arg.Equals(@"/quarantine")) && this.ShowQuarantineOptions == true)
            {
                //Show Quarentine items
                if (m_ScanType != cEnums.eScanType.None)
                {
                    // The count is checked only when an earlier switch already chose a scan type;
                    // "-t -q" fails because -t set DeepScan and two switches are present, while
                    // "-q" alone passes.
                    if ((args).Count > 1)//If more than one arguments but specified -q then show error
                    {
                        return false;
                    }
                }

                // Resetting the scan type to None makes later switches that need one, such as -qf,
                // the delete switch, -lq and -rm, fail.
                m_ScanType = cEnums.eScanType.None;
                QuarantineList = true;
                return true;
            }
            else if (IsValidParam(arg, @"^-qr(:|$)", @"^/quarantinerestore(:|$)") && this.ShowQuarantineOptions == true)
            {
                //User Specified -qr switch

                if (m_bQuarantineDelete == true)
                {
                    // -qr is refused once -qrl has set m_bQuarantineDelete, and -qrl is refused
                    // once -qr has set m_bRestoreOn, so only one of the two can be accepted in a
                    // run.
                    return false;
                }

                if (m_ScanType != cEnums.eScanType.None)
                {
                    if ((args).Count > 1)//If more than one arguments but specified -q then show error
                    {
                        return false;
                    }
                }

                m_ScanType = cEnums.eScanType.None;
                m_bRestoreOn = true;

                int location = arg.IndexOf(':');

                if (location != -1)
                {
                    // "-qr:abc" stores "abc"; a bare "-qr" stores String.Empty.
                    this.m_QuarantineRestoreItemName = arg.Substring(location + 1);
                }
                else
                {
                    this.m_QuarantineRestoreItemName = String.Empty;
                }

                return true;
            }
            else if (IsValidParam(arg, @"^-qrl(:|$)", @"^/quarantinerestorelocation(:|$)") && this.ShowQuarantineOptions == true)
            {
                //User Specified -qrl switch

                if (m_bRestoreOn == true)
                {
                    return false;
                }

                if (m_ScanType != cEnums.eScanType.None)
                {
                    // Unlike -qr, this switch is refused whenever a scan type is already chosen,
                    // however many switches were given.
                    return false;
                }

                m_ScanType = cEnums.eScanType.None;
                m_bQuarantineDelete = true;

                int location = arg.IndexOf(':');

                if (location != -1)
                {
                    this.m_QuarantineDeleteItemName = arg.Substring(location + 1);
                }
                else
                {
                    this.m_QuarantineDeleteItemName = String.Empty;
                }

                return true;
            }
            else if (IsValidParam(arg, @"^(-qf|--forcerestore)(:|$)", @"^/forcerestore(:|$)") && this.ShowQuarantineOptions == true)
            {
                // The check reads the current m_ScanType, so "-t -qf" passes while "-qf -t" fails:
                // the scan switch has to come first.
                if (m_ScanType == cEnums.eScanType.None)
                {
                    return false;
                }

                m_bQuarantineOn = true;

                int location = arg.IndexOf(':');

                if (location != -1)
                {
                    this.m_QuarantineFolderName = arg.Substring(location + 1);
                    // A given folder name is checked with the ValidatePath overload taking true
                    // and 0, and that check alone decides the result.
                    return m_Utils.ValidatePath(m_QuarantineFolderName, true, 0);
                }

                // Without a value, the quarantine folder falls back to
                // cGlobal.QUARANTINE_FOLDERNAME.
                this.m_QuarantineFolderName = cGlobal.QUARANTINE_FOLDERNAME;

                // Success...
                return true;
            }
            else if ((arg.Equals("<option-a>") || arg.Equals(@"<OptionA>")) && this.ShowQuarantineOptions == true)
            {
                // Like -qf, this needs a scan switch earlier in the list before m_bDeleteOn can be
                // set.
                if (m_ScanType == cEnums.eScanType.None)
                {
                    return false;
                }

                m_bDeleteOn = true;
                return true;
            }
            else if (IsValidParam(arg, @"<option-b>", @"<OptionB>"))
            {
                // Any other switch in the list makes this one fail, wherever it appears.
                if (args.Count > 1)
                {
                    return false;
                }

                m_ScanType = cEnums.eScanType.None;

                int charIndex = arg.IndexOf(':');

                if (charIndex != -1)
                {
                    // JAejruoFCO is set before the check, so it stays true even when the path is
                    // rejected.
                    this.JAejruoFCO = true;
                    // The outcome of ValidateFilePath is returned, and its path list goes into
                    // tOcjyWdC2X.
                    return m_Utils.ValidateFilePath(arg.Substring(charIndex + 1), out tOcjyWdC2X);
                }

                this.JAejruoFCO = true;
                return true;
            }
            else if (IsValidParam(arg, @"<option-c>", @"<OptionC>"))
            {
                // Any other switch in the list makes this one fail, wherever it appears.
                if (args.Count > 1)
                {
                    return false;
                }

                m_ScanType = cEnums.eScanType.None;

                int charIndex = arg.IndexOf(':');

                if (charIndex != -1)
                {
                    // VTFj7omsFR is set before the check, so it stays true even when the path is
                    // rejected.
                    this.VTFj7omsFR = true;
                    // The outcome of ValidatePath is returned, and its path list goes into
                    // xZIjVrxdIE.
                    return m_Utils.ValidatePath(arg.Substring(charIndex + 1), out xZIjVrxdIE);
                }

                this.VTFj7omsFR = true;
                return true;
            }
            else if (IsValidParam(arg, @"<option-d>", @"<OptionD>"))
            {
                if (args.Count > 1)
                {
                    // Any other switch in the list makes this one fail, wherever it appears.
                    return false;
                }

                m_ScanType = cEnums.eScanType.None;
                // m_bShowFileIgnoreList is turned on here and the scan type is cleared.
                this.m_bShowFileIgnoreList = true;
                return true;
            }
            else if (arg.Equals("-qra") || arg.Equals(@"/quarantinerestoreall"))
            {
                if (args.Count > 1)//If more than one arguments but specified -q then show error
                {
                    return false;
                }

                m_ScanType = cEnums.eScanType.None;
                // This switch turns on m_bShowDirectoryIgnoreList and clears the scan type.
                this.m_bShowDirectoryIgnoreList = true;
                return true;
            }
            else if (IsValidParam(arg, @"^(-qa|--addignorefile)(:|$)", @"^/addignorefile(:|$)"))
            {
                //User wants to ignore a file from scanning
                if (args.Count > 1)//If more than one arguments but specified -q then show error
                {
                    return false;
                }

                m_ScanType = cEnums.eScanType.None;

                int charIndex = arg.IndexOf(':');

                if (charIndex != -1)
                {
                    // The path is stored as given, with no check here that it exists.
                    this.m_AddIgnoreFilePath = arg.Substring(charIndex + 1);
                    this.AddIgnoreFileList = true;
                    return true;
                }
                else
                {
                    // A bare switch without a path fails; the scan type has already been cleared.
                    return false;
                }
            }
            else if (IsValidParam(arg, @"^(-qd|--addignorefolder)(:|$)", @"^/addignorefolder(:|$)"))
            {
                //User  wants to ignore a folder from scanning
                if (args.Count > 1)//If more than one arguments but specified -q then show error
                {
                    return false;
                }

                m_ScanType = cEnums.eScanType.None;

                int charIndex = arg.IndexOf(':');

                if (charIndex != -1)
                {
                    // The path is stored as given, with no check here that it exists.
                    this.m_AddIgnoreFolderPath = arg.Substring(charIndex + 1);
                    AddIgnoreFolderList = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (IsValidParam(arg, @"^(-ol|--outputlogfile)(:|$)", @"^/outputlogfile(:|$)"))
            {
                // Get specified output log file argument. 
                int charIndex = arg.IndexOf(':');

                // XML logging is turned on before the path is checked, so it stays on even when
                // the path is rejected.
                this.m_bStoreLogInFileXML = true;

                if (charIndex != -1)
                {
                    // Set specified log file path.
                    this.m_CustomLogFilePathXML = arg.Substring(charIndex + 1);

                    if (m_Utils.ValidatePath(m_CustomLogFilePathXML, true, 1))
                    {
                        // An existing file is truncated to zero length so this run's output does
                        // not follow old contents; the stream is opened only for that and closed
                        // at once.
                        if (File.Exists(m_CustomLogFilePathXML))
                        {
                            // Clear log file content. 
                            try { new FileStream(m_CustomLogFilePathXML, FileMode.Truncate, FileAccess.ReadWrite, FileShare.Read).Close(); }
                            catch (Exception ex)
                            {
                                // Invalid parameter so just write to log file
                                m_Utils.WriteToFile(string.Format("| {0} | Argument: {1} | Truncation failed for log file: {2}", this, arg, ex.Message));
                            }
                        }

                        // A failed truncation is only written to the log and does not reject the
                        // switch.
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Set default log file path. 
                    m_CustomLogFilePathXML = Path.Combine(Environment.GetEnvironmentVariable(cGlobal.WINDIR_KEY) + @"\", cGlobal.LOG_FILENAME + DateTime.Now.ToString(cGlobal.LOGDATEFORMAT) + "." + cGlobal.LOG_FILEEXTENSION);
                    // The default file lies in the cGlobal.WINDIR_KEY directory and is named from
                    // LOG_FILENAME, the current time in LOGDATEFORMAT, a dot and
                    // LOG_FILEEXTENSION.
                    return true;
                }
            }
            else if (IsValidParam(arg, @"^(-lp|--logprogress)(:|$)", @"^/logprogress(:|$)"))
            {
                //Apps wants to get scan progress information in log file
                if (m_bStoreLogInFile)
                {
                    // -lp and the option-e switch share m_bStoreLogInFile, so whichever comes
                    // first is taken and the second is refused.
                    return false;
                }

                int charIndex = arg.IndexOf(':');


                // The log path and the logging flag are set both here and on m_BuildDatabase, so
                // both write to the same file.
                this.m_bStoreLogInFile = m_BuildDatabase.AllowStoreLogInFile = true;
                // A false m_bStoreAllInLogInFile is the one difference from the option-e switch,
                // which sets it true.
                this.m_bStoreAllInLogInFile = false;

                if (charIndex != -1)
                {
                    this.m_CustomLogFilePath = m_BuildDatabase.CustomLogFilePath = arg.Substring(charIndex + 1);

                    if (m_Utils.ValidatePath(m_CustomLogFilePath, true, 1))
                    {
                        if (File.Exists(m_CustomLogFilePath))
                        {
                            // Clear log file content.
                            try { new FileStream(m_CustomLogFilePath, FileMode.Truncate, FileAccess.ReadWrite, FileShare.ReadWrite).Close(); }
                            catch (Exception ex)
                            {
                                // Invalid parameter so just write to log file
                                m_Utils.WriteToFile(string.Format("| {0} | Argument: {1} | Truncation failed for log file: {2}", this, arg, ex.Message));
                            }
                        }

                        // As with -ol, a failed truncation is only logged and the switch still
                        // succeeds.
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // The default name is built exactly as for -ol, so both can point at the same
                    // file when both are used within the same timestamp.
                    this.m_CustomLogFilePath = m_BuildDatabase.CustomLogFilePath = Path.Combine(Environment.GetEnvironmentVariable(cGlobal.WINDIR_KEY) + @"\", cGlobal.LOG_FILENAME + DateTime.Now.ToString(cGlobal.LOGDATEFORMAT) + "." + cGlobal.LOG_FILEEXTENSION);
                    return true;
                }
            }
            else if (IsValidParam(arg, @"<option-e>", @"<OptionE>"))
            {
                int charIndex = arg.IndexOf(':');

                if (m_bStoreLogInFile)
                {
                    // Refused when -lp or an earlier use of this switch already turned file
                    // logging on.
                    return false;
                }

                // All three flags are set together, including m_bStoreAllInLogInFile, before the
                // path is checked.
                this.m_bStoreAllInLogInFile = this.m_bStoreLogInFile = m_BuildDatabase.AllowStoreLogInFile = true;

                if (charIndex != -1)
                {
                    this.m_CustomLogFilePath = m_BuildDatabase.CustomLogFilePath = arg.Substring(charIndex + 1);

                    if (m_Utils.ValidatePath(m_CustomLogFilePath, true, 1))
                    {
                        if (File.Exists(m_CustomLogFilePath))
                        {
                            // Clear log file content.
                            try { new FileStream(m_CustomLogFilePath, FileMode.Truncate, FileAccess.ReadWrite, FileShare.ReadWrite).Close(); }
                            catch (Exception ex)
                            {
                                // Invalid parameter so just write to log file
                                m_Utils.WriteToFile(string.Format("| {0} | Argument: {1} | Truncation failed for log file: {2}", this, arg, ex.Message));
                            }
                        }

                        // A failed truncation is only logged and the switch still succeeds.
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Without a value, the same default log file name as for -ol and -lp is used.
                    this.m_CustomLogFilePath = m_BuildDatabase.CustomLogFilePath = Path.Combine(Environment.GetEnvironmentVariable(cGlobal.WINDIR_KEY) + @"\", cGlobal.LOG_FILENAME + DateTime.Now.ToString(cGlobal.LOGDATEFORMAT) + "." + cGlobal.LOG_FILEEXTENSION);
                    return true;
                }
            }
            else if (IsValidParam(arg, @"^(-ls|--logscanresults)(:|$)", @"^/logscanresults(:|$)"))
            {
                if (m_ScanType != cEnums.eScanType.None)
                {
                    // When a scan type is already chosen, this switch needs at least one other
                    // switch in the list; with no scan type, the count is not checked.
                    if (args.Count < 2)//If no other argument is specified then show error
                    {
                        return false;
                    }
                }

                int charIndex = arg.IndexOf(':');

                if (charIndex != -1)
                {
                    String str = arg.Substring(charIndex + 1);
                    // The value after the colon is turned by ConvertListToRegexPattern into
                    // m_ExtentionExcluded.
                    m_ExtentionExcluded = m_Utils.ConvertListToRegexPattern(str);
                    return true;
                }
                else
                {
                    // Without a value there is nothing to convert, so the switch fails.
                    return false;
                }

            }
            else if (IsValidParam(arg, @"^(-lq|--logquarantine)(:|$)", @"^/logquarantine(:|$)"))
            {
                //Apps wants to get quarantined item information in log file
                if (m_ScanType == cEnums.eScanType.None)
                {
                    // Needs a scan switch earlier in the list, like -qf.
                    return false;
                }

                int charIndex = arg.IndexOf(':');

                if (charIndex != -1)
                {
                    String str = arg.Substring(charIndex + 1);
                    // The value after the colon is turned by ConvertListToRegexPattern into
                    // m_ExtentionIncluded.
                    m_ExtentionIncluded = m_Utils.ConvertListToRegexPattern(str);
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else if (arg.Equals(@"-rm"))
            {
                //If removing quarantined items

                if (m_ScanType == cEnums.eScanType.None)
                {
                    // Needs a scan switch earlier in the list; otherwise m_bScanCompressedFiles is
                    // left unchanged.
                    return false;
                }

                m_bScanCompressedFiles = true;
                return true;
            }

            // A switch that matches no branch ends here as unrecognized. This includes a
            // quarantine-guarded switch when ShowQuarantineOptions is false, since it then falls
            // through the later branches.
            return false;
        }

        /// <summary>
        /// Method is used to look for a match of the specified string
        /// in a list of strings
        /// </summary>
        /// <param name="sParam">String to look for</param>
        /// <param name="sShortPattern">
        /// Short Pattern to for a match					
        /// </param>
        /// <param name="sLongPattern">Long patter to look for the match</param>
        /// <returns></returns>
        public bool IsValidParam(string sParam, string sShortPattern, string sLongPattern)
        {
            try
            {
                // Succeeds if either pattern matches anywhere in sParam, so only the anchors the
                // caller writes into a pattern stop partial matches; string.Format with "{0}"
                // returns the pattern unchanged.
                return Regex.IsMatch(sParam, string.Format("{0}", sShortPattern)) ||
                    Regex.IsMatch(sParam, string.Format("{0}", sShortPattern)) ||
                    Regex.IsMatch(sParam, string.Format("{0}", sLongPattern)) ||
                    Regex.IsMatch(sParam, string.Format("{0}", sLongPattern));
            }
            catch (Exception ex)
            {
                // A malformed pattern makes Regex throw; the error is logged with both patterns
                // and treated as no match.
                m_Utils.WriteToFile(string.Format("| {0} | Param: {1} | Short: {2} | Long: {3} | Error: {4} | ", this, sParam, sShortPattern, sLongPattern, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Method is used to extract the database
        /// </summary>
        /// <returns></returns>
        public bool ExtractDatabase()
        {
            // The flag is cleared first, so it is true only after a successful extraction in this
            // call.
            m_bDatabaseNew = false;
            // Starting at true means a missing archive counts as success, with nothing extracted.
            Boolean retVal = true;

            // The archive is looked for in the application's base directory, while extraction goes
            // to the path from GetDatabasePath.
            string databasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cGlobal.DATABASE_FILENAME);
            string extractionPath = m_Utils.GetDatabasePath();

            // The progress arguments are created once and reused, so message, new-line flag and
            // start time are overwritten on each call.
            if (m_ScanProgressArgs == null)
            {
                this.m_ScanProgressArgs = new cProgressArgs();
            }

            this.m_ScanProgressArgs.CustomMessage = cResourceManager.LoadString("EXTRACTINGDATABASE");
            this.m_ScanProgressArgs.PrintOnNewLine = true;
            this.m_ScanProgressArgs.StartTime = DateTime.Now;

            if (File.Exists(databasePath))
            {
                // The progress event is raised only when it has a handler, and the message is
                // switched to the update text first.
                if (m_ShowScanProgressEvent != null)
                {
                    this.m_ScanProgressArgs.CustomMessage = cResourceManager.LoadString("UPDATINGDATABASE");
                    m_ShowScanProgressEvent(m_ScanProgressArgs);
                }

                // The archive is opened with m_DatabaseArchivePassword; the wrapper's boolean
                // alone decides success.
                if (m_UnrarWrapper.ExtractArchive(databasePath, extractionPath, m_DatabaseArchivePassword))
                {
                    // The archive is deleted only after a successful extraction, so a failed one
                    // leaves it in place for the next call.
                    File.Delete(databasePath);
                    m_bDatabaseNew = true;
                    // m_BuildDatabase is pointed at the extracted database only on success; on
                    // failure it keeps its previous path.
                    m_BuildDatabase.DatabasePath = extractionPath;
                    retVal = true;
                }
                else
                {
                    // Failure is reported to the caller with m_bDatabaseNew still false.
                    retVal = false;
                }

            }

            return retVal;
        } 

        #endregion

        #endregion

    }
}
