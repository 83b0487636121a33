/*
 * Holds a chart's data series with optional partial-result fields; the constructor sets only the
 * series and clears MoreDataAvailable, leaving cookie, delay and options override at their
 * defaults.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web.Charting.v2
{
    public class ChartDataResults
    {
        public ChartDataResults(IEnumerable<DataSeries> dataSeries)
        {
            MoreDataAvailable = false;
            DataSeries = dataSeries;
        }

        public bool MoreDataAvailable { get; set; }
        public string PartialDataCookie { get; set; }
        public int DelayForMoreDataInMs { get; set; }
        public IEnumerable<DataSeries> DataSeries { get; set; }
        public object ChartOptionsOverride { get; set; }
    }
}
