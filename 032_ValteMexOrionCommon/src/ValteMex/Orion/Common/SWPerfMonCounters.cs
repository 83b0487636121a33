/*
 * Keeps a name-to-type table of counter definitions and, after CreateCounters, a name-to-counter
 * table of writable counters; the value methods look names up in the second. SetCategoryName must
 * be called before CreateCounters, and definitions added later are not opened until CreateCounters
 * runs again.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// The program's performance counters, all in one category: define them, set the category name, create
    /// them (the category is made when missing), then set and change values by counter name. A counter that
    /// was never created is skipped.
    /// </summary>
    public static class SWPerfMonCounters
    {
        /// <summary>
        /// Guards both tables; the category name is set without it.
        /// </summary>
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, PerformanceCounterType> _definitions = new Dictionary<string, PerformanceCounterType>();
        private static readonly Dictionary<string, PerformanceCounter> _counters = new Dictionary<string, PerformanceCounter>();
        private static string _categoryName;

        public static void DefineCounter(string name, PerformanceCounterType type)
        {
            lock (_lock)
                _definitions[name] = type;
        }

        public static void SetCategoryName(string categoryName)
        {
            _categoryName = categoryName;
        }

        public static void CreateCounters()
        {
            lock (_lock)
            {
                // An existing category is kept as it is, counter set included.
                if (!PerformanceCounterCategory.Exists(_categoryName))
                {
                    var data = new CounterCreationDataCollection();
                    foreach (KeyValuePair<string, PerformanceCounterType> definition in _definitions)
                        data.Add(new CounterCreationData(definition.Key, definition.Key, definition.Value));
                    PerformanceCounterCategory.Create(_categoryName, _categoryName, PerformanceCounterCategoryType.SingleInstance, data);
                }
                // Each definition gets a writable counter (read-only false), replacing any counter
                // opened before under that name.
                foreach (string name in _definitions.Keys)
                    _counters[name] = new PerformanceCounter(_categoryName, name, false);
            }
        }

        public static void SetCounterValue(string name, long value)
        {
            // Null before CreateCounters or for an undefined name, so the call does nothing.
            PerformanceCounter counter = Find(name);
            if (counter != null)
                counter.RawValue = value;
        }

        public static void IncrementCounter(string name, long value)
        {
            PerformanceCounter counter = Find(name);
            if (counter != null)
                counter.IncrementBy(value);
        }

        public static void DecrementCounter(string name, long value)
        {
            PerformanceCounter counter = Find(name);
            // A decrement is an increment by the negated amount; a value of 5 lowers the counter
            // by 5.
            if (counter != null)
                counter.IncrementBy(-value);
        }

        private static PerformanceCounter Find(string name)
        {
            PerformanceCounter counter;
            // Only the lookup is locked; the value change itself runs outside the lock.
            lock (_lock)
                _counters.TryGetValue(name, out counter);
            return counter;
        }
    }
}
