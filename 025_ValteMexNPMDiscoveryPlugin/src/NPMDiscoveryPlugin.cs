/*
 * Connects interface and technology-poller discovery to a host discovery framework. It turns each
 * discovery run into a plugin result, stores and reloads that result per profile, imports selected
 * interfaces into managed nodes, and reconciles an edited selection tree with what the database
 * already holds for a node. GetProfileResultFromDiscoveryRun builds the result from endpoint
 * features. StoreDiscoveryResult hands it to StorageManager, and ImportResults maps discovery node
 * IDs to managed IDs before calling the importer. The DAL and importer properties create their
 * defaults lazily, so callers can assign replacements before first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.Logging;
using ValteMex.NPM.BusinessLayer;
using ValteMex.NPM.Common;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin.DAL;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.PostProcessing;
using ValteMex.Orion.Core.Models.OldDiscoveryModels;
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.NPM.Strings;
using ValteMex.Orion.Core.DiscoveryPlugin;
using ValteMex.NPM.DiscoveryPlugin.Features;
using ValteMex.NPM.DiscoveryPlugin.Activities;
using DiscoveredNode = ValteMex.Orion.Core.Models.DiscoveredObjects.DiscoveredNode;

namespace ValteMex.NPM.DiscoveryPlugin
{
    /// <summary>
    /// Implements several framework interfaces in one class, and the framework calls each member
    /// separately. The only state shared between calls is the storage manager and the lazily
    /// created DAL and importer instances.
    /// </summary>
    public class NPMDiscoveryPlugin : IDiscoveryPlugin, IBussinessLayerPostProcessing, IOneTimeJobSupport,
                                      IScheduledResultConvertor, IResultManagement, IGetManagedElements, IDefaultTreeState
    {
        /// <summary>
        /// Static logger shared by all instances. It records interface removals, traffic-statistics
        /// resets and per-interface errors during updates.
        /// </summary>
        private readonly static Log log = new Log();

        /// <summary>
        /// Backing field for importDAL. It stays null until the property getter first runs or a
        /// setter assigns a replacement.
        /// </summary>
        private DAL.IImportDAL _importDAL;

        /// <summary>
        /// Seam for persisting the plugin result. The constructor installs the private
        /// database-backed store, and StoreDiscoveryResult calls it only after checking that the
        /// result carries a profile ID.
        /// </summary>
        public interface IStoreNPMDiscoveryResult
        {
            void StoreNPMResult(NPMDiscoveryPluginResult result);
        }

        private IResultImporter _resultImporter;
        private IFiberChannelDAL _fibrechannelDAL;

        /// <summary>
        /// Read once from configuration, with true passed as the default, when the class is first
        /// used. No member shown here reads it.
        /// </summary>
        internal static readonly bool TruncateStringData = ConfigSettingHelper.GetBool("TruncateStringData", true);

        #region Properties
        /// <summary>
        /// Public and settable, so a caller can swap out the constructor's default store.
        /// StoreDiscoveryResult calls it without a null check.
        /// </summary>
        public IStoreNPMDiscoveryResult StorageManager { get; set; }

        /// <summary>
        /// Creates an ImportDAL on first read and reuses it afterwards. Assigning an instance
        /// through the setter first means the default is never created.
        /// </summary>
        internal DAL.IImportDAL importDAL
        {
            get
            {
                if (_importDAL == null) _importDAL = new DAL.ImportDAL();
                return _importDAL;
            }

            set { _importDAL = value; }
        }

        /// <summary>
        /// Same lazy pattern as importDAL, for the importer that ImportResults hands the filtered
        /// interfaces to.
        /// </summary>
        internal IResultImporter resultImporter
        {
            get
            {
                if (_resultImporter == null) _resultImporter = new ResultImporter();
                return _resultImporter;
            }
            set { _resultImporter = value; }
        }
        /// <summary>
        /// On first read, builds a FiberChannelDAL and gives it a SqlHelperStub as its SQL helper.
        /// An instance assigned through the setter keeps whatever helper it already has. The result
        /// is passed to UpdateTechnologyPolling after imports and node updates.
        /// </summary>
        internal IFiberChannelDAL fibrechannelDAL
        {
            get 
            {
                if (_fibrechannelDAL == null)
                {
                    _fibrechannelDAL = new FiberChannelDAL();
                    _fibrechannelDAL.SqlHelper = new ValteMex.NPM.BusinessLayer.DAL.SqlHelperStub();
                }
                return _fibrechannelDAL;
            }
            set { _fibrechannelDAL = value; }
        }

        #endregion

        /// <summary>
        /// Installs the private database-backed store as the default StorageManager, so storing
        /// works without further setup.
        /// </summary>
        public NPMDiscoveryPlugin()
        {
            this.StorageManager = new NPMMsSqlDiscoveryResultsStore();
        }

        #region IDiscoveryPlugin Members

        public IList<Activity> GetDetectionDefinitions()
        {
            // npm does not need any detection
            return new List<Activity>();
        }

        /// <summary>
        /// Returns a localized resource string as the name of this plugin's import phase.
        /// </summary>
        public string GetImportPhaseName()
        {
            return Resources.NPMLIBCODE_VB0_17;
        }

        /// <summary>
        /// Supplies the plugin's three SNMP inventory steps. A new list and new step objects are
        /// created on every call.
        /// </summary>
        public IList<InventoryStep> GetInventoryDefinitions()
        {
            return new List<InventoryStep>()
                   {
                       new TechnologySnmpInventoryStep(),
                       new InterfacesSnmpInventoryStep(),
                       new NetscreenInterfacesSnmpInventoryStep()
                   };
        }

        /// <summary>
        /// The configuration argument is not used. Every call returns a fresh job description.
        /// </summary>
        public DiscoveryPluginJobDescriptionBase GetJobDescription(DiscoveryConfigurationBase discoveryConfiguration)
        {
            return new NPMDiscoveryPluginJobDescription();
        }

        /// <summary>
        /// Lists the plugin's result, configuration and job description types so the framework
        /// knows about them.
        /// </summary>
        public List<Type> GetKnownTypes()
        {
            return new List<Type>
                   {
                       typeof(NPMDiscoveryPluginResult),
                       typeof(NPMDiscoveryPluginConfiguration),
                       typeof(NPMDiscoveryPluginJobDescription),
                   };
        }


        public IList<PostProcessingTask> GetPostProcessingTaskDefinition()
        {
            return new List<PostProcessingTask>();
        }


        /// <summary>
        /// Builds the plugin result for one run by walking every endpoint. Pollers come from the
        /// DiscoveredNodePollers feature and interfaces from DiscoveredSnmpInterfaces. Both are
        /// tied to the node ID found in DiscoveredSnmpNodeDetails.
        /// </summary>
        public DiscoveryPluginResultBase GetProfileResultFromDiscoveryRun(DiscoveryRun discoveryRun, DiscoveryJobContext jobContext)
        {
            if (discoveryRun == null)
                throw new ArgumentNullException("discoveryRun");
            if (jobContext == null)
                throw new ArgumentNullException("jobContext");

            // Counter shared across all endpoints, so interface IDs are unique within the whole
            // result. For example, endpoints with 3 and 2 interfaces get IDs 1 to 3 and then 4 to
            // 5.
            int discoveredInterfaceID = 0;
            var result = new NPMDiscoveryPluginResult { ProfileId = jobContext.ProfileId };

            foreach (var discoEndpoints in discoveryRun.Endpoints)
            {
                var nodePollersFeature = discoEndpoints.GetFirstFeatureOfType<DiscoveredNodePollers>();
                var snmpNodeDetailsFeature = discoEndpoints.GetFirstFeatureOfType<DiscoveredSnmpNodeDetails>();
                var snmpInterfacesFeature = discoEndpoints.GetFirstFeatureOfType<DiscoveredSnmpInterfaces>();
                // Falls back to 0 when node details or their node are missing. Pollers are still
                // recorded with NetObjectID 0, but interfaces for such endpoints are skipped by
                // the check below.
                int discoveredNodeID = snmpNodeDetailsFeature == null || snmpNodeDetailsFeature.Node == null ?
                                     0 :
                                     snmpNodeDetailsFeature.Node.NodeID;

                if (nodePollersFeature != null) //PollerPlugin executed - have some info about pollers
                {
                    // Each reported poller type is kept if it starts with any SupportedPollers
                    // key, compared case-insensitively. The break stops a second matching key from
                    // adding a duplicate entry for the same poller type.
                    foreach (String pollerType in nodePollersFeature.PollerTypes)                   //process evidences
                    {
                        foreach (var supportedPoller in NPMDiscoveryPluginResult.SupportedPollers)  //add specific pollers
                        {
                            if (pollerType.StartsWith(supportedPoller.Key, StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Stores the full reported poller type rather than the matching
                                // key. The poller is recorded as a node ("N") poller of this
                                // result's profile.
                                result.DiscoveredPollers.Add(new DiscoveredPoller
                                {
                                    NetObjectID = discoveredNodeID,
                                    NetObjectType = "N",
                                    PollerType = pollerType,
                                    ProfileID = result.ProfileId
                                });
                                break;
                            }
                        }
                    }
                }
                // Interfaces are added only when a positive node ID links them to a node.
                // Endpoints with node ID 0 contribute no interfaces.
                if (snmpInterfacesFeature != null && discoveredNodeID > 0) //we have result of SNMP inventory
                {
                    // Changes the feature's own interface objects in place and adds those same
                    // instances to the result.
                    snmpInterfacesFeature.Interfaces.ForEach(delegate(DiscoveredInterface i)
                    {
                        i.DiscoveredNodeID = discoveredNodeID;
                        // Pre-increment makes the first interface ID 1, not 0.
                        i.DiscoveredInterfaceID = ++discoveredInterfaceID;
                        result.DiscoveredInterfaces.Add(i);
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Imports selected interfaces for nodes that the core part of the result has already
        /// turned into managed nodes. Both the core and the plugin parts must be present, otherwise
        /// it throws. Nothing is imported when the core result has no nodes.
        /// </summary>
        public void ImportResults(DiscoveryResultBase discoveryResult, Action<string, double> resultLog)
        {
            if (discoveryResult == null)
                throw new ArgumentNullException("discoveryResult");
            if (resultLog == null)
                throw new ArgumentNullException("resultLog");

            var coreResult = discoveryResult.GetPluginResultOfType<CoreDiscoveryPluginResult>();
            var npmResult = discoveryResult.GetPluginResultOfType<NPMDiscoveryPluginResult>();
            if (coreResult == null)
                throw new ArgumentNullException("node part of result is missing");
            if (npmResult == null)
                throw new ArgumentNullException("npm part of result is missing");

            if (coreResult.DiscoveredNodes.Count > 0)
            {
                Dictionary<int, DiscoveredNode> nodes = new Dictionary<int, DiscoveredNode>();
                // Only nodes that already carry a managed node ID are import targets. If two nodes
                // share a discovery NodeID, the later one wins.
                foreach (var discoveredNode in coreResult.DiscoveredNodes.Where(n => n.OrionNodeId != null))
                {
                    nodes[discoveredNode.NodeID] = discoveredNode; //map by discovery ID, but use Orion ID when storing in DB
                }

                var interfacesToImport = new List<DiscoveredInterface>();
                var nodeNames = new Dictionary<int, string>();
                // Keeps interfaces that are selected and belong to a mapped node. Interfaces of
                // nodes without a managed ID are left out without notice.
                foreach (DiscoveredInterface interfaceItem in npmResult.DiscoveredInterfaces.Where(i => i.IsSelected && nodes.ContainsKey(i.DiscoveredNodeID)))
                {
                    var discoveredNode = nodes[interfaceItem.DiscoveredNodeID];
                    int newNodeId = discoveredNode.OrionNodeId.Value;
                    // Rewrites the interface's node ID in place. For example, discovery node 7
                    // mapped to managed node 1042 gives the interface 1042 and sets
                    // nodeNames[1042] to that node's display name.
                    interfaceItem.DiscoveredNodeID = newNodeId;
                    nodeNames[newNodeId] = discoveredNode.DisplayName;
                    interfacesToImport.Add(interfaceItem);
                }

                // Runs even when the filtered list is empty; the node-level technology polling
                // update below follows regardless.
                resultImporter.Import(interfacesToImport, nodeNames, resultLog);

                // post-import things are here - logic for node level pollers (like fibrechannel)
                importDAL.UpdateTechnologyPolling(null, fibrechannelDAL, discoveryResult.EngineId);
            }
        }

        /// <summary>
        /// Rebuilds a result for a profile from stored interfaces only. The store below writes no
        /// pollers, so DiscoveredPollers always comes back as an empty list.
        /// </summary>
        public DiscoveryPluginResultBase LoadResults(int profileID)
        {
            var npmResult = new NPMDiscoveryPluginResult { ProfileId = profileID };
            var discoveredInterfaces = new DiscoveredInterfacesDAL().GetDiscoveredInterfacesByProfile(profileID);
            npmResult.DiscoveredPollers = new List<DiscoveredPoller>();
            npmResult.DiscoveredInterfaces = discoveredInterfaces;

            return npmResult;
        }

        /// <summary>
        /// Checks for a profile ID here because the private store reads ProfileId.Value without
        /// checking it again.
        /// </summary>
        public void StoreDiscoveryResult(DiscoveryResultBase result)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            var npmResult = result.GetPluginResultOfType<NPMDiscoveryPluginResult>();
            if (npmResult == null)
                throw new ArgumentNullException("npm part of result is missing");
            if (npmResult.ProfileId == null)
                throw new ArgumentException("npmResult.ProfileId");

            StorageManager.StoreNPMResult(npmResult);
        }

        /// <summary>
        /// For interfaces with a positive InterfaceType, looks up and fills in the type name and
        /// description. Other interfaces are left unchanged. Throws when the plugin part is
        /// missing.
        /// </summary>
        public void ProcessDiscoveryResult(DiscoveryResultBase result)
        {
            if (result == null)
                throw new ArgumentNullException("result");
            var npmResult = result.GetPluginResultOfType<NPMDiscoveryPluginResult>();
            if (npmResult == null)
                throw new NullReferenceException("NPM part of result is missing");

            foreach (var discoveredInterface in npmResult.DiscoveredInterfaces)
            {
                if (discoveredInterface.InterfaceType > 0)
                {
                    discoveredInterface.InterfaceTypeName = DiscoveryDatabaseDAL.GetInterfaceTypeName(discoveredInterface.InterfaceType);
                    discoveredInterface.InterfaceTypeDescription = DiscoveryDatabaseDAL.GetInterfaceTypeDescription(discoveredInterface.InterfaceType);
                }
            }
        }

        /// <summary>
        /// The plugin contributes no object groups.
        /// </summary>
        public IEnumerable<ValteMex.Orion.Core.Models.Interfaces.IDiscoveredObjectGroup> GetDiscoveredObjectGroups()
        {
            return new List<ValteMex.Orion.Core.Models.Interfaces.IDiscoveredObjectGroup>();
        }

        /// <summary>
        /// All arguments are ignored, and a fresh default configuration is returned.
        /// </summary>
        public DiscoveryPluginConfigurationBase GetOneTimeJobConfiguration(int? nodeId, IPAddress ip, List<Credential> credentials)
        {
            return new NPMDiscoveryPluginConfiguration();
        }

        /// <summary>
        /// Offers one selection type for all discovered interfaces and two tag-based ones, for the
        /// "active" and "statistic" tags. Only the last passes SelectActionType.SelectEnabled.
        /// </summary>
        public IEnumerable<ValteMex.Orion.Core.Models.Interfaces.ISelectionType> GetSelectionTypes()
        {
            return new ValteMex.Orion.Core.Models.Interfaces.ISelectionType[]
            {
                new SelectionType<DiscoveredInterface>(Resources.NPMLIBCODE_TM0_19, 10),
                new TagSelectionType(Resources.NPMLIBCODE_TM0_20, "active", 11),
                new TagSelectionType(Resources.NPMLIBCODE_TM0_21, "statistic", 12, SelectActionType.SelectEnabled)
            };
        }

        /// <summary>
        /// Convenience overload that creates default interface and poller DALs. The four-argument
        /// overload accepts replacements.
        /// </summary>
        public void GetDiscoveredResourcesManagedStatus(DiscoveredObjectTree treeOfSelection, int nodeID)
        {
            GetDiscoveredResourcesManagedStatus(treeOfSelection, nodeID, new InterfaceDAL(), new PollersDAL());
        }

        /// <summary>
        /// Marks the selection tree to mirror what is already managed for the node. Technology
        /// pollers are selected when a matching node poller exists. Interfaces, with their
        /// availability and poller children, are selected when a matching database interface
        /// exists.
        /// </summary>
        public void GetDiscoveredResourcesManagedStatus(DiscoveredObjectTree treeOfSelection, int nodeID, IInterfaceDAL interfaceDAL, IPollersDAL pollersDAL)
        {
            ValteMex.Orion.Core.Common.Models.Interfaces interfaces = interfaceDAL.GetNodeInterfaces(nodeID);
            // Maps each interface ID to its currently assigned poller type strings. It is used
            // below to preselect poller children.
            Dictionary<int, List<string>> interfacesPollers = importDAL.InterfacePollersForNode(nodeID);

            // for each technology poller in tree try find it in database
            IEnumerable<ValteMex.Orion.Core.Common.Models.PollerAssignment> nodePollers = pollersDAL.GetNetObjectPollers("N", nodeID,
                                                                                            NPMDiscoveryPluginResult.SupportedPollers.Keys.Select(k => k + '%').ToArray());
            // The query above appends '%' to each supported key, asking for node pollers whose
            // type starts with that key. Each tree poller takes the node ID and is selected only
            // when net-object type, ID and poller type (case-insensitive) all match.
            foreach (var tp in treeOfSelection.GetAllTreeObjectsOfType<DiscoveredTechnologyPoller>())
            {
                tp.NetObjectID = nodeID;
                tp.IsSelected = (nodePollers.FirstOrDefault(
                                    p => p.NetObjectType == tp.NetObjectType && 
                                         p.NetObjectID == tp.NetObjectID &&
                                         p.PollerType.Equals(tp.PollerType, StringComparison.InvariantCultureIgnoreCase)) != null);
            }

            // all interfaces are not-saved at first
            foreach (var i in treeOfSelection.GetAllTreeObjectsOfType<DiscoveredInterface>())
            {
                // Clears the interface and its children first, so anything not matched below ends
                // up unselected, even if it was selected before.
                i.IsSelected = false;
                if (i.Children != null)
                    i.Children.ForEach(c => c.IsSelected = false);

                // Takes the first database interface with the same interface index and a
                // compatible subtype, as decided by MapSubtype.
                ValteMex.Orion.Core.Common.Models.Interface dbInterface = interfaces.FirstOrDefault (o => o.InterfaceIndex == i.InterfaceIndex 
                                                                            && MapSubtype(o.InterfaceSubType, i.InterfaceSubType)
                                           );
                if (dbInterface != null)
                {
                    // Copies the database ID onto the tree item, so later steps refer to the
                    // stored interface.
                    i.DiscoveredInterfaceID = dbInterface.InterfaceID;
                    i.IsSelected = true;
                    if (i.Children != null)
                    {
                        // The availability child is selected only when the stored interface
                        // collects availability.
                        if (dbInterface.CollectAvailability)
                        {
                            var availability = i.Children.Find(child => child is DiscoveredAvailabilityPoller);
                            if (availability != null)
                                availability.IsSelected = true;
                        }
                        if (interfacesPollers.ContainsKey(dbInterface.InterfaceID))
                        {
                            var importedPollers = interfacesPollers[dbInterface.InterfaceID];
                            i.Children.ForEach(child =>
                               {
                                   // A poller child is selected when any assigned poller type
                                   // starts with its Identifier. This prefix test is
                                   // case-sensitive, unlike the node-poller comparison above.
                                   if (child is IDiscoveredPollerIdentifier && importedPollers.Exists(p => p.StartsWith(((IDiscoveredPollerIdentifier)child).Identifier)))
                                       child.IsSelected = true;
                               });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the tree's choices back for one node in two stages: first it replaces the node's
        /// technology pollers, then it deletes unselected interfaces and adds or updates selected
        /// ones with their pollers. Returns an empty dictionary, or one entry counting interfaces
        /// that did not fit under the element limit.
        /// </summary>
        public Dictionary<string, int> UpdateDiscoveredResourcesManagedStatus(DiscoveredObjectTree treeOfSelection, int nodeID)
        {
            // 1. update pollers for node
            IInterfaceDAL dalInterface = new InterfaceDAL();
            IPollersDAL dalPoller = new PollersDAL();
            // Stays null unless the tree holds exactly one DiscoveredNode. That node's display
            // name is then passed when adding interfaces.
            DiscoveredNode node = null;

            // find node by id and check it's pollers

            ValteMex.Orion.Core.Common.Models.Node orionNode = NodeDAL.GetNode(nodeID);

            // A single node is expected. With zero or several nodes, new interfaces are added with
            // a null node name.
            var allNodes = treeOfSelection.GetAllTreeObjectsOfType<DiscoveredNode>();

            if (allNodes != null && allNodes.Count == 1)
                node = allNodes[0];

            // Deferred query, evaluated only when counted and iterated below. By then the node
            // pollers have already been rewritten.
            IEnumerable<DiscoveredInterface> interfacesToRemove = treeOfSelection.GetAllTreeObjectsOfType<DiscoveredInterface>().Where(i => !i.IsSelected);
            ValteMex.Orion.Core.Common.Models.Interfaces dbInterfaces = dalInterface.GetNodeInterfaces(nodeID);

            // Every supported node poller is deleted before the selected ones are inserted.
            // Unchecked pollers therefore disappear, and none remain if nothing is selected.
            dalPoller.Delete("N", nodeID,
                             NPMDiscoveryPluginResult.SupportedPollers.Keys.Select(k => k + '%').ToArray());

            // select only checked ones
            var pollersToInsert = treeOfSelection.GetAllTreeObjectsOfType<DiscoveredTechnologyPoller>()
                            .Where(p => p.IsSelected)
                            .Select(p => p.ToPollerAssignment.PollerType).ToArray();
            if (pollersToInsert.Length > 0)
                dalPoller.Insert("N", nodeID, pollersToInsert);

            // Passes -1 as the engine ID when the node cannot be found.
            importDAL.UpdateTechnologyPolling(nodeID, fibrechannelDAL, orionNode != null ? orionNode.EngineID : -1);

            // 2. remove unselected interfaces from database
            if (interfacesToRemove.Count() > 0 && dbInterfaces.Count > 0)
            {
                // Unselected tree interfaces are matched to stored ones by index and compatible
                // subtype. Those not in the database are ignored.
                foreach (var i in interfacesToRemove)
                {
                    ValteMex.Orion.Core.Common.Models.Interface dbInterface = dbInterfaces.FirstOrDefault(o => o.InterfaceIndex == i.InterfaceIndex
                                                                                 && MapSubtype(o.InterfaceSubType, i.InterfaceSubType)
                                                                              );
                    if (dbInterface != null)
                    {
                        log.InfoFormat ("Removing interface [{0}] for node {1}", i.DisplayName, nodeID);
                        dalInterface.DeleteInterface(dbInterface);
                    }
                }
            }

            // Remaining capacity is the maximum "Interfaces" element count minus existing
            // interfaces, computed after the deletions so removed interfaces free room. For
            // example, a limit of 100 with 97 in use allows 3 additions.
            var fm = new ValteMex.Orion.Core.Common.FeatureManager();
            int currentInterfaceCount = fm.GetMaxElementCount("Interfaces") - dalInterface.GetInterfaceCount(); //managed limit of elements in installation

            // Interval values are read from settings, with 120, 9 and 30 passed as fallbacks. They
            // are used for new interfaces and when refreshing subtype-2 rows.
            int interfacePollInterval = SettingsDAL.GetCurrentInt ("SWNetPerfMon-Settings-Default Interface Poll Interval", 120);
            int interfaceStatCollection = SettingsDAL.GetCurrentInt ("SWNetPerfMon-Settings-Default Interface Stat Poll Interval", 9);
            int interfaceRediscoveryInterval = SettingsDAL.GetCurrentInt ("SWNetPerfMon-Settings-Default Rediscovery Interval", 30);
   

            // Poller assignments as they stand before the loop. Each interface's new poller list
            // is compared against them.
            var importedPollersForNode = importDAL.InterfacePollersForNode(nodeID);
            // Set when any interface is added, so the node's child status is recomputed once after
            // the loop rather than once per interface.
            bool nodeChildsMatusNeedsRecomplute = false;
            
            //take care of selected interfaces
            foreach (var i in treeOfSelection.GetAllTreeObjectsOfType<DiscoveredInterface>().Where(i => i.IsSelected))
            {
                // Each interface has its own try block, so a failure is logged and the loop
                // continues with the next interface.
                try
                {
                    // first take care of available pollers
                    if (i.Children != null)
                    {
                        // Pollers belonging to unselected children are stripped from i.Pollers by
                        // identifier prefix. The availability child's selection sets
                        // CollectAvailability whether it is selected or not.
                        i.Children.ForEach(delegate(ValteMex.Orion.Core.Models.Interfaces.IDiscoveredObject child)
                        {
                            if (!child.IsSelected)
                            {
                                //remove not-selected pollers from list
                                if (child is IDiscoveredPollerIdentifier)
                                    i.Pollers.RemoveAll(p => p.StartsWith(((IDiscoveredPollerIdentifier)child).Identifier));
                            }

                            if (child is DiscoveredAvailabilityPoller)
                            {
                                i.CollectAvailability = child.IsSelected;
                            }
                        });
                    }

                    //2. Insert and delete interfaces that are new
                    ValteMex.Orion.Core.Common.Models.Interface dbInterface = dbInterfaces.FirstOrDefault(o => o.InterfaceIndex == i.InterfaceIndex
                                                                            && MapSubtype(o.InterfaceSubType, i.InterfaceSubType)
                                           );

                    // already in database
                    if (dbInterface != null)
                    {
                        // Writes the row only when the availability flag actually changed.
                        if (i.CollectAvailability != dbInterface.CollectAvailability)
                        {
                            dbInterface.CollectAvailability = i.CollectAvailability;
                            dalInterface.UpdateInterface(dbInterface);
                        }

                        //with obscure interfaces, update basic interface propertied based on current discovery
                        if (dbInterface.InterfaceSubType == 2)
                        {
                            // Overwrites the stored row with the discovered values and the current
                            // default intervals. The icon name comes from the type number, for
                            // example type 6 gives "6.gif".
                            dbInterface.CollectAvailability = i.CollectAvailability;
                            dbInterface.InterfaceSubType = i.InterfaceSubType;
                            dbInterface.InterfaceName = i.InterfaceName;
                            dbInterface.InterfaceAlias = i.InterfaceAlias;
                            dbInterface.InterfaceType = i.InterfaceType;
                            dbInterface.InterfaceTypeDescription = i.InterfaceTypeDescription;
                            dbInterface.InterfaceTypeName = i.InterfaceTypeName;
                            dbInterface.IfName = i.IfName;
                            dbInterface.InterfaceIcon = i.InterfaceType + ".gif";
                            dbInterface.ObjectSubType = "SNMP";
                            dbInterface.PhysicalAddress = i.PhysicalAddress;
                            dbInterface.PollInterval = interfacePollInterval;
                            // Convert.ToInt16 throws if the setting is outside the short range.
                            // The surrounding catch logs that interface and moves on.
                            dbInterface.StatCollection = Convert.ToInt16(interfaceStatCollection);
                            dbInterface.RediscoveryInterval = interfaceRediscoveryInterval;
                            dalInterface.UpdateInterface(dbInterface);
                        }
                        // process pollers for this interface
                        if (i.Pollers.Count > 0 || importedPollersForNode.ContainsKey(dbInterface.InterfaceID))
                        {
                            bool trafficPollerRemoved = false;
                            if (importedPollersForNode.ContainsKey(dbInterface.InterfaceID))
                            {
                                var currentPollers = importedPollersForNode[dbInterface.InterfaceID];
                                // old set of pollers is the same as new - skip
                                if (i.Pollers.Count == currentPollers.Count)
                                {
                                    i.Pollers.Sort();
                                    if (i.Pollers.SequenceEqual(currentPollers))
                                        continue;
                                }

                                // Remembers whether a traffic statistics poller was assigned
                                // before all of this interface's pollers are deleted.
                                if (currentPollers.Exists(p => p.StartsWith("I.StatisticsTraffic")))
                                {
                                    trafficPollerRemoved = true;
                                }

                                dalPoller.Delete("I", dbInterface.InterfaceID);
                            }
                            // Statistics are reset for every interface whose poller set is being
                            // rewritten.
                            importDAL.SetStatisticsToUnknown(dbInterface);

                            if (trafficPollerRemoved)
                            {
                                // The extra reset and row update happen only when a traffic poller
                                // existed before and is absent from the new list.
                                if (i.Pollers.Exists(p => p.StartsWith("I.StatisticsTraffic")) == false)
                                { //traffic was not unckecked while leaving the rest of the pollers upgraded
                                    log.DebugFormat("Reseting statistics for I:{0}, because traffic poller has been removed", dbInterface.InterfaceID);
                                    importDAL.SetStatisticsToUnknown(dbInterface);  
                                    importDAL.SetStatisticsToUnknown(dbInterface);  //workaround - have to write it twice to get truly updated DB row
                                    dalInterface.UpdateInterface(dbInterface);
                                }
                            }

                            if (i.Pollers.Count > 0)
                            {
                                // New pollers are inserted under the discovered-interface
                                // net-object type, replacing the set deleted above.
                                dalPoller.Insert(ValteMex.NPM.Common.Models.Discovery.DiscoveredInterface.netObjectType, dbInterface.InterfaceID, i.Pollers.ToArray());
                            }
                        }
                    }
                    else if (dbInterface == null) //not in database - add interface to DB
                    {
                        // Adds an interface only while capacity remains, but decrements for every
                        // new selected interface. For example, capacity 2 with 5 new interfaces
                        // adds 2 and ends at -3.
                        if (currentInterfaceCount > 0)
                        {
                            i.DiscoveredNodeID = nodeID;
                            importDAL.AddInterface(i, dalInterface, dalPoller, interfacePollInterval, Convert.ToInt16(interfaceStatCollection), 
                                                    interfaceRediscoveryInterval, node != null ? node.DisplayName : null, null);
                            nodeChildsMatusNeedsRecomplute = true;
                        }
                        currentInterfaceCount--;
                    }
                }
                catch (Exception e)
                {
                    log.ErrorFormat("Error when adding interface [{0}] for node {1}. {2}", i.DisplayName, nodeID, e);
                }
            }
            // Recomputed once, only if at least one interface was actually added.
            if (nodeChildsMatusNeedsRecomplute)
                dalInterface.RecomputeNodeChildStatus(nodeID);

            var status = new Dictionary<string, int>();
            // A negative counter becomes one entry whose value is the number left out. The key is
            // one resource string when exactly one was left out (-1) and the other for more. For
            // example, -3 uses the second string with value 3.
            if (currentInterfaceCount < 0)
                status.Add(currentInterfaceCount < -1 ? Resources.NPMLIBCODE_ZB0_12 : Resources.NPMLIBCODE_ZB0_11,  Math.Abs(currentInterfaceCount) );
            return status;

        }

        /// <summary>
        /// Subtypes match when they are equal, and 0 and 2 also match each other. For example,
        /// (0,2) and (2,0) give true, while (1,2) gives false.
        /// </summary>
        private static bool MapSubtype (int s1, int s2)
        {
            if (s1 == s2 || 
                
                (s1 == 0 && s2 == 2) || 
                (s1 == 2 && s2 == 0)
               )
                return true;
            return false;
        }

        /// <summary>
        /// Applies the ignore list only when the plugin part exists and has a profile ID. Otherwise
        /// it returns null rather than the unfiltered result.
        /// </summary>
        public DiscoveryPluginResultBase FilterOutItemsFromIgnoreList(DiscoveryResultBase pluginResultBase)
        {
            if (pluginResultBase == null)
                throw new ArgumentNullException("pluginResultBase");

            var npmDiscoveryResult = pluginResultBase.GetPluginResultOfType<NPMDiscoveryPluginResult>();
            //following code is called only when doing on-demand discovery
            if (npmDiscoveryResult != null && npmDiscoveryResult.ProfileId != null)
            {
                var ignoreListFilterHelper = new IgnoreListFilterHelper();
                return ignoreListFilterHelper.Filter(npmDiscoveryResult);
            }
            return null;
        }

        /// <summary>
        /// Create discovery plugin results from old style scheduled discovery result. 
        /// </summary>
        public ValteMex.Orion.Core.Models.Discovery.DiscoveryPluginResultBase CreatePluginResultFromOldDiscoveryResult(ValteMex.Orion.Core.Models.OldDiscoveryModels.DiscoveryResult oldResult)
        {
            // A new converter is created for each call, so no state carries over between
            // conversions.
            var converter = new ScheduledDiscoveryResultConverter();
            return converter.Convert(oldResult);
        }


        #endregion




        /// <summary>
        /// Deletes stored discovered interfaces for the profile, from the same store the private
        /// results store writes to.
        /// </summary>
        public void DeleteResultsForProfile(int profileId)
        {
            var dal = new DiscoveredInterfacesDAL();
            dal.DeleteDiscoveredInterfaces(profileId);
        }

        /// <summary>
        /// Passes all results to the import DAL, which computes the counts of already managed
        /// elements.
        /// </summary>
        public Dictionary<string, int> GetAlreadyManagedElements (List<DiscoveryResultBase> results)
        {
            if (results == null)
                throw new ArgumentNullException("results");

            return importDAL.GetAlreadyManagedNPMElements(results);
        }

        /// <summary>
        /// Deselects interfaces whose OperStatus is neither 1 nor 5, together with their children.
        /// Other interfaces keep their current state, since nothing is selected here.
        /// </summary>
        public void SetTreeDefaultState(DiscoveredObjectTree treeOfSelection)
        {
            foreach (var i in treeOfSelection.GetAllTreeObjectsOfType<DiscoveredInterface>())
            {
                if (i.OperStatus != 1 && i.OperStatus != 5)
                {
                    i.IsSelected = false;
                    if (i.Children != null)
                        i.Children.ForEach(c => c.IsSelected = false);
                }
           }
        }



        /// <summary>
        /// Discovery plugin store results directly to database
        /// </summary>
        private class NPMMsSqlDiscoveryResultsStore : IStoreNPMDiscoveryResult
        {
            /// <summary>
            /// Replaces rather than appends: it deletes the profile's stored interfaces and then
            /// inserts the result's interfaces. Discovered pollers are not stored.
            /// </summary>
            public void StoreNPMResult(NPMDiscoveryPluginResult result)
            {
                int profileId = result.ProfileId.Value; //ProfileID is tested if it is NULL in calling method

                var dao = new DiscoveredInterfacesDAL();
                //clean up old results
                dao.DeleteDiscoveredInterfaces(profileId);
                //store new ones
                dao.InsertDiscoveredInterfaces(result.DiscoveredInterfaces, profileId);
            }
        }

    }
}
