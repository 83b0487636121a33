namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// A subset of the fields described by InfoElementIDs in RFC5102. Values
    /// map to IPFIX selector IDs.
    /// </summary>
    internal enum IPFIXElementID : ushort
    {
        /// <summary>
        /// Element IDs as sent in IPFIX templates; the low IDs are the same as the v9 field
        /// numbers.
        /// </summary>
        Bytes = 0x0001,
        Packets = 0x0002,
        Protocol = 0x0004,
        ToS = 0x0005,
        SourcePort = 0x0007,
        SourceAddress = 0x0008,
        InterfaceRx = 0x000A,
        DestPort = 0x000B,
        DestAddress = 0x000C,
        InterfaceTx = 0x000E,
        SourceAS = 0x0010,
        DestAS = 0x0011,
        NextAdjecantAS = 0x0080,
    }
}
