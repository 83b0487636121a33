// Stand-in for the chart library class PolarChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Polar chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class PolarChartAppearance : ChartTypeAppearance
	{
		public PolarChartAppearance() : this(null)
		{
		}

		public PolarChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
