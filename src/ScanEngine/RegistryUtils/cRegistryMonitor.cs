/*
 * Watches a registry key by comparing text snapshots of it. Start runs MonitorThread on a
 * background thread. That thread turns the key into one string with ReadKey and AppendKey, and
 * raises RegChanged whenever the string differs from the one before. m_Thread and m_StopEvent are
 * shared with Stop. Stop sets the current run's event and waits for the thread to end, unless Stop
 * is called from that thread. A read failure clears m_Thread before Error is raised, so
 * IsMonitoring turns false and Start can begin a new run.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace ScanEngine.RegistryUtils
{
    /// <summary>
    /// Watches one registry key and everything under it, and raises RegChanged when a value or
    /// subkey there changes. The key is read again on a worker thread every PollInterval
    /// milliseconds and compared with the last reading (Mono's registry has no change
    /// notification). Error is raised, and watching ends, when the key cannot be read.
    /// </summary>
    public class cRegistryMonitor
    {
        private readonly RegistryHive m_Hive;
        private readonly string m_KeyPath;
        private ManualResetEvent m_StopEvent;
        private Thread m_Thread;

        /// <summary>
        /// Read again at every wait, so a new value takes effect from the next poll. A change that
        /// is undone within one interval is never seen.
        /// </summary>
        public int PollInterval = 500;

        public event EventHandler RegChanged;
        public event ErrorEventHandler Error;

        public cRegistryMonitor(RegistryHive oHive, string sKeyPath)
        {
            m_Hive = oHive;
            m_KeyPath = sKeyPath;
        }

        public bool IsMonitoring
        {
            get { return m_Thread != null; }
        }

        public void Start()
        {
            // A second Start during a run does nothing. After Stop, or after an error has cleared
            // m_Thread, Start begins a new run.
            if (m_Thread != null)
                return;
            // Each run has its own stop signal, so a run stopped from its own thread cannot be
            // revived by a later Start.
            ManualResetEvent oStopEvent = m_StopEvent = new ManualResetEvent(false);
            m_Thread = new Thread(() => MonitorThread(oStopEvent));
            m_Thread.IsBackground = true;
            m_Thread.Name = "cRegistryMonitor";
            m_Thread.Start();
        }

        public void Stop()
        {
            Thread oThread = m_Thread;
            if (oThread == null)
                return;
            // Setting the event ends the wait in WaitOne at once, so Stop does not wait out a
            // whole PollInterval.
            m_StopEvent.Set();
            // A handler of RegChanged may stop the monitor from the monitor's own thread.
            if (oThread != Thread.CurrentThread)
                oThread.Join();
            m_Thread = null;
        }

        private void MonitorThread(ManualResetEvent oStopEvent)
        {
            try
            {
                // The first reading is only the baseline, so the key's state at start raises no
                // RegChanged. If this reading fails, Error is raised at once.
                string sLast = ReadKey();
                while (!oStopEvent.WaitOne(PollInterval))
                {
                    string sNow = ReadKey();
                    if (sNow != sLast)
                    {
                        sLast = sNow;
                        // The handler is copied first so that an unsubscribe between the null
                        // check and the call cannot leave it null.
                        EventHandler oHandler = RegChanged;
                        if (oHandler != null)
                            oHandler(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                // m_Thread is cleared before Error is raised, so a handler of Error can call Start
                // again.
                m_Thread = null;
                ErrorEventHandler oHandler = Error;
                if (oHandler != null)
                    oHandler(this, new ErrorEventArgs(ex));
            }
        }

        private string ReadKey()
        {
            using (RegistryKey oKey = GetHiveKey().OpenSubKey(m_KeyPath, false))
            {
                // A missing key becomes an exception. The catch in MonitorThread turns it into
                // Error.
                if (oKey == null)
                    throw new IOException(string.Format("Registry key {0}\\{1} cannot be opened.", m_Hive, m_KeyPath));
                StringBuilder sbKey = new StringBuilder();
                AppendKey(oKey, sbKey);
                return sbKey.ToString();
            }
        }

        private static void AppendKey(RegistryKey oKey, StringBuilder sbKey)
        {
            string[] sValueNames = oKey.GetValueNames();
            // Names are sorted so that the same contents always give the same text. For example,
            // values "b" and "A" are written as "A=…" and then "b=…".
            Array.Sort(sValueNames, StringComparer.OrdinalIgnoreCase);
            foreach (string sName in sValueNames)
            {
                // Environment names are not expanded, so only the stored text is compared. Byte
                // data becomes hex such as "01-0A", and multi-string data is joined with NUL.
                object oValue = oKey.GetValue(sName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                string sValue = oValue is byte[] ? BitConverter.ToString((byte[])oValue) : oValue is string[] ? string.Join("\0", (string[])oValue) : Convert.ToString(oValue);
                sbKey.Append(sName).Append('=').Append(sValue).Append('\n');
            }
            string[] sSubKeyNames = oKey.GetSubKeyNames();
            Array.Sort(sSubKeyNames, StringComparer.OrdinalIgnoreCase);
            foreach (string sSubKeyName in sSubKeyNames)
            {
                using (RegistryKey oSubKey = oKey.OpenSubKey(sSubKeyName, false))
                {
                    if (oSubKey == null)
                        continue;
                    // "[name]" opens a subkey and "[]" closes it. Because of these markers, the
                    // same value under a different subkey or depth gives different text.
                    sbKey.Append('[').Append(sSubKeyName).Append("]\n");
                    AppendKey(oSubKey, sbKey);
                    sbKey.Append("[]\n");
                }
            }
        }

        private RegistryKey GetHiveKey()
        {
            switch (m_Hive)
            {
                case RegistryHive.ClassesRoot:
                    return Registry.ClassesRoot;
                case RegistryHive.CurrentUser:
                    return Registry.CurrentUser;
                case RegistryHive.LocalMachine:
                    return Registry.LocalMachine;
                case RegistryHive.Users:
                    return Registry.Users;
                case RegistryHive.CurrentConfig:
                    return Registry.CurrentConfig;
                // Any other hive value falls back to PerformanceData.
                default:
                    return Registry.PerformanceData;
            }
        }
    }
}
