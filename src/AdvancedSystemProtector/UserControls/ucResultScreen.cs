/*
 * Hosts the scan-results page in an embedded browser and connects its script to the scanner's
 * result dictionary, `DFinalResultList`, which is keyed by detection name. The constructor loads
 * the HTML page. When loading finishes, the page is initialised, and `LoadScreen` then fills one
 * table row per entry through `insertInTable`. The page can call the public methods back through
 * `ObjectForScripting`, for example to view details, change checkboxes, clean, ignore or export a
 * log. Those callbacks set each item's `ActionPerformed` and keep two checkbox counters that drive
 * the "select all" box. `LoadScreen` must run first, because it takes `_oFormRef` from `Parent`,
 * and every later callback goes through that reference.
 */
using AdvancedSystemProtector.Forms;
using AdvancedSystemProtector.Nags;
using AdvancedSystemProtector.Properties;
using HomeClientExports;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.RegistryUtils;
using ScanEngine.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Web;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using IfacesEnumsStructsClasses;

namespace AdvancedSystemProtector.UserControls {
    /// <summary>
    /// The WebBrowser control accepts an `ObjectForScripting` only if it is COM-visible, so
    /// `ComVisible(true)` is what lets the page's script reach this class's public methods.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisible(true)]
    public class ucResultScreen : UserControl {
        /// <summary>
        /// Helper used for error logging through `WriteToFile`, for log path lookup and for the XML
        /// export steps in `LoadExportLog`.
        /// </summary>
        private CUtils _oApplicationUtils;

        /// <summary>
        /// Owning main form, taken from `Parent` in `LoadScreen`. Nearly every callback reads the
        /// scanner and result dictionary through it, so it stays null until `LoadScreen` has run.
        /// </summary>
        private frmMain _oFormRef;

        private frmShowTransDialog _oFrmShowTrans;

        /// <summary>
        /// Details dialog kept between calls. `viewDetails` makes a new one only when this is null
        /// or already disposed, and `ReportFPWindow` disposes it.
        /// </summary>
        private frmViewDetails _oFrmViewDetails;

        /// <summary>
        /// Windows Settings dialog, rebuilt on each `viewDetails` call for that entry.
        /// </summary>
        private frmWindowsSettings _oFrmWinSettings;

        /// <summary>
        /// Number of result rows counted as checked. `ResultCheckChange` keeps it between 0 and
        /// `_TotalResultsCount`, and `chkAll` is checked exactly when the two are equal.
        /// </summary>
        private int _ResultsCheckedCount;

        /// <summary>
        /// Number of result rows, set to the dictionary count when results load and when everything
        /// is checked, and reduced by one per ignored entry.
        /// </summary>
        private int _TotalResultsCount;

        private IContainer components;

        /// <summary>
        /// Browser that shows the results page. Its script calls back into this control, and C#
        /// drives the page with `InvokeScript`.
        /// </summary>
        public cWebBrowser webResult;


        /// <summary>
        /// Sets up the browser so the page cannot be replaced by drag-and-drop and has no context
        /// menu or browser shortcuts. It then points page script at this control and loads the
        /// results HTML from resources.
        /// </summary>
        public ucResultScreen() {
            _oApplicationUtils = new CUtils();
            _oFrmShowTrans = new frmShowTransDialog();
            InitializeComponent();

            GC.Collect();

            webResult.AllowWebBrowserDrop = false;
            webResult.IsWebBrowserContextMenuEnabled = false;
            webResult.WebBrowserShortcutsEnabled = false;
            webResult.ObjectForScripting = this;
            // Whether script errors are suppressed follows the global `IsDev` flag.
            webResult.ScriptErrorsSuppressed = cGlobal.IsDev;
            // The page is supplied as a string; the browser loads it asynchronously and then
            // raises `DocumentCompleted`.
            webResult.DocumentText = Resources.DLG_HTML_SCAN_RESULTS;
            webResult.DocumentCompleted += WebResultDocumentCompleted;
            webResult.PreviewKeyDown += webResult_PreviewKeyDown;
            // Pumps pending window messages before the constructor returns.
            Application.DoEvents();
        }

        /// <summary>
        /// F1 inside the browser opens the localised knowledge-base path with the default handler,
        /// since the browser has its own shortcuts disabled.
        /// </summary>
        private void webResult_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            if (e.KeyCode == Keys.F1) {
                Process.Start(cGlobal.getLocalizedKBPath(cGlobal.getKBPath(), true));
            }
        }

        /// <summary>
        /// Runs once the page has loaded. It first injects the selection-blocking script and
        /// stylesheet, then calls the page's `initResults` with the current language abbreviation
        /// so the page can set up its texts.
        /// </summary>
        private void WebResultDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
            DisableImageSaving();

