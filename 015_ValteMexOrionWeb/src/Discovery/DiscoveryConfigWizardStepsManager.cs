/*
 * Supplies discovery wizard step lists by passing a config path, the default one or one given to
 * the constructor, together with an optional show rule to DiscoveryBaseWizardStepsManager.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Web.Discovery
{
    public class DiscoveryConfigWizardStepsManager
    {
        /// <summary>
        /// This app-relative path is kept unless the second constructor replaces it.
        /// </summary>
        private readonly string _configPath = @"~/Orion/Discovery/Config/Config/WizardSteps.config";
        
        public DiscoveryConfigWizardStepsManager()
        {
        }

        public DiscoveryConfigWizardStepsManager(string configPath)
        {
            _configPath = configPath;
        }

        public List<WizardStep> GetStepsForDiscoveryWizardWorkflow(string showRule)
        {
            return DiscoveryBaseWizardStepsManager.GetStepsForDiscoveryWizardWorkflow(showRule, _configPath);
        }

        public List<WizardStep> GetStepsForDiscoveryWizardWorkflow()
        {
            // An empty show rule is passed when the caller gives none.
            return DiscoveryBaseWizardStepsManager.GetStepsForDiscoveryWizardWorkflow(string.Empty, _configPath);
        }

        public List<WizardStep> GetPluginSteps()
        {
            return DiscoveryBaseWizardStepsManager.GetPluginSteps();
        }
    }
}
