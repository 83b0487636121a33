// Stand-in for SmartThreadPool's WorkItem (third-party, not served): one queued call and its result.
using System;
using System.Threading;

namespace Amib.Threading.Internal
{
    public sealed class WorkItem : IWorkItemResult
    {
        private readonly WorkItemCallback _callback;
        private readonly PostExecuteWorkItemCallback _postExecute;
        private readonly CallToPostExecute _callToPostExecute;
        private readonly ManualResetEvent _done = new ManualResetEvent(false);
        private object _result;
        private Exception _exception;
        private volatile bool _completed;

        internal WorkItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecute,
                          CallToPostExecute callToPostExecute, WorkItemPriority priority)
        {
            _callback = callback;
            State = state;
            _postExecute = postExecute;
            _callToPostExecute = callToPostExecute;
            WorkItemPriority = priority;
        }

        public object State { get; private set; }
        public WorkItemPriority WorkItemPriority { get; private set; }
        public bool IsCompleted { get { return _completed; } }
        /// <summary>
        /// Always false in this stub, which offers no way to cancel an item; in SmartThreadPool an
        /// item cancelled before it ran reports true.
        /// </summary>
        public bool IsCanceled { get { return false; } }
        public object Exception { get { return _exception; } }

        public object Result
        {
            get
            {
                _done.WaitOne();
                if (_exception != null)
                    throw new WorkItemResultException("The work item threw an exception.", _exception);
                return _result;
            }
        }

        /// <summary>Runs the call, then the post-execute callback; the thread survives whatever they throw.</summary>
        internal void Execute()
        {
            try
            {
                _result = _callback(State);
            }
            catch (Exception ex)
            {
                _exception = ex;
            }
            _completed = true;
            _done.Set();
            if (_postExecute != null && (_callToPostExecute & CallToPostExecute.WhenWorkItemNotCanceled) != 0)
            {
                try
                {
                    _postExecute(this);
                }
                catch (Exception)
                {
                    // As in the library: a failing post-execute callback does not stop the worker.
                }
            }
        }
    }
}
