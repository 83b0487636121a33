using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.PostProcessing;

namespace ValteMex.Orion.Discovery.Contract.DiscoveryPlugin
{
    /// <summary>
    /// A module's part in discovery: the activities it adds to a run, turning the run into its
    /// result, and storing, loading and importing that result.
    /// </summary>
    public interface IDiscoveryPlugin
    {
        IList<Activity> GetDetectionDefinitions();

        IList<InventoryStep> GetInventoryDefinitions();

        IList<PostProcessingTask> GetPostProcessingTaskDefinition();

        string GetImportPhaseName();

        DiscoveryPluginJobDescriptionBase GetJobDescription(DiscoveryConfigurationBase discoveryConfiguration);

        /// <summary>
        /// The plug-in's result, configuration and job description types, for serialization.
        /// </summary>
        List<Type> GetKnownTypes();

        DiscoveryPluginResultBase GetProfileResultFromDiscoveryRun(DiscoveryRun discoveryRun, DiscoveryJobContext jobContext);

        void ImportResults(DiscoveryResultBase discoveryResult, Action<string, double> resultLog);

        DiscoveryPluginResultBase LoadResults(int profileID);

        void StoreDiscoveryResult(DiscoveryResultBase result);

        void ProcessDiscoveryResult(DiscoveryResultBase result);

        IEnumerable<IDiscoveredObjectGroup> GetDiscoveredObjectGroups();

        IEnumerable<ISelectionType> GetSelectionTypes();
    }
}
