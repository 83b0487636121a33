/*
 * Declares the WCF contract for running a test neighbor scan against an address, with or without
 * explicit SNMP credentials.
 */
using System;
using System.ServiceModel;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.ServiceModel;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = IpamNamespaces.Ipam)]
    public interface IIpamNeighborScanProxy
    {
        [OperationContract(Name = "TestNeighborScan")]
        [FaultContract(typeof(IpamFaultContract))]
        void TestScan(Guid webId, string ipAddress);

        /// <summary>
        /// The two TestScan overloads need distinct Name values because WCF rejects a contract that
        /// has duplicate operation names.
        /// </summary>
        [OperationContract(Name = "TestNeighborScanCredentials")]
        [FaultContract(typeof(IpamFaultContract))]
        void TestScan(Guid webId, string ipAddress, SNMPCred credentials);
    }
}
