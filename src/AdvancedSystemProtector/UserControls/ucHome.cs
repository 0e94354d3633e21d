/*
 * Hosts a web browser that shows an embedded HTML home page and acts as that page's scripting
 * bridge. The page calls the control's public methods, and the control pushes arrays of localized
 * strings into page functions through InvokeScript. When the document finishes loading, the
 * completion handler injects script and styles, sends the language strings, and then runs
 * loadDetails, which picks either the plain welcome screen or the power-bundle variant. Product
 * install states read while building the power-bundle strings are cached in fields, and the
 * Launch*Link methods use them later to choose between download, buy and renew. Many actions cast
 * Parent to frmMain, so the control must sit directly inside that form.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Utils;
using System.Security.Permissions;
using AdvancedSystemProtector.Properties;
using System.Runtime.InteropServices;

namespace AdvancedSystemProtector.UserControls
{

    /// <summary>
    /// ComVisible(true) is needed because the instance is assigned to ObjectForScripting, which the
    /// WebBrowser control requires to be COM-visible.
    /// </summary>
    [PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class ucHome : UserControl
    {
        #region "Declarations"

        /// <summary>
        /// Used only for error logging through WriteToFile and for the DoesASOExists check in
        /// loadDetails.
        /// </summary>
        CUtils cUtils;

        /// <summary>
        /// Set to a buy-now URL by PBInstalledStates when the RegCleanPro state is Installed or
        /// UnRegistered; other states leave any earlier value in place.
        /// </summary>
        public String RCP_Link;
        /// <summary>
        /// Set the same way as RCP_Link, but for the DriverUpdater product.
        /// </summary>
        public String ADU_Link;
        /// <summary>
        /// Only initialized to empty; nothing in this class assigns it afterwards.
        /// </summary>
        public String ASP_Link;

        /// <summary>
        /// Written from the last scan log in SetWelcomeScreenStrings and reset to 0 by
        /// DateInStringFormat when its day count is out of range; LoadBaseScanner reads it to pick
        /// the default scan type.
        /// </summary>
        int _iLastScanState;

        /// <summary>
        /// Cached by LoadPowerSuiteStrings and read by LaunchRCPLink; it starts as NotInstalled, so
        /// a click before the power-bundle data loads takes the download path.
        /// </summary>
        cEnums.PBInstalledState _oRCPInstalledState;
        /// <summary>
        /// Cached by LoadPowerSuiteStrings and read by LaunchADULink, with the same NotInstalled
        /// default.
        /// </summary>
        cEnums.PBInstalledState _oADUInstalledState;

        /// <summary>
        /// Stays null because the designer code adds no components; Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.cWebBrowser wbMain;

        #endregion

        #region "Constructors"

        public ucHome()
        {
            // Must run first because it creates wbMain, which every following line configures.
            InitializeComponent();

            cUtils = new CUtils();

            RCP_Link = String.Empty;
            ADU_Link = String.Empty;
            ASP_Link = String.Empty;

            _oRCPInstalledState = cEnums.PBInstalledState.NotInstalled;
            _oADUInstalledState = cEnums.PBInstalledState.NotInstalled;

            // Turning off drop stops files dragged onto the control from navigating it away from
            // the embedded page.
            this.wbMain.AllowWebBrowserDrop = false;
            this.wbMain.IsWebBrowserContextMenuEnabled = true;
            this.wbMain.WebBrowserShortcutsEnabled = false;

            // Exposes this instance's public methods to page script, so the page can call methods
            // such as LaunchRCPLink, BuyNow or LoadBaseScanner directly.
            this.wbMain.ObjectForScripting = this;
            this.wbMain.ScriptErrorsSuppressed = cGlobal.SUPRESS_WEBSCRIPT_ERRORS;

            // The handler is attached before DocumentText is assigned, because setting the text
            // starts the load and the completion event must not be missed.
            this.wbMain.DocumentCompleted += wbMain_DocumentCompleted;
            // The page markup comes from a resource string rather than a URL, so no network access
            // is needed to render it.
            this.wbMain.DocumentText = AdvancedSystemProtector.Properties.Resources.Dlg_NewHome_Screen_HTML;

        }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Method to Initialize the control
        /// </summary>
        public void InitControl()
        {
            // Call this only after the control has been added to frmMain; otherwise the Parent
            // cast throws, and the error is only logged, leaving the key handler unattached.
            try
            {
                this.wbMain.PreviewKeyDown += ((frmMain)(this.Parent)).webMainWindow_PreviewKeyDown;
            }
            catch (Exception ex)
            {
                cUtils.WriteToFile("Error: ucHome.InitControl, Message: "
                    + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Method to Get the String resources
        /// to Init the screen
        /// </summary>
        /// <returns></returns>
        public String[] GetStrings()
        {

            // The page's LanguageSettings function reads these by position, so the order of the
            // Add calls is the contract with the HTML; inserting or removing an entry shifts every
            // later string.
            List<String> outStrings = new List<string>();

            outStrings.Add(cResourceManager.LoadString("IDA"));
            outStrings.Add(cResourceManager.LoadString("IDS_SCANNER_LAST_SCAN"));
            outStrings.Add(cResourceManager.LoadString("IDS_SCANNER_NO_THREATS"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_FoundItemsCount"));
            outStrings.Add(cResourceManager.LoadString("IDS_SPYWARESDETECTED"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_ThreatLevel"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_LastScanTime"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_NODays"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_LastScanType"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_LastScanType"));
            outStrings.Add(cResourceManager.LoadString("IDS_POWER_BUNDLE"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PB_Desc"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PB_ADU"));
            // When the power bundle is disabled, an empty string still fills this slot so later
            // positions stay aligned.
            outStrings.Add((cGlobal.POWER_BUNDLE_ENABLED) ? (cResourceManager.LoadString("Dlg_Home_Link_AdvancedSecurity")) : (String.Empty));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PB_RCP"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PB_ASP"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_Link_RegCleanPro"));
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_Link_ADD"));

            // An empty placeholder that keeps its positional slot in the array.
            outStrings.Add(String.Empty);
            outStrings.Add(cResourceManager.LoadString("Dlg_Home_BodyText"));
            // The expired wording is used only for an unregistered copy with no days left; a
            // registered copy always gets the normal text, whatever DaysLeft holds.
            if (cGlobal.cRegDetails.DaysLeft <= 0 && (!cGlobal.cRegDetails.IsRegistered))
            {
                outStrings.Add(cResourceManager.LoadString("Dlg_WelcomeScreen_Desc_1_Expired"));
                outStrings.Add(cResourceManager.LoadString("Dlg_WelcomeScreen_Desc_1_Expired"));
            }
            else
            {
                outStrings.Add(cResourceManager.LoadString("Dlg_WelcomeScreen_Desc_1"));
                outStrings.Add(cResourceManager.LoadString("Dlg_WelcomeScreen_Desc_1"));
            }

            outStrings.Add(cResourceManager.LoadString("Dlg_WelcomeScreen_Desc_3"));
            outStrings.Add(cResourceManager.LoadString("Dlg_WelcomeScreen_Desc_4"));
            outStrings.Add(cResourceManager.LoadString("IDS_SPYWAREDETAILS"));
            outStrings.Add(cResourceManager.LoadString("IDS_FILES"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_CleanSpywares"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_Cancel"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_BuyNow"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_Rebate"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_Download"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_Renew"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_LBU"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_LSR"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_QuickScan"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_DeepScan"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_CustomScan"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_Sch"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_Quarantine"));
            outStrings.Add(cResourceManager.LoadString("Btn_Home_ScheduledScans"));


            return outStrings.ToArray();
        }

        /// <summary>
        /// Method to get the PowerSuite Scans
        /// and Promotion details
        /// </summary>
        /// <returns></returns>
        public String[] LoadPowerSuiteStrings()
        {
            // On an exception the strings added so far are returned, so the page can receive a
            // shorter array than usual.
            List<String> outStrings = new List<string>();

            try
            {
                // The fields are reset before the calls, so if a call throws before writing its
                // out value, the field holds NotInstalled rather than a state from an earlier
                // refresh.
                _oRCPInstalledState = cEnums.PBInstalledState.NotInstalled;
                _oADUInstalledState = cEnums.PBInstalledState.NotInstalled;

                int iRCPThreatCount = 0;
                int iADUThreatCount = 0;
                // The out arguments are the fields themselves, so the cached states used by the
                // launch methods are updated in place.
                cGlobal.oScanSettings.GetRCPDetails(out _oRCPInstalledState, out
                                                            iRCPThreatCount);
                cGlobal.oScanSettings.GetADUDetails(out _oADUInstalledState, out
                                                            iADUThreatCount);

                // Layout passed to the page: header and description, the RegCleanPro pair, two
                // separators, the DriverUpdater pair, two separators, the ASP title and
                // description, one separator, then two product titles.
                outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBDetails"));
                outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBDesc"));

                //Add RCP Details
                outStrings.AddRange(PBInstalledStates(_oRCPInstalledState,
                                    cEnums.ePBProducts.RegCleanPro));

                //Seperator
                outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBSep"));
                outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBVertSep"));

                //Add ADU Details
                outStrings.AddRange(PBInstalledStates(_oADUInstalledState,
                                    cEnums.ePBProducts.DriverUpdater));

                //Seperator
                outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBSep"));
                outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBASPVertSep"));

                // ASP Settings
                String rglBuyNowTitle = "Dlg_Home_PBRegisteredTitle";
                String rglBuyNowDesc = "Dlg_Home_PBRegisteredDesc";
                if (!cGlobal.cRegDetails.IsRegistered)
                {
                    rglBuyNowTitle = "Dlg_Home_PBBuyNowTitle";
                    rglBuyNowDesc = "Dlg_Home_PBBuyNowDesc";
                }
                else if (cGlobal.cRegDetails.IsRegistered && cGlobal.cRegDetails.IsExpired)
                {
                    rglBuyNowTitle = "Dlg_Home_PBRenewNowTitle";
                    rglBuyNowDesc = "Dlg_Home_PBRenewNowDesc";
                }
                outStrings.Add(cResourceManager.LoadString(rglBuyNowTitle));
                outStrings.Add(cResourceManager.LoadString(rglBuyNowDesc));

                //Seperator
                outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBASPVertSep"));

                outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBRCPTitle"));
                outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBADUTitle"));

                // This runs before the strings are returned, so in loadDetails the page receives
                // these three flags before LoadPowerBundleSettings receives the text.
                this.wbMain.Document.InvokeScript("LoadPowerSuiteDetails", new object[]
                      { 
                         (_oRCPInstalledState == cEnums.PBInstalledState.Registered) ? (true) : (false), //PB Row 1 RCP Registered
                         (_oADUInstalledState == cEnums.PBInstalledState.Registered) ? (true) : (false), //PB Row 2 ADU Registered
                         (cGlobal.cRegDetails.IsRegistered && !cGlobal.cRegDetails.IsExpired) ? (true) : (false)   //PB Row 3 ASP Registered
                      });
            }
            catch (Exception ex)
            {
                cUtils.WriteToFile("Error: ucHome.LoadPowerBundleScreen, Message: "
                    + ex.Message.ToString());
            }
            return outStrings.ToArray();
        }

        /// <summary>
        /// Method to Set All the PB Details
        /// </summary>
        /// <param name="oInstalledState"></param>
        /// <param name="oProducts"></param>
        /// <returns></returns>
        public List<String> PBInstalledStates(cEnums.PBInstalledState oInstalledState,
                                                cEnums.ePBProducts oProducts)
        {
            // Returns one title and description pair for each of the five handled states, and an
            // empty list for any other value. For Installed and UnRegistered it also stores the
            // product's buy-now URL in RCP_Link or ADU_Link.
            List<String> outStrings = new List<string>();

            try
            {
                // Installed and UnRegistered produce identical text and link side effects;
                // Registered, NotInstalled and Expired add text only.
                switch (oInstalledState)
                {
                   //Installed
                    case cEnums.PBInstalledState.Installed:
                        {
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBBuyNowTitle"));
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBBuyNowDesc"));

                            // Products other than RegCleanPro and DriverUpdater match no case
                            // here, so no link is stored for them.
                            switch (oProducts)
                            {
                                case cEnums.ePBProducts.RegCleanPro:
                                    {
                                        RCP_Link = cGlobal.RCP_PB_BUYNOW_URL;
                                        break;
                                    }
                                case cEnums.ePBProducts.DriverUpdater:
                                    {
                                        ADU_Link = cGlobal.ADU_PB_BUYNOW_URL;
                                        break;
                                    }
                            }

                            break;
                        }
                   //Not Installed
                    case cEnums.PBInstalledState.NotInstalled:
                        {
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBDwnldNotInstTitle"));
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBDwnldNotInstDesc"));
                            break;
                        }
                   //Registered
                    case cEnums.PBInstalledState.Registered:
                        {
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBRegisteredTitle"));
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBRegisteredDesc"));
                            break;
                        }
                   //Installed(Unregistered)
                    case cEnums.PBInstalledState.UnRegistered:
                        {
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBBuyNowTitle"));
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBBuyNowDesc"));

                            switch (oProducts)
                            {
                                case cEnums.ePBProducts.RegCleanPro:
                                    {
                                        RCP_Link = cGlobal.RCP_PB_BUYNOW_URL;
                                        break;
                                    }
                                case cEnums.ePBProducts.DriverUpdater:
                                    {
                                        ADU_Link = cGlobal.ADU_PB_BUYNOW_URL;
                                        break;
                                    }
                            }
                            break;
                        }
                   //Installed(Expired)
                    case cEnums.PBInstalledState.Expired:
                        {
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBRenewNowTitle"));
                            outStrings.Add(cResourceManager.LoadString("Dlg_Home_PBRenewNowDesc"));
                            break;
                        } 
                }
            }
            catch (Exception ex)
            {
                cUtils.WriteToFile(string.Format
                ("Error: ucHome.PBInstalledStates, Product:{0}, Message: {1}", oProducts.ToString(), ex.Message.ToString()));
            }
            return outStrings;
        }

        /// <summary>
        /// method to Load the RCP Link
        /// </summary>
        public void LaunchRCPLink()
        {
            // Maps the cached state to an action: NotInstalled asks the main form to download the
            // product, Installed and UnRegistered go to buy-now, Expired goes to renew, and
            // Registered does nothing.
            if (_oRCPInstalledState == cEnums.PBInstalledState.NotInstalled)
            {
                ((frmMain)(this.Parent)).DownloadPowerBundleUpdates(cEnums.ePBProducts.RegCleanPro);
            }
            else if (_oRCPInstalledState == cEnums.PBInstalledState.UnRegistered ||
                        _oRCPInstalledState == cEnums.PBInstalledState.Installed)
            {
                cGlobal.PowerBundleRCPBuyNow();
            }
            else if (_oRCPInstalledState == cEnums.PBInstalledState.Expired)
            {
                cGlobal.PowerBundleRCPRenewNow();
            }
        }

        /// <summary>
        /// method to Launch the ADU Link
        /// </summary>
        public void LaunchADULink()
        {
            // Same mapping as LaunchRCPLink, using the cached DriverUpdater state.
            if (_oADUInstalledState == cEnums.PBInstalledState.NotInstalled)
            {
                ((frmMain)(this.Parent)).DownloadPowerBundleUpdates(cEnums.ePBProducts.DriverUpdater);
            }
            else if (_oADUInstalledState == cEnums.PBInstalledState.UnRegistered ||
                        _oADUInstalledState == cEnums.PBInstalledState.Installed)
            {
                cGlobal.PowerBundleADUBuyNow();
            }
            else if (_oADUInstalledState == cEnums.PBInstalledState.Expired)
            {
                cGlobal.PowerBundleADURenewNow();
            }
        }

        /// <summary>
        /// method to Launch the ASP Link
        /// </summary>
        public void LaunchASPLink()
        {
            // Unlike the other two launchers, this reads the registration details live; a
            // registered, unexpired copy does nothing.
            if (!cGlobal.cRegDetails.IsRegistered)
            {
                cGlobal.PowerBundleASPBuyNow();
            }
            else if (cGlobal.cRegDetails.IsExpired)
            {
                cGlobal.PowerBundleASPRenewNow();
            }
        }

        /// <summary>
        /// Method to Launch the Custom Scan Options
        /// </summary>
        public void ShowCustomScanner()
        {
            ((frmMain)(this.Parent)).ShowScreen(
                cEnums.ePanelType.Settings, cEnums.eFormScreen.Settings);

            ((frmMain)(this.Parent)).oSettingsUI.rbCustomScan_Click(this, null);
        }

        #endregion

        #region "Events"

        /// <summary>
        /// Runs once the embedded page has loaded. Injecting script and styles comes first because
        /// it edits page elements, then the language class is set and the strings are sent, and
        /// finally the screen content is loaded.
        /// </summary>
        void wbMain_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The page must contain elements with the ids disableselection and alerttext,
            // otherwise the DomElement casts inside fail and this handler stops before any strings
            // are sent.
            this.DisableSelectionContextMenu();

            // Passes the current language abbreviation as the single script argument.
            this.wbMain.Document.InvokeScript("showLangSpecificStyle", 
                new String[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv });

            // The String[] is accepted as the object[] argument list, so each string arrives as a
            // separate argument of the script function rather than as one array.
            this.wbMain.Document.InvokeScript("LanguageSettings", 
                this.GetStrings());

            loadDetails();

        }

        /// <summary>
        /// Public so it can be called again to refresh the screen; it rebuilds all strings and
        /// re-reads the install states each time.
        /// </summary>
        public void loadDetails()
        {
            // The plain welcome screen is shown when DoesASOExists is true or the power bundle is
            // turned off; otherwise the power-bundle welcome screen and its settings panel are
            // loaded.
            if (cUtils.DoesASOExists() || (!cGlobal.POWER_BUNDLE_ENABLED))
            {
                this.wbMain.Document.InvokeScript("LoadWelcomeScreen", this.SetWelcomeScreenStrings());
            }
            else
            {
                this.wbMain.Document.InvokeScript("LoadPBWelcomeScreen", this.SetWelcomeScreenStrings());
                // Evaluating LoadPowerSuiteStrings also refreshes the cached install states and
                // calls LoadPowerSuiteDetails on the page before this call runs.
                this.wbMain.Document.InvokeScript("LoadPowerBundleSettings", this.LoadPowerSuiteStrings());
            }
        }
        /// <summary>
        /// Methods to Clean Spywares
        /// </summary>
        public void CleanSpywares()
        {
            ((frmMain)(this.Parent)).CleanSpywares();
        }

        /// <summary>
        /// Method to Launch the Last Scan Results Last Scan Results
        /// </summary>
        public void LoadBaseLastScanResults()
        {
            ((frmMain)(this.Parent)).LoadLastScanResults_24HourCHK();
        }

        /// <summary>
        /// Method to Load the Latest 24 Hour Scan Report
        /// </summary>
        /// <returns></returns>
        public String[] SetWelcomeScreenStrings()
        {
            // On any exception the strings gathered so far are returned, so the page can get a
            // partial or empty array.
            List<String> outStrings = new List<string>();

            try
            {
                cLastScanLogDetails oLastScanLogDetails = cGlobal.oScanSettings.ShowLastScanLogDetails();

                // The value cached here decides the default type in LoadBaseScanner, unless the
                // later DateInStringFormat call resets it.
                _iLastScanState = oLastScanLogDetails.LastScanState; //if its 0 then its a Quick Scan else Deep Scan

                int iNoFoundItems = Convert.ToInt32(oLastScanLogDetails.FoundItem);

                //get the number of days between current day and LastScanDate day
                DateTime dtLastScanDateTime = DateTime.Now;
                // A value of -1 means no usable last-scan date and is shown as Never.
                int NODaysLastScan = -1;
                // If parsing fails, TryParse sets the date to DateTime.MinValue, and that value is
                // what the long-date entry below shows.
                if (DateTime.TryParse(oLastScanLogDetails.LastScanDate, out dtLastScanDateTime))
                {
                    // Days counts whole elapsed days, including time of day. A scan 36 hours ago
                    // gives 1 (Yesterday), while a scan at 23:00 viewed at 08:00 the next morning
                    // gives 0 (Today).
                    NODaysLastScan = DateTime.Now.Subtract(dtLastScanDateTime).Days;
                }

                // Future dates and dates more than 30 days old collapse to -1; for example, a scan
                // 45 days ago is shown as Never.
                if (NODaysLastScan < 0 || NODaysLastScan > 30)
                {
                    NODaysLastScan = -1;
                }

                String sNODyasLastScan = String.Empty;
                if (NODaysLastScan < 0)
                {
                    sNODyasLastScan = cResourceManager.LoadString("Dlg_NODays_Never"); //Never
                }
                else if (NODaysLastScan == 0)
                {
                    sNODyasLastScan = cResourceManager.LoadString("Dlg_NODays_Today"); //Today
                }
                else if (NODaysLastScan == 1)
                {
                    sNODyasLastScan = cResourceManager.LoadString("Dlg_NODays_Yesterday"); //Yesterday
                }
                else
                {
                    // The format resource receives the day count as {0}; for example, 5 days ago
                    // fills in 5.
                    sNODyasLastScan = String.Format(cResourceManager.LoadString("Dlg_NODays_Past_Format"), NODaysLastScan);   //Past 
                }

                // As with GetStrings, the page reads these by position: three labels, found count,
                // damage level, level text, date, day count, day text, summary, two registration
                // entries, then three database entries.
                outStrings.Add(cResourceManager.LoadString("Dlg_WecomeScreen_LastScan_Title")); //IDS_SCANNER_LAST_SCAN
                outStrings.Add(cResourceManager.LoadString("Dlg_WecomeScreen_LastScan_NoThreat")); //IDS_SCANNER_NO_THREATS
                outStrings.Add(cResourceManager.LoadString("Dlg_WecomeScreen_LastScan_FoundItems")); //Dlg_Home_FoundItemsCount
                outStrings.Add(iNoFoundItems.ToString()); //FoundItem
                outStrings.Add(oLastScanLogDetails.MaxDamageLevel.ToString()); //Max Damage Level
                
                String LastScanLevel = String.Empty;
                if(oLastScanLogDetails.MaxDamageLevel > 0 || oLastScanLogDetails.MaxDamageLevel <= 5)
                {
                    // Enum.Parse on a numeric string yields that numeric value, so the level maps
                    // straight to eThreatLevel; NotClassified leaves the level text empty.
                    cEnums.eThreatLevel oLastScanLevel = (cEnums.eThreatLevel)Enum.Parse(typeof(cEnums.eThreatLevel),
                                                            oLastScanLogDetails.MaxDamageLevel.ToString());
                    if (oLastScanLevel != cEnums.eThreatLevel.NotClassified)
                    {
                        LastScanLevel = cResourceManager.LoadString(oLastScanLevel.DBGeneralValueOf());
                    }
                }
                outStrings.Add(LastScanLevel); //Dlg_Home_ThreatLevel
                outStrings.Add(dtLastScanDateTime.ToLongDateString()); //IDS_SCANNER_LAST_SCAN_TIME
                // The raw count goes to the page as text, including -1 for never.
                outStrings.Add(NODaysLastScan.ToString());
                outStrings.Add(sNODyasLastScan); //NO of Days
                if (iNoFoundItems == 0)
                {
                    outStrings.Add(cResourceManager.LoadString("Dlg_WecomeScreen_LastScan_UPM_NoThreats")); //No Threats Detected with Last Scan
                }
                else if (iNoFoundItems == 1)
                {
                    // Uses Replace, not String.Format, so only a literal {1} token in the resource
                    // is filled; for example, 3 items turns {1} into 3.
                    outStrings.Add(cResourceManager.LoadString("Dlg_WecomeScreen_LastScan_ThreatsDetected") 
                                    .Replace("{1}" ,iNoFoundItems.ToString())); //Items Detected with Last Scan
                }
                else
                {
                    outStrings.Add(cResourceManager.LoadString("Dlg_WecomeScreen_LastScan_ThreatsDetected")
                                    .Replace("{1}", iNoFoundItems.ToString())); //Items Detected with Last Scan
                }

                //Power Suite - DB Update Details
                if (cGlobal.cRegDetails.IsRegistered)
                {
                    outStrings.Add(String.Empty);
                    outStrings.Add(cGlobal.cRegDetails.IsExpired ? "" : cGlobal.cRegDetails.DaysLeft.ToString());
                }
                else
                {
                    outStrings.Add("Dlg_Home_PBUnregisteredDBUpdate");
                    outStrings.Add("");
                }

                bool isUpToDate = false;
                //No of Days for DB Update
                outStrings.Add(DateInStringFormat(cGlobal.DATABASE_DATE, true, out isUpToDate));
                // The header text is sent only when the definitions are not up to date.
                outStrings.Add(isUpToDate ? String.Empty : cResourceManager.LoadString("Dlg_Home_DB_Header"));
                // Boolean ToString sends True or False as text for the page to test.
                outStrings.Add(isUpToDate.ToString());
            }
            catch (Exception ex)
            {
                cUtils.WriteToFile("Error: ucHome.SetWelcomeScreenStrings, Message: "
                    + ex.Message.ToString());
            }

            return outStrings.ToArray();
        }

        /// <summary>
        /// Method to Find the date time in string format
        /// </summary>
        /// <param name="sInputDate"></param>
        /// <param name="isTypeDbDef"></param>
        /// <returns></returns>
        public String DateInStringFormat(String sInputDate, bool isTypeDbDef, out bool isUpToDate)
        {
            // Convenience overload that discards the day count.
            int NODaysDBDef = -1;
            return DateInStringFormat(sInputDate, isTypeDbDef, out isUpToDate, out NODaysDBDef);
        }

        /// <summary>
        /// isTypeDbDef selects the parse style, the resource keys and the upper limit (8 for
        /// definitions, 30 otherwise). Outputs are the display text, an up-to-date flag, and the
        /// day count, which is -1 when unknown or out of range.
        /// </summary>
        public String DateInStringFormat(String sInputDate, bool isTypeDbDef, out bool isUpToDate, 
                                         out Int32 nODays)
        {
            isUpToDate = false;

            DateTime dtDateTime = DateTime.Now;
            int NODaysDBDef = -1;
            nODays = -1;
            // With a limit of 8 for definitions, the "before x days" branch below never matches
            // after the 0 to 15 branch, so definition ages of 16 to 30 report "more than".
            int NoDaysLimit = (isTypeDbDef) ? (8) : (30);

            String sNODyasDBDef = String.Empty;

            try
            {
                if (!String.IsNullOrEmpty(sInputDate))
                {
                    if (isTypeDbDef)
                    {
                        System.Globalization.DateTimeFormatInfo info = new System.Globalization.DateTimeFormatInfo();
                        // Lets date-only strings written year first with a one- or two-digit month
                        // parse regardless of the machine culture.
                        info.ShortDatePattern = @"yyyy-M-dd";
                        if (DateTime.TryParse(sInputDate, info, System.Globalization.DateTimeStyles.AdjustToUniversal, out dtDateTime))
                        {
                            dtDateTime = dtDateTime.Date;
                            // A date in the future is clamped to today, so it counts as 0 days and
                            // is reported as up to date.
                            if (DateTime.Now.Subtract(dtDateTime).Days < 0)
                            {
                                dtDateTime = DateTime.Now.Date;
                            }
                            NODaysDBDef = DateTime.Now.Subtract(dtDateTime).Days;
                        }
                    }
                    else if (DateTime.TryParse(sInputDate, out dtDateTime))
                    {
                        dtDateTime = dtDateTime.Date;
                        NODaysDBDef = DateTime.Now.Subtract(dtDateTime).Days;
                    }
                }

                // Out-of-range ages become -1 and also reset _iLastScanState to 0. Because
                // SetWelcomeScreenStrings calls this after reading the scan log, an unparsed or
                // very old database date makes LoadBaseScanner default to QuickScan.
                if (NODaysDBDef < 0 || NODaysDBDef > 30)
                {
                    NODaysDBDef = -1;
                    _iLastScanState = 0;
                }

                nODays = NODaysDBDef;

                // Worked ranges: -1 gives Never or no last scan; 0 to 15 gives up to date; for a
                // non-definition date, 20 days gives the "before" format with 20; for a definition
                // date, 20 days gives the "more than" text.
                if (NODaysDBDef < 0)
                {
                    sNODyasDBDef = cResourceManager.LoadString((isTypeDbDef) ? ("Dlg_NODays_Never") : ("IDS_SCANNER_NO_LAST_SCAN")); //Never
                }
                else if (NODaysDBDef >= 0 && NODaysDBDef <= 15)
                {
                    isUpToDate = true;
                    sNODyasDBDef = cResourceManager.LoadString((isTypeDbDef) ? ("Dlg_NODays_UptoDate") : ("Dlg_NODays_UpToDate"));  //Updated
                }
                else if (NODaysDBDef >= 0 && NODaysDBDef <= NoDaysLimit) //isTypeDbDef ? 8 : 30
                {
                    sNODyasDBDef = String.Format(cResourceManager.LoadString((isTypeDbDef) ? 
                        ("Dlg_NODays_Before_Represent") : 
                        ("Dlg_NODays_DBBefore")) ,NODaysDBDef); //Before x Day(s)
                }
                else if (NODaysDBDef > NoDaysLimit)
                {
                    sNODyasDBDef = cResourceManager.LoadString((isTypeDbDef) ? 
                        ("Dlg_NODays_MoreThan_Represent") : ("Dlg_NODays_DBMoreThan")); //More than 8 Days
                }
                else
                {
                    sNODyasDBDef = String.Format(cResourceManager.LoadString((isTypeDbDef) ? 
                        ("Dlg_NODays_Before_Represent") : 
                        ("Dlg_NODays_DBBefore")),NODaysDBDef); //Before x Day(s)
                }
            }
            catch (Exception ex)
            {
                // After an exception the text built so far (usually empty) is returned, and the
                // out values keep whatever had been set.
                cUtils.WriteToFile("Error: ucHome.DateInStringFormat, Message: " + ex.Message.ToString());
            }

            return sNODyasDBDef;
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Fills two script elements already in the page with script text from resources, then adds
        /// a new style sheet whose CSS also comes from resources.
        /// </summary>
        private void DisableSelectionContextMenu()
        {
            HtmlElement head = this.wbMain.Document.GetElementsByTagName("head")[0];
            HtmlElement scriptEl = this.wbMain.Document.CreateElement("script");
            HtmlElement scriptSelection = this.wbMain.Document.GetElementById("disableselection");
            HtmlElement scriptAlert = this.wbMain.Document.GetElementById("alerttext");
            // The text is set through the MSHTML script element interface on the underlying DOM
            // object, because HtmlElement has no property for a script's text.
            IfacesEnumsStructsClasses.IHTMLScriptElement element = (IfacesEnumsStructsClasses.IHTMLScriptElement)scriptSelection.DomElement;
            IfacesEnumsStructsClasses.IHTMLScriptElement elementAlert = (IfacesEnumsStructsClasses.IHTMLScriptElement)scriptAlert.DomElement;
            element.text = Resources.DisableSelection;
            elementAlert.text = Resources.alttxt;

            // createStyleSheet on the native document creates an empty sheet, and cssText then
            // supplies all its rules.
            IfacesEnumsStructsClasses.IHTMLStyleSheet ss =
                (IfacesEnumsStructsClasses.IHTMLStyleSheet)
                ((IfacesEnumsStructsClasses.IHTMLDocument2)this.wbMain.Document.DomDocument).createStyleSheet("", 0);

            ss.cssText = Resources.RCP;
        }

        #endregion

        #region "Buy now"

        /// <summary>
        /// Buy now button
        /// </summary>
        public void BuyNow()
        {
            // Delegates to the scan engine's global buy-now action.
            ScanEngine.cGlobal.BuyNow();
        }




        /// <summary>
        /// rebate button
        /// </summary>
        public void RebateLink()
        {
            // Delegates to the scan engine's global rebate action.
            ScanEngine.cGlobal.RebateLink();

        }
        #endregion

        #region "Load Base Launchers"

        /// <summary>
        /// Method to show the Live Update dialog
        /// </summary>
        public void LoadBaseUpdater()
        {
            ((frmMain)(this.Parent)).ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem.UpdateDialog);
        }

        /// <summary>
        /// method to Launch the Scanner
        /// </summary>
        /// <param name="prompt"></param>
        public void LoadBaseScanner(object prompt)
        {
            //Set Default Value
            ScanEngine.cGlobal.oScanParams.ScanType = (_iLastScanState == 0) ? (cEnums.eScanType.QuickScan) 
                                        : (cEnums.eScanType.DeepScan);

            ((frmMain)(this.Parent)).ShowScanner(prompt);
        }

        /// <summary>
        /// Method to Open the Scheduler
        /// </summary>
        public void OpenScheduler()
        {
            ((frmMain)(this.Parent)).ShowScreen(cEnums.ePanelType.Settings, cEnums.eFormScreen.Settings);
            ((frmMain)(this.Parent)).oSettingsUI.cTabSchedule_Click(this, null);
        }

        #endregion

        #region "Designer"

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer cleanup; components is null here, so only the base dispose runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the browser fills the control at 758 by 436 with scroll bars off, so
        /// the page must fit that size.
        /// </summary>
        private void InitializeComponent()
        {
            this.wbMain = new System.Windows.Forms.cWebBrowser();
            this.SuspendLayout();
            // 
            // wbMain
            // 
            this.wbMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbMain.Location = new System.Drawing.Point(0, 0);
            this.wbMain.Margin = new System.Windows.Forms.Padding(0);
            this.wbMain.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbMain.Name = "wbMain";
            this.wbMain.ScrollBarsEnabled = false;
            this.wbMain.Size = new System.Drawing.Size(758, 436);
            this.wbMain.TabIndex = 0;
            // 
            // ucHome
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.wbMain);
            this.Name = "ucHome";
            this.Size = new System.Drawing.Size(758, 436);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
