// Stand-in for the chart library enum LocationType (third-party chart library, not available).
namespace Infragistics.UltraChart.Shared.Styles
{
	/// <summary>Part of a data point that was clicked.</summary>
	public enum LocationType
	{
		Point = 0,
		Node = 1,
		OHLC = 2,
		Range = 3
	}
}
