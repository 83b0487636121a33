// Stand-in for the chart library class SkinAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// The skin of the colour model; the stand-in renderer colours series from the palette only.
	/// </summary>
	public class SkinAppearance : ChartAppearance
	{
		public SkinAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
