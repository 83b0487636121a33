using System;

namespace ValteMex.Netflow.Common.Utility
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The time truncated to the whole minute (seconds and their fractions dropped); the kind
        /// is kept.
        /// </summary>
        public static DateTime RemoveSeconds(this DateTime time)
        {
            return new DateTime(time.Ticks - time.Ticks % TimeSpan.TicksPerMinute, time.Kind);
        }
    }
}
