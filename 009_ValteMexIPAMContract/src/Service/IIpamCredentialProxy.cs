/*
 * WCF contract for credentials: create returning an int, update, delete one or many, and three
 * lookups filtered by DhcpServerType. Parameters and results are typed as the ICredentials
 * interface. The ServiceKnownType attributes therefore register CLICredential and
 * WindowsCredential as concrete types the serializer may send in their place.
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
    public interface IIpamCredentialProxy
    {
        [FaultContract(typeof (IpamFaultContract))]
        [OperationContract(Name = "CredentialCreate")]
        int Create(ICredentials credential);

        [FaultContract(typeof (IpamFaultContract))]
        [OperationContract(Name = "CredentialUpdate")]
        void Update(ICredentials credential);

        [FaultContract(typeof (IpamFaultContract))]
        [OperationContract(Name = "CredentialDelete")]
        void Delete(int id);

        [FaultContract(typeof (IpamFaultContract))]
        [OperationContract(Name = "CredentialDeleteMany")]
        void DeleteMany(int[] ids);

        /// <summary>
        /// The three Get overloads share one C# name but go on the wire as GetCredentials,
        /// GetCredential and GetCredentialsByName, because WCF needs a distinct name for each
        /// operation.
        /// </summary>
        [FaultContract(typeof (IpamFaultContract))]
        [OperationContract(Name = "GetCredentials")]
        List<ICredentials> Get(DhcpServerType serverType);

        [FaultContract(typeof (IpamFaultContract))]
        [OperationContract(Name = "GetCredential")]
        ICredentials Get(DhcpServerType serverType, int id);

        [FaultContract(typeof (IpamFaultContract))]
        [OperationContract(Name = "GetCredentialsByName")]
        List<ICredentials> Get(DhcpServerType serverType, String name);
    }
}
