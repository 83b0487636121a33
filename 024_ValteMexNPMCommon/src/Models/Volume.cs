using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A volume as the NPM business layer returns it.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Volume", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class Volume
    {
    }
}
