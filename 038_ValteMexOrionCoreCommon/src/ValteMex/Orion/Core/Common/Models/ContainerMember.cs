/*
 * Carries one member of a group as a serializable data contract. ContainerID holds the group it
 * belongs to. MemberUri, MemberPrimaryID and MemberEntityType name the member object itself.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// One member of a group as the information service returns it from Orion.ContainerMembers.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class ContainerMember
    {
        [DataMember] public int ContainerID { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public int Status { get; set; }
        [DataMember] public int MemberPrimaryID { get; set; }
        [DataMember] public string MemberUri { get; set; }
        [DataMember] public string MemberEntityType { get; set; }
        /// <summary>
        /// Both ancestor arrays can arrive null when the sender omits them, so check them before
        /// indexing.
        /// </summary>
        [DataMember] public string[] MemberAncestorDisplayNames { get; set; }
        [DataMember] public string[] MemberAncestorDetailsUrls { get; set; }
        [DataMember] public string EntityName { get; set; }
        [DataMember] public string EntityNamePlural { get; set; }
    }
}
