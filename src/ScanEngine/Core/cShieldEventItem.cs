/*
 * Holds the data for one shield event: its number, a path, an Allowed integer and the shield type.
 * Each value sits in a backing field behind a get/set pair with no checks.
 */
using System.Windows.Forms;

namespace ScanEngine.Core
{
    /// <summary>
    /// Shield Event Item Class
    /// </summary>
    public class cShieldEventItem
    {
        private int m_EventID;
        /// <summary>
        /// Path starts empty rather than null.
        /// </summary>
        private string m_Path = string.Empty;
        private int m_Allowed;
        private cEnums.eShieldType m_shieldType;

        public int EventID
        {
            get { return m_EventID; }
            set { m_EventID = value; }
        }

        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        public int Allowed
        {
            get { return m_Allowed; }
            set { m_Allowed = value; }
        }

        public cEnums.eShieldType ShieldType
        {
            get { return m_shieldType; }
            set { m_shieldType = value; }
        }
    }
}
