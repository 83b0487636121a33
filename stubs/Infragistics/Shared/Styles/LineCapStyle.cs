// Stand-in for the chart library enum LineCapStyle (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>End cap of a drawn line.</summary>
	public enum LineCapStyle
	{
		Flat,
		NoAnchor,
		Round,
		ArrowAnchor
	}
}
