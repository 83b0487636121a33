using System.Net;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Class ScopeStatistics
    /// </summary>
    public class ScopeStatistics
    {
        /// <summary>
        /// The fields mirror SCOPE_MIB_INFO, with the subnet held as an IPAddress. They start at
        /// zero and null until filled.
        /// </summary>
        public ScopeStatistics()
        {
        }

        /// <summary>
        /// Network address, in big-endian byte order, usually referred to as the subnet ID.
        /// </summary>
        public IPAddress IpAddress;

        /// <summary>
        /// Total number of addresses in the scope that are currently in use.
        /// </summary>
        public uint AddressesInuse;

        /// <summary>
        /// Total number of addresses in the scope that are still available.
        /// </summary>
        public uint AddressesFree;

        /// <summary>
        /// Total number of addresses in the scope that have been offered by the DHCP server using BOOTP (Bootstrap Protocol) and DHCP, but have not yet been leased
        /// </summary>
        public uint PendingOffers;
    }
}
