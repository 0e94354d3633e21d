/*
 * Copies the scan-related controls of the settings control into the shared cGlobal.oScanParams
 * object and persists them through cGlobal.oScanSettings. It also keeps an exclusion list in step
 * with the scan engine's ignore list and copies a Windows Task Scheduler trigger into local
 * storage through pSQliteFunction. Every handler casts Parent to frmMain to reach oScannerUI and
 * its oScanEngine, so the control must sit directly inside frmMain. SaveScanSettings is the common
 * sink for the apply button, the save button and the checkbox handler.
 * SaveScheduleFromTaskScheduler calls DisplayPresentSchedules to find the task's trigger, turns
 * that trigger into day flags and a day mask, stores them, and then calls LoadSettings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32.TaskScheduler;
using ScanEngine;
using ScanEngine.Core;

namespace AdvancedSystemProtector.UserControls
{
    public partial class ucSettings : UserControl
    {
        /// <summary>
        /// Copies the five scan-area checkboxes and the chosen scan-type radio button into
        /// cGlobal.oScanParams, rebuilds its custom item list from lvCSFDList, and then persists
        /// everything. Exceptions are logged through pUtils.WriteToFile and are not rethrown, so
        /// callers cannot tell whether the save failed.
        /// </summary>
        public void SaveScanSettings()
        {
            try
            {
                cGlobal.oScanParams.ScanFileSystem = cCbxCSScanFileSystem.Checked;
                cGlobal.oScanParams.ScanMemory = cCbxCSScanMemory.Checked;
                cGlobal.oScanParams.ScanRegistry = cCbxCSScanRegistry.Checked;
                cGlobal.oScanParams.ScanCookies = cCbxCSScanCookies.Checked;
                cGlobal.oScanParams.ScanWindowsSettings = cCbxCSScanWindowsSettings.Checked;
                // The radio buttons are tested in the order custom, deep, quick; if none of them
                // is checked, DeepScan is used.
                if (cRbScanCustom.Checked)
                    cGlobal.oScanParams.ScanType = cEnums.eScanType.CustomScan;
                else if (cRbScanDeep.Checked)
                    cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                else if (cRbScanQuick.Checked)
                    cGlobal.oScanParams.ScanType = cEnums.eScanType.QuickScan;
                else cGlobal.oScanParams.ScanType = cEnums.eScanType.DeepScan;
                // The list is cleared first so that repeated saves do not pile up duplicate
                // entries. Each entry pairs an item's text with 1 if it is checked or 0 if not, so
                // a checked item "C:\" becomes ("C:\", 1).
                cGlobal.oScanParams.CustomScanItems.Clear();
                for (int i = 0; i < lvCSFDList.Items.Count; i++)
                {
                    // Convert.ToInt32 on a bool gives 1 for true and 0 for false, which is where
                    // the 1/0 flag in each pair comes from.
                    cGlobal.oScanParams.CustomScanItems.Add(new KeyValuePair<string, int>(lvCSFDList.Items[i].ToString(), 
                        Convert.ToInt32(lvCSFDList.GetItemChecked(i))));
                }
                // cScanDrives gets the same pairs only when the type is DeepScan. Under any other
                // type it keeps whatever it held from an earlier deep-scan save.
                if (cGlobal.oScanParams.ScanType == ScanEngine.Core.cEnums.eScanType.DeepScan)
                {
                    cScanDrives.Clear();
                    for (int i = 0; i < lvCSFDList.Items.Count; i++)
                    {
                        cScanDrives.Add(new KeyValuePair<string, int>(lvCSFDList.Items[i].ToString(),
                            Convert.ToInt32(lvCSFDList.GetItemChecked(i))));
                    }
                }
                // Persisting happens only after oScanParams has been fully updated, so the stored
                // settings match the current state of the controls.
                cGlobal.oScanSettings.SaveCustomScanSettings();

            }
            catch (Exception ex)
            {
                // The logged message is formatted with this control and the exception text as its
                // arguments.
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1842115455 << 6 ^ -1930024072), this, ex.Message));
            }
        }
        /// <summary>
        /// The save button for custom items refuses to save when no item in lvCSFDList is checked
        /// and shows a message instead. Otherwise it delegates to SaveScanSettings.
        /// </summary>
        private void cBtnCustomScanSettingsSave_Click(object sender, EventArgs e)
        {

            try
            {
                //if no custom scan items are selected
                if (lvCSFDList.CheckedItems.Count == 0)
                {
                    System.Windows.Forms.MessageBoxEx.Show(this,
                        cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1827440976 + 162198585) ^ -1666543905)), cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                else
                {
                    SaveScanSettings();

                }
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1507026992 ^ -1878390027 ^ 909350489), this, ex.Message));
            }
        }
        /// <summary>
        /// Settings are saved before any check runs, so they stay stored even when a check below
        /// stops the scan from starting. When every check passes, the handler marks oScannerUI to
        /// use the custom settings and opens the scanner through frmMain.ShowScanner(false).
        /// </summary>
        private void btnApplyScanSettings_Click(object sender, EventArgs e)
        {
            try
            {
                SaveScanSettings();

                // A custom scan with all five scan areas unchecked has nothing to scan, so it is
                // rejected with a message and the scanner is not opened.
                if (cRbScanCustom.Checked && !cCbxCSScanWindowsSettings.Checked && !cCbxCSScanFileSystem.Checked && !cCbxCSScanRegistry.Checked && !cCbxCSScanMemory.Checked && !cCbxCSScanCookies.Checked)
                {
                    System.Windows.Forms.MessageBoxEx.Show(this,
                        cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(805409425 ^ 806656323)), cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                    return;
                }
                // For a custom or deep scan that includes the file system, at least one entry in
                // lvCSFDList must be checked. An empty list also fails this test.
                if (cRbScanCustom.Checked || cRbScanDeep.Checked)
                {
                    if (cCbxCSScanFileSystem.Checked)
                    {
                        if (lvCSFDList.Items.Count == 0 || lvCSFDList.CheckedItems.Count == 0)
                        {
                            System.Windows.Forms.MessageBoxEx.Show(this,
                                cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(43761416 ^ 42906370)), cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                            return;
                        }
                    }
                }

                ((frmMain)(this.Parent)).oScannerUI.UseCustomScanSettings = true;
                ((frmMain)(this.Parent)).ShowScanner(false);
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-1984211433 ^ 1985062316), this, ex.Message));
            }
        }

        /// <summary>
        /// This is the shared handler for the scan-area checkboxes. Unchecking one while the custom
        /// type is not selected switches to the custom type and runs rbCustomScan_Click with the
        /// same arguments, so a reduced set of areas is only ever saved under CustomScan. Every
        /// change, whether checking or unchecking, ends in SaveScanSettings, so toggles persist at
        /// once.
        /// </summary>
        private void ScanSetting_CheckedChanged(object sender, EventArgs e)
        {
            // Precondition: the sender must be a CheckBox, because it is cast with as and then
            // read directly, and this handler has no try/catch.
            if (!(sender as System.Windows.Forms.CheckBox).Checked && !cRbScanCustom.Checked)
            {
                cRbScanCustom.Checked = true;
                rbCustomScan_Click(sender, e);
            }
            SaveScanSettings();
        }

        /// <summary>
        /// Adds a folder to the exclusions. The chosen path is first checked by
        /// CheckForExistingParentPath against the engine's folder ignore list and then against the
        /// entries of lvCSFDList, with extra true, true arguments for the second check. If either
        /// check returns true, the handler returns without adding anything.
        /// </summary>
        private void btnAddFolderToList_Click(object sender, EventArgs e)
        {
            try
            {
                // b receives AddToIgnoreList's out flag. False leads to a refresh of the exclusion
                // list, and true shows a message instead.
                bool b = false;

                FolderBrowserDialog dlgSelectFolder = new FolderBrowserDialog();
                if (dlgSelectFolder.ShowDialog() == DialogResult.OK)
                {
                    if (((frmMain)(this.Parent)).CheckForExistingParentPath(dlgSelectFolder.SelectedPath
                        , ((frmMain)(this.Parent)).oScannerUI.oScanEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Folder), false))
                        return;
                    // Cast<string> requires every item in lvCSFDList to be a string; any other
                    // item type throws InvalidCastException, which ends up in the catch and is
                    // logged.
                    if (((frmMain)(this.Parent)).CheckForExistingParentPath(dlgSelectFolder.SelectedPath
                        , lvCSFDList.Items.Cast<string>().ToList(),true,true))
                        return;
                    ((frmMain)(this.Parent)).oScannerUI.oScanEngine.AddToIgnoreList(dlgSelectFolder.SelectedPath, cEnums.eIgnoreListType.Folder, true, out b);
                    if (!b)
                    {
                        RefillExclusionList();
                    }
                    else System.Windows.Forms.MessageBoxEx.Show(this,
                            cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(930900217 ^ 929567243)), cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);


                }
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-557372789 << 3 ^ -164865854), this, ex.Message));
            }
        }

        /// <summary>
        /// Adds a single file to the exclusions with the Files type. Unlike the folder handler, it
        /// runs no parent-path checks and relies only on the out flag from AddToIgnoreList.
        /// </summary>
        private void btnAdfileToList_Click(object sender, EventArgs e)
        {
            try
            {
                // As in the folder handler, false from AddToIgnoreList means the list is refreshed
                // and true means a message is shown.
                bool b = false;
                OpenFileDialog dlgSelectFile = new OpenFileDialog();
                if (dlgSelectFile.ShowDialog() == DialogResult.OK)
                {
                    ((frmMain)(this.Parent)).oScannerUI.oScanEngine.AddToIgnoreList(dlgSelectFile.FileName, cEnums.eIgnoreListType.Files, true, out b);
                    if (!b)
                    {
                        RefillExclusionList();
                    }
                    else System.Windows.Forms.MessageBoxEx.Show(this,
                            cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(1095082612)) ^ -1095882882)), cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                }
                dlgSelectFile.Dispose();
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1998743332 ^ 2000120782), this, ex.Message));
            }
        }
        /// <summary>
        /// Deletes the checked exclusions after a Yes/No confirmation. It removes them from the
        /// engine's ignore list with type Any, removes the same strings from lvCSFDList, and
        /// rebuilds the list from the engine. When nothing is checked, a message is shown instead.
        /// </summary>
        private void cBtnExcDelete_Click(object sender, EventArgs e)
        {
            try
            {
                lvExclusions.Items.Cast<string>().ToArray().All(a => a != cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1650165295)));
                if (lvExclusions.CheckedItems.Count > 0)
                {
                    if (DialogResult.Yes == System.Windows.Forms.MessageBoxEx.Show(this,
                        cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-285587066 ^ -286347972))
                        , cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question))
                    {
                        ((frmMain)(this.Parent)).oScannerUI.oScanEngine.RemoveFromIgnoreList(lvExclusions.CheckedItems.Cast<string>().ToArray(), cEnums.eIgnoreListType.Any);

                        // Removing from lvCSFDList while looping over lvExclusions.CheckedItems is
                        // allowed because they are different collections. A string that lvCSFDList
                        // does not hold is simply not found, and Remove changes nothing.
                        foreach (string item in lvExclusions.CheckedItems)
                        {
                            lvCSFDList.Items.Remove(item);

                        }
                        // The list is rebuilt from the engine rather than edited in place, so it
                        // shows exactly what the ignore list still holds after the removal.
                        RefillExclusionList();
                    }
                }
                else System.Windows.Forms.MessageBoxEx.Show(this,
    cResourceManager.LoadString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1842115455 << 6 ^ -1929919370)), cGlobal.GetProductNameFromDesc(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }

            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-647640398 ^ -646894554), this, ex.Message));
            }
        }

        /// <summary>
        /// Rebuilds lvExclusions from the engine's ignore list, folders first and then files. Every
        /// entry starts checked, so pressing delete without unchecking anything removes them all.
        /// </summary>
        public void RefillExclusionList()
        {
            try
            {
                lvExclusions.Items.Clear();
                lvExclusions.Items.AddRange(((frmMain)(this.Parent)).oScannerUI.oScanEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Folder).ToArray());
                lvExclusions.Items.AddRange(((frmMain)(this.Parent)).oScannerUI.oScanEngine.GetFromIgnoreList(cEnums.eIgnoreListType.Files).ToArray());
                // Each entry is checked here so the delete handler, which works only on
                // CheckedItems, sees all of them by default.
                for (int i = 0; i < lvExclusions.Items.Count; i++)
                {
                    lvExclusions.SetItemChecked(i, true);
                }
                // The delete button is usable only while the list has at least one entry.
                cBtnExcDelete.Enabled = lvExclusions.Items.Count > 0;
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1978374031 + -1302963062) ^ 1014900705), this, ex.Message));
            }

        }
        /// <summary>
        /// Turns the schedule radio buttons and checkboxes into integers and stores them through
        /// pSQliteFunction after opening a connection under the app-data path. The string sent to
        /// deleteData is built from stored fragments with the values and dtInput placed between
        /// them.
        /// </summary>
        void StoreSchedule(int iDaysOfWeek, DateTime dtInput)
        {
            try
            {
                pSQliteFunction.CreateConnection(pUtils.getAppDataApplicationPath(),
                    XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1340058096 ^ -1338680538), false, true);
                // Mapping: Never gives 0, Once 1, Daily 2, Weekly 3, and any other state 4. For
                // example, with Weekly checked iScanType is 3.
                int iScanType = 0;
                if (cRbSchNever.Checked)
                    iScanType = 0;
                else if (cRbSchOnce.Checked)
                    iScanType = 1;
                else if (cRbSchDaily.Checked)
                    iScanType = 2;
                else if (cRbSchWeekly.Checked)
                    iScanType = 3;
                else iScanType = 4;
                // Each checkbox becomes 1 when checked and 0 otherwise, and each value goes into
                // the built string in the order shown below.
                int iCleanVirusOption = cCbxSchMonday.Checked ? 1 : 0;
                int iRecycleOption = cCbxSchTuesday.Checked ? 1 : 0;
                int iMessageAlert = cCbxSchWednesday.Checked ? 1 : 0;
                int iShutdownSystem = cCbxSchThursday.Checked ? 1 : 0;
                int iSendEmailOption = cCbxSchFriday.Checked ? 1 : 0;
                int iCloseOption = cCbxSchSaturday.Checked ? 1 : 0;
                int iCleanVirus = cCbxSchSunday.Checked ? 1 : 0;
                int iQuarantine = cCbxSchQuarantine.Checked ? 1 : 0;
                // When the first table is missing, deleteData runs another stored string. The
                // existence check that follows runs after that call, so it sees whatever that
                // string did.
                if (!pSQliteFunction.doesTableExist(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-508358283 ^ 509207514)))
                {
                    string rows = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(778145615 ^ 779387429);
                    pSQliteFunction.deleteData(rows);
                }
                if (pSQliteFunction.doesTableExist(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-647876804 ^ 646503827)))
                {
                    // Once the table exists, this first deleteData call always runs. The second,
                    // built from the values, runs only for a non-zero type, so choosing Never (0)
                    // leaves only the effect of the first.
                    pSQliteFunction.deleteData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(1737884684)) ^ -1736643708));
                    if (iScanType != 0)
                        pSQliteFunction.deleteData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-441003898 ^ -442253276) + iScanType
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(214400624 ^ 214398084) + iCleanVirusOption
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-1984211433 ^ 1984209692) + iRecycleOption
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(778145615 ^ 778143163) + iMessageAlert
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-2076650038 ^ 2065001148 ^ -13781630) + iShutdownSystem
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(930900217 ^ 930898445) + iSendEmailOption
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1255836116 ^ -1255834408) + iCloseOption
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-(-1390859064) ^ 1390860748) + iCleanVirus
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-655825134 ^ 655823385) + iDaysOfWeek
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-324863383 ^ -324865891) + iQuarantine
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(208308073 + -318151294 ^ -110691039)
                            + dtInput.ToString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-(2037788492) ^ -2036547226))
                            + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1341724986 << 6 ^ 28091276));
                }
            }

            catch (Exception ex)
            {
                // This log call is formatted with the exception text alone and does not pass the
                // control, unlike the handlers above.
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-633246214)) ^ 631996434), ex.Message));
            }
        }
        /// <summary>
        /// Reads the program's own scheduled task and stores its trigger as a type number, seven
        /// weekday flags, a weekday bitmask, a deep-scan flag and the start time. When no matching
        /// task is found, it runs a clearing command instead. Both paths end in LoadSettings, which
        /// an exception skips, because the catch only logs.
        /// </summary>
        public void SaveScheduleFromTaskScheduler()
        {
            try
            {
                int iDaysOfWeeks = 0;
                // dtInput keeps its default value when no trigger is found, but it is used only in
                // the branch where a trigger exists.
                DateTime dtInput = new DateTime();
                cEnums.eScanType oScanType = cEnums.eScanType.None;
                // oScanType is passed by reference, and DisplayPresentSchedules sets it from the
                // text of the task's first action.
                Trigger trigger = DisplayPresentSchedules(ref oScanType);
                if (trigger != null)
                {
                    pSQliteFunction.CreateConnection(pUtils.getAppDataApplicationPath(),
                    XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1084490941 >> 1 ^ 541527912), false, true);
                    int iSunday = 0, iMonday = 0, iTues = 0, iWed = 0, iThurs = 0, iFri = 0, iSat = 0, iTriggerType = 0;
                    // The trigger type is stored as its numeric enum value. The record built from
                    // the values is written only when that number is non-zero.
                    iTriggerType = (int)trigger.TriggerType;
                    dtInput = trigger.StartBoundary;
                    // For daily or one-time triggers, only the weekday of the start boundary is
                    // flagged, and iDaysOfWeeks stays 0. For example, a start on a Wednesday sets
                    // iWed to 1 and leaves the other six flags at 0.
                    if (trigger.TriggerType == TaskTriggerType.Daily || trigger.TriggerType == 
                        TaskTriggerType.Time)
                    {
                        switch (dtInput.DayOfWeek)
                        {
                            case DayOfWeek.Friday:
                                {
                                    iFri = 1;
                                    break;
                                }
                            case DayOfWeek.Monday:
                                {
                                    iMonday = 1;
                                    break;
                                }
                            case DayOfWeek.Saturday:
                                {
                                    iSat = 1;
                                    break;
                                }
                            case DayOfWeek.Sunday:
                                {
                                    iSunday = 1;
                                    break;
                                }
                            case DayOfWeek.Thursday:
                                {
                                    iThurs = 1;
                                    break;
                                }
                            case DayOfWeek.Tuesday:
                                {
                                    iTues = 1;
                                    break;
                                }
                            case DayOfWeek.Wednesday:
                                {
                                    iWed = 1;
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Every other trigger type is treated as weekly. If the trigger is not a
                        // WeeklyTrigger, the as-cast yields null and reading DaysOfWeek throws, so
                        // the catch logs it and nothing is stored.
                        string oDaysOfTheWeek = (trigger as WeeklyTrigger).DaysOfWeek.ToString();
                        // When the day string equals this stored string, all seven flags are set
                        // to 1, and so is iDaysOfWeeks.
                        if (oDaysOfTheWeek.Equals(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(2037788492)) ^ -2036546944)))
                        {
                            iSunday = iMonday = iTues = iWed = iThurs = iFri = iSat = iDaysOfWeeks = 1;
                        }
                        else
                        {
                            // Otherwise a bitmask is built: Sunday 1, Monday 2, Tuesday 4,
                            // Wednesday 8, Thursday 16, Friday 32, Saturday 64. The flags enum's
                            // ToString lists the set names, so "Monday, Wednesday, Friday" matches
                            // three tests and gives 2 + 8 + 32 = 42.
                            if (oDaysOfTheWeek.Contains(DaysOfTheWeek.Monday.ToString()))
                                iDaysOfWeeks += 2;
                            if (oDaysOfTheWeek.Contains(DaysOfTheWeek.Tuesday.ToString()))
                                iDaysOfWeeks += 4;
                            if (oDaysOfTheWeek.Contains(DaysOfTheWeek.Wednesday.ToString()))
                                iDaysOfWeeks += 8;
                            if (oDaysOfTheWeek.Contains(DaysOfTheWeek.Thursday.ToString()))
                                iDaysOfWeeks += 16;
                            if (oDaysOfTheWeek.Contains(DaysOfTheWeek.Friday.ToString()))
                                iDaysOfWeeks += 32;
                            if (oDaysOfTheWeek.Contains(DaysOfTheWeek.Saturday.ToString()))
                                iDaysOfWeeks += 64;
                            if (oDaysOfTheWeek.Contains(DaysOfTheWeek.Sunday.ToString()))
                                iDaysOfWeeks++;



                            // The per-day flags come from the same substring tests. For the
                            // example above, iMonday, iWed and iFri are 1 and the rest are 0.
                            iMonday = Convert.ToInt32(oDaysOfTheWeek.Contains(DaysOfTheWeek.Monday.ToString()));
                            iTues = Convert.ToInt32(oDaysOfTheWeek.Contains(DaysOfTheWeek.Tuesday.ToString()));
                            iWed = Convert.ToInt32(oDaysOfTheWeek.Contains(DaysOfTheWeek.Wednesday.ToString()));
                            iThurs = Convert.ToInt32(oDaysOfTheWeek.Contains(DaysOfTheWeek.Thursday.ToString()));
                            iFri = Convert.ToInt32(oDaysOfTheWeek.Contains(DaysOfTheWeek.Friday.ToString()));
                            iSat = Convert.ToInt32(oDaysOfTheWeek.Contains(DaysOfTheWeek.Saturday.ToString()));
                            iSunday = Convert.ToInt32(oDaysOfTheWeek.Contains(DaysOfTheWeek.Sunday.ToString()));
                        }
                    }

                    // set it this way, so fastly accesible in the schedule doer
                    int iDeepScan = Convert.ToInt32(oScanType == cEnums.eScanType.DeepScan);
                    // As in StoreSchedule, when this table is missing deleteData runs another
                    // stored string before the existence check that follows.
                    if (!pSQliteFunction.doesTableExist(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~1239242612 ^ -1237867045)))
                    {
                        string rows = XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(3428928 ^ 2187050);
                        pSQliteFunction.deleteData(rows);
                    }
                    // When the table exists, the first deleteData call always runs. The record
                    // with the trigger values is added only for a non-zero trigger type.
                    if (pSQliteFunction.doesTableExist(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1507026992 ^ -1878390027 ^ 909348981)))
                    {
                        pSQliteFunction.deleteData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1734293339 >> 6 ^ -25717934));
                        // The values go in a fixed order: trigger type, Monday through Sunday
                        // flags, day mask, deep-scan flag, then the start time formatted with a
                        // stored format string.
                        if (iTriggerType != 0)
                            pSQliteFunction.deleteData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~2115189895 ^ -2114333734) + iTriggerType
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1238742306 + 537940473 ^ 1776684527) + iMonday
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1262551795 ^ 1262553095) + iTues
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1005312157 >> 3 ^ 125661671) + iWed
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(2012977717 ^ 2012975297) + iThurs
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(~-1984211433 ^ 1984209692) + iFri
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1272975719 ^ -1272978323) + iSat
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(726665166 ^ 726666554) + iSunday
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1077368691 ^ 1077370247) + iDaysOfWeeks
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1230466628 ^ 1230464176) + iDeepScan
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-982929765 ^ -981680303)
                                + dtInput.ToString(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1222901331 + 1294354633 ^ 72833956))
                                + XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(467153177 >> 4 ^ 27824413));
                    }
                }
                else
                {
                    // No matching task was found, so the connection is opened and, if the table
                    // exists, a single stored command is run against it.
                    pSQliteFunction.CreateConnection(pUtils.getAppDataApplicationPath(),
                                XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1040047296 ^ 1038668278), false, true);
                    // scanning has been disbaled : thus clear db
                    if (pSQliteFunction.doesTableExist(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1849329106 ^ 1848608898)))
                    {
                        pSQliteFunction.deleteData(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-1329340304 + 874667531) ^ -453825013));
                    }
                }
                // LoadSettings runs after either branch so the controls reflect what has just been
                // stored.
                LoadSettings();

            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(-1842115455 << 6 ^ -1930022316), ex.Message));
            }
        }
        /// <summary>
        /// this function will only pick up schedules which are created by this program
        /// </summary>

        public Trigger DisplayPresentSchedules(ref cEnums.eScanType oScanType)
        {
            // Returns null when no task matches or when an exception is thrown; the caller treats
            // null as "no schedule".
            Trigger trigger = null;
            try
            {
                bool Break = false;
                // The caller's value is overwritten with QuickScan before the search. It stays
                // QuickScan unless the first action of a matching task contains one of the two
                // stored substrings.
                oScanType = cEnums.eScanType.QuickScan;
                // Get the service on the local machine
                TaskService ts = new TaskService();

                // Get the root task folder as we know task is located on the 
                // root folder of the TS
                TaskFolder tasksFolder = ts.RootFolder;

                // Get all the tasks located on the root folder
                foreach (Task task in tasksFolder.Tasks)
                {
                    // The match test does not depend on the trigger, so the first trigger of the
                    // first matching task is the one returned.
                    foreach (Trigger taskTrigger in task.Definition.Triggers)
                    {
                        // A task matches when its path contains the product name and its name
                        // equals the product name, both compared in lower case.
                        if (task.Path.ToLower().Contains(cGlobal.GetProductNameFromDesc().ToLower()) && task.Name.ToLower() == cGlobal.GetProductNameFromDesc().ToLower())
                        {
                            trigger = taskTrigger;
                            if (task.Definition.Actions.Count > 0)
                            {
                                // The first action's text is tested in lower case. The first
                                // substring gives CustomScan and the second gives DeepScan, and
                                // the first one to match wins.
                                string sAction = task.Definition.Actions[0].ToString().ToLower();
                                if (sAction.Contains(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(unchecked(-(-1580277072)) ^ 1579532124)))
                                    oScanType = cEnums.eScanType.CustomScan;
                                else if (sAction.Contains(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(264370369 ^ 265640239)))
                                    oScanType = cEnums.eScanType.DeepScan;
                                // The next run time is read from the task found by
                                // GetSchedulerName, a lookup separate from the matched task. It is
                                // read only when the matched task has at least one action.
                                cGlobal.oRegSettings.PbScheduleTime = tasksFolder.Tasks[cGlobal.GetSchedulerName()].NextRunTime;
                            }
                            // Break is set so the outer loop over tasks stops as well as the inner
                            // loop over triggers.
                            Break = true;
                            break;
                        }
                    }
                    if (Break)
                        break;
                }
                tasksFolder = null;
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(XOpBj3vApnB5jwKLi1kT.UuJNLJvAgROm4WWl6UY9.wsAvs8oy8sv(1524731683 ^ 1525980523), this, ex.Message));
            }
            // trigger holds the first trigger of the matching task, or null if no task matched.
            return trigger;
        }
    }
}
