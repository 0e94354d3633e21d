using System;
using System.Collections.Generic;
using ScanEngine.Core;

namespace AdvancedSystemProtector.UserControls
{
    /// <summary>
    /// Collects the localized names of the week days listed in a DaysOfTheWeek text such as
    /// "Monday, Friday" (used by ucSettings.GetWeekDaysString).
    /// </summary>
    public class DayNameCollector
    {
        public List<string> lstDayNames;

        /// <summary>
        /// Adds the localized name of one day (the same resource strings 180-186, Sunday to
        /// Saturday, that the all-days text uses); a name that is not a day is added as it is.
        /// Always returns true so that Enumerable.All visits every day.
        /// </summary>
        public bool AddDayName(string sDayName)
        {
            DayOfWeek eDay;
            if (Enum.TryParse(sDayName.Trim(), true, out eDay))
            {
                lstDayNames.Add(cResourceManager.LoadString((180 + (int)eDay).ToString()));
            }
            else
            {
                lstDayNames.Add(sDayName.Trim());
            }
            return true;
        }
    }
}
