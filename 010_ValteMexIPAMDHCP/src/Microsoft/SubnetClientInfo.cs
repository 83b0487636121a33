using System;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;
using ValteMex.IPAM.DHCP.PInvoke;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Represents a DHCP client's IP address lease information.
    /// </summary>
    public class SubnetClientInfo
    {
        #region Variables

        private string _name;
        private string _description;
        private IPAddress _ipAddress;
        private string _macAddress;
        private DateTime _leaseExpire;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the client name.
        /// </summary>
        public string Name
        {
            get { return _name;}
            set { _name = value; }
        }

        /// <summary>
        /// Gets the client description.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets the IP address of this client.
        /// </summary>
        public IPAddress IpAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        /// <summary>
        /// Represents the hardware (MAC) address of this client.
        /// </summary>
        public string MAC
        {
            get { return _macAddress; }
            set { _macAddress = value; }
        }

        /// <summary>
        /// Gets an <see cref="DateTime"/> structure instance that represents the time this lease expires.
        /// </summary>
        public DateTime LeaseExpire
        {
            get { return _leaseExpire; }
            set { _leaseExpire = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Must run before the native buffer is freed, because ClientHardwareAddress.Data still
        /// points into that buffer. Strings and the lease time are copied out here.
        /// </summary>
        internal static SubnetClientInfo Initializer(MSDhcpAPI.DHCP_CLIENT_INFO client)
        {
            SubnetClientInfo t = new SubnetClientInfo();
            t.IpAddress = ConvertIP.UInt32ToIPv4(client.ClientIpAddress);
            t.Name = client.ClientName;
            t.LeaseExpire = client.ClientLeaseExpires.ToDateTime();
            t.Description = client.ClientComment;

            // Formats the last six bytes of the client identifier as "AA-BB-CC-DD-EE-FF". Bytes
            // before those six are ignored, and a shorter identifier is left-padded with 00.
            StringBuilder sb = new StringBuilder(20);
            int end = (int)client.ClientHardwareAddress.DataLength;
            for (int i = 0; i < 6; i++)
            {
                // With DataLength 4, z runs -2, -1, 0, 1, 2, 3, giving "00-00-b0-b1-b2-b3". With
                // DataLength 0, every byte is 00 and Data is never read.
                int z = end + i - 6;
                byte b = z >= 0 && z < end ? Marshal.ReadByte(client.ClientHardwareAddress.Data,z) : (byte)0;

                sb.AppendFormat(i == 0 ? "{0:X2}" : "-{0:X2}", b);
            }
            t.MAC = sb.ToString();
            return t;
        }

        #endregion
    }
}
