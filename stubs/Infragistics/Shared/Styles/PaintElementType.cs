// Stand-in for the chart library enum PaintElementType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>How a paint element fills.</summary>
	public enum PaintElementType
	{
		None,
		SolidFill,
		Gradient
	}
}
