using System.Runtime.Serialization;

namespace ValteMex.Data.Providers.NPM.v3.Verbs
{
    /// <summary>
    /// How a verb on a node's interfaces went.
    /// </summary>
    [DataContract(Namespace = "http://schemas.vendor.example/2008/NPM")]
    public enum LiteDiscoveryResultCode
    {
        [EnumMember] OK,
        /// <summary>The node is being discovered by another request.</summary>
        [EnumMember] InDiscovery,
        [EnumMember] Failed
    }
}
