using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Security.Permissions;
using System.ServiceProcess;
using Microsoft.Win32;
using System.CodeDom.Compiler;
using ScanEngine.Utils;
using System.Windows.Forms;
// Check for the TaskScheduler namespace
using Microsoft.Win32.TaskScheduler;

namespace ScanEngine.Core
{
    /// <summary>
    /// Task Scheduler Class
    /// </summary>
    public class cTaskScheduler
    {
        /// <summary>
        /// Trigger Settings Class
        /// </summary>
        public class TriggerSettings
        {
            /// <summary>
            /// Flags are not mutually exclusive, but CreateSchedule checks daily, then once, then
            /// weekly, and uses only the first one set. b_Monthly and b_NoTask are not read in
            /// CreateSchedule.
            /// </summary>
            public bool b_Once { get; set; }

            public bool b_Daily { get; set; }

            public bool b_Weekly { get; set; }

            public bool b_Monthly { get; set; }

            public bool b_NoTask { get; set; }

            /// <summary>
            /// Cast straight to DaysOfTheWeek, so it must be a bit mask of that enum. The default
            /// zero selects no day.
            /// </summary>
            public int iWeekCount { get; set; }
            /// <summary>
            /// OneTimeOnly Setting
            /// </summary>
            public TriggerSettingsOneTimeOnly OneTimeOnly { get; set; }

            /// <summary>
            /// Every Settings
            /// </summary>
            public TriggerSettingsDaily Daily { get; set; }

            /// <summary>
            /// Trigger Settings Weekly
            /// </summary>
            public TriggerSettingsWeekly Weekly { get; set; }

            /// <summary>
            /// Cotr
            /// </summary>
            public TriggerSettings()
            {
                OneTimeOnly = new TriggerSettingsOneTimeOnly();
                Daily = new TriggerSettingsDaily();
                Weekly = new TriggerSettingsWeekly();
                this.iWeekCount = 0;
            }
        }

        /// <summary>
        /// Trigger Settings Weekly Class
        /// </summary>
        public class TriggerSettingsWeekly
        {
            /// <summary>
            /// Days of Week
            /// </summary>
            public bool[] DaysOfWeek { get; set; }

            /// <summary>
            /// Cotr
            /// </summary>
            public TriggerSettingsWeekly()
            {
                // Seven entries, all false by default. CreateSchedule reads iWeekCount, not this
                // array.
                DaysOfWeek = new bool[7];
            }
        }

        /// <summary>
        /// Trigger Settings OneTimeOnly Class
        /// </summary>
        public class TriggerSettingsOneTimeOnly
        {
            /// <summary>
            /// Date
            /// </summary>
            public DateTime Date { get; set; }

            /// <summary>
            /// Active
            /// </summary>
            public bool Active { get; set; }
        }

        /// <summary>
        /// TriggerSettingsDaily Class
        /// </summary>
        public class TriggerSettingsDaily
        {
            private ushort intervalValue;

            /// <summary>
            /// Interval
            /// </summary>
            public ushort Interval
            {
                get
                {
                    return intervalValue;
                }
                set
                {
                    intervalValue = value;
                    // A ushort is never below zero, so this check never changes the value.
                    if (intervalValue < 0)
                        intervalValue = 0;
                }
            }
        }

        /// <summary>
        /// Utilities
        /// </summary>
        private CUtils Util;

        /// <summary>
        /// Task Scheduler Clas
        /// </summary>
        public cTaskScheduler()
        {
            Util = new CUtils();
        }

        /// <summary>
        /// Picker Time for setting the task time
        /// </summary>
        public static DateTime timePicker;

        /// <summary>
        /// Get Scheduler Service Status
        /// </summary>
        /// <returns></returns>
        public static ServiceControllerStatus GetSchedulerServiceStatus()
        {
            ServiceControllerStatus status = ServiceControllerStatus.Stopped;
            try
            {
                ServiceController sc = new ServiceController(@"Task Scheduler");
                // Any error, such as a missing service or access denied, falls through and reports
                // Stopped.
                status = sc.Status;
            }
            catch (NotImplementedException)
            {
                // No service manager here (Mono): the Task Scheduler stand-in keeps the tasks itself
                // and is always there.
                status = ServiceControllerStatus.Running;
            }
            catch (Exception)
            {
            }

            return status;
        }

