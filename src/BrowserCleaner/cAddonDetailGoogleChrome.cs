using System;
using System.Net.NetworkInformation;
using System.Web;

namespace BrowserCleaner
{
    /// <summary>
    /// One Google Chrome add-on record. Text fields start empty rather than null.
    /// </summary>
    public class cAddonDetailGoogleChrome
    {

        /// <summary>
        /// cAddonDetailGoogleChrome constructor.
        /// </summary>
        public cAddonDetailGoogleChrome()
        {
            this.m_Name = string.Empty;
            this.m_Key = string.Empty;
            this.m_Path = string.Empty;
            this.m_Description = string.Empty;
            this.m_State = string.Empty;
            this.m_Version = string.Empty;
            this.m_InstallTime = string.Empty;
            this.m_Publisher = string.Empty;
            this.m_AddonEnabled = true;
            // PluginWithExtension starts false, and Infected and Type start at their enums' zero
            // values.
            this.m_PathWithForwardSlash = string.Empty;
            this.m_KeyOfExtension = string.Empty;
            this.m_MalwareName = string.Empty;
        }

        #region Private Fields

        /// <summary> addon enabled flag member of addon details object. </summary>
        private bool m_AddonEnabled;
             
        /// <summary> Name display name member of addon details object. </summary>
        private string m_Name;
     
        /// <summary> Key member of addon details object. </summary>
        private string m_Key;

        /// <summary> Path member of addon details object. </summary>
        private string m_Path;

        /// <summary> Publisher member of addon details object. </summary>
        private string m_Publisher;

        /// <summary> extension's description </summary>
        private string m_Description;

        /// <summary> extension's version </summary>
        private string m_Version;

        /// <summary> extension's state </summary>
        private string m_State;

        /// <summary> extension's install time </summary>
        private string m_InstallTime;

        /// <summary> extension's type </summary>
        private enumAddonType m_Type;

        /// <summary> Is this plugin has a path with extension?
        ///           - Chrome can use a path for its extensions. </summary>
        private bool m_PluginWithExtension;

        /// <summary> full plugin path using forward slash '/' </summary>
        private string m_PathWithForwardSlash;
        
        /// <summary> secure preferences key for this extension without '
        ///           ' character as a last character. </summary>
        private string m_KeyOfExtension;

        /// <summary> eScanStatus </summary>
        private eScanStatus m_Infected;

        /// <summary> Malware Name </summary>
        private string m_MalwareName;
        #endregion

        #region properties

        /// <summary>
        /// False unless a caller sets it. Nothing here checks it against Path.
        /// </summary>
        public bool PluginWithExtension
        {
            get { return m_PluginWithExtension; }
            set { m_PluginWithExtension = value; }
        }
        /// <summary>
        /// Stored apart from Path and never derived from it here. Setting Path leaves this
        /// unchanged, so both must be set together.
        /// </summary>
        public string PathWithForwardSlash
        {
            get { return m_PathWithForwardSlash; }
            set { m_PathWithForwardSlash = value; }
        }
        /// <summary>
        /// Stored apart from Key and never derived from it here, so callers must keep the two
        /// consistent.
        /// </summary>
        public string KeyOfExtension
        {
            get { return m_KeyOfExtension; }
            set { m_KeyOfExtension = value; }
        }
        /// <summary>
        /// Starts at eScanStatus's zero value. MalwareName stays empty until set, and changing one
        /// does not change the other.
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
        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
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
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        /// <summary>
        /// State is text as read and is independent of AddonEnabled.
        /// </summary>
        public string State
        {
            get { return m_State; }
            set { m_State = value; }
        }
        public string Version
        {
            get { return m_Version; }
            set { m_Version = value; }
        }
        public string InstallTime
        {
            get { return m_InstallTime; }
            set { m_InstallTime = value; }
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
