/*
 * Builds a static catalogue of Windows registry settings for the scan engine to check, such as
 * DisableTaskMgr, NoRun or NoControlPanel, each wrapped in a cRegistryDetails. FillRegistryDetails
 * only works while bLoadWindowsSettings is true. It picks one of two entry sets by the operating
 * system's major version. For each setting it creates one entry per hive and appends it to the
 * shared lstRegDetails list through the scratch field oRegDetails. Key paths and service names
 * come from StringDecoder.Decode at run time, while subpaths and value names are literals. A final
 * pass copies each entry whose root key matches a decoded hive name once more under HKEY_USERS,
 * with a decoded prefix added to its key.
 */
using System;
using System.Collections.Generic;
using ScanEngine.Core;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Resources;

namespace ScanEngine.RegistryUtils
{
    /// <summary>
    /// The class has no instance members and all of its state is static. The catalogue filled by
    /// FillRegistryDetails is therefore one list, shared by every user of the class for the life of
    /// the process, and nothing in this class locks it.
    /// </summary>
    public class cRegistrySections
    {
        /// <summary>
        /// These are public static label and category texts kept beside the catalogue.
        /// FillRegistryDetails does not read them, so any use of them lies with other code.
        /// </summary>
        public static string MalwareName_For_WindowsSettings = "Windows Settings(Protection)";
        public static string MalwareCategory_For_WindowsSettings = "System Settings";
        /// <summary>
        /// This is the catalogue that FillRegistryDetails builds, in section order. Within a
        /// section the current-user entry usually comes before its local-machine partner, and the
        /// HKEY_USERS copies come last. The list is not cleared here, so each further call while
        /// the flag is true appends another full set, copies included.
        /// </summary>
        public static List<cRegistryDetails> lstRegDetails = new List<cRegistryDetails>();
        public static List<cRegistryDetails> lstErrorRegDetails = new List<cRegistryDetails>();
        /// <summary>
        /// This scratch reference is reused for every entry. After a fill it still points at the
        /// last entry the chosen branch appended. Because the list holds the same object, editing
        /// it through this field also changes the listed entry.
        /// </summary>
        public static cRegistryDetails oRegDetails = null;
        /// <summary>
        /// These are paths to the wuauserv and wscsvc service keys, under the SYSTEM tree of
        /// HKEY_LOCAL_MACHINE. Like the other REG_ constants here, FillRegistryDetails does not
        /// read them; it takes its paths from StringDecoder.Decode and from literals instead.
        /// </summary>
        public const string REG_WIN_UPDATE_KEY = "SYSTEM\\CurrentControlSet\\services\\wuauserv";
        public const string REG_WIN_SECURITY_CENTER_KEY = "SYSTEM\\CurrentControlSet\\services\\wscsvc";
        /// <summary>
        /// The paths carry no hive prefix, so any code that opens them must choose
        /// HKEY_CURRENT_USER or HKEY_LOCAL_MACHINE itself. Software\Policies keys of this form can
        /// exist under either hive.
        /// </summary>
        public const string REG_WINDOWS_WIN_SYSTEM_KEY = "Software\\Policies\\Microsoft\\Windows\\System";
        public const string REG_IE_RESTRICTIONS_KEY = "Software\\Policies\\Microsoft\\Internet Explorer\\Restrictions";
        public const string REG_IE_TOOLBAR_RESTRICTIONS_KEY = "Software\\Policies\\Microsoft\\Internet Explorer\\Toolbars\\Restrictions";
        /// <summary>
        /// The casing differs between these two constants (Software versus SOFTWARE, Policies
        /// versus policies). That has no effect, because registry key names are compared without
        /// regard to case.
        /// </summary>
        public const string REG_POLICY_EXPLORER_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer";
        public const string REG_WINDOWS_POLICY_SYSTEM_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\policies\\system";
        public const string REG_EXPLORER_ADVANCED_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced";
        /// <summary>
        /// These are subkeys of Explorer\Advanced\Folder. Literal subpaths in FillRegistryDetails,
        /// such as @"Advanced\Folder\Hidden\SHOWALL" and @"Advanced\Folder\HideFileExt", end with
        /// the same tails as these constants.
        /// </summary>
        public const string REG_EXPLORER_NOHIDDEN_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced\\Folder\\Hidden\\NOHIDDEN";
        public const string REG_EXPLORER_SUPER_HIDDEN_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced\\Folder\\SuperHidden";
        public const string REG_EXPLORER_HIDDEN_SHOWALL_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced\\Folder\\Hidden\\SHOWALL";
        public const string REG_EXPLORER_HIDEFILEEXT_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced\\Folder\\HideFileExt";
        public const string REG_UNINSTALL_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Uninstall";
        /// <summary>
        /// This is the SharedAccess service key, another path under CurrentControlSet\services that
        /// exists only in the HKEY_LOCAL_MACHINE hive.
        /// </summary>
        public const string REG_SHARED_ACCESS_KEY = "SYSTEM\\CurrentControlSet\\services\\SharedAccess";
        public const string REG_EXPLORER_HIDDEN_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced\\Folder\\Hidden";
        /// <summary>
        /// This is the open command key of the IEXPLORE.EXE entry under Clients\StartMenuInternet.
        /// Its default value holds the command line used to start that browser.
        /// </summary>
        public const string REG_IE_CLIENT_KEY = "SOFTWARE\\Clients\\StartMenuInternet\\IEXPLORE.EXE\\shell\\open\\command";
        public const string REG_NO_PROG_FEATURE_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Programs";
        /// <summary>
        /// This flag gates FillRegistryDetails. While it is true, a call fills the catalogue; when
        /// it is false, the call returns without touching any list. Nothing in this class ever sets
        /// it to false, so turning the load off is left to other code.
        /// </summary>
        public static bool bLoadWindowsSettings = true;

