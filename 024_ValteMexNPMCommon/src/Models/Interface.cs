using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// An interface as the NPM business layer returns it.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Interface", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class Interface
    {
    }
}
