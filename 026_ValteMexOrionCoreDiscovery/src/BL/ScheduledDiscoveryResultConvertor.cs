/*
 * Turns scheduled discovery results into plugin results. Each loaded convertor builds one plugin
 * result from every DiscoveryResult, and that result replaces any existing plugin result of the
 * same runtime type. Every plugin result then gets its DiscoveryResult's profile ID, and the input
 * list is changed in place and returned.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;

namespace ValteMex.Orion.Core.Discovery.BL
{
    public class ScheduledDiscoveryResultConvertor
    {
        private readonly List<IScheduledResultConvertor> loadedConvertors;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduledDiscoveryResultConvertor"/> class.
        /// Loads all plugins implementing <see cref="IScheduledResultConvertor"/> interface.
        /// </summary>
        public ScheduledDiscoveryResultConvertor()
        {
            // Plugins are filtered down to convertor implementations and kept in the order the
            // helper returns them, which is the order they run in for each result.
            loadedConvertors = DiscoveryHelper.GetOrderedDiscoveryPlugins().OfType<IScheduledResultConvertor>().ToList();
        }

        internal ScheduledDiscoveryResultConvertor(List<IScheduledResultConvertor> convertors)
        {
            this.loadedConvertors = convertors;
        }

        public List<DiscoveryResult> ConvertScheduledDiscoveryResults(List<DiscoveryResult> scheduledResults)
        {
            var convertorsToUse = this.loadedConvertors;
            
            foreach (DiscoveryResult discResult in scheduledResults)
            {
                foreach (IScheduledResultConvertor convertor in convertorsToUse)
                {
                    DiscoveryPluginResultBase newRes = convertor.CreatePluginResultFromOldDiscoveryResult(discResult);
                    newRes.PluginTypeName = convertor.GetType().FullName;

                    // Rebuilding the list drops earlier entries of the new result's runtime type:
                    // with [A, B] and a new A it becomes [B, new A].
                    var returnedResults = discResult.PluginResults.Where(item => item.GetType() != newRes.GetType()).ToList();
                    discResult.PluginResults.Clear();
                    returnedResults.ForEach(discResult.PluginResults.Add);

                    discResult.PluginResults.Add(newRes);
                }

                // This runs after all convertors, so plugin results already in the list before
                // conversion get the profile ID too.
                var profileId = discResult.ProfileID;
                discResult.PluginResults.ForEach(item => item.ProfileId = profileId);
                
            }
            return scheduledResults;
        }

    }
}
