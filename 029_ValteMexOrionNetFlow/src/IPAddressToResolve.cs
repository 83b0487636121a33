using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// A struct for sent IP addresses that we later attempt to resolve to hostnames.
    /// </summary>
    internal struct IPAddressToResolve
    {
        /// <summary>
        /// An IP address.
        /// </summary>
        public long IPAddress;

        /// <summary>
        /// The time that IP address was seen.
        /// </summary>
        public DateTime TimeStamp;

        /// <summary>
        /// Primary or secondary DNS.
        /// </summary>
        public byte DNSFunction;

        /// <summary>
        /// Will be IP address resolved as priority (faster than background).
        /// </summary>
        public bool Priority;

        /// <summary>
        /// Contructor for this struct, with all fields as parameters.
        /// </summary>
        public IPAddressToResolve
        (
            long ipAddress,
            byte dnsFunction,
            DateTime timeStamp,
            bool priority
        )
        {
            this.IPAddress = ipAddress;
            this.TimeStamp = timeStamp;
            this.DNSFunction = dnsFunction;
            this.Priority = priority;
        }
    }
}
