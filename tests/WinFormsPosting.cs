using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Mono's WinForms context posts everything (a background worker's completion among it) through
    /// one control made on the first thread of the process that made a control. When that was a
    /// test's own thread, now gone, no later completion is ever run; a test that waits for one on
    /// its thread makes that thread the one posts go to first.
    /// </summary>
    internal static class WinFormsPosting
    {
        public static void ToThisThread()
        {
            Control oControl = new Control();
            oControl.CreateControl();
            typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, oControl);
        }

        /// <summary>Lets this thread's message loop run until the condition holds (or nSeconds pass).</summary>
        public static bool WaitFor(Func<bool> fnDone, int nSeconds = 60)
        {
            for (int i = 0; i < nSeconds * 50 && !fnDone(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return fnDone();
        }
    }
}
