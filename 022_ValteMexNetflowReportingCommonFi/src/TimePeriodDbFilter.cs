/*
 * Holds a time window for database queries, built either from explicit values or from an ID string
 * of the form "TD:start~end,sampleMinutes,includeEnd,canUseAggregated". Both constructors store
 * the original times and then call AdjustTimes, which derives StartTime and EndTime by shifting
 * them back by the sample length. FilterID and FilterIDs rebuild the string from the original
 * values, so an ID that is parsed and read back through FilterID keeps the same form. Only one
 * period is allowed, and Include and Exclude always throw.
 */
using System;
using System.Globalization;
using ValteMex.Logging;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public class TimePeriodDbFilter : ITimePeriodFilter
    {
        /// <summary>
        /// It is static, so one logger serves every instance.
        /// </summary>
        private static readonly Log log = new Log();
        /// <summary>
        /// These are the unadjusted times as supplied or parsed. They feed the ID, GetName and
        /// ToString, while StartTime and EndTime hold the adjusted values.
        /// </summary>
        private DateTime startTimeOriginal;
        private DateTime endTimeOriginal;

        public TimePeriodDbFilter(DateTime startTime, DateTime endTime, int sampleMinutes, bool includeEndTime, bool canUseAggregated)
        {
            log.DebugFormat("Creating TimePeriodDbFilter. startTime: {0}, endTime: {1}, sampleMinutes: {2}, includeEndTime: {3}, canUseAggregated: {4}", startTime, endTime, sampleMinutes, includeEndTime, canUseAggregated);
            startTimeOriginal = startTime;
            endTimeOriginal = endTime;
            SampleMinutes = sampleMinutes;
            IncludeEndTime = includeEndTime;
            CanUseAggregated = canUseAggregated;
            // Must run after SampleMinutes and IncludeEndTime are set, because both feed the
            // adjustment.
            AdjustTimes();
        }

        public TimePeriodDbFilter(string filterId)
        {
            log.Debug("Parsing filterID: " + filterId);

           
            if (string.IsNullOrEmpty(filterId))
            {
                throw new ArgumentException("filterId must not be null or empty");
            }

            // The prefix check is case-sensitive, so "td:" is rejected; the fixed 3 strips exactly
            // "TD:".
            if (filterId.StartsWith(Prefix))
            {
                filterId = filterId.Substring(3);
            }
            else
            {
                throw new ArgumentException("Invalid format of TimePeriodDb filterId: " + filterId);
            }
            
            // With a limit of four, any extra commas stay in the last part, which then fails bool
            // parsing. For example, "A~B,5,True,False" splits into the period, "5", "True" and
            // "False".
            string[] strings = filterId.Split(new[] { ',' }, 4);
            if (strings.Length != 4)
            {
                throw new ArgumentException("Invalid filter format - it has to have four parts separated by comma.");
            }

            // Parse start time
            string periodString = strings[0];
            if (periodString.Contains("~"))
            {
                // strings[0] is the start of filterId, so the first "~" found in filterId lies
                // inside it and the index is valid for both strings.
                string startTime = periodString.Substring(0, filterId.IndexOf("~"));
                string endTime = periodString.Substring(filterId.IndexOf("~") + 1);
                string sortableUtcFormat = DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern; // yyyy-mm-ddThh:mm:ss

                // AssumeUniversal reads the text as UTC and returns it converted to local time;
                // BuildFilterId converts it back with ToUniversalTime, so the text round-trips.
                if (!DateTime.TryParseExact(startTime, sortableUtcFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out startTimeOriginal) ||
                    !DateTime.TryParseExact(endTime, sortableUtcFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out endTimeOriginal))
                {
                    throw new ArgumentException("Time period has to be in sortable UTC format");
                }

                // Equal start and end times are allowed.
                if (startTimeOriginal > endTimeOriginal)
                {
                    throw new InvalidOperationException("Start time has to be less than or equal to end time");
                }
            }
            else
            {
                throw new ArgumentException("Invalid time filter, it has to be in A~B format, where A and B are times in sortable UTC format");
            }

            // Parse sample minutes

            int sampleMinutes;
            if (!int.TryParse(strings[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out sampleMinutes))
            {
                throw new InvalidOperationException("Invalid sample minutes format.");
            }

            if (sampleMinutes <= 0)
            {
                throw new InvalidOperationException("SampleMinutes has to be greater than zero.");
            }

            SampleMinutes = sampleMinutes;

            // Include end time

            bool bIncludeEndTime;
            // bool.TryParse ignores case, so "true" and the "True" written by BuildFilterId both
            // parse.
            if (!bool.TryParse(strings[2], out bIncludeEndTime))
            {
                throw new InvalidOperationException("Invalid include end time format");
            }

            IncludeEndTime = bIncludeEndTime;

            // Can use aggregated

            bool bUseAggregati;
            if (!bool.TryParse(strings[3], out bUseAggregati))
            {
                throw new InvalidOperationException("Invalid include end time format");
            }

            CanUseAggregated = bUseAggregati;
            
            log.DebugFormat("FilterID parsed. startTime: {0}, endTime: {1}, sampleMinutes: {2}, includeEndTime: {3}, canUseAggregated: {4}", startTimeOriginal, endTimeOriginal, SampleMinutes, IncludeEndTime, CanUseAggregated);

            AdjustTimes();
        }

        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }

        public int SampleMinutes { get; private set; }
        public bool IncludeEndTime { get; private set; }
        public bool CanUseAggregated { get; private set; }

        /// <summary>
        /// Gets the thisObject value indicating whether this is thisObject view definition.
        /// This filter cannot be the view definition.
        /// </summary>
        public bool IsViewDefinition
        {
            get { return false; }
        }

        public string FilterID
        {
            // Returns the full ID with the "TD:" prefix, unlike FilterIDs, which returns only the
            // part after it.
            get { return string.Format("{0}{1}", Prefix, BuildFilterId());
            }
        }

        public string GetName(string id)
        {
            // The id argument is ignored; the name is always the original, unadjusted period in
            // the current culture's format.
            return string.Format("{0} - {1}", startTimeOriginal, endTimeOriginal);
        }

        public string[] FilterIDs
        {
            get { return new[] { BuildFilterId() }; }
        }

        public bool IsExclusive
        {
            get { return false; }
        }

        public bool RequiresCorrelationJoin
        {
            get { return false; }
        }

        public string Prefix
        {
            get { return "TD:"; }
        }

        public void Include(string[] ids)
        {
            throw new InvalidOperationException("Multiple-TimePeriod filters are not supported.");
        }

        public void Exclude(string[] ids)
        {
            throw new InvalidOperationException("Multiple-TimePeriod filters are not supported.");
        }

        public bool IsBidirectional
        {
            get { return false; }
        }

        public IFiltersNameProvider FiltersNameProvider { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} - {1} (adjusted: {2} - {3}), SampleMinutes: {4}, IncludeEnd: {5}, CanUseAggregated: {6}", startTimeOriginal.ToString("s"), endTimeOriginal.ToString("s"), StartTime.ToString("s"), EndTime.ToString("s"), SampleMinutes, IncludeEndTime, CanUseAggregated);
        }

        private void AdjustTimes()
        {
            // Both bounds move back by one sample interval, except the end when IncludeEndTime is
            // set. Example: 10:00 to 11:00 with 5 sample minutes gives 09:55 to 10:55, or 09:55 to
            // 11:00 with IncludeEndTime.
            StartTime = startTimeOriginal.Subtract(TimeSpan.FromMinutes(SampleMinutes));
            if (IncludeEndTime)
            {
                EndTime = endTimeOriginal;
            }
            else
            {
                EndTime = endTimeOriginal.Subtract(TimeSpan.FromMinutes(SampleMinutes));
            }
            log.DebugFormat("Times are adjusted: originalStart: {0}, adjustedStart: {1}, originalEnd: {2}, ajdustedEnd: {3}", startTimeOriginal, StartTime, endTimeOriginal, EndTime);
        }

        private string BuildFilterId()
        {
            // The "s" format gives the sortable pattern the parser expects, and the bools format
            // as "True" or "False", which the parser accepts back. ToUniversalTime treats values
            // of unspecified kind as local.
            return string.Format("{0}~{1},{2},{3},{4}", 
                startTimeOriginal.ToUniversalTime().ToString("s"), 
                endTimeOriginal.ToUniversalTime().ToString("s"), 
                SampleMinutes, 
                IncludeEndTime,
                CanUseAggregated);
        }
    }
}
