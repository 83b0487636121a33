// Stand-in for the chart library enum SpatialElementType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Side of the chart; also the slot of the title on that side.</summary>
	public enum SpatialElementType
	{
		Top = 0,
		Left = 1,
		Right = 2,
		Bottom = 3
	}
}
