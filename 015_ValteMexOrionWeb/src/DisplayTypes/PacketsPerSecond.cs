using System;
using ValteMex.Orion.Core.Strings;

namespace ValteMex.Orion.Web.DisplayTypes
{
    public class PacketsPerSecond
    {
        public double Value { get; set; }

        public PacketsPerSecond(double value)
        {
            Value = value;
        }

        /// <summary>
        /// Negative values render as empty. One to three decimals are shown, e.g. 12.7 -&gt; "12.7".
        /// </summary>
        public override string ToString()
        {
            if (this.Value < 0)
                return string.Empty;

            return string.Format("{0:0.0##} {1}", this.Value, Resources.LIBCODE_VB0_9);
        }
    }
}
