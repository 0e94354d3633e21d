using System;
using System.ComponentModel;
using System.Reflection;
using ScanEngine.Core;

namespace ScanEngine.Utils
{
    /// <summary>
    /// Reads the values that cEnums attaches to enum members: the database file of a table, the
    /// general value (resource key or URL), the description and the help URL.
    /// </summary>
    public static class EnumUtils
    {
        /// <summary>
        /// File of the signature database; it holds one table per eDbType. Lower case, as the
        /// program's other folders and files: cSQliteFunction.doesTableExist looks for the file
        /// under its lower-cased path.
        /// </summary>
        public const string SIGNATURE_DATABASE_FILE = "spyware.dt3";

        public static string DBFileNameValueOf(this cEnums.eDbType oDbType)
        {
            return SIGNATURE_DATABASE_FILE;
        }

        /// <summary>The URL of a companion product's update INI, from the app settings.</summary>
        public static string DBGeneralValueOf(this cEnums.ePBProducts oProduct)
        {
            return cGlobal.AppSettings[DBGeneralValueOf((Enum)oProduct)] ?? string.Empty;
        }

        /// <summary>The DBGeneral attribute of the member, else its name.</summary>
        public static string DBGeneralValueOf(this Enum oValue)
        {
            cEnums.DBGeneralAttribute oAttribute = GetAttribute<cEnums.DBGeneralAttribute>(oValue);
            return oAttribute != null ? oAttribute.Value : oValue.ToString();
        }

        /// <summary>The Description attribute of the member, else its name plus "_Desc".</summary>
        public static string DescriptionValueOf(this Enum oValue)
        {
            DescriptionAttribute oAttribute = GetAttribute<DescriptionAttribute>(oValue);
            return oAttribute != null ? oAttribute.Description : oValue.ToString() + "_Desc";
        }

        /// <summary>The help URL of the member from the app setting "URL_" plus its name; empty when none is set.</summary>
        public static string URLValueOf(this Enum oValue)
        {
            return cGlobal.AppSettings["URL_" + oValue.ToString()] ?? string.Empty;
        }

        private static T GetAttribute<T>(Enum oValue) where T : Attribute
        {
            FieldInfo oField = oValue.GetType().GetField(oValue.ToString());
            return oField == null ? null : (T)Attribute.GetCustomAttribute(oField, typeof(T));
        }
    }
}
