// Stand-in for the chart library enum AxisItemLabelFormat (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Text of the item labels of an axis.</summary>
	public enum AxisItemLabelFormat
	{
		None,
		ItemLabel,
		DataValue,
		Custom
	}
}
