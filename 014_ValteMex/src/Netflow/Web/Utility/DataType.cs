/*
 * Defines data kinds, their units including per-second rates and percentage, and chart type names
 * as string constants.
 */
namespace ValteMex.Netflow.Web.Utility
{
	public enum DataType
	{
		Unknown,

		Bytes,

		Packets,

		Visitors
	}

	public enum DataUnitType
	{
		Unknown,

		Bytes,

		BitsPerSecond,

		Packets,

		PacketsPerSecond,

		Percentage,

		Visitors,

		VisitorsPerSecond
	}

	/// <summary>
	/// These strings equal the Description texts of the ChartType enum.
	/// </summary>
	public static class ChartTypes
	{
		public const string Pie2D = "2D Pie Chart";
		public const string Pie3D = "3D Pie Chart";
		public const string Area = "Area Chart";
	}
}
