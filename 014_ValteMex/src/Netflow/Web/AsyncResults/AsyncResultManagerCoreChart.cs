using System;
using System.Collections.Concurrent;
using ValteMex.Netflow.Web.AsyncResultsCoreCharts;

namespace ValteMex.Netflow.Web.AsyncResults
{
    /// <summary>
    /// The background reports of the core-chart resources by key, for the chart data service to take.
    /// </summary>
    public class AsyncResultManagerCoreChart
    {
        public static readonly AsyncResultManagerCoreChart Instance = new AsyncResultManagerCoreChart();

        private readonly ConcurrentDictionary<Guid, AsyncResourceResult> _results = new ConcurrentDictionary<Guid, AsyncResourceResult>();

        public void AddResult(AsyncResourceResult result, Guid key)
        {
            _results[key] = result;
        }

        /// <summary>The result kept under the key, or null.</summary>
        public AsyncResourceResult GetResult(Guid key)
        {
            _results.TryGetValue(key, out AsyncResourceResult result);
            return result;
        }
    }
}
