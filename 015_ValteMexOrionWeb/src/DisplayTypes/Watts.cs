namespace ValteMex.Orion.Web.DisplayTypes
{
    using System;

    using ValteMex.Orion.Core.Strings;

    /// <summary>
    /// Type used to Display Watts
    /// </summary>
    public class Watts
    {
        private double _value;

        /// <summary>
        /// Power value
        /// </summary>
        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        public Watts(double value)
        {
            _value = value;
        }

        /// <summary>
        /// Format as string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Negative values are shown as blank text rather than as a negative power.
            if (_value < 0)
                return string.Empty;

            // The value is truncated before formatting, so "0.#" never prints a decimal. For
            // example, 12.7 is shown as "12" followed by the localized unit.
            return string.Format("{0:0.#} {1}", Math.Truncate(_value), Resources.LIBCODE_VT0_1);
        }
    }
}
