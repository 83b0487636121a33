/*
 * Declares the WCF contract for maintaining SNMP credentials: adding, updating, deleting one or
 * many, reordering, and deriving a unique name from a template. Each operation has an explicit
 * wire name and a typed IpamFaultContract fault.
 */
using System;
using System.ServiceModel;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.ServiceModel;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = IpamNamespaces.Ipam)]
    public interface IIpamSnmpCredProxy
    {
        [OperationContract(Name = "SnmpCredAdd")]
        [FaultContract(typeof(IpamFaultContract))]
        int Add(SNMPCred cred);

        [OperationContract(Name = "SnmpCredUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(SNMPCred cred);

        [OperationContract(Name = "SnmpCredDelete")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Delete(int CredId);

        [OperationContract(Name = "SnmpCredDeleteMany")]
        [FaultContract(typeof(IpamFaultContract))]
        bool DeleteMany(int[] ids);

        /// <summary>
        /// Resequence takes the ids to move and a direction flag, moveUp, rather than target
        /// positions.
        /// </summary>
        [OperationContract(Name = "SnmpCredResequence")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Resequence(int[] ids, bool moveUp);

        [OperationContract(Name = "SnmpCredUniqueName")]
        [FaultContract(typeof(IpamFaultContract))]
        String UniqueName(String template);
    }
}
