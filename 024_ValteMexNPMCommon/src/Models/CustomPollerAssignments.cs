/*
 * A list type for custom poller assignments that WCF serializes as one named collection under the
 * NPM schema namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    [Serializable]
    [CollectionDataContract(Name = "CustomPollerAssignments", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class CustomPollerAssignments : List<CustomPollerAssignment>
    {
    }
}
