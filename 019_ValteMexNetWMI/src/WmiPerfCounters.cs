/*
 * Records WMI connection and query metrics in Windows performance counters kept in two categories:
 * a single-instance aggregate category and a multi-instance category with one instance per
 * process. A static instance is built when the type is first used, and its constructor installs
 * both counter sets. Each setup has its own try/catch that logs and carries on, so a failure in
 * one does not stop the other. Every public method updates the same named counter in both sets, so
 * a caller records an event with one call. Connection increments and decrements must be paired to
 * keep the active count right.
 */
namespace ValteMex.Net.WMI
{         
    using System;
    using System.Diagnostics;
    using ValteMex.Logging;
    using ValteMex.Common.Diagnostics;

	public sealed class WmiPerfCounters
	{
        /// <summary>
        /// Category names under which the counters are registered; the per-process category holds
        /// one instance for each running process.
        /// </summary>
        public const string PerfCounterCategoryPerInstance = "ValteMex: WmiConnection Benchmarks";
        public const string PerfCounterCategoryAggregate = "ValteMex: WmiConnection Benchmarks Aggregate";

        /// <summary>
        /// Counter names must match the names in the creation collection exactly, since updates
        /// look counters up by these strings.
        /// </summary>
        public const string WmiCreatedConnectionCount = "WmiCreatedConnectionCount";
        public const string WmiActiveConnectionCount = "WmiActiveConnectionCount";
        public const string WmiConnectionPerSecond = "WmiConnectionPerSecond";
        public const string WmiAvgConnectionAcquisitionTime = "WmiAvgConnectionAcquisitionTime";
        /// <summary>
        /// Base counter that goes with the average timer above it. The displayed average is the
        /// timer's change divided by this counter's change.
        /// </summary>
        public const string WmiAvgConnectionAcquisitionTimeBase = "WmiAvgConnectionAcquisitionTimeBase";

        public const string WmiExecutedQueryCount = "WmiExecutedQueryCount";
        public const string WmiExecutedQueryPerSecond = "WmiExecutedQueryPerSecond";
        public const string WmiAvgQueryExecutionTime = "WmiAvgQueryExecutionTime";
        public const string WmiAvgQueryExecutionTimeBase = "WmiAvgQueryExecutionTimeBase";
        
        public const string WmiAuthenticationErrorsCount = "WmiAuthenticationErrorsCount";
        public const string WmiTotalErrorsCount = "WmiTotalErrorsCount";

        /// <summary>
        /// Created during type initialization, so the first access to Instance runs counter
        /// installation for both categories.
        /// </summary>
        private static WmiPerfCounters _instance = new WmiPerfCounters();

		private readonly Log log = new Log();

        private MultiProcessProcessPerformanceCounters AggregatePerformanceCounters { get; set; }
        private MultiProcessProcessPerformanceCounters ProcessPerformanceCounters { get; set; }

        public static WmiPerfCounters Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The constructor is public, so any extra instance created outside Instance installs the
        /// counters again.
        /// </summary>
        public WmiPerfCounters()            
        {
            SetupAggregateCounters();
            SetupPerProcessCounters();
        }
        
        private CounterCreationDataCollection CreateAggregateCounterCollection()
        {
            // Windows requires each AverageBase entry to come directly after its AverageTimer32
            // entry, so reordering these lines breaks both averages.
            return new CounterCreationDataCollection
            {
                new CounterCreationData(WmiCreatedConnectionCount, string.Empty, PerformanceCounterType.NumberOfItems64),
                new CounterCreationData(WmiActiveConnectionCount, string.Empty, PerformanceCounterType.NumberOfItems32),
                new CounterCreationData(WmiConnectionPerSecond, string.Empty, PerformanceCounterType.RateOfCountsPerSecond32),
                new CounterCreationData(WmiAvgConnectionAcquisitionTime, string.Empty, PerformanceCounterType.AverageTimer32),
                new CounterCreationData(WmiAvgConnectionAcquisitionTimeBase, string.Empty, PerformanceCounterType.AverageBase),

                new CounterCreationData(WmiExecutedQueryCount, string.Empty, PerformanceCounterType.NumberOfItems32),
                new CounterCreationData(WmiExecutedQueryPerSecond, string.Empty, PerformanceCounterType.RateOfCountsPerSecond32),
                new CounterCreationData(WmiAvgQueryExecutionTime, string.Empty, PerformanceCounterType.AverageTimer32),
                new CounterCreationData(WmiAvgQueryExecutionTimeBase, string.Empty, PerformanceCounterType.AverageBase),

                new CounterCreationData(WmiAuthenticationErrorsCount, string.Empty, PerformanceCounterType.NumberOfItems32),
                new CounterCreationData(WmiTotalErrorsCount, string.Empty, PerformanceCounterType.NumberOfItems32),
            };
        }

        /// <summary>
        /// Gives the per-process category exactly the aggregate counter set, as a freshly built
        /// collection, so the two sets never share CounterCreationData objects.
        /// </summary>
        private CounterCreationDataCollection CreateCounterCollection()
        {
            return CreateAggregateCounterCollection();
        }