        /// <summary>
        /// Delete Schedule
        /// </summary>
        /// <param name="strTaskName"></param>
        /// <returns></returns>
        public bool DeleteSchedule(string strTaskName)
        {
            bool status = true;
            try
            {
                using (TaskService ts = new TaskService())
                {
                    TaskCollection ST = ts.RootFolder.Tasks;
                    // Only the root folder is searched, and only the first matching name is
                    // deleted. The method returns true when no task matched.
                    foreach (Task task in ST)
                    {
                        if (task.Name == strTaskName)
                        {
                            ts.RootFolder.DeleteTask(strTaskName);
                            break;
                        }
                    }

                    ST.Dispose();
                    ST = null;
                }
            }
            catch (Exception ex)
            {
                status = false;
                Util.WriteToFile("DeleteSchedule: " + ex.Message);
            }

            return status;
        }

        /// <summary>
        /// Create Schedule
        /// </summary>
        /// <param name="oTriggerSettings"></param>
        /// <param name="oTaskDefinition"></param>
        /// <param name="nIsAllowRepetition"></param>
        /// <returns></returns>
        public bool CreateSchedule(ref TriggerSettings oTriggerSettings, ref
           TaskDefinition oTaskDefinition, bool nIsAllowRepetition = false)
        {
            bool t_status = true;
            try
            {
                if (oTriggerSettings.b_Daily == true)
                {
                    // The trigger is copied into the definition when added, which is why disposing
                    // it at the end of the block does not affect the task.
                    using (DailyTrigger trigger = new DailyTrigger())
                    {
                        try
                        {
                            if (nIsAllowRepetition == true)
                            {
                                // Repeats every 720 minutes, 12 hours, for 780 minutes, so a start
                                // at 09:00 runs at 09:00 and 21:00 each day.
                                trigger.Repetition.Interval = TimeSpan.FromMinutes(720);
                                trigger.Repetition.Duration = TimeSpan.FromMinutes(60 + 720);
                            }

                            // Uses the shared static time, not a value from oTriggerSettings.
                            trigger.StartBoundary = timePicker;
                            oTaskDefinition.Triggers.Add(trigger);
                        }
                        catch (Exception ex)
                        {
                            t_status = false;
                            Util.WriteToFile(@"oTriggerSettings.b_Daily: " + ex.Message);
                        }
                    }
                }
                else if (oTriggerSettings.b_Once == true)
                {
                    using (TimeTrigger trigger = new TimeTrigger())
                    {
                        trigger.Enabled = oTriggerSettings.OneTimeOnly.Active;
                        // The one-time trigger takes its date from the settings, unlike daily and
                        // weekly.
                        trigger.StartBoundary = oTriggerSettings.OneTimeOnly.Date;
                        oTaskDefinition.Triggers.Add(trigger);
                    }
                }
                else if (oTriggerSettings.b_Weekly == true)
                {
                    using (WeeklyTrigger trigger = new WeeklyTrigger())
                    {
                        trigger.StartBoundary = timePicker;
                        trigger.DaysOfWeek = (DaysOfTheWeek)oTriggerSettings.iWeekCount;
                        oTaskDefinition.Triggers.Add(trigger);
                    }
                }
            }
            catch (Exception ex)
            {
                Util.WriteToFile(@"CreateSchedule: " + ex.Message);
                t_status = false;
            }

            // When no flag is set, no trigger is added and true is still returned.
            return t_status;
        }

