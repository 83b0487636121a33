/*
 * Carries one member definition of a group as a data contract. IsDynamicQuery tells a filter
 * definition apart from a single-object one by the text of Definition alone.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A member definition of a group: a single object's URI, or a dynamic query ("filter:/...").
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class ContainerMemberDefinition
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public int ContainerID { get; set; }
        [DataMember] public string MemberName { get; set; }
        [DataMember] public string Entity { get; set; }
        [DataMember] public string FromClause { get; set; }
        [DataMember] public string Expression { get; set; }
        [DataMember] public string Definition { get; set; }
        [DataMember] public string EntityName { get; set; }
        [DataMember] public string EntityNamePlural { get; set; }
        [DataMember] public int MemberStatus { get; set; }
        [DataMember] public string FullMemberName { get; set; }

        public bool IsDynamicQuery
        {
            // Only the prefix is tested, ignoring case: "filter:/..." and "FILTER:/..." give true,
            // while null, an empty string or any other text gives false. IsDynamicQuery has no
            // DataMember, so it is always recomputed from Definition and is never serialized.
            get { return Definition != null && Definition.StartsWith("filter:", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
