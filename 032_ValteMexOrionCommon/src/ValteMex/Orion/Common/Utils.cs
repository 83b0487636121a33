using System;
using System.Globalization;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Formats a value with its unit and the prefix of its magnitude (K, M, G, T).
    /// </summary>
    public static class Utils
    {
        private static readonly string[] ShortPrefixes = { "", "K", "M", "G", "T" };
        private static readonly string[] LongPrefixes = { "", "Kilo", "Mega", "Giga", "Tera" };

        /// <summary>The value in steps of 1024 (binary magnitudes, as for bytes), e.g. 1536 B gives "1.5 KB".</summary>
        public static string ConvertToMB(double value, string unit, bool longPrefix)
        {
            return Convert(value, unit, longPrefix, 1024.0);
        }

        /// <summary>The value in steps of 1000 (metric magnitudes, as for bits per second), e.g. 1500 bps gives "1.5 Kbps".</summary>
        public static string ConvertToMetric(double value, string unit, bool longPrefix)
        {
            return Convert(value, unit, longPrefix, 1000.0);
        }

        private static string Convert(double value, string unit, bool longPrefix, double step)
        {
            int magnitude = 0;
            while (Math.Abs(value) >= step && magnitude < ShortPrefixes.Length - 1)
            {
                value /= step;
                magnitude++;
            }
            string prefix = longPrefix ? LongPrefixes[magnitude] : ShortPrefixes[magnitude];
            return string.Format(CultureInfo.CurrentCulture, "{0:0.##} {1}{2}", value, prefix, unit).TrimEnd();
        }
    }
}
