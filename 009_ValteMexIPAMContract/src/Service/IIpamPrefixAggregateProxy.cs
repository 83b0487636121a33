/*
 * Declares the WCF contract for adding, updating and deleting prefix aggregates, either singly or
 * by an array of ids, with typed IpamFaultContract faults.
 */
using System.ServiceModel;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.BusinessObjects.Credentials;
using ValteMex.IPAM.Contract.ServiceModel;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = IpamNamespaces.Ipam)]
    [ServiceKnownType(typeof(WindowsCredential))]
    [ServiceKnownType(typeof(CLICredential))]
    public interface IIpamPrefixAggregateProxy
    {
        [OperationContract(Name = "PrefixAggregateAdd")]
        [FaultContract(typeof(IpamFaultContract))]
        int Add(PrefixAggregate prefixAggregate);

        [OperationContract(Name = "PrefixAggregateUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(PrefixAggregate prefixAggregate);

        [OperationContract(Name = "PrefixAggregateDelete")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Delete(int prefixAggregate);

        [OperationContract(Name = "PrefixAggregateDeleteMany")]
        [FaultContract(typeof(IpamFaultContract))]
        bool DeleteMany(int[] ids);
    }
}
