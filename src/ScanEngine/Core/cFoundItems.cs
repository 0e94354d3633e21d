using System;
using System.Xml.Serialization;

namespace ScanEngine.Core
{
    /// <summary>
    /// One detection: what was found (Value_1..Value_5, by FoundType), where, and what was done
    /// with it. Two items are equal when they name the same object: the same FoundType and
    /// FoundArea and the same Value_1..Value_3 (ignoring case; null and empty count as equal), so
    /// List.Contains and Except treat a re-found or reloaded item as the one already listed.
    /// </summary>
    [Serializable]
    public class cFoundItems
    {
        public string Value_1 { get; set; }
        public string Value_2 { get; set; }
        public string Value_3 { get; set; }
        public string Value_4 { get; set; }
        public string Value_5 { get; set; }
        public string DisplayValue { get; set; }
        public string SpywareName { get; set; }
        public int SpywareId { get; set; }
        public int ThreatLevel { get; set; }
        public int Category { get; set; }
        public cEnums.eDbType FoundType { get; set; }
        public cEnums.eScanArea FoundArea { get; set; }
        public cEnums.eActionType ActionPerformed { get; set; }
        public cEnums.eActionToPerform ActionToPerform { get; set; }
        public cEnums.ePackedType PackedType { get; set; }
        public cEnums.eRestartType RebootType { get; set; }
        public cEnums.eWindowsSettingSection WindowsSettingSection { get; set; }
        public bool ScanIn64View { get; set; }
        public bool IsParentId { get; set; }
        public bool IsSuspicious { get; set; }
        public string ItemResourceUID { get; set; }
        public string fileKeyDetailsInfo { get; set; }

        // The UI's names for members above.
        [XmlIgnore]
        public string FoundKey { get { return DisplayValue; } set { DisplayValue = value; } }
        [XmlIgnore]
        public string RegistryValue { get { return Value_3; } set { Value_3 = value; } }
        [XmlIgnore]
        public string filePath { get { return Value_1; } set { Value_1 = value; } }
        // The add-on manager's names (frmAddonsNewUI.ScanObjects).
        [XmlIgnore]
        public string SourceFilePath { get { return Value_1; } set { Value_1 = value; } }
        [XmlIgnore]
        public string MalwareName { get { return SpywareName; } set { SpywareName = value; } }
        [XmlIgnore]
        public string VirusCategory { get { return Category.ToString(); } }

        public cFoundItems()
        {
        }

        public cFoundItems(string sValue1, string sValue2, string sValue3, string sDisplayValue, cEnums.eDbType oFoundType, cEnums.ePackedType oPackedType)
        {
            Value_1 = sValue1;
            Value_2 = sValue2;
            Value_3 = sValue3;
            DisplayValue = sDisplayValue;
            FoundType = oFoundType;
            PackedType = oPackedType;
        }

        public override bool Equals(object obj)
        {
            cFoundItems oOther = obj as cFoundItems;
            return oOther != null && FoundType == oOther.FoundType && FoundArea == oOther.FoundArea
                && SameText(Value_1, oOther.Value_1) && SameText(Value_2, oOther.Value_2) && SameText(Value_3, oOther.Value_3);
        }

        public override int GetHashCode()
        {
            StringComparer oComparer = StringComparer.OrdinalIgnoreCase;
            return ((int)FoundType * 31 + (int)FoundArea) ^ oComparer.GetHashCode(Value_1 ?? string.Empty)
                ^ (oComparer.GetHashCode(Value_2 ?? string.Empty) * 7) ^ (oComparer.GetHashCode(Value_3 ?? string.Empty) * 13);
        }

        private static bool SameText(string sA, string sB)
        {
            return string.Equals(sA ?? string.Empty, sB ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }
}
