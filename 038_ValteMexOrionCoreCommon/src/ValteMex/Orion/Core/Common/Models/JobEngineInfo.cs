using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// A polling engine's default intervals for the objects it polls (poll intervals in seconds, statistics
    /// and rediscovery intervals in minutes).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class JobEngineInfo
    {
        [DataMember] public int InterfacePollInterval { get; set; }
        [DataMember] public int InterfaceStatPollInterval { get; set; }
        [DataMember] public int VolumePollInterval { get; set; }
        [DataMember] public int VolumeStatPollInterval { get; set; }
        [DataMember] public int RediscoveryInterval { get; set; }
    }
}
