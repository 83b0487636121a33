namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Template IDs are exported by exporting devices in Ipfix header packets. The template IDs describe
    /// the timestamp and byte boundaries of the individual asset fields being exported (e.g. source address,
    /// destination port, input interface index, etc.)
    /// </summary>
    internal enum V9TemplateField : ushort
    {
        /// <summary>
        /// Numbers are field type IDs from NetFlow v9 templates; they must match the exporter's
        /// numbering and must not be renumbered.
        /// </summary>
        Bytes = 1,
        Packets = 2,
        Protocol = 4,
        ToS = 5,
        SourcePort = 7,
        SourceAddress = 8,
        InterfaceRx = 10,
        DestPort = 11,
        DestAddress = 12,
        InterfaceTx = 14,
        SourceAS = 16,
        DestAS = 17,
        SamplingInterval = 34,
        SamplingAlgorithm = 35,
        SamplerId = 48,
        InitiatorOctets = 231,
        ResponderOctets = 232,
    }
}
