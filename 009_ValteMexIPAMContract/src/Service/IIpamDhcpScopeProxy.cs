/*
 * WCF contract for DHCP scopes: acknowledge all, bulk delete, finalize, update a scope, and insert
 * or update its scope data. The wire names carry a DhcpScope prefix so they don't clash inside the
 * merged business layer contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    public interface IIpamDhcpScopeProxy
    {
        [OperationContract(Name = "DhcpScopeAckAll")]
        [FaultContract(typeof(IpamFaultContract))]
        void AckAll();

        /// <summary>
        /// Takes two separate id lists, scope group ids and subnet group ids, so one call can name
        /// both kinds.
        /// </summary>
        [OperationContract(Name = "DhcpScopeDeleteMany")]
        [FaultContract(typeof(IpamFaultContract))]
        bool DeleteMany(IList<int> scopeGroupIDs, IList<int> subnetGroupIDs);

        [OperationContract(Name = "DhcpScopeFinalize")]
        [FaultContract(typeof(IpamFaultContract))]
        void Finalize(Int32 ScopeId, Boolean createIPs);

        [OperationContract(Name = "DhcpScopeUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(DhcpScope scope);

        /// <summary>
        /// Insert returns an int and the update below returns a bool; both take the scope, its data
        /// and an emptySubnet flag.
        /// </summary>
        [OperationContract(Name = "DhcpScopeInsertScopeData")]
        [FaultContract(typeof(IpamFaultContract))]
        int InsertScopeData(DhcpScope scope, DhcpScopeData scopeData, Boolean emptySubnet);

        [OperationContract(Name = "DhcpScopeUpdateScopeData")]
        [FaultContract(typeof(IpamFaultContract))]
        bool UpdateScopeData(DhcpScope scope, DhcpScopeData scopeData, Boolean emptySubnet);
    }
}
