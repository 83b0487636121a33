using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace ValteMex.Common.Diagnostics
{
    /// <summary>
    /// One performance counter category written by several processes: the first process to install creates
    /// the category, the others open its counters. Until <see cref="InstallCounters"/> succeeds, updates do nothing.
    /// </summary>
    public class MultiProcessProcessPerformanceCounters
    {
        private readonly string _categoryName;
        private readonly CounterCreationDataCollection _counterData;
        private readonly bool _sharedInstance;
        private readonly PerformanceCounterCategoryType _categoryType;
        private readonly Dictionary<string, PerformanceCounter> _counters = new Dictionary<string, PerformanceCounter>();

        /// <param name="sharedInstance">True when every process writes the same counters (global instance
        /// lifetime); false gives each process instance the lifetime of its process.</param>
        public MultiProcessProcessPerformanceCounters(string categoryName, CounterCreationDataCollection counterData,
            bool sharedInstance, PerformanceCounterCategoryType categoryType)
        {
            _categoryName = categoryName;
            _counterData = counterData;
            _sharedInstance = sharedInstance;
            _categoryType = categoryType;
        }

        /// <summary>
        /// Creates the category if missing, under a machine-wide mutex waited for at most
        /// <paramref name="lockTimeout"/>, then opens its counters for <paramref name="instanceName"/>
        /// (null for a single-instance category).
        /// </summary>
        public void InstallCounters(string instanceName, TimeSpan lockTimeout)
        {
            using (var mutex = new Mutex(false, @"Global\PerfCounterInstall:" + _categoryName))
            {
                if (!mutex.WaitOne(lockTimeout))
                {
                    throw new TimeoutException("Timed out waiting to install performance counters of " + _categoryName);
                }

                try
                {
                    if (!PerformanceCounterCategory.Exists(_categoryName))
                    {
                        PerformanceCounterCategory.Create(_categoryName, string.Empty, _categoryType, _counterData);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }

            var counters = new Dictionary<string, PerformanceCounter>();
            foreach (CounterCreationData data in _counterData)
            {
                var counter = new PerformanceCounter { CategoryName = _categoryName, CounterName = data.CounterName, ReadOnly = false };
                if (instanceName != null)
                {
                    counter.InstanceName = instanceName;
                    counter.InstanceLifetime = _sharedInstance ? PerformanceCounterInstanceLifetime.Global : PerformanceCounterInstanceLifetime.Process;
                }

                counters[data.CounterName] = counter;
            }

            lock (_counters)
            {
                foreach (var pair in counters)
                {
                    _counters[pair.Key] = pair.Value;
                }
            }
        }

        public void IncrementCounter(string counterName)
        {
            var counter = GetCounter(counterName);
            if (counter != null)
            {
                counter.Increment();
            }
        }

        public void DecrementCounter(string counterName)
        {
            var counter = GetCounter(counterName);
            if (counter != null)
            {
                counter.Decrement();
            }
        }

        /// <summary>
        /// Adds <paramref name="value"/> to an average counter and one sample to its base counter.
        /// </summary>
        public void IncrementCounterBy(string counterName, string baseCounterName, long value)
        {
            var counter = GetCounter(counterName);
            var baseCounter = GetCounter(baseCounterName);
            if (counter != null && baseCounter != null)
            {
                counter.IncrementBy(value);
                baseCounter.Increment();
            }
        }

        private PerformanceCounter GetCounter(string counterName)
        {
            PerformanceCounter counter;
            lock (_counters)
            {
                return _counters.TryGetValue(counterName, out counter) ? counter : null;
            }
        }
    }
}
