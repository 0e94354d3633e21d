/*
 * A plain data holder with four get/set properties, each backed by a private field that starts at
 * zero or an empty string, so an unset sAddonName is never null.
 */
using System.Data.SQLite;

namespace BrowserCleaner
{
    public class cBCSafeItems
    {
        private int m_nID = 0;
        private int m_nBrowser = 0;
        private int m_nType = 0;
        private string m_sAddonName = string.Empty;

        public int nID { get { return m_nID; } set { m_nID = value; } }
        public int nBrowser { get { return m_nBrowser; } set { m_nBrowser = value; } }
        public int nType { get { return m_nType; } set { m_nType = value; } }
        public string sAddonName { get { return m_sAddonName; } set { m_sAddonName = value; } }
    }
}
