// Stand-in for the chart library class NumericDataPointCollection (third-party chart library, not available).
using System.Collections.ObjectModel;
using Infragistics.UltraChart.Resources;

namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// Points of a numeric series.
	/// </summary>
	public class NumericDataPointCollection : Collection<NumericDataPoint>, IProvideDataPoints
	{
		public NumericDataPointCollection(IChartComponent chartComponent)
		{
		}

		public IDataPoint GetDataPoint(int index)
		{
			return this[index];
		}
	}
}
