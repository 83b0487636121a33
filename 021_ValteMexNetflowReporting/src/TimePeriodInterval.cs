/*
 * Holds one time range and the sample resolution in minutes used to query it.
 */
using System;

namespace ValteMex.Netflow.Reporting
{
    public class TimePeriodInterval
    {
        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public int SampleMinutes { get; set; }

        /// <summary>
        /// Recomputed on every read, so it follows later edits to StartTime or EndTime.
        /// </summary>
        public TimeSpan Length
        {
            get { return EndTime - StartTime; }
        }

        public TimePeriodInterval(DateTime startTime, DateTime endTime, int sampleMinutes)
        {
            StartTime = startTime;
            EndTime = endTime;
            SampleMinutes = sampleMinutes;
        }
    }
}
