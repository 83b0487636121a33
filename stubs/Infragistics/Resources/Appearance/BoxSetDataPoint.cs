// Stand-in for the chart library class BoxSetDataPoint (third-party chart library, not available).
using Infragistics.UltraChart.Data.Series;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// A box: minimum, first quartile, median, third quartile and maximum.
	/// </summary>
	public class BoxSetDataPoint : IDataPoint
	{
		public double Min { get; set; }
		public double Q1 { get; set; }
		public double Q2 { get; set; }
		public double Q3 { get; set; }
		public double Max { get; set; }
		public string Label { get; set; }
		public bool Empty { get; set; }
		public bool DataBound { get; set; }

		public BoxSetDataPoint Clone()
		{
			return (BoxSetDataPoint)MemberwiseClone();
		}
	}
}
