/*
 * Holds one managed volume as a WCF data contract with no behavior, and every property is a
 * DataMember under the Orion namespace. Status and the interval fields are plain ints with no
 * range checks here.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A managed volume (row of the Volumes table).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class Volume
    {
        [DataMember] public int VolumeIndex { get; set; }
        [DataMember] public string Caption { get; set; }
        [DataMember] public string VolumeDescription { get; set; }
        [DataMember] public string VolumeType { get; set; }
        [DataMember] public string VolumeTypeIcon { get; set; }
        [DataMember] public int Status { get; set; }
        [DataMember] public int PollInterval { get; set; }
        [DataMember] public int StatCollection { get; set; }
        [DataMember] public int RediscoveryInterval { get; set; }
        /// <summary>
        /// An unset DateTime stays DateTime.MinValue and is serialized as that value.
        /// </summary>
        [DataMember] public DateTime NextPoll { get; set; }
        [DataMember] public DateTime NextRediscovery { get; set; }
    }
}
