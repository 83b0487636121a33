// Stand-in for the chart library class SeriesDataAppearance (third-party chart library, not available).
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Resources.Appearance;

namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// Where a series takes its points from: a data source and the column of the point labels.
	/// </summary>
	public class SeriesDataAppearance : ChartAppearance
	{
		public SeriesDataAppearance(IChartComponent chartComponent) : base(chartComponent)
		{
		}

		public object DataSource { get; set; }
		public string LabelColumn { get; set; }
	}
}
