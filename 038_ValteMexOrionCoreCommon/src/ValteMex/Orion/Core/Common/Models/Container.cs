/*
 * Carries one group between the information service and its callers, usable both by binary
 * serialization ([Serializable]) and by WCF (DataContract, with the shared Orion namespace that
 * its member and definition types also use). A group points down to its MemberDefinitions and up
 * through Parent to the group that contains it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A group (container) as the information service returns it from Orion.Groups.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class Container
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int Status { get; set; }
        [DataMember] public string Owner { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public int StatusCalculator { get; set; }
        [DataMember] public string RollupType { get; set; }
        [DataMember] public int Frequency { get; set; }
        [DataMember] public string DetailsUrl { get; set; }
        [DataMember] public string Entity { get; set; }
        [DataMember] public DateTime LastChanged { get; set; }
        [DataMember] public bool PollingEnabled { get; set; }
        /// <summary>
        /// The group's member definitions; each carries its own ContainerID and Definition. The
        /// list is null after deserialization if the sender left it out.
        /// </summary>
        [DataMember] public List<ContainerMemberDefinition> MemberDefinitions { get; set; }
        /// <summary>The group this one is a member of, or null.</summary>
        [DataMember] public Container Parent { get; set; }
    }
}
