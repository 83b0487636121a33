using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
    /// <summary>
    /// Times each call of a client of a [Hubble] contract while the call profiler is active. The
    /// services here report no queries of their own, so the list of queries is empty.
    /// </summary>
    public class HubbleMessageInspector : IClientMessageInspector
    {
        /// <summary>Whether calls are timed.</summary>
        public static bool IsActive { get; set; }

        /// <summary>Raised when a timed call has come back.</summary>
        public static event EventHandler<HubbleDataEventArgs> HubbleDataReceived;

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return IsActive ? new KeyValuePair<string, Stopwatch>(request.Headers.Action, Stopwatch.StartNew()) : (object)null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            var handler = HubbleDataReceived;
            if (!(correlationState is KeyValuePair<string, Stopwatch>) || handler == null)
                return;

            var call = (KeyValuePair<string, Stopwatch>)correlationState;
            string action = call.Key ?? String.Empty;
            handler(null, new HubbleDataEventArgs(action.Substring(action.LastIndexOf('/') + 1), call.Value.Elapsed, new List<SqlExecutedEventArgs>()));
        }
    }
}
