// Stand-in for the chart library class BarChart3DAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Bar chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class BarChart3DAppearance : ChartTypeAppearance
	{
		public BarChart3DAppearance() : this(null)
		{
		}

		public BarChart3DAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
