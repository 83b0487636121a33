// Stand-in for the chart library enum GradientStyle (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Direction of a gradient fill.</summary>
	public enum GradientStyle
	{
		None,
		Horizontal,
		Vertical,
		ForwardDiagonal,
		BackwardDiagonal,
		HorizontalBump,
		VerticalBump
	}
}
