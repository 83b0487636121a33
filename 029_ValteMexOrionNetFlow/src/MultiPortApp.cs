/*
 * Pairs a service key with the port numbers it uses, exposing the ports through a read-only
 * wrapper over the given list so they can't be changed through Ports.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace ValteMex.Orion.NetFlow
{
    internal class MultiPortApp
    {
        readonly ReadOnlyCollection<int> _ports;
        readonly ServiceKey _key;

        public ServiceKey Key { get { return _key; } }

        public ReadOnlyCollection<int> Ports { get { return _ports; } }

        public MultiPortApp(ServiceKey key, IList<int> ports)
        {
            _ports = new ReadOnlyCollection<int>(ports);
            _key = key;
        }
    }
}
