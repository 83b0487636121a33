// Stand-in for the chart library class AxisItem (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// An axis of a chart area of a composite chart.
	/// </summary>
	public class AxisItem : AxisAppearance
	{
	}
}
