// Stand-in for the chart library class PointChart3DAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Point chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class PointChart3DAppearance : ChartTypeAppearance
	{
		public PointChart3DAppearance() : this(null)
		{
		}

		public PointChart3DAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
