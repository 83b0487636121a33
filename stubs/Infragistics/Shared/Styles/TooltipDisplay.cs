// Stand-in for the chart library enum TooltipDisplay (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>When tooltips show.</summary>
	public enum TooltipDisplay
	{
		Default,
		Never,
		MouseMove,
		MouseClick
	}
}
