using System;

namespace ValteMex.Netflow.Web.Chart2
{
    internal static class Utils
    {
        private static readonly string[] _prefixes = { "", "k", "M", "G", "T", "P", "E" };

        /// <summary>
        /// Scales a value by powers of <paramref name="divisor"/> and returns it with up to two decimals and the
        /// metric prefix, ready for a unit suffix: 1500 with 1000 gives "1.5 k".
        /// </summary>
        public static string DataMacro(long value, int divisor)
        {
            double scaled = value;
            int magnitude = 0;
            while (Math.Abs(scaled) >= divisor && magnitude < _prefixes.Length - 1)
            {
                scaled /= divisor;
                magnitude++;
            }
            return string.Format("{0:0.##} {1}", scaled, _prefixes[magnitude]);
        }
    }
}
