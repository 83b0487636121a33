// Stand-in for the chart library class BoxSetDataPointCollection (third-party chart library, not available).
using System.Collections.ObjectModel;
using Infragistics.UltraChart.Data.Series;

namespace Infragistics.UltraChart.Resources.Appearance
{
	/// <summary>
	/// Boxes of a box series.
	/// </summary>
	public class BoxSetDataPointCollection : Collection<BoxSetDataPoint>, IProvideDataPoints
	{
		public IDataPoint GetDataPoint(int index)
		{
			return this[index];
		}
	}
}
