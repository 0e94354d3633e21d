using System;
using ScanEngine.Core;

namespace ScanEngine.RegistryUtils
{
    /// <summary>
    /// One Windows-setting check of cRegistrySections: the registry value it reads, the data it
    /// expects there, what to do when the data differs and the restart that change needs.
    /// </summary>
    public class cRegistryDetails
    {
        public cEnums.eWindowsSettingSection Section { get; set; }
        public string RootKey { get; set; }
        public string RegKey { get; set; }
        public string RegValueName { get; set; }
        public string RegDefaultValueData { get; set; }
        public cEnums.eActionType Action { get; set; }
        public cEnums.eActionToPerform ActionToPerform { get; set; }
        public cEnums.eRestartType RebootType { get; set; }
        public bool ScanIn64View { get; set; }
        public string ServiceName { get; set; }

        // The UI's names for members above.
        public string KeyPath { get { return RegKey; } set { RegKey = value; } }
        public string ValueData { get { return RegDefaultValueData; } set { RegDefaultValueData = value; } }

        public cRegistryDetails()
        {
        }

        public cRegistryDetails(cEnums.eWindowsSettingSection oSection, string sRootKey, string sRegKey, string sDefaultValueData, string sValueName,
            cEnums.eActionType oAction, cEnums.eActionToPerform oActionToPerform, cEnums.eRestartType oRebootType)
        {
            Section = oSection;
            RootKey = sRootKey;
            RegKey = sRegKey;
            RegDefaultValueData = sDefaultValueData;
            RegValueName = sValueName;
            Action = oAction;
            ActionToPerform = oActionToPerform;
            RebootType = oRebootType;
        }
    }
}
