/*
 * Reads and writes INI files through the kernel32 private-profile functions, each call aimed at
 * the file in the shared path field. Single values go through the StringBuilder-based wrappers.
 * Bulk reads allocate a large unmanaged UTF-16 buffer, let the native call fill it with
 * null-separated strings, and pass the character count to PtrToStringArray to split it.
 * GetSectionValuesAsList parses a section into pairs, and GetSectionValues and GetSectionKeys
 * build on it. The bulk readers swallow exceptions and return empty results.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace ScanEngine.Utils
{
	/// <summary>
	/// This class encapsulates access to Windows native INI file parsing API.
	/// </summary>
	public class cIniFile
	{
		[DllImport("kernel32", CharSet = CharSet.Unicode),
		System.Security.SuppressUnmanagedCodeSecurity]
		private static extern long WritePrivateProfileString(
			string Section,
			string Key,
			string Value,
			string FilePath);

		[DllImport("kernel32", CharSet = CharSet.Unicode)]
		private static extern int GetPrivateProfileString(
			string Section,
			string Key,
			string Default,
			StringBuilder RetVal,
			int Size,
			string FilePath);

		/// <summary>
		/// Maximum allowed INI section size.
		/// </summary>
		public const Int32 MaxSectionSize = 2097152;
		/// <summary>
		/// Maximum allowed INI section entry value size.
		/// </summary>
		public const Int32 MaxValueSize = 16384;


        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		public static extern Int32 GetPrivateProfileString(
			String lpAppName,
			String lpKeyName,
			String lpDefault,
			IntPtr lpReturnedString,
			UInt32 nSize,
			String lpFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		public static extern Int32 GetPrivateProfileSectionNames(
			IntPtr lpszReturnBuffer,
			UInt32 nSize,
			String lpFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		public static extern Int32 GetPrivateProfileSection(
			String lpAppName,
			IntPtr lpReturnedString,
			UInt32 nSize,
			String lpFileName);

		/// <summary>
		/// Storage shared with the Path property. The parameterless constructor leaves it null
		/// until one of them is set.
		/// </summary>
		public string path;

		public string Path
		{
			get => path;
			set => path = value;
		}

		public cIniFile(string INIPath)
		{

			path = INIPath;
		}

		public cIniFile()
		{
		}

		public void IniWriteValue(string Section, string Key, string Value)
		{
			WritePrivateProfileString(Section, Key, Value, path);
		}

		/// <summary>
		/// Asks for at most MaxValueSize - 1 characters, with an empty default, so a missing key or
		/// section yields an empty string. Surrounding whitespace is trimmed from the result.
		/// </summary>
		public string IniReadValue(string Section, string Key)
		{
			var RetVal = new StringBuilder(MaxValueSize);
			GetPrivateProfileString(Section, Key, "", RetVal, MaxValueSize - 1, path);
			return RetVal.ToString().Trim();
		}

		/// <summary>
		/// With a null key the native call returns every key name in the given section, so this
		/// returns that section's key names, not section names. Any exception gives an empty array.
		/// </summary>
		public string[] IniReadSections(string sectionName)
		{
			var nRead = 0;
			var sections = (new string[0]);

			try
			{
                IntPtr pMem = Marshal.AllocCoTaskMem(MaxSectionSize * sizeof(char));
				try
				{
					nRead = GetPrivateProfileString(
						  sectionName,
						  null,
						  null,
						  pMem,
						  Convert.ToUInt32(MaxSectionSize - 1),
						  this.path);
					sections = PtrToStringArray(pMem, nRead);
				}
				finally
				{
					Marshal.FreeCoTaskMem(pMem);
				}
			}
			catch (Exception)
			{
			}
			return sections;
		}

		/// <summary>
		/// nChars is the count the native call reported, which excludes the final terminator.
		/// Reading one character fewer drops the separator after the last string, so Split gives no
		/// trailing empty entry. Example: "a\0b\0\0" with nChars 4 reads "a\0b" and gives
		/// ["a","b"]. An nChars of 0 gives an empty array.
		/// </summary>
		private static string[] PtrToStringArray(IntPtr pMem, int nChars)
		{
			string[] strReturn;
			if (nChars == 0)
			{
				strReturn = new string[0];
			}
			else {
				strReturn = Marshal.PtrToStringUni(pMem, nChars - 1).Split('\0');
			}
			return strReturn;
		}

		/// <summary>
		/// Returns every section name in the file, or an empty array on failure. The buffer is
		/// freed in both cases.
		/// </summary>
		public string[] GetSectionNames()  {
			string[] sectionNames = new string[0];
			IntPtr pMem = Marshal.AllocCoTaskMem(MaxSectionSize * sizeof(char));
			try
			{
				// The size is given in characters, and the buffer holds MaxSectionSize UTF-16
				// characters, which matches the count passed here.
				int nRead = GetPrivateProfileSectionNames(pMem, 2 * 1048576, this.path);
				sectionNames = PtrToStringArray(pMem, nRead);
			}
			catch (Exception)
			{
			}
			finally
			{
				Marshal.FreeCoTaskMem(pMem);
			}
			return sectionNames;
		}

		/// <summary>
		/// Each line is split at the first '=', so any later '=' stays in the value. One leading
		/// and one trailing quote are stripped independently, so "x" and "x both become x. A line
		/// without '=' becomes a key with an empty value. Entries keep file order and duplicates
		/// are kept. A null name throws, is caught, and gives an empty list.
		/// </summary>
		public List<KeyValuePair<string, string>> GetSectionValuesAsList(string sectionName)
		{
			List<KeyValuePair<string, string>> ret = new List<KeyValuePair<string, string>>();

			string[] sectionValues = new string[0]; // Note that you must not call GetPrivateProfileSection()
												   // with lpszSection = NULL -- it may freeze!
			try  {
				if (sectionName == null)  {
					throw new ArgumentNullException("sectionName");
				}
				IntPtr pMem = Marshal.AllocCoTaskMem(MaxSectionSize * sizeof(char));
				try
				{
					int nRead = GetPrivateProfileSection(sectionName, pMem, 2 * 1048576, this.path);
					sectionValues = PtrToStringArray(pMem, nRead);
					Marshal.FreeCoTaskMem(pMem);
				}
				catch (Exception)
				{
					Marshal.FreeCoTaskMem(pMem);
				}

				ret = new List<KeyValuePair<string, string>>(sectionValues.Length);

				for (int i = 0; i < sectionValues.Length; i++)  {
					int delimiter = sectionValues[i].IndexOf('=');
					if (delimiter != -1)  {
						string key = sectionValues[i].Substring(0, delimiter);
						string value = sectionValues[i].Substring(delimiter + 1, sectionValues[i].Length - delimiter - 1);

						// remove surrounding quotes (")
						if (value.StartsWith("\""))  {
							value = value.Substring(1);
						}

                        if (value.EndsWith("\"")) {
							value = value.Substring(0, value.Length - 1);
						}

						ret.Add(new KeyValuePair<string, string>(key, value));
					}
					else // only keys
					{
						string key = sectionValues[i];
						string value = "";
						ret.Add(new KeyValuePair<string, string>(key, value));
					}
				}
			}
			catch (Exception)
			{
			}
			return ret;
		}

		/// <summary>
		/// Keeps the first value for each key and drops later duplicates. Keys compare
		/// case-sensitively under the default comparer.
		/// </summary>
		public Dictionary<string, string> GetSectionValues(string sectionName)
		{
			List<KeyValuePair<string, string>> list = GetSectionValuesAsList(sectionName);
			Dictionary<string, string> dic = new Dictionary<string, string>(list.Count);
			foreach (KeyValuePair<string, string> pair in list)  {
				if (!dic.ContainsKey(pair.Key))  {
					dic.Add(pair.Key, pair.Value);
				}
			}
			return dic;
		}

		/// <summary>
		/// Returns the distinct keys in file order, first occurrence winning. The dictionary only
		/// detects repeats.
		/// </summary>
		public List<string> GetSectionKeys(string sectionName)
		{
			List<string> keys = new List<string>();
			List<KeyValuePair<string, string>> list = GetSectionValuesAsList(sectionName);
			Dictionary<string, string> dic = new Dictionary<string, string>(list.Count);
			foreach (KeyValuePair<string, string> pair in list)  {
				if (!dic.ContainsKey(pair.Key))  {
					dic.Add(pair.Key, pair.Value);
					keys.Add(pair.Key);
				}
			}
			dic.Clear();
			return keys;
		}
	}
}
