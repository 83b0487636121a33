// Stand-in for the chart library enum TextOrientation (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Direction text is drawn in.</summary>
	public enum TextOrientation
	{
		Horizontal,
		VerticalLeftFacing,
		VerticalRightFacing,
		Auto,
		Custom
	}
}
