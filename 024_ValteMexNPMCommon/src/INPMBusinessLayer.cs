/*
 * Declares the WCF service contract that clients use to reach the NPM business layer. It covers
 * engines, nodes, volumes, SNMP credentials, custom pollers with their assignments, statistics and
 * chart data, interfaces, OIDs and icons, pollers, SNMP queries, licensing, VSANs, UCS hardware
 * and lite interface discovery. Only members marked OperationContract become service operations.
 * All of them except the three discovery calls set an explicit wire Name, and each declares
 * exactly one fault type that a client can catch as FaultException of that type. The contract
 * holds no state; the only call order its signatures show is that lite discovery returns a Guid,
 * which the result and import calls then take.
 */
using ValteMex.NPM.Common.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using ValteMex.NPM.Common.Models.Discovery.InterfaceDiscovery;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using ValteMex.Orion.Core.Common.Proxy.Hubble;

namespace ValteMex.NPM.Common
{
    /// <summary>
    /// The wire contract is called NPMBusinessLayer in the given namespace, not the C# interface
    /// name. WCF builds each default SOAP action from the namespace, the contract name and the
    /// operation Name, so GetNode becomes the namespace followed by /NPMBusinessLayer/GetNode.
    /// Changing Name, Namespace or any operation Name therefore breaks existing clients.
    /// IDisposable lets any holder of this interface be used in a using block, but Dispose has no
    /// OperationContract and so is never a service operation.
    /// </summary>
    [ServiceContract(Name = "NPMBusinessLayer", Namespace = "http://schemas.vendor.example/2008/NPM")]
    [I18N]
    [Hubble]
    public interface INPMBusinessLayer: IDisposable
    {
        #region Methods available to the AgentPlugin

