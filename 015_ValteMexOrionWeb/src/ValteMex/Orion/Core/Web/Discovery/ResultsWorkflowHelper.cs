/*
 * Keeps the state of a discovery-results wizard in the ASP.NET session and fills it from the core
 * business layer. Most properties read or write one session key through SessionHelper, and
 * ImportID and Reset use the Session accessor. The load methods fetch results through
 * CoreBusinessLayerProxy, store them in DiscoveryResults and DiscoveryResultInfo, mark every node
 * selected, and then call ClearLists so the type lists and grid views are rebuilt from the new
 * data. The step helpers find the current page in the sorted Steps list by matching the handler's
 * IStep.Step against step names. Reset is expected to run before any load, because the load
 * methods clear and refill the DiscoveryResultInfo list that Reset creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Collections;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Core.Web;
using ValteMex.Orion.Web;
using ValteMex.Orion.Web.Discovery;
using ValteMex.Orion.Web.Helpers;
using ValteMex.Orion.Core.Web.Discovery;

namespace ValteMex.Orion.Core.Web.Discovery
{
    public static class ResultsWorkflowHelper
    {
        /// <summary>
        /// Public, unlike the other keys, so code outside this class can reach the same session
        /// entry.
        /// </summary>
        public const string DiscoveryResultInfoSessionKey = "ResultsDiscoveryResultInfoWorkflow";
        private const string DiscoveryDeviceTypeListSessionKey = "ResultsDiscoveryDeviceTypeListWorkflow";
        private const string DiscoveryVolumeTypeListSessionKey = "ResultsDiscoveryVolumeTypeListWorkflow";
        private const string DiscoveryPreviousPageSessionKey = "ResultsDiscoveryPreviousPageWorkflow";
        private const string CheckAllDeviceIsSelectedSessionKey = "ResultsDiscoveryCheckAllDeviceIsSelected";
        private const string CheckAllVolumeIsSelectedSessionKey = "ResultsDiscoveryCheckAllVolumeIsSelected";
        private const string CheckAllNodeIsSelectedSessionKey = "ResultsDiscoveryCheckAllNodeIsSelected";
        private const string ImportDuplicateIPOnDifferentEngineSessionKey = "ResultsDiscoveryDuplicateIP";
        private const string DiscoveryResultsQueueSessionKey = "DiscoveryResultsQueueWorkflow";
        private const string DiscoveryNewResultsKey = "DiscoveryNewResults";
        private const string DiscoveryImportID = "DiscoveryImportID";
        private const string DiscoveryLastImportProgressUpdate = "DiscoveryLastImportProgressUpdate";

        /// <summary>
        /// The local variable steps in LoadWizardSteps hides this constant inside that method;
        /// everywhere else the name means this key.
        /// </summary>
        private const string steps = "Resultssteps";

        private const string pluginStepControls = "ResultspluginStepControls";

        private const string InitialPageUrlKey = "InitialPageUrl";
        private const string DiscoveryResultSessionKey = "DiscoveryResultSessionKey";

        private const string ResultDiscoveryIgnoreListChangesSessionKey = "ResultDiscoveryIgnoreListChanges";
        private const string ResultDiscoveryAutoResetItemsSessionKey = "ResultDiscoveryAutoResetItems";


        /// <summary>
        /// Read once when the type is initialized and shared by every session; AddToIgnoreList
        /// checks it to decide whether interfaces are ignored too.
        /// </summary>
        public static bool isInterfaceAllowed = new RemoteFeatureManager().AllowInterfaces;
        static readonly Log log = new Log();

        /// <summary>
        /// These two are static fields, so unlike the session-backed properties they are shared by
        /// all users of the application.
        /// </summary>
        public static Guid DiscoveryDeviceTypeListIgnoreListFlag;
        public static Guid DiscoveryVolumeTypeListIgnoreListFlag;

        /// <summary>
        /// Runs once per application domain, but the setters it calls write into the session of the
        /// request that first touches this class; other sessions get these values from Reset.
        /// </summary>
        static ResultsWorkflowHelper()
        {
            AutoResetItems = new Dictionary<string, object>();

            IgnoreListChanges = new IgnoreListInfo(Guid.NewGuid());
        }

        /// <summary>
        /// Given to every proxy created here; it only logs, so a failure reported through it does
        /// not stop the calling method.
        /// </summary>
        private static void BusinessLayerExceptionHandler(Exception ex)
        {
            log.Error(ex);
        }

        #region Workflow helper session resources

        /// <summary>
        /// Reading gives the first entry, or null when the list is missing or empty; writing
        /// replaces entry 0, appends to an empty list, or creates a one-entry list when none
        /// exists.
        /// </summary>
        [Obsolete("Use DiscoveryResults. There can be more results for one import wizard.")]
        public static DiscoveryResultBase DiscoveryResult
        {
            get
            {
                var results = DiscoveryResults;
                return results != null ? results.FirstOrDefault() : null;
            }
            set
            {
                var results = DiscoveryResults;
                if (results != null)
                {
                    if (results.Any())
                    {
                        results[0] = value;
                    }
                    else
                    {
                        results.Add(value);
                    }
                }
                else
                {
                    results = new List<DiscoveryResultBase>();
                    results.Add(value);
                }
                
                // Needed when a new list was created above; for an existing list the same
                // reference is stored again.
                DiscoveryResults = results;
            }
        }

        public static List<DiscoveryResultBase> DiscoveryResults
        {
            get { return SessionHelper.GetSession<List<DiscoveryResultBase>>(DiscoveryResultSessionKey); }
            set { SessionHelper.SetSession(DiscoveryResultSessionKey, value); }
        }

        public static List<DiscoveryResult> DiscoveryResultInfo
        {
            get { return SessionHelper.GetSession<List<DiscoveryResult>>(DiscoveryResultInfoSessionKey); }
            set { SessionHelper.SetSession(DiscoveryResultInfoSessionKey, value); }
        }

        public static List<DiscoveryResult> DiscoveryResultsQueue
        {
            get { return SessionHelper.GetSession<List<DiscoveryResult>>(DiscoveryResultsQueueSessionKey); }
            set { SessionHelper.SetSession(DiscoveryResultsQueueSessionKey, value); }
        }

        public static List<DiscoveryDeviceTypeGroup> DiscoveryDeviceTypeList
        {
            get { return SessionHelper.GetSession<List<DiscoveryDeviceTypeGroup>>(DiscoveryDeviceTypeListSessionKey); }
            set { SessionHelper.SetSession(DiscoveryDeviceTypeListSessionKey, value); }
        }

        public static List<DiscoveryVolumeTypeGroup> DiscoveryVolumeTypeList
        {
            get { return SessionHelper.GetSession<List<DiscoveryVolumeTypeGroup>>(DiscoveryVolumeTypeListSessionKey); }
            set { SessionHelper.SetSession(DiscoveryVolumeTypeListSessionKey, value); }
        }

        public static string OrigUrl
        {
            get { return SessionHelper.GetSessionString(DiscoveryPreviousPageSessionKey); }
            set { SessionHelper.SetSession(DiscoveryPreviousPageSessionKey, value); }
        }

        /// <summary>
        /// Written by outside code while an import runs; Reset removes the key so a new wizard run
        /// starts without an old timestamp.
        /// </summary>
        public static DateTime LastImportProgressUpdate
        {
            get { return SessionHelper.GetSessionValue<DateTime>(DiscoveryLastImportProgressUpdate); }
            set { SessionHelper.SetSession(DiscoveryLastImportProgressUpdate, value); }
        }

        public static string InitialPageUrl
        {
            get { return SessionHelper.GetSessionString(ResultsWorkflowHelper.InitialPageUrlKey); }
            set { SessionHelper.SetSession(ResultsWorkflowHelper.InitialPageUrlKey, value); }
        }

        public static bool CheckAllDeviceIsSelected
        {
            get { return SessionHelper.GetSessionValue<bool>(CheckAllDeviceIsSelectedSessionKey); }
            set { SessionHelper.SetSession(CheckAllDeviceIsSelectedSessionKey, value); }
        }

        public static bool CheckAllVolumeIsSelected
        {
            get { return SessionHelper.GetSessionValue<bool>(CheckAllVolumeIsSelectedSessionKey); }
            set { SessionHelper.SetSession(CheckAllVolumeIsSelectedSessionKey, value); }
        }

        public static bool CheckAllNodeIsSelected
        {
            get { return SessionHelper.GetSessionValue<bool>(CheckAllNodeIsSelectedSessionKey); }
            set { SessionHelper.SetSession(CheckAllNodeIsSelectedSessionKey, value); }
        }

        public static bool ImportDuplicateIP
        {
            get { return SessionHelper.GetSessionValue<bool>(ImportDuplicateIPOnDifferentEngineSessionKey); }
            set { SessionHelper.SetSession(ImportDuplicateIPOnDifferentEngineSessionKey, value); }
        }

        public static List<WizardStep> Steps
        {
            get { return SessionHelper.GetSession<List<WizardStep>>(steps); }
            set { SessionHelper.SetSession(steps, value); }
        }
        public static List<IAddNodePluginWizard> PluginStepControls
        {
            get { return SessionHelper.GetSession<List<IAddNodePluginWizard>>(pluginStepControls); }
            set { SessionHelper.SetSession(pluginStepControls, value); }
        }

        public static bool DiscoveryOnlyNotImportedResults
        {
            get { return SessionHelper.GetSessionValue<bool>(DiscoveryNewResultsKey); }
            set { SessionHelper.SetSession(DiscoveryNewResultsKey, value); }
        }

        public static IgnoreListInfo IgnoreListChanges
        {
            get { return SessionHelper.GetSession<IgnoreListInfo>(ResultDiscoveryIgnoreListChangesSessionKey); }
            set { SessionHelper.SetSession(ResultDiscoveryIgnoreListChangesSessionKey, value); }
        }

        public static IDictionary<string, object> AutoResetItems
        {
            get { return SessionHelper.GetSession<IDictionary<string, object>>(ResultDiscoveryAutoResetItemsSessionKey); }
            set { SessionHelper.SetSession(ResultDiscoveryAutoResetItemsSessionKey, value); }
        }

        /// <summary>
        /// Created lazily: the first read in a session stores a new Guid, and later reads return
        /// that value until it is set or Reset removes it.
        /// </summary>
        public static Guid ImportID
        {
            get
            {
                if (Session[DiscoveryImportID] == null)
                {
                    Session[DiscoveryImportID] = Guid.NewGuid();
                }

                return (Guid)Session[DiscoveryImportID];
            }
            set { Session[DiscoveryImportID] = value; }
        }

        /// <summary>
        /// True only when a group with the exact DeviceType is selected; it needs
        /// DiscoveryDeviceTypeList to have been rebuilt, since ClearLists sets it to null and
        /// Exists cannot run on a missing list.
        /// </summary>
        public static bool IsDeviceTypeSelected(string deviceType)
        {
            return DiscoveryDeviceTypeList.Exists(g => g.IsSelected && g.DeviceType == deviceType);
        }

        #endregion

        #region Workflow helpers

        /// <summary>
        /// The current page handler must implement IStep, otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public static string CurrentStep
        {
            get
            {
                return ((IStep)HttpContext.Current.CurrentHandler).Step;
            }
        }
        /// <summary>
        /// Core and plugin steps are merged and sorted with WizardStep's default comparison; the
        /// resulting order is the navigation order used by GetNextStepUrl and GetPreviousStepUrl.
        /// </summary>
        public static void LoadWizardSteps(ResultsWizardStepsManager resultsWizardStepsManager)
        {
            var steps = resultsWizardStepsManager.GetStepsForDiscoveryWizardWorkflow();
            var pluginSteps = resultsWizardStepsManager.GetPluginSteps();
            steps.AddRange(pluginSteps);
            steps.Sort();
            Steps = steps;
        }

        /// <summary>
        /// Clears each listed key first, then writes fresh defaults: empty reset items, a new
        /// ignore-list flag, all three check-all flags on, and an empty DiscoveryResultInfo that
        /// the load methods can clear and fill.
        /// </summary>
        public static void Reset()
        {
            Session[DiscoveryResultInfoSessionKey] = null;
            Session[DiscoveryDeviceTypeListSessionKey] = null;
            Session[DiscoveryVolumeTypeListSessionKey] = null;
            Session[DiscoveryPreviousPageSessionKey] = null;
            Session[CheckAllDeviceIsSelectedSessionKey] = null;
            Session[CheckAllVolumeIsSelectedSessionKey] = null;
            Session[CheckAllNodeIsSelectedSessionKey] = null;
            Session[ImportDuplicateIPOnDifferentEngineSessionKey] = null;
            Session[DiscoveryResultsQueueSessionKey] = null;
            Session[DiscoveryImportID] = null;
            Session[DiscoveryLastImportProgressUpdate] = null;
            Session[steps] = null;
            Session[pluginStepControls] = null;
            Session[DiscoveryResultSessionKey] = null;

            AutoResetItems = new Dictionary<string, object>();
            // A new Guid gives a ModifyFlag that differs from any value read earlier.
            IgnoreListChanges = new IgnoreListInfo(Guid.NewGuid());

            CheckAllDeviceIsSelected = true;
            CheckAllVolumeIsSelected = true;
            CheckAllNodeIsSelected = true;
            ImportDuplicateIP = false;
            DiscoveryOnlyNotImportedResults = false;
            InitialPageUrl = "/Orion";

            DiscoveryResultInfo = new List<DiscoveryResult>();
        }

        #region Step Helpers

        /// <summary>
        /// Example with three steps: the current step at index 1 gives Steps[2].Url; at index 2, or
        /// at -1 when the current page is not in the list, the result is an empty string.
        /// </summary>
        public static String GetNextStepUrl()
        {
            var position = Steps.IndexOf(GetCurrentWizardStep());
            return (position < Steps.Count - 1) && (position != -1) ? Steps[position + 1].Url : string.Empty;
        }
        /// <summary>
        /// Index 0 and -1 both give an empty string; position &gt; 0 already rules out -1.
        /// </summary>
        public static String GetPreviousStepUrl()
        {
            var position = Steps.IndexOf(GetCurrentWizardStep());
            return position > 0 && (position != -1) ? Steps[position - 1].Url : string.Empty;
        }
        /// <summary>
        /// Scans in list order and returns the first step whose Name equals CurrentStep, or null
        /// when none does; CurrentStep is evaluated again on each iteration.
        /// </summary>
        public static WizardStep GetCurrentWizardStep()
        {
            foreach (var step in Steps)
            {
                if (step.Name == CurrentStep)
                    return step;
            }
            return null;
        }

        /// <summary>
        /// Builds a new list on each read, keeping Steps order, so adding to or removing from the
        /// result leaves the session list unchanged.
        /// </summary>
        public static List<WizardStep> PluginSteps
        {
            get
            {
                List<WizardStep> s = new List<WizardStep>();
                foreach (var step in Steps)
                {
                    if (step.IsPluginStep)
                    {
                        s.Add(step);
                    }
                }
                return s;
            }
        }
        #endregion

        #endregion

        #region Business layer

        /// <summary>
        /// Needs a current HttpContext with session state enabled; ImportID and Reset use it
        /// directly.
        /// </summary>
        static private System.Web.SessionState.HttpSessionState Session
        {
            get
            {
                return HttpContext.Current.Session;
            }
        }

        /// <summary>
        /// Only chooses the loader; each loader also sets DiscoveryOnlyNotImportedResults to match.
        /// </summary>
        public static void LoadDiscoveryResults(int profileID, bool onlyNotImported)
        {
            if (onlyNotImported)
                LoadDiscoveryResultsNewOnly(profileID);
            else
                LoadDiscoveryResultsComplete(profileID);
        }
        /// <summary>
        /// Any proxy or lookup failure is logged and rethrown with its stack trace, and because the
        /// session is updated only after the try block, a failed call leaves the old results in
        /// place.
        /// </summary>
        public static void LoadDiscoveryResultsComplete(int profileID)
        {
            List<DiscoveryResult> results = null;
            DiscoveryResultBase discoveryResult = null;
            try
            {
                using (CoreBusinessLayerProxy businessProxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    // Nothing sets no status condition, so every discovered node is asked for and
                    // already imported ones are included.
                    DiscoveryNodeStatus nodeStatus = DiscoveryNodeStatus.Nothing;

                    bool result;
                    // The base result comes from a separate call for the profile, not from this
                    // list.
                    results = businessProxy.GetDiscoveryResultsList(nodeStatus, DiscoveryResultsFilterType.ProfileID,
                        profileID, false, out result, true);

                    discoveryResult = discoveryResult = businessProxy.GetDiscoveryResult(profileID);
                }
            }
            catch (Exception ex)
            {
                log.Error("Cannot load discovery results", ex);
                throw;
            }

            // Replaces any earlier results with a single entry for this profile.
            DiscoveryResults = new List<DiscoveryResultBase>() {discoveryResult};
            DiscoveryOnlyNotImportedResults = false;
            // Refills the existing list in place, so DiscoveryResultInfo must already exist, as
            // Reset creates it.
            DiscoveryResultInfo.Clear();
            DiscoveryResultInfo.AddRange(results);
            // Every node starts selected; users deselect from there.
            DiscoveryResultInfo.ForEach(r => r.DiscoveryNodes.ForEach(n => n.IsSelected = true));

            ClearLists();
        }

        /// <summary>
        /// Asks only for nodes that match the NotImported flag, and takes the base result from the
        /// returned list; if no entry has this ProfileID, First throws InvalidOperationException,
        /// which is logged and rethrown.
        /// </summary>
        public static void LoadDiscoveryResultsNewOnly(int profileID)
        {
            List<DiscoveryResult> results = null;
            DiscoveryResultBase discoveryResult = null;

            try
            {
                using (CoreBusinessLayerProxy businessProxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    DiscoveryNodeStatus nodeStatus = DiscoveryNodeStatus.Nothing |
                                                     DiscoveryNodeStatus.NotImported;
                    bool result;
                    results = businessProxy.GetDiscoveryResultsList(nodeStatus, DiscoveryResultsFilterType.ProfileID,
                        profileID, false, out result, true);

                    discoveryResult = results.First(item => item.ProfileID == profileID);
                }
            }
            catch (Exception ex)
            {
                log.Error("Cannot load discovery results", ex);
                throw;
            }

            DiscoveryResults = new List<DiscoveryResultBase>() { discoveryResult };
            DiscoveryOnlyNotImportedResults = true;
            DiscoveryResultInfo.Clear();
            DiscoveryResultInfo.AddRange(results);
            // Every node starts selected, as in the complete load.
            DiscoveryResultInfo.ForEach(r => r.DiscoveryNodes.ForEach(n => n.IsSelected = true));

            ClearLists();
        }

        /// <summary>
        /// Uses a list the caller already has instead of calling the business layer;
        /// DiscoveryResults gets a new list built from the same entries.
        /// </summary>
        public static void LoadDiscoveryResults(List<DiscoveryResult> discoveryResults)
        {
            DiscoveryOnlyNotImportedResults = false;
            DiscoveryResultInfo.Clear();
            DiscoveryResultInfo.AddRange(discoveryResults);
            DiscoveryResultInfo.ForEach(r => r.DiscoveryNodes.ForEach(n => n.IsSelected = true));

            ClearLists();

            DiscoveryResults = discoveryResults.Cast<DiscoveryResultBase>().ToList();
        }

        /// <summary>
        /// Setting both type lists to null means they must be built again before
        /// IsDeviceTypeSelected or other readers use them; the three grid views are cleared
        /// alongside them.
        /// </summary>
        private static void ClearLists()
        {
            DiscoveryDeviceTypeList = null;
            DiscoveryVolumeTypeList = null;

            DeviceGridView.Clear();
            InterfaceGridView.Clear();
            VolumeGridView.Clear();
        }

        /// <summary>
        /// Sends one proxy call per node in order; if one call fails, the nodes sent before it stay
        /// ignored, and the error is logged and rethrown wrapped in ApplicationException.
        /// </summary>
        public static void AddCompletelyToIgnoreList(List<DiscoveredNode> discoveryNodes)
        {
            try
            {
                using (CoreBusinessLayerProxy businessProxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    foreach (var discoveryNode in discoveryNodes)
                    {
                        businessProxy.AddDiscoveryIgnoredNodeNewDiscovery(discoveryNode);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Unable to add nodes to Ignore List", ex);
                throw new ApplicationException("Unable to remove nodes fron Ignore List", ex);
            }
        }

        /// <summary>
        /// Passing true to Obsolete makes any call to this method a compile error.
        /// </summary>
        [Obsolete("Used in old discovery. Use new version with DiscoveredNode type.", true)]
        public static void AddToIgnoreList(List<DiscoveryNode> discoveryNodes)
        {
            try
            {
                using (CoreBusinessLayerProxy businessProxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    foreach (var discoveryNode in discoveryNodes)
                    {
                        businessProxy.AddDiscoveryIgnoredNode(discoveryNode);

                        // Interfaces are added only when the feature flag read at type
                        // initialization allows them, and volumes are always added.
                        if (isInterfaceAllowed)
                        {
                            discoveryNode.Interfaces.ForEach(i => businessProxy.AddDiscoveryIgnoredInterface(discoveryNode, i));
                        }
                        discoveryNode.Volumes.ForEach(v => businessProxy.AddDiscoveryIgnoredVolume(discoveryNode, v));
                        // Also removes each ignored node from every loaded result, so it drops out
                        // of the wizard's current data.
                        DiscoveryResultInfo.ForEach(r => r.DiscoveryNodes.Remove(discoveryNode));
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Unable to add nodes to Ignore List", ex);
                throw new ApplicationException("Unable to remove nodes fron Ignore List", ex);
            }
        }

        /// <summary>
        /// Builds a filtered copy of each result in order and stores the new list only after all of
        /// them succeed; a missing DiscoveryResults list or a failed call is logged and rethrown as
        /// ApplicationException, and the session keeps its old results.
        /// </summary>
        public static void FilterResultByIgnoreList()
        {
            try
            {
                using (CoreBusinessLayerProxy businessProxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    var results = new List<DiscoveryResultBase>();
                    foreach (var commonResult in DiscoveryResults)
                    {
                        results.Add(businessProxy.FilterIgnoredItems(commonResult));
                    }

                    DiscoveryResults = results;
                    // Issued after every successful filter, so readers comparing ModifyFlag can
                    // tell the results were filtered again.
                    IgnoreListChanges = new IgnoreListInfo(Guid.NewGuid());
                }
            }
            catch (Exception ex)
            {
                log.Error("Unable to filter result by Ignore List", ex);
                throw new ApplicationException("Unable to filter result by Ignore List", ex);
            }
        }

        #endregion
    }

    #region Helper classes

    /// <summary>
    /// Plain data for one selectable group in the results grids; IsDeviceTypeSelected matches on
    /// DeviceType and IsSelected.
    /// </summary>
    public class DiscoveryDeviceTypeGroup
    {
        public bool IsSelected { get; set; }
        public int Count { get; set; }
        public string VendorIcon { get; set; }
        public string VendorType { get; set; }
        public string DeviceType { get; set; }
    }

    public class DiscoveryInterfaceTypeGroup
    {
        public bool IsSelected { get; set; }
        public int Count { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
        public int Type { get; set; }
    }

    public class DiscoveryVolumeTypeGroup
    {
        public bool IsSelected { get; set; }
        public int Count { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
        public ValteMex.Common.Snmp.VolumeType Type { get; set; }
    }

    /// <summary>
    /// Only the constructor sets ModifyFlag, so an instance never changes; the helper marks a reset
    /// or a new filter pass by replacing the stored instance with one that has a new Guid.
    /// </summary>
    public class IgnoreListInfo
    {
        public Guid ModifyFlag { get; private set; }

        public IgnoreListInfo(Guid modifyFlag)
        {
            ModifyFlag = modifyFlag;
        }
    }

    #endregion

}
