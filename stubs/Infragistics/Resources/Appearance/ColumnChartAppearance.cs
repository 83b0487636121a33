// Stand-in for the chart library class ColumnChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Column chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class ColumnChartAppearance : ChartTypeAppearance
	{
		public ColumnChartAppearance() : this(null)
		{
		}

		public ColumnChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