        /// <summary>
        /// The fill runs in two stages. First, one OS-specific branch adds an entry per hive for
        /// each setting; then a pass copies the matching entries under HKEY_USERS. Along the way it
        /// reads Environment.OSVersion, queries the platform and shell folder paths for the
        /// Internet Explorer entry, and calls StringDecoder.Decode for key paths and service names.
        /// There is no try block, so an exception from any of these stops the fill partway and
        /// leaves the entries already added in lstRegDetails.
        /// </summary>
        public static void FillRegistryDetails()
        {
            if (bLoadWindowsSettings == true)
            {
                #region for Windows Xp and lower
                // A major version below 6 selects the first entry set. Environment.OSVersion
                // reports 5.x for the NT 5 releases and 6 or more for later ones, so a version of
                // 5.1 lands here and 6.1 goes to the else branch. The two sets mostly mirror each
                // other, but they differ in restart types, in some sections, and in the integers
                // passed to StringDecoder.Decode.
                if (Environment.OSVersion.Version.Major < 6)
                {
                    #region Folder Option
                    // Every entry follows one positional pattern. The arguments are the setting
                    // section; the hive name from RegistryKey.ToString, here "HKEY_CURRENT_USER";
                    // a key path decoded at run time; two literal strings; NoActionTaken as the
                    // starting action type; the action to perform; and the restart kind. Each
                    // object is added before oRegDetails is reassigned. Reversing those two steps
                    // would drop this entry and add the next one twice.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Folder_Option, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-1450252885 - -11001797) ^ -1440710102), @"Advanced\Folder\Hidden\NOHIDDEN", @"NoFileFolderConnection", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    // This local-machine twin reuses the same two literals. It differs only in its
                    // hive name, which RegistryKey.ToString gives as "HKEY_LOCAL_MACHINE", and in
                    // the integer passed to StringDecoder.Decode.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Folder_Option, Registry.LocalMachine.ToString(), StringDecoder.Decode(346932815 ^ 347832597), @"Advanced\Folder\Hidden\NOHIDDEN", @"NoFileFolderConnection", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Registry Tools
                    // The Registry Tools pair carries eRestartType.None, whereas the Folder Option
                    // pair above asks for LogOff. The restart kind is chosen per section and, in
                    // places, per hive.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Registry_Tools, Registry.CurrentUser.ToString(), StringDecoder.Decode(-61837380 >> 1 ^ -29462488), @"Policies\System", @"DisableRegistryTools", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Registry_Tools, Registry.LocalMachine.ToString(), StringDecoder.Decode(~-655825134 ^ 654401307), @"Policies\System", @"DisableRegistryTools", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Task Manager
                    // Task Manager, Registry Tools and No Display all share the literal
                    // @"Policies\System" subpath. Within this block, only the value name and the
                    // decoded key path tell these entries apart.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Manager, Registry.CurrentUser.ToString(), StringDecoder.Decode(-(-2101130803) ^ 2099966405), @"Policies\System", @"DisableTaskMgr", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Manager, Registry.LocalMachine.ToString(), StringDecoder.Decode(1097635687 ^ 1098567825), @"Policies\System", @"DisableTaskMgr", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Run Command
                    // The two hives use different literals here. The current-user entry pairs
                    // @"Advanced" with Start_ShowRun, while the local-machine entry pairs
                    // @"Policies\Explorer" with NoRun. The pair is not a mirror, so each entry
                    // must be edited on its own.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Run_Command, Registry.CurrentUser.ToString(), StringDecoder.Decode(-1460159504 ^ 1374600157 ^ -116439177), @"Advanced", @"Start_ShowRun", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Run_Command, Registry.LocalMachine.ToString(), StringDecoder.Decode(956243617 ^ 954817019), @"Policies\Explorer", @"NoRun", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region No Search
                    // No Search is a true mirror pair: both entries use @"Policies\Explorer" and
                    // NoFind, and only the hive and the decoded key path differ.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Search, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-1978374031 + -1302963062) ^ 1014793121), @"Policies\Explorer", @"NoFind", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Search, Registry.LocalMachine.ToString(), StringDecoder.Decode(-23272439 << 4 ^ -371718198), @"Policies\Explorer", @"NoFind", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region No Display
                    // The No Display pair uses a different value name in each hive:
                    // DisableBackButton for the current user and NoDispBackgroundPage for the
                    // local machine. In this branch both ask for no restart, while the else branch
                    // gives the same pair LogOff.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Display, Registry.CurrentUser.ToString(), StringDecoder.Decode(-647640398 ^ -646738620), @"Policies\System", @"DisableBackButton", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Display, Registry.LocalMachine.ToString(), StringDecoder.Decode(148781699 ^ -558019577 ^ -696962702), @"Policies\System", @"NoDispBackgroundPage", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Window Update
                    // Window_Update is the first section where the fourth argument is decoded
                    // rather than literal. Its entries also need a full Restart. ServiceName is
                    // assigned after construction because the constructor takes no service name.
                    // Since the list stores a reference, setting it before or after Add leaves the
                    // same stored entry.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Window_Update, Registry.LocalMachine.ToString(), StringDecoder.Decode(unchecked(-(-2101130803)) ^ 2099969759), StringDecoder.Decode(-324863383 ^ -323489935), @"AUOptions", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.Restart);
                    oRegDetails.ServiceName = StringDecoder.Decode(unchecked(52762566 - 474744491) ^ -422619041);
                    lstRegDetails.Add(oRegDetails);

                    // The current-user Window_Update entry passes the same integer expression to
                    // StringDecoder.Decode as the local-machine entry above. It then takes its own
                    // literal subpath, "AU", and the value NoAutoUpdate, plus a separately decoded
                    // service name.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Window_Update, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-(-2101130803)) ^ 2099969759), @"AU", @"NoAutoUpdate", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.Restart);
                    oRegDetails.ServiceName = StringDecoder.Decode(2019956448 ^ 2020630436);
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Internet Option
                    // The Internet Option block fills two sections. IE_Closing uses NoBrowserClose
                    // under @"Restrictions" in both hives. IE_Internet_Option follows it with a
                    // different pattern.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Closing, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-1827440976 + 162198585) ^ -1666702451), @"Restrictions", @"NoBrowserClose", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Closing, Registry.LocalMachine.ToString(), StringDecoder.Decode(1660683570 ^ 1659522134), @"Restrictions", @"NoBrowserClose", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);

                    // For IE_Internet_Option, the fourth argument is Control_RunDLL command text
                    // rather than a subpath. The hives carry different command texts ("@0,@1"
                    // versus "NetSetup=0") while sharing the value name NoNetSetup. This entry
                    // passes StringDecoder.Decode the same integer expression as the local-machine
                    // IE_Closing entry just above it.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Internet_Option, Registry.CurrentUser.ToString(), StringDecoder.Decode(1660683570 ^ 1659522134), @"Control_RunDLL inetcpl.cpl @0,@1", @"NoNetSetup", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Internet_Option, Registry.LocalMachine.ToString(), StringDecoder.Decode(778145615 ^ 779601451), @"Control_RunDLL inetcpl.cpl,NetSetup=0", @"NoNetSetup", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Address Bar
                    // In the Address Bar pair, the current-user entry uses
                    // @"Toolbars\Restrictions" and NoAddressList, while the local-machine entry
                    // uses @"Policies\Explorer" and NoWebView. Here they ask for no restart; the
                    // else branch gives them LogOff.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Address_Bar, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-1827440976 + 162198585) ^ -1666703159), @"Toolbars\Restrictions", @"NoAddressList", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Address_Bar, Registry.LocalMachine.ToString(), StringDecoder.Decode(18510073 << 6 ^ 1183478880), @"Policies\Explorer", @"NoWebView", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Command Prompt
                    // Both Command Prompt entries read DisableCMD. The current-user entry takes
                    // the short subpath @"System", whereas the local-machine entry takes
                    // @"Policies\System".
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.CMD_Prompt, Registry.CurrentUser.ToString(), StringDecoder.Decode(-1589789659 ^ -1590954269), @"System", @"DisableCMD", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.CMD_Prompt, Registry.LocalMachine.ToString(), StringDecoder.Decode(915114843 ^ 916308381), @"Policies\System", @"DisableCMD", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Control Pannel
                    // The Control Panel pair shares the value name NoControlPanel but places it
                    // under @"Advanced" for the current user and @"Policies\Explorer" for the
                    // local machine.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Control_Pannel, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-1329340304 + 874667531) ^ -454002399), @"Advanced", @"NoControlPanel", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Control_Pannel, Registry.LocalMachine.ToString(), StringDecoder.Decode(-947374559 >> 4 ^ -59849672), @"Policies\Explorer", @"NoControlPanel", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Hidden File Check
                    // This block covers two sections, Hidden_File_Check and System_Files_Check,
                    // with four entries that all sit under the SHOWALL subpath. Each entry sets
                    // ScanIn64View to true after construction. Entries that skip that assignment
                    // keep whatever value the cRegistryDetails constructor leaves.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_File_Check, Registry.CurrentUser.ToString(), StringDecoder.Decode(485440102 << 2 ^ 1940562638), @"Advanced\Folder\Hidden\SHOWALL", @"Checked_Value", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_File_Check, Registry.LocalMachine.ToString(), StringDecoder.Decode(1251001596 ^ -1392021029 ^ -410911119), @"Advanced\Folder\Hidden\SHOWALL", @"CheckedValue", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    // The System_Files_Check entries share the SHOWALL subpath with the
                    // Hidden_File_Check entries above but read ShowSuperHidden. Only the section,
                    // the value name and the decoded key path separate the two pairs.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.System_Files_Check, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(208308073 + -318151294) ^ -110780175), @"Advanced\Folder\Hidden\SHOWALL", @"ShowSuperHidden", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.System_Files_Check, Registry.LocalMachine.ToString(), StringDecoder.Decode(1660683570 ^ 1659521320), @"Advanced\Folder\Hidden\SHOWALL", @"ShowSuperHidden", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Show All Files Check
                    // For the current user, Show_All_Files_Check reads Hidden under @"Advanced".
                    // The local-machine entry reads CheckedValue under the SHOWALL subpath. Both
                    // entries set ScanIn64View.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Show_All_Files_Check, Registry.CurrentUser.ToString(), StringDecoder.Decode(517462242 >> 6 ^ 7148473), @"Advanced", @"Hidden", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Show_All_Files_Check, Registry.LocalMachine.ToString(), StringDecoder.Decode(2019956448 ^ 2020629050), @"Advanced\Folder\Hidden\SHOWALL", @"CheckedValue", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Show Desktop Icon
                    // Show_Desktop_Icon exists only in this branch; the else branch has no entry
                    // for this section. Its value name is a braced CLSID string under
                    // @"Advanced\NewStartPanel", identical for both hives.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Show_Desktop_Icon, Registry.CurrentUser.ToString(), StringDecoder.Decode(-304074905 ^ -302619929), @"Advanced\NewStartPanel", @"{20D04FE0-3AEA-1069-A2D8-08002B30309D}", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Show_Desktop_Icon, Registry.LocalMachine.ToString(), StringDecoder.Decode(-1734293339 >> 6 ^ -25899358), @"Advanced\NewStartPanel", @"{20D04FE0-3AEA-1069-A2D8-08002B30309D}", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region File Extensions Check
                    // For the current user, File_Extensions_Check reads HideFileExt under
                    // @"Advanced". For the local machine it reads CheckedValue under
                    // @"Advanced\Folder\HideFileExt", which matches the tail of
                    // REG_EXPLORER_HIDEFILEEXT_KEY.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.File_Extensions_Check, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-1450252885 - -11001797) ^ -1440707744), @"Advanced", @"HideFileExt", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.File_Extensions_Check, Registry.LocalMachine.ToString(), StringDecoder.Decode(-2076650038 ^ 2065001148 ^ -12848794), @"Advanced\Folder\HideFileExt", @"CheckedValue", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Shut Down Command
                    // Both Shut Down Command entries use @"Advanced" and ShutdownWithoutLogon with
                    // LogOff. Only the hive and the decoded key path differ.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Shut_Down_Command, Registry.CurrentUser.ToString(), StringDecoder.Decode(43761416 ^ 42858578), @"Advanced", @"ShutdownWithoutLogon", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Shut_Down_Command, Registry.LocalMachine.ToString(), StringDecoder.Decode(unchecked(1844225447 + -424252461) ^ 1421170208), @"Advanced", @"ShutdownWithoutLogon", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Settings Folder
                    // Settings_Folder is another section found only in this branch. For the
                    // current user it reads Start_ShowSettings under @"Advanced"; for the local
                    // machine it reads NoSetFolders under @"Policies\Explorer".
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Settings_Folder, Registry.CurrentUser.ToString(), StringDecoder.Decode(1097635687 ^ 1098567741), @"Advanced", @"Start_ShowSettings", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Settings_Folder, Registry.LocalMachine.ToString(), StringDecoder.Decode(955611607 ^ 954416781), @"Policies\Explorer", @"NoSetFolders", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Task Bar Contex Menu
                    // The Task Bar Contex Menu pair mirrors No Search: both use NoTrayContextMenu
                    // under @"Policies\Explorer" with LogOff.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Bar_Contex_Menu, Registry.CurrentUser.ToString(), StringDecoder.Decode(~1794437737 ^ -1793242420), @"Policies\Explorer", @"NoTrayContextMenu", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Bar_Contex_Menu, Registry.LocalMachine.ToString(), StringDecoder.Decode(unchecked(208308073 + -318151294) ^ -110777423), @"Policies\Explorer", @"NoTrayContextMenu", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Logoff Command
                    // This entry passes StringDecoder.Decode the same integer expression as the
                    // current-user Shut_Down_Command entry. It uses plain rather than verbatim
                    // literals, which makes no difference for strings without backslashes.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Loggoff_Command, Registry.CurrentUser.ToString(), StringDecoder.Decode(43761416 ^ 42858578), "Advanced", "QuickLogoff", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Loggoff_Command, Registry.LocalMachine.ToString(), StringDecoder.Decode(1478673384 ^ 1479836850), @"Policies\Explorer", @"StartMenuLogoff", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Start Menu Loggof
                    // Start_Menu_Loggof is a separate section from Loggoff_Command. For the
                    // current user it reads Start_ShowLogOff under @"Advanced"; for the local
                    // machine it reads StartMenuLogOff under @"Policies\Explorer", with LogOff as
                    // the restart.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Start_Menu_Loggof, Registry.CurrentUser.ToString(), StringDecoder.Decode(-1939888746 ^ -1904148097 ^ 46719923), @"Advanced", @"Start_ShowLogOff", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Start_Menu_Loggof, Registry.LocalMachine.ToString(), StringDecoder.Decode(-1272975719 ^ -1274435133), @"Policies\Explorer", @"StartMenuLogOff", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Add remove Program
                    // For the current user, Add_Remove_Program passes the literals
                    // "Start_ShowControlPanel" and "Software_". The local-machine entry uses
                    // @"Policies\Uninstall" and NoAddRemovePrograms, matching the tail of
                    // REG_UNINSTALL_KEY.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Add_Remove_Program, Registry.CurrentUser.ToString(), StringDecoder.Decode(726665166 ^ 726026484), @"Start_ShowControlPanel", @"Software_", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Add_Remove_Program, Registry.LocalMachine.ToString(), StringDecoder.Decode(1875926993 ^ 1875251435), @"Policies\Uninstall", @"NoAddRemovePrograms", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region No Windows Update
                    // No_Windows_Update is kept apart from the Window_Update section. Its
                    // current-user entry reads DisableWindowsUpdateAccess under @"WindowsUpdate",
                    // and its local-machine entry reads NoAutoUpdate under
                    // @"Policies\WindowsUpdate\AU". Neither entry sets a service name.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Windows_Update, Registry.CurrentUser.ToString(), StringDecoder.Decode(1979456351 ^ 1978293253), @"WindowsUpdate", @"DisableWindowsUpdateAccess", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Windows_Update, Registry.LocalMachine.ToString(), StringDecoder.Decode(-1233707383 ^ -1235133997), @"Policies\WindowsUpdate\AU", @"NoAutoUpdate", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Hidden Drives
                    // Hidden Drives (NoDrives) and Restricted Drives (RestrictDrives) below are
                    // both mirror pairs under @"Policies\Explorer", and all four entries ask for
                    // LogOff.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_Drives, Registry.CurrentUser.ToString(), StringDecoder.Decode(1077368691 ^ 1075908649), @"Policies\Explorer", @"NoDrives", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_Drives, Registry.LocalMachine.ToString(), StringDecoder.Decode(~2115189895 ^ -2114288606), @"Policies\Explorer", @"NoDrives", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Restricted Drives
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Restricted_Drives, Registry.CurrentUser.ToString(), StringDecoder.Decode(1555314194 ^ 1554149704), @"Policies\Explorer", @"RestrictDrives", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Restricted_Drives, Registry.LocalMachine.ToString(), StringDecoder.Decode(1262551795 ^ 1264010665), @"Policies\Explorer", @"RestrictDrives", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Internet Connection Sharing
                    // Internet_Connection_Sharing appears only in this branch. The local-machine
                    // entry reads Start under @"Parameters". The current-user entry uses
                    // @"Policies\Explorer" with a different value name. Each entry gets its own
                    // decoded ServiceName, and both need a Restart.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Internet_Connection_Sharing, Registry.LocalMachine.ToString(), StringDecoder.Decode(1627136161 ^ 1625976981), @"Parameters", @"Start", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.Restart);
                    oRegDetails.ServiceName = StringDecoder.Decode(unchecked(52762566 - 474744491) ^ -422624881);
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Internet_Connection_Sharing, Registry.CurrentUser.ToString(), StringDecoder.Decode(1251001596 ^ -1392021029 ^ -410917613), @"Policies\Explorer", @"NoWindowsUpdate", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.Restart);
                    oRegDetails.ServiceName = StringDecoder.Decode(-489891836 ^ -488994672);
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Window Security Center
                    // Both Window_Security_Center entries sit under @"Security Center" and read
                    // AntiVirusOverride and AntiVirusDisableNotify respectively. Each gets its own
                    // service name. In this branch both ask for Restart, whereas the else branch
                    // gives the current-user entry None.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Window_Security_Center, Registry.LocalMachine.ToString(), StringDecoder.Decode(~-2006438435 ^ 2004976350), @"Security Center", @"AntiVirusOverride", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.Restart);
                    oRegDetails.ServiceName = StringDecoder.Decode(-23272439 << 4 ^ -371715648);
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Window_Security_Center, Registry.CurrentUser.ToString(), StringDecoder.Decode(-947374559 >> 4 ^ -59845730), @"Security Center", @"AntiVirusDisableNotify", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.Restart);
                    oRegDetails.ServiceName = StringDecoder.Decode(1627136161 ^ 1625977329);
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Hidden File Folder Missing
                    // In this branch, the local-machine entry below is the only one built with
                    // eActionToPerform.AddValue; all others use ChangeValue. It also asks for
                    // Restart, while its twin in the else branch asks for None.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_File_Folder_Missing, Registry.CurrentUser.ToString(), StringDecoder.Decode(-304074905 ^ -302612971), @"Advanced", "Hidden", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_File_Folder_Missing, Registry.LocalMachine.ToString(), StringDecoder.Decode(1660683570 ^ 1659524160), @"Advanced\Folder\Hidden\SHOWALL", @"CheckedValue", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.AddValue, cEnums.eRestartType.Restart);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region No Internet Explorer
                    // This builds a full file path. If cWin32APIs.GetPlatform reports X64, it
                    // starts from the 32-bit Program Files folder (CSIDL_PROGRAM_FILESX86);
                    // otherwise it starts from CSIDL_PROGRAM_FILES. Either folder is combined with
                    // a decoded relative part, and the whole path is lower-cased using the current
                    // culture.
                    string strCmntFullPath = string.Empty;
                    if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                    { strCmntFullPath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILESX86), StringDecoder.Decode(unchecked(1228123787 + -1736513045) ^ -509293984)).ToLower(); }
                    else
                    { strCmntFullPath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), StringDecoder.Decode(726665166 ^ 726029784)).ToLower(); }

                    // This is the only entry in the branch whose fifth argument is computed rather
                    // than literal. It also passes string.Empty as the fourth argument and
                    // ScanIn64View true. Only a local-machine entry exists for
                    // No_Internet_Explorer.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Internet_Explorer, Registry.LocalMachine.ToString(), StringDecoder.Decode(1875926993 ^ 1875250567), string.Empty, strCmntFullPath, cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    #endregion
                }
                #endregion

                #region for Windows 7 and higher
                else
                {
                    #region Folder Option
                    // The else branch runs for major version 6 or higher. It uses the same
                    // construction pattern but has no Show_Desktop_Icon, Settings_Folder or
                    // Internet_Connection_Sharing entries. Several sections have different restart
                    // types, and the integers passed to StringDecoder.Decode often differ from
                    // those in the first branch.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Folder_Option, Registry.CurrentUser.ToString(), StringDecoder.Decode(-680303171 ^ -681237785), @"Advanced\Folder\Hidden\NOHIDDEN", @"NoFileFolderConnection", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Folder_Option, Registry.LocalMachine.ToString(), StringDecoder.Decode(unchecked(-(1737884684)) ^ -1736459090), @"Advanced\Folder\Hidden\NOHIDDEN", @"NoFileFolderConnection", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Registry Tools
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Registry_Tools, Registry.CurrentUser.ToString(), StringDecoder.Decode(-306299006 ^ -307726220), @"Policies\System", @"DisableRegistryTools", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Registry_Tools, Registry.LocalMachine.ToString(), StringDecoder.Decode(-1589789659 ^ -1590953005), @"Policies\System", @"DisableRegistryTools", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Task Manager
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Manager, Registry.CurrentUser.ToString(), StringDecoder.Decode(-489891836 ^ -488988686), @"Policies\System", @"DisableTaskMgr", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Manager, Registry.LocalMachine.ToString(), StringDecoder.Decode(1979456351 ^ 1978293417), @"Policies\System", @"DisableTaskMgr", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Run Command
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Run_Command, Registry.CurrentUser.ToString(), StringDecoder.Decode(~1239242612 ^ -1238044719), @"Advanced", @"Start_ShowRun", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Run_Command, Registry.LocalMachine.ToString(), StringDecoder.Decode(-647640398 ^ -646738456), @"Policies\Explorer", @"NoRun", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region No Search
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Search, Registry.CurrentUser.ToString(), StringDecoder.Decode(1056912677 ^ 1055486591), @"Policies\Explorer", @"NoFind", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Search, Registry.LocalMachine.ToString(), StringDecoder.Decode(-1802051995 ^ -1803511489), @"Policies\Explorer", @"NoFind", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region No Display
                    // Unlike the first branch, this No_Display pair asks for LogOff instead of
                    // None, and so does the Address Bar pair further down.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Display, Registry.CurrentUser.ToString(), StringDecoder.Decode(-1842115455 << 6 ^ -1930074186), @"Policies\System", @"DisableBackButton", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Display, Registry.LocalMachine.ToString(), StringDecoder.Decode(994106873 >> 1 ^ 498477322), @"Policies\System", @"NoDispBackgroundPage", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Window Update
                    // As in the first branch, both the key path and the fourth argument of this
                    // Window_Update entry are decoded. The service name is assigned afterwards and
                    // the entry asks for Restart.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Window_Update, Registry.LocalMachine.ToString(), StringDecoder.Decode(-2076650038 ^ 2065001148 ^ -12847206), StringDecoder.Decode(unchecked(-735684396 + 1562858010) ^ 827899894), @"AUOptions", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.Restart);
                    oRegDetails.ServiceName = StringDecoder.Decode(unchecked(-1329340304 + 874667531) ^ -454002881);
                    lstRegDetails.Add(oRegDetails);

                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Window_Update, Registry.CurrentUser.ToString(), StringDecoder.Decode(1027808375 ^ 1029002395), @"AU", @"NoAutoUpdate", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.Restart);
                    oRegDetails.ServiceName = StringDecoder.Decode(~500409950 ^ -499511067);
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Internet Option
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Closing, Registry.CurrentUser.ToString(), StringDecoder.Decode(485440102 << 2 ^ 1940562172), @"Restrictions", @"NoBrowserClose", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Closing, Registry.LocalMachine.ToString(), StringDecoder.Decode(unchecked(322765713 - -1485370207) ^ 1809039252), @"Restrictions", @"NoBrowserClose", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);

                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Internet_Option, Registry.CurrentUser.ToString(), StringDecoder.Decode(-647640398 ^ -646741034), @"Control_RunDLL inetcpl.cpl @0,@1", @"NoNetSetup", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Internet_Option, Registry.LocalMachine.ToString(), StringDecoder.Decode(-557372789 << 3 ^ -164684484), @"Control_RunDLL inetcpl.cpl,NetSetup=0", @"NoNetSetup", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Address Bar
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Address_Bar, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-735684396 + 1562858010) ^ 828104910), @"Toolbars\Restrictions", @"NoAddressList", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.IE_Address_Bar, Registry.LocalMachine.ToString(), StringDecoder.Decode(-489891836 ^ -488992220), @"Policies\Explorer", @"NoWebView", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Command Prompt
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.CMD_Prompt, Registry.CurrentUser.ToString(), StringDecoder.Decode(-489891836 ^ -488992062), @"System", @"DisableCMD", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.CMD_Prompt, Registry.LocalMachine.ToString(), StringDecoder.Decode(1097635687 ^ 1098571169), @"Policies\System", @"DisableCMD", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Control Pannel
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Control_Pannel, Registry.CurrentUser.ToString(), StringDecoder.Decode(1097635687 ^ 1098567741), @"Advanced", @"NoControlPanel", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Control_Pannel, Registry.LocalMachine.ToString(), StringDecoder.Decode(1040047296 ^ 1038850970), @"Policies\Explorer", @"NoControlPanel", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Hidden File Check
                    // In this branch both Hidden_File_Check entries read CheckedValue under
                    // SHOWALL. All four entries in the block set ScanIn64View to true before they
                    // are added.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_File_Check, Registry.CurrentUser.ToString(), StringDecoder.Decode(-1340058096 ^ -1338630842), @"Advanced\Folder\Hidden\SHOWALL", @"CheckedValue", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_File_Check, Registry.LocalMachine.ToString(), StringDecoder.Decode(617416278 ^ 618351872), @"Advanced\Folder\Hidden\SHOWALL", "CheckedValue", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.System_Files_Check, Registry.CurrentUser.ToString(), StringDecoder.Decode(1587279458 ^ -1592509176 ^ -6715536), @"Advanced\Folder\Hidden\SHOWALL", @"ShowSuperHidden", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.System_Files_Check, Registry.LocalMachine.ToString(), StringDecoder.Decode(unchecked(-(1374809158)) ^ -1374134368), @"Advanced\Folder\Hidden\SHOWALL", @"ShowSuperHidden", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Show All Files Check
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Show_All_Files_Check, Registry.CurrentUser.ToString(), StringDecoder.Decode(~184858219 ^ -185793202), @"Advanced", @"Hidden", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Show_All_Files_Check, Registry.LocalMachine.ToString(), StringDecoder.Decode(1627136161 ^ 1625975931), @"Advanced\Folder\Hidden\SHOWALL", @"CheckedValue", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region File Extensions Check
                    // The File_Extensions_Check literals match the first branch: HideFileExt under
                    // @"Advanced" for the current user, and CheckedValue under
                    // @"Advanced\Folder\HideFileExt" for the local machine.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.File_Extensions_Check, Registry.CurrentUser.ToString(), StringDecoder.Decode(467153177 >> 4 ^ 28036353), @"Advanced", @"HideFileExt", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.File_Extensions_Check, Registry.LocalMachine.ToString(), StringDecoder.Decode(unchecked(52762566 - 474744491) ^ -422617333), @"Advanced\Folder\HideFileExt", @"CheckedValue", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Shut Down Command
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Shut_Down_Command, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-(-633246214)) ^ 631821660), @"Advanced", @"ShutdownWithoutLogon", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Shut_Down_Command, Registry.LocalMachine.ToString(), StringDecoder.Decode(unchecked(-(-1580277072)) ^ 1579637258), @"Advanced", @"ShutdownWithoutLogon", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Task Bar Contex Menu
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Bar_Contex_Menu, Registry.CurrentUser.ToString(), StringDecoder.Decode(-2030259919 ^ -2031421845), @"Policies\Explorer", @"NoTrayContextMenu", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Task_Bar_Contex_Menu, Registry.LocalMachine.ToString(), StringDecoder.Decode(-489891836 ^ -488988834), @"Policies\Explorer", @"NoTrayContextMenu", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Logoff Command
                    // This entry passes StringDecoder.Decode the same integer expression as the
                    // current-user No_Windows_Update entry further down.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Loggoff_Command, Registry.CurrentUser.ToString(), StringDecoder.Decode(~-508358283 ^ 509258192), "Advanced", "QuickLogoff", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Loggoff_Command, Registry.LocalMachine.ToString(), StringDecoder.Decode(1027808375 ^ 1029004077), @"Policies\Explorer", @"StartMenuLogoff", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Start Menu Loggof
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Start_Menu_Loggof, Registry.CurrentUser.ToString(), StringDecoder.Decode(-32790645 >> 6 ^ -1152572), @"Advanced", @"Start_ShowLogOff", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Start_Menu_Loggof, Registry.LocalMachine.ToString(), StringDecoder.Decode(-2076650038 ^ 2065001148 ^ -12847060), @"Policies\Explorer", @"StartMenuLogOff", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Add remove Program
                    // The Add_Remove_Program literals match the first branch, but here both
                    // entries ask for LogOff instead of None.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Add_Remove_Program, Registry.CurrentUser.ToString(), StringDecoder.Decode(~1784724682 ^ -1786179129), @"Start_ShowControlPanel", @"Software_", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Add_Remove_Program, Registry.LocalMachine.ToString(), StringDecoder.Decode(1849329106 ^ 1848432416), @"Policies\Uninstall", @"NoAddRemovePrograms", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region No Windows Update
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Windows_Update, Registry.CurrentUser.ToString(), StringDecoder.Decode(~-508358283 ^ 509258192), @"WindowsUpdate", @"DisableWindowsUpdateAccess", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    // This passes StringDecoder.Decode the same integer expression as the first
                    // branch's current-user Hidden_Drives entry.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Windows_Update, Registry.LocalMachine.ToString(), StringDecoder.Decode(1077368691 ^ 1075908649), @"Policies\WindowsUpdate\AU", @"NoAutoUpdate", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Hidden Drives
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_Drives, Registry.CurrentUser.ToString(), StringDecoder.Decode(282599721 ^ 281962099), @"Policies\Explorer", @"NoDrives", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_Drives, Registry.LocalMachine.ToString(), StringDecoder.Decode(391899048 ^ 390963442), @"Policies\Explorer", @"NoDrives", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Restricted Drives
                    // This entry reuses the Decode argument of the first branch's opening
                    // Folder_Option entry. The local-machine entry below reuses the one from this
                    // branch's local-machine Start_Menu_Loggof entry.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Restricted_Drives, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-1450252885 - -11001797) ^ -1440710102), @"Policies\Explorer", @"RestrictDrives", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Restricted_Drives, Registry.LocalMachine.ToString(), StringDecoder.Decode(-2076650038 ^ 2065001148 ^ -12847060), @"Policies\Explorer", @"RestrictDrives", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.LogOff);

                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Window Security Center
                    // The Window_Security_Center literals match the first branch. Here the
                    // local-machine entry asks for Restart and the current-user entry asks for
                    // None, and each still gets a decoded service name.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Window_Security_Center, Registry.LocalMachine.ToString(), StringDecoder.Decode(1084490941 >> 1 ^ 541348514), @"Security Center", @"AntiVirusOverride", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.Restart);
                    oRegDetails.ServiceName = StringDecoder.Decode(930900217 ^ 929708457);
                    lstRegDetails.Add(oRegDetails);
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Window_Security_Center, Registry.CurrentUser.ToString(), StringDecoder.Decode(-2030259919 ^ -2031427123), @"Security Center", @"AntiVirusDisableNotify", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ServiceName = StringDecoder.Decode(956243617 ^ 954814449);
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region Hidden File Folder Missing
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_File_Folder_Missing, Registry.CurrentUser.ToString(), StringDecoder.Decode(unchecked(-(-1390859064)) ^ 1391493706), @"Advanced", "Hidden", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    // AddValue again marks this local-machine entry as the only one in the branch
                    // that does not use ChangeValue. Here it asks for no restart.
                    oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.Hidden_File_Folder_Missing, Registry.LocalMachine.ToString(), StringDecoder.Decode(unchecked(208308073 + -318151294) ^ -110772839), @"Advanced\Folder\Hidden\SHOWALL", @"CheckedValue", cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.AddValue, cEnums.eRestartType.None);
                    oRegDetails.ScanIn64View = true;
                    lstRegDetails.Add(oRegDetails);
                    #endregion

                    #region No Internet Explorer
                    // Inside this branch the major version is already 6 or more, so only the
                    // minor-version test decides. A version of 6.0 or 6.1 adds the entry and 6.2
                    // or 6.3 skips it. A reported 10.0 also adds it, since its minor version is 0.
                    if (Environment.OSVersion.Version.Major > 5 && Environment.OSVersion.Version.Minor < 2)
                    {
                        // This variable is scoped to the if block, so it does not clash with the
                        // variable of the same name in the first branch. The path is built the
                        // same way, with its own decoded relative part.
                        string strCmntFullPath = string.Empty;
                        if (cWin32APIs.GetPlatform() == cEnums.Platform.X64)
                        { strCmntFullPath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILESX86), StringDecoder.Decode(2012977717 ^ 2012071971)).ToLower(); }
                        else
                        { strCmntFullPath = Path.Combine(cWin32APIs.GetShFolderPath(cEnums.CSIDL.CSIDL_PROGRAM_FILES), StringDecoder.Decode(~-2006438435 ^ 2004975668)).ToLower(); }

                        // The computed, lower-cased path goes in the fifth position with
                        // string.Empty before it, matching the first branch's No_Internet_Explorer
                        // entry except for the Decode argument.
                        oRegDetails = new cRegistryDetails(cEnums.eWindowsSettingSection.No_Internet_Explorer, Registry.LocalMachine.ToString(), StringDecoder.Decode(2019956448 ^ 2020623542), string.Empty, strCmntFullPath, cEnums.eActionType.NoActionTaken, cEnums.eActionToPerform.ChangeValue, cEnums.eRestartType.None);
                        oRegDetails.ScanIn64View = true;
                        lstRegDetails.Add(oRegDetails);
                    }
                    #endregion
                }

                // The copies go into a separate list first. Adding to lstRegDetails while foreach
                // enumerates it would throw InvalidOperationException on the next step of the
                // loop.
                List<cRegistryDetails> lstTempRegDetails = new List<cRegistryDetails>();
                foreach (cRegistryDetails item in lstRegDetails)
                {
                    // Only the root key side is lower-cased, so an entry can match only if the
                    // decoded text is itself lower case. Entries are tested in list order, and
                    // each match yields exactly one copy. The copies are not tested themselves
                    // because they sit in the temporary list.
                    if (item.RootKey.ToLower() == StringDecoder.Decode(unchecked(-735684396 + 1562858010) ^ 828093498))
                    {
                        // The copy is built with the parameterless constructor and filled field by
                        // field. ServiceName and ScanIn64View are not copied, so the copy keeps
                        // whatever that constructor leaves for them.
                        cRegistryDetails objRegDetails = new cRegistryDetails();
                        // RegistryKey.ToString on Registry.Users yields "HKEY_USERS", so every
                        // copy is rooted in that hive whatever the source entry's hive was.
                        objRegDetails.RootKey = Registry.Users.ToString();
                        // The decoded prefix is joined directly to the source key with no
                        // separator inserted, so any separator between them must be part of the
                        // decoded text.
                        objRegDetails.RegKey = StringDecoder.Decode(1849329106 ^ 1848432200) + item.RegKey;
                        objRegDetails.RegValueName = item.RegValueName;
                        objRegDetails.RegDefaultValueData = item.RegDefaultValueData;
                        // The action to perform is forced to ChangeValue rather than copied. A
                        // source entry marked AddValue would therefore produce a copy marked
                        // ChangeValue, while the restart kind, section and action type are carried
                        // over unchanged.
                        objRegDetails.ActionToPerform = cEnums.eActionToPerform.ChangeValue;
                        objRegDetails.RebootType = item.RebootType;
                        objRegDetails.Section = item.Section;
                        objRegDetails.Action = item.Action;
                        lstTempRegDetails.Add(objRegDetails);
                    }
                }
                // AddRange appends all the copies after every original entry, in the same relative
                // order as their sources. Any later loop over lstRegDetails sees each original
                // before its HKEY_USERS copy.
                lstRegDetails.AddRange(lstTempRegDetails);
                #endregion
            }
        }
    }
}
