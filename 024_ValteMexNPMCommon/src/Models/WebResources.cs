using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// The web resources that show custom pollers.
    /// </summary>
    [Serializable]
    [DataContract(Name = "WebResources", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class WebResources
    {
    }
}
