/*
 * WCF contract for single DNS records: add returning an int, update and delete reporting success
 * as a bool, and fetch by record id.
 */
using System.ServiceModel;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    public interface IIpamDnsRecordProxy
    {
        [OperationContract(Name = "DnsRecordAdd")]
        [FaultContract(typeof(IpamFaultContract))]
        int Add(DnsRecord record);

        [OperationContract(Name = "DnsRecordDelete")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Delete(int DnsRecordId);

        [OperationContract(Name = "DnsRecordUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(DnsRecord record);

        /// <summary>
        /// GetDnsRecord has the same name in C# and on the wire, while the other three carry a
        /// DnsRecord prefix.
        /// </summary>
        [OperationContract(Name = "GetDnsRecord")]
        [FaultContract(typeof(IpamFaultContract))]
        DnsRecord GetDnsRecord(int DnsRecordId);
    }
}
