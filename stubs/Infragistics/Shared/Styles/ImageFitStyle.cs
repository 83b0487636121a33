// Stand-in for the chart library enum ImageFitStyle (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>How a background image is fitted.</summary>
	public enum ImageFitStyle
	{
		StretchedFit,
		Centered,
		Tiled
	}
}
