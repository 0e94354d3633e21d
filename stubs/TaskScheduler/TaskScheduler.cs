// Stands in for the Windows Task Scheduler client (namespace Microsoft.Win32.TaskScheduler), which
// drives the Windows service over COM, missing here: only the members that the program calls. The
// host is a plain one: each registered task is an XML file in a folder under LocalApplicationData,
// where it can be found, enabled, disabled and deleted again; nothing runs the tasks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    [Flags]
    public enum DaysOfTheWeek : short
    {
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64,
        AllDays = 127
    }

    public enum TaskTriggerType
    {
        Time = 1,
        Daily = 2,
        Weekly = 3,
        Monthly,
        MonthlyDOW,
        /// <summary>
        /// Boot and Logon get the values 6 and 7 in this stub. The real enum follows the Windows
        /// trigger types, which number them 8 and 9 and put Idle and Registration at 6 and 7, so
        /// only the names match.
        /// </summary>
        Boot,
        Logon
    }

    public enum TaskLogonType
    {
        None,
        /// <summary>
        /// InteractiveToken and Group are 1 and 2 in this stub. The real enum follows the Windows
        /// logon types, where they are 3 and 4, with Password and S4U in between.
        /// </summary>
        InteractiveToken,
        Group
    }

    public enum TaskRunLevel
    {
        LUA,
        Highest
    }

    public enum TaskState
    {
        Unknown,
        Disabled,
        Queued,
        Ready,
        Running
    }

    public enum TaskActionType
    {
        Execute
    }

    public class RepetitionPattern
    {
        public TimeSpan Interval { get; set; }
        public TimeSpan Duration { get; set; }
    }

    public abstract class Trigger : IDisposable
    {
        protected Trigger(TaskTriggerType triggerType)
        {
            TriggerType = triggerType;
        }

        public TaskTriggerType TriggerType { get; }
        public DateTime StartBoundary { get; set; } = DateTime.Now;
        public bool Enabled { get; set; } = true;
        public RepetitionPattern Repetition { get; } = new RepetitionPattern();

        public static Trigger CreateTrigger(TaskTriggerType triggerType)
        {
            switch (triggerType)
            {
                case TaskTriggerType.Time: return new TimeTrigger();
                case TaskTriggerType.Daily: return new DailyTrigger();
                case TaskTriggerType.Weekly: return new WeeklyTrigger();
                case TaskTriggerType.Logon: return new LogonTrigger();
                // Monthly, MonthlyDOW and Boot throw in this stub, whereas the real library
                // creates a trigger for each of these types.
                default: throw new NotSupportedException("Trigger type " + triggerType + " is not kept by this host.");
            }
        }

        /// <summary>The next time at or after 'from' that the trigger fires, or null.</summary>
        internal virtual DateTime? NextRun(DateTime from)
        {
            return null;
        }

        internal DateTime? NextDayMatching(DateTime from, Func<DateTime, bool> isDay)
        {
            DateTime dtRun = from > StartBoundary ? from.Date + StartBoundary.TimeOfDay : StartBoundary;
            for (int i = 0; i < 8; i++, dtRun = dtRun.AddDays(1))
                if (dtRun >= from && isDay(dtRun))
                    return dtRun;
            return null;
        }

        public void Dispose()
        {
        }
    }

    public class TimeTrigger : Trigger
    {
        public TimeTrigger() : base(TaskTriggerType.Time) { }
        internal override DateTime? NextRun(DateTime from) => StartBoundary >= from ? StartBoundary : (DateTime?)null;
    }

    public class DailyTrigger : Trigger
    {
        public DailyTrigger() : base(TaskTriggerType.Daily) { }
        internal override DateTime? NextRun(DateTime from) => NextDayMatching(from, d => true);
    }

    public class WeeklyTrigger : Trigger
    {
        public WeeklyTrigger() : base(TaskTriggerType.Weekly) { }
        public DaysOfTheWeek DaysOfWeek { get; set; } = DaysOfTheWeek.Sunday;
        internal override DateTime? NextRun(DateTime from) => NextDayMatching(from, d => (DaysOfWeek & (DaysOfTheWeek)(1 << (int)d.DayOfWeek)) != 0);
    }

    public class LogonTrigger : Trigger
    {
        public LogonTrigger() : base(TaskTriggerType.Logon) { }
        public string UserId { get; set; }
    }

    public abstract class Action
    {
        public abstract TaskActionType ActionType { get; }
    }

    public class ExecAction : Action
    {
        public ExecAction(string path, string arguments = null, string workingDirectory = null)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public override TaskActionType ActionType => TaskActionType.Execute;
        public string Path { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
        public override string ToString() => string.IsNullOrEmpty(Arguments) ? Path : Path + " " + Arguments;
    }

    public class TriggerCollection : IEnumerable<Trigger>
    {
        private readonly List<Trigger> m_List = new List<Trigger>();
        public int Count => m_List.Count;
        public Trigger this[int index] => m_List[index];
        public Trigger Add(Trigger trigger) { m_List.Add(trigger); return trigger; }
        public IEnumerator<Trigger> GetEnumerator() => m_List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ActionCollection : IEnumerable<Action>
    {
        private readonly List<Action> m_List = new List<Action>();
        public int Count => m_List.Count;
        public Action this[int index] => m_List[index];
        public Action Add(Action action) { m_List.Add(action); return action; }
        public IEnumerator<Action> GetEnumerator() => m_List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RegistrationInfo
    {
        public string Author { get; set; }
        public string Description { get; set; }
    }

    public class TaskPrincipal
    {
        public TaskLogonType LogonType { get; set; } = TaskLogonType.InteractiveToken;
        public TaskRunLevel RunLevel { get; set; } = TaskRunLevel.LUA;
        public string GroupId { get; set; }
    }

    public class TaskSettings
    {
        public bool Enabled { get; set; } = true;
        /// <summary>
        /// A new definition starts at Normal in this stub, whereas the service's default task
        /// priority maps to BelowNormal in the real library.
        /// </summary>
        public ProcessPriorityClass Priority { get; set; } = ProcessPriorityClass.Normal;
        public bool DisallowStartIfOnBatteries { get; set; } = true;
        public bool StopIfGoingOnBatteries { get; set; } = true;
    }

    public class TaskDefinition
    {
        public RegistrationInfo RegistrationInfo { get; } = new RegistrationInfo();
        public TaskPrincipal Principal { get; } = new TaskPrincipal();
        public TaskSettings Settings { get; } = new TaskSettings();
        public TriggerCollection Triggers { get; } = new TriggerCollection();
        public ActionCollection Actions { get; } = new ActionCollection();

        internal XElement ToXml()
        {
            return new XElement("Task",
                new XAttribute("Enabled", Settings.Enabled),
                new XElement("Author", RegistrationInfo.Author ?? string.Empty),
                new XElement("Description", RegistrationInfo.Description ?? string.Empty),
                new XElement("Principal", new XAttribute("LogonType", Principal.LogonType), new XAttribute("RunLevel", Principal.RunLevel), new XAttribute("GroupId", Principal.GroupId ?? string.Empty)),
                new XElement("Settings", new XAttribute("Priority", Settings.Priority), new XAttribute("DisallowStartIfOnBatteries", Settings.DisallowStartIfOnBatteries), new XAttribute("StopIfGoingOnBatteries", Settings.StopIfGoingOnBatteries)),
                new XElement("Triggers", Triggers.Select(t => new XElement("Trigger",
                    new XAttribute("Type", t.TriggerType),
                    new XAttribute("Start", t.StartBoundary.ToString("o", CultureInfo.InvariantCulture)),
                    new XAttribute("Enabled", t.Enabled),
                    new XAttribute("Interval", t.Repetition.Interval.ToString("c", CultureInfo.InvariantCulture)),
                    new XAttribute("Duration", t.Repetition.Duration.ToString("c", CultureInfo.InvariantCulture)),
                    new XAttribute("DaysOfWeek", (t as WeeklyTrigger)?.DaysOfWeek ?? 0),
                    new XAttribute("UserId", (t as LogonTrigger)?.UserId ?? string.Empty)))),
                new XElement("Actions", Actions.OfType<ExecAction>().Select(a => new XElement("Exec",
                    new XAttribute("Path", a.Path ?? string.Empty), new XAttribute("Arguments", a.Arguments ?? string.Empty), new XAttribute("WorkingDirectory", a.WorkingDirectory ?? string.Empty)))));
        }

        internal static TaskDefinition FromXml(XElement x)
        {
            var td = new TaskDefinition();
            td.Settings.Enabled = (bool)x.Attribute("Enabled");
            td.RegistrationInfo.Author = (string)x.Element("Author");
            td.RegistrationInfo.Description = (string)x.Element("Description");
            XElement p = x.Element("Principal"), s = x.Element("Settings");
            td.Principal.LogonType = (TaskLogonType)Enum.Parse(typeof(TaskLogonType), (string)p.Attribute("LogonType"));
            td.Principal.RunLevel = (TaskRunLevel)Enum.Parse(typeof(TaskRunLevel), (string)p.Attribute("RunLevel"));
            td.Principal.GroupId = (string)p.Attribute("GroupId");
            td.Settings.Priority = (ProcessPriorityClass)Enum.Parse(typeof(ProcessPriorityClass), (string)s.Attribute("Priority"));
            td.Settings.DisallowStartIfOnBatteries = (bool)s.Attribute("DisallowStartIfOnBatteries");
            td.Settings.StopIfGoingOnBatteries = (bool)s.Attribute("StopIfGoingOnBatteries");
            foreach (XElement t in x.Element("Triggers").Elements())
            {
                Trigger trigger = Trigger.CreateTrigger((TaskTriggerType)Enum.Parse(typeof(TaskTriggerType), (string)t.Attribute("Type")));
                trigger.StartBoundary = DateTime.Parse((string)t.Attribute("Start"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                trigger.Enabled = (bool)t.Attribute("Enabled");
                trigger.Repetition.Interval = TimeSpan.Parse((string)t.Attribute("Interval"), CultureInfo.InvariantCulture);
                trigger.Repetition.Duration = TimeSpan.Parse((string)t.Attribute("Duration"), CultureInfo.InvariantCulture);
                if (trigger is WeeklyTrigger weekly)
                    weekly.DaysOfWeek = (DaysOfTheWeek)Enum.Parse(typeof(DaysOfTheWeek), (string)t.Attribute("DaysOfWeek"));
                if (trigger is LogonTrigger logon)
                    logon.UserId = (string)t.Attribute("UserId");
                td.Triggers.Add(trigger);
            }
            foreach (XElement a in x.Element("Actions").Elements())
                td.Actions.Add(new ExecAction((string)a.Attribute("Path"), (string)a.Attribute("Arguments"), (string)a.Attribute("WorkingDirectory")));
            return td;
        }
    }

    /// <summary>A registered task, read from its file in the host's folder.</summary>
    public class Task : IDisposable
    {
        private readonly TaskFolder m_Folder;

        internal Task(TaskFolder folder, string name, TaskDefinition definition)
        {
            m_Folder = folder;
            Name = name;
            Definition = definition;
        }

        public string Name { get; }
        public string Path => m_Folder.Path.TrimEnd('\\') + "\\" + Name;
        public TaskDefinition Definition { get; }
        public TaskFolder Folder => m_Folder;

        /// <summary>Saved at once, as the service does.</summary>
        public bool Enabled
        {
            get => Definition.Settings.Enabled;
            set
            {
                Definition.Settings.Enabled = value;
                m_Folder.Save(Name, Definition);
            }
        }

        /// <summary>
        /// Never Running or Queued in this stub, since nothing runs the tasks; in the real library
        /// the state comes from the service, which reports a running task as Running.
        /// </summary>
        public TaskState State => Enabled ? TaskState.Ready : TaskState.Disabled;

        /// <summary>The earliest next firing of an enabled trigger, or DateTime.MinValue when none.</summary>
        public DateTime NextRunTime
        {
            get
            {
                if (!Enabled)
                    return DateTime.MinValue;
                DateTime dtNow = DateTime.Now;
                // Only Time, Daily and Weekly triggers yield a date here, and Repetition is
                // ignored, whereas the service also counts the repeated runs within a trigger's
                // repetition.
                var runs = Definition.Triggers.Where(t => t.Enabled).Select(t => t.NextRun(dtNow)).Where(d => d.HasValue).Select(d => d.Value).ToList();
                return runs.Count > 0 ? runs.Min() : DateTime.MinValue;
            }
        }

        /// <summary>Nothing runs the tasks of this host, so there is nothing to stop.</summary>
        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }

    public class TaskCollection : IEnumerable<Task>, IDisposable
    {
        private readonly List<Task> m_List;

        internal TaskCollection(List<Task> list)
        {
            m_List = list;
        }

        public int Count => m_List.Count;

        /// <summary>The task of that name (case does not matter), or null.</summary>
        public Task this[string name] => m_List.FirstOrDefault(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<Task> GetEnumerator() => m_List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }

    public class TaskFolder
    {
        private readonly string m_sDirectory;

        internal TaskFolder(string sDirectory, string sPath)
        {
            m_sDirectory = sDirectory;
            Path = sPath;
        }

        public string Path { get; }

        public TaskCollection Tasks
        {
            get
            {
                var list = new List<Task>();
                if (Directory.Exists(m_sDirectory))
                    foreach (string sFile in Directory.GetFiles(m_sDirectory, "*.xml").OrderBy(f => f))
                    {
                        XElement x;
                        using (var r = System.Xml.XmlReader.Create(sFile, new System.Xml.XmlReaderSettings { CheckCharacters = false }))
                            x = XElement.Load(r);
                        list.Add(new Task(this, (string)x.Attribute("Name"), TaskDefinition.FromXml(x)));
                    }
                return new TaskCollection(list);
            }
        }

        /// <summary>Registers (or replaces) the task of that name.</summary>
        public Task RegisterTaskDefinition(string Path, TaskDefinition definition)
        {
            if (string.IsNullOrEmpty(Path))
                throw new ArgumentException("A task needs a name.", nameof(Path));
            Save(Path, definition);
            return Tasks[Path];
        }

        public void DeleteTask(string Name)
        {
            string sFile = FileOf(Name);
            if (!File.Exists(sFile))
                throw new FileNotFoundException("The task does not exist.", Name);
            File.Delete(sFile);
        }

        internal void Save(string sName, TaskDefinition definition)
        {
            Directory.CreateDirectory(m_sDirectory);
            XElement x = definition.ToXml();
            x.SetAttributeValue("Name", sName);
            // written aside and then put in place, so that a reader never sees half a file
            string sFile = FileOf(sName), sTemp = sFile + ".tmp";
            // any text the program gives is kept, control characters too (as character references)
            using (var w = System.Xml.XmlWriter.Create(sTemp, new System.Xml.XmlWriterSettings { CheckCharacters = false, Indent = true }))
                x.Save(w);
            if (File.Exists(sFile))
                File.Replace(sTemp, sFile, null);
            else
                File.Move(sTemp, sFile);
        }

        private string FileOf(string sName)
        {
            return System.IO.Path.Combine(m_sDirectory, Uri.EscapeDataString(sName.ToLowerInvariant()) + ".xml");
        }
    }

    public class TaskService : IDisposable
    {
        /// <summary>The folder that holds the registered tasks.</summary>
        internal static string StoreFolder => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TaskScheduler");

        public TaskFolder RootFolder => new TaskFolder(StoreFolder, "\\");

        public TaskDefinition NewTask() => new TaskDefinition();

        public TaskFolder GetFolder(string folderName)
        {
            string sRelative = (folderName ?? string.Empty).Replace('/', '\\').Trim('\\');
            return sRelative.Length == 0 ? RootFolder : new TaskFolder(System.IO.Path.Combine(StoreFolder, sRelative.Replace('\\', System.IO.Path.DirectorySeparatorChar)), "\\" + sRelative);
        }

        /// <summary>The task at that path ("name" or "\folder\name"), or null.</summary>
        public Task GetTask(string taskPath)
        {
            string sPath = (taskPath ?? string.Empty).Replace('/', '\\').Trim('\\');
            int nSlash = sPath.LastIndexOf('\\');
            return GetFolder(nSlash < 0 ? string.Empty : sPath.Substring(0, nSlash)).Tasks[sPath.Substring(nSlash + 1)];
        }

        public void Dispose()
        {
        }
    }
}
