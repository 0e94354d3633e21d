using System;
using System.ComponentModel;
using System.IO;
using System.Data;
using Microsoft.Win32;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using cLogger = BrowserCleaner.cLogger;

namespace ScanEngine.StartupManager
{
    /// <summary>
    /// Class for Global Constants, Declarations and methods
    /// </summary>
    public static class cSMGlobal
    {
        static cSMGlobal()
        {
           // Globals must be initialized before any DecryptString call below. Every later field
           // depends on the strings it returns.
           Globals.Initialize();
            // Company and product names come from the assembly attributes, so the log folder
            // follows the build's AssemblyCompany and AssemblyProduct values. For example, company
            // "A" and product "B" give "<AppData>\A\B".
            LogPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine(GetCompanyName(), GetProductNameFromDesc()));
            LogFileName = Globals.DecryptString(-1062922380 ^ -1062158640);
            // The logger is created after LogPath and LogFileName are set, in case it reads them
            // when it is built.
            oLogger = new cLogger();
            XMLLogFileName = Globals.DecryptString(493551142 ^ 696607110 ^ 888813122);
            Plateform = cSMUtils.GetPlatform();
            // These hive codes are what GetRegistryHive returns and what
            // STARTUP_PROGRAM.RegistryHive holds. DEFAULT (0) means the hive was not recognised.
            DEFAULT = 0;
            HKEY_LOCAL_MACHINE = 1;
            HKEY_CURRENT_USER = 2;
            HKEY_USERS = 3;
            // Startup locations under HKLM. Each entry is read in the same way as the HKCU and WOW
            // lists.
            strHKLM = new string[] { Globals.DecryptString(-32790645 >> 6 ^ -1210522), Globals.DecryptString(-1389847100 ^ 1536955340 ^ -157211554), Globals.DecryptString(-732865376 ^ -733678052), Globals.DecryptString(1696011591 ^ 1694678625), Globals.DecryptString(unchecked(322765713 - -1485370207) ^ 1808816894), Globals.DecryptString(282599721 ^ 281906647) };
            // Startup locations that 32-bit programs use on a 64-bit system.
            strHKLMWOW = new string[] { Globals.DecryptString(902838147 ^ 902142577), Globals.DecryptString(-939268833 >> 3 ^ -116010281), Globals.DecryptString(-935234755 ^ -933962287) };
            strHKCU = new string[] { Globals.DecryptString(1251001596 ^ -1392021029 ^ -410903329), Globals.DecryptString(-(2037788492) ^ -2036565278), Globals.DecryptString(-647640398 ^ -646946802), Globals.DecryptString(~185702607 ^ -184824810), Globals.DecryptString(506089575 - 1975013533 ^ -1469819964), Globals.DecryptString(-1341724986 << 6 ^ 28056958), Globals.DecryptString(-735684396 + 1562858010 ^ 827852572), Globals.DecryptString(unchecked(-1978374031 + -1302963062) ^ 1014983311), Globals.DecryptString(-(1374809158) ^ -1373913770) };
            //Registry path
            sRegistryPath = Path.Combine(Path.Combine(Globals.DecryptString(unchecked(-(1095082612)) ^ -1095765268), Path.Combine(GetCompanyName(), GetProductNameFromDesc())), Globals.DecryptString(805409425 ^ 806632933));
            // This path is relative to nothing, so the caller must combine it with a base folder
            // before use.
            sBackupsStartupFilesPath = Path.Combine(Path.Combine(GetCompanyName(), GetProductNameFromDesc()), Globals.DecryptString(1893012379 ^ 1891679241));
        }

        public class STARTUP_PROGRAM
        {
            /// <summary>
            /// The default value (0) is Disabled until Status is assigned.
            /// </summary>
            private eCurrentStatus m_currentStatus;//Current status of the startup item, Enabled or Disabled

            /// <summary>
            /// Current status of the startup item, Enabled or Disabled
            /// </summary>
            public eCurrentStatus Status
            {
                get { return m_currentStatus; }
                set { m_currentStatus = value; }
            }
            private string m_StartupItem;//Item name

