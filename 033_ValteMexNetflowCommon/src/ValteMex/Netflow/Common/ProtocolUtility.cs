namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// IP protocol numbers (IANA) that the flow code tells apart.
    /// </summary>
    public static class ProtocolUtility
    {
        public const byte ICMP = 1;
        public const byte TCP = 6;
        public const byte UDP = 17;
    }
}
