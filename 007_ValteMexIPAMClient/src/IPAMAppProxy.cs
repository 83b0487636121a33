using System;
using System.ServiceModel;
using ValteMex.InformationService.Contract2;
using System.ServiceModel.Description;
using ValteMex.Logging;
using System.Net;
using ValteMex.IPAM.BusinessObjects;
using System.Security.Authentication;
using System.Reflection.Emit;
using System.ServiceModel.Configuration;
using ValteMex.IPAM.Contract;
using NetworkCredential=System.Net.NetworkCredential;


namespace ValteMex.IPAM.Client
{
    /// <summary>
    /// Groups one manager per kind of stored record behind a single object. It does no service
    /// calls itself; each property hands back the manager that does.
    /// </summary>
    public class IPAMAppProxy
    {
        /// <summary>
        /// Every field is assigned exactly once, in the constructor, and never changed afterwards.
        /// So for one proxy, each property always returns the same instance and never returns null.
        /// </summary>
        private IPAMEntitySNMPCred _cred;
        private IPAMEntityGroupNode _groupNode;
        private IPAMEntityIPNode _ipNode;
        private IPAMEntitySetting _setting;
        private IPAMEntityScanInstance _scanInstance;
        private IPAMEntityAttrDefine _attrDefine;
        private IPAMEntityInternalStatus _internalStatus;
        private IPAMEntityCredential _credentials;
        /// <summary>
        /// Fields in this area drop the Dhcp prefix: _scope and _server are the DHCP managers. They
        /// are separate from _dnsServer, which is the DNS server manager.
        /// </summary>
        private IPAMEntityDhcpScope _scope;
        private IPAMEntityDhcpServer _server;
        private IPAMEntityPrefixAggregate _prefixAggregate;
        private IPAMEntityUIJob _uijob;
        private IPAMEntityDhcpLease _dhcpLease;
        private IPAMEntityDhcpRange _dhcpRange;
        private IPAMEntityDhcpExclusions _dhcpExclusions;
        private IPAMEntityNeighborScan _neighborScan;
        private IPAMEntityIPHistory _ipHistory;
        private IPAMEntityGroupRole _groupRole;
        private IPAMEntityDhcpOptions _dhcpOptions;
        private IPAMEntityDnsRecord _dnsRecord;
        private IPAMEntityDnsZone _dnsZone;
        private IPAMEntityDnsServer _dnsServer;

        /// <summary>
        /// Get class to manage SNMPCred (read/write/update/delete)
        /// </summary>
        public IPAMEntitySNMPCred SNMPCred
        {
            get { return _cred; }
        }

        /// <summary>
        /// Get class to manage GroupNode (read/write/update/delete)
        /// </summary>
        public IPAMEntityGroupNode GroupNode
        {
            get { return _groupNode; }
        }

        /// <summary>
        /// Get class to manage IpNode (read/write/update/delete)
        /// </summary>
        public IPAMEntityIPNode IPNode
        {
            get { return _ipNode; }
        }

        /// <summary>
        /// Get class to manage Setting (read/write/update/delete)
        /// </summary>
        public IPAMEntitySetting Setting
        {
            get { return _setting; }
        }

        /// <summary>
        /// Get class to manage ScanInstance (read/write/update/delete)
        /// </summary>
        public IPAMEntityScanInstance ScanInstance
        {
            get { return _scanInstance; }
        }

        /// <summary>
        /// Get class to manage AttrDefine (read/write/update/delete)
        /// </summary>
        public IPAMEntityAttrDefine AttrDefine
        {
            get { return _attrDefine; }
        }

        /// <summary>
        /// Get class to manage InternalStatus (read/write/update/delete)
        /// </summary>
        public IPAMEntityInternalStatus InternalStatus
        {
            get { return _internalStatus; }
        }
        /// <summary>
        /// Get class to manage Credentials (read/write/update/delete)
        /// </summary>
        public IPAMEntityCredential Credentials
        {
            get { return _credentials; }
        }

        /// <summary>
        /// Get class to manage dhcp scope (read/write/update/delete)
        /// </summary>
        public IPAMEntityDhcpScope DhcpScope
        {
            get { return _scope; }
        }

        /// <summary>
        /// Get class to manage dhcp server (read/write/update/delete)
        /// </summary>
        public IPAMEntityDhcpServer DhcpServer
        {
            get { return _server; }
        }

        /// <summary>
        /// Get class to manage prefix aggregate (read/write/update/delete)
        /// </summary>
        public IPAMEntityPrefixAggregate PrefixAggregate
        {
            get { return _prefixAggregate; }
        }

