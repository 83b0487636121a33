// Stand-in for the chart library class ProbabilityChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Probability chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class ProbabilityChartAppearance : ChartTypeAppearance
	{
		public ProbabilityChartAppearance() : this(null)
		{
		}

		public ProbabilityChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
