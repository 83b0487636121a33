// Stand-in for the chart library enum AxisSeriesLabelFormat (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Text of the series labels of an axis.</summary>
	public enum AxisSeriesLabelFormat
	{
		None,
		SeriesLabel,
		Custom
	}
}
