using System;
using System.Net;

namespace ValteMex.Orion.Web.Discovery
{
    /// <summary>
    /// What the resource tree of one node being added is built for: the node's address, kind and
    /// polling engine.
    /// </summary>
    public class ResourceTreeInfo
    {
        public ResourceTreeInfo(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; private set; }
        public IPAddress IP { get; set; }
        public string ObjectSubType { get; set; }
        public int EngineId { get; set; }
    }
}
