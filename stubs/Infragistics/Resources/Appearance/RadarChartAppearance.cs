// Stand-in for the chart library class RadarChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Radar chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class RadarChartAppearance : ChartTypeAppearance
	{
		public RadarChartAppearance() : this(null)
		{
		}

		public RadarChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
