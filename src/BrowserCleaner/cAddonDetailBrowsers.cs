using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Web;

namespace BrowserCleaner
{
    /// <summary>
    /// Holds one add-on across several browsers. Unlike the per-browser classes, it keeps no scan
    /// result or malware name.
    /// </summary>
    public class cAddonDetailBrowsers
    {

        /// <summary>
        /// cAddonDetailBrowsers constructor.
        /// </summary>
        public cAddonDetailBrowsers()
        {
            this.m_Name = string.Empty;
            this.m_Publisher = string.Empty;
            this.m_AddonEnabled = true;
            // The list starts empty rather than null, so callers can add browsers at once. Type
            // stays at its enum's zero value.
            this.m_Browsers = new List<BrowserCleaner.enumBrowser>();
        }

        #region Private Fields
             
        /// <summary> Name member of addon details object. </summary>
        private string m_Name;

        /// <summary> Publisher member of addon details object. </summary>
        private string m_Publisher;

        /// <summary> addon enabled flag member of addon details object. </summary>
        private bool m_AddonEnabled;

        /// <summary> extension's type </summary>
        private enumAddonType m_Type;

        /// <summary> extension's browsers </summary>
        private List<enumBrowser> m_Browsers;
        #endregion

        #region properties

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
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
        /// <summary>
        /// Returns the stored list itself, so adding to it changes this object. The setter keeps
        /// the given reference rather than a copy.
        /// </summary>
        public List<enumBrowser> Browsers
        {
            get { return m_Browsers; }
            set { m_Browsers = value; }
        }
        #endregion
    }
}
