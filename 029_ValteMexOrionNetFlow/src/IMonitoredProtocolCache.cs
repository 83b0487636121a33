/*
 * Checks whether an IP protocol number is monitored, with load and refresh steps.
 */
using System.Data.SqlClient;

namespace ValteMex.Orion.NetFlow
{
    internal interface IMonitoredProtocolCache
    {
        bool IsProtocolMonitored(byte protocolID);
        void Load();
        void Refresh();
    }
}
