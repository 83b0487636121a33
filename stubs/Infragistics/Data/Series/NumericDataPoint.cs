// Stand-in for the chart library class NumericDataPoint (third-party chart library, not available).
namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// A point with a value.
	/// </summary>
	public class NumericDataPoint : IDataPoint
	{
		public double Value { get; set; }
		public string Label { get; set; }
		public bool Empty { get; set; }
		public bool DataBound { get; set; }

		public NumericDataPoint Clone()
		{
			return (NumericDataPoint)MemberwiseClone();
		}
	}
}
