/*
 * Special port values, with zero meaning random high and minus one meaning not monitored, plus a
 * callback that updates received-port statistics.
 */
using System.Net.Sockets;
using System.Data.SqlClient;

using Util = ValteMex.Netflow.Common.ProtocolUtility;
using Packet = ValteMex.Netflow.Common.NetFlowPacketHeaderSpec_v5;

namespace ValteMex.Orion.NetFlow
{
    internal enum SpecialValues
    {
        RandomHigh = 0,
        NotMonitored = -1
    };

    internal delegate void UpdateRecievedPortStat(bool unmonitored, int sourcePort, int destPort);
}
