// Stand-in for the chart library enum ColorModels (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>How series colours are chosen.</summary>
	public enum ColorModels
	{
		Office2007Style,
		CustomLinear,
		CustomSkin
	}
}
