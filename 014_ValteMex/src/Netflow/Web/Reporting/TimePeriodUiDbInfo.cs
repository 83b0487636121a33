using System;
using System.Collections.Generic;
using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Web.Reporting.Filters;

namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// The period of a page as the database reads it: the intervals (with their sample size) that cover it, from
    /// the reporting library's <see cref="TimePeriodCalculator"/>, and its whole length.
    /// </summary>
    public class TimePeriodUiDbInfo
    {
        public TimePeriodUiDbInfo(TimePeriodUiFilter period)
            : this(period, new TimePeriodCalculator())
        {
        }

        public TimePeriodUiDbInfo(TimePeriodUiFilter period, TimePeriodCalculator calculator)
        {
            Intervals = calculator.CalculateIntervals(period.StartTime, period.EndTime, true);
            TimeLength = period.EndTime - period.StartTime;
        }

        public List<TimePeriodInterval> Intervals { get; private set; }

        public TimeSpan TimeLength { get; private set; }
    }
}
