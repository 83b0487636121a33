// Stand-in for the chart library class TickmarkIEnumerable (third-party chart library, not available).
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// The tick values of an axis.
	/// </summary>
	public class TickmarkIEnumerable : IEnumerable
	{
		private readonly List<double> _ticks;

		public TickmarkIEnumerable(List<double> ticks)
		{
			_ticks = ticks;
		}

		public IEnumerator GetEnumerator()
		{
			return _ticks.GetEnumerator();
		}
	}
}
