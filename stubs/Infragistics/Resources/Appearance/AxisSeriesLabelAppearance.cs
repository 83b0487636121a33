// Stand-in for the chart library class AxisSeriesLabelAppearance (third-party chart library, not available).
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Labels of the series along an axis.
	/// </summary>
	public class AxisSeriesLabelAppearance : AxisLabelBase
	{
		public AxisSeriesLabelAppearance()
		{
			Format = AxisSeriesLabelFormat.SeriesLabel;
			FormatString = "<SERIES_LABEL>";
		}

		public AxisSeriesLabelFormat Format { get; set; }
		public string FormatString { get; set; }
	}
}
