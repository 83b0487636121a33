/*
 * WCF contract for attribute definitions: add, update, delete one or many, resequence and two name
 * checks. Each operation declares IpamFaultContract as its fault and has an explicit wire name.
 * These names keep operations such as Delete and Update distinct once the interface is merged into
 * IIpamBusinessLayerService.
 */
using System;
using System.ServiceModel;
using ValteMex.IPAM.BusinessObjects;
using ValteMex.Orion.IpSla.Contracts;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = "http://ipam-contracts.example/2009/08/IPAM")]
    public interface IIpamAttrDefineProxy
    {
        [FaultContract(typeof(IpamFaultContract))]
        [OperationContract(Name = "AttrDefineProxyAdd")]
        int Add(AttrDefine attr);

        [FaultContract(typeof(IpamFaultContract))]
        [OperationContract(Name = "AttrDefineProxyDelete")]
        bool Delete(System.Int32 AttrId);

        [FaultContract(typeof(IpamFaultContract))]
        [OperationContract(Name = "AttrDefineProxyDeleteMany")]
        bool DeleteMany(Int32[] ids);

        [FaultContract(typeof(IpamFaultContract))]
        [OperationContract(Name = "AttrDefineProxyResequence")]
        bool Resequence(System.Int32[] ids, System.Boolean moveUp);

        [FaultContract(typeof(IpamFaultContract))]
        [OperationContract(Name = "AttrDefineProxyUniqueName")]
        string UniqueName(string template);

        [FaultContract(typeof(IpamFaultContract))]
        [OperationContract(Name = "AttrDefineProxyUpdate")]
        bool Update(AttrDefine attr);

        /// <summary>
        /// The wire name IsAttrNameInUse has no AttrDefineProxy prefix, unlike the others here;
        /// clients bind to this exact name.
        /// </summary>
        [FaultContract(typeof(IpamFaultContract))]
        [OperationContract(Name = "IsAttrNameInUse")]
        bool IsAttrNameInUse(string template, string checkOn);
    }
}
