/*
 * Represents a summary view over a set of flow filters parsed from a key. The constructor accepts
 * the key only when FiltersHelper classifies its filter collection as a summary; otherwise it logs
 * and throws ArgumentException. If an accepted collection has no FlowDirectionFilter, it takes its
 * flow direction from the global default setting, so every constructed instance carries a
 * direction. The object reports itself as non-directional and is always named "Summary".
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Reporting.Common.Filters;
using static ValteMex.Netflow.Reporting.Common.Filters.FlowDirectionFilter;
using ValteMex.Netflow.Web.Reporting.Filters;

namespace ValteMex.Netflow.Web
{
    public class NetflowSummaryFilters: NetflowObject
    {
        private readonly Log _log = new Log();

        public NetflowSummaryFilters(string netObjectId)
        {
            IFilterCollection filterCollection = FiltersHelper.NetObjectIdToFilterCollection(netObjectId);
            if (FiltersHelper.IsSummary(filterCollection))
            {
                this.NetObjectID = netObjectId;
                this._filters = filterCollection;
                // The collection is stored just above, so setting its FlowDirection in the else
                // branch changes this instance's filters. Enum.Parse throws ArgumentException if
                // the stored default is not a FlowDirectionType name or number.
                if (filterCollection.Any(filter => filter is FlowDirectionFilter))
                {
                    // FlowDirectionFilter is supplied - nothing more to do
                }
                else
                {
                    // no FlowDirectionFilter is supplied - default flow direction from DB used
                    filterCollection.FlowDirection = (FlowDirectionType)System.Enum.Parse(typeof(FlowDirectionType), GlobalSettingsDALCached.DefaultSummaryFlowDirection);
                }
            }
            else
            {
                _log.DebugFormat("Failed to construct a NetflowSummaryFilters with key \"{0}\".", netObjectId);
                throw new System.ArgumentException("Cannot construct a NetflowSummaryFilters from a key that does not begin with \"NSF\" followed by single separator (-,_,=,:,#, ,.) folowed by filters specification");
            }
        }

        public override string UnfilteredNetObjectID
        {
            get { throw new System.NotImplementedException(); }
        }

        public override string Name
        {
            get
            {
                return "Summary";
            }
        }

        public override bool IsDirectional
        {
            get { return false/*opposite to individual filters*/; }
        }

        public static IEnumerable<Orion.Web.NetObject> GetAllObjects()
        {
            return new List<Orion.Web.NetObject>();
        }
    }
}
