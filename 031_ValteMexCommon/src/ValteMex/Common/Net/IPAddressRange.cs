using System;
using System.Net;

namespace ValteMex.Common.Net
{
    /// <summary>
    /// A range of addresses of one family from From to To, both included.
    /// </summary>
    public class IPAddressRange
    {
        public IPAddress From { get; private set; }

        public IPAddress To { get; private set; }

        /// <summary>
        /// With verify set, a range whose ends are of different families or run downwards is refused.
        /// </summary>
        public IPAddressRange(IPAddress from, IPAddress to, bool verify)
        {
            if (from == null)
                throw new ArgumentNullException("from");
            if (to == null)
                throw new ArgumentNullException("to");
            if (verify && !IPHelper.VerifyIncreasingRange(from, to))
                throw new ArgumentException(String.Format("'{0}' - '{1}' is not an increasing range", from, to));

            From = from;
            To = to;
        }

        public override string ToString()
        {
            return From + "-" + To;
        }
    }
}
