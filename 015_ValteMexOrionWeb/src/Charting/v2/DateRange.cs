/*
 * Holds a start and end DateTime and builds ranges that end now and reach back a given number of
 * days, in local time or in UTC.
 */
using System;

namespace ValteMex.Orion.Web.Charting.v2
{
    public class DateRange
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        public static DateRange FromDaysAgo(int daysAgo)
        {
            return FromDaysAgo(DateTime.Now, daysAgo);
        }

        public static DateRange FromDaysAgoUtc(int daysAgo)
        {
            return FromDaysAgo(DateTime.UtcNow, daysAgo);
        }

        /// <summary>
        /// Both public factories share this helper. For example, daysAgo 7 puts StartDate exactly
        /// seven days before endDate, and a negative count puts StartDate after EndDate.
        /// </summary>
        private static DateRange FromDaysAgo(DateTime endDate, int daysAgo)
        {
            return new DateRange
                       {
                           EndDate = endDate,
                           StartDate = endDate - TimeSpan.FromDays(daysAgo),
                       };
        }
    }
}
