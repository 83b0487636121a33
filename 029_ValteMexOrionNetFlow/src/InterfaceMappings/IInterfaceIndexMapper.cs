using System.Collections.Generic;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.InterfaceMappings
{
    /// <summary>
    /// Used to handle interface index mappings
    /// </summary>
    internal interface IInterfaceIndexMapper
    {
        /// <summary>
        /// Converts the  given interface index, reported via netflow, to its cooresponding snmpIndex
        /// if an index mapping is known for the node
        /// else it returns the flowInterfaceIndex.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="flowInterfaceIndex">The flow interface index.</param>
        int GetSnmpInterfaceIndex(int nodeId, int flowInterfaceIndex);
        /// <summary>
        /// Adds a new interface mapping for the node or updates the interface mapping with the given one
        /// if already some mapping was cached.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="indexMapping">The index mapping.</param>
        void AddOrUpdateInterfaceMappingForNode(int nodeId, Dictionary<int, int> indexMapping);
        /// <summary>
        /// Removes the interface mapping for the node.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        void RemoveInterfaceMappingForNode(int nodeId);
        /// <summary>
        /// Determines whether an interface mapping is chached for the node id.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <returns>
        ///   <c>true</c> if contains interface mapping for node; otherwise, <c>false</c>.
        /// </returns>
        bool ContainsInterfaceMappingForNode(int nodeId);
        /// <summary>
        /// Starts an asynchronous lookup of the node's index mapping;
        /// ContainsInterfaceMappingForNode may stay false until that lookup completes.
        /// </summary>
        void GetIfMappingAndUpdateStateDictAsync(int nodeId);
        /// <summary>
        /// Determines whether [contains interface mapping for node] contains the given index.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="flowInterfaceIndex">The flow interface index.</param>
        /// <returns>
        ///   <c>true</c> if [contains interface mapping for node] [the specified node id]; otherwise, <c>false</c>.
        /// </returns>
        bool ContainsInterfaceMappingIndexForNode(int nodeId, int flowInterfaceIndex);
    }
}