            /// <summary>
            /// Item name
            /// </summary>
            public string Item
            {
                get { return m_StartupItem; }
                set { m_StartupItem = value; }
            }
            private string m_Filepath;//File Path of the Startup item

            /// <summary>
            /// File Path of the Startup item
            /// </summary>
            public string FilePath
            {
                get { return m_Filepath; }
                set { m_Filepath = value; }
            }
            private eScanStatus m_isInfected;//To check whether this item is infected or not using file scan

            /// <summary>
            /// To check whether this item is infected or not using file scan
            /// </summary>
            public eScanStatus IsInfected
            {
                get { return m_isInfected; }
                set { m_isInfected = value; }
            }
            private string m_InfectionName;//Name of the infection found

            /// <summary>
            /// Name of the infection found
            /// </summary>
            public string InfectionName
            {
                get { return m_InfectionName; }
                set { m_InfectionName = value; }
            }
            private eFilePlateform m_FilePlateformTarget;//If the fileplateform is 32 bit or 64 bit

            /// <summary>
            /// If the fileplateform is 32 bit or 64 bit
            /// </summary>
            public eFilePlateform FilePlateformTarget
            {
                get { return m_FilePlateformTarget; }
                set { m_FilePlateformTarget = value; }
            }
            private string m_Publisher;//Company name of the Startup item

            /// <summary>
            /// Company name of the Startup item
            /// </summary>
            public string Publisher
            {
                get { return m_Publisher; }
                set { m_Publisher = value; }
            }
            private string m_Command;//Argument string of the startup item

            /// <summary>
            /// Argument string of the startup item
            /// </summary>
            public string Command
            {
                get { return m_Command; }
                set { m_Command = value; }
            }
            private eScheduleLocation m_ScheduleLocation;//Indicates if the item is in registry or Task Scheduler or at file Path

            /// <summary>
            /// Indicates if the item is in registry or Task Scheduler or at file Path
            /// </summary>
            public eScheduleLocation ScheduleLocation
            {
                get { return m_ScheduleLocation; }
                set { m_ScheduleLocation = value; }
            }
            private string m_SchedulePath;//Registry path or taskscheduler path or file path

            /// <summary>
            /// Registry path or taskscheduler path or file path
            /// </summary>
            public string SchedulePath
            {
                get { return m_SchedulePath; }
                set { m_SchedulePath = value; }
            }
            private bool m_Wow6432Node;//If its 32 bit application running on 64 bit machine

            /// <summary>
            /// If its 32 bit application running on 64 bit machine
            /// </summary>
            public bool Wow6432Node
            {
                get { return m_Wow6432Node; }
                set { m_Wow6432Node = value; }
            }
            private string m_RestoredfilePath;//Restore the startup item if deleted

            /// <summary>
            /// Restore the startup item if deleted
            /// </summary>
            public string RestoredPath
            {
                get { return m_RestoredfilePath; }
                set { m_RestoredfilePath = value; }
            }
            /// <summary>
            /// This holds one of the cSMGlobal hive codes, such as HKEY_LOCAL_MACHINE. 0 means the
            /// hive was not recognised.
            /// </summary>
            private int m_Registryhive;//Indicates if registry key is HKLM or HKCU

            /// <summary>
            /// Indicates if registry key is HKLM or HKCU
            /// </summary>
            public int RegistryHive
            {
                get { return m_Registryhive; }
                set { m_Registryhive = value; }
            }
            private bool m_InvalidPath;//Indicated whether the path of the applicaiton is existing on machine

            /// <summary>
            /// Indicated whether the path of the applicaiton is existing on machine
            /// </summary>
            public bool InvalidPath
            {
                get { return m_InvalidPath; }
                set { m_InvalidPath = value; }
            }
            private Icon m_Icon;//Startup item icon

            /// <summary>
            /// Startup item icon
            /// </summary>
            public Icon Icon
            {
                get { return m_Icon; }
                set { m_Icon = value; }
            }

            /// <summary>
            /// Constructor for Startup Program class
            /// </summary>
            public STARTUP_PROGRAM()
            {
                Globals.Initialize();
                // Every new item starts as NotScanned, which is also the default value of the
                // enum. Other fields stay null or zero until they are set.
                IsInfected = eScanStatus.NotScanned;
            }

