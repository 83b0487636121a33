// Stand-in for the chart library class StackAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of stacked charts; the stand-in renderer uses none of its own.
	/// </summary>
	public class StackAppearance : ChartTypeAppearance
	{
		public StackAppearance() : this(null)
		{
		}

		public StackAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
