using System;
using System.Net;
using ValteMex.Common.Net;

namespace ValteMex.IPAM.Common
{
    public static class IPFunction
    {
        /// <summary>
        /// Number of addresses from start to end, both included; 0 when end is below start or of another family, long.MaxValue when
        /// the count does not fit.
        /// </summary>
        public static long GetIpRangeAddressCount(IPAddress start, IPAddress end)
        {
            if (start == null)
                throw new ArgumentNullException("start");
            if (end == null)
                throw new ArgumentNullException("end");

            if (!IPHelper.VerifyIncreasingRange(start, end))
                return 0;

            byte[] s = start.GetAddressBytes();
            byte[] e = end.GetAddressBytes();

            try
            {
                long diff = 0;
                for (int i = 0; i < s.Length; i++)
                    diff = checked(diff * 256 + (e[i] - s[i]));
                return checked(diff + 1);
            }
            catch (OverflowException)
            {
                return long.MaxValue;
            }
        }
    }
}
