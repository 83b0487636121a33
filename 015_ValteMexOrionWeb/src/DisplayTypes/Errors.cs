/*
 * Wraps a numeric error value and renders it through a localized composite format string.
 * ToString(s) formats the number with s before inserting it, while ToString() inserts the raw
 * double.
 */
using System.Web;
using ValteMex.Orion.Web.DisplayTypes;

namespace ValteMex.Orion.Web.DisplayTypes
{
    public class Errors
    {
        public double Value { get; set; }

        public Errors(double value)
        {
			Value = value;
        }

        public string ToString(string s)
        {
            return string.Format(Core.Strings.Resources.CFGDATA_VT0_21, Value.ToString(s));
        }

        public override string ToString()
        {
			return string.Format(Core.Strings.Resources.CFGDATA_VT0_21, Value);
        }
    }
}