            /// <summary>
            /// Logic to compare two objects of same class
            /// </summary>
            /// <param name="obj">Object to check the equality</param>
            /// <returns>Returns true if two objects are eqyal else false</returns>
            public override bool Equals(object obj)
            {
                if (!(obj is STARTUP_PROGRAM))
                    return false;

                // Two items count as equal when name and command match exactly (case-sensitive)
                // and the other item's RestoredPath matches this item's SchedulePath ignoring
                // case. Null values compare equal only to null.
                return string.Equals(((STARTUP_PROGRAM)obj).Item, Item) && string.Equals(((STARTUP_PROGRAM)obj).Command, Command) && string.Equals(((STARTUP_PROGRAM)obj).RestoredPath, SchedulePath, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Get the HashCode of the object of the class
            /// </summary>
            public override int GetHashCode()
            {
                // The hash uses only Item and Command, so items that are equal under Equals always
                // share a hash. Both must be non-null.
                return Item.GetHashCode() ^ Command.GetHashCode();
            }
        }

        /// <summary>
        /// Get the Description from the Enum
        /// </summary>
        /// <param name="eValue">Enum to get the description</param>
        /// <returns>Returns the description of the Enum</returns>
        public static string GetEnumDescription(System.Enum eValue)
        {
            // The enum type must have a field with this exact name. A combined flags value or an
            // undefined numeric value makes GetField return null, and the call then throws.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])eValue.GetType().GetField(eValue.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if ((attributes != null) && (attributes.Length > 0))
            {
                return attributes[0].Description;
            }
            else
            {
                // Members without a DescriptionAttribute fall back to their member name.
                return eValue.ToString();
            }
        }

        /// <summary>
        /// Get the ENUM from the description
        /// </summary>
        /// <typeparam name="T">type of the object</typeparam>
        /// <param name="sDescription">Description</param>
        /// <returns>Returns the value of type T</returns>
        public static T GetEnumValueFromDescription<T>(string sDescription)
        {
            Type type = typeof(T);

            // GetFields() returns only public fields. On an enum these are the static members, so
            // the instance value__ field is never matched.
            FieldInfo[] fields = type.GetFields();

            foreach (FieldInfo field in fields)
            {
                DescriptionAttribute attribute = Attribute.GetCustomAttribute(field,
                    typeof(DescriptionAttribute)) as DescriptionAttribute;

                if (attribute != null)
                {
                    // The match is exact and case-sensitive. A member that has a description is
                    // matched only by that description, never by its name.
                    if (attribute.Description == sDescription)
                        return (T)field.GetValue(null);
                }
                else if (field.Name == sDescription)
                    return (T)field.GetValue(null);
            }
            // When nothing matches, default(T) is returned. For an enum this is the member with
            // value 0, for example NotScanned or Unknown, so a miss cannot be told apart from that
            // member.
            return default(T);
        }

        /// <summary>
        /// Get the default Registry Hive
        /// </summary>
        /// <param name="sRegistryHive">Registry hive in string type</param>
        /// <returns>Returns te key in int</returns>
        public static int GetRegistryHive(string sRegistryHive)
        {
            // Any string other than the two recognised ones, including null, maps to DEFAULT.
            // HKEY_USERS is never returned here.
            if (sRegistryHive == Globals.DecryptString(-2030259919 ^ -2030258819))
                return HKEY_LOCAL_MACHINE;
            else if (sRegistryHive == Globals.DecryptString(1775149886 >> 3 ^ 221892673))
                return HKEY_CURRENT_USER;
            else
                return DEFAULT;
        }

        /// <summary>
        /// Get the company name from the executing assembly
        /// </summary>
        /// <returns>Returns teh Company name</returns>
        public static string GetCompanyName()
        {
            // This relies on the attribute being present. A missing AssemblyCompany attribute
            // makes attributes[0] throw IndexOutOfRangeException. The same holds for the other
            // assembly readers below.
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
            AssemblyCompanyAttribute Abc = (AssemblyCompanyAttribute)attributes[0];
            return Abc.Company;
        }

        /// <summary>
        /// Get the system company name
        /// </summary>
        /// <returns>Returns the system company name</returns>
        public static string GetSysCompanyName()
        {
            return Globals.DecryptString(1251001596 ^ -1392021029 ^ -410905141);
        }

        /// <summary>
        /// Returns the product name for execution assembly
        /// </summary>
        /// <returns>Returns the product name</returns>
        public static string GetProductName()
        {
            // This reads AssemblyDescription, not AssemblyProduct. GetProductNameFromDesc reads
            // AssemblyProduct.
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), true);
            AssemblyDescriptionAttribute Abc = (AssemblyDescriptionAttribute)attributes[0];
            return Abc.Description;
        }

