// Stand-in for the chart library class GanttChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Gantt chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class GanttChartAppearance : ChartTypeAppearance
	{
		public GanttChartAppearance() : this(null)
		{
		}

		public GanttChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
