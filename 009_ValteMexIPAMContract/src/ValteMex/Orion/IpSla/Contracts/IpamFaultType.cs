/*
 * Lists the fault categories for IPAM service failures as a data contract enum in the IPAM
 * contract namespace, so values cross the wire by member name.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ValteMex.Orion.IpSla.Contracts
{
    [DataContract(Namespace = "http://www.valtemex.com/2009/08/IPAM", 
        Name = "IpamFaultType")]
    public enum IpamFaultType
    {
        /// <summary>
        /// Only members marked EnumMember are serializable, so a new member needs the attribute or
        /// sending that value fails.
        /// </summary>
        [EnumMember] AccessDenied,

        [EnumMember] AccountNotFound,

        [EnumMember] AccountDisabled,

        [EnumMember] AccountExpired,

        [EnumMember] ConfigStringNotFound,

        [EnumMember] ConfigStringCorrupt,

        [EnumMember] DatabaseFailedQuery,

        [EnumMember] DatabaseFailedConnect,

        [EnumMember] DatabaseNotFound,

        [EnumMember] DatabaseMisconfiguration,

        [EnumMember] DatabaseAccessDenied,

        [EnumMember] DatabaseCredentialInvalid,

        [EnumMember] ValidationFailure,

        [EnumMember] LicensingOffline,

        [EnumMember] Unknown
    }
}
