using System;
using System.Net.NetworkInformation;
using System.Web;

namespace BrowserCleaner
{
    /// <summary>
    /// One add-on record. Text fields start empty rather than null, so they can be compared without
    /// a null check unless a setter later stores null.
    /// </summary>
    public class cAddonDetailOpera
    {

        /// <summary>
        /// cAddonDetailOpera constructor.
        /// </summary>
        public cAddonDetailOpera()
        {
            this.m_Name = string.Empty;
            this.m_Id = string.Empty;
            this.m_Path = string.Empty;
            this.m_Publisher = string.Empty;
            this.m_Description = string.Empty;
            // The Enabled text starts empty and is kept apart from AddonEnabled, which starts
            // true. Nothing here keeps them in agreement.
            this.m_Enabled = string.Empty;
            this.m_Version = string.Empty;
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

        /// <summary> extension's description </summary>
        private string m_Description;

        /// <summary> extension's enabled flag  </summary>
        private string m_Enabled;

        /// <summary> extension's version </summary>
        private string m_Version;

        /// <summary> extension's type </summary>
        private enumAddonType m_Type;

        /// <summary> eScanStatus </summary>
        private eScanStatus m_Infected;

        /// <summary> Malware Name </summary>
        private string m_MalwareName;

        #endregion

        #region properties

        /// <summary>
        /// Starts at eScanStatus's zero value. Type also starts at its enum's zero value.
        /// </summary>
        public eScanStatus Infected
        {
            get { return m_Infected; }
            set { m_Infected = value; }
        }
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
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        /// <summary>
        /// The enabled flag as read text. AddonEnabled is not derived from it, so readers must
        /// interpret it themselves.
        /// </summary>
        public string Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }
        #endregion
    }
}
