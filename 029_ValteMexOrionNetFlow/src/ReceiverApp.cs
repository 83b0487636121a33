/*
 * Runs the flow collector service. Start builds the caches, the smart thread pool, the name
 * resolver, the packet factories, the workflow manager and one packet listener per configured
 * port, then registers periodic refresh and cleanup tasks with the shared Scheduler; Stop shuts
 * these down, listeners first. The workflow manager is given this object both as the packet event
 * handler and as the processor factory, so per-node processors are created here and drop or
 * unknown-traffic reports come back here. Those handlers bump performance counters, log, and raise
 * culture-aware notifications through UnknownTrafficNotifier. Name resolving and database
 * maintenance run only on the main engine, while other engines poll a shared ID to mirror
 * notification resets.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using ValteMex.Netflow.Common;
using ValteMex.Logging;
using ValteMex.Netflow.Common.WindowsFirewall;
using ValteMex.Netflow.DataBaseMaintenance;
using ValteMex.Orion.Common;
using ValteMex.Orion.NetFlow.Cbqos;
using ValteMex.Orion.NetFlow.DAL;
using ValteMex.Orion.NetFlow.InterfaceMappings;
using ValteMex.Orion.NetFlow.JobEngineSupport;
using ValteMex.Orion.NetFlow.SNMP;
using ValteMex.Orion.NetFlow.Workflow;
using Amib.Threading;

namespace ValteMex.Orion.NetFlow
{
    using Microsoft.Win32;

    using ValteMex.Netflow.Common.Licensing;
    using ValteMex.Netflow.Strings;
    using ValteMex.Orion.NetFlow.Interfaces;

    public partial class ReceiverApp : IPacketEventHandler, IPacketProcessorFactory
    {
        /// <summary>
        /// Shared by the instance members and by the static configuration properties, which log
        /// through it when reading a setting fails.
        /// </summary>
        private static readonly Log _log = new Log();
        /// <summary>
        /// The machine name has its hyphens replaced with underscores, so a host named "NTA-01" is
        /// passed as "NTA_01". The same instance is handed to every packet processor and flushed by
        /// the UpdateStats task.
        /// </summary>
        private readonly IUnmonitoredPortStats _portStats  = new UnmonitoredPortStats(Environment.MachineName.Replace("-", "_"));

        /// <summary>
        /// Created and started only when this engine is the main engine, so it stays null elsewhere
        /// and StopNameResolver then does nothing.
        /// </summary>
        private Thread _nameResolverThread;
        /// <summary>
        /// Keyed by UDP port. RefreshServicePortsCache compares its keys with
        /// FlowSettings.NetflowPorts to decide which listeners to shut down and which to create.
        /// </summary>
        private Dictionary<ushort, PacketListener> _netflowListeners;
        private PacketFactoryHelper _packetFactoryHelper;
        private ApplicationManager _appManager;
        private NodeCache _nodeCache;
        private MonitoredNodeCache _monitoredNodeCache;
        private NodeInterfaceCache _nodeInterfaceCache;
        /// <summary>
        /// Per-node auto-add state. It is locked in UnmanagedInterfaceNameResolved, and the same
        /// instance is passed to the InterfaceIndexMapper at startup.
        /// </summary>
        private Dictionary<int, int> _unmonitoredInterfaceNodeWarnings = new Dictionary<int, int>();
        /// <summary>
        /// Set once in InitializeService from IsThisMainEngine. It decides whether the name
        /// resolver thread and its two scheduled tasks exist.
        /// </summary>
        private bool _nameResolving = false;
        private NameResolver _nameResolver;

        private ToSCollection _tosCollection;
        private MonitoredProtocolCache _monitoredProtocolCache;
        private TLDomainCache _tlDomainCache;
        private IPAddressCache _ipCache;
        private INetFlowPacketWorkflowManager _workflowManager;

        /// <summary>
        /// Runs background work for most components: the node cache, statistics, interface mapping,
        /// cached data storage, the workflow manager and CBQoS. Stop waits for it to go idle before
        /// shutting it down.
        /// </summary>
        private Amib.Threading.SmartThreadPool _smartThreadPool;

        private CachedDataStorage _cachedDataStorage;

        /// <summary>
        /// Created with the configured initial packet size and 4096. The same pool goes to the
        /// workflow manager and to every listener, so they share packet buffers.
        /// </summary>
        private BufferMemoryPoolManager _pool;
        
        private CbqosController _cbqosController;
        private SnmpPoller _snmpPoller;
        private UnmanagedInterfaceNameResolver _unmanagedInterfaceNameResolver;
        
        private Dictionary<int, AutoAddNetflowSourceMappingState> _mappingStateDict;
        private INetFlowSettings _netFlowSettings;
        private IInterfaceIndexMapper _interfaceIndexMapper;
        private IEngineHelper _engineHelper;

        /// <summary>
        /// Built on first access, with a flag telling whether the installation type is plain Orion.
        /// Start, Stop, the scheduled tasks and the reset logic all consult it for
        /// IsThisMainEngine.
        /// </summary>
        private IEngineHelper EngineHelper 
        {
            get 
            {
                if (_engineHelper == null)
                {
                    _engineHelper = new EngineHelper(LicenseHelper.OrionInstallationType == InstallTypes.Orion);
                }
                return _engineHelper;
            }
        }

        internal IPAddressCache IPAddressCacheInstance
        {
            get
            {
                return _ipCache;
            }
        }

        internal INetFlowPacketWorkflowManager WorkflowManager
        {
            get
            {
                return _workflowManager;
            }
        }

        /// <summary>
        /// Only ever set to true in LicenseLimitReached, so the license-exceeded event is written
        /// at most once for the life of this instance.
        /// </summary>
        private bool licenseLimitReachedAlreadyFired;
        /// <summary>
        /// The reset ID last seen by a non-main engine. Comparing it with the global value tells
        /// the poll whether a new reset was requested.
        /// </summary>
        private string _lastResetUnknownTrafficNotificationsId;

        /// <summary>
        /// Each listener is shut down in turn. The dictionary is left populated, so Stop is not
        /// meant to be followed by another Start on the same instance.
        /// </summary>
        private void StopPacketListeners()
        {
            if (_netflowListeners != null)
            {
                foreach (PacketListener receiver in _netflowListeners.Values)
                {
                    _log.InfoFormat("Stopping packet listener on port {0}", receiver.Port);
                    receiver.Shutdown();
                    _log.Info("done");
                }
            }
        }

        /// <summary>
        /// Stop signals the resolver and Join then blocks until its Run method returns, so resolver
        /// work cannot overlap the later shutdown steps.
        /// </summary>
        private void StopNameResolver()
        {
            if (_nameResolverThread != null)
            {
                _log.Info("Stopping name resolver");
                _nameResolver.Stop();
                _nameResolverThread.Join();
                _log.Info("done");
            }
        }

        /// <summary>
        /// The ResolveAction handler is detached before stopping, so a resolution that completes
        /// late does not raise notifications during shutdown.
        /// </summary>
        private void StopUnmanagedInterfaceNameResolver()
        {
            if (_unmanagedInterfaceNameResolver != null)
            {
                _unmanagedInterfaceNameResolver.ResolveAction -= this.UnmanagedInterfaceNameResolved;
                _unmanagedInterfaceNameResolver.Stop();
                
            }
        }

        /// <summary>
        /// The configuration event must come after InitializeService, because it reads
        /// FlowSettings.NetflowPorts, which is refreshed there.
        /// </summary>
        public void Start()
        {
            InitializeService();

            // Raise configuration change event
            InvokeCurrentConfigurationEvent(culture => Resources.ResourceManager.GetString("NTALIBCODE_MM0_29", culture));
        }

        /// <summary>
        /// Listeners stop first so no new packets enter the pipeline. Then come the name resolvers,
        /// then the workflow manager and cached storage, which are drained before the thread pool.
        /// The pool gets at most two minutes to finish queued work items before it is shut down.
        /// </summary>
        public void Stop()
        {
            StopPacketListeners();
            StopNameResolver();
            StopUnmanagedInterfaceNameResolver();

            // The workflow manager is assigned late in InitializeService. This check also covers
            // the storage and pool shutdowns, which are only meaningful once it exists.
            if (_workflowManager != null)
            {
                _log.Info("Waiting for workflow manager");
                _workflowManager.Shutdown();
                _log.Info("done");
                _log.Info("Waiting for cacheDataManager(Including TopXX manager)");
                _cachedDataStorage.ShutDown();
                _log.Info("done");
                _log.Info("Waiting for all smart thread pool workitems finishes (max for 2 minutes interval). And shuting smart thread pool");
                _smartThreadPool.WaitForIdle(TimeSpan.FromMinutes(2));
                _smartThreadPool.Shutdown();
                _log.Info("done");
            }

            // Each optional component is disposed only if it was created. CBQoS, for example,
            // exists only when its setting is enabled.
            if (_cbqosController != null)
            {
                _cbqosController.Dispose();
            }

            if (_snmpPoller != null)
            {
                _snmpPoller.Dispose();
            }

            if (_legacyJobEngineV1Listener != null)
            {
                _legacyJobEngineV1Listener.Dispose();
            }
        }

        /// <summary>
        /// The message is built lazily per culture. The Windows event log gets the
        /// invariant-culture text, and the database event gets the current UI culture. status
        /// supplies the state text for the chosen culture.
        /// </summary>
        private void InvokeCurrentConfigurationEvent(Func<CultureInfo, string> status)
        {
            // List of monitored UDP ports
            StringBuilder ports = new StringBuilder();
            foreach (ushort port in FlowSettings.NetflowPorts)
            {
                ports.AppendFormat("{0},", port);
            }
            // Drops the trailing comma after the last port, so ports 2055 and 9995 give
            // "2055,9995". This relies on at least one port being configured.
            ports.Remove(ports.Length - 1, 1);

            string messagePorts = ports.ToString();
            
            Func<CultureInfo, string> serviceMessage = culture => string.Format(
                Resources.ResourceManager.GetString("NTALIBCODE_MM0_27", culture), 
                Environment.MachineName.ToUpperInvariant(), 
                status(culture), 
                messagePorts);

            // Log configureation change in the windows event log
            SWEventLogging.WriteEntry(serviceMessage(CultureInfo.InvariantCulture), EventLogEntryType.Information);
            EventsDAL.InsertEventWithZeroNodeID(NetFlowEventType.ServiceConfigurationChange, serviceMessage(Thread.CurrentThread.CurrentUICulture));
        }

        /// <summary>
        /// Order matters here. The caches and settings are created before the objects that take
        /// them as constructor arguments: the TLD cache before the name resolver context, and the
        /// workflow manager before the listeners that feed it. Scheduled tasks are registered only
        /// after everything they call exists.
        /// </summary>
        private void InitializeService()
        {
            using (_log.Block())
            {
                // The SmartThreadPool arguments are the idle timeout in milliseconds, the maximum
                // worker threads and the minimum worker threads. On 4 processors that is 4*2+6 =
                // 14 threads at most, with 1 kept alive.
                _smartThreadPool = new Amib.Threading.SmartThreadPool(2000, Environment.ProcessorCount * 2 + 6, 1);
                // Each pool thread picks up the configured UI culture, so localized messages
                // produced on worker threads match the rest of the service.
                _smartThreadPool.OnThreadInitialization += () => LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);
            
                _monitoredNodeCache = new MonitoredNodeCache(
                    new NetFlowSourcesDAL(), 
                    AppContext.LicenseManagerInstance.License, 
                    LicenseLimitReached,
                    _smartThreadPool);

                _nodeCache = new NodeCache(new NodesDAL());
                // Both warnings are raised by the node cache and counted and reported in the
                // handlers below.
                _nodeCache.UnmanagedNodeWarning += UnmanagedNodeWarningRaised;
                _nodeCache.NonPrimaryIpAddressWarning += NonPrimaryIpAddressWarningRaised;
                _nodeInterfaceCache = new NodeInterfaceCache(new InterfacesDAL());
                _ipCache = new IPAddressCache();
                // The IP address cache signals when its flush queue crosses a limit. The handler
                // pauses or resumes packet processing in response.
                _ipCache.FlushQueueCrossLimitEventHandler += this.IpAddressCache_FlushQueueCrossLimit;
                _netFlowSettings = new Settings();
                // Refreshed before the listener loop and the configuration event, both of which
                // read NetflowPorts.
                FlowSettings.Refresh();

                new NetFlowSummaryStateDAL().InitializeNetFlowSummaryState();

                _appManager = new ApplicationManager(new ApplicationsDAL(), new IPAddressGroupCollection(new IPAddressGroupDAL()));
                _appManager.Refresh();

                _tlDomainCache = new TLDomainCache();
                _tlDomainCache.Refresh();
            
                _tosCollection = new ToSCollection(new TypeOfServiceDAL(), new FlowEnginesDAL());
                _monitoredProtocolCache = new MonitoredProtocolCache(new MonitoredProtocolDAL());

                // Only the main engine resolves names. Other engines skip the resolver thread and
                // the two resolver-related scheduled tasks.
                _nameResolving = this.EngineHelper.IsThisMainEngine;
                if (!_nameResolving)
                {
                    _log.Info("Name resolving functionality has been disabled");
                }
                else
                {
                    var context = CreateNameResolverContext();
                    _nameResolver = new NameResolver(context);
                    _nameResolverThread = new Thread(_nameResolver.Run);
                    _nameResolverThread.Name = "Name Resolver";
                    LocaleHelper.UseUICultureFromConfiguration(_nameResolverThread);
                    // The application's shutdown event is passed as the thread argument to
                    // NameResolver.Run.
                    _nameResolverThread.Start(AppContext.ShuttingDownEvent);
                }

                // Started on every engine, unlike the name resolver. Unnamed unmanaged interfaces
                // are queued to it from UnmanagedInterfaceWarning, and it reports back through
                // ResolveAction.
                _unmanagedInterfaceNameResolver = new UnmanagedInterfaceNameResolver(new NodeQueryService(_nodeCache));
                _unmanagedInterfaceNameResolver.ResolveAction += UnmanagedInterfaceNameResolved;
                _unmanagedInterfaceNameResolver.Start();

                _mappingStateDict = new Dictionary<int, AutoAddNetflowSourceMappingState>();

                // InitialPacketSize falls back to 5000 when the memoryPool section or its key is
                // missing or unreadable.
                _pool = new BufferMemoryPoolManager(InitialPacketSize, 4096);

                TemplateSchemaManager.InitializeInstance(new DAL.TemplateSchemaDAL());

                // One factory per supported export format: NetFlow v1, v5 and v9, sFlow datagram
                // versions 2, 4 and 5, and IPFIX. The helper is passed to the workflow manager.
                _packetFactoryHelper = new PacketFactoryHelper(
                    new NetFlowV1PacketFactory(),
                    new NetFlowV5PacketFactory(),
                    new V9PacketFactory(),
                    new SFlowPacketFactory(SFlowPacketFactory.DatagramVersion.Version2),
                    new SFlowPacketFactory(SFlowPacketFactory.DatagramVersion.Version4),
                    new SFlowPacketFactory(SFlowPacketFactory.DatagramVersion.Version5),
                    new IPFIXFactory());
                
                //DbInspector init
                DbStatisticsHelper.Init(_smartThreadPool);

                // Receives the same state dictionary and node cache used here, so mapping results
                // it records are seen by UnmanagedInterfaceNameResolved.
                _interfaceIndexMapper = new InterfaceIndexMapper(
                    GlobalSettingsDALCached.InterfaceMappingEnabled, 
                    new NetFlowIfIndexMappingDAL(),
                    _smartThreadPool, _mappingStateDict, _nodeCache);

                _cachedDataStorage = new CachedDataStorage(new NetFlowDetailDAL(), new NetFlowSearchDAL(), new TopXXEntitiesDAL(), _smartThreadPool);

                // This object is passed as the processor factory and event handler, so the
                // workflow manager calls back into CreatePacketProcessor and the
                // IPacketEventHandler members.
                var mngr = new NetFlowPacketWorkflowManager(_packetFactoryHelper, this, _pool, _cachedDataStorage, _smartThreadPool, _nodeCache);
                _workflowManager = mngr;
                // Runs before the listeners start, so the initial reset event is written before
                // any unknown-traffic notifications can be raised.
                RaiseResetUnknownTrafficNotificationsForFirstTime();

                _netflowListeners = new Dictionary<ushort, PacketListener>();
                foreach (ushort nfPort in FlowSettings.NetflowPorts)
                {
                    CreateAndRegisterNewPacketListener(nfPort);
                }
                
                // Each scheduled task wraps one refresh or cleanup method below. The intervals
                // come from Settings, and some values are converted from milliseconds, seconds or
                // hours.
                Scheduler.Instance.Add(new ScheduledTask("RefreshServicePortsCache", RefreshServicePortsCache, null, Settings.RefreshServicePortsCacheTimer));
                Scheduler.Instance.Add(new ScheduledTask("CleanupNodeCache", CleanupNodeCache, null, Settings.RefreshNodeCacheTimer));
                Scheduler.Instance.Add(new ScheduledTask("UpdateFlowVersionInNodeCache", UpdateFlowVersionInNodeCache, null, Settings.RefreshFlowVersionNodeCache, false, true));
                Scheduler.Instance.Add(new ScheduledTask("RefreshLicensedNodeCache", RefreshLicensedNodeCache, null, Settings.RefreshLicensedNodeCacheTimer));
                Scheduler.Instance.Add(new ScheduledTask("CleanupNodeInterfaceCache", CleanupNodeInterfaceCache, null, Settings.CleanupNodeInterfaceCacheInterval));
                Scheduler.Instance.Add(new ScheduledTask("RefreshNodeInterfaceCacheManagedState", RefreshNodeInterfaceCacheManagedState, null, Settings.RefreshNodeInterfaceCacheManagedStateInterval));
                Scheduler.Instance.Add(new ScheduledTask("RefreshToSIDList", RefreshToSIDList, null, TimeSpan.FromMilliseconds(Settings.RefreshToSIDTimer)));
                Scheduler.Instance.Add(new ScheduledTask("RefreshMonitoredProtocolIDList", RefreshMonitoredProtocolIDList, null, TimeSpan.FromMilliseconds(Settings.RefreshMonitoredProtocolIDTimer)));
                // When the value is missing, the flush runs every 60 seconds.
                Scheduler.Instance.Add(new ScheduledTask("ForceFlushNewIPAddresses", ForceFlushIPAddressCacheInsertBucket, null, TimeSpan.FromSeconds(Settings.GetInt("ipAddressCache", "forceFlushInsertBucketTimer", 60)), false, true));
                // These two tasks use _nameResolver, which exists only when name resolving is
                // enabled for this engine.
                if (this._nameResolving)
                {
                    Scheduler.Instance.Add(new ScheduledTask("CheckFlowCorrelationCacheExpiration", CheckFlowCorrelationCacheExpiration, null, TimeSpan.FromHours(Settings.CheckCacheExpirationTimer), false, true));
                    Scheduler.Instance.Add(new ScheduledTask("RefreshNameResolverSetting", RefreshNameResolverSetting, null, TimeSpan.FromSeconds(Settings.RefreshNameResolverSettingTimer)));
                }
                Scheduler.Instance.Add(new ScheduledTask("RefreshTLDomainCList", RefreshTLDomainCList, null, TimeSpan.FromMilliseconds(Settings.RefreshTLDomainCListTimer)));
                Scheduler.Instance.Add(new ScheduledTask("UpdateStats", UpdatePDUStats, null, TimeSpan.FromMinutes(Settings.UpdatePDUStatsPeriod)));

                // Adds the maintenance task only if the scheduler does not already hold one. A bad
                // execution time is logged there instead of stopping startup.
                this.RegisterMaintenanceSchedulerTask(Scheduler.Instance);

                // Non-main engines capture the current global reset ID first, so the poll reacts
                // only to resets requested after this start.
                if (!this.EngineHelper.IsThisMainEngine)
                {
                    _lastResetUnknownTrafficNotificationsId = new GlobalStatesDAL().LastResetUnknownTrafficNotificationsId;
                    Scheduler.Instance.Add(new ScheduledTask("ResetNotificationsPoll", ResetUnknownTrafficNotificationsPoll, null, Settings.ResetUnknownTrafficNotificationsPollPeriod));
                }

                // Service Locator
                InitializeServiceLocator();

                // CBQoS polling is optional. The SNMP poller below is always created and carries
                // the interface mapping processor.
                if (Settings.CBQoSNTAPollerEnabled)
                {
                    _cbqosController = new CbqosController(Scheduler.Instance, _monitoredNodeCache, _smartThreadPool, this.EngineHelper);
                    _cbqosController.Init();
                }

                _snmpPoller = new SnmpPoller(this.EngineHelper, _monitoredNodeCache);
                _snmpPoller.AddProcessor(new InterfaceMappingsSnmpProcessor(_interfaceIndexMapper));
                _snmpPoller.Init();

                _legacyJobEngineV1Listener = new JobEngineV1.PollingJobsEventsV1();
                _legacyJobEngineV1Listener.StartListening();

                Collapse.ScheduleTasks(Scheduler.Instance);

                // When the Windows Firewall is on and this executable is not authorized, a warning
                // is logged and a firewall event is inserted. Startup continues either way.
                if (WindowsFirewallHelper.IsFirewallEnabled() && !WindowsFirewallHelper.IsApplicationAuthorized(System.Windows.Forms.Application.ExecutablePath))
                {
                    _log.WarnFormat("Current application [{0}] does not have an exception defined in the Windows FireWall", System.Windows.Forms.Application.ExecutablePath);
                    EventsDAL.InsertEvent(NetFlowEventType.WindowsFirewall, Resources.NTALIBCODE_MM0_15);
                }
            }
        }

        /// <summary>
        /// Registers the job scheduler factory implementation and installs the container as the
        /// global service locator. Because the method is static, it can be called without a
        /// ReceiverApp instance.
        /// </summary>
        public static void InitializeServiceLocator()
        {
            var container = new ServiceContainer();
            container.AddService<IJobSchedulerFactory>(typeof (JEv2JobSchedulerFactory));
            container.Initialize();

            ServiceLocator.Initialize(container);
        }

        /// <summary>
        /// Copies the current expiration and enabled settings into the running resolver, so
        /// configuration changes take effect without restarting the thread.
        /// </summary>
        private void RefreshNameResolverSetting(object state)
        {
            _nameResolver.CacheExpirationDays = Settings.CacheExpirationDays;
            _nameResolver.CacheExpirationDaysNotResolved = Settings.CacheExpirationDaysNotResolved;
            _nameResolver.Enabled = Settings.NameResolvingEnabled;
        }


        /// <summary>
        /// The context starts from the same settings that RefreshNameResolverSetting later
        /// reapplies. Its DNS helper shares the TLD domain cache refreshed by the
        /// RefreshTLDomainCList task.
        /// </summary>
        private NameResolverContext CreateNameResolverContext()
        {
            return new NameResolverContext()
            {
                NetFlowAddressToResolveDAL = new NetFlowAddressToResolveDAL(),
                FlowCorrelationDAL = new FlowCorrelationDAL(),
                MaxConcurrentRequests = Settings.MaxConcurrentNameResolution,
                NameResolutionService = new DNSNameResolutionService(),
                IDNSObjectHelper = new DNSObjectHelper(_tlDomainCache),
                CacheExpirationDays = Settings.CacheExpirationDays,
                CacheExpirationDaysNotResolved = Settings.CacheExpirationDaysNotResolved,
                CacheDeleteDays = Settings.CacheDeleteDays,
                Enabled = Settings.NameResolvingEnabled
            };
        }

        /// <summary>
        /// Looks up the sender by IP and returns null, with node still set, when the packet should
        /// be dropped. That happens when the node ID is 0, when the node is unmanaged and unmanaged
        /// nodes are not processed, or when the address is a non-primary IP with matching disabled.
        /// Otherwise a new processor is built for that node ID around the shared caches.
        /// </summary>
        NetFlowPacketProcessor IPacketProcessorFactory.CreatePacketProcessor(IPAddress nodeIPAddress, out Node node)
        {
            node = _nodeCache.FindNode(nodeIPAddress.ToString());

            bool matchingIsDisabled = node.IsNonPrimaryIpAddressWithDisabledMatching;

            if (node.Id == 0 || (node.Unmanaged && !Modes.ProcessUnmanagedNodes) || matchingIsDisabled)
            {
                // The non-primary case is checked first, so a node that is both unmanaged and
                // non-primary is logged as non-primary.
                if (matchingIsDisabled)
                {
                    _log.DebugFormat(
                        "Received packet from node's (ID={0}) non-primary IP address ({1}) and matching by more IP's is disabled. Dropping.",
                        node.Id,
                        node.IPAddress);
                }
                else
                {
                    _log.DebugFormat("Ignoring netflow packet from unmanaged node with id {0} and ip {1}", node.Id, node.IPAddress);
                }

                return null;
            }

            // Each processor gets its own detail and search DAL instances, while every cache and
            // the port statistics are shared among all processors.
            NetFlowDetailDAL netFlowDetailDAL = new NetFlowDetailDAL();

            NetFlowPacketProcessor processor = new NetFlowPacketProcessor(
                node.Id,
                netFlowDetailDAL,
                _nodeCache,
                _monitoredNodeCache,
                _nodeInterfaceCache,
                _appManager,
                new NetFlowSearchDAL(),
                _tosCollection,
                _monitoredProtocolCache,
                _portStats,
                this,
                _ipCache,
                _netFlowSettings,
                _interfaceIndexMapper);

            // These events are subscribed per processor and never detached here.
            processor.InvalidIPAddressWarning += InvalidIPAddressWarningRaised;
            processor.InterfaceAdded += InterfaceAddedRaised;            

            return processor;
        }

        /// <summary>
        /// Returns the seconds from now until the next occurrence of the given time of day, plus
        /// one. For "2:15 AM" checked at 10:00, parsing gives today at 02:15, which has passed, so
        /// 24 hours are added; the wait is 16h15m = 58500 s, and the method returns 58501.
        /// </summary>
        private static double GetTimeSpanForTheNextScheduledDatabaseMaintenance(string executionTime)
        {
            if (string.IsNullOrEmpty(executionTime))
            {
                throw new ArgumentException("DatabaseMaintenance execution time");
            }

            DateTime tempDateTime = DateTime.MinValue;
            Regex regex = new Regex(@"^(([1-9])|(1[0-2]))\:[0-5][0-9]\s[AM|PM|am|pm]{2,2}$|^([01]\d|2[0-3])(:[0-5]\d){1,2}$");

            // The input is rejected only if it fails both the regex and invariant-culture parsing,
            // so any string DateTime can parse is accepted.
            if (!regex.IsMatch(executionTime) && !DateTime.TryParse(executionTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out tempDateTime))     // Incorrect format
            { 
                throw new ArgumentException("Incorrect format for the DatabaseMaintenance execution time");
            }

            // A time-only string parses to that time on today's date, which is why the comparison
            // with Now decides between today and tomorrow.
            DateTime scheduledMaintenance = DateTime.Parse(executionTime, CultureInfo.InvariantCulture);

            // If the activation time will occur in next day
            if (scheduledMaintenance < DateTime.Now)
            {
                scheduledMaintenance = scheduledMaintenance.AddHours(24);
            }

            return ((scheduledMaintenance - DateTime.Now).TotalSeconds + 1);
        }

        /// <summary>
        /// Read from the detailsCache section. If the section or key is missing, GetSection returns
        /// null and ContainsKey throws, or Convert fails on a non-numeric value; both cases are
        /// caught and the default 5000 is used.
        /// </summary>
        internal static int SearchByCacheInitialSize
        {
            get
            {
                try
                {
                    Hashtable detailsCacheSettings = (Hashtable)ConfigurationManager.GetSection("detailsCache");
                    if (detailsCacheSettings.ContainsKey("searchByCacheInitialSize"))
                    {
                        return Convert.ToInt32(detailsCacheSettings["searchByCacheInitialSize"]);
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug("Caught exception when reading detailsCache searchByCacheInitialSize setting from app.config.", ex);
                }
                // If we don't know, we are just using default initial value
                return 5000;
            }
        }

        /// <summary>
        /// Same lookup pattern as SearchByCacheInitialSize, using the ipAddressCacheInitialSize key
        /// with a default of 1000.
        /// </summary>
        internal static int IpAddressCacheInitialSize
        {
            get
            {
                try
                {
                    Hashtable detailsCacheSettings = (Hashtable)ConfigurationManager.GetSection("detailsCache");
                    if (detailsCacheSettings.ContainsKey("ipAddressCacheInitialSize"))
                    {
                        return Convert.ToInt32(detailsCacheSettings["ipAddressCacheInitialSize"]);
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug("Caught exception when reading detailsCache ipAddressCacheInitialSize setting from app.config.", ex);
                }
                // If we don't know, we are just using default initial value
                return 1000;
            }
        }

        /// <summary>
        /// Unlike its neighbours, this reads through Settings.GetInt and falls back to 10000.
        /// </summary>
        internal static int FlowCacheInitialSize
        {
            get
            {
                return Settings.GetInt("detailsCache", "flowCacheInitialSize", 10000);
            }
        }



        /// <summary>
        /// Read from detailsCache.secondsToExpire. A missing section, a missing key or an
        /// unparsable value yields 20.
        /// </summary>
        internal static int DetailsCacheSecondsToExpire
        {
            get
            {
                try
                {
                    Hashtable detailsCacheSettings = (Hashtable)ConfigurationManager.GetSection("detailsCache");
                    if (detailsCacheSettings.ContainsKey("secondsToExpire"))
                    {
                        return Convert.ToInt32(detailsCacheSettings["secondsToExpire"]);
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug("Caught exception when reading detailsCache secondsToExpire setting from app.config.", ex);
                }
                //If we don't know we just use default expiration
                return 20;
            }
        }

        /// <summary>
        /// Read from detailsCache.maxSize. A missing section, a missing key or an unparsable value
        /// yields 10000.
        /// </summary>
        internal static int DetailsCacheMaxSize
        {
            get
            {
                try
                {
                    Hashtable detailsCacheSettings = (Hashtable)ConfigurationManager.GetSection("detailsCache");
                    if (detailsCacheSettings.ContainsKey("maxSize"))
                    {
                        return Convert.ToInt32(detailsCacheSettings["maxSize"]);
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug("Caught exception when reading detailsCache maxSize setting from app.config.", ex);
                }
                // If we don't know, we are just using default maximimum size
                return 10000;
            }
        }

        /// <summary>
        /// Read from memoryPool.initialPacketSize and used as the first argument of the buffer
        /// pool. A missing section, a missing key or an unparsable value yields 5000.
        /// </summary>
        private static int InitialPacketSize
        {
            get
            {
                try
                {
                    Hashtable detailsCacheSettings = (Hashtable)ConfigurationManager.GetSection("memoryPool");
                    if (detailsCacheSettings.ContainsKey("initialPacketSize"))
                    {
                        return Convert.ToInt32(detailsCacheSettings["initialPacketSize"]);
                    }
                }
                catch (Exception ex)
                {
                    _log.Debug("Caught exception when reading detailsCache maxSize setting from app.config.", ex);
                }
                // If we don't know, we are just using default initial packet size
                return 5000;
            }
        }

        /// <summary>
        /// Also reconciles listeners with the configured port list. For example, with listeners on
        /// {2055, 9995} and settings now {2055, 6343}, port 9995 is shut down and removed and 6343
        /// gets a new listener. The configuration event is raised only when something changed.
        /// </summary>
        private void RefreshServicePortsCache(object state)
        {
            _appManager.Refresh();
            _log.Debug("The ServicePortsCache was reloaded from database");

            // Refresh FlowSettings
            FlowSettings.Refresh();

            // Stop and remove listener when a port is removed
            ushort[] portsToRemove = _netflowListeners.Keys.Where(n => !FlowSettings.NetflowPorts.Contains(n)).ToArray();

            // Add and create listener when a new port is added
            ushort[] portsToAdd = FlowSettings.NetflowPorts.Where(n => !_netflowListeners.Keys.Contains(n)).ToArray();

            // Stop removed ports
            foreach (ushort port in portsToRemove)
            {
                _log.InfoFormat("Packet listener removed (port {0})", port);

                // Stop all listener
                _netflowListeners[port].Shutdown();
                _netflowListeners.Remove(port);
            }

            // Listen to new ports
            foreach (ushort port in portsToAdd)
            {
                _log.InfoFormat("Packet listener started (port {0})", port);
                CreateAndRegisterNewPacketListener(port);
            }

            if (portsToRemove.Length != 0 || portsToAdd.Length != 0)
            {
                // Raise Configuration change event
                InvokeCurrentConfigurationEvent(culture => Resources.ResourceManager.GetString("NTALIBCODE_MM0_30", culture));
            }
        }

        /// <summary>
        /// The listener is added to the dictionary before it starts, and its CriticalError event is
        /// wired first, so an error raised during Start reaches the handler.
        /// </summary>
        private void CreateAndRegisterNewPacketListener(ushort port)
        {
            PacketListener receiver = new PacketListener(FlowSettings.CollectionIPaddress, port, _workflowManager, _pool, this);
            _netflowListeners.Add(port, receiver);
            receiver.CriticalError += CriticalErrorRaised;
            receiver.Start();
        }

        private void UpdatePDUStats(object state)
        {
            _portStats.StatUpdate();
        }

        /// <summary>
        /// Runs on a scheduler thread, so the configured UI culture is applied before any localized
        /// text is produced. Only the main engine continues past the first check.
        /// </summary>
        private void ScheduledDatabaseMaintenance(object state)
        {
            LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);

            _log.Info("Scheduled DB maintenance executed.");

            // It would run only on Main
            if (!this.EngineHelper.IsThisMainEngine)
            {
                _log.Info("Scheduled DB maintenance skipped, this is not main engine.");
                return;
            }

            // The run counts as on schedule only when the current hour and minute equal the
            // configured time. For a configured time of 02:15, a run at 02:15 qualifies and a run
            // at 02:25 does not.
            var maintenanceTime = DateTime.Parse(Settings.DatabaseMaintenanceExecutionTime, CultureInfo.InvariantCulture);
            bool wasCalledOnScheduledTime = maintenanceTime.Hour == DateTime.Now.Hour &&
                                           maintenanceTime.Minute == DateTime.Now.Minute;

            // If the DatabaseMaintenance was not scheduler with the period of 1 day, schedule it
            if (Scheduler.Instance["ScheduledDatabaseMaintenance"].Interval != TimeSpan.FromDays(1))
            {
                // After the first automatic execution of the DB maintenance we change it's period to 1 day
                if (wasCalledOnScheduledTime)
                {
                    Scheduler.Instance["ScheduledDatabaseMaintenance"].Interval = TimeSpan.FromDays(1);
                }
            }

            // The CBQoS step runs on every main-engine invocation, even when general database
            // maintenance is disabled.
            NetflowDataBaseMaintenance.MaintainCBQoSTimeIncrements();

            // Do the database maintenance only if it is allowed
            if (Settings.DatabaseMaintenanceEnabled)
            {
                // The on-schedule flag is passed through, so the maintenance routine can tell a
                // timed run from an off-schedule one. Page load statistics are trimmed to the
                // configured top count in the same enabled branch.
                NetflowDataBaseMaintenance.ScheduledDatabaseMaintenance(wasCalledOnScheduledTime,
                    Settings.DatabaseMaintenanceExecutionTime, Settings.DatabaseMaintenanceFlowCorrelationCleanUpPeriod,
                    Settings.DatabaseMaintenancePeriod, Settings.DatabaseMaintenanceShrinkOnlyLogFile );

                NetFlowPageLoadStatsDAL.DeleteOldPageLoadStats(Settings.PageLoadStatsKeepTopCount);

                return;
            }

            _log.Info("Scheduled DB skipped because isn't enabled.");
        }

        /// <summary>
        /// Managed and unmanaged nodes expire from the cache after separate minute limits.
        /// </summary>
        private void CleanupNodeCache(object state)
        {
            _nodeCache.CleanupExpiredNodes(Settings.NodeCacheExpireTimeMinutes, Settings.UnmanagedNodeCacheExpireTimeMinutes);
        }

        /// <summary>
        /// Reloads the licensed node cache, which was created with the LicenseLimitReached
        /// callback.
        /// </summary>
        private void RefreshLicensedNodeCache(object state)
        {
            _monitoredNodeCache.RefreshCache();
        }

        /// <summary>
        /// Interface IDs for managed and unmanaged interfaces use separate expiry limits.
        /// </summary>
        private void CleanupNodeInterfaceCache(object state)
        {
            _nodeInterfaceCache.CleanupInterfaceIDExpired(Settings.NodeInterfaceIDCacheExpireTimeMinutes, Settings.NodeInterfaceIDCacheExpireTimeMinutesUnManaged);
        }

        private void RefreshNodeInterfaceCacheManagedState(object state)
        {
            _nodeInterfaceCache.UpdateInterfaceState();
        }

        private void RefreshTLDomainCList(object state)
        {
            _tlDomainCache.Refresh();
        }

        private void RefreshToSIDList(object state)
        {
            _tosCollection.Refresh();
        }

        private void RefreshMonitoredProtocolIDList(object state)
        {
            _monitoredProtocolCache.Refresh();
        }

        /// <summary>
        /// Scheduled only on the main engine, where _nameResolver is created.
        /// </summary>
        private void CheckFlowCorrelationCacheExpiration(object state)
        {
            _nameResolver.CheckExpiredDnsRecords();
        }

        /// <summary>
        /// The drop counter is bumped on every warning, but a notification is raised only while
        /// e.Count is below the configured maximum. With a maximum of 5, counts 0 through 4 notify.
        /// </summary>
        private void UnmanagedNodeWarningRaised(object source, UnmanagedNodeEventArgs e)
        {
            SWPerfMonCounters.IncrementCounter("Packet Dropped: Unmanaged Node", 1);

            if (e.Count < Settings.MaxNumberOfUnmanagedNodeWarnings)
            {
                UnknownTrafficNotifier.UnmanagedNode(e.Count, e.IPAddress);
            }
        }

        /// <summary>
        /// The display values are built as per-culture functions. The address falls back to a
        /// resource string when empty, and the node label prefers the cached node's DNS name, then
        /// the address.
        /// </summary>
        private void NonPrimaryIpAddressWarningRaised(object source, UnmanagedNodeEventArgs e)
        {
            SWPerfMonCounters.IncrementCounter("Packet Dropped: Non-primary IP address", 1);

            if (e.Count < Settings.MaxNumberOfNonPrimaryIpAddressWarnings)
            {
                Func<CultureInfo, string> nodeIp = (culture) => (e != null && !string.IsNullOrEmpty(e.IPAddress)) ? e.IPAddress : Resources.ResourceManager.GetString("NTALIBCODE_MM0_35", culture);               
                Node currentNode = _nodeCache.FindNode(e.IPAddress);
                Func<CultureInfo, string> nodeDns = (culture)=> (currentNode != null && !string.IsNullOrEmpty(currentNode.DnsName)) ? currentNode.DnsName : nodeIp(culture);
                UnknownTrafficNotifier.NotPrimaryNpmNodeIpAddress(nodeDns, nodeIp, e.Count);
            }
        }

        /// <summary>
        /// The message is written to the Windows event log, and then the listener's exception is
        /// rethrown on the thread that raised CriticalError.
        /// </summary>
        private void CriticalErrorRaised(object sender, ReceiverExceptionEventArgs e)
        {
            SWEventLogging.WriteEntry(e.ExceptionMessage, EventLogEntryType.Error);
            throw e.Exception;
        }

        /// <summary>
        /// Builds per-culture labels for the notification. The interface name falls back to
        /// "#index", or to a resource string when the index is 0, and the node label falls back
        /// from the DNS name to the IP.
        /// </summary>
        private void InterfaceAddedRaised(object source, UnmonitoredInterfaceNodeWarningEventArgs e)
        {
            Func<CultureInfo, string> interfaceIp = (culture) =>
            {
                return (!string.IsNullOrEmpty(e.NodeIP)) ? e.NodeIP : Resources.ResourceManager.GetString("NTALIBCODE_MM0_35", culture);
            };
            Func<CultureInfo, string> interfaceIndex = (culture) =>
            {
                if (e.InterfaceIndex == 0)
                {
                    return Resources.ResourceManager.GetString("NTALIBCODE_MM0_35", culture);
                }
                else
                {
                    return string.Format("#{0}", e.InterfaceIndex.ToString());
                }
            };

            Func<CultureInfo, string> InterfaceName = (culture) => (!string.IsNullOrEmpty(e.InInterfaceName)) ? e.InInterfaceName.ToString(CultureInfo.InvariantCulture) : interfaceIndex(culture);

            Node currentNode = _nodeCache.FindNode(e.NodeIP);

            Func<CultureInfo, string> nodeDns = (culture) => (currentNode != null && !string.IsNullOrEmpty(currentNode.DnsName)) ? 
                currentNode.DnsName : interfaceIp(culture);

            // Raise the event.
            UnknownTrafficNotifier.UnmonitoredInterfaceAdded(
                InterfaceName, 
                nodeDns, e.InputInterfaceId,
                currentNode.Id, e.StreamType);
        }

        /// <summary>
        /// PDUs with a zero IP address are only logged at debug level here, with their interface
        /// indexes, endpoints, protocol, packet count and layer-3 octet count.
        /// </summary>
        private void InvalidIPAddressWarningRaised(object source, InvalidIPAddressWarningEventArgs e)
        {
            string warningMessage = string.Format(@"
                Received PDU with IP Address of zero.
                IfIndexes: {0}->{1}, {2}:{3}->{4}:{5} ({6}) {7} {8}
                PDU will be dropped.",
                e.FlowPDU.InputIfIndex, e.FlowPDU.OutputIfIndex,
                e.FlowPDU.SourceIPAddress, e.FlowPDU.SourcePort,
                e.FlowPDU.DestinationIPAddress, e.FlowPDU.DestinationPort,
                e.FlowPDU.IPProtocolType,
                e.FlowPDU.NumberOfPackets, e.FlowPDU.NumberOfLayer3Octets);
            _log.Debug(warningMessage);
        }

        /// <summary>
        /// Suspend and resume use the same reason string, so the workflow manager can match this
        /// resume to its own suspend.
        /// </summary>
        private void IpAddressCache_FlushQueueCrossLimit(object source, FlushQueueCrossLimitEventArgs e)
        {
            string reason = "IPAddressCache/FlushQueue";
            if (e.OverLimit)
            {
                _workflowManager.SuspendPacketProcessing(reason);
            }
            else 
            {
                _workflowManager.ResumePacketProcessing(reason);
            }
        }

        /// <summary>
        /// Passed as a callback to MonitoredNodeCache. The message function is evaluated twice: in
        /// the UI culture for the database event and in the invariant culture for the log.
        /// </summary>
        public void LicenseLimitReached(object sender, EventArgs e)
        {
            Func<CultureInfo, string> warningMessage = culture => Resources.ResourceManager.GetString("NTALIBCODE_MM0_28", culture);
            
            if (!licenseLimitReachedAlreadyFired)
            {
                EventsDAL.InsertEventWithZeroNodeID(NetFlowEventType.ElementLevelLicenseExceeded, warningMessage(Thread.CurrentThread.CurrentUICulture));
                _log.Info(warningMessage(CultureInfo.InvariantCulture));
                licenseLimitReachedAlreadyFired = true;
            }
        }

        

        /// <summary>
        /// Scheduled every forceFlushInsertBucketTimer seconds (60 when unset). It pushes pending
        /// new addresses out of the insert bucket even if the bucket has not filled.
        /// </summary>
        public void ForceFlushIPAddressCacheInsertBucket(object sender)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("Force flush IPAddress Cache buffer");
            }

            IPAddressCacheInstance.ForceFlushInsertBucket();
        }

        /// <summary>
        /// Adds the maintenance task with its first run delayed until the next configured time. If
        /// a task of that name already exists, nothing changes. Any exception, such as an invalid
        /// execution time, is logged and swallowed, leaving the task unregistered.
        /// </summary>
        public void RegisterMaintenanceSchedulerTask(Scheduler instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            try
            {
                if (instance["ScheduledDatabaseMaintenance"] == null)
                {
                    TimeSpan secondsUntilScheduledDbMaintenance =
                        TimeSpan.FromSeconds(GetTimeSpanForTheNextScheduledDatabaseMaintenance(Settings.DatabaseMaintenanceExecutionTime));

                    instance.Add(new ScheduledTask("ScheduledDatabaseMaintenance", ScheduledDatabaseMaintenance,
                        null, secondsUntilScheduledDbMaintenance,
                        TimeSpan.FromMinutes(10), true, true));

                    _log.Info(string.Format("Schedulled DB maintenance task added! Interval: {0}", secondsUntilScheduledDbMaintenance));
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Error occured on restoring scheduler state. Exception message : {0}", ex.Message);
            }
        }

        public void UpdateFlowVersionInNodeCache(object state)
        {
            _nodeCache.UpdateFlowVersions();
        }

        /// <summary>
        /// The query returns 1 if any event of the reset type exists and 0 otherwise. The reset
        /// notification event is raised only on 0, so a new database gets one initial reset.
        /// </summary>
        public void RaiseResetUnknownTrafficNotificationsForFirstTime()
        {
            string eventExistsQuery = string.Format(
                "IF EXISTS(SELECT EventTime FROM [Events] WHERE EventType={0}) " +
                "SELECT 1 " +
                "ELSE " +
                "SELECT 0", (int)NetFlowEventType.ResetUnknownTrafficNotifications);

            using (System.Data.SqlClient.SqlCommand sqlCmd = SqlHelper.GetTextCommand(eventExistsQuery))
            {
                if ((int)SqlHelper.ExecuteScalar(sqlCmd) == 0)
                {
                    UnknownTrafficNotifier.RaiseResetNotificationEvent();
                }
            }
        }

        /// <summary>
        /// Only the main engine acts. It stores a fresh GUID as the global reset ID, which non-main
        /// engines pick up in their poll, then resets its own notifications and logs the request
        /// under accountId.
        /// </summary>
        public void ResetUnknownTrafficNotifications(string accountId)
        {
            if (!this.EngineHelper.IsThisMainEngine)
            {
                _log.Info("Reset Unknown Traffic Notifications ignored, this is not the main engine.");
                return;
            }

            _log.Info("Reset Unknown Traffic Notifications requested in Main.");
            new GlobalStatesDAL().LastResetUnknownTrafficNotificationsId = Guid.NewGuid().ToString();
            UnknownTrafficNotifier.ResetNotifications(_workflowManager, accountId);
        }

        /// <summary>
        /// Non-main engines compare the global reset ID with the last one they saw. A different
        /// value means the main engine requested a reset, so the local notifications are reset
        /// without writing another event, and the new ID is remembered so the reset happens once.
        /// </summary>
        private void ResetUnknownTrafficNotificationsPoll(object state)
        {
            _log.Verbose("Scheduled Reset Unknown Traffic Notifications poll.");
            if (this.EngineHelper.IsThisMainEngine)
            {
                _log.Info("Scheduled Reset Unknown Traffic Notifications poll skipped, this is the main engine.");
                return;
            }

            string lastGlobalResetUnknownTrafficNotificationsId = new GlobalStatesDAL().LastResetUnknownTrafficNotificationsId;
            if (lastGlobalResetUnknownTrafficNotificationsId == _lastResetUnknownTrafficNotificationsId)
            {
                _log.Verbose("Reset Unknown Traffic Notifications not requested.");
                return;
            }

            _log.Info("Reset Unknown Traffic Notifications requested.");
            _lastResetUnknownTrafficNotificationsId = lastGlobalResetUnknownTrafficNotificationsId;
            UnknownTrafficNotifier.ResetNotificationsNoEvent(_workflowManager);
        }

        /// <summary>
        /// Adds one to both the rate and the total counters for each packet. readBytes does not
        /// affect either counter.
        /// </summary>
        public void PacketReceived(int readBytes)
        {
            SWPerfMonCounters.IncrementCounter("Packets Received Per Second", 1);
            SWPerfMonCounters.IncrementCounter("Packets Received", 1);
        }

        /// <summary>
        /// Mirrors the listener's raw queue length into a performance counter as an absolute value
        /// rather than an increment.
        /// </summary>
        void IPacketEventHandler.PacketQueueLengthChanged(object sender, QueueLengthChangeEventArgs args)
        {
            SWPerfMonCounters.SetCounterValue("Raw Packet Queue Length", args.QueueLength);
        }

        void IPacketEventHandler.ListenerWarning(object sender, ListenerWarningEventArgs args)
        {
        }

        /// <summary>
        /// Counts and logs a packet from a node that is not monitored. The caller drops the packet.
        /// </summary>
        void IPacketEventHandler.UnmonitoredNodeWarning(object sender, UnmonitoredNodeEventArgs args)
        {
            // Raise counters
            SWPerfMonCounters.IncrementCounter("Packet Dropped: Unmonitored Node", 1);
            _log.DebugFormat("Received packet from unmonitored node id {0}. Packet will be dropped.", args.NodeId);
        }

        /// <summary>
        /// Uses the same label fallbacks as InterfaceAddedRaised, but also passes the interface IP
        /// function separately to the notifier.
        /// </summary>
        void IPacketEventHandler.UnmonitoredInterfaceWarning(object sender, UnmonitoredInterfaceNodeWarningEventArgs args)
        {
            Func<CultureInfo, string> interfaceIp = (culture) =>
            {
                return (!string.IsNullOrEmpty(args.NodeIP)) ? args.NodeIP : Resources.ResourceManager.GetString("NTALIBCODE_MM0_35", culture);
            };
            Func<CultureInfo, string> interfaceIndex = (culture) =>
            {
                if (args.InterfaceIndex == 0)
                {
                    return Resources.ResourceManager.GetString("NTALIBCODE_MM0_35", culture);
                }
                else
                {
                    return string.Format("#{0}", args.InterfaceIndex.ToString());
                }
            };

            Func<CultureInfo, string> interfaceName = (culture) => (!string.IsNullOrEmpty(args.InInterfaceName)) ? args.InInterfaceName.ToString(CultureInfo.InvariantCulture) :
                interfaceIndex(culture);     

            Node currentNode = _nodeCache.FindNode(args.NodeIP);           
            Func<CultureInfo, string> nodeDns = (culture) => (currentNode != null && !string.IsNullOrEmpty(currentNode.DnsName)) ? 
                currentNode.DnsName : interfaceIp(culture);

            // Raise the event.
            UnknownTrafficNotifier.UnmonitoredInterface(interfaceName, nodeDns, interfaceIp, args.InputInterfaceId,
                currentNode.Id, args.StreamType);
        }

        /// <summary>
        /// An interface without a name is queued for asynchronous resolution, and the resolver
        /// later calls UnmanagedInterfaceNameResolved through ResolveAction. A named interface goes
        /// straight there as a successful resolution.
        /// </summary>
        void IPacketEventHandler.UnmanagedInterfaceWarning(object sender, UnmanagedNodeInterfaceWarningEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NodeInterface.InterfaceName))
            {
                _unmanagedInterfaceNameResolver.AddInterfaceToResolve(e.NodeInterface);
            }
            else
            {
                UnmanagedInterfaceNameResolved(true, e.NodeInterface);
            }
        }

        /// <summary>
        /// Called with success from the resolver, or with true directly. When auto-add is on,
        /// events are suppressed while a node's interface mapping is still being fetched or already
        /// covers this interface. Otherwise it raises a manageable or unmanageable interface
        /// notification.
        /// </summary>
        private void UnmanagedInterfaceNameResolved(bool success, NodeInterfaceID nodeInterfaceId)
        {
            _log.InfoFormat("UnmanagedInterfaceNameResolved called for NodeID='{0}', InterfaceIndex='{1}'.", nodeInterfaceId.NodeId, nodeInterfaceId.InterfaceIndex);

            if (_netFlowSettings.IsAutoAddSources)
            {
                bool skipWarning = false;
                _log.Debug("UnmanagedInterfaceNameResolved: NetFlowSettings.IsAutoAddSources is true.");
                // Examine dictionary
                lock (_mappingStateDict)
                {
                    AutoAddNetflowSourceMappingState state;
                    if (_mappingStateDict.TryGetValue(nodeInterfaceId.NodeId, out state))
                    {
                        _log.DebugFormat("MappingStateDict contains entry with NodeId='{0}' and State='{1}'", nodeInterfaceId.NodeId, state);
                        if (state == AutoAddNetflowSourceMappingState.AskingInProgress)
                        {
                            _log.DebugFormat("MappingStateDict contains entry with NodeId='{0}' and State='{1}' so we go out from UnmanagedInterfaceNameResolved.", nodeInterfaceId.NodeId, state);
                            skipWarning = true;
                        }
                        else if (_interfaceIndexMapper.ContainsInterfaceMappingIndexForNode(nodeInterfaceId.NodeId, nodeInterfaceId.InterfaceIndex))
                        {
                            _log.DebugFormat("MappingStateDict contains entry with NodeId='{0}' and State='{1}' and InterfaceIndex='{2}' is contained in Mapping Dictionary so we go out from UnmanagedInterfaceNameResolved.", nodeInterfaceId.NodeId, state, nodeInterfaceId.InterfaceIndex);
                            skipWarning = true;
                        }
                        // else - happens when data from other nodes weren't filtered before (most cases from nodes which weren't in the database)
                        //      - when data are send from node in cache for a long time (data could by into cache even for 7 days)
                    }
                    else
                    {
                        // The first sighting of a node marks it as asking and starts the
                        // asynchronous mapping fetch. Later calls for that node are skipped while
                        // the state stays AskingInProgress.
                        _mappingStateDict.Add(nodeInterfaceId.NodeId, AutoAddNetflowSourceMappingState.AskingInProgress);
                        _log.DebugFormat("MappingStateDict doesn't contain entry with NodeId='{0}' so entry was added with state AskingInProgress and calling GetIfMappingAndUpdateStateDictAsync to obtain mapping table.", nodeInterfaceId.NodeId);
                        _interfaceIndexMapper.GetIfMappingAndUpdateStateDictAsync(nodeInterfaceId.NodeId);
                        skipWarning = true;
                    }
                }

                if (skipWarning)
                {
                    _log.InfoFormat("Waiting for interface mapping table on node: {0} and interfaceIndex: {1}. Skipping any events about this interface.", nodeInterfaceId.NodeId, nodeInterfaceId.InterfaceIndex);
                    // Suppressed interfaces have their notification flag reset, so a later packet
                    // can raise the warning again once mapping settles.
                    _workflowManager.ResetNotificationFlagForInterfaceOnNode(nodeInterfaceId.IPAddress, nodeInterfaceId);
                    return;
                }
            }

            Func<CultureInfo, string> interfaceIp = (culture) =>
            {
                return (!string.IsNullOrEmpty(nodeInterfaceId.IPAddress)) ? nodeInterfaceId.IPAddress : Resources.ResourceManager.GetString("NTALIBCODE_MM0_35", culture);
            };
            Func<CultureInfo, string> interfaceIndex = (culture) =>
            {
                if (nodeInterfaceId == null || nodeInterfaceId.InterfaceIndex == 0)
                {
                    return Resources.ResourceManager.GetString("NTALIBCODE_MM0_35", culture);
                }
                else
                {
                    return string.Format("#{0}", nodeInterfaceId.InterfaceIndex.ToString());
                }
            };

            Func<CultureInfo, string> interfaceName = (culture) => (!string.IsNullOrEmpty(nodeInterfaceId.InterfaceName)) ? nodeInterfaceId.InterfaceName.ToString(CultureInfo.InvariantCulture) :
                interfaceIndex(culture);

            Node currentNode = _nodeCache.FindNode(nodeInterfaceId.IPAddress);
            Func<CultureInfo, string> nodeDns = (culture) => (currentNode != null && !string.IsNullOrEmpty(currentNode.DnsName)) ? 
                currentNode.DnsName : interfaceIp(culture);

            if (success)
            {
                // Raise a notification that we can manage that interface!
                UnknownTrafficNotifier.UnmanagedInterface(interfaceIp, nodeDns, interfaceName, nodeInterfaceId.NodeId,
                    nodeInterfaceId.InterfaceIndex);
            }
            else
            {
                // Raise a notification that we can't manage that interface!
                UnknownTrafficNotifier.UnmanageableInterface(interfaceIp, nodeDns, interfaceName, nodeInterfaceId.NodeId,
                    nodeInterfaceId.InterfaceIndex);
            }
        }

        /// <summary>
        /// Counts and logs a PDU whose protocol is not monitored. The caller drops it.
        /// </summary>
        void IPacketEventHandler.UnmonitoredProtocolWarning(object sender, UnmonitoredProtocolWarningEventArgs e)
        {
            // Raise counters
            SWPerfMonCounters.IncrementCounter("PDU Dropped: Unmonitored Protocol", 1);
            _log.DebugFormat("Received PDU from unmonitored protocol id {0}.  PDU will be dropped.", e.ProtocolId);
        }

        /// <summary>
        /// Logs only. The notification for an added interface comes from the processor's
        /// InterfaceAdded event, handled by InterfaceAddedRaised.
        /// </summary>
        void IPacketEventHandler.InterfaceAdded(object sender, UnmonitoredInterfaceNodeWarningEventArgs args)
        {
            _log.DebugFormat("Added unmonitored interface index {0} on {1}.", args.InterfaceIndex, args.NodeIP);
        }
    }
}
