/*
 * Handles cleanup actions for Opera: restoring a registry backup, force-enabling an extension by
 * editing its XML preference file, and removing a found add-on according to its type.
 * RestoreRegistryItem passes the backup file to cRegistryBackupRestore for a reg.exe import.
 * CleanInfections sends widgets to RemoveWidgets and extensions to RemoveOperaExtensions, and
 * deletes plugin files itself. Each of the three bool methods catches any exception, writes it to
 * cBrowserCleanerGlobal.oLogger and reports failure through its result.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Web;
using System.Xml;

namespace BrowserCleaner
{
  public partial class cOpera : IDisposable
  {
    public delegate void delAddonFoundProgress(cAddonDetailOpera oAddonDetailOpera);
    public delegate void delItemFoundProgress(object[] drFoundItems);
    public delegate void delShowProgress(cProgressEventArg oProgress);

    // Methods
    public bool RestoreRegistryItem(string sBackupFileName)
    {
      bool bRestored = false;
      try
      {
        // When Opera is not installed, nothing is imported and false is returned before the backup
        // file is read.
        if (!_installed)
          return false;
        cRegistryBackupRestore rr = new cRegistryBackupRestore();
        // Backup false selects the import path, so no key or value name is needed.
        bRestored = rr.Backup_Restore_Registry(sBackupFileName, false, "", "");
      }
      catch (Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog("cOpera - RestoreRegistryItem", "Processing Error", ex.Message);
      }


      return bRestored;
    }

    public bool EnableOperaExtensions(string sWidgetId)
    {
      bool bExtensionEnabled = false;
      try
      {
        // GetDirectoryName drops the appended segment again, so for an _opPath of C:\Op the file
        // checked is C:\Op\<id>.pref. A missing file returns false, and no file is created.
        string sWidgetPreferenceFile = Path.Combine(Path.GetDirectoryName(Path.Combine(_opPath, "Widget Preferences")), sWidgetId + ".pref");
        if (File.Exists(sWidgetPreferenceFile))
        {
          XmlDocument oDoc = new XmlDocument();
          oDoc.Load(sWidgetPreferenceFile);
          if (oDoc.ChildNodes.Count > 0)
          {
            foreach (XmlNode node in oDoc.ChildNodes)
            {
              // Only top-level nodes named preferences, in any letter case, are edited. The group
              // and element searches below compare lower-cased name attributes.
              if (node.Name.ToLower() == "preferences")
              {
                XmlNode oGroupNode = null;
                if (node.ChildNodes.Count > 0)
                {
                  foreach (XmlNode oChildNode in node.ChildNodes)
                  {
                    string sName = oChildNode.Attributes["name"].Value;
                    if (!string.IsNullOrEmpty(sName))
                    {
                      sName = sName.ToLower();
                    }
                    // The first child named opera:extension:data is reused as the group, so
                    // repeated calls do not add a second group.
                    if (sName == "opera:extension:data")
                    {
                      oGroupNode = oChildNode;
                      break;
                    }
                  }
                }
                // A missing group is created and appended to preferences, so the element search
                // below always has a group to work on.
                if (oGroupNode == null)
                {
                  oGroupNode = oDoc.CreateElement("group");
                  XmlAttribute oWidgetAttribute = oDoc.CreateAttribute("name");
                  oWidgetAttribute.Value = "opera:extension:data";
                  oGroupNode.Attributes.Append(oWidgetAttribute);
                  node.AppendChild(oGroupNode);
                }
                if (oGroupNode != null)
                {
                  XmlNode oElementNode = null;
                  foreach (XmlNode oChildNode in oGroupNode.ChildNodes)
                  {
                    string sName = oChildNode.Attributes["name"].Value;
                    if (!string.IsNullOrEmpty(sName))
                    {
                      sName = sName.ToLower();
                    }
                    // An existing force enabled element is kept unchanged, whatever its value.
                    // Only a newly created one gets yes, both as its value attribute and as its
                    // text.
                    if (sName == "force enabled")
                    {
                      oElementNode = oChildNode;
                      break;
                    }
                  }
                  if (oElementNode == null)
                  {
                    oElementNode = oDoc.CreateElement("element");
                    XmlAttribute oWidgetAttribute = oDoc.CreateAttribute("name");
                    oWidgetAttribute.Value = "force enabled";
                    oElementNode.Attributes.Append(oWidgetAttribute);
                    oWidgetAttribute = oDoc.CreateAttribute("value");
                    oWidgetAttribute.Value = "yes";
                    oElementNode.Attributes.Append(oWidgetAttribute);
                    XmlText oText = oDoc.CreateTextNode("yes");
                    oElementNode.AppendChild(oText);
                    oGroupNode.AppendChild(oElementNode);
                  }
                }
              }
            }
          }
          // The file is saved and the method reports success whenever it loaded, even if no
          // preferences node matched and nothing changed. Any exception while loading, searching
          // or saving is logged and gives false.
          oDoc.Save(sWidgetPreferenceFile);
          oDoc = null;
          bExtensionEnabled = true;
        }
      }
      catch (Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog("cOpera - EnableOperaExtensions", "File Error", ex.Message);
      }
      return bExtensionEnabled;
    }

    public bool CleanInfections(enumAddonType oType, string sWidgetId, string sPath)
    {
      bool bProcessed = false;
      try
      {
        // Widgets are removed by path and extensions by widget id. A type not listed here leaves
        // bProcessed false.
        switch (oType)
        {
          case enumAddonType.AddonTypeWidget:
            bProcessed = RemoveWidgets(sPath);
            break;
          case enumAddonType.AddonTypeExtension:
            bProcessed = RemoveOperaExtensions(sWidgetId);
            break;
          case enumAddonType.AddonTypePlugin:
            // A plugin file that is already gone still counts as processed. Only a delete that
            // throws, caught below, gives false.
            if (File.Exists(sPath))
            {
              File.Delete(sPath);
            }
            bProcessed = true;
            break;

          default:
            break;
        }
      }
      catch (Exception ex)
      {
        cBrowserCleanerGlobal.oLogger.WriteLog("cOpera - CleanInfections", "Delete Addon", ex.Message);
      }


      return bProcessed;
    }

    public void Dispose()
    {
    }

  }
}
