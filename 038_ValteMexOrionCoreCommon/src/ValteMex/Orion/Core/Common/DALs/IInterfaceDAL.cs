using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public interface IInterfaceDAL
    {
        Interfaces GetNodeInterfaces(int nodeId);

        Interfaces GetNodeInterfacesBySubType(int nodeId, int interfaceSubType);

        int GetInterfaceCount();

        /// <summary>
        /// Inserts the interface when the SQL condition idFilter (which may use @NodeID,
        /// @InterfaceIndex, @InterfaceSubType) lets it; returns the new ID, or 0 when nothing was inserted.
        /// </summary>
        int InsertInterface(Interface _interface, string idFilter);

        void UpdateInterface(Interface _interface);

        void DeleteInterface(Interface _interface);

        /// <summary>
        /// Sets the node's child status from the statuses of its interfaces.
        /// </summary>
        void RecomputeNodeChildStatus(int nodeId);
    }
}
