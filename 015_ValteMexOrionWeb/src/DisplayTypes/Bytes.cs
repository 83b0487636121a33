using System;

namespace ValteMex.Orion.Web.DisplayTypes
{
    /// <summary>
    /// Data type representing amount of data - 
    /// Integer type convertable to string in human readable format
    /// 
    /// </summary>
    [Serializable]
    public struct Bytes : IConvertible, IFormattable
    {
        /// <summary>
        /// The "Normal" and "Short" format names are read by these providers; Bytes1000 scales by
        /// 1000 and Bytes1024 by 1024.
        /// </summary>
        private static readonly IFormatProvider Bytes1000 = new Byte1000FormatInfo();
        private static readonly IFormatProvider Bytes1024 = new Byte1024FormatInfo();

        /// <summary>
        /// The value is held as a double so a fractional amount passed to the double constructor
        /// survives until formatting. Members that read Value truncate it to a whole Int64.
        /// </summary>
        private double _value;

        /// <summary>
        /// Access for underlying value
        /// </summary>
        public Int64 Value
        {
            // The cast drops any fraction toward zero, so 1536.9 reads as 1536.
            get {return (Int64)_value;}
            set 
            {
                // Only this setter rejects negatives. The constructors and implicit conversions
                // take any value, negatives included.
                if (value < 0)
                {
                    throw new InvalidOperationException("Value must be at least zero.");
                }
                
                _value = value;
            }
        }

        public Bytes(double value)
        {
            _value = value;
        }

        public Bytes(Int64 value)
        {
            _value = value;
        }

        public Bytes(object value)
        {
            if (!(value is IConvertible))
            {
                throw new ArgumentException("Value must be convertible to long");
            }

            _value = Convert.ToDouble(value);
        }

        /// <summary>
        /// Implicit type conversion operator from Bytes to Int64.
        /// </summary>
        public static implicit operator Int64(Bytes val)
        {
            return (Int64)val._value;
        }

        /// <summary>
        /// Implicit type conversion operator from Int64 to Bytes.
        /// </summary>
        public static implicit operator Bytes(Int64 val)
        {
            return new Bytes(val);
        }

        /// <summary>
        /// Implicit type conversion operator from Bytes to String.
        /// </summary>
        public static implicit operator string(Bytes val)
        {
            return val.ToString();
        }

        /// <summary>
        /// Implicit type conversion operator from Bytes to Double.
        /// </summary>
        public static implicit operator double(Bytes val)
        {
            // This goes through Value, so the fraction is lost before widening back to double.
            return Convert.ToDouble(val.Value);
        }
                /// <summary>
        /// Implicit type conversion operator from Int32 to Bytes.
        /// </summary>
        public static implicit operator Bytes(int val)
        {
            return new Bytes((Int64)val);
        }

        public static explicit operator Bytes(string val)
        {
            return Bytes.Parse(val);
        }

        public static Bytes Parse(string val)
        {
            // Only whole numbers parse. "1.5" or a text with a unit such as "10 KB" throws
            // FormatException.
            return new Bytes(Int64.Parse(val));
        }

        /// <summary>
        /// Returns the string representation of this instance.
        /// </summary>
        public override string ToString()
        {
            // Passes the raw double, so the formatter sees the fraction. The overloads that take a
            // format string pass the truncated Value instead.
            return string.Format(Bytes1000, "{0:Normal}", _value);
        }

        /// <summary>
        /// Returns the string representation of this instance, with a 
        /// custom format applied to the numeric portion.
        /// </summary>
        /// <param name="format">Numeric format string to apply, example: "0.###"</param>
        /// <returns>String representation of Bytes (number and units)</returns>
        public string ToString(string format)
        {
            // The caller's numeric format is attached after a colon, giving for example
            // "{0:Normal:0.###}". The provider is expected to split the unit style from the number
            // format.
            return string.Format(Bytes1000, "{0:Normal:" + format + "}", Value);
        }

        /// <summary>
        /// Returns the abbreviated string representation of this instance, with a 
        /// custom format applied to the numeric portion.
        /// </summary>
        /// <param name="format">Numeric format string to apply, example: "0.##".</param>
        ///  <returns>String representation of Amount of data (number and units) using base 1000</returns>
        public string ToShortString(string format)
        {
            return string.Format(Bytes1000, "{0:Short:" + format + "}", this.Value);
        }

        /// <summary>
        /// Returns the abbreviated string representation of this instance, with a 
        /// custom format applied to the numeric portion.
        /// </summary>
        /// <param name="format">Numeric format string to apply, example: "0.##".</param>
        /// <returns>String representation of Amount of data (number and units) using base 1024</returns>
        public string ToShort1024String(string format)
        {
            // Same as ToShortString(format), but scaled by 1024, so 1536 reads as about 1.5 of the
            // first unit rather than about 1.5 at base 1000.
            return string.Format(Bytes1024, "{0:Short:" + format + "}", this.Value);
        }

        /// <summary>
        /// Returns the abbreviated string representation of this instance, using 
        /// the default format (no precision).
        /// </summary>
        ///  <returns>String representation of Amount of data (number and units) in base 1000</returns>
        public string ToShortString()
        {
            return string.Format(Bytes1000, "{0:Short}", _value);
        }

        /// <summary>
        /// Returns the abbreviated string representation of this instance, using 
        /// the default format (no precision).
        /// </summary>
        /// <returns>String representation of Amount of data (number and units) using base 1024</returns>
        public string ToShort1024String()
        {
            return string.Format(Bytes1024, "{0:Short}", Value);
        }

        #region IConvertible Members

        /// <summary>
        /// TypeCode.Object tells Convert that this type handles its own conversions through the
        /// methods below.
        /// </summary>
        public TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }

        /// <summary>
        /// Booleans and dates have no meaning for a byte count, so these conversions always throw.
        /// </summary>
        public bool ToBoolean(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public byte ToByte(IFormatProvider provider)
        {
            // The narrow targets (byte, sbyte, short, char, unsigned) throw OverflowException when
            // Value falls outside their range.
            return Convert.ToByte(this.Value, provider);
        }

        public char ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(this.Value, provider);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException();
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(this.Value, provider);
        }

        public double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(this.Value, provider);
        }

        public short ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(this.Value, provider);
        }

        public int ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(this.Value, provider);
        }

        public long ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(this.Value, provider);
        }

        public sbyte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(this.Value, provider);
        }

        public float ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(this.Value, provider);
        }

        public string ToString(IFormatProvider provider)
        {
            // Gives the same text as ToString(), formatted through Bytes1000 whatever provider is
            // passed.
            return this.ToString();
        }

        public object ToType(Type conversionType, IFormatProvider provider)
        {
            return Convert.ChangeType(this.Value, conversionType, provider);
        }

        public ushort ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(this.Value, provider);
        }

        public uint ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(this.Value, provider);
        }

        public ulong ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(this.Value, provider);
        }

        #endregion

        #region IFormattable Members

        /// <summary>
        /// A format argument containing a brace is used as a full composite format string such as
        /// "{0:Short}"; a bare specifier like "N2" formats the numeric value, and null gives ToString().
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == null)
            {
                return this.ToString();
            }

            if (format.IndexOf('{') < 0)
            {
                return Value.ToString(format, formatProvider);
            }

            return String.Format(formatProvider, format, Value);
        }

        #endregion
    }

}
