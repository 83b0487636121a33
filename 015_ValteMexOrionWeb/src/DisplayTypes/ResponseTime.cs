/*
 * Wraps a TimeSpan for display in milliseconds, and ResponseTime adds a "class" format that maps
 * the value to a CSS class name by fixed millisecond thresholds.
 */
using System;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.DisplayTypes
{
    public class OrionTimeSpan
    {
        protected TimeSpan _value;

        public TimeSpan Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public OrionTimeSpan(TimeSpan value)
        {
            _value = value;
        }

        public override string ToString()
        {
            // Negative spans render as empty text.
            if (Value >= TimeSpan.Zero)
            {
                return string.Format(Resources.CFGDATA_TM0_19, Value.TotalMilliseconds);
            }

            return string.Empty;
        }
    }

    public class ResponseTime : OrionTimeSpan, IFormattable
    {
        public const float ErrorLevel_ms = 500f;
        public const float WarningLevel_ms = 300f;

        public ResponseTime(TimeSpan value)
            : base(value)
        {
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == null)
            {
                // A null format falls back to the plain millisecond text.
                return ToString();
            }

            switch (format)
            {
                case "class":
                    // Both checks are strict: 500 ms gives Warning, 501 ms gives Error, and 300 ms
                    // gives Normal.
                    if (_value.TotalMilliseconds > ErrorLevel_ms)
                    {
                        return "ResponseTime_Error";
                    }
                    else if (_value.TotalMilliseconds > WarningLevel_ms)
                    {
                        return "ResponseTime_Warning";
                    }

                    return "ResponseTime_Normal";
                default:
                    throw new FormatException(String.Format("Invalid format string: '{0}'.", format));
            }
        }
    }
}
