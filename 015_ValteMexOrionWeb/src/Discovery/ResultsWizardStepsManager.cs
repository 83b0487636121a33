using System.Collections.Generic;

namespace ValteMex.Orion.Web.Discovery
{
    /// <summary>
    /// Resolves the discovery results wizard steps from its config file and the results steps that
    /// installed modules add.
    /// </summary>
    public class ResultsWizardStepsManager
    {
        private readonly string _configPath = @"~/Orion/Discovery/Results/Config/WizardSteps.config";

        public List<WizardStep> GetStepsForDiscoveryWizardWorkflow()
        {
            return DiscoveryBaseWizardStepsManager.GetStepsForDiscoveryWizardWorkflow(string.Empty, _configPath);
        }

        public List<WizardStep> GetPluginSteps()
        {
            return DiscoveryBaseWizardStepsManager.GetPluginSteps("resultsWizardSteps/resultsWizardStep");
        }
    }
}
