/*
 * Handles packet-path notifications: bytes read per packet, queue length changes, listener
 * warnings, warnings for unmonitored nodes, interfaces and protocols or unmanaged interfaces, and
 * added interfaces. Every method except PacketReceived matches the sender-and-args event handler
 * shape.
 */
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow
{
    internal interface IPacketEventHandler
    {
        void PacketReceived(int readBytes);
        void PacketQueueLengthChanged(object sender, QueueLengthChangeEventArgs args);
        void ListenerWarning(object sender, ListenerWarningEventArgs args);
        void UnmonitoredNodeWarning(object sender, UnmonitoredNodeEventArgs args);
        void UnmonitoredInterfaceWarning(object sender, UnmonitoredInterfaceNodeWarningEventArgs args);
        void UnmanagedInterfaceWarning(object sender, UnmanagedNodeInterfaceWarningEventArgs args);
        void UnmonitoredProtocolWarning(object sender, UnmonitoredProtocolWarningEventArgs args);
        void InterfaceAdded(object sender, UnmonitoredInterfaceNodeWarningEventArgs args);
    }
}
