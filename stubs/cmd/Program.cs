// Stands in for the Windows command processor cmd.exe as the quarantine starts it (by name, from
// the current directory): "/C reg export "KEY" "FILE" /Y" and "/c reg import "FILE"", acting on the
// registry (Mono keeps it in files). Built a second time as reg.exe (stubs/reg), it stands in for
// reg.exe as the browser add-on manager starts it (by name, from the current directory):
// "export "KEY" "FILE"" and "import "FILE"". An export writes the key and everything below it as
// a registry script in UTF-16 with its byte-order mark, as reg.exe does; an import reads such a
// script (several may follow one another in a file) and writes its keys and values. A file
// that does not start with the script header is refused. Exit code 0 on success, 1 otherwise.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

static class Program
{
    const string HEADER = "Windows Registry Editor Version 5.00";

    static int Main(string[] args)
    {
        try
        {
            string[] arrArgs = args.SkipWhile(a => a.StartsWith("/") || a.Equals("reg", StringComparison.OrdinalIgnoreCase)).ToArray();
            if (arrArgs.Length >= 3 && arrArgs[0].Equals("export", StringComparison.OrdinalIgnoreCase))
                return Export(arrArgs[1], arrArgs[2]);
            if (arrArgs.Length >= 2 && arrArgs[0].Equals("import", StringComparison.OrdinalIgnoreCase))
                return Import(arrArgs[1]);
            Console.Error.WriteLine("Only reg export and reg import are known here.");
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("ERROR: " + ex.Message);
        }
        return 1;
    }

    static RegistryKey Hive(string sName)
    {
        switch (sName.ToUpperInvariant())
        {
            case "HKEY_CURRENT_USER": case "HKCU": return Registry.CurrentUser;
            case "HKEY_LOCAL_MACHINE": case "HKLM": return Registry.LocalMachine;
            case "HKEY_CLASSES_ROOT": case "HKCR": return Registry.ClassesRoot;
            case "HKEY_USERS": case "HKU": return Registry.Users;
            case "HKEY_CURRENT_CONFIG": case "HKCC": return Registry.CurrentConfig;
        }
        throw new ArgumentException("Unknown hive: " + sName);
    }

    static int Export(string sKey, string sFile)
    {
        int nSlash = sKey.IndexOf('\\');
        using (RegistryKey oKey = Hive(nSlash < 0 ? sKey : sKey.Substring(0, nSlash)).OpenSubKey(nSlash < 0 ? string.Empty : sKey.Substring(nSlash + 1)))
        {
            if (oKey == null)
            {
                Console.Error.WriteLine("ERROR: The system was unable to find the specified registry key or value.");
                return 1;
            }
            StringBuilder sb = new StringBuilder(HEADER + "\r\n\r\n");
            Write(sb, oKey, sKey);
            File.WriteAllText(sFile, sb.ToString(), Encoding.Unicode);
        }
        return 0;
    }

    static void Write(StringBuilder sb, RegistryKey oKey, string sPath)
    {
        sb.Append("[" + sPath + "]\r\n");
        foreach (string sName in oKey.GetValueNames())
        {
            object oValue = oKey.GetValue(sName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
            string sLeft = sName.Length == 0 ? "@" : Quote(sName);
            switch (oKey.GetValueKind(sName))
            {
                case RegistryValueKind.DWord:
                    sb.AppendFormat("{0}=dword:{1:x8}\r\n", sLeft, unchecked((uint)(int)oValue));
                    break;
                case RegistryValueKind.String:
                    sb.AppendFormat("{0}={1}\r\n", sLeft, Quote((string)oValue));
                    break;
                default:
                    byte[] arrBytes = oValue as byte[] ?? Encoding.Unicode.GetBytes(oValue is string[] ? string.Join("\0", (string[])oValue) + "\0\0" : Convert.ToString(oValue) + "\0");
                    string sType = oKey.GetValueKind(sName) == RegistryValueKind.Binary ? "hex" : oKey.GetValueKind(sName) == RegistryValueKind.MultiString ? "hex(7)" : oKey.GetValueKind(sName) == RegistryValueKind.QWord ? "hex(b)" : "hex(2)";
                    if (oValue is long)
                        arrBytes = BitConverter.GetBytes((long)oValue);
                    sb.AppendFormat("{0}={1}:{2}\r\n", sLeft, sType, string.Join(",", arrBytes.Select(b => b.ToString("x2"))));
                    break;
            }
        }
        sb.Append("\r\n");
        foreach (string sSub in oKey.GetSubKeyNames())
            using (RegistryKey oSub = oKey.OpenSubKey(sSub))
                Write(sb, oSub, sPath + "\\" + sSub);
    }

    static string Quote(string s)
    {
        return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }

    static string Unquote(string s)
    {
        return Regex.Replace(s.Substring(1, s.Length - 2), @"\\(.)", "$1");
    }

    static int Import(string sFile)
    {
        string sText = File.ReadAllText(sFile);
        if (!sText.TrimStart('\uFEFF').StartsWith(HEADER))
        {
            Console.Error.WriteLine("ERROR: Error accessing the registry.");
            return 1;
        }
        RegistryKey oKey = null;
        try
        {
            foreach (string sRaw in sText.Replace("\uFEFF", string.Empty).Split('\n'))
            {
                string sLine = sRaw.TrimEnd('\r');
                if (sLine.StartsWith("[") && sLine.EndsWith("]"))
                {
                    oKey?.Close();
                    string sPath = sLine.Substring(1, sLine.Length - 2);
                    int nSlash = sPath.IndexOf('\\');
                    oKey = nSlash < 0 ? Hive(sPath) : Hive(sPath.Substring(0, nSlash)).CreateSubKey(sPath.Substring(nSlash + 1));
                    continue;
                }
                Match m = Regex.Match(sLine, "^(@|\"(?:[^\"\\\\]|\\\\.)*\")=(.*)$");
                if (oKey == null || !m.Success)
                    continue;
                string sName = m.Groups[1].Value == "@" ? string.Empty : Unquote(m.Groups[1].Value);
                string sData = m.Groups[2].Value;
                if (sData.StartsWith("\""))
                    oKey.SetValue(sName, Unquote(sData), RegistryValueKind.String);
                else if (sData.StartsWith("dword:"))
                    oKey.SetValue(sName, unchecked((int)uint.Parse(sData.Substring(6), NumberStyles.HexNumber)), RegistryValueKind.DWord);
                else if (sData.StartsWith("hex"))
                {
                    string sType = sData.Substring(0, sData.IndexOf(':'));
                    byte[] arrBytes = sData.Substring(sType.Length + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => byte.Parse(x.Trim(), NumberStyles.HexNumber)).ToArray();
                    if (sType == "hex(7)")
                        oKey.SetValue(sName, Encoding.Unicode.GetString(arrBytes).TrimEnd('\0').Split('\0'), RegistryValueKind.MultiString);
                    else if (sType == "hex(2)")
                        oKey.SetValue(sName, Encoding.Unicode.GetString(arrBytes).TrimEnd('\0'), RegistryValueKind.ExpandString);
                    else if (sType == "hex(b)")
                        oKey.SetValue(sName, BitConverter.ToInt64(arrBytes, 0), RegistryValueKind.QWord);
                    else
                        oKey.SetValue(sName, arrBytes, RegistryValueKind.Binary);
                }
            }
        }
        finally
        {
            oKey?.Close();
        }
        return 0;
    }
}
