// Stand-in for the chart library enum SupportedImageType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Image format a chart is served in; both spellings are used by callers.</summary>
	public enum SupportedImageType
	{
		Png = 0,
		Jpeg = 1,
		Bmp = 2,
		Tiff = 3,
		PNG = Png,
		JPEG = Jpeg,
		BMP = Bmp,
		TIFF = Tiff
	}
}
