/*
 * WCF contract for DNS zones: single and bulk delete, update, insert returning an int, listing
 * zones by node id, scanning and finalizing.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract.Service
{
	[ServiceContract(Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    public interface IIpamDnsZoneProxy 
    {
		[OperationContract(Name = "DnsZoneDelete")]
        [FaultContract(typeof(IpamFaultContract))] 
		bool Delete(int zoneId);

		[OperationContract(Name = "DnsZoneDeleteMany")]
        [FaultContract(typeof(IpamFaultContract))]
		bool DeleteMany(IList<int> zoneGroupIDs);

		[OperationContract(Name = "DnsZoneUpdate")]
        [FaultContract(typeof(IpamFaultContract))] 
		bool Update(DnsZone Zone);

		[OperationContract(Name = "DnsZoneInsert")]
        [FaultContract(typeof(IpamFaultContract))] 
		int InsertZone(DnsZone zone);

		[OperationContract(Name="DnsZoneGetAllByNodeId")]
        [FaultContract(typeof(IpamFaultContract))]
		List<DnsZone> GetAllByNodeId(int nodeId);

		/// <summary>
		/// Scan takes several group ids in one call as an int array.
		/// </summary>
		[OperationContract(Name="DnsZoneScan")]
        [FaultContract(typeof(IpamFaultContract))]
		void Scan(int[] groupId);

		/// <summary>
		/// The wire name DnsZoneFinalize separates this from DhcpScopeFinalize, which has the same
		/// C# name, inside the merged contract.
		/// </summary>
		[OperationContract(Name="DnsZoneFinalize")]
        [FaultContract(typeof(IpamFaultContract))]
		void Finalize(int Zoneid);

    }
}
