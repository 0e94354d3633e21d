using System;
using System.Net.NetworkInformation;
using System.Web;

namespace BrowserCleaner
{
    /// <summary>
    /// One add-on record. Text fields start empty rather than null, and Infected and Type start at
    /// their enums' zero values.
    /// </summary>
    public class cAddonDetailSafari
    {

        /// <summary>
        /// cAddonDetailSafari constructor.
        /// </summary>
        public cAddonDetailSafari()
        {
            this.m_Name = string.Empty;
            this.m_ArchiveFileName = string.Empty;
            this.m_BundleDirectoryName = string.Empty;
            this.m_Publisher = string.Empty;
            this.m_Description = string.Empty;
            this.m_Enabled = string.Empty;
            this.m_Version = string.Empty;
            // Path, ArchiveFileName and BundleDirectoryName are stored separately, and none is
            // built from another here. A change to one does not carry over to the others.
            this.m_Path = string.Empty;
            this.m_AddonEnabled = true;
            this.m_MalwareName = string.Empty;
        }

        #region Private Fields

        /// <summary> addon enabled flag member of addon details object. </summary>
        private bool m_AddonEnabled;

        /// <summary> Name member of addon details object. </summary>
        private string m_Name;

        /// <summary> ArchiveFileName member of addon details object. </summary>
        private string m_ArchiveFileName;

        /// <summary> BundleDirectoryName member of addon details object. </summary>
        private string m_BundleDirectoryName;

        /// <summary> Publisher member of addon details object. </summary>
        private string m_Publisher;

        /// <summary> extension's description </summary>
        private string m_Description;

        /// <summary> extension's enabled flag  </summary>
        private string m_Enabled;

        /// <summary> extension's version </summary>
        private string m_Version;

        /// <summary> extension's path </summary>
        private string m_Path;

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
        /// Empty until a malware name is stored. It is not cleared or checked when Infected
        /// changes.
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
        public string ArchiveFileName
        {
            get { return m_ArchiveFileName; }
            set { m_ArchiveFileName = value; }
        }
        public string BundleDirectoryName
        {
            get { return m_BundleDirectoryName; }
            set { m_BundleDirectoryName = value; }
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
        /// The enabled flag as read text, starting empty. It is independent of AddonEnabled, which
        /// starts true, and nothing here keeps the two in agreement.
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
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }
        #endregion
    }
}
