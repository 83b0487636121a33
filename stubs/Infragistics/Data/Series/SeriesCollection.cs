// Stand-in for the chart library class SeriesCollection (third-party chart library, not available).
using System.Collections;
using System.Collections.Generic;
using Infragistics.UltraChart.Resources.Appearance;

namespace Infragistics.UltraChart.Data.Series
{
	/// <summary>
	/// Series of a chart or of a layer.
	/// </summary>
	public class SeriesCollection : ChartAppearance, IEnumerable<ISeries>
	{
		private readonly List<ISeries> _series = new List<ISeries>();

		public int Count
		{
			get { return _series.Count; }
		}

		public ISeries this[int index]
		{
			get { return _series[index]; }
		}

		public void Add(ISeries series)
		{
			_series.Add(series);
		}

		public void Clear()
		{
			_series.Clear();
		}

		public IEnumerator<ISeries> GetEnumerator()
		{
			return _series.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _series.GetEnumerator();
		}
	}
}
