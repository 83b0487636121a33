/*
 * Names six chart kinds, each tagged with a Description attribute that holds its display text.
 */
namespace ValteMex.Netflow.Web.Utility
{
	public enum AreaChartType
	{
		/// <summary>
		/// Member order sets the underlying values starting at 0, so inserting a member shifts
		/// every later value.
		/// </summary>
		[System.ComponentModel.Description("Stack Area")]
		StackAreaChart,
		[System.ComponentModel.Description("Stack Spline Area")]
		StackSplineAreaChart,
		[System.ComponentModel.Description("Stack Line")]
		StackLineChart,
		[System.ComponentModel.Description("Line Chart")]
		LineChart,
		[System.ComponentModel.Description("Spline")]
		SplineChart,
		[System.ComponentModel.Description("Bar Chart")]
		BarChart
	}
}
