using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A user-defined SNMP poller (an OID with how to poll and show it).
    /// </summary>
    [Serializable]
    [DataContract(Name = "CustomPoller", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class CustomPoller
    {
    }
}
