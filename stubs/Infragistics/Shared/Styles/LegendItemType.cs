// Stand-in for the chart library enum LegendItemType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>What the items of a composite legend stand for.</summary>
	public enum LegendItemType
	{
		Series,
		Point
	}
}
