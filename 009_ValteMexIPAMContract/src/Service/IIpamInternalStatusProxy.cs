/*
 * Declares a one-operation WCF contract that returns internal status as string key-value pairs and
 * reports failures as a typed IpamFaultContract fault.
 */
using System.Collections.Generic;
using System.ServiceModel;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.ServiceModel;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = IpamNamespaces.Ipam)]
    public interface IIpamInternalStatusProxy
    {
        [OperationContract(Name = "InternalStatusGetAll")]
        [FaultContract(typeof(IpamFaultContract))]
        Dictionary<string, string> GetAll();
    }
}
