using System.Net;
using ValteMex.IPAM.DHCP.PInvoke;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Represents subnet information.
    /// </summary>
    public class SubnetInfo
    {
        #region Variables

        private IPAddress _address;
        private IPAddress _mask;
        private string _name;
        private string _comment;
        private SubnetState _state;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the IP address of the subnet.
        /// </summary>
        public IPAddress IpAddress
        {
            get { return _address; }
            set { _address = value; }
        }

        /// <summary>
        /// Gets the subnet mask.
        /// </summary>
        public IPAddress Mask
        {
            get { return _mask; }
            set { _mask = value; }
        }

        /// <summary>
        /// Gets the subnet display name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets the subnet comment.
        /// </summary>
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; }
        }

        /// <summary>
        /// Gets an instance of the <see cref="SubnetState"/> enumeration that represents the state of the subnet.
        /// </summary>
        public SubnetState State
        {
            get { return _state; }
            set { _state = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the address, mask and both strings. The native state is reduced to three managed
        /// states.
        /// </summary>
        internal static SubnetInfo Initializer(MSDhcpAPI.DHCP_SUBNET_INFO subnet)
        {
            SubnetInfo t = new SubnetInfo();
            t.IpAddress = ConvertIP.UInt32ToIPv4(subnet.SubnetAddress);
            t.Mask = ConvertIP.UInt32ToIPv4(subnet.SubnetMask);
            t.Comment = subnet.SubnetComment;
            t.Name = subnet.SubnetName;
            // Both Disabled states map to SubnetDisabled and InvalidState maps to InvalidState.
            // Every other value, including DhcpSubnetEnabledSwitched, maps to SubnetEnabled.
            if (subnet.SubnetState == MSDhcpAPI.DHCP_SUBNET_STATE.DhcpSubnetInvalidState)
                t.State = SubnetState.InvalidState;
            else if (subnet.SubnetState == MSDhcpAPI.DHCP_SUBNET_STATE.DhcpSubnetDisabled
                || subnet.SubnetState == MSDhcpAPI.DHCP_SUBNET_STATE.DhcpSubnetDisabledSwitched)
                t.State = SubnetState.SubnetDisabled;
            else
                t.State = SubnetState.SubnetEnabled;

            return t;
        }

        #endregion
    }
}
