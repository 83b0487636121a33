/*
 * Wraps a non-null DiscoveredObjectTree in a data contract marked IsReference, so the tree travels
 * as one serialized member; the constructor rejects null and the tree cannot be replaced
 * afterwards.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
  [Serializable]
  [DataContract(Namespace = CoreModelsSettings.OrionServiceNamespace, Name = "DiscoveredObjectTreeWcfWrapper", IsReference = true)]
  public class DiscoveredObjectTreeWcfWrapper
  {
    [DataMember]
    public DiscoveredObjectTree Tree { get; private set; }

    public DiscoveredObjectTreeWcfWrapper(DiscoveredObjectTree tree)
    {
      if (tree == null) throw new ArgumentNullException("tree");
      Tree = tree;      
    }
  }
}