        /// <summary>
        /// Apply Schedule
        /// </summary>
        /// <param name="iPostponeMin"></param>
        /// <param name="Params"></param>
        /// <returns></returns>
        public bool ApplySchedule(int iPostponeMins, string Params)
        {
            try
            {
                // Setup the settings and defint he trigger criteria (one time only in this example)
                cTaskScheduler Scheduler = new cTaskScheduler();

                // Define the settings we want added to the task
                cTaskScheduler.TriggerSettings oSettings = new cTaskScheduler.TriggerSettings();

                // Example: Now 10:07:42 plus 30 minutes gives 10:37:42. The short date and time
                // strings drop the seconds, so after parsing the run is set for 10:37.
                DateTime DateTo = DateTime.Now.AddMinutes(iPostponeMins);

                string sDate = DateTo.ToShortDateString();
                string sTime = DateTo.ToShortTimeString();

                oSettings.b_Once = true;
                cTaskScheduler.TriggerSettingsOneTimeOnly otoSettings = new cTaskScheduler.TriggerSettingsOneTimeOnly();
                otoSettings.Active = true;
                // The round trip through text depends on the current culture's short formats; if
                // parsing fails, the outer catch returns false.
                otoSettings.Date = Convert.ToDateTime(sDate + @" " + sTime);

                oSettings.OneTimeOnly.Date = otoSettings.Date;
                oSettings.OneTimeOnly.Active = otoSettings.Active;
                // Written before CreateSchedule runs, and stays visible to later daily or weekly
                // schedules.
                timePicker = otoSettings.Date;

                // Init a new task
                TaskService ts = new TaskService();
                TaskDefinition tskdef = ts.NewTask();

                tskdef.Principal.LogonType = TaskLogonType.InteractiveToken;
                // Major version above 5 means Vista or later, where RunLevel is available.
                if (System.Environment.OSVersion.Version.Major > 5)
                {
                    tskdef.Principal.RunLevel = TaskRunLevel.Highest;
                }
                tskdef.RegistrationInfo.Description = @"CalveVan (WMP) Scheduled Task";

                // Add an action that will launch WMP whenever the trigger fires
                tskdef.Actions.Add(new ExecAction(cGlobal.GetAppExePath(), Params));

                // Create the trigger and save the task
                Scheduler.CreateSchedule(ref oSettings, ref tskdef);

                // Save the Task and Register with Task Scheduler service
                ts.RootFolder.RegisterTaskDefinition(cGlobal.GetSchedulerName() + @"Postpone", tskdef);

                return true;
            }
            catch (Exception ex)
            {
                Util.WriteToFile(string.Format(@"{0}-PostponeSchedule:{1}-{2}", this, ex.Message, iPostponeMins));

                return false;
            }
        }

        /// <summary>
        /// Is Scheduler Service On Off?
        /// </summary>
        /// <returns></returns>
        public bool IsSchedulerService()
        {
            return GetSchedulerServiceStatus() == ServiceControllerStatus.Running;
        }

        /// <summary>
        /// Enable or Disable Schedule Via CMD
        /// </summary>
        /// <param name="Status"></param>
        /// <param name="strTaskName"></param>
        /// <returns></returns>
        public bool EnableORDisableSchedule(bool Status, string strTaskName)
        {
            bool bStatus = true;
			string param = string.Empty;
            try
            {
                if (Status == true)
                {
                    // Double quotes are stripped from the name and the result is wrapped in
                    // quotes, so a name with spaces stays a single /tn argument.
                    param = @" /change /tn " + QuoteTaskName(strTaskName) + @" /enable";
                }
                else
                {
                    param = @" /change /tn " + QuoteTaskName(strTaskName) + @" /disable";
                }
				
			// The process is not awaited and its exit code is not read, so true only means
			// schtasks started.
			Process.Start(new ProcessStartInfo
            {
                FileName = @"schtasks.exe",
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = param,

                CreateNoWindow = true
            });
            }
            catch (Exception ex)
            {
                Util.WriteToFile("EnableORDisableSchedule: " + ex.Message);
                bStatus = false;
            }
            finally
            {
            }
            return bStatus;
        }

        /// <summary>
        /// Quote a task name as a single command line argument
        /// </summary>
        /// <param name="strTaskName"></param>
        /// <returns></returns>
        private static string QuoteTaskName(string strTaskName)
        {
            // A null name becomes an empty quoted argument.
            return "\"" + (strTaskName ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }
    }
}
