/*
 * Reads and writes INI files through the ANSI kernel32 profile functions. Setting FileName detects
 * the file's encoding from its byte-order mark. ReadFromIni uses that encoding to decode the raw
 * bytes the API fills in, first checking that the key exists in the section and then reading its
 * value. GetSectionNames and GetValue wrap it and swallow any exception.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace BrowserCleaner
{

  public class cReadINI
  {
    // Fields
    private string m_FileName;
    private Encoding m_Encoding;


    [DllImport("kernel32", SetLastError = true)]
    private static extern int GetPrivateProfileString(string Section, string Key, string Default, byte[] RetVal, int Size, string Filename);

    [DllImport("kernel32.dll", SetLastError = true)]
    private static extern bool WritePrivateProfileString(string Section, string Key, string Value, string Filename);


    // Methods
    public cReadINI()
    {
      m_FileName = string.Empty;
    }

    // Properties
    public string FileName
    {
      get
      {
        return this.m_FileName;
      }
      set
      {
        this.m_FileName = value;
        if (File.Exists(this.m_FileName))
        {
          // Peek makes the reader read the start of the file and detect its byte-order mark;
          // without a mark Encoding.Default is kept. Setting a file that does not exist leaves the
          // previous encoding in place.
          StreamReader s = new StreamReader(this.m_FileName, Encoding.Default, true);
          s.Peek();
          // The ANSI API hands back the text of a UTF-16 file in the ANSI code page.
          m_Encoding = (s.CurrentEncoding is UnicodeEncoding || s.CurrentEncoding is UTF32Encoding) ? Encoding.Default : s.CurrentEncoding;
          s.Close();
          s.Dispose();
          s = null;
        }
      }
    }
    // Methods

    public string GetSectionNames()
    {
      string sSection = string.Empty;
      try
      {
        // With a null section and a null key, the API returns every section name in one string,
        // separated by null characters.
        ReadFromIni(null, null, ref sSection);
      }
      catch
      {
      }
      finally
      {
      }

      return sSection;
    }

    public bool GetValue(string sSection, string sKeyName, out string sValue)
    {
      bool bItemFound = false;
      sValue = string.Empty;
      try
      {
        bItemFound = ReadFromIni(sSection, sKeyName, ref sValue);
      }
      catch
      {
      }
      finally
      {
      }
      return bItemFound;
    }

    public bool ReadFromIni(string sSection, string sKeyName, ref string sValue)
    {
      byte[] Buffer = new byte[0x7fff];
      bool bItemFound = false;
      int iCharCount = -1;
      try
      {
        if (m_Encoding == null)
        {
          m_Encoding = Encoding.Default;
        }

        if (sKeyName != null)
        {
          // A null key returns the section's key names as null-separated text. The requested key
          // is matched against them case-insensitively before its value is read.
          iCharCount = GetPrivateProfileString(sSection, null, string.Empty, Buffer, 0x7fff, m_FileName);
          if (iCharCount > 0)
          {
            foreach (string sSectionName in m_Encoding.GetString(Buffer, 0, iCharCount).TrimEnd(new char[1]).Split(new char[1]))
            {
              if (sSectionName.ToLower() == sKeyName.ToLower())
              {
                bItemFound = true;
              }
            }
          }
        }
        else
        {
          // With no key name, the listing itself is the wanted value, so the second call runs
          // unconditionally.
          bItemFound = true;
        }

        if (bItemFound)
        {
          iCharCount = GetPrivateProfileString(sSection, sKeyName, string.Empty, Buffer, 0x7fff, m_FileName);
          if (iCharCount > 0)
          {
            // Trailing nulls are trimmed. A key that is found but has an empty value leaves sValue
            // as it was passed in and still returns true.
            sValue = m_Encoding.GetString(Buffer, 0, iCharCount).TrimEnd(new char[1]);
          }
        }
      }
      catch
      {
      }
      finally
      {
      }
      return bItemFound;
    }

    public bool SetValue(string sSection, string sKeyName, string sValue)
    {
      bool flag = false;
      try
      {
        // In the Win32 profile API, a null key deletes the whole section and a null value deletes
        // the key.
        flag = WritePrivateProfileString(sSection, sKeyName, sValue, m_FileName);
      }
      catch (Exception)
      {
      }
      return flag;
    }
  }
}
