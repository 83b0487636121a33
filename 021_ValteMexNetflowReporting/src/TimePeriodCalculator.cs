using System;
using System.Collections.Generic;
using log4net;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Common.Utility;
using ValteMex.Netflow.Reporting.DAL;

namespace ValteMex.Netflow.Reporting
{
    /// <summary>
    /// Splits a chart time range into load intervals whose start is aligned to the stored sample
    /// resolution, so that long ranges can be loaded piece by piece.
    /// </summary>
    public class TimePeriodCalculator
    {
        private static Log log = new Log();

        private readonly Func<DateTime> getTimeFunc;
        private readonly Func<int> getProgressiveChartThreshold;
        private readonly Func<int> getMaxIntervals;
        private readonly Func<int> getUncompressedDataInMinutes;

        /// <summary>
        /// Initializes calculations with default functions from current environment.
        /// </summary>
        public TimePeriodCalculator()
            : this(() => DateTime.Now,
                () => GlobalSettingsDALCached.WebProgressiveChartTimeThreshold,
                () => GlobalSettingsDALCached.WebMaxChartIntervals,
                () => GlobalSettingsDALCached.KeepUncompressedDataInMinutes)
        {
        }

        /// <summary>
        /// The delegates are evaluated on each calculation, so the clock and the settings can be
        /// replaced, and a change to a setting takes effect without a new instance.
        /// </summary>
        public TimePeriodCalculator(Func<DateTime> getTimeFunc, Func<int> getProgressiveChartThreshold, Func<int> getMaxIntervals, Func<int> getUncompressedDataInMinutes)
        {
            this.getTimeFunc = getTimeFunc;
            this.getProgressiveChartThreshold = getProgressiveChartThreshold;
            this.getMaxIntervals = getMaxIntervals;
            this.getUncompressedDataInMinutes = getUncompressedDataInMinutes;
        }

        /// <summary>
        /// Calculates collection of intervals from specified time range.
        /// </summary>
        /// <param name="startTime">Start time of the range. Must be in past or now.</param>
        /// <param name="endTime">End time of the range. Cannot be in past.</param>
        /// <param name="trimStartTimeEndTime">If true, trim last two minutes as Flow Processor does not store complete values in last minute and switch time (1min-15min-1 hour) is sometimes ambiguous.
        /// When trimmed, the period is extended backwards if the start date falls out detail period.</param>
        public List<TimePeriodInterval> CalculateIntervals(DateTime startTime, DateTime endTime, bool trimStartTimeEndTime)
        {
            log.DebugFormat("Calculating intervals. startTime: {0}, endTime: {1}, trimStartTimeEndTime: {2}", startTime, endTime, trimStartTimeEndTime);

            // An equal start and end is allowed and gives a zero-length range.
            if (startTime > endTime)
            {
                throw new InvalidOperationException("startTime must be less or equal than endTime");
            }

            var now = getTimeFunc();
            // trim seconds
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);

            // A start at or after the current minute has no stored data, so an empty list is
            // returned and callers must handle it.
            if (startTime.RemoveSeconds() >= now)
            {
                log.DebugFormat("Start time {0} is in future (now: {1}), returning empty collection.", startTime, now);
                return new List<TimePeriodInterval>();
            }
            
            // The length is taken before trimming, so the trimmed range keeps the requested
            // duration and is only shifted back.
            var totalTimeDifference = endTime.RemoveSeconds() - startTime.RemoveSeconds();
            log.DebugFormat("Requested time range: {0}", totalTimeDifference);

