// Stand-in for the chart library enum TreeMapType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Layout of a tree map.</summary>
	public enum TreeMapType
	{
		Rectangular,
		Circular,
		Squarified
	}
}
