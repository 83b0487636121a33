using System;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// One polled value of a custom poller.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CustomPollerStatistic", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class CustomPollerStatistic
    {
    }
}
