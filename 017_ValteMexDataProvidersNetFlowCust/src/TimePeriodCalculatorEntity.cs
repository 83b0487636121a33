/*
 * Computes reporting time intervals for NTA.TimePeriodCalculator from custom arguments rather than
 * from a DAL. GetDataInternal checks the four mandatory arguments, the time zone and the text
 * formats when it is called, so bad input throws as soon as data is requested. CalculateIntervals
 * is an iterator, so the intervals are computed only when the result is enumerated. Each interval
 * becomes a row of an in-memory table, which is streamed back as data records for the base tuple
 * mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using ValteMex.Data.Providers.NetFlow.CustomEntities.Base;

using ValteMex.Logging;

using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Reporting.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Reporting.ReportingDAL;

namespace ValteMex.Data.Providers.NetFlow.CustomEntities
{
    class TimePeriodCalculatorEntity : CustomEntityBase
    {
        private static Log log = new Log();

        public override string EntityName
        {
            get
            {
                return "NTA.TimePeriodCalculator";
            }
        }

        protected override IEnumerable<IDataRecord> GetDataInternal(CustomEntityInfo entity)
        {
            var opts = entity.Arguments.CustomArguments;
            string startTimeString;
            // All four keys must be present with exact casing; the first missing key stops the
            // call.
            if (!opts.TryGetValue("StartTime", out startTimeString))
            {
                throw new InvalidOperationException("Mandatory argument StartTime is missing.");
            }
            string endTimeString;
            if (!opts.TryGetValue("EndTime", out endTimeString))
            {
                throw new InvalidOperationException("Mandatory argument EndTime is missing.");
            }
            string trimStartTimeEndTimeString;
            if (!opts.TryGetValue("TrimStartTimeEndTime", out trimStartTimeEndTimeString))
            {
                throw new InvalidOperationException("Mandatory argument TrimStartTimeEndTime is missing.");
            }
            string clientTimeZone;
            if (!opts.TryGetValue("ClientTimeZone", out clientTimeZone))
            {
                throw new InvalidOperationException("Mandatory argument LocalTimeZone is missing.");
            }

            log.DebugFormat("Client time zone: {0} ; SWIS time zone: {1}", clientTimeZone, TimeZone.CurrentTimeZone.StandardName);
            // The client's zone is compared with the server process's zone by standard name; any
            // difference in the text throws InvalidTimeZoneException before any time is parsed.
            if (!TimeZone.CurrentTimeZone.StandardName.Equals(clientTimeZone))
            {
                throw new InvalidTimeZoneException(
                    string.Format("Client's time zone and SWIS time zone has to be the same. Client time zone: {0} ; SWIS time zone: {1}",
                        clientTimeZone, TimeZone.CurrentTimeZone.StandardName));
            }
            
            log.DebugFormat("Getting intervals for StartTime: {0}, EndTime: {1}, TrimStartTimeEndTime: {2} ", startTimeString, endTimeString, trimStartTimeEndTimeString);

            DateTime startTime, endTime;
            var universalDateTimeStringFormat = DateTimeFormatInfo.InvariantInfo.SortableDateTimePattern;
            // Both values must match the invariant sortable pattern exactly, so the seconds are
            // required and fractional seconds or a trailing Z are rejected. The OR short-circuits,
            // so EndTime is not parsed when StartTime fails. AssumeUniversal reads the text as UTC
            // and returns it as local time.
            if (!DateTime.TryParseExact(startTimeString, universalDateTimeStringFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out startTime) ||
                !DateTime.TryParseExact(endTimeString, universalDateTimeStringFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out endTime))
            {
                throw new InvalidOperationException("Invalid time format. Time needs to be in sortable date time format (yyyy-MM-ddTHH:mm:ss).");
            }
            bool trimStartTimeEndTime;
            // Boolean.TryParse accepts "true" or "false" in any case, so values such as "1" or
            // "yes" are rejected.
            if (!Boolean.TryParse(trimStartTimeEndTimeString, out trimStartTimeEndTime))
            {
                throw new InvalidOperationException("Invalid TrimStartTimeEndTime format. It needs to be boolean value.");
            }
            return CalculateIntervals(startTime, endTime, trimStartTimeEndTime);
        }

        private IEnumerable<IDataRecord> CalculateIntervals(DateTime startTime, DateTime endTime, bool trimStartTimeEndTime)
        {
            var tpc = new TimePeriodCalculator();

            var intervals = tpc.CalculateIntervals(startTime, endTime, trimStartTimeEndTime);

            // One flag covers the whole span from the first interval's start to the last
            // interval's end and is written into every row; with no intervals it stays false and
            // the table stays empty.
            bool  canUseAggregated = false;
            if (intervals.Count == 0)
            {
                log.DebugFormat("Intervals calculated. Count: 0");
            }
            else
            {
                var firstInterval = intervals.First();
                var lastInterval = intervals.Last();
                canUseAggregated = AggregationHelper.CanQueryPreaggregatedDataCommon(firstInterval.StartTime, lastInterval.EndTime);

                log.DebugFormat("Intervals calculated. Count: {0}, First: {1} - {2}, Last: {3} - {4}, SampleMinutes: {5}, CanUseAggregated: {6}",
                    intervals.Count, firstInterval.StartTime, firstInterval.EndTime, lastInterval.StartTime, lastInterval.EndTime, firstInterval.SampleMinutes, canUseAggregated);
            }

            // The base mapping matches each requested field, by the last dot-separated part of its
            // name, against these column names.
            var timePeriods = new DataTable("TimePeriodIntervals");
            timePeriods.Columns.Add("StartTime", typeof(DateTime));
            timePeriods.Columns.Add("EndTime", typeof(DateTime));
            timePeriods.Columns.Add("SampleMinutes", typeof(int));
            timePeriods.Columns.Add("CanUseAggregated", typeof(int));

            foreach (var i in intervals)
            {
                // ToUniversalTime treats values of unspecified kind as local; the flag is stored
                // as 1 or 0 in an int column.
                timePeriods.Rows.Add(i.StartTime.ToUniversalTime(), i.EndTime.ToUniversalTime(),i.SampleMinutes, canUseAggregated ? 1 : 0);
            }

            // The reader itself is yielded for each row, so every record is valid only until the
            // next Read. The using disposes the reader when enumeration ends or the enumerator is
            // disposed.
            using (var reader = timePeriods.CreateDataReader())
            {
                log.Debug("Returning calculated intervals.");
                while (reader.Read())
                {
                    yield return reader;
                }
            }

        }
    }
}
