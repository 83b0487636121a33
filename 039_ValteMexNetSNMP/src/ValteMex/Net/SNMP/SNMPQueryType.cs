namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// The read operation of a request (RFC 3416 PDU types).
    /// </summary>
    public enum SNMPQueryType
    {
        Get,
        GetNext,
        GetBulk
    }
}
