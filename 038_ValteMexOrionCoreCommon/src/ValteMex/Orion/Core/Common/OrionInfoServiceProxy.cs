/*
 * Wraps the information-service client so that each query can be timed and reported. Both Query
 * overloads hide the base ones and route through Run, which runs the base query and raises the
 * static QueryExecuted event. Because the overloads use new rather than override, a call made
 * through an InfoServiceProxy-typed reference skips the reporting.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// An information-service client that reports each query it runs (a profiler listens).
    /// </summary>
    public class OrionInfoServiceProxy : InfoServiceProxy
    {
        /// <summary>Raised after each query, with its text, parameters and time.</summary>
        public static event EventHandler<SqlExecutedEventArgs> QueryExecuted;

        public OrionInfoServiceProxy(string endpointConfigurationName, string remoteAddress, ServiceCredentials credentials)
            : base(endpointConfigurationName, remoteAddress, credentials)
        {
        }

        public new DataTable Query(string query)
        {
            return Run(query, null, () => base.Query(query));
        }

        public new DataTable Query(string query, PropertyBag parameters)
        {
            return Run(query, parameters, () => base.Query(query, parameters));
        }

        private static DataTable Run(string query, PropertyBag parameters, Func<DataTable> run)
        {
            // Copying the event to a local means the null check and the call see the same handler
            // list. With no handler, the query runs without a stopwatch.
            var handler = QueryExecuted;
            if (handler == null)
                return run();
            var watch = Stopwatch.StartNew();
            DataTable result = run();
            // Parameters are flattened as key=value pairs, so {id=5, name=x} becomes "id=5,
            // name=x". If run throws, no event is raised.
            string text = parameters == null ? String.Empty : String.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            handler(null, new SqlExecutedEventArgs(query, text, watch.Elapsed));
            return result;
        }
    }
}
