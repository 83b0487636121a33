// Stand-in for the chart library class BoxSetSeriesDataAppearance (third-party chart library, not available).
using Infragistics.UltraChart.Data.Series;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// The columns a box series reads: minimum, quartiles and maximum.
	/// </summary>
	public class BoxSetSeriesDataAppearance : SeriesDataAppearance
	{
		public BoxSetSeriesDataAppearance(IChartComponent chartComponent) : base(chartComponent)
		{
		}

		public string MinColumn { get; set; }
		public string Q1Column { get; set; }
		public string Q2Column { get; set; }
		public string Q3Column { get; set; }
		public string MaxColumn { get; set; }
	}
}
