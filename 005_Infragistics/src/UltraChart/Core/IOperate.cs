/*
 * Declares arithmetic, min, max and comparison over axis values held as plain objects, with
 * conversion to and from double, so callers can work on values without knowing their type.
 */
using System.Collections;

namespace Infragistics.UltraChart.Core
{
	public interface IOperate:System.Collections.IComparer
	{
		object Add(object addendum, object addendee);
		object Subtract(object subtractum, object subtractee);
		object Divide(object dividend, object divisor);
		object Multiply(object multiplicand, object multiplier);
		double NumericOf(object d_i);
		object InverseNumericOf(double d_i);
		object Max(object left, object right);
		object Min(object left, object right);

		object NullValue(object input);

	}
}
