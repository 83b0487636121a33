using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A named SNMP credential set.
    /// </summary>
    [Serializable]
    [DataContract(Name = "SnmpCredentials", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class SnmpCredentials
    {
    }
}
