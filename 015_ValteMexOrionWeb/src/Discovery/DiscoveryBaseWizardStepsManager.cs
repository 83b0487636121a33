/*
 * Builds lists of WizardStep objects from XML configuration. One method reads the "step" elements
 * of a single file and filters them by a show rule; the other collects plugin steps from the
 * config file of each installed module. Paths are mapped through the current HttpContext, and
 * files are loaded with TokenSubstitution.LoadXml. Steps come back in document order: the parsed
 * Order value is stored on each step but is not used for sorting.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValteMex.Orion.Core.Common.i18n;


namespace ValteMex.Orion.Web.Discovery
{
    public class DiscoveryBaseWizardStepsManager
    {
        /// <summary>
        /// Retrieves predifined discovery wizard steps from the given configuration file
        /// </summary>
        public static List<WizardStep> GetStepsForDiscoveryWizardWorkflow(string showRule, string configFilePath)
        {
            string path = HttpContext.Current.Server.MapPath(configFilePath);
            XmlDocument doc = new XmlDocument();
            TokenSubstitution.LoadXml(doc, path);

            XmlNodeList stepsNodes = doc.DocumentElement.SelectNodes("step");

            List<WizardStep> steps = new List<WizardStep>();

            foreach (XmlNode node in stepsNodes)
            {
                // A step is kept when it has no showrules attribute, when showRule is null or
                // empty, when showrules is "*", or when HasRule finds showRule in it; for example,
                // showRule "Net" keeps a step with showrules "Net,Vol" and drops one with "Vol".
                if (node.Attributes["showrules"] == null || string.IsNullOrEmpty(showRule) || node.Attributes["showrules"].Value.Equals("*") || DiscoveryBaseWizardStepsManager.HasRule(node.Attributes["showrules"].Value, showRule))
                {
                    // The name, url and order attributes must be present, since a missing one
                    // makes the .Value access throw NullReferenceException; a non-integer order
                    // makes int.Parse throw FormatException.
                    var step = new WizardStep(node.Attributes["name"].Value, node.Attributes["url"].Value, node.Attributes["showrules"] == null ? string.Empty : node.Attributes["showrules"].Value);
                    if (node.Attributes["type"] != null && node.Attributes["type"].Value.Equals("plugin", StringComparison.InvariantCultureIgnoreCase))
                        step.IsPluginStep = true;
                    
                    var titleAttribute = node.Attributes["title"];
                    if (titleAttribute != null)
                        step.Title = titleAttribute.Value;
                    
                    step.Order = int.Parse(node.Attributes["order"].Value);
                    steps.Add(step);
                }
            }

            return steps;
        }

        /// <summary>
        /// Retrieves predifined discovery wizard steps from the given configuration file
        /// </summary>
        public static List<WizardStep> GetStepsForDiscoveryWizardWorkflow(string configFilePath)
        {
            // An empty showRule turns filtering off, so every step in the file is returned.
            return GetStepsForDiscoveryWizardWorkflow(String.Empty, configFilePath);
        }

        /// <summary>
        /// Retrieves predifined discovery wizard steps from the configuration files of the installed modules
        /// </summary>
        public static List<WizardStep> GetPluginSteps()
        {
            return GetPluginSteps("profileWizardSteps/profileWizardStep");
        }

        public static List<WizardStep> GetPluginSteps(string selectNode)
        {
            IEnumerable<OrionModule> modules = OrionModuleManager.GetModules();
            string orionPath = HttpContext.Current.Server.MapPath("/Orion");
            String path;
            XmlDocument doc = new System.Xml.XmlDocument(); ;
            WizardStep step;

            List<WizardStep> steps = new List<WizardStep>();

            foreach (var module in modules)
            {
                 // Each module's file is read from <Orion folder>\<module name>\<module
                 // name>.config, and the one XmlDocument is reloaded for every module.
                 path = string.Format("{0}\\{1}\\{2}.config", orionPath, module.Name, module.Name);
                TokenSubstitution.LoadXml(doc, path);
                XmlNodeList stepsNodes = doc.DocumentElement.SelectNodes(selectNode);

                foreach (XmlNode node in stepsNodes)
                {
                    step = new WizardStep();
                    // Here name, image, activeimage, order and url are all required, and title is
                    // optional.
                    step.Name = node.Attributes["name"].Value;
                    step.IndicatorImage = node.Attributes["image"].Value;
                    step.IndicatorActiveImage = node.Attributes["activeimage"].Value;
                    step.Order = int.Parse(node.Attributes["order"].Value);
                    step.Url = node.Attributes["url"].Value;
                    step.IsPluginStep = true;
                    var titleAttribute = node.Attributes["title"];
                    if (titleAttribute != null)
                        step.Title = titleAttribute.Value;
                    steps.Add(step);
                }
            }

            return steps;
        }

        private static bool HasRule(string rulesList, string rule)
        {
            // A plain substring test on the raw attribute text, with no splitting on separators,
            // so a rule also matches when it appears inside a longer rule name.
            return rulesList.Contains(rule);
        }
    }
}
