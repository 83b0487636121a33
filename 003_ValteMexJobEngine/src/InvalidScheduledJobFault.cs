/*
 * Empty data contract type with no members, serialized under the jobengine namespace.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
    [DataContract(Name = "InvalidScheduledJobFault", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
    public class InvalidScheduledJobFault
    {
    }
}
