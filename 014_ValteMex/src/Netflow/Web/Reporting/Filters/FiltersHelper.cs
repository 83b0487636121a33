using System;
using System.Linq;
using System.Text.RegularExpressions;
using ValteMex.Netflow.Reporting;
using ValteMex.Netflow.Reporting.Common.Filters;
using FiltersNameProvider = ValteMex.Netflow.Reporting.Filters.FiltersNameProvider;

namespace ValteMex.Netflow.Web.Reporting.Filters
{
    /// <summary>
    /// Turns net object IDs of the web pages ("N" + a filter ID, or "NSF" + separator + filter ID for a summary)
    /// into filter collections and back.
    /// </summary>
    public static class FiltersHelper
    {
        private static readonly Regex SummaryKey = new Regex(@"^NSF[-_=:# .]");

        public static IFilterCollection CreateFilterCollection(string filterId)
        {
            return new FilterCollection(filterId);
        }

        public static UniversalFilterCollection CreateUniversalFilterCollection()
        {
            return CreateUniversalFilterCollection(string.Empty);
        }

        public static UniversalFilterCollection CreateUniversalFilterCollection(string filterId)
        {
            return new UniversalFilterCollection(
                string.IsNullOrEmpty(filterId) ? new INetflowFilter[0] : FiltersParser.Instance.ParseFilterString(filterId, FiltersNameProvider.Instance),
                FiltersNameProvider.Instance, FiltersParser.Instance);
        }

        /// <summary>
        /// A summary key ("NSF:...") gives the filters after its separator, any other key those after its "N".
        /// </summary>
        public static IFilterCollection NetObjectIdToFilterCollection(string netObjectId)
        {
            if (netObjectId == null)
            {
                throw new ArgumentNullException("netObjectId");
            }
            return CreateFilterCollection(SummaryKey.IsMatch(netObjectId) ? netObjectId.Substring(4) : netObjectId.Substring(1));
        }

        /// <summary>
        /// The net object ID of the collection: "N" before its filter ID, so its first filter names the object
        /// ("I:5;..." gives "NI:5;...", "E:10.0.0.1;..." gives "NE:10.0.0.1;...").
        /// </summary>
        public static string FilterCollectionToNetObjectId(IFilterCollection filters)
        {
            return "N" + filters.FilterID;
        }

        /// <summary>A summary looks at all sources: it has no node or interface filter.</summary>
        public static bool IsSummary(IFilterCollection filters)
        {
            return filters.NetflowSource == null;
        }

        /// <summary>
        /// The page's time period; throws when the period filter is another kind or missing.
        /// </summary>
        public static TimePeriodUiFilter PeriodFilterUi(this IFilterCollection filters)
        {
            var period = filters.PeriodFilter as TimePeriodUiFilter;
            if (period == null)
            {
                throw new InvalidOperationException(string.Format("Time period filter '{0}' is not a TimePeriodUiFilter.", filters.PeriodFilter));
            }
            return period;
        }

        /// <summary>
        /// A copy of the filters for the reporting library: the page's period becomes the database window from its
        /// start to its end, sampled as the first interval of <paramref name="period"/>, end included, read from the
        /// aggregated tables where they cover it.
        /// </summary>
        public static IFilterCollection WithDbPeriod(this IFilterCollection filters, TimePeriodUiDbInfo period)
        {
            TimePeriodUiFilter uiPeriod = filters.PeriodFilterUi();
            var copy = (IFilterCollection)filters.Clone();
            copy.PeriodFilter = new TimePeriodDbFilter(uiPeriod.StartTime, uiPeriod.EndTime, period.Intervals.First().SampleMinutes, true,
                AggregationHelper.CanQueryPreaggregatedDataCommon(uiPeriod.StartTime, uiPeriod.EndTime));
            return copy;
        }
    }
}
