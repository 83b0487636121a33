/*
 * Backs the scheduled-discovery results pages with static helpers. It keeps their UI state in
 * ASP.NET session under fixed keys: status, grouping, paging, the loaded result list, the ignore
 * list and the more-nodes flag. The list, bool and int getters store a default on first read,
 * while the string getters return null without storing anything. Filter lists and discovered nodes
 * are loaded through CoreBusinessLayerProxy; failures are logged and rethrown as
 * ApplicationException. Profile names come from WebDAL, where a failure is logged and replaced
 * with a fallback value. UnIgnoreSelectedNodes acts on the selected entries of the session result
 * list and returns a localized message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Enums;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Web.DAL;
using ValteMex.Logging;

namespace ValteMex.Orion.Web.Discovery
{
    public class ScheduleDiscoveryHelper
    {
        private static readonly string StatusKey = "Status";
        private static readonly string GroupByKey = "GroupBy";
        private static readonly string GroupKey = "Group";
        private static readonly string PageSizeKey = "ScheduleDiscoveryResults.PageSize";
        private static readonly string ActualPageKey = "ScheduleDiscoveryResults.ActualPage";
        private static readonly string IgnoredNodesKey = "DiscoveryIgnoreList";
        private static readonly string ThereIsMoreNodesKey = "ThereIsMoreNodes";

        /// <summary>
        /// StatusList exposes the keys of this map and GetStatusText its values. Any status missing
        /// from the map makes GetStatusText throw.
        /// </summary>
        private static Dictionary<DiscoveryNodeStatus, string> statusDictionary = new Dictionary<DiscoveryNodeStatus, string>
                                                                       {
                                                                           {DiscoveryNodeStatus.NotImported, Resources.ScheduleDiscoveryHelper_ListItem_1},
                                                                           {DiscoveryNodeStatus.Ignored, Resources.ScheduleDiscoveryHelper_ListItem_2},
                                                                           {DiscoveryNodeStatus.Imported, Resources.ScheduleDiscoveryHelper_ListItem_3},
                                                                           {DiscoveryNodeStatus.NoResults, Resources.ScheduleDiscoveryHelper_ListItem_4},
                                                                           {DiscoveryNodeStatus.AlreadyImported, Resources.ScheduleDiscoveryHelper_ListItem_5},
                                                                           {DiscoveryNodeStatus.Unmanaged, Resources.ScheduleDiscoveryHelper_ListItem_6}
                                                                       };

        public static string DISCOVERY_INTERFACE_PREFIX = "DI";
        public static string DISCOVERY_VOLUME_PREFIX = "DV";
        /// <summary>
        /// This logger is shared by every method here, including the error callback passed to each
        /// proxy.
        /// </summary>
        private static readonly Log log = new Log();

        public static bool ThereIsMoreNodes
        {
            get
            {
                // On first read, false is stored in session, so later reads return the stored
                // value. The cast throws if the key holds something other than a bool.
                if (Session[ThereIsMoreNodesKey] == null)
                    Session[ThereIsMoreNodesKey] = false;

                return (bool) Session[ThereIsMoreNodesKey];
            }
            set { Session[ThereIsMoreNodesKey] = value; }
        }

        public static List<DiscoveryIgnoredNodeUI> IgnoredNodes
        {
            get
            {
                if (Session[IgnoredNodesKey] == null)
                {
                    Session[IgnoredNodesKey] = new List<DiscoveryIgnoredNodeUI>();
                }
                // Because of "as", this returns null if the key holds an object of another type.
                return Session[IgnoredNodesKey] as List<DiscoveryIgnoredNodeUI>;
            }
            set { Session[IgnoredNodesKey] = value; }
        }

        public static string Status
        {
            get
            {
                // Unlike the list and number getters, the string getters store no default, so they
                // stay null until set.
                if (Session[StatusKey] == null)
                    return null;

                return (string) Session[StatusKey];
            }
            set { Session[StatusKey] = value; }
        }

        public static string GroupBy
        {
            get
            {
                if (Session[GroupByKey] == null)
                    return null;

                return (string) Session[GroupByKey];
            }
            set { Session[GroupByKey] = value; }
        }

        public static string Group
        {
            get
            {
                if (Session[GroupKey] == null)
                    return null;

                return (string) Session[GroupKey];
            }
            set { Session[GroupKey] = value; }
        }

        private static string ScheduleDiscoveryResultsKey = "ScheduleDiscoveryResults";

        public static List<DiscoveryNodeUI> ScheduleDiscoveryResults
        {
            get
            {
                if (Session[ScheduleDiscoveryResultsKey] == null)
                    Session[ScheduleDiscoveryResultsKey] = new List<DiscoveryNodeUI>();

                return Session[ScheduleDiscoveryResultsKey] as List<DiscoveryNodeUI>;
            }
            set { Session[ScheduleDiscoveryResultsKey] = value; }
        }

        public static int PageSize
        {
            get
            {
                // The first read writes 20 into session, and later reads return that value until
                // it is changed.
                if (Session[PageSizeKey] == null)
                    Session[PageSizeKey] = 20; // default value

                return (int) Session[PageSizeKey];
            }
            set { Session[PageSizeKey] = value; }
        }

        public static int ActualPage
        {
            get
            {
                // The first read writes 0 into session.
                if (Session[ActualPageKey] == null)
                    Session[ActualPageKey] = 0; // default value

                return (int) Session[ActualPageKey];
            }
            set { Session[ActualPageKey] = value; }
        }

        public static string GetStatusText(DiscoveryNodeStatus status)
        {
            if (statusDictionary.ContainsKey(status))
            {
                return statusDictionary[status];
            }

            // An unmapped status is reported with its value in the exception message.
            throw new InvalidParamaterValueException(string.Format("Status: {0} isn't implemented in statusDictionary.", status));
        }

        public static IEnumerable<DiscoveryNodeStatus> StatusList
        {
            get
            {
                return statusDictionary.Keys;
            }
        }


        private static HttpSessionState Session
        {
            get { return HttpContext.Current.Session; }
        }

        /// <summary>
        /// This is passed as the error callback to every proxy created here. It only logs the
        /// exception.
        /// </summary>
        private static void BusinessLayerExceptionHandler(Exception ex)
        {
            log.Error(ex);
        }

        public static List<DateTime> GetDateFoundFilters(DiscoveryNodeStatus discoveryResultStatus)
        {
            // Each of the three filter loaders follows the same pattern: open a proxy, make one
            // call, dispose the proxy. Any failure is logged and rethrown as ApplicationException
            // with the original as the inner exception.
            List<DateTime> filters = null;
            try
            {
                using (CoreBusinessLayerProxy proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    filters = proxy.GetDiscoveryResultListOfDates(discoveryResultStatus);
                }
            }
            catch (Exception ex)
            {
                log.Error("Unable to load DateFound filters", ex);
                throw new ApplicationException("Unable to load filter collection", ex);
            }

            return filters;
        }

        public static List<int> GetProfileFilters(DiscoveryNodeStatus discoveryResultStatus)
        {
            List<int> filters = null;
            try
            {
                using (CoreBusinessLayerProxy proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    filters = proxy.GetDiscoveryResultListOfProfiles(discoveryResultStatus);
                }
            }
            catch (Exception ex)
            {
                log.Error("Unable to load Profile filters", ex);
                throw new ApplicationException("Unable to load filter collection", ex);
            }

            return filters;
        }

        public static List<string> GetMachineTypeFilters(DiscoveryNodeStatus discoveryResultStatus)
        {
            List<string> filters = null;
            try
            {
                using (CoreBusinessLayerProxy proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    filters = proxy.GetDiscoveryResultListOfMachineTypes(discoveryResultStatus);
                }
            }
            catch (Exception ex)
            {
                log.Error("Unable to load Machine Type filters", ex);
                throw new ApplicationException("Unable to load filter collection", ex);
            }

            return filters;
        }

        public static List<DiscoveryNodeUI> GetDiscoveredNodes(DiscoveryNodeStatus discoveryNodeStatus, DiscoveryResultsFilterType discoveryResultsFilterType, object filterValue, out bool thereIsMoreNodes)
        {
            var profileIdToNameDictionary = new Dictionary<int, string>();
            var nodes = new List<DiscoveryNodeUI>();
            thereIsMoreNodes = false;

            // The query runs only when there is no filter type or a filter value is given. A
            // filter type with a null value returns an empty list, leaves thereIsMoreNodes false
            // and makes no proxy call.
            if (discoveryResultsFilterType == DiscoveryResultsFilterType.None || filterValue != null)
            {
                try
                {
                    using (CoreBusinessLayerProxy proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                    {
                        List<DiscoveryResult> discoveryResults = proxy.GetDiscoveryResultsList(discoveryNodeStatus, discoveryResultsFilterType,
                                                                                               filterValue,
                                                                                               true,
                                                                                               out thereIsMoreNodes,
                                                                                               false);

                        foreach (var discoveryResult in discoveryResults)
                        {
                            foreach (var node in discoveryResult.DiscoveryNodes)
                            {
                                var discoveryNodeUI = new DiscoveryNodeUI(node);
                                // Profile names are cached per call, so each distinct ProfileID
                                // hits the DAL once. For example, 50 nodes from 2 profiles cause 2
                                // lookups.
                                if (!profileIdToNameDictionary.ContainsKey(discoveryNodeUI.DiscoveryNode.ProfileID))
                                {
                                    // If the lookup fails, this fallback text is cached. The same
                                    // profile is not retried during this call, and its nodes show
                                    // the fallback.
                                    string profileName = "Error when retrieving value";
                                    try
                                    {
                                        using (WebDAL dal = new WebDAL())
                                        {
                                            profileName = dal.GetProfileName(discoveryNodeUI.DiscoveryNode.ProfileID);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Error("Unable to get profile name for given profileID", ex);
                                    }

                                    // This is added only after the lookup, so the indexer on the
                                    // next line always finds the key.
                                    profileIdToNameDictionary.Add(node.ProfileID, profileName);
                                }

                                discoveryNodeUI.DiscoveredBy = profileIdToNameDictionary[discoveryNodeUI.DiscoveryNode.ProfileID];
                                nodes.Add(discoveryNodeUI);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Unable to get discovery results", ex);
                    throw new ApplicationException("Unable to get discovery results", ex);
                }
            }

            return nodes;
        }

        /// <summary>
        /// Unlike the lookup inside GetDiscoveredNodes, a failure here returns an empty string.
        /// </summary>
        public static string GetProfileName(int profileId)
        {
            string retVal = string.Empty;

            try
            {
                using (WebDAL dal = new WebDAL())
                {
                    retVal = dal.GetProfileName(profileId);
                }
            }
            catch (Exception ex)
            {
                log.Error("Unable to load profile name", ex);
            }

            return retVal;
        }

        public static string UnIgnoreSelectedNodes()
        {
            // The selection is read from the IsSelected flags of the nodes in the session result
            // list.
            List<DiscoveryNodeUI> ignoredNodesToRemove = ScheduleDiscoveryResults.FindAll(d => d.DiscoveryNode.IsSelected);

            // With nothing selected, the message is returned without opening a proxy.
            if (ignoredNodesToRemove.Count < 1)
            {
                return Resources.CODE_VB0_2;
            }

            try
            {
                using (CoreBusinessLayerProxy proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
                {
                    // Nodes are removed one call at a time. If a call throws partway, the earlier
                    // removals stay done and the failure message is returned.
                    foreach (DiscoveryNodeUI node in ignoredNodesToRemove)
                        proxy.RemoveDiscoveryNodeFromIgnored(node.DiscoveryNode);
                }

                // A count above one picks the first format and exactly one picks the second; both
                // receive the count. For example, 3 selected nodes give CODE_VB0_3 filled with 3.
                string result = ignoredNodesToRemove.Count > 1 ?
                                string.Format(Resources.CODE_VB0_3, ignoredNodesToRemove.Count) :
                                string.Format(Resources.CODE_VB0_4, ignoredNodesToRemove.Count);

                return result;
            }
            catch (Exception ex)
            {
                log.Error("Unable to remove nodes from Ignore List", ex);

                // Unlike the loaders, this method reports failure through the returned message and
                // does not rethrow.
                return Resources.CODE_VB0_5;
            }
        }
    }
}
