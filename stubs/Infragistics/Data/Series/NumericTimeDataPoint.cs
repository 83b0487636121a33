// Stand-in for the chart library class NumericTimeDataPoint (third-party chart library, not available).
using System;

namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// A point with a time and a value.
	/// </summary>
	public class NumericTimeDataPoint : IDataPoint
	{
		public NumericTimeDataPoint()
		{
		}

		public NumericTimeDataPoint(DateTime timeValue, double numericValue, string label, bool empty)
		{
			TimeValue = timeValue;
			NumericValue = numericValue;
			Label = label;
			Empty = empty;
		}

		public DateTime TimeValue { get; set; }
		public double NumericValue { get; set; }
		public string Label { get; set; }
		public bool Empty { get; set; }
		public bool DataBound { get; set; }

		public NumericTimeDataPoint Clone()
		{
			return (NumericTimeDataPoint)MemberwiseClone();
		}
	}
}
