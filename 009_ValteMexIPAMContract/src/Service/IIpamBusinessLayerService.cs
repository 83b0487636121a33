/*
 * Single WCF contract that merges seventeen proxy interfaces and adds TestConnection, so one
 * endpoint exposes all of their operations. Operations in one WCF contract must have unique names.
 * The explicit Name values provide this where C# names repeat, for example DhcpScopeDeleteMany and
 * DnsZoneDeleteMany for two methods that are both called DeleteMany. Adding an interface here
 * requires its wire names to be checked against all the others.
 */
using ValteMex.Orion.IpSla.Contracts;
using System.ServiceModel;
using ValteMex.IPAM.BusinessObjects;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    public interface IIpamBusinessLayerService : IIpamAttrDefineProxy,
                                                IIpamDhcpScopeProxy,
                                                IIpamInternalStatusProxy,
                                                IIpamDhcpServerProxy,
                                                IIpamGroupNodeProxy,
                                                IIpamIpNodeProxy,
                                                IIpamScanInstanceProxy,
                                                IIpamSnmpCredProxy,
                                                IIpamSettingProxy,
                                                IIpamCredentialProxy,
                                                IIpamNeighborScanProxy,
                                                IIpamPrefixAggregateProxy,
                                                IIpamGroupRoleProxy,
                                                IIpamDhcpOptionsProxy,
                                                IIpamDnsServerProxy,
                                                IIpamDnsZoneProxy,
                                                IIpamDnsRecordProxy
    {
        /// <summary>
        /// Takes nothing and returns nothing, so a call that completes without a fault only shows
        /// that the service answered.
        /// </summary>
        [FaultContract(typeof(IpamFaultContract))]
        [OperationContract]
        void TestConnection();
    }
}
