// Stand-in for SmartThreadPool's pool class (third-party, not served): worker threads that run queued work
// items, grow up to MaxThreads while items wait, and end after idling IdleTimeout when more than MinThreads live.
using System;
using System.Collections.Generic;
using System.Threading;
using Amib.Threading.Internal;
using ValteMex.Orion.NetFlow.Interfaces;

namespace Amib.Threading
{
    public class SmartThreadPool : ISmartThreadPool, IDisposable
    {
        private readonly object _lock = new object();
        private readonly LinkedList<KeyValuePair<WorkItem, WorkItemsGroup>> _queue = new LinkedList<KeyValuePair<WorkItem, WorkItemsGroup>>();
        private readonly List<Thread> _threads = new List<Thread>();
        private readonly WorkItemsGroup _defaultGroup;
        private readonly int _idleTimeout;
        private int _waiting;
        private int _inUse;
        private int _outstanding;
        private bool _shutdown;

        /// <summary>Runs first on every new worker thread.</summary>
        public event ThreadInitializationHandler OnThreadInitialization;

        /// <summary>
        /// Workers start only in Enqueue, and only while items wait, so a new pool has no threads;
        /// SmartThreadPool itself starts MinThreads workers as soon as it is constructed.
        /// </summary>
        public SmartThreadPool(int idleTimeout, int maxWorkerThreads, int minWorkerThreads)
        {
            if (maxWorkerThreads < 1 || minWorkerThreads < 0 || minWorkerThreads > maxWorkerThreads)
                throw new ArgumentOutOfRangeException("maxWorkerThreads");
            _idleTimeout = idleTimeout;
            MaxThreads = maxWorkerThreads;
            MinThreads = minWorkerThreads;
            _defaultGroup = new WorkItemsGroup(this, int.MaxValue, null);
        }

        public int MinThreads { get; set; }
        public int MaxThreads { get; set; }
        public int ActiveThreads { get { lock (_lock) return _threads.Count; } }
        public int InUseThreads { get { lock (_lock) return _inUse; } }

        public IWorkItemsGroup CreateWorkItemsGroup(int concurrency)
        {
            return new WorkItemsGroup(this, concurrency, null);
        }

        public IWorkItemsGroup CreateWorkItemsGroup(int concurrency, WIGStartInfo wigStartInfo)
        {
            return new WorkItemsGroup(this, concurrency, wigStartInfo);
        }

        public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state)
        {
            return _defaultGroup.QueueWorkItem(callback, state);
        }

        public IWorkItemResult QueueWorkItem<T>(Action<T> action, T arg)
        {
            return _defaultGroup.QueueWorkItem(action, arg);
        }

        internal void Enqueue(WorkItem item, WorkItemsGroup group)
        {
            lock (_lock)
            {
                if (_shutdown)
                    throw new InvalidOperationException("The thread pool has been shut down.");
                var entry = new KeyValuePair<WorkItem, WorkItemsGroup>(item, group);
                LinkedListNode<KeyValuePair<WorkItem, WorkItemsGroup>> node = _queue.Last;
                while (node != null && node.Value.Key.WorkItemPriority < item.WorkItemPriority)
                    node = node.Previous;
                if (node == null)
                    _queue.AddFirst(entry);
                else
                    _queue.AddAfter(node, entry);
                _outstanding++;
                if (_waiting < _queue.Count && _threads.Count < MaxThreads)
                {
                    var thread = new Thread(Work) { IsBackground = true, Name = "SmartThreadPool worker" };
                    _threads.Add(thread);
                    thread.Start();
                }
                Monitor.Pulse(_lock);
            }
        }

        private void Work()
        {
            ThreadInitializationHandler init = OnThreadInitialization;
            if (init != null)
                init();
            while (true)
            {
                KeyValuePair<WorkItem, WorkItemsGroup> entry;
                lock (_lock)
                {
                    while (_queue.Count == 0 && !_shutdown)
                    {
                        _waiting++;
                        bool signalled = Monitor.Wait(_lock, _idleTimeout);
                        _waiting--;
                        if (!signalled && _queue.Count == 0 && _threads.Count > MinThreads)
                        {
                            _threads.Remove(Thread.CurrentThread);
                            return;
                        }
                    }
                    if (_shutdown)
                    {
                        _threads.Remove(Thread.CurrentThread);
                        return;
                    }
                    entry = _queue.First.Value;
                    _queue.RemoveFirst();
                    _inUse++;
                }
                entry.Key.Execute();
                entry.Value.ItemDone();
                lock (_lock)
                {
                    _inUse--;
                    _outstanding--;
                    if (_outstanding == 0)
                        Monitor.PulseAll(_lock);
                }
            }
        }

        /// <summary>Waits until no item is queued or running in the pool; false when the time ran out first.</summary>
        public bool WaitForIdle(TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            lock (_lock)
            {
                while (_outstanding > 0)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_lock, left))
                        return _outstanding == 0;
                }
                return true;
            }
        }

        public void Shutdown()
        {
            Shutdown(false, Timeout.Infinite);
        }

        public void Shutdown(bool forceAbort, TimeSpan timeout)
        {
            Shutdown(forceAbort, (int)timeout.TotalMilliseconds);
        }

        /// <summary>Drops the items still queued and lets the workers end; waits for them up to the timeout, then aborts those left when told to.</summary>
        public void Shutdown(bool forceAbort, int millisecondsTimeout)
        {
            Thread[] threads;
            lock (_lock)
            {
                _shutdown = true;
                _queue.Clear();
                Monitor.PulseAll(_lock);
                threads = _threads.ToArray();
            }
            DateTime end = millisecondsTimeout == Timeout.Infinite ? DateTime.MaxValue : DateTime.UtcNow.AddMilliseconds(millisecondsTimeout);
            foreach (Thread thread in threads)
            {
                if (thread == Thread.CurrentThread)
                    continue;
                TimeSpan left = end == DateTime.MaxValue ? TimeSpan.FromMilliseconds(-1) : end - DateTime.UtcNow;
                if (!thread.Join(left < TimeSpan.Zero ? TimeSpan.Zero : left) && forceAbort)
                    thread.Abort();
            }
        }

        public void Dispose()
        {
            Shutdown();
        }
    }
}
