/*
 * Loads the saved scan schedule from a SQLite table into this control's radio buttons, day check
 * boxes, date and time pickers and description label, and on save turns those controls back into a
 * Windows Task Scheduler task through the TaskService library and cTaskScheduler. LoadSettings
 * reads the stored rows and calls GetScheduleDescription for the label text. That call also writes
 * the schedule type and this window's handle into cGlobal.oRegSettings and saves them, so every
 * load persists settings as a side effect. btnSave_Click makes sure the scheduler service is
 * running, builds and registers the task, calls StoreSchedule and then calls LoadSettings again to
 * refresh the UI. The fields bScheduledTaskExists, bUpdateSchedule and bUpdateStartupSchedule
 * carry state between these methods.
 */
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using ScanEngine;
using ScanEngine.Core;
using ScanEngine.Data;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;

namespace AdvancedSystemProtector.UserControls
{
    public partial class ucSettings : UserControl
    {
        /// <summary>
        /// Resets the controls to defaults and then lets each row read from the table override
        /// them, so when several rows exist the last one decides the final state. If the table is
        /// missing, only the defaults and the "never" description remain.
        /// </summary>
        private void LoadSettings()
        {
            int nScheduleType = 0;
            // These defaults are set before any database access, so a missing table or a failed
            // read still leaves Never selected and the quarantine box checked.
            cRbSchNever.Checked = true;
            cCbxSchQuarantine.Checked = true;
            try
            {
                pSQliteFunction.CreateConnection(pUtils.getAppDataApplicationPath(), Encoding.Unicode.GetString(new byte[28]
                {
                    29, 0, 29, 0, 31, 0, 29, 0, 31, 0,
                    28, 0, 31, 0, 30, 0, 29, 0, 29, 0,
                    28, 0, 28, 0, 28, 0, 29, 0
                }), false, true);
                // When the table is absent, reading is skipped entirely and execution goes
                // straight to the enable and reset steps below.
                if (pSQliteFunction.doesTableExist(Encoding.Unicode.GetString(new byte[20]
                {
                    8, 0, 14, 0, 12, 0, 18, 0, 19, 0,
                    12, 0, 14, 0, 4, 0, 20, 0, 21, 0
                })))
                {
                    // Columns are read by position. Index 1 is the schedule type, 2 to 8 are the
                    // per-day flags in the order of the Monday to Sunday boxes, 9 is the combined
                    // day count, 10 drives G5BIxCUWTN and 11 is the scheduled date and time.
                    SQLiteDataReader reader = pSQliteFunction.SelectDataReader(Encoding.Unicode.GetString(new byte[]
                    {
                        253, 255, 1, 0, 24, 0, 26, 0, 254, 255,
                        1, 0, 254, 255, 1, 0, 22, 0, 30, 0, 254,
                        255, 1, 0, 254, 255, 1, 0, 15, 0, 22,
                        0, 254, 255, 1, 0, 254, 255, 1, 0, 9,
                        0, 22, 0, 254, 255, 1, 0, 254, 255, 1,
                        0, 15, 0, 26, 0, 254, 255, 1, 0, 254,
                        255, 1, 0, 10, 0, 19, 0, 254, 255, 1,
                        0, 254, 255, 1, 0, 12, 0, 18, 0, 254,
                        255, 1, 0, 254, 255, 1, 0, 12, 0, 22,
                        0, 254, 255, 1, 0, 254, 255, 1, 0, 10,
                        0, 11, 0, 254, 255, 1, 0, 254, 255, 1,
                        0, 7, 0
                    }));
                    while (reader.Read())
                    {
                        if (reader[1] != null)
                        {
                            // Any positive type marks a task as existing. btnSave_Click relies on
                            // bScheduledTaskExists to decide whether choosing Never must delete
                            // the task.
                            nScheduleType = Convert.ToInt32(reader[1]);
                            if (nScheduleType > 0)
                            {
                                bScheduledTaskExists = true;
                            }
                            // The numbers follow the same scheme GetScheduleDescription uses: 1
                            // once, 2 daily, 3 weekly. Any other value, including 0, selects
                            // Never.
                            switch (nScheduleType)
                            {
                                case 1:
                                    cRbSchOnce.Checked = true;
                                    break;
                                case 2:
                                    cRbSchDaily.Checked = true;
                                    break;
                                case 3:
                                    cRbSchWeekly.Checked = true;
                                    break;
                                default:
                                    cRbSchNever.Checked = true;
                                    break;
                            }
                        }
                        // Stays 0 unless the weekly button is checked, in which case it takes the
                        // stored bit sum that GetScheduleDescription decodes into day names.
                        int weekCount = default(int);
                        // Day boxes are only touched for a weekly schedule; for other types they
                        // keep whatever state they had before.
                        if (cRbSchWeekly.Checked && reader[2] != null)
                        {
                            cCbxSchMonday.Checked = (Convert.ToInt32(reader[2]) == 1);
                        }
                        if (cRbSchWeekly.Checked && reader[3] != null)
                        {
                            cCbxSchTuesday.Checked = (Convert.ToInt32(reader[3]) == 1);
                        }
                        if (cRbSchWeekly.Checked && reader[4] != null)
                        {
                            cCbxSchWednesday.Checked = (Convert.ToInt32(reader[4]) == 1);
                        }
                        if (cRbSchWeekly.Checked && reader[5] != null)
                        {
                            cCbxSchThursday.Checked = (Convert.ToInt32(reader[5]) == 1);
                        }
                        if (cRbSchWeekly.Checked && reader[6] != null)
                        {
                            cCbxSchFriday.Checked = (Convert.ToInt32(reader[6]) == 1);
                        }
                        if (cRbSchWeekly.Checked && reader[7] != null)
                        {
                            cCbxSchSaturday.Checked = (Convert.ToInt32(reader[7]) == 1);
                        }
                        if (cRbSchWeekly.Checked && reader[8] != null)
                        {
                            cCbxSchSunday.Checked = (Convert.ToInt32(reader[8]) == 1);
                        }
                        if (cRbSchWeekly.Checked)
                        {
                            // Column 9 holds the sum written by btnSave_Click, for example 42 when
                            // the 2, 8 and 32 day boxes were checked.
                            weekCount = Convert.ToInt32(reader[9]);
                        }
                        if (reader[10] != null)
                        {
                            // The box ends up checked for any stored value other than 1. On save,
                            // a checked box selects the shorter argument string for the task's
                            // action.
                            G5BIxCUWTN.Checked = (Convert.ToInt32(reader[10]) != 1);
                        }
                        // Defaults to the current time when the row has no date, and this value
                        // also feeds the description text.
                        DateTime d = DateTime.Now;
                        if (reader[11] != null)
                        {
                            // The same value goes into both pickers; btnSave_Click later takes the
                            // date part from cDeSchDate and the time part from cDeSchTime.
                            d = Convert.ToDateTime(reader[11]);
                            cDeSchDate.Value = d;
                            cDeSchTime.Value = d;
                        }
                        // A run-once schedule whose moment has already passed counts as expired.
                        // For example, a stored 10:00 checked at 10:05 gives 300 seconds, which is
                        // greater than 0.
                        if (nScheduleType == 1 && DateTime.Now.Subtract(d).TotalSeconds > 0.0)
                        {
                            try
                            {
                                // Removes the task, stores the row with Never checked and a zero
                                // day count, and reloads. The recursion ends as long as the stored
                                // row no longer has type 1.
                                cTaskScheduler oScheduler = new cTaskScheduler();
                                oScheduler.DeleteSchedule(cGlobal.GetSchedulerName());
                                cRbSchNever.Checked = true;
                                StoreSchedule(0, d);
                                // The recursive call repeats the whole load against the updated
                                // row. Closing and returning right after keeps this call from
                                // reading further rows and overwriting what the recursive call
                                // set.
                                LoadSettings();
                                pSQliteFunction.oConnection.Close();
                                return;
                            }
                            catch (Exception ex)
                            {
                                // A failure here is only logged. Execution falls through and
                                // builds the description from the old type and date.
                                pUtils.WriteToFile(string.Format(Encoding.Unicode.GetString(new byte[]
                                {
                                    38, 0, 10, 0, 24, 0, 254, 255, 1, 0,
                                    20, 0, 29, 0, 28, 0, 23, 0, 29, 0,
                                    254, 255, 1, 0, 25, 0, 22, 0, 19, 0,
                                    11, 0, 24, 0, 236, 0
                                }), ex.Message));
                            }
                        }
                        // Runs once per row, so the label shows the last row's schedule.
                        cLblSchDescription.Text = GetScheduleDescription(nScheduleType, weekCount, d) + ".";
                    }
                    pSQliteFunction.oConnection.Close();
                }
                // Scan options are only editable when some schedule is chosen.
                pnlSchScanOptions.Enabled = !cRbSchNever.Checked;
                // The controls now match what is stored, so the save button is disabled and
                // bUpdateSchedule is cleared. btnSave_Click then sees no pending schedule change
                // until something sets the flag again.
                cBtnSchSave.Enabled = false;
                bUpdateSchedule = false;
                if (nScheduleType == 0)
                {
                    // Type 8 is not 1, 2 or 3, so GetScheduleDescription takes its default branch
                    // and returns the resource "177" text. It still runs the settings save and RPC
                    // steps.
                    cLblSchDescription.Text = GetScheduleDescription(8, 0, DateTime.MinValue);
                }
            }
            catch (Exception ex2)
            {
                pUtils.WriteToFile(string.Format(Encoding.Unicode.GetString(new byte[]
                {
                    23, 15, 23, 15, 24, 3, 29, 3, 28, 3,
                    25, 3, 25, 3, 24, 3, 14, 3, 26, 3,
                    25, 3, 254, 255, 1, 0, 19, 0, 18, 0,
                    7, 0
                }), ex2.Message));
            }
        }

