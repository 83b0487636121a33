/*
 * Formats a time zone's current name and UTC offset as a display line.
 */
using System;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.DisplayTypes
{
    class OrionTimeZone
    {
        public static string DisplayString(TimeZone zone)
        {
            var now = DateTime.Now;
            // Only whole hours are shown, so an offset of +5:30 prints as UTC5.
            var displayString = string.Format("Time Zone: {0} (UTC{1})", zone.IsDaylightSavingTime(now) ? zone.DaylightName : zone.StandardName, zone.GetUtcOffset(now).Hours);
            return displayString;
        }
    }
}
