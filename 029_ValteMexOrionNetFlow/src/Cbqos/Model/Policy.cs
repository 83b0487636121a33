/*
 * Holds one CBQoS policy record: the node and interface it belongs to, its object and parent
 * object indexes, the policy map and class map, the traffic direction and a start and end time.
 * Both dates are cut to whole seconds whenever they are assigned, so Equals, which compares every
 * property including Id, treats two records whose times fall within the same second as equal.
 */
using System;
using ValteMex.Orion.NetFlow.CBQoS.Parser;

namespace ValteMex.Orion.NetFlow.CBQoS.Model
{
    class Policy : IEquatable<Policy>
    {
        #region Properties

        /// <summary>
        /// Nullable; the shorter constructor leaves it null, and Nullable Equals in Equals makes
        /// two null Ids match.
        /// </summary>
        public int? Id { get; set; }

        public int NodeId { get; private set; }

        public int InterfaceId { get; private set; }

        /// <summary>
        /// ObjectsIndex and ParentObjectsIndex can be reassigned inside the assembly after
        /// construction, unlike the node, interface, maps and direction.
        /// </summary>
        public uint ObjectsIndex { get; internal set; }

        public uint ParentObjectsIndex { get; internal set; }

        public PolicyMap PolicyMap { get; private set; }

        public ClassMap ClassMap { get; private set; }

        public QosTrafficDirection Direction { get; private set; }

        private DateTime startDate;
        public DateTime StartDate
        {
            get
            {
                return this.startDate; 
            }

            // Subtracting Ticks modulo TicksPerSecond drops the fraction: 10:15:30.750 has
            // 7,500,000 ticks past the second, so it becomes 10:15:30.000.
            private set
            {
                //Date is cut to seconds.
                this.startDate = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond));
            }
        }

        private DateTime endDate;
        public DateTime EndDate
        {
            get
            {
                return this.endDate; 
            }

            // Internal, so code in the assembly can move the end later, but the value is still cut
            // to seconds.
            internal set
            {
                //Date is cut to seconds.
                this.endDate = value.AddTicks(-(value.Ticks % TimeSpan.TicksPerSecond));
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Delegates with a null Id.
        /// </summary>
        public Policy(int nodeId, 
            int interfaceId,
            uint objectsIndex,
            uint parentObjectsIndex,
            PolicyMap policyMap, 
            ClassMap classMap, 
            QosTrafficDirection direction, 
            DateTime startDate, 
            DateTime endDate)
            : this (null, nodeId, interfaceId, objectsIndex, parentObjectsIndex, policyMap, classMap, direction, startDate, endDate)
        {
        
        }

        public Policy(int? id, int nodeId, 
            int interfaceId, 
            uint objectsIndex, 
            uint parentObjectsIndex, 
            PolicyMap policyMap, 
            ClassMap classMap,
            QosTrafficDirection direction,
            DateTime startDate, 
            DateTime endDate)
        {
            Id = id;
            NodeId = nodeId;
            InterfaceId = interfaceId;

            this.ObjectsIndex = objectsIndex;
            this.ParentObjectsIndex = parentObjectsIndex;
            this.PolicyMap = policyMap;
            this.ClassMap = classMap;

            this.Direction = direction;
            // Going through the setters rather than the fields means dates passed to the
            // constructor are truncated too.
            this.StartDate = startDate;
            this.EndDate = endDate;
        }

        #endregion

        #region IEquatable Methods

        /// <summary>
        /// PolicyMap and ClassMap are compared with their own Equals, so the result depends on how
        /// those types define equality.
        /// </summary>
        public bool Equals(Policy other)
        {
            return other.Id.Equals(this.Id)
                && other.NodeId == this.NodeId
                && other.InterfaceId == this.InterfaceId
                && other.ObjectsIndex == this.ObjectsIndex
                && other.ParentObjectsIndex == this.ParentObjectsIndex
                && other.PolicyMap.Equals(this.PolicyMap)
                && other.ClassMap.Equals(this.ClassMap)
                && other.Direction == this.Direction
                && other.StartDate == this.StartDate
                && other.EndDate == this.EndDate;
        }

        #endregion
    }
}
