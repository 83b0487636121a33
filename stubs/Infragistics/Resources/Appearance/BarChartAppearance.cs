// Stand-in for the chart library class BarChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Bar chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class BarChartAppearance : ChartTypeAppearance
	{
		public BarChartAppearance() : this(null)
		{
		}

		public BarChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
