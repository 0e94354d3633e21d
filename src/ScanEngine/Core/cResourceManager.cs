/*
 * Loads interface text and category data from INI files beside the executable into shared
 * dictionaries on cGlobal, and builds or fills per-language INI files under Xml\Language. Each
 * instance is bound to one language INI when it is constructed: English.ini by default, or the
 * file named by cLanguageSettings. LoadStringsFromIni merges that INI into cGlobal.dResStrings
 * under upper-cased keys, and LoadString later reads the dictionary and fills in placeholders. The
 * generator methods take the "LANG" section of the bound INI as their key list and copy matching
 * translations from each language's own INI into target files through IniWriteValue.
 */
using ScanEngine.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ScanEngine.Core
{
    public class cResourceManager
    {
        private CUtils utils;
        /// <summary>
        /// The bound INI that every instance method reads. A constructor sets it once, as a file
        /// name under Application.StartupPath.
        /// </summary>
        private cIniFile languageIni;
        /// <summary>
        /// Static, so every instance and every ShiftString call adds to the same dictionary.
        /// </summary>
        private static Dictionary<string, string> dRes = new Dictionary<string, string>();


        public cResourceManager()
        {
            this.utils = new CUtils();
            this.languageIni = new cIniFile(Path.Combine(Application.StartupPath, "English.ini"));
        }

        public cResourceManager(cLanguageSettings oLanguageSettings)
        {
            this.utils = new CUtils();
            // IniName is joined to the startup folder, so it is a file name or a relative path.
            this.languageIni = new cIniFile(Path.Combine(Application.StartupPath, oLanguageSettings.IniName));
        }

        /// <summary>
        /// Merges every section of RE2.ini into dRes and keeps keys in their original case. dRes is
        /// replaced by a new dictionary once per section. There is no try/catch here, so any
        /// exception from cIniFile or ToDictionary reaches the caller.
        /// </summary>
        public void ShiftString()
        {
            cIniFile iniFile = new cIniFile(Path.Combine(Application.StartupPath, "RE2.ini"));
            foreach (string sectionName in iniFile.GetSectionNames())
            {
                // Union compares whole key/value pairs, so a key found again with a different
                // value survives as two pairs; the second GroupBy keeps the value loaded first.
                // GroupBy with First only removes duplicate keys within one section.
                cResourceManager.dRes =
                    ((IEnumerable<KeyValuePair<string, string>>)cResourceManager.dRes).Union<KeyValuePair<string, string>>(((IEnumerable<IGrouping<string, KeyValuePair<string, string>>>)((IEnumerable<KeyValuePair<string, string>>)iniFile.GetSectionValuesAsList(sectionName)).GroupBy<KeyValuePair<string, string>, string>((Func<KeyValuePair<string, string>, string>)(x => x.Key))).Select<IGrouping<string, KeyValuePair<string, string>>, KeyValuePair<string, string>>((Func<IGrouping<string, KeyValuePair<string, string>>, KeyValuePair<string, string>>)(y => ((IEnumerable<KeyValuePair<string, string>>)y).First<KeyValuePair<string, string>>()))).GroupBy(item => item.Key).Select(g => g.First()).ToDictionary<KeyValuePair<string, string>, string, string>((Func<KeyValuePair<string, string>, string>)(item => item.Key), (Func<KeyValuePair<string, string>, string>)(item => item.Value));
            }
        }
        
        /// <summary>
        /// Merges every section of the bound INI into cGlobal.dResStrings, then applies the
        /// support-number override.
        /// </summary>
        public bool LoadStringsFromIni()
        {
            try
            {
                foreach (string sectionName in this.languageIni.GetSectionNames())
                {
                    // The inner try lets one failing section be skipped while the remaining
                    // sections still load.
                    try
                    {
                        // Keys are upper-cased only after Union. Example: dResStrings holds
                        // "OK"="OK" and a section has "ok"="Ok". Union keeps both pairs because
                        // they differ, both map to "OK", and ToDictionary throws. The catch below
                        // then drops that whole section and leaves dResStrings unchanged.
                        cGlobal.dResStrings = ((IEnumerable<KeyValuePair<string, string>>)cGlobal.dResStrings).Union<KeyValuePair<string, string>>(((IEnumerable<IGrouping<string, KeyValuePair<string, string>>>)((IEnumerable<KeyValuePair<string, string>>)this.languageIni.GetSectionValuesAsList(sectionName)).GroupBy<KeyValuePair<string, string>, string>((Func<KeyValuePair<string, string>, string>)(x => x.Key))).Select<IGrouping<string, KeyValuePair<string, string>>, KeyValuePair<string, string>>((Func<IGrouping<string, KeyValuePair<string, string>>, KeyValuePair<string, string>>)(y => ((IEnumerable<KeyValuePair<string, string>>)y).First<KeyValuePair<string, string>>()))).ToDictionary<KeyValuePair<string, string>, string, string>((Func<KeyValuePair<string, string>, string>)(item => item.Key.ToUpper()), (Func<KeyValuePair<string, string>, string>)(item => item.Value));
                    }
                    catch (Exception ex)
                    {
                        this.utils.WriteToFile(string.Format("Line: 110 | Name: cResourceManager.LoadStringsFromIni() | Message: {0}", ex.Message));
                    }
                }
                // A null result from the registry lookup throws on ToString, and the outer catch
                // handles it, so the override is simply skipped.
                string str = cGlobal.GetCommonAppDataRegistryValue("ASP", string.Empty).ToString();
                // Only the header key is checked. The indexer on the next lines adds
                // MAINFORM_AUTODETECT_PHONE_NUMBER if it is missing.
                if (!string.IsNullOrEmpty(str) && cGlobal.dResStrings.ContainsKey("HEADER_STANDARD_FOR_BOTH_ROW3_DECRIPTION"))
                {
                    cGlobal.dResStrings["HEADER_STANDARD_FOR_BOTH_ROW3_DECRIPTION"] = "Support: " + str;
                    cGlobal.dResStrings["MAINFORM_AUTODETECT_PHONE_NUMBER"] = str;
                }
            }
            catch (Exception ex)
            {
                this.utils.WriteToFile(string.Format("Line: 123 | Name: cResourceManager.LoadStringsFromIni() | Message: {0}", ex.Message));
            }
            // Returns true even when sections failed; failures show only in the log.
            return true;
        }

        /// <summary>
        /// Applies the same override as LoadStringsFromIni, but it also checks for a null registry
        /// value and a null dictionary. It can therefore run again after the strings are loaded.
        /// </summary>
        public static void SetPhoneNo()
        {
            object commonAppDataRegistryValue = cGlobal.GetCommonAppDataRegistryValue("ASP", string.Empty);
            if (commonAppDataRegistryValue == null)
                return;
            string str = commonAppDataRegistryValue.ToString();
            if (string.IsNullOrEmpty(str) || cGlobal.dResStrings == null || !cGlobal.dResStrings.ContainsKey("HEADER_STANDARD_FOR_BOTH_ROW3_DECRIPTION"))
                return;
            // Example: a registry value "555" gives the header "Support: 555" and the phone string
            // "555".
            cGlobal.dResStrings["HEADER_STANDARD_FOR_BOTH_ROW3_DECRIPTION"] = "Support: " + str;
            cGlobal.dResStrings["MAINFORM_AUTODETECT_PHONE_NUMBER"] = str;
        }

        /// <summary>
        /// For each RCP_*.ini file, writes into a lang_ file those LANG keys of the bound INI that
        /// the language's own INI also defines, using that INI's values.
        /// </summary>
        public void CreateOtherLanguageFROMRCP_INI()
        {
            string[] sectionNames = this.languageIni.GetSectionNames();
            Dictionary<string, string> englishStrings = new Dictionary<string, string>();
            foreach (string sectionName in sectionNames)
            {
                // Equals is ordinal and case-sensitive, so only a section named exactly "LANG"
                // supplies keys.
                if (sectionName.Equals("LANG"))
                {
                    englishStrings = (from x in englishStrings.Union((from y in this.languageIni.GetSectionValuesAsList(sectionName).GroupBy(x => x.Key)
                                              select y.First()))
                          select x).ToDictionary(item => item.Key, item => item.Value);
                }
            }
            // Xml\Language is a relative path, so it resolves against the current working
            // directory, not Application.StartupPath.
            foreach (string sourceFile in Directory.GetFiles(@"Xml\Language", "RCP_*.ini"))
            {
                Dictionary<string, string> langStrings = new Dictionary<string, string>();
                string prefix = Path.GetFileNameWithoutExtension(sourceFile);
                // IndexOf is case-sensitive. If the name has no "RCP_INI", IndexOf returns -1 and
                // Substring throws ArgumentOutOfRangeException.
                prefix = prefix.Substring(0, prefix.IndexOf("RCP_INI"));
                // First throws if no file matches the prefix. Directory.GetFiles gives no order,
                // so when several files match, which one is read is not fixed.
                cIniFile langIni = new cIniFile(Directory.GetFiles(@"Xml\Language", prefix + "*.IN*").First());
                string[] langSections = langIni.GetSectionNames();
                langStrings = new Dictionary<string, string>();

                foreach (string langSection in langSections)
                {
                    // If two sections give one key different values, Union keeps both pairs and
                    // ToDictionary throws. Nothing in this method catches that.
                    langStrings = (from x in langStrings.Union((from y in langIni.GetSectionValuesAsList(langSection).GroupBy(x => x.Key)
                                              select y.First()))
                          select x).ToDictionary(item => item.Key, item => item.Value);

                }
                Dictionary<string, string> translated = new Dictionary<string, string>();
                // All is used as a loop; the lambda always returns true, so every English key is
                // visited. Example: English {A, B} and language {A:"x", C:"y"} give {A:"x"}.
                englishStrings.All((x) => { if (langStrings.ContainsKey(x.Key)) { translated.Add(x.Key, langStrings[x.Key]); } return true; });
                // Replace is case-sensitive and replaces every "RCP_". When none is present, the
                // target path equals the source path.
                string targetFile = sourceFile.Replace("RCP_", "lang_");
                // The copy happens only when the target is missing, so an existing lang_ file
                // keeps its other entries. Only the translated keys are overwritten.
                if (!File.Exists(targetFile))
                {
                    File.Copy(sourceFile, targetFile);
                }
                foreach (KeyValuePair<string, string> entry in translated)
                {
                    cWin32APIs.IniWriteValue("LANG", entry.Key, entry.Value, targetFile);
                }
            }
        }
        /// <summary>
        /// Same procedure as the RCP_ method, applied to adu_*.ini files with the markers "ADU_INI"
        /// and "ADU_".
        /// </summary>
        public void CreateOtherLanguageFROMADU_INI()
        {
            string[] sectionNames = this.languageIni.GetSectionNames();
            Dictionary<string, string> englishStrings = new Dictionary<string, string>();
            foreach (string sectionName in sectionNames)
            {
                if (sectionName.Equals("LANG"))
                {
                    englishStrings = (from x in englishStrings.Union((from y in this.languageIni.GetSectionValuesAsList(sectionName).GroupBy(x => x.Key)
                                              select y.First()))
                          select x).ToDictionary(item => item.Key, item => item.Value);
                }
            }
            foreach (string sourceFile in Directory.GetFiles(@"Xml\Language", "adu_*.ini"))
            {
                Dictionary<string, string> langStrings = new Dictionary<string, string>();
                string prefix = Path.GetFileNameWithoutExtension(sourceFile);
                // The file search matches adu_ in any case on Windows, but IndexOf needs an
                // upper-case "ADU_INI" in the name, or Substring throws.
                prefix = prefix.Substring(0, prefix.IndexOf("ADU_INI"));
                cIniFile langIni = new cIniFile(Directory.GetFiles(@"Xml\Language", prefix + "*.IN*").First());
                string[] langSections = langIni.GetSectionNames();
                langStrings = new Dictionary<string, string>();

                foreach (string langSection in langSections)
                {
                    langStrings = (from x in langStrings.Union((from y in langIni.GetSectionValuesAsList(langSection).GroupBy(x => x.Key)
                                              select y.First()))
                          select x).ToDictionary(item => item.Key, item => item.Value);

                }
                Dictionary<string, string> translated = new Dictionary<string, string>();
                englishStrings.All((x) => { if (langStrings.ContainsKey(x.Key)) { translated.Add(x.Key, langStrings[x.Key]); } return true; });
                string targetFile = sourceFile.Replace("ADU_", "lang_");
                if (!File.Exists(targetFile))
                {
                    File.Copy(sourceFile, targetFile);
                }
                foreach (KeyValuePair<string, string> entry in translated)
                {
                    cWin32APIs.IniWriteValue("LANG", entry.Key, entry.Value, targetFile);
                }
            }
        }


        /// <summary>
        /// Same procedure as the RCP_ method for pb_*.ini files, except that keys without a
        /// translation also get the English value.
        /// </summary>
        public void CreateOtherLanguageFROMPB_INI()
        {
            string[] sectionNames = this.languageIni.GetSectionNames();
            Dictionary<string, string> englishStrings = new Dictionary<string, string>();
            foreach (string sectionName in sectionNames)
            {
                if (sectionName.Equals("LANG"))
                {
                    englishStrings = (from x in englishStrings.Union((from y in this.languageIni.GetSectionValuesAsList(sectionName).GroupBy(x => x.Key)
                                              select y.First()))
                          select x).ToDictionary(item => item.Key, item => item.Value);
                }
            }
            foreach (string sourceFile in Directory.GetFiles(@"Xml\Language", "pb_*.ini"))
            {
                Dictionary<string, string> langStrings = new Dictionary<string, string>();
                string prefix = Path.GetFileNameWithoutExtension(sourceFile);
                prefix = prefix.Substring(0, prefix.IndexOf("PB_INI"));
                cIniFile langIni = new cIniFile(Directory.GetFiles(@"Xml\Language", prefix + "*.IN*").First());
                string[] langSections = langIni.GetSectionNames();
                langStrings = new Dictionary<string, string>();

                foreach (string langSection in langSections)
                {
                    langStrings = (from x in langStrings.Union((from y in langIni.GetSectionValuesAsList(langSection).GroupBy(x => x.Key)
                                              select y.First()))
                          select x).ToDictionary(item => item.Key, item => item.Value);

                }
                Dictionary<string, string> translated = new Dictionary<string, string>();
                englishStrings.All((x) => { if (langStrings.ContainsKey(x.Key)) { translated.Add(x.Key, langStrings[x.Key]); } return true; });
                // Runs after the translated pass, so a key keeps its translation when one exists.
                // Example: English {A:"a", B:"b"} and language {A:"x"} give {A:"x", B:"b"}, so the
                // target receives every LANG key.
                englishStrings.All((x) => { if (!translated.ContainsKey(x.Key)) { translated.Add(x.Key, x.Value); } return true; });
                // Case-sensitive as well: only an upper-case "PB_" becomes "lang_".
                string targetFile = sourceFile.Replace("PB_", "lang_");
                if (!File.Exists(targetFile))
                {
                    File.Copy(sourceFile, targetFile);
                }
                foreach (KeyValuePair<string, string> entry in translated)
                {
                    cWin32APIs.IniWriteValue("LANG", entry.Key, entry.Value, targetFile);
                }
            }
        }

        /// <summary>
        /// Writes translations of the bound INI's LANG keys into every existing INI file under
        /// Xml\Language. It adds no English fallback and makes no copies.
        /// </summary>
        public void AddMissingStringFROMADU_INI()
        {
            string[] sectionNames = this.languageIni.GetSectionNames();
            Dictionary<string, string> englishStrings = new Dictionary<string, string>();
            foreach (string sectionName in sectionNames)
            {
                if (sectionName.Equals("LANG"))
                {
                    englishStrings = (from x in englishStrings.Union((from y in this.languageIni.GetSectionValuesAsList(sectionName).GroupBy(x => x.Key)
                                              select y.First()))
                          select x).ToDictionary(item => item.Key, item => item.Value);
                }
            }
            // Drops the key "ADU_INI" and any key with an empty value, so neither is written to
            // the language files.
            englishStrings = (from x in englishStrings
                  where (x.Key != "ADU_INI")
                  && (x.Value != "")
                  select x).ToDictionary(x => x.Key, x => x.Value);
            // The "*.ini" pattern matches every language file, including lang_, RCP_, adu_ and pb_
            // files.
            foreach (string targetFile in Directory.GetFiles(@"Xml\Language", "*.ini"))
            {
                Dictionary<string, string> langStrings = new Dictionary<string, string>();
                string prefix = Path.GetFileNameWithoutExtension(targetFile);
                // The prefix is the file name up to the first underscore; a name with no
                // underscore makes Substring throw. Example: "fr_main" gives "fr", and the source
                // becomes the first "fr*.IN*" file.
                prefix = prefix.Substring(0, prefix.IndexOf("_"));
                cIniFile langIni = new cIniFile(Directory.GetFiles(@"Xml\Language", prefix + "*.IN*").First());
                string[] langSections = langIni.GetSectionNames();
                langStrings = new Dictionary<string, string>();

                foreach (string langSection in langSections)
                {
                    langStrings = (from x in langStrings.Union((from y in langIni.GetSectionValuesAsList(langSection).GroupBy(x => x.Key)
                                              select y.First()))
                          select x).ToDictionary(item => item.Key, item => item.Value);

                }
                Dictionary<string, string> translated = new Dictionary<string, string>();
                englishStrings.All((x) => { if (langStrings.ContainsKey(x.Key)) { translated.Add(x.Key, langStrings[x.Key]); } return true; });
                foreach (KeyValuePair<string, string> entry in translated)
                {
                    // Only keys present in both the English list and the language file are
                    // written, and their existing values in the target are replaced.
                    cWin32APIs.IniWriteValue("LANG", entry.Key, entry.Value, targetFile);
                }
            }
        }
        /// <summary>
        /// Fills cGlobal.dCategoryStrings from Category.ini and always returns true.
        /// </summary>
        public bool LoadCategoryFromIni()
        {
            try
            {
                cIniFile iniFile = new cIniFile(Path.Combine(Application.StartupPath, "Category.ini"));
                foreach (string sectionName in iniFile.GetSectionNames())
                    iniFile.GetSectionValuesAsList(sectionName).ForEach((Action<KeyValuePair<string, string>>)(x =>
                    {
                        // Values without a comma are skipped and never stored.
                        if (!x.Value.Contains(","))
                            return;
                        // Empty pieces are removed before First and Last are taken. Example:
                        // "a,,c" gives ("a","c") and "a," gives ("a","a"). Dictionary.Add throws
                        // on a key already present, which stops the loop, and the outer catch logs
                        // it.
                        cGlobal.dCategoryStrings.Add(x.Key, new KeyValuePair<string, string>(((IEnumerable<string>)x.Value.Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries)).First<string>(), ((IEnumerable<string>)x.Value.Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries)).Last<string>()));
                    }));
            }
            catch (Exception ex)
            {
                this.utils.WriteToFile(string.Format("LoadStringsFromIni: (1072) Message : {0}", ex.Message));
            }
            return true;
        }
        /// <summary>
        /// Writes every entry of cGlobal.dResStrings into English.ini, under the first section name
        /// of the bound INI and with the upper-cased keys as stored. If the bound INI has no
        /// sections, indexing sectionNames throws.
        /// </summary>
        public void WriteNewINI()
        {
            string[] sectionNames = this.languageIni.GetSectionNames();
            foreach (KeyValuePair<string,string> keyValuePair in cGlobal.dResStrings)
                cWin32APIs.IniWriteValue(sectionNames[0], keyValuePair.Key, keyValuePair.Value, Path.Combine(Application.StartupPath, "English.ini"));
        }
        
        /// <summary>
        /// A hidden string of the program: only its number comes back, as text.
        /// </summary>
        public static string stringBlasapixlOws9nvs8oy8sv(int nId)
        {
            // Example: 42 returns "42".
            return nId.ToString();
        }

        /// <summary>
        /// Numbered strings are kept in the language INI under their number as the key.
        /// </summary>
        public static string LoadString(int nId)
        {
            // Goes through the string overload, so id 7 looks up the key "7" and returns "7" when
            // that key is missing.
            return LoadString(nId.ToString());
        }

        /// <summary>
        /// The list strings of a language are the section of RE2.ini named by its abbreviation;
        /// they join cGlobal.dResStrings under upper-cased keys, replacing a string of the same key.
        /// </summary>
        public void LoadListStringsFromIni(string sNameAbbv)
        {
            try
            {
                // The indexer overwrites existing keys instead of throwing. If an exception
                // occurs, the entries set before it stay in the dictionary.
                foreach (KeyValuePair<string, string> item in new cIniFile(Path.Combine(Application.StartupPath, "RE2.ini")).GetSectionValuesAsList(sNameAbbv))
                    cGlobal.dResStrings[item.Key.ToUpper()] = item.Value;
            }
            catch (Exception ex)
            {
                this.utils.WriteToFile(string.Format("LoadListStringsFromIni: Message : {0}", ex.Message));
            }
        }

        /// <summary>
        /// Returns the expanded string for a key. An unknown key comes back upper-cased as its own
        /// text, for example "title_x" gives "TITLE_X".
        /// </summary>
        public static string LoadString(string sKey)
        {
            // Lookup is case-insensitive only because stored keys are upper-cased on load. A null
            // key throws here.
            sKey = sKey.ToUpper();
            if (!cGlobal.dResStrings.ContainsKey(sKey))
                return sKey;
            string str = cGlobal.dResStrings[sKey];
            // This runs before the <PRODUCT_NAME> step because the token contains
            // "<PRODUCT_NAME>", and replacing that first would break the token. The product name
            // fills {0} of LABEL_CATEGORY_QUESTION_02, and a missing helper key throws
            // KeyNotFoundException.
            if (str.IndexOf("<INNER_FAQ_<PRODUCT_NAME>>") != -1)
                str = str.Replace("<INNER_FAQ_<PRODUCT_NAME>>", string.Format(cGlobal.dResStrings["LABEL_CATEGORY_QUESTION_02"], cGlobal.GetProductNameFromDesc()));
            if (str.IndexOf("<PRODUCT_NAME>") != -1)
                str = str.Replace("<PRODUCT_NAME>", cGlobal.GetProductNameFromDesc());
            if (str.IndexOf("<FALSE_ALERT_PAGE>") != -1)
                str = str.Replace("<FALSE_ALERT_PAGE>", cGlobal.dResStrings["LABEL_FALSE_ALERT_PAGE_HTML"]);
            if (str.IndexOf("<HEADER_SERVICECENTER_@@@@>") != -1)
                str = str.Replace("<HEADER_SERVICECENTER_@@@@>", cGlobal.dResStrings["HEADER_SERVICECENTER_@@@@"]);
            // The placeholder is matched in its mixed case as written, while the dictionary key it
            // reads is upper-case.
            if (str.IndexOf("<Label_EasyCleaner_TitleSeverityConfidence>") != -1)
                str = str.Replace("<Label_EasyCleaner_TitleSeverityConfidence>", cGlobal.dResStrings["LABEL_EASYCLEANER_TITLESEVERITYCONFIDENCE"]);
            return str;
        }
    }
}
