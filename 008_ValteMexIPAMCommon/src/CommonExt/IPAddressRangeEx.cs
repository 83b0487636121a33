/*
 * Range checks over IPAddressRange in which every comparison passes an earlier and a later address
 * to IPHelper.VerifyIncreasingRange. IsIpInRange tests an address against From and To, and
 * Intersect returns the overlap of two ranges or null when they have none.
 */
using System;
using System.Net;
using System.Net.Sockets;
using ValteMex.Common.Net;

namespace Valtemex.IPAM.Common.CommonExt
{
    public static class IPAddressRangeEx
    { 
        /// <summary>
        /// Check IP is in range between From and To
        /// </summary>
        public static bool IsIpInRange(this IPAddressRange range, IPAddress ip)
        {
            if (ip == null)
                throw new ArgumentNullException("ip");

            return IPHelper.VerifyIncreasingRange(range.From, ip)
                    && IPHelper.VerifyIncreasingRange(ip, range.To);
        }

        public static IPAddressRange Intersect(IPAddressRange first, IPAddressRange second)
        {
            if (first == null)
                throw new ArgumentNullException("first");

            if (second == null)
                throw new ArgumentNullException("second");

            IPAddressRange res;
            IPAddressRange ipStart = null;
            IPAddressRange ipEnd = null;

            // Puts the range whose From passes first into ipStart, so ipEnd.From is where any
            // overlap begins.
            if (IPHelper.VerifyIncreasingRange(first.From, second.From))
            {
                ipStart = first;
                ipEnd = second;
            }
            else
            {
                ipStart = second;
                ipEnd = first;
            }

            // When ipEnd starts after ipStart has ended there is no overlap and null is returned.
            if (IPHelper.VerifyIncreasingRange(ipEnd.From, ipStart.To))//Intersection
            {
                if (IPHelper.VerifyIncreasingRange(ipEnd.To, ipStart.To))
                    res = new IPAddressRange(ipEnd.From, ipEnd.To, false);
                else
                    res = new IPAddressRange(ipEnd.From, ipStart.To, false);
            }
            else
            {
                res = null;
            }

            return res;
        }
       

      
    }
}
