// Stand-in for the chart library enum LegendLocation (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Side of the chart the legend sits on.</summary>
	public enum LegendLocation
	{
		Left,
		Right,
		Top,
		Bottom
	}
}