        private void SetupAggregateCounters()
        {
            try
            {
                CounterCreationDataCollection CounterCollection = CreateAggregateCounterCollection();
                AggregatePerformanceCounters = new MultiProcessProcessPerformanceCounters(
                    PerfCounterCategoryAggregate, 
                    CounterCollection, 
                    true, 
                    PerformanceCounterCategoryType.SingleInstance);

                // Passes no instance name, which matches the SingleInstance category type chosen
                // above.
                AggregatePerformanceCounters.InstallCounters(null, TimeSpan.FromSeconds(1));
            }
            catch (Exception ex)
            {
                log.Error("Unable to create performace AggregatePollerPerfCounters.", ex);
            }
        }

        private void SetupPerProcessCounters()
        {
            try
            {
                CounterCreationDataCollection CounterCollection = CreateCounterCollection();
                ProcessPerformanceCounters = new MultiProcessProcessPerformanceCounters(
                    PerfCounterCategoryPerInstance,
                    CounterCollection,
                    false,
                    PerformanceCounterCategoryType.MultiInstance);

                // The instance name comes from the process id; for example, process 4312 writes to
                // instance "PID:4312", so concurrent processes keep their numbers apart.
                string instanceName = string.Format("PID:{0}", Process.GetCurrentProcess().Id);
                ProcessPerformanceCounters.InstallCounters(instanceName, TimeSpan.FromSeconds(1));
            }
            catch (Exception ex)
            {
                log.Error("Unable to create performace AggregatePollerPerfCounters.", ex);
            }
        }

        /// <summary>
        /// One opened connection moves three counters: the live count, the running total and the
        /// per-second rate. For example, opening 3 connections and closing 1 leaves active at 2 and
        /// created at 3.
        /// </summary>
        public void IncrementActiveConnectionCount()
        {
            AggregatePerformanceCounters.IncrementCounter(WmiActiveConnectionCount);
            AggregatePerformanceCounters.IncrementCounter(WmiCreatedConnectionCount);
            AggregatePerformanceCounters.IncrementCounter(WmiConnectionPerSecond);

            ProcessPerformanceCounters.IncrementCounter(WmiActiveConnectionCount);
            ProcessPerformanceCounters.IncrementCounter(WmiCreatedConnectionCount);
            ProcessPerformanceCounters.IncrementCounter(WmiConnectionPerSecond);
        }
        
        /// <summary>
        /// Lowers only the active count; the created total and the rate are left as they are.
        /// </summary>
        public void DecrementActiveConnectionCount()
        {
            AggregatePerformanceCounters.DecrementCounter(WmiActiveConnectionCount);
            ProcessPerformanceCounters.DecrementCounter(WmiActiveConnectionCount);
        }

        /// <summary>
        /// elapsedTicks must be in performance-counter ticks, such as Stopwatch.ElapsedTicks, not
        /// TimeSpan ticks, because AverageTimer32 converts using the system counter frequency. If
        /// the base advances once per sample, samples of 200 ms and 400 ms show 300 ms.
        /// </summary>
        public void IncreaseAvgConnectionAcquisitionTime(long elapsedTicks)
        {
            AggregatePerformanceCounters.IncrementCounterBy(WmiAvgConnectionAcquisitionTime, WmiAvgConnectionAcquisitionTimeBase, elapsedTicks);
            ProcessPerformanceCounters.IncrementCounterBy(WmiAvgConnectionAcquisitionTime, WmiAvgConnectionAcquisitionTimeBase, elapsedTicks);
        }

        /// <summary>
        /// The total and the per-second rate both rise on every query, so one call per executed
        /// query keeps them consistent.
        /// </summary>
        public void IncrementExecutedQueryCount()
        {
            AggregatePerformanceCounters.IncrementCounter(WmiExecutedQueryCount);
            ProcessPerformanceCounters.IncrementCounter(WmiExecutedQueryCount);

            AggregatePerformanceCounters.IncrementCounter(WmiExecutedQueryPerSecond);
            ProcessPerformanceCounters.IncrementCounter(WmiExecutedQueryPerSecond);
        }

        /// <summary>
        /// Same pairing as the connection timer: the query timer and its base are named together so
        /// the average stays per query.
        /// </summary>
        public void IncreaseAvgQueryExecutionTime(long elapsedTicks)
        {
            AggregatePerformanceCounters.IncrementCounterBy(WmiAvgQueryExecutionTime, WmiAvgQueryExecutionTimeBase, elapsedTicks);
            ProcessPerformanceCounters.IncrementCounterBy(WmiAvgQueryExecutionTime, WmiAvgQueryExecutionTimeBase, elapsedTicks);
        }

        /// <summary>
        /// An authentication error also counts toward the total, so callers must not call
        /// IncrementTotalErrorCount for the same error. For example, 2 authentication errors plus 1
        /// other error give counts of 2 and 3.
        /// </summary>
        public void IncrementAuthenticationErrorCount()
        {
            AggregatePerformanceCounters.IncrementCounter(WmiAuthenticationErrorsCount);
            ProcessPerformanceCounters.IncrementCounter(WmiAuthenticationErrorsCount);
            IncrementTotalErrorCount();
        }

        /// <summary>
        /// For errors of any other kind; it is also reached from the authentication path above.
        /// </summary>
        public void IncrementTotalErrorCount()
        {
            AggregatePerformanceCounters.IncrementCounter(WmiTotalErrorsCount);
            ProcessPerformanceCounters.IncrementCounter(WmiTotalErrorsCount);
        }
	}
}