            webResult.Document.InvokeScript("initResults",
                new[] {
                    cGlobal.oScanSettings.CurrentLangSettings.NameAbbv
                });
        }

        /// <summary>
        /// Entry point when the screen is shown; it must be called after this control is placed
        /// inside a `frmMain`. It stops the page's progress timer, sends the status strings and
        /// then builds the table rows.
        /// </summary>
        public void LoadScreen() {
            _oFormRef = Parent as frmMain;
            webResult.UIThread(() => webResult.Document.InvokeScript("CancelProgressTimer"));
            webResult.UIThread(() => webResult.Document.InvokeScript("updateStatus", GetStrings()));
            loadResultData();
        }

        /// <summary>
        /// Page callback for a row's details link; the Windows Settings entry gets its own dialog
        /// and every other name goes to the shared details dialog. After the Windows Settings
        /// dialog closes, the row checkbox is brought into line with what the user left selected,
        /// and the dialog's lists are written back into the result dictionary. Any exception is
        /// only logged.
        /// </summary>
        public void viewDetails(string spywareName) {
            try {
                if (spywareName == cRegistrySections.MalwareName_For_WindowsSettings) {
                    // The dialog receives only entries whose first item was found in the Windows
                    // Settings scan area, so each list needs at least one item.
                    _oFrmWinSettings = new frmWindowsSettings {
                        DtResultsOfWinSettings =
                                 _oFormRef.oScannerUI.oScanEngine.DFinalResultList
                                          .Where(x => x.Value[0].FoundArea == cEnums.eScanArea.WindowsSettings)
                                          .ToDictionary(keySelector: x => x.Key, elementSelector: x => x.Value)
                    };

                    ((frmMain)Parent).Progress_Show(_oFrmWinSettings, true);

                    ((frmMain)Parent).Progress_Close(_oFrmWinSettings);

                    // True when no Windows Settings item still has `NoActionTaken`, meaning
                    // nothing is left selected for cleaning.
                    if (_oFrmWinSettings.DtResultsOfWinSettings.Count(x => x.Value.Count(y => y.ActionPerformed == cEnums.eActionType.NoActionTaken) > 0) == 0) {
                        var sKeyVal = "chk" + cRegistrySections.MalwareName_For_WindowsSettings;
                        if (webResult.Document.GetElementById(sKeyVal) != null) {
                            // An empty `checked` value clears the box. The follow-up call reads it
                            // as unchecked, lowers the checked count, and because its flag is true
                            // it marks every item in the entry as Skipped.
                            webResult.Document.GetElementById(sKeyVal).SetAttribute("checked", string.Empty);
                            ResultCheckChange(cRegistrySections.MalwareName_For_WindowsSettings, true);
                        }
                    } else {
                        var sKeyVal = "chk" + cRegistrySections.MalwareName_For_WindowsSettings;
                        if (webResult.Document.GetElementById(sKeyVal) != null) {
                            // Only when the box is currently unchecked is it ticked and the count
                            // raised. The flag false keeps the per-item choices made in the dialog
                            // instead of overwriting them all with `NoActionTaken`.
                            if (!Convert.ToBoolean(webResult.Document.GetElementById(sKeyVal).GetAttribute("checked"))) {
                                webResult.Document.GetElementById(sKeyVal).SetAttribute("checked", "checked");
                                ResultCheckChange(cRegistrySections.MalwareName_For_WindowsSettings, false);
                            }
                        }
                    }

                    // `All` is used only to visit every pair; the lambda returns true so the walk
                    // never stops early. Each edited list replaces the dictionary entry with the
                    // same key.
                    _oFrmWinSettings.DtResultsOfWinSettings.All(x => {
                        _oFormRef.oScannerUI.oScanEngine.DFinalResultList[x.Key] = x.Value;

                        return true;
                    });
                } else {
                    // The false-positive handler is attached only when a new dialog is made, so a
                    // reused dialog does not get it twice.
                    if (_oFrmViewDetails == null || _oFrmViewDetails.IsDisposed) {
                        _oFrmViewDetails = new frmViewDetails();
                        _oFrmViewDetails.eReportFPWindow_event += ReportFPWindow;
                    }

                    // Hands the dialog a one-entry dictionary holding just the requested name; the
                    // dictionary is empty if the name is not a key.
                    _oFrmViewDetails.CurrentItems = ((frmMain)Parent).oScannerUI.oScanEngine.DFinalResultList
                                                                     .Where(x => x.Key.Equals(spywareName))
                                                                     .ToDictionary(keySelector: x => x.Key,
                                                                                   elementSelector: x =>
                                                                                           x.Value);
                    ((frmMain)Parent).Progress_Show(_oFrmViewDetails, true);

                    ((frmMain)Parent).Progress_Close(_oFrmViewDetails);
                }
            } catch (Exception ex) {
                // The control's `ToString` value is used as the log prefix.
                _oApplicationUtils.WriteToFile(
                    string.Format("{0} - viewDetails > {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Handles the details dialog's request to report a false positive. The details dialog is
        /// closed and disposed first, which makes the next `viewDetails` build a new one, and then
        /// the feedback dialog opens for the reported item.
        /// </summary>
        private void ReportFPWindow(object sender, cFoundItems evntArgs) {
            try {
                if (sender is frmViewDetails) {
                    ((frmMain)Parent).Progress_Close(_oFrmViewDetails);

                    _oFrmViewDetails.Dispose();
                }

                // The feedback form receives the found item from the event together with the
                // `ReportFalsePositive` type.
                var oFrmSubmitFeedback = new frmSubmitFeedback(evntArgs, cEnums.eFeedbackType.ReportFalsePositive);
                ((frmMain)Parent).Progress_Show(oFrmSubmitFeedback, true);

                ((frmMain)Parent).Progress_Close();
            } catch (Exception ex) {
                _oApplicationUtils.WriteToFile(
                    string.Format("{0} - ReportFPWindow > {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// The app setting `SPYWARE_DETECTIONS` is used as a format string with the detection name
        /// in place of `{0}`. The result is opened with `Process.Start`, so it is handed to
        /// whatever handles that kind of address.
        /// </summary>
        public void loadLearnMore(string spywareName) {
            try {
                Process.Start(string.Format(
                    Convert.ToString(cGlobal.AppSettings["SPYWARE_DETECTIONS"]), spywareName));
            } catch (Exception ex) {
                _oApplicationUtils.WriteToFile(string.Format("{0} - loadLearnMore > {1}", Name, ex.Message));
            }
        }


        /// <summary>
        /// Page callback that ignores a detection. The scan engine receives "name|category" as the
        /// ignore key, and on success the entry is marked Ignored and the totals and threat levels
        /// are recomputed. The log and last-scan details are then saved, and the row is removed or
        /// the page is switched to its empty state. The entry stays in the dictionary with every
        /// item set to Ignored; it is not removed.
        /// </summary>
        public void loadAddToIgnoreList(string spywareName, string sCategory) {
            try {
                // Out value required by `AddToIgnoreList`; it is not read afterwards.
                var suc = false;

                if (!_oFormRef.oScannerUI.oScanEngine.AddToIgnoreList(
                                                                      string.Format("{0}|{1}", spywareName,
                                                                                    sCategory),
                                                                      cEnums.eIgnoreListType.Spyware, false, out suc
                                                                     )) {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("IDS_FAIL_SPY_ADD_TO_IGNORELIST"),
                                    cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                } else {
                    // Removing the row takes it out of both counters, and the guard stops them
                    // going below zero when there are no rows.
                    if (_TotalResultsCount > 0) {
                        _ResultsCheckedCount--;
                        _TotalResultsCount--;
                    }

                    _oFormRef.oScannerUI.oScanEngine.DFinalResultList[spywareName].ForEach(x =>
                                                                                                   x.ActionPerformed =
                                                                                                           cEnums.eActionType.
                                                                                                                   Ignored);


                    // The global item count drops by the number of items in this entry. For
                    // example, 7 items with an ignored entry of 3 items leaves 4.
                    _oFormRef.oScannerUI.TotalItemCount -=
                            _oFormRef.oScannerUI.oScanEngine.DFinalResultList[spywareName].Count;

                    // With nothing left, all four threat levels are reset to 0.
                    if (_oFormRef.oScannerUI.TotalItemCount == 0) {
                        _oFormRef.oScannerUI.CookieThreatLevel =
                                _oFormRef.oScannerUI.RegistryThreatLevel =
                                        _oFormRef.oScannerUI.FileThreatLevel =
                                                _oFormRef.oScannerUI.MemoryThreatLevel = 0;
                    }

                    // Otherwise all four area threat levels get one shared value: the smallest
                    // `ThreatLevel` among entries whose first item is not Ignored. For example,
                    // remaining levels 2 and 4 give 2.
                    if (_oFormRef.oScannerUI.TotalItemCount > 0) {
                        _oFormRef.oScannerUI.CookieThreatLevel =
                                _oFormRef.oScannerUI.RegistryThreatLevel =
                                        _oFormRef.oScannerUI.FileThreatLevel =
                                                _oFormRef.oScannerUI.MemoryThreatLevel =
                                                        (short)
                                                        _oFormRef
                                                                .oScannerUI
                                                                .oScanEngine
                                                                .DFinalResultList
                                                                .Where(x => x.Value[0]
                                                                                 .ActionPerformed !=
                                                                        cEnums.eActionType.Ignored)
                                                                .Min(x => x.Value[0].ThreatLevel);
                    }

                    // When no log name exists yet, one is made as "log_" followed by today's date
                    // as year, month and day digits.
                    if (string.IsNullOrEmpty(_oFormRef.m_CurrentLogName)) {
                        _oFormRef.m_CurrentLogName = "log_" + DateTime.Now.ToString("yyyyMMdd");
                    }

                    // The whole dictionary, including the entries now marked Ignored, is written
                    // to XML under the current log name.
                    _oFormRef.oSerializer.SerializeToXML(
                                                         _oFormRef.oScannerUI.oScanEngine.DFinalResultList,
                                                         _oFormRef.m_CurrentLogName
                                                        );

                    // Stores the updated count and threat level as the last scan's summary, along
                    // with the registration state, the file scan count and the elapsed time.
                    cGlobal.oScanSettings.SaveLastScanLogDetails(_oFormRef.m_CurrentLogName,
                                                                 _oFormRef.oScannerUI.TotalItemCount, 0,
                                                                 cGlobal.cRegDetails.IsRegistered,
                                                                 _oFormRef.oScannerUI.TotalThreatLevel,
                                                                 _oFormRef.oScannerUI.oScanEngine.FileScanCount,
                                                                 _oFormRef.oScannerUI.TimeElapsed);

                    // While items remain, only this detection's row (`tr_` plus its key, matching
                    // the id built in `AddResultToHTMLTable`) is removed. Otherwise the page's
                    // buttons are hidden and the status text shows the no-infection message.
                    if (_oFormRef.oScannerUI.TotalItemCount > 0) {
                        webResult.UIThread(() => webResult.Document.InvokeScript("removeRowById",
                                                                                 new object[] {
                                                                                     string.Format(
                                                                                                   "tr_{0}",
                                                                                                   spywareName)
                                                                                 }));
                        webResult.UIThread(() => webResult.Document.InvokeScript("updateStatus", GetStrings()));
                    } else {
                        webResult.UIThread(() => webResult.Document.InvokeScript("hideThisBtn"));
                        webResult.UIThread(() => webResult.Document.InvokeScript("updateStatus", GetStrings()));
                        webResult.UIThread(() => webResult.Document.InvokeScript("hideThisBtn", new object[] { cResourceManager.LoadString("btnAddToIgnoreList"), string.Empty }));
                    }

                    cGlobal.oRegSettings.SaveSettings();
                    // Tells the home client through RPC that its strings should be refreshed, with
                    // an OK exit code.
                    HomeClient.RpcSetStateInfo_(0, HomeClient.RPC_STATES.RPC_STATE_UPDATE_STRINGS, HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);

                    Application.DoEvents();
                }
            } catch (Exception ex) {
                _oApplicationUtils.WriteToFile(
                    string.Format("{0} - loadAddToIgnoreList > {1}", this, ex.Message)
                );
            }
        }

        /// <summary>
        /// Page callback for the clean button. It turns each row checkbox into per-item actions,
        /// refuses to go on when nothing is left to clean, and otherwise hands off to the main
        /// form's `CleanSpywares`.
        /// </summary>
        public void CleanSpywares() {
            try {
                foreach (var oKeyVal in _oFormRef.oScannerUI.oScanEngine.DFinalResultList) {
                    var sKeyVal = "chk" + oKeyVal.Key;
                    // Entries with no checkbox on the page, such as rows already removed by
                    // ignoring, keep their current actions.
                    if (webResult.Document.GetElementById(sKeyVal) != null) {
                        var suc = Convert.ToBoolean(webResult.Document.GetElementById(sKeyVal).GetAttribute("checked"));

                        // For Windows Settings, a ticked box keeps whatever per-item choices were
                        // made in its dialog, and only an unticked box forces every item to
                        // Skipped.
                        if (oKeyVal.Value[0].FoundArea == cEnums.eScanArea.WindowsSettings) {
                            oKeyVal.Value.ForEach(x => {
                                if (!suc) {
                                    x.ActionPerformed = cEnums.eActionType.Skipped;
                                }
                            });
                        } else {
                            // For all other entries the checkbox decides for every item: checked
                            // means `NoActionTaken`, so the item will be cleaned, and unchecked
                            // means Skipped.
                            oKeyVal.Value.ForEach(x => x.ActionPerformed = suc ? cEnums.eActionType.NoActionTaken : cEnums.eActionType.Skipped);
                        }
                    }
                }

                // Counts entries that still have at least one item to clean. If there are none, a
                // message is shown and cleaning is not started.
                if (_oFormRef.oScannerUI.oScanEngine.DFinalResultList.Count(x => x.Value.Count(y => y.ActionPerformed == cEnums.eActionType.NoActionTaken) > 0) == 0) {
                    MessageBoxEx.Show(this, cResourceManager.LoadString("IDS_SELECT_ATLEAST_ONE_SPYWARE_TO_CLEAN"),
                                    cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    return;
                }

                _oFormRef.CleanSpywares();
            } catch (Exception ex) {
                _oApplicationUtils.WriteToFile(string.Format("{0} - CleanSpywares > {1}", Name, ex.Message));
            }
        }

        /// <summary>
        /// Resets both checkbox counters to the number of entries and ticks `chkAll`, then adds one
        /// row per entry. Windows Settings entries are added first and all others follow, which
        /// sets their order in the table. With no results, the page's `errorOut` shows the
        /// no-spyware message instead.
        /// </summary>
        public void loadResultData() {
            try {
                // Every row starts checked, so the checked count equals the total.
                _TotalResultsCount = _ResultsCheckedCount = _oFormRef.oScannerUI.oScanEngine.DFinalResultList.Count;
                webResult.Document.GetElementById("chkAll").SetAttribute("checked", "checked");
                if (_oFormRef.oScannerUI.oScanEngine.DFinalResultList.Count > 0) {
                    foreach (
                            var oKeyVal in
                                    _oFormRef.oScannerUI.oScanEngine.DFinalResultList.Where(x =>
                                                                                                    x.Value[0].FoundArea ==
                                                                                                    cEnums.eScanArea.
                                                                                                            WindowsSettings)
                                             .ToDictionary(x => x.Key, x => x.Value)) {
                        AddResultToHTMLTable(oKeyVal);
                    }

                    foreach (
                            var oKeyVal in
                                    _oFormRef.oScannerUI.oScanEngine.DFinalResultList.Where(x =>
                                                                                                    x.Value[0].FoundArea !=
                                                                                                    cEnums.eScanArea.
                                                                                                            WindowsSettings)
                                             .ToDictionary(x => x.Key, x => x.Value)) {
                        AddResultToHTMLTable(oKeyVal);
                    }

                    return;
                }

                webResult.UIThread(() => webResult.Document.InvokeScript("errorOut",
                                                                         new object[] {
                                                                             cResourceManager.LoadString(
                                                                                                         "IDS_REMOVE_NO_SPYWARE")
                                                                             , string.Empty
                                                                         }));
            } catch (Exception ex) {
                _oApplicationUtils.WriteToFile(
                    string.Format("{0} - loadResultData > {1}", this, ex.Message)
                );
            }
        }

        /// <summary>
        /// Builds the 16 string arguments for the page's `insertInTable` for one detection, by
        /// position: 0 is the row id prefix "tr_" and 1 is the key. 2 is the shortened display
        /// name, 4 is the category text, 6 is the item count and 11 is the raw threat level. 12 is
        /// the status label, 13 is the risk label and 15 is the key again. Reordering these breaks
        /// the page. Values are read from the entry's first item, so each list must be non-empty.
        /// </summary>
        public void AddResultToHTMLTable(KeyValuePair<string, List<cFoundItems>> oKeyVal) {
            try {
                var sVals = new List<string>();
                var sSpywareName = oKeyVal.Key;

                // Only the text after the first backslash is shown. For example, "A\B\C" becomes
                // "B\C".
                if (sSpywareName.Contains(@"\")) {
                    sSpywareName = sSpywareName.Substring(sSpywareName.IndexOf(@"\") + 1);
                }

                // Names longer than 100 characters are cut to 100 and "..." is added, giving 103
                // characters.
                if (sSpywareName.Length > 100) {
                    sSpywareName = sSpywareName.Substring(0, 100) + "...";
                }

                sVals.Clear();

                sVals.Add("tr_"); // 0
                sVals.Add(oKeyVal.Key); // 1
                sVals.Add(sSpywareName); // 2
                sVals.Add(string.Empty); //3
                // Index 4: display text for the first item's category, looked up by its enum name
                // in `dCategoryStrings`.
                sVals.Add(cGlobal.dCategoryStrings[oKeyVal.Value[0].Category.ToString()].Key);

                //4 
                sVals.Add(cResourceManager.LoadString("IDS_INFECTED")); //5
                sVals.Add(oKeyVal.Value.Count.ToString()); //6

                sVals.Add(string.Empty); //7
                sVals.Add(string.Empty); //8
                sVals.Add(cResourceManager.LoadString("IDS_VIEW_DETAILS")); //9
                sVals.Add(cResourceManager.LoadString("IDS_LEARN_MORE")); //10
                sVals.Add(oKeyVal.Value[0].ThreatLevel.ToString()); //11
                var sThreatLevel = string.Empty;
                // `Enum.Parse` of the numeric string turns the stored threat level into the enum;
                // the risk label comes from the resource key given by `DBGeneralValueOf`.
                if (oKeyVal.Value[0].ThreatLevel > 0 || oKeyVal.Value[0].ThreatLevel <= 5) {
                    var eThreatLevel = (cEnums.eThreatLevel)Enum
                                               .Parse(typeof(cEnums.eThreatLevel), oKeyVal.Value[0].ThreatLevel
                                                                                           .ToString());
                    // Minimal risk gets no risk label, so index 13 stays empty.
                    if (eThreatLevel != cEnums.eThreatLevel.MinimalRisk) {
                        sThreatLevel = cResourceManager.LoadString(eThreatLevel.DBGeneralValueOf());
                    }
                }

                // Index 12: levels 5 and 0 are labelled as cleaned, and every other level as
                // infected.
                if (oKeyVal.Value[0].ThreatLevel == 5 || oKeyVal.Value[0].ThreatLevel == 0) {
                    sVals.Add(cResourceManager.LoadString("IDS_CLEANED"));
                } else {
                    sVals.Add(cResourceManager.LoadString("IDS_INFECTED"));
                }

                sVals.Add(sThreatLevel); //13
                sVals.Add(cResourceManager.LoadString("IDS_ADD_TO_IGNORE_LIST"));
                sVals.Add(oKeyVal.Key); //15
                webResult.UIThread(() => webResult.Document.InvokeScript("insertInTable", sVals.ToArray()));
            } catch (Exception ex) {
                _oApplicationUtils.WriteToFile(
                    string.Format("{0} - PopulateTableWithResults > {1}", this,
                                  ex.Message));
            }
        }


        /// <summary>
        /// Hardens the loaded page: the script element with id `ctl1` receives the
        /// `DisableSelection` resource as its script text, and a new stylesheet is filled with the
        /// `RCP` resource. It runs on `DocumentCompleted` because both need the page's DOM.
        /// </summary>
        private void DisableImageSaving() {
            var head = webResult.Document.GetElementsByTagName("head")[0];
            var scriptEl = webResult.Document.CreateElement("script");
            ((IHTMLScriptElement)webResult.Document.GetElementById("ctl1").DomElement).text =
                    Resources.DisableSelection;

            // `createStyleSheet` on the MSHTML document adds a stylesheet to the page; it is
            // reached through the COM interface because the managed document wrapper does not
            // offer it.
            var style =
                    ((IHTMLDocument2)webResult.Document.DomDocument).createStyleSheet(string.Empty, 0);

            ((IHTMLStyleSheet)style).cssText = Resources.RCP;
        }

        /// <summary>
        /// Builds the 14 status strings passed to the page's `updateStatus`. The status is
        /// `InfectionCleaned` when the scanner's item count is 0 and `InfectionFound` otherwise. On
        /// an exception the strings collected so far are returned, so the array can be shorter than
        /// 14.
        /// </summary>
        public string[] GetStrings() {
            var sVals = new List<string>();
            try {
                var strDetectStatus = string.Empty;
                var txtDetectCount = string.Empty;
                var txtDetectStatus = string.Empty;
                var txtResultDescription1 = string.Empty;
                var txtResultDescription2 = string.Empty;
                var txtResultDescription3 = string.Empty;
                var txtDetected = string.Empty;
                var txtDetectCountStatus = string.Empty;
                var _TotalVirusDetects = string.Empty;
                var g_nBlue = string.Empty;
                var g_nLightBlue = string.Empty;
                var g_nWhite = string.Empty;
                var g_nHighLightText = string.Empty;
                var SpywaresDetected = string.Empty;

                var CScanStatus = cEnums.eCurrentStatus.InfectionFound;

                if (_oFormRef.oScannerUI.TotalItemCount == 0) {
                    CScanStatus = cEnums.eCurrentStatus.InfectionCleaned;
                }

                // Index 0 is the numeric enum value of the status as text; index 9 repeats it.
                strDetectStatus = ((int)CScanStatus).ToString();

                switch (CScanStatus) {
                    case cEnums.eCurrentStatus.NotScannedYet:
                        txtDetectCount = cResourceManager.LoadString("IDS_USB_DRIVES");
                        break;
                    case cEnums.eCurrentStatus.InfectionFound:
                        // The count message is chosen by number and `%X%` is filled with the
                        // count. For example, 1 gives the singular message with "1", and 3 gives
                        // the plural message with "3".
                        if (_oFormRef.oScannerUI.TotalItemCount == 1) {
                            txtDetectCount =
                                    cResourceManager.LoadString("TEXT_RESULT_MSG_FOUND_INF_MULT_SINGULAR")
                                                    .Replace("%X%",
                                                             _oFormRef.oScannerUI.TotalItemCount
                                                                      .ToString());
                        } else {
                            txtDetectCount =
                                    cResourceManager.LoadString("TEXT_RESULT_MSG_FOUND_INF_MULT_PLURAL")
                                                    .Replace("%X%",
                                                             _oFormRef.oScannerUI.TotalItemCount
                                                                      .ToString());
                        }

                        break;
                    case cEnums.eCurrentStatus.InfectionCleaned:
                        txtDetectCount = cResourceManager.LoadString("TEXT_RESULT_MSG_FOUND_INF_NONE");
                        break;
                }

                txtDetectStatus = cResourceManager.LoadString("IDS_SPYWARE_FOUND");
                txtDetected = cResourceManager.LoadString("IDS_X_DETECTED");
                txtResultDescription2 = cResourceManager.LoadString("TEXT_RESULT_MSG");
                // `<br>` tags are removed from this resource text before it is sent.
                txtResultDescription2 = txtResultDescription2.Replace("<br>", "");
                txtResultDescription3 = cResourceManager.LoadString("IDS_RESULT_MSG_OPTIONAL");
                SpywaresDetected = cResourceManager.LoadString("IDS_SPYWARE_DETECTED");
                // The description uses the singular form only for exactly one item.
                txtResultDescription1 = _oFormRef.oScannerUI.TotalItemCount == 1
                                                ? cResourceManager.LoadString("IDS_RESULT_SINGULAR")
                                                : cResourceManager.LoadString("IDS_RESULT_PLURAL");
                txtDetectCountStatus = _oFormRef.oScannerUI.TotalItemCount.ToString();

                _TotalVirusDetects = strDetectStatus;
                g_nBlue = cResourceManager.LoadString("IDS_SELECTED");
                g_nLightBlue = cResourceManager.LoadString("IDS_UNSELECTED");
                g_nWhite = cResourceManager.LoadString("IDS_CLEANED");
                g_nHighLightText = cResourceManager.LoadString("TEXT_RESULT_MSG_FOUND_INF_MULT_PLURAL");

                // The add order fixes the positions the page reads: 0 status, 1 count message, 2
                // found title, 3 detected label and 4 spyware label. 5 to 7 are description texts
                // 3, 2 and 1, in that order, and 8 is the count. 9 repeats the status, 10 to 12
                // are the selected, unselected and cleaned labels, and 13 is the plural message
                // template.
                sVals.Add(strDetectStatus);
                sVals.Add(txtDetectCount);
                sVals.Add(txtDetectStatus);
                sVals.Add(txtDetected);
                sVals.Add(SpywaresDetected);
                sVals.Add(txtResultDescription3);
                sVals.Add(txtResultDescription2);
                sVals.Add(txtResultDescription1);
                sVals.Add(txtDetectCountStatus);
                sVals.Add(_TotalVirusDetects);
                sVals.Add(g_nBlue);
                sVals.Add(g_nLightBlue);
                sVals.Add(g_nWhite);
                sVals.Add(g_nHighLightText);
            } catch (Exception ex) {
                _oApplicationUtils.WriteToFile(
                    string.Format("{0} - GetStrings > {1}", this, ex.Message)
                );
            }

            return sVals.ToArray();
        }

        /// <summary>
        /// One-argument form for page script; it always applies the Windows Settings item update.
        /// </summary>
        public void ResultCheckChange(string sChechBoxId) {
            ResultCheckChange(sChechBoxId, true);
        }

        /// <summary>
        /// Updates the checked counter from the checkbox's current state, keeping it between 0 and
        /// the total. It then ticks `chkAll` only when every row is checked. For example, with a
        /// total of 3 and 2 checked, ticking one more gives 3 and `chkAll` becomes checked.
        /// </summary>
        public void ResultCheckChange(string sChechBoxId, bool bUpdateMailResultsListAlso) {
            // The checkbox id is "chk" followed by the entry key; its `checked` attribute string
            // is parsed as a Boolean.
            var isChecked = Convert.ToBoolean(webResult.Document.GetElementById("chk" + sChechBoxId).GetAttribute("checked"));
            try {
                if (isChecked) {
                    if (_ResultsCheckedCount < _TotalResultsCount) {
                        _ResultsCheckedCount++;
                    }
                } else {
                    if (_ResultsCheckedCount > 0) {
                        _ResultsCheckedCount--;
                    }
                }

                webResult.Document.GetElementById("chkAll")
                         .SetAttribute("checked",
                                       _ResultsCheckedCount ==
                                       _TotalResultsCount
                                               ? "checked"
                                               : "");

                // Only the Windows Settings entry has its items changed here, and only when the
                // flag is true. A tick sets them to `NoActionTaken` and an untick to Skipped.
                // Other entries get their actions from their checkboxes in `CleanSpywares`.
                if (sChechBoxId == cRegistrySections.MalwareName_For_WindowsSettings &
                    bUpdateMailResultsListAlso) {
                    _oFormRef.oScannerUI.oScanEngine.DFinalResultList[sChechBoxId]
                             .ForEach(x => x.ActionPerformed = isChecked ? cEnums.eActionType.NoActionTaken : cEnums.eActionType.Skipped);
                }
            } catch (Exception ex) {
                _oApplicationUtils.WriteToFile(
                    string.Format("{0} - ResultCheckChange > {1}", this, ex.Message)
                );
            }
        }

        /// <summary>
        /// Handler for `chkAll`: copies its state to every row checkbox that still exists. It also
        /// applies the matching action to all Windows Settings items and resets the counters.
        /// </summary>
        public void CheckAll() {
            var isChecked = Convert.ToBoolean(webResult.Document.GetElementById("chkAll").GetAttribute("checked"));

            // `All` is used only to visit every entry; the lambda returns true so no entry is
            // skipped.
            _oFormRef.oScannerUI.oScanEngine.DFinalResultList.All(x => {
                if (webResult.Document.GetElementById("chk" + x.Key) != null) {
                    webResult.Document.GetElementById("chk" + x.Key)
                             .SetAttribute("checked", isChecked
                                                              ? "checked"
                                                              : "");
                }

                return true;
            });

            // The key check avoids a lookup failure when the scan found no Windows Settings entry.
            if (_oFormRef.oScannerUI.oScanEngine.DFinalResultList.ContainsKey(
                                                                              cRegistrySections
                                                                                      .MalwareName_For_WindowsSettings))
                _oFormRef.oScannerUI.oScanEngine.DFinalResultList[
                                                                  cRegistrySections
                                                                          .MalwareName_For_WindowsSettings]
                         .ForEach(x => x.ActionPerformed = isChecked ? cEnums.eActionType.NoActionTaken : cEnums.eActionType.Skipped);

            // Checking all sets both counters to the current dictionary count, and unchecking all
            // sets the checked count to 0.
            if (isChecked) {
                _ResultsCheckedCount = _TotalResultsCount = _oFormRef.oScannerUI.oScanEngine.DFinalResultList.Count;
            } else {
                _ResultsCheckedCount = 0;
            }
        }

        /// <summary>
        /// Exports the last scan log. It reads the last-scan details and asks for a target file,
        /// then writes the details as XML to a fresh temporary file. The XML is transformed with
        /// `Log.Xsl` into the chosen file, and a success or failure message follows. Cancelling the
        /// dialog skips everything but the cleanup.
        /// </summary>
        public void LoadExportLog() {
            try {
                var logDetails = new List<cLastScanLogDetails>();
                var sfd = new SaveFileDialog();
                sfd.Filter = Resources.SAVE_LOG_FILE_TYPE;
                sfd.Title = cResourceManager.LoadString("IDS_EXPORT_LOG");
                sfd.FileName = Resources.SAVE_LOG_FILE_NAME;

                var logdtl = cGlobal.oScanSettings.ShowLastScanLogDetails();

                logDetails.Add(logdtl);

                if (sfd.ShowDialog(this) == DialogResult.OK) {
                    var tmpLocation = Path.Combine(_oApplicationUtils.getUserAppDataLogPath(), "temp");
                    // The temp folder under the user's log path is created if missing; otherwise
                    // its old files are deleted. Files that cannot be deleted are left in place
                    // without stopping the export.
                    if (!Directory.Exists(tmpLocation)) {
                        Directory.CreateDirectory(tmpLocation);
                    } else {
                        foreach (var filePath in Directory.GetFiles(tmpLocation)) {
                            try {
                                File.Delete(filePath);
                            } catch (Exception) {
                                //Do nothing
                            }
                        }
                    }

                    // A random name from `Path.GetRandomFileName` is given an ".xml" extension in
                    // place of its own.
                    tmpLocation = Path.Combine(tmpLocation,
                                               Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) +
                                               ".xml");

                    // `GenerateFinalLogXML` reports success as a Boolean; only then is the
                    // transform run and the success message shown.
                    if (_oApplicationUtils.GenerateFinalLogXML(ref logDetails, tmpLocation)) {
                        var oStyleSheetLocation =
                                Path.Combine(_oApplicationUtils.getCommonAppDataApplicationPath(),
                                             "Log.Xsl");

                        // The stylesheet is read from the common application data folder, and the
                        // output goes to the path chosen in the dialog.
                        _oApplicationUtils.TransformXML(tmpLocation, oStyleSheetLocation, sfd.FileName);
                        MessageBoxEx.Show(_oFormRef, cResourceManager.LoadString("IDS_SAVE_LOG_SUCCESS"),
                                        cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                        oStyleSheetLocation = null;
                    } else {
                        MessageBoxEx.Show(_oFormRef, cResourceManager.LoadString("IDS_SAVE_LOG_FAIL"),
                                        cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    }

                    tmpLocation = null;
                }

                logDetails.Clear();
                logDetails = null;
            } catch (Exception ex) {
                _oApplicationUtils.WriteToFile(string.Format("{0} - LoadExportLog > {1}", this, ex.Message));
            }
        }

        /// <summary>
        /// Standard disposal: container components are released only when disposing explicitly,
        /// then the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the browser and docks it to fill the whole 758 by 436 control, with scroll bars
        /// and automatic scaling turned off.
        /// </summary>
        private void InitializeComponent() {
            webResult = new cWebBrowser();
            SuspendLayout();



            webResult.Dock = DockStyle.Fill;
            webResult.Location = new Point(0, 0);
            webResult.Margin = new Padding(0);
            webResult.MinimumSize = new Size(20, 20);
            webResult.Name = "webResult";
            webResult.ScrollBarsEnabled = false;
            webResult.Size = new Size(758, 436);
            webResult.TabIndex = 32;
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(webResult);
            Name = "ucResultScreen";
            Size = new Size(758, 436);
            ResumeLayout(false);
        }
    }
}
