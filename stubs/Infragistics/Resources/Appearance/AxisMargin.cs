// Stand-in for the chart library class AxisMargin (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Space, as a percentage of the axis length, left at one end of an axis.
	/// </summary>
	public class AxisMargin
	{
		public double Value { get; set; }
	}
}
