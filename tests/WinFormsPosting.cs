using System.Reflection;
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
    }
}
