using System;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// This uniquely identifies an interface because it contains the nodeid and the interface index.
    /// </summary>
    sealed class NodeInterfaceID
    {
        readonly int _id;
        readonly int _nodeId;
        readonly int _interfaceIndex;
        private string nodeInterfaceIdIPAddress;
        readonly bool _unmanaged;
        DateTime _lastUsedTime;
        private string _interfaceName;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeID"></param>
        /// <param name="interfaceID"></param>
        /// <param name="interfaceIndex"></param>
        /// <param name="unmanaged"></param>
        public NodeInterfaceID(int nodeID, int interfaceID, int interfaceIndex, bool unmanaged = false)
        {
            _nodeId = nodeID;
            _id = interfaceID;
            _interfaceIndex = interfaceIndex;
            _unmanaged = unmanaged;
            _lastUsedTime = DateTime.Now;
        }
        #endregion

        #region properties
        public int NodeId { get { return _nodeId; } }

        public int InterfaceId { get { return _id; } }

        public int InterfaceIndex { get { return _interfaceIndex; } }

        public bool Unmanaged { get { return _unmanaged; } }

        /// <summary>
        /// This is the ip address of the community string from the node that sent the netflow packet.
        /// </summary>
        public string IPAddress { get { return nodeInterfaceIdIPAddress; } set { nodeInterfaceIdIPAddress = value; } }

        /// <summary>
        /// This is used to determine when this object should be removed from the InterfaceCache.
        /// </summary>
        public DateTime LastTimeUsed { get { return _lastUsedTime; } set { _lastUsedTime = value; } }

        /// <summary>
        /// This is the name of the interface. It is used while retrieving interface names in Tops.
        /// </summary>
        public string InterfaceName { get { return _interfaceName; } set { _interfaceName = value; } }
        #endregion

        #region GetHashCode and Equals
        public override int GetHashCode()
        {
            return GetHashCode(_nodeId, _interfaceIndex);
        }

        /// <summary>
        /// Used to create a integer hash key given a NodeId and an InterfaceIndex
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="interfaceIndex"></param>
        /// <returns></returns>
        public static int GetHashCode(int nodeId, int interfaceIndex)
        {
            // Node id in the high bits, interface index in the low 12 bits. Example: node 3, index
            // 5 gives 12293. An index of 4096 or more overlaps the node bits, so distinct pairs
            // can collide; Equals still tells them apart.
            int hashCode = (nodeId << 12) | interfaceIndex;
            return hashCode;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            NodeInterfaceID nodeInterfaceIdo = obj as NodeInterfaceID;
            if (nodeInterfaceIdo == null)
                return false;

            // Equality uses only node id and interface index, matching GetHashCode; interface id,
            // address and name are ignored.
            return NodeId == nodeInterfaceIdo.NodeId && InterfaceIndex == nodeInterfaceIdo.InterfaceIndex;
        }
        #endregion
    }
}
