using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// The monitored transport protocols: the enabled rows of the TransportProtocols table.
    /// </summary>
    internal class MonitoredProtocolDAL
    {
        /// <summary>The IDs of the enabled protocols, each mapped to itself.</summary>
        public Dictionary<byte, byte> EnumerateProtocol()
        {
            var protocols = new Dictionary<byte, byte>();
            using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT ProtocolID FROM TransportProtocols WHERE Enabled = 1"))
            using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    byte id = DatabaseFunctions.GetByte(reader, 0);
                    protocols[id] = id;
                }
            }
            return protocols;
        }
    }
}
