/*
 * Collects node interface IDs whose names are not yet known and looks their captions up on a
 * background thread. AddInterfaceToResolve queues IDs under a lock. The thread that Start creates
 * wakes every 30 seconds, takes the whole queue and asks the node query service for each caption,
 * raising ResolveAction with each outcome. Stop signals an event and waits for the thread to end.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ValteMex.Logging;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow
{
    internal class UnmanagedInterfaceNameResolver
    {
        private static readonly Log Log = new Log();

        public event Action<bool, NodeInterfaceID> ResolveAction;

        private readonly INodeQueryService _nodeQueryService;
        private readonly ManualResetEvent _stopEvent;
        private readonly TimeSpan _checkInterval;
        private readonly List<NodeInterfaceID> _interfaceToResolve;
        /// <summary>
        /// Set while ResolveAll runs so the timer loop skips a round instead of starting another
        /// pass; volatile because the resolver thread reads it while another caller of ResolveAll
        /// may write it.
        /// </summary>
        private volatile bool resolvingInProgress;
        private Thread _resolverThread;
        private readonly object _lock = new object();

        public UnmanagedInterfaceNameResolver(INodeQueryService nodeQueryService)
        {
            _nodeQueryService = nodeQueryService;
            _stopEvent = new ManualResetEvent(false);
            _checkInterval = TimeSpan.FromSeconds(30);
            _interfaceToResolve = new List<NodeInterfaceID>();

            _resolverThread = null;
        }

        public void AddInterfaceToResolve(NodeInterfaceID nodeInterfaceId)
        {
            if (nodeInterfaceId == null)
                throw new ArgumentNullException("nodeInterfaceId");

            lock (_lock)
            {
                _interfaceToResolve.Add(nodeInterfaceId);
            }
        }

        public void Start()
        {
            // Calling Start while a thread already exists does nothing.
            if (_resolverThread == null)
            {
                _resolverThread = new Thread(Run);
                _resolverThread.Name = "UnmanagedInterfaceNameResolver";
                _resolverThread.IsBackground = true;
                LocaleHelper.UseUICultureFromConfiguration(_resolverThread);
                _resolverThread.Start();
            }
        }

        public void Stop()
        {
            if (_resolverThread != null)
            {
                // Join blocks until Run sees the signal, so a resolve pass already in progress
                // finishes first.
                _stopEvent.Set();
                _resolverThread.Join();
                _resolverThread = null;
            }
        }

        public void ResolveAll()
        {
            resolvingInProgress = true;
            try
            {
                NodeInterfaceID[] senderInterfaceIds = null;
                lock (_lock)
                {
                    if (_interfaceToResolve.Count > 0)
                    {
                        // The queue is copied and cleared inside the lock, so the slow lookups
                        // below run without holding it and new IDs can still be queued meanwhile.
                        senderInterfaceIds = _interfaceToResolve.ToArray();
                        _interfaceToResolve.Clear();
                    }
                }

                if (senderInterfaceIds != null)
                {
                    foreach (NodeInterfaceID senderInterface in senderInterfaceIds)
                    {
                        ResolveInterfaceName(senderInterface);
                    }
                }
            }
            finally
            {
                resolvingInProgress = false;
            }
        }

        private bool ResolveInterfaceName(NodeInterfaceID nodeInterfaceId)
        {
            bool result = false;

            try
            {
                string interfaceName = _nodeQueryService.GetInterfaceCaption(nodeInterfaceId.NodeId, nodeInterfaceId.InterfaceIndex);

                // A null caption leaves the name unchanged and is reported as false.
                if (interfaceName != null)
                {
                    nodeInterfaceId.InterfaceName = interfaceName;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // A failed lookup is logged and reported as false rather than ending the pass.
                Log.ErrorFormat("Error during interface name resolving, node {0}, ifIdx {1}. {2}", nodeInterfaceId.NodeId, nodeInterfaceId.InterfaceIndex, ex);
            }

            // Subscribers hear about every attempt, successful or not; a failed ID is not put back
            // in the queue.
            if (ResolveAction != null)
            {
                ResolveAction(result, nodeInterfaceId);
            }

            return result;
        }

        private void Run()
        {
            while (true)
            {
                // Waits up to the check interval; true means Stop set the event.
                bool signaled = _stopEvent.WaitOne(_checkInterval, false);
                // Main service thread requested us to stop.
                if (signaled)
                {
                    return;
                }

                // If we're already resolving, skip this round.
                if (!resolvingInProgress)
                {
                    ResolveAll();
                }
            }
        }
    }
}
