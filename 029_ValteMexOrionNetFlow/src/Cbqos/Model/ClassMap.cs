using System;
using ValteMex.Orion.NetFlow.CBQoS.Parser;

namespace ValteMex.Orion.NetFlow.CBQoS.Model {
    /// <summary>
    /// A class map of a node as stored; Id is null until it has been saved.
    /// </summary>
    internal class ClassMap : IEquatable<ClassMap> {
        public int? Id { get; set; }
        public int NodeId { get; private set; }
        public ClassMapInfo ClassMapInfo { get; internal set; }

        public ClassMap(int nodeId, ClassMapInfo classMap) : this(null, nodeId, classMap) {
        }

        public ClassMap(int? id, int nodeId, ClassMapInfo classMap) {
            Id = id;
            NodeId = nodeId;
            ClassMapInfo = classMap;
        }

        public bool Equals(ClassMap other) {
            return other != null && other.Id.Equals(Id) && other.NodeId == NodeId && other.ClassMapInfo.Equals(ClassMapInfo);
        }
    }
}
