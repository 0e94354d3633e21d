/*
 * Tests list, disable, enable, remove and add start-up entries through cStartupManager, using real
 * Task Scheduler tasks and CurrentUser and LocalMachine registry values. xUnit builds a new
 * instance for each test. The constructor makes a fresh temporary folder and points XDG_DATA_HOME
 * at its "data" subfolder, so the tasks each test registers are stored apart. Dispose deletes the
 * CurrentUser Run/RunOnce values named in m_lstAdded, restores the variable and deletes the
 * folder. Helpers write dummy program files, register tasks with a chosen trigger, and re-read the
 * manager's list to find one entry by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using ScanEngine.StartupManager;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start-up manager issue: list, disable, enable, remove and add start-up programs through
    /// cStartupManager, as the start-up manager screen and the add-program dialog call it. Log-on
    /// tasks are made through the Task Scheduler stand-in, whose store each test keeps in its own
    /// folder (XDG_DATA_HOME); the programs are files in a temporary folder.
    /// </summary>
    public class StartupManagerTests : IDisposable
    {
        private const string RUNONCE_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce";
        private const string RUN_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
        /// <summary>
        /// A new GUID in each instance gives every test its own folder.
        /// </summary>
        private readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "startuptests_" + Guid.NewGuid().ToString("N"));
        private readonly string m_sOldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// Names a test has written under the CurrentUser keys. Dispose tries each name in both Run
        /// and RunOnce, because the list does not record which key a name went to.
        /// </summary>
        private readonly List<string> m_lstAdded = new List<string>();

        public StartupManagerTests()
        {
            Directory.CreateDirectory(m_sTemp);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(m_sTemp, "data"));
        }

        public void Dispose()
        {
            // Passing false to DeleteValue ignores names missing from a key, and a key that is
            // absent is skipped.
            foreach (string sKey in new[] { RUN_KEY, RUNONCE_KEY })
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(sKey, true))
                    if (oKey != null)
                        foreach (string sName in m_lstAdded)
                            oKey.DeleteValue(sName, false);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_sOldData);
            // The recursive delete removes the program files and the task store together, so it
            // must come after the variable is restored.
            Directory.Delete(m_sTemp, true);
        }

        /// <summary>
        /// Writes a one-line shell script. The file only has to exist for the manager to treat its
        /// path as valid, whatever extension the name carries.
        /// </summary>
        private string Program(string sName)
        {
            string sPath = Path.Combine(m_sTemp, sName);
            File.WriteAllText(sPath, "#!/bin/sh\n");
            return sPath;
        }

        /// <summary>
        /// Registers one trigger and one exec action in the root folder, with a null working
        /// directory. The service is disposed once the task is registered.
        /// </summary>
        private static void CreateTask(string sName, Trigger trigger, string sProgram, string sArguments)
        {
            using (var service = new TaskService())
            {
                TaskDefinition td = service.NewTask();
                td.Triggers.Add(trigger);
                td.Actions.Add(new ExecAction(sProgram, sArguments, null));
                service.RootFolder.RegisterTaskDefinition(sName, td);
            }
        }

        /// <summary>
        /// Each call builds a new manager, so the result reflects the current store.
        /// SingleOrDefault yields default when no entry has the name and throws if two entries
        /// share it.
        /// </summary>
        private static cSMGlobal.STARTUP_PROGRAM Listed(string sName)
        {
            return new cStartupManager().GetStatupInfo().SingleOrDefault(p => p.Item == sName);
        }

        /// <summary>Two log-on tasks, one with arguments and one without, and a daily task.</summary>
        private void CreateTwoLogonTasks(out string sProgram1, out string sProgram2)
        {
            sProgram1 = Program("tray.exe");
            sProgram2 = Program("sync.exe");
            CreateTask("TrayHelper", new LogonTrigger(), sProgram1, "/min");
            CreateTask("SyncAgent", new LogonTrigger(), sProgram2, null);
            // The daily task exists so the listing test can show that only log-on tasks count as
            // start-up programs.
            CreateTask("NightlyBackup", new DailyTrigger(), Program("backup.exe"), null);
        }

        [Fact]
        public void GetStatupInfo_ListsTheLogonTasks()
        {
            CreateTwoLogonTasks(out string sProgram1, out string sProgram2);

            List<cSMGlobal.STARTUP_PROGRAM> lstItems = new cStartupManager().GetStatupInfo();

            // a daily task is no start-up program
            Assert.Equal(new[] { "SyncAgent", "TrayHelper" }, lstItems.Select(p => p.Item).OrderBy(s => s));
            cSMGlobal.STARTUP_PROGRAM oTray = lstItems.Single(p => p.Item == "TrayHelper");
            // Command joins path and arguments with a space, for example "<temp>/tray.exe /min",
            // while FilePath keeps the path alone.
            Assert.Equal(sProgram1 + " /min", oTray.Command);
            Assert.Equal(sProgram1, oTray.FilePath);
            Assert.Equal(cSMGlobal.eScheduleLocation.TaskScheduler, oTray.ScheduleLocation);
            // The root folder gives the task path a leading backslash.
            Assert.Equal("\\TrayHelper", oTray.SchedulePath);
            Assert.Equal(cSMGlobal.eCurrentStatus.Enabled, oTray.Status);
            Assert.False(oTray.InvalidPath);
            cSMGlobal.STARTUP_PROGRAM oSync = lstItems.Single(p => p.Item == "SyncAgent");
            // With null arguments the path is still read back whole and found on disk.
            Assert.Equal(sProgram2, oSync.FilePath);
            Assert.False(oSync.InvalidPath);
        }

        [Fact]
        public void DisableItem_ThenEnableItem_TaskIsKeptAndBackAsItWas()
        {
            CreateTwoLogonTasks(out _, out _);
            var oManager = new cStartupManager();

            // Listed re-reads the list after each call, so oDisabled carries the state after
            // disabling.
            Assert.Equal(cSMGlobal.eResult.SUCCESS, oManager.DisableItem(Listed("TrayHelper")));
            cSMGlobal.STARTUP_PROGRAM oDisabled = Listed("TrayHelper");
            Assert.Equal(cSMGlobal.eCurrentStatus.Disabled, oDisabled.Status);
            Assert.Equal(cSMGlobal.eCurrentStatus.Enabled, Listed("SyncAgent").Status);
            // Confirms that the task itself was disabled in the scheduler rather than deleted.
            using (var service = new TaskService())
                Assert.Equal(TaskState.Disabled, service.GetTask("TrayHelper").State);

            Assert.Equal(cSMGlobal.eResult.SUCCESS, oManager.EnableItem(oDisabled));
            cSMGlobal.STARTUP_PROGRAM oEnabled = Listed("TrayHelper");
            Assert.Equal(cSMGlobal.eCurrentStatus.Enabled, oEnabled.Status);
            // Enabling returns the same task: its command and schedule path match the disabled
            // entry.
            Assert.Equal(oDisabled.Command, oEnabled.Command);
            Assert.Equal(oDisabled.SchedulePath, oEnabled.SchedulePath);
        }

        [Fact]
        public void EnableItem_TaskThatIsGone_GivesItemExists()
        {
            CreateTwoLogonTasks(out _, out _);
            // The entry is captured while the task exists and the task is then deleted, so
            // EnableItem works from an entry whose task is gone.
            cSMGlobal.STARTUP_PROGRAM oItem = Listed("SyncAgent");
            using (var service = new TaskService())
                service.RootFolder.DeleteTask("SyncAgent");

            Assert.Equal(cSMGlobal.eResult.ITEMEXISTS, new cStartupManager().EnableItem(oItem));
        }

        [Fact]
        public void RemoveItem_TaskIsGone()
        {
            CreateTwoLogonTasks(out _, out _);

            // RemoveItem reports success as a bool, unlike DisableItem and EnableItem, which
            // return eResult.
            Assert.True(new cStartupManager().RemoveItem(Listed("TrayHelper")));

            Assert.Null(Listed("TrayHelper"));
            Assert.NotNull(Listed("SyncAgent"));
            using (var service = new TaskService())
                Assert.Null(service.GetTask("TrayHelper"));
        }

        [Fact]
        public void AddInStartupList_RunOnceProgramsLandInTheRunOnceKey_RunProgramStartsAtLogon()
        {
            string sProgram1 = Program("updater.exe"), sProgram2 = Program("cleanup.exe"), sProgram3 = Program("notes.exe");
            // The names are recorded before adding, so Dispose removes them even if an assertion
            // fails first.
            m_lstAdded.AddRange(new[] { "StartupTestUpdater", "StartupTestCleanup", "StartupTestNotes" });
            var lstExisting = new List<string>();
            var oManager = new cStartupManager();
            // The handler only records names and leaves bAction unchanged. None of the three names
            // exists yet, so it should never fire.
            oManager.ItemExists += (object sender, string strItem, ref bool bAction) => lstExisting.Add(strItem);

            oManager.AddInStartupList("StartupTestUpdater", sProgram1, "", cSMGlobal.eUserType.CurrentUser, cSMGlobal.eStartType.RunOnce);
            oManager.AddInStartupList("StartupTestCleanup", sProgram2, "", cSMGlobal.eUserType.CurrentUser, cSMGlobal.eStartType.RunOnce);
            oManager.AddInStartupList("StartupTestNotes", sProgram3, "", cSMGlobal.eUserType.CurrentUser, cSMGlobal.eStartType.Run);

            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(RUNONCE_KEY))
            {
                // With empty arguments the stored value is the bare program path.
                Assert.Equal(sProgram1, oKey.GetValue("StartupTestUpdater"));
                Assert.Equal(sProgram2, oKey.GetValue("StartupTestCleanup"));
            }
            Assert.Empty(lstExisting);
            // a Run program starts as a log-on task where the system's major version is above 5,
            // else from the Run key
            if (Environment.OSVersion.Version.Major > 5)
                Assert.Equal(sProgram3, Listed("StartupTestNotes").FilePath);
            else
                using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(RUN_KEY))
                    Assert.Equal(sProgram3, oKey.GetValue("StartupTestNotes"));
        }

        [Fact]
        public void AddInStartupList_AllUsers_64BitProgramThroughThe64BitView_OtherProgramDirectly()
        {
            string sProgram64 = Program("agent64.exe"), sScript = Program("agent.sh");
            // a PE header whose machine type is x64 (0x8664)
            var abProgram = new byte[0x100];
            // In the PE format, offset 0x3C holds the file offset of the "PE\0\0" signature (0x80
            // here). The machine field follows it little-endian, so bytes 0x64 0x86 read as
            // 0x8664.
            abProgram[0] = (byte)'M'; abProgram[1] = (byte)'Z'; abProgram[0x3C] = 0x80;
            new byte[] { (byte)'P', (byte)'E', 0, 0, 0x64, 0x86 }.CopyTo(abProgram, 0x80);
            File.WriteAllBytes(sProgram64, abProgram);
            // the 64-bit view opens the RunOnce key that Windows always has; Mono's registry lacks it
            bool bKeyMade = Registry.LocalMachine.OpenSubKey(RUNONCE_KEY) == null;
            // CreateSubKey also opens an existing key. It is closed at once because only its
            // existence matters.
            Registry.LocalMachine.CreateSubKey(RUNONCE_KEY).Close();
            try
            {
                var oManager = new cStartupManager();
                oManager.AddInStartupList("StartupTestAgent64", sProgram64, "", cSMGlobal.eUserType.AllUsers, cSMGlobal.eStartType.RunOnce);
                // The script has no MZ header, so it goes down the other branch, and both values
                // must still land in the same LocalMachine RunOnce key.
                oManager.AddInStartupList("StartupTestAgent", sScript, "", cSMGlobal.eUserType.AllUsers, cSMGlobal.eStartType.RunOnce);

                using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(RUNONCE_KEY))
                {
                    Assert.Equal(sProgram64, oKey.GetValue("StartupTestAgent64"));
                    Assert.Equal(sScript, oKey.GetValue("StartupTestAgent"));
                }
            }
            finally
            {
                if (bKeyMade)
                    Registry.LocalMachine.DeleteSubKeyTree(RUNONCE_KEY, false);
                else
                    using (RegistryKey oKey = Registry.LocalMachine.OpenSubKey(RUNONCE_KEY, true))
                    {
                        oKey.DeleteValue("StartupTestAgent64", false);
                        oKey.DeleteValue("StartupTestAgent", false);
                    }
            }
        }

        [Fact]
        public void AddInStartupList_NameTaken_RaisesItemExistsAndKeepsTheEntry()
        {
            string sProgram1 = Program("updater.exe"), sProgram2 = Program("other.exe");
            m_lstAdded.Add("StartupTestUpdater");
            var lstExisting = new List<string>();
            var oManager = new cStartupManager();
            oManager.ItemExists += (object sender, string strItem, ref bool bAction) => lstExisting.Add(strItem);
            // The first add creates the entry. The second reuses the name with a different
            // program.
            oManager.AddInStartupList("StartupTestUpdater", sProgram1, "", cSMGlobal.eUserType.CurrentUser, cSMGlobal.eStartType.RunOnce);

            oManager.AddInStartupList("StartupTestUpdater", sProgram2, "", cSMGlobal.eUserType.CurrentUser, cSMGlobal.eStartType.RunOnce);

            // The event fires exactly once, carrying the taken name, and the stored value still
            // points at the first program.
            Assert.Equal(new[] { "StartupTestUpdater" }, lstExisting);
            using (RegistryKey oKey = Registry.CurrentUser.OpenSubKey(RUNONCE_KEY))
                Assert.Equal(sProgram1, oKey.GetValue("StartupTestUpdater"));
        }

        [Fact]
        public void ProgramThatDoesNotExist_IsListedAsInvalidAndNotDisabled()
        {
            // The task points at a file that was never created in the temporary folder.
            CreateTask("OldTool", new LogonTrigger(), Path.Combine(m_sTemp, "removed.exe"), "/quiet");

            cSMGlobal.STARTUP_PROGRAM oItem = Listed("OldTool");

            Assert.True(oItem.InvalidPath);
            // Disabling is refused with FAIL, and the fresh listing still shows Enabled, so the
            // task was left untouched.
            Assert.Equal(cSMGlobal.eResult.FAIL, new cStartupManager().DisableItem(oItem));
            Assert.Equal(cSMGlobal.eCurrentStatus.Enabled, Listed("OldTool").Status);
        }
    }
}
