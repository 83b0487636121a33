/*
 * Carries the interfaces an inventory found, together with the outcome and error fields of
 * InventoryResultBase; the list starts empty.
 */
using System.Collections.Generic;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NPM.Pollers.Interface.Discovery
{
    public class InterfacesSnmpInventoryResult : InventoryResultBase
    {
        public InterfacesSnmpInventoryResult()
        {
            Interfaces = new List<DiscoveredInterface>();
        }

        public List<DiscoveredInterface> Interfaces { get; private set; }
    }
}