        #region Engines
        /// <summary>
        /// Obsolete without its error flag only produces a compiler warning in code that calls
        /// through this interface; the operation is still published and still works for existing
        /// clients. This operation and every one down to UpdateNode declare CoreFaultContract. All
        /// operations after that declare NPMFaultContract, so a client's catch blocks must match
        /// the fault type of each operation.
        /// </summary>
        [OperationContract(Name = "GetEngineWithPollingSettings")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        // DEPRECATED - Please use CoreBusinessLayerPlugin, if you need to use this function.
        [Obsolete("This method is obsolete, please use Core implementation.")]
        /// <summary>
        /// Gets the engine together with its polling settings
        /// </summary>    
        /// <param name="engineId">Id of the engine</param>
        /// <returns>The engine with polling settings</returns>
        Models.JobEngineInfo GetEngineWithPollingSettings(int engineId);
        #endregion


        #region Nodes

        /// <summary>
        /// Takes the net object id as a string, not an int. Because it is void but not one-way, the
        /// caller still waits for the reply and learns of failure only through a CoreFaultContract
        /// fault or a communication exception.
        /// </summary>
        [Obsolete("This method is obsolete, please use Core implementation.")]
        [OperationContract(Name = "PollNow")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        /// <summary>
        ///  DEPRECATED - Please use CoreBusinessLayerPlugin, if you need to use this function.
        ///  Poll node now.
        /// </summary>
        void PollNow(string netObjectId);

        /// <summary>
        /// Returns specific node.
        /// </summary>
        /// <param name="nodeId">Node ID.</param>
        /// <returns>Node with given id or null if not found.</returns>
        [OperationContract(Name = "GetNode")]
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Core implementation.")]
        Models.Node GetNode(int nodeId);

        /// <summary>
        /// Gets volume by id. If the network object does not exist, then this function will return null.
        /// </summary>
        /// <param name="volumeID">Volume ID.</param>
        /// <returns>Volume or null if not found.</returns>
        [FaultContract(typeof(CoreFaultContract))]
        [OperationContract(Name = "GetVolume")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Core implementation.")]
        Models.Volume GetVolume(int volumeID);

        #endregion

        #region Credentials
        /// <summary>
        /// In this group, reads and deletes address a credential set by a string name, while
        /// inserts and updates send a whole SnmpCredentials object; this call returns plain strings
        /// and takes no arguments.
        /// </summary>
        [FaultContract(typeof(CoreFaultContract))]
        [OperationContract(Name = "GetCredentialsSet")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Core implementation.")]
        List<string> GetCredentialsSet();

        /// <summary>
        /// Being void, the only way a caller can tell this delete failed is through a fault.
        /// </summary>
        [FaultContract(typeof(CoreFaultContract))]
        [OperationContract(Name = "DeleteCredentials")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Core implementation.")]
        /// <summary>
        /// Delete credentials with defined name
        /// </summary>
        /// <param name="credentialName">name of credentials you want to delete</param>
        void DeleteCredentials(string credentialName);

        /// <summary>
        /// The result type is this assembly's Models.SnmpCredentials, the same type that
        /// InsertCredentials and UpdateCredentials accept, so a value read here can be edited and
        /// sent back through UpdateCredentials.
        /// </summary>
        [FaultContract(typeof(CoreFaultContract))]
        [OperationContract(Name = "GetCredentials")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Core implementation.")]
        /// <summary>
        /// Return credentials with defined name
        /// </summary>
        /// <param name="credentialName">name of credentials we are looking for</param>
        /// <returns>Your credentials with defined name</returns>
        Models.SnmpCredentials GetCredentials(string credentialName);

        /// <summary>
        /// Under WCF's default operation formatting, parameter names become message part names.
        /// Renaming crendentials, or any other parameter in this contract, can break clients
        /// compiled against the current names.
        /// </summary>
        [FaultContract(typeof(CoreFaultContract))]
        [OperationContract(Name = "InsertCredentials")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Core implementation.")]
        void InsertCredentials(Models.SnmpCredentials crendentials);

        /// <summary>
        /// Insert and Update take the same parameter type and no separate key argument, so whatever
        /// identifies the record has to travel inside the SnmpCredentials object.
        /// </summary>
        [FaultContract(typeof(CoreFaultContract))]
        [OperationContract(Name = "UpdateCredentials")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Core implementation.")]
        void UpdateCredentials(Models.SnmpCredentials credentials);
        #endregion

        #region methods for calculating NetObject references
        /// <summary>
        /// Updates a Node in the Orion_NPM database.
        /// </summary>
        [FaultContract(typeof(CoreFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Core implementation.")]
        [OperationContract(Name = "UpdateNode")]
        void UpdateNode(Models.Node node);
        #endregion

        #region Custom Poller

        /// <summary>
        /// By their signatures, this operation and GetCustomPollerParserId convert in opposite
        /// directions between a parser id and a parser name, both passed as strings. From here on,
        /// every operation declares NPMFaultContract instead of CoreFaultContract.
        /// </summary>
        [OperationContract(Name = "GetCustomPollerParserName")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        string GetCustomPollerParserName(string customPollerParserID);


        /// <summary>
        /// Takes a node id and an interface id in one call. The PascalCase names NodeId and
        /// InterfaceId are message part names, so they must keep that casing for existing clients.
        /// </summary>
        [OperationContract(Name = "GetCurrentCustomPollersAssigned")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetCurrentCustomPollersAssigned(int NodeId, int InterfaceId);

        /// <summary>
        /// Across this contract, custom pollers are keyed by Guid, while nodes, interfaces, views
        /// and resources are keyed by int.
        /// </summary>
        [OperationContract(Name = "GetAssignmentsByCustomPollerID")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollerAssignments GetAssignmentsByCustomPollerID(Guid customPollerID);

        [OperationContract(Name = "GetCustomPollerParserId")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        string GetCustomPollerParserId(string parserName);

        /// <summary>
        /// The three UDP resource calls share one shape, a view id in and a WebResources collection
        /// out, and differ only in which operation is called: tabular, chart or gauge.
        /// </summary>
        [OperationContract(Name = "GetUDPTabularResources")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        WebResources GetUDPTabularResources(int viewID);

        [OperationContract(Name = "GetUDPChartResources")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        WebResources GetUDPChartResources(int viewID);

        [OperationContract(Name = "GetUDPGaugeResources")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        WebResources GetUDPGaugeResources(int viewID);

        [OperationContract(Name = "GetCustomPollerEnums")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollerEnums GetCustomPollerEnums(Guid customPollerId);

        [OperationContract(Name = "GetCustomPollerGroups")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<string> GetCustomPollerGroups();

        /// <summary>
        /// Returns a string even though every other call addresses custom pollers by Guid. If the
        /// string holds a poller id, it must be parsed into a Guid before it is passed to calls
        /// such as DeleteResourcesRelatedToPoller.
        /// </summary>
        [OperationContract(Name = "GetPollerIDFromProperties")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        string GetPollerIDFromProperties(int resourceID);

        [OperationContract(Name = "DeleteResourcesRelatedToPoller")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void DeleteResourcesRelatedToPoller(Guid customPollerID);

        /// <summary>
        /// The qualifier Orion.Core.Common.Models resolves through the enclosing ValteMex namespace
        /// to the Core model. It is needed because this assembly's Models namespace is also
        /// imported, and the interface calls below mix both Interface types.
        /// </summary>
        [OperationContract(Name = "GetAllInterfaces")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        Orion.Core.Common.Models.Interfaces GetAllInterfaces();

        [OperationContract(Name = "GetSortedInterfaceIDs")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        List<int> GetSortedInterfaceIDs(int nodeID);

        [OperationContract(Name = "GetNodeInterfaces")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        Orion.Core.Common.Models.Interfaces GetNodeInterfaces(int nodeID);

        [OperationContract(Name = "GetNodeInterfacesBySubType")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        Orion.Core.Common.Models.Interfaces GetNodeInterfacesBySubType(int nodeID, int interfaceSubType);

        /// <summary>
        /// GetAllCustomPollers takes no arguments, while GetAllCustomPollersSorted below adds a
        /// sort direction and a net object prefix.
        /// </summary>
        [OperationContract(Name = "GetAllCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetAllCustomPollers();

        /// <summary>
        /// Both arguments are free strings with no enum to constrain them, so the accepted values
        /// are whatever the implementation recognises.
        /// </summary>
        [OperationContract(Name = "GetAllCustomPollersSorted")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetAllCustomPollersSorted(string sortDirection, string netObjectPrefix);

        [OperationContract(Name = "GetTimeMultiplier")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        double GetTimeMultiplier(Guid customPollerID);

        /// <summary>
        /// The CustomPollers getters from here to GetSummaryTabularCustomPollers differ only in
        /// scope: an interface id, a node id, a node id for the NodeInterface forms, or nothing for
        /// Summary. The Counter forms repeat all four scopes, but the Tabular forms have no
        /// NodeInterface variant.
        /// </summary>
        [OperationContract(Name = "GetInterfaceCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetInterfaceCustomPollers(int interfaceId);

        [OperationContract(Name = "GetNodeCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetNodeCustomPollers(int nodeId);

        /// <summary>
        /// Although the name mentions interfaces, this takes a node id, not an interface id.
        /// </summary>
        [OperationContract(Name = "GetNodeInterfaceCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetNodeInterfaceCustomPollers(int nodeId);

        [OperationContract(Name = "GetSummaryCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetSummaryCustomPollers();

        [OperationContract(Name = "GetInterfaceCounterCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetInterfaceCounterCustomPollers(int interfaceId);

        [OperationContract(Name = "GetNodeCounterCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetNodeCounterCustomPollers(int nodeId);

        /// <summary>
        /// Like GetNodeInterfaceCustomPollers, this takes a node id even though its name mentions
        /// interfaces.
        /// </summary>
        [OperationContract(Name = "GetNodeInterfaceCounterCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetNodeInterfaceCounterCustomPollers(int nodeId);

        [OperationContract(Name = "GetSummaryCounterCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetSummaryCounterCustomPollers();

        [OperationContract(Name = "GetInterfaceTabularCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetInterfaceTabularCustomPollers(int interfaceId);

        [OperationContract(Name = "GetNodeTabularCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetNodeTabularCustomPollers(int nodeId);

        [OperationContract(Name = "GetSummaryTabularCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollers GetSummaryTabularCustomPollers();

        [OperationContract(Name = "GetSortedCustomPollerIDs")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<Guid> GetSortedCustomPollerIDs();

        /// <summary>
        /// Changes one flag on a poller found by its Guid without sending the whole object, unlike
        /// UpdateCustomPoller, which takes a complete CustomPoller.
        /// </summary>
        [OperationContract(Name = "UpdateCustomPollerEnabledField")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void UpdateCustomPollerEnabledField(Guid customPollerID, bool enabled);


        /// <summary>
        /// The wire Name GetCustomPollerAssignments differs from the C# name
        /// GetAllCustomPollerAssignments. Clients generated from metadata see only the wire name,
        /// so renaming the method leaves the wire contract unchanged, but changing Name breaks
        /// those clients.
        /// </summary>
        [OperationContract(Name = "GetCustomPollerAssignments")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollerAssignments GetAllCustomPollerAssignments();

        /// <summary>
        /// The wire Name is the singular GetCustomPollerHistoryStatistic, while the method name is
        /// plural; GetCustomPollerStatistic below follows the same pattern.
        /// </summary>
        [OperationContract(Name = "GetCustomPollerHistoryStatistic")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<CustomPollerStatistic> GetCustomPollerHistoryStatistics(Guid customPollerID);

        /// <summary>
        /// Takes the poller Guid, a node id, an interface id and a numberOfElements count.
        /// IsAssigned below takes the same first three arguments.
        /// </summary>
        [OperationContract(Name = "GetCustomPollerStatistic")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<CustomPollerStatistic> GetCustomPollerStatistics(Guid customPollerID, int nodeID, int interfaceID, int numberOfElements);

        [OperationContract(Name = "IsAssigned")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        bool IsAssigned(Guid customPollerID, int nodeID, int interfaceID);

        /// <summary>
        /// This call and GetCustomPollerAssignmentsForNodeOnly have identical signatures and differ
        /// only in wire name. The difference in which assignments each one returns lies entirely in
        /// the service that implements them.
        /// </summary>
        [OperationContract(Name = "GetCustomPollerAssignmentsForNode")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollerAssignments GetCustomPollerAssignmentsForNode(int nodeId);

        [OperationContract(Name = "GetCustomPollerAssignmentsForNodeOnly")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollerAssignments GetCustomPollerAssignmentsForNodeOnly(int nodeId);

        [OperationContract(Name = "GetCustomPollerAssignmentsForInterface")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollerAssignments GetCustomPollerAssignmentsForInterface(int interfaceId);

        /// <summary>
        /// The returned Guid has the type used to address custom pollers everywhere else in the
        /// contract.
        /// </summary>
        [OperationContract(Name = "CreateCustomPoller")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        Guid CreateCustomPoller(CustomPoller poller);

        [OperationContract(Name = "UpdateCustomPoller")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void UpdateCustomPoller(CustomPoller customPoller);

        [OperationContract(Name = "DeleteCustomPoller")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void DeleteCustomPoller(Guid customPollerId);

        /// <summary>
        /// Despite its name, this takes a custom poller id, the same argument DeleteCustomPoller
        /// takes. Removing assignments by their own ids goes through UnassignCustomPollers, whose
        /// list is named customPollerAssignmentIds.
        /// </summary>
        [OperationContract(Name = "DeleteCustomPollerAssignment")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void DeleteCustomPollerAssignment(Guid customPollerId);

        /// <summary>
        /// The node ids and poller ids arrive as two separate lists, not as pairs, so nothing in
        /// the signature ties the i-th node to the i-th poller; the assignments created come back
        /// as a CustomPollerAssignments collection.
        /// </summary>
        [OperationContract(Name = "AssignCustomPollersToNodes")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollerAssignments AssignCustomPollersToNodes(List<int> nodeIds, List<Guid> customPollerIds);

        [OperationContract(Name = "AssignCustomPollersToInterfaces")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPollerAssignments AssignCustomPollersToInterfaces(List<int> interfaceIds, List<Guid> customPollerIds);

        [OperationContract(Name = "UnassignCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void UnassignCustomPollers(List<Guid> customPollerAssignmentIds);

        [OperationContract(Name = "GetCustomPoller")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        CustomPoller GetCustomPoller(Guid customPollerID);

        /// <summary>
        /// Returns an untyped DataTable, so callers read columns by name. sortOrder is a free
        /// string. The limitationIDs list appears again on the summary status, status resource,
        /// tabular and VSAN table calls.
        /// </summary>
        [OperationContract(Name = "GetCustomPollerTopXXResourceData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetCustomPollerTopXXResourceData(int maxRecords, CustomPoller customPoller, string sortOrder, List<int> limitationIDs);

        [OperationContract(Name = "GetCustomPollerSummaryStatusResourceData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetCustomPollerSummaryStatusResourceData(CustomPoller customPoller, List<int> limitationIDs);

        /// <summary>
        /// The nine chart-data calls share one parameter layout: poller Guid, begin and end
        /// DateTime, an int interval, a limitation string, then an interface or node id for the
        /// scoped forms, and rowID last. Summary forms drop the id. Note that limitation here is a
        /// single string, whereas the DataTable calls take a List&lt;int&gt; of limitation ids.
        /// </summary>
        [OperationContract(Name = "GetCustomPollerInterfaceChartData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataSet GetCustomPollerInterfaceChartData(Guid customPoller, DateTime dateBegin, DateTime dateEnd, int interval, string limitation, int interfaceId, string rowID);

        [OperationContract(Name = "GetCustomPollerNodeChartData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataSet GetCustomPollerNodeChartData(Guid customPoller, DateTime dateBegin, DateTime dateEnd, int interval, string limitation, int nodeId, string rowID);

        [OperationContract(Name = "GetCustomPollerSummaryChartData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataSet GetCustomPollerSummaryChartData(Guid customPoller, DateTime dateBegin, DateTime dateEnd, int interval, string limitation, string rowID);

        /// <summary>
        /// The Comparison forms take exactly the same parameters as the plain forms, so the
        /// operation that is called, not any argument, selects the kind of chart data.
        /// </summary>
        [OperationContract(Name = "GetCustomPollerInterfaceComparisonChartData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataSet GetCustomPollerInterfaceComparisonChartData(Guid customPoller, DateTime dateBegin, DateTime dateEnd, int interval, string limitation, int interfaceId, string rowID);

        [OperationContract(Name = "GetCustomPollerNodeComparisonChartData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataSet GetCustomPollerNodeComparisonChartData(Guid customPoller, DateTime dateBegin, DateTime dateEnd, int interval, string limitation, int nodeId, string rowID);

        [OperationContract(Name = "GetCustomPollerSummaryComparisonChartData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataSet GetCustomPollerSummaryComparisonChartData(Guid customPoller, DateTime dateBegin, DateTime dateEnd, int interval, string limitation, string rowID);

        /// <summary>
        /// The MinMaxAvg forms also repeat the plain layout, so switching a caller between the
        /// three chart kinds only changes which operation it calls.
        /// </summary>
        [OperationContract(Name = "GetCustomPollerInterfaceMinMaxAvgChartData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataSet GetCustomPollerInterfaceMinMaxAvgChartData(Guid customPoller, DateTime dateBegin, DateTime dateEnd, int interval, string limitation, int interfaceId, string rowID);

        [OperationContract(Name = "GetCustomPollerNodeMinMaxAvgChartData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataSet GetCustomPollerNodeMinMaxAvgChartData(Guid customPoller, DateTime dateBegin, DateTime dateEnd, int interval, string limitation, int nodeId, string rowID);

        [OperationContract(Name = "GetCustomPollerSummaryMinMaxAvgChartData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataSet GetCustomPollerSummaryMinMaxAvgChartData(Guid customPoller, DateTime dateBegin, DateTime dateEnd, int interval, string limitation, string rowID);

        /// <summary>
        /// The node and interface status calls take an id plus limitationIDs, whereas
        /// GetCustomPollerSummaryStatusResourceData takes a whole CustomPoller instead of an id.
        /// </summary>
        [OperationContract(Name = "GetNodeCustomPollerStatusResourceData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetNodeCustomPollerStatusResourceData(int nodeID, List<int> limitationIDs);

        [OperationContract(Name = "GetInterfaceCustomPollerStatusResourceData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetInterfaceCustomPollerStatusResourceData(int interfaceID, List<int> limitationIDs);

        /// <summary>
        /// The three rows-data calls return rows as plain strings and take the poller Guid in a
        /// parameter named guid; the scoped forms add an interface id or a node id.
        /// </summary>
        [OperationContract(Name = "GetInterfaceCustomPollerRowsData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<string> GetInterfaceCustomPollerRowsData(Guid guid, int interfaceId);

        [OperationContract(Name = "GetNodeCustomPollerRowsData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<string> GetNodeCustomPollerRowsData(Guid guid, int nodeId);

        [OperationContract(Name = "GetSummaryCustomPollerRowsData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<string> GetSummaryCustomPollerRowsData(Guid guid);

        /// <summary>
        /// Takes a whole CustomPollerAssignment rather than its id, so the caller must already hold
        /// one, for example from one of the assignment getters above.
        /// </summary>
        [OperationContract(Name = "GetLabelAndRowIDString")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        string GetLabelAndRowIDString(CustomPollerAssignment pollerAssignment, string rowId);

        [OperationContract(Name = "GetRowsByCustomPollerAssignment")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<string> GetRowsByCustomPollerAssignment(CustomPollerAssignment customPollerAssignment);

        /// <summary>
        /// Takes a CustomPollers collection plus a separate labelPollerID Guid and one node id, and
        /// returns everything as a single DataTable.
        /// </summary>
        [OperationContract(Name = "GetTabularCustomPollerData")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetTabularCustomPollerData(CustomPollers customPollers, Guid labelPollerID, int nodeId, List<int> limitationIDs);

        #endregion

        #region Interface
        /// <summary>
        /// The interface operations take parameters named with a leading underscore. Those names
        /// are message part names on the wire, so they have to stay as they are.
        /// </summary>
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        [OperationContract(Name = "DeleteInterface")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void DeleteInterface(int _interfaceId);

        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "UpdateInterface")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        void UpdateInterface(Orion.Core.Common.Models.Interface _interface);

        /// <summary>
        /// The unmanage window is passed as two DateTime values. DateTime is a value type and
        /// cannot be null, so a caller with no window still has to send some value for both.
        /// </summary>
        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "UpdateInterfaceWithCheck")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        void UpdateInterfaceWithCheck(Orion.Core.Common.Models.Interface _interface, DateTime nodeUnManageFrom, DateTime nodeUnManageUntil);

        /// <summary>
        /// The collection form takes only the interfaces and has no unmanage dates, unlike
        /// UpdateInterfaceWithCheck.
        /// </summary>
        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "UpdateInterfacesWithCheck")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        void UpdateInterfacesWithCheck(Orion.Core.Common.Models.Interfaces interfaces);

        /// <summary>
        /// Returns this assembly's Models.Interface, while GetNpmInterface returns the Core
        /// Interface type. The Obsolete text points to GetNpmInterface, which itself carries
        /// Obsolete pointing to the Interfaces package.
        /// </summary>
        [Obsolete("This method is obsolete, please use ValteMex.Orion.Core.Common.Models GetNpmInterface(int id).")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [OperationContract(Name = "GetInterface")]
        Models.Interface GetInterface(int interfaceID);

        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "GetNpmInterface")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        Orion.Core.Common.Models.Interface GetNpmInterface(int interfaceID);

        /// <summary>
        /// The wire Name GetInterfacePropertyTableByIds differs from the C# name
        /// GetInterfacesByIds. The ids are sent as an int array and come back as the Core
        /// Interfaces collection.
        /// </summary>
        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "GetInterfacePropertyTableByIds")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        Orion.Core.Common.Models.Interfaces GetInterfacesByIds(int[] ids);

        /// <summary>
        /// Sends a Core Interface object and receives a single int in return.
        /// </summary>
        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "CreateNewInterface")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        int CreateNewInterface(Orion.Core.Common.Models.Interface _interface);
        #endregion

        #region Methods for Oid and MIBs
        /// <summary>
        /// GetOid and GetChildOids each take one OID string. Of the two search calls, only the
        /// description search takes a second criterion for MIBs.
        /// </summary>
        [OperationContract(Name = "GetOid")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        Oid GetOid(string oidValue);

        [OperationContract(Name = "GetChildOids")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        Oids GetChildOids(string parentOid);

        [OperationContract(Name = "GetSearchingOidsByDescription")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        Oids GetSearchingOidsByDescription(string searchCriteria, string searchMIBsCriteria);

        [OperationContract(Name = "GetSearchingOidsByName")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        Oids GetSearchingOidsByName(string searchCriteria);
        #endregion

        #region Methods for getting icons

        /// <summary>
        /// GetIcon returns one MemoryStream for an OID string. GetIcons takes no argument and
        /// returns a map from strings to streams, so a caller that needs many icons can make one
        /// round trip instead of one call per OID.
        /// </summary>
        [OperationContract(Name = "GetIcon")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        MemoryStream GetIcon(String oid);

        [OperationContract(Name = "GetIcons")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        Dictionary<string, MemoryStream> GetIcons();
        #endregion

        #region Pollers

        /// <summary>
        /// The replacement, GetPollersForInterfaceEx, returns a sequence of PollerAssignment rather
        /// than a Pollers collection, so code that uses the old result as a Pollers object has to
        /// change when it switches.
        /// </summary>
        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "GetPollersForInterface")]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete since NPM 10.3.  Use method GetPollersForInterfaceEx from NPM BL instead")]
        Orion.Core.Common.Models.Pollers GetPollersForInterface(int interfaceId);

        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "GetPollersForInterfaceEx")]
        [NetDataContractFormat]
        IEnumerable<Orion.Core.Common.Models.PollerAssignment> GetPollersForInterfaceEx(int interfaceId);

        #endregion

        #region Methods for SNMP Querying

        /// <summary>
        /// Success comes back as the bool return value and the data as the out dictionary. In WCF
        /// an out parameter travels only in the reply message, so nothing is sent for it. If the
        /// call ends in an exception, the caller's out variable is left unassigned.
        /// </summary>
        [OperationContract(Name = "SNMPQuery")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        bool SNMPQuery(string netObject, string oid, string snmpGetType, out Dictionary<string, string> response);

        /// <summary>
        /// Returns a two-level map for a table OID on one net object; the signature fixes only that
        /// every key and value is a string.
        /// </summary>
        [OperationContract(Name = "GetColumns")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        Dictionary<string, Dictionary<string, string>> GetColumns(string tableOID, string netObject);

        #endregion

        #region Assign and Unassign CustomPollers
        /// <summary>
        /// Removes one poller from many nodes, the reverse shape of AssignCustomPollersToNodes,
        /// which takes lists on both sides. The interface variant below has the same layout.
        /// </summary>
        [OperationContract(Name = "RemoveCustomPollerAssignmentsFromNodes")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void RemoveCustomPollerAssignmentsFromNodes(List<int> nodeIdList, Guid customPollerId);

        [OperationContract(Name = "RemoveCustomPollerAssignmentsFromInterfaces")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void RemoveCustomPollerAssignmentsFromInterfaces(List<int> interfaceIdList, Guid customPollerId);
        #endregion

        #region Execute Commands
        /// <summary>
        /// The scope is a single engine id rather than a list of interfaces, and both arguments are
        /// plain ints.
        /// </summary>
        [OperationContract(Name = "BulkUpdateInterfacePollingInterval")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        void BulkUpdateInterfacePollingInterval(int pollInterval, int engineId);

        /// <summary>
        /// Values come back typed as object, so callers have to cast each entry according to the
        /// property they asked for.
        /// </summary>
        [OperationContract(Name = "GetInterfaceCustomProperties")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        Dictionary<string, object> GetInterfaceCustomProperties(int interfaceId, ICollection<string> properties);

        /// <summary>
        /// Not marked Obsolete, unlike PollNow, although both take a net object id as a string.
        /// </summary>
        [OperationContract(Name = "NPMPollerForcePollNode")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void NPMPollerForcePollNode(string netObjectId);

        /// <summary>
        /// Unlike the void commands around it, this returns a string to the caller.
        /// </summary>
        [OperationContract(Name = "PollInterfaceNow")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        string PollInterfaceNow(string netObjectId);

        /// <summary>
        /// AdministrativelyShutDown and AdministrativelyEnable form a pair that takes the same
        /// string id. Both are void, so only a fault signals that the command failed.
        /// </summary>
        [OperationContract(Name = "AdministrativelyShutDown")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        void AdministrativelyShutDown(string netObjectId);

        [OperationContract(Name = "AdministrativelyEnable")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        void AdministrativelyEnable(string netObjectId);

        [OperationContract(Name = "EnergyWiseSetInterfacePowerLevel")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void EnergyWiseSetInterfacePowerLevel(string netObjectId, int level);

        /// <summary>
        /// The wire Name starts with a lowercase i while the C# method starts with an uppercase I.
        /// Operation names in SOAP actions are case-sensitive, so clients must use the lowercase
        /// form.
        /// </summary>
        [OperationContract(Name = "isMIBDatabaseAvailable")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        bool IsMIBDatabaseAvailable();

        #region Methods for creating and updating pollers and nodes
        /// <summary>
        /// This group takes the Core Node type, fully qualified, not the Models.Node that GetNode
        /// returns, so a value from GetNode cannot be passed here without converting it.
        /// </summary>
        [OperationContract(Name = "CreateNPMNodeCustomPollers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void CreateNPMNodeCustomPollers(ValteMex.Orion.Core.Common.Models.Node node);

        [OperationContract(Name = "RescheduleNPMNodeJob")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void RescheduleNPMNodeJob(ValteMex.Orion.Core.Common.Models.Node node);

        [OperationContract(Name = "UpdateNPMNode")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void UpdateNPMNode(ValteMex.Orion.Core.Common.Models.Node node);

        /// <summary>
        /// DeleteNPMNode takes a whole Core Node, while DeleteNPMNodes below takes only an int
        /// array of node ids.
        /// </summary>
        [OperationContract(Name = "DeleteNPMNode")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void DeleteNPMNode(ValteMex.Orion.Core.Common.Models.Node node);

        [OperationContract(Name = "DeleteNPMNodes")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void DeleteNPMNodes(int[] nodeIds);

        [OperationContract(Name = "IsWLPollingEnabled")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        bool IsWLPollingEnabled(int nodeID);

        [OperationContract(Name = "IsEWPollingEnabled")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        bool IsEWPollingEnabled(int nodeID);
        #endregion
        #endregion
        #region Get context attached licensing info

        /// <summary>
        /// Gets the number of licensed nodes for the given credentials.
        /// This number may be different from the total number of licensed nodes.
        /// </summary>
        [OperationContract(Name = "GetLicenseCount")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete and will go away post 9.6.  Use method from Core BL instead")]
        int GetLicenseCount();

        /// <summary>
        /// Gets the number of licensed interfaces for the given credentials.
        /// </summary>
        [OperationContract(Name = "GetLicensedInterfaceCount")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        [Obsolete("This method is obsolete, please use Interfaces package BL proxy.")]
        int GetLicensedInterfaceCount();

        /// <summary>
        /// Gets the number of licensed interfaces for the given credentials.
        /// </summary>
        [OperationContract(Name = "GetLicensedInterfacesCount")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        int GetLicensedInterfacesCount();

        #endregion

        #region NPMPoller

        /// <summary>
        /// The lookup key is a pair of node id and NPMTechnology value, not the node id alone.
        /// </summary>
        [OperationContract(Name = "GetNPMPoller")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        NPMPoller GetNPMPoller(int nodeId, NPMTechnology technology);

        /// <summary>
        /// The wire Name is spelled InesrtUpdateNPMPoller while the method is
        /// InsertUpdateNPMPoller. Clients and SOAP actions use the wire spelling, so changing it
        /// would break them.
        /// </summary>
        [OperationContract(Name = "InesrtUpdateNPMPoller")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void InsertUpdateNPMPoller(NPMPoller poller);

        /// <summary>
        /// The wire Name is InsertPoller. params only affects C# call sites:
        /// InsertUpdatePoller(type, 5, p1, p2) passes a two-element array, and a call with no
        /// poller types passes an empty array. On the wire it is just an array.
        /// </summary>
        [OperationContract(Name = "InsertPoller")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void InsertUpdatePoller(string netObjectType, int netObjectID, params string[] pollerTypes);

        #endregion 

        #region VSANs
        /// <summary>
        /// Gets all VSANS from NPM_VSAN...
        /// </summary>
        [OperationContract(Name = "GetAllVSANs")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<VSAN> GetAllVSANs();

        /// <summary>
        /// Get all VSANs for a specific node...
        /// </summary>
        [OperationContract(Name = "GetVSANs")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        List<VSAN> GetVSANs(int nodeID);

        /// <summary>
        /// Get all data for a single VSAN...
        /// </summary>
        [OperationContract(Name = "GetVSAN")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        VSAN GetVSAN(int vsanID);

        /// <summary>
        /// Get all the members and information for a specific vsan...
        /// </summary>
        [OperationContract(Name = "GetVSANMembers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetVSANMembers(int vsanID, List<int> limitationIDs);

        /// <summary>
        /// Takes a maxRecords cap along with the date range, whereas the summary-table call below
        /// takes the same range with no cap.
        /// </summary>
        [OperationContract(Name = "GetVSANEvents")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetVSANEvents(int netObjectID, int maxRecords, DateTime fromDate, DateTime toDate, List<int> limitationIDs);

        [OperationContract(Name = "GetVSANEventsSummaryTable")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetVSANEventsSummaryTable(int netObjectID, DateTime fromDate, DateTime toDate, List<int> limitationIDs);

        /// <summary>
        /// Unlike the other VSAN table calls, this takes no limitationIDs. Instead it takes a flag
        /// that controls whether acknowledged alerts are included.
        /// </summary>
        [OperationContract(Name = "GetActiveVSANAlertsTable")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetActiveVSANAlertsTable(int VSANID, bool showAcknowledgedAlerts);
        #endregion

        #region UCS

        #region managers

        /// <summary>
        /// WCF needs unique operation names within a contract, so the two GetUCSManager overloads
        /// go out under the Names GetUCSManager and GetUCSManagerAdvanced; in C# they are told
        /// apart by argument count.
        /// </summary>
        [OperationContract(Name = "GetUCSManager")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        UCSManager GetUCSManager(int nodeID);

        [OperationContract(Name = "GetUCSManagerAdvanced")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        UCSManager GetUCSManager(int nodeID, bool getSensitiveData);

        [OperationContract(Name = "CreateUCSManager")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        bool CreateUCSManager(UCSManager newManager);
        #endregion

        #region blades, chassis, chassis blades
        /// <summary>
        /// UCS hardware objects and their parents are keyed by long, while host nodes are keyed by
        /// int.
        /// </summary>
        [OperationContract(Name = "GetUCSBlades")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        IList<UCSBlade> GetUCSBlades(long parentID);

        [OperationContract(Name = "GetUCSChassisOfParent")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        IList<UCSChassis> GetUCSChassisOfParent(long parentID);

        /// <summary>
        /// Returns an untyped DataTable, unlike the other chassis calls, which return UCSChassis
        /// objects.
        /// </summary>
        [OperationContract(Name = "GetUCSChassisNetObjectInfo")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DataTable GetUCSChassisNetObjectInfo(long chassisID);

        [OperationContract(Name = "GetUCSChassis")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        UCSChassis GetUCSChassis(long objectID);

        [OperationContract(Name = "GetAllUCSChassis")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        IList<UCSChassis> GetAllUCSChassis();
        #endregion

        #region events
        /// <summary>
        /// GetUCSEvents(int) and GetUCSEvents(int, string) go out under the distinct Names
        /// GetUCSEvents and GetUCSEventsDn. GetLastXXUCSEvents adds a count to the same host node
        /// id.
        /// </summary>
        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "GetUCSEvents")]
        [NetDataContractFormat]
        IList<UCSEvent> GetUCSEvents(int hostNodeID);

        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "GetLastXXUCSEvents")]
        [NetDataContractFormat]
        IList<UCSEvent> GetLastXXUCSEvents(int hostNodeID, int lastXXEvents);

        [FaultContract(typeof(NPMFaultContract))]
        [OperationContract(Name = "GetUCSEventsDn")]
        [NetDataContractFormat]
        IList<UCSEvent> GetUCSEvents(int hostNodeID, string relatedDn);
        #endregion

        #region fabrics
        /// <summary>
        /// GetUCSFabric is overloaded on int nodeID and long objectID. GetUCSFabric(7) binds to the
        /// nodeID overload, while GetUCSFabric(7L) or a long variable binds to objectID, so the
        /// argument's type chooses the operation.
        /// </summary>
        [OperationContract(Name = "GetUCSFabric")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        UCSFabric GetUCSFabric(int nodeID);

        [OperationContract(Name = "GetUCSFabricByObjectID")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        UCSFabric GetUCSFabric(long objectID);

        [OperationContract(Name = "GetUCSFabrics")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        IList<UCSFabric> GetUCSFabrics(int hostNodeID);
        #endregion

        #region fans
        /// <summary>
        /// Fans and power supplies take a parent id together with a UcsParentType, so the same long
        /// id is read according to the kind of parent given.
        /// </summary>
        [OperationContract(Name = "GetUCSFans")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        IList<UCSFan> GetUCSFans(long parentID, UcsParentType parentType);

        [OperationContract(Name = "GetUCSPsus")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        IList<UCSPsu> GetUCSPsus(long parentID, UcsParentType parentType);
        #endregion

        #region misc
        [OperationContract(Name = "UpdateUcsJobWatcher")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void UpdateUcsJobWatcher();

        /// <summary>
        /// Takes a count of nodes, not a node id, so the returned int depends only on how many
        /// nodes are involved.
        /// </summary>
        [OperationContract(Name = "GetUcsApiTimeout")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        int GetUcsApiTimeout(int nodeCount);

        [Obsolete("Use TestUcsConnectionEx")]
        [OperationContract(Name = "TestUcsConnection")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        bool TestUcsConnection(string nodeIpAddress, int portNumber, string userName, string password);

        /// <summary>
        /// Takes the same arguments as the Obsolete TestUcsConnection plus a trailing ssl flag.
        /// </summary>
        [OperationContract(Name = "TestUcsConnectionEx")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        bool TestUcsConnectionEx(string nodeIpAddress, int portNumber, string userName, string password, bool ssl);

        [OperationContract(Name = "UpdateScheduledJobWatchers")]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        void UpdateScheduledJobWatchers();
        #endregion
        #endregion

        #region Interface Discovery
        /// <summary>
        /// The three discovery operations set no Name, so WCF uses the method names as wire names.
        /// Unlike the operations above, renaming any of these methods changes the wire contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        Guid StartLiteDiscoveryOnNode(int nodeId, bool doFullDiscovery);

        /// <summary>
        /// Takes a Guid, the type StartLiteDiscoveryOnNode returns, and returns the discovered
        /// interfaces as an array.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DiscoveredLiteInterface[] GetLiteDiscoveryResults(Guid guid);

        /// <summary>
        /// Takes the node id again alongside the Guid, the interfaces chosen for import and an
        /// AddPollers value. It returns an array of the same DiscoveredLiteInterface type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(NPMFaultContract))]
        [NetDataContractFormat]
        DiscoveredLiteInterface[] ImportLiteDiscovery(int nodeId, Guid guid, DiscoveredLiteInterface[] ifacesToImport, AddPollers pollers);
        #endregion
        #endregion
    }
}
