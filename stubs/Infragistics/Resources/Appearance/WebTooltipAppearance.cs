// Stand-in for the chart library class WebTooltipAppearance (third-party chart library, not available).
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Tooltips of a web chart.
	/// </summary>
	public class WebTooltipAppearance : ChartAppearance
	{
		public WebTooltipAppearance(IChartComponent component) : base(component)
		{
		}

		public TooltipDisplay Display { get; set; }
	}
}
