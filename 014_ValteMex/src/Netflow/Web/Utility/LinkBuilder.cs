/*
 * Builds drill-down URLs for top-N resources and carries the current filters along. GetLinkTarget
 * chooses the target page by resource type first, then by view type. Summary and endpoint-centric
 * links add a filter for the clicked item to a copy of the collection, while detail-page links
 * pass the filters minus the one matching the prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Netflow.Web.UI;
using ValteMex.Netflow.Web.Reporting.Filters;
using FiltersNameProvider = ValteMex.Netflow.Reporting.Filters.FiltersNameProvider;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web.Utility
{
    public static class LinkBuilder
    {
		private static Log log = new Log();

		public static string GetLinkTarget(object key, object summaryViewKey, string prefix, IFilterCollection filters,
			TopResourceBase.ResourceType resourceType, TopResourceBase.ViewType viewType)
		{
			if (resourceType == TopResourceBase.ResourceType.EndpointCentric)
			{
				// The collection is cloned because GetSummaryLink adds or widens filters in the
				// collection it is given, and the caller's collection must stay unchanged.
				IFilterCollection filterofEndpoints = (IFilterCollection)filters.Clone();
				return GetSummaryLink(filterofEndpoints, key, summaryViewKey, prefix);
			}
			if (resourceType == TopResourceBase.ResourceType.CBQoS)
				return string.Format("/Orion/TrafficAnalysis/NetflowCBQoSDetails.aspx?NetObject={0}:{1};{2}", prefix, key, AdjustFilter(filters, prefix));
			if (viewType == TopResourceBase.ViewType.NetFlowInterface || viewType == TopResourceBase.ViewType.OrionInterface)
				return string.Format("/Orion/TrafficAnalysis/NetflowInterfaceDetails.aspx?NetObject=N{0}:{1};{2}", prefix, key, AdjustFilter(filters, prefix));
			if (viewType == TopResourceBase.ViewType.NetFlowNode || viewType == TopResourceBase.ViewType.OrionNode)
				return string.Format("/Orion/TrafficAnalysis/NetflowNodeDetails.aspx?NetObject=N{0}:{1};{2}", prefix, key, AdjustFilter(filters, prefix));
			if (viewType == TopResourceBase.ViewType.Summary)
			{
                IFilterCollection filterOfSummary = (IFilterCollection)filters.Clone();
                return GetSummaryLink(filterOfSummary, key, summaryViewKey, prefix);
			}

			// Unmatched combinations are logged and return null, so callers must handle a missing
			// link.
			log.WarnFormat("Unknown resource/view type. ResourceType='{0}', ViewType='{1}'.", resourceType, viewType);
			return null;
		}

        private static string GetSummaryLink(IFilterCollection filters, object key, object summaryViewKey, string prefix)
        {
            // The clicked item becomes a filter parsed from "prefix:key". Only one filter per type
            // is kept, so an existing filter of that type is widened instead of a second one being
            // added.
            INetflowFilter prefixFilter = FiltersParser.Instance.CreateFilter(prefix + ":" + key, FiltersNameProvider.Instance);
            INetflowFilter existingFilter = filters.FirstOrDefault(f => f.GetType() == prefixFilter.GetType());

            if (existingFilter != null)
            {
                // Only the first ID of the new filter is checked; if it is already present,
                // nothing changes.
                if (!existingFilter.FilterIDs.Contains(prefixFilter.FilterIDs[0]))
                {
                    // filter is there but has little different value
                    // like existing filter "ProtocolName=UDP" and the prefix filter "ProtocolName=TCP"
                    // we have to include "TCP" to existing filter but having only one filter allowed of one type
                    existingFilter.Include(prefixFilter.FilterIDs);
                }
            }
            else
            {
                filters.Add(prefixFilter);
            }

            // FilterID is read after the change, so the link reflects the added or widened filter.
            return string.Format("/Orion/View.aspx?ViewKey={0}&NetObject=NSF:{1}", summaryViewKey, filters.FilterID);
        }

        private static string AdjustFilter(IFilterCollection filterCollection, string filterPrefix)
        {
			if (filterCollection == null)
				throw new ArgumentNullException("filterCollection");

			// The prefix goes through AddColon before removal, and the removal happens on a clone,
			// so the caller's collection is left intact.
			string newFilterPrefix = FiltersParser.Instance.AddColon(filterPrefix);

			FilterCollection clonedFilter = filterCollection.Clone() as FilterCollection;
			clonedFilter.Remove(newFilterPrefix);

            return clonedFilter.FilterID;
        }
    }
}
