/*
 * Defines chart type and chart style enums whose Description texts repeat the ChartTypes and
 * ResourceStyles string constants.
 */
using System.ComponentModel;

namespace ValteMex.Netflow.Web.Utility
{
	public enum ChartType
	{
		[Description("2D Pie Chart")]
		Pie2D,

		[Description("3D Pie Chart")]
		Pie3D,

		[Description("Area Chart")]
		Area
	}

	public enum ChartStyle
	{
		[Description("Chart")]
		Chart,

		[Description("No Chart")]
		NoChart
	}
}
