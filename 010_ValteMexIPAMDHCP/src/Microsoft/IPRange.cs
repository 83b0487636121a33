using System.Net;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Represents a range of IP address space.
    /// </summary>
    public class IPRange
    {
        #region Variables

        private IPAddress _startAddress;
        private IPAddress _endAddress;

        #endregion

        #region Properties

        /// <summary>
        /// Gets an <see cref="IPAddress"/> instance that represents the start address of this range.
        /// </summary>
        public IPAddress StartAddress
        {
            get { return _startAddress; }
            set { _startAddress = value; }
        }

        /// <summary>
        /// Gets an <see cref="IPAddress"/> instance that represents the end address of this range.
        /// </summary>
        public IPAddress EndAddress
        {
            get { return _endAddress; }
            set { _endAddress = value; }
        }

        /// <summary>
        /// The number of addresses represented by this range.
        /// </summary>
        public long Count
        {
            // Recomputed on every read, so it reflects later changes to StartAddress or
            // EndAddress.
            get { return ValteMex.IPAM.Common.IPFunction.GetIpRangeAddressCount(_startAddress, _endAddress); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both ends use ConvertIP.UInt32ToIPv4, the same conversion used for subnet and client
        /// addresses, so ranges compare directly with them.
        /// </summary>
        internal static IPRange Initializer(
            PInvoke.MSDhcpAPI.DHCP_IP_RANGE range)
        {
            return new IPRange
            {
                StartAddress = ConvertIP.UInt32ToIPv4(range.StartAddress),
                EndAddress = ConvertIP.UInt32ToIPv4(range.EndAddress)
            };
        }

        #endregion
    }
}
