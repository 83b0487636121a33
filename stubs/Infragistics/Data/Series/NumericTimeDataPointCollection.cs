// Stand-in for the chart library class NumericTimeDataPointCollection (third-party chart library, not available).
using System.Collections.ObjectModel;
using Infragistics.UltraChart.Resources;

namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// Points of a numeric time series.
	/// </summary>
	public class NumericTimeDataPointCollection : Collection<NumericTimeDataPoint>, IProvideDataPoints
	{
		public NumericTimeDataPointCollection(IChartComponent chartComponent)
		{
		}

		public IDataPoint GetDataPoint(int index)
		{
			return this[index];
		}
	}
}