        /// <summary>
        /// Gets the application version
        /// </summary>
        /// <returns>Returns the application version</returns>
        public static string GetApplicationVersion()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
            AssemblyFileVersionAttribute Abc = (AssemblyFileVersionAttribute)attributes[0];
            return Abc.Version;
        }

        /// <summary>
        /// Get the product name from the description
        /// </summary>
        /// <returns>Returns the product name</returns>
        public static string GetProductNameFromDesc()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), true);
            AssemblyProductAttribute Abc = (AssemblyProductAttribute)attributes[0];
            return Abc.Product;
        }

        /// <summary>
        /// Get the copyright details
        /// </summary>
        /// <returns>Returns the copyright details for the product</returns>
        public static string GetCopyrightDetails()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
            AssemblyCopyrightAttribute Abc = (AssemblyCopyrightAttribute)attributes[0];
            return Abc.Copyright;
        }

        public static string GetSysCopyrightDetails()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
            AssemblyCopyrightAttribute Abc = (AssemblyCopyrightAttribute)attributes[0];
            return Abc.Copyright.Replace(GetCompanyName(), Globals.DecryptString(778145615 ^ 779366307));
        }

        /// <summary>
        /// Public declarations 
        /// </summary>
        public static string LogPath;
        public static string LogFileName;
        public static cLogger oLogger;
        public static string XMLLogFileName;

        public enum eScheduleLocation
        {
            Unknown,
            Registry,
            TaskScheduler,
            Path
        }

        public enum ePlatform
        {
            X86,
            X64,
            Unknown
        }

        public enum eResult
        {
            FAIL,
            SUCCESS,
            ITEMEXISTS,
            /// <summary>
            /// This has its own numeric value, distinct from ITEMEXISTS.
            /// </summary>
            ITEMNOTEXISTS
        }

        public enum eStartType
        {
            Run,
            RunOnce
        }

        public enum eUserType
        {
            CurrentUser,
            AllUsers
        }

        public enum eScanStatus
        {
            /// <summary>
            /// These descriptions are the text used by GetEnumDescription and
            /// GetEnumValueFromDescription. Changing them changes both what is shown and what can
            /// be parsed back.
            /// </summary>
            [Description("Not Scanned")]
            NotScanned,
            [Description("Infected")]
            Infected,
            [Description("Good")]
            Clean
        }

        /// <summary>
        /// This is set once in the static constructor from cSMUtils.GetPlatform.
        /// </summary>
        public static ePlatform Plateform;
        /// <summary>
        /// These are assigned in the static constructor rather than declared const, so they hold 0
        /// until cSMGlobal is first touched. After that they keep the values 0 to 3.
        /// </summary>
        public static int DEFAULT;
        public static int HKEY_LOCAL_MACHINE;
        public static int HKEY_CURRENT_USER;
        public static int HKEY_USERS;

        public static string[] strHKLM;
        public static string[] strHKLMWOW;
        public static string[] strHKCU;
        public static string sRegistryPath;
        public static string sBackupsStartupFilesPath;

        public enum eCurrentStatus
        {
            Disabled,
            Enabled
        }

        public enum eFilePlateform
        {
            /// <summary>
            /// The empty description means Unknown shows as blank. GetEnumValueFromDescription("")
            /// maps back to Unknown.
            /// </summary>
            [Description("")]
            Unknown,
            [Description("32 bit")]
            X86,
            [Description("64 bit")]
            X64
        }
    }
}
