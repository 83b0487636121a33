/*
 * Implements INpmDiscovery in two ways. Discovery runs two SNMP interface inventory steps in a
 * fixed order and streams out the interfaces from each step that agrees to run. Import assigns a
 * set of interfaces to one node and passes them to ResultImporter. Discovery is lazy: steps only
 * run as the caller enumerates the returned sequence.
 */
using System.Collections.Generic;
using ValteMex.NPM.Common.Discovery;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin.Activities;
using System.Collections;

namespace ValteMex.NPM.DiscoveryPlugin
{
    public class NPMLiteDiscoveryPlugin : INpmDiscovery
    {
        protected IEnumerable<INpmDiscoveryStep> GetNPMDiscoveryInventoryDefinitions()
        {
            yield return new InterfacesSnmpInventoryStep();
            yield return new NetscreenInterfacesSnmpInventoryStep();
        }

        /// <summary>
        /// Each step is asked ShouldRun with the same configuration. A step that declines
        /// contributes nothing, and the other step still runs.
        /// </summary>
        public IEnumerable<DiscoveredInterface> DoDiscovery(NpmDiscoveryConfiguration cfg)
        {
            foreach (var step in GetNPMDiscoveryInventoryDefinitions())
            {
                if (step.ShouldRun(cfg))
                {
                    foreach( var el in step.DoNpmDiscovery(cfg) ) 
                        yield return el;
                }
            }
        }

        /// <summary>
        /// Every interface's DiscoveredNodeID is overwritten with nodeId. That lets the importer
        /// find the caption in its one-entry dictionary. Progress messages are dropped by the empty
        /// callback.
        /// </summary>
        public void DoImport(DiscoveredInterface[] ifaces, int nodeId, string nodeCaption)
        {
            var importer = new ResultImporter();
            
            foreach( var iface in ifaces )
            {
                iface.DiscoveredNodeID = nodeId;
            }

            importer.Import(
                new List<DiscoveredInterface>(ifaces), 
                new Dictionary<int, string> { { nodeId, nodeCaption } }, 
                (_1, _2) => { } 
                );
        }
    }       
}
