/*
 * Defines Packets, a packet count held as a long, and Packets1000FormatInfo, the custom formatter
 * that prints it with a decimal unit prefix. Packets.ToString passes its value through
 * string.Format with a provider from WithFixedMagnitude, so the formatter's Format method does the
 * work. With no fixed magnitude, Format scales by powers of 1000 and picks the matching resource
 * format string; otherwise it uses the forced magnitude's string. The struct also converts
 * implicitly to and from long, int, double and string, and implements IConvertible by delegating
 * to Convert on the stored value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ValteMex.Orion.Core.Strings;
using DataUnitMagnitude = ValteMex.Orion.Web.DisplayTypes.DataUnitMagnitude;

namespace ValteMex.Orion.Web.DisplayTypes
{
    #region Packets1000FormatInfo

    /// <summary>
    /// Format provider for use in case of converting Packets1000 data type to string.
    /// Based off ByteFormatInfo.
    /// </summary>
    public class Packets1000FormatInfo : IFormatProvider, ICustomFormatter
    {
        // use nice formated magnitude, or force a magnitude (useful for getting the units string independently)
        private DataUnitMagnitude? _mag;

        /// <summary>
        /// A default instance has no fixed magnitude, so Format scales the value itself.
        /// </summary>
        public Packets1000FormatInfo()
        {
        }

        private Packets1000FormatInfo(DataUnitMagnitude? _fixedMag)
        {
            _mag = _fixedMag;
        }

        /// <summary>
        /// Forces a magnitude, returning the calling type if it can be cached
        /// </summary>
        /// <param name="_mag"></param>
        /// <returns></returns>
        public IFormatProvider WithFixedMagnitude(DataUnitMagnitude? _mag)
        {
            // A new instance per call keeps each forced magnitude separate, and null gives
            // automatic scaling.
            return new Packets1000FormatInfo(_mag);
        }

        protected string GetFormatStr(DataUnitMagnitude prefix)
        {
            // Maps each magnitude to its localized resource format string, which Format then fills
            // with the number; any other magnitude throws KeyNotFoundException.
            switch (prefix)
            {
                case DataUnitMagnitude.NoMagnitude: return Resources.CFGDATA_VT0_13;
                case DataUnitMagnitude.Kilo: return Resources.CFGDATA_VT0_14;
                case DataUnitMagnitude.Mega: return Resources.CFGDATA_VT0_15;
                case DataUnitMagnitude.Giga: return Resources.CFGDATA_VT0_16;
                case DataUnitMagnitude.Tera: return Resources.CFGDATA_VT0_17;
                case DataUnitMagnitude.Peta: return Resources.CFGDATA_VT0_18;
            }
            throw new KeyNotFoundException();
        }

        public object GetFormat(Type formatType)
        {
            // string.Format asks for ICustomFormatter and then calls Format for each argument;
            // returning null for other types lets them fall back to default formatting.
            return (formatType == typeof(ICustomFormatter)) ? (this) : (null);
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            // The argument is turned into text and parsed back as a double, so any value whose
            // ToString is numeric works; a null arg throws before the try block is entered.
            double val = Convert.ToDouble(arg.ToString());

            // if we specify a fixed magnitude, don't do a custom format
            if (String.IsNullOrEmpty(format) || format == "default")
                format = null;

            try
            {
                if (!_mag.HasValue)
                {
                    // Log10 picks the band: 0 gives negative infinity and lands in NoMagnitude,
                    // while a negative value gives NaN, fails every comparison and drops to the
                    // fallback below.
                    double log = Math.Log10(val);

                    // Each band spans three decades: 999 stays 999 with NoMagnitude, and 2500 (log
                    // about 3.4) becomes 2.5 with Kilo. A format such as "F1" is applied to the
                    // scaled 2.5, not to 2500.
                    if (log < 3)
                        // I'm special casing this one so we don't get 4 SIG digits.
                        return String.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), (format == null) ? val : val.ToString(format));
                    else if (log < 6)
                        return String.Format(GetFormatStr(DataUnitMagnitude.Kilo), (format == null) ? val / 1e3 : (val / 1e3).ToString(format));
                    else if (log < 9)
                        return String.Format(GetFormatStr(DataUnitMagnitude.Mega), (format == null) ? val / 1e6 : (val / 1e6).ToString(format));
                    else if (log < 12)
                        return String.Format(GetFormatStr(DataUnitMagnitude.Giga), (format == null) ? val / 1e9 : (val / 1e9).ToString(format));
                    else if (log < 15)
                        return String.Format(GetFormatStr(DataUnitMagnitude.Tera), (format == null) ? val / 1e12 : (val / 1e12).ToString(format));
                    else if (log < 18)
                        return String.Format(GetFormatStr(DataUnitMagnitude.Peta), (format == null) ? val / 1e15 : (val / 1e15).ToString(format));

                }
                else
                    return String.Format(GetFormatStr(_mag.Value), (format == null) ? val : val.ToString(format));
            }
            catch
            {
                // An ArithmeticException is the most likely error, but just in case, the "format" might be  
                // bad and throw a new, undocumented exception.  We ignore it and as a fail safe and format
                // the input in the most likely "correct" way.
            }

            // Reached after a swallowed exception, on NaN, or for values of 1e18 and above, which
            // pass every band; the number is printed unscaled with the NoMagnitude string.
            return String.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), val); //Format without any special formatting    
        }
    }

    #endregion Packets1000FormatInfo

    /// <summary>
    /// Serializable with sequential layout, so the long and the nullable magnitude are laid out in
    /// declaration order.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Packets : IConvertible, IFormattable
    {
        /// <summary>
        /// One shared formatter; it is only used through WithFixedMagnitude, which returns a fresh
        /// instance.
        /// </summary>
        private static readonly Packets1000FormatInfo Packets1000 = new Packets1000FormatInfo();

        private long _value;

        // Magnitude is a nullable field which will be respected if it is set 
        // for instance to override the default NoMagnitude output.
        private DataUnitMagnitude? _magnitude;
        /// <summary>
        /// Null means automatic scaling; a set value forces that unit in ToString.
        /// </summary>
        public DataUnitMagnitude? Magnitude
        {
            get
            {
                return _magnitude;
            }
            set
            {
                _magnitude = value;
            }
        }

        public long Value
        {
            get { return _value; }
            set
            {
                // Zero is allowed; a negative value throws and leaves the old value in place.
                if (value < 0)
                    throw new InvalidOperationException("Value must be at least zero.");

                _value = value;
            }
        }

        public Packets(object value)
        {
            // Only IConvertible values get past this check. Convert.ToInt64 can still throw for
            // text that is not a number or for a value outside the long range; for example, "12"
            // becomes 12.
            if (!(value is IConvertible))
                throw new ArgumentException("Value must be convertible to long");

            _value = Convert.ToInt64(value);
            _magnitude = null;
        }

        public Packets(long value)
        {
            _value = value;
            _magnitude = null;
        }


        #region Punch In and Out on Primitive
        // note that implicit operators should not throw exceptions.  Use explicit operators for type bounded or overflowing conversions
        public static implicit operator long(Packets val)
        {
            return val._value;
        }

        public static implicit operator Packets(long val)
        {
            return new Packets(val);
        }

        /// <summary>
        /// Converts to a human-readable value
        /// </summary>
        public static implicit operator string(Packets val)
        {
            // Uses the automatic human-readable formatting of ToString, not the raw digits.
            return val.ToString();
        }

        public static implicit operator double(Packets val)
        {
            return Convert.ToDouble(val.Value);
        }

        public static implicit operator Packets(int val)
        {
            return new Packets((long)val);
        }

        public static explicit operator Packets(string val)
        {
            // Parse uses long.Parse, so non-numeric or out-of-range text throws.
            return Packets.Parse(val);
        }

        public static Packets Parse(string val)
        { return new Packets(long.Parse(val)); }
        #endregion Punch In and Out on Primitive

        #region Printing

        public override string ToString()
        {
            // The "default" token reaches Format, which treats it like no format, so scaled values
            // keep their full double precision.
            return string.Format(Packets1000.WithFixedMagnitude(_magnitude), "{0:" + "default" + "}", Value);
        }

        public string ToString(string fmt)
        {
            // fmt is applied after scaling, and the fixed Magnitude, if set, still selects the
            // unit.
            return string.Format(Packets1000.WithFixedMagnitude(_magnitude), "{0:" + fmt + "}", Value);
        }
        #endregion Printing

        #region "Autogenerated"
        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            // A packet count has no boolean or date meaning, so these two conversions always throw
            // InvalidCastException.
            throw new System.InvalidCastException();
        }

        public byte ToByte(IFormatProvider provider)
        {
            // Narrowing conversions throw OverflowException when the count does not fit the target
            // type; for example, 300 cannot become a byte.
            return Convert.ToByte(Value, provider);
        }

        public char ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(Value, provider);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new System.InvalidCastException();
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(Value, provider);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(Value, provider);
        }

        public Int16 ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(Value, provider);
        }

        public Int32 ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(Value, provider);
        }

        public Int64 ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(Value, provider);
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(Value, provider);
        }

        public float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(Value, provider);
        }

        public string ToString(IFormatProvider provider)
        {
            // The provider is ignored, so the result matches ToString().
            return this.ToString();
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(Value, conversionType, provider);
        }

        public UInt16 ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(Value, provider);
        }

        public UInt32 ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(Value, provider);
        }

        public UInt64 ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(Value, provider);
        }
        #endregion Stubs

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // IFormattable entry point; the provider is ignored, so composite formatting with any
            // culture still goes through Packets1000FormatInfo.
            return this.ToString(format);
        }
    }


}
