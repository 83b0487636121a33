/*
 * Defines the account roles as an enum for data contract serialization, with every value marked as
 * a member so it can be serialized.
 */
using System.Runtime.Serialization;

namespace ValteMex.IPAM.Common.Security
{
    /// <summary>
    /// The explicit contract name fixes the serialized type name separately from the CLR type name.
    /// </summary>
    [DataContract(Name = "AccountRole", Namespace = "http://www.vendor.example/ipam")]
    public enum AccountRole
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        SiteAdmin = 1,
        [EnumMember]
        PowerUser = 2,
        [EnumMember]
        Operator = 3,
        [EnumMember]
        Guest = 4,
        [EnumMember]
        ReadOnly = 5,
        [EnumMember]
        NoAccess = 6,
        [EnumMember]
        Any = 7,
    }
}
