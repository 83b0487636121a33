/*
 * Creates a packet processor for a node IP and returns the matched Node through out.
 */
using System.Data.SqlClient;
using System.Net;

namespace ValteMex.Orion.NetFlow
{
    internal interface IPacketProcessorFactory
    {
        NetFlowPacketProcessor CreatePacketProcessor(IPAddress nodeIPAddress, out Node node);
    }
}
