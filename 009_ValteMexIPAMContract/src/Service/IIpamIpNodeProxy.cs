/*
 * Declares the WCF contract for changing IP node records, either singly or in bulk within one
 * subnet, and for moving orphans. Bulk calls name their targets in one of three forms: a range
 * string, a list of IpRange values, or an array of ids or ordinals. Each form has its own
 * explicitly named operation, and every operation can fail with a typed IpamFaultContract fault.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.ServiceModel;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = IpamNamespaces.Ipam)]
    public interface IIpamIpNodeProxy
    {
        [OperationContract(Name = "IpNodeAdd")]
        [FaultContract(typeof(IpamFaultContract))]
        int Add(IPNode node);

        [OperationContract(Name = "IpNodeUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(IPNode node);

        /// <summary>
        /// AddMany and the other void operations are still request-reply and declare a fault
        /// contract, so a failure reaches the caller as a typed fault even though no result is
        /// returned.
        /// </summary>
        [OperationContract(Name = "IpNodeAddMany")]
        [FaultContract(typeof(IpamFaultContract))]
        void AddMany(int subnetId, string rangestring, bool disableChangeLogging);

        /// <summary>
        /// UpdateMany and UpdateManyById return long, while the status variants return bool. The
        /// ById forms select targets by id arrays instead of ranges.
        /// </summary>
        [OperationContract(Name = "IpNodeUpdateMany")]
        [FaultContract(typeof(IpamFaultContract))]
        long UpdateMany(int subnetId, IPNode changedTemplate, List<IpRange> ranges);
        
        [OperationContract(Name = "IpNodeUpdateManyStatus")]
        [FaultContract(typeof(IpamFaultContract))]
        bool UpdateManyStatus(int subnetId, String rangestring, IPNodeStatus setvalue);

        [OperationContract(Name = "IpNodeUpdateManyById")]
        [FaultContract(typeof(IpamFaultContract))]
        long UpdateManyById(int subnetId, IPNode changedTemplate, int[] ids);

        [OperationContract(Name = "IpNodeUpdateManyStatusById")]
        [FaultContract(typeof(IpamFaultContract))]
        bool UpdateManyStatusById(int subnetId, int[] ids, IPNodeStatus setvalue);

        [OperationContract(Name = "IpNodeDeleteMany")]
        [FaultContract(typeof(IpamFaultContract))]
        void DeleteMany(int subnetid, int[] ipordinals);

        [OperationContract(Name = "IpNodeDeleteManyById")]
        [FaultContract(typeof(IpamFaultContract))]
        void DeleteManyById(int subnetid, int[] ids);

        [OperationContract(Name = "IpNodeMoveOrphans")]
        [FaultContract(typeof(IpamFaultContract))]
        bool MoveOrphans();
    }
}
