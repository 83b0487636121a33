/*
 * Runs a worker loop that pulls batches of addresses needing reverse DNS from the database and
 * issues asynchronous lookups, capped by a semaphore of MaxConcurrentRequests permits that each
 * lookup callback releases. Each answer either sends the address back to the to-resolve table with
 * a new retry time or stores the hostname as a flow correlation insert or update. When the
 * nameResolver MaxSize setting is above zero, those writes are batched in three auto-flushing
 * lists that flush on size or age; otherwise every result is written at once. Stop signals the
 * loop, which then forces all three lists to flush before it exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.DAL;

namespace ValteMex.Orion.NetFlow
{
    internal class NameResolver
    {
        #region members

        private static readonly Log _log = new Log();

        private readonly NameResolverContext _context;
        private readonly int _maxDnsObjectCount;
        private readonly int _maxSeconds;

        /// <summary>
        /// Auto-reset event set by Stop; Run waits on it together with the caller's handle.
        /// </summary>
        private readonly EventWaitHandle _stopEvent;

        /// <summary>
        /// These three lists exist only when _maxDnsObjectCount is above zero; the Insert and
        /// Update methods below check the same condition before using them.
        /// </summary>
        private readonly AutoFlushingList<DNSObject> _InsertDnsCache;
        private readonly AutoFlushingList<DNSObject> _UpdateDnsCache;
        private readonly AutoFlushingList<IPAddressToResolve> _IPAddressToResolve;

        #endregion members

        /// <summary>
        /// Method to be executed in case <c>DnsObject</c> exceeds the maxCacheSize
        /// </summary>
        /// <param name="flushedAddresses"></param>
        private void Flush_UnresolvedIPs(List<IPAddressToResolve> flushedAddresses)
        {
            // Called by the unresolved list on flush; a failed database write is logged and the
            // flushed addresses are not queued again.
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Flushing {0} unresolved IPs back to IPAddressToResolve", flushedAddresses.Count);

            try
            {
                _context.NetFlowAddressToResolveDAL.AddUpdateAddresses(flushedAddresses);
            }
            catch (Exception ex)
            {
                _log.Error("An error occured trying to flush the unresolved IPs cache.", ex);
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="context"></param>
        public NameResolver(NameResolverContext context)
        {
            //NameResolver is not self contained. If you want to use this class, you will need to setup the passed in context. If not, you will get an exception.
            if (context == null)
                throw new ArgumentNullException("context");

            // Each dependency is checked up front so that a missing one fails here and not later
            // inside the worker loop or a lookup callback.
            if (context.NetFlowAddressToResolveDAL == null)
                throw new ArgumentException("Invalid context: NetFlowAddressToResolveDAL is null", "context");

            if (context.FlowCorrelationDAL == null)
                throw new ArgumentException("Invalid context: FlowCorrelationDAL is null", "context");

            if (context.NameResolutionService == null)
                throw new ArgumentException("Invalid context: NameResolutionService is null", "context");
            if (context.IDNSObjectHelper == null)
                throw new ArgumentException("Invalid context: IDNSObjectHelper is null", "context");

            // Auto-reset, so a single Stop releases a single wait in Run.
            this._stopEvent = new EventWaitHandle(false, EventResetMode.AutoReset);
            this._context = context;
            // Config is read once here; changing the nameResolver section later does not resize
            // these caches.
            this._maxDnsObjectCount = MaxSize;
            this._maxSeconds = MaxSeconds;
            if (this._maxDnsObjectCount > 0)
            {
                // The insert and update lists use the count from MaxSize and an age of MaxSeconds
                // seconds, both read from the nameResolver section of the config file.
                this._InsertDnsCache = new AutoFlushingList<DNSObject>(new TimeSpan(0, 0, this._maxSeconds), this._maxDnsObjectCount, "Insert Dns Cache");
                this._InsertDnsCache.Flush += new AutoFlushingContainer<List<DNSObject>, DNSObject, bool>.FlushDelegate(Flush_InsertDnsCache);

                this._UpdateDnsCache = new AutoFlushingList<DNSObject>(new TimeSpan(0, 0, this._maxSeconds), this._maxDnsObjectCount, "Update Dns Cache");
                this._UpdateDnsCache.Flush += new AutoFlushingContainer<List<DNSObject>, DNSObject, bool>.FlushDelegate(Flush_UpdateDnsCache);

                // TimeSpan(0, TTL, 0) is hours, minutes, seconds, so the default TTL of 10 gives a
                // 10-minute age limit, with UnresolvedIPsMaxCount (default 1000) as the size
                // limit.
                this._IPAddressToResolve = new AutoFlushingList<IPAddressToResolve>(new TimeSpan(0, UnresolvedIPsTTL, 0), UnresolvedIPsMaxCount, "IP UnResolved Cache Size");
                this._IPAddressToResolve.Flush += new AutoFlushingContainer<List<IPAddressToResolve>, IPAddressToResolve, bool>.FlushDelegate(Flush_UnresolvedIPs);
            }
        }

        /// <summary>
        /// Stops the name resolver
        /// </summary>
        public void Stop()
        {
            if (_log.IsDebugEnabled)
                _log.Debug("Name resolver is stopping");

            _stopEvent.Set();
        }

        /// <summary>
        /// runs the name resolver
        /// </summary>
        /// <param name="obj"></param>
        public void Run(object obj)
        {
            // Run expects the caller's WaitHandle passed as an object, as a thread start routine
            // would receive it.
            if (obj == null)
                throw new ArgumentNullException("obj");

            try
            {
                var continueEvent = (WaitHandle)obj;
                // The semaphore starts with all permits free; each lookup in flight holds one
                // permit, so at most MaxConcurrentRequests lookups run at once.
                var ourPool = new Semaphore(_context.MaxConcurrentRequests, _context.MaxConcurrentRequests);
                var waitHandles = new[] { continueEvent, _stopEvent };
                bool continueLoop = true;

                while (continueLoop)
                {
                    try
                    {
                        // Batch keyed by the numeric IP sort value, mapping each address to the
                        // DNS function to run; a new dictionary is made for each batch.
                        var ipAddress = new Dictionary<double, DNSFunction>(50);

                        do
                        {
                            // Waits NameResolverDelay milliseconds; a signal on either handle, not
                            // only the stop event, ends the loop after flushing the caches.
                            int indexOfTrippedHandle = WaitHandle.WaitAny(waitHandles, NameResolverDelay);

                            if (indexOfTrippedHandle != WaitHandle.WaitTimeout)
                            {
                                continueLoop = false;
                                FlushAllCaches();
                                break;
                            }

                            // On timeout, a batch is fetched only while resolving is enabled; a
                            // successful fetch leaves the wait loop, otherwise it waits again.
                            if (_context.Enabled)
                                if (_context.NetFlowAddressToResolveDAL.TryGetNextXAddressesToResolve(ipAddress, GlobalSettingsDALCached.NameResolver_RowsToFetchForNameResolutionCount))
                                    break;

                        } while (continueLoop);

                        if (continueLoop)
                        {
                            if (ipAddress.Count > 0)
                            {
                                foreach (var ip in ipAddress)
                                {
                                    // Blocks while all permits are taken, throttling the batch to
                                    // the number of lookups in flight.
                                    ourPool.WaitOne();

                                    try
                                    {
                                        DNSObject dnsObject = MakeDNSObject(ip.Key, ip.Value);
                                        BeginDnsLookup(dnsObject, ourPool);
                                    }
                                    catch (Exception ex)
                                    {
                                        // The lookup was never started, so no callback will return
                                        // this permit; it is released here instead.
                                        ourPool.Release();
                                        _log.Error("Name Resolver Error.  Name resolving will continue.", ex);
                                    }
                                }
                                // Permits are returned by the lookup callbacks.
                                continue;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors in one pass are logged and the loop goes on; only an exception
                        // outside this try, such as an invalid cast of obj, ends the thread.
                        _log.Error("Name Resolver Error.  Name resolving will continue.", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("An error occured in the NameResolver thread. Name resolving stopped.", ex);
            }
        }

        public void CheckExpiredDnsRecords()
        {
            // CheckExpired is passed a zero span; nothing is checked while resolving is disabled.
            if (_context.Enabled)
                _context.FlowCorrelationDAL.CheckExpired(TimeSpan.FromDays(0));
        }

        private void FlushAllCaches()
        {
            this._InsertDnsCache.ForceFlush();
            this._UpdateDnsCache.ForceFlush();
            this._IPAddressToResolve.ForceFlush();
        }

        /// <summary>
        /// The setters of this and the next two properties write through to the shared context and
        /// log only when the value actually changes.
        /// </summary>
        public TimeSpan CacheExpirationDays
        {
            get { return _context.CacheExpirationDays; }
            set
            {
                if (_context.CacheExpirationDays.CompareTo(value) != 0)
                    _log.InfoFormat("Name resolver CacheExpirationDays was changed from {0} to {1}", _context.CacheExpirationDays.TotalDays, value.TotalDays);

                _context.CacheExpirationDays = value;
            }
        }

        public TimeSpan CacheExpirationDaysNotResolved
        {
            get { return _context.CacheExpirationDaysNotResolved; }
            set
            {
                if (_context.CacheExpirationDaysNotResolved.CompareTo(value) != 0)
                    _log.InfoFormat("Name resolver CacheExpirationDaysNotResolved was changed from {0} to {1}", _context.CacheExpirationDaysNotResolved.TotalDays, value.TotalDays);

                _context.CacheExpirationDaysNotResolved = value;
            }
        }

        public bool Enabled
        {
            get { return _context.Enabled; }
            set
            {
                if (_context.Enabled != value)
                    _log.InfoFormat("Name resolver was {0}", value ? "enabled" : "disabled");

                _context.Enabled = value;
            }
        }

        private static int UnresolvedIPsTTL
        {
            get
            {
                try
                {
                    // The nameResolver section is cast to Hashtable; a missing key falls through
                    // to the default and a bad value or cast is logged at debug level before the
                    // default is used.
                    var nameResolverConfigData = (Hashtable)ConfigurationManager.GetSection("nameResolver");
                    if (nameResolverConfigData != null && nameResolverConfigData.ContainsKey("unresolvedIPsCacheTTL"))
                    {
                        int maxSize = Convert.ToInt32(nameResolverConfigData["unresolvedIPsCacheTTL"]);
                        return maxSize;
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug("Key(unresolvedIPsCacheTTL)! Caught exception when reading nameResolver max TTL for unresolved IPs, in min, from app.config.", ex);
                }

                //using default for 10 min TTL
                return 10;
            }
        }

        private static int UnresolvedIPsMaxCount
        {
            get
            {
                try
                {
                    var nameResolverConfigData = (Hashtable)ConfigurationManager.GetSection("nameResolver");
                    if (nameResolverConfigData != null && nameResolverConfigData.ContainsKey("unresolvedIPsMaxCount"))
                    {
                        int maxSize = Convert.ToInt32(nameResolverConfigData["unresolvedIPsMaxCount"]);
                        return maxSize;
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug("Key(unresolvedIPsMaxCount)!Caught exception when reading nameResolver max number of unresolved IPs from app.config.", ex);
                }

                return 1000;
            }
        }

        /// <summary>
        /// the delay (in miliseconds)before all the rows in cache will be resolved
        /// </summary>
        private static int NameResolverDelay
        {
            get
            {
                // The global setting is read in seconds and returned in milliseconds for
                // WaitHandle.WaitAny, so 5 becomes 5000.
                return GlobalSettingsDALCached.NameResolver_NameResolverDelay * 1000;
            }
        }

        /// <summary>
        /// Number of <c>DNSObject</c>s that will be held in a cache at once
        /// </summary>
        private static int MaxSize
        {
            get
            {
                try
                {
                    Hashtable nameResolverConfigData = (Hashtable)ConfigurationManager.GetSection("nameResolver");
                    if (nameResolverConfigData != null && nameResolverConfigData.ContainsKey("maxCacheSize"))
                    {
                        int maxSize = Convert.ToInt32(nameResolverConfigData["maxCacheSize"]);
                        // A value below 1 is returned as it is and turns batching off entirely, so
                        // each result goes straight to the database.
                        if (maxSize < 1)
                            _log.Info("IP Address Caching has been turned off.");
                        else
                            _log.Info("IP Address Caching is on.");

                        return maxSize;
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug("Caught exception when reading nameResolver max dns object count from app.config.", ex);
                }

                // max size missing from app.config so using default
                return 250;
            }
        }

        /// <summary>
        /// Number of secconds after which we will flush our cach
        /// </summary>
        private static int MaxSeconds
        {
            get
            {
                try
                {
                    Hashtable nameResolverConfigData = (Hashtable)ConfigurationManager.GetSection("nameResolver");
                    if (nameResolverConfigData != null && nameResolverConfigData.ContainsKey("maxCacheSeconds"))
                    {
                        int maxSeconds = Convert.ToInt32(nameResolverConfigData["maxCacheSeconds"]);
                        // Values below 1 are raised to 1, so the flush age is never zero or
                        // negative.
                        return (maxSeconds < 1) ? 1 : maxSeconds;
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug("Caught exception when reading nameResolver max dns object seconds from app.config.", ex);
                }

                // max size missing from app.config so using default
                return 20;
            }
        }

        #region DNS Lookup

        /// <summary>
        /// Carries the lookup's DNS object and the semaphore through the async state, so the
        /// callback can fill in the result and return the permit it holds.
        /// </summary>
        private class DnsLookupState
        {
            private readonly DNSObject _dnsObject;
            private readonly Semaphore _pool;

            public DnsLookupState(DNSObject dnsObject, Semaphore pool)
            {
                this._dnsObject = dnsObject;
                this._pool = pool;
            }

            public DNSObject DNSObject
            {
                get { return _dnsObject; }
            }

            public Semaphore Pool
            {
                get { return _pool; }
            }
        }

        /// <summary>
        /// Queues up a DNS lookup using the permission passed in to grab the DNS name for the given address.
        /// </summary>
        private void BeginDnsLookup(DNSObject dnsObject, Semaphore pool)
        {
            SWPerfMonCounters.IncrementCounter("IP Requests Per Second", 1);
            // DnsLookupComplete is the completion callback; it is the normal point where the
            // permit taken in Run is released.
            _context.NameResolutionService.BeginResolveIpAddress(dnsObject.IPAddress, DnsLookupComplete, new DnsLookupState(dnsObject, pool), Settings.DnsResolverUserNetbios);
        }

        /// <summary>
        /// This is the callback method that the netflow processor will call when the request for DNS Name lookup is serviced.
        /// </summary>
        /// <param name="asyncResult"></param>
        private void DnsLookupComplete(IAsyncResult asyncResult)
        {
            var state = (DnsLookupState)asyncResult.AsyncState;
            var dnsObject = state.DNSObject;

            try
            {
                try
                {
                    #region perfmon counter

                    SWPerfMonCounters.IncrementCounter("IP Responses Per Second", 1);

                    #endregion

                    // An empty or null answer becomes an empty hostname, which ProcessDNSResponse
                    // treats as unresolved.
                    string reverseLookupHostname = _context.NameResolutionService.EndResolveIpAddress(asyncResult);

                    if (String.IsNullOrEmpty(reverseLookupHostname)) dnsObject.Hostname = string.Empty;
                    else dnsObject.Hostname = reverseLookupHostname.Trim();
                }
                catch (SocketException sex)
                {
                    // A socket error is recorded as an empty hostname, so the address is queued
                    // for another try instead of being dropped.
                    _log.Debug("Name resolution socket error", sex);
                    // Make an empty host name in the cache.
                    dnsObject.Hostname = string.Empty;
                }

                // Any exception other than SocketException skips this call, but the finally below
                // still returns the permit.
                ProcessDNSResponse(dnsObject);
            }
            finally
            {
                state.Pool.Release();
            }
        }

        private void ProcessDNSResponse(DNSObject dnsobj)
        {
            string ipString = string.Empty;
            if (!string.IsNullOrEmpty(dnsobj.IPAddress))
            {
                ipString = dnsobj.IPAddress;
            }
            string hostname = string.Empty;
            if (!string.IsNullOrEmpty(dnsobj.Hostname))
            {
                hostname = dnsobj.Hostname;
            }

            bool unresolved = hostname.Length == 0 || hostname == ipString;

            if (unresolved)
            {
                // Retry time is now plus the not-resolved span; Duration() takes the absolute
                // value, so a negative setting still gives a future time.
                InsertAddressToResolve(new IPAddressToResolve((long)dnsobj.IPAddressSort, (byte)dnsobj.FuncID, DateTime.Now.Add(_context.CacheExpirationDaysNotResolved.Duration()), false));
                SWPerfMonCounters.IncrementCounter("IP UnResolved Per Second", 1);
                SWPerfMonCounters.IncrementCounter("DNS failed resolves (total)", 1);
            }
            else
            {
                SWPerfMonCounters.IncrementCounter("IP Resolved Per Second", 1);
                SWPerfMonCounters.IncrementCounter("DNS completed resolves (total)", 1);

                //Obtain the domain from the hostname
                dnsobj.Domain = _context.IDNSObjectHelper.ParseDomain(hostname);

                if (hostname.Length > 200)
                {
                    // Keeps the last 200 characters, so a 250-character name keeps characters 50
                    // through 249 and its domain suffix survives.
                    hostname = hostname.Substring(hostname.Length - 200, 200);
                    _log.DebugFormat("hostname exceeded 200 chars IPAddress={0} Hostname={1} dnsobj.hostname={2}", dnsobj.IPAddress, hostname, dnsobj.Hostname);
                }

                dnsobj.Hostname = hostname;

                // Set the cache expiration for when the DNS Name should be looked up again
                dnsobj.CacheExpiration = DateTime.Now.Add(_context.CacheExpirationDays.Duration());
                // A Scan result is new and gets a delete time and an insert; any other function
                // updates an existing correlation row.
                if (dnsobj.FuncID == DNSFunction.Scan)
                {
                    dnsobj.CacheDelete = DateTime.Now.Add(_context.CacheDeleteDays.Duration());
                    InsertFlowCorrelation(dnsobj);
                }
                else
                {
                    UpdateFlowCorrelation(dnsobj);
                }
            }
        }

        /// <summary>
        /// Creates a new DnsObject and sets the CacheExpiration(if the FuncID is set to Check) property
        /// based on it's FuncID.
        /// </summary>
        private DNSObject MakeDNSObject(double ipAddressSort, DNSFunction function)
        {
            DNSObject dnsObject = new DNSObject(ipAddressSort, _context.CacheExpirationDaysNotResolved, _context.CacheDeleteDays);

            dnsObject.FuncID = function;
            // Only Check objects get an early expiry here; a successful lookup later replaces it
            // with the resolved span in ProcessDNSResponse.
            if (function == DNSFunction.Check)
            {
                dnsObject.CacheExpiration = DateTime.Now.Add(_context.CacheExpirationDaysNotResolved.Duration());
            }

            return dnsObject;
        }

        /// <summary>
        /// Inserts an IPAddress that couldn't be resolved in memory cache and queues for insert if a cache fluash occurs
        /// </summary>
        /// <param name="ipaddress"></param>
        private void InsertAddressToResolve(IPAddressToResolve ipaddress)
        {
            // Uses the same switch as the DNS caches, not the unresolved list's own size limit.
            if (this._maxDnsObjectCount > 0)
            {
                this._IPAddressToResolve.Add(ipaddress);
            }
            else
            {
                _context.NetFlowAddressToResolveDAL.AddAddresses(new List<IPAddressToResolve>() { ipaddress });
            }
        }

        /// <summary>
        /// Inserts an flow correlation, updates flow data if a cache flush is triggered. 
        /// </summary>
        /// <param name="dnsobj"></param>
        private void InsertFlowCorrelation(DNSObject dnsobj)
        {
            if (this._maxDnsObjectCount > 0)
            {
                // insert it into our cache and we will insert it in with all the ones
                // in the cache.
                this._InsertDnsCache.Add(dnsobj);
            }
            else
            {
                this._context.FlowCorrelationDAL.InsertHost(dnsobj);
            }
        }

        /// <summary>
        /// Queues up a flow correlation for update. Update happens after reaching max cache size or timeout occurs
        /// </summary>
        /// <param name="dnsobj"></param>
        private void UpdateFlowCorrelation(DNSObject dnsobj)
        {
            if (this._maxDnsObjectCount > 0)
            {
                this._UpdateDnsCache.Add(dnsobj);
            }
            else
            {
                this._context.FlowCorrelationDAL.UpdateHost(dnsobj);
            }
        }

        /// <summary>
        /// Method to be executed when cache exceeds limits
        /// </summary>
        /// <param name="flushedItems"></param>
        private void Flush_InsertDnsCache(List<DNSObject> flushedItems)
        {
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Flushing {0} dns objects to insert", flushedItems.Count);

            try
            {
                // Errors are logged and swallowed so that the flush does not throw back into the
                // auto-flushing list; the flushed items are not requeued.
                _context.FlowCorrelationDAL.InsertHosts(flushedItems);
            }
            catch (Exception ex)
            {
                _log.Error("An error occured trying to flush the insert DNS cache.", ex);
            }
        }

        private void Flush_UpdateDnsCache(List<DNSObject> flushedItems)
        {
            if (_log.IsDebugEnabled)
                _log.DebugFormat("Flushing {0} dns objects to update", flushedItems.Count);

            try
            {
                _context.FlowCorrelationDAL.UpdateHosts(flushedItems);
            }
            catch (Exception ex)
            {
                _log.Error("An error occured trying to flush the update DNS cache.", ex);
            }
        }
        #endregion
    }
}
