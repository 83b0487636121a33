// Stand-in for the chart library interface IDataPoint (third-party chart library, not available).
namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// A point of a series.
	/// </summary>
	public interface IDataPoint
	{
		string Label { get; }
		/// <summary>True when the point has no value.</summary>
		bool Empty { get; }
		/// <summary>True when the point came from the bound data, not added by hand.</summary>
		bool DataBound { get; }
	}
}
