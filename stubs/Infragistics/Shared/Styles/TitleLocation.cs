// Stand-in for the chart library enum TitleLocation (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Side of the chart a title sits on.</summary>
	public enum TitleLocation
	{
		Top,
		Left,
		Right,
		Bottom
	}
}
