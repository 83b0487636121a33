/*
 * Three job priority levels; an EnumMember with no Value serializes each under its member name.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [DataContract(Name = "JobPriority", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public enum JobPriority
    {
        [EnumMember]
        None,
        [EnumMember]
        Normal,
        [EnumMember]
        High
    };
}