            if (trimStartTimeEndTime)
            {
                log.Debug("Trimming start & end times.");
                endTime = endTime.Subtract(TimeSpan.FromMinutes(2)).RemoveSeconds();
                // if requested chart range is around detail tables time, we must normalize it so we do not produce additional progressive interval
                // which has non-distinguishable sample times
                int uncompressedDataInMinutes = getUncompressedDataInMinutes();
                // Fractional minutes are truncated here, so a range of 59.9 minutes compares as
                // 59.
                int requestedTimeInMinutes = (int)totalTimeDifference.TotalMinutes;
                // For example, with 60 minutes kept uncompressed, a request of 60 or 59 minutes
                // becomes 58 minutes, so the whole range stays inside the 1-minute tables.
                if (requestedTimeInMinutes == uncompressedDataInMinutes || requestedTimeInMinutes == uncompressedDataInMinutes - 1)
                {
                    log.DebugFormat("Requested time range ({0} minutes) is near detail table boundary ({1} minutes). Stripping two minutes.", requestedTimeInMinutes, uncompressedDataInMinutes);
                    totalTimeDifference = TimeSpan.FromMinutes(uncompressedDataInMinutes - 2);
                }

                // start time must be moved back if needed (45 minutes -> 40 minutes range)
                startTime = endTime - totalTimeDifference;
            }
            else
            {
                // Without trimming, only seconds are dropped, so the end can still fall in the
                // current, incomplete minute.
                startTime = startTime.RemoveSeconds();
                endTime = endTime.RemoveSeconds();
            }

            // initial time must be aligned back to nearest
            var requestedSampleMinutes = GetSampleMinutes(startTime, now);
            // The resolution comes from the start time, because the oldest point sets the coarsest
            // table in use. Example: 10:37 at 15-minute samples aligns to 10:30.
            startTime = AlignToNearestSampleTimeBack(startTime, requestedSampleMinutes);

            // Aligning back can only lengthen the range, so it is measured again before it is
            // compared with the threshold.
            totalTimeDifference = endTime - startTime;

            log.DebugFormat("Aligned start time: {0}, end time: {1}. Final time range: {2}. Sample minutes: {3}.", startTime, endTime, totalTimeDifference, requestedSampleMinutes);
            
            int progressiveThresholdInMinutes = getProgressiveChartThreshold();
            // The comparison is strict, so a range exactly at the threshold is loaded as a single
            // interval.
            bool usesProgressiveLoading = totalTimeDifference.TotalMinutes > progressiveThresholdInMinutes;

            log.DebugFormat("Progressive threshold is {0} minutes. Final time range is {1} minutes. Progressive loading: {2}.", progressiveThresholdInMinutes, totalTimeDifference.TotalMinutes, usesProgressiveLoading);

            List<TimePeriodInterval> chartIntervals;
            if (usesProgressiveLoading)
            {
                // total time difference is over time threshold, do progressive loading
                chartIntervals = CalculateProgressiveIntervals(startTime, endTime, now, requestedSampleMinutes, progressiveThresholdInMinutes);
            }
            else
            {
                // time difference is below threshold
                // all queries are fast, single interval is sufficient
                chartIntervals = new List<TimePeriodInterval>();
                chartIntervals.Add(new TimePeriodInterval(startTime, endTime, requestedSampleMinutes));
            }

            log.DebugFormat("Intervals calculated, count: {0}.", chartIntervals.Count);
            return chartIntervals;
        }

        /// <summary>
        /// Returns 1, 15, 60 or 1440. The summary period boundaries are checked from the newest to
        /// the oldest, so the first boundary the time reaches decides the resolution.
        /// </summary>
        private int GetSampleMinutes(DateTime time, DateTime now)
        {
            if (time >= SummaryTimeoutsDAL.GetSummary1Period(now)) return 1;
            if (time >= SummaryTimeoutsDAL.GetSummary2Period(now)) return 15;
            if (time >= SummaryTimeoutsDAL.GetSummary3Period(now)) return 60;
            return 1440;
        }

