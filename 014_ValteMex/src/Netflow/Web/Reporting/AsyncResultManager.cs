using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using ValteMex.Logging;

namespace ValteMex.Netflow.Web.Reporting
{
    /// <summary>
    /// The background reports of the web application by key, until their resource takes them or they expire.
    /// </summary>
    public static class AsyncResultManager
    {
        private static readonly Log _log = new Log();
        private static readonly object _lock = new object();
        private static readonly Dictionary<object, Entry> _results = new Dictionary<object, Entry>();

        /// <summary>How long a result that no page asks for is kept.</summary>
        public static readonly TimeSpan ActivityTimeout = TimeSpan.FromMinutes(10);

        private class Entry
        {
            public IAsyncNTAResult Result;
            public DateTime LastAccess;
            public bool Live;
        }

        public static object AddResult(IAsyncNTAResult result, object key, int intervalsCount)
        {
            lock (_lock)
            {
                _results[key] = new Entry { Result = result, LastAccess = DateTime.UtcNow };
            }
            _log.DebugFormat("Async result {0} added, {1} intervals.", key, intervalsCount);
            return key;
        }

        /// <exception cref="KeyNotFoundException">No result is kept under the key.</exception>
        public static IAsyncNTAResult GetResult(object key)
        {
            lock (_lock)
            {
                if (key == null || !_results.TryGetValue(key, out Entry entry))
                {
                    throw new KeyNotFoundException(string.Format("No async result for key {0}.", key));
                }
                entry.LastAccess = DateTime.UtcNow;
                return entry.Result;
            }
        }

        public static bool ExistResult(object key)
        {
            lock (_lock)
            {
                return key != null && _results.ContainsKey(key);
            }
        }

        /// <summary>
        /// Hands a completed report to its resource and forgets it (a failed read throws its failure); while the read
        /// runs, returns no report and its percentage and keeps it.
        /// </summary>
        public static KeyValuePair<ReportingDS, int> RemoveResult(object key, string resourceName, out bool resultExists)
        {
            IAsyncNTAResult result;
            lock (_lock)
            {
                resultExists = key != null && _results.TryGetValue(key, out Entry entry);
                if (!resultExists)
                {
                    return new KeyValuePair<ReportingDS, int>();
                }
                result = _results[key].Result;
                if (!result.IsCompleted)
                {
                    _results[key].LastAccess = DateTime.UtcNow;
                    return new KeyValuePair<ReportingDS, int>(result.Result, result.PercentageComplete);
                }
                _results.Remove(key);
            }
            _log.DebugFormat("Async result {0} of resource {1} taken.", key, resourceName);
            if (result.Error != null)
            {
                ExceptionDispatchInfo.Capture(result.Error).Throw();
            }
            return new KeyValuePair<ReportingDS, int>(result.Result, result.PercentageComplete);
        }

        /// <summary>Cancels and forgets the result kept under the key, if any.</summary>
        public static void RemoveRequest(object key)
        {
            lock (_lock)
            {
                if (key != null && _results.TryGetValue(key, out Entry entry))
                {
                    entry.Result.Cancel("Request removed.");
                    _results.Remove(key);
                }
            }
        }

        /// <summary>A live result is being polled and is not removed by CleanUp.</summary>
        public static void MarkResultAsLive(object key, bool live)
        {
            lock (_lock)
            {
                if (key != null && _results.TryGetValue(key, out Entry entry))
                {
                    entry.Live = live;
                    entry.LastAccess = DateTime.UtcNow;
                }
            }
        }

        public static void CleanUp()
        {
            CleanUp(ActivityTimeout, false);
        }

        /// <summary>Forgets (and cancels) the results not asked for within <paramref name="timeout"/>.</summary>
        public static void CleanUp(TimeSpan timeout, bool includeLive)
        {
            lock (_lock)
            {
                DateTime limit = DateTime.UtcNow - timeout;
                foreach (var key in _results.Where(r => r.Value.LastAccess < limit && (includeLive || !r.Value.Live)).Select(r => r.Key).ToList())
                {
                    _results[key].Result.Cancel("Expired.");
                    _results.Remove(key);
                }
            }
        }
    }
}
