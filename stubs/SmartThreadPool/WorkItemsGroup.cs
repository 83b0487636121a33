// Stand-in for SmartThreadPool's work-items group (third-party, not served).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Amib.Threading.Internal
{
    /// <summary>
    /// Queues work items in a list ordered by priority and hands at most Concurrency of them at a
    /// time to the owning pool. ItemDone reports each finished item and starts more. Start and
    /// Suspend gate that hand-off. WaitForIdle waits on the same lock until every queued item has
    /// reported done or the timeout passes.
    /// </summary>
    internal sealed class WorkItemsGroup : IWorkItemsGroup
    {
        private readonly object _lock = new object();
        private readonly SmartThreadPool _pool;
        private readonly WIGStartInfo _startInfo;
        private readonly LinkedList<WorkItem> _queue = new LinkedList<WorkItem>();
        private int _running;
        private int _outstanding;
        private bool _suspended;

        public WorkItemsGroup(SmartThreadPool pool, int concurrency, WIGStartInfo startInfo)
        {
            if (concurrency < 1)
                throw new ArgumentOutOfRangeException("concurrency");
            _pool = pool;
            Concurrency = concurrency;
            _startInfo = startInfo ?? new WIGStartInfo();
            _suspended = _startInfo.StartSuspended;
        }

        public string Name { get; set; }
        public int Concurrency { get; private set; }

        public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state)
        {
            return Queue(callback, state, _startInfo.PostExecuteWorkItemCallback, CallToPostExecute.Always, WorkItemPriority.Normal);
        }

        public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecute)
        {
            return Queue(callback, state, postExecute, CallToPostExecute.Always, WorkItemPriority.Normal);
        }

        public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecute,
                                             CallToPostExecute callToPostExecute, WorkItemPriority priority)
        {
            return Queue(callback, state, postExecute, callToPostExecute, priority);
        }

        public IWorkItemResult QueueWorkItem<T>(Action<T> action, T arg)
        {
            return Queue(s => { action(arg); return null; }, _startInfo.FillStateWithArgs ? new object[] { arg } : null,
                         _startInfo.PostExecuteWorkItemCallback, CallToPostExecute.Always, WorkItemPriority.Normal);
        }

        public IWorkItemResult QueueWorkItem<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            return Queue(s => { action(arg1, arg2); return null; }, _startInfo.FillStateWithArgs ? new object[] { arg1, arg2 } : null,
                         _startInfo.PostExecuteWorkItemCallback, CallToPostExecute.Always, WorkItemPriority.Normal);
        }

        private IWorkItemResult Queue(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecute,
                                      CallToPostExecute callToPostExecute, WorkItemPriority priority)
        {
            var item = new WorkItem(callback, state, postExecute, callToPostExecute, priority);
            lock (_lock)
            {
                // Higher priorities go before lower ones; equal ones keep their order.
                LinkedListNode<WorkItem> node = _queue.Last;
                while (node != null && node.Value.WorkItemPriority < priority)
                    node = node.Previous;
                if (node == null)
                    _queue.AddFirst(item);
                else
                    _queue.AddAfter(node, item);
                _outstanding++;
            }
            Dispatch();
            return item;
        }

        private void Dispatch()
        {
            var ready = new List<WorkItem>();
            lock (_lock)
            {
                while (!_suspended && _running < Concurrency && _queue.Count > 0)
                {
                    ready.Add(_queue.First.Value);
                    _queue.RemoveFirst();
                    _running++;
                }
            }
            foreach (WorkItem item in ready)
                _pool.Enqueue(item, this);
        }

        internal void ItemDone()
        {
            lock (_lock)
            {
                _running--;
                _outstanding--;
                if (_outstanding == 0)
                    Monitor.PulseAll(_lock);
            }
            Dispatch();
        }

        public void Start()
        {
            lock (_lock)
                _suspended = false;
            Dispatch();
        }

        public void Suspend()
        {
            lock (_lock)
                _suspended = true;
        }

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

        public object AnalyzeFirstQueuedWorkItem(Func<object, object> analyzer)
        {
            object state;
            lock (_lock)
            {
                if (_queue.Count == 0)
                    return null;
                state = _queue.First.Value.State;
            }
            return analyzer(state);
        }
    }
}
