/*
 * WCF contract for group nodes. It covers add, update, move to a new parent, delete one, many or
 * in batches, lookups of children and parents, ranges, next IP, scans and bulk property edits.
 * Each operation declares IpamFaultContract faults and has a GroupNode-prefixed wire name, which
 * keeps names such as Add, Delete and Scan unique in the merged contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract.Service
{
	[ServiceContract(Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    public interface IIpamGroupNodeProxy
	{
		[OperationContract(Name = "GroupNodeAdd")]
        [FaultContract(typeof(IpamFaultContract))]
        int Add(GroupNode group, bool CreateEmpty);
		[OperationContract(Name = "GroupNodeChildren")]
        [FaultContract(typeof(IpamFaultContract))]
        int[] Children(int GroupId);
		[OperationContract(Name = "GroupNodeDelete")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Delete(int GroupId);
        /// <summary>
        /// Unlike Delete, this takes a blockSize and returns an Int32 rather than a bool.
        /// </summary>
        [OperationContract(Name = "GroupNodeDeleteBatchNodes")]
        [FaultContract(typeof(IpamFaultContract))]
        Int32 DeleteBatchNodes(Int32 groupId, Int32 blockSize);
		[OperationContract(Name = "GroupNodeDeleteMany")]
        [FaultContract(typeof(IpamFaultContract))]
        bool DeleteMany(Int32[] ids);
		[OperationContract(Name = "GroupNodeGetRanges")]
        [FaultContract(typeof(IpamFaultContract))]
        IPNodeRange[] GetRanges(int GroupId, bool AvailIsUnalloc);
		[OperationContract(Name = "GroupNodeMove")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Move(int GroupId, int ToParentId);
	    /// <summary>
	    /// NextIP returns the address as a string, not as an IPAddress.
	    /// </summary>
	    [OperationContract(Name="GroupNodeNextIP")]
        [FaultContract(typeof(IpamFaultContract))]
		string NextIP(int GroupId);
	    [OperationContract(Name="GroupNodeParents")]
        [FaultContract(typeof(IpamFaultContract))]
		int[] Parents(int GroupId);
        [OperationContract(Name="GroupNodeScan")]
        [FaultContract(typeof(IpamFaultContract))]
        void Scan(int[] SubnetIds);
        [OperationContract(Name = "GroupNodeUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(GroupNode group);
        /// <summary>
        /// Bulk edit: one call sends name/value pairs along with an id array. changedProperties
        /// carries object values and changedCustomProperties carries string values.
        /// </summary>
        [OperationContract(Name = "GroupNodeUpdateManyById")]
        [FaultContract(typeof(IpamFaultContract))]
        bool UpdateManyById(Int32[] ids, KeyValuePair<String, Object>[] changedProperties, KeyValuePair<String, String>[] changedCustomProperties);
	    [OperationContract(Name = "GroupNodeGlobalUpdateStatus")]
        [FaultContract(typeof(IpamFaultContract))]
        bool GlobalUpdateStatus();
	}
}
