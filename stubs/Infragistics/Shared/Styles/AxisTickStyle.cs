// Stand-in for the chart library enum AxisTickStyle (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>How tick marks of an axis are placed.</summary>
	public enum AxisTickStyle
	{
		Smart,
		DataInterval,
		Percentage
	}
}
