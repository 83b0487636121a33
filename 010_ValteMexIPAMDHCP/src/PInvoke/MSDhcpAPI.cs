/*
 * Declares the P/Invoke entry points into dhcpsapi.dll for enumerating and changing DHCP servers,
 * subnets, subnet elements, clients and option values. Each call except DhcpRpcFreeMemory returns
 * a uint status to compare with MSDhcpAPIErrorCodes. Out IntPtr parameters receive native buffers
 * that the caller marshals into the structures of MSDhcpAPI and then passes to DhcpRpcFreeMemory.
 * Enumerations keep their position in a ResumeHandle passed by ref: start it at 0 and keep passing
 * the same variable on later calls.
 */
using System;
using System.Runtime.InteropServices;

namespace ValteMex.IPAM.DHCP.PInvoke
{
    internal partial class MSDhcpAPI
    {
        #region Constants

        /// <summary>
        /// Option IDs for the OptionID parameter of the option-value functions below.
        /// </summary>
        public const uint DHCP_OPTION_LEASE_TIME = 51;
        public const uint DHCP_OPTION_CLIENT_FQDN = 81;

        #endregion

        #region Functions

        /// <summary>
        /// EnumInfo receives a DHCP_IP_ARRAY whose IPAddresses points to NumElements uint subnet
        /// addresses, and each address can be passed as SubnetAddress to the other calls.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpEnumSubnets", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpEnumSubnets(string ServerIpAddress, ref uint ResumeHandle, uint PreferredMaximum,
            out IntPtr EnumInfo, ref uint ElementsRead, ref uint ElementsTotal);

        /// <summary>
        /// ClientInfo receives a DHCP_CLIENT_INFO_ARRAY; each entry of Clients becomes a
        /// SubnetClientInfo through SubnetClientInfo.Initializer.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpEnumSubnetClients", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpEnumSubnetClients(string ServerIpAddress, uint SubnetAddress, ref uint ResumeHandle,
            uint PreferredMaximum, out IntPtr ClientInfo, ref uint ElementsRead, ref uint ElementsTotal);

        /// <summary>
        /// The buffer is a DHCP_SERVER_INFO_ARRAY whose entries are DHCPDS_SERVER values for
        /// ServerInfo.Initializer; the IntPtr arguments other than Servers may be IntPtr.Zero.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpEnumServers", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpEnumServers(uint Flags, IntPtr IdInfo, out IntPtr Servers, IntPtr CallbackFn,
            IntPtr CallbackData);

        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpGetSubnetInfo", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpGetSubnetInfo(string ServerIpAddress, uint SubnetAddress, out IntPtr SubnetInfo);

        /// <summary>
        /// CharSet is Unicode here rather than Auto; EnumElementType chooses which element kind is
        /// listed and so how each ElementValue pointer must be read.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpEnumSubnetElementsV5", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern uint DhcpEnumSubnetElementsV5(string ServerIpAddress, uint SubnetAddress,
            DHCP_SUBNET_ELEMENT_TYPE EnumElementType, ref uint ResumeHandle, uint PreferredMaximum,
            out IntPtr EnumElementInfo, ref uint ElementsRead, ref uint ElementsTotal);

        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpCreateSubnet", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpCreateSubnet(string ServerIpAddress, uint SubnetAddress, ref DHCP_SUBNET_INFO SubnetInfo);

        /// <summary>
        /// ForceFlag takes DhcpFullForce or DhcpNoForce.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpDeleteSubnet", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpDeleteSubnet(string ServerIpAddress, uint SubnetAddress, DHCP_FORCE_FLAG ForceFlag);

        /// <summary>
        /// MibInfo receives a DHCP_MIB_INFO whose ScopeInfo points to Scopes SCOPE_MIB_INFO
        /// records, which fill ServerStatistics and its ScopeStatistics.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpGetMibInfo", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpGetMibInfo(string ServerIpAddress, out IntPtr MibInfo);

        /// <summary>
        /// ElementValue must point to memory laid out for ElementType and stay allocated for the
        /// whole call.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpAddSubnetElementV5", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpAddSubnetElementV5(string ServerIpAddress, uint SubnetAddress,
            ref DHCP_SUBNET_ELEMENT_DATA_V5 AddElementInfo);

        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpRemoveSubnetElementV5", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpRemoveSubnetElementV5(string ServerIpAddress, uint SubnetAddress,
            ref DHCP_SUBNET_ELEMENT_DATA_V5 RemoveElementInfo, DHCP_FORCE_FLAG ForceFlag);

        /// <summary>
        /// Unlike the other enumerations, the read and total counts are out parameters;
        /// ScopeInfo.ScopeType chooses which member at offset 4 the server reads.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpEnumOptionValuesV5", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpEnumOptionValuesV5(string ServerIpAddress, uint Flags, string ClassName,
            string VendorName, ref DHCP_OPTION_SCOPE_INFO ScopeInfo, ref uint ResumeHandle, uint PreferredMaximum,
            out IntPtr OptionValues, out uint OptionsRead, out uint OptionsTotal);

        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpSetOptionValueV5", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpSetOptionValueV5(string ServerIpAddress, uint Flags, uint OptionID,
            string ClassName, string VendorName, ref DHCP_OPTION_SCOPE_INFO ScopeInfo, ref DHCP_OPTION_DATA OptionValue);

        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpRemoveOptionValueV5", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpRemoveOptionValueV5(string ServerIpAddress, uint Flags, uint OptionID,
            string ClassName, string VendorName, ref DHCP_OPTION_SCOPE_INFO ScopeInfo);

        /// <summary>
        /// Frees a buffer returned through an out IntPtr; call it only after all data needed from
        /// that buffer has been copied out.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpRpcFreeMemory")]
        public static extern void DhcpRpcFreeMemory(IntPtr BuffPtr);

        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpSetClientInfo", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpSetClientInfo(string ServerIpAddress, ref DHCP_CLIENT_INFO ClientInfo);

        /// <summary>
        /// SearchType chooses whether the IP address, the hardware address or the name pointer at
        /// offset 4 identifies the client.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpDeleteClientInfo", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpDeleteClientInfo(string ServerIpAddress, ref DHCP_CLIENT_SEARCH_INFO searchInfo);

        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpSetSubnetDelayOffer", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpSetSubnetDelayOffer(string ServerIpAddress, uint SubnetAddress,
            ushort TimeDelayInMilliseconds);

        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpSetSubnetInfo", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpSetSubnetInfo(string ServerIpAddress, uint SubnetAddress, ref DHCP_SUBNET_INFO SubnetInfo);

        /// <summary>
        /// The delay comes back in milliseconds as a ushort, so the range is 0 to 65535.
        /// </summary>
        [DllImport("dhcpsapi.dll", EntryPoint = "DhcpGetSubnetDelayOffer", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint DhcpGetSubnetDelayOffer(string ServerIpAddress, uint SubnetAddress,
            out ushort TimeDelayInMilliseconds);

        #endregion
    }
}
