/*
 * Gives WCF a named list of Poller rows; CollectionDataContract serializes it as a plain
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [CollectionDataContract(Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class Pollers : List<Poller>
    {
    }
}
