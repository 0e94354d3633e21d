using System;
using System.Net.NetworkInformation;
using System.Web;

namespace BrowserCleaner
{
    /// <summary>
    /// One add-on record. Every text field starts empty rather than null, so it can be compared
    /// without a null check unless a setter later stores null.
    /// </summary>
    public class cAddonDetailFF
    {

        /// <summary>
        /// cAddonDetailFF constructor.
        /// </summary>
        public cAddonDetailFF()
        {
            this.m_Name = string.Empty;
            this.m_Id = string.Empty;
            this.m_Path = string.Empty;
            this.m_Publisher = string.Empty;
            this.m_Version = string.Empty;
            this.m_Visible = string.Empty;
            this.m_Active = string.Empty;
            this.m_UserDisabled = string.Empty;
            this.m_AppDisabled = string.Empty;
            this.m_PendingUninstall = string.Empty;
            this.m_InstallDate = string.Empty;
            this.m_UpdateDate = string.Empty;
            this.m_Description = string.Empty;
            // A new record counts as enabled until a scan sets otherwise. Infected and Type keep
            // their enums' zero values.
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

        /// <summary> Version member of addon details object. </summary>
        public string m_Version;

        /// <summary> extension's visible flag </summary>
        public string m_Visible;

        /// <summary> extension's active flag </summary>
        public string m_Active;

        /// <summary> extension's user disabled flag  </summary>
        public string m_UserDisabled;

        /// <summary> extension's application disabled flag </summary>
        public string m_AppDisabled;

        /// <summary> extension's pending uninstall flag </summary>
        public string m_PendingUninstall;

        /// <summary> extension's install date</summary>
        public string m_InstallDate;

        /// <summary> extension's update date </summary>
        public string m_UpdateDate;

        /// <summary> extension's description </summary>
        private string m_Description;

        /// <summary> extension's type </summary>
        private enumAddonType m_Type;
        
        /// <summary> eScanStatus </summary>
        private eScanStatus m_Infected;

        /// <summary> Malware Name </summary>
        private string m_MalwareName;

        #endregion

        #region properties

        /// <summary>
        /// Starts at eScanStatus's zero value. MalwareName stays empty unless set, and nothing here
        /// keeps the two in step.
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
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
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
        /// <summary>
        /// Version and the flag and date properties below wrap public fields, so writing through
        /// the field or the property changes the same value.
        /// </summary>
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }
        /// <summary>
        /// Flags are kept as text as read, and empty means never set. Active, UserDisabled and
        /// AppDisabled are not tied to AddonEnabled, so each must be updated on its own.
        /// </summary>
        public string Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }
        public string Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }
        public string UserDisabled
        {
            get { return m_UserDisabled; }
            set { m_UserDisabled = value; }
        }
        public string AppDisabled
        {
            get { return m_AppDisabled; }
            set { m_AppDisabled = value; }
        }
        public string PendingUninstall
        {
            get { return m_PendingUninstall; }
            set { m_PendingUninstall = value; }
        }
        /// <summary>
        /// Dates are stored as text and never parsed here, so their format is whatever the caller
        /// wrote.
        /// </summary>
        public string InstallDate
        {
            get { return m_InstallDate; }
            set { m_InstallDate = value; }
        }
        public string UpdateDate
        {
            get { return m_UpdateDate; }
            set { m_UpdateDate = value; }
        }
        public bool AddonEnabled
        {
            get { return m_AddonEnabled; }
            set { m_AddonEnabled = value; }
        }
        #endregion
    }
}
