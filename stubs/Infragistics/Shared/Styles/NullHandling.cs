// Stand-in for the chart library enum NullHandling (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>What a line does at a missing value.</summary>
	public enum NullHandling
	{
		Zero,
		DontPlot,
		InterpolateSimple
	}
}
