// Stand-in for the chart library enum AxisDataType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Kind of values along an axis.</summary>
	public enum AxisDataType
	{
		String,
		Numeric,
		Time
	}
}
