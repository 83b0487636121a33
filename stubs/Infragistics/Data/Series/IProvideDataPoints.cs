// Stand-in for the chart library interface IProvideDataPoints (third-party chart library, not available).
namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// The points of a series.
	/// </summary>
	public interface IProvideDataPoints
	{
		int Count { get; }
		IDataPoint GetDataPoint(int index);
		void RemoveAt(int index);
	}
}
