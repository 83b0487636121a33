/*
 * Hides this aggregate chart when filtering its element list leaves no SNMP node IDs; objectId is
 * not consulted.
 */
using System;
using ValteMex.Orion.Web.Helpers;

namespace ValteMex.Orion.Web.Charting.MultipleSourceCharts
{
    public class SnmpNodeAggregateChartInfo : ObjectAggregateChartInfo
    {
        public override bool HideResource(string objectId)
        {
            return String.IsNullOrEmpty(OrionChartingHelper.FilterSnmpNodeIds(this.ElementList));
        }
    }
}
