using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
    /// <summary>
    /// Class representing poller discoverable during discovery
    /// </summary>
    [Serializable]
    [DataContract(Name = "DP", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class DiscoveredPoller : DiscoveredObjectBase
    {
        #region Constants

        /// <summary>
        /// NetObjectType codes a poller can be attached to.
        /// </summary>
        public const string DiscoveredNodeNetObjectType = "N"; // NetObjectType for Node (Base or SNMP or both)
        public const string DiscoveredVolumeNetObjectType = "V"; // NetObjectType for volumes
        
        #endregion

        #region Constructor and Initializer
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveredPoller"/> class.
        /// </summary>
        public DiscoveredPoller()
        {
            //Initialize all the required fields
            this.ID = null;
            // Although nullable, ProfileID starts at zero rather than null. With EmitDefaultValue
            // off, a null ID is omitted from serialized output.
            this.ProfileID = 0;

            this.NetObjectID = 0;
            this.NetObjectType = string.Empty;
            this.PollerType = string.Empty;
        }

        /// <summary>
        /// Copy constructor for Discovered Poller.
        /// </summary>
        /// <param name="poller"></param>
        public DiscoveredPoller(DiscoveredPoller poller) : base(poller)
        {
            this.ID = poller.ID;
            this.ProfileID = poller.ProfileID;
            this.NetObjectID = poller.NetObjectID;
            this.NetObjectType = poller.NetObjectType;
            this.PollerType = poller.PollerType;
        }
        
        #endregion
        #region Public Properties

        [DataMember(EmitDefaultValue = false)] 
        public int? ID { get; set; }

        [DataMember(EmitDefaultValue = false, Name = "PID")] 
        public int? ProfileID { get; set; }

        [DataMember(Name = "NID")]
        public int NetObjectID { get; set; }

        [DataMember(Name = "OT")]
        public string NetObjectType { get; set; }
        
        [DataMember(Name = "PT")]
        public string PollerType { get; set; }
        
        #endregion

        #region IDiscoveredObject Members
        /// <summary>
        /// Does the object represent root object in the tree? (root for tree filtering view)
        /// </summary>
        public override bool IsRootObject
        {
            // A poller is never a root, is never listed as a resource, and never claims a parent,
            // so it plays no part in tree filtering.
            get { return false; }
        }

        /// <summary>
        /// Do we see the discovered object in the resources view?
        /// </summary>
        public override bool IsListedAsResource
        {
            get { return false; }
        }

        public override bool IsChildOf(IDiscoveredObject parent)
        {
            return false;
        }

        public override string DisplayName
        {
            // For example, PollerType "P", type "N" and ID 7 give "P on N:7".
            get { return string.Format("{0} on {1}:{2}", this.PollerType, this.NetObjectType, this.NetObjectID); }
        }

        #endregion
    }
}
