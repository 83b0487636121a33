/*
 * Adds addresses and ports read from an IDataReader.
 */
using System.Data;

namespace ValteMex.Orion.NetFlow
{
    internal interface INetFlowSearchDAL
    {
        void AddAddresses(IDataReader reader);
        void AddPorts(IDataReader reader);
    }
}
