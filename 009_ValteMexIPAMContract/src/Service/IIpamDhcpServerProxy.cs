/*
 * WCF contract for DHCP servers. It covers record management (add, update, delete, bulk delete,
 * delete including subnets), scans, credential tests, and changes sent to a server's scopes,
 * exclusions, reservations and options. Every operation that takes a Guid returns void, so its
 * outcome is not in the reply and only a fault signals failure. CLICredential and
 * WindowsCredential are known types because TestCredential accepts the ICredentials interface.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.BusinessObjects.Credentials;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    [ServiceKnownType(typeof(CLICredential))]
    [ServiceKnownType(typeof(WindowsCredential))]
    public interface IIpamDhcpServerProxy
    {
        [OperationContract(Name = "DhcpServerAdd")]
        [FaultContract(typeof(IpamFaultContract))]
        int Add(DhcpServer server);

        [OperationContract(Name = "DhcpServerDelete")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Delete(Int32 ServerId);

        /// <summary>
        /// Takes server group ids and subnet group ids as two lists, while Delete and DeleteMany
        /// take server ids only.
        /// </summary>
        [OperationContract(Name = "DhcpServerDeleteIncludingSubnets")]
        [FaultContract(typeof(IpamFaultContract))]
        bool DeleteIncludingSubnets(List<Int32> serverGroupIDs, List<int> subnetGroupIDs);

        [OperationContract(Name = "DhcpServerDeleteMany")]
        [FaultContract(typeof(IpamFaultContract))]
        bool DeleteMany(Int32[] ids);

        [OperationContract(Name = "DhcpServerScan")]
        [FaultContract(typeof(IpamFaultContract))]
        void Scan(Guid WebId, Int32 ServerId);

        /// <summary>
        /// There are two TestCredential overloads. This one names a stored credential by id and
        /// server type, and the next sends a raw ICredentials. Their wire names,
        /// DhcpServerTestCredentials and DhcpServerTestRawCredentials, keep them apart.
        /// </summary>
        [OperationContract(Name = "DhcpServerTestCredentials")]
        [FaultContract(typeof(IpamFaultContract))]
        void TestCredential(Guid WebId, Int32 NodeId, DhcpServerType serverType, Int32 credId);

        [OperationContract(Name = "DhcpServerTestRawCredentials")]
        [FaultContract(typeof(IpamFaultContract))]
        void TestCredential(Guid WebId, Int32 NodeId, ValteMex.IPAM.BusinessObjects.Credentials.ICredentials Credentials);

        [OperationContract(Name = "DhcpServerUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(DhcpServer server);

        [OperationContract(Name = "DhcpServerInUseCredentials")]
        [FaultContract(typeof(IpamFaultContract))]
        Int32[] InUseCredentials(Int32[] credIds);

        /// <summary>
        /// Scope changes send DhcpScopeData to the server given by dhcpServerId. DeleteScope takes
        /// a list, so several scopes can be removed in one call.
        /// </summary>
        [OperationContract(Name = "CreateScope")]
        [FaultContract(typeof(IpamFaultContract))]
        void CreateScope(Guid webId, Int32 dhcpServerId, DhcpScopeData scopeData);

        [OperationContract(Name = "UpdateScope")]
        [FaultContract(typeof(IpamFaultContract))]
        void UpdateScope(Guid webId, Int32 dhcpServerId, DhcpScopeData scopeData);

        [OperationContract(Name = "DeleteScope")]
        [FaultContract(typeof(IpamFaultContract))]
        void DeleteScope(Guid webId, Int32 dhcpServerId, List<DhcpScopeData> scopeData);

        /// <summary>
        /// Exclusion calls find the scope by its IPAddress, not by scope id, and pass the excluded
        /// addresses as an IpRange.
        /// </summary>
        [OperationContract(Name = "CreateExclusion")]
        [FaultContract(typeof(IpamFaultContract))]
        void CreateExclusion(Guid webId, Int32 dhcpServerId, IPAddress scopeIpAddress, IpRange exclusionRange);

        [OperationContract(Name = "DeleteExclusion")]
        [FaultContract(typeof(IpamFaultContract))]
        void DeleteExclusion(Guid webId, Int32 dhcpServerId, IPAddress scopeIpAddress, IpRange exclusionRange);

        /// <summary>
        /// Reservation calls send a batch of ReservationData with a single DhcpReservationType for
        /// the whole list.
        /// </summary>
        [OperationContract(Name = "CreateReservation")]
        [FaultContract(typeof(IpamFaultContract))]
        void CreateReservation(Guid webId, Int32 dhcpServerId, List<ReservationData> items, DhcpReservationType type);

        [OperationContract(Name = "RemoveReservation")]
        [FaultContract(typeof(IpamFaultContract))]
        void RemoveReservation(Guid webId, Int32 dhcpServerId, List<ReservationData> items, DhcpReservationType type);

        /// <summary>
        /// SetDhcpOptions and ClearDhcpOptions have the same parameters: the scope's IPAddress and
        /// a DhcpOptionsValueBase.
        /// </summary>
        [OperationContract(Name = "SetDhcpOptions")]
        [FaultContract(typeof(IpamFaultContract))]
        void SetDhcpOptions(Guid webId, Int32 dhcpServerId, IPAddress scopeIpAddress, DhcpOptionsValueBase optionData);

        [OperationContract(Name = "ClearDhcpOptions")]
        [FaultContract(typeof(IpamFaultContract))]
        void ClearDhcpOptions(Guid webId, Int32 dhcpServerId, IPAddress scopeIpAddress, DhcpOptionsValueBase optionData);

        /// <summary>
        /// The wire name GetDhcpServersByIpNode differs from the C# name GetDhcpServersByIpNodes;
        /// clients bind to the wire name.
        /// </summary>
        [OperationContract(Name = "GetDhcpServersByIpNode")]
        [FaultContract(typeof(IpamFaultContract))]
        List<int> GetDhcpServersByIpNodes(int[] ipNodeIds);
    }
}
