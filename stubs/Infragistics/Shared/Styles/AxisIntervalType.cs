// Stand-in for the chart library enum AxisIntervalType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Unit of a tick interval on a time axis.</summary>
	public enum AxisIntervalType
	{
		Ticks,
		Milliseconds,
		Seconds,
		Minutes,
		Hours,
		Days,
		Weeks,
		Months,
		Years
	}
}