        /// <summary>
        /// Returns localized label text for a schedule. The numbers 1, 2 and 3 mean once, daily and
        /// weekly; any other number keeps the resource "177" text. Errors are logged, and whatever
        /// text was built before the failure is returned.
        /// </summary>
        private string GetScheduleDescription(int nScheduleType, int Weeklycount, DateTime scheduledDate)
        {
            // Used as the result for Never and for any unknown type, and also returned unchanged
            // if an exception is thrown before a case assigns new text.
            string text = cResourceManager.LoadString("177");
            try
            {
                switch (nScheduleType)
                {
                    case 2:
                        // Daily text combines resource "194" with only the time of day, since the
                        // date does not matter for a daily run.
                        text = string.Format(Encoding.Unicode.GetString(new byte[]
                        {
                            18, 0, 19, 0, 254, 255, 19, 0, 18, 0,
                            31, 15, 254, 255, 1, 0, 254, 255, 19, 0,
                            24, 0, 20, 0
                        }), cResourceManager.LoadString("194"), scheduledDate.ToShortTimeString());
                        cGlobal.oRegSettings.ScheduleType = cEnums.SCHEDULE_OPTIONS.SCHEDULE_DAILY;
                        break;
                    case 1:
                        {
                            // The culture's full date and time pattern is used because a one-time
                            // run needs both the date and the time shown.
                            string fullDateTimePattern = CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern;
                            text = string.Format(Encoding.Unicode.GetString(new byte[]
                            {
                                19, 0, 21, 0, 27, 0, 29, 0, 33, 0,
                                21, 0, 32, 0, 253, 255, 1, 0, 254,
                                255, 1, 0, 16, 15, 33, 3, 25, 3, 25,
                                3, 29, 3
                            }), cResourceManager.LoadString("178"), scheduledDate.ToString(fullDateTimePattern));
                            cGlobal.oRegSettings.ScheduleType = cEnums.SCHEDULE_OPTIONS.SCHEDULE_RUNONCE;
                            break;
                        }
                    case 3:
                        {
                            string weekDaysString = string.Empty;
                            WeeklyTrigger weeklyTrigger = new WeeklyTrigger();
                            // The stored bit sum is cast straight to the DaysOfTheWeek flags. For
                            // example, 42 becomes the flags 2, 8 and 32, which GetWeekDaysString
                            // turns into three names.
                            weeklyTrigger.DaysOfWeek = (DaysOfTheWeek)(short)Weeklycount;
                            weekDaysString = GetWeekDaysString(weeklyTrigger.DaysOfWeek);
                            text = string.Format(Encoding.Unicode.GetString(new byte[]
                            {
                                52, 0, 9, 0, 253, 255, 9, 0, 51, 0,
                                10, 0, 253, 255, 1, 0, 253, 255, 9,
                                0, 20, 0, 16, 0, 27, 0, 31, 0,
                                253, 255, 1, 0, 9, 3, 18, 3
                            }), cResourceManager.LoadString("179"), scheduledDate.ToShortTimeString(), weekDaysString);
                            cGlobal.oRegSettings.ScheduleType = cEnums.SCHEDULE_OPTIONS.SCHEDULE_WEEKLY;
                            break;
                        }
                    default:
                        cGlobal.oRegSettings.ScheduleType = cEnums.SCHEDULE_OPTIONS.SCHEDULE_NEVER;
                        break;
                }
                // Enum.Parse on a numeric string gives the enum value with that number even when
                // no member is named for it. The number is then mapped to a native trigger type
                // and then to a schedule option, and the result is what gets saved.
                TASK_TRIGGER_TYPE triggerType = ConvertCHashEnumToCppScheduleType((TaskTriggerType)Enum.Parse(typeof(TaskTriggerType), nScheduleType.ToString()));
                cGlobal.oRegSettings.ScheduleType = ConvertTaskTypeToComboIndex((int)triggerType);
                // Stores this control's window handle as an unsigned number with the schedule
                // settings before they are saved.
                cGlobal.oRegSettings.TOOLHWND = Convert.ToUInt32(Handle.ToInt32());
                cGlobal.oRegSettings.SaveScheduleSettings();
                // The RPC completion state is sent only when the program started with no arguments
                // or with this one particular argument; any other start skips it.
                if (cGlobal.StartupArguments.Count == 0 || cGlobal.StartupArguments.Contains(Encoding.Unicode.GetString(new byte[]
                {
                    16, 0, 15, 0, 254, 255, 1, 0, 254, 255,
                    1, 0, 25, 3, 26, 3, 23, 3, 25, 3,
                    254, 255, 1, 0, 254, 255, 1, 0, 37, 15,
                    33, 15, 32, 15, 25, 3, 24, 3, 24, 3,
                    18, 3, 254, 255, 1, 0, 254, 255
                })))
                {
                    HomeClientExports.HomeClient.RpcSetStateInfo_(0u, HomeClientExports.HomeClient.RPC_STATES.RPC_STATE_SET_SCHEDULE_COMPLETED, HomeClientExports.HomeClient.EXIT_CODES.EXIT_CODE_OK, 0);
                }
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(Encoding.Unicode.GetString(new byte[]
                {
                    253, 255, 1, 0, 8, 0, 18, 0, 255, 255,
                    1, 0, 13, 0, 22, 0, 253, 255, 1, 0,
                    16, 0, 17, 0, 25, 0
                }), ex.Message));
            }
            return text;
        }

