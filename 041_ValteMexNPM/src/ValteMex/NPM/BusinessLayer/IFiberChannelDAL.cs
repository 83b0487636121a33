using ValteMex.NPM.BusinessLayer.DAL;

namespace ValteMex.NPM.BusinessLayer
{
    public interface IFiberChannelDAL
    {
        ISqlHelper SqlHelper { get; set; }

        /// <summary>
        /// Starts Fibre Channel polling of the node (of every node when null) that has a Fibre Channel poller.
        /// </summary>
        void UpdateNPMPollers(int? nodeID);

        /// <summary>
        /// Stops Fibre Channel polling of nodes that no longer have a Fibre Channel poller.
        /// </summary>
        void DeleteOrphans();
    }
}
