/*
 * Exposes one WCF channel to the business-layer service through many narrower proxy interfaces, so
 * callers can hold only the slice of the service they need. The constructor checks its arguments
 * and, for a NetTcpBinding, switches the binding to TLS with user-name message credentials. It
 * then stores the user name and password on a ChannelFactory, creates a single channel and applies
 * the operation timeout to it. Every proxy member forwards its arguments unchanged to that one
 * channel through an internal property typed as the matching interface, and returns the channel's
 * result. Dispose shuts down the channel and then the factory, and nothing on this side reopens
 * either one.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;

using ValteMex.IPAM.BusinessObjects;
using ValteMex.IPAM.BusinessObjects.Credentials;
using ValteMex.IPAM.Contract.Service;
using ValteMex.IPAM.Common.Security;
using ValteMex.IPAM.Contract;
using ValteMex.IPAM.Contract.ServiceModel;
using ICredentials = ValteMex.IPAM.BusinessObjects.Credentials.ICredentials;

namespace ValteMex.IPAM.Client.BusinessLayerProxy
{
    /// <summary>
    /// IPAM application proxy class used to communicate with the business layer.
    /// </summary>
    public class IpamBusinessLayerProxyClient : IIpamBusinessLayerProxyClient,
        IIpamBusinessLayerService,
        IIpamSnmpCredProxy,
        IDisposable,
        IIpamNeighborScanProxy,
        IIpamCredentialProxy,
        IIpamPrefixAggregateProxy,
        IIpamDnsZoneProxy,
        IIpamDnsServerProxy,
        IIpamDnsRecordProxy,
        IIpamSettingProxy,
        IIpamInternalStatusProxy,
        IIpamScanInstanceProxy,
        IIpamGroupRoleProxy,
        IIpamAttrDefineProxy,
        IIpamDhcpScopeProxy,
        IIpamDhcpOptionsProxy,
        IIpamDhcpServerProxy,
        IIpamGroupNodeProxy,
        IIpamIpNodeProxy
    {
        /// <summary>
        /// The factory that built the channel and that holds the user-name credentials. It is
        /// readonly, so the null initializer is always replaced by the constructor, and Dispose is
        /// the only place that shuts it down.
        /// </summary>
        readonly ChannelFactory<IIpamBusinessLayerService> channelFactory = null;
        /// <summary>
        /// The only channel this client uses. It is created once in the constructor and is shared
        /// by every proxy member, so all interfaces see the same timeout and the same open or
        /// faulted state.
        /// </summary>
        private readonly IIpamBusinessLayerService channel;
        /// <summary>
        /// Returns the same channel object under a narrower type. The implicit conversion compiles
        /// only because IIpamBusinessLayerService converts to IIpamSnmpCredProxy, and the same
        /// holds for each of the other channel properties below.
        /// </summary>
        internal IIpamSnmpCredProxy SnmpCredChannel
        {
            get { return channel; }
        }
        /// <summary>
        /// This is an explicit implementation, so it is reachable only through an
        /// IIpamSnmpCredProxy reference. There is no try/catch here, so any exception or fault
        /// raised by the channel reaches the caller unchanged.
        /// </summary>
        int IIpamSnmpCredProxy.Add(SNMPCred cred)
        {
            return SnmpCredChannel.Add(cred);
        }
        bool IIpamSnmpCredProxy.Delete(int CredId)
        {
            return SnmpCredChannel.Delete(CredId);
        }
        bool IIpamSnmpCredProxy.DeleteMany(int[] ids)
        {
            return SnmpCredChannel.DeleteMany(ids);
        }
        /// <summary>
        /// The id array and the direction flag are passed through without checks. A null or empty
        /// array, or an unknown id, is handled entirely by the service.
        /// </summary>
        bool IIpamSnmpCredProxy.Resequence(int[] ids, bool moveUp)
        {
            return SnmpCredChannel.Resequence(ids, moveUp);
        }
        string IIpamSnmpCredProxy.UniqueName(string template)
        {
            return SnmpCredChannel.UniqueName(template);
        }
        bool IIpamSnmpCredProxy.Update(SNMPCred cred)
        {
            return SnmpCredChannel.Update(cred);
        }

        /// <summary>
        /// The default timeout of five minutes for each call. The constructor applies it, and it is
        /// applied again every time the OperationTimeout property is set.
        /// </summary>
        TimeSpan operationTimeout = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Null checks come first, so a missing binding or address fails with ArgumentNullException
        /// before anything is built. Null user names or passwords are not checked here.
        /// </summary>
        public IpamBusinessLayerProxyClient(Binding binding, EndpointAddress endpointAddress, string username, string password)
        {
            if (binding == null)
                throw new ArgumentNullException("binding");

            if (endpointAddress == null)
                throw new ArgumentNullException("endpointAddress");

            // A NetTcpBinding, including any subclass of it, is treated as the TLS case. Other
            // bindings, such as HTTP bindings, keep whatever security the caller configured.
            bool isTransportWithMessageCredential = binding is NetTcpBinding;
            if (isTransportWithMessageCredential)
            {
                var netTcp = binding as NetTcpBinding;
                // The caller's binding instance is changed in place. The same object reused
                // elsewhere therefore keeps TransportWithMessageCredential with user-name
                // credentials.
                netTcp.Security.Mode = SecurityMode.TransportWithMessageCredential;
                netTcp.Security.Message.ClientCredentialType = MessageCredentialType.UserName;
            }

            // The factory is created only after the binding's security settings have been changed,
            // so it is built from the updated binding.
            this.channelFactory = new ChannelFactory<IIpamBusinessLayerService>(binding, endpointAddress);
            // The credentials are set on the factory before CreateChannel. The channel created
            // below therefore carries this user name and password in each message.
            this.channelFactory.Credentials.UserName.UserName = username;
            this.channelFactory.Credentials.UserName.Password = password;

            // for tls only
            if (isTransportWithMessageCredential)
            {
                MessageHelper.SetupFactoryForCertificates(this.channelFactory, endpointAddress.Uri.Host);
            }

            // The channel is created but not opened explicitly. WCF opens it on the first call
            // made through it.
            this.channel = this.channelFactory.CreateChannel();
            // Applies the initial five-minute value. Before this line the channel has the
            // binding's own timeout.
            SetOperationTimeoutForChannel(this.operationTimeout);
        }

        /// <summary>
        /// Setting this property changes the timeout for all later calls on the shared channel,
        /// whichever proxy interface makes them. The value is not validated here, so WCF decides
        /// how to handle zero or negative spans.
        /// </summary>
        public TimeSpan OperationTimeout
        {
            get
            {
                return this.operationTimeout;
            }
            set
            {
                this.operationTimeout = value;
                this.SetOperationTimeoutForChannel(value);
            }
        }

        /// <summary>
        /// Channels returned by CreateChannel implement IContextChannel. If the cast fails anyway,
        /// the method does nothing: the field keeps the new value, but the channel keeps its old
        /// timeout.
        /// </summary>
        private void SetOperationTimeoutForChannel(TimeSpan timeout)
        {
            var contextChannel = this.channel as IContextChannel;
            if (contextChannel != null)
                contextChannel.OperationTimeout = timeout;
        }

        /// <summary>
        /// The channel is shut down first, then the channel factory. After Dispose,
        /// any call through this proxy works on a closed channel and fails.
        /// </summary>
        public void Dispose()
        {
            // A direct cast, not "as", so a channel that is not an ICommunicationObject would
            // throw InvalidCastException here instead of being skipped. Dispose has no guard
            // against being called twice.
            var proxy = (ICommunicationObject)this.channel;
            proxy.Shutdown();
            var factory = (ICommunicationObject)this.channelFactory;
            factory.Shutdown();
        }

        /// <summary>
        /// Forwards only. On a new client this is usually the first call, so it is also the call
        /// that opens the channel, and it surfaces binding, certificate or credential errors.
        /// </summary>
        void IIpamBusinessLayerService.TestConnection()
        {
            channel.TestConnection();
        }

        internal IIpamNeighborScanProxy NeighborScanChannel
        {
            get { return channel; }
        }
        /// <summary>
        /// This is public rather than explicit, so it can be called on the class itself. This
        /// overload leaves the choice of credentials to the service.
        /// </summary>
        public void TestScan(Guid webId, string ipAddress)
        {
            NeighborScanChannel.TestScan(webId, ipAddress);
        }

        /// <summary>
        /// This overload sends a specific SNMP credential with the scan request instead of leaving
        /// the choice to the service.
        /// </summary>
        public void TestScan(Guid webId, string ipAddress, SNMPCred credentials)
        {
            NeighborScanChannel.TestScan(webId, ipAddress, credentials);
        }

        internal IIpamCredentialProxy CredentialChannel
        {
            get { return channel; }
        }
        int IIpamCredentialProxy.Create(ICredentials credential)
        {
            return CredentialChannel.Create(credential);
        }
        void IIpamCredentialProxy.Update(ICredentials credential)
        {
            CredentialChannel.Update(credential);
        }
        void IIpamCredentialProxy.Delete(int id)
        {
            CredentialChannel.Delete(id);
        }
        void IIpamCredentialProxy.DeleteMany(int[] ids)
        {
            CredentialChannel.DeleteMany(ids);
        }
        /// <summary>
        /// There are three Get overloads, all scoped by DhcpServerType. Without a key they return a
        /// list, with an id they return one credential, and with a name they return a list, so a
        /// name may match more than one credential.
        /// </summary>
        List<ICredentials> IIpamCredentialProxy.Get(DhcpServerType serverType)
        {
            return CredentialChannel.Get(serverType);
        }
        ICredentials IIpamCredentialProxy.Get(DhcpServerType serverType, int id)
        {
            return CredentialChannel.Get(serverType, id);
        }
        List<ICredentials> IIpamCredentialProxy.Get(DhcpServerType serverType, string name)
        {
            return CredentialChannel.Get(serverType, name);
        }

        internal IIpamPrefixAggregateProxy PrefixAggregateChannel
        {
            get { return channel; }
        }

        int IIpamPrefixAggregateProxy.Add(PrefixAggregate prefixAggregate)
        {
            return PrefixAggregateChannel.Add(prefixAggregate);
        }

        bool IIpamPrefixAggregateProxy.Delete(int groupId)
        {
            return PrefixAggregateChannel.Delete(groupId);
        }

        bool IIpamPrefixAggregateProxy.DeleteMany(int[] ids)
        {
            return PrefixAggregateChannel.DeleteMany(ids);
        }

        bool IIpamPrefixAggregateProxy.Update(PrefixAggregate prefixAggregate)
        {
            return PrefixAggregateChannel.Update(prefixAggregate);
        }

        internal IIpamDnsZoneProxy DnsZoneChannel
        {
            get { return channel; }
        }
        /// <summary>
        /// DNS zones take IList&lt;int&gt; for bulk delete, while most other proxies here take
        /// int[].
        /// </summary>
        bool IIpamDnsZoneProxy.DeleteMany(IList<int> zoneIds)
        {
            return DnsZoneChannel.DeleteMany(zoneIds);
        }
        bool IIpamDnsZoneProxy.Delete(int zoneId)
        {
            return DnsZoneChannel.Delete(zoneId);
        }
        bool IIpamDnsZoneProxy.Update(DnsZone zone)
        {
            return DnsZoneChannel.Update(zone);
        }
        int IIpamDnsZoneProxy.InsertZone(DnsZone zone)
        {
            return DnsZoneChannel.InsertZone(zone);
        }
        List<DnsZone> IIpamDnsZoneProxy.GetAllByNodeId(int nodeId)
        {
            return DnsZoneChannel.GetAllByNodeId(nodeId);
        }
        void IIpamDnsZoneProxy.Scan(int[] groupIds)
        {
            DnsZoneChannel.Scan(groupIds);
        }
        /// <summary>
        /// Takes a parameter and is an explicit interface member, so it is unrelated to the object
        /// finalizer. It forwards the zone id only.
        /// </summary>
        void IIpamDnsZoneProxy.Finalize(int ZoneId)
        {
            DnsZoneChannel.Finalize(ZoneId);
        }

        internal IIpamDnsServerProxy DnsServerChannel
        {
            get { return channel; }
        }
        int IIpamDnsServerProxy.Add(DnsServer server)
        {
            return DnsServerChannel.Add(server);
        }
        bool IIpamDnsServerProxy.Delete(int ServerId)
        {
            return DnsServerChannel.Delete(ServerId);
        }
        bool IIpamDnsServerProxy.DeleteMany(int[] ids)
        {
            return DnsServerChannel.DeleteMany(ids);
        }
        /// <summary>
        /// Starts a scan of the DNS server identified by ServerId, passing the caller's Guid
        /// through unchanged. The method returns nothing, so any outcome has to be read back
        /// through other calls.
        /// </summary>
        void IIpamDnsServerProxy.Scan(Guid WebId, int ServerId)
        {
            DnsServerChannel.Scan(WebId, ServerId);
        }
        bool IIpamDnsServerProxy.Update(DnsServer server)
        {
            return DnsServerChannel.Update(server);
        }
        List<DnsServer> IIpamDnsServerProxy.GetAll()
        {
            return DnsServerChannel.GetAll();
        }
        /// <summary>
        /// Sends both a stored credential id and a WindowsCredential object. Which one the service
        /// uses is decided by the service.
        /// </summary>
        void IIpamDnsServerProxy.TestCredentials(Guid taskId, int nodeId, DnsServerType dnsServerType, int credentialId, WindowsCredential windowsCredential)
        {
            DnsServerChannel.TestCredentials(taskId, nodeId, dnsServerType, credentialId, windowsCredential);
        }

        /// <summary>
        /// A null lastUpdate is forwarded as null. The service interprets both the group id and the
        /// timestamp.
        /// </summary>
        bool IIpamDnsServerProxy.IsLastScanFinished(int groupId, DateTime? lastUpdate)
        {
            return this.DnsServerChannel.IsLastScanFinished(groupId, lastUpdate);
        }

        /// <summary>
        /// Takes the same group id and timestamp pair as IsLastScanFinished, so both calls can be
        /// made with matching arguments.
        /// </summary>
        string IIpamDnsServerProxy.GetLastScanErrorMessage(int groupId, DateTime? lastUpdate)
        {
            return this.DnsServerChannel.GetLastScanErrorMessage(groupId, lastUpdate);
        }

        internal IIpamDnsRecordProxy DnsRecordChannel
        {
            get { return channel; }
        }
        int IIpamDnsRecordProxy.Add(DnsRecord record)
        {
            return DnsRecordChannel.Add(record);
        }
        bool IIpamDnsRecordProxy.Delete(int recordId)
        {
            return DnsRecordChannel.Delete(recordId);
        }
        bool IIpamDnsRecordProxy.Update(DnsRecord record)
        {
            return DnsRecordChannel.Update(record);
        }
        DnsRecord IIpamDnsRecordProxy.GetDnsRecord(int recordId)
        {
            return DnsRecordChannel.GetDnsRecord(recordId);
        }
        internal IIpamSettingProxy SettingChannel
        {
            get { return channel; }
        }
        bool IIpamSettingProxy.Update(Setting setting)
        {
            return SettingChannel.Update(setting);
        }
        /// <summary>
        /// Bulk settings update returns nothing, unlike the single Update, which returns a bool.
        /// Failures here can only surface as exceptions from the channel.
        /// </summary>
        void IIpamSettingProxy.UpdateMany(Setting[] settings)
        {
            SettingChannel.UpdateMany(settings);
        }
        internal IIpamInternalStatusProxy InternalStatusChannel
        {
            get { return channel; }
        }
        /// <summary>
        /// This is a public GetAll that returns a dictionary. IIpamDnsServerProxy.GetAll is
        /// explicit, so calling GetAll on a class reference always reaches this internal-status
        /// version, and DNS servers must be fetched through an IIpamDnsServerProxy reference.
        /// </summary>
        public Dictionary<string, string> GetAll()
        {
            return InternalStatusChannel.GetAll();
        }
        internal IIpamScanInstanceProxy ScanInstanceChannel
        {
            get { return channel; }
        }
        /// <summary>
        /// Forwards the subnet id to cancel a scan instance. No local state tracks running scans.
        /// </summary>
        void IIpamScanInstanceProxy.Cancel(int SubnetId)
        {
            ScanInstanceChannel.Cancel(SubnetId);
        }
        internal IIpamGroupRoleProxy GroupRoleChannel
        {
            get { return channel; }
        }
        /// <summary>
        /// The enableEventLogging flag is forwarded unchanged with each GroupRole write. This proxy
        /// keeps no logging state of its own.
        /// </summary>
        int IIpamGroupRoleProxy.Add(GroupRole role, bool enableEventLogging)
        {
            return GroupRoleChannel.Add(role, enableEventLogging);
        }
        bool IIpamGroupRoleProxy.Delete(string accountId, int groupId, bool enableEventLogging)
        {
            return GroupRoleChannel.Delete(accountId, groupId, enableEventLogging);
        }
        bool IIpamGroupRoleProxy.Update(GroupRole role, bool enableEventLogging)
        {
            return GroupRoleChannel.Update(role, enableEventLogging);
        }
        GroupRole IIpamGroupRoleProxy.Get(string accountId, int groupId)
        {
            return GroupRoleChannel.Get(accountId, groupId);
        }
        List<GroupRole> IIpamGroupRoleProxy.GetByAccount(string accountId)
        {
            return GroupRoleChannel.GetByAccount(accountId);
        }
        List<GroupRole> IIpamGroupRoleProxy.GetByGroupId(int groupId)
        {
            return GroupRoleChannel.GetByGroupId(groupId);
        }
        /// <summary>
        /// The three WebEdit calls keep no state on this side. Any pairing between the clone,
        /// submit and cancel steps is enforced by the service.
        /// </summary>
        string IIpamGroupRoleProxy.WebEditAccountClone(string accountId)
        {
            return GroupRoleChannel.WebEditAccountClone(accountId);
        }
        bool IIpamGroupRoleProxy.WebEditAccountSubmit(string accountId, string webId)
        {
            return GroupRoleChannel.WebEditAccountSubmit(accountId, webId);
        }
        bool IIpamGroupRoleProxy.WebEditAccountCancel(string webId)
        {
            return GroupRoleChannel.WebEditAccountCancel(webId);
        }
        /// <summary>
        /// Passes the account id and an array of group ids. The result is returned as an
        /// IEnumerable, exactly as the channel delivers it.
        /// </summary>
        IEnumerable<AccountRole> IIpamGroupRoleProxy.GetGroupNodeRole(string accountId, int[] groupIds)
        {
            return GroupRoleChannel.GetGroupNodeRole(accountId, groupIds);
        }

        bool IIpamGroupRoleProxy.ForceAccountToRole(string accountId, AccountRole role, bool enableEventLogging)
        {
            return GroupRoleChannel.ForceAccountToRole(accountId, role, enableEventLogging);
        }

        bool IIpamGroupRoleProxy.ForceAccountToCustomRole(string accountId)
        {
            return GroupRoleChannel.ForceAccountToCustomRole(accountId);
        }

        internal IIpamAttrDefineProxy AttrDefineChannel
        {
            get { return channel; }
        }

        int IIpamAttrDefineProxy.Add(AttrDefine attr)
        {
            return AttrDefineChannel.Add(attr);
        }
        bool IIpamAttrDefineProxy.Delete(int AttrId)
        {
            return AttrDefineChannel.Delete(AttrId);
        }
        bool IIpamAttrDefineProxy.DeleteMany(int[] ids)
        {
            return AttrDefineChannel.DeleteMany(ids);
        }
        bool IIpamAttrDefineProxy.Resequence(int[] ids, bool moveUp)
        {
            return AttrDefineChannel.Resequence(ids, moveUp);
        }
        string IIpamAttrDefineProxy.UniqueName(string template)
        {
            return AttrDefineChannel.UniqueName(template);
        }
        bool IIpamAttrDefineProxy.Update(AttrDefine attr)
        {
            return AttrDefineChannel.Update(attr);
        }

        /// <summary>
        /// Passes the template and checkOn strings unchanged. Any comparison rules belong to the
        /// service.
        /// </summary>
        bool IIpamAttrDefineProxy.IsAttrNameInUse(string template, string checkOn)
        {
            return AttrDefineChannel.IsAttrNameInUse(template, checkOn);
        }

        internal IIpamDhcpScopeProxy DhcpScopeChannel
        {
            get { return channel; }
        }

        /// <summary>
        /// Takes no arguments, so its scope is decided by the service alone.
        /// </summary>
        void IIpamDhcpScopeProxy.AckAll()
        {
            DhcpScopeChannel.AckAll();
        }

        /// <summary>
        /// Scope groups and subnet groups are passed as two separate lists in the same call.
        /// </summary>
        bool IIpamDhcpScopeProxy.DeleteMany(IList<int> scopeGroupIDs, IList<int> subnetGroupIDs)
        {
            return DhcpScopeChannel.DeleteMany(scopeGroupIDs, subnetGroupIDs);
        }

        /// <summary>
        /// createIPs is forwarded as given. This Finalize has two parameters and differs from the
        /// DNS zone Finalize by signature only.
        /// </summary>
        void IIpamDhcpScopeProxy.Finalize(int ScopeId, bool createIPs)
        {
            DhcpScopeChannel.Finalize(ScopeId, createIPs);
        }

        bool IIpamDhcpScopeProxy.Update(DhcpScope scope)
        {
            return DhcpScopeChannel.Update(scope);
        }

        /// <summary>
        /// Insert and update both send the scope, its scope data and the emptySubnet flag. Insert
        /// returns an int, while update reports success as a bool.
        /// </summary>
        int IIpamDhcpScopeProxy.InsertScopeData(DhcpScope scope, DhcpScopeData scopeData, bool emptySubnet)
        {
            return DhcpScopeChannel.InsertScopeData(scope, scopeData, emptySubnet);
        }

        bool IIpamDhcpScopeProxy.UpdateScopeData(DhcpScope scope, DhcpScopeData scopeData, bool emptySubnet)
        {
            return DhcpScopeChannel.UpdateScopeData(scope, scopeData, emptySubnet);
        }

        internal IIpamDhcpOptionsProxy DhcpOptionsChannel
        {
            get { return channel; }
        }

        /// <summary>
        /// Public Get by option id. The credential Get overloads are explicit and take a
        /// DhcpServerType, so calling Get(int) on the class always resolves here.
        /// </summary>
        public DhcpOptions Get(int optionId)
        {
            return DhcpOptionsChannel.Get(optionId);
        }

        internal IIpamDhcpServerProxy DhcpServerChannel
        {
            get { return channel; }
        }

        int IIpamDhcpServerProxy.Add(DhcpServer server)
        {
            return DhcpServerChannel.Add(server);
        }

        bool IIpamDhcpServerProxy.Delete(int ServerId)
        {
            return DhcpServerChannel.Delete(ServerId);
        }

        /// <summary>
        /// Server groups and subnet groups are passed as two lists. What the service deletes for
        /// each list is up to the service.
        /// </summary>
        bool IIpamDhcpServerProxy.DeleteIncludingSubnets(List<int> serverGroupIDs, List<int> subnetGroupIDs)
        {
            return DhcpServerChannel.DeleteIncludingSubnets(serverGroupIDs, subnetGroupIDs);
        }

        bool IIpamDhcpServerProxy.DeleteMany(int[] ids)
        {
            return DhcpServerChannel.DeleteMany(ids);
        }

        void IIpamDhcpServerProxy.Scan(Guid WebId, int ServerId)
        {
            DhcpServerChannel.Scan(WebId, ServerId);
        }

        /// <summary>
        /// This overload tests a credential already stored under CredId for the given node and
        /// server type.
        /// </summary>
        void IIpamDhcpServerProxy.TestCredential(Guid WebId, int NodeId, DhcpServerType ServerType, int CredId)
        {
            DhcpServerChannel.TestCredential(WebId, NodeId, ServerType, CredId);
        }

        /// <summary>
        /// This overload tests credentials supplied in the call instead of a stored credential id.
        /// </summary>
        void IIpamDhcpServerProxy.TestCredential(Guid WebId, int NodeId, ICredentials Credentials)
        {
            DhcpServerChannel.TestCredential(WebId, NodeId, Credentials);
        }

        bool IIpamDhcpServerProxy.Update(DhcpServer server)
        {
            return DhcpServerChannel.Update(server);
        }

        /// <summary>
        /// Sends a set of credential ids and returns the array the service reports back.
        /// </summary>
        int[] IIpamDhcpServerProxy.InUseCredentials(int[] credIds)
        {
            return DhcpServerChannel.InUseCredentials(credIds);
        }

        /// <summary>
        /// The scope create, update and delete calls carry the caller's web id and the DHCP server
        /// group id. Delete takes a list, so several scopes can be removed in one call.
        /// </summary>
        void IIpamDhcpServerProxy.CreateScope(Guid webId, int dhcpServerGroupId, DhcpScopeData scopeData)
        {
            DhcpServerChannel.CreateScope(webId, dhcpServerGroupId, scopeData);
        }

        void IIpamDhcpServerProxy.UpdateScope(Guid webId, int dhcpServerGroupId, DhcpScopeData scopeData)
        {
            DhcpServerChannel.UpdateScope(webId, dhcpServerGroupId, scopeData);
        }

        void IIpamDhcpServerProxy.DeleteScope(Guid webId, int dhcpServerGroupId, List<DhcpScopeData> scopeData)
        {
            DhcpServerChannel.DeleteScope(webId, dhcpServerGroupId, scopeData);
        }

        /// <summary>
        /// Exclusions name their scope by IPAddress and their span by IpRange. CreateExclusion and
        /// DeleteExclusion take identical arguments.
        /// </summary>
        void IIpamDhcpServerProxy.CreateExclusion(Guid webId, int dhcpServerId, IPAddress scopeIpAddress, IpRange exclusionRange)
        {
            DhcpServerChannel.CreateExclusion(webId, dhcpServerId, scopeIpAddress, exclusionRange);
        }

        void IIpamDhcpServerProxy.DeleteExclusion(Guid webId, int dhcpServerId, IPAddress scopeIpAddress, IpRange exclusionRange)
        {
            DhcpServerChannel.DeleteExclusion(webId, dhcpServerId, scopeIpAddress, exclusionRange);
        }

        /// <summary>
        /// Reservations are sent as a list with one DhcpReservationType for the whole list, so
        /// mixed types need separate calls.
        /// </summary>
        void IIpamDhcpServerProxy.CreateReservation(Guid webId, int dhcpServerId, List<ReservationData> items, DhcpReservationType type)
        {
            DhcpServerChannel.CreateReservation(webId, dhcpServerId, items, type);
        }

        void IIpamDhcpServerProxy.RemoveReservation(Guid webId, int dhcpServerId, List<ReservationData> items, DhcpReservationType type)
        {
            DhcpServerChannel.RemoveReservation(webId, dhcpServerId, items, type);
        }

        /// <summary>
        /// Set and Clear take the same option payload. The DhcpOptionsValueBase instance is passed
        /// through as-is.
        /// </summary>
        void IIpamDhcpServerProxy.SetDhcpOptions(Guid webId, int dhcpServerId, IPAddress scopeIpAddress, DhcpOptionsValueBase optionData)
        {
            DhcpServerChannel.SetDhcpOptions(webId, dhcpServerId, scopeIpAddress, optionData);
        }

        void IIpamDhcpServerProxy.ClearDhcpOptions(Guid webId, int dhcpServerId, IPAddress scopeIpAddress, DhcpOptionsValueBase optionData)
        {
            DhcpServerChannel.ClearDhcpOptions(webId, dhcpServerId, scopeIpAddress, optionData);
        }

        List<int> IIpamDhcpServerProxy.GetDhcpServersByIpNodes(int[] ipNodeIds)
        {
            return DhcpServerChannel.GetDhcpServersByIpNodes(ipNodeIds);
        }

        internal IIpamGroupNodeProxy GroupNodeChannel
        {
            get { return channel; }
        }
        /// <summary>
        /// CreateEmpty is forwarded with the group. Its meaning is defined by the service.
        /// </summary>
        int IIpamGroupNodeProxy.Add(GroupNode group, bool CreateEmpty)
        {
            return GroupNodeChannel.Add(group, CreateEmpty);
        }
        int[] IIpamGroupNodeProxy.Children(int GroupId)
        {
            return GroupNodeChannel.Children(GroupId);
        }
        bool IIpamGroupNodeProxy.Delete(int GroupId)
        {
            return GroupNodeChannel.Delete(GroupId);
        }

        /// <summary>
        /// Public, and returns an int from the service. The blockSize is passed unchecked, so zero
        /// or negative values are left to the service.
        /// </summary>
        public int DeleteBatchNodes(int groupId, int blockSize)
        {
            return GroupNodeChannel.DeleteBatchNodes(groupId, blockSize);
        }

        bool IIpamGroupNodeProxy.DeleteMany(int[] ids)
        {
            return GroupNodeChannel.DeleteMany(ids);
        }
        /// <summary>
        /// AvailIsUnalloc is forwarded unchanged along with the group id.
        /// </summary>
        IPNodeRange[] IIpamGroupNodeProxy.GetRanges(int GroupId, bool AvailIsUnalloc)
        {
            return GroupNodeChannel.GetRanges(GroupId, AvailIsUnalloc);
        }
        bool IIpamGroupNodeProxy.Move(int GroupId, int ToParentId)
        {
            return GroupNodeChannel.Move(GroupId, ToParentId);
        }
        /// <summary>
        /// Returns the service's string result for the group. Any empty or null result comes
        /// straight from the service.
        /// </summary>
        string IIpamGroupNodeProxy.NextIP(int GroupId)
        {
            return GroupNodeChannel.NextIP(GroupId);
        }
        int[] IIpamGroupNodeProxy.Parents(int GroupId)
        {
            return GroupNodeChannel.Parents(GroupId);
        }
        void IIpamGroupNodeProxy.Scan(int[] SubnetIds)
        {
            GroupNodeChannel.Scan(SubnetIds);
        }
        bool IIpamGroupNodeProxy.Update(GroupNode group)
        {
            return GroupNodeChannel.Update(group);
        }

        /// <summary>
        /// This public UpdateManyById returns a bool and takes property pairs.
        /// IIpamIpNodeProxy.UpdateManyById is explicit and returns a long, so a class reference
        /// always reaches this group-node version.
        /// </summary>
        public bool UpdateManyById(int[] ids, KeyValuePair<string, object>[] changedProperties, KeyValuePair<string, string>[] changedCustomProperties)
        {
            return GroupNodeChannel.UpdateManyById(ids, changedProperties, changedCustomProperties);
        }

        /// <summary>
        /// Takes no arguments and returns the service's bool unchanged.
        /// </summary>
        public bool GlobalUpdateStatus()
        {
            return GroupNodeChannel.GlobalUpdateStatus();
        }

        internal IIpamIpNodeProxy IpNodeChannel
        {
            get { return channel; }
        }
        /// <summary>
        /// Adds a new IPNode.
        /// </summary>
        public int Add(IPNode node)
        {
            // The other Add members in this class are explicit, so on a class reference Add
            // resolves to this IP node version. Adding an SNMP credential, DNS server or anything
            // else requires a cast to its interface.
            return IpNodeChannel.Add(node);
        }
        /// <summary>
        /// Nodes to add are described by a range string rather than a list. The string is parsed,
        /// if at all, by the service.
        /// </summary>
        void IIpamIpNodeProxy.AddMany(int subnetId, string rangestring, bool disableChangeLogging)
        {
            IpNodeChannel.AddMany(subnetId, rangestring, disableChangeLogging);
        }
        /// <summary>
        /// This DeleteMany identifies IP nodes by ordinal within the subnet. DeleteManyById below
        /// takes node ids instead.
        /// </summary>
        void IIpamIpNodeProxy.DeleteMany(int subnetid, int[] ipordinals)
        {
            IpNodeChannel.DeleteMany(subnetid, ipordinals);
        }

        public void DeleteManyById(int subnetid, int[] ids)
        {
            IpNodeChannel.DeleteManyById(subnetid, ids);
        }

        bool IIpamIpNodeProxy.MoveOrphans()
        {
            return IpNodeChannel.MoveOrphans();
        }
        bool IIpamIpNodeProxy.Update(IPNode node)
        {
            return IpNodeChannel.Update(node);
        }
        /// <summary>
        /// Both bulk updates apply one changed template and return a long. One selects nodes by
        /// IpRange list, the other by id array.
        /// </summary>
        long IIpamIpNodeProxy.UpdateMany(int subnetId, IPNode changedTemplate, List<IpRange> ranges)
        {
            return IpNodeChannel.UpdateMany(subnetId, changedTemplate, ranges);
        }
        long IIpamIpNodeProxy.UpdateManyById(int subnetId, IPNode changedTemplate, int[] ids)
        {
            return IpNodeChannel.UpdateManyById(subnetId, changedTemplate, ids);
        }
        /// <summary>
        /// The status variants take a range string or an id array and set every selected node to
        /// one IPNodeStatus.
        /// </summary>
        bool IIpamIpNodeProxy.UpdateManyStatus(int subnetId, string rangestring, IPNodeStatus setvalue)
        {
            return IpNodeChannel.UpdateManyStatus(subnetId, rangestring, setvalue);
        }
        bool IIpamIpNodeProxy.UpdateManyStatusById(int subnetId, int[] ids, IPNodeStatus setvalue)
        {
            return IpNodeChannel.UpdateManyStatusById(subnetId, ids, setvalue);
        }
    }
}
