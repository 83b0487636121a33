/*
 * Resolves a node interface from node id, interface index and node IP, and expires cached
 * interface ids on separate timeouts for managed and unmanaged entries.
 */
using System;
using System.Data.SqlClient;

using ValteMex.InformationService.Contract2;
using ValteMex.Logging;


namespace ValteMex.Orion.NetFlow
{
    internal interface INodeInterfaceCache
    {
        NodeInterfaceID FindNodeInterface(int nodeID, int interfaceIndex, string nodeIPAddress);
        void CleanupInterfaceIDExpired(TimeSpan nodeInterfaceIDCacheExpireTimeMinutes, TimeSpan nodeInterfaceIDCacheExpireTimeMinutesUnManaged);
    }
}
