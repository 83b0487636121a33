/*
 * Custom formatter that renders a bit count with the unit template for a decimal magnitude, from
 * none up to Peta. String.Format asks GetFormat for an ICustomFormatter, receives this instance
 * and calls Format. Format uses the fixed magnitude or picks one from the value's base-10
 * logarithm.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.DisplayTypes
{
    public class Bits1000FormatInfo : IFormatProvider, ICustomFormatter
    {
        private DataUnitMagnitude? _mag;

        public Bits1000FormatInfo()
        {
        }

        private Bits1000FormatInfo(DataUnitMagnitude? _fixedMag)
        {
            _mag = _fixedMag;
        }

        public IFormatProvider WithFixedMagnitude(DataUnitMagnitude? _mag)
        {
            return new Bits1000FormatInfo(_mag);
        }

        /// <summary>
        /// Any magnitude outside this switch throws KeyNotFoundException, which the catch in Format
        /// turns into the unscaled fallback.
        /// </summary>
        protected string GetFormatStr(DataUnitMagnitude prefix)
        {
            switch (prefix)
            {
                case DataUnitMagnitude.NoMagnitude:
                    return Resources.CFGDATA_VT0_7;
                case DataUnitMagnitude.Kilo:
                    return Resources.CFGDATA_VT0_8;
                case DataUnitMagnitude.Mega:
                    return Resources.CFGDATA_VT0_9;
                case DataUnitMagnitude.Giga:
                    return Resources.CFGDATA_VT0_10;
                case DataUnitMagnitude.Tera:
                    return Resources.CFGDATA_VT0_11;
                case DataUnitMagnitude.Peta:
                    return Resources.CFGDATA_VT0_12;
                default:
                    throw new KeyNotFoundException();
            }
        }

        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
                return this;

            return null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            double value = Convert.ToDouble(arg.ToString());
            // An empty format or default is treated as none, so the number goes unformatted into
            // the template.
            if (string.IsNullOrEmpty(format) || format == "default")
                format = null;

            try
            {
                if (_mag.HasValue)
                    return FormatScaled(_mag.Value, value, format);

                // Thresholds are powers of 1000: 2,500,000 has a logarithm of about 6.4, so it is
                // shown as 2.5 with the Mega template. Zero gives negative infinity and falls into
                // the unscaled branch.
                double exponent = Math.Log10(value);
                if (exponent < 3)
                    return FormatScaled(DataUnitMagnitude.NoMagnitude, value, format);
                if (exponent < 6)
                    return FormatScaled(DataUnitMagnitude.Kilo, value / 1e3, format);
                if (exponent < 9)
                    return FormatScaled(DataUnitMagnitude.Mega, value / 1e6, format);
                if (exponent < 12)
                    return FormatScaled(DataUnitMagnitude.Giga, value / 1e9, format);
                if (exponent < 15)
                    return FormatScaled(DataUnitMagnitude.Tera, value / 1e12, format);
                if (exponent < 18)
                    return FormatScaled(DataUnitMagnitude.Peta, value / 1e15, format);
            }
            catch
            {
            }

            // Reached, when no magnitude is fixed, for values of 10^18 or more and for negatives,
            // whose NaN logarithm fails every test. Also reached after any exception. Any format
            // string is ignored here.
            return string.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), value);
        }

        private string FormatScaled(DataUnitMagnitude magnitude, double value, string format)
        {
            // With a format, the number becomes a string before insertion; without one, the
            // template's placeholder formats the double itself.
            return string.Format(GetFormatStr(magnitude), format == null ? (object)value : value.ToString(format));
        }
    }
}
