using System;

namespace ValteMex.Netflow.Reporting.Common.Filters
{
    public static class FilterCollectionExtensions
    {
        /// <summary>
        /// The period filter of the collection as the database time window; any other kind of
        /// period filter (or none) throws.
        /// </summary>
        public static TimePeriodDbFilter PeriodFilterDb(this IFilterCollection filters)
        {
            var periodFilter = filters.PeriodFilter as TimePeriodDbFilter;
            if (periodFilter == null)
                throw new InvalidOperationException(string.Format("Time period filter '{0}' is not a TimePeriodDbFilter.", filters.PeriodFilter));
            return periodFilter;
        }
    }
}
