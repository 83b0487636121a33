using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// One object of the MIB database.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Oid", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class Oid
    {
    }
}
