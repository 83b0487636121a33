/*
 * Converts clock times between a fixed invariant text form, the 12-hour "h:mm tt", and a given
 * culture's short time form. Both directions reject null or empty input with argument exceptions.
 * The invariant-to-culture path also accepts 24-hour "H:mm". The culture-to-invariant path comes
 * as a Try method plus a throwing wrapper.
 */
using System;
using System.Globalization;

namespace ValteMex.Netflow.Web.Utility
{
    public static class DateTimeValidations
    {
        public static string ConvertTimeInvariantToCulture(CultureInfo culture, string value)
        {
            if (culture == null) { throw new ArgumentNullException("culture"); }
            if (value == null) { throw new ArgumentNullException("value"); }
            if (value.Length == 0) { throw new ArgumentException("value"); }
            DateTime parsedValue;
            // The 12-hour pattern is tried first and the 24-hour one only if it fails, so "2:30
            // PM" and "14:30" both parse. NoCurrentDateDefault leaves the date at 1/1/0001, since
            // only the time is used.
            if (DateTime.TryParseExact(value,
                                       "h:mm tt",
                                       CultureInfo.InvariantCulture,
                                       DateTimeStyles.AllowLeadingWhite |
                                       DateTimeStyles.AllowTrailingWhite |
                                       DateTimeStyles.AllowInnerWhite |
                                       DateTimeStyles.NoCurrentDateDefault |
                                       DateTimeStyles.AssumeLocal,
                                       out parsedValue) ||
                DateTime.TryParseExact(value,
                                       "H:mm",
                                       CultureInfo.InvariantCulture,
                                       DateTimeStyles.AllowLeadingWhite |
                                       DateTimeStyles.AllowTrailingWhite |
                                       DateTimeStyles.AllowInnerWhite |
                                       DateTimeStyles.NoCurrentDateDefault |
                                       DateTimeStyles.AssumeLocal,
                                       out parsedValue))
            {
                // "t" is the culture's short time pattern, for example "14:30" in a culture that
                // writes 24-hour time.
                return parsedValue.ToString("t", culture);
            }
            throw new FormatException(string.Format("Cannot convert time '{0}' from invariant culture.", value));
        }

        public static string ConvertTimeCultureToInvariant(CultureInfo culture, string value)
        {
            string result;
            // Turns a false result into a FormatException; argument exceptions from the Try method
            // pass through unchanged.
            if (!TryConvertTimeCultureToInvariant(culture, value, out result))
                throw new FormatException(string.Format("Cannot parse time '{0}' from user's culture.", value));
            return result;
        }

        public static bool TryConvertTimeCultureToInvariant(CultureInfo culture, string value, out string result)
        {
            if (culture == null) { throw new ArgumentNullException("culture"); }
            if (value == null) { throw new ArgumentNullException("value"); }
            if (value.Length == 0) { throw new ArgumentException("value"); }
            DateTime parsedValue;
            // Parses leniently with the culture's own formats. A value that also carries a date
            // still parses, but only its time reaches the output.
            if (!DateTime.TryParse(value,
                                   culture,
                                   DateTimeStyles.AllowLeadingWhite |
                                   DateTimeStyles.AllowTrailingWhite |
                                   DateTimeStyles.AllowInnerWhite |
                                   DateTimeStyles.NoCurrentDateDefault |
                                   DateTimeStyles.AssumeLocal,
                                   out parsedValue))
            {
                result = null;
                return false;
            }
            // Always writes the 12-hour invariant form; for example, a parsed 14:30 becomes "2:30
            // PM". ConvertTimeInvariantToCulture's first pattern accepts this form, so the two
            // directions round-trip.
            result = parsedValue.ToString("h:mm tt", CultureInfo.InvariantCulture);
            return true;
        }
    }
}
