namespace ValteMex.IPAM.DHCP.PInvoke
{
    /// <summary>
    /// The return codes DhcpManager tests, named after the values in MSDhcpAPIErrorCodes.
    /// </summary>
    public static class MSDhcpLibConsts
    {
        public const uint ErrorSuccess = MSDhcpAPIErrorCodes.ERROR_SUCCESS;

        public const uint RpcSProcNumberOutOfRange = MSDhcpAPIErrorCodes.ERROR_PROCEDURE_NUMBER_IS_OUT_OF_RANGE;
    }
}
