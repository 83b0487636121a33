/*
 * Keeps the state of the discovery configuration wizard in the ASP.NET session of the current
 * request. That state is the DiscoveryConfiguration being built, the ordered wizard steps, plugin
 * step controls and a few flags. Most properties create and store a default on first read, so
 * callers do not get null; the configuration gets fixed defaults from FillDiscoveryConfiguration.
 * Navigation finds the current step by matching the running page's IStep name against the stored
 * step list, and returns neighbouring URLs, with an empty string meaning there is none.
 * LoadWizardSteps must run before navigation can find a step, and Reset drops the configuration,
 * result and step entries so later reads start fresh.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.Discovery;

namespace ValteMex.Orion.Core.Web.Discovery
{
    public static class ConfigWorkflowHelper
    {
        public const string DiscoveryConfigurationSessionKey = "CDiscoveryConfigurationWorkflow";
        private const string DiscoveryResultInfoSessionKey = "CDiscoveryResultInfoWorkflow";
        private const string DiscoveryImportResultInfoSessionKey = "CDiscoveryImportResultInfoWorkflow";
        private const string DiscoveryDeviceTypeListSessionKey = "CDiscoveryDeviceTypeListWorkflow";
        private const string DiscoveryInterfaceTypeListSessionKey = "CDiscoveryInterfaceTypeListWorkflow";
        private const string DiscoveryVolumeTypeListSessionKey = "CDiscoveryVolumeTypeListWorkflow";
        private const string DiscoveryPreviousPageSessionKey = "CDiscoveryPreviousPageWorkflow";
        private const string CheckAllDeviceIsSelectedSessionKey = "CDiscoveryCheckAllDeviceIsSelected";
        private const string CheckAllInterfaceIsSelectedSessionKey = "CDiscoveryCheckAllInterfaceIsSelected";
        private const string CheckAllVolumeIsSelectedSessionKey = "CDiscoveryCheckAllVolumeIsSelected";
        private const string CheckAllNodeIsSelectedSessionKey = "CDiscoveryCheckAllNodeIsSelected";
        private const string ExecuteDiscoveryImmediatelyKey = "ExecuteDiscoveryImmediately";
        private const string steps = "Csteps";
        private const string pluginStepControls = "CpluginStepControls";
        private const string TemporaryProfileSessionKey = "CDiscoveryTemporaryProfile";
        private static Log log = new Log();

        /// <summary>
        /// Handed to each business layer proxy as its exception handler; it only logs the exception
        /// and does not rethrow it.
        /// </summary>
        private static HandleBusinessLayerException handleBusinessLayerExceptionCallback = ex =>
            {
                log.Error(ex);
                return;
            };
        public static bool ExecuteDiscoveryImmediately
        {
            get
            {
                // Defaults to true: the first read stores true in the session, so the value is
                // false only after a set.
                if (Session[ExecuteDiscoveryImmediatelyKey] == null)
                {
                    Session[ExecuteDiscoveryImmediatelyKey] = true;
                }

                return (bool)Session[ExecuteDiscoveryImmediatelyKey];
            }
            set { Session[ExecuteDiscoveryImmediatelyKey] = value; }
        }

        public static DiscoveryConfiguration DiscoveryConfigurationInfo
        {
            get
            {
                // The new object is stored before FillDiscoveryConfiguration runs, because that
                // method reads this property again. The nested reads then find it in the session
                // instead of recursing without end.
                if (Session[DiscoveryConfigurationSessionKey] == null)
                {
                    Session[DiscoveryConfigurationSessionKey] = new DiscoveryConfiguration();
                    FillDiscoveryConfiguration();
                }
                return (DiscoveryConfiguration)Session[DiscoveryConfigurationSessionKey];
            }
            set { Session[DiscoveryConfigurationSessionKey] = value; }
        }

        /// <summary>
        /// Each call opens a new business layer proxy and disposes it once the credentials have
        /// been read.
        /// </summary>
        public static List<SnmpEntry> LoadDiscoveryCredFromDB()
        {
            using (CoreBusinessLayerProxy businessProxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(handleBusinessLayerExceptionCallback))
            {
                return businessProxy.GetAllCredentials();
            }
        }

        public static void FillDiscoveryConfiguration()
        {
            // Every assignment goes through the session-backed property, so this fills whatever
            // configuration is currently stored. Calling it on an existing configuration resets
            // these fields to the defaults below.
            DiscoveryConfigurationInfo.AddressRange = new List<IPAddressRange>();

            DiscoveryConfigurationInfo.AddDiscoveryPluginConfiguration( new CoreDiscoveryPluginConfiguration()
                                                                            {
                                                                                WmiRetries = 1,
                                                                                WmiRetryInterval = TimeSpan.FromSeconds(10d)
                                                                            });
            DiscoveryConfigurationInfo.HopCount = 0;
            DiscoveryConfigurationInfo.MyAddress = "127.0.0.1";
            // Worked values: RepeatInterval is 30 minutes, SearchTimeout 2 seconds, SnmpTimeout
            // 3000 ms (three seconds) and JobTimeout one hour.
            DiscoveryConfigurationInfo.RepeatInterval = new TimeSpan(0, 30, 0);
            DiscoveryConfigurationInfo.SearchTimeout = new TimeSpan(0, 0, 2);
            DiscoveryConfigurationInfo.SipSocket = 5060;
            DiscoveryConfigurationInfo.SnmpRetries = 1;
            DiscoveryConfigurationInfo.SnmpTimeout = new TimeSpan(0, 0, 0, 0, 3000);
            DiscoveryConfigurationInfo.EngineID = 1;
            DiscoveryConfigurationInfo.JobTimeout = new TimeSpan(1, 0, 0);
            DiscoveryConfigurationInfo.PollForESX = true;
        }

        /// <summary>
        /// Gets the current step of the page handling the request.
        /// </summary>
        /// <value>The name of the current step.</value>
        public static string CurrentStep
        {
            // Direct cast: a handler that does not implement IStep throws InvalidCastException, so
            // the navigation methods work only on pages that implement it.
            get { return ((IStep)System.Web.HttpContext.Current.CurrentHandler).Step; }
        }

        /// <summary>
        /// Ordered collection of steps of the wizard.
        /// </summary>
        public static List<WizardStep> Steps
        {
            get
            {
                // Created empty on first read, so navigation before LoadWizardSteps finds no
                // current step and returns empty URLs.
                if (Session[steps] == null)
                {
                    Session[steps] = new List<WizardStep>();
                }
                return (List<WizardStep>)Session[steps];
            }
            set { Session[steps] = value; }
        }

        public static List<IAddNodePluginWizard> PluginStepControls
        {
            get
            {
                if (Session[pluginStepControls] == null)
                {
                    Session[pluginStepControls] = new List<IAddNodePluginWizard>();
                }
                return (List<IAddNodePluginWizard>)Session[pluginStepControls];
            }
            set { Session[pluginStepControls] = value; }
        }

        public static void LoadWizardSteps(DiscoveryConfigWizardStepsManager discoveryConfigWizardStepsManager)
        {
            // Plugin steps are appended to the default ones and the combined list is sorted with
            // WizardStep's default comparer. Their final position therefore comes from that
            // comparison, not from which list they came from, and the result replaces the stored
            // list.
            List<WizardStep> defaultSteps = discoveryConfigWizardStepsManager.GetStepsForDiscoveryWizardWorkflow();            
            List<WizardStep> pluginSteps = discoveryConfigWizardStepsManager.GetPluginSteps();
            defaultSteps.AddRange(pluginSteps);
            defaultSteps.Sort();
            Steps = defaultSteps;            
        }

        /// <summary>
        /// Resets all steps in wizard.
        /// </summary>
        public static void Reset()
        {
            // Nulling a key makes its lazy getter rebuild the default on the next read. For
            // example, DiscoveryConfigurationInfo refills itself and ExecuteDiscoveryImmediately
            // returns to true.
            Session[DiscoveryConfigurationSessionKey] = null;
            Session[DiscoveryResultInfoSessionKey] = null;
            Session[DiscoveryDeviceTypeListSessionKey] = null;
            Session[DiscoveryInterfaceTypeListSessionKey] = null;
            Session[DiscoveryVolumeTypeListSessionKey] = null;
            Session[DiscoveryImportResultInfoSessionKey] = null;

            Session[steps] = null;
            Session[pluginStepControls] = null;
            Session[ExecuteDiscoveryImmediatelyKey] = null;

            // TemporaryProfile is kept per session, so this reset affects only the current user.
            TemporaryProfile = false;
        }

        /// <summary>
        /// Returns next step url. Empty string is returned if current step is last.
        /// </summary>
        public static string GetNextStepUrl()
        {
            // Example: with three steps and the current page at index 1, this returns
            // Steps[2].Url. At index 2, or when the page is not in the list (-1), it returns an
            // empty string.
            int currentStepIndex = Steps.IndexOf(GetCurrentWizardStep());

            if (currentStepIndex < Steps.Count - 1 && currentStepIndex != -1)
                return Steps[currentStepIndex + 1].Url;
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns previous step url. Empty string is returned if current step is first or step was not found.
        /// </summary>
        public static string GetPreviousStepUrl()
        {
            // With three steps, index 2 gives Steps[1].Url, while index 0 or -1 gives an empty
            // string.
            int currentStepIndex = Steps.IndexOf(GetCurrentWizardStep());

            if (currentStepIndex > 0 && currentStepIndex != -1)
                return Steps[currentStepIndex - 1].Url;
            else
                return string.Empty;
        }

        /// <summary>
        /// Gets current wizard step.
        /// </summary>
        public static ValteMex.Orion.Web.WizardStep GetCurrentWizardStep()
        {
            // Matches by Name against the running page's Step, and the first match wins. Null
            // comes back when nothing matches, which the URL methods then treat as not found.
            foreach (WizardStep step in Steps)
            {
                if (step.Name == CurrentStep)
                    return step;
            }
            return null;
        }

        public static List<WizardStep> PluginSteps
        {
            get
            {
                // Built anew on each read, so adding to or removing from the returned list does
                // not change Steps.
                var result = new List<WizardStep>();
                foreach (WizardStep step in Steps)
                {
                    if (step.IsPluginStep)
                    {
                        result.Add(step);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Is current configuration temporary profile.
        /// </summary>
        public static bool TemporaryProfile
        {
            // An unset key reads as false; Reset stores false here rather than clearing the key.
            get { return Session[TemporaryProfileSessionKey] != null && (bool)Session[TemporaryProfileSessionKey]; }
            set { Session[TemporaryProfileSessionKey] = value; }
        }

        private static HttpSessionState Session
        {
            // Every session-backed member goes through this, so they work only while a request
            // with session state is running.
            get { return System.Web.HttpContext.Current.Session; }
        }

    }
}
