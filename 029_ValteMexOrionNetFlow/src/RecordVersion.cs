namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// The export format a flow record came in, by its version number.
    /// </summary>
    public enum RecordVersion
    {
        NetFlowV1 = 1,
        NetFlowV5 = 5,
        NetFlowV9 = 9,
        IPFIX = 10
    }
}
