/*
 * Custom formatter that scales a number to a magnitude, from none through kilo up to peta, and
 * fills a resource format string with the scaled value. GetFormat returns the object itself for
 * ICustomFormatter, so String.Format with this provider sends each argument to Format. Format
 * picks the magnitude from the base-10 logarithm and falls back to the unscaled value when no
 * range matches or formatting throws.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Web.DisplayTypes
{
    public class DimensionlessFormatInfo: IFormatProvider, ICustomFormatter
    {
        #region IFormatProvider Members

        public object GetFormat(Type formatType)
        {
            // Any other format type gets null, so the caller uses its default formatting.
            if (typeof(ICustomFormatter)== formatType)
                return this;

            return null;
        }

        #endregion

        #region ICustomFormatter Members

        /// <summary>
        /// Maps each magnitude to its resource string; any other value throws KeyNotFoundException.
        /// </summary>
        protected string GetFormatStr(DataUnitMagnitude prefix)
        {
            switch (prefix)
            {
                case DataUnitMagnitude.NoMagnitude:
                    return ValteMex.Orion.Core.Strings.Resources.CFGDATA_VT0_1;
                case DataUnitMagnitude.Kilo:
                    return ValteMex.Orion.Core.Strings.Resources.CFGDATA_VT0_2;
                case DataUnitMagnitude.Mega:
                    return ValteMex.Orion.Core.Strings.Resources.CFGDATA_VT0_3;
                case DataUnitMagnitude.Giga:
                    return ValteMex.Orion.Core.Strings.Resources.CFGDATA_VT0_4;
                case DataUnitMagnitude.Tera:
                    return ValteMex.Orion.Core.Strings.Resources.CFGDATA_VT0_5;
                case DataUnitMagnitude.Peta:
                    return ValteMex.Orion.Core.Strings.Resources.CFGDATA_VT0_6;
                default:
                    throw new KeyNotFoundException();
            }
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // With an empty or "default" format the scaled double itself goes to the resource
            // string; any other format is applied first, turning the value into text.
            if (string.IsNullOrEmpty(format) || format == "default")
                format = null;

            // This sits outside the try, so an argument that cannot be converted to double throws
            // to the caller.
            double a = Convert.ToDouble(arg);

            try
            {
                // Thresholds are powers of ten: 2500 has log10 about 3.4, so it is shown as 2.5
                // with the kilo string. Zero gives negative infinity and stays unscaled; negative
                // values give NaN, fail every test and reach the fallback, as do values of 1e18
                // and above.
                double l = Math.Log10(a);

                if (l < 3) // No magnitude
                       return String.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), (format == null) ? a : (object)a.ToString(format));
                else if (l < 6) // Kilo -- 000
                    return String.Format(GetFormatStr(DataUnitMagnitude.Kilo), (format == null) ? a / 1e3 : (object)(a / 1e3).ToString(format));
                else if (l < 9) // Mega -- 000 000
                    return String.Format(GetFormatStr(DataUnitMagnitude.Mega), (format == null) ? a / 1e6 : (object)(a / 1e6).ToString(format));
                else if (l < 12) // Giga -- 000 000 000
                    return String.Format(GetFormatStr(DataUnitMagnitude.Giga), (format == null) ? a / 1e9 : (object)(a / 1e9).ToString(format));
                else if (l < 15) // Tera -- 000 000 000 000
                    return String.Format(GetFormatStr(DataUnitMagnitude.Tera), (format == null) ? a / 1e12 : (object)(a / 1e12).ToString(format));
                else if (l < 18) // Peta -- 000 000 000 000 000
                    return String.Format(GetFormatStr(DataUnitMagnitude.Peta), (format == null) ? a / 1e15 : (object)(a / 1e15).ToString(format));
            }
            catch { }

            // Fallback for values no range matched or for exceptions swallowed above: the raw
            // value with no format applied.
            return String.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), a);
        }
        #endregion
    }
}
