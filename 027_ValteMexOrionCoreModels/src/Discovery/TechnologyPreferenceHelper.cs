/*
 * Orders discovered protocol results by a preference list of protocol types. The constructor maps
 * each type's full name to its index in the list. OrderProtocols returns the results whose type is
 * in that map by ascending index, followed by the rest in input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.Discovery
{
  #region Helper class
  public class TechnologyPreferenceHelper
  {
    private Dictionary<string, int> protocols;

    public TechnologyPreferenceHelper(List<Type> protocolTypes)
    {
      if (protocolTypes == null)
      {
        throw new ArgumentNullException("protocolTypes");
      }

      protocols = new Dictionary<string, int>();
      int i = 0;
      protocolTypes.ForEach(t => AddProtocol(t, i++));
    }

    void AddProtocol(Type t, int priority)
    {
      if (!(typeof (IDiscoveredProtocol)).IsAssignableFrom(t))
        throw new InvalidOperationException(string.Format("Type {0} is not derived from {1}",t, typeof(IDiscoveredProtocol)));

      // A type listed twice makes Dictionary.Add throw ArgumentException.
      protocols.Add(t.FullName, priority);
    }

    public List<IDiscoveredProtocol> OrderProtocols(IEnumerable<IDiscoveredProtocol> protocolsToOrder)
    {
      var sortedProtocols = new SortedDictionary<int, IDiscoveredProtocol>();
      var notSortedProtocols = new List<IDiscoveredProtocol>();

      protocolsToOrder.ToList().ForEach(p =>
      {
        var typeName = p.GetType().FullName;
        if (!protocols.ContainsKey(typeName))
        {
          notSortedProtocols.Add(p);
          return;
        }
        // Two results of the same type share a key, so SortedDictionary.Add throws.
        sortedProtocols.Add(protocols[typeName], p);
      });

      var resultList = sortedProtocols.Values.ToList();
      resultList.AddRange(notSortedProtocols);

      return resultList;
    }
  }


    
  #endregion
}
