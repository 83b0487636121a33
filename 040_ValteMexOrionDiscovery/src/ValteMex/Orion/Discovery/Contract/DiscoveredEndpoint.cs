using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// An address that answered, with the protocol contexts (credentials, settings) that reached it.
    /// </summary>
    public class DiscoveredEndpoint : DiscoveredElement
    {
        public DiscoveredEndpoint(IPAddress ipAddress)
        {
            IPAddress = ipAddress;
            Name = ipAddress == null ? string.Empty : ipAddress.ToString();
            Protocols = new List<DiscoveredProtocolContext>();
        }

        public IPAddress IPAddress { get; private set; }

        public string Name { get; set; }

        public List<DiscoveredProtocolContext> Protocols { get; private set; }

        /// <summary>
        /// The first protocol context of type T, or null.
        /// </summary>
        public T GetFirstProtocolOfType<T>() where T : DiscoveredProtocolContext
        {
            return Protocols.OfType<T>().FirstOrDefault();
        }
    }
}
