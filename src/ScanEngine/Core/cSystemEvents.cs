using System;
using Microsoft.Win32;

namespace ScanEngine.Core
{
    /// <summary>
    /// System Events for POwer Mode Changed
    /// </summary>
    public class cSystemEvents
    {
        /// <summary>
        /// Delegate for PowerMode Events
        /// </summary>
        /// <param name="e"></param>
        public delegate void delPowerModeChangeEvent(PowerModeChangedEventArgs e);

        /// <summary>
        /// Power Mode Event
        /// </summary>
        public event delPowerModeChangeEvent ePowerModeChanged_Event;

        /// <summary>
        /// Cotr
        /// </summary>
        public cSystemEvents()
        {
            // SystemEvents holds this handler through a static event, so the instance stays
            // reachable for the life of the process unless it unsubscribes.
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
        }

        /// <summary>
        /// Power Mode Link
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // The null check keeps a power change with no subscribers from throwing.
            if (ePowerModeChanged_Event != null)
            {
                ePowerModeChanged_Event(e);
            }
        }
    }
}
