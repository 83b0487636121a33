// Stand-in for the chart library class ParetoChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Pareto chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class ParetoChartAppearance : ChartTypeAppearance
	{
		public ParetoChartAppearance() : this(null)
		{
		}

		public ParetoChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
