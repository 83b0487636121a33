/*
 * Holds the chart and no-chart style names, which equal the ChartStyle Description texts.
 */
namespace ValteMex.Netflow.Web.Utility
{
	public static class ResourceStyles
	{
		public const string Chart = "Chart";
		public const string NoChart = "No Chart";
	}
}
