/*
 * Drives the scan and clean cycle of the main window. Scan-engine callbacks reset, then build up,
 * per-category counts and threat levels on oScannerUI, and push each finding into the scanner web
 * page through ControlExtensions.UIThread. OnProgressCompleted_NormalScan then merges the engine's
 * results, writes them to a named log, saves the last-scan details and may offer a shutdown or
 * restart. Cleaning starts in CleanSpywares, which checks disk space and registration and may show
 * trial nag forms before it runs bgwCleanSpyware. That worker's DoWork stops monitoring, requests
 * a restore point and cleans the selected items, and RunWorkerCompleted restarts monitors and
 * picks the finish screen. These methods share the oScannerUI counters, m_CurrentLogName and flags
 * on ScanEngine.cGlobal such as b_SCAN_STARTED, bPromptNoramlReboot and tuMQFm2JDV.
 */
using System;
using System.Linq;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using ScanEngine;
using ScanEngine.Utils;
using ScanEngine.Core;
using System.Threading;
using System.ServiceProcess;
using Microsoft.Win32;
using AdvancedSystemProtector;
using AdvancedSystemProtector.Nags;
using Xceed.Compression;
using Xceed.FileSystem;
using ScanEngine.RegistryUtils;
using System.Web;
using System.Security.Permissions;

