/*
 * Exposes a list of points in others and a settable others point.
 */
using System.Collections;

using Infragistics.UltraChart.Data.Series;

namespace Infragistics.UltraChart.Core.Layers
{
	internal interface IPointsInOthers
	{
		IList PointsInOthers
		{
			get;
		}
		IDataPoint OthersPoint
		{
			get;
			set;
		}
	}
}
