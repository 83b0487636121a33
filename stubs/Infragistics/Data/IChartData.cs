// Stand-in for the chart library interface IChartData (third-party chart library, not available).
namespace Infragistics.UltraChart.Data
{
	/// <summary>
	/// The data of a chart as a grid: each row is a series, each column a point.
	/// </summary>
	public interface IChartData
	{
		int RowCount { get; }
		int ColumnCount { get; }
		string GetRowLabel(int row);
		string GetColumnLabel(int column);
		/// <summary>The value at a row and column; NaN where it is missing.</summary>
		double GetValue(int row, int column);
	}
}
