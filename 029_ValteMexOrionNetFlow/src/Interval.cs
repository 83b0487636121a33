/*
 * Converts between times and numbered 15-minute intervals counted from midnight on 1 January 1970,
 * and between interval counts and time spans.
 */
using System;

namespace ValteMex.Orion.NetFlow
{
    internal static class Interval
    {
        public static int MinutesInInterval
        {
            get { return minutesInInterval; }
        }

        public static int IntervalsInDay
        {
            get
            {
                return 60 * 24 / MinutesInInterval; // 15 minute intervals (96 intervals per day)

            }
        }

        public static DateTime FromInterval(int interval)
        {
            return origin.AddMinutes(interval*MinutesInInterval);
        }

        /// <summary>
        /// Divides whole minutes since the origin by the interval length. 1970-01-01 01:07 is 67
        /// minutes, giving interval 4, which FromInterval turns back into 01:00.
        /// </summary>
        public static int FromDateTime(DateTime dateTime)
        {
            return (int)(dateTime - origin).TotalMinutes / MinutesInInterval;
        }

        public static int FromTimeSpan(TimeSpan timeSpan)
        {
            return (int)(timeSpan.TotalMinutes / MinutesInInterval);
        }

        /// <summary>
        /// Takes the remainder of the same minute count, so 01:07 gives 7.
        /// </summary>
        public static int MinutesIntoInterval(DateTime dateTime)
        {
            return (int)(dateTime - origin).TotalMinutes % MinutesInInterval;
        }

        public static DateTime Origin
        {
            get { return origin; }
        }

        /// <summary>
        /// Builds the span from minutes: 4 intervals give 60 minutes, which TimeSpan normalises to
        /// one hour.
        /// </summary>
        internal static TimeSpan ToTimeSpan(int intervals)
        {
            return new TimeSpan(0, intervals * MinutesInInterval, 0);
        }

        private static DateTime origin = new DateTime(1970, 1, 1); // Date that intervals start counting from (midnight 1/1/1970)
        private const int minutesInInterval = 15; // the number of minutes in one interval (for 15 minute intervals use a value of 15)

    }
}
