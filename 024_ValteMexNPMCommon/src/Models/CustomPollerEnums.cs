using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// The value-to-text mapping of an enumerated custom poller.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CustomPollerEnums", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class CustomPollerEnums
    {
    }
}
