using System;
using System.IO;
using System.Linq;
using ScanEngine.Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings issue: INI files, settings database, scan history, language strings,
    /// scheduled tasks and the single-instance guard, through the program's own classes.
    /// </summary>
    public class SettingsTests : IDisposable
    {
        private readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "SettingsTests_" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            Directory.CreateDirectory(m_sTemp);
        }

        public void Dispose()
        {
            Directory.Delete(m_sTemp, true);
        }

        // The INI rules every INI job rests on (kernel32 functions, mapped to the native stand-in).
        [Fact]
        public void IniFile_WritesReadsListsAndDeletes_AsWindowsDoes()
        {
            var oIni = new cIniFile(Path.Combine(m_sTemp, "t.ini"));
            oIni.IniWriteValue("Update", "URL", "http://localhost:8080/a");
            oIni.IniWriteValue("Update", "DBCount", " 2 ");
            oIni.IniWriteValue("DB0", "Version0", "\"7\"");

            Assert.Equal("http://localhost:8080/a", oIni.IniReadValue("UPDATE", "url"));
            Assert.Equal("2", oIni.IniReadValue("Update", "DBCount"));
            Assert.Equal("7", oIni.IniReadValue("DB0", "Version0"));
            Assert.Equal("", oIni.IniReadValue("Update", "Missing"));
            Assert.Equal(new[] { "Update", "DB0" }, oIni.GetSectionNames());
            Assert.Equal(new[] { "URL", "DBCount" }, oIni.IniReadSections("update"));
            Assert.Equal("7", oIni.GetSectionValues("DB0")["Version0"]);

            oIni.IniWriteValue("Update", "URL", null);
            Assert.Equal(new[] { "DBCount" }, oIni.GetSectionKeys("Update"));
            oIni.IniWriteValue("DB0", null, null);
            Assert.Equal(new[] { "Update" }, oIni.GetSectionNames());
        }

        [Fact]
        public void IniFile_MissingFileOrSection_GivesNothing()
        {
            var oIni = new cIniFile(Path.Combine(m_sTemp, "none.ini"));
            Assert.Equal("", oIni.IniReadValue("LANG", "KEY"));
            Assert.Empty(oIni.GetSectionNames());
            Assert.Empty(oIni.GetSectionValuesAsList("LANG"));
            Assert.Empty(oIni.GetSectionValuesAsList(null));
        }
    }
}
