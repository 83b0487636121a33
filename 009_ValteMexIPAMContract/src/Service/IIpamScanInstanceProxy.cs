/*
 * Declares a one-operation WCF contract that cancels the scan instance for a given subnet id and
 * reports failures as a typed IpamFaultContract fault.
 */
using System.ServiceModel;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.ServiceModel;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = IpamNamespaces.Ipam)]
    public interface IIpamScanInstanceProxy
    {
        [OperationContract(Name = "ScanInstanceCancel")]
        [FaultContract(typeof(IpamFaultContract))]
        void Cancel(int SubnetId);
    }
}
