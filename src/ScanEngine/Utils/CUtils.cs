/*
 * Provides helper routines shared by the scan engine: resolving the host's addresses and hardware
 * address, hashing and classifying files, text-file logging with the Windows event log as
 * fallback, building application folders under the user, common and temp locations, reading update
 * settings, validating user-entered path lists, scanning registry subkeys, and managing processes,
 * services, scheduled tasks and shutdown. Many members catch their own exceptions, log them
 * through WriteToFile and return an empty, false, zero or null value, so callers must check
 * results rather than rely on exceptions. The MAC and node-info properties cache their first
 * non-empty result per instance. Registry prefix scans in GetRegistryExtWithValue are serialized
 * through one static lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Security.Cryptography;
using System.Configuration;
using System.Diagnostics;
using ScanEngine.Core;
using System.Security.Principal;
using System.Threading;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Timers;
using System.Xml;
using System.ComponentModel;
using Microsoft.Win32.TaskScheduler;
using System.Xml.Xsl;
using System.Net;
using IWshRuntimeLibrary;
using File = System.IO.File;
using Path = System.IO.Path;

using System.Globalization;
using System.Management;

namespace ScanEngine.Utils
{
    public class CUtils
    {
        #region C_UTILS_MEMBERS
        public System.Timers.Timer AutoHandleTimer;
        /// <summary>
        /// Static, so one lock is shared by all CUtils instances; GetRegistryExtWithValue holds it
        /// for its whole scan, so concurrent scans from different instances run one after another.
        /// </summary>
        public static object oLockObject = new object();

        /// <summary>
        /// Cache for MacAddress; it stays empty when a lookup fails, so the next read retries the
        /// lookup.
        /// </summary>
        private string m_MacAddress;
        /// <summary>
        /// Cache for GetSystemInfo, filled by getNodeInfo on the first successful read.
        /// </summary>
        private string m_NodeInfo;

        /// <summary>
        /// Extension pattern used by isPEbyExt when a file lacks the MZ header; set in the
        /// constructor.
        /// </summary>
        private string regFileExts = string.Empty;
        /// <summary>
        /// Wider extension pattern for Is32bitPEbyExt, adding .scr and .cpl to the four extensions
        /// in regFileExts.
        /// </summary>
        private string regFileExts_32 = string.Empty;
        /// <summary>
        /// Per-instance generator used by GetTempExtPathWithRandID; System.Random is not
        /// thread-safe, so concurrent calls on one instance need outside coordination.
        /// </summary>
        public Random oRandom = new Random();
        #endregion C_UTILS_MEMBERS
        #region C_UTILS_PROPERTIES
        #endregion C_UTILS_PROPERTIES


        #region INTRINSIC_INITIALIZATION
        public CUtils()
        {
            AutoHandleTimer = new System.Timers.Timer();
            // Patterns are anchored with $ and matched against lower-cased paths, so C:\X\A.DLL
            // becomes c:\x\a.dll and matches, while a.dll.bak does not.
            regFileExts = @"(\.sys$|\.dll$|\.exe$|\.ocx$)";
            regFileExts_32 = @"(\.sys$|\.dll$|\.exe$|\.ocx$|\.scr$|\.cpl$)";
        }
        #endregion INTRINSIC_INITIALIZATION
        #region C_UTILS_METHODS

        #region PUBLIC METHODS
        public string MacAddress
        {
            get
            {
                // IsNullOrEmpty rather than a plain null check means a failed lookup, which
                // returns an empty string, is retried on every read instead of being cached.
                if (string.IsNullOrEmpty(m_MacAddress))
                {
                    m_MacAddress = getMACAddress(Environment.MachineName);
                }
                return m_MacAddress;
            }
        }

        public string GetSystemInfo
        {
            get
            {
                // As with MacAddress, an empty result from a failed lookup is not cached and the
                // lookup runs again on the next read.
                if (string.IsNullOrEmpty(m_NodeInfo))
                {
                    m_NodeInfo = getNodeInfo(Environment.MachineName);
                }
                return m_NodeInfo;
            }
        }

        public string getMACAddress(string nodeName)
        {
            try
            {
                IPHostEntry host = null;
                try
                {
                    // A resolution failure returns an empty string without logging, unlike the
                    // later failures caught by the outer handler.
                    host = Dns.GetHostByName(nodeName);
                }
                catch (Exception)
                {
                    return string.Empty;
                }
                // Only the first resolved address is used; an empty list makes a[0] throw, which
                // the outer catch logs and turns into an empty string.
                IPAddress[] a = host.AddressList;
                Byte[] ab = new Byte[6];
                int len = ab.Length;
                // IPAddress.Address holds the IPv4 address as a long, truncated here to the int
                // that SendARP expects; SendARP fills ab with the hardware address and updates
                // len.
                cWin32APIs.SendARP((int)a[0].Address, 0, ab, ref len);
                // BitConverter formats the six bytes as upper-case hex pairs joined by hyphens,
                // for example AA-BB-CC-DD-EE-FF.
                return BitConverter.ToString(ab, 0, 6);
            }
            catch (Exception e)
            {
                WriteToFile(string.Format("{0} {1}", nodeName, e.Message));
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds three newline-separated lines: the node name, every resolved address separated by
        /// tabs, and the hardware address found for the first address. Example: a host with two
        /// addresses yields the name, then addr1 tab addr2, then the hyphenated MAC.
        /// </summary>
        public string getNodeInfo(string nodeName)
        {
            string[] tmp = new string[3];
            try
            {
                tmp[0] = nodeName;
                IPHostEntry host = null;
                try
                {
                    host = Dns.GetHostByName(nodeName);
                }
                catch (Exception)
                {
                    return string.Empty;
                }
                IPAddress[] a = host.AddressList;
                foreach (IPAddress i in a)
                {
                    // tmp[1] starts as null and string concatenation treats null as empty, so the
                    // first address starts the string; every address gets a trailing tab.
                    tmp[1] += i.ToString() + "\t";
                }
                // Drops only the final tab so addresses stay tab-separated without a trailing
                // separator; with no addresses tmp[1] is still null here, EndsWith throws, and the
                // outer catch logs and returns an empty string.
                if (tmp[1].EndsWith("\t"))
                    tmp[1] = tmp[1].Substring(0, tmp[1].Length - 1);
                Byte[] ab = new Byte[6];
                int len = ab.Length;
                cWin32APIs.SendARP((int)a[0].Address, 0, ab, ref len);
                string sMac = BitConverter.ToString(ab, 0, 6);
                tmp[2] = sMac;
                // String.Join puts one field per line in the order name, addresses, MAC.
                return String.Join("\n", tmp);
            }
            catch (Exception e)
            {
                WriteToFile(string.Format("{0} {1}", nodeName, e.Message));
                return string.Empty;
            }
        }

        public string getFileSign(string filepath)
        {
            // Delegates to getNewFileSign, so both names return the same native signature.
            return getNewFileSign(filepath);
        }

        public string getNewFileSign(string filepath)
        {
            // The native GetCRCSigNature call takes the path as a StringBuilder and writes its
            // result into a buffer sized for 520 characters.
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(filepath.ToCharArray());
            StringBuilder returnValue = new StringBuilder(520);
            try
            {
                // Any exception from the native call is swallowed without logging, so a failure
                // returns the buffer's current text, which is empty unless the call had written
                // into it.
                cWin32APIs.GetCRCSigNature(strBuilder, ref returnValue);
            }
            catch (Exception)
            {
            }
            finally
            {
                strBuilder = null;
            }
            return returnValue.ToString();
        }

        public ulong getUnmanagedFileCrc(string sInput)
        {
            try
            {
                // Hashes the string's characters, not a file's contents, passing the character
                // count as the length; any exception is logged and 0 is returned, so 0 is also the
                // failure value.
                return cWin32APIs.GetStringHash(sInput, (uint)sInput.Length);
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured : {1}", this, ex.Message));
            }
            return 0;
        }

        public string getMD5(string sFilepath)
        {
            try
            {
                // FileShare.ReadWrite lets the hash be computed on files that other processes hold
                // open for writing; ComputeHash reads the whole stream.
                FileStream fs = new FileStream(sFilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                MD5CryptoServiceProvider mscPrv = new MD5CryptoServiceProvider();
                Byte[] data = mscPrv.ComputeHash(fs);
                fs.Close();
                StringBuilder strSig = new StringBuilder(16 * 2 + 1);
                // Each byte becomes two lower-case hex digits, zero-padded, so the 16-byte digest
                // gives a 32-character string; for example byte 0x0A becomes 0a.
                for (int i = 0; i < data.Length; i++) strSig.Append(Convert.ToString(data[i], 16).PadLeft(2, '0'));
                data = null;
                return strSig.ToString();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured : {1}", sFilepath, ex.Message));
                // Failures are logged and return an empty string.
                return string.Empty;
            }
        }

        public string getSha128(string sFilepath)
        {
            try
            {
                FileStream fs = new FileStream(sFilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // Same steps as getMD5 but with SHA-1: the 20-byte digest yields 40 lower-case hex
                // characters, and the builder's initial capacity only sizes its first allocation.
                SHA1CryptoServiceProvider msCrypto = new SHA1CryptoServiceProvider();
                Byte[] data = msCrypto.ComputeHash(fs);
                fs.Close();
                StringBuilder strSig = new StringBuilder(16 * 2 + 1);
                for (int i = 0; i < data.Length; i++) strSig.Append(Convert.ToString(data[i], 16).PadLeft(2, '0'));
                return strSig.ToString();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured : {1}", sFilepath, ex.Message));
                // Unlike getMD5, a failure returns the exception's full text instead of an empty
                // string, so callers receive a non-hex string.
                return ex.ToString();
            }
        }

        /// <summary>
        /// Convenience overload that discards the file size.
        /// </summary>
        public cEnums.eFileType isFilePE(string sPath)
        {
            long size = 0;
            return (isFilePE(sPath, out size));
        }

        /// <summary>
        /// Classifies a file by its first two bytes: MZ means PE; otherwise a matching extension
        /// from regFileExts gives PE_BY_EXT, and anything else, including a file that cannot be
        /// opened, gives NONPE. nSize receives the file length once the file opens and stays 0 if
        /// opening fails.
        /// </summary>
        public cEnums.eFileType isFilePE(string sPath, out long nSize)
        {
            nSize = 0;
            FileStream fs = null;
            byte[] readData = null;
            string strData = string.Empty;

            try
            {
                fs = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                nSize = fs.Length;
                readData = new byte[2];
                // Reads at most two bytes; for a file of 0 or 1 bytes the unread slots stay zero,
                // so the header cannot equal MZ and classification falls to the extension check.
                fs.Read(readData, 0, 2);
                fs.Close();
                fs.Dispose();
                ASCIIEncoding ascEncoding = new ASCIIEncoding();
                strData = ascEncoding.GetString(readData);
                readData = null;
                // ToUpper makes the header test case-insensitive, so bytes reading mz also count
                // as PE.
                if (strData.ToUpper() != "MZ")
                {
                    // Example: a file named notes.dll without the header returns PE_BY_EXT, while
                    // the same file named notes.txt returns NONPE.
                    if (isPEbyExt(sPath) == true)
                        return cEnums.eFileType.PE_BY_EXT;
                    else
                        return cEnums.eFileType.NONPE;
                }
                else
                    return cEnums.eFileType.PE;
            }
            catch (Exception e)
            {
                WriteToFile(string.Format("{0} Exception occured : {1}", sPath, e.Message));
                return cEnums.eFileType.NONPE;
            }
        }

        private bool isPEbyExt(string d)
        {
            // The path is lower-cased first because the pattern lists only lower-case extensions.
            return Regex.IsMatch(d.ToLower(), regFileExts);
        }
        internal bool Is32bitPEbyExt(string d)
        {
            // Same check with the wider regFileExts_32 list, so .scr and .cpl files also match.
            return Regex.IsMatch(d.ToLower(), regFileExts_32);
        }
        /// <summary>
        /// Creates or overwrites LinkName.lnk in destFolder through the Windows Script Host
        /// shortcut object; every failure is swallowed, so the caller cannot tell whether the link
        /// was saved.
        /// </summary>
        private void CreateLink(string destFolder, string LinkName, string Target, string Description, string Icon)
        {
            string shortCutLinkFilePath = Path.Combine(destFolder, LinkName + ".lnk");
            try
            {
                WshShell shell = new WshShellClass();
                IWshShortcut shortcut;
                shortcut = (IWshShortcut)shell.CreateShortcut(shortCutLinkFilePath);
                shortcut.TargetPath = Target;
                shortcut.Description = Description;
                shortcut.IconLocation = Icon;
                shortcut.Save();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// True for a shell link (.lnk), whose target GetShortcutTargetFile reads.
        /// </summary>
        public bool IsShortcut(string sFilePath)
        {
            return string.Equals(Path.GetExtension(sFilePath), ".lnk", StringComparison.OrdinalIgnoreCase);
        }
        public string GetShortcutTargetFile(string shortcutFilename)
        {
            string linkTarget = string.Empty;
            try
            {
                WshShell shell = new WshShellClass();
                // CreateShortcut on an existing .lnk path loads that link, so TargetPath returns
                // its stored target; nothing is written because Save is never called.
                IWshShortcut link = (IWshShortcut)shell.CreateShortcut(shortcutFilename);
                linkTarget = link.TargetPath;
            }
            catch (Exception ex)
            {
                // Failures are logged and leave the empty string, which callers must treat as no
                // target.
                WriteToFile(string.Format("{0} Failed to find link name exception {1} : {2}", this, shortcutFilename, ex.Message));
            }
            return linkTarget;
        }

        /// <summary>
        /// Shortens a detection name only when it contains trojan in any case; other names come
        /// back unchanged. The steps run in order, downloader handling, agent trimming, cutting at
        /// gen, then the setti override, each working on the previous step's result.
        /// </summary>
        public string FixMalwareName(string detectedName)
        {
            string returVal = detectedName;

            // Find the Trojan word in the string

            if (detectedName.ToLower().IndexOf("trojan") != -1)
            {

                // if the string contains the word downloader
                if (detectedName.ToLower().Contains("downloader"))
                {
                    // Checks are on the lower-cased name, and downloader itself holds no dr, so
                    // this needs dr elsewhere: Trojan-Downloader.Dropper becomes TDR, and TDR then
                    // passes every later check unchanged.
                    if (detectedName.ToLower().Contains("dr"))
                    {
                        returVal = detectedName = "TDR";
                    }
                    else
                    {
                        // Replace is case-sensitive, so only the exact spelling Downloader is
                        // removed; returVal still holds the input here, and only the agent branch
                        // below reads this stripped name.
                        detectedName = detectedName.Replace("Downloader", "").Trim();
                    }
                }
                if (detectedName.ToLower().IndexOf("agent") != -1)
                {
                    //if string contains agent
                    if (detectedName.ToLower().LastIndexOf("gen-") != -1)
                    {
                        // Takes the text starting seven characters after the last gen-,
                        // lower-cased; Math.Min clamps the start so a short tail gives an empty
                        // string. Example: Trojan.Agent.Gen-ABCDEFGH has gen- at 13, the start is
                        // 20, and the result is defgh.
                        returVal = detectedName.Substring(Math.Min(detectedName.ToLower().LastIndexOf("gen-") + 7, detectedName.Length)).ToLower();
                    }
                    else if (detectedName.ToLower().LastIndexOf("gen.") != -1)
                    {
                        // Same rule for gen. with an offset of six: Trojan.Agent.Gen.XYZW has gen.
                        // at 13, the start is 19, and the result is zw.
                        returVal = detectedName.Substring(Math.Min(detectedName.ToLower().LastIndexOf("gen.") + 6, detectedName.Length)).ToLower();
                    }
                    else
                    {
                        // With neither gen- nor gen., the result starts one character after the
                        // last gen; since agent itself contains gen, Trojan.Agent.XYZ gives
                        // ent.xyz.
                        returVal = detectedName.Substring(detectedName.ToLower().LastIndexOf("gen") + 1).ToLower();
                    }
                }

                // if the string contains gen then remove after gen is encounterd
                if (returVal.ToLower().IndexOf("gen") != -1)
                {
                    // Cuts everything from the first gen onward; for example Trojan.Win32.Generic,
                    // with no agent or downloader, becomes Trojan.Win32. with its trailing dot.
                    returVal = returVal.Substring(0, returVal.ToLower().IndexOf("gen"));
                }

                if (returVal.ToLower().IndexOf("setti") != -1)
                {
                    // Any remaining name containing setti, in any case, is replaced outright by
                    // TDR.
                    returVal = "TDR";
                }
            }
            return returVal;
        }

        /// <summary>
        /// Counts exact matches of one character; a null src throws.
        /// </summary>
        public static int stringCount(string src, char find)
        {
            int counter = 0;
            foreach (char c in src)
            {
                if (c == find)
                    counter++;
            }
            return counter;
        }

        /// <summary>
        /// Appends one timestamped line to the shared log at cGlobal.FILE_PATH and serves as the
        /// logger for many catch blocks in this class. The timestamp uses d/M/yyyy HH:mm:ss, so day
        /// and month have no leading zero. If writing fails, the error goes to the Windows event
        /// log under the product name; an exception from that call is not caught here.
        /// </summary>
        public void WriteToFile(string msg)
        {
            try
            {
                // The file is created up front when missing; StreamWriter then opens it in append
                // mode.
                if (!File.Exists(cGlobal.FILE_PATH))
                {
                    FileStream fs = new FileStream(cGlobal.FILE_PATH, FileMode.CreateNew, FileAccess.Write);
                    fs.Close();
                    fs.Dispose();
                }

                StreamWriter wr = new StreamWriter(cGlobal.FILE_PATH, true);
                wr.WriteLine(string.Format("{0} : {1}", DateTime.Now.ToString("d/M/yyyy HH:mm:ss"), msg));
                wr.Close();
                wr.Dispose();
            }
            catch (Exception ex)
            {
                EventLog.WriteEntry(cGlobal.GetProductNameFromDesc(), "Exception in WriteToFile : " + ex.ToString());
            }
        }

        /// <summary>
        /// Writes to a separate log at cGlobal.FILE_PATH_YARA with a zero-padded dd/MM/yyyy
        /// timestamp.
        /// </summary>
        public void WriteToYARAFile(string msg)
        {
            try
            {
                if (!System.IO.File.Exists(cGlobal.FILE_PATH_YARA))
                {
                    System.IO.FileStream fs = new System.IO.FileStream(cGlobal.FILE_PATH_YARA, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
                    fs.Close();
                    fs.Dispose();
                }
                System.IO.StreamWriter wr = new System.IO.StreamWriter(cGlobal.FILE_PATH_YARA, true);
                msg = string.Format("{0} : \t{1}", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), msg);
                // Every tab becomes a line break, including the one added after the timestamp, so
                // the timestamp sits on its own line and each tab-separated field of msg follows
                // on its own line. Example: a tab b is written as the timestamp line, then a, then
                // b.
                msg = msg.Replace("\t", Environment.NewLine);
                wr.WriteLine(msg);
                wr.Close();
                wr.Dispose();
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry(cGlobal.GetProductNameFromDesc(), "Exception in WriteToFile : " + ex.ToString());
            }
        }

        /// <summary>
        /// Appends msg as a full line to the given path.
        /// </summary>
        public void WriteToFile(string msg, string ExcelPath)
        {
            WriteToFile(msg, ExcelPath, true, true);
        }

        /// <summary>
        /// Append false truncates and replaces any existing content; bWriteLine chooses WriteLine
        /// or a bare Write without a line terminator. Failures go to the event log, not to the
        /// shared text log.
        /// </summary>
        public void WriteToFile(string msg, string ExcelPath, bool bWriteLine, bool Append)
        {
            try
            {
                if (!File.Exists(ExcelPath))
                {
                    FileStream fs = new FileStream(ExcelPath, FileMode.CreateNew, FileAccess.Write);
                    fs.Close();
                    fs.Dispose();
                }

                StreamWriter wr = new StreamWriter(ExcelPath, Append);
                if (bWriteLine)
                {
                    wr.WriteLine(msg);
                }
                else
                {
                    wr.Write(msg);
                }
                wr.Close();
                wr.Dispose();
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry(cGlobal.GetProductNameFromDesc(), "Exception in WriteToFile : " + ex.ToString());
            }
        }

        /// <summary>
        /// Same as the overload above, but the writer uses oEncoding instead of the StreamWriter
        /// default of UTF-8 without a byte-order mark.
        /// </summary>
        public void WriteToFile(string msg, string ExcelPath, bool bWriteLine, bool Append, Encoding oEncoding)
        {
            try
            {
                if (!File.Exists(ExcelPath))
                {
                    FileStream fs = new FileStream(ExcelPath, FileMode.CreateNew, FileAccess.Write);
                    fs.Close();
                    fs.Dispose();
                }

                StreamWriter wr = new StreamWriter(ExcelPath, Append,oEncoding);
                if (bWriteLine)
                {
                    wr.WriteLine(msg);
                }
                else
                {
                    wr.Write(msg);
                }
                wr.Close();
                wr.Dispose();
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry(cGlobal.GetProductNameFromDesc(), "Exception in WriteToFile : " + ex.ToString());
            }
        }
        /// <summary>
        /// Returns the whole file lower-cased, so callers compare case-insensitively; on failure it
        /// logs and returns an empty string, which looks the same as an empty file.
        /// </summary>
        public string ReadFromFile(string sFileName)
        {
            string fileContents = string.Empty;
            try
            {
                StreamReader sr = new StreamReader(sFileName);
                fileContents = sr.ReadToEnd().ToLower();
                sr.Close();
                sr.Dispose();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured reading file {1} : {2}", this, sFileName, ex.Message));
            }
            return fileContents;
        }
        public byte[] ReadFromFileAsBinary(string sFileName, bool SkipFirstLineIfFileExists)
        {
            byte[] tEncryptData = null;
            try
            {
                FileStream fsStream = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fsStream);

                // When set, the first 78 bytes are skipped and only the remainder is returned.
                if (SkipFirstLineIfFileExists)
                {
                    fsStream.Position = 78; // length of Signature 
                }

                // Math.Max keeps the size non-negative: a 50-byte file read with the skip sits at
                // position 78 and yields an empty array instead of a negative length.
                tEncryptData = new byte[Math.Max(0L, fsStream.Length - fsStream.Position)];
                br.Read(tEncryptData, 0, tEncryptData.Length);
                br.Close();
                fsStream.Close();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured reading file {1} : {2}", this, sFileName, ex.Message));
            }
            // null means the read failed, while an empty array means nothing followed the skipped
            // part.
            return tEncryptData;
        }

        /// <summary>
        /// Appends raw bytes: an existing file is opened and positioned at its end, and a missing
        /// one is created. BinaryWriter.Write(byte[]) writes the bytes with no length prefix.
        /// </summary>
        public void WriteToRegFile(byte[] msg, string ExcelPath, bool bWriteLine)
        {
            try
            {
                FileStream fs = null;
                if (File.Exists(ExcelPath))
                {
                    fs = File.Open(ExcelPath, FileMode.Open, FileAccess.Write);
                    fs.Position = fs.Length;
                }
                else
                {
                    fs = File.Open(ExcelPath, FileMode.Create, FileAccess.Write);
                }
                BinaryWriter sw = new BinaryWriter(fs, Encoding.UTF8);
                sw.Write(msg);
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured while writing to registry file {1} : {2}", this, ExcelPath, ex.Message));
            }
        }

        /// <summary>
        /// String variant of the appender. BinaryWriter.Write(string) writes a length prefix
        /// followed by the UTF-8 bytes, so the file holds length-prefixed records rather than plain
        /// text lines.
        /// </summary>
        public void WriteToRegFile(string msg, string ExcelPath, bool bWriteLine)
        {
            try
            {
                FileStream fs = null;
                if (File.Exists(ExcelPath))
                {
                    fs = File.Open(ExcelPath, FileMode.Open, FileAccess.Write);
                    fs.Position = fs.Length;
                }
                else
                {
                    fs = File.Open(ExcelPath, FileMode.Create, FileAccess.Write);
                }
                BinaryWriter sw = new BinaryWriter(fs);
                sw.Write(Convert.ToString(msg));
                sw.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                // This overload logs the full exception text, stack trace included.
                WriteToFile(string.Format("{0} Exception occured while writing to registry file {1} : {2}", this, ExcelPath, ex.ToString()));
            }
        }

        /// <summary>
        /// Starts a process with a hidden window style. When WaitForExit is true it blocks until
        /// exit and returns the exit code; otherwise it returns 0 at once. Errors from Start are
        /// not caught and reach the caller.
        /// </summary>
        public int ExecuteProcess(string sProcName, string ProcArgs, bool shellExecute, bool CreateNoWindow, bool WaitForExit)
        {
            int return_code = 0;
            Process myProcess = new Process();
            myProcess.StartInfo.FileName = sProcName;
            myProcess.StartInfo.Arguments = ProcArgs;
            myProcess.StartInfo.UseShellExecute = shellExecute;
            myProcess.StartInfo.CreateNoWindow = CreateNoWindow;
            myProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            myProcess.StartInfo.RedirectStandardOutput = false;
            myProcess.StartInfo.ErrorDialog = false;
            myProcess.Start();
            if (WaitForExit)
            {
                myProcess.WaitForExit();
                return_code = myProcess.ExitCode;
                myProcess.Close();
                myProcess.Dispose();
            }
            return return_code;
        }

        public RegistryKey GetRegistryHive(string sRegistryHive)
        {
            // The input is lower-cased before the switch, so a cGlobal hive constant only matches
            // if it is itself lower-case.
            sRegistryHive = sRegistryHive.ToLower();
            RegistryKey oRegistryHive = null;
            switch (sRegistryHive)
            {
                case cGlobal.MP_HKEY_CLASSES_ROOT:
                    oRegistryHive = Registry.ClassesRoot;
                    break;
                case cGlobal.MP_HKEY_CURRENT_USER:
                    oRegistryHive = Registry.CurrentUser;
                    break;
                case cGlobal.MP_HKEY_LOCAL_MACHINE:
                    oRegistryHive = Registry.LocalMachine;
                    break;
                case cGlobal.MP_HKEY_CURRENT_CONFIG:
                    oRegistryHive = Registry.CurrentConfig;
                    break;
                case cGlobal.MP_HKEY_USERS:
                    oRegistryHive = Registry.Users;
                    break;
                // Unknown names fall back to HKEY_USERS rather than failing.
                default:
                    oRegistryHive = Registry.Users;
                    break;
            }
            return oRegistryHive;
        }

        /// <summary>
        /// Reads the company from the executing assembly's attribute; attributes[0] throws if the
        /// attribute is absent, and nothing here catches it.
        /// </summary>
        public string GetCompanyName()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
            AssemblyCompanyAttribute companyAttribute = (AssemblyCompanyAttribute)attributes[0];
            return companyAttribute.Company;
        }

        public string GetProductName()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), true);
            AssemblyProductAttribute productAttribute = (AssemblyProductAttribute)attributes[0];
            return productAttribute.Product;
        }

        public string GetShortProductName()
        {
            return Convert.ToString(cGlobal.AppSettings["ProductName"]);
        }

        public string GetApplicationVersion()
        {
            // Returns the file version attribute, not the assembly version, with the same
            // throw-if-absent behavior.
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
            AssemblyFileVersionAttribute verAttribute = (AssemblyFileVersionAttribute)attributes[0];
            return verAttribute.Version;
        }

        public string GetUpdateUrl()
        {
            return Convert.ToString(cGlobal.AppSettings["UPDATE_URL"]);
        }
        /// <summary>
        /// Check_All_Servers reads UPDATE_URL_COUNT and then UPDATE_URL_1 to UPDATE_URL_n, so a
        /// count of 3 gives three entries in that order; each other case returns one entry, 1 for
        /// primary and 2 or 3 for the alternates. A count that does not parse is logged and an
        /// empty list is returned.
        /// </summary>
        public List<string> GetUpdateUrlCollection(cEnums.eCheckForUpdateType oCheckForUpdateType)
        {
            List<string> updateUrl = new List<string>();
            try
            {
                switch (oCheckForUpdateType)
                {
                    case cEnums.eCheckForUpdateType.Check_All_Servers:
                        int updateUrlCount = Convert.ToInt32(cGlobal.AppSettings["UPDATE_URL_COUNT"]);
                        for (int i = 1; i <= updateUrlCount; i++)
                        {
                            updateUrl.Add(Convert.ToString(cGlobal.AppSettings["UPDATE_URL_" + i]));
                        }
                        break;
                    case cEnums.eCheckForUpdateType.Check_Primary_Server:
                        updateUrl.Add(Convert.ToString(cGlobal.AppSettings["UPDATE_URL_" + 1]));
                        break;
                    case cEnums.eCheckForUpdateType.Check_Alternate_Server_1:
                        updateUrl.Add(Convert.ToString(cGlobal.AppSettings["UPDATE_URL_" + 2]));
                        break;
                    case cEnums.eCheckForUpdateType.Check_Alternate_Server_2:
                        updateUrl.Add(Convert.ToString(cGlobal.AppSettings["UPDATE_URL_" + 3]));
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured in GetUpdateUrlCollection () : {1}", this, ex.Message));
            }
            return updateUrl;
        }

        /// <summary>
        /// Maps a URL back to its slot by a case-insensitive search of the full list: index 0 gives
        /// primary, 1 gives alternate 1, and every other index, including -1 when the URL is not
        /// listed, gives alternate 2. A null sUrl throws from ToLower before the try.
        /// </summary>
        public cEnums.eCheckForUpdateType GetUrlServerType(string sUrl)
        {
            sUrl = sUrl.ToLower();
            cEnums.eCheckForUpdateType oServerType = cEnums.eCheckForUpdateType.Check_Primary_Server;
            try
            {
                List<string> lstUrls = GetUpdateUrlCollection(cEnums.eCheckForUpdateType.Check_All_Servers);
                int nIndex = lstUrls.FindIndex(x => x.ToLower() == sUrl);
                if (nIndex == 0)
                {
                    oServerType = cEnums.eCheckForUpdateType.Check_Primary_Server;
                }
                else if (nIndex == 1)
                {
                    oServerType = cEnums.eCheckForUpdateType.Check_Alternate_Server_1;
                }
                else
                {
                    oServerType = cEnums.eCheckForUpdateType.Check_Alternate_Server_2;
                }
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured in GetUrlServerType() : {1}", this, ex.Message));
            }
            return oServerType;
        }
        public string GetUpdateParamsBasic()
        {
            return Convert.ToString(cGlobal.AppSettings["UPDATE_PARAMS_BASIC"]);
        }

        /// <summary>
        /// The configured format string receives the product name as {0}, the application id as {1}
        /// and the version as {2}, which differs from the parameter order.
        /// </summary>
        public string GetUpdateParamsBasic(string m_ApplicationId, string m_ProductName, uint m_CurrentUpdateVersion)
        {
            string sParams = Convert.ToString(cGlobal.AppSettings["UPDATE_PARAMS_BASIC"]);
            return string.Format(sParams, m_ProductName, m_ApplicationId, m_CurrentUpdateVersion);
        }
        public string GetUpdateParamsAdvanced()
        {
            return Convert.ToString(cGlobal.AppSettings["UPDATE_PARAMS_ADVANCE"]);
        }
        /// <summary>
        /// Returns the directory of the executing assembly without a trailing separator, for
        /// example C:\App for C:\App\Engine.dll.
        /// </summary>
        public static string GetApplicationExecutablePath()
        {
            string sAppPath = Assembly.GetExecutingAssembly().Location;
            sAppPath = sAppPath.Substring(0, sAppPath.LastIndexOf(Path.DirectorySeparatorChar));
            return sAppPath;
        }
        /// <summary>
        /// Builds the roaming AppData folder for the application and creates it if missing. A
        /// TypeInitializationException raised when cGlobal's fields are first read is swallowed,
        /// and the result is then empty; other exceptions reach the caller.
        /// </summary>
        public string getAppDataApplicationPath()
        {
            string folderPath = string.Empty;
            try
            {
                folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), cGlobal.ASO_APPDIRNAME);
                folderPath = Path.Combine(folderPath, cGlobal.DATABASE_DIR_APP_NAME);
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
            catch (System.TypeInitializationException) { }
            return folderPath;
        }

        /// <summary>
        /// Temp extraction root under the system temp folder, created on demand;
        /// GetTempExtPathWithRandID and ClearTempDir work beneath it.
        /// </summary>
        public string getTempExtractionPath()
        {
            string sTempPath = Path.Combine(Path.GetTempPath(), cGlobal.TEMP_EXT_DIRNAME);
            if (!Directory.Exists(sTempPath))
                Directory.CreateDirectory(sTempPath);
            return sTempPath;
        }

        /// <summary>
        /// Machine-wide counterpart of getAppDataApplicationPath under common application data;
        /// unlike that method it does not catch TypeInitializationException.
        /// </summary>
        public string getCommonAppDataApplicationPath()
        {
            string folderPath = string.Empty;
            folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), cGlobal.ASO_APPDIRNAME);
            folderPath = Path.Combine(folderPath, cGlobal.DATABASE_DIR_APP_NAME);
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            return folderPath;
        }

        /// <summary>
        /// The log and temp folders sit under the roaming application folder, and the database and
        /// update folders under the common one; each is created on first use.
        /// </summary>
        public string getUserAppDataLogPath()
        {
            string logDirectoryPath = Path.Combine(getAppDataApplicationPath(), cGlobal.LOG_FOLDERNAME);
            if (!Directory.Exists(logDirectoryPath))
                Directory.CreateDirectory(logDirectoryPath);
            return logDirectoryPath;
        }
        public string getAppDataTempPath()
        {
            string tempDirectoryPath = Path.Combine(getAppDataApplicationPath(), cGlobal.TEMP_FOLDERNAME);
            if (!Directory.Exists(tempDirectoryPath))
                Directory.CreateDirectory(tempDirectoryPath);
            return tempDirectoryPath;
        }
        public string GetDatabasePath()
        {
            string sDBPath = Path.Combine(getCommonAppDataApplicationPath(), cGlobal.DATABASE_FOLDERNAME);
            if (!Directory.Exists(sDBPath))
                Directory.CreateDirectory(sDBPath);
            return sDBPath;
        }
        public string GetUpdatePath()
        {
            string sDBPath = Path.Combine(getCommonAppDataApplicationPath(), cGlobal.UPDATE_FOLDERNAME);
            if (!Directory.Exists(sDBPath))
                Directory.CreateDirectory(sDBPath);
            return sDBPath;
        }
        /// <summary>
        /// Returns the program-files executable path only when SYNC_ASOSP_WITH_ASP is set;
        /// otherwise it returns an empty string, which makes the File.Exists checks in the kill and
        /// launch helpers false.
        /// </summary>
        public string GetASPStandAlonePath()
        {
            if (cGlobal.SYNC_ASOSP_WITH_ASP)
            {
                string aso_asp_path;
                aso_asp_path = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), cGlobal.DATABASE_DIR_APP_NAME + ".exe");
                return aso_asp_path;
            }
            return string.Empty;
        }
        public void KillASPifExists()
        {
            try
            {
                if (cGlobal.SYNC_ASOSP_WITH_ASP)
                {
                    if (File.Exists(GetASPStandAlonePath()))
                    {
                        Process[] p = Process.GetProcessesByName("ANTISPYWARE");
                        // All is used only to visit each process; the lambda returns true so
                        // enumeration never stops early. A Kill failure ends the loop and is shown
                        // in a message box.
                        p.All(x => { x.Kill(); return true; });
                    }
                    // The 200 ms pause runs whenever the sync flag is set, even when no executable
                    // was found.
                    Thread.Sleep(200);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception in KillASPifExists : " + ex.Message);
            }
        }
        public void LaunchASPifExists()
        {
            LaunchASPifExists(string.Empty);
        }
        public void LaunchASPifExists(string sParams)
        {
            if (File.Exists(GetASPStandAlonePath()))
            {
                // Shell-executes without waiting, so the exit code is never collected.
                this.ExecuteProcess(this.GetASPStandAlonePath(), sParams, true, false, false);
            }
        }
        /// <summary>
        /// Checks the same executable path as GetASPStandAlonePath, but regardless of the sync
        /// flag.
        /// </summary>
        public bool DoesASOExists()
        {
            return File.Exists(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), cGlobal.DATABASE_DIR_APP_NAME + ".exe"));
        }
        /// <summary>
        /// Appends a random non-negative integer folder name under the temp extraction root; a
        /// repeated number returns an already existing folder. With CreateIfNotExists false, the
        /// path is returned without being created.
        /// </summary>
        public string GetTempExtPathWithRandID(bool CreateIfNotExists)
        {
            string tempExtractionPath = Path.Combine(getTempExtractionPath(), oRandom.Next().ToString());
            if (!Directory.Exists(tempExtractionPath) & CreateIfNotExists)
            {
                Directory.CreateDirectory(tempExtractionPath);
            }
            return tempExtractionPath;
        }
        /// <summary>
        /// Flips every bit of each UTF-16 code unit, so applying the method twice restores the
        /// input; for example A (0x0041) becomes 0xFFBE. EncryptAnsiString applies the same
        /// transform.
        /// </summary>
        public string EncryptString(string Value)
        {
            StringBuilder asciiBuilder = new StringBuilder(1024);
            char[] arrWord = Value.ToCharArray();
            for (int nCount = 0; nCount < arrWord.Length; nCount++)
            {
                asciiBuilder.Append((char)~arrWord[nCount]);
            }
            return asciiBuilder.ToString();
        }
        public string EncryptAnsiString(string Value)
        {
            StringBuilder asciiBuilder = new StringBuilder(1024);
            char[] arrWord = Value.ToCharArray();
            for (int nCount = 0; nCount < arrWord.Length; nCount++)
            {
                asciiBuilder.Append((char)~arrWord[nCount]);
            }
            return asciiBuilder.ToString();
        }

        /// <summary>
        /// Turns a semicolon-separated list into regex alternation groups. Items starting with *
        /// become (. followed by the item), and the others get a backslash before the item; for
        /// example *.tmp;.log gives (.*.tmp)|(\.log). The trailing bar left by the loop is removed.
        /// </summary>
        public string ConvertListToRegexPattern(string sCommaList)
        {
            string sPattern = string.Empty;
            string[] sArrItems = Regex.Split(sCommaList, ";");

            for (int nIndex = 0; nIndex < sArrItems.Length; nIndex++)
            {
                if (sArrItems[nIndex].StartsWith("*"))
                {
                    sPattern += @"(." + sArrItems[nIndex] + @")|";
                    continue;
                }
                sPattern += @"(\" + sArrItems[nIndex] + @")|";
            }

            if (sPattern.EndsWith("|"))
                sPattern = sPattern.Remove(sPattern.LastIndexOf("|"), 1);

            return sPattern;

        }
        /// <summary>
        /// Builds one root element holding an empty element per item, each with attribName set to
        /// item.ToString(); for example root r, element e, attribute a and items 1 and 2 give
        /// &lt;r&gt;&lt;e a="1"/&gt;&lt;e a="2"/&gt;&lt;/r&gt;.
        /// </summary>
        public string ConvertToXMLAttributes<T>(List<T> args, string rootName, string elemName, string attribName)
        {
            StringBuilder sbAttributes = new StringBuilder();

            sbAttributes.Append("<" + rootName + ">");
            foreach (T item in args)
            {
                var i = item;
                sbAttributes.Append(String.Concat("<", elemName, " ", attribName, "=\"", i.ToString(), "\"/>"));
            }
            sbAttributes.Append("</" + rootName + ">");

            return sbAttributes.ToString();

        }
        /// <summary>
        /// Tries the backslash-to-%% substitution first; the percent-to-!! substitution is
        /// attempted only when that first Replace call returns -1. Every path returns the variable
        /// that Replace writes through ref.
        /// </summary>
        public string EncodeSpywareName(string sSpywareName)
        {
            if (cWin32APIs.Replace(sSpywareName, "\\", "%%", ref sSpywareName, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return sSpywareName;
            }
            else if (cWin32APIs.Replace(sSpywareName, "%", "!!", ref sSpywareName, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return sSpywareName;
            }
            return sSpywareName;
        }
        /// <summary>
        /// Reverses EncodeSpywareName in the same order: %% back to a backslash first, and !! back
        /// to % only when that first call returns -1.
        /// </summary>
        public string DecodeSpywareName(string sSpywareName)
        {
            if (cWin32APIs.Replace(sSpywareName, @"%%", @"\", ref sSpywareName, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return sSpywareName;
            }
            else if (cWin32APIs.Replace(sSpywareName, "!!", "%", ref sSpywareName, StringComparison.OrdinalIgnoreCase) != -1)
            {
                return sSpywareName;
            }
            return sSpywareName;
        }
        public void KillProcessSystemItem(cFoundItems oFoundItem)
        {
            try
            {
                string sFullPath = oFoundItem.Value_1;
                // Derives a process name from Value_1: the text after the last backslash, minus
                // the last extension. C:\dir\foo.exe gives foo, and a name without a dot is used
                // as is. Every process with that name is killed with a 200 ms pause after each; a
                // failing Kill stops the loop and is logged.
                string sFileName = sFullPath.Substring(sFullPath.LastIndexOf("\\") + 1);
                string sExtensionRemoved = sFileName;
                if (sFileName.LastIndexOf('.') != -1)
                {
                    sExtensionRemoved = sFileName.Substring(0, sFileName.LastIndexOf('.'));
                }

                Process[] p = Process.GetProcessesByName(sExtensionRemoved);
                foreach (Process p1 in p)
                {
                    p1.Kill();
                    p1.Dispose();
                    Thread.Sleep(200);
                }
            }
            catch (Exception ex)
            {
                WriteToFile("Exception in KillProcessSystemItem : " + ex.Message);
            }

        }

        /// <summary>
        /// Clears attributes such as read-only before deleting; returns true only when the file
        /// existed and was deleted.
        /// </summary>
        public bool DeleteFileSystemItem(string sFilePath)
        {
            bool deleted = false;

            try
            {
                if (File.Exists(sFilePath))
                {
                    File.SetAttributes(sFilePath, System.IO.FileAttributes.Normal);
                    File.Delete(sFilePath);
                    deleted = true;
                }
            }
            catch (Exception ex)
            {
                WriteToFile("Exception in DeleteFileSystemItem : " + ex.Message);
            }

            return deleted;
        }

        /// <summary>
        /// Splits a semicolon list into the out array and checks that each entry exists, stopping
        /// with false at the first missing one. Entries ending in a backslash get *.* appended in
        /// the array. For entries under the system folder, WOW64 file-system redirection is turned
        /// off for the check and turned back on before moving on or returning.
        /// </summary>
        public bool ValidatePath(string m_CustomFilePath, out string[] CustomPathList)
        {
            bool wasEnabled = false;

            CustomPathList = m_CustomFilePath.Split(new char[] { ';' });
            for (int nCount = 0; nCount < CustomPathList.Length; nCount++)
            {
                if (CustomPathList[nCount].EndsWith("\\"))
                {
                    CustomPathList[nCount] += "*.*";
                }

                string dir = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM).ToLower();
                // StartsWith compares against the lower-cased system folder, so only lower-case
                // input paths trigger the redirection switch.
                if (CustomPathList[nCount].StartsWith(dir))
                {
                    // wasEnabled records whether redirection was turned off by this call, so it is
                    // restored only in that case.
                    wasEnabled = cWin32APIs.DisableWin64FsRedirection();
                }

                // Is it a folder?
                if (IsFolder(CustomPathList[nCount]))
                {
                    if (!Directory.Exists(CustomPathList[nCount]))
                    {
                        if (wasEnabled)
                        {
                            cWin32APIs.EnableWin64FsRedirection();
                        }
                        return false;
                    }
                }
                else if (!File.Exists(CustomPathList[nCount]))
                {
                    if (wasEnabled)
                    {
                        cWin32APIs.EnableWin64FsRedirection();
                    }
                    return false;
                }
                dir = null;
                if (wasEnabled)
                {
                    cWin32APIs.EnableWin64FsRedirection();
                }
            }

            return true;
        }

        /// <summary>
        /// File-only form of ValidatePath: every entry must pass File.Exists, with the same
        /// redirection handling and out array.
        /// </summary>
        public bool ValidateFilePath(string m_CustomFilePath, out string[] CustomPathList)
        {
            bool wasEnabled = false;
            CustomPathList = m_CustomFilePath.Split(new char[] { ';' });
            for (int nCount = 0; nCount < CustomPathList.Length; nCount++)
            {

                string dir = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM).ToLower();
                if (CustomPathList[nCount].StartsWith(dir))
                {
                    wasEnabled = cWin32APIs.DisableWin64FsRedirection();
                }

                if (CustomPathList[nCount].EndsWith("\\"))
                {
                    CustomPathList[nCount] += "*.*";
                }
                if (!File.Exists(CustomPathList[nCount]))
                {
                    if (wasEnabled)
                    {
                        cWin32APIs.EnableWin64FsRedirection();
                    }
                    return false;
                }
                dir = null;
                if (wasEnabled)
                {
                    cWin32APIs.EnableWin64FsRedirection();
                }
            }

            return true;
        }

        /// <summary>
        /// Filters the array instead of failing: entries that do not exist are dropped, and the
        /// result replaces CustomPathList. Returns false only on an exception, in which case the
        /// array is left unchanged.
        /// </summary>
        public bool ValidatePath(ref string[] CustomPathList)
        {
            try
            {
                bool wasEnabled = false;

                List<string> sLstCustomPathList = CustomPathList.ToList();
                // Walks backwards so removing an entry does not shift the indexes still to be
                // visited.
                for (int nCount = sLstCustomPathList.Count - 1; nCount >= 0; nCount--)
                {
                    if (sLstCustomPathList[nCount].EndsWith("\\"))
                    {
                        sLstCustomPathList[nCount] += "*.*";
                    }

                    string dir = cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM).ToLower();
                    if (sLstCustomPathList[nCount].StartsWith(dir))
                    {
                        wasEnabled = cWin32APIs.DisableWin64FsRedirection();
                    }

                    // Is it a folder?
                    if (IsFolder(sLstCustomPathList[nCount]))
                    {
                        if (!Directory.Exists(sLstCustomPathList[nCount]))
                        {
                            sLstCustomPathList.Remove(sLstCustomPathList[nCount]);
                        }
                    }
                    else if (!File.Exists(sLstCustomPathList[nCount]))
                    {
                        sLstCustomPathList.Remove(sLstCustomPathList[nCount]);
                    }
                    dir = null;
                }
                CustomPathList = sLstCustomPathList.ToArray();
                // Redirection is restored once after the loop rather than after each entry.
                if (wasEnabled)
                {
                    cWin32APIs.EnableWin64FsRedirection();
                }
                return true;
            }
            catch (Exception ex)
            {
                WriteToFile("Exception in ValidatePath : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// nType 1 checks a file and 0 a directory; any other value returns false. With
        /// CreateIfNotExists the missing item is created, including a file's parent directory, and
        /// true is returned; failures are logged and give false.
        /// </summary>
        public bool ValidatePath(string m_CustomFilePath, bool CreateIfNotExists, int nType)
        {
            bool bExists = false;

            try
            {
                if (nType == 1)
                {
                    bExists = File.Exists(m_CustomFilePath);
                    if (!bExists)
                    {
                        if (CreateIfNotExists)
                        {
                            if (!m_CustomFilePath.Contains(@"\"))
                                m_CustomFilePath += @"\";
                            // Example: C:\data\list.txt gives the directory C:\data, which is
                            // created before the file.
                            string directory = m_CustomFilePath.Substring(0, m_CustomFilePath.LastIndexOf(@"\"));
                            if (!Directory.Exists(directory))
                            {
                                Directory.CreateDirectory(directory);
                            }

                            FileInfo oTempFileName = new FileInfo(m_CustomFilePath);
                            oTempFileName.Create();
                            bExists = true;
                        }
                    }
                }

                if (nType == 0)
                {
                    bExists = Directory.Exists(m_CustomFilePath);
                    if (!bExists)
                    {
                        if (CreateIfNotExists)
                        {
                            Directory.CreateDirectory(m_CustomFilePath);
                            bExists = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception in ValidatePath : {1}", m_CustomFilePath, ex.Message));
                bExists = false;
            }

            return bExists;
        }

        /// <summary>
        /// Appends 18 lower-case system file names with no duplicate check; the list must already
        /// exist, because unlike the directory variant this method does not create it.
        /// </summary>
        public void FillDefaultExclusionFileList(ref List<string> oLsFileList)
        {
            oLsFileList.Add("iexplore.exe");
            oLsFileList.Add("explorer.exe");
            oLsFileList.Add("notepad.exe");
            oLsFileList.Add("regedit.exe");
            oLsFileList.Add("taskmgr.exe");
            oLsFileList.Add("uxtheme.dll");
            oLsFileList.Add("rundll32.exe");
            oLsFileList.Add("devmgr.dll");
            oLsFileList.Add("ntoskrnl.exe");
            oLsFileList.Add("user32.dll");
            oLsFileList.Add("gdi32.dll");
            oLsFileList.Add("hal.dll");
            oLsFileList.Add("kernel32.exe");
            oLsFileList.Add("ntdll.dll");
            oLsFileList.Add("rpcrt4.dll");
            oLsFileList.Add("advapi32.dll");
            oLsFileList.Add("wmiprvse.exe");
            oLsFileList.Add("taskkill.exe");
        }
        /// <summary>
        /// Adds lower-cased exclusion folders: drives that WMI reports as mapped to shares on this
        /// machine, the application's roaming, common and executable folders, the network shortcuts
        /// folder, and fixed folders of other installed software under Program Files. On 64-bit
        /// systems the same folders, plus two specific files and several more folders, are added
        /// under Program Files (x86).
        /// </summary>
        public void FillDefaultExclusionDirectoryList(ref List<string> oLsDirList)
        {
            if (oLsDirList == null)
            {
                oLsDirList = new List<string>();
            }

            string computerName = Environment.MachineName;

            // Also retrieve environment path for Windows for subst drive letters
            SelectQuery sq = new SelectQuery("Win32_MappedLogicalDisk",
                                             string.Format(@"ProviderName LIKE '\\{0}%'", computerName));
            ManagementScope ms = new ManagementScope(@"root\cimv2");
            // The WMI connect and query are not wrapped in a try, so a WMI failure reaches the
            // caller before any folder is added.
            ms.Connect();
            ManagementObjectSearcher mosSubsts = new ManagementObjectSearcher(ms, sq);

            foreach (ManagementObject mo in mosSubsts.Get())
            {
                // Name holds the drive letter, such as z:, lower-cased like every other entry.
                oLsDirList.Add(mo["Name"].ToString().ToLower());
            }

            oLsDirList.Add(getAppDataApplicationPath().ToLower());
            oLsDirList.Add(getCommonAppDataApplicationPath().ToLower());
            oLsDirList.Add(GetApplicationExecutablePath().ToLower());
            oLsDirList.Add(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_NETHOOD).ToLower());
            oLsDirList.Add(string.Format(@"{0}\{1}", Environment.GetEnvironmentVariable("allusersprofile"), @"Application Data\Google").ToLower());
            oLsDirList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), @"Norton 360\NortonData").ToLower());
            oLsDirList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), @"Norton_Security\NortonData").ToLower());
            oLsDirList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), @"Norton Security\NortonData").ToLower());
            oLsDirList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), @"NortonData").ToLower());
            oLsDirList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), @"UnisoftData").ToLower());
            oLsDirList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), @"AntiSpyware eXpert").ToLower());
            oLsDirList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), "Online Armor").ToLower());
            oLsDirList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), "Online Scanner").ToLower());
            oLsDirList.Add(Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), "Kaspersky").ToLower());

            // Only on 64-bit does the second block under Program Files (x86) run; on 32-bit the
            // list stops after the first block.
            if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
            {
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"Norton 360\NortonData").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"Norton_Security\NortonData").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"Norton Security\NortonData").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"NortonData").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"UnisoftData").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"AntiSpyware eXpert").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"Online Armor").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"Online Scanner").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"Kaspersky").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"Internet Explorer\iedownload.dll").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), @"Windows Media Player\wmvcore.dll").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), "Windows Media Player").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), "Google").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), "Yahoo!").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), "Bing").ToLower());
                oLsDirList.Add(Path.Combine(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"), "Mozilla Firefox").ToLower());
            }
            return;
        }

        /// <summary>
        /// Quick-scan targets: the system, profile and program files folders, plus Program Files
        /// (x86) on 64-bit. Paths are added as returned, not lower-cased.
        /// </summary>
        public void FillDefaultQuickScanDirectoryList(ref List<string> oLsDirList)
        {
            if (oLsDirList == null)
            {
                oLsDirList = new List<string>();
            }

            oLsDirList.Add(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_SYSTEM));
            oLsDirList.Add(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROFILE));
            oLsDirList.Add(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES));

            if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
            {
                oLsDirList.Add(Environment.GetEnvironmentVariable("PROGRAMFILES (X86)"));
            }
        }

        /// <summary>
        /// Returns root names such as C:\ for fixed, network and removable drives that are ready
        /// and formatted NTFS, or in any format whose name contains FAT.
        /// </summary>
        public string[] GetSystemDrives()
        {
            List<string> hardDisks = new List<string>();
            DriveInfo[] arrDriveInfo = DriveInfo.GetDrives();
            foreach (DriveInfo oDriveInfo in arrDriveInfo)
            {
                if (oDriveInfo.DriveType == DriveType.Fixed || oDriveInfo.DriveType == DriveType.Network || oDriveInfo.DriveType == DriveType.Removable)
                {
                    try
                    {
                        // IsReady and DriveFormat can throw for drives that vanish or refuse
                        // access; such a drive is skipped.
                        if (oDriveInfo.IsReady)
                        {
                            if (oDriveInfo.DriveFormat == "NTFS" || oDriveInfo.DriveFormat.Contains("FAT"))
                            {
                                hardDisks.Add(oDriveInfo.Name);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return hardDisks.ToArray();
        }

        /// <summary>
        /// Runs on the control's UI thread: when called from another thread it re-invokes itself
        /// through Invoke, which blocks until the UI thread has run it. Properties are found by a
        /// case-insensitive name comparison and set by reflection, and DoEvents then pumps pending
        /// messages.
        /// </summary>
        public void SetControlPropertyValue(Control oControl, string propName, object propValue)
        {
            try
            {
                if (oControl.InvokeRequired)
                {
                    oControl.Invoke(new Action<Control, string, object>(SetControlPropertyValue), new object[] { oControl, propName, propValue });
                }
                else
                {
                    PropertyInfo[] props = oControl.GetType().GetProperties();
                    foreach (PropertyInfo info in props)
                    {
                        // Every property whose name matches ignoring case is set, so both text and
                        // TEXT reach Text.
                        if (info.Name.ToUpper() == propName.ToUpper())
                        {
                            info.SetValue(oControl, propValue, null);
                            Application.DoEvents();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured reading file {1} : {2}", this, oControl.Name, ex.Message));
            }
        }
        /// <summary>
        /// Shorthand that reads each matching subkey's default value, since an empty value name
        /// selects it.
        /// </summary>
        public Dictionary<string, string> GetRegistryExtWithValue(string sPattern, RegistryKey oRegistryHive, string sSubKey)
        {
            return GetRegistryExtWithValue(sPattern, oRegistryHive, sSubKey, string.Empty, string.Empty);
        }
        /// <summary>
        /// Maps matching subkey names, lower-cased, to one value each. Subkeys of sSubKey whose
        /// names start with sPattern, compared in lower case, are collected; for each,
        /// ValueNameToAdd is read from the subkey itself or from its SubKeyInExtension child, with
        /// an empty string when that child is missing. Returns null if the outer scan fails.
        /// </summary>
        public Dictionary<string, string> GetRegistryExtWithValue(string sPattern, RegistryKey oRegistryHive, string sSubKey, string ValueNameToAdd, string SubKeyInExtension)
        {
            // The static lock serializes every call across instances for the whole scan.
            lock (oLockObject)
            {
                RegistryKey RegExt = oRegistryHive;
                try
                {
                    if (!string.IsNullOrEmpty(sSubKey))
                    {
                        if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                        {
                            // On 64-bit systems the key is opened in the 64-bit registry view.
                            RegExt = RegistryOperation._openSubKey(oRegistryHive, sSubKey, false, RegistryOperation.RegWow64Options.KEY_WOW64_64KEY);
                        }
                        else
                        {
                            RegExt = oRegistryHive.OpenSubKey(sSubKey);
                        }
                    }
                    // A missing subkey is created, which needs write access to the hive; the new
                    // key has no children, so the result is empty.
                    if (RegExt == null)
                        RegExt = oRegistryHive.CreateSubKey(sSubKey);
                    string[] sRegName = RegExt.GetSubKeyNames();
                    if (sRegName == null)
                    {
                        MessageBox.Show("cUtils GetRegistryExt: Error retrieving subkeys for :" + sSubKey + " valuename " + ValueNameToAdd + " subKeyInExt " + SubKeyInExtension);
                        return new Dictionary<string, string>();
                    }

                    else
                        sRegName = sRegName.Select(item => item.ToLower()).ToArray();

                    // Example: pattern .E with subkeys .exe, .eml and .txt keeps .exe and .eml,
                    // because both the names and the pattern are lower-cased before StartsWith.
                    HashSet<string> hsValues = new HashSet<string>(sRegName.Where(oItem => oItem.StartsWith(sPattern.ToLower())).ToList());

                    Dictionary<string, string> lstResult = new Dictionary<string, string>();

                    if (string.IsNullOrEmpty(SubKeyInExtension))
                    {

                        foreach (string c in hsValues)
                        {
                            try
                            {
                                // A subkey that fails to open or read is logged and skipped, so
                                // the result may hold fewer entries than matched.
                                lstResult.Add(c, Convert.ToString(RegExt.OpenSubKey(c).GetValue(ValueNameToAdd)));
                            }
                            catch (Exception e)
                            {
                                WriteToFile(string.Format("{0} Exception occured inside GetRegistryExtWithValue() : {1} of Valuename {2} ", c, e.Message, ValueNameToAdd));
                            }
                        }
                    }
                    else
                    {
                        foreach (string c in hsValues)
                        {
                            try
                            {
                                string sExtValue = string.Empty;
                                if (RegExt.OpenSubKey(string.Format(@"{0}\{1}", c, SubKeyInExtension)) != null)
                                {
                                    sExtValue = Convert.ToString(RegExt.OpenSubKey(string.Format(@"{0}\{1}", c, SubKeyInExtension)).GetValue(ValueNameToAdd));
                                }
                                lstResult.Add(c, sExtValue);
                            }
                            catch (Exception e)
                            {
                                WriteToFile(string.Format("GetRegistryExtWithValue() : Exception occured {0} : {1} ", SubKeyInExtension, e.Message));
                            }
                        }
                    }
                    return lstResult;
                }
                catch (Exception ex)
                {
                    WriteToFile(string.Format("Regext: Exception occured inside cUtils = {0} : {1} : {2} : {3} : {4} : {5}", new object[] { sPattern, oRegistryHive, sSubKey, ValueNameToAdd, SubKeyInExtension, ex.ToString() }));
                }
                finally
                {
                    // The finally closes the opened key on every path, including the returns
                    // above.
                    if (RegExt != null)
                        RegExt.Close();

                }
                return null;
            }
        }

        /// <summary>
        /// Collects URL-like tokens from sValue under the single key sExtKey. A token starts with
        /// www, http: or https:, runs up to whitespace, and is trimmed back to end on a word
        /// character, so a trailing comma or period is dropped.
        /// </summary>
        public Dictionary<string, List<string>> MatchRegistryForHomePage(string sExtKey, string sValue)
        {
            Dictionary<string, List<string>> srl = new Dictionary<string, List<string>>();
            try
            {
                string pattern = "(?<url>(www|http:|https:)+[^\\s]+[\\w])";   //matches www. as well as http://
                MatchCollection matches = Regex.Matches(sValue, pattern);
                List<string> rslt = new List<string>();
                foreach (Match urlMatch in matches)
                {

                    GroupCollection groups = urlMatch.Groups;    // captured groups contains the result of a match for a particular regex string
                    rslt.Add(groups[0].Value);                   // by default the first element of collection contains whole matched string

                }
                srl.Add(sExtKey, rslt);
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured in MatchRegistryForHomePage() : {1}", this, ex.Message));
            }
            return srl;
        }

        /// <summary>
        /// Returns subkey names starting with sPattern, compared case-sensitively. There is no try
        /// or lock: a missing sSubKey makes OpenSubKey return null, and GetSubKeyNames then throws
        /// to the caller.
        /// </summary>
        public List<string> GetRegistryExt(string sPattern, RegistryKey oRegistryHive, string sSubKey)
        {
            RegistryKey oRegext = oRegistryHive;
            if (!string.IsNullOrEmpty(sSubKey))
                oRegext = oRegistryHive.OpenSubKey(sSubKey);

            string[] sRegName = oRegext.GetSubKeyNames();


            List<string> sFinalList = new List<string>(sRegName.Length);
            sFinalList.AddRange(sRegName);
            sFinalList.RemoveAll(item => !item.StartsWith(sPattern));
            sRegName = null;
            oRegext.Close();
            return sFinalList;
        }

        /// <summary>
        /// Accepts a local part beginning with a letter, digit, underscore or hyphen, followed
        /// either by dotted domain labels ending in a top-level part of at least two letters, or by
        /// a bracketed numeric address.
        /// </summary>
        public bool IsEmailAddressValid(string sEmailAddress)
        {
            string pattern = @"^([a-zA-Z0-9_\-])([a-zA-Z0-9_\-\.]*)@(\[((25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9][0-9]|[0-9])\.){3}|((([a-zA-Z0-9\-]+)\.)+))([a-zA-Z]{2,}|(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9][0-9]|[0-9])\.{3}(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9][0-9]|[0-9])\])$";
            return Regex.IsMatch(sEmailAddress, pattern);
        }
        /// <summary>
        /// True when eight groups of five letters or digits joined by hyphens appear anywhere in
        /// the text; the pattern is not anchored, so surrounding text is allowed.
        /// </summary>
        public bool VerifyKeyFromClibBoard(string sClipBoardData)
        {
            string pattern = @"([0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5})";

            return Regex.IsMatch(sClipBoardData, pattern);
        }

        /// <summary>
        /// Returns each match of the key pattern; the trailing + lets back-to-back keys with
        /// nothing between them come back as one joined entry.
        /// </summary>
        public List<string> FindKeysFromClibBoard(string sClipBoardData)
        {
            List<string> sKeys = new List<string>();
            try
            {
                string pattern = @"(?<url>([0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5}-[0-9a-zA-Z]{5})+)";
                MatchCollection matches = Regex.Matches(sClipBoardData, pattern);
                foreach (Match urlMatch in matches)
                {
                    sKeys.Add(urlMatch.Groups["url"].Value);
                }
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("FindKeysFromClibBoard(): Exception occured : {0}", ex.Message));
            }


            return sKeys;
        }


        /// <summary>
        /// Asks WMI to run Win32Shutdown on each operating system instance, with type as the Flags
        /// value and privileges enabled. For type 6, 2 or 4, the clean-at-startup entry is added
        /// first. A non-zero return becomes a Win32Exception that is logged, not rethrown.
        /// </summary>
        public void SystemShutDown(int type)
        {
            try
            {
                if ((type == 6) || (type == 2) || (type == 4))
                {
                    cGlobal.oScanSettings.AddInStartupListForClean();
                }

                ManagementClass win32OperatingSystem = new ManagementClass("Win32_OperatingSystem");
                win32OperatingSystem.Scope.Options.EnablePrivileges = true;
                foreach (ManagementObject instance in win32OperatingSystem.GetInstances())
                {
                    ManagementBaseObject methodParameters = instance.GetMethodParameters("Win32Shutdown");
                    methodParameters["Flags"] = type;
                    methodParameters["Reserved"] = 0;
                    int returnValue =
                      Convert.ToInt32(
                        instance.InvokeMethod("Win32Shutdown", methodParameters, null)["returnValue"]);
                    if (returnValue != 0)
                        throw new Win32Exception(returnValue);
                }
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format(@"SystemShutDown : Exception occured : {0}", ex.Message));
            }
        }
        public string GetThreatLevelString(cEnums.eThreatLevel oThreatLevel)
        {
            return oThreatLevel.ToString();
        }
        /// <summary>
        /// This method removed the path level from registry key and return 
        /// the remaining string
        /// </summary>
        /// <param name="path">String to be modifed</param>
        /// <returns></returns>
        private static bool CanRemoveRegPath(ref string path)
        {
            // Check whether the path begins with any of the following
            path.ToUpper();
            // Strips HKU or HKEY, checked in that order: HKU\x becomes \x, and HKEY_USERS\x
            // becomes _USERS\x. The length tests keep a bare prefix from becoming an empty string.
            if (path.StartsWith("HKU") && path.Length > 3)
            {
                path = path.Substring(3);
                return true;
            }
            if (path.StartsWith("HKEY") && path.Length > 4)
            {
                path = path.Substring(4);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Writes an XML report to sFileToSave, linked to LastScanLog.xsl in the common application
        /// folder: product details with localized text, summary details of the last scan,
        /// attribution, then one FullScanLog element per entry in DtLogFileName. Returns true only
        /// when the whole file was written; any error, such as an unreadable log file, is logged
        /// and gives false.
        /// </summary>
        public bool GenerateFinalLogXML(ref List<cLastScanLogDetails> DtLogFileName, string sFileToSave)
        {
            bool genStatus = false;
            try
            {
                // GetSystemInfo supplies the node name, addresses and MAC written as
                // ScanningPlatform.
                string regkey = this.GetSystemInfo, m_KeyNumber = cGlobal.cRegDetails.Key;
                StringBuilder s = new StringBuilder();
                XmlTextWriter textWriter = new XmlTextWriter(sFileToSave, Encoding.UTF8);
                textWriter.WriteStartDocument(true);
                string m_CommonAppdata = Path.Combine(this.getCommonAppDataApplicationPath(), "LastScanLog.xsl");
                // The processing instruction points viewers at the XSL file by its absolute local
                // path.
                textWriter.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\"" + " " + "href=\"" + @m_CommonAppdata + "\"");
                textWriter.WriteStartElement("LastScanReport");  /* LastScanReport - Starts Here*/
                textWriter.WriteStartElement("ProductDetails"); /* ProductDetails - Starts Here*/
                textWriter.WriteElementString(cGlobal.cLProductTypeDesc, cResourceManager.LoadString(cGlobal.cLProductTypeDesc));
                textWriter.WriteElementString(cGlobal.cLProductVersionDesc, cResourceManager.LoadString(cGlobal.cLProductVersionDesc));
                textWriter.WriteElementString(cGlobal.cLProductDescriptionDesc, cResourceManager.LoadString(cGlobal.cLProductDescriptionDesc));
                textWriter.WriteElementString(cGlobal.cLDatabaseVersionDesc, cResourceManager.LoadString(cGlobal.cLDatabaseVersionDesc));
                textWriter.WriteElementString(cGlobal.cLLastScanDateDesc, cResourceManager.LoadString(cGlobal.cLLastScanDateDesc));
                textWriter.WriteElementString(cGlobal.cLRegisteredtoDesc, cResourceManager.LoadString(cGlobal.cLRegisteredtoDesc));
                textWriter.WriteElementString(cGlobal.cLKeyNoDesc, cResourceManager.LoadString(cGlobal.cLKeyNoDesc));
                textWriter.WriteElementString(cGlobal.cLCompanyDesc, cResourceManager.LoadString(cGlobal.cLCompanyDesc));
                textWriter.WriteElementString(cGlobal.cLEmailUsDesc, cResourceManager.LoadString(cGlobal.cLEmailUsDesc));
                textWriter.WriteElementString(cGlobal.cLSetUpDateDesc, cResourceManager.LoadString(cGlobal.cLSetUpDateDesc));
                textWriter.WriteElementString(cGlobal.cLRegisteredLicencesDesc, cResourceManager.LoadString(cGlobal.cLRegisteredLicencesDesc));
                textWriter.WriteElementString(cGlobal.cLRegisteredMonthsDesc, cResourceManager.LoadString(cGlobal.cLRegisteredMonthsDesc));
                textWriter.WriteElementString(cGlobal.cLLicencesUsedDesc, cResourceManager.LoadString(cGlobal.cLLicencesUsedDesc));
                textWriter.WriteElementString(cGlobal.cLActiveFromDesc, cResourceManager.LoadString(cGlobal.cLActiveFromDesc));
                textWriter.WriteElementString(cGlobal.cLActiveToDesc, cResourceManager.LoadString(cGlobal.cLActiveToDesc));
                textWriter.WriteElementString(cGlobal.cLEmailAddressDesc, cResourceManager.LoadString(cGlobal.cLEmailAddressDesc));
                textWriter.WriteElementString(cGlobal.cLVistLinkDesc, string.Empty);
                textWriter.WriteEndElement();/* ProductDetails - Ends Here*/

                cLastScanLogDetails LogDetails;
                // Summary figures come from the scan settings' last log, independent of the list
                // passed in.
                LogDetails = cGlobal.oScanSettings.ShowLastScanLogDetails();
                textWriter.WriteStartElement("LastScanLogDetails"); /* Last Scan Log Details - Starts Here*/
                // Write Details of the Last Item
                textWriter.WriteElementString("LogDate", DateTime.Now.ToString());
                textWriter.WriteElementString("ProductKey", m_KeyNumber);
                textWriter.WriteElementString("ProductActive", (cGlobal.cRegDetails.IsRegistered == false ? true : false).ToString());
                textWriter.WriteElementString("ScanningPlatform", regkey);
                textWriter.WriteElementString("ScanType", cGlobal.oScanParams.ScanType.ToString());
                textWriter.WriteElementString("OSVersion", string.Format("{0} {1} Bit and {2}", OSInfo.Name, (cWin32APIs.GetPlatform() == cEnums.Platform.X64) ? "64" : "32", Environment.OSVersion.VersionString));
                textWriter.WriteElementString("DatabaseVersion", cGlobal.DATABASE_VERSION.ToString());
                textWriter.WriteElementString("TimeElapsed", LogDetails.TimeElapsed);
                textWriter.WriteElementString("TotalObjectsScanned", LogDetails.ObjectScanned.ToString());
                textWriter.WriteElementString("TotalDetections", LogDetails.FoundItem.ToString());
                textWriter.WriteElementString("CurrentSystemLanguage", CultureInfo.CurrentCulture.EnglishName);
                textWriter.WriteElementString("CoreEngineVersion", cGlobal.GetApplicationVersion());
                textWriter.WriteEndElement();/* Last Scan Log Details - Ends Here*/
                textWriter.WriteStartElement("ProductAttribution"); /* Product Attribution - Starts Here*/
                textWriter.WriteElementString("Company", cGlobal.GetCompanyName());
                textWriter.WriteElementString("ProductName", cGlobal.GetProductNameFromDesc());
                textWriter.WriteElementString("Copyright", cGlobal.GetCopyrightDetails());
                textWriter.WriteEndElement();/* Product Attribution - Ends Here*/
                foreach (cLastScanLogDetails FileinTemp in DtLogFileName)
                {
                    XmlDocument x = new XmlDocument();
                    x.Load(FileinTemp.LogPath);
                    foreach (XmlNode t in x.GetElementsByTagName("Category"))
                    {
                        try
                        {
                            // Each Category value is replaced by the Key of its dCategoryStrings
                            // entry; an unknown category throws, is logged, and keeps its original
                            // text.
                            t.InnerXml = cGlobal.dCategoryStrings[t.InnerXml].Key;
                        }
                        catch (Exception ex)
                        {
                            WriteToFile(string.Format("{0}.GenerateFinalLogXML() :Exception occured : {1} ", ToString(), ex.Message));
                        }
                    }
                    foreach (XmlNode t in x.GetElementsByTagName("ThreatLevel"))
                    {
                        try
                        {
                            // Enum.Parse accepts a number or an enum name, and ToString writes
                            // back the name for defined values; text that does not parse is logged
                            // and left unchanged.
                            t.InnerXml = GetThreatLevelString((cEnums.eThreatLevel)Enum.Parse(typeof(cEnums.eThreatLevel), t.InnerXml));
                        }
                        catch (Exception ex)
                        {
                            WriteToFile(string.Format("{0}.GenerateFinalLogXML() :Exception occured : {1} ", ToString(), ex.Message));
                        }
                    }
                    string m_XmlFile = x.DocumentElement.OuterXml;
                    x = null;
                    textWriter.WriteStartElement("FullScanLog"); /* Full Scan Log*/
                    textWriter.WriteAttributeString("LogDate", FileinTemp.LastScanDate);
                    textWriter.WriteAttributeString("DBVersion", FileinTemp.DbVersion.ToString());
                    textWriter.WriteAttributeString("ScanType", FileinTemp.ObjectScanned.ToString());
                    textWriter.WriteAttributeString("TimeTaken", FileinTemp.TimeElapsed);
                    // WriteRaw inserts the loaded root element as markup, so it becomes a child
                    // element rather than escaped text.
                    textWriter.WriteRaw(m_XmlFile);
                    textWriter.WriteEndElement(); /* Full Scan Log*/
                }
                textWriter.WriteEndElement(); /* LastScanReport - Ends Here*/
                textWriter.Close();
                textWriter = null;
                genStatus = true;
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("GenerateFinalLogXML : Exception occured : {0} : {1}", ToString(), ex.Message));
            }
            return genStatus;
        }
        /// <summary>
        /// Applies sXMLStylesheet to the XML file and writes the output next to it with an .html
        /// extension unless sDestHTMLPath is given. Returns the output path, or null after logging
        /// a failure.
        /// </summary>
        public string TransformXML(string sXMLLogFilePath, string sXMLStylesheet, string sDestHTMLPath = "")
        {
            try
            {
                if (string.IsNullOrEmpty(sDestHTMLPath))
                {
                    sDestHTMLPath = Path.ChangeExtension(sXMLLogFilePath, "html");
                }
                XmlUrlResolver resolver = new XmlUrlResolver();
                // The resolver carries the current user's default credentials for any external
                // resources the stylesheet or document loads.
                resolver.Credentials = CredentialCache.DefaultCredentials;
                XslTransform xslTransdoc = new XslTransform();
                xslTransdoc.Load(sXMLStylesheet, resolver);
                xslTransdoc.Transform(sXMLLogFilePath, sDestHTMLPath, resolver);
                return sDestHTMLPath;
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured in TransformXML {1} ", this, ex.Message));
                return null;
            }
        }

        /// <summary>
        /// Deletes each child folder separately so one locked folder is logged on its own, then
        /// deletes the root recursively; if anything is still locked, that final delete throws and
        /// is logged.
        /// </summary>
        public void ClearTempDir()
        {
            try
            {
                string dir = getTempExtractionPath();
                if (Directory.Exists(dir))
                {
                    Directory.GetDirectories(dir).ToList().ForEach(x => DeleteDirectory(x));
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Failed to delete temp directory exception : {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// Logs and swallows its own failure so ClearTempDir continues with the next folder.
        /// </summary>
        private void DeleteDirectory(string sDirPath)
        {
            try
            {
                Directory.Delete(sDirPath, true);
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured while cleaning temp directory {1} ", this, ex.Message));
            }
        }

        /// <summary>
        /// True from version 6.2 upwards: any Major above 6, otherwise Major 6 with Minor 2 or
        /// more. Version 6.1 gives false, and 6.3 gives true.
        /// </summary>
        public bool IsWindows8OrAbove()
        {
            if (System.Environment.OSVersion.Version.Major > 6) return true;
            if (System.Environment.OSVersion.Version.Major > 5 && System.Environment.OSVersion.Version.Minor >= 2) return true;
            return false;
        }

        /// <summary>
        /// Matches versions 5.1 and 5.2; 5.0 and every 6.x version give false.
        /// </summary>
        public bool IsWindowsXP()
        {
            if (System.Environment.OSVersion.Version.Major == 5 && System.Environment.OSVersion.Version.Minor >= 1) return true;
            return false;
        }
        ///<summary>
        /// Return true if path is folder, false if file or if path is invalid    
        /// </summary> 
        public bool IsFolder(string path)
        {
            try
            {
                FileAttributes fa = System.IO.File.GetAttributes(path);
                return (fa & FileAttributes.Directory) == FileAttributes.Directory;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Lists browser cache and cookie locations under local application data: three fixed
        /// WebCache files and, through PackageSubDir_GetEdgeCookies, three cookie paths under each
        /// matching package folder. Paths are listed whether or not they exist.
        /// </summary>
        public List<string> Get_EDGE_CookiePath()
        {
            List<string> oLstEdgePath = null;
            try
            {
                oLstEdgePath = new List<string>();
                string sLocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                oLstEdgePath.Add(Path.Combine(sLocalAppData, @"Microsoft\Windows\WebCache\WebCacheV01.dat"));
                oLstEdgePath.Add(Path.Combine(sLocalAppData, @"Microsoft\Windows\WebCache\WebCacheV24.dat"));
                oLstEdgePath.Add(Path.Combine(sLocalAppData, @"Microsoft\Windows\WebCache\WebCacheV16.dat"));
                string sPackagesFolder = Path.Combine(sLocalAppData, @"Packages");
                string[] sPackageSubdir = { "Microsoft.MicrosoftEdge_8wekyb3d8bbwe\\AC\\MicrosoftEdge\\Cookies\\Low\\" + "Cookies", "Microsoft.MicrosoftEdge_8wekyb3d8bbwe\\AC\\#!123\\MicrosoftEdge\\Cookies\\DAT", "Microsoft.MicrosoftEdge_8wekyb3d8bbwe\\AC\\#!001\\MicrosoftEdge\\Cookies\\Low\\Cookies" };
                PackageSubDir_GetEdgeCookies(sPackagesFolder, ref oLstEdgePath, sPackageSubdir);
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured inside Get_EDGE_CookiePath() Exception : {1}", this, ex.Message));
            }
            return oLstEdgePath;
        }

        private void PackageSubDir_GetEdgeCookies(string sPackagesFolder, ref List<string> oLstEdgePath, string[] sPackageSubdir)
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(sPackagesFolder);
                // Only package folders whose names start with the given prefix are used; if the
                // Packages folder is missing, the error is logged and the three fixed entries
                // remain.
                foreach (var dir in dirInfo.GetDirectories().Where(item=>Convert.ToString(item).StartsWith("Microsoft.MicrosoftEdge")))
                {
                    foreach (string pName in sPackageSubdir)
                    {
                        oLstEdgePath.Add(Path.Combine(sPackagesFolder, string.Format("{0}\\{1}",dir,pName)));
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured inside PackageSubDir_GetEdgeCookies() {1}",this,ex.Message));
            }
        }

        /// <summary>
        /// True when the Task Scheduler has a task with this name; errors, such as an unavailable
        /// service, give false.
        /// </summary>
        public bool IsTaskExists(string nTaskName)
        {
            bool isTaskExist = false;
            try
            {
                if (new TaskService().GetTask(nTaskName) != null)
                {
                    isTaskExist = true;
                }
                else
                    isTaskExist = false;
                return isTaskExist;
            }
            catch (Exception ex)
            {
                isTaskExist = false;
                WriteToFile(string.Format("{0} Exception occured inside create delay schedule {1}", this, ex.Message));
                return isTaskExist;
            }
        }

        /// <summary>
        /// Registers a one-time task that starts the application with sLaunchParam about nDelaySec
        /// seconds from now. If the Schedule service is not running, it is started with a 500 ms
        /// wait; if that fails, the method returns without creating anything.
        /// </summary>
        public void SetDelaySchedular(string sLaunchParam, int nDelaySec)
        {
            if (cTaskScheduler.GetSchedulerServiceStatus() != ServiceControllerStatus.Running)
            {
                if (!StartService("Schedule", 500))
                {
                    return;
                }
            }
            TaskService ts = new TaskService();
            string m_TaskName = string.Empty;
            try
            {
                DateTimePicker dpDate = new DateTimePicker();
                DateTimePicker dpTime = new DateTimePicker();
                dpTime.CustomFormat = "HH:mm:ss";
                dpDate.CustomFormat = "d/M/yyyy";
                m_TaskName = cGlobal.MP_Depay_SCHEDULE_NAME;
                // New pickers hold the current local time, so combining their date and time parts
                // gives now to the second; with nDelaySec 60, the trigger is set one minute ahead.
                DateTime combinedDateTime =
                                  new DateTime(dpDate.Value.Year, dpDate.Value.Month, dpDate.Value.Day,
                                               dpTime.Value.Hour, dpTime.Value.Minute, dpTime.Value.Second);

                TaskDefinition td = ts.NewTask();
                td.RegistrationInfo.Author = Environment.UserName;
                td.RegistrationInfo.Description = m_TaskName;
                td.Principal.LogonType = (TaskLogonType.InteractiveToken); // Just run whenever user is logged on

                //in seconds
                cTaskScheduler oTaskScheduler = new cTaskScheduler();
                cTaskScheduler.timePicker = DateTime.Now.AddSeconds(nDelaySec);
                cTaskScheduler.TriggerSettings oTriggerSettings = new cTaskScheduler.TriggerSettings();

                combinedDateTime = combinedDateTime.AddSeconds(nDelaySec);
                oTriggerSettings.OneTimeOnly.Active = true;
                oTriggerSettings.OneTimeOnly.Date = combinedDateTime;
                oTriggerSettings.b_Daily = false;
                oTriggerSettings.b_Weekly = false;
                oTriggerSettings.b_Once = true;
                oTriggerSettings.b_NoTask = false;
                td.Principal.LogonType = (TaskLogonType.InteractiveToken); // Just run whenever user is logged on
                if (Environment.OSVersion.Version.Major > 5)
                {
                    // The highest run level is requested only when the major OS version is above
                    // 5.
                    td.Principal.RunLevel = TaskRunLevel.Highest; // Need elevated rights
                }

                // The executable action is added and the task registered only when CreateSchedule
                // accepts the trigger settings; otherwise nothing is saved.
                if (oTaskScheduler.CreateSchedule(ref oTriggerSettings, ref td, false))
                {
                    string m_ProgramPath = cGlobal.GetApplicationExecutable();
                    string m_TaskArgs = sLaunchParam;
                    string m_TaskName2 = m_TaskName;

                    td.Actions.Add(new ExecAction(m_ProgramPath, m_TaskArgs, null));
                    string sScheduleName = m_TaskName2;
                    // Encoding the name to UTF-16 and decoding it back returns the same string.
                    byte[] ar = Encoding.Unicode.GetBytes(sScheduleName.ToCharArray());
                    string encodedScheduleName = Encoding.Unicode.GetString(ar);
                    ts.RootFolder.RegisterTaskDefinition(encodedScheduleName, td);
                    Microsoft.Win32.TaskScheduler.Task o = ts.RootFolder.Tasks[m_TaskName];
                }
                dpTime = null;
                dpDate = null;
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured inside create delay schedule {1}", this, ex.Message));
            }
            finally
            {
                // TaskService is disposed in every case, including when the trigger setup throws.
                ts.Dispose();
                ts = null;
            }
            return;
        }


        /// <summary>
        /// Starts a service, first allowing it to be started on demand
        /// if it is disabled
        /// </summary>
        /// <param name="serviceName">Short name of the service</param>
        /// <param name="timeoutMilliseconds">how long to wait for each status check</param>
        /// <returns>true if the service was started, false otherwise</returns>
        public bool StartService(string serviceName, int timeoutMilliseconds)
        {
            bool m_retVal = false;
            try
            {
                //First - check if the service disabled
                RegistryKey mp_srvKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\services\" + serviceName, true);
                // Opening the key with write access needs administrative rights; if that throws,
                // the method logs and returns false without trying to start the service.
                if (mp_srvKey != null)
                {
                    // sc.exe runs synchronously and hidden, with quotes stripped from the name so
                    // it stays one quoted argument.
                    if (Convert.ToInt32(mp_srvKey.GetValue("Start")) == 4)
                    {
                        //lets change it so it can be run
                        ExecuteProcess("sc.exe", "config \"" + serviceName.Replace("\"", string.Empty) + "\" start=demand", false, true, true);
                    }
                    mp_srvKey.Close();
                }

                ServiceController svc = new ServiceController(serviceName);
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                // Start throws if the service is already running, and WaitForStatus throws when
                // the timeout passes; either case is logged and returns false.
                svc.Start();
                svc.WaitForStatus(ServiceControllerStatus.Running, timeout);
                m_retVal = true;
            }
            catch (Exception ex)
            {
                WriteToFile(string.Format("{0} Exception occured inside StartService: {1}", this, ex.Message));
            }
            return m_retVal;

        }

        /// <summary>
        /// True only when the creation date, ignoring time of day, is after today. Both values are
        /// formatted as dd MMMM yyyy and parsed back, which drops the time: a file stamped tomorrow
        /// gives true, and one stamped earlier today gives false.
        /// </summary>
        private bool CheckFileTime(DateTime dtFileCreationTime)
        {

            DateTime CurrentTime = Convert.ToDateTime(
                                DateTime.Now.ToString("dd MMMM yyyy"));

            // Set the created day ONLY (not time) to a date / time value.
            dtFileCreationTime = Convert.ToDateTime((dtFileCreationTime).ToString("dd MMMM yyyy"));

            // Returns 1 if first is greater than second. 
            //0, if both are equal and 
            //-1, if second is greater than first.
            if (DateTime.Compare(dtFileCreationTime, CurrentTime) <= 0)
            {
                return false;
            }
            return true;
        }

        #endregion
        #region PRIVATE METHODS

        #endregion
        #endregion C_UTILS_METHODS
    }
}
