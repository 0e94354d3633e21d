/*
 * Watches the hosts file and the start page registry value under HKCU, asks the user through
 * frmShieldNotify to allow or block each change, and lists the recorded decisions in two check-box
 * grids. InitControl loads the shield settings and starts whichever monitor is enabled.
 * FileSystem_Changed leads to CompareHostFiles and RegKey_Changed leads to HasValueChanged, and
 * both end in ShowNag, which either opens a notify form wired to cbtnAllow_Click and
 * cbtnBlock_Click or replays a stored decision through AllowShield or BlockShield. The hosts
 * baseline (lstHostFileEntries plus its raw text in sbHostFileContent) and the registry snapshot
 * dicIEHomeValues are the shared state that every comparison and revert reads. GridCellClick keeps
 * each grid's header cell in step with the row check boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using AdvancedSystemProtector.Nags;
using ScanEngine.RegistryUtils;
using System.Data;

namespace AdvancedSystemProtector.UserControls
{
    public partial class ucShields : UserControl
    {
        #region Variables

        /// <summary>
        /// Shared helper for the registry reads and the hosts write-back in BlockShield. Its
        /// one-argument WriteToFile is the error log that every catch block here writes to.
        /// </summary>
        ScanEngine.Utils.CUtils oUtils = new ScanEngine.Utils.CUtils();

        // This is registry key name for Internet explorer default home page
        public const string IEHOME_SUBKEYTOWATCH = "main"; // This is never going to change
        public const string IEHOME_VALUETOWATCH = "start page"; // registry value that holds the start page url
        /// <summary>
        /// RegKey_Changed also skips a new value equal to this text, so the revert written by
        /// BlockShield does not raise a nag of its own.
        /// </summary>
        public const string IEHOME_REVERT_VALUE = "about:blank"; // value that will be put back if attack blocked
        // Monitor host file
        DatagridViewCheckBoxHeaderCell oHostFileHeaderCell;
        /// <summary>
        /// Header cell for the start page grid. Like oHostFileHeaderCell, it is created on the
        /// first list load and then reused. It carries the header check state, a checked count and
        /// a dictionary of selected row indexes, all kept by GridCellClick.
        /// </summary>
        DatagridViewCheckBoxHeaderCell oIEHomeHeaderCell;
        /// <summary>
        /// Baseline of accepted hosts entries, each stored with the host name as Key and the
        /// address as Value. CompareHostFiles reports only pairs missing from it, and AllowShield
        /// adds to it. InitFileMon or a shrinking file reloads it.
        /// </summary>
        List<KeyValuePair<string, string>> lstHostFileEntries = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Scratch list that each CompareHostFiles call refills from disk and then compares against
        /// the baseline.
        /// </summary>
        List<KeyValuePair<string, string>> lstCurrentHostFileEntries = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Raw text of the hosts file at the last baseline load, plus any lines AllowShield
        /// appended. BlockShield writes it back over the file, so it is exactly the state a block
        /// restores.
        /// </summary>
        StringBuilder sbHostFileContent = new StringBuilder();
        Regex rxHostEntry = new Regex(@"^\s*((?:(?:\d{1,3})\.){3}\d{1,3})\s+(\S+)");
        Regex rxIgnoredEntries = new Regex(@"(wpad|127\.0\.0\.1|localhost)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Full path of the hosts file under the system folder. InitFileMon builds the containing
        /// folder separately for the watcher, so both must be changed together.
        /// </summary>
        string sHostFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "drivers\\etc\\hosts");
        /// <summary>
        /// Last write time already handled by FileSystem_Changed. Starting at MinValue lets the
        /// first event through.
        /// </summary>
        DateTime dtLastHostFileWrite = DateTime.MinValue;
        // Monitor IE Default Home Page
        private volatile cRegistryMonitor oIEHomeMonitor;
        /// <summary>
        /// Snapshot of the watched start page value as returned by GetRegistryExtWithValue. The
        /// whole reference is replaced after each change and by InitIEHomeMonitor, rather than
        /// edited in place.
        /// </summary>
        private volatile Dictionary<string, string> dicIEHomeValues;
        private static object oLock = new object();
        // Subroutines
        private bool bColumnClicked = false;
        /// <summary>
        /// Both indexes start at -2, which no cell click produces because the header row is -1.
        /// GridCellClick overwrites them on every call.
        /// </summary>
        private int iLastColumnIndex = -2;
        private int iLastRowIndex = -2;
        /// <summary>
        /// Set only when a check box toggle in GridCellClick leaves the row selected, and cleared
        /// at the end of that same call, so it never carries over between clicks.
        /// </summary>
        private bool bRowSelected; // Internal Data Grid Management Boolean
        #endregion

        /// <summary>
        /// Names the grid column positions after the check box column is inserted at index 0. The
        /// removal handlers use these positions as bare numbers, reading the item text from column
        /// 1 and the host event ID from column 3.
        /// </summary>
        public enum eShieldListCol : int
        {
            CheckBox = 0,
            Item = 1,
            Access = 2,
            eventid = 3,
        }

        #region Public Routines
        /// <summary>
        /// Only builds the designer layout. Strings, shield settings and monitors are set up later
        /// by InitControl.
        /// </summary>
        public ucShields()
        {
            InitializeComponent();
        }

        public void InitControl()
        {
            try
            {
                // Hands this control's child controls to the main form's helper, which resets the
                // font size of the cMultiResTabButton tab buttons.
                Control.ControlCollection oControls = this.Controls;
                frmMain.ResetFontSizeForTabControl<cMultiResTabButton>(ref oControls);

                // Russian captions need wider tabs. Shields and Home Page Protection grow from 155
                // to 160 pixels and the buttons after them move right: 33 + 160 = 193 puts the
                // second button at 192 instead of 188.
                if (ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.LangIdentifier == ScanEngine.Core.cEnums.LanguageIdentifier.Lang_Russian)
                {
                    Size tabButtonSize = new Size(160, 28);
                    Point location1 = new Point(192, 19);
                    Point location2 = new Point(349, 19);
                    Point location3 = new Point(503, 19);
                    cbtnHomePageProtection.Location = location1;
                    cbtnStartupManager.Location = location2;
                    cbtnBrowserCleaner.Location = location3;
                    cbtnShields.Size = cbtnHomePageProtection.Size = tabButtonSize;
                }

                // Runs before the monitors start, so captions are already localized if a later
                // step throws and the catch skips the rest.
                LoadStrings();

                // Check whether user has ever put the app into shield mode
                ScanEngine.cGlobal.oScanSettings.GetShieldSettings();

                // Each monitor starts only if its flag was saved as enabled. GetShieldSettings
                // must run first because these flags come from it.
                if (ScanEngine.cGlobal.oScanSettings.HostShieldEnabled)
                {
                    InitFileMon();
                }

                if (ScanEngine.cGlobal.oScanSettings.IEHomeScanEnabled)
                {
                    InitIEHomeMonitor();
                }


                // Selects the Shields tab and loads the hosts event grid just as a user click
                // would. The handler ignores its arguments, so passing null is fine.
                cbtnShields_Click(this, null);
                // The Startup Programs and Browser Add-on Manager buttons are hidden in the
                // designer and appear only when these global flags allow.
                if (ScanEngine.cGlobal.bShowStartupManagerSettings)
                {
                    cbtnStartupManager.Visible = true;
                }
                if (ScanEngine.cGlobal.bShowBrowserCleanerSettings)
                {
                    cbtnBrowserCleaner.Visible = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining steps, so a failure can leave a monitor
                // unstarted or the extra tab buttons hidden.
                oUtils.WriteToFile(String.Format("{0} - InitControl: {1}", this, ex.Message));
            }
        }

        public void LoadStrings()
        {
            // Overwrites the designer's English texts with resource strings. Both list info labels
            // share one string.
            cbtnShields.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_SHIELDS");
            lblIEHomeProtection.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_IE_DEFAULT_HOME_PAGE_PROTECTION");
            lblHostFileMonitor.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_HOST_FILE_MONITOR");
            lblHostFileListInfo.Text = lblIEHomeListInfo.Text = ScanEngine.Core.cResourceManager.LoadString("TXT_SHIELD_LIST_INFO");
            cbtnHomePageProtection.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_HOST_FILE_PROTECTION");
            cbtnRemoveHostFileEvents.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_REMOVE");
            cbtnRemoveIEHomeEvents.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_ALLOW");
            cbtnStartupManager.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_STARTUP_PROGRAMS");
            cbtnBrowserCleaner.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_BROWSER_ADD_ON_MANAGER");
        }
        #region Host File Routines

        // Call this to start monitoring the host file
        public void InitFileMon()
        {
            // Get the initial host file data
            LoadHostFile(ref lstHostFileEntries, true);
            // Prepare the watcher
            fswHostFile.Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "drivers\\etc");
            // Only the hosts file in the etc folder is watched: subfolders are excluded and the
            // filter narrows events to that name. NotifyFilter LastWrite replaces the
            // DirectoryName filter set in the designer.
            fswHostFile.IncludeSubdirectories = false;
            fswHostFile.NotifyFilter = NotifyFilters.LastWrite;
            fswHostFile.Filter = "hosts";
            // A 64 KB buffer lets the watcher hold more pending notifications during a burst of
            // writes before it overflows.
            fswHostFile.InternalBufferSize = 65536; // Added to capture PIFs changing host file
            // Add the event handlers
            fswHostFile.Changed += new FileSystemEventHandler(FileSystem_Changed);
            // Start Monitoring
            fswHostFile.EnableRaisingEvents = true;
        }

        // Stop monitoring the host file
        public void StopFileMon()
        {
            // Only pauses event delivery; the handler and the baseline stay in place. InitFileMon
            // reloads the baseline when monitoring is turned back on.
            fswHostFile.EnableRaisingEvents = false;
        }

        // Get a list of the host file records minus any disabled entries
        private void LoadHostFile(ref List<KeyValuePair<string, string>> lstEntries, bool bKeepContent)
        {
            // The caller's list is emptied first, so a missing hosts file yields an empty list. In
            // that case the raw text snapshot is left as it was.
            lstEntries.Clear();

            if (File.Exists(sHostFilePath))
            {
                string line;

                // FileShare.ReadWrite allows reading while another process has the file open for
                // writing. Encoding.Default matches the encoding BlockShield uses when it writes
                // the snapshot back.
                using (var file = new FileStream(sHostFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var tr = new StreamReader(file, Encoding.Default))
                {
                    // Lines starting with # are skipped as comments. An indented comment also
                    // fails the regex, because it needs digits after the leading whitespace.
                    while ((line = tr.ReadLine()) != null)
                    {
                        // Make sure this line is not commented out
                        if (!line.StartsWith("#") && rxHostEntry.IsMatch(line))
                        {
                            string ip = rxHostEntry.Match(line).Result("$2");
                            string dn = rxHostEntry.Match(line).Result("$1");
                            lstEntries.Add(new KeyValuePair<string, string>(ip, dn));
                        }
                    }

                    if (bKeepContent)
                    {
                        // After the line loop the reader is at the end of the file. The underlying
                        // stream is set back to position 0 so that ReadToEnd reads the file from
                        // the start for the snapshot.
                        file.Position = 0;
                        sbHostFileContent.Remove(0, sbHostFileContent.Length);
                        sbHostFileContent.Append(tr.ReadToEnd());
                    }
                }
            }
        }

        // Check for additions to the host file and offer to block them
        public void CompareHostFiles()
        {
            try
            {
                // Only the current list is reloaded. The baseline and raw snapshot stay unchanged
                // until an allow, a block or a reload changes them.
                LoadHostFile(ref lstCurrentHostFileEntries, false);
                // If the entry count did not shrink, the file is checked for additions. Except
                // compares host name and address case-sensitively and drops duplicates. With a
                // baseline of 3 pairs and a file of 4 that holds one new pair, the diff has one
                // item and one nag opens.
                if (lstCurrentHostFileEntries.Count >= lstHostFileEntries.Count)
                {
                    List<KeyValuePair<string, string>> diff = lstCurrentHostFileEntries.Except(lstHostFileEntries).ToList();

                    // Pairs are not added to the baseline here, so an entry the user leaves
                    // unanswered is reported again on the next write to the file.
                    foreach (KeyValuePair<string, string> item in diff)
                    {
                        ShowNag(item, ScanEngine.Core.cEnums.eShieldType.HostFileMonitor);
                        // CompareHostFiles arrives through BeginInvoke, so this pause holds the UI
                        // thread for 100 ms between nags.
                        System.Threading.Thread.Sleep(100);
                    }
                    diff.Clear();
                }
                else // The user has fixed the host file outside of ASP
                {
                    // A lower count means lines were removed. The current file then becomes the
                    // new baseline and snapshot without a prompt, including any line added in the
                    // same write.
                    LoadHostFile(ref lstHostFileEntries, true);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - CompareHostFiles: {1}", this, ex.Message));
            }
        }
        // Delegate
        private void cbtnBlock_Click(object sender, EventArgs e)
        {
            // The Block button lives on the notify form. The form found from the sender supplies
            // the don't-ask-again choice, the shield type and the detail string to act on.
            frmShieldNotify frmNotify = null;
            try
            {
                frmNotify = (frmShieldNotify)((Button)sender).FindForm();
                BlockShield(frmNotify.chkDontAskAgain.Checked, frmNotify.ShieldType, frmNotify.ShieldActualDetail);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - event_cbtnBlock_Click: {1}", this, ex.Message));
            }
            finally
            {
                // Close the nag
                if (frmNotify != null) { frmNotify.CloseApp(); }
                Application.DoEvents();
            }
        }

        // Routine to actually revert the host file back to the last known good state
        public void BlockShield(bool bSaveState, ScanEngine.Core.cEnums.eShieldType oShieldType, string sPathifSaved)
        {
            try
            {
                // The watcher and the registry monitor are switched off first, so this method's
                // own write to the file or start page value does not come back as a new change.
                fswHostFile.EnableRaisingEvents = false;
                // Passing true also detaches the handlers and drops the monitor. The finally block
                // builds a fresh one.
                StopRegistryMonitor(true);
                switch (oShieldType)
                {
                    case ScanEngine.Core.cEnums.eShieldType.HostFileMonitor:
                        // An empty snapshot is never written. A hosts file that was empty or
                        // absent at the last load is left alone, and only a log line records it.
                        if (!String.IsNullOrEmpty(sbHostFileContent.ToString()))
                        {
                            oUtils.WriteToFile("Encoding: " + Encoding.Default.EncodingName);
                            oUtils.WriteToFile("Read: " + sbHostFileContent.ToString());
                            // Overwrites the hosts file with the stored text in Encoding.Default.
                            // Every line not in the snapshot is removed, not only the reported
                            // one.
                            oUtils.WriteToFile(sbHostFileContent.ToString(), sHostFilePath, false, false, Encoding.Default);
                        }
                        else
                        {
                            oUtils.WriteToFile(String.Format("{0} - BlockShield:Host file is empty", this));
                        }
                        break;
                    case ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor:
                        // Opens the main subkey under the configured HKCU path for writing. If the
                        // key does not exist or the snapshot is empty, nothing is changed.
                        RegistryKey oRK = Registry.CurrentUser.OpenSubKey(String.Format("{0}\\{1}", ScanEngine.cGlobal.HKCR_ROOT_KEY_IEMONITOR_PATH, IEHOME_SUBKEYTOWATCH), true);
                        if (oRK != null && dicIEHomeValues.Count > 0)
                        {
                            // Sets the start page to about:blank rather than to an earlier value.
                            oRK.SetValue(IEHOME_VALUETOWATCH, IEHOME_REVERT_VALUE);
                        }
                        break;
                }
                // With don't-ask-again checked, the decision is stored with Allowed 0. ShowNag
                // later finds it and replays it as a block.
                if (bSaveState)
                {
                    ScanEngine.cGlobal.oScanSettings.AddShieldEvent(oShieldType, 0, sPathifSaved);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - BlockShield: {1}", this, ex.Message));
            }
            finally
            {
                // Runs on success and failure alike, so monitoring resumes and InitIEHomeMonitor
                // retakes the registry snapshot after the revert.
                fswHostFile.EnableRaisingEvents = true;
                InitIEHomeMonitor();
            }
        }

        /// <summary>
        /// Accepts a change. For the hosts file only the allowed entry is added to the baseline and
        /// its raw text. For the start page nothing needs reverting, because RegKey_Changed
        /// refreshes the snapshot after each change anyway.
        /// </summary>
        void AllowShield(bool bSaveState, ScanEngine.Core.cEnums.eShieldType shieldType, string sPathifSaved)
        {
            switch (shieldType)
            {
                case ScanEngine.Core.cEnums.eShieldType.HostFileMonitor:
                    string[] arrEntry = sPathifSaved.Split(' ');
                    KeyValuePair<string, string> kvpEntry = new KeyValuePair<string, string>(arrEntry[0], arrEntry[1]);
                    // Known pairs are skipped, so allowing the same entry twice adds one baseline
                    // pair and one line.
                    if (!lstHostFileEntries.Contains(kvpEntry))
                    {
                        lstHostFileEntries.Add(kvpEntry);
                        // Makes sure the new line starts on its own line when the stored text
                        // lacks a trailing newline. The line itself is written address first, in
                        // hosts file order.
                        if (sbHostFileContent.Length > 0 && !sbHostFileContent.ToString().EndsWith("\n")) { sbHostFileContent.AppendLine(); }
                        sbHostFileContent.AppendLine(String.Format("{0} {1}", kvpEntry.Value, kvpEntry.Key));
                    }
                    break;
                case ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor:
                    break;
            }
            // Stored with Allowed 1, so ShowNag replays it through AllowShield without asking
            // again.
            if (bSaveState)
            {
                ScanEngine.cGlobal.oScanSettings.AddShieldEvent(shieldType, 1, sPathifSaved);
            }
        }
        // Delegate
        private void cbtnAllow_Click(object sender, EventArgs e)
        {
            frmShieldNotify frmNotify = null;
            try
            {
                // Same lookup as the block handler; the notify form carries the shield type and
                // detail string.
                frmNotify = (frmShieldNotify)((Button)sender).FindForm();
                AllowShield(frmNotify.chkDontAskAgain.Checked, frmNotify.ShieldType, frmNotify.ShieldActualDetail);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - event_cbtnAllow_Click: {1}", this, ex.Message));
            }
            finally
            {
                // The form is closed through its UIThread helper whether or not AllowShield
                // succeeded.
                if (frmNotify != null) { frmNotify.UIThread(() => { frmNotify.Close(); }); }
            }
        }

        // Event that is raised whenever the host file is changed
        private void FileSystem_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                // One save often raises several Changed events, and only a new last write time
                // gets through. The time is recorded even when the name does not match.
                DateTime dtLastWriteTime = File.GetLastWriteTime(e.FullPath);
                if (dtLastWriteTime != dtLastHostFileWrite)
                {
                    // The name is compared in lower case, so a differently cased report of the
                    // same file still counts.
                    if (e.Name.ToLower() == "hosts")
                    {
                        // BeginInvoke queues the comparison to run after this handler returns,
                        // instead of reading the file inside the event.
                        this.BeginInvoke((MethodInvoker)CompareHostFiles);
                    }
                    dtLastHostFileWrite = dtLastWriteTime;
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - FileSystem_Changed: {1}", this, ex.Message));
            }
        }
        #endregion

        #region IE Homepage Protection Methods
        public void InitIEHomeMonitor()
        {
            // Get the current value before doing anything
            dicIEHomeValues = oUtils.GetRegistryExtWithValue(IEHOME_SUBKEYTOWATCH, Registry.CurrentUser, ScanEngine.cGlobal.HKCR_ROOT_KEY_IEMONITOR_PATH, IEHOME_VALUETOWATCH, String.Empty);
            // An existing monitor is stopped and unhooked before it is replaced, so repeated calls
            // leave one monitor with one pair of handlers.
            if (oIEHomeMonitor != null)
            {
                oIEHomeMonitor.Stop();
                oIEHomeMonitor.RegChanged -= new EventHandler(RegKey_Changed);
                oIEHomeMonitor.Error -= new ErrorEventHandler(RegistryMonitor_Error);
                oIEHomeMonitor = null;
            }
            // The monitor watches the configured path under HKCU. The value itself is read under
            // its main subkey through GetRegistryExtWithValue.
            oIEHomeMonitor = new cRegistryMonitor(RegistryHive.CurrentUser, ScanEngine.cGlobal.HKCR_ROOT_KEY_IEMONITOR_PATH);
            oIEHomeMonitor.RegChanged += new EventHandler(RegKey_Changed);
            oIEHomeMonitor.Error += new ErrorEventHandler(RegistryMonitor_Error);
            // The snapshot is taken before Start, so the first change is compared against the
            // value present when monitoring began.
            oIEHomeMonitor.Start();
        }

        private void RegKey_Changed(object sender, EventArgs e)
        {
            try
            {
                KeyValuePair<string, string> kvpChanged = new KeyValuePair<string, string>("", "");
                // A nag is raised only for a real change to a non-empty value other than
                // about:blank, compared in lower case. Clearing the value, or BlockShield's
                // revert, passes silently.
                if (HasValueChanged(out kvpChanged) && !kvpChanged.Value.ToLower().Equals(IEHOME_REVERT_VALUE) && !String.IsNullOrEmpty(kvpChanged.Value.Trim()))
                {
                    ShowNag(kvpChanged, ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor);
                }
                // The snapshot is refreshed after every event, nag or not, so the next comparison
                // is against the value now in the registry.
                dicIEHomeValues = oUtils.GetRegistryExtWithValue(IEHOME_SUBKEYTOWATCH, Registry.CurrentUser, ScanEngine.cGlobal.HKCR_ROOT_KEY_IEMONITOR_PATH, IEHOME_VALUETOWATCH, String.Empty);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - IEHome_RegChanged: {1}", this, ex.Message));
            }
        }
        #endregion

        #region Shared Methods
        // Method to pop up the nag states if something bad was detected
        public void ShowNag(KeyValuePair<string, string> sUpdatedVal, ScanEngine.Core.cEnums.eShieldType oShieldType)
        {
            // Monitor callbacks can arrive on other threads. BeginInvoke re-runs this method on
            // the UI thread, where the notify form is created.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<KeyValuePair<string, string>, ScanEngine.Core.cEnums.eShieldType>(ShowNag), new object[] { sUpdatedVal, oShieldType });
                return;
            }

            try
            {
                string sTitle = string.Empty;
                string sHead = string.Empty;
                string sDetailL = string.Empty;
                string sTemp = string.Empty;

                switch (oShieldType)
                {
                    case ScanEngine.Core.cEnums.eShieldType.HostFileMonitor:
                        sTitle = ScanEngine.Core.cResourceManager.LoadString("CAP_HOST_FILE_MONITOR");
                        sHead = ScanEngine.Core.cResourceManager.LoadString("TXT_HOST_FILE_MONITOR_NAG_HEADING");
                        // The resource text gets the host name as {0} and the address as {1}.
                        // sTemp holds them as "host address", the form AllowShield splits on its
                        // space. It is also the key used to find stored decisions.
                        sDetailL = string.Format(ScanEngine.Core.cResourceManager.LoadString("TXT_HOST_FILE_MONITOR_NAG_DESC"), sUpdatedVal.Key, sUpdatedVal.Value);
                        sTemp = String.Format("{0} {1}", sUpdatedVal.Key, sUpdatedVal.Value);
                        break;
                    case ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor:
                        sTitle = ScanEngine.Core.cResourceManager.LoadString("CAP_IE_WARNING");
                        sHead = ScanEngine.Core.cResourceManager.LoadString("TXT_IE_HOME_PROTECTION_NAG_HEADING");
                        // For the start page, the new URL is both the detail text and the stored
                        // key.
                        sTemp = sDetailL = sUpdatedVal.Value;
                        break;
                }

                // Check for an existing record before showing the nag
                if (ScanEngine.cGlobal.oScanSettings.ShieldEventList.Count(x => x.Path.ToLower() == sTemp.ToLower() && x.ShieldType == oShieldType) == 0)
                {
                    // Assure the shield type has been enabled.
                    if (oShieldType == ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor && !ScanEngine.cGlobal.oScanSettings.IEHomeScanEnabled) { return; }
                    // Both flags are read from the settings at call time, so turning a shield off
                    // also stops nags still queued by BeginInvoke.
                    if (oShieldType == ScanEngine.Core.cEnums.eShieldType.HostFileMonitor && !ScanEngine.cGlobal.oScanSettings.HostShieldEnabled) { return; }

                    // The form is shown modeless, so several can be open at once.
                    // ShieldActualDetail carries sTemp back to cbtnAllow_Click and
                    // cbtnBlock_Click.
                    frmShieldNotify frm = new frmShieldNotify(oShieldType);
                    frm.ShieldActualDetail = sTemp;
                    frm.ShieldTitle = sTitle;
                    frm.ShieldDescHeading = sHead;
                    frm.ShieldDescDetail = sDetailL;
                    frm.cbtnAllow.Click += new EventHandler(cbtnAllow_Click);
                    frm.cbtnBlock.Click += new EventHandler(cbtnBlock_Click);
                    frm.AllowActionText = ScanEngine.Core.cResourceManager.LoadString("TXT_SHIELD_NAG_ALLOW_ACTION_TEXT");
                    frm.BlockActionText = ScanEngine.Core.cResourceManager.LoadString("TXT_SHIELD_NAG_BLOCK_ACTION_TEXT");
                    frm.Show();
                }
                else // Check whether we have stored a "revert" or not"
                {
                    // A stored decision is applied without asking. Passing false for bSaveState
                    // keeps AllowShield or BlockShield from adding a second record. For example, a
                    // host entry stored with Allowed 1 goes straight into the baseline.
                    if (ScanEngine.cGlobal.oScanSettings.ShieldEventList.First(x => x.Path.ToLower() == sTemp.ToLower() && x.ShieldType == oShieldType).Allowed == 1)
                    {
                        AllowShield(false, oShieldType, sTemp);
                    }
                    else
                    {
                        BlockShield(false, oShieldType, sTemp);
                    }

                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - ShowNag: {1}", this, ex.Message));
            }
        }

        private bool HasValueChanged(out KeyValuePair<string, string> oUpdatedKVP)
        {
            bool bReturn = false;
            // Defaults to empty strings, so callers get a usable pair when nothing changed or the
            // read failed.
            oUpdatedKVP = new KeyValuePair<string, string>(String.Empty, String.Empty);
            try
            {
                Dictionary<string, string> dicReg = null;
                dicReg = oUtils.GetRegistryExtWithValue(IEHOME_SUBKEYTOWATCH, Registry.CurrentUser, ScanEngine.cGlobal.HKCR_ROOT_KEY_IEMONITOR_PATH, IEHOME_VALUETOWATCH, String.Empty);
                // Values are compared only when the key count matches the snapshot, and the first
                // key whose value differs is returned. If keys appear or vanish the method returns
                // false, and RegKey_Changed just refreshes the snapshot.
                if (dicReg.Keys.Count == dicIEHomeValues.Count)
                {
                    foreach (KeyValuePair<string, string> kvp1 in dicReg)
                    {
                        // A key missing from the snapshot is skipped. The value comparison is
                        // ordinal and case-sensitive.
                        if (dicIEHomeValues.ContainsKey(kvp1.Key) && !dicIEHomeValues[kvp1.Key].Equals(kvp1.Value))
                        {
                            oUpdatedKVP = kvp1;
                            bReturn = true;
                            break;
                        }
                    }
                }
                dicReg.Clear();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - HasValueChanged: {1}", this, ex.Message));
            }
            // Any exception, including one from a null snapshot, is logged and reported as no
            // change.
            return bReturn;
        }

        private void RegistryMonitor_Error(object sender, ErrorEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Re-posted so that StopRegistryMonitor runs on the UI thread.
                BeginInvoke(new ErrorEventHandler(RegistryMonitor_Error), new object[] { sender, e });
                return;
            }
            // After an error, monitoring stays off until InitIEHomeMonitor runs again, for example
            // from BlockShield or the enable button.
            StopRegistryMonitor(true);
        }

        public void StopRegistryMonitor(bool DetachHandlers)
        {
            if (oIEHomeMonitor != null)
            {
                // Stop is skipped when the monitor is already idle.
                if (oIEHomeMonitor.IsMonitoring)
                {
                    oIEHomeMonitor.Stop();
                }
                // With false, the monitor object and its handlers are kept. With true, the monitor
                // is dropped, so the next InitIEHomeMonitor builds a new one. Removing a handler
                // through a new delegate works because delegates compare by target and method.
                if (DetachHandlers)
                {
                    oIEHomeMonitor.RegChanged -= new EventHandler(RegKey_Changed);
                    oIEHomeMonitor.Error -= new ErrorEventHandler(RegistryMonitor_Error);
                    oIEHomeMonitor = null;
                }
            }
        }
        public void ShowShieldNag()
        {
            try
            {
                // Shows the trial form owned by the main form. Parent must be frmMain; otherwise
                // the cast throws and the catch only logs it.
                AdvancedSystemProtector.Nags.frmShieldTrial frmShield = new AdvancedSystemProtector.Nags.frmShieldTrial();
                frmShield.Owner = (frmMain)Parent;
                ((frmMain)Parent).Progress_Show(frmShield, true);
                ((frmMain)Parent).Progress_Close(frmShield);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - ShowShieldNag: {1}", this, ex.Message));
            }
        }
        #endregion

        #region Events
        // Delegate
        private void cbtnHostFileBlockerVisible_Click(object sender, EventArgs e)
        {
            try
            {
                // Unregistered or expired copies get the trial form, and the setting is left
                // unchanged.
                if (!ScanEngine.cGlobal.cRegDetails.IsRegistered || ScanEngine.cGlobal.cRegDetails.IsExpired)
                {
                    ShowShieldNag();
                    return;
                }

                // Stores the opposite of the current flag, then reads it back below to decide what
                // to start or stop.
                ScanEngine.cGlobal.oScanSettings.SetShieldSettings(ScanEngine.Core.cEnums.eShieldType.HostFileMonitor, !ScanEngine.cGlobal.oScanSettings.HostShieldEnabled);

                if (ScanEngine.cGlobal.oScanSettings.HostShieldEnabled)
                {
                    // InitFileMon reloads the baseline, so edits made while the shield was off are
                    // accepted without a nag.
                    InitFileMon();
                    cbtnHostFileBlockerVisible.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_ENABLED");
                    // Only the left image changes between the enabled and disabled looks.
                    cbtnHostFileBlockerVisible.LeftImage = Properties.Resources.enable_left;
                }
                else
                {
                    StopFileMon();
                    cbtnHostFileBlockerVisible.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_DISABLED");
                    cbtnHostFileBlockerVisible.LeftImage = Properties.Resources.disable_left;
                }
                cbtnHostFileBlockerVisible.Invalidate();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - cbtnHostFileBlockerVisible_Click: {1}", this, ex.Message));
            }
        }

        // Delegate
        private void cbtnHomePageProtectionVisible_Click(object sender, EventArgs e)
        {
            try
            {
                // Same registration check as the hosts button.
                if (!ScanEngine.cGlobal.cRegDetails.IsRegistered || ScanEngine.cGlobal.cRegDetails.IsExpired)
                {
                    ShowShieldNag();
                    return;
                }

                ScanEngine.cGlobal.oScanSettings.SetShieldSettings(ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor, !ScanEngine.cGlobal.oScanSettings.IEHomeScanEnabled);

                // InitIEHomeMonitor replaces any monitor it finds, and StopRegistryMonitor does
                // nothing when no monitor exists. So running a start or stop branch twice still
                // leaves at most one monitor.
                if (ScanEngine.cGlobal.oScanSettings.IEHomeScanEnabled)
                {
                    InitIEHomeMonitor();
                }
                else
                {
                    StopRegistryMonitor(true);
                }

                if (ScanEngine.cGlobal.oScanSettings.IEHomeScanEnabled)
                {
                    InitIEHomeMonitor();
                    // The caption and left image follow the flag just stored.
                    cbtnHomePageProtectionVisible.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_ENABLED");
                    cbtnHomePageProtectionVisible.LeftImage = Properties.Resources.enable_left;
                }
                else
                {
                    StopRegistryMonitor(true);
                    cbtnHomePageProtectionVisible.Text = ScanEngine.Core.cResourceManager.LoadString("CAP_DISABLED");
                    cbtnHomePageProtectionVisible.LeftImage = Properties.Resources.disable_left;
                }
                cbtnHomePageProtectionVisible.Invalidate();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - cbtnHomePageProtectionVisible_Click: {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Shows the host shield button as the saved setting stands; the main form calls it while
        /// the monitors are stopped for a clean, so the button does not follow the stopped monitor.
        /// </summary>
        public void btnHostShield_enable_Click(object sender, EventArgs e)
        {
            cbtnHostFileBlockerVisible.LeftImage = ScanEngine.cGlobal.oScanSettings.HostShieldEnabled ? Properties.Resources.enable_left : Properties.Resources.disable_left;
            cbtnHostFileBlockerVisible.Text = ScanEngine.Core.cResourceManager.LoadString(ScanEngine.cGlobal.oScanSettings.HostShieldEnabled ? "CAP_ENABLED" : "CAP_DISABLED");
            cbtnHostFileBlockerVisible.Invalidate();
        }

        // Delegate
        private void cbtnShields_Click(object sender, EventArgs e)
        {
            try
            {
                // Index 0 is the hosts page. The button's image and caption are rebuilt from the
                // saved flag, not from the watcher's current state.
                cTabShields.SelectedIndex = 0;
                cbtnShields.Checked = true;
                cbtnHostFileBlockerVisible.LeftImage = ScanEngine.cGlobal.oScanSettings.HostShieldEnabled ? Properties.Resources.enable_left : Properties.Resources.disable_left;
                cbtnHostFileBlockerVisible.Text = (ScanEngine.cGlobal.oScanSettings.HostShieldEnabled ? ScanEngine.Core.cResourceManager.LoadString("CAP_ENABLED") : ScanEngine.Core.cResourceManager.LoadString("CAP_DISABLED"));
                cbtnHostFileBlockerVisible.Invalidate();
                // Reloading also rebuilds the check box column and clears the header check.
                GetHostShieldEventList();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - cbtnShields_Click: {1}", this, ex.Message));
            }
        }

        public void GetHostShieldEventList()
        {
            try
            {
                // Clearing first drops the check box column inserted by the previous load, so
                // repeated loads do not stack extra columns.
                dgvHostFileEvents.Columns.Clear();
                DataSet dst = ScanEngine.cGlobal.oScanSettings.GetShieldEvents(ScanEngine.Core.cEnums.eShieldType.HostFileMonitor);
                if (dst.Tables.Count > 0)
                {
                    for (int i = 0; i < dst.Tables[0].Rows.Count; i++)
                    {
                        string value = dst.Tables[0].Rows[i][0].ToString();
                        // Values containing '|' are split in two and shown through the
                        // FORMAT_HOSTS_FILE_EVENT template, with its line breaks turned into
                        // spaces. "a|b" becomes the template with {0} = "a" and {1} = "b".
                        if (value.Contains('|'))
                        {
                            string[] arr = value.Split('|');
                            value = string.Format(ScanEngine.Core.cResourceManager.LoadString("FORMAT_HOSTS_FILE_EVENT").Replace("\n", " "), arr[0], arr[1]);
                            dst.Tables[0].Rows[i][0] = value;
                        }

                    }
                    // Binding creates one grid column per table column. The check box column is
                    // then inserted at 0, which shifts the table's third column to grid column 3;
                    // it is hidden and read as the event ID by the remove handler.
                    dgvHostFileEvents.DataSource = dst.Tables[0];
                    dst.Tables[0].Columns[0].ColumnName = ScanEngine.Core.cResourceManager.LoadString("CAP_ITEM");
                    dst.Tables[0].Columns[1].ColumnName = ScanEngine.Core.cResourceManager.LoadString("CAP_EVENT");

                    if (oHostFileHeaderCell == null) { oHostFileHeaderCell = new DatagridViewCheckBoxHeaderCell(); }
                    // The header cell is reused across loads, so its check state is reset to match
                    // the new, unchecked rows.
                    oHostFileHeaderCell.SetChecked(false);
                    dgvHostFileEvents.Columns.Insert(0, new DataGridViewCheckBoxColumn());
                    dgvHostFileEvents.Columns[0].HeaderCell = oHostFileHeaderCell;
                    dgvHostFileEvents.Columns[0].Resizable = DataGridViewTriState.False;
                    dgvHostFileEvents.Columns[0].Width = 50;
                    dgvHostFileEvents.Columns[1].Width = 350;
                    dgvHostFileEvents.Columns[3].Visible = false;
                    // The event column takes the rest of the width: 722 - 50 - 350 - 2 = 320
                    // pixels at the designer size.
                    dgvHostFileEvents.Columns[2].Width = dgvHostFileEvents.Width - dgvHostFileEvents.Columns[0].Width - dgvHostFileEvents.Columns[1].Width - 2;
                    dgvHostFileEvents.ColumnHeadersDefaultCellStyle.Font = new Font(dgvHostFileEvents.ColumnHeadersDefaultCellStyle.Font.Name, 11, FontStyle.Bold, GraphicsUnit.Pixel);
                }
                // Remove is enabled only when the grid has rows.
                cbtnRemoveHostFileEvents.Enabled = (dgvHostFileEvents.RowCount > 0);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - GetHostShieldEventList: {1}", this, ex.Message));
            }
        }

        public void GetIEHomeShieldEventList()
        {
            try
            {
                dgvIEHomeEvents.Columns.Clear();
                DataSet dst = ScanEngine.cGlobal.oScanSettings.GetShieldEvents(ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor);
                // Unlike the hosts list, item text is bound as stored, which lets the remove
                // handler delete by that text.
                if (dst.Tables.Count > 0)
                {
                    dgvIEHomeEvents.DataSource = dst.Tables[0];
                    dst.Tables[0].Columns[0].ColumnName = ScanEngine.Core.cResourceManager.LoadString("CAP_ITEM");
                    dst.Tables[0].Columns[1].ColumnName = ScanEngine.Core.cResourceManager.LoadString("CAP_EVENT");

                    if (oIEHomeHeaderCell == null) { oIEHomeHeaderCell = new DatagridViewCheckBoxHeaderCell(); }
                    oIEHomeHeaderCell.SetChecked(false);
                    dgvIEHomeEvents.Columns.Insert(0, new DataGridViewCheckBoxColumn());
                    dgvIEHomeEvents.Columns[0].HeaderCell = oIEHomeHeaderCell;
                    dgvIEHomeEvents.Columns[0].Resizable = DataGridViewTriState.False;
                    dgvIEHomeEvents.Columns[0].Width = 50;
                    dgvIEHomeEvents.Columns[1].Width = 350;
                    dgvIEHomeEvents.Columns[3].Visible = false;
                    // Same layout as the hosts grid: 50, 350 and the remaining 320 pixels, with
                    // the fourth grid column hidden.
                    dgvIEHomeEvents.Columns[2].Width = dgvIEHomeEvents.Width - dgvIEHomeEvents.Columns[0].Width - dgvIEHomeEvents.Columns[1].Width - 2;
                    dgvIEHomeEvents.ColumnHeadersDefaultCellStyle.Font = new Font(dgvIEHomeEvents.ColumnHeadersDefaultCellStyle.Font.Name, 11, FontStyle.Bold, GraphicsUnit.Pixel);
                }
                cbtnRemoveIEHomeEvents.Enabled = (dgvIEHomeEvents.RowCount > 0);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - GetIEHomeShieldEventList: {1}", this, ex.Message));
            }
        }

        // Delegate
        private void cbtnHomePageProtection_Click(object sender, EventArgs e)
        {
            try
            {
                // Index 1 is the start page tab. Its button image and caption come from the saved
                // flag.
                cTabShields.SelectedIndex = 1;
                cbtnHomePageProtection.Checked = true;
                cbtnHomePageProtectionVisible.LeftImage = ScanEngine.cGlobal.oScanSettings.IEHomeScanEnabled ? Properties.Resources.enable_left : Properties.Resources.disable_left;
                cbtnHomePageProtectionVisible.Text = ScanEngine.cGlobal.oScanSettings.IEHomeScanEnabled ? ScanEngine.Core.cResourceManager.LoadString("CAP_ENABLED") : ScanEngine.Core.cResourceManager.LoadString("CAP_DISABLED");
                GetIEHomeShieldEventList();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - cbtnHomePageProtection_Click: {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// listVersion 0 selects the hosts grid and 1 the start page grid.
        /// </summary>
        private void ToggleAllRows(bool state, int listVersion)
        {
            switch (listVersion)
            {
                case 0:
                    // Deselect any rows already selected.
                    if (dgvHostFileEvents == null || dgvHostFileEvents.Rows.Count <= 0) { break; }
                    // Setting the header to the opposite first matters because GridCellClick's
                    // header branch writes the inverse of the header to every row, which leaves
                    // each row equal to state. With 3 rows and state true, the header becomes
                    // false, all rows are checked and selected, the count becomes 3, and then the
                    // header is set to true.
                    oHostFileHeaderCell.SetChecked(!state);
                    GridCellClick(dgvHostFileEvents, oHostFileHeaderCell, 0, -1);
                    oHostFileHeaderCell.SetChecked(state);
                    dgvHostFileEvents.Refresh();
                    break;
                case 1:
                    // Deselect any rows already selected.
                    if (dgvIEHomeEvents != null && dgvIEHomeEvents.Rows.Count > 0)
                    {
                        oIEHomeHeaderCell.SetChecked(!state);
                        GridCellClick(dgvIEHomeEvents, oIEHomeHeaderCell, 0, -1);
                        oIEHomeHeaderCell.SetChecked(state);
                        dgvIEHomeEvents.Refresh();
                    }
                    break;
            }
        }

        private void GridCellClick(DataGridView dgvGrid, DatagridViewCheckBoxHeaderCell oHeaderCell, int iColumnIndex, int iRowIndex)
        {
            try
            {
                // Recorded for every click before anything else.
                iLastColumnIndex = iColumnIndex;
                iLastRowIndex = iRowIndex;

                bool bCurrentValue = false;
                bool bAllChecked = false;
                // Only the check box column toggles anything. Clicks elsewhere only reach the
                // count bookkeeping further down.
                if (iColumnIndex == 0) // 1st column only
                {
                    bColumnClicked = false;
                    // Row -1 is the header, so every row gets the inverse of the header state and
                    // its selection follows. If the header is checked, the selected-row list and
                    // count are cleared; otherwise the count becomes the row count.
                    if (iRowIndex == -1)
                    {
                        // Select or deselect everything depending on current state
                        for (int i = 0; i < dgvGrid.Rows.Count; i++)
                        {
                            dgvGrid.Rows[i].Cells[0].Value = !oHeaderCell.IsChecked();
                            dgvGrid.Rows[i].Selected = !oHeaderCell.IsChecked();
                            if (dgvGrid.Rows[i].Selected)
                            {
                                try
                                {
                                    if (!oHeaderCell.SelectedRows().ContainsKey(i))
                                    {
                                        oHeaderCell.SelectedRows().Add(i, String.Empty);
                                    }
                                }
                                catch { }
                            }
                        }
                        if (oHeaderCell.IsChecked())
                        {
                            oHeaderCell.SelectedRows().Clear();
                            oHeaderCell.SetCheckedCount(0);
                        }
                        else
                        {
                            oHeaderCell.SetCheckedCount(dgvGrid.Rows.Count);
                        }
                    }
                    else
                    {
                        // A cell that was never set counts as unchecked, so the first click checks
                        // it.
                        if (dgvGrid.Rows[iRowIndex].Cells[0].Value != null) { bCurrentValue = (bool)dgvGrid.Rows[iRowIndex].Cells[0].Value; }
                        dgvGrid.Rows[iRowIndex].Cells[0].Value = !bCurrentValue;
                        dgvGrid.Rows[iRowIndex].Selected = !bCurrentValue; // Toggle the state of the primary column selection

                        if (dgvGrid.Rows[iRowIndex].Selected)
                        {
                            bRowSelected = true;
                        }

                        // The header becomes checked only when this click checked the row and
                        // every other row holds true; a null or unchecked cell keeps it clear.
                        // With rows 0 and 1 already checked, checking row 2 checks the header.
                        bAllChecked = !bCurrentValue; // If we select anything then toggle the state
                        if (bAllChecked)
                        {
                            for (int j = 0; j < dgvGrid.Rows.Count; j++)
                            {
                                if (j != iRowIndex)
                                {
                                    if (dgvGrid.Rows[j].Cells[0].Value == null)
                                    {
                                        bAllChecked = false; break;
                                    }
                                    else
                                    {
                                        // Check the other boxes to see if they are all checked.  If so we are good to go with changing the main box
                                        if (!(bool)dgvGrid.Rows[j].Cells[0].Value)
                                        {
                                            bAllChecked = false; break;
                                        }
                                    }
                                }
                            }
                        }
                        // As a result, unchecking any row always clears the header.
                        oHeaderCell.SetChecked(bAllChecked);
                    }
                }

                dgvGrid.Refresh();

                // Count bookkeeping for a row click. The count rises only when the row's box is
                // true, bRowSelected was set by the toggle above, and the count is below the row
                // count. The index is added to SelectedRows whenever the row ends up selected.
                if (iRowIndex > -1) // Do this if we havent clicked on the main checkbox or a general refresh
                {
                    // Toggle state
                    if (dgvGrid.Rows[iRowIndex].Selected)
                    {
                        if (Convert.ToBoolean(dgvGrid.Rows[iRowIndex].Cells[0].Value) == true && bRowSelected == true && oHeaderCell.GetCheckedCount() < dgvGrid.Rows.Count) { oHeaderCell.SetCheckedCount(oHeaderCell.GetCheckedCount() + 1); }
                        if (!oHeaderCell.SelectedRows().ContainsKey(iRowIndex)) { oHeaderCell.SelectedRows().Add(iRowIndex, String.Empty); }
                    }
                    else
                    {
                        // Deselecting lowers the count and removes the index, and the count never
                        // goes below zero.
                        if (oHeaderCell.GetCheckedCount() > 0)
                        {
                            oHeaderCell.SetCheckedCount(oHeaderCell.GetCheckedCount() - 1);
                            oHeaderCell.SelectedRows().Remove(iRowIndex);
                        }
                        else
                        {
                            oHeaderCell.SetCheckedCount(0);
                        }
                    }
                }
                // Deal with general refresh signalled by the resetting of the primary column if iRowIndex is -1 and iColumnIndex is not 0
                else if (iRowIndex == -1 && iColumnIndex != 0)
                {
                    // A header click outside the check box column resets the count, the selected
                    // rows and the header check.
                    if (oHeaderCell != null) oHeaderCell.SetCheckedCount(0);
                    oHeaderCell.SelectedRows().Clear();
                    oHeaderCell.SetChecked(false);
                    dgvGrid.Refresh();
                }
                // Cleared so the next call starts without a pending toggle.
                bRowSelected = false;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - CellClick: {1}", this, ex.Message));
            }
        }
        #endregion

        #region HostFile Gridview events
        private void dgvHostFileEvents_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Header clicks reach this handler with row index -1, so check box toggles and
                // header handling both go through GridCellClick.
                GridCellClick((DataGridView)sender, this.oHostFileHeaderCell, e.ColumnIndex, e.RowIndex);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - dgvHostFileEvents_CellClick: {1}", this.ToString(), ex.Message));
            }
        }

        private void dgvHostFileEvents_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    // Only the header row is custom painted, with the check mark taken from the
                    // header cell. Body cells are left to the grid.
                    DataGridViewCustomHeaderPainter.Paint(e, oHostFileHeaderCell.IsChecked());
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - dgvHostFileEvents_CellPainting: {1}", this.ToString(), ex.Message));
            }
        }

        private void dgvHostFileEvents_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            bool bState = false;
            // The header cell's current check state is passed on as the state every row should
            // take.
            bState = oHostFileHeaderCell.IsChecked();
            ToggleAllRows(bState, 0);
        }
        #endregion

        #region IEHome GridView events
        private void dgvIEHomeEvents_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                GridCellClick((DataGridView)sender, oIEHomeHeaderCell, e.ColumnIndex, e.RowIndex);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - dgvIEHomeEvents_CellClick: {1}", this.ToString(), ex.Message));
            }
        }

        private void dgvIEHomeEvents_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            try
            {
                if (e.RowIndex == -1)
                {
                    DataGridViewCustomHeaderPainter.Paint(e, oIEHomeHeaderCell.IsChecked());
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - dgvIEHomeEvents_CellPainting: {1}", this.ToString(), ex.Message));
            }
        }

        private void dgvIEHomeEvents_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            bool bState = false;
            bState = oIEHomeHeaderCell.IsChecked();
            ToggleAllRows(bState, 1);
        }

        private void cbtnRemoveHomePageEventListItem_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> lstItems = new List<string>();
                // Convert.ToBoolean treats a null cell as false, so untouched rows are not
                // collected. The item text in grid column 1 identifies each event.
                for (int i = 0; i < dgvIEHomeEvents.RowCount; i++)
                {
                    if (Convert.ToBoolean(dgvIEHomeEvents.Rows[i].Cells[0].Value))
                    {
                        lstItems.Add(Convert.ToString(dgvIEHomeEvents.Rows[i].Cells[1].Value));
                    }
                }
                if (lstItems.Count > 0)
                {
                    // Events are deleted only after a Yes, by shield type and item text.
                    if (DialogResult.Yes == MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("QUEST_REMOVE_ENTRIES"), ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        lstItems.ForEach(c => ScanEngine.cGlobal.oScanSettings.DeleteShieldEvent(ScanEngine.Core.cEnums.eShieldType.IEHomePageMonitor, c));
                    }
                }
                else
                {
                    MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("MSG_MAKE_A_SELECTION_FROM_LIST"), ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                lstItems.Clear();
                lstItems = null;
                // The grid is reloaded whatever the answer, which also clears every check box.
                GetIEHomeShieldEventList();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - cbtnRemoveHomePageEventListItem_Click: {1}", this.ToString(), ex.Message));
            }
        }

        private void cbtnRemoveHostFileEventListItem_Click(object sender, EventArgs e)
        {
            try
            {
                List<int> lstItems = new List<int>();

                // Host rows are identified by the ID in hidden column 3, because
                // GetHostShieldEventList may have rewritten the item text for display.
                for (int i = 0; i < dgvHostFileEvents.RowCount; i++)
                {
                    if (Convert.ToBoolean(dgvHostFileEvents.Rows[i].Cells[0].Value))
                    {
                        lstItems.Add(Convert.ToInt32(dgvHostFileEvents.Rows[i].Cells[3].Value));
                    }
                }
                if (lstItems.Count > 0)
                {
                    if (DialogResult.Yes == MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("QUEST_REMOVE_ENTRIES"), ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        // After a Yes, each checked ID is deleted separately.
                        lstItems.ForEach(c => ScanEngine.cGlobal.oScanSettings.DeleteShieldEvent_By_ID(ScanEngine.Core.cEnums.eShieldType.HostFileMonitor, c));
                    }
                }
                else
                {
                    MessageBoxEx.Show(this, ScanEngine.Core.cResourceManager.LoadString("MSG_MAKE_A_SELECTION_FROM_LIST"), ScanEngine.cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                lstItems.Clear();
                lstItems = null;
                GetHostShieldEventList();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - cbtnRemoveHostFileEventListItem_Click: {1}", this.ToString(), ex.Message));
            }
        }

        private void cbtnStartupManager_Click(object sender, EventArgs e)
        {
            try
            {
                // Index 2 is the empty Startup Manager page. The main form's startup manager
                // control is shown on top of it, so Parent must be frmMain.
                cTabShields.SelectedIndex = 2;
                cbtnStartupManager.Checked = true;
                ((frmMain)this.Parent).oStartupManagerUI.Visible = true;
                ((frmMain)this.Parent).oStartupManagerUI.BringToFront();
                ((frmMain)this.Parent).oStartupManagerUI.DisplayStatupInfo();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - cbtnStartupManager_Click: {1}", this, ex.Message));
            }
        }

        public void cbtnBrowserCleaner_Click(object sender, EventArgs e)
        {
            try
            {
                // The add-ons form is shown owned by the main form. If the form asks for
                // registration afterwards, the main form opens its registration dialog.
                BrowserCleaner.frmAddonsNewUI frmacp = new BrowserCleaner.frmAddonsNewUI();
                frmacp.Owner = (frmMain)this.Parent;
                ((frmMain)this.Parent).Progress_Show(frmacp, true);
                ((frmMain)this.Parent).Progress_Close(frmacp);
                if (frmacp.ShowRegistrationNag)
                {
                    ((frmMain)this.Parent).ofrmHelp_oOpenForm_CloseMe_Event(ScanEngine.Core.cEnums.eOpenHelpMenuItem.RegistrationDialog);
                }
                // cbtnShields_Click then sets the index back to 0, so the user lands on the hosts
                // page with its grid reloaded.
                cTabShields.SelectedIndex = 1;
                cbtnShields.Checked = true;
                cbtnShields_Click(sender, e);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(String.Format("{0} - cbtnBrowserCleaner_Click: {1}", this, ex.Message));
            }
        }
        #endregion

        #endregion
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when one exists. The base disposal then releases the
            // child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
