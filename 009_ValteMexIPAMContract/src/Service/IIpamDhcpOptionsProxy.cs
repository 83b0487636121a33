/*
 * WCF contract with one operation that fetches DhcpOptions by an integer option id and reports
 * errors as IpamFaultContract faults.
 */
using System.ServiceModel;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    public interface IIpamDhcpOptionsProxy
    {
        [OperationContract(Name = "DhcpOptionsGet")]
        [FaultContract(typeof(IpamFaultContract))]
        DhcpOptions Get(int optionId);
    }
}
