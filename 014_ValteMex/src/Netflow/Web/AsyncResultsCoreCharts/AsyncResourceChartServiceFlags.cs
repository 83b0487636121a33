/*
 * Holds four independent boolean flags, all false by default, with no logic of its own; callers
 * set and read them as state for an asynchronous chart resource.
 */
using System.Web;

using ValteMex.Netflow.Web.UI;
using ValteMex.Netflow.Reporting.Common.Filters;
using ValteMex.Logging;
using ValteMex.Netflow.Web.Reporting;
using ValteMex.Orion.Web.DisplayTypes;
using ValteMex.Netflow.Strings;

namespace ValteMex.Netflow.Web.AsyncResultsCoreCharts
{
    public class AsyncResourceChartServiceFlags
    {
        public bool LegendLoaded { get; set; }
        public bool ChartInitialized { get; set; }
        public bool LastDataSent { get; set; } 
        public bool NoData { get; set; }
    }
}
