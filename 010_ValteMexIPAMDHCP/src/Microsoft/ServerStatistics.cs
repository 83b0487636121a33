using System;
using System.Collections.Generic;

namespace ValteMex.IPAM.DHCP.Microsoft
{
    /// <summary>
    /// Class ServerStatistics
    /// </summary>
    public class ServerStatistics
    {
        #region Variables

        /// <summary>
        /// These are uint, as in the native statistics. They count from the last service start, so
        /// they drop back when the service restarts and wrap after 4294967295.
        /// </summary>
        uint _discovers;
        uint _offers;
        uint _requests;
        uint _acks;
        uint _naks;
        uint _declines;
        uint _releases;

        DateTime _serverStartTime;

        /// <summary>
        /// Null until assigned. It is not created by this class, so callers should check it before
        /// enumerating.
        /// </summary>
        List<ScopeStatistics> _scopeInfos;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of BOOTP and DHCP requests for IP addresses received since the DHCP server was last started.
        /// </summary>
        public uint Discovers
        {
            get { return _discovers; }
            set { _discovers = value; }
        }

        /// <summary>
        /// Gets the number of offers (responses to a BOOTP or DHCP client's request for an IP address assignment) sent since the DHCP server was last started.
        /// </summary>
        public uint Offers
        {
            get { return _offers; }
            set { _offers = value; }
        }

        /// <summary>
        /// Gets the number of renewal requests to the DHCP server received since the server was last started.
        /// </summary>
        public uint Requests
        {
            get { return _requests; }
            set { _requests = value; }
        }

        /// <summary>
        /// Gets the number of DHCP acknowledgments (file location or IP address assignment) sent to DHCP clients since the DHCP server service was last started.
        /// </summary>
        public uint Acks
        {
            get { return _acks; }
            set { _acks = value; }
        }

        /// <summary>
        /// Gets the number of DHCP negative acknowledgments (failure to obtain networking parameters) sent to DHCP clients since the DHCP server service was last started.
        /// </summary>
        public uint Naks
        {
            get { return _naks; }
            set { _naks = value; }
        }

        /// <summary>
        /// Gets the number of times that a client has responded to a DHCP acknowledgment from the server indicating that the offered IP address is in use on the network (therefore the address is invalid).
        /// </summary>
        public uint Declines
        {
            get { return _declines; }
            set { _declines = value; }
        }

        /// <summary>
        /// Gets the number of DHCP release messages received from DHCP clients since the server was last started.
        /// </summary>
        public uint Releases
        {
            get { return _releases; }
            set { _releases = value; }
        }

        /// <summary>
        /// Gets a <see cref="DateTime"/> instance that represents the time this DHCP server was last started.
        /// </summary>
        public DateTime ServerStartTime
        {
            get { return _serverStartTime; }
            set { _serverStartTime = value; }
        }

        /// <summary>
        /// Gets the list of per-scope statistics.
        /// </summary>
        public List<ScopeStatistics> ScopeInfos
        {
            get { return _scopeInfos; }
            set { _scopeInfos = value; }
        }

        #endregion
    }
}
