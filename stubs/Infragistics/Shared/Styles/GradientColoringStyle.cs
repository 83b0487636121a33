// Stand-in for the chart library enum GradientColoringStyle (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>How a gradient effect shades its colour.</summary>
	public enum GradientColoringStyle
	{
		Default,
		Darken,
		Lighter
	}
}
