/*
 * Runs a flow-receiver service's whole life in one static class: Initialize starts a worker thread
 * that waits for SQL Server, checks the database and the license, creates performance counters,
 * registers periodic tasks and then starts the receiver and the scheduler. Stop and the
 * license-failure handler undo parts of that startup. Shared state is the manual-reset shutdown
 * event, the lazily built license manager, the business-layer plugin (set only during startup) and
 * the last reported clock-skew level. The scheduled tasks re-check clock skew against the
 * database, queue stale endpoint addresses for DNS re-resolution, refresh the keep-alive row,
 * re-check the license and sample averaged counters.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Management;
using System.Text;
using System.Threading;
using ValteMex.Common.Utility;
using ValteMex.Logging;
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Common.Licensing;
using ValteMex.Netflow.Common.Utility;
using ValteMex.Netflow.Strings;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// Static holder that the service entry point drives through Initialize and Stop; every member
    /// is static, so all callers share one receiver, one shutdown event and one plugin.
    /// </summary>
    public static class AppContext
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Starts unsignaled; once Stop sets it, it stays signaled, so every later wait or
        /// IsShuttingDown check sees the shutdown.
        /// </summary>
        private static ManualResetEvent shuttingDownEvent = new ManualResetEvent(false);
        /// <summary>
        /// Created when the type is initialized, so ReceiverAppObject is never null, even before
        /// Initialize runs.
        /// </summary>
        private static ReceiverApp _ReceiverApp = new ReceiverApp();

        /// <summary>
        /// Built on first read of LicenseManagerInstance and then reused for both the startup
        /// license check and the hourly one.
        /// </summary>
        private static LicenseManager licenseManagerInstance = null;
        private static NTABusinessLayerPlugin _businessLayerPlugin = null;

        /// <summary>
        /// Lazily creates the manager once, choosing the licensing implementation from the
        /// installation type; later reads return the same instance.
        /// </summary>
        public static LicenseManager LicenseManagerInstance
        {
            get
            {
                if (licenseManagerInstance == null)
                {
                    ILicensing licenserObject;
                    // A LicenceReceiver installation gets a LicenseReceiver; every other
                    // installation type gets Licensing.
                    if (LicenseHelper.OrionInstallationType == InstallTypes.LicenceReceiver)
                        licenserObject = new LicenseReceiver();
                    else
                        licenserObject = new Licensing();

                    licenseManagerInstance = new LicenseManager(licenserObject);
                }

                return licenseManagerInstance;
            }
        }

        /// <summary>
        /// Gets the receiver app object used by the service
        /// </summary>
        public static ReceiverApp ReceiverAppObject
        {
            get { return _ReceiverApp; }
        }

        /// <summary>
        /// This manual reset event is modified when the shutdown signal is sent to the server.
        /// </summary>
        public static EventWaitHandle ShuttingDownEvent
        {
            get { return shuttingDownEvent; }
        }

        /// <summary>
        /// Returns true if the shutdown event is signaled.
        /// </summary>
        public static bool IsShuttingDown
        {
            get
            {
                // A zero timeout makes this a non-blocking test: it returns the event's current
                // state without waiting.
                return ShuttingDownEvent.WaitOne(0, false);
            }
        }

        /// <summary>
        /// Gets the machine's host name from the .Net interface in UPPERCASE form.
        /// </summary>
        public static string HostName
        {
            get
            {
                // A non-empty OverrideHostName wins over the machine name; either way the result
                // is upper-cased with invariant rules, so "flow-01" becomes "FLOW-01".
                string hostName = Properties.Settings.Default.OverrideHostName;
                if (string.IsNullOrEmpty(hostName))
                    return Environment.MachineName.ToUpperInvariant();
                return hostName.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Port number used for business layer communication.
        /// </summary>
        public static int BusinessLayerPort
        {
            get
            {
                // Reads the plugin field, which is assigned only inside Initialize's worker
                // thread, so this has a value only after that thread has created the plugin.
                return _businessLayerPlugin.BusinessLayerPort;
            }
        }

        /// <summary>
        /// Stops the application.
        /// </summary>
        public static void Stop()
        {
            // trigger the shutdown event.
            ShuttingDownEvent.Set();

            // stop the Netflow receiver so it can complete any pending I/O
            ReceiverAppObject.Stop();
            
            // The log text below is formatted with the invariant culture, while the database event
            // text uses the overload without a culture, which resolves against the current UI
            // culture.
            var resources = Resources.ResourceManager;
            var culture = CultureInfo.InvariantCulture;
            
            SWEventLogging.WriteEntry
            (
                string.Format(resources.GetString("NTALIBCODE_MM0_26", culture), Environment.MachineName.ToUpperInvariant()),
                EventLogEntryType.Information
            );

            // Records the stop with a zero node ID, since it concerns the service rather than any
            // monitored node.
            EventsDAL.InsertEventWithZeroNodeID(NetFlowEventType.ServiceStopped, string.Format(resources.GetString("NTALIBCODE_MM0_26"), Environment.MachineName.ToUpperInvariant()));

            // The null-conditional call covers a Stop that arrives before startup created the
            // plugin, for example while Initialize is still waiting for SQL Server.
            _businessLayerPlugin?.Stop();
        }

        /// <summary>
        /// Scheduled every five minutes; moves one batch of endpoints whose stored DNS name is
        /// missing or expired into the low-priority resolve queue, and turns itself off once a
        /// batch comes back short.
        /// </summary>
        public static void WatchForPersistentUpdate(object state)
        {
            using (PerformanceLogger batchTime = new PerformanceLogger("WatchForPersistentUpdate", LogSeverity.Info))
            {
                var globalStates = new GlobalStatesDAL();
                var addressesToResolve = new NetFlowAddressToResolveDAL();

                // The persistent flag in the global states table gates the whole run; once a short
                // batch clears it, later runs exit here.
                if (!globalStates.ResolveOldPersistentDNS)
                {
                    _log.Info("WatchForPersistentUpdate: Nothing to do.");
                    return;
                }

                // Captured once so the cache-expiration test uses a single moment for the whole
                // insert.
                DateTime currentTime = DateTime.Now;

                // Selects endpoints with no post-DNS cache row or an expired one, last seen at or
                // before the stored cut-off, and not already in either resolve queue, so repeated
                // runs never queue the same address twice.
                using (var cmd = SqlHelper.GetTextCommand(
                    @"
insert into dbo.NetFlowAddressToResolveLowPriority(IPAddress, Reason, [Timestamp])
SELECT TOP (@Top) nfe.IPAddressSort as IPAddress, 1 as Reason, [LatestFlowReference] as [Timestamp]
FROM dbo.[NetFlowEndpoints] nfe
LEFT JOIN dbo.[FlowCorrelationPostDNS] fcp ON fcp.IPAddressSort = nfe.IpAddressSort
LEFT JOIN dbo.[NetFlowAddressToResolve] nfatr ON nfatr.IPAddress = nfe.IPAddressSort
LEFT JOIN dbo.[NetFlowAddressToResolveLowPriority] nfatrlp ON nfatrlp.IPAddress = nfe.IPAddressSort
WHERE 
    (fcp.IPAddressSort IS NULL OR fcp.CacheExpiration <= @Now) 
    AND (nfe.LatestFlowReference <= @Latest) 
    AND nfatr.IPAddress IS NULL
    AND nfatrlp.IPAddress IS NULL

"))
                {
                    // @Top caps the batch at the configured records-per-run value, so each run
                    // inserts at most that many rows.
                    cmd.Parameters.AddWithValue("@Top", GlobalSettingsDALCached.NameResolver_PersistentRecordsPerRun);
                    cmd.Parameters.AddWithValue("@Latest", globalStates.LastReadedOldPersistentDNS);
                    cmd.Parameters.AddWithValue("@Now", currentTime);

                    using (new PerformanceLogger("InsertInto", LogSeverity.Info))
                    {
                        int count = SqlHelper.ExecuteNonQuery(cmd);
                        PerformanceLogger.FormatMessage("Loaded {0} addresses", count);

                        // A batch smaller than the cap means no eligible endpoints remain; for
                        // example, with a cap of 1000 and 400 rows inserted the flag is cleared,
                        // while exactly 1000 keeps it set for the next run.
                        if (count < GlobalSettingsDALCached.NameResolver_PersistentRecordsPerRun)
                        {
                            globalStates.ResolveOldPersistentDNS = false;
                            _log.Info("WatchForPersistentUpdate: Stop resolving..");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scheduled every minute and also called once during startup; compares the service clock
        /// with the database clock and passes the resulting level to AlertTimeDifference.
        /// </summary>
        public static void CheckTimeDifference(object state)
        {
            double seconds;

            DateTime DBTime, NetFlowServiceTime;

            using (var cmd = SqlHelper.GetTextCommand("SELECT GETDATE()"))
            {
                // GETDATE() returns the database server's local time, and the service reads its
                // own local time right after, so the two readings are taken as close together as
                // possible.
                DBTime = (DateTime)SqlHelper.ExecuteScalar(cmd);
                NetFlowServiceTime = DateTime.Now;

                // cast that to seconds
                var diff = NetFlowServiceTime - DBTime;
                // Absolute value, so a service clock running ahead and one running behind are
                // treated alike.
                seconds = Math.Abs(diff.TotalSeconds);
            }

            // thresholds are in seconds
            var warningTreshold = GlobalSettingsDALCached.DatabaseServiceTimeDifferenceAlertThreshold;
            var criticalTreshold = GlobalSettingsDALCached.DatabaseServiceTimeDifferenceErrorThreshold;

            // log
            var timeDifferenceText = string.Format(Resources.NTALIBCODE_MM0_4, Environment.MachineName.ToUpperInvariant(), NetFlowServiceTime, DBTime, seconds);
            
            _log.Info($"Time on NetFlow Receiver Service [{Environment.MachineName.ToUpperInvariant()}] is: {NetFlowServiceTime}. DB server time is: {DBTime}. The difference is: {seconds:0.0}s. The thresholds are {warningTreshold}s for warning, {criticalTreshold}s for error.");

            // alert
         
            TimeDifferenceEnum timeDifferenceStatus;

            // Thresholds are exclusive upper bounds: with hypothetical thresholds of 5 and 10, a
            // 7.5 s gap gives Warn and exactly 10 s gives Error.
            if (seconds < warningTreshold)
                timeDifferenceStatus = TimeDifferenceEnum.OK;
            else if (seconds < criticalTreshold)
                timeDifferenceStatus = TimeDifferenceEnum.Warn;
            else
                timeDifferenceStatus = TimeDifferenceEnum.Error;

            // The full text is always logged above; whether an alert is raised is decided by
            // AlertTimeDifference from the previous level.
            AlertTimeDifference(timeDifferenceStatus, seconds, timeDifferenceText);
        }

        /// <summary>
        /// Ordered skew levels produced by CheckTimeDifference and remembered in _lastLogged.
        /// </summary>
        private enum TimeDifferenceEnum
        {
            OK,
            Warn,
            Error
        }

        /// <summary>
        /// Starts at OK, so a first check that finds no skew reports nothing, while a first check
        /// at Warn or Error reports at once.
        /// </summary>
        private static TimeDifferenceEnum _lastLogged = TimeDifferenceEnum.OK;

        /// <summary>
        /// Reports only changes of level: OK logs a warning and inserts the synchronized event,
        /// Error logs an error event, and Warn is reported only when coming from OK. Tracing OK,
        /// Warn, Error, Warn, OK: Warn is reported, then Error, the move from Error to Warn is
        /// silent, and the final OK is reported.
        /// </summary>
        private static void AlertTimeDifference(TimeDifferenceEnum type, double diff, string timeDifferenceText)
        {

            // Repeated checks at the same level fall out here, so a steady skew yields one alert
            // and not one per minute.
            if (type == _lastLogged)
                return;

            var resources = Resources.ResourceManager;
            var culture = CultureInfo.InvariantCulture;
            
            // As in Stop, log lines use the invariant culture and the stored event text uses the
            // current UI culture.
            if (type == TimeDifferenceEnum.OK)
            {
                _log.Warn(string.Format(resources.GetString("NTALIBCODE_MM0_5", culture), timeDifferenceText));
                EventsDAL.InsertEvent(NetFlowEventType.DatabaseReceiverTimeSYnchronized, string.Format(resources.GetString("NTALIBCODE_MM0_5"), timeDifferenceText));
            }
            else if (type == TimeDifferenceEnum.Error)
            {
                _log.Error(string.Format(resources.GetString("NTALIBCODE_MM0_6", culture), timeDifferenceText));
                EventsDAL.InsertEvent(NetFlowEventType.DatabaseReceiverTimeDifferenceError, string.Format(resources.GetString("NTALIBCODE_MM0_6"), timeDifferenceText));
            }
            else if ((type == TimeDifferenceEnum.Warn) && (_lastLogged == TimeDifferenceEnum.OK))
            {
                // Uses the synchronized event type with its own message text.
                _log.Warn(string.Format(resources.GetString("NTALIBCODE_MM0_7", culture), timeDifferenceText));
                EventsDAL.InsertEvent(NetFlowEventType.DatabaseReceiverTimeSYnchronized, string.Format(resources.GetString("NTALIBCODE_MM0_7"), timeDifferenceText));
            }

            // Updated on every change, including the unreported Error-to-Warn step, so the next
            // comparison starts from the new level.
            _lastLogged = type;
        }

        /// <summary>
        /// Initalizes the app and starts the receiver
        /// </summary>
        public static void Initialize()
        {
            // The block ends as soon as the worker thread starts; the startup work itself runs
            // later on that thread, so this method returns right away.
            using (_log.Block("Initialize"))
            {
                // The worker thread is passed to LocaleHelper before it starts, and the object it
                // returns is what gets started.
                LocaleHelper.UseUICultureFromConfiguration(
                    new Thread(() =>
                    {
                        try
                        {
                            //  log general info about the operating system and the machine

                            if (Settings.GetBool("general", "logSystemInfo", true))
                                LogHelper.LogGeneralInformation();

                            // Registered before any database work, so an exception that escapes
                            // this thread, such as the version failure thrown below, is logged by
                            // AppDomain_UnhandledException.
                            AppDomain.CurrentDomain.UnhandledException += AppDomain_UnhandledException;
                            SWEventLogging.EventSource = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location).FileDescription;

                            _log.Info("Waiting for SQL server");
                            // Polls every 30 s until SQL Server answers; a shutdown signal cuts
                            // the wait short and leaves the loop.
                            while (!IsSqlRunning())
                            {
                                _log.Info("Sql server didn't responded. Waiting for 30s.");
                                // Waiting on the shutdown event instead of sleeping lets Stop end
                                // the wait at once rather than after up to 30 s.
                                if (ShuttingDownEvent.WaitOne(30000))
                                {
                                    _log.Info("Shut down was initialized when trying to start SQL server.");
                                    break;
                                }
                            }
                            // Distinguishes leaving the loop because SQL answered from leaving it
                            // because of shutdown; in the second case nothing else starts.
                            if (ShuttingDownEvent.WaitOne(0))
                                return;

                            _log.Info("SQL server responded");

                            DatabaseFunctions.CheckDatabaseConnection();

                            // Runs one check immediately so a skew already present at startup is
                            // reported before the scheduled one-minute check begins.
                            CheckTimeDifference(null);

                            // An unsupported schema version is written to the event log and the
                            // events table, then thrown; only NetFlowLicenseException is caught
                            // below, so this ends startup before the plugin, counters or receiver
                            // are created.
                            if (!DbSchemaVersionChecker.CheckIfCurrentDbVersionIsValid())
                            {
                                string msg = string.Format(
                                    Resources.NTAUnsupportedDbVersion, 
                                    DbSchemaVersionChecker.GetDbVersion(),
                                    DbSchemaVersionChecker.RequiredDbVersionForRun.DbVersion
                                );
                                SWEventLogging.WriteEntry(msg, EventLogEntryType.Error);
                                EventsDAL.InsertEventWithZeroNodeID(NetFlowEventType.DbVersionForNta, msg);
                                throw new Exception(msg);
                            }

                            // Created before the keep-alive task is scheduled, because
                            // UpdateKeepAlive reads BusinessLayerPort from this plugin.
                            _businessLayerPlugin = new NTABusinessLayerPlugin();
                            _businessLayerPlugin.Start();

                            // Subscribed before the first CheckLicenseStatus so a reminder raised
                            // by that first check is handled.
                            LicenseManagerInstance.TrialLicenseReminder += TrialLicenseReminderRaised;

                            // A NetFlowLicenseException thrown here skips the counters, tasks and
                            // receiver start and goes to the catch below.
                            LicenseManagerInstance.CheckLicenseStatus();
                            
                            CreatePerformanceCounters();

                            // Keep-alive and average-counter intervals come from Settings; the
                            // other tasks use fixed intervals of 60, 5 and 1 minutes.
                            Scheduler.Instance.Add(new ScheduledTask("UpdateKeepAlive", UpdateKeepAlive, null, Settings.RefreshKeepAliveTimer));
                            Scheduler.Instance.Add(new ScheduledTask("CheckEvaluationExpiration", CheckLicenseStatus, null, TimeSpan.FromMinutes(60), true));
                            Scheduler.Instance.Add(new ScheduledTask("WatchForPersistentUpdate", WatchForPersistentUpdate, null, TimeSpan.FromMinutes(5), true));
                            Scheduler.Instance.Add(new ScheduledTask("CheckTimeDifference", CheckTimeDifference, null, TimeSpan.FromMinutes(1), true));
                            Scheduler.Instance.Add(new ScheduledTask("UpdateAverageCounters", UpdateAverageCounters, null, Settings.UpdateAverageCounters));

                            ReceiverAppObject.Start();
                            // Every task is added and the receiver is started before the scheduler
                            // begins running them.
                            Scheduler.Instance.Begin(); // this last
                        }
                        catch (NetFlowLicenseException ex)
                        {
                            // A license failure during startup takes the same path as one found by
                            // the hourly check.
                            NetflowLicenseExpcetionRaised(ex);
                        }
                    })
                    ).Start();
            }
        }

        /// <summary>
        /// Returns true only when "SELECT 1" returns 1; any exception counts as not running, so the
        /// wait loop in Initialize keeps polling instead of failing.
        /// </summary>
        private static bool IsSqlRunning()
        {
            try
            {
                using (var c = SqlHelper.GetTextCommand("SELECT 1"))
                {
                    // The cast expects the scalar to be an int, which is what SQL Server returns
                    // for the literal 1.
                    int result = (int)SqlHelper.ExecuteScalar(c);
                    if (result != 1)
                    {
                        _log.Error("SQL server cannot reply to 'SELECT 1' correctly!");
                        return false;
                    }
                    else
                        return true;
                }
            }
            catch (Exception)
            {

                // Connection and timeout errors are swallowed here on purpose, since they are the
                // normal state while the server is still starting.
                return false;
            }
        }

        private static void TrialLicenseReminderRaised(object sender, TrialLicenseReminderEventArgs e)
        {
            // Reminders with zero or fewer days left are ignored; for example, DaysLeft 3 writes a
            // warning to the event log and inserts a trial-expiration event, while DaysLeft 0 does
            // nothing.
            if (e.DaysLeft > 0)
            {
                SWEventLogging.WriteEntry
                (
                    string.Format(Resources.NTALIBCODE_MM0_25, Environment.MachineName, e.DaysLeft),
                    EventLogEntryType.Warning, 1024
                );
                
                EventsDAL.InsertEventWithZeroNodeID(NetFlowEventType.TrialExpiration, string.Format(Resources.NTALIBCODE_MM0_25, Environment.MachineName, e.DaysLeft));
            }
        }

        /// <summary>
        /// Called by the timer, to update the keep alive table.
        /// </summary>
        /// <param name="state">Not used.  Part of the ThreadStart delegate.</param>
        private static void UpdateKeepAlive(object state)
        {
            // Passes the upper-cased host name and the plugin's port, so this needs the plugin
            // created in Initialize, which happens before this task is scheduled.
            FlowEnginesDAL.UpdateKeepAlive(HostName, BusinessLayerPort);
        }

        /// <summary>
        /// Samples the three counters defined as averages in CreatePerformanceCounters; the names
        /// must match those definitions exactly.
        /// </summary>
        private static void UpdateAverageCounters(object state)
        {
            try
            {
                SWAveragePerfMonCounters.UpdateSample("PDUs Received Per Second");
                SWAveragePerfMonCounters.UpdateSample("PDUs Processed Per Second");
                SWAveragePerfMonCounters.UpdateSample("% Processor Time");
            }
            catch (Exception ex)
            {
                // Errors are logged rather than thrown, so one failed sample does not break the
                // scheduled task.
                _log.Error("Unable to update all the average counters.", ex);
            }
        }

        /// <summary>
        /// Hourly scheduled re-check of the license; a license failure here switches the service
        /// into the reduced mode set up by NetflowLicenseExpcetionRaised.
        /// </summary>
        private static void CheckLicenseStatus(object state)
        {
            try
            {
                LicenseManagerInstance.CheckLicenseStatus();
            }
            catch (NetFlowLicenseException ex)
            {
                NetflowLicenseExpcetionRaised(ex);
            }
        }

        /// <summary>
        /// Create and register custom performance counters.
        /// </summary>
        private static void CreatePerformanceCounters()
        {
            // Defines every counter first, then sets the category name and creates the counters;
            // average counters follow in the same category. Some counters are set to 0 right after
            // definition so they start from zero.
            try
            {
                SWPerfMonCounters.DefineCounter("PDUs Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("PDUs Received", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.DefineCounter("PDUs Processed", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.SetCounterValue("PDUs Processed", 0);
                SWPerfMonCounters.DefineCounter("PDUs Processed Per Second", PerformanceCounterType.RateOfCountsPerSecond32);

                SWPerfMonCounters.DefineCounter("Packets Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("Packets Received", PerformanceCounterType.NumberOfItems64);

                SWPerfMonCounters.DefineCounter("Collapsed Records Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("Total Collapsed Records", PerformanceCounterType.NumberOfItems64);

                SWPerfMonCounters.DefineCounter("PDU Dropped: Unmonitored Interface", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.DefineCounter("PDU Dropped: Unmanaged Interface", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.DefineCounter("PDU Dropped: Unmonitored Port", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.DefineCounter("PDU Dropped: Unmonitored Protocol", PerformanceCounterType.NumberOfItems32);


                SWPerfMonCounters.DefineCounter("PDU Dropped: By Limiter", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.SetCounterValue("PDU Dropped: By Limiter", 0);

                SWPerfMonCounters.DefineCounter("Packet Dropped: Unmanaged Node", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.DefineCounter("Packet Dropped: Non-primary IP address", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.DefineCounter("Packet Dropped: Unmonitored Node", PerformanceCounterType.NumberOfItems32);



                SWPerfMonCounters.DefineCounter("Raw Packet Queue Length", PerformanceCounterType.NumberOfItems32);

                SWPerfMonCounters.DefineCounter("Listener memory pool usage", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.SetCounterValue("Listener memory pool usage", 0);

                SWPerfMonCounters.DefineCounter("Bytes of Packets Dropped: Insufficient performance", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.SetCounterValue("Bytes of Packets Dropped: Insufficient performance", 0);
                SWPerfMonCounters.DefineCounter("Packets Dropped: Insufficient performance", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.SetCounterValue("Packets Dropped: Insufficient performance", 0);

                SWPerfMonCounters.DefineCounter("DNS completed resolves (total)", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.DefineCounter("DNS failed resolves (total)", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.SetCounterValue("DNS completed resolves (total)", 0);
                SWPerfMonCounters.SetCounterValue("DNS failed resolves (total)", 0);

                SWPerfMonCounters.DefineCounter("Insert Dns Cache", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.DefineCounter("Update Dns Cache", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.DefineCounter("IP Address Cache Size", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.SetCounterValue("IP Address Cache Size", 0);
                SWPerfMonCounters.DefineCounter("IP Address Cache Size To Update", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.SetCounterValue("IP Address Cache Size To Update", 0);
                SWPerfMonCounters.DefineCounter("IP Address Cache Size To Insert", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.SetCounterValue("IP Address Cache Size To Insert", 0);
                SWPerfMonCounters.DefineCounter("IP UnResolved Cache Size", PerformanceCounterType.NumberOfItems32);



                SWPerfMonCounters.DefineCounter("Cached Data Queue Length", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.SetCounterValue("Cached Data Queue Length", 0);

                SWPerfMonCounters.DefineCounter("Cached Data Queue Flows Count", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.SetCounterValue("Cached Data Queue Flows Count", 0);

                SWPerfMonCounters.DefineCounter("Netflow V1 Packets Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("Netflow V5 Packets Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("Netflow V9 Packets Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);

                SWPerfMonCounters.DefineCounter("Netflow V1 Flows Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("Netflow V5 Flows Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("Netflow V9 Flows Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);

                SWPerfMonCounters.DefineCounter("Netflow V1 Bytes Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("Netflow V5 Bytes Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("Netflow V9 Bytes Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);

                SWPerfMonCounters.DefineCounter("sFlow V2 Packets Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("sFlow V2 Flows Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("sFlow V2 Bytes Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);

                SWPerfMonCounters.DefineCounter("sFlow V4 Packets Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("sFlow V4 Flows Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("sFlow V4 Bytes Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);

                SWPerfMonCounters.DefineCounter("sFlow V5 Packets Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("sFlow V5 Flows Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("sFlow V5 Bytes Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);

                SWPerfMonCounters.DefineCounter("IPFIX Packets Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("IPFIX Flows Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("IPFIX Bytes Received Per Second", PerformanceCounterType.RateOfCountsPerSecond32);

                SWPerfMonCounters.DefineCounter("IP Requests Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("IP Responses Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("IP Resolved Per Second", PerformanceCounterType.RateOfCountsPerSecond32);
                SWPerfMonCounters.DefineCounter("IP UnResolved Per Second", PerformanceCounterType.RateOfCountsPerSecond32);

                SWPerfMonCounters.DefineCounter("IP Requests Queued", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.SetCounterValue("IP Requests Queued", 0);
                SWPerfMonCounters.DefineCounter("IP Responses Queued", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.SetCounterValue("IP Responses Queued", 0);
                SWPerfMonCounters.DefineCounter("Packet processing suspended", PerformanceCounterType.NumberOfItems32);
                SWPerfMonCounters.SetCounterValue("Packet processing suspended", 0);


                SWPerfMonCounters.DefineCounter("CBQoS Results Received", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.SetCounterValue("CBQoS Results Received", 0);
                SWPerfMonCounters.DefineCounter("CBQoS Results Processed", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.SetCounterValue("CBQoS Results Processed", 0);
                SWPerfMonCounters.DefineCounter("CBQoS Results Dropped", PerformanceCounterType.NumberOfItems64);
                SWPerfMonCounters.SetCounterValue("CBQoS Results Dropped", 0);

                // The category is named only after all definitions, before creation.
                SWPerfMonCounters.SetCategoryName("ValteMex NetFlow");
                // Shared performance-counter resources are released before each create step.
                PerformanceCounter.CloseSharedResources();

                SWPerfMonCounters.CreateCounters();

                // Average counters share the category name used above; their averaging windows
                // come from GetAverageDuration.
                SWAveragePerfMonCounters.Initialize("ValteMex NetFlow");
                DefineAveragePerformanceCounter("PDUs Received Per Second");
                DefineAveragePerformanceCounter("PDUs Processed Per Second");

                string appName = Process.GetCurrentProcess().ProcessName;
                // The processor counter is read from the Process category, using this process's
                // name as the instance.
                DefineAveragePerformanceCounter("% Processor Time", "Process", appName);

                PerformanceCounter.CloseSharedResources();
                SWAveragePerfMonCounters.CreateCounters();
            }
            catch (Exception ex)
            {
                // Any failure is only logged; startup continues without the counters.
                _log.Error("Unable to create performace counters.", ex);
            }
        }

        /// <summary>
        /// Logs the exception to the log and the event log, then logs the whole chain: an outer
        /// exception with one inner exception produces two message, stack and type entries.
        /// </summary>
        private static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception)
            {
                Exception ex = (Exception)e.ExceptionObject;

                _log.Error("Unhandled exception.", ex);

                string sMessage = "Unhandled exception: " + ex.Message;
                SWEventLogging.WriteEntry(sMessage, EventLogEntryType.Error);

                StringBuilder sb = new StringBuilder();

                // Walks InnerException until null, appending one entry per level.
                while (ex != null)
                {
                    sb.AppendFormat("Message: {0}\r\n Stack Trace: {1} \r\n Type: {2}", ex.Message, ex.StackTrace, ex.GetType().FullName);
                    ex = ex.InnerException;
                }
                _log.ErrorFormat("Unhandled exception: {0}", sb.ToString());
            }
            else
            {
                // Non-Exception objects can be thrown from some languages; for those, only the
                // object's type and its string form are logged.
                string sMessage = string.Format("Non-exception object of type {0} was thrown and not caught: {1}", e.ExceptionObject.GetType(), e.ExceptionObject);
                _log.Error(sMessage);
                SWEventLogging.WriteEntry(sMessage, EventLogEntryType.Error);
            }

        }

        /// <summary>
        /// Handles a license failure without stopping the process: every scheduled task is cleared,
        /// the receiver is stopped, and only collapse and database-maintenance tasks are scheduled
        /// again. The shutdown event is not set, so IsShuttingDown stays false.
        /// </summary>
        private static void NetflowLicenseExpcetionRaised(NetFlowLicenseException e)
        {
            var resources = Resources.ResourceManager;
            var culture = CultureInfo.InvariantCulture;

            // Records the localized message in the events table and the plain message in the event
            // log.
            EventsDAL.InsertEventWithZeroNodeID(NetFlowEventType.ServiceStopped, e.LocalizedMessage);
            SWEventLogging.WriteEntry(e.Message, EventLogEntryType.Error, 1005);

            // clear schedule task
            Scheduler.Instance.ClearAll();
            // stop the listener
            ReceiverAppObject.Stop();

            SWEventLogging.WriteEntry
            (
                string.Format(resources.GetString("NTALIBCODE_MM0_43", culture), Environment.MachineName.ToUpperInvariant()), 
                EventLogEntryType.Information
            );
            
            EventsDAL.InsertEventWithZeroNodeID(NetFlowEventType.TrialExpiration, string.Format(resources.GetString("NTALIBCODE_MM0_43"), Environment.MachineName.ToUpperInvariant()));

            // reschedule the tasks: Collapse and DB maintenance
            Collapse.ScheduleTasks(Scheduler.Instance);
            // Only these two tasks return, so keep-alive, license, DNS, clock-skew and
            // average-counter tasks no longer run after this point.
            ReceiverAppObject.RegisterMaintenanceSchedulerTask(Scheduler.Instance);

            // Restarts the scheduler once the reduced task set is in place.
            Scheduler.Instance.Begin(); // this last
        }

        private static void DefineAveragePerformanceCounter(string counterName, string categoryName, string instanceName)
        {
            SWAveragePerfMonCounters.DefineAverageCounter(counterName, categoryName, instanceName, GetAverageDuration(counterName));
        }

        private static void DefineAveragePerformanceCounter(string counterName)
        {
            SWAveragePerfMonCounters.DefineAverageCounter(counterName, GetAverageDuration(counterName));
        }

        /// <summary>
        /// Looks up the averaging window in seconds from the averagePerformanceCounters config
        /// section, keyed by the counter name with spaces removed, so "PDUs Received Per Second" is
        /// looked up as "PDUsReceivedPerSecond".
        /// </summary>
        private static TimeSpan GetAverageDuration(string counterName)
        {
            try
            {
                // If the section is missing, GetSection returns null and the ContainsKey call
                // below throws, which the catch turns into the five-minute fallback.
                Hashtable averageCounters = (Hashtable)ConfigurationManager.GetSection("averagePerformanceCounters");
                string ctrKey = counterName.Replace(" ", string.Empty);
                if (averageCounters.ContainsKey(ctrKey))
                {
                    // The three-argument TimeSpan is hours, minutes and seconds, so a value of 120
                    // gives a two-minute window.
                    return new TimeSpan(0, 0, Convert.ToInt32(averageCounters[ctrKey]));
                }

                if (averageCounters.ContainsKey("default"))
                {
                    return new TimeSpan(0, 0, Convert.ToInt32(averageCounters["default"]));
                }
            }
            catch (Exception ex)
            {
                // Also reached when a configured value cannot be converted to an integer.
                _log.Warn("Unable to find averagePerformanceCounters section in NTA service app config file.", ex);
            }

            // Fallback of 0 days, 0 hours, 5 minutes and 0 seconds, used when neither the
            // counter's key nor "default" is configured.
            return new TimeSpan(0, 0, 5, 0);
        }

    }
}
