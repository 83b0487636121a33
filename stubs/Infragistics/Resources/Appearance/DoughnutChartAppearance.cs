// Stand-in for the chart library class DoughnutChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Doughnut chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class DoughnutChartAppearance : ChartTypeAppearance
	{
		public DoughnutChartAppearance() : this(null)
		{
		}

		public DoughnutChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
