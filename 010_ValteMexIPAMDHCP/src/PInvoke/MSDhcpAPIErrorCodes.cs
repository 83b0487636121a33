namespace ValteMex.IPAM.DHCP.PInvoke
{
    /// <summary>
    /// Common Windows DHCP API error codes.
    /// </summary>
    public class MSDhcpAPIErrorCodes
    {
        /// <summary>
        /// The operation was successful.
        /// </summary>
        public const uint ERROR_SUCCESS = 0;

        /// <summary>
        /// The buffer pointed to by the chBuffer parameter is not large enough to return the entire string. This error is only returned by the DhcpGetMachineName function.
        /// </summary>
        public const uint ERROR_MORE_DATA = 234;

        /// <summary>
        /// There are no records enumerated by a call to the DhcpEnumClasses. This error is also returned by the DhcpEnumOptions function, the DhcpEnumOptionValues function, and the DhcpEnumSubnetClients function.
        /// </summary>
        public const uint ERROR_NO_MORE_ITEMS = 259;

        /// <summary>
        /// The procedure number is out of range. This error is returned when using the RPC transport.
        /// </summary>
        public const uint ERROR_PROCEDURE_NUMBER_IS_OUT_OF_RANGE = 1745;

        /// <summary>
        /// The IP address specified is already in use. This error is returned by the DhcpCreateSubnet and DhcpSetSuperScopeV4 functions.
        /// </summary>
        public const uint ERROR_IP_ADDRESS_USED = 20022;
    }
}