namespace AdvancedSystemProtector
{
    public partial class frmMain : Form
    {
        #region COMMON INITIALIZATION CODE
        /// <summary>
        /// Refreshes the main window after registration. RegWrite is called first. The rest runs
        /// only for a registered, unexpired product: it hides the time alert, activates the main
        /// application, shows the bundle tab, picks a screen when the app is idle, and optionally
        /// sends activation details. Any exception is written to the log file and not rethrown.
        /// </summary>
        public void RestartApplication()
        {
            try
            {
                string sValue = string.Empty;
                
                ScanEngine.cGlobal.RegWrite(false, ref sValue);

                if (ScanEngine.cGlobal.cRegDetails.IsRegistered && (!ScanEngine.cGlobal.cRegDetails.IsExpired))
                {
                    try
                    {
                        // For the "en" language the web window navigates to a script that closes
                        // it. For other languages only the divTimeAlert element is hidden. Errors
                        // here are swallowed, so activation below still runs.
                        if (ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "en")
                            ControlExtensions.UIThread(webMainWindow, () => { webMainWindow.Navigate("javascript:self.window.close()"); });
                        else
                            webMainWindow.Document.GetElementById("divTimeAlert").Style = "visibility:hidden;";
                    }
                    catch (System.Exception )
                    {
                    }
                    // Run through UIThread so the activation happens on the thread that owns
                    // webMainWindow.
                    ControlExtensions.UIThread(webMainWindow, () => { ActivateMainApplication(); });                    
                    ShowPowerBundleTab();
                    // Screens change only when isAppBusy reports false. If the engine still holds
                    // found items, previous results are reloaded; otherwise screen (1, 1) is
                    // shown.
                    if (!ScanEngine.cGlobal.isAppBusy())
                    {
                        if (oScannerUI.oScanEngine.TotalItemsFound > 0)
                        {
                            LoadLastScanResults();
                        }
                        else
                        {
                            ShowScreen(1, 1);
                        }
                    }

                    // The serial number returned by SendActiviationDetails is not used by this
                    // method.
                    if (ScanEngine.cGlobal.oScanSettings.AutoSendLogs)
                    {
                        cServiceManager oManager = new cServiceManager();
                        string sSerialNumber = string.Empty;
                        oManager.SendActiviationDetails(out sSerialNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::RestartApplication::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Clears the flag that OnScanStarted sets last, then reloads the status panel so it
        /// reflects the stopped scan.
        /// </summary>
        private void OnScanStopped(bool bIsProcessKilled)
        {
            ScanEngine.cGlobal.b_SCAN_STARTED = false;
            oScanStatus.LoadAllDetails();
        }

        /// <summary>
        /// Resets every counter, threat level and result set before a new scan, resets the scanner
        /// page, and only then sets b_SCAN_STARTED. The per-item callbacks below add to these
        /// counters, so without this reset a second scan would add to the first scan's totals.
        /// </summary>
        private void OnScanStarted(bool bIsProcessKilled)
        {
            try
            {
                oUtils.WriteToFile(string.Format("{0}::OnScanStarted Called", this.Name));
                
                //Reset LogName to empty
                m_bStateFlag = false;
                // An empty log name makes OnProgressCompleted_NormalScan build a date-based name
                // for this scan.
                m_CurrentLogName = string.Empty;

                // The chained assignment sets all five category levels to 0. The file, memory and
                // registry callbacks treat 0 as "no level recorded yet" and replace it with the
                // first item's level.
                oScannerUI.WindowsSettingsThreatLevel = oScannerUI.CookieThreatLevel = oScannerUI.FileThreatLevel = oScannerUI.MemoryThreatLevel = oScannerUI.RegistryThreatLevel = 0;
                oScannerUI.TotalWindowsSettingsFound = oScannerUI.TotalCookiesFound = oScannerUI.TotalFilesFound = oScannerUI.TotalMemoryFound = oScannerUI.TotalRegistryFound = 0;
                oScannerUI.TotalItemCount = 0;
                oScannerUI.oScanEngine.FileScanCount = 0;
                
                // DFinalResultList is null-checked before Clear. ResetAllResults then clears the
                // engine's own result sets too.
                if (oScannerUI.oScanEngine.DFinalResultList != null)
                {
                    oScannerUI.oScanEngine.DFinalResultList.Clear();
                }
                oScannerUI.oScanEngine.ResetAllResults();

                // The page functions reset the found-item display, set the six totals to zero and
                // switch the page to its scanning state. dbVersion is written only if the page has
                // that element.
                ControlExtensions.UIThread(oScannerUI.webScaner, () => {
                    oScannerUI.webScaner.Document.InvokeScript("ResetItemsFound");
                    oScannerUI.webScaner.Document.InvokeScript("updateItemsFound", new object[] { 0, 0, 0, 0, 0, 0 });
                    oScannerUI.webScaner.Document.InvokeScript("ScanStarted");
                    if (oScannerUI.webScaner.Document.GetElementById("dbVersion") != null)
                    {
                        oScannerUI.webScaner.Document.GetElementById("dbVersion").SetAttribute("Value", ScanEngine.cGlobal.GetDatabaseVersion());
                    }
                });
                
                // These flags are set after all the resets. If any earlier step throws, the catch
                // logs it and b_SCAN_STARTED keeps its previous value.
                ScanEngine.cGlobal.bPromptNoramlReboot = false;
                // IMPORTANT
                ScanEngine.cGlobal.b_SCAN_STARTED = true;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::OnScanStarted::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Handles one found item of this kind. A non-Skipped item is counted in TotalCookiesFound
        /// and TotalItemCount, its threat level is recorded, and its name, category, details and
        /// the running totals are shown on the page.
        /// </summary>
        private void OnFileScanned(int SeverityLevl, ref ScanEngine.Core.cFoundItems oItem, string sLogName)
        {
            try
            {
                if (oItem.ActionPerformed != cEnums.eActionType.Skipped)
                {
                    oScannerUI.TotalCookiesFound++;
                    oScannerUI.TotalItemCount++;
                }
                // A lambda cannot capture a ref parameter, so the item is copied to a local that
                // the UIThread callback can read.
                ScanEngine.Core.cFoundItems oFoundItem = oItem;
       
                // Unlike the file, memory and registry callbacks, this level is simply
                // overwritten, so CookieThreatLevel ends up with the last item's level.
                oScannerUI.CookieThreatLevel = oFoundItem.ThreatLevel;

                ControlExtensions.UIThread(oScannerUI.webScaner, () =>
                {
                    oScannerUI.webScaner.Document.GetElementById("tb_name").SetAttribute("value", oFoundItem.SpywareName.Trim());
                    // The name is also written through the document of the fourth th element.
                    // GetElementsByTagName("th")[3] needs at least four th elements on the page.
                    oScannerUI.webScaner.Document.GetElementsByTagName("th")[3].Document.GetElementById("tb_name").SetAttribute("value", oFoundItem.SpywareName.Trim());
                    oScannerUI.webScaner.Document.InvokeScript("updateCategory", new[] { oFoundItem.VirusCategory.Trim() });
                    oScannerUI.webScaner.Document.InvokeScript("updateDetails", new[] { oFoundItem.FoundKey.Trim() });
                    oScannerUI.webScaner.Document.InvokeScript("updateItemsFound", new object[] { oScannerUI.TotalFilesFound, oScannerUI.TotalRegistryFound, oScannerUI.TotalCookiesFound, oScannerUI.TotalMemoryFound, oScannerUI.TotalWindowsSettingsFound, oScannerUI.TotalCookiesFound });
				});
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::OnFileScanned::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Handles file findings. Non-Skipped items are counted, but a FilePaths name tracked in
        /// oFoundItemsByName is held back on its first hit and released when a later hit arrives,
        /// so a name seen once is neither counted nor shown.
        /// </summary>
        private void OnItemScanned(int SeverityLevel, ref cFoundItems oItem, ulong Offset)
        {
            try
            {
                // True means this hit is being held back. In that case no threat level is recorded
                // and the page is not updated.
                bool bItemFound = false;
                cFoundItems oFoundItem = oItem;
                if (oFoundItem.ActionPerformed != cEnums.eActionType.Skipped)
                {
                    oScannerUI.TotalFilesFound++;
                    oScannerUI.TotalItemCount++;
                    // Trace for one name: at FoundCount 1 the counters get +1 then -1, so the net
                    // is 0, and IsbSkipped becomes true. At FoundCount 2 with IsbSkipped set, they
                    // get +1 and another +1 for the held hit, and the flag clears. At FoundCount 3
                    // they get +1. After three hits the name has added 3 to the totals.
                    if (oFoundItem.FoundType == cEnums.eDbType.FilePaths && oScannerUI.oScanEngine.oFoundItemsByName.ContainsKey(oFoundItem.SpywareName))
                    {
                        if (oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].FoundCount == 1)
                        {
                            bItemFound = true;
                            oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].IsbSkipped = true;
                            oScannerUI.TotalFilesFound--;
                            oScannerUI.TotalItemCount--;
                        }
                        else if (oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].FoundCount > 1 && oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].IsbSkipped)
                        {
                            oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].IsbSkipped = false;
                            oScannerUI.TotalFilesFound++;
                            oScannerUI.TotalItemCount++;
                        }
                    }
                }
                if (!bItemFound)
                {
                    // Keeps the lowest nonzero level: 0 means none is recorded yet. For example,
                    // levels 3, then 5, then 2 leave FileThreatLevel at 2: 0 becomes 3, 5 is not
                    // lower than 3, and 2 replaces 3.
                    if (oScannerUI.FileThreatLevel > oFoundItem.ThreatLevel || oScannerUI.FileThreatLevel == 0)
                    {
                        oScannerUI.FileThreatLevel = oFoundItem.ThreatLevel;
                    }
                    // After the page update, HomeClient progress is reported with the item's
                    // display value and the running TotalItemCount.
                    ControlExtensions.UIThread(oScannerUI.webScaner, () => { oScannerUI.webScaner.Document.InvokeScript("updateFiles", new[] { oFoundItem.SpywareName.Trim(), oFoundItem.DisplayValue.Trim(), oScannerUI.TotalFilesFound.ToString(), oFoundItem.IsSuspicious.ToString() }); });
                    HomeClientExports.HomeClient.RpcSetProgress_(0, 6, oFoundItem.DisplayValue, string.Empty, oScannerUI.TotalItemCount,0,0);
                }
                // Only the local reference is cleared; the caller's oItem is not affected.
                oFoundItem = null;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::OnItemScanned::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Mirrors OnItemScanned for memory findings. It uses TotalMemoryFound and
        /// MemoryThreatLevel and holds back FilePaths names whose FoundCount is 1 in the same way.
        /// It fills tb_memory_name and calls updateMemory, but reports no HomeClient progress.
        /// </summary>
        private void OnMemoryScanned(int SeverityLevel, ref ScanEngine.Core.cFoundItems oItem, ulong Offset)
        {
            try
            {
                bool bItemFound = false;
                ScanEngine.Core.cFoundItems oFoundItem = oItem;
                if (oFoundItem.ActionPerformed != cEnums.eActionType.Skipped)
                {
                    oScannerUI.TotalMemoryFound++;
                    oScannerUI.TotalItemCount++;
                    // For example, the first hit of a tracked name nets 0 on TotalMemoryFound, and
                    // the second nets +2 because it also counts the held hit.
                    if (oFoundItem.FoundType == cEnums.eDbType.FilePaths && oScannerUI.oScanEngine.oFoundItemsByName.ContainsKey(oFoundItem.SpywareName))
                    {
                        if (oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].FoundCount == 1)
                        {
                            bItemFound = true;
                            oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].IsbSkipped = true;
                            oScannerUI.TotalMemoryFound--;
                            oScannerUI.TotalItemCount--;
                        }
                        else if (oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].FoundCount > 1 && oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].IsbSkipped)
                        {
                            oScannerUI.oScanEngine.oFoundItemsByName[oFoundItem.SpywareName].IsbSkipped = false;
                            oScannerUI.TotalMemoryFound++;
                            oScannerUI.TotalItemCount++;
                        }
                    }
                }
                if (!bItemFound)
                {
                    // Same lowest-nonzero rule as FileThreatLevel: 0 is replaced by any level, and
                    // a nonzero level only by a smaller one.
                    if (oScannerUI.MemoryThreatLevel > oFoundItem.ThreatLevel || oScannerUI.MemoryThreatLevel == 0)
                    {
                        oScannerUI.MemoryThreatLevel = oFoundItem.ThreatLevel;
                    }

                    ControlExtensions.UIThread(oScannerUI.webScaner, () =>
                    {
						oScannerUI.webScaner.Document.GetElementById("tb_memory_name").SetAttribute("value", oFoundItem.SpywareName.Trim());
                        oScannerUI.webScaner.Document.InvokeScript("updateMemory", new[] { oFoundItem.SpywareName.Trim(), oFoundItem.DisplayValue.Trim(), oScannerUI.TotalMemoryFound.ToString(), oFoundItem.IsSuspicious.ToString() });
                    });
                }
                oFoundItem = null;
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::OnMemoryScanned::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Counts non-Skipped registry findings. It keeps the lowest nonzero RegistryThreatLevel,
        /// as the file callback does, and sends the name, display value, registry value, area and
        /// running total to updateRegistry.
        /// </summary>
        private void OnRegItemScanned(int SeverityLevel, ref ScanEngine.Core.cFoundItems oItem, string sLogName)
        {
            try
            {
                if (oItem.ActionPerformed != cEnums.eActionType.Skipped)
                {
                    oScannerUI.TotalRegistryFound++;
                    oScannerUI.TotalItemCount++;
                }
                ScanEngine.Core.cFoundItems oFoundItem = oItem;

                if (oScannerUI.RegistryThreatLevel > oFoundItem.ThreatLevel || oScannerUI.RegistryThreatLevel == 0)
                {
                    oScannerUI.RegistryThreatLevel = oFoundItem.ThreatLevel;
                }
                string scanarea = oFoundItem.FoundArea.ToString();
                // RegistryValueData findings are labelled as Registry, so both areas reach the
                // page under the same name.
                if (oFoundItem.FoundArea == cEnums.eScanArea.RegistryValueData)
                {
                    scanarea = cEnums.eScanArea.Registry.ToString();
                }
                ControlExtensions.UIThread(oScannerUI.webScaner, () =>
                {
                    oScannerUI.webScaner.Document.InvokeScript("updateRegistry", new[] { oFoundItem.SpywareName.Trim(), oFoundItem.DisplayValue.Trim(), oFoundItem.RegistryValue.Trim(), scanarea, oScannerUI.TotalRegistryFound.ToString(), oFoundItem.IsSuspicious.ToString() });
                });

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::OnRegItemScanned::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Counts every reported setting with no Skipped check, and sets WindowsSettingsThreatLevel
        /// to the fixed value 4 rather than taking it from the item.
        /// </summary>
        private void OnWindowsSettingsScanned(int SeverityLevel, ref ScanEngine.RegistryUtils.cRegistryDetails oDetails)
        {
            try
            {
                oScannerUI.TotalWindowsSettingsFound++;
                oScannerUI.TotalItemCount++;
                ScanEngine.RegistryUtils.cRegistryDetails oRegDetails = oDetails;

                oScannerUI.WindowsSettingsThreatLevel = 4;
                // Root key and key path are joined with a backslash: root R and path P are shown
                // as R\P, next to the trimmed value data.
                ControlExtensions.UIThread(oScannerUI.webScaner, () => { oScannerUI.webScaner.Document.InvokeScript("updateWindowSettings", new[] { oRegDetails.RootKey.ToString() + "\\" + oRegDetails.KeyPath.Trim(), oRegDetails.ValueData.Trim(), oScannerUI.TotalWindowsSettingsFound.ToString() }); });
                // Blocks the calling thread for 200 ms after each setting, so each reported
                // setting adds that much to the scan.
                Thread.Sleep(200);
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::OnRegItemScanned::{1}", this.Name, ex.Message));
            }
        }

        private void OnFileScanStarted(cFoundItems oFoundItem)
        {
        }

        private void OnCleanBegin(string sLogFile)
        {
        }

        private void OnSuspectRootKit(string message)
        {
        }

        /// <summary>
        /// Answers an engine question with a Yes/No box titled with the product name, and returns
        /// true only for Yes. If showing the box throws, the message goes to the console rather
        /// than the log file, s_bIsRunning and s_bIsWaiting are cleared, and false is returned, so
        /// a failure counts as No.
        /// </summary>
        public bool oScanEngine_oAskForConfirmationEvent(string sQuestion)
        {
            try
            {
                DialogResult oRes = MessageBoxEx.Show(sQuestion, oUtils.GetProductName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                return oRes == DialogResult.Yes;
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0}::Exception::oScanEngine_oAskForConfirmationEvent::{1}", this.Name, ex.Message);
                s_bIsRunning = false;
                if (s_bIsWaiting)
                {
                    s_bIsWaiting = false;
                }

                return false;
            }
        }
        #endregion

        /// <summary>
        /// Returns false at once when bCleanOptionalItems is off. Otherwise it starts
        /// bgwCleanOptionalItems when at least one optional item is found, and returns whether the
        /// worker was started.
        /// </summary>
        public bool CleanIfOptionalItemsDetected()
        {
            if (!ScanEngine.cGlobal.bCleanOptionalItems)
            {
                return false;
            }

            bool blnResult = false;
            // A group counts when its first item's DisplayValue compares equal to "Start". Every
            // group must hold at least one item, since Value[0] is read.
            int mOptionalItems = oScannerUI.oScanEngine.DFinalResultList.Count(eachFoundItemsByName => eachFoundItemsByName.Value[0].DisplayValue.CompareTo("Start") == 0);
            if (ScanEngine.cGlobal.bCleanOptionalItems && mOptionalItems > 0)
            {
                // RunWorkerAsync throws InvalidOperationException if the worker is still busy, and
                // this method does not catch it.
                bgwCleanOptionalItems.RunWorkerAsync();
                blnResult = true;
            }
            return blnResult;
        }



        /// <summary>
        /// Starts cleaning. It returns if the minimum disk space check fails, and starts
        /// bgwCleanSpyware directly for a registered, unexpired product. Trial or expired products
        /// go through nag forms first, and any exception is logged.
        /// </summary>
        public void CleanSpywares()
        {            
            try
            {
                if (!CheckMinimumDiskSpace(false))
                {
                    return;
                }
                if (!ScanEngine.cGlobal.cRegDetails.IsRegistered || ScanEngine.cGlobal.cRegDetails.IsExpired)
                {
                    cLastScanLogDetails p_CLastScanLogDetails = cGlobal.oScanSettings.ShowLastScanLogDetails();

                    // The before-clean nag is used only when items were found, the trial is not
                    // expired, and the last scan's fixed count is below TrialCleanItemCount. For
                    // example, with a limit of 10 and 4 fixed it is shown; with 10 fixed the
                    // 24-hour nag is used instead.
                    if (oScannerUI.TotalItemCount > 0 && p_CLastScanLogDetails.TotalFixedCount < cGlobal.cRegDetails.TrialCleanItemCount && !cGlobal.cRegDetails.IsExpired)
                    {
                        AdvancedSystemProtector.Nags.frmBeforeCleanNag oBeforeCleanNag = new AdvancedSystemProtector.Nags.frmBeforeCleanNag(oScannerUI.TotalItemCount, p_CLastScanLogDetails.MaxDamageLevel);
                        oBeforeCleanNag.ShowRegistrationForm = false;
                        Progress_Show(oBeforeCleanNag, true);
                        Progress_Close(oBeforeCleanNag);

                        // The nag's flags are read after Progress_Close. A registration request
                        // takes precedence over a Yes answer.
                        if (oBeforeCleanNag.ShowRegistrationForm)
                        {
                            ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem.RegistrationDialog);
                        }
                        else if (oBeforeCleanNag.DialogResult == System.Windows.Forms.DialogResult.Yes)
                        {
                            bgwCleanSpyware.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        AdvancedSystemProtector.Nags.Free24HoursCleanNag oFreeCleanNag = new AdvancedSystemProtector.Nags.Free24HoursCleanNag(oScannerUI.TotalItemCount, p_CLastScanLogDetails.MaxDamageLevel);
                        oFreeCleanNag.StartFreeClean = false;
                        oFreeCleanNag.ShowRegistrationForm = false;
                        Progress_Show(oFreeCleanNag, true);                        
                        Progress_Close(oFreeCleanNag);

                        // The registration request and the free-clean choice are checked
                        // separately, so one nag can lead to both.
                        if (oFreeCleanNag.ShowRegistrationForm)
                        {
                            ofrmHelp_oOpenForm_CloseMe_Event(cEnums.eOpenHelpMenuItem.RegistrationDialog);
                        }

                        if (oFreeCleanNag.StartFreeClean)
                        {
                            // The first free-clean request stamps the current local time in the
                            // same dd-MM-yyyy HH:mm form that ParseDateToTimeInHours parses. Later
                            // requests keep that stamp, so the 24 hours run from the first use.
                            if (ScanEngine.cGlobal.oRegSettings.OneTimeCleanDateTime == null || ScanEngine.cGlobal.oRegSettings.OneTimeCleanDateTime == "") //Set the value the first time, if user clicked on Free 24 hours clean.
                            {
                                const string TIME_INDIA = "dd-MM-yyyy HH:mm";
                                string formattedDate = System.DateTime.Now.ToString(TIME_INDIA);
                                ScanEngine.cGlobal.oRegSettings.OneTimeCleanDateTime = formattedDate;
                            }

                            // For example, 23.5 elapsed hours starts the clean, while 24 or more
                            // shows the after-24-hours nag. A stamp that fails to parse yields 0
                            // hours, so the clean starts.
                            if (ParseDateToTimeInHours() < 24) //If difference between current date and the one-time clean date > 24 hours, don't allow user to start free clean.
                            {
                                bgwCleanSpyware.RunWorkerAsync();
                            }
                            else
                            {
                                AdvancedSystemProtector.Nags.AfterFree24HoursCleanNag oFreeCleanNag24 = new AdvancedSystemProtector.Nags.AfterFree24HoursCleanNag();
                                oFreeCleanNag24.StartFreeClean = false;
                                Progress_Show(oFreeCleanNag24, true);
                                Progress_Close(oFreeCleanNag24);
                            }
                        }
                    }
                }
                else
                {
                    bgwCleanSpyware.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::CleanSpywares::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Returns the hours elapsed since OneTimeCleanDateTime, or 0 when the value is empty, null
        /// or unparsable. The current time is formatted and parsed back at minute precision, so a
        /// stamp of 10:15 checked at 12:45:50 gives 2.5 hours.
        /// </summary>
        public static double ParseDateToTimeInHours()
        {
            //To get the difference in hours between current date and the one-time clean date
            double timeDiffinHours = 0.0;
            try
            {
                if (ScanEngine.cGlobal.oRegSettings.OneTimeCleanDateTime == "" || ScanEngine.cGlobal.oRegSettings.OneTimeCleanDateTime == null)
                {
                    return timeDiffinHours;
                }
                CultureInfo culInfo = new CultureInfo("es-ES");
                var dateFormat = "dd-MM-yyyy HH:mm";
                DateTime dt = DateTime.ParseExact(ScanEngine.cGlobal.oRegSettings.OneTimeCleanDateTime, dateFormat, culInfo.DateTimeFormat);
                DateTime currentDateTime = DateTime.ParseExact(System.DateTime.Now.ToString(dateFormat), dateFormat, CultureInfo.InvariantCulture);
                TimeSpan difference = currentDateTime - dt;
                timeDiffinHours = difference.TotalHours;                
            }
            catch (Exception)
            {
            }
            return timeDiffinHours;
        }      

        /// <summary>
        /// Shows the finish screen on oFinishUI's thread. Application.DoEvents then processes
        /// pending window messages so the screen is drawn before the caller continues.
        /// </summary>
        public void ShowFinshScreen()
        {
            try
            {
                ControlExtensions.UIThread(oFinishUI, () => {
                        oFinishUI.ShowFinishScreen();
                });
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::ShowFinshScreen::{1}", this.Name, ex.Message));
            }
        }


        /// <summary>
        /// Switches to screen (2, 2) and shows the cleaned finish screen. Within the same UI call,
        /// it stores the current virus and maldoc database versions in oRegSettings.
        /// </summary>
        public void ShowFinshCleanedScreen()
        {
            try
            {
                ShowScreen(2, 2);
                ControlExtensions.UIThread(oFinishUI, () =>
                {
                    oFinishUI.ShowCleanedFinshScreen();
                    //Ensure to set the VirusDBVersion on successful completion of (Either) quick\standard\deep scan
                    ScanEngine.cGlobal.oRegSettings.VirusDBVersion = ScanEngine.cGlobal.GetVirusDBVersion().ToString();
                    ScanEngine.cGlobal.oRegSettings.MaldocDBVersion = ScanEngine.cGlobal.GetMalDocDBVersion().ToString();
                });
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::ShowFinshCleanedScreen::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Shows the restore-point message and one progress step on the cleaner panel. A restore
        /// point is then requested only if cSysRestore reports that one is needed and that system
        /// restore is available. Exceptions are logged.
        /// </summary>
        public void CreateRestorePoint()
        {
            try
            {
                ControlExtensions.UIThread(oCleanerUI.clblCleanItem, () => { oCleanerUI.clblCleanItem.Text = cGlobal.GetLangValue("Creating_System_Restore_Point!"); });
                // The title shows a fixed (100%) while the restore point is being created.
                ControlExtensions.UIThread(oCleanerUI.clblCleanTitle, () => { oCleanerUI.clblCleanTitle.Text = "(" + Convert.ToInt32(100).ToString() + "%)"; });

                // The bar is reset to 0, stepped once and refreshed, each in its own UIThread
                // call.
                ControlExtensions.UIThread(oCleanerUI.prgBarClean, () => { oCleanerUI.prgBarClean.Position = 0; });
                ControlExtensions.UIThread(oCleanerUI.prgBarClean, () => { oCleanerUI.prgBarClean.PerformStep(); });
                ControlExtensions.UIThread(oCleanerUI.prgBarClean, () => { oCleanerUI.prgBarClean.Refresh(); });

                if (cSysRestore.NeedSystemRestorePoint())
                {
                    long lResult = 0;
                    if (cSysRestore.SysRestoreAvailable())
                    {
                        cSysRestore.StartRestore(cGlobal.GetProductNameFromDesc(), cSysRestore.RestoreType.ApplicationInstall, out lResult);
                    }
                }

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::CleanSpywares::{1}", this.Name, ex.Message));
            }
        }

        /// <summary>
        /// Runs on the background worker, in this order: it stops file and registry monitoring,
        /// disables controls, runs the host shield handler and FMonOnOff on the form's thread,
        /// requests a restore point, and then calls CleanSelected. Monitoring comes back in
        /// RunWorkerCompleted from the saved shield settings.
        /// </summary>
        private void BackgroundWorker_Cleanspyware_DoWork(object sender, DoWorkEventArgs e)
        {

            try
            {
                // OnProgressCompleted_NormalScan offers a shutdown only while this flag is false.
                ScanEngine.cGlobal.tuMQFm2JDV = false;
                oShieldsUI.StopFileMon();
                oShieldsUI.StopRegistryMonitor(true);
                DiableEnableControls(true, 2);
                ControlExtensions.UIThread(this, () =>
                {
                    oShieldsUI.btnHostShield_enable_Click(null, null);
                    FMonOnOff();
                });
                CreateRestorePoint();
                // Exceptions are caught and logged here, so RunWorkerCompleted receives no Error
                // from this work.
                ControlExtensions.UIThread(oScannerUI, () => { oScannerUI.CleanSelected(); });// cleans the spyware

            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::BackgroundWorker_Cleanspyware_DoWork::{1}", this.Name, ex.Message));
            }
        }
        /// <summary>
        /// Reloads shield settings, restarts the file monitor if the host shield is enabled and the
        /// IE home monitor if that scan is enabled, and re-enables controls. It then chooses the
        /// screen shown after cleaning.
        /// </summary>
        private void BackgroundWorker_Cleanspyware_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                ScanEngine.cGlobal.oScanSettings.GetShieldSettings();
                if (ScanEngine.cGlobal.oScanSettings.HostShieldEnabled)
                {
                    oShieldsUI.InitFileMon();

                }
                if (ScanEngine.cGlobal.oScanSettings.IEHomeScanEnabled)
                {
                    oShieldsUI.InitIEHomeMonitor();
                }
                DiableEnableControls(false, 2);

                // For English, or for a registered and unexpired product, remaining items reload
                // the results and none left shows the cleaned screen. Settings are then saved and
                // HomeClient is sent the update-strings state.
                if (ScanEngine.cGlobal.oScanSettings.CurrentLangSettings.NameAbbv.ToString() == "en")
                {
                    if (oScannerUI.TotalItemCount > 0)
                    {
                        LoadLastScanResults();
                    }
                    else
                    {
                        ShowFinshCleanedScreen();
                    }
                    ScanEngine.cGlobal.oRegSettings.SaveSettings();
                    HomeClientExports.HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_UPDATE_STRINGS, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);   
                }
                else if (ScanEngine.cGlobal.cRegDetails.IsRegistered && (!ScanEngine.cGlobal.cRegDetails.IsExpired))
                {                        
                    if (oScannerUI.TotalItemCount > 0)
                    {
                        LoadLastScanResults();
                    }
                    else
                    {
                        ShowFinshCleanedScreen();
                    }
                    ScanEngine.cGlobal.oRegSettings.SaveSettings();
                    HomeClientExports.HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_UPDATE_STRINGS, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                }
                else
                {
                    // Otherwise, remaining items show the finish screen without saving settings or
                    // notifying HomeClient. With none left, the cleaned screen, save and notify
                    // steps run as above.
                    if (oScannerUI.TotalItemCount > 0)
                    {
                        ShowFinshScreen();
                    }
                    else
                    {
                        if (oScannerUI.TotalItemCount > 0)
                        {
                            LoadLastScanResults();
                        }
                        else
                        {
                            ShowFinshCleanedScreen();
                        }
                        ScanEngine.cGlobal.oRegSettings.SaveSettings();
                        HomeClientExports.HomeClient.RpcSetStateInfo_(0, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_UPDATE_STRINGS, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                    }
                }

             }
            catch (Exception ex)
            {
                oUtils.WriteToFile(string.Format("{0}::Exception::BackgroundWorker_Cleanspyware_RunWorkerCompleted::{1}", this.Name, ex.Message));
            }
        }
        #region Serialization
        /// <summary>
        /// Passes the engine's progress args straight on to oSerializationCompleted.
        /// </summary>
        private void SerializationCompleted(ScanEngine.Core.cProgressArgs oArg)
        {
            oSerializationCompleted(oArg);
        }

        #endregion
        #region SET COUNTS
        /// <summary>
        /// Ends a normal scan. It merges results and sets counts, writes the results to an XML log
        /// under m_CurrentLogName, and saves the last-scan details. It then offers at most one
        /// prompt, shutdown or restart, before updating the UI.
        /// </summary>
        private void OnProgressCompleted_NormalScan(bool bResult)
        {
            // The engine keeps what it found in its result sets until LoadResults merges them
            // into DFinalResultList, which everything below reads.
            oScannerUI.oScanEngine.LoadResults();
            SetAllCounts();
            // Adds up item counts across all groups, so groups of 3 and 1 give 4. This figure is
            // saved alongside TotalItemCount, which the callbacks maintain separately.
            int spywareItems = oScannerUI.oScanEngine.DFinalResultList.Sum(eachFoundItemsByName => eachFoundItemsByName.Value.Count);
            // OnScanStarted empties the name. If nothing has set it since, it becomes "Scan_"
            // followed by the current date in dd-MMM-yyyy form.
            if (String.IsNullOrEmpty(m_CurrentLogName))
            {
                m_CurrentLogName = "Scan_" + DateTime.Now.ToString("dd-MMM-yyyy");
            }
            oSerializer.SerializeToXML(oScannerUI.oScanEngine.DFinalResultList, m_CurrentLogName);
            // The threat level is saved as 0 when TotalItemCount is 0; otherwise TotalThreatLevel
            // is saved.
            cGlobal.oScanSettings.SaveLastScanLogDetails(m_CurrentLogName, oScannerUI.TotalItemCount, spywareItems, true,
                          (oScannerUI.TotalItemCount > 0) ? oScannerUI.TotalThreatLevel : 0, oScannerUI.oScanEngine.FileScanCount, oScannerUI.TimeElapsed);

            // Shutdown is offered only when bShutdownAfterScan is set and tuMQFm2JDV is false.
            // Otherwise a restart is offered if bPromptNoramlReboot was set during the scan.
            if (cGlobal.bShutdownAfterScan && !ScanEngine.cGlobal.tuMQFm2JDV) //Shutting down system after scanning is completed
            {
                // Cancel is the starting value, so any answer other than Yes takes the decline
                // path.
                DialogResult ShutdownResult = DialogResult.Cancel;
                ControlExtensions.UIThread(this, () => {
                    MessageBoxEx msginfo = new MessageBoxEx(string.Format(cGlobal.GetLangValue("Rentetec_Would_you_Like_To_Shut_Down_System"), cGlobal.cTitle), cGlobal.cTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    ShutdownResult = MessageBoxEx.Show(msginfo);
                });
                if (ShutdownResult == System.Windows.Forms.DialogResult.Yes)
                {
                    oUtils.WriteToFile("Log_Shutdown_System_Automatically");
                    oUtils.SystemShutDown(6);
                }
                else
                {
                    // Declining clears the flag, so later scans do not ask again until it is set
                    // again.
                    cGlobal.bShutdownAfterScan = false;
                }

            }
            else if (cGlobal.bPromptNoramlReboot)
            {
                DialogResult result = DialogResult.Cancel;
                ControlExtensions.UIThread(this, () => {
                    MessageBoxEx msginfo = new MessageBoxEx(string.Format(cGlobal.GetLangValue("Rentetec_Would_you_Like_To_Restart_System"), cGlobal.cTitle), cGlobal.cTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    result = MessageBoxEx.Show(msginfo);
                });
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    oUtils.WriteToFile("Log_Restart_System_Automatically");
                    oUtils.SystemShutDown(4);
                }
                else
                {
                    // OnScanStarted also clears this flag, so a restart is offered only when
                    // something sets it during the scan.
                    cGlobal.bPromptNoramlReboot = false;
                }
            }
            // UpdateUI receives the scan result after any prompt has been answered.
            UpdateUI("Scan_Completed", bResult);

        }
        #endregion

    }
}
