// Stand-in for the chart library class ColumnChart3DAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Column chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class ColumnChart3DAppearance : ChartTypeAppearance
	{
		public ColumnChart3DAppearance() : this(null)
		{
		}

		public ColumnChart3DAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
