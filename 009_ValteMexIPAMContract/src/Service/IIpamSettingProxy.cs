/*
 * Declares the WCF contract for updating settings, either one at a time with a bool result or as
 * an array with no result, both reporting failures as typed IpamFaultContract faults.
 */
using System.ServiceModel;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.ServiceModel;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = IpamNamespaces.Ipam)]
    public interface IIpamSettingProxy
    {
        [OperationContract(Name = "SettingUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(Setting setting);

        [OperationContract(Name = "SettingUpdateMany")]
        [FaultContract(typeof(IpamFaultContract))]
        void UpdateMany(Setting[] settings);
    }
}
