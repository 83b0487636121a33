/*
 * Turns a utilization percentage into a CSS class name for HTML coloring through the "class"
 * format; a null format falls back to the plain ToString text.
 */
using System;

namespace ValteMex.Orion.Web.DisplayTypes
{
	/// <summary>
	/// displays utilization (percentage) value and provides class for coloring in html code
	/// </summary>
	public class PercentUtilization : Percentage, IFormattable
	{
	    #region IFormattable Members

        public string ToString(string format, IFormatProvider formatProvider)
        {
		    switch(format)
		    {
		        case "class":
		            // The comparisons are strict, so exactly 90 gives the warning class and
		            // exactly 80 gives the normal class.
		            if (_value > ErrorLevel) return "PercentUtilization_Error";
		            if (_value > WarningLevel) return "PercentUtilization_Warning";
		            return "PercentUtilization_Normal";
		        case null:
		        	return ToString();
		        default:
		        	throw new FormatException(string.Format("Invalid format string: '{0}'.", format));
		    }
		}
		#endregion

        public const float ErrorLevel = 90;
        public const float WarningLevel = 80;

		public PercentUtilization(float value) : base(value)
		{
		}
	}
}
