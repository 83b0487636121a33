// Stands in for the information service's query context (provider SDK, host's assembly
// ValteMex.Data): per-query items the service hands to its providers, here for the current thread.
using System;
using System.Collections.Generic;

namespace ValteMex.Data.Query
{
    public class QueryExecutionContext
    {
        [ThreadStatic]
        private static QueryExecutionContext _current;

        public QueryExecutionContext()
        {
            Items = new Dictionary<string, object>();
        }

        /// <summary>
        /// The context of the query running on this thread; a new one is made on first use.
        /// </summary>
        public static QueryExecutionContext Current
        {
            get { return _current ?? (_current = new QueryExecutionContext()); }
            set { _current = value; }
        }

        public IDictionary<string, object> Items { get; private set; }
    }
}
