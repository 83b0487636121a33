/*
 * Builds the list of add-node wizard steps from two XML sources: the core steps config under the
 * web root, loaded through TokenSubstitution, and each Orion module's own config, read from its
 * addNodeSteps/step elements. Both public paths filter steps by a show rule. A step is kept when
 * it has no showrules attribute, when that attribute is "*", or when its text contains the rule.
 * An empty rule keeps every step, and the parameterless overloads pass exactly that. Plugin titles
 * come from a title attribute or from a known image file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// Provides information about steps available in AddNode wizard.
    /// </summary>
    public class AddNodeStepsManager
    {
        /// <summary>
        /// Returns list of standard Core steps in the AddNode wizard
        /// </summary>
        /// <returns>List of <see cref="WizardStep">WizardStep</see> objects.</returns>
        public static List<WizardStep> GetStepsForAddNodeWorkflow(string showRule)
        {
            // MapPath goes through HttpContext.Current, so this only works during a web request;
            // outside one, HttpContext.Current is null and the call throws.
            string pathToStepsConfig = HttpContext.Current.Server.MapPath("~/Orion/Nodes/Add/Config/WizardSteps.config");
            var doc = new XmlDocument();
            TokenSubstitution.LoadXml(doc, pathToStepsConfig);

            // Only direct "step" children of the root element are read; deeper or differently
            // named elements are ignored.
            XmlNodeList nl = doc.DocumentElement.SelectNodes("step");

            List<WizardStep> steps = new List<WizardStep>();

            foreach (XmlNode node in nl)
            {
                // A step is skipped only when all four tests hold. For example, with showrules
                // "a,b", rule "a" keeps the step and rule "c" skips it. The same step is kept for
                // an empty rule, and any step lacking showrules is always kept.
                if (null != node.Attributes["showrules"]
                    && !String.IsNullOrEmpty(showRule)
                    && !node.Attributes["showrules"].Value.Equals("*")
                    && !HasRule(node.Attributes["showrules"].Value, showRule))
                {
                    continue;
                }
                // The name and url attributes must exist, or reading .Value throws. A missing
                // showrules attribute is stored as an empty string.
                WizardStep step = new WizardStep(node.Attributes["name"].Value, node.Attributes["url"].Value, null == node.Attributes["showrules"] ? string.Empty : node.Attributes["showrules"].Value);
                // A type of "plugin", in any letter case, marks a config-declared step as a plugin
                // step.
                if (node.Attributes["type"] != null && node.Attributes["type"].Value.Equals("plugin", StringComparison.InvariantCultureIgnoreCase))
                    step.IsPluginStep = true;

                XmlAttribute titleAttr = node.Attributes["title"];
                if (titleAttr != null)
                    step.Title = titleAttr.Value;

                steps.Add(step);
            }
            return steps;
        }

        /// <summary>
        /// Returns list of standard Core steps in the AddNode wizard
        /// </summary>
        /// <returns>List of <see cref="WizardStep">WizardStep</see> objects.</returns>
        public static List<WizardStep> GetStepsForAddNodeWorkflow()
        {
            return GetStepsForAddNodeWorkflow(string.Empty);
        }


        /// <summary>
        /// Returns list of steps provided by the plugins.
        /// </summary>
        /// <returns>List of <see cref="WizardStep">WizardStep</see> objects.</returns>
        public static List<WizardStep> GetPluginSteps(string showRule)
        {
            var modules = OrionModuleManager.GetModules();

            // This uses a root-relative "/Orion" path rather than an app-relative "~" path, so
            // module folders resolve from the site root.
            string pathToOrion = HttpContext.Current.Server.MapPath(@"/Orion");

            List<WizardStep> steps = new List<WizardStep>();

            foreach (OrionModule module in modules)
            {
                // For a module named Foo, this yields {root}\Foo\Foo.config.
                string pathToConfig = string.Format(@"{0}\{1}\{2}.config", pathToOrion, module.Name, module.Name);
                var doc = new XmlDocument();
                // With no resolver set, external resources that the document references are not
                // fetched while it loads.
                doc.XmlResolver = null;
                doc.Load(pathToConfig);

                XmlNodeList nl = doc.DocumentElement.SelectNodes("addNodeSteps/step");
                if (nl.Count == 0)
                    continue;

                foreach (XmlNode node in nl)
                {
                    // Steps without a usercontrol attribute are dropped silently.
                    if (node.Attributes["usercontrol"] == null)
                        continue;

                    WizardStep step = new WizardStep();
                    step.Name = node.Attributes["name"].Value;
                    step.Title = GetPluginTitle(node);

                    // The title check runs before the show-rule filter, so even a step the rule
                    // would exclude throws here and ends the whole call.
                    if (string.IsNullOrEmpty(step.Title))
                        throw new NotSupportedException(string.Format("Add Node Plugin for '{0}' does not have a non-empty title attribute, nor is it grandfathered.", module.Name));

                    step.IsPluginStep = true;
                    step.UserControlPath = node.Attributes["usercontrol"].Value;

                    // This applies the same keep rule as the core steps, with the tests in a
                    // different order. An empty showRule short-circuits and keeps the step.
                    if (string.IsNullOrEmpty(showRule) ||
                        null == node.Attributes["showrules"] ||
                        node.Attributes["showrules"].Value.Equals("*") ||
                        HasRule(node.Attributes["showrules"].Value, showRule))
                        steps.Add(step);
                }
            }

            return steps;
        }

        /// <summary>
        /// Returns the explicit title after token substitution. Otherwise it maps the image file
        /// name to a localized string, and it returns null for unknown images, which the caller
        /// treats as missing.
        /// </summary>
        private static string GetPluginTitle(XmlNode step)
        {
            XmlAttribute titleAttr = step.Attributes["title"];
            string title = (titleAttr == null) ? string.Empty : titleAttr.Value;
            if (!string.IsNullOrEmpty(title))
            {
                return TokenSubstitution.Parse(title);
            }

            // auto-detect title
            XmlAttribute imageAttr = step.Attributes["image"];
            string image = (imageAttr != null) ? imageAttr.Value : string.Empty;
            // Only the part after the last '/' counts. For example, "/img/AUP_off.gif" becomes
            // "aup_off.gif" after lower-casing. With no image, Split yields a single empty
            // element, which matches no case.
            string[] parts = image.Split('/');
            switch (parts[parts.Length - 1].ToLowerInvariant())
            {
                case "button.addapplicationmonitors.gif":
                    return Core.Strings.Resources.NodeAddWizard_APM_AddApplicationMonitors;
                case "pi_custompollers_off.gif":
                    return Core.Strings.Resources.NodeAddWizard_NPM_AddPollers;
                case "pi_pollforucs_off.gif":
                    return Core.Strings.Resources.NodeAddWizard_NPM_PollForUCS;
                case "aup_off.gif":
                    return Core.Strings.Resources.NodeAddWizard_UDT_AddUDTPorts;
            }
            return null;
        }

        /// <summary>
        /// Returns list of steps provided by the plugins.
        /// </summary>
        /// <returns>List of <see cref="WizardStep">WizardStep</see> objects.</returns>
        public static List<WizardStep> GetPluginSteps()
        {
            return GetPluginSteps(string.Empty);
        }

        /// <summary>
        /// This is a plain, case-sensitive substring test, so rule "Add" also matches a showrules
        /// value of "AddNode,Edit".
        /// </summary>
        private static bool HasRule(string rulesList, string rule)
        {
            return rulesList.Contains(rule);
        }
    }
}
