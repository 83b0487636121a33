// Stand-in for the chart library class HeatMapChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the HeatMap chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class HeatMapChartAppearance : ChartTypeAppearance
	{
		public HeatMapChartAppearance() : this(null)
		{
		}

		public HeatMapChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
