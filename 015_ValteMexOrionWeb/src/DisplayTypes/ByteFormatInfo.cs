/*
 * Turns a byte count into display text with a unit chosen by size, for use as a custom formatter
 * passed to string.Format. The base class returns itself from GetFormat only when asked for
 * ICustomFormatter, so composite formatting calls back into Format. Each derived Format splits the
 * format text into a Short or Normal style and an optional numeric pattern, and stores the style
 * in displayFormatInfo. It then picks a magnitude from the value's logarithm and fetches the
 * matching resource pattern through GetFormatStr. Byte1000FormatInfo steps by powers of 1000 and
 * Byte1024FormatInfo by powers of 1024.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.DisplayTypes
{
    public class ByteFormatInfo : IFormatProvider, ICustomFormatter
    {
        /// <summary>
        /// Written at the start of every derived Format call and read by GetFormatStr, so it must
        /// be set before GetFormatStr runs; an instance always uses the style from its most recent
        /// Format call.
        /// </summary>
        protected ByteDisplayValueFormat displayFormatInfo;

        public ByteFormatInfo()
        {
        }

        /// <summary>
        /// Maps the current style and a magnitude to a resource string that callers use as a
        /// composite format, with the scaled number as its only argument.
        /// </summary>
        protected string GetFormatStr(DataUnitMagnitude prefix)
        {
            switch (displayFormatInfo)
            {
                case ByteDisplayValueFormat.Short:
                    switch (prefix)
                    {
                        case DataUnitMagnitude.NoMagnitude:
                            return Resources.CFGDATA_TM0_139;
                        case DataUnitMagnitude.Kilo:
                            return Resources.CFGDATA_TM0_140;
                        case DataUnitMagnitude.Mega:
                            return Resources.CFGDATA_TM0_141;
                        case DataUnitMagnitude.Giga:
                            return Resources.CFGDATA_TM0_142;
                        case DataUnitMagnitude.Tera:
                            return Resources.CFGDATA_TM0_143;
                        case DataUnitMagnitude.Peta:
                            return Resources.CFGDATA_TM0_144;
                    }
                    break;
                case ByteDisplayValueFormat.Normal:
                    switch (prefix)
                    {
                        case DataUnitMagnitude.NoMagnitude:
                            return Resources.CFGDATA_TM0_145;
                        case DataUnitMagnitude.Kilo:
                            return Resources.CFGDATA_TM0_146;
                        case DataUnitMagnitude.Mega:
                            return Resources.CFGDATA_TM0_147;
                        case DataUnitMagnitude.Giga:
                            return Resources.CFGDATA_TM0_148;
                        case DataUnitMagnitude.Tera:
                            return Resources.CFGDATA_TM0_149;
                        case DataUnitMagnitude.Peta:
                            return Resources.CFGDATA_TM0_150;
                    }
                    break;
            }
            // Reached when displayFormatInfo is neither Short nor Normal. Calls made inside the
            // derived try blocks swallow this exception, but the fallback calls after those blocks
            // do not.
            throw new KeyNotFoundException();
        }

        [Obsolete("Use GetFormatStr")]
        protected string GetByteStr(string value)
        {
            switch (value.ToUpper())
            {
                case @"B":
                    if (displayFormatInfo == ByteDisplayValueFormat.Normal)
                    {
                        return "bytes";
                    }

                    return @"B";
                case @"KB":
                    if (displayFormatInfo == ByteDisplayValueFormat.Normal)
                        return "Kbytes";
                    return @"KB";
                case @"MB":
                    if (displayFormatInfo == ByteDisplayValueFormat.Normal)
                        return "Mbytes";
                    return @"MB";
                case @"GB":
                    if (displayFormatInfo == ByteDisplayValueFormat.Normal)
                        return "Gbytes";
                    return @"GB";
                case @"TB":
                    if (displayFormatInfo == ByteDisplayValueFormat.Normal)
                        return "Tbytes";
                    return @"TB";
                case @"PB":
                    if (displayFormatInfo == ByteDisplayValueFormat.Normal)
                        return "Pbytes";
                    return @"PB";
                default:
                    return value;
            }
        }

        #region IFormatProvider and ICustomFormatter Members

        /// <summary>
        /// Any other requested type gets null, so composite formatting falls back to the argument's
        /// default formatting.
        /// </summary>
        public object GetFormat(Type formatType)
        {
            if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Treats format as a composite format string with arg as its {0}, and ignores
        /// formatProvider; the derived classes replace this with unit scaling.
        /// </summary>
        public virtual string Format(string format, object arg, IFormatProvider formatProvider)
        {
            return string.Format(format, arg);
        }

        #endregion // IFormatProvider and ICustomFormatter Members
    }

    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    public class Byte1000FormatInfo : ByteFormatInfo
    {
        public override string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // The argument is converted to double through its string form. This happens outside
            // the try, so a null arg or non-numeric text throws to the caller instead of reaching
            // the fallback.
            double value = Convert.ToDouble(arg.ToString());
            string formatOptions = null;
            // Splits at the first colon only. "Normal:N2" gives style "Normal" and options "N2",
            // while "Short:0.0:x" keeps "0.0:x" whole as the options.
            string[] formatArgs = format.Split(new[] { ':' }, 2);
            // Any style text other than Normal, compared ignoring case and including empty text,
            // selects Short.
            if (formatArgs[0].Equals("Normal", StringComparison.OrdinalIgnoreCase))
            {
                displayFormatInfo = ByteDisplayValueFormat.Normal;
            }
            else
            {
                displayFormatInfo = ByteDisplayValueFormat.Short;
            }
            // Empty options or the literal "default" leave formatOptions null, which means
            // rounding to one decimal instead of calling ToString with a pattern.
            if (formatArgs.Length == 2 && !String.IsNullOrEmpty(formatArgs[1]) && formatArgs[1] != "default")
            {
                formatOptions = formatArgs[1];
            }

            try
            {
                // The decimal exponent picks the unit. For 1500 it is about 3.18, which fails < 3
                // and passes < 6, so the result is Kilo with 1500/1000 = 1.5. Zero gives negative
                // infinity and takes the first branch. Values of 10^15 and above, and any value
                // whose logarithm is NaN, fail every comparison and end at Peta.
                double magnitude = Math.Log10(value);
                if (magnitude < 3)
                {
                    // With no options, string.Format receives a rounded double; otherwise it
                    // receives already formatted text. The resource pattern therefore sees either
                    // a number or a string.
                    return string.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), formatOptions == null ? Math.Round(value, 1) : value.ToString(formatOptions));
                }
                if (magnitude < 6)
                {
                    return string.Format(GetFormatStr(DataUnitMagnitude.Kilo), formatOptions == null ? Math.Round(value / 1000, 1) : (value / 1000).ToString(formatOptions));
                }
                if (magnitude < 9)
                {
                    return string.Format(GetFormatStr(DataUnitMagnitude.Mega), formatOptions == null ? Math.Round(value / 1000000, 1) : (value / 1000000).ToString(formatOptions));
                }
                if (magnitude < 12)
                {
                    return string.Format(GetFormatStr(DataUnitMagnitude.Giga), formatOptions == null ? Math.Round(value / 1000000000, 1) : (value / 1000000000).ToString(formatOptions));
                }
                if (magnitude < 15)
                {
                    return string.Format(GetFormatStr(DataUnitMagnitude.Tera), formatOptions == null ? Math.Round(value / 1000000000000, 1) : (value / 1000000000000).ToString(formatOptions));
                }
                return string.Format(GetFormatStr(DataUnitMagnitude.Peta), formatOptions == null ? Math.Round(value / 1000000000000000, 1) : (value / 1000000000000000).ToString(formatOptions));
            }
            catch
            {
            }

            // Reached only when a branch above threw, for example from an invalid numeric pattern
            // or an unknown style. It writes the original argument unscaled with the no-magnitude
            // pattern.
            return string.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), arg);
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    public class Byte1024FormatInfo : ByteFormatInfo
    {
        public override string Format(string format, object arg, IFormatProvider formatProvider)
        {
            double value = Convert.ToDouble(arg.ToString());

            string formatOptions = null;
            string[] formatArgs = format.Split(new[] { ':' }, 2);
            if (formatArgs[0].Equals("Normal", StringComparison.OrdinalIgnoreCase))
            {
                displayFormatInfo = ByteDisplayValueFormat.Normal;
            }
            else
            {
                displayFormatInfo = ByteDisplayValueFormat.Short;
            }
            if (formatArgs.Length == 2 && !String.IsNullOrEmpty(formatArgs[1]) && formatArgs[1] != "default")
            {
                formatOptions = formatArgs[1];
            }

            try
            {
                // Dividing the decimal log by log10(2) gives the base-2 exponent, and every 10
                // steps adds one factor of 1024. For 1536 it is about 10.58, so the result is Kilo
                // at 1.5. For 1048575 it is just under 20, so the value stays Kilo and rounds to
                // 1024.0.
                double magnitude = Math.Log10(value) / Math.Log10(2);
                if (magnitude < 10)
                {
                    return string.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), formatOptions == null ? Math.Round(value, 1) : value.ToString(formatOptions));
                }
                if (magnitude < 20)
                {
                    return string.Format(GetFormatStr(DataUnitMagnitude.Kilo), formatOptions == null ? Math.Round(value / 1024, 1) : (value / 1024).ToString(formatOptions));
                }
                if (magnitude < 30)
                {
                    // Divisors are successive powers of 1024: 1048576 is 1024^2, followed by
                    // 1024^3, 1024^4 and 1024^5 in the branches below.
                    return string.Format(GetFormatStr(DataUnitMagnitude.Mega), formatOptions == null ? Math.Round(value / 1048576, 1) : (value / 1048576).ToString(formatOptions));
                }
                if (magnitude < 40)
                {
                    return string.Format(GetFormatStr(DataUnitMagnitude.Giga), formatOptions == null ? Math.Round(value / 1073741824, 1) : (value / 1073741824).ToString(formatOptions));
                }
                if (magnitude < 50)
                {
                    return string.Format(GetFormatStr(DataUnitMagnitude.Tera), formatOptions == null ? Math.Round(value / 1099511627776, 1) : (value / 1099511627776).ToString(formatOptions));
                }

                return string.Format(GetFormatStr(DataUnitMagnitude.Peta), formatOptions == null ? Math.Round(value / 1125899906842624, 1) : (value / 1125899906842624).ToString(formatOptions)); 
            }
            catch
            {
            }

            // Unlike the 1000-based fallback, this one passes the parsed double rather than the
            // original argument object.
            return string.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), value);
        }
    }
}
