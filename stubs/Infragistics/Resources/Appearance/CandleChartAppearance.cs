// Stand-in for the chart library class CandleChartAppearance (third-party chart library, not available).
namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Settings of the Candle chart; the stand-in renderer uses none of its own.
	/// </summary>
	public class CandleChartAppearance : ChartTypeAppearance
	{
		public CandleChartAppearance() : this(null)
		{
		}

		public CandleChartAppearance(IChartComponent component) : base(component)
		{
		}
	}
}
