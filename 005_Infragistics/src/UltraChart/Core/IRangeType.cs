/*
 * Declares an axis range contract: a range kind, a settable minimum and maximum held as untyped
 * objects, and a read-only span.
 */
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// Summary description for IRangeType.
	/// </summary>
	public interface IRangeType
	{
		AxisRangeType RangeType
		{
			get;
			set;
		}

		object RangeMin
		{
			get;
			set;
		}
		object RangeMax
		{
			get;
			set;
		}
		object RangeRange
		{
			get;
		}

	}
}
