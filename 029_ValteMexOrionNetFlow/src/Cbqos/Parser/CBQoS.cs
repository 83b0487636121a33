namespace ValteMex.Orion.NetFlow.CBQoS.Parser
{
    /// <summary>
    /// QoS object types.
    /// </summary>
    internal enum QosObjectsType : byte
    {
        /// <summary>
        /// Values are the QoS object type numbers reported by the router over SNMP, so each number
        /// must stay fixed.
        /// </summary>
        PolicyMap = 1,
        ClassMap = 2,
        MatchStatement = 3,
        Queueing = 4,
        RandomDetect = 5,
        TrafficShaping = 6,
        Police = 7,
        Set = 8,
        Compression = 9,
        IpslaMeasure = 10,
        Account = 11
    }

    /// <summary>
    /// QoS policy traffic direction.
    /// </summary>
    internal enum QosTrafficDirection : byte
    {
        /// <summary>
        /// Direction numbers as polled from the router; zero is not a valid direction.
        /// </summary>
        Input = 1,
        Output = 2
    }
}
