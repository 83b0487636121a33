using System.Data.SqlClient;
using System.Net;
using ValteMex.Netflow.Strings.v8.Receiver;
using ValteMex.Orion.Core.Common.InformationService;

namespace ValteMex.Orion.NetFlow
{
    internal interface IPacketProcessorFactory
    {
        /// <summary>
        /// Also returns the node that belongs to the address.
        /// </summary>
        NetFlowPacketProcessor CreatePacketProcessor(IPAddress nodeIPAddress, out Node node);
    }
}
