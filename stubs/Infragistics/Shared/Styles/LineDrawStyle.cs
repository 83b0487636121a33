// Stand-in for the chart library enum LineDrawStyle (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Dash style of a drawn line.</summary>
	public enum LineDrawStyle
	{
		Solid,
		Dash,
		Dot,
		DashDot
	}
}
