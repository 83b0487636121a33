/*
 * A list type for custom pollers that WCF serializes as one named collection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    [Serializable]
    [CollectionDataContract(Name = "CustomPollers", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class CustomPollers : List<CustomPoller>
    {
    }
}
