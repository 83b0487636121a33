/*
 * Converts between dates and whole interval numbers counted from Interval.Origin, and decides
 * whether a flow's time falls in the interval due for flushing. The overloads that take no minute
 * count use a shared static interval length, which defaults to 1 and is changed only through
 * MinutesInInterval.
 */
using System;

namespace ValteMex.Orion.NetFlow.TopXXProcessing
{
    public static class TopXXUtils
    {
        private static int _minutesInInterval = 1;

        /// <summary>
        /// For LastIntervalFromBuffer with 5-minute intervals, if now minus FlushingDelay is 37
        /// minutes past origin (interval 7), a flow at 32 minutes (interval 6) matches and one at
        /// 37 minutes does not. EachIntervalSeparately matches every flow, and any other value
        /// throws.
        /// </summary>
        public static bool TimeCondition(int intervalInMinutes, FlushingAlgorithm flushingAlgorithm, DateTime flowTime, DateTime now)
        {
            switch (flushingAlgorithm)
            {
                case FlushingAlgorithm.LastIntervalFromBuffer:
                    return GetIntervalFromDate(flowTime, intervalInMinutes) == GetIntervalFromDate(now - FlushingDelay, intervalInMinutes) - 1;

                case FlushingAlgorithm.EachIntervalSeparately:
                    return true;

                default:
                    throw new ArgumentException("flushingAlgorithm");
            }
        }

        /// <summary>
        /// Defaults to TimeSpan.Zero until set, and is read only by LastIntervalFromBuffer.
        /// </summary>
        public static TimeSpan FlushingDelay { get; set; }

        public static int MinutesInInterval
        {
            set { _minutesInInterval = value; }
        }

        public static int GetIntervalFromDate(DateTime date, int minutesInInterval)
        {
            // The cast truncates toward zero, so 12.5 minutes in 5-minute intervals gives interval
            // 2.
            double totalMinutes = (date - Interval.Origin).TotalMinutes;
            return (int) (totalMinutes/ minutesInInterval);
        }

        public static int GetIntervalFromDate(DateTime date)
        {
            return GetIntervalFromDate(date, _minutesInInterval);
        }

        public static DateTime GetDateFromInterval(int interval, int minutesInInterval)
        {
            // Interval 2 with 5-minute intervals gives origin plus 10 minutes.
            double minutes = interval*minutesInInterval;
            return Interval.Origin.AddMinutes(minutes);
        }

        public static DateTime GetDateFromInterval(int interval)
        {
            return GetDateFromInterval(interval, _minutesInInterval);
        }

        public static TimeSpan GetSpanToEndOfCurrentInterval(DateTime currentTime, int minutesInInterval)
        {
            // At 12.5 minutes the current interval ends at 15, leaving 2.5 minutes; exactly at 10
            // minutes the full 5 minutes is returned.
            int interval = GetIntervalFromDate(currentTime, minutesInInterval);
            DateTime dateOfEndIntervale = GetDateFromInterval(interval + 1, minutesInInterval);
            return dateOfEndIntervale - currentTime;
        }
    }
}
