// Stand-in for the chart library class ScatterChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Scatter chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class ScatterChartAppearance : ChartTypeAppearance
	{
		public ScatterChartAppearance() : this(null)
		{
		}

		public ScatterChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
