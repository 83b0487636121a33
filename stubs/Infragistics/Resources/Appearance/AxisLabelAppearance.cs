// Stand-in for the chart library class AxisLabelAppearance (third-party chart library, not available).
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Labels of the items along an axis; the format takes &lt;DATA_VALUE:fmt&gt;, &lt;ITEM_LABEL&gt; and LabelHash tokens.
	/// </summary>
	public class AxisLabelAppearance : AxisLabelBase
	{
		private readonly AxisSeriesLabelAppearance _seriesLabels = new AxisSeriesLabelAppearance();

		public AxisLabelAppearance()
		{
			ItemFormat = AxisItemLabelFormat.ItemLabel;
			ItemFormatString = "<ITEM_LABEL>";
		}

		public AxisItemLabelFormat ItemFormat { get; set; }
		public string ItemFormatString { get; set; }

		public AxisSeriesLabelAppearance SeriesLabels
		{
			get { return _seriesLabels; }
		}
	}
}
