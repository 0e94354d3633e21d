/*
 * Keeps one running copy of the application by means of a named system mutex, and hands a launch
 * argument to the copy that is already running. Start takes and holds the mutex in the shared
 * static field, and Stop releases it. isApplicationRunning only checks whether the mutex already
 * exists. ShowFirstInstance stores the argument in the registry, then broadcasts a window message
 * so the running copy can read it.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using ScanEngine.Core;
using ScanEngine.Utils;
using Microsoft.Win32;

namespace ScanEngine.Core
{
    /// <summary>
    /// Win Single Instance Class
    /// </summary>
    public static class WinSingleInstance
    {
        private static Mutex m;
        private static object mylock = new object();

        /// <summary>
        /// Is Application Running
        /// </summary>
        /// <returns></returns>
        public static bool isApplicationRunning()
        {
            bool ret = false;

            try
            {
                string AppName = string.Format(@"{0}", "CalveVan_1B69-9224-4D33-BC81-BD9AEE3BB87A");
                // Passing false means this call does not take ownership. The out flag is true only
                // if this call created the mutex, so closing it right away leaves any holder's
                // mutex untouched.
                m = new Mutex(false, AppName, out ret);
                m.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            // If creating the mutex throws, ret stays false, so the method reports that the
            // application is running.
            return !ret;
        }

        /// <summary>
        /// Start Instance
        /// </summary>
        /// <returns></returns>
        public static bool Start()
        {
            bool ret = false;
            string AppName = string.Format(@"{0}", "CalveVan_1B69-9224-4D33-BC81-BD9AEE3BB87A");
            // This call owns the mutex only when it is newly created, and true is returned only in
            // that case. The handle stays in the field until Stop releases it.
            m = new Mutex(true, AppName, out ret);
            return ret;
        }

        /// <summary>
        /// Show First Instance
        /// </summary>
        /// <param name="args"></param>
        public static void ShowFirstInstance(string args)
        {
            CUtils oUtils = new CUtils();
            try
            {
                if (isApplicationRunning())
                {
                    // The registry value is written before the broadcast, so the receiving
                    // instance finds it when the message arrives.
                    cGlobal.SetUserAppDataRegistryValue(@"ActivationCode", args, RegistryValueKind.String);
                    cWin32APIs.PostMessage((IntPtr)cWin32APIs.HWND_BROADCAST, cWin32APIs.WM_SHOWFIRSTINSTANCE, IntPtr.Zero,
                   IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                oUtils.WriteToFile(@"ShowFirstInstance: " + ex.Message);
            }
        }

        /// <summary>
        /// Stop Instance
        /// </summary>
        public static void Stop()
        {
            // Mutex ownership belongs to a thread, so this must run on the thread that called
            // Start.
            m.ReleaseMutex();
        }
    }
}
