/*
 * Wraps a numeric bit count and formats it through Bits1000FormatInfo, scaling by powers of 1000
 * unless a fixed magnitude is set.
 */
using System;

namespace ValteMex.Orion.Web.DisplayTypes
{
    public class Bits
    {
        /// <summary>
        /// One shared provider; WithFixedMagnitude returns a new instance on each call, so this one
        /// is never changed.
        /// </summary>
        private static readonly Bits1000FormatInfo Bits1000 = new Bits1000FormatInfo();

        private double _value;
        private DataUnitMagnitude? _magnitude;

        /// <summary>
        /// Values that are not IConvertible are rejected, and the magnitude stays null, so
        /// formatting picks it from the value.
        /// </summary>
        public Bits(object value)
        {
            if (!(value is IConvertible))
                throw new ArgumentException("Value must be convertible to double");

            _value = Convert.ToDouble(value);
        }

        public Bits(double value)
        {
            _value = value;
            _magnitude = null;
        }

        public Bits(double value, DataUnitMagnitude fixedMagnitude)
            : this(value)
        {
            _magnitude = fixedMagnitude;
        }

        public DataUnitMagnitude? Magnitude
        {
            get { return _magnitude; }
            set { _magnitude = value; }
        }

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string ToString(string str)
        {
            return string.Format(Bits1000.WithFixedMagnitude(_magnitude), "{0:" + str + "}", Value);
        }

        public override string ToString()
        {
            // Negative values format as an empty string. The default format makes the formatter
            // pass the raw number to the unit template.
            if (Value < 0)
                return string.Empty;

            return string.Format(Bits1000.WithFixedMagnitude(_magnitude), "{0:default}", Value);
        }
    }
}
