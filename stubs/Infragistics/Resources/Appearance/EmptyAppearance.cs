// Stand-in for the chart library class EmptyAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// How missing values are shown.
	/// </summary>
	public class EmptyAppearance : ChartAppearance
	{
		public EmptyAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
