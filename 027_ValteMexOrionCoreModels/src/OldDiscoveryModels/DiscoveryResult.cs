/*
 * Extends the discovery result with a list of DiscoveryNode entries, which each constructor starts
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.Core.Models.OldDiscoveryModels
{
    [Serializable]
    [DataContract(Name = "DiscoveryResult", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class DiscoveryResult : DiscoveryResultBase
    {
        [Obsolete("LS DIscovery")]
        [DataMember]
        public List<DiscoveryNode> DiscoveryNodes { get; set; }

        public DiscoveryResult(int profileID)
        {
            ProfileID = profileID;
            DiscoveryNodes = new List<DiscoveryNode>();
        }

        /// <summary>
        /// Takes only ProfileID and the duplicate flag from the source. Nodes are not copied, and
        /// EngineId and PluginResults get the defaults from the base constructor.
        /// </summary>
        public DiscoveryResult(DiscoveryResult result)
        {
            ProfileID = result.ProfileID;
            DuplicateNodesFromOtherPollingEngines = result.DuplicateNodesFromOtherPollingEngines;
            DiscoveryNodes = new List<DiscoveryNode>();
        }

        public override string ToString()
        {
            // DiscoveryNodes is formatted with List's ToString, which gives the type name, not the
            // items.
            return string.Format("ProfileID={0}, DiscoveryNodes={1}", ProfileID, DiscoveryNodes);
        }
    }
}
