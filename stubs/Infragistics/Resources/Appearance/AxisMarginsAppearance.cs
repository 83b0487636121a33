// Stand-in for the chart library class AxisMarginsAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Space left at the far end of an axis.
	/// </summary>
	public class AxisMarginsAppearance : ChartAppearance
	{
		private readonly AxisMargin _far = new AxisMargin();

		public AxisMargin Far { get { return _far; } }
	}
}
