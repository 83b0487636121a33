/*
 * WCF contract for DNS servers: add, update, delete one or many, list all, scan, test credentials
 * and query scan status. TestCredentials takes both a credential id and a WindowsCredential
 * object. CLICredential and WindowsCredential are registered as known types for the serializer.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.BusinessObjects.Credentials;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    [ServiceKnownType(typeof(CLICredential))]
    [ServiceKnownType(typeof(WindowsCredential))]
    public interface IIpamDnsServerProxy
    {
        [OperationContract(Name = "DnsServerAdd")]
        [FaultContract(typeof(IpamFaultContract))]
        int Add(DnsServer server);

        [OperationContract(Name = "DnsServerDelete")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Delete(Int32 ServerId);

        [OperationContract(Name = "DnsServerDeleteMany")]
        [FaultContract(typeof(IpamFaultContract))]
        bool DeleteMany(Int32[] ids);

        /// <summary>
        /// Scan returns nothing. The two status operations below each take a group id and a
        /// nullable DateTime, so a caller can pass null when it has no lastUpdate value.
        /// </summary>
        [OperationContract(Name = "DnsServerScan")]
        [FaultContract(typeof(IpamFaultContract))]
        void Scan(Guid WebId, Int32 ServerId);

        [OperationContract(Name = "DnsServerUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(DnsServer server);

        [OperationContract(Name = "DnsServerGetAll")]
        [FaultContract(typeof(IpamFaultContract))]
        List<DnsServer> GetAll();

        /// <summary>
        /// The wire name TestCredentials has no DnsServer prefix, unlike the other operations here,
        /// and must stay unique within the merged business layer contract.
        /// </summary>
        [OperationContract(Name = "TestCredentials")]
        [FaultContract(typeof(IpamFaultContract))]
        void TestCredentials(Guid taskId, Int32 nodeId, DnsServerType dnsServerType, Int32 credentialId, WindowsCredential windowsCredential);

        [OperationContract(Name = "IsLastScanFinished")]
        [FaultContract(typeof(IpamFaultContract))]
        bool IsLastScanFinished(Int32 groupId, DateTime? lastUpdate);

        [OperationContract(Name = "GetLastScanErrorMessage")]
        [FaultContract(typeof(IpamFaultContract))]
        String GetLastScanErrorMessage(Int32 groupId, DateTime? lastUpdate);
    }
}
