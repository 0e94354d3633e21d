/*
 * Applies one add-on check-box change from the add-ons form to the browser and to the SQLite
 * records kept for that add-on. SaveIndividual first compares the requested state with the cached
 * entries in oAddonCollection for the chosen browser and returns early when nothing differs.
 * Otherwise it sets bChanged, then disables (backing up first where a backup call exists) or
 * re-enables the add-on through cInternetExplorer, cFireFox, cGoogleChrome, cOpera or cSafari. The
 * backup bytes, backup file and path gathered in that browser switch become parameters of the
 * later database commands, so the switch must run before the database stage. Plugins skip the
 * database stage entirely.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace BrowserCleaner
{
    public partial class frmAddonsNewUI : System.Windows.Forms.Form
    {
        /// <summary>
        /// bNodeChecked is the wanted state: true re-enables the add-on and false disables it. sKey
        /// selects entries in the live add-on lists, while sName, oAddonType and oBrowser select
        /// rows in oDisabledList and act as SQL parameters. bChanged is only ever set to true,
        /// never reset, so a caller can OR it across many calls. Returns true only when a
        /// non-plugin change reaches the end of the database stage; no-op calls, plugin changes and
        /// any exception all return false.
        /// </summary>
        public bool SaveIndividual(cData oData, bool bNodeChecked, string sName, enumAddonType oAddonType, string sKey, enumBrowser oBrowser, DataTable oDisabledList, ref bool bChanged)
        {
            // Stays false until the last statement of the try block, so every early return and the
            // catch path report false.
            bool bResult = false;
            try
            {
                // These four values are filled by the browser branches and passed to the final
                // database command; branches that never assign one leave it null or empty.
                byte[] abBackupData = null;
                string sSql = string.Empty;
                string sBackupFile = string.Empty;
                string sAddonPath = string.Empty;
                // sExtraInfo is never assigned below, so it is always stored as an empty string.
                string sExtraInfo = string.Empty;
                // Integer forms of the enums are what GetBackupFileNameToRestore,
                // GetAddonDetailToRestore and the SQL parameters take.
                int iBrowser = (int)(oBrowser);
                int iAddonType = (int)(oAddonType);
                // Set only on disable paths that read a live entry; on enable paths it stays
                // empty, which is harmless because it is only passed as a parameter when
                // disabling.
                string sPublisher = string.Empty;
                // Each browser case has the same shape: check the cached state, set bChanged, then
                // run a disable branch or an enable branch chosen by oAddonType.
                switch (oBrowser)
                {
                    #region IE
                    case enumBrowser.InternetExplorer:
                        cAddonDetailIE oAddonIE = null;
                        // Several detail entries can share one key; the first one stands for the
                        // whole group when the current state is checked.
                        if (oAddonCollection.IEAddonList != null && oAddonCollection.IEAddonList.ContainsKey(sKey))
                        {
                            oAddonIE = oAddonCollection.IEAddonList[sKey][0];
                            // Returns when the cached state already matches the request: an
                            // enabled add-on that stays checked, or a disabled one that stays
                            // unchecked. Only a mismatch goes on.
                            if ((oAddonIE.AddonEnabled && bNodeChecked) || (!(oAddonIE.AddonEnabled) && !(bNodeChecked)))
                            {
                                return bResult;
                            }
                        }
                        else if (!bNodeChecked)
                        {
                            // An add-on missing from the live list can only be re-enabled from the
                            // disabled list, so an uncheck request for it has nothing to act on.
                            return bResult;
                        }
                        // Reached only after a real state difference, so the caller knows
                        // something was attempted even if a later step throws.
                        bChanged = true;
                        if (bNodeChecked == false)
                        {
                            // oAddonIE is never null here, because a missing key combined with an
                            // unchecked box already returned above.
                            sPublisher = oAddonIE.Publisher;
                            switch (oAddonType)
                            {
                                case enumAddonType.AddonTypeActiveX:
                                    cInternetExplorer oIEActiveX = new cInternetExplorer();
                                    // The backup file lives under
                                    // cBrowserCleanerGlobal.sRegistryBackupPath, and its name is
                                    // built from a format string, a type-specific string and the
                                    // add-on Id, so two add-ons with different Ids get different
                                    // files.
                                    sBackupFile = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format(Programm.sXORKey("fb1e1b05136c1666b1836ef9211c1e7ac7336f0a1ab49a6535240602651f1d7268052e1f612f1c30272d07192f7bc5a0b33e86b31c126c07300202346e2348713a156f21762f1b2e1833296f283a107c616c2434490d"), Programm.sXORKey("e20540"), oAddonIE.Id));
                                    // The backup must be written before the delete, because the
                                    // enable path later restores from this file with
                                    // RestoreRegistryItem.
                                    oIEActiveX.BackupActiveX(oAddonIE.Id, sBackupFile);
                                    oIEActiveX.DeleteActiveX(oAddonIE.Id);
                                    oIEActiveX.Dispose();
                                    break;
                                case enumAddonType.AddonTypeBho:
                                    cInternetExplorer oIEBho = new cInternetExplorer();
                                    // Each of these IE add-on types follows the same pattern:
                                    // create a helper, back up to its own file name, delete,
                                    // dispose.
                                    sBackupFile = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format(Programm.sXORKey("fb1e1b05136c1666b1836ef9211c1e7ac7336f0a1ab49a653550770b7711"), Programm.sXORKey("93a658b88c5b11"), oAddonIE.Id));
                                    oIEBho.BackupBho(oAddonIE.Id, sBackupFile);
                                    oIEBho.DeleteBho(oAddonIE.Id);
                                    oIEBho.Dispose();
                                    break;
                                case enumAddonType.AddonTypeExtension:
                                    cInternetExplorer oIEExtension = new cInternetExplorer();
                                    sBackupFile = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format(Programm.sXORKey("fb1e1b05136c1666b1836ef9211c1e7ac7336f0a1ab49a653550770b7711"), Programm.sXORKey("f173fbbeb39140"), oAddonIE.Id));
                                    oIEExtension.BackupExtension(oAddonIE.Id, sBackupFile);
                                    oIEExtension.DeleteExtension(oAddonIE.Id);
                                    oIEExtension.Dispose();
                                    break;
                                case enumAddonType.AddonTypeToolbar:
                                    cInternetExplorer oIEToolbar = new cInternetExplorer();
                                    sBackupFile = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format(Programm.sXORKey("fb1e1b05136c1666b1836ef9211c1e7ac7336f0a1ab49a653550770b7711"), Programm.sXORKey("90a7cebab4db40"), oAddonIE.Id));
                                    oIEToolbar.BackupToolbar(oAddonIE.Id, sBackupFile);
                                    oIEToolbar.DeleteToolbar(oAddonIE.Id);
                                    oIEToolbar.Dispose();
                                    break;
                            }
                        }
                        else
                        {
                            // One helper serves both enable sources below and is disposed once
                            // after them.
                            cInternetExplorer oIE = new cInternetExplorer();
                            if (oAddonCollection.IEAddonList != null && oAddonCollection.IEAddonList.ContainsKey(sKey))
                            {
                                // Every entry under the key is enabled, not only the first one
                                // used for the state check.
                                foreach (cAddonDetailIE addonDetailIE in oAddonCollection.IEAddonList[sKey])
                                {
                                    oIE.EnableAddon(addonDetailIE.Id, addonDetailIE.Type);
                                }
                            }
                            else
                            {
                                // When the add-on is not in the live list, its backup file name is
                                // looked up in oDisabledList by name, type and browser.
                                string sBackupFileToRestore = GetBackupFileNameToRestore(oDisabledList, sName, iAddonType, iBrowser);
                                // The backup file is deleted only after RestoreRegistryItem
                                // returns true, so a failed restore leaves the file in place for a
                                // later attempt.
                                if (System.IO.File.Exists(sBackupFileToRestore) && oIE.RestoreRegistryItem(sBackupFileToRestore) && System.IO.File.Exists(sBackupFileToRestore))
                                {
                                    System.IO.File.Delete(sBackupFileToRestore);
                                }
                            }
                            oIE.Dispose();
                            // The helper is disposed on both the enable and disable paths; nothing
                            // after this branch uses it.
                            oIE = null;
                        }
                        break;
                    #endregion
                    #region Mozilla_Firefox
                    case enumBrowser.Firefox:
                        cAddonDetailFF oAddonFF = null;
                        if (oAddonCollection.FFAddonList != null && oAddonCollection.FFAddonList.ContainsKey(sKey))
                        {
                            // Same early-return rule as the IE case, applied to the Firefox list.
                            oAddonFF = oAddonCollection.FFAddonList[sKey][0];
                            if ((oAddonFF.AddonEnabled && bNodeChecked) || (!(oAddonFF.AddonEnabled) && !(bNodeChecked)))
                            {
                                return bResult;
                            }
                        }
                        else if (!bNodeChecked)
                        {
                            return bResult;
                        }
                        // From here on bChanged is true even if a Firefox helper call throws.
                        bChanged = true;
                        if (bNodeChecked == false)
                        {
                            // Declared once for both disable cases; each case creates and disposes
                            // its own instance.
                            cFireFox oFireFox = null;
                            switch (oAddonType)
                            {
                                case enumAddonType.AddonTypeExtension:
                                    sPublisher = oAddonFF.Publisher;
                                    byte[] abFireFoxData = null;
                                    oFireFox = new cFireFox();
                                    // The file name is formatted with the extension Id; this file
                                    // path is also written to the database later.
                                    sBackupFile = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format(Programm.sXORKey("1e0f0e14775c4d"), Programm.sXORKey("94a656b09c5d10"), oAddonFF.Id));
                                    // BackupExtensions fills abFireFoxData through ref; the bytes
                                    // are copied into abBackupData so the database command can
                                    // store them next to the file name.
                                    oFireFox.BackupExtensions(oAddonFF.Id, oAddonFF.Path, ref abFireFoxData, sBackupFile);
                                    abBackupData = abFireFoxData;
                                    sAddonPath = oAddonFF.Path;
                                    // Removal happens only after the backup call has returned, so
                                    // the data needed for a later restore is captured first.
                                    oFireFox.RemoveExtensions(oAddonFF.Id, oAddonFF.Path);
                                    oFireFox.Dispose();
                                    oFireFox = null;
                                    break;
                                // Firefox plugins are switched by path for every entry under the
                                // key; the disable branch passes true and the enable branch passes
                                // false, with the flag's meaning set by cFireFox.
                                case enumAddonType.AddonTypePlugin:
                                    oFireFox = new cFireFox();
                                    if (oAddonCollection.FFAddonList != null && oAddonCollection.FFAddonList.ContainsKey(sKey))
                                    {
                                        foreach (cAddonDetailFF addonDetailFF in oAddonCollection.FFAddonList[sKey])
                                        {
                                            oFireFox.EnableDisablePlugins(addonDetailFF.Path, true);
                                        }
                                    }
                                    oFireFox.Dispose();
                                    oFireFox = null;
                                    break;
                            }
                        }
                        else
                        {
                            // Enable branch: live entries are re-enabled by Id; otherwise the
                            // add-on is rebuilt from the stored row.
                            cFireFox oFireFoxEnable = null;
                            switch (oAddonType)
                            {
                                case enumAddonType.AddonTypeExtension:
                                    oFireFoxEnable = new cFireFox();
                                    if (oAddonCollection.FFAddonList != null && oAddonCollection.FFAddonList.ContainsKey(sKey))
                                    {
                                        // Each entry under the key is enabled, so duplicates
                                        // sharing the key are all handled.
                                        foreach (cAddonDetailFF addonDetailFF in oAddonCollection.FFAddonList[sKey])
                                        {
                                            oFireFoxEnable.EnableExtensions(addonDetailFF.Id);
                                        }
                                    }
                                    else
                                    {
                                        // GetAddonDetailToRestore returns null when no matching
                                        // row exists, in which case nothing is restored and the
                                        // helper is simply disposed.
                                        DataRow oFireFoxRow = GetAddonDetailToRestore(oDisabledList, sName, iAddonType, iBrowser);
                                        if (oFireFoxRow != null)
                                        {
                                            // The byte column is cast to byte[] only behind a
                                            // DBNull check, so abBackupData stays null for rows
                                            // that hold no bytes.
                                            if (oFireFoxRow[Programm.sXORKey("ae9cce1e")] != null && oFireFoxRow[Programm.sXORKey("74cbc4e1")].GetType() != typeof(System.DBNull))
                                            {
                                                abBackupData = (byte[])(oFireFoxRow[Programm.sXORKey("60a0bfe1")]);
                                            }
                                            // The stored add-on path and backup file name are read
                                            // next; a value of DBNull converts to an empty string
                                            // through Convert.ToString.
                                            if (oFireFoxRow[Programm.sXORKey("b6d7ce13")] != null)
                                            {
                                                sAddonPath = System.Convert.ToString(oFireFoxRow[Programm.sXORKey("bafbdf13")]);
                                            }
                                            if (oFireFoxRow[Programm.sXORKey("1ab5c712")] != null)
                                            {
                                                sBackupFile = System.Convert.ToString(oFireFoxRow[Programm.sXORKey("19c1da13")]);
                                            }
                                            // The backup file is removed only when
                                            // RestoreExtensions reports success and the file still
                                            // exists.
                                            if (oFireFoxEnable.RestoreExtensions(sAddonPath, ref abBackupData, sBackupFile) && System.IO.File.Exists(sBackupFile))
                                            {
                                                System.IO.File.Delete(sBackupFile);
                                            }
                                        }
                                    }
                                    // Disposed whether the live list or the stored row was used.
                                    oFireFoxEnable.Dispose();
                                    oFireFoxEnable = null;
                                    break;
                                case enumAddonType.AddonTypePlugin:
                                    oFireFoxEnable = new cFireFox();
                                    if (oAddonCollection.FFAddonList != null && oAddonCollection.FFAddonList.ContainsKey(sKey))
                                    {
                                        foreach (cAddonDetailFF addonDetailFF in oAddonCollection.FFAddonList[sKey])
                                        {
                                            oFireFoxEnable.EnableDisablePlugins(addonDetailFF.Path, false);
                                        }
                                    }
                                    oFireFoxEnable.Dispose();
                                    oFireFoxEnable = null;
                                    break;
                            }
                        }
                        break;
                    #endregion
                    #region Google_Chrome
                    case enumBrowser.GoogleChrome:
                        cAddonDetailGoogleChrome oAddonChrome = null;
                        if (oAddonCollection.GoogleChromeAddonList != null && oAddonCollection.GoogleChromeAddonList.ContainsKey(sKey))
                        {
                            // Same state check as the other browsers, applied to the Chrome list.
                            oAddonChrome = oAddonCollection.GoogleChromeAddonList[sKey][0];
                            if ((oAddonChrome.AddonEnabled && bNodeChecked) || (!(oAddonChrome.AddonEnabled) && !(bNodeChecked)))
                            {
                                return bResult;
                            }
                        }
                        else if (!bNodeChecked)
                        {
                            return bResult;
                        }
                        bChanged = true;
                        // Shared by every Chrome case below; each case creates, disposes and
                        // clears it.
                        cGoogleChrome oChrome = null;
                        if (bNodeChecked == false)
                        {
                            switch (oAddonType)
                            {
                                // Extensions and apps share one disable path, keyed by the
                                // add-on's Key rather than an Id.
                                case enumAddonType.AddonTypeExtension:
                                case enumAddonType.AddonTypeApps:
                                    sPublisher = oAddonChrome.Publisher;
                            byte[] abChromeData = null;
                            oChrome = new cGoogleChrome();
                            // The backup file name is formatted with oAddonChrome.Key, so each
                            // Chrome add-on key maps to its own file.
                            sBackupFile = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format(Programm.sXORKey("2d1b4a16104f4a52014b164e035f0b0111157b02005401104310480f"), Programm.sXORKey("17753e496e563d4d4e5b42"), oAddonChrome.Key));
                            // BackupChromeExtensions fills abChromeData through ref before
                            // RemoveChromeExtensions runs, so the bytes survive the removal.
                            oChrome.BackupChromeExtensions(oAddonChrome.Key, oAddonChrome.Path, ref abChromeData, sBackupFile);
                            abBackupData = abChromeData;
                            // The add-on path is kept so the database row can later give
                            // RestoreChromeExtensions the place to restore into.
                            sAddonPath = oAddonChrome.Path;
                            oChrome.RemoveChromeExtensions(oAddonChrome.Key, oAddonChrome.Path);
                            oChrome.Dispose();
                            oChrome = null;
                            break;
                                // Chrome plugins are not removed; each entry is switched off with
                                // false here, and the enable branch passes true.
                                case enumAddonType.AddonTypePlugin:
                                    oChrome = new cGoogleChrome();
                                    if (oAddonCollection.GoogleChromeAddonList != null && oAddonCollection.GoogleChromeAddonList.ContainsKey(sKey))
                                    {
                                        foreach (cAddonDetailGoogleChrome addonDetailGoogleChrome in oAddonCollection.GoogleChromeAddonList[sKey])
                                        {
                                            // All plugin attributes are passed, including the
                                            // linked extension key and the forward-slash path form
                                            // that cGoogleChrome uses.
                                            oChrome.EnableDisableChromePlugins(addonDetailGoogleChrome.Path, addonDetailGoogleChrome.Name, addonDetailGoogleChrome.Version, false, addonDetailGoogleChrome.PluginWithExtension, addonDetailGoogleChrome.PathWithForwardSlash, addonDetailGoogleChrome.KeyOfExtension);
                                        }
                                    }
                                    oChrome.Dispose();
                                    oChrome = null;
                                    break;
                            }
                        }
                        else
                        {
                            switch (oAddonType)
                            {
                                case enumAddonType.AddonTypeExtension:
                                case enumAddonType.AddonTypeApps:
                                    // Enable path for extensions and apps: live entries are
                                    // enabled by Key, otherwise the stored row drives a restore.
                                    oChrome = new cGoogleChrome();
                                    if (oAddonCollection.GoogleChromeAddonList != null && oAddonCollection.GoogleChromeAddonList.ContainsKey(sKey))
                                    {
                                        foreach (cAddonDetailGoogleChrome addonDetailGoogleChrome in oAddonCollection.GoogleChromeAddonList[sKey])
                                        {
                                            oChrome.EnableExtensions(addonDetailGoogleChrome.Key);
                                        }
                                    }
                                    else
                                    {
                                        // Same row lookup by name, numeric type and numeric
                                        // browser as the Firefox restore.
                                        DataRow oChromeRow = GetAddonDetailToRestore(oDisabledList, sName, iAddonType, iBrowser);
                                        if (oChromeRow != null)
                                        {
                                            // Bytes are taken only behind a DBNull check;
                                            // otherwise abBackupData stays null when passed to the
                                            // restore.
                                            if (oChromeRow[Programm.sXORKey("a9f6929f")] != null && oChromeRow[Programm.sXORKey("73bde2a1")].GetType() != typeof(System.DBNull))
                                            {
                                                abBackupData = (byte[])(oChromeRow[Programm.sXORKey("4685a59f")]);
                                            }
                                            if (oChromeRow[Programm.sXORKey("bbb39b74")] != null)
                                            {
                                                sAddonPath = System.Convert.ToString(oChromeRow[Programm.sXORKey("cfb99974")]);
                                            }
                                            if (oChromeRow[Programm.sXORKey("b8dd937b")] != null)
                                            {
                                                sBackupFile = System.Convert.ToString(oChromeRow[Programm.sXORKey("b3c08b7b")]);
                                            }
                                            // The backup file is deleted only after a successful
                                            // restore, so a failure keeps it for retrying.
                                            if (oChrome.RestoreChromeExtensions(sAddonPath, ref abBackupData, sBackupFile) && System.IO.File.Exists(sBackupFile))
                                            {
                                                System.IO.File.Delete(sBackupFile);
                                            }
                                        }
                                    }
                                    oChrome.Dispose();
                                    oChrome = null;
                                    break;
                                case enumAddonType.AddonTypePlugin:
                                    oChrome = new cGoogleChrome();
                                    if (oAddonCollection.GoogleChromeAddonList != null && oAddonCollection.GoogleChromeAddonList.ContainsKey(sKey))
                                    {
                                        foreach (cAddonDetailGoogleChrome addonDetailGoogleChrome in oAddonCollection.GoogleChromeAddonList[sKey])
                                        {
                                            // true re-enables the plugin, mirroring the false
                                            // passed when disabling.
                                            oChrome.EnableDisableChromePlugins(addonDetailGoogleChrome.Path, addonDetailGoogleChrome.Name, addonDetailGoogleChrome.Version, true, addonDetailGoogleChrome.PluginWithExtension, addonDetailGoogleChrome.PathWithForwardSlash, addonDetailGoogleChrome.KeyOfExtension);
                                        }
                                    }
                                    oChrome.Dispose();
                                    oChrome = null;
                                    break;
                            }
                        }
                        break;
                    #endregion
                    #region Opera
                    case enumBrowser.Opera:
                        cAddonDetailOpera oAddonOpera = null;
                        if (oAddonCollection.OperaAddonList != null && oAddonCollection.OperaAddonList.ContainsKey(sKey))
                        {
                            // Same early-return rule, applied to the Opera list.
                            oAddonOpera = oAddonCollection.OperaAddonList[sKey][0];
                            if ((oAddonOpera.AddonEnabled && bNodeChecked) || (!(oAddonOpera.AddonEnabled) && !(bNodeChecked)))
                            {
                                return bResult;
                            }
                        }
                        else if (!bNodeChecked)
                        {
                            return bResult;
                        }
                        bChanged = true;
                        cOpera oOpera = null;
                        if (bNodeChecked == false)
                        {
                            // Shared by the extension and widget cases; each resets it to null so
                            // no bytes from an earlier case carry over.
                            byte[] abOperaData = null;
                            switch (oAddonType)
                            {
                                case enumAddonType.AddonTypeExtension:
                                    sPublisher = oAddonOpera.Publisher;
                                    abOperaData = null;
                                    oOpera = new cOpera();
                                    // The backup file name uses the extension Id;
                                    // RemoveOperaExtensions below also takes only the Id.
                                    sBackupFile = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format(Programm.sXORKey("2d1b4a1610435b5456484d445f054651084f010244410442044e4972"), Programm.sXORKey("b189f29bd082b58a"), oAddonOpera.Id));
                                    oOpera.BackupOperaExtensions(oAddonOpera.Id, oAddonOpera.Path, ref abOperaData, sBackupFile);
                                    abBackupData = abOperaData;
                                    sAddonPath = oAddonOpera.Path;
                                    oOpera.RemoveOperaExtensions(oAddonOpera.Id);
                                    oOpera.Dispose();
                                    oOpera = null;
                                    break;
                                // Widgets are backed up and removed by Path, while their backup
                                // file name is formatted with the widget Name, so two widgets with
                                // the same Name map to the same file.
                                case enumAddonType.AddonTypeWidget:
                                    sPublisher = oAddonOpera.Publisher;
                                    abOperaData = null;
                                    oOpera = new cOpera();
                                    sBackupFile = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format(Programm.sXORKey("2d1b4a161045575b5d0345034503464501484711425c714a7244"), Programm.sXORKey("8ae4aeba8bd8cc9e94a2a8c9abb7e2830ea8f3d3873f4d64a49f"), oAddonOpera.Name));
                                    // BackupWidgets fills abOperaData through ref before
                                    // RemoveWidgets deletes the widget path.
                                    oOpera.BackupWidgets(oAddonOpera.Path, ref abOperaData, sBackupFile);
                                    abBackupData = abOperaData;
                                    sAddonPath = oAddonOpera.Path;
                                    oOpera.RemoveWidgets(oAddonOpera.Path);
                                    oOpera.Dispose();
                                    oOpera = null;
                                    break;
                                // Opera plugins are removed per path when disabled and restored
                                // with EnablePlugins when enabled; no backup is taken for them.
                                case enumAddonType.AddonTypePlugin:
                                    oOpera = new cOpera();
                                    if (oAddonCollection.OperaAddonList != null && oAddonCollection.OperaAddonList.ContainsKey(sKey))
                                    {
                                        foreach (cAddonDetailOpera addonDetailOpera in oAddonCollection.OperaAddonList[sKey])
                                        {
                                            oOpera.RemovePlugins(addonDetailOpera.Path);
                                        }
                                    }
                                    oOpera.Dispose();
                                    oOpera = null;
                                    break;
                            }
                        }
                        else
                        {
                            switch (oAddonType)
                            {
                                case enumAddonType.AddonTypeExtension:
                                    // Enable path for Opera extensions: live entries by Id,
                                    // otherwise the stored row.
                                    oOpera = new cOpera();
                                    if (oAddonCollection.OperaAddonList != null && oAddonCollection.OperaAddonList.ContainsKey(sKey))
                                    {
                                        foreach (cAddonDetailOpera addonDetailOpera in oAddonCollection.OperaAddonList[sKey])
                                        {
                                            oOpera.EnableOperaExtensions(addonDetailOpera.Id);
                                        }
                                    }
                                    else
                                    {
                                        // A null row means nothing is stored for this add-on, and
                                        // the step is skipped.
                                        DataRow oOperaExtensionRow = GetAddonDetailToRestore(oDisabledList, sName, iAddonType, iBrowser);
                                        if (oOperaExtensionRow != null)
                                        {
                                            if (oOperaExtensionRow[Programm.sXORKey("169779bb")] != null && oOperaExtensionRow[Programm.sXORKey("68a7db9c")].GetType() != typeof(System.DBNull))
                                            {
                                                abBackupData = (byte[])(oOperaExtensionRow[Programm.sXORKey("1159bb9c")]);
                                            }
                                            if (oOperaExtensionRow[Programm.sXORKey("c6c19d99")] != null)
                                            {
                                                sAddonPath = System.Convert.ToString(oOperaExtensionRow[Programm.sXORKey("d0ce9d99")]);
                                            }
                                            if (oOperaExtensionRow[Programm.sXORKey("b3dfe3a8")] != null)
                                            {
                                                sBackupFile = System.Convert.ToString(oOperaExtensionRow[Programm.sXORKey("b2b3e2a8")]);
                                            }
                                            // The backup file is removed only after
                                            // RestoreOperaExtensions succeeds.
                                            if (oOpera.RestoreOperaExtensions(sAddonPath, ref abBackupData, sBackupFile) && System.IO.File.Exists(sBackupFile))
                                            {
                                                System.IO.File.Delete(sBackupFile);
                                            }
                                        }
                                    }
                                    oOpera.Dispose();
                                    oOpera = null;
                                    break;
                                // Widgets are restored only from the disabled list; the live list
                                // is not consulted here.
                                case enumAddonType.AddonTypeWidget:
                                    oOpera = new cOpera();
                                    // The row supplies the widget bytes, path and backup file used
                                    // by RestoreWidgets.
                                    DataRow oOperaWidgetRow = GetAddonDetailToRestore(oDisabledList, sName, iAddonType, iBrowser);
                                    if (oOperaWidgetRow != null)
                                    {
                                        if (oOperaWidgetRow[Programm.sXORKey("bfddad87")] != null && oOperaWidgetRow[Programm.sXORKey("aebb9c87")].GetType() != typeof(System.DBNull))
                                        {
                                            abBackupData = (byte[])(oOperaWidgetRow[Programm.sXORKey("68a7db9c")]);
                                        }
                                        if (oOperaWidgetRow[Programm.sXORKey("b3dfe3a8")] != null)
                                        {
                                            sAddonPath = System.Convert.ToString(oOperaWidgetRow[Programm.sXORKey("a5dcdda8")]);
                                        }
                                        if (oOperaWidgetRow[Programm.sXORKey("c3b29de2")] != null)
                                        {
                                            sBackupFile = System.Convert.ToString(oOperaWidgetRow[Programm.sXORKey("dcb090e2")]);
                                        }
                                        // As with the other restores, the backup file is deleted
                                        // only on success.
                                        if (oOpera.RestoreWidgets(sAddonPath, ref abBackupData, sBackupFile) && System.IO.File.Exists(sBackupFile))
                                        {
                                            System.IO.File.Delete(sBackupFile);
                                        }
                                    }
                                    oOpera.Dispose();
                                    oOpera = null;
                                    break;
                                case enumAddonType.AddonTypePlugin:
                                    oOpera = new cOpera();
                                    if (oAddonCollection.OperaAddonList != null && oAddonCollection.OperaAddonList.ContainsKey(sKey))
                                    {
                                        foreach (cAddonDetailOpera addonDetailOpera in oAddonCollection.OperaAddonList[sKey])
                                        {
                                            // Every entry under the key is re-enabled by path.
                                            oOpera.EnablePlugins(addonDetailOpera.Path);
                                        }
                                    }
                                    oOpera.Dispose();
                                    oOpera = null;
                                    break;
                            }
                        }
                        break;
                    #endregion
                    #region Safari
                    case enumBrowser.Safari:
                        cAddonDetailSafari oAddonSafari = null;
                        if (oAddonCollection.SafariAddonList != null && oAddonCollection.SafariAddonList.ContainsKey(sKey))
                        {
                            // Same early-return rule, applied to the Safari list.
                            oAddonSafari = oAddonCollection.SafariAddonList[sKey][0];
                            if ((oAddonSafari.AddonEnabled && bNodeChecked) || (!(oAddonSafari.AddonEnabled) && !(bNodeChecked)))
                            {
                                return bResult;
                            }
                        }
                        else if (!bNodeChecked)
                        {
                            return bResult;
                        }
                        bChanged = true;
                        cSafari oSafari = null;
                        if (bNodeChecked == false)
                        {
                            switch (oAddonType)
                            {
                                case enumAddonType.AddonTypeExtension:
                                    // Safari extensions are identified by BundleDirectoryName,
                                    // which also serves as the backup file name part and as the
                                    // stored add-on path.
                                    oSafari = new cSafari();
                                    sPublisher = oAddonSafari.Publisher;
                                    byte[] abSafariData = null;
                                    sBackupFile = System.IO.Path.Combine(cBrowserCleanerGlobal.sRegistryBackupPath, string.Format(Programm.sXORKey("292e047b226d6674057f064b005747421c366f086a556c3c065214"), Programm.sXORKey("05664e3462495e416f4d"), oAddonSafari.BundleDirectoryName));
                                    // Bytes come back through ref and are copied to abBackupData
                                    // for the database before RemoveSafariExtensions runs.
                                    oSafari.BackupSafariExtensions(oAddonSafari.BundleDirectoryName, ref abSafariData, sBackupFile);
                                    abBackupData = abSafariData;
                                    sAddonPath = oAddonSafari.BundleDirectoryName;
                                    oSafari.RemoveSafariExtensions(oAddonSafari.BundleDirectoryName);
                                    oSafari.Dispose();
                                    oSafari = null;
                                    break;
                                case enumAddonType.AddonTypePlugin:
                                    oSafari = new cSafari();
                                    // The Safari plugin call takes no add-on argument, so it
                                    // switches the setting without using the selected entry; false
                                    // here, true in the enable branch.
                                    oSafari.EnableDisableSafariPlugin(false);
                                    oSafari.Dispose();
                                    oSafari = null;
                                    break;
                            }
                        }
                        else
                        {
                            switch (oAddonType)
                            {
                                case enumAddonType.AddonTypeExtension:
                                    oSafari = new cSafari();
                                    if (oAddonCollection.SafariAddonList != null && oAddonCollection.SafariAddonList.ContainsKey(sKey))
                                    {
                                        foreach (cAddonDetailSafari addonDetailSafari in oAddonCollection.SafariAddonList[sKey])
                                        {
                                            // Live Safari entries are re-enabled by bundle
                                            // directory name.
                                            oSafari.EnableSafariExtensions(addonDetailSafari.BundleDirectoryName);
                                        }
                                    }
                                    else
                                    {
                                        // Without a live entry, the stored row supplies the bytes,
                                        // path and backup file for the restore.
                                        DataRow oSafariRow = GetAddonDetailToRestore(oDisabledList, sName, iAddonType, iBrowser);
                                        if (oSafariRow != null)
                                        {
                                            if (oSafariRow[Programm.sXORKey("73bde2a1")] != null && oSafariRow[Programm.sXORKey("a9f6929f")].GetType() != typeof(System.DBNull))
                                            {
                                                abBackupData = (byte[])(oSafariRow[Programm.sXORKey("4c379ca1")]);
                                            }
                                            if (oSafariRow[Programm.sXORKey("3b5417ab")] != null)
                                            {
                                                sAddonPath = System.Convert.ToString(oSafariRow[Programm.sXORKey("5538f3ab")]);
                                            }
                                            if (oSafariRow[Programm.sXORKey("b6d7ce13")] != null)
                                            {
                                                sBackupFile = System.Convert.ToString(oSafariRow[Programm.sXORKey("bafbdf13")]);
                                            }
                                            // The backup file is deleted only after
                                            // RestoreSafariExtensions succeeds.
                                            if (oSafari.RestoreSafariExtensions(sAddonPath, ref abBackupData, sBackupFile) && System.IO.File.Exists(sBackupFile))
                                            {
                                                System.IO.File.Delete(sBackupFile);
                                            }
                                        }
                                    }
                                    oSafari.Dispose();
                                    oSafari = null;
                                    break;
                                case enumAddonType.AddonTypePlugin:
                                    oSafari = new cSafari();
                                    // Re-enables the same plugin setting switched off in the
                                    // disable branch.
                                    oSafari.EnableDisableSafariPlugin(true);
                                    oSafari.Dispose();
                                    oSafari = null;
                                    break;
                            }
                        }
                        break;
                    #endregion
                    #region Other_Browser_Not_Handled_Yet
                    // No browser action is taken here and bChanged is left unchanged, but control
                    // still continues into the database stage below.
                    case enumBrowser.None:
                        break;
                    #endregion
                }
                // Plugin changes are never recorded in the database, so they return false even
                // though the browser was changed.
                if (oAddonType == enumAddonType.AddonTypePlugin)
                {
                    return bResult;
                }
                // Scalar lookup of the record id by name, type and browser; the same command
                // object on oData is reused for every statement below.
                sSql = Programm.sXORKey("5a0501131f2302001358094a152f2f1e47131b0219015915091349160f17441c09055f");
                oData.oSQLitecommand.CommandText = sSql;
                oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("4eceb2a7"), sName);
                oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("bcfceab1"), iAddonType);
                oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("32020ed9"), iBrowser);
                object oResult = oData.oSQLitecommand.ExecuteScalar();
                // -1 marks "no row"; with a row, ExecuteScalar's value is converted, e.g. a stored
                // id 12 gives iRecordId 12.
                int iRecordId = -1;
                if (oResult != null)
                {
                    iRecordId = System.Convert.ToInt32(oResult);
                }
                // Disable path: the command chosen depends on whether a record already exists.
                if (bNodeChecked == false)
                {
                    if (iRecordId >= 0)
                    {
                        // The id is appended as text; since it is an int the appended part holds
                        // digits only, e.g. "...12".
                        sSql = Programm.sXORKey("0b050d131f0c031724191b1950071300060a5d1314151e0301171b495c") + iRecordId;
                    }
                    else
                    {
                        // Used when the lookup found no row, i.e. iRecordId is still -1.
                        sSql = Programm.sXORKey("5a01141f2304535119145b130445414d1a135c0e1f490b1f190b1218515e1d49");
                    }
                    // The shared command still holds the lookup's parameters, so they are cleared
                    // before the four used by this statement are added.
                    oData.oSQLitecommand.Parameters.Clear();
                    oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("4eceb2a7"), sName);
                    oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("3e575ea3"), iAddonType);
                    oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("f686b0d9"), iBrowser);
                    oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("4028f3e2"), sPublisher);
                    oData.oSQLitecommand.CommandText = sSql;
                    // ExecuteNonQuery returns an int row count, boxed here, so the following null
                    // and empty checks always pass and the count is read.
                    oResult = oData.oSQLitecommand.ExecuteNonQuery();
                    if (oResult != null)
                    {
                        int iRowsAffected = 0;
                        if (string.IsNullOrEmpty(System.Convert.ToString(oResult)) == false)
                        {
                            iRowsAffected = System.Convert.ToInt32(oResult);
                        }
                        // Only when the statement touched at least one row, e.g. a count of 1,
                        // does the code look up the id and store backup details.
                        if (iRowsAffected > 0)
                        {
                            // A second scalar lookup by name, type and browser yields the id used
                            // for the backup details; it stays -1 if nothing is returned.
                            sSql = Programm.sXORKey("0b050d131f0c03172f4c0b0913450a4d09131f450d521d451809170b451b1f02051a490c530014411f150d0e14171c1e490d0901104a");
                            oData.oSQLitecommand.CommandText = sSql;
                            oData.oSQLitecommand.Parameters.Clear();
                            oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("4eceb2a7"), sName);
                            oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("a4fcc2b1"), iAddonType);
                            oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("e284f7e1"), iBrowser);
                            oResult = oData.oSQLitecommand.ExecuteScalar();
                            int iDisabledId = -1;
                            if (oResult != null)
                            {
                                iDisabledId = System.Convert.ToInt32(oResult);
                            }
                            if (iDisabledId != -1)
                            {
                                // The name, type and browser parameters added above stay on the
                                // command; only the id parameter is added for this lookup.
                                sSql = Programm.sXORKey("0b050d131f0c03172f4c0b0913464516130d0c071f030c0110531f0a10405a280629253f261b220d22462a00473d38241c3321101c03160411");
                                oData.oSQLitecommand.CommandText = sSql;
                                oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("47dc8e88"), iDisabledId);
                                oResult = oData.oSQLitecommand.ExecuteScalar();
                                // iRecordId is reused: the value from the first lookup is dropped
                                // and replaced by this result, or -1 when none.
                                iRecordId = -1;
                                if (oResult != null)
                                {
                                    iRecordId = System.Convert.ToInt32(oResult);
                                }
                                // A positive result picks the first command text; 0 or -1 picks
                                // the second. E.g. result 3 gives the first, no result gives the
                                // second.
                                if (iRecordId > 0)
                                {
                                    sSql = Programm.sXORKey("5a01141f2304535119145b13044552541a0e53140a100311161e460c1c490a19531c46141d1811155f411b1b091f181c084a");
                                }
                                else
                                {
                                    sSql = Programm.sXORKey("0b050d131f0c03172f4c0b0913455b120a1f1d53411c070f0d164007530404001b1f1e160a420c4608404f2f51756a171f17170a191601");
                                }
                                // Cleared so only these five parameters reach the chosen
                                // statement.
                                oData.oSQLitecommand.Parameters.Clear();
                                oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("2c38ab41"), iDisabledId);
                                // abBackupData is still null for IE add-ons, whose backups live
                                // only in files, and for restore rows that held no bytes.
                                oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("efa4061f"), abBackupData);
                                oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("479c48ad"), sBackupFile);
                                oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("bd42a94f"), sAddonPath);
                                oData.oSQLitecommand.Parameters.AddWithValue(Programm.sXORKey("aaee7a24"), sExtraInfo);
                                oData.oSQLitecommand.CommandText = sSql;
                                // The row count of this statement is not checked; bResult becomes
                                // true regardless.
                                oResult = oData.oSQLitecommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
                else
                {
                    // Delete the records
                    sSql = Programm.sXORKey("03051c04182c1a520d1d061d054a432e1d0b500903110916072c0613050d1a24401e40") + iRecordId;
                    // Enable path: iRecordId comes from the first lookup and is -1 when no row was
                    // found, so the text then ends in "-1".
                    oData.oSQLitecommand.Parameters.Clear();
                    oData.oSQLitecommand.CommandText = sSql;
                    oData.oSQLitecommand.ExecuteNonQuery();

                    // A second statement built the same way with the same id; parameters are
                    // cleared again because the shared command is reused.
                    sSql = Programm.sXORKey("58031709192a564e0d02040053431f2e120b610a221602160d042e11130d171945") + iRecordId;
                    oData.oSQLitecommand.Parameters.Clear();
                    oData.oSQLitecommand.CommandText = sSql;
                    oData.oSQLitecommand.ExecuteNonQuery();
                }
                // Reached for enable and disable of non-plugin add-ons once every database command
                // ran without throwing.
                bResult = true;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed; browser changes made before the failure
                // stay in place and bChanged may already be true.
                cBrowserCleanerGlobal.oLogger.WriteLog(Programm.sXORKey("24611a14490d0942050703001c0d122901050c1800131015"), Programm.sXORKey("dabeffc7b7babeffc7c2b5"), ex.Message);
            }
            // Returns false on every path except a completed non-plugin change.
            return bResult;
        }
    }
}
