/*
 * Sets a chart's DataTypeRenderer to a new UnitsRenderer built for the given data type, replacing
 * any renderer the chart had.
 */
using ValteMex.Netflow.Web.Chart2;
using ValteMex.Netflow.Web.Utility;

namespace ValteMex.Netflow.Web.UI.Charts
{
    public static class UnitsRendererProvider
    {
        public static void SetChartRenderer(Chart chart, Chart.DataTypes dataType)
        {
            chart.DataTypeRenderer = new UnitsRenderer(dataType);
        }
    }
}
