namespace ValteMex.Netflow.Reporting.DAL
{
    internal interface INetFlowDetailViewsDAL
    {
        /// <summary>
        /// The oldest interval still held in the detail views of the node.
        /// </summary>
        int GetOldestDetailInterval(long nodeID);
    }
}
