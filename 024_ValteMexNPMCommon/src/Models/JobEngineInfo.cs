using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// A polling engine with its polling settings.
    /// </summary>
    [Serializable]
    [DataContract(Name = "JobEngineInfo", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class JobEngineInfo
    {
    }
}
