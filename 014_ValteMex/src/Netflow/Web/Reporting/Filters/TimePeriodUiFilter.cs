using System;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Orion.Web.Charting;

namespace ValteMex.Netflow.Web.Reporting.Filters
{
    /// <summary>
    /// The time period a page shows, coded "T:periodName" with a period name of the web site (for example
    /// "T:Last 24 Hours" or "T:Today"); start and end are worked out from the name when the filter is made.
    /// </summary>
    public class TimePeriodUiFilter : ITimePeriodFilter
    {
        public const string PREFIX = "T:";

        public TimePeriodUiFilter(string filterId)
        {
            if (filterId == null || !filterId.StartsWith(PREFIX, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid format of TimePeriodUi filterId: " + filterId);
            }

            PeriodName = filterId.Substring(PREFIX.Length);
            string name = PeriodName;
            DateTime start = DateTime.MinValue;
            DateTime end = DateTime.MinValue;
            Periods.Parse(ref name, ref start, ref end);
            StartTime = start;
            EndTime = end;
        }

        /// <summary>
        /// A filter from a period name, with or without the "T:" prefix.
        /// </summary>
        public static TimePeriodUiFilter Parse(string period)
        {
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }
            return new TimePeriodUiFilter(period.StartsWith(PREFIX, StringComparison.OrdinalIgnoreCase) ? period : PREFIX + period);
        }

        public string PeriodName { get; private set; }

        /// <summary>The period name as the user reads it.</summary>
        public string PeriodNameTitle
        {
            get { return Periods.GetLocalizedPeriod(PeriodName); }
        }

        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        /// <summary>
        /// True when the other filter names another period (names compared ignoring case).
        /// </summary>
        public bool CompareTo(TimePeriodUiFilter other)
        {
            return other == null || !string.Equals(PeriodName, other.PeriodName, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsViewDefinition
        {
            get { return false; }
        }

        public string FilterID
        {
            get { return PREFIX + PeriodName; }
        }

        public string GetName(string id)
        {
            return PeriodNameTitle;
        }

        public string[] FilterIDs
        {
            get { return new[] { PeriodName }; }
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
            get { return PREFIX; }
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

        public IFiltersNameProvider FiltersNameProvider
        {
            get { return null; }
        }

        public override string ToString()
        {
            return string.Format("{0} ({1} - {2})", FilterID, StartTime.ToString("s"), EndTime.ToString("s"));
        }
    }
}
