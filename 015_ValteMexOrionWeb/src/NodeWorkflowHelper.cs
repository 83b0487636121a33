/*
 * Keeps the state of a multi-step add-node wizard in the current ASP.NET session and supplies the
 * helpers its pages call. Selected ids, the wizard step list, plugin controls and the node being
 * built live under fixed session keys and are created lazily on first read; the node and pollers
 * share one dictionary stored under a single key. LoadWizardSteps has to run before step
 * navigation, because GetNextStepUrl, GetPreviousStepUrl and GetCurrentWizardStep all read the
 * stored Steps list and match it against the running page's step name. Other methods build default
 * node, interface and volume objects, turn discovered resources into them, check SNMP and WMI
 * access through a business-layer proxy, and parse selected object ids from the request into the
 * session lists. Reset clears the stored entries so the next wizard run starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ValteMex.Logging;
using System.Web;
using System.Data;
using System.Web.SessionState;
using MB = ValteMex.Orion.Core.Models;
using SWCommon = ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Strings;
using ValteMex.Orion.Core.SharedCredentials;

namespace ValteMex.Orion.Web
{
    /// <summary>
    /// All state goes through the Session property, so every member that touches it needs a request
    /// context with session state enabled.
    /// </summary>
    public static class NodeWorkflowHelper
    {
        /// <summary>
        /// Prefix that GetIconForResource puts before the volume subtype and the ".gif" extension.
        /// </summary>
        private const string VolumeIconPath = "/NetPerfMon/images/Volumes/";
        private const string ResourceTreeInfoKey = "ResourceTreeInfo";
        private const string WmiCredentialKey = "WmiCredential";
        /// <summary>
        /// Session key of the dictionary returned by NewNodeInfo. The nodeKey and pollersKey values
        /// below are keys inside that dictionary; the other names are used directly as session
        /// keys.
        /// </summary>
        private static readonly string AddNodeWorkflowSessionKey = "AddNodeWorkflow";
        private static readonly string nodeKey = "node";
        /// <summary>
        /// The multi-selection keys are used as they stand for the unscoped lists, and with a guid
        /// prefix for scoped ones, as built in GetMultiSelectedIds.
        /// </summary>
        private static readonly string multiSelectedNodeIds = "multiSelectedNodeIds";
        private static readonly string multiSelectedInterfaceIds = "multiSelectedInterfaceIds";
        private static readonly string multiSelectedVolumeIds = "multiSelectedVolumeIds";
        private static readonly string multiSelectedNodeIdsWithEngineIds = "multiSelectedNodeIdsWithEngineIds";
        private static readonly string multiSelectedInterfaceIdsWithEngineIds = "multiSelectedInterfaceIdsWithEngineIds";
        private static readonly string multiSelectedVolumeIdsWithEngineIds = "multiSelectedVolumeIdsWithEngineIds";
        private static readonly string steps = "steps";
        private static readonly string pluginStepControls = "pluginStepControls";
        private static readonly string currentPluginIndexKey = "CurrentPluginIndex";
        private static readonly string pollersKey = "AllNodePollers";

        private static Log log = new Log();
        private const int MAX_RESPONSES = 10;

        /// <summary>
        /// MissingCommunity marks a check that was not run: no community string was given for
        /// SNMPv1/v2, no user name for SNMPv3, or, for write access, the read check did not
        /// succeed.
        /// </summary>
        public enum SNMPValidationResultTypes
        {
            Succeed,
            Failed,
            MissingCommunity
        }

        /// <summary>
        /// Result of ValidateSNMPNode, with one status for read access and one for write access.
        /// </summary>
        public class SNMPValidationResult
        {
            public SNMPValidationResultTypes HasReadAccess { get; internal set; }
            public SNMPValidationResultTypes HasWriteAccess { get; internal set; }


            /// <summary>
            /// A missing write credential still counts as success. For example, read Succeed with
            /// write MissingCommunity gives true, but read Succeed with write Failed gives false.
            /// </summary>
            public bool ValidationSucceeded
            {
                get { return HasReadAccess == SNMPValidationResultTypes.Succeed && HasWriteAccess != SNMPValidationResultTypes.Failed; }
            }

            public bool ValidationBothFailed
            {
                get { return HasReadAccess == SNMPValidationResultTypes.Failed && HasWriteAccess == SNMPValidationResultTypes.Failed; }
            }

            /// <summary>
            /// True for both Failed and MissingCommunity, so a skipped read check also reads as a
            /// failure here.
            /// </summary>
            public bool ValidationReadFailed
            {
                get { return HasReadAccess != SNMPValidationResultTypes.Succeed; }
            }

            /// <summary>
            /// Like ValidationReadFailed, this treats MissingCommunity as a failure, so it can be
            /// true while ValidationSucceeded is also true.
            /// </summary>
            public bool ValidationWriteFailed
            {
                get { return HasWriteAccess != SNMPValidationResultTypes.Succeed; }
            }

            /// <summary>
            /// Both statuses start as MissingCommunity, so any check that ValidateSNMPNode skips
            /// keeps that value.
            /// </summary>
            public SNMPValidationResult()
            {
                HasReadAccess = SNMPValidationResultTypes.MissingCommunity;
                HasWriteAccess = SNMPValidationResultTypes.MissingCommunity;
            }
        }

        /// <summary>
        /// Creates the dictionary on first access and stores it in the session, so Node and
        /// AllNodePollers always write into the same instance for the rest of the session.
        /// </summary>
        public static Dictionary<string, object> NewNodeInfo
        {
            get
            {
                if (Session[AddNodeWorkflowSessionKey] == null)
                {
                    Session[AddNodeWorkflowSessionKey] = new Dictionary<string, object>();
                }
                return (Dictionary<string, object>)Session[AddNodeWorkflowSessionKey];
            }
        }

        /// <summary>
        /// Returns 0 when nothing is stored, which is the state LoadWizardSteps and Reset leave
        /// behind by nulling the key.
        /// </summary>
        public static int CurrentPluginIndex
        {
            get { return Session[currentPluginIndexKey] == null ? 0 : Convert.ToInt32(Session[currentPluginIndexKey]); }
            set { Session[currentPluginIndexKey] = value; }
        }

        /// <summary>
        /// Returns null until a node has been assigned. The setter adds or replaces the entry, so
        /// assigning twice keeps only the last node.
        /// </summary>
        public static Node Node
        {
            get
            {
                if (!NewNodeInfo.ContainsKey(nodeKey))
                    return null;

                return (Node)NewNodeInfo[nodeKey];
            }
            set
            {
                if (!NewNodeInfo.ContainsKey(nodeKey))
                    NewNodeInfo.Add(nodeKey, value);
                else
                    NewNodeInfo[nodeKey] = value;
            }
        }

        /// <summary>
        /// When no pollers are stored, the getter returns a new Pollers that is not saved, so
        /// changes made to it are lost unless the object is assigned back through the setter.
        /// </summary>
        public static Pollers AllNodePollers
        {
            get
            {
                if (!NewNodeInfo.ContainsKey(pollersKey))
                    return new Pollers();

                return (Pollers)NewNodeInfo[pollersKey];
            }
            set
            {
                if (!NewNodeInfo.ContainsKey(pollersKey))
                    NewNodeInfo.Add(pollersKey, value);
                else
                    NewNodeInfo[pollersKey] = value;
            }
        }

        /// <summary>
        /// The getter stores an empty list on first read and then returns that same instance, so
        /// callers can add to or clear it in place. Assigning null makes the next read create a
        /// fresh empty list.
        /// </summary>
        public static List<int> MultiSelectedNodeIds
        {
            get
            {
                if (Session[multiSelectedNodeIds] == null)
                {
                    Session[multiSelectedNodeIds] = new List<int>();
                }
                return (List<int>)Session[multiSelectedNodeIds];
            }
            set
            {
                Session[multiSelectedNodeIds] = value;
            }
        }

        /// <summary>
        /// A non-empty guid selects a separate list stored under a guid-prefixed key; a null or
        /// empty guid falls back to the shared unscoped list.
        /// </summary>
        public static List<int> GetMultiSelectedNodeIds(string guid)
        {
            if (!string.IsNullOrEmpty(guid))
            {
                return GetMultiSelectedIds(guid, multiSelectedNodeIds);
            }

            return MultiSelectedNodeIds;
        }

        /// <summary>
        /// With a guid, only the guid-scoped list is replaced and the unscoped list is left as it
        /// was.
        /// </summary>
        public static void SetMultiSelectedNodeIds(List<int> value, string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                MultiSelectedNodeIds = value;
            }
            else
            {
                SetMultiSelectedIds(value, guid, multiSelectedNodeIds);
            }
        }

        /// <summary>
        /// Same guid rule as GetMultiSelectedNodeIds, applied to the interface selection.
        /// </summary>
        public static List<int> GetMultiSelectedInterfaceIds(string guid)
        {
            if (!string.IsNullOrEmpty(guid))
            {
                return GetMultiSelectedIds(guid, multiSelectedInterfaceIds);
            }

            return MultiSelectedInterfaceIds;
        }

        public static void SetMultiSelectedInterfaceIds(List<int> value, string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                MultiSelectedInterfaceIds = value;
            }
            else
            {
                SetMultiSelectedIds(value, guid, multiSelectedInterfaceIds);
            }
        }

        /// <summary>
        /// Same guid rule as GetMultiSelectedNodeIds, applied to the volume selection.
        /// </summary>
        public static List<int> GetMultiSelectedVolumeIds(string guid)
        {
            if (!string.IsNullOrEmpty(guid))
            {
                return GetMultiSelectedIds(guid, multiSelectedVolumeIds);
            }

            return MultiSelectedVolumeIds;
        }

        public static void SetMultiSelectedVolumeIds(List<int> value, string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                MultiSelectedVolumeIds = value;
            }
            else
            {
                SetMultiSelectedIds(value, guid, multiSelectedVolumeIds);
            }
        }

        public static List<int> MultiSelectedInterfaceIds
        {
            get
            {
                if (Session[multiSelectedInterfaceIds] == null)
                {
                    Session[multiSelectedInterfaceIds] = new List<int>();
                }
                return (List<int>)Session[multiSelectedInterfaceIds];
            }
            set
            {
                Session[multiSelectedInterfaceIds] = value;
            }
        }

        public static List<int> MultiSelectedVolumeIds
        {
            get
            {
                if (Session[multiSelectedVolumeIds] == null)
                {
                    Session[multiSelectedVolumeIds] = new List<int>();
                }
                return (List<int>)Session[multiSelectedVolumeIds];
            }
            set
            {
                Session[multiSelectedVolumeIds] = value;
            }
        }

        /// <summary>
        /// These string lists hold the ids exactly as FillNetObjectIds copies them from the request
        /// form, trimmed but not parsed into numbers.
        /// </summary>
        public static List<string> MultiSelectedNodeIdsWithEngineIds
        {
            get
            {
                if (Session[multiSelectedNodeIdsWithEngineIds] == null)
                {
                    Session[multiSelectedNodeIdsWithEngineIds] = new List<string>();
                }
                return (List<string>)Session[multiSelectedNodeIdsWithEngineIds];
            }
            set
            {
                Session[multiSelectedNodeIdsWithEngineIds] = value;
            }
        }

        /// <summary>
        /// A non-empty guid reads the guid-scoped string list; a null or empty guid reads the
        /// unscoped one.
        /// </summary>
        public static List<string> GetMultiSelectedNodeIdsWithEngineIds(string guid)
        {
            if (!string.IsNullOrEmpty(guid))
            {
                return GetMultiSelectedIdsWithEngineIds(guid, multiSelectedNodeIdsWithEngineIds);
            }

            return MultiSelectedNodeIdsWithEngineIds;
        }

        public static void SetMultiSelectedNodeIdsWithEngineIds(List<string> value, string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                MultiSelectedNodeIdsWithEngineIds = value;
            }
            else
            {
                SetMultiSelectedIdsWithEngineIds(value, guid, multiSelectedNodeIdsWithEngineIds);
            }
        }

        public static List<string> GetMultiSelectedInterfaceIdsWithEngineIds(string guid)
        {
            if (!string.IsNullOrEmpty(guid))
            {
                return GetMultiSelectedIdsWithEngineIds(guid, multiSelectedInterfaceIdsWithEngineIds);
            }

            return MultiSelectedInterfaceIdsWithEngineIds;
        }

        public static void SetMultiSelectedInterfaceIdsWithEngineIds(List<string> value, string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                MultiSelectedInterfaceIdsWithEngineIds = value;
            }
            else
            {
                SetMultiSelectedIdsWithEngineIds(value, guid, multiSelectedInterfaceIdsWithEngineIds);
            }
        }

        public static List<string> GetMultiSelectedVolumeIdsWithEngineIds(string guid)
        {
            if (!string.IsNullOrEmpty(guid))
            {
                return GetMultiSelectedIdsWithEngineIds(guid, multiSelectedVolumeIdsWithEngineIds);
            }

            return MultiSelectedVolumeIdsWithEngineIds;
        }

        public static void SetMultiSelectedVolumeIdsWithEngineIds(List<string> value, string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                MultiSelectedVolumeIdsWithEngineIds = value;
            }
            else
            {
                SetMultiSelectedIdsWithEngineIds(value, guid, multiSelectedVolumeIdsWithEngineIds);
            }
        }

        public static List<string> MultiSelectedInterfaceIdsWithEngineIds
        {
            get
            {
                if (Session[multiSelectedInterfaceIdsWithEngineIds] == null)
                {
                    Session[multiSelectedInterfaceIdsWithEngineIds] = new List<string>();
                }
                return (List<string>)Session[multiSelectedInterfaceIdsWithEngineIds];
            }
            set
            {
                Session[multiSelectedInterfaceIdsWithEngineIds] = value;
            }
        }

        public static List<string> MultiSelectedVolumeIdsWithEngineIds
        {
            get
            {
                if (Session[multiSelectedVolumeIdsWithEngineIds] == null)
                {
                    Session[multiSelectedVolumeIdsWithEngineIds] = new List<string>();
                }
                return (List<string>)Session[multiSelectedVolumeIdsWithEngineIds];
            }
            set
            {
                Session[multiSelectedVolumeIdsWithEngineIds] = value;
            }
        }

        /// <summary>
        /// Reads the step name from the page that handles the current request. That handler must
        /// implement IStep; otherwise the as-cast yields null and reading Step throws.
        /// </summary>
        public static string CurrentStep
        {
            get
            {
                var handler = System.Web.HttpContext.Current.CurrentHandler as IStep;
                return handler.Step;
            }
        }

        /// <summary>
        /// The ordered step list that LoadWizardSteps builds; navigation uses each step's position
        /// in this list.
        /// </summary>
        public static List<WizardStep> Steps
        {
            get
            {
                if (Session[steps] == null)
                {
                    Session[steps] = new List<WizardStep>();
                }
                return (List<WizardStep>)Session[steps];
            }
            set
            {
                Session[steps] = value;
            }
        }

        /// <summary>
        /// Lazily created list of plugin wizard controls, stored in the session like the id lists.
        /// </summary>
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
            set
            {
                Session[pluginStepControls] = value;
            }
        }

        /// <summary>
        /// Guid.Empty means no id has been stored yet; Reset returns the value to that state.
        /// </summary>
        public static Guid ResourceTreeInfoId
        {
            get { return Session[ResourceTreeInfoKey] == null ? Guid.Empty : (Guid)Session[ResourceTreeInfoKey]; }
            set { Session[ResourceTreeInfoKey] = value; }
        }

        /// <summary>
        /// Returns null when no credential has been stored.
        /// </summary>
        public static Credential WmiCredential
        {
            get { return Session[WmiCredentialKey] == null ? null : (Credential) Session[WmiCredentialKey]; }
            set { Session[WmiCredentialKey] = value; }
        }

        /// <summary>
        /// Runs the read check first and the write check only when read succeeded. The community
        /// string is trimmed whatever the version, so it must not be null; the user names are
        /// trimmed only for SNMPv3.
        /// </summary>
        public static SNMPValidationResult ValidateSNMPNode(CoreBusinessLayerProxy proxy, SNMPVersion snmpVersion, string ip, uint snmpPort, string community,
            string rwCommunity, string authKey, string rwAuthKey, SNMPv3AuthType authType, SNMPv3AuthType rwAuthType, SNMPv3PrivacyType privacyType,
            SNMPv3PrivacyType rwPrivacyType, string privacyPassword, string rwPrivacyPassword, string context, string rwContext, string username,
            string rwUsername, bool authKeyIsPwd, bool rwAuthKeyIsPwd, bool privKeyIsPwd, bool rwPrivKeyIsPwd)
        {
            SNMPValidationResult result = new SNMPValidationResult();
            
            // read check
            bool isReadValidationResultCheckNeeded = ((!string.IsNullOrEmpty(community.Trim()) && (snmpVersion == SNMPVersion.SNMP1 || snmpVersion == SNMPVersion.SNMP2)) || (snmpVersion == SNMPVersion.SNMP3 && !string.IsNullOrEmpty(username.Trim())));
            // A read check happens for SNMPv1 or SNMPv2 with a community string that is not blank
            // after trimming, or for SNMPv3 with a user name that is not blank. SNMPVersion.None
            // meets neither condition and ends up as MissingCommunity.
            if (isReadValidationResultCheckNeeded)
            {
                if (proxy.ValidateSNMP(snmpVersion, ip, snmpPort, community, authKey, authKeyIsPwd, authType, privacyType, privacyPassword, privKeyIsPwd, context, username))
                {
                    result.HasReadAccess = SNMPValidationResultTypes.Succeed;
                }
                else
                {
                    result.HasReadAccess = SNMPValidationResultTypes.Failed;
                }
            }
            else
            {
                result.HasReadAccess = SNMPValidationResultTypes.MissingCommunity;
            }
            // When read is not Succeed, HasWriteAccess keeps the MissingCommunity value set in the
            // constructor.
            if (result.HasReadAccess == SNMPValidationResultTypes.Succeed) // write check could be done only if read was ok
            {
                // The same rule as the read check, applied to the read-write community string and
                // the read-write user name.
                bool isWriteValidationResultCheckNeeded = ((!string.IsNullOrEmpty(rwCommunity.Trim()) && (snmpVersion == SNMPVersion.SNMP1 || snmpVersion == SNMPVersion.SNMP2)) || (snmpVersion == SNMPVersion.SNMP3 && !string.IsNullOrEmpty(rwUsername.Trim())));
                if (isWriteValidationResultCheckNeeded)
                {
                    if (proxy.ValidateReadWriteSNMP(snmpVersion, ip, snmpPort, rwCommunity, rwAuthKey, rwAuthKeyIsPwd, rwAuthType, rwPrivacyType, rwPrivacyPassword, rwPrivKeyIsPwd, rwContext, rwUsername))
                    {
                        result.HasWriteAccess = SNMPValidationResultTypes.Succeed;
                    }
                    else
                    {
                        result.HasWriteAccess = SNMPValidationResultTypes.Failed;
                    }
                }
                else
                {
                    result.HasWriteAccess = SNMPValidationResultTypes.MissingCommunity;
                }
            }
            
            // Example: SNMPv2 with community "public" and an empty read-write community gives read
            // Succeed and write MissingCommunity, so ValidationSucceeded is true.
            return result;
        }

        /// <summary>
        /// Unpacks the node's read-only credentials into the read parameters and its read-write
        /// credentials into the write parameters of the full overload.
        /// </summary>
        public static SNMPValidationResult ValidateSNMPNode(CoreBusinessLayerProxy proxy, Node node)
        {
            return ValidateSNMPNode(proxy, node.SNMPVersion, node.IpAddress, node.SNMPPort, node.ReadOnlyCredentials.CommunityString, node.ReadWriteCredentials.CommunityString, node.ReadOnlyCredentials.SNMPv3AuthPassword, node.ReadWriteCredentials.SNMPv3AuthPassword, node.ReadOnlyCredentials.SNMPv3AuthType, node.ReadWriteCredentials.SNMPv3AuthType, node.ReadOnlyCredentials.SNMPv3PrivacyType, node.ReadWriteCredentials.SNMPv3PrivacyType, node.ReadOnlyCredentials.SNMPv3PrivacyPassword, node.ReadWriteCredentials.SNMPv3PrivacyPassword, node.ReadOnlyCredentials.SnmpV3Context, node.ReadWriteCredentials.SnmpV3Context, node.ReadOnlyCredentials.SNMPv3UserName, node.ReadWriteCredentials.SNMPv3UserName, node.ReadOnlyCredentials.SNMPV3AuthKeyIsPwd, node.ReadWriteCredentials.SNMPV3AuthKeyIsPwd, node.ReadOnlyCredentials.SNMPV3PrivKeyIsPwd, node.ReadWriteCredentials.SNMPV3PrivKeyIsPwd);
        }

        /// <summary>
        /// Passes an empty show rule to the overload below.
        /// </summary>
        public static void LoadWizardSteps()
        {
            LoadWizardSteps(string.Empty);
        }

        /// <summary>
        /// Replaces the first step flagged as a plugin step with the list of plugin steps, then
        /// stores the result as Steps.
        /// </summary>
        public static void LoadWizardSteps(string showRule)
        {
            var steps = AddNodeStepsManager.GetStepsForAddNodeWorkflow(showRule);
            var pluginSteps = AddNodeStepsManager.GetPluginSteps(showRule);
            // Clearing the key makes CurrentPluginIndex read 0 again for the new step list.
            Session[currentPluginIndexKey] = null;

            // Example: steps [A, P, B], where P is the plugin step, and plugin steps [X, Y] give
            // [A, X, Y, B], with X and Y both taking P's Url.
            for (int i = 0; i < steps.Count; i++)
            {
                if (steps[i].IsPluginStep)
                {
                    // find last plugin step url to put as target url for among plugin steps
                    var stepUrl = steps[i].Url;
                    // Removing P before InsertRange puts the plugin steps in its place. If there
                    // are no plugin steps, P is simply dropped.
                    steps.RemoveAt(i); // remove wildcard plugin step from Steps collection
                    foreach (var pluginStep in pluginSteps)
                    {
                        pluginStep.Url = stepUrl;
                    }
                    steps.InsertRange(i, pluginSteps);
                    // The loop stops after the first plugin step, so any later flagged steps stay
                    // in the list unchanged.
                    break;
                }
            }

            // If no step is flagged as a plugin step, the list from the manager is stored as it
            // is.
            Steps = steps;
        }

        /// <summary>
        /// Builds a node with defaults read from settings, falling back to the given numbers when a
        /// setting is absent. The node is returned without being stored in the session.
        /// </summary>
        public static Node CreateNode()
        {
            Node node = new Node();
            // set defaults for node wizard steps
            node.RediscoveryInterval = SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Rediscovery Interval", 30);
            // The poll interval setting is read as seconds, while the stat and topology settings
            // below are read as minutes.
            node.PollInterval = new TimeSpan(0, 0, SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Node Poll Interval", 120));
            node.StatCollection = new TimeSpan(0, SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Node Stat Poll Interval", 10), 0);
            node.TopologyPollInterval = new TimeSpan(0, SettingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Default Node Topology Poll Interval", 30), 0);
            node.UnManageFrom = new DateTime(1899, 12, 30);
            node.UnManageUntil = new DateTime(1899, 12, 30);
            // The random offsets give nodes created close together different schedule times. With
            // the default interval of 30, NextRediscovery falls between 30 and 40 minutes from
            // now, and NextPoll falls within 5 seconds.
            var rnd = new Random();
            node.NextRediscovery = DateTime.Now.AddMinutes(rnd.NextDouble() * 10 + node.RediscoveryInterval);
            node.NextPoll = DateTime.Now.AddSeconds(rnd.NextDouble() * 5);            
            node.ReadWriteCredentials.CommunityString = string.Empty;
            // The read-only community starts as "public" and the read-write community starts
            // empty, so ValidateSNMPNode skips the write check unless one is entered.
            node.ReadOnlyCredentials.CommunityString = "public";
            node.ObjectSubType = "SNMP";
            // The subtype is derived from ObjectSubType, so changing ObjectSubType later does not
            // update NodeSubType by itself.
            node.NodeSubType = SNMPUtility.MapNodeSubType(node.ObjectSubType);
            node.Status = "1";
            node.GroupStatus = "Up.gif";
            node.StatusDescription = string.Format(Resources.LIBCODE_VB1_13, Resources.LIBCODE_VB1_14);
            node.SNMPVersion = SNMPVersion.None;
            // SNMP's standard port.
            node.SNMPPort = 161u;
            node.Allow64BitCounters = true;

            return node;
        }

        /// <summary>
        /// Builds an interface with intervals taken from the job engine info and status fields set
        /// to unknown or zero until real data arrives.
        /// </summary>
        public static Interface CreateInterface(JobEngineInfo jei)
        {
            Interface interfaceObj = new Interface();
            interfaceObj.PollInterval = jei.InterfacePollInterval;
            // This cast to short is unchecked by default, so values above 32767 wrap around
            // instead of throwing.
            interfaceObj.StatCollection = (short)jei.InterfaceStatPollInterval;
            interfaceObj.RediscoveryInterval = jei.RediscoveryInterval;
            var rnd = new Random();
            // NextPoll lands within 30 seconds, and NextRediscovery lands the rediscovery interval
            // plus up to 30 minutes from now.
            interfaceObj.NextPoll = System.DateTime.Now.AddSeconds(30 * rnd.NextDouble());
            interfaceObj.NextRediscovery = System.DateTime.Now.AddMinutes(30 * rnd.NextDouble() + interfaceObj.RediscoveryInterval);
            interfaceObj.InterfaceSpeed = 0;
            interfaceObj.InBandwidth = 0;
            interfaceObj.OutBandwidth = 0;
            interfaceObj.ObjectSubType = "SNMP";
            interfaceObj.AdminStatus = 0;
            interfaceObj.OperStatus = 0;
            interfaceObj.Counter64 = "N";
            interfaceObj.StatusLED = "Unknown.gif";
            interfaceObj.AdminStatusLED = "Unknown.gif";
            interfaceObj.OperStatusLED = "Unknown.gif";
            interfaceObj.InterfaceIcon = "0.gif";
            interfaceObj.Status = "0";
            return interfaceObj;
        }

        /// <summary>
        /// Builds a volume with intervals from the job engine info. VolumeIndex starts at -1 until
        /// GetVolumeFromResource sets it from the resource.
        /// </summary>
        public static Volume CreateVolume(JobEngineInfo jei)
        {
            Volume volume = new Volume();
            volume.PollInterval = jei.VolumePollInterval;
            volume.StatCollection = jei.VolumeStatPollInterval;
            volume.RediscoveryInterval = jei.RediscoveryInterval;
            var rnd = new Random();
            volume.NextPoll = System.DateTime.Now.AddSeconds(30 * rnd.NextDouble());
            volume.NextRediscovery = System.DateTime.Now.AddMinutes(30 * rnd.NextDouble() + volume.RediscoveryInterval);
            volume.Status = 0;
            volume.VolumeIndex = -1;
            return volume;
        }

        /// <summary>
        /// Returns null for any resource that is not a volume, so callers must check the result.
        /// </summary>
        public static Volume GetVolumeFromResource(Resource resource, JobEngineInfo jei)
        {
            if (resource.ResourceType != ResourceType.Volume)
            {
                return null;
            }
            Volume volume = NodeWorkflowHelper.CreateVolume(jei);
            // Only the exact text " Serial Number " with its surrounding spaces is removed; for
            // example "C:\ Serial Number 1a2b" becomes "C:\1a2b". VolumeDescription keeps the full
            // name.
            volume.Caption = resource.Name.Replace(" Serial Number ", "");
            volume.VolumeDescription = resource.Name;
            volume.VolumeType = resource.SubType;
            // Stores just the file name, for example "Other.gif" when the subtype is empty.
            volume.VolumeTypeIcon = NodeWorkflowHelper.GetIconForResource(resource, true);
            volume.VolumeIndex = resource.Data;
            return volume;
        }

        /// <summary>
        /// Needs both the Interface resource type and the ResourceInterface class, because the
        /// interface-specific fields are read only from that subclass; otherwise returns null.
        /// </summary>
        public static Interface GetInterfaceFromResource(Resource resource, JobEngineInfo jei)
        {
            if (resource.ResourceType != ResourceType.Interface || !(resource is ResourceInterface))
            {
                return null;
            }
            ResourceInterface rinterface = (ResourceInterface)resource;
            Interface interfaceObj = CreateInterface(jei);
            interfaceObj.Caption = resource.Name;
            interfaceObj.InterfaceIndex = rinterface.Data;
            interfaceObj.InterfaceMTU = rinterface.ifMTU;
            double speed = 0;
            // When ifSpeed cannot be parsed, TryParse sets speed to 0.
            double.TryParse(rinterface.ifSpeed, out speed);
            interfaceObj.InterfaceSpeed = speed;
            interfaceObj.InterfaceType = rinterface.ifType;
            interfaceObj.InterfaceTypeDescription = rinterface.ifTypeDescription;
            interfaceObj.InterfaceTypeName = rinterface.ifTypeName;
            // Falls back to ifDescr only when InterfaceName is still empty after the steps above.
            if (string.IsNullOrEmpty(interfaceObj.InterfaceName))
            {
                interfaceObj.InterfaceName = rinterface.ifDescr;
            }
            return interfaceObj;
        }

        /// <summary>
        /// Each branch checks a different resource type, so at most one sets the path. Types
        /// without a branch, and interface groups with other names, return an empty string.
        /// </summary>
        public static string GetIconForResource(Resource res, bool fileNameOnly)
        {
            string iconPath = string.Empty;
            // An Interface-typed resource must be a ResourceInterface here, or the cast throws.
            // Operational status 1 or 5 gives the up icon, 2 or 7 the down icon, and any other
            // value the unknown icon.
            if (res.ResourceType == ResourceType.Interface)
            {
                switch (((ResourceInterface)res).ifOperStatus)
                {
                    case 1:
                    case 5:
                        iconPath = "/Orion/images/StatusIcons/Small-Up.gif";
                        break;
                    case 2:
                    case 7:
                        iconPath = "/Orion/images/StatusIcons/Small-Down.gif";
                        break;
                    default:
                        iconPath = "/Orion/images/StatusIcons/Small-Unknown.gif";
                        break;
                }
            }

            // For example, subtype "FixedDisk" gives VolumeIconPath followed by "FixedDisk.gif",
            // and an empty subtype gives "Other.gif".
            if (res.ResourceType == ResourceType.Volume)
            {
                if (string.IsNullOrEmpty(res.SubType))
                {
                    iconPath = string.Format("{0}Other.gif", VolumeIconPath);
                }
                else
                {
                    iconPath = string.Format("{0}{1}.gif", VolumeIconPath, res.SubType);
                }
            }

            // The group name is trimmed and compared without regard to case.
            if (res.ResourceType == ResourceType.InterfaceGroup)
            {
                if (res.Name.Trim().Equals("Interface Error Statistics", StringComparison.InvariantCultureIgnoreCase))
                {
                    iconPath = "/Orion/Nodes/images/statusicons/Interfaces/InterfaceErrorCharts.png";
                }

                if (res.Name.Trim().Equals("Interface Traffic Statistics", StringComparison.InvariantCultureIgnoreCase))
                {
                    iconPath = "/Orion/Nodes/images/statusicons/Interfaces/InterfaceTrafficCharts.png";
                }
            }

            if (res.ResourceType == ResourceType.Memory)
            {
                iconPath = "/NetPerfMon/images/Volumes/RAM.gif";
            }

            // Path.GetFileName keeps only the last segment, for example "Small-Up.gif"; an empty
            // path stays empty.
            if (fileNameOnly)
            {
                iconPath = Path.GetFileName(iconPath);
            }

            return iconPath;
        }

        /// <summary>
        /// Ordinary navigation to the next step, without skipping plugin steps.
        /// </summary>
        public static string GetNextStepUrl()
        {
            return GetNextStepUrl(false);
        }

        /// <summary>
        /// Returns an empty string when the current step is not in Steps or is the last one.
        /// </summary>
        public static string GetNextStepUrl(bool afterPlugin)
        {
            var currentStepIndex = Steps.IndexOf(GetCurrentWizardStep());

            // With afterPlugin set on a plugin step, this returns the first non-plugin step at or
            // after the current position. For [A, X, Y, B] with X current, that is B; without
            // afterPlugin it would be Y.
            if (GetCurrentWizardStep() != null && GetCurrentWizardStep().IsPluginStep &&
                afterPlugin)
            {
                for (var i = currentStepIndex; i < Steps.Count; i++)
                {
                    if (!Steps[i].IsPluginStep)
                    {
                        return Steps[i].Url;
                    }
                }
            }

            // Also reached when all remaining steps are plugin steps, in which case the next
            // plugin step is returned.
            if (currentStepIndex < Steps.Count - 1 && currentStepIndex != -1)
            {
                return Steps[currentStepIndex + 1].Url;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string for the first step or for a page whose step is not in Steps.
        /// </summary>
        public static string GetPreviousStepUrl()
        {
            var currentStepIndex = Steps.IndexOf(GetCurrentWizardStep());
            if (currentStepIndex > 0 && currentStepIndex != -1)
            {
                return Steps[currentStepIndex - 1].Url;
            }

            return string.Empty;
        }

        /// <summary>
        /// Matches step names against CurrentStep and returns the first match, so duplicate names
        /// always resolve to the earliest step.
        /// </summary>
        public static WizardStep GetCurrentWizardStep()
        {
            foreach (WizardStep step in Steps)
            {
                if (step.Name == CurrentStep)
                {
                    return step;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new filtered list on each read, in Steps order. Changing the returned list does
        /// not change the session.
        /// </summary>
        public static List<WizardStep> PluginSteps 
        {
            get { 
                List<WizardStep> pluginSteps = new List<WizardStep>();
                foreach (WizardStep step in Steps)
                {
                    if (step.IsPluginStep)
                    {
                        pluginSteps.Add(step);
                    }
                }
                return pluginSteps;
            }
        }       

        /// <summary>
        /// Nulls each listed key, so the lazy getters create fresh empty values on their next read.
        /// </summary>
        public static void Reset()
        {
            Session[AddNodeWorkflowSessionKey] = null;
            // nodeKey is also nulled as a session key. The stored node itself goes away with the
            // dictionary cleared on the line above.
            Session[nodeKey] = null;
            Session[multiSelectedNodeIds] = null;
            Session[multiSelectedInterfaceIds] = null;
            Session[multiSelectedVolumeIds] = null;
            Session[multiSelectedNodeIdsWithEngineIds] = null;
            Session[multiSelectedInterfaceIdsWithEngineIds] = null;
            Session[multiSelectedVolumeIdsWithEngineIds] = null;
            Session[steps] = null;
            Session[pluginStepControls] = null;
            Session[ResourceTreeInfoKey] = null;
            Session[pollersKey] = null;
            Session[currentPluginIndexKey] = null;
            // Resets the node property plugin state as part of the same wizard reset.
            NodePropertyPluginManager.Reset();
        }

        /// <summary>
        /// Non-ASCII characters become "?" during encoding and every "?" is then removed, including
        /// ones that were in the input. For example "Café?" becomes "Caf".
        /// </summary>
        public static string ConvertStringFromUnicodetoASCII(string unicodeString)
        {
            System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
            byte[] asciiStr = asciiEncoding.GetBytes(unicodeString);
            return asciiEncoding.GetString(asciiStr).Replace("?", string.Empty).Trim();
        }

        /// <summary>
        /// The empty string resolves to the (string, string guid) overload, so this reads ids from
        /// the current request with no guid scope.
        /// </summary>
        public static void FillNetObjectIds(string netObjectType)
        {
            FillNetObjectIds(netObjectType, string.Empty);
        }

        public static void FillNetObjectIds(string netObjectType, string[] netObjectIdsStr)
        {
            FillNetObjectIds(netObjectType, netObjectIdsStr, string.Empty);
        }

        public static void FillNetObjectIds(string netObjectType, int[] netObjectIds)
        {
            FillNetObjectIds(netObjectType, netObjectIds, string.Empty);
        }

        /// <summary>
        /// netObjectType is used both as the request parameter name and as the list selector, so it
        /// must be "Nodes", "Interfaces" or "Volumes" for the lists to be found. The current
        /// handler must be a Page.
        /// </summary>
        public static void FillNetObjectIds(string netObjectType, string guid)
        {
            // Interfaces and Volumes might be sent as a query parameter
            // Otherwise they are sent as form fields
            string idsInQueryString = ((System.Web.UI.Page)System.Web.HttpContext.Current.CurrentHandler).Request.QueryString[netObjectType];

            // A query-string value takes priority and is parsed into the integer lists; the form
            // field is read only when the query string has nothing.
            if (!string.IsNullOrEmpty(idsInQueryString))
            {
                FillNetObjectIds(netObjectType, idsInQueryString.Split(','), guid);
            }
            else
            {
                // Form values go into the string lists rather than the integer lists.
                var idsInForm = ((System.Web.UI.Page)System.Web.HttpContext.Current.CurrentHandler).Request.Form.Get(netObjectType);

                if (!string.IsNullOrEmpty(idsInForm))
                {
                    // The list is cleared only when the form field has a value, so a request with
                    // neither source leaves earlier selections in place.
                    GetNetObjectIdsWithEngineIds(netObjectType, guid).Clear();

                    foreach (string id in idsInForm.Split(','))
                    {
                        // Empty entries from input such as "1,,2" are skipped before the add.
                        try
                        {
                            if (!string.IsNullOrEmpty(id))
                            {
                                GetNetObjectIdsWithEngineIds(netObjectType, guid).Add(id.Trim());
                            }
                        }
                        catch
                        {
                            log.Error(string.Format("The parameter was not specified in the correct format"));
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the target list and then copies every given id, keeping order and duplicates.
        /// </summary>
        public static void FillNetObjectIds(string netObjectType, int[] netObjectIds, string guid)
        {
            GetNetObjectIds(netObjectType, guid).Clear();

            foreach (int id in netObjectIds)
            {
                GetNetObjectIds(netObjectType, guid).Add(id);
            }
        }

        /// <summary>
        /// Example: "3, 7,x" clears the list, adds 3 and 7, then fails on "x"; the error is logged
        /// and rethrown, and the list keeps [3, 7].
        /// </summary>
        public static void FillNetObjectIds(string netObjectType, string[] netObjectIdsStr, string guid)
        {
            GetNetObjectIds(netObjectType, guid).Clear();

            foreach (string id in netObjectIdsStr)
            {
                try
                {
                    if (!String.IsNullOrEmpty(id))
                    {
                        GetNetObjectIds(netObjectType, guid).Add(Convert.ToInt32(id.Trim()));
                    }
                }
                catch
                {
                    log.Error(string.Format("The parameter was not specified in the correct format"));
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the proxy's answer without adding any checks of its own.
        /// </summary>
        public static bool ValidateWMINode(CoreBusinessLayerProxy proxy, string ip, string userName, string password)
        {
            return proxy.ValidateWMI(ip, userName, password);
        }

        private static List<int> GetNetObjectIds(string netObjectType)
        {
            return GetNetObjectIds(netObjectType, string.Empty);
        }

        private static List<string> GetNetObjectIdsWithEngineIds(string netObjectType)
        {
            return GetNetObjectIdsWithEngineIds(netObjectType, string.Empty);
        }

        /// <summary>
        /// Returns null for any type other than the three listed, so the FillNetObjectIds callers
        /// would fail on Clear.
        /// </summary>
        private static List<int> GetNetObjectIds(string netObjectType, string guid)
        {
            switch (netObjectType)
            {
                case "Nodes":
                    return string.IsNullOrEmpty(guid) ? MultiSelectedNodeIds : GetMultiSelectedNodeIds(guid);
                case "Interfaces":
                    return string.IsNullOrEmpty(guid) ? MultiSelectedInterfaceIds : GetMultiSelectedInterfaceIds(guid);
                case "Volumes":
                    return string.IsNullOrEmpty(guid) ? MultiSelectedVolumeIds : GetMultiSelectedVolumeIds(guid);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same mapping as GetNetObjectIds, but for the string lists.
        /// </summary>
        private static List<string> GetNetObjectIdsWithEngineIds(string netObjectType, string guid)
        {
            switch (netObjectType)
            {
                case "Nodes":
                    return string.IsNullOrEmpty(guid) ? MultiSelectedNodeIdsWithEngineIds : GetMultiSelectedNodeIdsWithEngineIds(guid);
                case "Interfaces":
                    return string.IsNullOrEmpty(guid) ? MultiSelectedInterfaceIdsWithEngineIds : GetMultiSelectedInterfaceIdsWithEngineIds(guid);
                case "Volumes":
                    return string.IsNullOrEmpty(guid) ? MultiSelectedVolumeIdsWithEngineIds : GetMultiSelectedVolumeIdsWithEngineIds(guid);
                default:
                    return null;
            }
        }

        #region helper methods

        /// <summary>
        /// Reads the session of the current request on every access, so the helper itself holds no
        /// per-user state in static fields.
        /// </summary>
        private static HttpSessionState Session
        {
            get { return HttpContext.Current.Session; }
        }

        /// <summary>
        /// Only logs the exception; it does not rethrow.
        /// </summary>
        private static void BusinessLayerExceptionHandler(Exception ex)
        {
            log.Error(ex);
        }

        #endregion

        #region methods used for generic multi selection handling

        /// <summary>
        /// Takes the second colon-separated part, so "a:12:3" gives 12. Fewer than two colons
        /// throws IndexOutOfRangeException, and a non-numeric part throws FormatException.
        /// </summary>
        public static int GetObjectId(string objectIdWithEngineId)
        {
            return Convert.ToInt32(objectIdWithEngineId.Split(':')[1]);
        }

        /// <summary>
        /// Takes the third colon-separated part, so "a:12:3" gives 3, with the same exceptions as
        /// GetObjectId.
        /// </summary>
        public static int GetEngineId(string objectIdWithEngineId)
        {
            return Convert.ToInt32(objectIdWithEngineId.Split(':')[2]);
        }

        /// <summary>
        /// The key joins guid and list name with an underscore; for example guid "abc" with the
        /// node key gives "abc_multiSelectedNodeIds". This lets separate selections sit side by
        /// side in one session.
        /// </summary>
        private static List<int> GetMultiSelectedIds(string guid, string key)
        {
            if (Session[string.Format("{0}_{1}", guid, key)] == null)
            {
                Session[string.Format("{0}_{1}", guid, key)] = new List<int>();
            }
            return (List<int>)Session[string.Format("{0}_{1}", guid, key)];
        }

        private static List<string> GetMultiSelectedIdsWithEngineIds(string guid, string key)
        {
            if (Session[string.Format("{0}_{1}", guid, key)] == null)
            {
                Session[string.Format("{0}_{1}", guid, key)] = new List<string>();
            }
            return (List<string>)Session[string.Format("{0}_{1}", guid, key)];
        }

        /// <summary>
        /// Replaces only the guid-scoped entry; null is allowed and makes the next read create a
        /// new empty list.
        /// </summary>
        private static void SetMultiSelectedIds(List<int> value, string guid, string key)
        {
            Session[string.Format("{0}_{1}", guid, key)] = value;
        }

        private static void SetMultiSelectedIdsWithEngineIds(List<string> value, string guid, string key)
        {
            Session[string.Format("{0}_{1}", guid, key)] = value;
        }

        #endregion
    }
}
