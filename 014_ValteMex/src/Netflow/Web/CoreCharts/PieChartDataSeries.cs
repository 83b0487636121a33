/*
 * A chart series of pie data points with tag, label and object id; the constructor starts Data
 * empty, and AddPoint appends points in call order.
 */
using System.Collections.Generic;

namespace ValteMex.Netflow.Web.CoreCharts {
    public class PieChartDataSeries {
        public string TagName { get; set; }
        public string Label { get; set; }
        public string NetObjectId { get; set; }
        public List<PieChartDataPoint> Data { get; set; }

        public PieChartDataSeries() {
            Data = new List<PieChartDataPoint>();
        }

        public void AddPoint(PieChartDataPoint point) {
            Data.Add(point);
        }
    }
}
