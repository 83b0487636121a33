// Stand-in for the chart library enum AxisNumber (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Which axis of a chart area.</summary>
	public enum AxisNumber
	{
		X_Axis,
		Y_Axis,
		X2_Axis,
		Y2_Axis
	}
}
