/*
 * Edits an Opera installation's preference file, extension list and browser registration, with
 * paired backup and restore for extensions and registration. Preference edits go through cReadINI
 * on operaprefs.ini inside the folder held in msOperaPrefFile. Extension work loads widgets.xml
 * from msOperaBasePath with XmlDocument, and registration work scans
 * HKCU\SOFTWARE\Clients\StartMenuInternet. Every public method returns false at once while
 * mbUserOutBreak is false, and catches its own exceptions, logging them under "Opera" rather than
 * rethrowing. Backup methods fill a caller-owned byte array (a serialized ArrayList) and a zip
 * archive at sBackupFileName, and the matching restore method needs that same array and archive
 * passed back in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using ScanEngine.Utils;

namespace BrowserCleaner
{
    public partial class cOpera : IDisposable
    {
        /// <summary>
        /// Stores sDefaultSearchEngineKey as the "URL Search Provider Setting" value in the
        /// "Handler Settings" section of operaprefs.ini. Nothing is written when the
        /// msOperaPrefFile folder is missing, mbNoOperaInStall is true or the ini file is absent,
        /// and the result is then false; otherwise it is whatever cReadINI.SetValue reports. The
        /// key is written as given, with no null or empty check.
        /// </summary>
        public bool SetDefaultSearchEngine(string sDefaultSearchEngineKey)
        {

            bool bFlag = false; 
            if (!mbUserOutBreak)
            {
                return false;
            } 
            try
            {

                // msOperaPrefFile is tested as a folder, and the ini file is looked up inside it.
                if (Directory.Exists(msOperaPrefFile) && !mbNoOperaInStall)
                {
                    string sOperaIniFile = Path.Combine(msOperaPrefFile, "operaprefs.ini");
                    if (File.Exists(sOperaIniFile))
                    {
                        // Set New DefaultSearchEngine
                        cReadINI oReadINI = new cReadINI { FileName = sOperaIniFile };
                        bFlag = oReadINI.SetValue("Handler Settings", "URL Search Provider Setting", sDefaultSearchEngineKey);
                    }
                }

            }
            catch (System.Exception ae)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "SetDefaultSearchEngine", ae.Message);
            }
            return bFlag;

        } //SetDefaultSearchEngine


        /// <summary>
        /// Appends sPluginPath to the semicolon-separated list in the "Plugin Settings" value of
        /// the "Auto Update" section and keeps a trailing semicolon. For example, an existing "a;b"
        /// becomes "a;b;p;", an existing "a;" becomes "a;p;", and a missing or empty value becomes
        /// "p;". There is no duplicate check, so two calls with the same path add it twice. The
        /// result is SetValue's, or false when the folder, the ini file or the install flag stops
        /// the write.
        /// </summary>
        public bool RemovePlugins(string sPluginPath)
        {

            bool bFlag = false;
            if (!mbUserOutBreak)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sPluginPath))
            {
                return bFlag;
            }
            try
            {

                if (Directory.Exists(msOperaPrefFile) && !mbNoOperaInStall)
                {
                    string sOperaIniFile = Path.Combine(msOperaPrefFile, "operaprefs.ini");
                    if (File.Exists(sOperaIniFile))
                    {
                        cReadINI oReadINI = new cReadINI { FileName = sOperaIniFile };
                        string sIDList;
                        oReadINI.GetValue("Auto Update", "Plugin Settings", out sIDList);
                        if (string.IsNullOrEmpty(sIDList))
                        {
                            sIDList = sPluginPath;
                        }
                        else
                        {
                            // A list already ending in a separator takes the path directly, so no
                            // empty entry appears between the old list and the new path.
                            if (sIDList.EndsWith(";"))
                            {
                                sIDList += sPluginPath;
                            }
                            else
                            {
                                sIDList += ";" + sPluginPath;
                            }
                        }
                        // Every branch leaves the stored list ending in a semicolon, which is why
                        // later calls normally take the no-separator branch above.
                        if (!sIDList.EndsWith(";"))
                        {
                            sIDList += ";";
                        }

                        bFlag = oReadINI.SetValue("Auto Update", "Plugin Settings", sIDList);
                    }
                }

            }
            catch (System.Exception ae)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "RemovePlugins", ae.Message);
            }
            return bFlag;

        }//RemovePlugins

        /// <summary>
        /// Removes every entry equal to sPluginPath, ignoring case, from the
        /// "Extensions_DisabledList" value of the "Extensions" section, writes the list back and
        /// then sets "Extensions_UserEnabled" to "TRUE". The returned flag reflects only the second
        /// write, because the first result is overwritten.
        /// </summary>
        public bool EnablePlugins(string sPluginPath)
        {

            bool bFlag = false;
            if (!mbUserOutBreak)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sPluginPath))
            {
                return bFlag;
            }
            try
            {

                if (Directory.Exists(msOperaPrefFile) && !mbNoOperaInStall)
                {
                    string sOperaIniFile = Path.Combine(msOperaPrefFile, "operaprefs.ini");
                    if (File.Exists(sOperaIniFile))
                    {
                        cReadINI oReadINI = new cReadINI();
                        oReadINI.FileName = sOperaIniFile;

                        string sIDList;
                        oReadINI.GetValue("Extensions", "Extensions_DisabledList", out sIDList);
                        if (!string.IsNullOrEmpty(sIDList))
                        {
                            // Both the path and each entry are lowered with ToLower, so "A" and
                            // "a" match. Entries are compared whole, not by prefix.
                            string sSplitPluginPath = sPluginPath.ToLower();

                            // Splitting drops empty pieces, so doubled or trailing semicolons
                            // disappear from the rewritten list.
                            string[] saIDList = sIDList.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                            List<string> oIDList = new List<string>(saIDList);

                            // Walking backwards lets RemoveAt drop an entry without shifting the
                            // entries still to be visited. Example with "A;b;;a" and path "a": the
                            // split gives A, b, a, and index 2 and then index 0 are removed. That
                            // leaves "b", which is stored as "b;".
                            for (int j = oIDList.Count - 1; j >= 0; j--)
                            {
                                string slItem = oIDList[j];
                                if (!string.IsNullOrEmpty(slItem))
                                {
                                    slItem = slItem.ToLower();
                                }

                                if (slItem == sSplitPluginPath)
                                {
                                    oIDList.RemoveAt(j);
                                }
                            }
                            saIDList = oIDList.ToArray();
                            sIDList = string.Join(";", saIDList);
                        }
                        // string.Join never adds a trailing separator, so one is appended here
                        // before the list is written back.
                        if (!sIDList.EndsWith(";"))
                        {
                            sIDList += ";";
                        }


                        bFlag = oReadINI.SetValue("Extensions", "Extensions_DisabledList", sIDList);

                        bFlag = oReadINI.SetValue("Extensions", "Extensions_UserEnabled", "TRUE");

                        if (oReadINI != null)
                        {
                            oReadINI = null;
                        }
                    }
                }

            }
            catch (System.Exception ae)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "EnablePlugins", ae.Message);
            }
            return bFlag;

        } //EnablePlugins

        /// <summary>
        /// Converts a count of microseconds, measured from the start of 1601 built on the next
        /// lines, to local time. Integer division by 1000 drops the sub-millisecond part, so
        /// 1,000,999 becomes 1000 ms, one second past that origin before the local shift.
        /// ToLocalTime treats the unspecified-kind value as UTC. A value Convert.ToInt64 rejects,
        /// or an out-of-range result, is swallowed, and DateTime.MinValue is returned.
        /// </summary>
        private DateTime ConvertTimeFormat(object objValue)
        {
            DateTime dt = DateTime.MinValue;
            try
            {
                long itime = System.Convert.ToInt64(objValue);
                dt = new DateTime(1601, 01, 01, 00, 00, 00, 000);
                dt = dt.AddMilliseconds((itime / 1000));
                dt = dt.ToLocalTime();
            }

            catch (System.Exception)
            {
            }
            return dt;
        }//ConvertTimeFormat

        /// <summary>
        /// This method removes the given extension entry and its files from Opera's widgets file
        /// </summary>
        /// <param name="sWidgetIdToRemove"></param>
        /// <returns></returns>
        public bool RemoveOperaExtensions(string sWidgetIdToRemove)
        {

            // Returns true whenever widgets.xml exists and no exception occurs, whether or not an
            // entry matched, and the file is saved back in either case. An entry lacking an "id"
            // attribute, or a child lacking "name", throws before the save. The error is then
            // logged, widgets.xml is not saved and false is returned.
            bool bFlag = false;
            if (!mbUserOutBreak)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sWidgetIdToRemove))
            {
                return bFlag;
            }

            try
            {
                string sOperaPreferencesFile = Path.Combine(msOperaBasePath, "widgets.xml");
                bool flag = false;
                if (File.Exists(sOperaPreferencesFile))
                {
                    XmlDocument oDOCDoc = new XmlDocument();
                    oDOCDoc.Load(sOperaPreferencesFile);

                    if (oDOCDoc.ChildNodes.Count > 0)
                    {
                        // Only top-level nodes named "widgets", in any letter case, are searched.
                        // Each child that has children of its own is matched on its "id"
                        // attribute, ignoring case.
                        foreach (XmlNode oNode in oDOCDoc.ChildNodes)
                        {
                            if (oNode.Name.ToLower() == "widgets")
                            {
                                if (oNode.ChildNodes.Count > 0)
                                {
                                    foreach (XmlNode oChildNode2A in oNode.ChildNodes)
                                    {
                                        if (oChildNode2A.ChildNodes.Count > 0)
                                        {
                                            string sExtensionIDName = string.Empty;
                                            sExtensionIDName = oChildNode2A.Attributes["id"].Value;
                                            if (sExtensionIDName.ToLower() == sWidgetIdToRemove.ToLower())
                                            {
                                                string oPath1 = string.Empty;
                                                string oHomeUrlValue = string.Empty;
                                                string oMaintainedUrlValue = string.Empty;
                                                string oSpeedDialNameValue = string.Empty;
                                                string oSpeedDialUrlValue = string.Empty;
                                                string oURLValue = string.Empty;
                                                // Only the child whose "name" attribute is "path"
                                                // supplies a value, taken from its first child node.
                                                // A later "path" child overwrites an earlier one.
                                                foreach (XmlNode oChildNode2B in oChildNode2A.ChildNodes)
                                                {
                                                    string oNodeValue = string.Empty;
                                                    if (oChildNode2B.ChildNodes.Count > 0)
                                                    {
                                                        oNodeValue = oChildNode2B.FirstChild.Value;
                                                    }
                                                    string m_Name = oChildNode2B.Attributes["name"].Value;
                                                    if (!string.IsNullOrEmpty(m_Name))
                                                    {
                                                        m_Name = m_Name.ToLower();
                                                    }
                                                    if (m_Name == "path")
                                                    {
                                                        oPath1 = oNodeValue;
                                                    }
                                                    else
                                                    {
                                                        if (m_Name == "home_url" || m_Name == "maintained_url" || m_Name == "maintainedurl" || m_Name == "speeddialname" || m_Name == "speeddialurl" || m_Name == "url")
                                                        {
                                                        }
                                                    }
                                                                                                    
                                                }
                                                if (!string.IsNullOrEmpty(oPath1))
                                                {
                                                    // The placeholder prefix is stripped and the rest is
                                                    // joined to a base folder. "%PROFILE%" uses
                                                    // msOperaBasePath and "%OPERA_DIR%" uses
                                                    // msOperaPrefFile, so "%PROFILE%widgets\w1" becomes
                                                    // msOperaBasePath\widgets\w1. Any other value is
                                                    // used as it is.
                                                    if (oPath1.StartsWith("%PROFILE%"))
                                                    {
                                                        oPath1 = oPath1.Replace("%PROFILE%", string.Empty);
                                                        oPath1 = Path.Combine(msOperaBasePath, oPath1);
                                        
                                                    }
                                                    else if (oPath1.StartsWith("%OPERA_DIR%"))
                                                    {
                                                        oPath1 = oPath1.Replace("%OPERA_DIR%", string.Empty);
                                                        oPath1 = Path.Combine(msOperaPrefFile, oPath1);
                                        
                                                    }
                                                    // The resolved file and then a folder named after
                                                    // the entry's id beside widgets.xml are deleted, the
                                                    // folder recursively. Neither is touched when no
                                                    // path was found, but the XML entry is still
                                                    // removed.
                                                    if (File.Exists(oPath1))
                                                    {
                                                        File.Delete(oPath1);
                                                    }
                                                
                                                                                                    string folderPath = Path.Combine(Path.GetDirectoryName(sOperaPreferencesFile), sExtensionIDName);                                                    
                                                    if (Directory.Exists(folderPath))
                                                    {
                                                        Directory.Delete(folderPath, true);
                                                    }
                                                }
                                                // The node is removed while oNode.ChildNodes is
                                                // being enumerated, so break follows at once and the
                                                // enumeration never continues over the altered list.
                                                // The flag check below then stops the root loop too.
                                                oNode.RemoveChild(oChildNode2A);
                                                flag = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (flag)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    oDOCDoc.Save(sOperaPreferencesFile);
                    oDOCDoc = null;
                    bFlag = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "RemoveOperaWidgets", ex.Message);
            }
            return bFlag;
        }//RemoveOperaExtensions

        /// <summary>
        /// Records one widgets.xml entry so that RestoreOperaExtensions can put it back. objData
        /// receives a serialized ArrayList, and sBackupFileName becomes a new archive of the
        /// entry's id folder plus its extension file. sExtensionPath is a value parameter that is
        /// overwritten locally, so the caller's string is unchanged. Returns true when widgets.xml
        /// exists and no exception occurs, even without a match, in which case objData and the
        /// archive are untouched.
        /// </summary>
        public bool BackupOperaExtensions(string sWidgetIdToRemove, string sExtensionPath, ref byte[] objData, string sBackupFileName)
        {

            bool bFlag = false;
            if (!mbUserOutBreak)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sWidgetIdToRemove))
            {
                return bFlag;
            }

            try
            {
                string sOperaPreferencesFile = Path.Combine(msOperaBasePath, "widgets.xml");
                bool flag = false;
                if (File.Exists(sOperaPreferencesFile))
                {
                    XmlDocument oDOCDoc = new XmlDocument();
                    oDOCDoc.Load(sOperaPreferencesFile);

                    if (oDOCDoc.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode oNode in oDOCDoc.ChildNodes)
                        {
                            // This searches a root named "widgets", the same root removal and
                            // restore work on. objData and the archive are filled only
                            // when an entry under this root matches.
                            if (oNode.Name.ToLower() == "widgets")
                            {
                                if (oNode.ChildNodes.Count > 0)
                                {
                                    foreach (XmlNode oChildNode2A in oNode.ChildNodes)
                                    {
                                        if (oChildNode2A.ChildNodes.Count > 0)
                                        {
                                            string sExtensionIDName = string.Empty;
                                            sExtensionIDName = oChildNode2A.Attributes["id"].Value;
                                            if (sExtensionIDName.ToLower() == sWidgetIdToRemove.ToLower())
                                            {
                                                string oPath1 = string.Empty;
                                                string oHomeUrlValue = string.Empty;
                                                string oMaintainedUrlValue = string.Empty;
                                                string oSpeedDialNameValue = string.Empty;
                                                string oSpeedDialUrlValue = string.Empty;
                                                string oURLValue = string.Empty;
                                                // The folder path is set below only when a "path"
                                                // child exists. Otherwise it stays empty and is
                                                // stored empty.
                                                sExtensionPath = string.Empty;
                                                foreach (XmlNode oChildNode2B in oChildNode2A.ChildNodes)
                                                {
                                                    string oNodeValue = string.Empty;
                                                    if (oChildNode2B.ChildNodes.Count > 0)
                                                    {
                                                        oNodeValue = oChildNode2B.FirstChild.Value;
                                                    }
                                                    string m_Name = oChildNode2B.Attributes["name"].Value;
                                                    if (!string.IsNullOrEmpty(m_Name))
                                                    {
                                                        m_Name = m_Name.ToLower();
                                                    }
                                                    if (m_Name == "path")
                                                    {
                                                        oPath1 = oNodeValue;
                                                    }
                                                    else
                                                    {
                                                        if (m_Name == "home_url" || m_Name == "maintained_url" || m_Name == "maintainedurl" || m_Name == "speeddialname" || m_Name == "speeddialurl" || m_Name == "url")
                                                        {
                                                        }
                                                    }
                                                    
                                                }
                                                if (!string.IsNullOrEmpty(oPath1))
                                                {
                                                    // Path resolution repeats RemoveOperaExtensions, so
                                                    // the stored paths are the same ones removal
                                                    // deletes.
                                                    if (oPath1.StartsWith("%PROFILE%"))
                                                    {
                                                        oPath1 = oPath1.Replace("%PROFILE%", string.Empty);
                                                        oPath1 = Path.Combine(msOperaBasePath, oPath1);                                                        
                                                    }
                                                    else if (oPath1.StartsWith("%OPERA_DIR%"))
                                                    {
                                                        oPath1 = oPath1.Replace("%OPERA_DIR%", string.Empty);
                                                        oPath1 = Path.Combine(msOperaPrefFile, oPath1);                                                        
                                                    }
                                                    sExtensionPath = Path.Combine(Path.GetDirectoryName(sOperaPreferencesFile), sExtensionIDName);
                                                }

                                                // The index order here is what
                                                // RestoreOperaExtensions reads: 0 is the id, 1 the
                                                // resolved file path, 2 the id folder path and 3 the
                                                // entry's XML bytes.
                                                ArrayList arrDataToSave = new ArrayList();
                                                arrDataToSave.Add(sWidgetIdToRemove);
                                                arrDataToSave.Add(oPath1);
                                                arrDataToSave.Add(sExtensionPath);
                                                
                                                byte[] arrNodeData = cBrowserCleanerGlobal.GetObjectToByteArrayXml((XmlNode)oChildNode2A);
                                                arrDataToSave.Add(arrNodeData);

                                                objData = cBrowserCleanerGlobal.GetObjectToByteArray(arrDataToSave);

                                                cXceedZip objZip = new cXceedZip();

                                                // Any existing archive at sBackupFileName is deleted
                                                // first, so the new archive holds only this entry's
                                                // data.
                                                if (File.Exists(sBackupFileName))
                                                {
                                                    File.Delete(sBackupFileName);
                                                }

                                                objZip.CreateArchive(sBackupFileName, sExtensionPath);
                                                // The file is added under an entry name built from
                                                // "Widgets\" and its bare file name, so "...\w1" is
                                                // stored as "Widgets\w1". Restore passes the same
                                                // "Widgets" name and then looks for that bare file
                                                // name.
                                                objZip.Append(sBackupFileName, oPath1, "Widgets\\" + Path.GetFileName(oPath1));
                                                objZip.Dispose();

                                                flag = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (flag)
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                    }
                    // widgets.xml is only read here and never saved.
                    oDOCDoc = null;
                    bFlag = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "BackupOperaWidgets", ex.Message);
            }
            return bFlag;
        }//BackupOperaExtensions

        /// <summary>
        /// Reverses BackupOperaExtensions using the same objData and archive. The saved entry is
        /// appended as the last child of each "widgets" root, and the archive's "Widgets" contents
        /// are extracted into the saved id folder. The extracted file is then moved back to its
        /// saved path. Returns true when widgets.xml exists and no exception occurs, even if no
        /// "widgets" root is found.
        /// </summary>
        public bool RestoreOperaExtensions(string sExtensionPath, ref byte[] objData, string sBackupFileName)
        {

            bool bFlag = false;
            if (!mbUserOutBreak)
            {
                return false;
            }

            try
            {
                string sOperaPreferencesFile = Path.Combine(msOperaBasePath, "widgets.xml");
                if (File.Exists(sOperaPreferencesFile))
                {
                    XmlDocument oDOCDoc = new XmlDocument();
                    oDOCDoc.Load(sOperaPreferencesFile);

                    if (oDOCDoc.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode oNode in oDOCDoc.ChildNodes)
                        {
                            if (oNode.Name.ToLower() == "widgets")
                            {
                                // objData is decoded inside the loop, once per matching root, and
                                // must hold the four items in backup order. A null or differently
                                // shaped array throws and is logged before any save.
                                ArrayList arrSavedData = (ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData);

                                string lWidgetID = Convert.ToString(arrSavedData[0]);
                                string sExtensionPath1 = Convert.ToString(arrSavedData[1]);
                                string sExtensionPath2 = Convert.ToString(arrSavedData[2]);

                                XmlNode childNode2A = (XmlNode)cBrowserCleanerGlobal.GetByteArrayToObjectXml((Byte[])arrSavedData[3], typeof(XmlNode));

                                // ImportNode makes a deep copy owned by this document. This is
                                // needed because the deserialized node belongs to another
                                // document, and appending it directly would throw.
                                XmlNode importNode = oNode.OwnerDocument.ImportNode(childNode2A, true);
                                oNode.AppendChild(importNode);


                                cXceedZip objRestoreZip = new cXceedZip();
                                // The id folder is created when absent so that extraction has a
                                // target. RemoveOperaExtensions deletes that folder.
                                if (!Directory.Exists(sExtensionPath2))
                                {
                                    Directory.CreateDirectory(sExtensionPath2);
                                }

                                // "Widgets" matches the entry-name prefix the file was appended
                                // under at backup.
                                objRestoreZip.ExtractArchive(sBackupFileName, sExtensionPath2, "Widgets", string.Empty);

                                // The extension file is looked for in the folder under its bare
                                // name and, if present, moved to its saved location. File.Move
                                // throws if a file already exists there; the error is logged and
                                // widgets.xml is left unsaved.
                                string sFileName = Path.GetFileName(sExtensionPath1);
                                string sCalculatedFilePath = Path.Combine(sExtensionPath2, sFileName);
                                if (File.Exists(sCalculatedFilePath))
                                {
                                    File.Move(sCalculatedFilePath, sExtensionPath1);
                                }
                                objRestoreZip.Dispose();
                            }
                        }
                    }
                    oDOCDoc.Save(sOperaPreferencesFile);
                    oDOCDoc = null;
                    bFlag = true;
                }
            }
            catch (Exception ex)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "RestoreOperaWidgets", ex.Message);
            }
            return bFlag;
        }//RestoreOperaExtensions

        /// <summary>
        /// This method removes the browser entry registered for the given location
        /// </summary>
        /// <param name="sLocationToRemove"></param>
        /// <returns></returns>
        public bool RemoveWidgets(string sLocationToRemove)
        {

            // Returns true whenever the scan finishes without an exception, whether or not the key
            // exists or anything matched. A subkey matches only when its default value is exactly
            // "Opera", case-sensitive, and its command value equals sLocationToRemove ignoring
            // case. On a match, the matched value is passed to Directory.Delete as a folder path,
            // recursively, and the subkey tree is removed. Only the first match is handled.
            bool bFlag = false;
            if (!mbUserOutBreak)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sLocationToRemove))
            {
                return bFlag;
            }
            try
            {
                // The key is opened writable because a match deletes a subkey tree from it. Only
                // the current user's hive is scanned.
                RegistryKey oRegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet", true);
                if (oRegKey != null)
                {

                    string[] subKeyNames = oRegKey.GetSubKeyNames();
                    foreach (string s1 in subKeyNames)
                    {
                        RegistryKey oSubKey = oRegKey.OpenSubKey(s1, true);
                        if (oSubKey != null)
                        {
                            // An empty name reads the key's default value.
                            object oDefaultIcon = oSubKey.GetValue(@"");
                            if (oDefaultIcon != null)
                            {
                                string oDefaultIconPath = Convert.ToString(oDefaultIcon);
                                if (!string.IsNullOrEmpty(oDefaultIconPath))
                                {
                                    if (oDefaultIconPath == "Opera")
                                    {
                                        // The command is the default value of the nested
                                        // "shell\open\command" key under the subkey.
                                        object oLocation = Microsoft.Win32.Registry.GetValue(oSubKey.Name + @"\shell\open\command", string.Empty, null);
                                        // Registry.GetValue returns null when the nested key is
                                        // absent, and returns the null default when only the value
                                        // is missing, so both cases skip the entry.
                                        if (oLocation != null)
                                        {
                                            string slocation = Convert.ToString(oLocation);
                                            if (!string.IsNullOrEmpty(slocation))
                                            {
                                                if (slocation.ToLower() == sLocationToRemove.ToLower())
                                                {
                                                    // The folder is deleted first, so a failure here
                                                    // throws before the registry entry is touched.
                                                    Directory.Delete(slocation, true);
                                                    // The subkey handle is closed before
                                                    // DeleteSubKeyTree removes the key. The break then
                                                    // leaves the loop and skips the Close below for this
                                                    // key.
                                                    oSubKey.Close();

                                                    oRegKey.DeleteSubKeyTree(s1);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            oSubKey.Close();
                        }
                        oSubKey = null;
                    }
                    oRegKey.Close();
                }
                oRegKey = null;
                bFlag = true;
            }
            catch (Exception oEx)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "RemoveAllWidgets", oEx.Message);
            }
            return bFlag;

        }//RemoveWidgets

        /// <summary>
        /// This method backs up the browser entry registered for the given location
        /// </summary>
        /// <param name="sLocationToRemove"></param>
        /// <param name="objData"></param>
        /// <param name="sBackupFileName"></param>
        /// <returns></returns>
        public bool BackupWidgets(string sLocationToRemove, ref byte[] objData, string sBackupFileName)
        {

            // Finds the same registry entry as RemoveWidgets and saves it for RestoreWidgets.
            // Returns true when the scan completes without an exception, including when nothing
            // matched or the registry export failed. objData is set only after a full backup.
            bool bFlag = false;
            if (!mbUserOutBreak)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sLocationToRemove))
            {
                return bFlag;
            }
            try
            {
                RegistryKey oRegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet", true);
                if (oRegKey != null)
                {

                    string[] subKeyNames = oRegKey.GetSubKeyNames();
                    foreach (string s1 in subKeyNames)
                    {
                        RegistryKey oSubKey = oRegKey.OpenSubKey(s1, true);
                        if (oSubKey != null)
                        {
                            object oDefaultIcon = oSubKey.GetValue(@"");
                            if (oDefaultIcon != null)
                            {
                                string oDefaultIconPath = Convert.ToString(oDefaultIcon);
                                if (!string.IsNullOrEmpty(oDefaultIconPath))
                                {
                                    if (oDefaultIconPath == "Opera")
                                    {
                                        object oLocation = Microsoft.Win32.Registry.GetValue(oSubKey.Name + @"\shell\open\command", string.Empty, null);
                                        if (oLocation != null)
                                        {
                                            string slocation = Convert.ToString(oLocation);
                                            if (!string.IsNullOrEmpty(slocation))
                                            {
                                                if (slocation.ToLower() == sLocationToRemove.ToLower())
                                                {
                                                    // The full key name, beginning with the
                                                    // HKEY_CURRENT_USER root, is kept before closing,
                                                    // because the export needs the complete path.
                                                    string regKeyPath = oSubKey.Name;
                                                    oSubKey.Close();

                                                    // The .reg file sits beside the archive and takes
                                                    // the archive's base name. For "C:\b\op1.zip",
                                                    // sDirName becomes "C:\b\op1.reg" and
                                                    // sFileNameWithoutExt becomes "op1.reg".
                                                    string sDirName = Path.GetDirectoryName(sBackupFileName);
                                                    string sFileNameWithoutExt = Path.GetFileNameWithoutExtension(sBackupFileName) + ".reg";
                                                    sDirName = Path.Combine(sDirName, sFileNameWithoutExt);

                                                    // A failed export stops the search without creating
                                                    // the archive or setting objData.
                                                    if (!BackupRegistryItem(sDirName, regKeyPath, string.Empty))
                                                    {
                                                        break;
                                                    }

                                                    cXceedZip objZip = new cXceedZip();
                                                    if (File.Exists(sBackupFileName))
                                                    {
                                                        File.Delete(sBackupFileName);
                                                    }

                                                    // The archive is built from the sLocationToRemove
                                                    // folder, and the .reg file is appended as
                                                    // "Registry\op1.reg". The temporary .reg file is
                                                    // deleted once it is inside the archive.
                                                    objZip.CreateArchive(sBackupFileName, sLocationToRemove);
                                                    objZip.Append(sBackupFileName, sDirName, "Registry\\" + sFileNameWithoutExt);
                                                    objZip.Dispose();

                                                    if (File.Exists(sDirName))
                                                    {
                                                        File.Delete(sDirName);
                                                    }

                                                    // objData holds the location at index 0 and the .reg
                                                    // file name at index 1. RestoreWidgets reads only
                                                    // index 1.
                                                    ArrayList arr = new ArrayList();
                                                    arr.Add(sLocationToRemove);
                                                    arr.Add(sFileNameWithoutExt);
                                                    objData = cBrowserCleanerGlobal.GetObjectToByteArray(arr);

                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            oSubKey.Close();
                        }
                        oSubKey = null;
                    }
                    oRegKey.Close();
                }
                oRegKey = null;
                bFlag = true;
            }
            catch (Exception oEx)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "BackupWidgets", oEx.Message);
            }
            return bFlag;

        }//BackupWidgets

        /// <summary>
        /// This method restores the backed up browser entry and its registry data
        /// </summary>
        /// <param name="sLocationToRemove"></param>
        /// <param name="objData"></param>
        /// <param name="sBackupFileName"></param>
        /// <returns></returns>
        public bool RestoreWidgets(string sLocationToRemove, ref byte[] objData, string sBackupFileName)
        {

            // Reverses BackupWidgets. The archive's "Registry" contents are extracted into
            // sLocationToRemove, which is created if missing, and the .reg file named in objData
            // is then imported. Returns true whenever no exception occurs, even if the .reg file
            // is not found or the import fails.
            bool bFlag = false;
            if (!mbUserOutBreak)
            {
                return false;
            }
            if (string.IsNullOrEmpty(sLocationToRemove))
            {
                return bFlag;
            }

            try
            {
                // Index 1 is the .reg file name stored by BackupWidgets, such as "op1.reg". A null
                // or malformed objData throws and is logged.
                string sReceivedFileName = Convert.ToString(((ArrayList)cBrowserCleanerGlobal.GetByteArrayToObject(objData))[1]);

                cXceedZip objRestoreZip = new cXceedZip();
                if (!Directory.Exists(sLocationToRemove))
                {
                    Directory.CreateDirectory(sLocationToRemove);
                }
                // "Registry" matches the entry-name prefix the .reg file was appended under at
                // backup.
                objRestoreZip.ExtractArchive(sBackupFileName, sLocationToRemove, "Registry", string.Empty);

                string sCalculatedFileName = Path.Combine(sLocationToRemove, sReceivedFileName);
                // The .reg file is deleted only after RestoreRegistryItem reports success, so a
                // failed import leaves it in the folder.
                if (File.Exists(sCalculatedFileName) && this.RestoreRegistryItem(sCalculatedFileName))
                {
                    File.Delete(sCalculatedFileName);
                }
                objRestoreZip.Dispose();
                bFlag = true;
            }
            catch (Exception oEx)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "RestoreWidgets", oEx.Message);
            }
            return bFlag;

        }//RestoreWidgets

        /// <summary>
        /// Wraps cRegistryBackupRestore.Backup_Restore_Registry, passing the target file, true, the
        /// full key path and the value name. BackupWidgets calls it with an empty value name.
        /// Returns that call's result, or false when mbUserOutBreak is false or an exception is
        /// logged. Unlike the other methods, the flag check here sits inside the try.
        /// </summary>
        public bool BackupRegistryItem(string sBackupFileName, string sRegPath, string sValueName)
        {
            bool bFlag = false;
            try
            {
                if (!mbUserOutBreak)
                {
                    return false;
                }
                cRegistryBackupRestore oRegedit = new cRegistryBackupRestore();
                bFlag = oRegedit.Backup_Restore_Registry(sBackupFileName, true, sRegPath, sValueName);
            }
            catch (System.Exception ae)
            {
                cBrowserCleanerGlobal.oLogger.WriteLog("Opera", "BackupRegistryItem", ae.Message);
            }
            return bFlag;
        }//BackupRegistryItem



    }//class
}//Namespace
