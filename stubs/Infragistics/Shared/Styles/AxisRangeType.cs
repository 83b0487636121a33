// Stand-in for the chart library enum AxisRangeType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Whether an axis range is computed or set.</summary>
	public enum AxisRangeType
	{
		Automatic,
		Custom
	}
}