        /// <summary>
        /// Get class to manage UIJob
        /// </summary>
        public IPAMEntityUIJob UIJob
        {
            // Unlike the other managers, this one is not described as supporting read, write,
            // update and delete; only what the UIJob manager itself exposes is available here.
            get { return _uijob; }
        }

        /// <summary>
        /// Get class to manage Dhcp Lease (read/write/update/delete)
        /// </summary>
        public IPAMEntityDhcpLease DhcpLease
        {
            get { return _dhcpLease; }
        }

        /// <summary>
        /// entity to manage Dhcp Address Range
        /// </summary>
        public IPAMEntityDhcpRange DhcpRange
        {
            get { return _dhcpRange; }
        }

        /// <summary>
        /// entity to manage Dhcp Exclusion Addresses
        /// </summary>
        public IPAMEntityDhcpExclusions DhcpExclusions
        {
            get { return _dhcpExclusions; }
        }
        /// <summary>
        /// Get class to manage NeighborScans (read/write/update/delete)
        /// </summary>
        public IPAMEntityNeighborScan NeighborScan
        {
            get { return _neighborScan; }
        }
     
        /// <summary>
        /// This getter, like the one for GroupRole, returns the manager built in the constructor,
        /// the same as the other properties do.
        /// </summary>
        public IPAMEntityIPHistory IPHistory
        {
            get { return _ipHistory; }
        }

        public IPAMEntityGroupRole GroupRole
        {
            get { return _groupRole; }
        }

        /// <summary>
        /// Get class to manage dhcp options (read/write/update/delete)
        /// </summary>
        public IPAMEntityDhcpOptions DhcpOptions
        {
            get { return _dhcpOptions; }
        }

        /// <summary>
        /// Get class to manage DnsRecord (read/write/update/delete)
        /// </summary>
        public IPAMEntityDnsRecord DnsRecord
        {
            get { return _dnsRecord; }
        }

        /// <summary>
        /// Get class to manage DnsZone (read/write/update/delete)
        /// </summary>
        public IPAMEntityDnsZone DnsZone
        {
            get { return _dnsZone; }
        }

        /// <summary>
        /// Get class to manage DnsServer (read/write/update/delete)
        /// </summary>
        public IPAMEntityDnsServer DnsServer
        {
            get { return _dnsServer; }
        }

        /// <summary>
        /// Only code in the same assembly can build this object; callers get one from there rather
        /// than constructing it. Every manager is created here from the same clientProxy, so all of
        /// them share one connection and its credentials.
        /// </summary>
        internal IPAMAppProxy(IpamClientProxy clientProxy)
        {
            // The managers are independent of each other, so the order of these assignments
            // carries no meaning. A new manager needs a field, a getter and a line here, all built
            // from the same clientProxy.
            _cred = new IPAMEntitySNMPCred(clientProxy);
            _groupNode = new IPAMEntityGroupNode(clientProxy);
            _ipNode = new IPAMEntityIPNode(clientProxy);
            _setting = new IPAMEntitySetting(clientProxy);
            _scanInstance = new IPAMEntityScanInstance(clientProxy);
            _attrDefine = new IPAMEntityAttrDefine(clientProxy);
            _internalStatus = new IPAMEntityInternalStatus(clientProxy);
            _credentials = new IPAMEntityCredential(clientProxy);
            _scope = new IPAMEntityDhcpScope(clientProxy);
            _server = new IPAMEntityDhcpServer(clientProxy);
            _prefixAggregate = new IPAMEntityPrefixAggregate(clientProxy);
            _uijob = new IPAMEntityUIJob(clientProxy);
            _dhcpLease = new IPAMEntityDhcpLease(clientProxy);
            _dhcpRange = new IPAMEntityDhcpRange(clientProxy);
            _dhcpExclusions = new IPAMEntityDhcpExclusions(clientProxy);
            _neighborScan = new IPAMEntityNeighborScan(clientProxy);
            _ipHistory = new IPAMEntityIPHistory(clientProxy);
            _groupRole = new IPAMEntityGroupRole(clientProxy);
            _dhcpOptions = new IPAMEntityDhcpOptions(clientProxy);
            _dnsRecord = new IPAMEntityDnsRecord(clientProxy);
            _dnsZone = new IPAMEntityDnsZone(clientProxy);
            _dnsServer = new IPAMEntityDnsServer(clientProxy);
        }
    }
}
