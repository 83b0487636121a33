using Infragistics.UltraChart.Resources.Appearance;

namespace ValteMex.Orion.Web.Charting
{
    /// <summary>
    /// A linear chart that draws its lines without the data-point dots (setting
    /// Web-ShowDataPointsOnLines off).
    /// </summary>
    public class LinearChartNoDots : LinearChart
    {
        public LinearChartNoDots(ChartInfo chartInfo) : base(chartInfo)
        {
        }

        protected override void AddScatterChartLayer(AxisItem xAxis, AxisItem yAxis, ChartArea chartArea, NumericTimeSeries series)
        {
        }
    }
}
