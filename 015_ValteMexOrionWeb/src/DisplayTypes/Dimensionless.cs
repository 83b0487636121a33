/*
 * Wraps a number as a double and formats it through DimensionlessFormatInfo, which scales it to a
 * magnitude and renders it with a resource format string.
 */
using System;

namespace ValteMex.Orion.Web.DisplayTypes
{
    /// <summary>
    /// Provides conversion methods for number formatting.
    /// UI should use these methods instead of hard coding column suffixes.
    /// </summary>
    public class Dimensionless
    {
        public Double Value { get; set; }

        public Dimensionless(object value)
        {
            if (!(value is IConvertible))
                throw new ArgumentException("Value must be convertible to double");

            this.Value = Convert.ToDouble(value); 
        }

        public Dimensionless(double value)
        {
            this.Value = value;
        }

        #region Formatting

        private static readonly DimensionlessFormatInfo FormatInfo = new DimensionlessFormatInfo();

        public String ToString(String str)
        {
            // str becomes the format part of the placeholder, so "N2" gives "{0:N2}"; the
            // formatter applies it after scaling.
            return String.Format(FormatInfo, "{0:" + str + "}", new object[] { this.Value });
        }

         public override string ToString()
        {
            // The formatter treats "default" the same as no format.
            return String.Format(FormatInfo, "{0:default}", new object[] { this.Value });
        }

        #endregion
    }
}
