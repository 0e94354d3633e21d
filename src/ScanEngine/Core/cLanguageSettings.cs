using System;
using System.Drawing;

namespace ScanEngine.Core
{
    /// <summary>
    /// One interface language: its code and abbreviation, the name shown, the INI file of its
    /// strings, the image name the HTML pages use, the reduced font size, its id
    /// (cEnums.LanguageIdentifier), its flag and the format of the shield-page error log line.
    /// </summary>
    public class cLanguageSettings
    {
        public string Code { get; set; }
        public string NameAbbv { get; set; }
        public string DisplayName { get; set; }
        public string IniName { get; set; }
        public string HTMLImageName { get; set; }
        public int ReduceFontSize { get; set; }
        public int LangIdentifier { get; set; }
        public Image LangFlag { get; set; }
        public string Shield_WB_Error { get; set; }

        public cLanguageSettings(string sCode, string sNameAbbv, string sDisplayName, string sIniName, string sHTMLImageName,
            int nReduceFontSize, int nLangIdentifier, Image oLangFlag, string sShield_WB_Error)
        {
            Code = sCode;
            NameAbbv = sNameAbbv;
            DisplayName = sDisplayName;
            IniName = sIniName;
            HTMLImageName = sHTMLImageName;
            ReduceFontSize = nReduceFontSize;
            LangIdentifier = nLangIdentifier;
            LangFlag = oLangFlag;
            Shield_WB_Error = sShield_WB_Error;
        }
    }
}
