/*
 * A list of MIB objects that WCF exchanges as one named collection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    [Serializable]
    [CollectionDataContract(Name = "Oids", Namespace = "http://schemas.vendor.example/2008/NPM")]
    public class Oids : List<Oid>
    {
    }
}
