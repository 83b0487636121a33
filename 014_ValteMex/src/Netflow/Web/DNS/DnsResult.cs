using System;
using System.Linq;

namespace ValteMex.Netflow.Web.DNS
{
    /// <summary>
    /// Contains the result of a DNS query: the host an IP a
    /// address resolved to (forward lookup) or the address a
    /// host name resolved to (reverse lookup).
    /// </summary>
    internal class DnsResult : IDnsResult
    {
        /// <summary>
        /// Creates a new DnsResult that contains only the specified address.
        /// </summary>
        /// <param name="ip">IP-address to store.</param>
        public DnsResult(string ip) : this(ip, null) { }

        /// <summary>
        /// Creates a new DnsResult containing the specifed address and resolved host name.
        /// </summary>
        /// <param name="ip">IP address to store.</param>
        /// <param name="host">Host name to store.</param>
        public DnsResult(string ip, string host)
        {
            // An empty address is rejected the same way as null.
            if (string.IsNullOrEmpty(ip)) throw new ArgumentNullException("ip");
            IPAddress = ip;
            Host = host;
        }

        /// <summary>
        /// IP-address resolved from host name (forward lookup).
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// Host name resolved from IP address (reverse lookup).
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Converts the IP address and host name to a string using the default format string.
        /// </summary>
        /// <returns>Host name followed by the IP address in parentheses.</returns>
        public override string ToString()
        {
            return ToString("[Host] ([IPAddress])");
        }

        /// <summary>
        /// Converts the IP address and host name to a string using the specified format string.
        /// </summary>
        public string ToString(string format)
        {
            // This check runs before the fallback, so an empty format throws even when only the
            // address would be returned.
            if (string.IsNullOrEmpty(format)) throw new ArgumentNullException("format");
            // Without a distinct host name the format is ignored and the bare address is returned.
            // The comparison with the address is case-sensitive.
            if (string.IsNullOrEmpty(Host) || Host.Equals(IPAddress)) return IPAddress;
            string str = format;
            str = str.Replace("[IPAddress]", IPAddress);
            str = str.Replace("[Host]", Host);
            return str;
        }
    }
}
