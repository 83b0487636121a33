using System;
using System.Collections.Generic;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
    /// <summary>
    /// A call to a service that has come back: its operation, how long it took, and the queries the
    /// service reports it ran for it.
    /// </summary>
    public class HubbleDataEventArgs : EventArgs
    {
        public HubbleDataEventArgs(string operationName, TimeSpan elapsedTime, List<SqlExecutedEventArgs> queries)
        {
            OperationName = operationName;
            ElapsedTime = elapsedTime;
            Queries = queries;
        }

        public string OperationName { get; private set; }
        public TimeSpan ElapsedTime { get; private set; }
        public List<SqlExecutedEventArgs> Queries { get; private set; }
    }
}
