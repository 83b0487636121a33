/*
 * Turns a numeric rate into text with an SI prefix chosen by powers of 1000. BitsPerSecond holds a
 * double and an optional fixed magnitude. Its ToString methods pass the value through
 * string.Format with a Bps1000FormatInfo, whose GetFormat returns itself as the ICustomFormatter,
 * so its Format method does the work. Format either picks the prefix from the value's base-10
 * logarithm or uses the fixed one. GetFormatStr then maps that prefix to a resource format string
 * that receives the number as {0}.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.DisplayTypes
{
	/// <summary>
	/// Formatting of values according to SI prefixes.
	/// </summary>
	public class Bps1000FormatInfo : IFormatProvider, ICustomFormatter
	{
		/// <summary>
		/// Null means the prefix is chosen per value; a value here makes every call use that
		/// prefix.
		/// </summary>
		private DataUnitMagnitude? _mag = null;

		public Bps1000FormatInfo()
		{
		}

		private Bps1000FormatInfo(DataUnitMagnitude? _fixedMag)
		{
			_mag = _fixedMag;
		}

		/// <summary>
		/// Returns a new instance rather than setting a field, so the shared default instance keeps
		/// choosing the prefix automatically.
		/// </summary>
		public IFormatProvider WithFixedMagnitude(DataUnitMagnitude? _mag)
		{
			return new Bps1000FormatInfo(_mag);
		}

		/// <summary>
		/// Unlisted magnitudes throw KeyNotFoundException, which Format catches.
		/// </summary>
		protected string GetFormatStr(DataUnitMagnitude prefix)
		{
			switch (prefix)
			{
				case DataUnitMagnitude.NoMagnitude:
					return Resources.CFGDATA_TM0_133;

				case DataUnitMagnitude.Kilo:
					return Resources.CFGDATA_TM0_134;

				case DataUnitMagnitude.Mega:
					return Resources.CFGDATA_TM0_135;

				case DataUnitMagnitude.Giga:
					return Resources.CFGDATA_TM0_136;

				case DataUnitMagnitude.Tera:
					return Resources.CFGDATA_TM0_137;

				case DataUnitMagnitude.Peta:
					return Resources.CFGDATA_TM0_138;

				default:
					throw new KeyNotFoundException();
			}
		}

		#region IFormatProvider and ICustomFormatter Members

		public object GetFormat(Type formatType)
		{
			if (formatType == typeof(ICustomFormatter))
				return this;

			return null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			// "default" is the spec that the parameterless BitsPerSecond.ToString sends; both it
			// and an empty spec mean the number is handed to the resource string unformatted.
			if (string.IsNullOrEmpty(format) || format == "default")
				format = null;

			double value = Convert.ToDouble(arg);

			try
			{
				if (!_mag.HasValue)
				{
					// Picks the prefix from the digit count: 2,500,000 gives about 6.4, so the
					// Mega branch passes 2.5. Zero gives negative infinity and lands in the first
					// branch. A negative value gives NaN, fails every test and reaches the
					// fallback below, as does anything at 1e18 or more.
					double order = Math.Log10(value);
					if (order < 3)
					{
						return string.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), format == null ? value : value.ToString(format));
					}
					else if (order < 6)
					{
						return string.Format(GetFormatStr(DataUnitMagnitude.Kilo), format == null ? value / 1000 : (value / 1000d).ToString(format));
					}
					else if (order < 9)
					{
						return string.Format(GetFormatStr(DataUnitMagnitude.Mega), format == null ? value / 1000000 : (value / 1000000d).ToString(format));
					}
					else if (order < 12)
					{
						return string.Format(GetFormatStr(DataUnitMagnitude.Giga), format == null ? value / 1000000000 : (value / 1000000000d).ToString(format));
					}
					else if (order < 15)
					{
						return string.Format(GetFormatStr(DataUnitMagnitude.Tera), format == null ? value / 1000000000000 : (value / 1000000000000d).ToString(format));
					}
					else if (order < 18)
					{
						return string.Format(GetFormatStr(DataUnitMagnitude.Peta), format == null ? value / 1000000000000000 : (value / 1000000000000000d).ToString(format));
					}
				}
				else
				{
					return string.Format(GetFormatStr(_mag.Value), format == null ? value : value.ToString(format));
				}
			}
			catch { } // fall through

			// Fallback: the raw value with the unprefixed string and no format spec.
			return string.Format(GetFormatStr(DataUnitMagnitude.NoMagnitude), value);
		}

		#endregion
	}

	/// <summary>
	/// Custom class to format data as Bits per Second (bps) with all the SI prefixes.
	/// </summary>
	public class BitsPerSecond
	{
		private double _value;
		private DataUnitMagnitude? _magnitude;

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

		/// <summary>
		/// Shared and never changed; WithFixedMagnitude derives a per-call provider from it.
		/// </summary>
		private static readonly Bps1000FormatInfo Bps1000 = new Bps1000FormatInfo();

		public BitsPerSecond(object value)
		{
			if (!(value is IConvertible))
				throw new ArgumentException("Value must be convertible to double");

			_value = Convert.ToDouble(value);
		}

		public BitsPerSecond(double value)
		{
			this._value = value;
			this._magnitude = null;
		}

		public BitsPerSecond(double value, DataUnitMagnitude fixedMagnitude)
			: this(value)
		{
			this._magnitude = fixedMagnitude;
		}

		public BitsPerSecond(object value, DataUnitMagnitude fixedMagnitude)
			: this(value)
		{
			this._magnitude = fixedMagnitude;
		}

		public string ToString(string fmt)
		{
			// Wraps fmt as "{0:fmt}" so the spec reaches Bps1000FormatInfo.Format; for example
			// "0.00" gives two decimals after scaling.
			return string.Format(Bps1000.WithFixedMagnitude(_magnitude), "{0:" + fmt + "}", Value);
		}

		public override string ToString()
		{
			// Negative values render as empty text.
			if (Value < 0)
				return string.Empty;

			return string.Format(Bps1000.WithFixedMagnitude(_magnitude), "{0:default}", Value);
		}
	}
}
