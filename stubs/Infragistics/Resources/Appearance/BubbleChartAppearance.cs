// Stand-in for the chart library class BubbleChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Bubble chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class BubbleChartAppearance : ChartTypeAppearance
	{
		public BubbleChartAppearance() : this(null)
		{
		}

		public BubbleChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
