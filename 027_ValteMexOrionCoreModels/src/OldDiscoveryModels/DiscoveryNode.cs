/*
 * Holds one node found by the older discovery model, with its identity, vendor details, import
 * status flags and interface and volume counts. Engine, profile and node IDs, name and address are
 * set only through a constructor, while the remaining properties are freely writable. The full
 * constructor gives blank strings, Nothing statuses, zero counts, a ManagedNodeId of -1 and empty
 * lists. The copy constructor and Clone build a node from an existing one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ValteMex.Common.Utility;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
    [Serializable]
    public class DiscoveryNode
    {
        [DataMember]
        public int EngineID { get; private set; }
        [DataMember]
        public int NodeID { get; private set; }
        [DataMember]
        public int ProfileID { get; private set; }
        [DataMember]
        public string Name { get; private set; }
        [DataMember]
        public string VendorType { get; set; }
        [DataMember]
        public string MachineType { get; set; }
        [DataMember]
        public string VendorIcon { get; set; }
        [DataMember]
        public string OID { get; set; }
        [DataMember]
        public string IPAddress { get; private set; }
        [DataMember]
        public bool IsSelected { get; set; }
        [DataMember]
        public string SystemDescription { get; set; }
        [DataMember]
        public bool InterfacesVolumesLoaded { get; set; }
        [DataMember]
        public List<DiscoveryInterface> Interfaces { get; private set; }
        [DataMember]
        public List<DiscoveryVolume> Volumes { get; private set; }
        [DataMember]
        public int NewInterfacesCount { get; set; }
        [DataMember]
        public int NewVolumesCount { get; set; }
        [DataMember]
        public int TotalInterfacesCount { get; set; }
        [DataMember]
        public int TotalVolumesCount { get; set; }
        /// <summary>
        /// NodeStatus and InputStatus carry flag values from DiscoveryNodeStatus, so one node can
        /// hold several states joined by bitwise OR.
        /// </summary>
        [DataMember]
        public DiscoveryNodeStatus NodeStatus { get; set; }
        [DataMember]
        public DiscoveryNodeStatus InputStatus { get; set; }
        [DataMember]
        public DateTime TimeStamp { get; set; }
        [DataMember]
        public int ManagedNodeId { get; set; }

        /// <summary>
        /// Private, so outside callers must supply the identity fields through a public
        /// constructor.
        /// </summary>
        private DiscoveryNode()
        {
        }

        /// <summary>
        /// Takes profileID before nodeID; swapping the two int arguments still compiles without
        /// warning.
        /// </summary>
        public DiscoveryNode(int engineID, int profileID, int nodeID, string name, string ipAddress)
        {
            EngineID = engineID;
            NodeID = nodeID;
            ProfileID = profileID;
            Name = name;
            IPAddress = ipAddress;
            VendorIcon = string.Empty;
            VendorType = string.Empty;
            MachineType = string.Empty;
            SystemDescription = string.Empty;
            NodeStatus = DiscoveryNodeStatus.Nothing;
            InputStatus = DiscoveryNodeStatus.Nothing;
            TimeStamp = DateTime.MinValue;
            NewInterfacesCount = 0;
            NewVolumesCount = 0;
            TotalInterfacesCount = 0;
            TotalVolumesCount = 0;
            ManagedNodeId = -1;
            InterfacesVolumesLoaded = false;
            Interfaces = new List<DiscoveryInterface>();
            Volumes = new List<DiscoveryVolume>();
        }

        /// <summary>
        /// Copies every scalar property except EngineID, which stays zero, and starts new empty
        /// Interfaces and Volumes lists rather than sharing the source's; a null node throws
        /// NullReferenceException on the first read.
        /// </summary>
        public DiscoveryNode(DiscoveryNode node)
        {
            NodeID = node.NodeID;
            ProfileID = node.ProfileID;
            Name = node.Name;
            VendorType = node.VendorType;
            MachineType = node.MachineType;
            VendorIcon = node.VendorIcon;
            OID = node.OID;
            IPAddress = node.IPAddress;
            IsSelected = node.IsSelected;
            SystemDescription = node.SystemDescription;
            NodeStatus = node.NodeStatus;
            InputStatus = node.InputStatus;
            TimeStamp = node.TimeStamp;
            ManagedNodeId = node.ManagedNodeId;
            NewInterfacesCount = node.NewInterfacesCount;
            NewVolumesCount = node.NewVolumesCount;
            TotalInterfacesCount = node.TotalInterfacesCount;
            TotalVolumesCount = node.TotalVolumesCount;
            InterfacesVolumesLoaded = node.InterfacesVolumesLoaded;
            Interfaces = new List<DiscoveryInterface>();
            Volumes = new List<DiscoveryVolume>();
        }

        /// <summary>
        /// Copies through ObjectHelper.CreateClone and casts its result back, unlike the copy
        /// constructor, which rebuilds the lists empty.
        /// </summary>
        public DiscoveryNode Clone()
        {
            return (DiscoveryNode)ObjectHelper.CreateClone(this);
        }

        /// <summary>
        /// Shows only the node ID: a node with NodeID 42 prints as NodeId=42.
        /// </summary>
        public override string ToString()
        {
            return String.Format("NodeId={0}", NodeID);
        }
    }
}