        /// <summary>
        /// Maps the managed library's trigger kinds to TASK_TRIGGER_TYPE. Any kind not listed,
        /// including numbers with no named member, becomes TASK_EVENT_TRIGGER_AT_NEVER.
        /// </summary>
        public TASK_TRIGGER_TYPE ConvertCHashEnumToCppScheduleType(TaskTriggerType nScheduleType)
        {
            TASK_TRIGGER_TYPE result = TASK_TRIGGER_TYPE.TASK_EVENT_TRIGGER_AT_NEVER;
            switch (nScheduleType)
            {
                case TaskTriggerType.Daily:
                    result = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_DAILY;
                    break;
                case TaskTriggerType.Logon:
                    result = TASK_TRIGGER_TYPE.TASK_EVENT_TRIGGER_AT_LOGON;
                    break;
                case TaskTriggerType.Monthly:
                    result = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_MONTHLYDATE;
                    break;
                case TaskTriggerType.MonthlyDOW:
                    result = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_MONTHLYDOW;
                    break;
                case TaskTriggerType.Time:
                    result = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_ONCE;
                    break;
                case TaskTriggerType.Weekly:
                    result = TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_WEEKLY;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Takes the integer value of a TASK_TRIGGER_TYPE. Traced from GetScheduleDescription, type
        /// 1 goes to Time, then TASK_TIME_TRIGGER_ONCE, then SCHEDULE_RUNONCE. Unlisted values such
        /// as AT_NEVER give SCHEDULE_NEVER.
        /// </summary>
        public cEnums.SCHEDULE_OPTIONS ConvertTaskTypeToComboIndex(int nScheduleType)
        {
            cEnums.SCHEDULE_OPTIONS result = cEnums.SCHEDULE_OPTIONS.SCHEDULE_NEVER;
            switch ((TASK_TRIGGER_TYPE)Enum.Parse(typeof(TASK_TRIGGER_TYPE), nScheduleType.ToString()))
            {
                case TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_ONCE:
                    result = cEnums.SCHEDULE_OPTIONS.SCHEDULE_RUNONCE;
                    break;
                case TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_DAILY:
                    result = cEnums.SCHEDULE_OPTIONS.SCHEDULE_DAILY;
                    break;
                case TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_WEEKLY:
                    result = cEnums.SCHEDULE_OPTIONS.SCHEDULE_WEEKLY;
                    break;
                // Trigger kinds that the three radio buttons cannot represent all collapse into
                // SCHEDULE_CUSTOM.
                case TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_MONTHLYDATE:
                case TASK_TRIGGER_TYPE.TASK_TIME_TRIGGER_MONTHLYDOW:
                case TASK_TRIGGER_TYPE.TASK_EVENT_TRIGGER_ON_IDLE:
                case TASK_TRIGGER_TYPE.TASK_EVENT_TRIGGER_AT_SYSTEMSTART:
                case TASK_TRIGGER_TYPE.TASK_EVENT_TRIGGER_AT_LOGON:
                    result = cEnums.SCHEDULE_OPTIONS.SCHEDULE_CUSTOM;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Starts from the flags enum's own ToString, which lists member names separated by commas.
        /// That text is returned as-is if neither branch replaces it or if an exception occurs.
        /// </summary>
        public string GetWeekDaysString(DaysOfTheWeek oDaysofWeek)
        {
            string text = oDaysofWeek.ToString();
            try
            {
                // Only the exact all-days combination takes this branch, which formats the seven
                // resource strings "180" to "186" into one pattern.
                if (oDaysofWeek == DaysOfTheWeek.AllDays)
                {
                    text = string.Format(Encoding.Unicode.GetString(new byte[]
                    {
                        253, 255, 1, 0, 21, 0, 24, 0, 24, 0,
                        21, 0, 27, 0, 254, 255, 1, 0, 253, 255,
                        1, 0, 253, 255, 1, 0, 253, 255, 1, 0,
                        253, 255, 1, 0, 253, 255, 1, 0, 8, 0,
                        29, 0, 20, 0, 29, 0, 253, 255, 1, 0,
                        253, 255, 1, 0, 253, 255, 1, 0, 253, 255,
                        1, 0
                    }), new object[7]
                    {
                        cResourceManager.LoadString("180"),
                        cResourceManager.LoadString("181"),
                        cResourceManager.LoadString("182"),
                        cResourceManager.LoadString("183"),
                        cResourceManager.LoadString("184"),
                        cResourceManager.LoadString("185"),
                        cResourceManager.LoadString("186")
                    });
                }
                else
                {
                    // AddDayName is used as the predicate for Enumerable.All, which stops at the
                    // first part for which it returns false. Only names up to that point are
                    // collected, and the boolean result of All is discarded because the call is
                    // made only for its side effects.
                    DayNameCollector collector = new DayNameCollector();
                    collector.lstDayNames = new List<string>();
                    // Splitting on commas alone leaves the space that follows each comma at the
                    // start of every part after the first.
                    string[] source = text.Split(new char[1]
                    {
                        ','
                    });
                    Func<string, bool> predicate = collector.AddDayName;
                    Enumerable.All(source, predicate);
                    // If nothing was collected, the raw ToString text is kept.
                    if (collector.lstDayNames.Count > 0)
                    {
                        text = string.Join(Encoding.Unicode.GetString(new byte[]
                        {
                            77, 3, 253, 255, 1, 0
                        }), collector.lstDayNames.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                // The log format receives this control and the exception message.
                pUtils.WriteToFile(string.Format(Encoding.Unicode.GetString(new byte[]
                {
                    13, 4, 4, 4, 18, 4, 32, 4, 34, 4,
                    29, 4, 31, 4, 28, 4, 32, 4, 35, 4
                }), this, ex.Message));
            }
            return text;
        }

        /// <summary>
        /// Returns true only if the service reaches Running within the timeout. A timeout, a
        /// service that is already running or any other error is logged and gives false.
        /// btnSave_Click calls this with 500 ms, so a slower start counts as a failure.
        /// </summary>
        public bool StartService(string serviceName, int timeoutMilliseconds)
        {
            bool result = false;
            try
            {
                // Opens the service's key under HKEY_LOCAL_MACHINE for writing. A missing key
                // returns null, and the code then goes straight to the start attempt.
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(Encoding.Unicode.GetString(new byte[]
                {
                    45, 0, 44, 0, 13, 98, 35, 0, 26, 0,
                    28, 0, 27, 0, 254, 255, 1, 0, 16, 0,
                    30, 0, 26, 0, 23, 0, 13, 98, 35, 0,
                    24, 0, 32, 0, 31, 0
                }) + serviceName, true);
                if (registryKey != null)
                {
                    // Convert.ToInt32 turns a missing value (null) into 0, so only a stored value
                    // equal to 4 runs the external process before the start attempt.
                    if (Convert.ToInt32(registryKey.GetValue(Encoding.Unicode.GetString(new byte[12]
                    {
                        21, 0, 18, 0, 31, 0, 30, 0, 6, 0,
                        13, 0
                    }))) == 4)
                    {
                        pUtils.ExecuteProcess(Encoding.Unicode.GetString(new byte[]
                        {
                            222, 255, 1, 0, 1, 0, 223, 255, 1, 0,
                            253, 255, 1, 0, 28, 0, 22, 0, 26, 0,
                            223, 255, 1, 0, 29, 0, 31, 0, 24, 0,
                            28, 0, 31, 0, 1, 0, 253, 255, 1, 0,
                            0, 0
                        }), Encoding.Unicode.GetString(new byte[]
                        {
                            253, 255, 1, 0, 27, 0, 24, 0, 24, 0,
                            21, 0, 31, 0
                        }) + serviceName + Encoding.Unicode.GetString(new byte[20]
                        {
                            222, 255, 1, 0, 30, 0, 21, 0, 19, 0,
                            24, 0, 0, 0, 8, 0, 42, 0, 19, 0
                        }), false, true, true);
                    }
                    // The key is closed whether or not the process was run.
                    registryKey.Close();
                }
                ServiceController serviceController = new ServiceController(serviceName);
                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);
                // ServiceController.Start throws if the service is already running, so callers are
                // expected to check the status first, as btnSave_Click does.
                serviceController.Start();
                serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
                result = true;
            }
            catch (Exception ex)
            {
                pUtils.WriteToFile(string.Format(Encoding.Unicode.GetString(new byte[30]
                {
                    36, 13, 2, 13, 24, 3, 26, 3, 20, 3,
                    20, 3, 9, 3, 24, 3, 14, 3, 26, 3,
                    18, 3, 7, 3, 6, 3, 1, 3, 31, 15
                }), this, ex.Message));
            }
            return result;
        }

        /// <summary>
        /// Applies the schedule part only when bUpdateSchedule is set and the startup part only
        /// when bUpdateStartupSchedule is set. The early returns below leave both flags set, so a
        /// later click can try again.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                bool bStartupOnly = false;
                // bStartupOnly tells CheckForLicense that the schedule itself was not changed.
                if (!bUpdateSchedule && bUpdateStartupSchedule)
                {
                    bStartupOnly = true;
                }
                if (bUpdateSchedule)
                {
                    if (cTaskScheduler.GetSchedulerServiceStatus() != ServiceControllerStatus.Running)
                    {
                        // If the user declines to start the scheduler service, nothing is saved.
                        if (DialogResult.Yes != MessageBoxEx.Show(this, cResourceManager.LoadString("187"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                        {
                            return;
                        }
                        // Gives the service 500 ms to reach Running. A failure shows resource
                        // "188" and stops the save.
                        if (!StartService(Encoding.Unicode.GetString(new byte[]
                        {
                            44, 0, 46, 0, 29, 0, 26, 0, 29, 0,
                            27, 0, 27, 0, 253, 255, 1, 0, 254, 255,
                            1, 0, 16, 0, 30, 0, 26, 0, 23, 0,
                            254, 255, 1, 0, 29, 0, 27, 0, 29, 0,
                            21, 0
                        }), 500))
                        {
                            MessageBoxEx.Show(this, cResourceManager.LoadString("188"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                    // Disposed in the finally block below, which also runs on the early returns
                    // inside.
                    TaskService taskService = new TaskService();
                    string schedulerName = string.Empty;
                    int weekDays = 0;
                    try
                    {
                        try
                        {
                            schedulerName = cGlobal.GetSchedulerName();
                            // Joins the date from the date picker with the time from the time
                            // picker. Milliseconds are dropped, so 14:30:15.500 becomes 14:30:15.
                            DateTime dateTime = new DateTime(cDeSchDate.Value.Year, cDeSchDate.Value.Month, cDeSchDate.Value.Day, cDeSchTime.Value.Hour, cDeSchTime.Value.Minute, cDeSchTime.Value.Second);
                            TaskDefinition taskDefinition = taskService.NewTask();
                            taskDefinition.RegistrationInfo.Author = Environment.UserName;
                            taskDefinition.RegistrationInfo.Description = schedulerName;
                            taskDefinition.Principal.LogonType = TaskLogonType.InteractiveToken;
                            cTaskScheduler oScheduler = new cTaskScheduler();
                            // A static value on cTaskScheduler, so it is set before CreateSchedule
                            // reads the settings.
                            cTaskScheduler.timePicker = cDeSchTime.Value;
                            cTaskScheduler.TriggerSettings triggerSettings = new cTaskScheduler.TriggerSettings();
                            if (cRbSchWeekly.Checked)
                            {
                                // The array runs from Monday at index 0 to Sunday at index 6,
                                // while the bit sum below puts Sunday at 1.
                                triggerSettings.Weekly.DaysOfWeek[0] = cCbxSchMonday.Checked;
                                triggerSettings.Weekly.DaysOfWeek[1] = cCbxSchTuesday.Checked;
                                triggerSettings.Weekly.DaysOfWeek[2] = cCbxSchWednesday.Checked;
                                triggerSettings.Weekly.DaysOfWeek[3] = cCbxSchThursday.Checked;
                                triggerSettings.Weekly.DaysOfWeek[4] = cCbxSchFriday.Checked;
                                triggerSettings.Weekly.DaysOfWeek[5] = cCbxSchSaturday.Checked;
                                triggerSettings.Weekly.DaysOfWeek[6] = cCbxSchSunday.Checked;
                                // These bits must match the DaysOfTheWeek flags that LoadSettings
                                // casts the stored count back to. cCbxSchSunday is 1 and the others
                                // double from 2 to 64. For example, the 2, 8 and 32 boxes checked
                                // give 42.
                                if (cCbxSchMonday.Checked)
                                {
                                    weekDays += 2;
                                }
                                if (cCbxSchTuesday.Checked)
                                {
                                    weekDays += 4;
                                }
                                if (cCbxSchWednesday.Checked)
                                {
                                    weekDays += 8;
                                }
                                if (cCbxSchThursday.Checked)
                                {
                                    weekDays += 16;
                                }
                                if (cCbxSchFriday.Checked)
                                {
                                    weekDays += 32;
                                }
                                if (cCbxSchSaturday.Checked)
                                {
                                    weekDays += 64;
                                }
                                if (cCbxSchSunday.Checked)
                                {
                                    weekDays++;
                                }
                                triggerSettings.iWeekCount = weekDays;
                                triggerSettings.Daily.Interval = ushort.Parse(dateTime.Hour.ToString());
                            }
                            if (cRbSchOnce.Checked)
                            {
                                triggerSettings.OneTimeOnly.Active = cRbSchOnce.Checked;
                                triggerSettings.OneTimeOnly.Date = dateTime;
                            }
                            // The radio buttons are exclusive, so exactly one of these four flags
                            // is true.
                            triggerSettings.b_Daily = cRbSchDaily.Checked;
                            triggerSettings.b_Weekly = cRbSchWeekly.Checked;
                            triggerSettings.b_Once = cRbSchOnce.Checked;
                            triggerSettings.b_NoTask = cRbSchNever.Checked;
                            bool bCreateSchedule = true;
                            // Never with an existing task deletes it, stores the row, clears
                            // PbScheduleTime to DateTime.MinValue and shows resource "189". Never
                            // with no existing task schedules nothing and goes straight to saving
                            // the general settings.
                            if (cRbSchNever.Checked)
                            {
                                if (bScheduledTaskExists)
                                {
                                    oScheduler.DeleteSchedule(schedulerName);
                                    bScheduledTaskExists = false;
                                    bCreateSchedule = false;
                                    StoreSchedule(weekDays, dateTime);
                                    cGlobal.oRegSettings.PbScheduleTime = DateTime.MinValue;
                                    MessageBoxEx.Show(this, cResourceManager.LoadString("189"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                            else if (ValidateUpdateInterval(dateTime))
                            {
                                // A weekly schedule with no day checked stops with resource "190"
                                // and leaves everything unchanged.
                                if (weekDays.Equals(0) && triggerSettings.b_Weekly)
                                {
                                    MessageBoxEx.Show(this, cResourceManager.LoadString("190"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    return;
                                }
                                if (bScheduledTaskExists)
                                {
                                    bCreateSchedule = true;
                                }
                                if (bCreateSchedule)
                                {
                                    taskDefinition.Principal.LogonType = TaskLogonType.InteractiveToken;
                                    // Highest run level is only requested on OS versions with a
                                    // major number above 5.
                                    if (Environment.OSVersion.Version.Major > 5)
                                    {
                                        taskDefinition.Principal.RunLevel = TaskRunLevel.Highest;
                                    }
                                    // The action, registration and message steps run only when
                                    // CreateSchedule returns true; otherwise nothing is registered
                                    // and the flow moves on to the general settings.
                                    if (oScheduler.CreateSchedule(ref triggerSettings, ref taskDefinition, false))
                                    {
                                        string path = cGlobal.GetExecutablePath();
                                        string arguments = Encoding.Unicode.GetString(new byte[]
                                        {
                                            253, 255, 1, 0, 36, 0, 28, 0, 21, 0,
                                            27, 0, 20, 0, 33, 15, 43, 15, 253, 255,
                                            1, 0, 8, 0, 20, 0, 29, 0, 18, 0
                                        });
                                        // The checked box swaps in the shorter argument string.
                                        if (G5BIxCUWTN.Checked)
                                        {
                                            arguments = Encoding.Unicode.GetString(new byte[]
                                            {
                                                253, 255, 1, 0, 24, 0
                                            });
                                        }
                                        taskDefinition.Actions.Add(new ExecAction(path, arguments, null));
                                        string taskName = schedulerName;
                                        byte[] bytes = Encoding.Unicode.GetBytes(taskName.ToCharArray());
                                        string xml = Encoding.Unicode.GetString(bytes);
                                        taskService.RootFolder.RegisterTaskDefinition(xml, taskDefinition);
                                        bScheduledTaskExists = true;
                                        StoreSchedule(weekDays, dateTime);
                                        Microsoft.Win32.TaskScheduler.Task task = taskService.RootFolder.Tasks[schedulerName];
                                        // Stores the next run time the scheduler computed, not the
                                        // picked date, so for daily and weekly schedules it may be
                                        // a later day.
                                        cGlobal.oRegSettings.PbScheduleTime = task.NextRunTime;
                                        MessageBoxEx.Show(this, cResourceManager.LoadString("191"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                    }
                                }
                            }
                            else if (cRbSchOnce.Checked)
                            {
                                MessageBoxEx.Show(this, cResourceManager.LoadString("192"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                            // Runs for every path that reaches this point, whether or not a task
                            // was created or deleted.
                            cGlobal.oScanSettings.AutoScan = cCbxAutoScan.Checked;
                            cGlobal.oScanSettings.AutoLaunch = cCbxAutoLaunch.Checked;
                            cGlobal.oScanSettings.ProductMessages = cCbxNotify.Checked;
                            bool bSaved = cGlobal.oScanSettings.SaveGeneralSettings();
                            // Resource "193" confirms the save only when no task exists. When a
                            // task exists, resource "191" was already shown.
                            if (!bScheduledTaskExists && bSaved)
                            {
                                MessageBoxEx.Show(this, cResourceManager.LoadString("193"), cGlobal.GetProductNameFromDesc(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                            // Reloading re-reads the stored row, redraws the description, disables
                            // the save button and clears bUpdateSchedule.
                            LoadSettings();
                        }
                        catch (Exception ex)
                        {
                            // Failures while building or registering the task are only logged, and
                            // then the startup part below still runs.
                            pUtils.WriteToFile(string.Format(Encoding.Unicode.GetString(new byte[24]
                            {
                                223, 255, 1, 0, 18, 0, 1, 0, 32, 0,
                                30, 0, 27, 0, 20, 0, 28, 0, 29, 0,
                                32, 0, 27, 0
                            }), this, ex.Message));
                        }
                    }
                    finally
                    {
                        taskService.Dispose();
                        taskService = null;
                    }
                }
                // Runs after the schedule part or on its own, but not after any of the early
                // returns above.
                if (bUpdateStartupSchedule)
                {
                    CheckForLicense(bStartupOnly);
                }
                // Both flags are cleared only when this point is reached.
                bUpdateStartupSchedule = false;
                bUpdateSchedule = false;
            }
            catch (Exception ex2)
            {
                // The outer catch logs failures from the startup part and from the service checks.
                pUtils.WriteToFile(string.Format(Encoding.Unicode.GetString(new byte[]
                {
                    18, 0, 18, 0, 13, 0, 17, 0, 14, 0,
                    8, 0, 253, 255, 1, 0, 222, 255, 1, 0,
                    28, 0, 15, 0, 21, 0, 19, 0, 1, 0,
                    23, 0, 19, 0, 222, 255, 1, 0
                }), this, ex2.Message));
            }
        }
    }
}
