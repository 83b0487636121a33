// Stand-in for the chart library enum NumericAxisType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Scale of a numeric axis.</summary>
	public enum NumericAxisType
	{
		Linear,
		Logarithmic
	}
}
