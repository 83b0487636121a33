/*
 * Holds the shared part of a discovery result: profile and engine IDs, a duplicate-node flag and
 * the per-plugin results. It adds a lookup by result type and a deep copy made by a
 * DataContractSerializer round trip.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Orion.Core.Models.Discovery
{
    [Serializable]
    public class DiscoveryResultBase
    {
        [DataMember]
        public int ProfileID { get; set; }

        [DataMember]
        public int EngineId { get; set; }

        [DataMember]
        public bool DuplicateNodesFromOtherPollingEngines { get; set; }

        [DataMember]
        public DiscoveryPluginItems<DiscoveryPluginResultBase> PluginResults { get; private set; }

        /// <summary>
        /// Returns the first plugin result that is a T, in collection order, or null when none is.
        /// </summary>
        public T GetPluginResultOfType<T>() where T : DiscoveryPluginResultBase
        {
            foreach (var item in PluginResults)
            {
                if (item is T)
                {
                    return (T)item;
                }
            }
            return null;
        }

        public DiscoveryResultBase()
        {
            EngineId = 0;
            
            PluginResults = new DiscoveryPluginItems<DiscoveryPluginResultBase>();
        }

        public DiscoveryResultBase Copy()
        {
            // Using the runtime type keeps the data members of derived classes in the copy.
            var serializer = new DataContractSerializer(this.GetType());
            using (var stream = new System.IO.MemoryStream())
            {
                serializer.WriteObject(stream, this);
                // Rewinding is needed because writing left the position at the end of the stream.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                return serializer.ReadObject(stream) as DiscoveryResultBase;
            }
        }
    }
}
