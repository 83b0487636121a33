using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects
{
    /// <summary>
    /// The GroupType column values that queries filter on; each equals the GroupNodeType flag of that node.
    /// </summary>
    [DataContract(Name = "GroupType", Namespace = "http://www.valtemex.com/ipam")]
    public enum GroupType
    {
        [EnumMember]
        Supernet = GroupNodeType.Supernet,
        [EnumMember]
        Subnet = GroupNodeType.Subnet,
        [EnumMember]
        DhcpScope = GroupNodeType.DhcpScope,
        /// <summary>IPv6 global prefix, the IPv6 counterpart of a supernet</summary>
        [EnumMember]
        IPv6Supernet = GroupNodeType.GlobalPrefix,
        /// <summary>Pool of addresses handed out by MAC; a subnet-like node with its own flag</summary>
        [EnumMember]
        MacPool = 0X00002000
    }
}
