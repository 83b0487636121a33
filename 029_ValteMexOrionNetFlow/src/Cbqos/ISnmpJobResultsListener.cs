/*
 * A disposable listener that starts, stops and reports its endpoint address, and raises events
 * carrying the job Guid and time for results, cancellation or failure text.
 */
using System;
using System.ServiceModel;
using ValteMex.Logging;
using ValteMex.Orion.Core.Jobs2;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    interface ISnmpJobResultsListener : IDisposable
    {
        void StartListening();
        void StopListening();
        string GetEndpointAddress();

        event Action<Guid, DateTime, SnmpJobResults> SnmpJobResultsReceived;
        event Action<Guid, DateTime> SnmpJobCanceled;
        event Action<Guid, DateTime, string> SnmpJobFailed;
    }
}
