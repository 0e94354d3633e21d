/*
 * A Windows Forms control that hosts an HTML scan-progress page in an embedded browser and drives
 * the scan engine behind it. The constructor loads the page and sets the control as the page's
 * scripting object. When the page finishes loading, OnDocumentCompleted injects scripts and a
 * stylesheet, then pushes the language and the localized strings into the page. StartScan receives
 * DoWorkEventArgs, and its log text names a worker thread; it calls InitializeScanParams to copy
 * cGlobal.oScanParams into the engine, then extracts the database, loads prerequisites, and runs
 * the scan between the page's InitDisplayResult and ScanResult calls. Page updates from that path
 * go through webScaner.UIThread. Setting BStop also sets the engine's AbortScan, so every stop
 * path and each step of StartScan share that one flag.
 */
namespace AdvancedSystemProtector.UserControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Windows.Forms;

    using ScanEngine;
    using ScanEngine.Core;
    using ScanEngine.Utils;
    using IfacesEnumsStructsClasses;

    /// <summary>
    /// ComVisible(true) is required because the constructor assigns this control to the browser's
    /// ObjectForScripting, which lets the page's script reach public members through
    /// window.external.
    /// </summary>
    [ComVisible(true), PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class ucScanner : UserControl
    {
        // Fields
        private CUtils utils;
        /// <summary>
        /// The engine whose Allow* flags, path list, pause and abort flags this control sets; it is
        /// created in the constructor before InitializeComponent.
        /// </summary>
        public cScanEngine oScanEngine;
        /// <summary>
        /// Backing field for BStop; write it only through the property so the engine's AbortScan
        /// stays in step.
        /// </summary>
        private bool bStop;
        /// <summary>
        /// Read by InitializeScanParams to choose between the saved custom settings and the
        /// built-in defaults; the constructor sets it to false.
        /// </summary>
        private bool useCustomScanSettings;
        private ImageList imageList;
        /// <summary>
        /// Set through TotalItemCount, which copies each value into the engine's TotalItemsFound.
        /// </summary>
        private int totalItemCount;
        private int deletedItemCount;
        private int totalCookiesFound;
        private int totalFilesFound;
        private int totalMemoryFound;
        private int totalRegistryFound;
        private int totalWindowsSettingsFound;
        private int totalItemsScanned;
        /// <summary>
        /// The five threat-level fields hold cEnums.eThreatLevel values as ints; GetAppThreatLevel
        /// treats 0 as no level recorded and skips it.
        /// </summary>
        private int cookieThreatLevel;
        private int memoryThreatLevel;
        private int registryThreatLevel;
        private int fileThreatLevel;
        private int windowsSettingsThreatLevel;
        private string timeElapsed;
        private IContainer components;
        /// <summary>
        /// The browser that shows the progress page; InitializeComponent creates it, and every DOM
        /// and script call in this class goes through it.
        /// </summary>
        public cWebBrowser webScaner;
        // The progress values the main form hands to the scanner while a scan runs; the page shows
        // its own counters, so these labels are not placed on the control.
        public Label lblTotalFilesCount = new Label();
        public Label lblCounter = new Label();
        public Label lblCurrentItem = new Label();
        public Label lblMemoryThreatLevel = new Label();
        public Label lblRegistryThreatLevel = new Label();
        public Label lblFileThreatLevel = new Label();
        public Label lblCookiesThreatLevel = new Label();

        // Methods
        public ucScanner()
        {
            utils = new CUtils();
            oScanEngine = new cScanEngine();
            imageList = new ImageList();
            // InitializeComponent creates webScaner, so it must run before the browser settings
            // below touch it.
            InitializeComponent();
            GC.Collect();
            UseCustomScanSettings = false;
            webScaner.AllowWebBrowserDrop = false;
            webScaner.IsWebBrowserContextMenuEnabled = false;
            webScaner.WebBrowserShortcutsEnabled = false;
            // Makes this control's public members callable from the page's script, which is why
            // the class is marked ComVisible.
            webScaner.ObjectForScripting = this;
            webScaner.ScriptErrorsSuppressed = cGlobal.SuppressScriptErrors;
            // The page loads asynchronously; scripts can only be invoked once DocumentCompleted
            // fires and OnDocumentCompleted runs.
            webScaner.DocumentText = Properties.Resources.Dlg_SCAN_PROGRESS_HTML;
            webScaner.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.OnDocumentCompleted);
            // Pumps pending window messages so the page load can move forward before the
            // constructor returns.
            Application.DoEvents();
        }

        /// <summary>
        /// Collects each nonzero category level and returns the smallest one, or 0 if all five are
        /// 0. Example: cookies 3, files 0, memory 2, registry 0, Windows settings 4 give the list
        /// {3, 2, 4} and a result of 2. Which end of the scale is more severe depends on how
        /// cEnums.eThreatLevel is numbered.
        /// </summary>
        public int GetAppThreatLevel()
        {
            int registry1 = 0;
            List<int> list1 = new List<int>();
            if (this.CookieThreatLevel != 0)
            {
                list1.Add(this.CookieThreatLevel);
            }
            if (this.FileThreatLevel != 0)
            {
                list1.Add(this.FileThreatLevel);
            }
            if (this.MemoryThreatLevel != 0)
            {
                list1.Add(this.MemoryThreatLevel);
            }
            if (this.RegistryThreatLevel != 0)
            {
                list1.Add(this.RegistryThreatLevel);
            }
            if (this.WindowsSettingsThreatLevel != 0)
            {
                list1.Add(this.WindowsSettingsThreatLevel);
            }
            // Enumerable.Min throws on an empty list, so the count check keeps the all-zero case
            // at 0.
            if (list1.Count > 0)
            {
                registry1 = list1.Min();
            }
            return registry1;
        }

        // Event handlers
        private void OnDocumentCompleted(object obj, WebBrowserDocumentCompletedEventArgs e)
        {
            // The order matters here. The injected script bodies must be in place before any
            // InvokeScript call, and the language and strings are set before UpdateByLanguage and
            // the final Init call use them. A missing element id throws here, and nothing catches
            // it.
            this.InjectScripts();
            this.webScaner.Document.InvokeScript("InitLang", new string[] { cGlobal.oScanSettings.CurrentLangSettings.NameAbbv });
            // The string array is passed as InvokeScript's object[] argument list, so each of the
            // 27 strings reaches InitJSStrings as its own positional argument rather than as one
            // array.
            this.webScaner.Document.InvokeScript("InitJSStrings", this.GetStrings());
            // Gives the page the names of the functions it should register, by passing them to its
            // RegisterFunctions script.
            this.webScaner.Document.InvokeScript("RegisterFunctions", new object[] { "UpdateByLanguage", "UpdateJSStrings", "InitScanCounter", "UpdateScanHistory", "SetProductMessage" });
            this.webScaner.Document.InvokeScript("UpdateByLanguage");
            this.webScaner.Document.InvokeScript("InitFunctionCalls", new object[] { "Init" });
        }

        /// <summary>
        /// Builds the 27 localized strings the page reads by position. The fifth entry is empty,
        /// and adding or removing any entry shifts every later argument the page receives.
        /// ScanDescDynamic only has {0} replaced by plain string replacement, so other braces in it
        /// are left alone. ScanningTitle goes through string.Format with the current scan type's
        /// name and FullScanDescV9, so its resource must hold valid format placeholders.
        /// </summary>
        public string[] GetStrings()
        {
            return new List<string> { cResourceManager.LoadString("EntireScanTimeTitle"), cResourceManager.LoadString("ScanDescDynamic").Replace("{0}", cGlobal.GetProductNameFromDesc()), cResourceManager.LoadString("ScanDescHtmlIE"), string.Format(cResourceManager.LoadString("ScanningTitle"), this.GetScanTypeStr(), cResourceManager.LoadString("FullScanDescV9")), string.Empty, cResourceManager.LoadString("QuickScan"), cResourceManager.LoadString("DeepScan"), cResourceManager.LoadString("CustomScan"), cResourceManager.LoadString("ScanDescQuickScan"), cResourceManager.LoadString("ScanDescDeepScan"), cResourceManager.LoadString("ScanDescCustomScan"), cResourceManager.LoadString("EstimatedDeepScanTime"), cResourceManager.LoadString("EstimatedCustomScanTime"), cResourceManager.LoadString("EstimatedQuickScanTime"), cResourceManager.LoadString("CookiesDescV9"), cResourceManager.LoadString("MemoryScanDescV9"), cResourceManager.LoadString("RegDescV9"), cResourceManager.LoadString("FileSystemDescV9"), cResourceManager.LoadString("WinSettingsDescV9"), cResourceManager.LoadString("CookiesTitleV9"), cResourceManager.LoadString("MemoryScanTitleV9"), cResourceManager.LoadString("RegistryTitleV9"), cResourceManager.LoadString("FileSystemTitleV9"), cResourceManager.LoadString("WindowsSettingsTitleV9"), cResourceManager.LoadString("ScanDescInstantView"), cResourceManager.LoadString("InstantViewTitle"), cResourceManager.LoadString("ScanDescMessage")}.ToArray();
        }

        /// <summary>
        /// Maps cGlobal.oScanParams.ScanType to its localized name. Any other value, such as NA,
        /// keeps the UnknownScanTitle string. The early returns and the break give the same result
        /// as falling through to the end.
        /// </summary>
        public string GetScanTypeStr()
        {
            string scannerName = cResourceManager.LoadString("UnknownScanTitle");
            switch (cGlobal.oScanParams.ScanType)
            {
                case cEnums.eScanType.CustomScan:
                    scannerName = cResourceManager.LoadString("CustomScan");
                    return scannerName;

                case cEnums.eScanType.DeepScan:
                    scannerName = cResourceManager.LoadString("DeepScan");
                    return scannerName;

                case cEnums.eScanType.QuickScan:
                    scannerName = cResourceManager.LoadString("QuickScan");
                    break;
            }
            return scannerName;
        }

        /// <summary>
        /// Configures the engine for the current scan and returns true. It returns false when the
        /// custom path list fails validation or when any exception is thrown. The stop button is
        /// shown first, so a failed setup still leaves it visible.
        /// </summary>
        public bool InitializeScanParams()
        {
            bool flag;
            string tempExtractionPath;
            try
            {
                this.DisableStopScanButton(false);

                if (this.UseCustomScanSettings)
                {
                    // Loads the saved custom scan settings through cGlobal.oScanSettings before
                    // the parameters below are read.
                    cGlobal.oScanSettings.GetCustomScanSettings();

                    // Only this branch copies the scan type into the engine; the default branch
                    // below leaves the engine's ScanType as it already is.
                    this.oScanEngine.ScanType = cGlobal.oScanParams.ScanType;
                    if (cGlobal.oScanParams.ScanType == cEnums.eScanType.CustomScan)
                    {
                        this.oScanEngine.AllowScanMemory = cGlobal.oScanParams.ScanMemory;
                        this.oScanEngine.AllowScanFileSystem = cGlobal.oScanParams.ScanFileSystem;
                        this.oScanEngine.AllowScanRegistry = cGlobal.oScanParams.ScanRegistry;
                        this.oScanEngine.AllowScanCookies = cGlobal.oScanParams.ScanCookies;
                        this.oScanEngine.AllowScanWindowsSettings = cGlobal.oScanParams.ScanWindowsSettings;

                        // Keeps the keys of the entries marked 1. Example: {"C:\A": 1, "D:\B": 0}
                        // gives ["C:\A"]. ValidatePath takes the array by ref and may replace it;
                        // when it returns false, the method returns false and the engine's path
                        // list is left unchanged.
                        string[] src = cGlobal.oScanParams.CustomScanItems.Where(x => x.Value == 1).Select(x => x.Key).ToArray();

                        if (this.utils.ValidatePath(ref src))
                        {
                            this.oScanEngine.CustomFilePathList = src;
                        }
                        else
                        {
                            flag = false;
                            return flag;
                        }
                    }
                    else
                    {
                        if (cGlobal.oScanParams.ScanType == cEnums.eScanType.DeepScan)
                        {
                            if (this.UseCustomScanSettings)
                            {
                                string[] src = cGlobal.oScanParams.CustomScanItems.Where(x => x.Value == 1).Select(x => x.Key).ToArray();

                                if (this.utils.ValidatePath(ref src))
                                {
                                    this.oScanEngine.CustomFilePathList = src;
                                }
                                else
                                {
                                    flag = false;
                                    return flag;
                                }
                            }
                            else
                            {
                                this.oScanEngine.CustomFilePathList = this.utils.GetSystemDrives();
                            }
                        }
                        else if (cGlobal.oScanParams.ScanType == cEnums.eScanType.QuickScan)
                        {
                            // A quick scan uses the engine's own QuickScanDirectoryList instead of
                            // user-chosen paths.
                            this.oScanEngine.CustomFilePathList = this.oScanEngine.QuickScanDirectoryList.ToArray();
                        }
                        // For deep and quick scans, all five categories are enabled whatever the
                        // custom category flags say; file fixing follows the global
                        // cGlobal.AllowFileFix.
                        this.oScanEngine.AllowScanFileSystem = true;
                        this.oScanEngine.AllowScanRegistry = true;
                        this.oScanEngine.AllowScanCookies = true;
                        this.oScanEngine.AllowScanMemory = true;
                        this.oScanEngine.AllowScanWindowsSettings = true;
                        this.oScanEngine.AllowScanFileFix = cGlobal.AllowFileFix;
                    }
                }
                else
                {
                    // Default settings: a deep scan covers the system drives, a quick scan covers
                    // the engine's quick list, and any other scan type keeps the current
                    // CustomFilePathList.
                    switch (cGlobal.oScanParams.ScanType)
                    {
                        case cEnums.eScanType.DeepScan:
                            this.oScanEngine.CustomFilePathList = this.utils.GetSystemDrives();
                            break;

                        case cEnums.eScanType.QuickScan:
                            this.oScanEngine.CustomFilePathList = this.oScanEngine.QuickScanDirectoryList.ToArray();
                            break;
                    }
                    this.oScanEngine.AllowScanFileSystem = true;
                    this.oScanEngine.AllowScanRegistry = true;
                    this.oScanEngine.AllowScanCookies = true;
                    this.oScanEngine.AllowScanMemory = true;
                    this.oScanEngine.AllowScanWindowsSettings = true;
                    this.oScanEngine.AllowScanFileFix = cGlobal.AllowFileFix;
                }
                // Compressed files are scanned only outside quick scans and only when the setting
                // is on. Example: a deep scan with ScanCompressedFile true gives true, while a
                // quick scan always gives false.
                this.oScanEngine.AllowScanCompressedFiles = (cGlobal.oScanParams.ScanType != cEnums.eScanType.QuickScan) && cGlobal.oScanSettings.ScanCompressedFile;

                // Refreshes the page's mode, strings and category selection through UIThread, so
                // the page is touched on the browser's thread and the scan-type title matches the
                // new settings.
                this.webScaner.UIThread(new Action(this.UpdateScanningOptions));
                flag = true;

                // Leftover extraction output is removed only when the temp folder contains
                // subdirectories. A failed delete is logged and does not change the true result
                // already set.
                tempExtractionPath = this.utils.getTempExtractionPath();
                if (Directory.Exists(tempExtractionPath) && (Directory.GetDirectories(tempExtractionPath).Length > 0))
                {
                    try
                    {
                        Directory.Delete(tempExtractionPath, true);
                    }
                    catch (Exception exception2)
                    {
                        this.utils.WriteToFile(string.Format("{0}: InitializeScanParams: Temporary directory {1} was not deleted.", this, exception2.Message));
                    }
                }
                return flag;
            }
            catch (Exception exception)
            {
                // Any exception during setup is logged, and the method then returns false.
                this.utils.WriteToFile(string.Format("{0}: InitializeScanParams: Initialize failed: {1}", this, exception.Message));
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Stops a scan in one of three ways. In silent-bundle mode it stops at once. If the active
        /// command-line arguments include a stop argument, it clears them and stops without asking.
        /// Otherwise it pauses the engine, asks the user, and stops only on Yes.
        /// </summary>
        public void StopScan()
        {
            try
            {
                if (!cGlobal.m_bSilentPowerBundle)
                {
                    if (cGlobal.ActiveArguments.Intersect(cGlobal.GetStopArguments()).ToList<string>().Count > 0)
                    {
                        // Clearing the arguments means a later call no longer matches a stop
                        // argument and reaches the confirmation prompt instead.
                        cGlobal.ActiveArguments.Clear();
                        this.BStop = true;
                        this.DisableStopScanButton(true);
                    }
                    else
                    {
                        // Pauses the engine so it holds while the dialog is open.
                        this.oScanEngine.PauseScan = true;
                        DialogResult result = MessageBoxEx.Show(this, cResourceManager.LoadString("StopScanSys"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                        if (System.Windows.Forms.DialogResult.Yes == result)
                        {
                            this.BStop = true;
                            this.webScaner.UIThread(new Action(this.DisplayStandByScanResult));
                            this.DisableStopScanButton(true);
                            Application.DoEvents();
                        }
                        // The pause is lifted on both answers; after Yes, AbortScan is already
                        // true through BStop.
                        this.oScanEngine.PauseScan = false;
                    }
                }
                else
                {
                    this.BStop = true;
                    this.DisableStopScanButton(true);
                }
            }
            catch (Exception exception)
            {
                this.utils.WriteToFile(string.Format("{0}: stopScan: An error occured {1}.", this, exception.Message));
            }
        }

        /// <summary>
        /// Runs when a stop was asked for before the scan screen came up: the scan is stopped
        /// without asking and the page shows the stand-by result.
        /// </summary>
        public void btnCancelScan_Clicked()
        {
            // Unlike StopScan, this path neither pauses nor prompts; BStop also sets the engine's
            // AbortScan.
            this.BStop = true;
            this.webScaner.UIThread(new Action(this.DisplayStandByScanResult));
            this.DisableStopScanButton(true);
        }

        /// <summary>
        /// Cleans the found items still selected in the results: the engine quarantines them
        /// (the quarantine screen restores from there; only the command line's -qf set this
        /// before), without asking again. What is left is counted for the form's clean
        /// completion: the results again while items are left, else the cleaned screen.
        /// </summary>
        public void CleanSelected()
        {
            try
            {
                // Quarantine is switched on before removal, so the engine's RemoveSpywares call
                // below runs with it enabled.
                this.oScanEngine.AllowQuarantine = true;
                this.oScanEngine.RemoveSpywares(false);
                // Counts, across all lists in DFinalResultList, the items whose action is neither
                // Quarantine nor Ignored. Example: lists [Quarantine, Ignored, none] and [none]
                // give 2. Through TotalItemCount, the count is also written to the engine's
                // TotalItemsFound.
                this.TotalItemCount = this.oScanEngine.DFinalResultList.Sum(x => x.Value.Count(y => y.ActionPerformed != cEnums.eActionType.Quarantine && y.ActionPerformed != cEnums.eActionType.Ignored));
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                // On an exception, TotalItemCount keeps its previous value.
                this.utils.WriteToFile(string.Format("{0}: CleanSelected: {1}", this, exception.Message));
            }
        }

        /// <summary>
        /// The image for a category's threat level (cEnums.eThreatLevel): nothing found, critical
        /// or high, medium, and low or minimal risk each have their own.
        /// </summary>
        public Image ReturnThreatImage(int nThreatLevel)
        {
            // Any int that matches none of the listed cases, including out-of-range values, falls
            // to the default info image.
            switch ((cEnums.eThreatLevel)nThreatLevel)
            {
                case cEnums.eThreatLevel.NotClassified:
                    return Properties.Resources.ok_alert;
                case cEnums.eThreatLevel.Critical:
                case cEnums.eThreatLevel.High:
                    return Properties.Resources.alert_red;
                case cEnums.eThreatLevel.Medium:
                    return Properties.Resources.alert_icon;
                default:
                    return Properties.Resources.info;
            }
        }

        /// <summary>
        /// Shows or hides the page's stop buttons through UIThread, so callers on other threads can
        /// use it; errors are logged and not rethrown.
        /// </summary>
        public void DisableStopScanButton(bool bDisable)
        {
            try
            {
                if (bDisable)
                {
                    this.webScaner.UIThread(new Action(this.HideStopButton));
                }
                else
                {
                    this.webScaner.UIThread(new Action(this.ShowStopButton));
                }
            }
            catch (Exception exception)
            {
                this.utils.WriteToFile(string.Format("{0}: stopScan: Error occured: {1}", this, exception.Message));
            }
        }

        /// <summary>
        /// Runs setup and the scan one step at a time. Each step runs only while AbortScan is still
        /// false, and the first failure sets AbortScan, so every later step is skipped.
        /// </summary>
        public void StartScan(ref DoWorkEventArgs e)
        {
            try
            {
                if (this.BStop)
                {
                    // A stop requested before the scan begins sets both AbortScan and e.Cancel, so
                    // setup is skipped and the caller's DoWork result reports a cancel.
                    this.oScanEngine.AbortScan = e.Cancel = true;
                }
                if (!this.oScanEngine.AbortScan && !this.InitializeScanParams())
                {
                    MessageBoxEx.Show("PSCAN_INVALIDARGUMENTTEXT");
                    this.oScanEngine.AbortScan = true;
                }
                if (!this.oScanEngine.AbortScan && !this.oScanEngine.ExtractDatabase())
                {
                    MessageBoxEx.Show("Error: Extracting protector database.");
                    this.oScanEngine.AbortScan = true;
                }
                if (!this.oScanEngine.AbortScan)
                {
                    // A failed LoadPrerequisites, and a scan type of NA, are only logged; no
                    // message is shown to the user.
                    if (this.oScanEngine.LoadPrerequisites())
                    {
                        if (this.oScanEngine.ScanType != cEnums.eScanType.NA)
                        {
                            // The page prepares its result view first, then the engine's
                            // InitializeScan runs, and the page is told to show the results after
                            // that call returns.
                            this.webScaner.UIThread(new Action(this.InitDisplayResult));
                            this.oScanEngine.InitializeScan();
                            this.webScaner.UIThread(new Action(this.ShowScanResult));
                            GC.Collect();
                        }
                        else
                        {
                            this.utils.WriteToFile(string.Format("{0}: scanEngine.LoadPrerequisites: Scan was not started cause ScanType was Not Applicable.", this));
                        }
                    }
                    else
                    {
                        this.utils.WriteToFile(string.Format("{0}: scanEngine.LoadPrerequisites() failed", this));
                    }
                }
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                this.utils.WriteToFile(string.Format("{0}: bwScanSupport_DoWork: Exception thrown in thread: {1}", this, exception.Message));
            }
        }

        /// <summary>
        /// Starts the engine's cookie scan and logs any exception instead of throwing it.
        /// </summary>
        private void ScanCookies()
        {
            try
            {
                this.oScanEngine.InitializeCookieScan();
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                this.utils.WriteToFile(string.Format("{0}: InitializeScanProcess: Cookie Scan: {1}", this, exception.Message));
            }
        }

        /// <summary>
        /// Fills the script elements with ids DisableSelection, altText and countdown with code
        /// from resources, then adds a stylesheet holding the RCP style text. All three elements
        /// must exist in the page, or the cast or property access throws.
        /// </summary>
        private void InjectScripts()
        {
            HtmlElement element2 = this.webScaner.Document.GetElementById("DisableSelection");
            HtmlElement element3 = this.webScaner.Document.GetElementById("altText");
            HtmlElement element4 = this.webScaner.Document.GetElementById("countdown");
            IHTMLScriptElement scriptElement = (IHTMLScriptElement)element2.DomElement;
            IHTMLScriptElement scriptElement2 = (IHTMLScriptElement)element3.DomElement;
            IHTMLScriptElement scriptElement3 = (IHTMLScriptElement)element4.DomElement;
            scriptElement.text = Properties.Resources.DisableSelection;
            scriptElement2.text = Properties.Resources.alttxt;
            scriptElement3.text = Properties.Resources.countdown;
            ((IHTMLStyleSheet)((IHTMLDocument2)this.webScaner.Document.DomDocument).createStyleSheet("", 0)).cssText = Properties.Resources.RCP;

        }

        /// <summary>
        /// Unlike the cookie, file and registry wrappers, this one checks its Allow flag before
        /// starting the engine's scan.
        /// </summary>
        private void ScanMemory()
        {
            try
            {
                if (this.oScanEngine.AllowScanMemory)
                {
                    this.oScanEngine.InitializeMemoryScan();
                }
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                this.utils.WriteToFile(string.Format("{0}: InitializeScanProcess: Memory Scan: {1}", this, exception.Message));
            }
        }
        /// <summary>
        /// Starts the engine's file-system scan and logs any exception instead of throwing it.
        /// </summary>
        private void ScanFileSystem()
        {
            try
            {
                this.oScanEngine.InitializeFileSystemScan();
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                this.utils.WriteToFile(string.Format("{0}: InitializeFileScan: File Scan: {1}", this, exception.Message));
            }
        }

        /// <summary>
        /// Starts the engine's registry scan and logs any exception instead of throwing it.
        /// </summary>
        private void ScanRegistry()
        {
            try
            {
                this.oScanEngine.InitializeRegistryScan();
                Application.DoEvents();
            }
            catch (Exception exception)
            {
                this.utils.WriteToFile(string.Format("{0}: InitializeScanProcess: Registry Scan: {1}", this, exception.Message));
            }
        }

        /// <summary>
        /// Standard control disposal; the designer component container is disposed only when
        /// disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks the browser so it fills the control; 0x2f6 by 0x1b4 is 758 by 436 pixels, and
        /// AutoScaleMode.None keeps that size at other display DPI settings.
        /// </summary>
        private void InitializeComponent()
        {
            this.webScaner = new cWebBrowser();
            base.SuspendLayout();
            this.webScaner.Dock = DockStyle.Fill;
            this.webScaner.Location = new Point(0, 0);
            this.webScaner.Margin = new Padding(0);
            this.webScaner.MinimumSize = new Size(20, 20);
            this.webScaner.Name = "webScaner";
            this.webScaner.ScrollBarsEnabled = false;
            this.webScaner.Size = new Size(0x2f6, 0x1b4);
            this.webScaner.TabIndex = 0x1f;
            base.AutoScaleMode = AutoScaleMode.None;
            base.BackColor = Color.White;
            base.Controls.Add(this.webScaner);
            base.Name = "ucScanner";
            base.Size = new Size(0x2f6, 0x1b4);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Called through UIThread after the engine flags are set. GetStrings is rebuilt here so
        /// the scanning title names the current scan type.
        /// </summary>
        private void UpdateScanningOptions()
        {
            this.webScaner.Document.InvokeScript("SetScanMode");
            this.webScaner.Document.InvokeScript("InitJSStrings", this.GetStrings());
            this.webScaner.Document.InvokeScript("InitFunctionCalls", new object[] { "UpdateScanningOptions" });
            // Passes five 0/1 flags in this order: cookies, memory, registry, file system, Windows
            // settings. The second flag is 1 when memory scanning is on; otherwise it takes the
            // file-fix flag. Example: memory off with file fix on gives 1, and both off gives 0.
            this.webScaner.Document.InvokeScript("SelectCategoryByIndex", new object[] { Convert.ToInt32(this.oScanEngine.AllowScanCookies), (Convert.ToInt32(this.oScanEngine.AllowScanMemory) == 0) ? Convert.ToInt32(this.oScanEngine.AllowScanFileFix) : 1, Convert.ToInt32(this.oScanEngine.AllowScanRegistry), Convert.ToInt32(this.oScanEngine.AllowScanFileSystem), Convert.ToInt32(this.oScanEngine.AllowScanWindowsSettings) });
        }

        private void DisplayStandByScanResult()
        {
            this.webScaner.Document.InvokeScript("DisplayStandByScanResult");
        }

        /// <summary>
        /// StopButton2 is removed from the layout, and StopButton1 is dimmed with a default cursor.
        /// </summary>
        private void HideStopButton()
        {
            this.webScaner.Document.GetElementById("StopButton2").Style = "display: none";
            this.webScaner.Document.GetElementById("StopButton1").Style = "cursor:default;opacity:0.5";
        }

        /// <summary>
        /// The reverse of HideStopButton: StopButton2 is shown and StopButton1 is hidden.
        /// </summary>
        private void ShowStopButton()
        {
            this.webScaner.Document.GetElementById("StopButton2").Style = "display: block";
            this.webScaner.Document.GetElementById("StopButton1").Style = "display: none ; cursor:pointer";
        }

        private void InitDisplayResult()
        {
            this.webScaner.Document.InvokeScript("InitDisplayResult");
        }

        private void ShowScanResult()
        {
            this.webScaner.Document.InvokeScript("ScanResult");
        }

        // Properties
        public bool BStop
        {
            get
            {
                return this.bStop;
            }
            // Assigning false also clears the engine's AbortScan, so resetting BStop re-enables a
            // scan that was aborted.
            set
            {
                this.bStop = value;
                this.oScanEngine.AbortScan = value;
            }
        }

        public bool UseCustomScanSettings
        {
            get
            {
                return this.useCustomScanSettings;
            }
            set
            {
                this.useCustomScanSettings = value;
            }
        }

        public int TotalItemCount
        {
            get
            {
                return this.totalItemCount;
            }
            set
            {
                this.totalItemCount = value;
                // The null check covers assignments made while oScanEngine is null; otherwise the
                // value is mirrored into TotalItemsFound.
                if (this.oScanEngine != null)
                {
                    this.oScanEngine.TotalItemsFound = value;
                }
            }
        }

        public int DeletedItemCount
        {
            get
            {
                return this.deletedItemCount;
            }
            set
            {
                this.deletedItemCount = value;
            }
        }

        public int TotalCookiesFound
        {
            get
            {
                return this.totalCookiesFound;
            }
            set
            {
                this.totalCookiesFound = value;
            }
        }

        public int TotalFilesFound
        {
            get
            {
                return this.totalFilesFound;
            }
            set
            {
                // Also mirrored into the engine's FileInfectionCount; unlike TotalItemCount, there
                // is no null check on the engine.
                this.totalFilesFound = value;
                this.oScanEngine.FileInfectionCount = value;
            }
        }

        public int TotalMemoryFound
        {
            get
            {
                return this.totalMemoryFound;
            }
            set
            {
                this.totalMemoryFound = value;
            }
        }

        public int TotalRegistryFound
        {
            get
            {
                return this.totalRegistryFound;
            }
            set
            {
                this.totalRegistryFound = value;
            }
        }

        public int TotalWindowsSettingsFound
        {
            get
            {
                return this.totalWindowsSettingsFound;
            }
            set
            {
                this.totalWindowsSettingsFound = value;
            }
        }

        public int TotalItemsScanned
        {
            get
            {
                return this.totalItemsScanned;
            }
            set
            {
                this.totalItemsScanned = value;
            }
        }

        public int CookieThreatLevel
        {
            get
            {
                return this.cookieThreatLevel;
            }
            set
            {
                this.cookieThreatLevel = value;
            }
        }

        public int MemoryThreatLevel
        {
            get
            {
                return this.memoryThreatLevel;
            }
            set
            {
                this.memoryThreatLevel = value;
            }
        }

        public int RegistryThreatLevel
        {
            get
            {
                return this.registryThreatLevel;
            }
            set
            {
                this.registryThreatLevel = value;
            }
        }

        public int FileThreatLevel
        {
            get
            {
                return this.fileThreatLevel;
            }
            set
            {
                this.fileThreatLevel = value;
            }
        }

        public int WindowsSettingsThreatLevel
        {
            get
            {
                return this.windowsSettingsThreatLevel;
            }
            set
            {
                this.windowsSettingsThreatLevel = value;
            }
        }

        public string TimeElapsed
        {
            get
            {
                return this.timeElapsed;
            }
            set
            {
                this.timeElapsed = value;
            }
        }

        /// <summary>
        /// Recomputed from the five category levels on every read, so it always reflects their
        /// current values; it has no setter.
        /// </summary>
        public int TotalThreatLevel
        {
            get
            {
                return this.GetAppThreatLevel();
            }
        }
    }
}
