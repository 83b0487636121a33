// Stand-in for SmartThreadPool's IWorkItemsGroup (third-party, not served), with the collector's
// AnalyzeFirstQueuedWorkItem.
using System;

namespace Amib.Threading
{
    /// <summary>Work items that run on a pool's threads, at most Concurrency of them at a time, in queue order.</summary>
    public interface IWorkItemsGroup
    {
        string Name { get; set; }
        int Concurrency { get; }
        IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state);
        IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecute);
        IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state, PostExecuteWorkItemCallback postExecute, CallToPostExecute callToPostExecute, WorkItemPriority priority);
        IWorkItemResult QueueWorkItem<T>(Action<T> action, T arg);
        IWorkItemResult QueueWorkItem<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2);
        /// <summary>Lets queued items start again.</summary>
        void Start();
        /// <summary>Keeps queued items from starting; running ones finish.</summary>
        void Suspend();
        /// <summary>Waits until no item is queued or running; false when the time ran out first.</summary>
        bool WaitForIdle(TimeSpan timeout);
        /// <summary>The analyzer's answer about the state of the first item still queued, or null when none is.</summary>
        object AnalyzeFirstQueuedWorkItem(Func<object, object> analyzer);
    }
}
