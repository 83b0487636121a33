/*
 * Keeps a moving average of other performance counters. Callers set the category with Initialize,
 * define each source counter with its window, then call CreateCounters, which makes the averages
 * category when it is missing and opens a read-only source and a writable average counter for each
 * definition. Each UpdateSample then reads one source value, drops samples older than the window
 * and writes the truncated mean. One lock guards the definition table and every sample queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// Counters that show the average of another counter over a time window. Each sample of the source
    /// counter goes into the window; the average counter (in the category given to Initialize) shows their mean.
    /// </summary>
    public static class SWAveragePerfMonCounters
    {
        private sealed class AverageCounter
        {
            /// <summary>
            /// Null means the source counter lives in the category given to Initialize, with no
            /// instance.
            /// </summary>
            public string SourceCategory;
            public string SourceInstance;
            public TimeSpan Window;
            public PerformanceCounter Source;
            public PerformanceCounter Target;
            /// <summary>
            /// UTC-stamped source readings, oldest first; UpdateSample trims them from the front.
            /// </summary>
            public readonly Queue<KeyValuePair<DateTime, float>> Samples = new Queue<KeyValuePair<DateTime, float>>();
        }

        private static readonly object _lock = new object();
        private static readonly Dictionary<string, AverageCounter> _counters = new Dictionary<string, AverageCounter>();
        private static string _categoryName;

        public static void Initialize(string categoryName)
        {
            _categoryName = categoryName;
        }

        /// <summary>Averages the counter of the same name in the category given to Initialize.</summary>
        public static void DefineAverageCounter(string counterName, TimeSpan window)
        {
            DefineAverageCounter(counterName, null, null, window);
        }

        public static void DefineAverageCounter(string counterName, string categoryName, string instanceName, TimeSpan window)
        {
            lock (_lock)
                _counters[counterName] = new AverageCounter { SourceCategory = categoryName, SourceInstance = instanceName, Window = window };
        }

        /// <summary>Name of the average counter of a source counter.</summary>
        public static string GetAverageCounterName(string counterName)
        {
            return "Average " + counterName;
        }

        public static void CreateCounters()
        {
            lock (_lock)
            {
                // The averages category is named after the Initialize category, so Initialize must
                // run first; the category is only created when missing, and an existing one keeps
                // its counter set.
                string category = _categoryName + " Averages";
                if (!PerformanceCounterCategory.Exists(category))
                {
                    var data = new CounterCreationDataCollection();
                    foreach (string name in _counters.Keys)
                        data.Add(new CounterCreationData(GetAverageCounterName(name), GetAverageCounterName(name), PerformanceCounterType.NumberOfItems32));
                    PerformanceCounterCategory.Create(category, category, PerformanceCounterCategoryType.SingleInstance, data);
                }
                foreach (KeyValuePair<string, AverageCounter> pair in _counters)
                {
                    AverageCounter counter = pair.Value;
                    // A null instance name becomes the empty string, the name used for a
                    // single-instance counter.
                    counter.Source = counter.SourceCategory == null
                        ? new PerformanceCounter(_categoryName, pair.Key, true)
                        : new PerformanceCounter(counter.SourceCategory, pair.Key, counter.SourceInstance ?? string.Empty, true);
                    counter.Target = new PerformanceCounter(category, GetAverageCounterName(pair.Key), false);
                }
            }
        }

        /// <summary>Takes a sample of the source counter and shows the mean of the samples inside the window.</summary>
        public static void UpdateSample(string counterName)
        {
            lock (_lock)
            {
                AverageCounter counter;
                // Unknown names and counters not yet opened by CreateCounters are skipped;
                // redefining a name replaces its entry, which leaves it unopened.
                if (!_counters.TryGetValue(counterName, out counter) || counter.Source == null)
                    return;
                DateTime now = DateTime.UtcNow;
                counter.Samples.Enqueue(new KeyValuePair<DateTime, float>(now, counter.Source.NextValue()));
                // With a 60 s window and readings 10 at 0 s, 20 at 30 s and 30 at 70 s, the cutoff
                // at 70 s is 10 s, so the first is dropped and the counter shows (20+30)/2 = 25.
                while (counter.Samples.Peek().Key < now - counter.Window)
                    counter.Samples.Dequeue();
                float sum = 0;
                foreach (KeyValuePair<DateTime, float> sample in counter.Samples)
                    sum += sample.Value;
                counter.Target.RawValue = (long)(sum / counter.Samples.Count);
            }
        }
    }
}
