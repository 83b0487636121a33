/*
 * Creates and drops per-node detail tables by interval, and bulk-inserts flows for a node and
 * interval from an IDataReader.
 */
using System.Data;
using ValteMex.Netflow.DataBaseMaintenance;

namespace ValteMex.Orion.NetFlow
{
    internal interface INetFlowDetailDAL
    {
        void CreateDetailTable(int nodeID, int interval);
        void DropDetailTables(int nodeID, int maxTablesToDrop, int intervalAndOlder);
        void InsertFlows(int nodeID, int interval, IDataReader reader);
    }
}
