/*
 * Declares the WCF contract through which clients manage an account's roles on groups. It covers
 * creating, changing, removing and reading those roles, a clone, submit and cancel sequence for
 * web edits, and forcing an account to a given or custom role. Every operation has an explicit
 * wire name and can report failures as a typed IpamFaultContract fault instead of a generic one.
 */
using System.Collections.Generic;
using System.ServiceModel;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.Contract.ServiceModel;

namespace ValteMex.IPAM.Contract.Service
{
    [ServiceContract(Namespace = IpamNamespaces.Ipam)]
    public interface IIpamGroupRoleProxy
    {
        /// <summary>
        /// Clients call the operation by its Name value, not by the C# method name, so renaming the
        /// method leaves the wire contract alone, while changing Name breaks existing clients.
        /// </summary>
        [OperationContract(Name = "GroupRoleAdd")]
        [FaultContract(typeof(IpamFaultContract))]
        int Add(GroupRole role, bool enableEventLogging);

        [OperationContract(Name = "GroupRoleDelete")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Delete(string accountId, int groupId, bool enableEventLogging);

        [OperationContract(Name = "GroupRoleUpdate")]
        [FaultContract(typeof(IpamFaultContract))]
        bool Update(GroupRole role, bool enableEventLogging);

        [OperationContract(Name = "GetGroupRole")]
        [FaultContract(typeof(IpamFaultContract))]
        GroupRole Get(string accountId, int groupId);

        [OperationContract(Name = "GetGroupRolesByAccount")]
        [FaultContract(typeof(IpamFaultContract))]
        List<GroupRole> GetByAccount(string accountId);

        [OperationContract(Name = "GetGroupRolesByGroupId")]
        [FaultContract(typeof(IpamFaultContract))]
        List<GroupRole> GetByGroupId(int groupId);

        /// <summary>
        /// Clone takes only an accountId and returns a string, Submit takes an accountId together
        /// with a webId, and Cancel takes a webId alone.
        /// </summary>
        [OperationContract(Name = "WebEditAccountClone")]
        [FaultContract(typeof(IpamFaultContract))]
        string WebEditAccountClone(string accountId);

        [OperationContract(Name = "WebEditAccountSubmit")]
        [FaultContract(typeof(IpamFaultContract))]
        bool WebEditAccountSubmit(string accountId, string webId);

        [OperationContract(Name = "WebEditAccountCancel")]
        [FaultContract(typeof(IpamFaultContract))]
        bool WebEditAccountCancel(string webId);

        /// <summary>
        /// Group ids are passed as an array, so one call asks about several groups and returns a
        /// sequence of Common.Security.AccountRole values.
        /// </summary>
        [OperationContract(Name = "GetGroupNodeRole")]
        [FaultContract(typeof(IpamFaultContract))]
        IEnumerable<Common.Security.AccountRole> GetGroupNodeRole(string accountId, int[] groupIds);

        [OperationContract(Name = "ForceAccountToRole")]
        [FaultContract(typeof(IpamFaultContract))]
        bool ForceAccountToRole(string accountId, Common.Security.AccountRole role, bool enableEventLogging);

        [OperationContract(Name = "ForceAccountToCustomRole")]
        [FaultContract(typeof(IpamFaultContract))]
        bool ForceAccountToCustomRole(string accountId);
    }
}
