/*
 * Limits rows to a half-open time window on StartTime: the start is included and the end excluded,
 * so back-to-back periods never count a flow twice.
 */
using System;
using ValteMex.Netflow.Reporting.Common.Filters;

namespace ValteMex.Netflow.Reporting.Filters.SQL
{
    internal class TimePeriodDbFilterSqlProvider : FilterSqlProviderBase<TimePeriodDbFilter>
    {
        protected override String InternalGetSqlWhere(TimePeriodDbFilter filter, NativeFilterInfo nativeFilterInfo)
        {
            string startTimeFormatted, endTimeFormatted, where;
            // The "s" format writes yyyy-MM-ddTHH:mm:ss, dropping fractions of a second.
            startTimeFormatted = filter.StartTime.ToString("s");
            endTimeFormatted = filter.EndTime.ToString("s");
            where = String.Format("( StartTime >= '{0}' AND StartTime < '{1}' )", startTimeFormatted, endTimeFormatted);
            return where;
        }
    }
}