        /// <summary>
        /// Supports only the four resolutions that GetSampleMinutes returns; any other value
        /// throws. Day alignment goes to local midnight of the value and keeps its Kind.
        /// </summary>
        private DateTime AlignToNearestSampleTimeBack(DateTime time, int sampleMinutes)
        {
            time = time.RemoveSeconds();
            if (sampleMinutes == 1) return time;
            if (sampleMinutes == 15) return time.AddMinutes(-(time.Minute % 15));
            if (sampleMinutes == 60) return new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0, time.Kind);
            if (sampleMinutes == 1440) return new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, time.Kind);
            throw new InvalidOperationException("unsupported sample time");
        }

        /// <summary>
        /// Produces equal-length chunks at the start's resolution, plus an optional final detail
        /// interval when the end is still inside the 1-minute tables.
        /// </summary>
        private List<TimePeriodInterval> CalculateProgressiveIntervals(DateTime startTime, DateTime endTime, DateTime now, int sampleMinutes, int progressiveThreshold)
        {
            log.DebugFormat("Calculating progressive intervals. startTime={0}, endTime={1}, now={2}, sampleMinutes={3}, progressiveThreshold={4}", startTime, endTime, now, sampleMinutes, progressiveThreshold);

            // detect if the end time is in detail table
            int endTimeSampleMinutes = GetSampleMinutes(endTime, now);
            // The detail interval is used only when the end time itself is still at 1-minute
            // resolution.
            var endInDetailTables = endTimeSampleMinutes == 1;

            var maxIntervals = getMaxIntervals();
            log.DebugFormat("MaxIntervals={0}, End time in detail tables: {1}", maxIntervals, endInDetailTables);

            // detail interval is optional, evaluate only if needed
            TimePeriodInterval detailInterval = null;
            var result = new List<TimePeriodInterval>();
            if (endInDetailTables)
            {
                // align start time to n minutes, where n is sample minutes - expression: timestamp modulo n
                var detailIntervalStartTime = AlignToNearestSampleTimeBack(endTime - TimeSpan.FromMinutes(progressiveThreshold + 15), sampleMinutes);

                if (detailIntervalStartTime <= startTime)
                {
                    // whole time range is in detail interval, progressive loading not needed
                    log.DebugFormat("Detail interval covers whole time range, returning one interval, startTime={0}, endTime={1}.", startTime, endTime);
                    result.Add(new TimePeriodInterval(startTime, endTime, sampleMinutes));
                    return result;
                }

                // have detail interval at the end, 15 minute time resolution is spare
                detailInterval = new TimePeriodInterval(detailIntervalStartTime, endTime, sampleMinutes);
                log.DebugFormat("Detail interval calculated, startTime={0}, endTime={1}, length={2}.", detailInterval.StartTime, detailInterval.EndTime, detailInterval.Length);

                // substract detail interval occupied slot from max intervals
                maxIntervals--;

                // now move interval end time to start of detail interval
                endTime = detailIntervalStartTime;
            }

            var intervalsTotalTime = endTime - startTime;
            var intervalsTotalTimeMinutes = (int)intervalsTotalTime.TotalMinutes;

            // If the remaining span is zero or negative, the count is 0 and result may be empty
            // when it is indexed below.
            int intervalLength = GetIntervalLength(progressiveThreshold, intervalsTotalTimeMinutes, sampleMinutes, maxIntervals);
            int intervalCount = GetIntervalCount(intervalsTotalTimeMinutes, intervalLength);

            log.DebugFormat("Time range from {0} to {1} ({2} minutes) split into {3} intervals (interval length: {4} minutes)", startTime, endTime, intervalsTotalTimeMinutes, intervalCount, intervalLength);

            // calculate remaining intervals
            var currentStart = startTime;
            for (int i = 0; i < intervalCount; i++)
            {
                DateTime currentEnd = currentStart.AddMinutes(intervalLength);
                // The last chunk is clipped to the end, so the chunks are contiguous and never
                // overshoot.
                if (currentEnd > endTime)
                {
                    currentEnd = endTime;
                }

                result.Add(new TimePeriodInterval(currentStart, currentEnd, sampleMinutes));
                currentStart = currentEnd;
            }

            // process last loaded interval
            var lastInterval = result[result.Count - 1];
            var lastIntervalTimeLength = (int)lastInterval.Length.TotalMinutes;

            // if last interval is too short, merge it to previous
            if (lastIntervalTimeLength < intervalLength / 2 || lastIntervalTimeLength < progressiveThreshold)
            {
                log.DebugFormat("Last interval (length={0}) is shorter than half of interval length or progressive threshold.", lastIntervalTimeLength);

                if (result.Count > 1) // multiple intervals in queue? just expand previous interval
                {
                    log.DebugFormat("Merging last interval with previous.");

                    // start time doesn't change, move end time forward
                    result[result.Count - 2].EndTime = lastInterval.EndTime;

                    // remove last interval
                    result.RemoveAt(result.Count - 1);
                }
                else if (detailInterval != null && lastIntervalTimeLength <= 15) // last larger interval too small and is less than 15 minutes, append it to detail interval
                {
                    log.DebugFormat("Merging last interval with detail interval.");

                    // move detail interval start a bit forward, move detail interval start
                    detailInterval.StartTime = lastInterval.StartTime;

                    result.RemoveAt(result.Count - 1);
                }
            }

            // The detail interval is added last, so intervals stay in chronological order.
            if (detailInterval != null)
            {
                // detail part is 15 minute interval (or maybe lower, if it was needed), no issue with adding it
                result.Add(detailInterval);
            }

            return result;
        }

        private int GetIntervalLength(int progressiveThreshold, int progressiveTotalMinutes, int sampleMinutes, int maxIntervals)
        {
            // base minutes is enough to accomodate progressive threshold minutes,
            // but must be divisible by sample minutes without rest
            // for example 15 min sample time & 50 minutes progressive threshold -> base minutes = 60 minutes
            // progressive threshold = 15 min, sample 60 -> 60
            int baseIntervalLength = GetBaseIntervalLength(progressiveThreshold, sampleMinutes);

            // maximal interval needed to split load requests
            // n*s means sample minutes, interval length will be base_minutes + n*s
            int sampleMinuteMultiplier = (int)Math.Ceiling(((double)progressiveTotalMinutes - maxIntervals * baseIntervalLength) / (maxIntervals * (double)sampleMinutes));
            // A range that already fits into maxIntervals base-length chunks needs no extension.
            if (sampleMinuteMultiplier < 0) sampleMinuteMultiplier = 0;

            // Example: 2000 minutes, base 60, 15-minute samples, 10 intervals:
            // ceil((2000-600)/150)=10, so the length is 60+150=210.
            int result = baseIntervalLength + sampleMinuteMultiplier * sampleMinutes;

            log.DebugFormat("Interval length calculated: {0} minutes. Base length: {1} minutes. Sample minutes: {2} Sample multiplier: {3}", result, baseIntervalLength, sampleMinutes, sampleMinuteMultiplier);

            return result;
        }

        /// <summary>
        /// Returns the smallest multiple of sampleMinutes that is at least progressiveThreshold,
        /// and at least one sample. Example: threshold 50 with 15-minute samples gives 60.
        /// </summary>
        private int GetBaseIntervalLength(int progressiveThreshold, int sampleMinutes)
        {
            // short base minutes must contain at least one sample and at once be greater than progressiveThreshold
            if (sampleMinutes >= progressiveThreshold) return sampleMinutes;
            if (progressiveThreshold % sampleMinutes == 0) return progressiveThreshold;
            return (progressiveThreshold / sampleMinutes + 1) * sampleMinutes;
        }

        private int GetIntervalCount(int progressiveTotalMinutes, int intervalLength)
        {
            int result = progressiveTotalMinutes / intervalLength;
            // Ceiling division: 2000 minutes in 210-minute chunks gives 10 chunks, the last one
            // partial.
            if (progressiveTotalMinutes % intervalLength != 0) result++; // append last interval for remaining minutes
            return result;
        }
    }
}
