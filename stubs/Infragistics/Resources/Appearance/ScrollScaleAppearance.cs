// Stand-in for the chart library class ScrollScaleAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Scroll bar of an axis and its position, as a share of the whole range (0..1); the stand-in renderer draws no scroll bar.
	/// </summary>
	public class ScrollScaleAppearance : ChartAppearance
	{
		public bool Visible { get; set; }
		public double Scroll { get; set; }
	}
}
