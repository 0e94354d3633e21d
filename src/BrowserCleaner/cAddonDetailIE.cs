using System;
using System.Net.NetworkInformation;
using System.Web;

namespace BrowserCleaner
{
    /// <summary>
    /// One add-on record with name, id, path, publisher and scan result. Text fields start empty
    /// rather than null.
    /// </summary>
    public class cAddonDetailIE
    {

        /// <summary>
        /// cAddonDetailIE constructor.
        /// </summary>
        public cAddonDetailIE()
        {
            this.m_Name = string.Empty;
            this.m_Id = string.Empty;
            this.m_Path = string.Empty;
            this.m_Publisher = string.Empty;
            // Counts as enabled until set otherwise. Type and Infected keep their enums' zero
            // values.
            this.m_AddonEnabled = true;
            this.m_MalwareName = string.Empty;
        }

        #region Private Fields

        /// <summary> addon enabled flag member of addon details object. </summary>
        private bool m_AddonEnabled;
             
        /// <summary> Name member of addon details object. </summary>
        private string m_Name;

        /// <summary> Id member of addon details object. </summary>
        private string m_Id;

        /// <summary> Path member of addon details object. </summary>
        private string m_Path;

        /// <summary> Publisher member of addon details object. </summary>
        private string m_Publisher;

        /// <summary> extension's type </summary>
        private enumAddonType m_Type;

        /// <summary> eScanStatus </summary>
        private eScanStatus m_Infected;

        /// <summary> Malware Name </summary>
        private string m_MalwareName;

        #endregion

        #region properties

        public eScanStatus Infected
        {
            get { return m_Infected; }
            set { m_Infected = value; }
        }
        /// <summary>
        /// Empty until a malware name is stored. Nothing here clears it when Infected changes.
        /// </summary>
        public string MalwareName
        {
            get { return m_MalwareName; }
            set { m_MalwareName = value; }
        }
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        public string Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }
        public string Publisher
        {
            get { return m_Publisher; }
            set { m_Publisher = value; }
        }
        public enumAddonType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }
        #endregion
    }
}
