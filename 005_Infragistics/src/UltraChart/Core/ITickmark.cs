/*
 * Declares an axis tick contract: requested alignment and interval alongside read-only resolved
 * values, a log interval, a tick style and percentage, and separate enumerations of major and
 * minor ticks.
 */
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// Summary description for ITickmark.
	/// </summary>
	public interface ITickmark
	{
		object TickAlign
		{
			set;
			get;
		}

		object TickAlignResolved
		{
			get;
		}
		bool EnableTickAlign
		{
			set;
			get;
		}
		AxisTickStyle TickStyle
		{
			set;
			get;
		}
		object TickInterval
		{
			set;
			get;
		}
		object TickIntervalResolved
		{
			get;
		}
		double LogTickIntervalResolved
		{
			get;
		}
		double TickPercentage
		{
			set;
			get;
		}
		TickmarkIEnumerable MajorTicks
		{
			get;
		}
		TickmarkIEnumerable MinorTicks
		{
			get;
		}
	}

}
