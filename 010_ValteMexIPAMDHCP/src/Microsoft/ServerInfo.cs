using System.Net;
using ValteMex.IPAM.DHCP.PInvoke;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Class ServerInfo.
    /// </summary>
    public class ServerInfo
    {
        #region Variables

        string _name;
        IPAddress _address;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the DNS name of the DHCP server.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets the IP address of the DHCP server.
        /// </summary>
        public IPAddress Address
        {
            get { return _address; }
            set { _address = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the name and address are kept. Version, Flags, State and the directory fields are
        /// dropped.
        /// </summary>
        internal static ServerInfo Initializer(MSDhcpAPI.DHCPDS_SERVER server)
        {
            return new ServerInfo { Name = server.ServerName, Address = ConvertIP.UInt32ToIPv4(server.ServerAddress) };
        }

        #endregion
    }
}
